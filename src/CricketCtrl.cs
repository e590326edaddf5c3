/*
 * Controls one cricket entry in a list. InitItem fills the entry's name, icon and star-based
 * background from static data and stores a click callback. The Show methods switch the entry's
 * selection frame, slot badges and result flags on or off, and ButtonClick hands the stored UID
 * back to whoever supplied the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ShowPkResult casts these values to int and uses them as indexes into CricketCtrl.mPkResultFlags,
/// so Win shows flag 0, Lose flag 1, Equal flag 2 and Dead flag 3; the flag list order has to
/// follow this enum order.
/// </summary>
public enum CricketBattleStatus
{
    Win = 0,    //胜利
    Lose,       //失败
    Equal,      //平局
    Dead,       //战死（体力耗尽）
}

public class CricketCtrl : MonoBehaviour
{
    public Text mNameText;
    public Image mCricketIcon;
    public Image mPkName;
    public Sprite[] mPkNameSprites;
    public Image mPracityName;
    public Sprite[] mPracityNameSprites;
    public Image mSelectFrame;
    public Image mCricketBg;
    public List<Image> mPkResultFlags;
    /// <summary>
    /// InitItem sets this, and ButtonClick does nothing while it is null.
    /// </summary>
    private Action<long> mCallBack;
    public long mUid;
    public string mCricketName;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void InitItem(CricketInfo cricketInfo, Action<long> callBack)
    {
        this.mUid = cricketInfo.UID;
        Static_Cricket_t cricket = StaticDataInterface.Crickets.GetCricket(cricketInfo.ID);
        this.mCricketName = cricket.Name;
        this.mNameText.text = this.mCricketName;
        UnityHelper.UpdateSprite(Constant.res_path_game + cricket.Icon, this.mCricketIcon);
        this.mCricketIcon.SetNativeSize();
        UnityHelper.UpdateSprite(Constant.res_path_ui + GameFunction.GetCricketBgRes(cricket.Star), this.mCricketBg);
        this.mCricketBg.SetNativeSize();
        this.mCallBack = callBack;
    }

    /// <summary>
    /// The frame is shown only when uID equals this entry's UID, so calling this on every entry
    /// with the same UID leaves one frame visible.
    /// </summary>
    public void ShowSelect(long uID)
    {
        this.mSelectFrame.gameObject.SetActive(mUid == uID);
    }

    /// <summary>
    /// An index of -1 hides the badge; any other index picks a sprite from mPkNameSprites, e.g. 2
    /// shows the third sprite.
    /// </summary>
    public void ShowPkName(int index)
    {
        if (index == -1)
        {
            mPkName.gameObject.SetActive(false);
        }
        else
        {
            this.mPkName.sprite = mPkNameSprites[index];
            this.mPkName.SetNativeSize();
            mPkName.gameObject.SetActive(true);
        }
    }

    public void ShowPracityName(int index)
    {
        if (index == -1)
        {
            mPracityName.gameObject.SetActive(false);
        }
        else
        {
            this.mPracityName.sprite = mPracityNameSprites[index];
            this.mPracityName.SetNativeSize();
            mPracityName.gameObject.SetActive(true);
        }
    }

    public void ShowPkResult(CricketBattleStatus battleStatus)
    {
        int index = (int)battleStatus;
        for(int i = 0; i < mPkResultFlags.Count; i++)
        {
            mPkResultFlags[i].gameObject.SetActive(i == index);
        }
    }

    public void ButtonClick()
    {
        if(mCallBack != null)
        {
            mCallBack(mUid);
        }
    }
}
