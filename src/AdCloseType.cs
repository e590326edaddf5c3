/// <summary>
/// How an ad ended; only FINISHED earns a reward.
/// </summary>
public enum AdCloseType
{
    FINISHED,       //看完
    LOAD_FAILED,    //加载失败
}
