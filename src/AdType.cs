/// <summary>
/// Kinds of ads AdManager can show.
/// </summary>
public enum AdType
{
    REWARD,         //激励视频
}
