/// <summary>
/// Stages of a catching round in the field dialogs.
/// </summary>
public enum CatchStatus
{
    Ready,      //准备倒计时
    StartCatch, //开始抓
    Catching,   //抓取中
    End,        //结束
}
