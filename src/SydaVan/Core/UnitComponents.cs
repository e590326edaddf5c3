using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaVan.Core
{
    /// <summary>
    /// A component of a UnitEntity.
    /// </summary>
    public class UnitComponent : EntityComponent
    {
        protected UnitEntity mUnit
        {
            get { return (UnitEntity)mEntity; }
        }
    }

    /// <summary>
    /// Attribute values by type (0 when unset) and the attack cooldown length in seconds.
    /// </summary>
    public class AttributeComponent : UnitComponent
    {
        private Dictionary<AttributeType, int> mValues = new Dictionary<AttributeType, int>();
        public float mAttackInterval;

        public int this[AttributeType type]
        {
            get
            {
                int value;
                return mValues.TryGetValue(type, out value) ? value : 0;
            }
            set
            {
                mValues[type] = value;
                if ((int)type > GameConstant.ATTRIBUTE_BASE_OFFSET)
                {
                    mValues[type - GameConstant.ATTRIBUTE_BASE_OFFSET] = value;
                }
            }
        }

        /// <summary>
        /// Changes Hp within 0 and MaxHP; damage is ignored while the unit is immune.
        /// </summary>
        public void AddHP(int value)
        {
            if (value < 0 && mUnit.mBuffStatusCounts[StatusType.ImmuneDamage] > 0)
            {
                return;
            }
            this[AttributeType.Hp] = Math.Max(0, Math.Min(this[AttributeType.MaxHP], this[AttributeType.Hp] + value));
        }
    }

    /// <summary>
    /// Keeps the unit's target: the first living enemy.
    /// </summary>
    public class AIComponent : UnitComponent
    {
        public UnitEntity mTargetUnit;

        public void Update()
        {
            if (mTargetUnit == null || !mTargetUnit.IsAlive)
            {
                mTargetUnit = MasterEntity.Instance.FindEnemy(mUnit) ?? mTargetUnit;
            }
        }

        /// <summary>
        /// From this unit to the target's attack point.
        /// </summary>
        public Vector3 GetTargetAttackPointOffset()
        {
            return mTargetUnit == null ? Vector3.zero : mTargetUnit.mAttckPointPosition - mUnit.mPosition;
        }
    }

    /// <summary>
    /// Counts the attack cooldown down and, at zero, releases the basic attack or an Attack-trigger
    /// skill in its place. One attack runs at a time, and not while the target is attacking.
    /// </summary>
    public class AttackComponent : UnitComponent
    {
        public float mAttackIntervalTime;
        public SkillExecution mCurExecution;

        public bool IsAttacking
        {
            get { return mCurExecution != null && !mCurExecution.IsDisposed; }
        }

        public void Update(float dt)
        {
            if (mAttackIntervalTime > 0)
            {
                mAttackIntervalTime -= dt;
                return;
            }
            UnitEntity target = mUnit.mAIComponent.mTargetUnit;
            if (IsAttacking || target == null || target.mAttackComponent.IsAttacking)
            {
                return;
            }
            foreach (var ability in mUnit.mSkillAbilities)
            {
                if (ability.mSkillData.SkillTemplateConfig.mTriggerType == SkillTriggerType.Attack)
                {
                    mCurExecution = ability.TryRelease(target);
                    if (mCurExecution != null)
                    {
                        return;
                    }
                }
            }
            SkillDataObject normalAttack = mUnit.mUnitViewComponent.mUnitView.mUnitData.mNormalAttackSkill;
            mCurExecution = mUnit.mSkillComponent.ReleaseSkill(normalAttack, target, target.mPosition);
        }
    }

    /// <summary>
    /// Slides the unit toward a point at a speed in battle time, pushing its position to the view.
    /// </summary>
    public class MotionComponent : UnitComponent
    {
        private bool mIsMoving;
        private Vector3 mDest;
        private float mSpeed;
        private Action<bool> mOnEnd;

        /// <summary>
        /// onEnd gets true on arrival, false when stopped or replaced by another slide.
        /// </summary>
        public void SlideToDest(Vector3 dest, float speed, Action<bool> onEnd)
        {
            StopMove();
            mIsMoving = true;
            mDest = dest;
            mSpeed = speed;
            mOnEnd = onEnd;
            mUnit.mUnitViewComponent.PlayAnimation(AnimationType.Move);
        }

        public void StopMove()
        {
            if (!mIsMoving)
            {
                return;
            }
            mIsMoving = false;
            mOnEnd?.Invoke(false);
        }

        public void Update(float dt)
        {
            if (!mIsMoving)
            {
                return;
            }
            Vector3 offset = mDest - mUnit.mPosition;
            float step = mSpeed * dt;
            bool isArrived = offset.magnitude <= step;
            mUnit.mPosition = isArrived ? mDest : mUnit.mPosition + offset.normalized * step;
            UnitViewBase view = mUnit.mUnitViewComponent.mUnitView;
            if (view != null)
            {
                view.transform.position = mUnit.mPosition;
            }
            if (isArrived)
            {
                mIsMoving = false;
                mOnEnd?.Invoke(true);
            }
        }
    }

    /// <summary>
    /// Starts skill executions for its unit and keeps the running ones.
    /// </summary>
    public class SkillComponent : UnitComponent
    {
        public List<SkillExecution> mExecutions = new List<SkillExecution>();

        /// <summary>
        /// Runs skillData's execution (named by its config's [Skill] attribute) on target, or on
        /// the unit's AI target when the config selects a fixed target.
        /// </summary>
        public SkillExecution ReleaseSkill(SkillDataObject skillData, UnitEntity target, Vector3 point)
        {
            SkillConfigBase config = skillData.SkillTemplateConfig;
            SkillAttribute skillAttribute = (SkillAttribute)Attribute.GetCustomAttribute(config.GetType(), typeof(SkillAttribute));
            SkillExecution execution = (SkillExecution)Activator.CreateInstance(skillAttribute.mExecutionType);
            execution.mSkillAbility = mUnit.mSkillAbilities.Find(a => a.mSkillData == skillData)
                ?? new SkillAbilityEntity { mSkillData = skillData, mOwner = mUnit };
            execution.mExecutor = mUnit;
            execution.mInputTarget = config.SelectTarget(mUnit, target);
            execution.mInputPoint = point;
            mExecutions.Add(execution);
            execution.Awake();
            execution.Executing();
            return execution;
        }

        public void EndAllExecutions()
        {
            foreach (var execution in mExecutions.ToArray())
            {
                execution.EndExecute();
            }
        }
    }

    /// <summary>
    /// Named events raised on this unit, with their listeners.
    /// </summary>
    public class EventComponent : UnitComponent
    {
        private Dictionary<string, Action<TriggerData>> mListeners = new Dictionary<string, Action<TriggerData>>();

        public void AddListener(string eventName, Action<TriggerData> listener)
        {
            Action<TriggerData> listeners;
            mListeners.TryGetValue(eventName, out listeners);
            mListeners[eventName] = listeners + listener;
        }

        public void TriggerEvent(string eventName, TriggerData data)
        {
            Action<TriggerData> listeners;
            if (mListeners.TryGetValue(eventName, out listeners))
            {
                listeners(data);
            }
        }
    }

    /// <summary>
    /// The unit's view and its animations.
    /// </summary>
    public class UnitViewComponent : UnitComponent
    {
        public UnitViewBase mUnitView;

        public override void Awake(object initData)
        {
            mUnitView = initData as UnitViewBase;
        }

        public void PlayAnimation(AnimationType type)
        {
            switch (type)
            {
                case AnimationType.Attack:
                    mUnitView.PlayAttackAnimation(mUnit.mAttributeComponent.mAttackInterval);
                    break;
                case AnimationType.Move:
                    mUnitView.PlayMoveAnimation();
                    break;
                case AnimationType.Dead:
                    mUnitView.PlayDeadAnimation();
                    break;
                default:
                    mUnitView.PlayIdleAnimation();
                    break;
            }
        }

        public void PlayAnimation(string stateName)
        {
            mUnitView.PlayAnimation(stateName);
        }
    }
}
