using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "goon" and "close" both resume: timeScale is reset to 1 so a paused game continues after
/// closing.
/// </summary>
public class SettingDialog : BaseDialog
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ButtonClick(string parameter)
    {
        GameFunction.PlayButtonSound();

        switch (parameter)
        {
            case "goon":
            case "close":
                {
                    Time.timeScale = 1;
                    DialogManager.Instance.DestroyDialog(this);
                }
                break;
        }
    }
}
