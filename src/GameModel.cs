/*
 * Serializable data for saved game state. CricketInfo holds one cricket's record, stats and skill
 * IDs. Its init values are the rolled base stats, and the max values add level growth to them.
 * GameModel is a lazily loaded singleton: the first Instance access reads it from PlayerPrefsEx
 * under KEY_GAME_SAVE_DATA, or creates and initialises a new one when nothing is stored.
 * CheckSaveData writes the model back only while mIsModelChanged is set and then clears the flag,
 * so repeated calls without a change do nothing.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkillInfo
{
    public long skillID;
    /// <summary>
    /// 技能的等级
    /// </summary>
    public long level;
}

[Serializable]
public class CricketInfo
{
    public string ID;
    public long UID;
    public int winTimes;
    public int loseTimes;
    public int continuousWinTimes;
    /// <summary>
    /// 当前等级
    /// </summary>
    public int curLevel;
    public int experience;//这里方便计算
    /// <summary>
    /// Skill table IDs as strings. GameUnitView attaches one skill per entry and skips the list
    /// when it is null.
    /// </summary>
    public List<string> skillInfos;

    public int curHp;
    public int curPower;
    public int maxHp;
    public int maxPower;
    public int maxAttck;
    public int maxSpeed;
    public int maxCritRate;
    public int maxCritDamage;
    public int maxParryRate;
    public int maxParryDamage;
    public int curCounterattackRate;
    public int curKillRate;
    public int curFighting;

    public int initHp;
    public int initPower;
    public int initAttack;
    public int initSpeed;
    public int initCritRate;
    public int initCritDamage;
    public int initParryRate;
    public int initParryDamage;
    public int recoverPowerTime;
}
[Serializable]
public class GameModel
{
    private static GameModel instance;
    private bool mIsModelChanged = false;
    public static GameModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Load();
            }
            return instance;
        }
    }

    private static GameModel Load()
    {
        GameModel instance = PlayerPrefsEx.GetObject<GameModel>(Constant.KEY_GAME_SAVE_DATA);
        if (instance == null)
        {
            instance = new GameModel();
            instance.Init();
        }

        return instance;
    }

    public long mUniqueIdIndex = 10000;

    public GameModel()
    {
    }
    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
    }

    /// <summary>
    /// 保存数据到本地
    /// </summary>
    public void CheckSaveData()
    {
        if (!mIsModelChanged)
            return;
        PlayerPrefsEx.SetObject<GameModel>(Constant.KEY_GAME_SAVE_DATA, this);
        mIsModelChanged = false;
        Debug.Log("游戏信息保存成功");
    }
}
