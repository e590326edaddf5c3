/*
 * Implements the SDK's privacy-policy callback. When the user agrees, it logs the event and
 * returns the names of five Android permissions: phone state, external storage write and read, and
 * coarse and fine location.
 */
using ByteDance.Union;
using UnityEngine;

public sealed class LGPrivacyPolicyCallback : ILGPrivacyPolicyCallback
{
    public string[] onUserAgree()
    {
        Debug.Log("onUserAgree");
        return new string[]{
            "android.permission.READ_PHONE_STATE",
            "android.permission.WRITE_EXTERNAL_STORAGE",
            "android.permission.READ_EXTERNAL_STORAGE",
            "android.permission.ACCESS_COARSE_LOCATION",
            "android.permission.ACCESS_FINE_LOCATION"
        };
    }
}
