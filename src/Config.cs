/// <summary>
/// Holds reassignable static settings read by other code: the language code ZH, an NTP check switch
/// that is off, a time-zone offset of 8 hours, the resource list file name, app and analytics
/// identifiers, and mail server settings.
/// </summary>
public class Config
{
    public static string VERSION_LANGUARE = "ZH";

    /// <summary>
    /// 是否启用ntp验证
    /// </summary>
    public static bool NTP_CHECK_ENBALE = false;

    /// <summary>
    /// 配置时区的时间偏移量
    /// </summary>
    public static int TIMEZONE_OFFSET_HOUR = 8;


    //资源列表文件名称
    public static string RESOURCES_LIST_FILE_NAME = "resources_list.txt";

    public static string OHAYOO_APP_ID = "YOUR_OHAYOO_APP_ID";
    public static string OHAYOO_APP_NAME = "Cricket";
    public static string OHAYOO_CHANNEL = "jrtt";
    public static string APPLOG_SCHEME = "rangersapplog.YOUR_APPLOG_KEY";

    public static string SMTP_SERVER = "smtp.gmail.com";
    public static string DEV_EMAIL = "dev@studio.example";
    public static string DEV_EMAIL_PASSWORD = "YOUR_EMAIL_PASSWORD";
    public static int DEV_EMAIL_PORT = 587;
}
