/*
 * Receives the SDK's init results: a success is logged through the SDK's own logger, and the iOS
 * success call is ignored.
 */
using UnityEngine;
using ByteDance.Union;

public sealed class SdkInitCallback : ILGSdkInitCallback
{

    public void OnInitSuccess()
    {
        ByteDance.Union.Log.D("LightGameSdk init success");

    }

    public void OniOSSdkInitSuccess(string deviceID, string installID, string ssID, string userUniqueID)
    {
    }
}
