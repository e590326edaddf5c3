/// <summary>
/// Kinds of ads AdManager can show.
/// </summary>
public enum AdType
{
    REWARD,         //激励视频
    INTERSTITIAL,   //插页
    BANNER,         //横幅
}
