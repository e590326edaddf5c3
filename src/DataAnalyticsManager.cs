/*
 * Gives the game one shared analytics object with a method for each reportable event: stage
 * progress, charges, purchases, guide steps, ad requests, player stats and achievements. Every
 * method body is empty, so calls are accepted and ignored and nothing is sent or stored.
 */
using UnityEngine;

public class DataAnalyticsManager  
{
    private static DataAnalyticsManager instance = null;

    /// <summary>
    /// Creates the instance on the first call and returns that same object on every later call. No
    /// Init call is needed before use, since the methods keep no state.
    /// </summary>
    public static DataAnalyticsManager GetInstance()
    {
        if (instance == null)
        {
            instance = new DataAnalyticsManager();
        }
        return instance;
    }

    public void Init()
    {

    }

    public void InitializeFirebase()
	{
		
	}

    public void SetLevel(int level)
    {

    }

    public void OnStageBegin(string missionId)
    {

    }

    public void OnStageCompleted(string missionId)
    {

    }

    public void OnStageFail(string missionId)
    {

    }

    public void OnEvent(string eventId, string eventData)
    {

    }

    public void OnChargeRequest(string orderId, string iapId, double currencyAmount)
    {

    }

    public void OnChargeSuccess(string orderId)
    {

    }

    public void OnPurchase(string itemId, int itemNumber, double priceInVirtualCurrency)
    {

    }

    public void OnGuideEvent(string step)
    {

    }

    public void OnInterstitialRequestEvent()
    {

    }

    public void OnInterstitialEvent(string adType)
    {

    }

	public void OnRewardVideoRequestEvent(string adId)
    {

    }

    public void OnRewardVideoBeginEvent(string adType)
    {

    }

    public void OnRewardVideoCompletedEvent()
    {

    }

    public void OnPlayerPropertyReport(int hp, int attack, int defense, int wokeman, int gold, int diamond, int food, int wood, int stone, int iron)
    {

    }


    public void OnAchievementCompletedEvent(string acId)
    {

    }
}
