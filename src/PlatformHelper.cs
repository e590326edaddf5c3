/*
 * Records the time of the last in-app review request and reports review prompting as disabled.
 */
using UnityEngine;

public static class PlatformHelper
{
    private static string KEY_LAST_REVIEW_TIME = "KEY_LAST_REVIEW_TIME";
    private static int REVIEW_INTERVAL_DAY_MIN = 7;
    
    private static string KEY_LAST_REVIEW_DRAW = "KEY_LAST_REVIEW_DRAW";
    private static int REVIEW_INTERVAL_DRAW_MIN = 10;

    /// <summary>
    /// Only stores the current timestamp as text under KEY_LAST_REVIEW_TIME; no review dialog is
    /// opened.
    /// </summary>
    public static void InAppReviews()
    {
        //保存当前应用好评时间
        PlayerPrefsEx.SetString(KEY_LAST_REVIEW_TIME, Utils.TimestampNow().ToString());
    }

    public static bool IsEnableReview()
    {
        return false;
    }
}
