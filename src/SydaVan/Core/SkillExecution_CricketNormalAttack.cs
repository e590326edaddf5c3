/*
 * Registers a single-hit skill with id 5 that may first skip the attack on an attack-desire roll.
 * If the attack goes ahead, the executor slides toward the AI target's attack point while playing
 * Jump, waits for the movement to end, plays Attack, and at the attack point time applies a hit if
 * the target is within 1. The mIsMoveEnd flag is shared by the slide callback, FixedUpdate and
 * WaitMoveEnd. EndExecute removes the fixed-update handler and stops any slide still running.
 */
using ET;
using System;
using UnityEngine;

namespace SydaVan.Core
{

    [Skill("蛐蛐普攻", 5, typeof(SkillExecution_CricketNormalAttack))]
    public class SkillConfig_CricketNormalAttack : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "蛐蛐普攻";

        /// <summary>
        /// When true, AsyncExecuting rolls against AttackDesire before doing anything else.
        /// </summary>
        public bool mIsAffectAttackDesire = true;
        public bool mIsCrit = true;
        public bool mIsParry = true;
        public int mDamage = 10;
        /// <summary>
        /// Copied into the buff's mLifeTime by AddBuff.
        /// </summary>
        public float mContinueTime = -1;
        public BuffDataObject mAddBuff;
        /// <summary>
        /// A flat power drain applied to the target on every hit when above zero, on top of the
        /// random drain.
        /// </summary>
        public int mKillPower;
    }

    public class SkillExecution_CricketNormalAttack : SkillExecution
    {
        private SkillConfig_CricketNormalAttack mSkillConfig = null;

        private bool mIsMoveEnd = false;

        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_CricketNormalAttack;
        }

        public override void Executing()
        {
            mExecutor.mUnitViewComponent.mUnitView.OnFixedUpdate += FixedUpdate;
            AsyncExecuting().Coroutine();
        }

        public override void EndExecute()
        {
            mExecutor.mUnitViewComponent.mUnitView.OnFixedUpdate -= FixedUpdate;

            // On the attack-desire skip or a dispose mid-slide the flag is still false, so
            // movement is stopped here.
            if (!mIsMoveEnd)
            {
                mExecutor.mMotionComponent.StopMove();
            }

            base.EndExecute();
        }

        async ETTask AsyncExecuting() {

            // With AttackDesire 70, a roll of 70 or more skips the attack.
            if (mSkillConfig.mIsAffectAttackDesire && Utils.RandomRange(0, 100) >= mExecutor.mAttributeComponent[AttributeType.AttackDesire])
            {
                // The cooldown is restarted even when the attack is skipped, so the unit does not
                // retry at once.
                mExecutor.mAttackComponent.mAttackIntervalTime = mExecutor.mAttributeComponent.mAttackInterval;
                EndExecute();
                return;
            }

            UnitEntity targetUnit = mExecutor.mAIComponent.mTargetUnit;
            var attackPointOffset = mExecutor.mAIComponent.GetTargetAttackPointOffset();
            if (attackPointOffset.magnitude > 0.2f)
            {
                var offset = targetUnit.mAttckPointPosition - mExecutor.mPosition;
                offset.z = 0;
                Vector3 destPos = mExecutor.mPosition + offset.normalized * attackPointOffset.magnitude;
                mExecutor.mMotionComponent.SlideToDest(destPos, GameConstant.JUMP_MOVE_SPEED, (finished) =>
                    {
                        mIsMoveEnd = true;
                    });
                // Jump plays only when a slide actually starts.
                mExecutor.GetComponent<UnitViewComponent>().PlayAnimation("Jump");
            }
            else
            {
                mIsMoveEnd = true;
            }

            await WaitMoveEnd();
            if (IsDisposed)
            {
                return;
            }
            mExecutor.GetComponent<UnitViewComponent>().PlayAnimation("Attack");
            if (mSkillConfig.mSkillAudioClip != null)
            {
                AudioManager.Instance.PlaySound(mSkillConfig.mSkillAudioClip);
            }

            await TimeHelper.WaitAsync(mExecutor.mUnitViewComponent.mUnitView.mAnimationConfig.mAttackPointTime * 1000);
            if (IsDisposed)
            {
                return;
            }
            attackPointOffset = mExecutor.mAIComponent.GetTargetAttackPointOffset();
            if (attackPointOffset.magnitude <= 1f)
            {
                // This single hit passes true, so it also raises the damage event when damage is
                // above zero.
                ExecDamage(true);
            }
            // Set right after the hit so the cooldown still restarts if the execution is disposed
            // during the remaining wait.
            mExecutor.mAttackComponent.mAttackIntervalTime = mExecutor.mAttributeComponent.mAttackInterval;

            await TimeHelper.WaitAsync(mExecutor.mUnitViewComponent.mUnitView.mAnimationConfig.mAttackPointLeftTime * 1000);
            if (IsDisposed)
            {
                return;
            }

            mExecutor.mAttackComponent.mAttackIntervalTime = mExecutor.mAttributeComponent.mAttackInterval;
            EndExecute();
        }

        /// <summary>
        /// The buff is applied before the damage roll, so it lands even when a parry brings the
        /// damage to zero. Damage is attack power plus mDamage, plus CritMultiplier on a crit,
        /// minus the input target's ParryValue on a parry, clamped at zero: attack 12 and mDamage
        /// 10 with a parry value of 25 deals 0.
        /// </summary>
        private void ExecDamage(bool triggerEvent)
        {
            AddBuff();

            int damage = mExecutor.mAttributeComponent[AttributeType.AttackPower] + mSkillConfig.mDamage;
            bool isCrit = false;
            if (mSkillConfig.mIsCrit)
            {
                isCrit = Utils.RandomRange(0, 100) < mExecutor.mAttributeComponent[AttributeType.CritProbability];
                if (isCrit)
                {
                    damage += mExecutor.mAttributeComponent[AttributeType.CritMultiplier];
                }
            }
            bool isParry = false;
            if (mSkillConfig.mIsParry)
            {
                isParry = Utils.RandomRange(0, 100) < mInputTarget.mAttributeComponent[AttributeType.Parry];
                if (isParry)
                {
                    damage -= mInputTarget.mAttributeComponent[AttributeType.ParryValue];
                }
            }

            if (damage < 0)
            {
                damage = 0;
            }
            mInputTarget.mAttributeComponent.AddHP(-damage);
            // Raised on every hit whatever triggerEvent says, unlike the damage event below.
            mInputTarget.mEventComponent.TriggerEvent(EventTriggerType.PostReceiveAttack.ToString(), new TriggerData()
            {
                BindUnit = mExecutor.mAIComponent.mTargetUnit,
                TargetUnit = mExecutor.mAIComponent.mTargetUnit,
                TriggerUnit = mExecutor,
                mSkillAbilityEntity = mSkillAbility,
                mInputPoint = mInputPoint
            });

            if (mSkillConfig.mKillPower > 0)
            {
                mInputTarget.mUnitViewComponent.mUnitView.AddPower(-mSkillConfig.mKillPower);
            }
            if (damage > 0)
            {
                var killPowerRate = mExecutor.mAttributeComponent[AttributeType.KillPowerRate];

                if (Utils.RandomRange(0, 100) < killPowerRate)
                {
                    // The random drain needs some damage to have landed and is doubled on a crit.
                    mInputTarget.mUnitViewComponent.mUnitView.AddPower(-GameConstant.ONCE_KILL_POWER_NUM * (isCrit?2:1));
                }
            }
            if (damage > 0 & triggerEvent)
            {
                mInputTarget.mEventComponent.TriggerEvent(EventTriggerType.PostReceiveDamage.ToString(), new TriggerData()
                {
                    BindUnit = mExecutor.mAIComponent.mTargetUnit,
                    TargetUnit = mExecutor.mAIComponent.mTargetUnit,
                    TriggerUnit = mExecutor,
                    mSkillAbilityEntity = mSkillAbility,
                    mInputPoint = mInputPoint
                });
            }
            mInputTarget.mUnitViewComponent.mUnitView.OnHpChanged(-damage, isCrit, isParry);
        }

        async ETTask WaitMoveEnd()
        {
            while (!mIsMoveEnd && !IsDisposed)
            {
                await TimeHelper.WaitAsync(50f);
            }
        }

        public void FixedUpdate(float dt)
        {
            if (mIsMoveEnd)
            {
                return;
            }
            var attackPointOffset = mExecutor.mAIComponent.GetTargetAttackPointOffset();
            if (attackPointOffset.magnitude <= 0.2f)
            {
                mExecutor.mMotionComponent.StopMove();
                mIsMoveEnd = true;
            }
        }

        /// <summary>
        /// Attaches the configured buff to the AI target unit, with the executor as caster, and
        /// activates it at once; with no buff configured it does nothing.
        /// </summary>
        private void AddBuff()
        {
            if (mSkillConfig.mAddBuff == null)
            {
                return;
            }
            var buffAbility = mExecutor.mAIComponent.mTargetUnit.AttachBuffAbility<BuffAbilityEntity>(mSkillConfig.mAddBuff);
            buffAbility.mCaster = mExecutor;
            buffAbility.mLifeTime = mSkillConfig.mContinueTime;
            buffAbility.ActivateAbility();
        }
    }
}
