/*
 * Lazily creates one shared SDK wrapper. Its Init configures and starts the light game SDK, then
 * registers the privacy-policy and init callbacks, then starts ApmAgent. The app ID, name and
 * channel come from Config, while the other options are fixed here. Each call to Init repeats the
 * whole sequence, since nothing records that it already ran.
 */
using UnityEngine;

using ByteDance.Union;

public class OHayooSDK
{
    private static OHayooSDK _instance;
    public static OHayooSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new OHayooSDK();
            }

            return _instance;
        }
    }

    public void Init()
    {
        bool debug = false;

        ByteDance.Union.LightGameSDK.Init(
        new LightGameConfig.Builder()
           .AppID(Config.OHAYOO_APP_ID)         //应用id
           .AppName(Config.OHAYOO_APP_NAME)     //应用的名字
           .AppCompanyName("GarveNor")             //应用的软件著作权归属的公司名字
           .AppPrivacyTime(new PrivacyTime(2019, 6, 19), new PrivacyTime(2029, 6, 19))  //起止时间
           .AppCompanyRegisterAddress("示例市示例区")
           .Channel(Config.OHAYOO_CHANNEL)       //渠道
           .Debug(debug)                         //打开调试  关闭debug后变为自动登录模式
           .LoginMode(LightGameConfig.LoginMode.SLIENT)//用户继续时采取静默登录，拒绝时采取确认登录
           .EnableFloatBall(false)          //浮动按钮
           .ShowDefaultLogo(true)           //logo显示  
           .RequestNickSystem(false)         //请求昵称系统的临时口令
           .Build()      //经过构造器Builder构造出一个LightGameConfig
        );

        // 注册隐私协议回调，若不进行注册，对隐私协议的请求将被忽略
        ByteDance.Union.LightGameSdkHelper.LightGameSDK.SetPrivacyPolicyCallback(new LGPrivacyPolicyCallback());
        // The registered callback handles only success: it logs on Android and does nothing in the
        // iOS variant.
        ByteDance.Union.LightGameSdkHelper.LightGameSDK.AddSdkInitCallback(new SdkInitCallback());
        
        ApmAgent.Init();
    }


}
