/*
 * Boots the game once in this process through the shared StartedGame fixture and then checks its
 * platform-facing parts against that running engine. It covers the publisher SDK set-up, ads,
 * purchases, reviews, translated labels, the camera fit, dialog fades and the shop's dialogs.
 * Tests that add objects or change process-wide values (screen size, language, time scale, the
 * active scene, AdManager.Instance) put them back in finally and run a frame so destroyed objects
 * are gone before the next test. The Log helper captures console output, and Banners counts one
 * line of it per banner shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ByteDance.Union;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Parallel runs are turned off because the engine, the active scene, Console.Out and the
/// PLAYERPREFS_FILE variable are all process-wide, so two tests running at once would share them.
/// </summary>
[CollectionDefinition("InProcessGame", DisableParallelization = true)]
public class InProcessGameCollection
{
}

/// <summary>The real start-up, in this process: StartScene until the main menu is up.</summary>
public class StartedGame : IDisposable
{
    /// <summary>
    /// Each fixture gets its own new prefs file under the temp folder, so saved values from one run
    /// never leak into another or into the real prefs.
    /// </summary>
    readonly string mPrefsFile = Path.Combine(Path.GetTempPath(), "cricket-" + Guid.NewGuid().ToString("N") + ".json");
    readonly string mOldPrefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");

    public StartedGame()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", mPrefsFile);
        Engine.Reset();
        Program.RegisterScenes();
        Engine.Boot("StartScene");
        // The boot is given up to 500 frames to reach MainScene, and then two more frames so the
        // main menu can finish setting up. If the scene never loads, the loop just ends, and the
        // tests fail on their own asserts.
        for (int i = 0; i < 500 && SceneManager.GetActiveScene().name != "MainScene"; i++)
        {
            Engine.RunFrames(1);
        }
        Engine.RunFrames(2);
    }

    public void Dispose()
    {
        // The engine is reset before the variable is restored and the file deleted, so nothing
        // still running can write prefs to the file after it is removed.
        Engine.Reset();
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", mOldPrefs);
        File.Delete(mPrefsFile);
    }
}

[Collection("InProcessGame")]
public class PlatformTests : IClassFixture<StartedGame>
{
    /// <summary>What Debug.Log printed while the action ran.</summary>
    static string Log(Action action)
    {
        // Console.Out is put back in finally, so a throwing action cannot leave later output
        // captured. The writer is read only after the swap back.
        TextWriter old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }

    [Fact]
    public void StartUpInitialisesThePublisherSdkFromConfig()
    {
        Assert.Equal(Config.OHAYOO_APP_ID, LightGameSDK.Config.AppId);
        Assert.Equal(Config.OHAYOO_APP_NAME, LightGameSDK.Config.AppName);
        Assert.Equal(Config.OHAYOO_CHANNEL, LightGameSDK.Config.ChannelName);
        Assert.IsType<LGPrivacyPolicyCallback>(LightGameSdkHelper.LightGameSDK.PrivacyPolicyCallback);
    }

    [Fact]
    public void AdsNeverRewardInterstitialsCloseAtOncePurchasesFailAndReviewsStoreTheTime()
    {
        // Uses Unity's implicit bool on objects, so this passes only if the start-up manager
        // exists and is not destroyed.
        Assert.True(AdManager.Instance);
        bool rewarded = false, closed = false, bought = false, failed = false;
        GameFunction.ShowRewardAd(() => rewarded = true);
        GameFunction.ShowInterstitialAd(() => closed = true);
        // The interstitial callback must already have run here, before any frame, which means it
        // closes at once.
        Assert.True(closed);
        GameFunction.Purchase(Constant.PRODUCT_REMOVE_ADS, () => bought = true, () => failed = true);
        // One frame is run before the purchase flags are read. The expected state is failure, with
        // neither the reward nor the purchase callback fired.
        Engine.RunFrames(1);
        Assert.Equal((false, false, true), (rewarded, bought, failed));

        long before = Utils.TimestampNow();
        PlatformHelper.InAppReviews();
        // The review time is stored as a string, and it must fall between the timestamps taken
        // just before and just after the call.
        Assert.InRange(long.Parse(PlayerPrefs.GetString("KEY_LAST_REVIEW_TIME")), before, Utils.TimestampNow());
    }

    [Fact]
    public void BannerShowsOnceWhenEnabledAgainAfterDestroyAndNeverAfterSkip()
    {
        // The start-up manager is kept so it can be put back as AdManager.Instance in finally,
        // whatever the new component does to it.
        AdManager startUp = AdManager.Instance;
        var ads = new GameObject("Ads").AddComponent<AdManager>();
        try
        {
            Assert.Equal(0, Banners(ads.ShowBannerAd));
            ads.SetAdsEnable(true);
            // Two calls in a row show one banner, because a banner already showing is not shown
            // again.
            Assert.Equal(1, Banners(() => { ads.ShowBannerAd(); ads.ShowBannerAd(); }));
            Assert.Equal(1, Banners(() => { ads.OnBannerDestroy(); ads.ShowBannerAd(); }));
            ads.SetSkipAds();
            // After SetSkipAds, even a destroyed banner is not shown again.
            Assert.Equal(0, Banners(() => { ads.OnBannerDestroy(); ads.ShowBannerAd(); }));
        }
        finally
        {
            AdManager.Instance = startUp;
            UnityEngine.Object.Destroy(ads.gameObject);
            Engine.RunFrames(1);
        }
    }

    /// <summary>How many banners the action showed (one log line each).</summary>
    static int Banners(Action action) => Log(action).Split('\n').Count(l => l.Trim() == "显示插页广告，平台不支持");

    [Fact]
    public void TranslatedLabelFollowsTheLanguage()
    {
        var texts = new Dictionary<string, string> { { "ZH", "开始游戏" }, { "TW", "開始遊戲" }, { "EN", "Start Game" } };
        string language = Config.VERSION_LANGUARE;
        Text label = Label("Text_Start"), unknown = Label("Text_NoSuchId");
        try
        {
            // One frame lets the label components apply their text. An unknown ID shows the ID
            // itself.
            Engine.RunFrames(1);
            Assert.Equal(texts[language], label.text);
            Assert.Equal("Text_NoSuchId", unknown.text);

            // Switches to a language other than the current one (EN if it was TW, otherwise TW).
            // The message must relabel at once, with no frame run in between.
            Config.VERSION_LANGUARE = language == "TW" ? "EN" : "TW";
            MessageManager.GetInstance().EmitMessage(Constant.MSG_CHANGE_LANGUAGE);
            Assert.Equal(texts[Config.VERSION_LANGUARE], label.text);
        }
        finally
        {
            Config.VERSION_LANGUARE = language;
            UnityEngine.Object.Destroy(label.gameObject);
            UnityEngine.Object.Destroy(unknown.gameObject);
            Engine.RunFrames(1);
        }
    }

    static Text Label(string id)
    {
        var go = new GameObject("Label " + id);
        Text text = go.AddComponent<Text>();
        go.AddComponent<TranslationTextComponent>().TextID = id;
        return text;
    }

    [Fact]
    public void CameraFitsANarrowPortraitScreen()
    {
        int width = Screen.width, height = Screen.height;
        try
        {
            Screen.SetResolution(1080, 2400, true);
            // The first two owned crickets are set as practice crickets before GameScene loads.
            UserModel.Instance.UpdatePracityCrickets(UserModel.Instance.mCrickets.Keys.Take(2).ToArray());
            SceneManager.LoadScene("GameScene");
            Engine.RunFrames(1);
            Assert.NotNull(Camera.main.GetComponent<CameraAutoFix>());
            // Worked example: 9.6 × (1080/1920) / (1080/2400) = 9.6 × 0.5625 / 0.45 = 12.0,
            // checked to three places.
            Assert.Equal(9.6 * (1080.0 / 1920) / (1080.0 / 2400), Camera.main.orthographicSize, 3);

            // A background keeps its own scale, grown by the same ratio.
            var camera = new GameObject("Camera with background");
            // The camera stays inactive while the private background field is set by reflection,
            // so the fit runs on activation with the background already in place.
            camera.SetActive(false);
            camera.AddComponent<Camera>().orthographic = true;
            var fix = camera.AddComponent<CameraAutoFix>();
            Transform background = new GameObject("Background").transform;
            background.localScale = new Vector3(2, 2, 1);
            typeof(CameraAutoFix).GetField("background", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fix, background);
            camera.SetActive(true);
            // 2 × 2400 / 1920 = 2.5: the starting scale of 2 grows by the height ratio.
            Assert.Equal(2 * 2400 / 1920.0, background.localScale.x, 3);
        }
        finally
        {
            Screen.SetResolution(width, height, true);
            SceneManager.LoadScene("MainScene");
            Engine.RunFrames(2);
        }
    }

    [Fact]
    public void FadesRunTheirCallbackOnceAndTheSettingDialogFadesInAndOut()
    {
        var fade = new GameObject("Fade").AddComponent<UIFadeInFadeOut>();
        var dialog = (SettingDialog)DialogManager.Instance.CreateDialog("UI/Setting/SettingDialog");
        GameObject go = dialog.gameObject;
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        int shown = 0, hidden = 0;
        try
        {
            Assert.Equal(0f, group.alpha);
            // Fading in is expected to take 100 to 130 frames.
            Assert.InRange(Fade(group, 1f), 100, 130);
            Time.timeScale = 0.5f;
            dialog.ButtonClick("close");
            // Closing the dialog must restore the time scale to 1, even though it was halved just
            // before.
            Assert.Equal(1f, Time.timeScale);
            Assert.InRange(Fade(group, 0f), 100, 130);
            Engine.RunFrames(1);
            Assert.False(go.activeSelf);
            // Uses Unity's overloaded == to confirm the object was destroyed after the fade-out
            // and one more frame.
            Assert.True(go == null);

            fade.ShowByFade(() => shown++);
            Engine.RunFrames(200);
            // 200 frames is more than enough for the fade to finish. The callback must have run
            // exactly once, not once per frame.
            Assert.Equal((1, 1f), (shown, fade.GetComponent<CanvasGroup>().alpha));
            fade.HideByFade(() => hidden++);
            Engine.RunFrames(200);
            Assert.Equal((1, 1, 0f), (shown, hidden, fade.GetComponent<CanvasGroup>().alpha));
            Assert.False(fade.gameObject.activeSelf);
        }
        finally
        {
            Time.timeScale = 1f;
            UnityEngine.Object.Destroy(go);
            UnityEngine.Object.Destroy(fade.gameObject);
            Engine.RunFrames(1);
        }
    }

    /// <summary>Runs frames until alpha reaches target, each step moving it nearer; returns the steps.</summary>
    static int Fade(CanvasGroup group, float target)
    {
        int frames = 0;
        // The loop is capped at 200 frames. Each frame, alpha may stay where it is or move closer
        // to the target, but never away from it. Alpha must reach the target exactly.
        for (; frames < 200 && group.alpha != target; frames++)
        {
            float before = group.alpha;
            Engine.RunFrames(1);
            Assert.True(Math.Abs(target - group.alpha) <= Math.Abs(target - before));
        }
        Assert.Equal(target, group.alpha);
        return frames;
    }

    [Fact]
    public void ShopClosesAndOpensThePropertyDialogForTheShop()
    {
        var shop = (ShopDialog)DialogManager.Instance.CreateDialog("UI/Shop/ShopDialog");
        Engine.RunFrames(1);
        // Opening the property dialog and then closing the shop in the same frame must leave
        // exactly one PropertyDialog. That dialog is given the shop's name as its dialogName
        // parameter.
        shop.ButtonClick("checkproperty");
        shop.ButtonClick("close");
        Engine.RunFrames(1);
        Assert.True(shop == null);
        GameObject property = Engine.AllObjects.Single(o => o.name == "PropertyDialog(Clone)");
        Assert.Equal("Shop", property.GetComponent<BaseDialog>().GetParameter("dialogName"));
        UnityEngine.Object.Destroy(property);
        Engine.RunFrames(1);
    }
}
