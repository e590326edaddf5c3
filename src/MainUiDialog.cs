/*
 * Main menu dialog that mirrors UserModel state. Start registers four message routes, reads the
 * saved arena index and the static arena list, then fills every label once; after that,
 * MessageCallbackHandler redraws the label that matches each incoming route. Arena browsing keeps
 * mCurCricketPKSceneIndex in range through UpdatePkScene, and the chosen index is written back to
 * UserModel only when the pvp button opens the PK dialog. ButtonClick sends the other buttons to
 * other dialogs or to the gold reward.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUiDialog : BaseDialog, IMessageHandler
{
    public Text mUserName;
    public Text mWinCount;
    public Text mContinueWinCount;
    public Text mGold;
    public Image mSceneName;
    public Image mSceneIcon;
    public Text mSceneCostGold;
    public GameObject mLeftSceneButton;
    public GameObject mRightSceneButton;
    public Text mDownTime;
    System.Action mScheduleTimer;
    /// <summary>
    /// Index into mPKScenes of the arena on screen; UpdatePkScene clamps it into 0 to Count - 1
    /// after every change.
    /// </summary>
    private int mCurCricketPKSceneIndex = 0;
    List<Static_PkScene_t> mPKScenes;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_GOLD, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_USERNAME, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_RECORD, this);
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_GOLD_BUTTON, this);

        // The saved arena index is used as the starting point, but UpdatePkScene may clamp it
        // into range.
        mCurCricketPKSceneIndex = UserModel.instance.mPkSceneIndex;
        mPKScenes = StaticDataInterface.PKScene.GetSceneDatas();
        UpdatePkScene(mCurCricketPKSceneIndex);
        UpdateGold();
        UpdateUserName();
        UpdateRecord();
        UpdateButtonGold();
    }

    // Update is called once per frame
    void Update()
    {
    }


    private void OnDestroy()
    {
        MessageManager.GetInstance().RemoveListenerAll(this);
        if(mScheduleTimer != null)
        {
            SchedulerManager.Instance.RemoveScheduler(mScheduleTimer);
        }
        mScheduleTimer = null;
    }

    /// <summary>
    /// Routes are compared with the four constants registered in Start. msg is ignored, because
    /// each update rereads UserModel directly.
    /// </summary>
    public void MessageCallbackHandler(string route, object msg)
    {
        if (route == Constant.MSG_UPDATE_GOLD)
        {
            UpdateGold();
        }
        else if (route == Constant.MSG_UPDATE_USERNAME)
        {
            UpdateUserName();
        }
        else if (route == Constant.MSG_UPDATE_RECORD)
        {
            UpdateRecord();
        }
        else if (route == Constant.MSG_UPDATE_GOLD_BUTTON)
        {
            UpdateButtonGold();
        }
    }

    /// <summary>
    /// Stores the edited text as the nickname and redraws the label from UserModel.
    /// </summary>
    public void EndEditEvent(string value)
    {
        UserModel.instance.mNickName = value;
        UpdateUserName();
    }

    private void UpdateButtonGold()
    {
        // A remaining time of zero or less means the reward can be claimed, so the label shows the
        // claim text; otherwise it shows the seconds left, e.g. 30 becomes "30s".
        if(UserModel.instance.mRewardGoldTime <= 0)
        {
            mDownTime.text = "领取";
        }
        else
        {
            mDownTime.text = UserModel.instance.mRewardGoldTime + "s";
        }
    }

    private void UpdateUserName()
    {
        mUserName.text = UserModel.instance.mNickName;
    }

    private void UpdateRecord()
    {
        mWinCount.text = UserModel.instance.mWinTimes.ToString();
        mContinueWinCount.text = UserModel.instance.mContinuousWinTimes.ToString();
    }

    private void UpdateGold()
    {
        mGold.text = UserModel.Instance.mGold.ToString();
    }

    /// <summary>
    /// Both arrows start visible, and each bound hides one of them: index -1 clamps to 0 and hides
    /// the left arrow, and an index of Count or more clamps to Count - 1 and hides the right arrow.
    /// With a single arena, both checks pass and both arrows hide. The clamped value is written
    /// back to the field, so the next click starts from a valid index.
    /// </summary>
    private void UpdatePkScene(int sceneIndex)
    {
        mLeftSceneButton.SetActive(true);
        mRightSceneButton.SetActive(true);

        if (sceneIndex <= 0)
        {
            mCurCricketPKSceneIndex = 0;
            sceneIndex = mCurCricketPKSceneIndex;
            mLeftSceneButton.SetActive(false);
        }

        if(sceneIndex >= mPKScenes.Count - 1)
        {
            mCurCricketPKSceneIndex = mPKScenes.Count - 1;
            sceneIndex = mCurCricketPKSceneIndex;
            mRightSceneButton.SetActive(false);
        }

        UnityHelper.UpdateSprite(Constant.res_path_ui + mPKScenes[sceneIndex].Name, mSceneName);
        mSceneName.SetNativeSize();
        UnityHelper.UpdateSprite(Constant.res_path_ui + mPKScenes[sceneIndex].ResImage, mSceneIcon);
        mSceneIcon.SetNativeSize();
        // Shows the arena's entry cost; MyCricketDialog checks CostGold for the saved arena index
        // against the player's gold before a PK.
        mSceneCostGold.text = mPKScenes[sceneIndex].CostGold.ToString();
    }

    public void ButtonClick(string param)
    {
        switch (param)
        {
            // Practice, MyCricket and pvp all open the same prefab and differ only in the
            // dialogName parameter, which MyCricketDialog.Start reads to choose the panel it
            // shows.
            case "Practice":
                {
                    Dictionary<string, System.Object> parameter = new Dictionary<string, object>();
                    parameter.Add("dialogName", "PracticeDialog");
                    DialogManager.Instance.CreateDialog("UI/MyCricket/MyCricketDialog", parameter);
                }
                break;
            case "MyCricket":
                {
                    Dictionary<string, System.Object> parameter = new Dictionary<string, object>();
                    parameter.Add("dialogName", "MyCricketDialog");
                    DialogManager.Instance.CreateDialog("UI/MyCricket/MyCricketDialog", parameter);
                }
                break;
            case "pvp":
                {
                    // The browsed arena is saved first, because the PK dialog reads this index
                    // from UserModel when it charges the entry cost.
                    UserModel.instance.UpdatePkSceneIndex(mCurCricketPKSceneIndex);
                    Dictionary<string, System.Object> parameter = new Dictionary<string, object>();
                    parameter.Add("dialogName", "PKDialog");
                    DialogManager.Instance.CreateDialog("UI/MyCricket/MyCricketDialog", parameter);
                }
                break;
            case "Catch":
                {
                    DialogManager.Instance.CreateDialog("UI/CatchCricket/CatchCricketDialog");
                }
                break;
            case "PKSceneLeft":
                {
                    // Pre-decrement moves the field before the call, and UpdatePkScene then
                    // clamps it, so repeated clicks at the end cannot push the index out of range.
                    UpdatePkScene(--mCurCricketPKSceneIndex);
                }
                break;
            case "PkSceneRight":
                {
                    UpdatePkScene(++mCurCricketPKSceneIndex);
                }
                break;
            case "AddGold":
                {
                    // A positive timer means the reward is still counting down, so only a tip
                    // appears; otherwise the gold is added and the timer restarts at
                    // ADD_GOLD_TIME. This branch does not redraw the labels itself; they change
                    // when MSG_UPDATE_GOLD or MSG_UPDATE_GOLD_BUTTON is handled.
                    if(UserModel.instance.mRewardGoldTime > 0)
                    {
                        DialogManager.Instance.AddTipDialog("铜币正在产出");
                    }
                    else
                    {
                        UserModel.instance.mGold += Constant.ADD_GOLD;
                        UserModel.instance.mRewardGoldTime = Constant.ADD_GOLD_TIME;
                    }
                }
                break;
            case "ChangeName":
                {
                    DialogManager.Instance.CreateDialog("UI/NickName/NickNameDialog");
                }
                break;
        }
    }
}
