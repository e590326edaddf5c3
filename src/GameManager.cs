/*
 * Drives one battle scene as a static singleton. Once the user model is initialised, Awake reads
 * UserModel.mIsPK and fills either two practice crickets or three own and three random enemy
 * crickets. It then fades in the battle root and opens the battle dialog. Each bout calls
 * PreBattle(index), which rebuilds the battle world and spawns both crickets, then StartBattle,
 * which lets it run. The game-over event calls EndBattle, which records the result and raises
 * OnBattleEnd. Update advances the battle world each frame by delta time times mTimeScale.
 */
using System;
using DG.Tweening;
using SydaVan.Core;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public GameObject mBattleRoot;
    public GameObject mSelfStartPosition;
    public GameObject mEnemyStartPosition;
    /// <summary>
    /// 闭幕阴影
    /// </summary>
    public SpriteRenderer mSpriteShadow;
    public GameObject mCricketPrefab;

    /// <summary>
    /// The array sizes fix the counts: two crickets for practice and three bouts for PK. The UID
    /// lists in UserModel must not be longer.
    /// </summary>
    [HideInInspector]
    public CricketInfo[] mPracityCrickets = new CricketInfo[2];
    [HideInInspector]
    public CricketInfo[] mSelfPKCrickets = new CricketInfo[3];
    [HideInInspector]
    public CricketInfo[] mEnemyPKCrickets = new CricketInfo[3];
    //三场战斗胜负情况
    [HideInInspector]
    public bool[] mPkResult = { true, true, true };

    public float mTimeScale = 1.0f;

    public Action OnBattleEnd;

    /// <summary>
    /// GameUnitView raises this with the unit UID and its new Hp.
    /// </summary>
    public Action<long, int> OnHpChanged;

    /// <summary>
    /// Arguments from GameUnitView: is-self flag, Hp change, crit flag, parry flag and world
    /// position.
    /// </summary>
    public Action<bool, int, bool, bool, Vector3> OnShowDamage;
    public Action<bool, string, Vector3> OnShowSkill;

    int mCurBattleIndex = 0;

    void Awake()
    {
        // Without an initialised user model, Awake returns before registering the instance or
        // building a battle.
        if (!UserModel.mIsInited)
            return;
        // A second GameManager does not replace the instance but still runs InitBattle.
        if (Instance == null)
        {
            Instance = this;
        }

        InitBattle();
    }

    void OnDestroy()
    {
        // Disposes the battle world and clears the static reference, whichever object is being
        // destroyed.
        MasterEntity.Destroy();
        Instance = null;
    }

    // Update is called once per frame
    void Update()
    {
        // mTimeScale speeds or slows the simulation, and GameUnitView also multiplies animator
        // speed by it.
        if (MasterEntity.Instance != null)
            MasterEntity.Instance.Update(Time.deltaTime * mTimeScale);
        // Debug speed keys: F1 gives 1×, F2 1.5×, F3 2× and F4 0.1×. The else-if chain lets only
        // one key act per frame.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            mTimeScale = 1;
            Debug.Log(mTimeScale);
        }
        else if (Input.GetKeyDown(KeyCode.F2))
        {
            mTimeScale = 1.5f;
            Debug.Log(mTimeScale);
        }
        else if (Input.GetKeyDown(KeyCode.F3))
        {
            mTimeScale = 2;
            Debug.Log(mTimeScale);
        }
        else if (Input.GetKeyDown(KeyCode.F4))
        {
            mTimeScale = 0.1f;
            Debug.Log(mTimeScale);
        }
    }

    public void InitBattle()
    {
        if (UserModel.Instance.mIsPK)
        {
            StartPk();
        }
        else
        {
            StartPractity();
        }
    }

    public void PreBattle(int index)
    {
        mCurBattleIndex = index;
        // Each bout starts from a fresh battle world, so no units carry over from the previous
        // bout.
        MasterEntity.Destroy();
        MasterEntity.Create();
        MasterEntity.Instance.AddComponent<ViewComponent>(mBattleRoot);
        // The new bout stays paused until StartBattle sets this flag.
        BattleContext.Instance.mIsRunning = false;
        BattleContext.Instance.OnGameOver += EndBattle;

        if (UserModel.Instance.mIsPK)
        {
            // In PK the bout index picks the matching own and enemy cricket. Practice always pairs
            // slot 0 against slot 1.
            CreateCricket(mSelfPKCrickets[index], true);
            CreateCricket(mEnemyPKCrickets[index], false);
        }
        else
        {
            CreateCricket(mPracityCrickets[0], true);
            CreateCricket(mPracityCrickets[1], false);
        }
    }

    public void StartBattle()
    {
        BattleContext.Instance.mIsRunning = true;
    }

    private void EndBattle(bool isWin)
    {
        if (UserModel.Instance.mIsPK)
        {
            // Only the finished bout's slot changes.
            mPkResult[mCurBattleIndex] = isWin;
        }
        else
        {
            // A practice bout records the self result in slot 0 and its opposite in slot 1; slot 2
            // repeats the self result, so the majority in GetBattleIsWin is the self result.
            mPkResult[0] = isWin;
            mPkResult[1] = !isWin;
            mPkResult[2] = isWin;
        }
        OnBattleEnd?.Invoke();
    }

    private void CreateCricket(CricketInfo cricketInfo, bool isSelf)
    {
        GameObject cricketObj = Instantiate(mCricketPrefab);
        GameUnitView cricketView = cricketObj.GetComponent<GameUnitView>();
        cricketView.mCrickInfo = cricketInfo;
        Static_Cricket_t crickData = StaticDataInterface.Crickets.GetCricket(cricketInfo.ID);
        // Unit config is loaded by the static table's resource ID, so ConfigResId 3 loads
        // Data/Unit/Unit_3.
        UnitDataObject unitData = ResourceManager.Instance.LoadResource<UnitDataObject>(string.Format("Data/Unit/Unit_{0}", crickData.ConfigResId));
        cricketView.mUnitData = unitData;
        cricketView.mGroupType = isSelf ? GroupType.SelfTeam : GroupType.EnemyTeam;
        cricketView.UpdateMode();
        cricketObj.transform.SetParent(mBattleRoot.transform);
        cricketObj.transform.position = isSelf ? mSelfStartPosition.transform.position : mEnemyStartPosition.transform.position;
        cricketObj.transform.rotation = isSelf ? mSelfStartPosition.transform.rotation : mEnemyStartPosition.transform.rotation;
    }

    private void ShowBattleScene()
    {
        // Alpha is reset to 0 before the 0.5 s DOTween fade to half opacity, so the shadow fades
        // in from clear every time.
        mSpriteShadow.color = new Color(0, 0, 0, 0);
        mBattleRoot.SetActive(true);
        mSpriteShadow.DOFade(0.5f, 0.5f);
    }

    //开始练习战斗
    public void StartPractity()
    {
        long[] crickets = UserModel.Instance.mPracityCricketUIDs;
        for (int i = 0; i < crickets.Length; i++)
        {
            mPracityCrickets[i] = UserModel.Instance.GetCriketInfo(crickets[i]);
            // Each practice cricket enters with full Hp.
            mPracityCrickets[i].curHp = mPracityCrickets[i].maxHp;
        }

        ShowBattleScene();

        DialogManager.Instance.CreateDialog("UI/Battle/BattleDialog");
    }

    //开始pk战斗
    public void StartPk()
    {
        long[] crickets = UserModel.Instance.mSelfPKCricketUIDs;
        int sceneIndex = UserModel.Instance.mPkSceneIndex;
        for (int i = 0; i < crickets.Length; i++)
        {
            mSelfPKCrickets[i] = UserModel.Instance.GetCriketInfo(crickets[i]);
            mSelfPKCrickets[i].curHp = mSelfPKCrickets[i].maxHp;
            mEnemyPKCrickets[i] = GameFunction.GetEnemyCricket(sceneIndex);
            // Enemy UIDs 1, 2 and 3 give OnHpChanged listeners a distinct ID per enemy.
            mEnemyPKCrickets[i].UID = i + 1;
        }

        ShowBattleScene();

        DialogManager.Instance.CreateDialog("UI/Battle/BattleDialog");
    }
    /// <summary>
    /// 修改游戏速度
    /// </summary>
    /// <param name="timeScale"></param>
    public void UpdateGameTimeScale(float timeScale)
    {
        mTimeScale = timeScale;
    }
    /// <summary>
    /// 获得战斗是否获胜
    /// </summary>
    /// <returns></returns>
    public bool GetBattleIsWin()
    {
        int winCount = 0;
        for (int i = 0; i < mPkResult.Length; i++)
        {
            if (mPkResult[i])
            {
                winCount++;
            }
        }

        // Majority rule: with three results, 3 / 2 = 1, so two or more wins are needed.
        return winCount > mPkResult.Length / 2;
    }
}
