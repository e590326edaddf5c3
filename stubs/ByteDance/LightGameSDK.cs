// Stand-in for the ByteDance.Union (Ohayoo LightGame) sign-in and ads SDK, not the vendor's code: keeps the config, reports init, talks to nothing.
using System.Collections.Generic;

namespace ByteDance.Union
{
    /// <summary>Told when the SDK has started.</summary>
    public interface ILGSdkInitCallback
    {
        void OnInitSuccess();

        void OniOSSdkInitSuccess(string deviceID, string installID, string ssID, string userUniqueID);
    }

    /// <summary>Asked when the user agrees to the privacy policy (never asked by this stand-in).</summary>
    public interface ILGPrivacyPolicyCallback
    {
        string[] onUserAgree();
    }

    /// <summary>A calendar date for the privacy policy's period.</summary>
    public sealed class PrivacyTime
    {
        public int Year { get; }
        public int Month { get; }
        public int Day { get; }

        public PrivacyTime(int year, int month, int day)
        {
            Year = year;
            Month = month;
            Day = day;
        }
    }

    /// <summary>The app's SDK settings, made by its Builder.</summary>
    public sealed class LightGameConfig
    {
        public enum LoginMode
        {
            SLIENT
        }

        public string AppId { get; private set; }
        public string AppName { get; private set; }
        public string CompanyName { get; private set; }
        public PrivacyTime PrivacyStart { get; private set; }
        public PrivacyTime PrivacyEnd { get; private set; }
        public string CompanyRegisterAddress { get; private set; }
        public string ChannelName { get; private set; }
        public bool IsDebug { get; private set; }
        public LoginMode Mode { get; private set; }
        public bool FloatBall { get; private set; }
        public bool DefaultLogo { get; private set; }
        public bool NickSystem { get; private set; }

        /// <summary>Each method stores its value; Build returns the config.</summary>
        public sealed class Builder
        {
            private readonly LightGameConfig mConfig = new LightGameConfig();

            public Builder AppID(string value) { mConfig.AppId = value; return this; }
            public Builder AppName(string value) { mConfig.AppName = value; return this; }
            public Builder AppCompanyName(string value) { mConfig.CompanyName = value; return this; }
            public Builder AppCompanyRegisterAddress(string value) { mConfig.CompanyRegisterAddress = value; return this; }
            public Builder Channel(string value) { mConfig.ChannelName = value; return this; }
            public Builder Debug(bool value) { mConfig.IsDebug = value; return this; }
            public Builder LoginMode(LightGameConfig.LoginMode value) { mConfig.Mode = value; return this; }
            public Builder EnableFloatBall(bool value) { mConfig.FloatBall = value; return this; }
            public Builder ShowDefaultLogo(bool value) { mConfig.DefaultLogo = value; return this; }
            public Builder RequestNickSystem(bool value) { mConfig.NickSystem = value; return this; }

            public Builder AppPrivacyTime(PrivacyTime start, PrivacyTime end)
            {
                mConfig.PrivacyStart = start;
                mConfig.PrivacyEnd = end;
                return this;
            }

            public LightGameConfig Build()
            {
                return mConfig;
            }
        }
    }

    /// <summary>
    /// The SDK: Init keeps the config; init callbacks hear OnInitSuccess once it is initialised
    /// (at Init, or at once when added later).
    /// </summary>
    public sealed class LightGameSDK
    {
        private static readonly List<ILGSdkInitCallback> sInitCallbacks = new List<ILGSdkInitCallback>();

        /// <summary>The config given to the last Init (null before).</summary>
        public static LightGameConfig Config { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>The registered privacy callback; the stand-in never calls it.</summary>
        public ILGPrivacyPolicyCallback PrivacyPolicyCallback { get; private set; }

        public static void Init(LightGameConfig config)
        {
            Config = config;
            Log.D("LightGameSDK initialised: appId=" + config.AppId + ", appName=" + config.AppName);
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;
            foreach (ILGSdkInitCallback callback in sInitCallbacks.ToArray())
            {
                callback.OnInitSuccess();
            }
        }

        public void SetPrivacyPolicyCallback(ILGPrivacyPolicyCallback callback)
        {
            PrivacyPolicyCallback = callback;
        }

        public void AddSdkInitCallback(ILGSdkInitCallback callback)
        {
            sInitCallbacks.Add(callback);
            if (IsInitialized)
            {
                callback.OnInitSuccess();
            }
        }
    }

    /// <summary>Holds the SDK object the game registers its callbacks on.</summary>
    public static class LightGameSdkHelper
    {
        public static LightGameSDK LightGameSDK { get; } = new LightGameSDK();
    }

    /// <summary>The SDK's log: one line through Debug.Log.</summary>
    public static class Log
    {
        public static void D(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }

    /// <summary>The performance monitor; Init only marks it started.</summary>
    public static class ApmAgent
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }
    }
}
