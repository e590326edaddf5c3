/*
 * Connects one cricket's data to its battle unit and visuals. AfterInit copies the cricket's max
 * stats and rates into the unit's attribute component and sets Hp from MaxHP. It also attaches one
 * skill ability per skill ID, loading each skill asset through the static skill table. Battle
 * callbacks go back out through GameManager.Instance's events for Hp, damage and skill display.
 * The Play methods restart Animator states on layer 0.
 */
using SydaVan.Core;

using UnityEngine;

public class GameUnitView : UnitViewBase
{
    [HideInInspector]
    public CricketInfo mCrickInfo;

    Animator mAnimator;
    public override void Start()
    {
        base.Start();
        // Looked up in Start, and every animation method below uses it.
        mAnimator = GetComponentInChildren<Animator>();
    }

    protected override void AfterInit()
    {
        // 从蛐蛐实例设置属性
        mUnitEntity.mAttributeComponent[AttributeType.MaxHPBase] = mCrickInfo.maxHp;
        mUnitEntity.mAttributeComponent[AttributeType.AttackPowerBase] = mCrickInfo.maxAttck;
        mUnitEntity.mAttributeComponent[AttributeType.CritProbabilityBase] = mCrickInfo.maxCritRate;
        mUnitEntity.mAttributeComponent[AttributeType.CritMultiplierBase] = mCrickInfo.maxCritDamage;
        mUnitEntity.mAttributeComponent[AttributeType.ParryBase] = mCrickInfo.maxParryRate;
        mUnitEntity.mAttributeComponent[AttributeType.ParryValueBase] = mCrickInfo.maxParryDamage;
        mUnitEntity.mAttributeComponent[AttributeType.CounterattackValueBase] = mCrickInfo.curCounterattackRate;
        mUnitEntity.mAttributeComponent[AttributeType.KillPowerRateBase] = mCrickInfo.curKillRate;

        // Written after the base values, so Hp starts at the unit's MaxHP as read at this point.
        mUnitEntity.mAttributeComponent[AttributeType.Hp] = mUnitEntity.mAttributeComponent[AttributeType.MaxHP];

        mUnitEntity.mAttributeComponent[AttributeType.AttackDesire] = mCrickInfo.curFighting;

        if(mCrickInfo.skillInfos != null)
        {
            foreach(string skillId in mCrickInfo.skillInfos )
            {
                Static_Skill_t skillExcel = StaticDataInterface.Skills.GetSkill(skillId);
                // Skill assets are loaded by the table row's resource ID, so ConfigResId 5 loads
                // Data/Skill/Skill_5.
                SkillDataObject skill = ResourceManager.Instance.LoadResource<SkillDataObject>(string.Format("Data/Skill/Skill_{0}", skillExcel.ConfigResId));
                mUnitEntity.AttachSkillAbility<SkillAbilityEntity>(skill);
            }
        }
    }

    public override void AddPower(int addPower)
    {
        // The new power is passed to Utils.CompareNumber with bounds 0 and maxPower. The result is
        // written into the CricketInfo object shared with GameManager's arrays.
        mCrickInfo.curPower = Utils.CompareNumber(0, mCrickInfo.maxPower, mCrickInfo.curPower + addPower);
        Debug.Log("杀伤：" + mCrickInfo.curPower);
        // When power reaches 0, Hp is forced to 0 as well.
        if (mCrickInfo.curPower == 0)
        {
            mUnitEntity.mAttributeComponent[AttributeType.Hp] = 0;
        }
    }

    public override void OnHpChanged(int addHp, bool isCrit, bool isParry)
    {
        GameManager.Instance.OnHpChanged?.Invoke(mCrickInfo.UID, mUnitEntity.mAttributeComponent[AttributeType.Hp]);
        // The flag tells listeners whether the hit unit is on the player's side.
        GameManager.Instance.OnShowDamage?.Invoke(mGroupType == GroupType.SelfTeam, addHp, isCrit, isParry, mUnitEntity.mPosition);
    }

    public override void OnShowSkill(string skillId)
    {
        Static_Skill_t skillExcel = StaticDataInterface.Skills.GetSkillByConfigResId(skillId);
        // A skill missing from the table shows nothing.
        if (skillExcel == null)
            return;
        GameManager.Instance.OnShowSkill?.Invoke(mGroupType == GroupType.SelfTeam, skillExcel.ID, mUnitEntity.mPosition);
    }

    public override void PlayAttackAnimation(float attackInterval)
    {
        // A zero-length cross-fade on layer 0 switches to Attack at once.
        mAnimator.CrossFade("Attack", 0, 0);
    }

    public override void PlayDeadAnimation()
    {
        // Play with normalized time 0 restarts the state from its first frame, even if it is
        // already playing.
        mAnimator.Play("Dead", 0, 0.0f);
    }

    public override void PlayIdleAnimation()
    {
        mAnimator.Play("Idle", 0, 0.0f);
    }

    public override void PlayMoveAnimation()
    {
        mAnimator.Play("Move", 0, 0.0f);
    }

    public override void PlayReleaseSkillAnimation()
    {
        mAnimator.Play("Release", 0, 0.0f);
    }

    public override void PlayAnimation(string stateName)
    {
        mAnimator.Play(stateName, 0, 0.0f);
    }

    public override void SetSpeed(float speed)
    {
        // Animation speed follows the battle time scale: 1.2 at scale 1.5 gives 1.8.
        speed *= GameManager.Instance.mTimeScale;
        mAnimator.speed = speed;
    }
}
