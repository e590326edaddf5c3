/*
 * Nickname editor: Start copies the current nickname into the input field, and ButtonClick handles
 * cancel, confirm and clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class NickNameDialog : BaseDialog
{
    public InputField InputName;
    // Start is called before the first frame update
    void Start()
    {
        InputName.text = UserModel.instance.mNickName;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ButtonClick(string parameter)
    {
        switch (parameter)
        {
            case "cancle":
                {
                    DialogManager.Instance.DestroyDialog(this);
                }
                break;
            // An empty or null input is rejected with a tip and the dialog stays open; otherwise
            // the name is saved to UserModel and the dialog closes.
            case "ok":
                {
                    if(string.IsNullOrEmpty(InputName.text))
                    {
                        DialogManager.Instance.AddTipDialog("名字不能为空");
                        return;
                    }
                    UserModel.instance.mNickName = InputName.text;
                    DialogManager.Instance.DestroyDialog(this);
                }
                break;
            case "del":
                {
                    // Clearing only empties the field; nothing is saved until ok is pressed.
                    InputName.text = "";
                }
                break;
        }
    }
}
