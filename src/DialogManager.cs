using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens dialogs from their views under Resources and closes them again, by dialog or by path.
/// </summary>
public class DialogManager
{
    private static DialogManager mInstance;
    public static DialogManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new DialogManager();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// The last dialog opened from each path. A scene load destroys dialogs, and a destroyed one
    /// compares equal to null.
    /// </summary>
    private Dictionary<string, BaseDialog> mDialogs = new Dictionary<string, BaseDialog>();

    /// <summary>
    /// Instantiates the view at path, hands it the parameters and fades it in when it has a
    /// UIFadeInFadeOut. Returns null when the view is missing or has no BaseDialog. Every caller
    /// passes a null parent, so dialogs are roots.
    /// </summary>
    public BaseDialog CreateDialog(string path, Dictionary<string, object> parameters = null, Transform parent = null)
    {
        GameObject prefab = ResourceManager.Instance.LoadResource<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("找不到界面：" + path);
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        BaseDialog dialog = go.GetComponent<BaseDialog>();
        if (dialog == null)
        {
            Debug.LogError("界面没有BaseDialog：" + path);
            return null;
        }
        dialog.mParameters = parameters;
        mDialogs[path] = dialog;
        UIFadeInFadeOut fade = go.GetComponent<UIFadeInFadeOut>();
        if (fade != null)
        {
            fade.ShowByFade(null);
        }
        return dialog;
    }

    /// <summary>
    /// Closes a dialog: with isFade and a UIFadeInFadeOut on it, after the fade-out; otherwise at
    /// once.
    /// </summary>
    public void DestroyDialog(BaseDialog dialog, bool isFade = true)
    {
        if (dialog == null)
        {
            return;
        }
        foreach (var item in mDialogs)
        {
            if (item.Value == dialog)
            {
                mDialogs.Remove(item.Key);
                break;
            }
        }
        GameObject go = dialog.gameObject;
        UIFadeInFadeOut fade = isFade ? go.GetComponent<UIFadeInFadeOut>() : null;
        if (fade != null)
        {
            fade.HideByFade(() => UnityEngine.Object.Destroy(go));
        }
        else
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    /// <summary>
    /// Closes the dialog last opened from path, if it is still open.
    /// </summary>
    public void DestroyDialog(string path, bool isFade = true)
    {
        BaseDialog dialog;
        if (mDialogs.TryGetValue(path, out dialog))
        {
            mDialogs.Remove(path);
            DestroyDialog(dialog, isFade);
        }
    }

    /// <summary>
    /// Shows a short message that closes itself.
    /// </summary>
    public void AddTipDialog(string message)
    {
        var parameters = new Dictionary<string, object>() { { "message", message } };
        CreateDialog("UI/Common/TipDialog", parameters);
    }

    /// <summary>
    /// Asks the user a question; the answer runs ok or cancel. Empty button texts give 确定 and 取消.
    /// </summary>
    public void AddPopDialog(string message, Action ok, Action cancel, string okText = "", string cancelText = "")
    {
        var parameters = new Dictionary<string, object>()
        {
            { "message", message },
            { "ok", ok },
            { "cancel", cancel },
            { "okText", okText },
            { "cancelText", cancelText },
        };
        CreateDialog("UI/Common/PopDialog", parameters);
    }
}
