/*
 * Acts as the game's ad entry point without ever displaying an ad: each request returns at once,
 * either doing nothing, logging, or calling the caller's callback with a failure result. Banner
 * requests pass through three flags, while the interstitial and reward paths call their callbacks
 * synchronously before returning.
 */
using UnityEngine;
using System;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance;

    private bool mBannerIsShowed;
    private bool mSkipAds;
    private bool mEnableShowAds;

    private Action mInterstitialAdCallback;
    private Action<AdType, AdCloseType> mRewardAdCallback;

    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void SetAdsEnable(bool enable)
    {
        mEnableShowAds = enable;
    }

    public void SetSkipAds()
    {
        mSkipAds = true;
    }

    public void OnBannerDestroy()
    {
        mBannerIsShowed = false;
        ShowBannerAd();
    }

    public void StartCheckShowBanner()
    {

    }

    public void ShowBannerAd()
    {
        // mEnableShowAds starts false, so nothing gets past this check until SetAdsEnable(true) is
        // called; after that, mBannerIsShowed blocks repeat calls until OnBannerDestroy clears it.
        if (mSkipAds || mBannerIsShowed || !mEnableShowAds)
        {
            return;
        }
        Debug.Log("显示插页广告，平台不支持");
        mBannerIsShowed = true;
    }

    public bool IsInterstitialAdReady()
    {
        return false;
    }

    public void ShowInterstitialAd(Action callback)
    {
        mInterstitialAdCallback = callback;

        DataAnalyticsManager.GetInstance().OnInterstitialRequestEvent();

        Debug.Log("显示插页广告，平台不支持");

        // The callback runs before this method returns, and the field is cleared afterwards.
        mInterstitialAdCallback?.Invoke();
        mInterstitialAdCallback = null;
    }

    public void ShowRewardAd(string adId, Action<AdType, AdCloseType> callback)
    {
        mRewardAdCallback = callback;
        // Every reward request reports LOAD_FAILED at once, whatever adId is.
        mRewardAdCallback?.Invoke(AdType.REWARD, AdCloseType.LOAD_FAILED);
        mRewardAdCallback = null;
    }


    public bool IsRewardedAdReady()
    {
        return false;
    }

}
