/// <summary>
/// 常量定义
/// </summary>
public class Constant
{
    /// <summary>
    /// Every field here is public, static and not readonly, so any code can reassign it at runtime.
    /// This one is the product ID for the ad-removal purchase.
    /// </summary>
    public static string PRODUCT_REMOVE_ADS = "remove_ads";

    /// <summary>
    /// 激活游戏最少时间
    /// </summary>
    public static float APPLICATION_FOCUS_TIME = 10;

    /// <summary>
    /// 图片路径
    /// </summary>
    public static string res_path_ui = "Image/UI/";

    /// <summary>
    /// Game image folder path, used as a prefix like res_path_ui above.
    /// </summary>
    public static string res_path_game = "Image/Game/Cricket/";

    /// <summary>
    /// 游戏存储BGM状态键值
    /// </summary>
    public static string KEY_GAME_BGM = "KEY_TAP_BGM";

    /// <summary>
    /// 游戏存储声音状态键值
    /// </summary>
    public static string KEY_GAME_SOUND = "KEY_TAP_SOUND";

    /// <summary>
    /// 游戏存储版本语言键值
    /// </summary>
    public static string KEY_VERSION_LANGUARE = "KEY_VERSION_LANGUARE";

    /// <summary>
    /// 游戏存储玩家信息键值
    /// </summary>
    public static string KEY_USER_SAVE_DATA = "KEY_USER_SAVE_DATA";

    /// <summary>
    /// 游戏存储排名信息
    /// </summary>
    public static string KEY_RANK_SAVE_DATA = "KEY_RANK_SAVE_DATA";

    /// <summary>
    /// 玩家上次排名
    /// </summary>
    public static string KEY_MY_LAST_RANK_DATA = "KEY_MY_LAST_RANK_DATA";

    /// <summary>
    /// 时间刷新通知
    /// </summary>
    public static string MSG_DATE_REFRESH_NOTIFY = "MSG_DATE_REFRESH_NOTIFY";

    /// <summary>
    /// Message routes are matched by string equality in handlers such as TranslationTextComponent,
    /// so a changed value must change on both the sending and the listening side.
    /// </summary>
    public static string MSG_SAVE_DATA = "MSG_SAVE_DATA";

    /// <summary>
    /// 游戏存储信息键值
    /// </summary>
    public static string KEY_GAME_SAVE_DATA = "KEY_GAME_SAVE_DATA";

    /// <summary>
    /// TranslationTextComponent listens on this route to refresh its text.
    /// </summary>
    public static string MSG_CHANGE_LANGUAGE = "MSG_CHANGE_LANGUAGE";

    public static string MSG_UPDATE_GOLD_BUTTON = "MSG_UPDATE_GOLD_BUTTON";
    public static string MSG_UPDATE_GOLD = "MSG_UPDATE_GOLD";

    public static string MSG_UPDATE_USERNAME = "MSG_UPDATE_USERNAME";
    public static string MSG_UPDATE_RECORD = "MSG_UPDATE_RECORD";
    /// <summary>
    /// 免费蛐蛐个数
    /// </summary>
    public static int FREE_CRICKET_COUNT = 5;

    public static long CRICKET_UNIQUE_ID = 1000;
    public static int CRICKET_MAX_LEVEL = 10;

    /// <summary>
    /// 5 × 60 = 300, paired with ADD_GOLD of 100 below.
    /// </summary>
    public static int ADD_GOLD_TIME = 5 * 60;
    public static int ADD_GOLD = 100;

    /// <summary>
    /// 单只蛐蛐恢复能量值
    /// </summary>
    public static int CRICKET_RECOVER_POWER = 60;
}
