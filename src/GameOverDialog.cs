/*
 * Fills the end-of-battle screen for a PK or a practice match, chosen by UserModel.mIsPK. Each
 * result row goes to a BattleCricketItemCtrl, whose Init call also grants that cricket's
 * experience. A PK win records the result and pays twice the scene cost in gold. Close removes
 * this dialog and the battle dialog and loads the main scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverDialog : BaseDialog
{
    public GameObject mPkRoot;
    //PK金币结算
    public Text mGoldValue;
    public Image[] mResultIcon;
    public BattleCricketItemCtrl[] mBattleCricketCtrl;
    private bool mIsPk;
    void Start()
    {
        mIsPk = UserModel.instance.mIsPK;
        if (mIsPk)
        {
            InitPkResultInfo();
        }
        else
        {
            InitPracityResultInfo();
        }
    }

    void Update()
    {

    }

    private void InitPkResultInfo()
    {
        bool isWin = GameManager.Instance.GetBattleIsWin();
        UserModel.instance.UpdateRecord(isWin);

        mPkRoot.SetActive(true);
        mResultIcon[0].gameObject.SetActive(isWin);
        mResultIcon[1].gameObject.SetActive(!isWin);
        if (isWin)
        {
            var scene = StaticDataInterface.PKScene.GetSceneData(UserModel.Instance.mPkSceneIndex);
            // A scene costing 100 pays back 200.
            int gold = scene.CostGold * 2;
            UserModel.instance.mGold += gold;
            mGoldValue.text = "+" + gold;
        }
        else
        {
            mGoldValue.text = "";
            // On a loss the whole gold row is hidden.
            mGoldValue.transform.parent.gameObject.SetActive(false);
        }

        // One row per own PK cricket, so mBattleCricketCtrl needs at least that many items.
        for (int i = 0; i < GameManager.Instance.mSelfPKCrickets.Length; i++)
        {
            mBattleCricketCtrl[i].InitPkItem(i);
        }
    }

    private void InitPracityResultInfo()
    {
        mPkRoot.SetActive(false);
        mResultIcon[0].gameObject.SetActive(true);
        mResultIcon[1].gameObject.SetActive(false);

        for (int i = 0; i < mBattleCricketCtrl.Length; i++)
        {
            // In practice only the item at index 2 is hidden.
            mBattleCricketCtrl[i].gameObject.SetActive(i != 2);
        }
        for (int i = 0; i < GameManager.Instance.mPracityCrickets.Length; i++)
        {
            mBattleCricketCtrl[i].InitPracityItem(i);
        }
    }


    public void ButtonClick(string parameter)
    {
        switch (parameter)
        {
            case "close":
                {
                    DialogManager.Instance.DestroyDialog(this);
                    DialogManager.Instance.DestroyDialog("UI/Battle/BattleDialog");
                    UnityHelper.LoadSceneAsync("MainScene");
                    break;
                }
            case "Pk":
                {
                    break;
                }

        }
    }
}
