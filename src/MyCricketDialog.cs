/*
 * One dialog serves three modes, chosen by the dialogName parameter: browsing owned crickets,
 * picking two for practice, or picking three for a PK match. InitUI rebuilds the list from
 * UserModel.mCrickets, keyed by UID, and shows the first entry's details. Clicking an item calls
 * UpdateSelectItem, which redraws the selection and details and, in the active mode, places the
 * UID into the current slot. The slot arrays mPracityCrickets and mPKCrickets use 0 for an empty
 * slot. The start buttons refuse until every slot is filled, then save the picks to UserModel,
 * load GameScene and close this dialog and the main menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyCricketDialog : BaseDialog
{
    //我的蛐蛐
    //蛐蛐信息窗口
    public GameObject mCricketInfoRoot;
    //蛐蛐列表项
    public GameObject mCricketItem;
    //滚动层根节点
    public Transform mScrollRoot;
    //练蛐蛐根节点
    public GameObject mPracityRoot;
    //PK蛐蛐根节点
    public GameObject mPKRoot;
    //我的蛐蛐根节点
    public GameObject mMyCricketRoot;

    public Text mSellPrice;
    /// <summary>
    /// Popup that ShowSkillInfo fills with the chosen skill's background, name and description and
    /// HideSkillInfo hides again.
    /// </summary>
    public GameObject mSkillInfoRoot;
    public Image mSkiiInfoBg;
    public Text mSkiiInfoName;
    public Text mSkiiInfoDes;
    /// <summary>
    /// mSkillBgs and mSkillTexts are paired by index: slot i shows skill i of the selected cricket,
    /// and ShowCricketInfo hides a slot's parent when the cricket has fewer skills.
    /// </summary>
    public Image[] mSkillBgs;
    public List<Text> mSkillTexts;

    //蛐蛐能力图标
    public Image mCricketInfoIcon;
    //蛐蛐经验条
    public Image mCrickrtInfoExp;
    //蛐蛐名字text
    public Text mName;
    //蛐蛐等级text
    public Text mLevel;
    //蛐蛐血量text
    public Text mHp;
    //蛐蛐经验text
    public Text mExp;
    //蛐蛐体力text
    public Text mPower;
    //蛐蛐攻击text
    public Text mAttack;
    //蛐蛐速度text
    public Text mSpeed;
    //蛐蛐暴击率
    public Text mCritRate;
    //蛐蛐具体伤害
    public Text mCritDamage;
    //蛐蛐闪避率
    public Text mParryRate;
    //蛐蛐闪避值
    public Text mParryDamage;
    //蛐蛐胜场
    public Text mWinTimes;
    //蛐蛐连胜
    public Text mContinuousWinTimes;
    //蛐蛐星级组
    public Image[] mStars;
    public RectTransform mStarParent;

    //蛐蛐列表组
    private Dictionary<long, CricketCtrl> mCricketItems = new Dictionary<long, CricketCtrl>();
    //当前选择蛐蛐
    private CricketInfo mSelectCricketInfo;

    //练蛐蛐
    //正在练的蛐蛐组
    private long[] mPracityCrickets = new long[2];
    //练蛐蛐当前选择的index
    private int mSelectPracityIndex = 0;
    //练蛐蛐蛐蛐头像
    public List<Image> mPracityCricketIcons;
    //练蛐蛐蛐蛐选择框
    public List<Image> mPracitySelectFlag;
    //练蛐蛐蛐蛐背景框
    public List<Image> mPracityCricketBgs;

    //PK蛐蛐
    //PK蛐蛐组
    private long[] mPKCrickets = new long[3];
    //PK蛐蛐当前选择的index
    private int mSelectPKIndex = 0;
    //PK蛐蛐蛐蛐头像
    public List<Image> mPKCricketIcons;
    //PK蛐蛐蛐蛐选择框
    public List<Image> mPKSelectFlag;
    //PK蛐蛐蛐蛐背景框
    public List<Image> mPkCricketBgs;

    //拥有的蛐蛐UID
    private long mUID;

    // Start is called before the first frame update
    void Start()
    {
        // MainUiDialog.ButtonClick sets this parameter. An unknown name leaves all three roots as
        // they are in the prefab, and InitUI still runs.
        string dialogName = (string)GetParameter("dialogName");
        if (dialogName == "MyCricketDialog")
        {
            mPracityRoot.SetActive(false);
            mPKRoot.SetActive(false);
            mMyCricketRoot.SetActive(true);
        }
        else if (dialogName == "PracticeDialog")
        {
            mPracityRoot.SetActive(true);
            mPKRoot.SetActive(false);
            mMyCricketRoot.SetActive(false);
        }
        else if(dialogName == "PKDialog")
        {
            mPracityRoot.SetActive(false);
            mPKRoot.SetActive(true);
            mMyCricketRoot.SetActive(false);
        }
        InitUI();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Destroys the existing list items and refills the list from UserModel.mCrickets, which is
    /// also how a sold cricket disappears after ButtonSellCricket. Only the first cricket
    /// enumerated gets its frame and detail panel. With no crickets the info panel is hidden and
    /// mSelectCricketInfo keeps its previous value.
    /// </summary>
    private void InitUI()
    {
        //删掉原有所有蛐蛐
        foreach (Transform child in mScrollRoot)
        {
            // Unity defers Destroy to the end of the frame, so the old children still sit under
            // mScrollRoot while the new items are added.
            Destroy(child.gameObject);
        }

        mCricketItems.Clear();

        int i = 0;
        //刷新按钮
        foreach (KeyValuePair<long, CricketInfo> cricket in UserModel.instance.mCrickets)
        {
            GameObject cricketItem = Instantiate(mCricketItem);
            cricketItem.transform.SetParent(mScrollRoot);
            // The scale is reset because SetParent keeps the world transform by default, which can
            // change the local scale under a scaled canvas.
            cricketItem.transform.localScale = Vector3.one;
            CricketCtrl cricketCtrl = cricketItem.GetComponent<CricketCtrl>();
            // UpdateSelectItem is passed as the click callback, so every item click comes back to
            // this dialog with that item's UID.
            cricketCtrl.InitItem(cricket.Value, UpdateSelectItem);
            mCricketItems.Add(cricket.Key, cricketCtrl);
            if(i == 0)
            {
                cricketCtrl.ShowSelect(cricket.Key);
                ShowCricketInfo(cricket.Key);
            }
            i++;
        }

        mCricketInfoRoot.SetActive(UserModel.instance.mCrickets.Count > 0);
    }

    /// <summary>
    /// Clears every slot badge first; AddPracityCricket or AddPkCricket then shows badges again
    /// only for UIDs still in the slots, so a replaced cricket loses its badge. Only the panel that
    /// is active at the time is updated.
    /// </summary>
    private void UpdateSelectItem(long uId)
    {
        foreach (KeyValuePair<long, CricketCtrl> cricket in mCricketItems)
        {
            cricket.Value.ShowSelect(uId);
            cricket.Value.ShowPkName(-1);
            cricket.Value.ShowPracityName(-1);
        }

        ShowCricketInfo(uId);

        //练蛐蛐
        if (mPracityRoot.activeSelf)
        {
            AddPracityCricket(uId);
        }
        //PK蛐蛐
        if (mPKRoot.activeSelf)
        {
            AddPkCricket(uId);
        }
    }

    /// <summary>
    /// index is the skill button's position and must be below the selected cricket's skillInfos
    /// count; ShowCricketInfo hides the buttons past that count.
    /// </summary>
    public void ShowSkillInfo(int index)
    {
        mSkillInfoRoot.SetActive(true);
        string skillId = mSelectCricketInfo.skillInfos[index];
        Static_Skill_t skill = StaticDataInterface.Skills.GetSkill(skillId);
        UnityHelper.UpdateSprite(Constant.res_path_ui + GameFunction.GetSkillBgRes(skill.Quality), mSkiiInfoBg);
        mSkiiInfoBg.SetNativeSize();
        mSkiiInfoName.text = skill.Name;
        mSkiiInfoDes.text = skill.Description;
    }

    public void HideSkillInfo()
    {
        mSkillInfoRoot.SetActive(false);
    }

    public void ButtonClose()
    {
        DialogManager.Instance.DestroyDialog(this);
    }

    /// <summary>
    /// 显示蛐蛐信息
    /// </summary>
    private void ShowCricketInfo(long uID)
    {
        // The dictionary indexer throws if uID is not a key; callers pass keys taken from this
        // same dictionary.
        mSelectCricketInfo = UserModel.instance.mCrickets[uID];
        Static_Cricket_t cricket = StaticDataInterface.Crickets.GetCricket(mSelectCricketInfo.ID);
        UnityHelper.UpdateSprite(Constant.res_path_game + cricket.Icon, mCricketInfoIcon);
        mCricketInfoIcon.SetNativeSize();
        mName.text = cricket.Name;
        mLevel.text = "Lv:" + mSelectCricketInfo.curLevel;
        for (int i = 0; i < mStars.Length; i++)
        {
            mStars[i].gameObject.SetActive(i < cricket.Star);
        }

        // The width grows by 41 per star, e.g. 3 stars give 123; the height is kept.
        mStarParent.sizeDelta = new Vector2(cricket.Star * 41, mStarParent.sizeDelta.y);

        mHp.text = mSelectCricketInfo.maxHp.ToString();
        int maxExp = GameFunction.GetCricketNextLevelExp(cricket.ID, mSelectCricketInfo.curLevel);
        mExp.text = mSelectCricketInfo.experience + "/" + maxExp;
        // Both operands are cast to float so the fill is a fraction, e.g. 30 out of 120 experience
        // gives 0.25, where integer division would give 0.
        mCrickrtInfoExp.fillAmount = (float)mSelectCricketInfo.experience / (float)maxExp;
        mPower.text = mSelectCricketInfo.curPower + "/" + mSelectCricketInfo.maxPower;
        mAttack.text = mSelectCricketInfo.maxAttck.ToString();
        mSpeed.text = mSelectCricketInfo.maxSpeed.ToString();
        mCritRate.text = mSelectCricketInfo.maxCritRate + "%";
        mCritDamage.text = mSelectCricketInfo.maxCritDamage.ToString();
        mParryRate.text = mSelectCricketInfo.maxParryRate + "%";
        mParryDamage.text = mSelectCricketInfo.maxParryDamage.ToString();
        // Total battles is wins plus losses, e.g. 5 wins and 3 losses show 5 wins out of 8
        // battles.
        mWinTimes.text = mSelectCricketInfo.winTimes + "胜/" + (mSelectCricketInfo.winTimes + mSelectCricketInfo.loseTimes) + "战";
        mContinuousWinTimes.text = mSelectCricketInfo.continuousWinTimes + "连胜";
        for(int i = 0; i < mSkillTexts.Count; i++)
        {
            // Each skill text's parent is switched on or off, and activeSelf is read back to
            // decide whether to fill it, so slot i is filled only when i is below the skill count.
            mSkillTexts[i].transform.parent.gameObject.SetActive(i < mSelectCricketInfo.skillInfos.Count);
            if (mSkillTexts[i].transform.parent.gameObject.activeSelf)
            {
                Static_Skill_t skill = StaticDataInterface.Skills.GetSkill(mSelectCricketInfo.skillInfos[i]);
                mSkillTexts[i].text = skill.Name;
                UnityHelper.UpdateSprite(Constant.res_path_ui + GameFunction.GetSkillBgRes(skill.Quality), mSkillBgs[i]);
                mSkillBgs[i].SetNativeSize();
            }
        }
        int sellPrice = StaticDataInterface.Crickets.GetCricket(mSelectCricketInfo.ID).SellPrice;
        // The price scales with level at one fifth per level and is truncated, e.g. base 100 at
        // level 3 gives (int)(100 * 3 * 0.2) = 60.
        sellPrice = (int)(sellPrice * mSelectCricketInfo.curLevel * 0.2f);
        mSellPrice.text = sellPrice.ToString();
    }

    /// <summary>
    /// 添加上阵练蛐蛐
    /// </summary>
    private void AddPracityCricket(long uId)
    {
        // A UID already in a slot is not placed again, and only a tip appears. Either way, the
        // loop below shows the badge again for every filled slot, using the slot index as the
        // sprite index.
        bool needRepeat = false;
        for(int i = 0; i < mPracityCrickets.Length; i++)
        {
            if(mPracityCrickets[i] != 0 && mPracityCrickets[i] == uId)
            {
                DialogManager.Instance.AddTipDialog("该蛐蛐已经上阵了");
                needRepeat = true;
                break;
            }
        }

        if(needRepeat == false)
        {
            //替换
            ConfirmAddPracityCricket(uId);
        }

        for (int i = 0; i < mPracityCrickets.Length; i++)
        {
            if (mPracityCrickets[i] != 0)
            {
                mCricketItems[mPracityCrickets[i]].ShowPracityName(i);
            }
        }
    }

    /// <summary>
    /// 确认添加上阵练蛐蛐
    /// </summary>
    private void ConfirmAddPracityCricket(long uId)
    {
        // Writes into the current slot, overwriting any cricket already there, then moves the
        // selection to the other slot, so picks in a row alternate between slots 0 and 1.
        CricketInfo cricket = UserModel.instance.mCrickets[uId];
        mPracityCrickets[mSelectPracityIndex] = uId;
        Static_Cricket_t staticCricket = StaticDataInterface.Crickets.GetCricket(cricket.ID);
        UnityHelper.UpdateSprite(Constant.res_path_game + staticCricket.Icon, mPracityCricketIcons[mSelectPracityIndex]);
        mPracityCricketIcons[mSelectPracityIndex].SetNativeSize();
        mPracityCricketIcons[mSelectPracityIndex].gameObject.SetActive(true);
        UnityHelper.UpdateSprite(Constant.res_path_ui + GameFunction.GetCricketBgRes(staticCricket.Star), mPracityCricketBgs[mSelectPracityIndex]);
        int nextSelect;
        if(mSelectPracityIndex == 0)
        {
            nextSelect = 1;
        }
        else
        {
            nextSelect = 0;
        }

        UpdatePracitySelect(nextSelect);
    }

    /// <summary>
    /// 是否可以用作PK
    /// </summary>
    private bool IsCanUsePk(long uId)
    {
        string cricketName = StaticDataInterface.Crickets.GetCricket(UserModel.instance.mCrickets[uId].ID).Name;
        //判断是否已经上阵
        for (int i = 0; i < mPKCrickets.Length; i++)
        {
            // Returns false with a tip when the UID already holds a PK slot; an empty slot holds 0
            // and is skipped.
            if (mPKCrickets[i] != 0 && mPKCrickets[i] == uId)
            {
                DialogManager.Instance.AddTipDialog("该蛐蛐已经上阵了");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 添加上阵pk蛐蛐
    /// </summary>
    private void AddPkCricket(long uId)
    {
        if (IsCanUsePk(uId))
        {
            //替换
            ConfirmAddPKCricket(uId);
        }

        for (int i = 0; i < mPKCrickets.Length; i++)
        {
            if (mPKCrickets[i] != 0)
            {
                mCricketItems[mPKCrickets[i]].ShowPkName(i);
            }
        }
    }

    /// <summary>
    /// 确认添加上阵PK蛐蛐
    /// </summary>
    private void ConfirmAddPKCricket(long uId)
    {
        CricketInfo cricket = UserModel.instance.mCrickets[uId];
        // Fills the current PK slot, replacing any occupant, then advances the selection 0 → 1 → 2
        // → 0, so three picks in a row fill every slot.
        mPKCrickets[mSelectPKIndex] = uId;
        Static_Cricket_t staticCricket = StaticDataInterface.Crickets.GetCricket(cricket.ID);
        UnityHelper.UpdateSprite(Constant.res_path_game + staticCricket.Icon, mPKCricketIcons[mSelectPKIndex]);
        mPKCricketIcons[mSelectPKIndex].SetNativeSize();
        mPKCricketIcons[mSelectPKIndex].gameObject.SetActive(true);
        UnityHelper.UpdateSprite(Constant.res_path_ui + GameFunction.GetCricketBgRes(staticCricket.Star), mPkCricketBgs[mSelectPKIndex]);
        mSelectPKIndex++;
        if(mSelectPKIndex > 2)
        {
            mSelectPKIndex = 0;
        }
        UpdatePKSelect(mSelectPKIndex);
    }

    /// <summary>
    /// 更新练蛐蛐选择
    /// </summary>
    private void UpdatePracitySelect(int index)
    {
        // Stores the slot that the next pick replaces; the flag lines use exactly two practice
        // slots.
        mSelectPracityIndex = index;
        mPracitySelectFlag[0].gameObject.SetActive(index == 0);
        mPracitySelectFlag[1].gameObject.SetActive(index == 1);
    }

    /// <summary>
    /// 更新pk蛐蛐选择
    /// </summary>
    private void UpdatePKSelect(int index)
    {
        mSelectPKIndex = index;
        mPKSelectFlag[0].gameObject.SetActive(index == 0);
        mPKSelectFlag[1].gameObject.SetActive(index == 1);
        mPKSelectFlag[2].gameObject.SetActive(index == 2);
    }

    public void ButtonSellCricket()
    {
        // The confirm callback sells the selected cricket and rebuilds the list through InitUI;
        // the cancel callback does nothing.
        DialogManager.Instance.AddPopDialog("确定要出售该蛐蛐吗？",
            delegate ()
            {
                UserModel.instance.SellCricket(mSelectCricketInfo.UID);
                InitUI();
            },
            delegate ()
            {
            });
    }

    /// <summary>
    /// 练蛐蛐按钮事件
    /// </summary>
    /// <param name="parameter"></param>
    public void ButtonPracityClick(string parameter)
    {
        switch (parameter)
        {
            case "pracity1":
                {
                    UpdatePracitySelect(0);
                }
                break;
            case "pracity2":
                {
                    UpdatePracitySelect(1);
                }
                break;
            case "pracity":
                {
                    // Both slots must hold a non-zero UID before practice can start.
                    if(mPracityCrickets[0] == 0 || mPracityCrickets[1] == 0)
                    {
                        DialogManager.Instance.AddTipDialog("请放置2个蛐蛐");
                        return;
                    }
                    // The picks are saved to UserModel before the scene load starts, and this
                    // dialog and the main menu are destroyed right after the load is requested.
                    UserModel.instance.UpdatePracityCrickets(this.mPracityCrickets);
                    UnityHelper.LoadSceneAsync("GameScene", null);

                    DialogManager.Instance.DestroyDialog(this);
                    DialogManager.Instance.DestroyDialog("UI/MainUI/MainUiDialog", false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// pk按钮事件
    /// </summary>
    /// <param name="parameter"></param>
    public void ButtonPKClick(string parameter)
    {
        switch (parameter)
        {
            case "pk1":
                {
                    UpdatePKSelect(0);
                }
                break;
            case "pk2":
                {
                    UpdatePKSelect(1);
                }
                break;
            case "pk3":
                {
                    UpdatePKSelect(2);
                }
                break;
            case "pk":
                {
                    //PK场景
                    int sceneIndex = UserModel.instance.mPkSceneIndex;
                    // The cost comes from the arena index saved by MainUiDialog's pvp button,
                    // which is the arena browsed there.
                    int cost = StaticDataInterface.PKScene.GetSceneData(sceneIndex).CostGold;
                    // Gold is checked before the slots, so a low balance is reported even when the
                    // slots are empty; gold is deducted only after both checks pass.
                    if(UserModel.instance.mGold < cost)
                    {
                        DialogManager.Instance.AddTipDialog("铜币不足");
                        return;
                    }
                    if (mPKCrickets[0] == 0 || mPKCrickets[1] == 0 || mPKCrickets[2] == 0)
                    {
                        DialogManager.Instance.AddTipDialog("请放置3个蛐蛐");
                        return;
                    }
                    UserModel.instance.UpdatePkCrickets(this.mPKCrickets);
                    //消耗铜币
                    UserModel.instance.mGold -= cost;

                    UnityHelper.LoadSceneAsync("GameScene", null);

                    DialogManager.Instance.DestroyDialog(this);
                    DialogManager.Instance.DestroyDialog("UI/MainUI/MainUiDialog", false);
                }
                break;
            default:
                break;
        }
    }
}
