using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question with an ok and a cancel button; each runs its action, then closes the dialog.
/// </summary>
public class PopDialog : BaseDialog
{
    public Text mMessage;
    public Text mOkText;
    public Text mCancelText;

    void Start()
    {
        mMessage.text = (string)GetParameter("message");
        // Empty texts keep the labels the view already has.
        string okText = (string)GetParameter("okText");
        if (!string.IsNullOrEmpty(okText))
        {
            mOkText.text = okText;
        }
        string cancelText = (string)GetParameter("cancelText");
        if (!string.IsNullOrEmpty(cancelText))
        {
            mCancelText.text = cancelText;
        }
    }

    /// <summary>
    /// Button event: "ok" or "cancel".
    /// </summary>
    public void ButtonClick(string parameter)
    {
        Action action = (Action)GetParameter(parameter);
        action?.Invoke();
        DialogManager.Instance.DestroyDialog(this);
    }
}
