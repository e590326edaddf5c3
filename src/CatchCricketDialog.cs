/*
 * Shows the scene-selection screen for catching crickets: the user's gold, each birth scene's
 * cost, a bobbing marker on the selected scene, and an enter button that pays the cost and opens
 * the matching catching dialog. Start registers for gold-update messages, which OnDestroy removes.
 * Start also loads the scene list, which the cost labels and the enter button index by the
 * selected position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CatchCricketDialog : BaseDialog, IMessageHandler
{
    public Text mUserGold;
    //场次花费铜币
    public Text[] mGoldScene;
    /// <summary>
    /// 标识精灵
    /// </summary>
    public Image[] mSelectFlag;
    /// <summary>
    /// 选中高亮场景
    /// </summary>
    public Sprite[] mSceneName;
    public Image mSelectSceneName;
    /// <summary>
    /// Position into mBirthScenes, mSelectFlag and mSceneName alike. It starts at the first scene.
    /// </summary>
    private int mSelectSceneIndex = 0;
    /// <summary>
    /// 蟋蟀出生场景
    /// </summary>
    private List<Static_BirthScene_t> mBirthScenes;
    void Start()
    {
        MessageManager.GetInstance().AddListener(Constant.MSG_UPDATE_GOLD, this);
        UpdateGold();
        mSelectSceneIndex = 0;
        // Runs before mBirthScenes is loaded, which works because it only touches the flags and
        // the name sprite.
        UpdateSelectScene();
        mBirthScenes = StaticDataInterface.BrithScene.GetDiffSceneDatas();
        for (int i = 0; i < mBirthScenes.Count; i++)
        {
            mGoldScene[i].text = mBirthScenes[i].CostGold.ToString();
        }
    }

    void OnDestroy()
    {
        MessageManager.GetInstance().RemoveListenerAll(this);
    }

    /// <summary>
    /// Phase of the bobbing marker, advanced by perRadian each frame.
    /// </summary>
    private float radian = 0;
    private float perRadian = 0.05f;  //每一帧用弧度值表示角度值
    private float radius = 1;        //振幅，想让物体上下浮动的幅度

    void Update()
    {
        radian += perRadian;   //度 = 弧度 * 180 / π;弧度 = 度 * π / 180;
        float dy = Mathf.Cos(radian) * radius;  //物体每一帧的位移 = 振幅 * Cos( 当前弧度 )
        for (int i = 0; i < mSelectFlag.Length; i++)
        {
            // Each frame adds dy to the current y rather than setting it. The summed cosines make
            // the marker drift back and forth, roughly radius / perRadian = 20 units to either
            // side, at a speed tied to frame rate.
            mSelectFlag[i].transform.localPosition = new Vector3(mSelectFlag[i].transform.localPosition.x, mSelectFlag[i].transform.localPosition.y + dy, 0);
        }
    }

    public void MessageCallbackHandler(string route, object msg)
    {
        // Only the gold-update route is handled; other routes are ignored.
        if (route == Constant.MSG_UPDATE_GOLD)
        {
            UpdateGold();
        }
    }

    private void UpdateGold()
    {
        mUserGold.text = UserModel.Instance.mGold.ToString();
    }

    private void UpdateSelectScene()
    {
        for (int i = 0; i < mSelectFlag.Length; i++)
        {
            mSelectFlag[i].gameObject.SetActive(i == mSelectSceneIndex);
        }

        mSelectSceneName.sprite = mSceneName[mSelectSceneIndex];
    }

    /// <summary>
    /// 进入选中场景
    /// </summary>
    public void EnterCatchScene(int index)
    {
        mSelectSceneIndex = index;
        UpdateSelectScene();
    }

    public void ButtonClick(string parameter)
    {
        switch (parameter)
        {
            case "close":
                {
                    DialogManager.Instance.DestroyDialog(this);
                    break;
                }
            case "enter":
                {
                    if (UserModel.instance.mGold < mBirthScenes[mSelectSceneIndex].CostGold)
                    {
                        DialogManager.Instance.AddTipDialog("铜币不足");
                        return;
                    }
                    // Gold is taken here, before the dialog opens. The opened dialog reads the
                    // scene ID from paramDic.
                    UserModel.instance.mGold -= mBirthScenes[mSelectSceneIndex].CostGold;
                    Dictionary<string, object> paramDic = new Dictionary<string, object>()
                    {
                        {"SceneID",mBirthScenes[mSelectSceneIndex].ID}
                    };
                    // Each of these three scene IDs opens its own dialog prefab; any other ID
                    // opens none.
                    if (mBirthScenes[mSelectSceneIndex].ID == "scene002")
                    {
                        DialogManager.Instance.CreateDialog("UI/BirthScene/BirthSceneDialog", paramDic);
                    }
                    else if (mBirthScenes[mSelectSceneIndex].ID == "scene001")
                    {
                        DialogManager.Instance.CreateDialog("UI/BirthScene/BirthScene1Dialog", paramDic);
                    }
                    else if (mBirthScenes[mSelectSceneIndex].ID == "scene003")
                    {
                        DialogManager.Instance.CreateDialog("UI/BirthScene/BirthScene2Dialog", paramDic);
                    }

                    break;
                }

        }
    }
}
