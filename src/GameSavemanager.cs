/*
 * Gives one shared object for cloud saves, achievements and leaderboards whose calls have no
 * effect. Init, DeInit and the achievement and leaderboard methods have empty bodies, and
 * IsInitialized reports false.
 */
using System;
using UnityEngine;

public class GameSavemanager
{
    private static GameSavemanager instance = null;

    public static GameSavemanager GetInstance()
    {
        if (instance == null)
        {
            instance = new GameSavemanager();
        }
        return instance;
    }

    public void Init()
    {

    }

    public void DeInit()
    {

    }

    private void OnUserLoginSucceeded()
    {
        Debug.Log("User logged in successfully.");
    }

    private void OnUserLoginFailed()
    {
        Debug.Log("User login failed.");
    }

    public bool IsInitialized()
    {
        // Returns false unconditionally, because no shown code sets any state.
        return false;
    }

    private void OpenSavedGame()
    {

    }

    private void FetchSavedGames()
    {

    }

    #region 成就，排行榜
    public static void ShowAchievementsUI()
    {

    }

    public static void GetAchevements()
    {

    }

    /// <summary>
    /// The body never invokes the callback, so code that waits on it gets no result.
    /// </summary>
    public static void ReportAchievementProgress(string achievementID,
            double progress, Action<bool> callback)
    {
        
    }

    public static void ShowLeaderboardUI()
    {
        
    }
    
    public static void ReportLeaderboardScore(long score, string leaderboardName, Action<bool> callback = null)
    {
        
    }
    #endregion
}
