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
        // Empty texts give the usual labels.
        string okText = (string)GetParameter("okText");
        mOkText.text = string.IsNullOrEmpty(okText) ? "确定" : okText;
        string cancelText = (string)GetParameter("cancelText");
        mCancelText.text = string.IsNullOrEmpty(cancelText) ? "取消" : cancelText;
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
