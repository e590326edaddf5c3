using UnityEngine;

/// <summary>
/// The start-up loading bar: the progress goes to the log.
/// </summary>
public class LoadingComponent
{
    private static LoadingComponent mInstance;
    public static LoadingComponent Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new LoadingComponent();
            }
            return mInstance;
        }
    }

    private bool mIsShowing;

    /// <summary>
    /// Shows the bar; showText asks for the loading text as well.
    /// </summary>
    public void Show(bool showText)
    {
        mIsShowing = true;
    }

    /// <summary>
    /// Progress from 0 to 1.
    /// </summary>
    public void SetProgress(float progress)
    {
        if (mIsShowing)
        {
            Debug.Log("加载进度: " + progress);
        }
    }

    public void Hide()
    {
        mIsShowing = false;
    }
}
