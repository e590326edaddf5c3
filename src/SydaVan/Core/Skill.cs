using System;
using ET;
using UnityEngine;

namespace SydaVan.Core
{
    /// <summary>
    /// Names a skill config and the SkillExecution type that runs it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SkillAttribute : Attribute
    {
        public string mName;
        public int mOrder;
        public Type mExecutionType;

        public SkillAttribute(string name, int order, Type executionType)
        {
            mName = name;
            mOrder = order;
            mExecutionType = executionType;
        }
    }

    /// <summary>
    /// A skill's settings (a SkillDataObject's SkillTemplateConfig) and how it fires when attached
    /// to a unit: mTriggerType, mTriggerEvent, and a percent chance of mChance plus the owner's
    /// mChanceAttribute value.
    /// </summary>
    public abstract class SkillConfigBase
    {
        protected abstract string InfoLabel { get; set; }
        /// <summary>
        /// A fixed target select hits the executor's AI target, whatever target is passed in.
        /// </summary>
        protected virtual bool IsFixedTargetSelect
        {
            get { return false; }
        }

        public AudioClip mSkillAudioClip;
        public SkillTriggerType mTriggerType;
        public EventTriggerType mTriggerEvent;
        public int mChance = 100;
        public AttributeType mChanceAttribute;

        public UnitEntity SelectTarget(UnitEntity executor, UnitEntity target)
        {
            return IsFixedTargetSelect ? executor.mAIComponent.mTargetUnit : target;
        }
    }

    /// <summary>
    /// One run of a skill by mExecutor; ends (IsDisposed) with EndExecute, which may come more than
    /// once.
    /// </summary>
    public abstract class SkillExecution
    {
        public SkillAbilityEntity mSkillAbility;
        public UnitEntity mExecutor;
        public UnitEntity mInputTarget;
        public Vector3 mInputPoint;

        public bool IsDisposed { get; private set; }

        public virtual void Awake(object initData = null)
        {
        }

        public abstract void Executing();

        public virtual void EndExecute()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            mExecutor.mSkillComponent.mExecutions.Remove(this);
            if (mExecutor.IsAlive)
            {
                mExecutor.mUnitViewComponent.PlayAnimation(AnimationType.Idle);
            }
        }
    }

    /// <summary>
    /// A skill held by a unit (its basic attack, or one attached from the cricket's skills).
    /// </summary>
    public class SkillAbilityEntity
    {
        public SkillDataObject mSkillData;
        public UnitEntity mOwner;

        /// <summary>
        /// Rolls the chance; on success shows the skill on the view and releases it on target.
        /// Returns the execution, or null.
        /// </summary>
        public SkillExecution TryRelease(UnitEntity target)
        {
            SkillConfigBase config = mSkillData.SkillTemplateConfig;
            int chance = config.mChance + mOwner.mAttributeComponent[config.mChanceAttribute];
            if (target == null || Utils.RandomRange(0, 100) >= chance)
            {
                return null;
            }
            mOwner.mUnitViewComponent.mUnitView.OnShowSkill(mSkillData.mConfigResId);
            return mOwner.mSkillComponent.ReleaseSkill(mSkillData, target, target.mPosition);
        }

        /// <summary>
        /// An Event skill: a living owner that is not attacking answers the triggering unit.
        /// </summary>
        public void OnEvent(TriggerData data)
        {
            if (!mOwner.IsAlive || mOwner.mAttackComponent.IsAttacking || data.TriggerUnit == null || !data.TriggerUnit.IsAlive)
            {
                return;
            }
            SkillExecution execution = TryRelease(data.TriggerUnit);
            if (execution != null)
            {
                mOwner.mAttackComponent.mCurExecution = execution;
            }
        }
    }

    /// <summary>
    /// A buff on mOwner: adds its status count for mLifeTime seconds (0 or less: the whole round).
    /// </summary>
    public class BuffAbilityEntity
    {
        public BuffDataObject mBuffData;
        public UnitEntity mOwner;
        public UnitEntity mCaster;
        public float mLifeTime;

        public void ActivateAbility()
        {
            mOwner.mBuffStatusCounts[mBuffData.mStatusType]++;
            if (mLifeTime > 0)
            {
                RemoveLater().Coroutine();
            }
        }

        async ETTask RemoveLater()
        {
            await TimeHelper.WaitAsync(mLifeTime * 1000);
            mOwner.mBuffStatusCounts[mBuffData.mStatusType]--;
        }
    }

    /// <summary>
    /// What an event passes to its listeners.
    /// </summary>
    public class TriggerData
    {
        public UnitEntity BindUnit;
        public UnitEntity TargetUnit;
        public UnitEntity TriggerUnit;
        public SkillAbilityEntity mSkillAbilityEntity;
        public Vector3 mInputPoint;
    }
}
