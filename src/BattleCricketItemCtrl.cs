/*
 * Fills one result row of the post-battle screen for a single cricket and, on a win, grants and
 * animates its experience gain. InitPkItem or InitPracityItem picks the cricket from GameManager's
 * PK or practice arrays by slot index and stores that index and mode. It then draws the row
 * through InitItemInfo and starts UpdateExpText, which adds the experience to the user's cricket
 * and counts the bar up. A lost slot shows no gain and grants nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleCricketItemCtrl : MonoBehaviour
{
    //胜负标识
    public Image mBattleResultFlag;
    public Image mFramgeBg;
    public Image mCricketBg;
    public Image mCricketIcon;
    public Text mCricketName;
    public Text mCricketLv;
    public Text mCricketExp;
    public Text mCricketAddExp;
    public Image mExpProgress;
    public Image mAddExpProgress;
    /// <summary>
    /// Result flag sprites: [0] for a win, [1] for a loss with power left, [2] for a loss with
    /// curPower at or below zero.
    /// </summary>
    public Sprite[] mBattleSprites;
    /// <summary>
    /// Frame sprites: [0] for a won slot, [1] for a lost one.
    /// </summary>
    public Sprite[] mFramgeBgSprites;

    public Image mPkName;
    /// <summary>
    /// Slot name sprites for PK rows. mPracityNameSprites below serves practice rows, and both are
    /// indexed by the slot index.
    /// </summary>
    public Sprite[] mPkNameSprites;
    public Sprite[] mPracityNameSprites;

    /// <summary>
    /// Experience gained this battle. It is set before UpdateExpText starts and passed to
    /// AddCricketExp there.
    /// </summary>
    private int mAddExp;
    /// <summary>
    /// Slot index into GameManager's result and cricket arrays. InitItemInfo and UpdateExpText read
    /// it, so each Init method sets it first.
    /// </summary>
    private int mIndex;
    /// <summary>
    /// Tells UpdateExpText which array the slot's cricket comes from.
    /// </summary>
    private bool mIsPk;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitPkItem(int index)
    {
        mIndex = index;
        mIsPk = true;
        var data = GameManager.Instance.mSelfPKCrickets[index];
        InitItemInfo(data);

        ShowPkName(index, true);
        bool isWin = GameManager.Instance.mPkResult[index];
        if (!isWin)
        {
            mCricketAddExp.text = "";
            return;
        }
        var enemyData = GameManager.Instance.mEnemyPKCrickets[index];
        var selfData = GameManager.Instance.mSelfPKCrickets[index];
        Static_Cricket_t enemyCricket = StaticDataInterface.Crickets.GetCricket(enemyData.ID);
        // The gain comes from the beaten enemy's level, this cricket's level and the enemy's
        // DeadExp. The text shows it before the animation adds it.
        mAddExp = GameFunction.GetCricktAddExp(enemyData.curLevel, selfData.curLevel, enemyCricket.DeadExp);
        mCricketAddExp.text = "+" + mAddExp;
        StartCoroutine(UpdateExpText());
    }

    public void InitPracityItem(int index)
    {
        mIndex = index;
        mIsPk = false;
        InitItemInfo(GameManager.Instance.mPracityCrickets[index]);
        ShowPkName(index, false);
        bool isWin = GameManager.Instance.mPkResult[index];
        if (!isWin)
        {
            mCricketAddExp.text = "";
            return;
        }
        // Practice pits two crickets against each other, so the opponent is the other slot: index
        // 0 faces 1, and index 1 faces 0.
        int otherIndex = index == 0 ? 1 : 0;
        var selfData = GameManager.Instance.mPracityCrickets[index];
        var enemyData = GameManager.Instance.mPracityCrickets[otherIndex];
        int deadExp = StaticDataInterface.Crickets.GetCricket(enemyData.ID).DeadExp;
        mAddExp = GameFunction.GetCricktAddExp(enemyData.curLevel, selfData.curLevel, deadExp);
        mCricketAddExp.text = "+" + mAddExp;
        StartCoroutine(UpdateExpText());
    }

    public void InitItemInfo(CricketInfo cricketInfo)
    {
        Static_Cricket_t cricket = StaticDataInterface.Crickets.GetCricket(cricketInfo.ID);
        float expValue = cricketInfo.experience;
        float nextLevelValue = GameFunction.GetCricketNextLevelExp(cricketInfo.ID, cricketInfo.curLevel);

        // Bar fill is the share of the current level's requirement already earned, e.g. 30 of 120
        // gives 0.25.
        mExpProgress.fillAmount = expValue / nextLevelValue;
        mCricketExp.text = expValue + "/" + nextLevelValue;
        mCricketName.text = cricket.Name;
        mCricketLv.text = "Lv." + cricketInfo.curLevel;
        string bg = GameFunction.GetCricketBgRes(cricket.Star);
        UnityHelper.UpdateSprite(Constant.res_path_ui + bg, mCricketBg);
        UnityHelper.UpdateSprite(Constant.res_path_game + cricket.Icon, mCricketIcon);
        // Reads mIndex, which only the Init methods set, so a direct call before them reads slot
        // 0's result.
        bool isWin = GameManager.Instance.mPkResult[mIndex];
        mFramgeBg.sprite = isWin ? mFramgeBgSprites[0] : mFramgeBgSprites[1];
        if (isWin)
        {
            mBattleResultFlag.sprite = mBattleSprites[0];
        }
        else
        {
            // A loser with no power left gets the third flag, and one still holding power gets the
            // second.
            if (cricketInfo.curPower <= 0)
            {
                mBattleResultFlag.sprite = mBattleSprites[2];
            }
            else
            {
                mBattleResultFlag.sprite = mBattleSprites[1];
            }
        }
    }

    public void ShowPkName(int index, bool isPk)
    {
        if (isPk)
        {
            mPkName.sprite = mPkNameSprites[index];
            mPkName.SetNativeSize();
        }
        else
        {
            mPkName.sprite = mPracityNameSprites[index];
            mPkName.SetNativeSize();
        }
    }

    /// <summary>
    /// Experience added per fixed step of the count-up: a gain of 10 takes 20 steps.
    /// </summary>
    private float mAddExpSpeedRate = 0.5f;
    private IEnumerator UpdateExpText()
    {
        CricketInfo cricketInfo;
        if (mIsPk)
        {
            cricketInfo = GameManager.Instance.mSelfPKCrickets[mIndex];
        }
        else
        {
            cricketInfo = GameManager.Instance.mPracityCrickets[mIndex];
        }

        // Old level, experience and requirement are captured before AddCricketExp, so the
        // animation starts from where the bar stood.
        int oldLv = cricketInfo.curLevel;
        float oldExp = cricketInfo.experience;
        int oldNextLevelExp = GameFunction.GetCricketNextLevelExp(cricketInfo.ID, cricketInfo.curLevel);
        // The same record is read again after this call. The level-up branch runs only if it then
        // reports a higher level.
        UserModel.instance.AddCricketExp(cricketInfo.UID, mAddExp);
        int newLv = cricketInfo.curLevel;
        int newExp = cricketInfo.experience;
        int newNextLevelExp = GameFunction.GetCricketNextLevelExp(cricketInfo.ID, cricketInfo.curLevel);
        if (newLv > oldLv)
        {
            // The preview bar is shown full while the old level is counted to its end.
            mAddExpProgress.fillAmount = 1;
            float value = oldExp;
            float allValue = oldNextLevelExp;
            bool isLevel = false;
            // Two phases share this loop. First, value climbs from oldExp to the old requirement;
            // then it restarts at 0 and climbs to newExp against the new requirement. Example:
            // 90/100 plus a gain that leaves the record at 20 exp on the next level counts 90 to
            // 100, shows the new level, then counts 0 to 20. Only one level-up is animated.
            while (value < allValue)
            {
                value += mAddExpSpeedRate;
                if (value >= allValue)
                {
                    value = allValue;
                }
                if (isLevel)
                {
                    mCricketExp.text = ((int)value).ToString() + "/" + newNextLevelExp;
                    mExpProgress.fillAmount = value / newNextLevelExp;
                }
                else
                {
                    // Casting to int shows a half step such as 12.5 as 12.
                    mCricketExp.text = ((int)value).ToString() + "/" + allValue;
                    mExpProgress.fillAmount = value / allValue;
                }

                // Switches phase once the old bar is full. The target becomes newExp, so a new
                // experience of 0 ends the loop at once.
                if (value == allValue && !isLevel)
                {
                    value = 0;
                    allValue = newExp;
                    isLevel = true;
                    mAddExpProgress.fillAmount = (float)newExp / (float)newNextLevelExp;
                    mExpProgress.fillAmount = value / newNextLevelExp;
                    mCricketLv.text = "Lv." + cricketInfo.curLevel;
                }
                yield return new WaitForFixedUpdate();
            }

        }
        else
        {
            // No level-up: the preview shows the final fill against the old requirement, and the
            // main bar counts up to it.
            mAddExpProgress.fillAmount = (float)newExp / (float)oldNextLevelExp;
            while (oldExp < newExp)
            {
                oldExp += mAddExpSpeedRate;
                if (oldExp >= newExp)
                {
                    oldExp = newExp;
                }
                mCricketExp.text = ((int)oldExp).ToString() + "/" + oldNextLevelExp;
                mExpProgress.fillAmount = oldExp / oldNextLevelExp;
                yield return new WaitForFixedUpdate();
            }

        }


    }
}
