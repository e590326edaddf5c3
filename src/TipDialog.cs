using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message (parameter "message") that closes itself after two seconds.
/// </summary>
public class TipDialog : BaseDialog
{
    public Text mMessage;

    void Start()
    {
        mMessage.text = (string)GetParameter("message");
        StartCoroutine(CloseLater());
    }

    private IEnumerator CloseLater()
    {
        yield return new WaitForSeconds(2f);
        DialogManager.Instance.DestroyDialog(this);
    }
}
