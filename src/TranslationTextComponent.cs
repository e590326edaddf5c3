/*
 * Keeps a UI Text showing the translated string for TextID. It fills the text at Start from the
 * static text table and again on each MSG_CHANGE_LANGUAGE message, and unregisters that listener
 * when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Custom/TranslationText (UI)")]
[RequireComponent(typeof(Text))]
[DisallowMultipleComponent]
public class TranslationTextComponent : MonoBehaviour, IMessageHandler
{
    public string TextID;
    // Use this for initialization
    void Start()
    {
        UpdateText();
        MessageManager.GetInstance().AddListener(Constant.MSG_CHANGE_LANGUAGE, this);
    }

    void OnDestroy()
    {
        MessageManager.GetInstance().RemoveListener(Constant.MSG_CHANGE_LANGUAGE, this);
    }

    public void MessageCallbackHandler(string route, object msg)
    {
        if (route == Constant.MSG_CHANGE_LANGUAGE)
        {
            UpdateText();
        }
    }

    void UpdateText()
    {
        Text txt = GetComponent<Text>();
        // Without a Text component the text is left as it is.
        if (!txt)
        {
            return;
        }
        txt.text = StaticDataInterface.Texts.GetText(TextID);
    }
}
