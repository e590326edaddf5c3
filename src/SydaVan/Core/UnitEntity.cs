using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaVan.Core
{
    /// <summary>
    /// A fighting unit: its components, its place on the field (kept here, pushed to the view by the
    /// motion component) and its attached skills.
    /// </summary>
    public class UnitEntity : Entity
    {
        public AttributeComponent mAttributeComponent;
        public AIComponent mAIComponent;
        public AttackComponent mAttackComponent;
        public MotionComponent mMotionComponent;
        public SkillComponent mSkillComponent;
        public EventComponent mEventComponent;
        public UnitViewComponent mUnitViewComponent;

        public GroupType mGroupType;
        public Vector3 mPosition;
        public Dictionary<StatusType, int> mBuffStatusCounts = new Dictionary<StatusType, int>();
        public List<SkillAbilityEntity> mSkillAbilities = new List<SkillAbilityEntity>();
        /// <summary>
        /// Set when the view has started; the battle waits for it.
        /// </summary>
        public bool mIsReady;
        public bool mIsDead;
        public bool mIsDeleted;

        public UnitEntity(UnitViewBase view)
        {
            foreach (StatusType status in Enum.GetValues(typeof(StatusType)))
            {
                mBuffStatusCounts[status] = 0;
            }
            mGroupType = view.mGroupType;
            mAttributeComponent = AddComponent<AttributeComponent>();
            mAIComponent = AddComponent<AIComponent>();
            mAttackComponent = AddComponent<AttackComponent>();
            mMotionComponent = AddComponent<MotionComponent>();
            mSkillComponent = AddComponent<SkillComponent>();
            mEventComponent = AddComponent<EventComponent>();
            mUnitViewComponent = AddComponent<UnitViewComponent>(view);
        }

        public bool IsAlive
        {
            get { return !mIsDead && !mIsDeleted && mAttributeComponent[AttributeType.Hp] > 0; }
        }

        /// <summary>
        /// The point an attacker stands on to hit this unit: ATTACK_DISTANCE in front of it, toward
        /// its target (or toward the other side's half before it has one).
        /// </summary>
        public Vector3 mAttckPointPosition
        {
            get
            {
                UnitEntity target = mAIComponent.mTargetUnit;
                bool isFacingRight = target != null ? target.mPosition.x >= mPosition.x : mGroupType == GroupType.SelfTeam;
                return mPosition + new Vector3(isFacingRight ? GameConstant.ATTACK_DISTANCE : -GameConstant.ATTACK_DISTANCE, 0, 0);
            }
        }

        public T AttachSkillAbility<T>(SkillDataObject skillData) where T : SkillAbilityEntity, new()
        {
            T ability = new T();
            ability.mSkillData = skillData;
            ability.mOwner = this;
            mSkillAbilities.Add(ability);
            SkillConfigBase config = skillData.SkillTemplateConfig;
            if (config.mTriggerType == SkillTriggerType.Event)
            {
                mEventComponent.AddListener(config.mTriggerEvent.ToString(), ability.OnEvent);
            }
            return ability;
        }

        public T AttachBuffAbility<T>(BuffDataObject buffData) where T : BuffAbilityEntity, new()
        {
            T buff = new T();
            buff.mBuffData = buffData;
            buff.mOwner = this;
            return buff;
        }

        /// <summary>
        /// Hp reached 0: ends its actions, fires its Dead skills, then plays the death.
        /// </summary>
        public void Dead()
        {
            mIsDead = true;
            mSkillComponent.EndAllExecutions();
            mMotionComponent.StopMove();
            foreach (var ability in mSkillAbilities.ToArray())
            {
                if (ability.mSkillData.SkillTemplateConfig.mTriggerType == SkillTriggerType.Dead)
                {
                    ability.TryRelease(mAIComponent.mTargetUnit);
                }
            }
            mUnitViewComponent.PlayAnimation(AnimationType.Dead);
        }

        /// <summary>
        /// Removes the unit from the battle and its view from the scene.
        /// </summary>
        public void OnDelete()
        {
            if (mIsDeleted)
            {
                return;
            }
            mIsDeleted = true;
            mSkillComponent.EndAllExecutions();
            mMotionComponent.StopMove();
            MasterEntity.Instance?.mUnits.Remove(this);
            UnitViewBase view = mUnitViewComponent.mUnitView;
            if (view != null)
            {
                UnityEngine.Object.Destroy(view.gameObject);
            }
        }
    }
}
