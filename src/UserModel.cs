/*
 * Holds the player's saved state: gold, nickname, battle records, owned crickets keyed by unique
 * ID, and power-recovery timing. Instance loads it lazily from PlayerPrefsEx or builds a
 * first-time save with starter crickets, so static data must be loaded first. Changes go through
 * methods or setters that set mUserInfoChanged, and some of them also send messages to listeners.
 * CheckSaveData writes the whole object back only while that flag is set.
 */
using System;
using System.Collections.Generic;
using Serialization;
using UnityEngine;

[Serializable]
public class UserModel
{
    /// <summary>
    /// Read directly by MainScene's callback. Unlike Instance it never triggers a load, so it stays
    /// null until Instance has been read once.
    /// </summary>
    public static UserModel instance;

    private long _gold;
    public static UserModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Load();
            }

            return instance;
        }
        set { instance = value; }
    }
    /// <summary>
    /// Set by Init. StartScene checks it before saving on quit or pause.
    /// </summary>
    public static bool mIsInited { get; private set; }

    /// <summary>
    /// Keyed by the cricket's unique ID, which GetCricketUniqueID hands out.
    /// </summary>
    public SerializableDictionary<long, CricketInfo> mCrickets = new SerializableDictionary<long, CricketInfo>();

    public long mGold
    {
        get
        {
            return _gold;
        }
        set
        {
            // Every assignment, even of the same value, notifies listeners and marks the save
            // dirty.
            _gold = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_GOLD);
            mUserInfoChanged = true;
        }
    }

    private string _nickName;

    public string mNickName
    {
        get
        {
            return _nickName;
        }
        set
        {
            _nickName = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_USERNAME);
            mUserInfoChanged = true;
        }
    }

    public int mWinTimes;//练习蛐蛐胜利次数

    public int mLoseTimes;//蛐蛐争斗失败次数

    public int mContinuousWinTimes;//连胜

    /// <summary>
    /// Cricket UIDs chosen for practice (two slots) and for PK (three slots). Init replaces both
    /// with zeroed arrays each time it runs.
    /// </summary>
    public long[] mPracityCricketUIDs = new long[2];

    public long[] mSelfPKCricketUIDs = new long[3];

    /// <summary>
    /// Timestamp in milliseconds of the last refresh, used by UpdateOffLineDate to measure time
    /// away.
    /// </summary>
    public long mLastReflashTime = 0;

    private int _rewardGoldTime;

    public int mRewardGoldTime
    {
        get
        {
            return _rewardGoldTime;
        }

        set
        {
            _rewardGoldTime = value;
            MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_GOLD_BUTTON);
            mUserInfoChanged = true;
        }
    }

    /// <summary>
    /// True after UpdatePkCrickets and false after UpdatePracityCrickets, so it shows which
    /// selection was set last.
    /// </summary>
    public bool mIsPK = false;

    public int mPkSceneIndex;//当前争斗到第几关

    public bool mUserInfoChanged;

    private static UserModel Load()
    {
        var model = PlayerPrefsEx.GetObject<UserModel>(Constant.KEY_USER_SAVE_DATA);
        if (null == model)
        {
            model = new UserModel();
            model.LoadInitData();
        }
        return model;
    }

    public void Init()
    {
        // Registers a callback that lowers the reward-gold countdown, with the same scheduler
        // arguments MainScene uses for power. The returned handle is not stored.
        SchedulerManager.Instance.Scheduler(() =>
        {
            UpdateRewardGoldTime();
        }, 1, -1);

        mPracityCricketUIDs = new long[2];
        mSelfPKCricketUIDs = new long[3];

        mIsInited = true;
    }

    //第一次游戏的用户初始化
    private void LoadInitData()
    {
        // Gold and nickname are set through their backing fields, so no messages go out for them.
        // mRewardGoldTime goes through its setter and does send one.
        _gold = 1500;
        mWinTimes = 0;
        mLoseTimes = 0;
        mContinuousWinTimes = 0;
        mRewardGoldTime = 0;
        _nickName = "促织大师";

        mLastReflashTime = Utils.TimestampNow();
        //第一次登录 添加免费蛐蛐
        for (int i = 0; i < Constant.FREE_CRICKET_COUNT; i++)
        {
            // The star level for each free cricket comes from RandomRange(1, 3), and the cricket
            // is then drawn from the static table for that level.
            int star = UnityHelper.RandomRange(1, 3);

            string cricketID = StaticDataInterface.Crickets.GetRandomCricketByStar(star);
            AddCrickets(cricketID);
        }
        mUserInfoChanged = true;
        Debug.Log("初始化用户数据");
    }

    public void UpdateRecord(bool isWin)
    {
        if (isWin)
        {
            mWinTimes++;
            mContinuousWinTimes++;
        }
        else
        {
            mLoseTimes++;
            mContinuousWinTimes = 0;
        }

        MessageManager.GetInstance().EmitMessage(Constant.MSG_UPDATE_RECORD);
        mUserInfoChanged = true;
    }


    public void UpdateCricketInfo(long uId, int power)
    {
        if (!mCrickets.ContainsKey(uId))
        {
            return;
        }
        // Writing the same power is ignored, so it does not mark the save dirty.
        if (mCrickets[uId].curPower == power)
        {
            return;
        }
        mCrickets[uId].curPower = power;
        mUserInfoChanged = true;
    }

    public void UpdateCricketPower(long uID, int addPower)
    {
        if (!mCrickets.ContainsKey(uID))
        {
            return;
        }
        // Nothing changes for a cricket already at or above max. Otherwise power is added and then
        // capped, e.g. 8 of 10 plus 5 gives 10.
        if (mCrickets[uID].curPower >= mCrickets[uID].maxPower)
        {
            return;
        }
        mCrickets[uID].curPower += addPower;
        if (mCrickets[uID].curPower > mCrickets[uID].maxPower)
        {
            mCrickets[uID].curPower = mCrickets[uID].maxPower;
        }
        mUserInfoChanged = true;
    }
    public void UpdateCricketRecord(long uID, bool isWin)
    {
        if (!mCrickets.ContainsKey(uID))
        {
            return;
        }
        if (isWin)
        {
            mCrickets[uID].continuousWinTimes++;
            mCrickets[uID].winTimes++;
        }
        else
        {
            mCrickets[uID].loseTimes++;
            mCrickets[uID].continuousWinTimes = 0;
        }
        mUserInfoChanged = true;
    }

    public void SellCricket(long uID)
    {
        if (!mCrickets.ContainsKey(uID))
        {
            return;
        }

        var staticCricket = StaticDataInterface.Crickets.GetCricket(mCrickets[uID].ID);
        var price = staticCricket.SellPrice;

        // The sale price scales with level: SellPrice 100 at level 3 gives (int)(100 × 3 × 0.2) =
        // 60. Adding through mGold notifies gold listeners.
        price = (int)(price * mCrickets[uID].curLevel * 0.2f);
        mGold += price;

        mCrickets.Remove(uID);
        mUserInfoChanged = true;
    }

    public void RemoveCricket(long uID)
    {
        if (!mCrickets.ContainsKey(uID))
        {
            return;
        }
        mCrickets.Remove(uID);
        mUserInfoChanged = true;
    }

    public void AddCrickets(string cricketID)
    {
        long uid = GetCricketUniqueID();

        var staticCricket = StaticDataInterface.Crickets.GetCricket(cricketID);

        CricketInfo info = new CricketInfo();
        info.ID = cricketID;
        info.UID = uid;
        info.winTimes = 0;
        info.loseTimes = 0;
        info.continuousWinTimes = 0;
        info.experience = 0;

        int curLevel = UnityHelper.RandomRange(staticCricket.MinLevel, staticCricket.MaxLevel);
        info.curLevel = curLevel;

        info.initHp = UnityHelper.RandomRange(staticCricket.MinHp, staticCricket.MaxHp);
        info.initPower = UnityHelper.RandomRange(staticCricket.MinPower, staticCricket.MaxPower);
        info.initAttack = UnityHelper.RandomRange(staticCricket.MinAttack, staticCricket.MaxAttack);
        info.initSpeed = UnityHelper.RandomRange(staticCricket.MinSpeed, staticCricket.MaxSpeed);
        info.initCritRate = UnityHelper.RandomRange(staticCricket.MinCritRate, staticCricket.MaxCritRate);
        info.initCritDamage = UnityHelper.RandomRange(staticCricket.MinCritDamage, staticCricket.MaxCritDamage);
        info.initParryRate = UnityHelper.RandomRange(staticCricket.MinParryRate, staticCricket.MaxParryRate);
        info.initParryDamage = UnityHelper.RandomRange(staticCricket.MinParryDamage, staticCricket.MaxParryDamage);

        info.curCounterattackRate = UnityHelper.RandomRange(staticCricket.MinCounterattackRate, staticCricket.MaxCounterattackRate);
        info.curKillRate = UnityHelper.RandomRange(staticCricket.MinKillRate, staticCricket.MaxKillRate);
        info.curFighting = UnityHelper.RandomRange(staticCricket.MinFighting, staticCricket.MaxFighting);

        // Stats at a level are growth × level + rolled base, truncated, e.g. GrowUpHp 2.5 at level
        // 3 with initHp 40 gives 47. A new cricket starts at full hp and power.
        info.curHp = (int)(staticCricket.GrowUpHp * curLevel + info.initHp);
        info.curPower = (int)(staticCricket.GrowUpPower * curLevel + info.initPower);
        info.maxHp = info.curHp;
        info.maxPower = info.curPower;
        info.maxAttck = (int)(staticCricket.GrowUpAttack * curLevel + info.initAttack);
        info.maxSpeed = (int)(staticCricket.GrowUpSpeed * curLevel + info.initSpeed);
        info.maxCritRate = (int)(staticCricket.GroupCritRate * curLevel + info.initCritRate);
        info.maxCritDamage = (int)(staticCricket.GrowUpCritDamage * curLevel + info.initCritDamage);
        info.maxParryRate = (int)(staticCricket.GrowUpParryRate * curLevel + info.initParryRate);
        info.maxParryDamage = (int)(staticCricket.GrowUpParryDamage * curLevel + info.initParryDamage);

        info.skillInfos = new List<string>();
        // Star minus one random skills are given, so a 1-star cricket gets none.
        // GetRandomSkillDatas returns them sorted by quality.
        int star = staticCricket.Star - 1;// 去掉本命技 根据剩星创建
        if (star > 0)
        {
            List<Static_Skill_t> skills = StaticDataInterface.Skills.GetRandomSkillDatas(star);

            for (int i = 0; i < skills.Count; i++)
            {
                info.skillInfos.Add(skills[i].ID);
            }
        }
        info.recoverPowerTime = Constant.CRICKET_RECOVER_POWER;
        mCrickets.Add(uid, info);
        mUserInfoChanged = true;
    }

    public void AddCricketExp(long uID, int addExp)
    {
        if (!mCrickets.ContainsKey(uID))
        {
            Debug.LogWarning("找不到加经验的蛐蛐：Uid" + uID);
            return;
        }
        var info = mCrickets[uID];
        if (info.curLevel >= Constant.CRICKET_MAX_LEVEL)
        {
            return;
        }
        var staticCricket = StaticDataInterface.Crickets.GetCricket(info.ID);
        var nextLevelExp = GameFunction.GetCricketNextLevelExp(info.ID, info.curLevel);
        // Below the threshold, experience just accumulates. Otherwise the cricket gains exactly
        // one level and keeps the remainder, e.g. 80 + 50 with 100 needed gives one level and 30
        // experience. A remainder larger than the next level's need waits for a later call.
        if (info.experience + addExp < nextLevelExp)
        {
            info.experience += addExp;
        }
        else
        {
            info.experience = info.experience + addExp - nextLevelExp;
            var curLevel = info.curLevel + 1;
            info.curLevel = curLevel;
            // Level-up recomputes stats with the same formula as AddCrickets and refills hp and
            // power.
            info.maxHp = (int)(staticCricket.GrowUpHp * curLevel + info.initHp);
            info.maxPower = (int)(staticCricket.GrowUpPower * curLevel + info.initPower);
            info.curHp = info.maxHp;
            info.curPower = info.maxPower;
            info.maxAttck = (int)(staticCricket.GrowUpAttack * curLevel + info.initAttack);
            info.maxSpeed = (int)(staticCricket.GrowUpSpeed * curLevel + info.initSpeed);
            info.maxCritRate = (int)(staticCricket.GroupCritRate * curLevel + info.initCritRate);
            info.maxCritDamage = (int)(staticCricket.GrowUpCritDamage * curLevel + info.initCritDamage);
            info.maxParryRate = (int)(staticCricket.GrowUpParryRate * curLevel + info.initParryRate);
            info.maxParryDamage = (int)(staticCricket.GrowUpParryDamage * curLevel + info.initParryDamage);
        }
        mUserInfoChanged = true;
    }

    public CricketInfo GetCriketInfo(long uid)
    {
        if (!mCrickets.ContainsKey(uid))
        {
            return null;
        }
        return mCrickets[uid];
    }

    public void UpdatePracityCrickets(long[] crickets)
    {
        // Copies element by element into the two-slot array. More than two UIDs throw
        // IndexOutOfRangeException, and fewer leave the later slots unchanged.
        for (int i = 0; i < crickets.Length; i++)
        {
            mPracityCricketUIDs[i] = crickets[i];
        }
        mIsPK = false;
    }

    public void UpdatePkCrickets(long[] crickets)
    {
        for (int i = 0; i < crickets.Length; i++)
        {
            mSelfPKCricketUIDs[i] = crickets[i];
        }
        mIsPK = true;
    }

    public void UpdatePkSceneIndex(int index)
    {
        // Not marked dirty, so this alone does not trigger a save.
        mPkSceneIndex = index;
    }

    public long GetCricketUniqueID()
    {
        // Returns one more than the highest key, or than CRICKET_UNIQUE_ID if that is higher. With
        // the constant at 1000 and keys 1001 and 1005 it gives 1006, and 1001 when there are no
        // crickets.
        long uid = Constant.CRICKET_UNIQUE_ID;
        foreach (var item in mCrickets)
        {
            if (item.Key >= uid)
            {
                uid = item.Key;
            }
        }
        uid = uid + 1;
        return uid;
    }

    public void UpdateTime()
    {
        // Called on quit and pause, so the next launch can measure time away from this stamp.
        mLastReflashTime = Utils.TimestampNow();
        mUserInfoChanged = true;
    }

    private void UpdateRewardGoldTime()
    {
        // No lower bound is applied, so the value keeps falling past 0 on each call.
        mRewardGoldTime--;
        mUserInfoChanged = true;
    }

    /// <summary>
    /// Elapsed time is in ms, divided by 1000 to get seconds, then by CRICKET_RECOVER_POWER, so
    /// each whole period away gives one power. Every cricket's countdown is then reset.
    /// </summary>
    public void UpdateOffLineDate()
    {
        // For example, 25 minutes away is 1,500,000 ms, and with a 300-second period that gives 5
        // power to each cricket, each then capped at its max.
        int addPower = (int)((Utils.TimestampNow() - mLastReflashTime) / 1000 / Constant.CRICKET_RECOVER_POWER);
        List<long> uids = new List<long>();
        foreach (var item in mCrickets)
        {
            uids.Add(item.Key);
        }

        for (int i = 0; i < uids.Count; i++)
        {
            UpdateCricketPower(uids[i], addPower);
            // Resetting every countdown drops any partial period that was under way before
            // closing.
            mCrickets[uids[i]].recoverPowerTime = Constant.CRICKET_RECOVER_POWER;
        }
        mUserInfoChanged = true;

    }
    public void UpdateRecoverCricketPower(int addPower)
    {
        List<long> uids = new List<long>();
        foreach (var item in mCrickets)
        {
            uids.Add(item.Key);
        }

        for (int i = 0; i < uids.Count; i++)
        {
            // Each call, made by MainScene's scheduler callback, lowers every cricket's countdown.
            // At 0 or below the cricket gets addPower and the countdown restarts, e.g. a countdown
            // of 3 pays out on the third call.
            mCrickets[uids[i]].recoverPowerTime--;
            if (mCrickets[uids[i]].recoverPowerTime > 0)
            {
                continue;
            }
            // Only this power change can mark the save dirty; countdown changes alone do not.
            UpdateCricketPower(uids[i], addPower);
            mCrickets[uids[i]].recoverPowerTime = Constant.CRICKET_RECOVER_POWER;
        }
    }
    public void CheckSaveData()
    {
        if (!mUserInfoChanged)
        {
            return;
        }

        // Writes the whole model under KEY_USER_SAVE_DATA, and the flag is cleared only after the
        // write returns.
        PlayerPrefsEx.SetObject<UserModel>(Constant.KEY_USER_SAVE_DATA, this);
        mUserInfoChanged = false;
        Debug.Log("用户信息保存成功");
    }
}
