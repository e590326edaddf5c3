/*
 * Drives the battle screen in two modes, chosen from UserModel.instance.mIsPK. A PK match runs up
 * to three rounds, each pairing the self and enemy crickets at index mPkRound. A practice fight
 * pits the two entries of GameManager.Instance.mPracityCrickets against each other. Start fills
 * both side panels, hands the intro to UIAnimCtrl and registers GameManager handlers that redraw
 * HP and power, spawn floating skill and damage effects, and run a result coroutine when a fight
 * ends. UIAnimCtrl calls back into PreBattle and StartBattle; PkRoundResult advances mPkRound and
 * replays the round intro until the last round, then EndBattle opens the game-over dialog.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattleDialog : BaseDialog {
    public Text mSelfName;
    public Text mSelfWinTimes;
    public Text mSelfContinueWinTimes;
    public Image mSelfHP;
    public Text mSelfCricketName;
    public Text mSelfHpText;
    public Text mSelfCricketPower;

    public Text mEnemyName;
    public Text mEnemyWinTimes;
    public Text mEnemyContinueTimes;
    public Image mEnemyHp;
    public Text mEnemyCricketName;
    public Text mEnemyHpText;
    public Text mEnemyCricketPower;

    public List<CricketCtrl> mSelfCrickets;
    public List<CricketCtrl> mEnemyCrickets;

    public UIAnimCtrl mAnimCtrl;

    public Text mDamageCrit1;
    public Text mDamageCrit2;
    public Text mDamageNormal1;
    public Text mDamageNormal2;
    public Text mDamageParry1;
    public Text mDamageParry2;
    public Image mCritEffect;
    public Image mParryEffect;
    public Image mSkillEffect;

    public Sprite[] mBattleScaleSprites;
    public Image mBattleScale;

    /// <summary>
    /// Zero-based index of the current PK round. It selects the cricket pair in mSelfPKCrickets and
    /// mEnemyPKCrickets, the outcome in mPkResult and the card in mSelfCrickets and mEnemyCrickets.
    /// It changes only in PkRoundResult and stays 0 in practice mode.
    /// </summary>
    private int mPkRound;
    private bool mIsPKBattle;
    /// <summary>
    /// Position in mBattleScaleSprites and in the speed steps of ButtonTimeScale; it starts at 0,
    /// the 1x speed.
    /// </summary>
    private int mGameTimeScaleIndex;

    private void Start() {
        mGameTimeScaleIndex = 0;
        mIsPKBattle = UserModel.instance.mIsPK;
        if (mIsPKBattle) {
            InitPkUI();
        }
        else {
            InitPracityUI();
        }

        // In practice mode PlayReadyAnim calls PreBattle and StartBattle straight away instead of
        // after the intro tween.
        mAnimCtrl.PlayReadyAnim(mIsPKBattle);
        // These assignments replace whatever handlers GameManager held before, so HP, end, skill
        // and damage events reach this dialog's methods.
        GameManager.Instance.OnHpChanged = OnHpChanged;
        GameManager.Instance.OnBattleEnd = OnBattleEnd;
        GameManager.Instance.OnShowSkill = OnShowSkill;
        GameManager.Instance.OnShowDamage = OnShowDamage;
        AudioManager.Instance.PlayBgMusic("Sound/BattleBgm", true, 0.5f);
    }

    /// <summary>
    /// Any uid that is not the current self cricket's is treated as the enemy's. The float cast
    /// keeps the ratio fractional: hp 30 of maxHp 120 gives fillAmount 0.25 and the text 30/120,
    /// where integer division would give 0.
    /// </summary>
    void OnHpChanged(long uid, int hp) {
        if (mIsPKBattle) {
            if (uid == GameManager.Instance.mSelfPKCrickets[mPkRound].UID) {
                mSelfHP.fillAmount = (float)hp / GameManager.Instance.mSelfPKCrickets[mPkRound].maxHp;
                mSelfHpText.text = hp + "/" + GameManager.Instance.mSelfPKCrickets[mPkRound].maxHp;
            }
            else {
                mEnemyHp.fillAmount = (float)hp / GameManager.Instance.mEnemyPKCrickets[mPkRound].maxHp;
                mEnemyHpText.text = hp + "/" + GameManager.Instance.mEnemyPKCrickets[mPkRound].maxHp;
            }
        }
        else {
            if (uid == GameManager.Instance.mPracityCrickets[0].UID) {
                mSelfHP.fillAmount = (float)hp / GameManager.Instance.mPracityCrickets[0].maxHp;
                mSelfHpText.text = hp + "/" + GameManager.Instance.mPracityCrickets[0].maxHp;
            }
            else {
                mEnemyHp.fillAmount = (float)hp / GameManager.Instance.mPracityCrickets[1].maxHp;
                mEnemyHpText.text = hp + "/" + GameManager.Instance.mPracityCrickets[1].maxHp;
            }
        }

        // Power is redrawn and handed to UserModel on every HP change.
        UpdatePower();
    }

    void OnBattleEnd() {
        if (mIsPKBattle) {
            StartCoroutine(PkRoundResult());
        }
        else {
            StartCoroutine(PracityResult());
        }
    }

    /// <summary>
    /// Floats a skill icon over a world position: the position is converted to screen coordinates,
    /// then into the local space of the template's parent. The sprite path joins the skill's Effect
    /// name with _1 for the self side or _2 for the enemy. The clone grows from zero scale over 0.5
    /// s with an InBack ease, fades for 0.5 s and then destroys itself, leaving the template
    /// unchanged.
    /// </summary>
    void OnShowSkill(bool isSelf, string skillID, Vector3 pos) {
        var parent = mSkillEffect.transform.parent;
        var screenPoint = Camera.main.WorldToScreenPoint(pos);
        var localPoint = parent.InverseTransformPoint(screenPoint);

        var effectName = StaticDataInterface.Skills.GetSkill(skillID).Effect;
        var url = "Image/Game/Skill/" + effectName + (isSelf ? "_1" : "_2");

        var imageSkill = Instantiate(mSkillEffect);
        imageSkill.transform.SetParent(mSkillEffect.transform.parent);
        imageSkill.transform.localScale = Vector3.zero;
        imageSkill.transform.localPosition = localPoint;
        imageSkill.gameObject.SetActive(true);
        UnityHelper.UpdateSprite(url, imageSkill);
        imageSkill.SetNativeSize();

        var seq = DOTween.Sequence();
        seq.Append(imageSkill.transform.DOScale(1f, 0.5f).SetEase(Ease.InBack));
        seq.Append(imageSkill.DOFade(0f, 0.5f));
        seq.AppendCallback(() => { Destroy(imageSkill.gameObject); });
    }

    /// <summary>
    /// Picks a text template by side and hit kind. Parry takes precedence over crit when both flags
    /// are set. The enemy side (isSelf false) uses the templates ending in 1 and the self side
    /// those ending in 2. The clone shows the damage number, scales up for 0.5 s, fades for 0.5 s
    /// and is destroyed.
    /// </summary>
    void OnShowDamage(bool isSelf, int damage, bool isCrit, bool isParry, Vector3 pos) {
        var parent = mSkillEffect.transform.parent;
        var screenPoint = Camera.main.WorldToScreenPoint(pos);
        var localPoint = parent.InverseTransformPoint(screenPoint);

        Text damageTemplate;
        if (!isSelf) {
            if (isParry) {
                damageTemplate = mDamageParry1;
            }
            else if (isCrit) {
                damageTemplate = mDamageCrit1;
            }
            else {
                damageTemplate = mDamageNormal1;
            }
        }
        else {
            if (isParry) {
                damageTemplate = mDamageParry2;
            }
            else if (isCrit) {
                damageTemplate = mDamageCrit2;
            }
            else {
                damageTemplate = mDamageNormal2;
            }
        }

        var damageText = Instantiate(damageTemplate);
        damageText.transform.SetParent(damageTemplate.transform.parent);
        damageText.transform.localScale = Vector3.zero;
        damageText.transform.localPosition = localPoint;
        damageText.gameObject.SetActive(true);
        damageText.text = damage.ToString();

        var seq = DOTween.Sequence();
        seq.Append(damageText.transform.DOScale(1f, 0.5f));
        seq.Append(damageText.DOFade(0f, 0.5f));
        seq.AppendCallback(() => { Destroy(damageText.gameObject); });
    }

    void Update() {
    }

    /// <summary>
    /// Fills the PK panels with the player's name and records from UserModel, adding win and streak
    /// suffixes. Each team cricket gets a card, and card i shows the PK label for position i.
    /// mSelfCrickets and mEnemyCrickets need at least as many entries as the team arrays.
    /// </summary>
    void InitPkUI() {
        mSelfName.text = UserModel.instance.mNickName;
        mSelfWinTimes.text = UserModel.instance.mWinTimes + "胜";
        mSelfContinueWinTimes.text = UserModel.instance.mContinuousWinTimes + "连胜";
        for (var i = 0; i < GameManager.Instance.mSelfPKCrickets.Length; i++) {
            mSelfCrickets[i].InitItem(GameManager.Instance.mSelfPKCrickets[i], null);
            mSelfCrickets[i].ShowPkName(i);
        }

        // The enemy has a fixed display name and made-up records: a win count from
        // UnityHelper.RandomRange(0, 1000) and a streak drawn up to half of it, e.g. 601 wins
        // gives an upper bound of 300 by integer division.
        mEnemyName.text = "促织大师";
        var winTimes = UnityHelper.RandomRange(0, 1000);
        mEnemyWinTimes.text = winTimes + "胜";
        mEnemyContinueTimes.text = UnityHelper.RandomRange(0, winTimes / 2) + "连胜";
        for (var i = 0; i < GameManager.Instance.mEnemyPKCrickets.Length; i++) {
            mEnemyCrickets[i].InitItem(GameManager.Instance.mEnemyPKCrickets[i], null);
            mEnemyCrickets[i].ShowPkName(i);
        }

        // HP, name and power all read round 0 here, because mPkRound has not advanced yet.
        UpdateHp();
        UpdateCricketName();
        UpdatePower();
    }

    /// <summary>
    /// Practice mode shows one cricket per side in card slot 1, and the loops hide the other slots,
    /// bounded by the PK team lengths. The panel names come from the crickets' static data, not
    /// from the player.
    /// </summary>
    void InitPracityUI() {
        var sc = GameManager.Instance.mPracityCrickets[0];
        mSelfName.text = StaticDataInterface.Crickets.GetCricket(sc.ID).Name;
        mSelfWinTimes.text = sc.winTimes + "胜";
        mSelfContinueWinTimes.text = sc.continuousWinTimes + "连胜";
        mSelfCrickets[1].InitItem(sc, null);
        mSelfCrickets[1].ShowPracityName(0);
        for (var i = 0; i < GameManager.Instance.mSelfPKCrickets.Length; i++) {
            mSelfCrickets[i].gameObject.SetActive(i == 1);
        }

        var ec = GameManager.Instance.mPracityCrickets[1];
        mEnemyName.text = StaticDataInterface.Crickets.GetCricket(ec.ID).Name;
        mEnemyWinTimes.text = ec.winTimes + "胜";
        mEnemyContinueTimes.text = ec.continuousWinTimes + "连胜";
        mEnemyCrickets[1].InitItem(ec, null);
        mEnemyCrickets[1].ShowPracityName(1);
        for (var i = 0; i < GameManager.Instance.mEnemyPKCrickets.Length; i++) {
            mEnemyCrickets[i].gameObject.SetActive(i == 1);
        }

        UpdateHp();
        UpdateCricketName();
        UpdatePower();
    }

    /// <summary>
    /// Looks up the display names in StaticDataInterface by cricket ID for the current pair.
    /// </summary>
    void UpdateCricketName() {
        if (mIsPKBattle) {
            var selfId = GameManager.Instance.mSelfPKCrickets[mPkRound].ID;
            mSelfCricketName.text = StaticDataInterface.Crickets.GetCricket(selfId).Name;
            var enemyId = GameManager.Instance.mEnemyPKCrickets[mPkRound].ID;
            mEnemyCricketName.text = StaticDataInterface.Crickets.GetCricket(enemyId).Name;
        }
        else {
            var selfId = GameManager.Instance.mPracityCrickets[0].ID;
            mSelfCricketName.text = StaticDataInterface.Crickets.GetCricket(selfId).Name;
            var enemyId = GameManager.Instance.mPracityCrickets[1].ID;
            mEnemyCricketName.text = StaticDataInterface.Crickets.GetCricket(enemyId).Name;
        }
    }

    /// <summary>
    /// Redraws both bars from curHp/maxHp of the current pair, at setup and when a new PK round
    /// begins. During a fight, OnHpChanged updates them from the event's hp value instead.
    /// </summary>
    void UpdateHp() {
        if (mIsPKBattle) {
            mSelfHP.fillAmount = (float)GameManager.Instance.mSelfPKCrickets[mPkRound].curHp / GameManager.Instance.mSelfPKCrickets[mPkRound].maxHp;
            mEnemyHp.fillAmount = (float)GameManager.Instance.mEnemyPKCrickets[mPkRound].curHp / GameManager.Instance.mEnemyPKCrickets[mPkRound].maxHp;
            mSelfHpText.text = GameManager.Instance.mSelfPKCrickets[mPkRound].curHp + "/" + GameManager.Instance.mSelfPKCrickets[mPkRound].maxHp;
            mEnemyHpText.text = GameManager.Instance.mEnemyPKCrickets[mPkRound].curHp + "/" + GameManager.Instance.mEnemyPKCrickets[mPkRound].maxHp;
        }
        else {
            mSelfHP.fillAmount = (float)GameManager.Instance.mPracityCrickets[0].curHp / GameManager.Instance.mPracityCrickets[0].maxHp;
            mSelfHpText.text = GameManager.Instance.mPracityCrickets[0].curHp + "/" + GameManager.Instance.mPracityCrickets[0].maxHp;
            mEnemyHp.fillAmount = (float)GameManager.Instance.mPracityCrickets[1].curHp / GameManager.Instance.mPracityCrickets[1].maxHp;
            mEnemyHpText.text = GameManager.Instance.mPracityCrickets[1].curHp + "/" + GameManager.Instance.mPracityCrickets[1].maxHp;
        }
    }

    /// <summary>
    /// Besides showing curPower/maxPower for each side, passes each cricket's current power to
    /// UserModel.UpdateCricketInfo under its UID, the enemy's included.
    /// </summary>
    void UpdatePower() {
        if (mIsPKBattle) {
            var sc = GameManager.Instance.mSelfPKCrickets[mPkRound];
            mSelfCricketPower.text = sc.curPower + "/" + sc.maxPower;
            var ec = GameManager.Instance.mEnemyPKCrickets[mPkRound];
            mEnemyCricketPower.text = ec.curPower + "/" + ec.maxPower;

            UserModel.Instance.UpdateCricketInfo(sc.UID, sc.curPower);
            UserModel.Instance.UpdateCricketInfo(ec.UID, ec.curPower);
        }
        else {
            var sc = GameManager.Instance.mPracityCrickets[0];
            var ec = GameManager.Instance.mPracityCrickets[1];
            mSelfCricketPower.text = sc.curPower + "/" + sc.maxPower;
            mEnemyCricketPower.text = ec.curPower + "/" + ec.maxPower;

            UserModel.Instance.UpdateCricketInfo(sc.UID, sc.curPower);
            UserModel.Instance.UpdateCricketInfo(ec.UID, ec.curPower);
        }
    }

    /// <summary>
    /// In practice mode mPkResult[0] holds the single outcome. The loser is removed from UserModel
    /// when its power is at or below zero. The record update goes to the winner's UID in both
    /// branches, as a win.
    /// </summary>
    IEnumerator PracityResult() {
        // true means the self cricket won.
        var result = GameManager.Instance.mPkResult[0];
        if (result) {
            mSelfCrickets[1].ShowPkResult(CricketBattleStatus.Win);
            // A loser with no power left is shown as dead and removed from UserModel; otherwise it
            // is shown as a plain loss.
            if (GameManager.Instance.mPracityCrickets[1].curPower <= 0) {
                mEnemyCrickets[1].ShowPkResult(CricketBattleStatus.Dead);
                UserModel.instance.RemoveCricket(GameManager.Instance.mPracityCrickets[1].UID);
            }
            else {
                mEnemyCrickets[1].ShowPkResult(CricketBattleStatus.Lose);
            }

            UserModel.instance.UpdateCricketRecord(GameManager.Instance.mPracityCrickets[0].UID, result);
        }
        else {
            mEnemyCrickets[1].ShowPkResult(CricketBattleStatus.Win);
            if (GameManager.Instance.mPracityCrickets[0].curPower <= 0) {
                mSelfCrickets[1].ShowPkResult(CricketBattleStatus.Dead);
                UserModel.instance.RemoveCricket(GameManager.Instance.mPracityCrickets[0].UID);
            }
            else {
                mSelfCrickets[1].ShowPkResult(CricketBattleStatus.Lose);
            }

            UserModel.instance.UpdateCricketRecord(GameManager.Instance.mPracityCrickets[1].UID, !result);
        }

        // The one-second pause lets the result badges show before the game-over dialog opens.
        yield return new WaitForSeconds(1);
        EndBattle();
    }

    /// <summary>
    /// Records the round's outcome for the self cricket, shows win, lose or dead badges and plays
    /// the round win or lose sound. When the self cricket loses with no power left, it is also
    /// removed from UserModel.
    /// </summary>
    IEnumerator PkRoundResult() {
        var result = GameManager.Instance.mPkResult[mPkRound];
        UserModel.instance.UpdateCricketRecord(GameManager.Instance.mSelfPKCrickets[mPkRound].UID, result);
        if (result) {
            mSelfCrickets[mPkRound].ShowPkResult(CricketBattleStatus.Win);
            if (GameManager.Instance.mEnemyPKCrickets[mPkRound].curPower <= 0) {
                mEnemyCrickets[mPkRound].ShowPkResult(CricketBattleStatus.Dead);
            }
            else {
                mEnemyCrickets[mPkRound].ShowPkResult(CricketBattleStatus.Lose);
            }

            AudioManager.Instance.PlaySound("Sound/roundWin", true, 1f);
        }
        else {
            mEnemyCrickets[mPkRound].ShowPkResult(CricketBattleStatus.Win);
            if (GameManager.Instance.mSelfPKCrickets[mPkRound].curPower <= 0) {
                mSelfCrickets[mPkRound].ShowPkResult(CricketBattleStatus.Dead);
                UserModel.instance.RemoveCricket(GameManager.Instance.mSelfPKCrickets[mPkRound].UID);
            }
            else {
                mSelfCrickets[mPkRound].ShowPkResult(CricketBattleStatus.Lose);
            }

            AudioManager.Instance.PlaySound("Sound/roundLose", true, 1f);
        }

        yield return new WaitForSeconds(1);

        // Rounds are numbered 0, 1 and 2, so the match ends after the third round, whatever the
        // earlier results.
        if (mPkRound >= 2) {
            EndBattle();
            yield break;
        }

        // Advancing mPkRound before PlayRoundAnim makes the banner show sprite mPkRound, and makes
        // its PreBattle callback pass the new round to GameManager.
        ++mPkRound;
        mAnimCtrl.PlayRoundAnim(mPkRound);
        // After one more second the panels switch to the next pair. This refresh must follow the
        // increment, because every Update method reads mPkRound.
        yield return new WaitForSeconds(1);

        UpdateCricketName();
        UpdateHp();
        UpdatePower();
    }

    /// <summary>
    /// Called from UIAnimCtrl when the round banner reaches the centre, or at once in practice
    /// mode; forwards the round index to GameManager.
    /// </summary>
    public void PreBattle() {
        GameManager.Instance.PreBattle(mPkRound);
    }

    /// <summary>
    /// Called once the banner has slid out, or at once in practice mode, to start the fight.
    /// </summary>
    public void StartBattle() {
        GameManager.Instance.StartBattle();
    }

    /// <summary>
    /// Stops the battle music, plays a win or lose sound based on GameManager's overall result and
    /// opens the game-over dialog.
    /// </summary>
    void EndBattle() {
        AudioManager.Instance.StopBgMusic();
        if (GameManager.Instance.GetBattleIsWin()) {
            AudioManager.Instance.PlaySound("Sound/win", true, 1f);
        }
        else {
            AudioManager.Instance.PlaySound("Sound/lose", true, 1f);
        }

        DialogManager.Instance.CreateDialog("UI/GameOver/GameOverDialog", null, null);
    }

    /// <summary>
    /// Asks the player to confirm leaving the battle; the cancel action does nothing.
    /// </summary>
    public void ButtonClick() {
        DialogManager.Instance.AddPopDialog("是否退出战斗？", () => {
            // Killing every tween first stops pending sequences from running after this dialog is
            // destroyed, such as the banner callbacks into PreBattle and StartBattle or the
            // Destroy callbacks.
            DOTween.KillAll();
            DialogManager.Instance.DestroyDialog(this, false);
            UnityHelper.LoadSceneAsync("MainScene", null);
        }, () => { }, "", "");
    }

    /// <summary>
    /// Cycles through the speed steps on each press, wrapping at the sprite count: with three
    /// sprites, index 2 becomes 3 mod 3 = 0 and the speed returns to 1x. Indices 0, 1 and 2 map to
    /// 1x, 1.5x and 2x.
    /// </summary>
    public void ButtonTimeScale() {
        ++mGameTimeScaleIndex;
        mGameTimeScaleIndex %= mBattleScaleSprites.Length;
        mBattleScale.sprite = mBattleScaleSprites[mGameTimeScaleIndex];
        if (mGameTimeScaleIndex == 0) {
            GameManager.Instance.UpdateGameTimeScale(1f);
        }
        else if (mGameTimeScaleIndex == 1) {
            GameManager.Instance.UpdateGameTimeScale(1.5f);
        }
        else if (mGameTimeScaleIndex == 2) {
            GameManager.Instance.UpdateGameTimeScale(2f);
        }
    }
}
