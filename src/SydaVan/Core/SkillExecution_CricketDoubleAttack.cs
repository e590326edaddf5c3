/*
 * Registers a two-hit skill with id 6 and runs it as a coroutine. The executor first slides toward
 * the AI target's attack point if it is more than 0.2 away, then plays the attack animation twice;
 * at each attack point time a hit lands if the target is still within 1. The shared mIsMoveEnd
 * flag marks the end of movement and is set either by the slide callback or by FixedUpdate, which
 * is subscribed in Executing and removed in EndExecute. After every await the coroutine returns
 * early if the execution has been disposed. At the end the attack cooldown is restarted.
 */
using ET;
using System;
using UnityEngine;

namespace SydaVan.Core
{
    /// <summary>
    /// Two hits in place of a basic attack; each hit is attack power + mDamage.
    /// </summary>
    [Skill("蛐蛐连击", 6, typeof(SkillExecution_CricketDoubleAttack))]
    public class SkillConfig_CricketDoubleAttack : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "蛐蛐连击，连续攻击两次";

        public bool mIsCrit = true;
        public bool mIsParry = true;
        public int mDamage = 5;
    }

    public class SkillExecution_CricketDoubleAttack : SkillExecution
    {
        /// <summary>
        /// Filled in Awake; the "as" cast leaves it null if the template is some other config type.
        /// </summary>
        private SkillConfig_CricketDoubleAttack mSkillConfig = null;

        /// <summary>
        /// Written by the slide callback and FixedUpdate and polled by WaitMoveEnd; once true,
        /// FixedUpdate stops checking distance.
        /// </summary>
        private bool mIsMoveEnd = false;

        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_CricketDoubleAttack;
        }

        public override void Executing()
        {
            // Lets FixedUpdate stop the slide early once the attack point comes within 0.2, before
            // SlideToDest reports completion.
            mExecutor.mUnitViewComponent.mUnitView.OnFixedUpdate += FixedUpdate;
            AsyncExecuting().Coroutine();
        }

        public override void EndExecute()
        {
            // Unsubscribed before the base call so the view no longer calls back into this ended
            // execution.
            mExecutor.mUnitViewComponent.mUnitView.OnFixedUpdate -= FixedUpdate;
            base.EndExecute();
        }

        async ETTask AsyncExecuting()
        {
            Debug.Log("连击开始");
            UnitEntity targetUnit = mExecutor.mAIComponent.mTargetUnit;
            var attackPointOffset = mExecutor.mAIComponent.GetTargetAttackPointOffset();
            // At 0.2 or less the executor already counts as in position, so no slide starts.
            if (attackPointOffset.magnitude > 0.2f)
            {
                var offset = targetUnit.mAttckPointPosition - mExecutor.mPosition;
                offset.z = 0;
                // The direction comes from the target's attack point with z flattened, and the
                // length from the offset's magnitude: an offset of magnitude 3 gives a point 3
                // units along that direction.
                Vector3 destPos = mExecutor.mPosition + offset.normalized * attackPointOffset.magnitude;
                mExecutor.mMotionComponent.SlideToDest(destPos, GameConstant.JUMP_MOVE_SPEED, (finished) =>
                    {
                        // Set whatever the finished flag says, so an interrupted slide still
                        // releases WaitMoveEnd.
                        mIsMoveEnd = true;
                    });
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
            mExecutor.GetComponent<UnitViewComponent>().PlayAnimation(AnimationType.Attack);
            if (mSkillConfig.mSkillAudioClip != null)
            {
                AudioManager.Instance.PlaySound(mSkillConfig.mSkillAudioClip);
            }

            // The attack point time is scaled by 1000 into the wait's units, so 0.4 waits 400.
            await TimeHelper.WaitAsync(mExecutor.mUnitViewComponent.mUnitView.mAnimationConfig.mAttackPointTime * 1000);
            if (IsDisposed)
            {
                return;
            }
            attackPointOffset = mExecutor.mAIComponent.GetTargetAttackPointOffset();
            // If the target has drifted more than 1 away, this hit is skipped but the combo
            // carries on.
            if (attackPointOffset.magnitude <= 1f)
            {
                // The first hit passes false, so it raises no attack or damage events.
                ExecDamage(false);
            }

            // A fixed gap of 300 separates the two hits.
            await TimeHelper.WaitAsync(300);
            if (IsDisposed)
            {
                return;
            }

            mExecutor.GetComponent<UnitViewComponent>().PlayAnimation(AnimationType.Attack);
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
                ExecDamage(true);
            }

            await TimeHelper.WaitAsync(mExecutor.mUnitViewComponent.mUnitView.mAnimationConfig.mAttackPointLeftTime * 1000);
            if (IsDisposed)
            {
                return;
            }
            // Restarts the attack cooldown only on a full run; a dispose at any await skips it.
            mExecutor.mAttackComponent.mAttackIntervalTime = mExecutor.mAttributeComponent.mAttackInterval;

            Debug.Log("连击结束");
            EndExecute();
        }

        /// <summary>
        /// Damage is attack power plus mDamage, plus CritMultiplier on a crit, minus ParryValue on
        /// a parry, clamped at zero. For example, attack 10 and mDamage 5 give 15; a crit with
        /// multiplier 8 gives 23; a parry with value 6 then gives 17. Hp and the damage event go to
        /// the AI target, while the attack event and the power drain go to mInputTarget.
        /// </summary>
        private void ExecDamage(bool triggerEvent)
        {
            var targetUnit = mExecutor.mAIComponent.mTargetUnit;

            int damage = mExecutor.mAttributeComponent[AttributeType.AttackPower] + mSkillConfig.mDamage;
            bool isCrit = false;
            if (mSkillConfig.mIsCrit)
            {
                // Each roll is compared against a percent-style value: with CritProbability 30,
                // only rolls below 30 crit.
                isCrit = Utils.RandomRange(0, 100) < mExecutor.mAttributeComponent[AttributeType.CritProbability];
                if (isCrit)
                {
                    damage += mExecutor.mAttributeComponent[AttributeType.CritMultiplier];
                }
            }
            bool isParry = false;
            if (mSkillConfig.mIsParry)
            {
                isParry = Utils.RandomRange(0, 100) < targetUnit.mAttributeComponent[AttributeType.Parry];
                if (isParry)
                {
                    damage -= targetUnit.mAttributeComponent[AttributeType.ParryValue];
                }
            }

            // The clamp stops a large parry value from healing the target.
            if (damage < 0)
            {
                damage = 0;
            }
            targetUnit.mAttributeComponent.AddHP(-damage);
            if (triggerEvent)
            {
                mInputTarget.mEventComponent.TriggerEvent(EventTriggerType.PostReceiveAttack.ToString(), new TriggerData()
                {
                    BindUnit = mExecutor.mAIComponent.mTargetUnit,
                    TargetUnit = mExecutor.mAIComponent.mTargetUnit,
                    TriggerUnit = mExecutor,
                    mSkillAbilityEntity = mSkillAbility,
                    mInputPoint = mInputPoint
                });
            }
            if (damage > 0)
            {
                var killPowerRate = mExecutor.mAttributeComponent[AttributeType.KillPowerRate];

                if (Utils.RandomRange(0, 100) < killPowerRate)
                {
                    // The power drained is doubled when the hit was a crit.
                    mInputTarget.mUnitViewComponent.mUnitView.AddPower(-GameConstant.ONCE_KILL_POWER_NUM * (isCrit ? 2 : 1));
                }
            }
            // Both operands are plain bools, so the non-short-circuit & gives the same result as
            // &&.
            if (damage > 0 & triggerEvent)
            {
                targetUnit.mEventComponent.TriggerEvent(EventTriggerType.PostReceiveDamage.ToString(), new TriggerData()
                {
                    BindUnit = targetUnit,
                    TargetUnit = targetUnit,
                    TriggerUnit = mExecutor,
                    mSkillAbilityEntity = mSkillAbility,
                    mInputPoint = mInputPoint
                });
            }
            // Called even for zero damage, so a fully parried hit is still shown.
            targetUnit.mUnitViewComponent.mUnitView.OnHpChanged(-damage, isCrit, isParry);
        }

        /// <summary>
        /// Polls every 50 until movement ends or the execution is disposed, and returns at once if
        /// the flag is already set.
        /// </summary>
        async ETTask WaitMoveEnd()
        {
            while(!mIsMoveEnd && !IsDisposed)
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
    }
}
