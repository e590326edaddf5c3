using System;
using UnityEngine;

namespace SydaVan.Core
{
    /// <summary>
    /// Times of the attack animation, in seconds: to the hit, and from the hit to the end.
    /// </summary>
    [Serializable]
    public class UnitAnimationConfig
    {
        public float mAttackPointTime = 0.3f;
        public float mAttackPointLeftTime = 0.3f;
    }

    /// <summary>
    /// The scene object of a unit. UpdateMode (or Start) creates its UnitEntity in the current
    /// battle; Start marks it ready once its position is set.
    /// </summary>
    public class UnitViewBase : MonoBehaviour
    {
        [HideInInspector]
        public UnitEntity mUnitEntity;
        public UnitDataObject mUnitData;
        public GroupType mGroupType;
        public UnitAnimationConfig mAnimationConfig = new UnitAnimationConfig();

        /// <summary>
        /// Raised every fixed step with its length.
        /// </summary>
        public event Action<float> OnFixedUpdate;

        public virtual void Start()
        {
            UpdateMode();
            if (mUnitEntity == null)
            {
                return;
            }
            mUnitEntity.mPosition = transform.position;
            mUnitEntity.mIsReady = true;
        }

        /// <summary>
        /// Creates the unit once: attributes from the unit data, then AfterInit.
        /// </summary>
        public void UpdateMode()
        {
            if (mUnitEntity != null || MasterEntity.Instance == null)
            {
                return;
            }
            mUnitEntity = MasterEntity.Instance.CreateUnit(this);
            mUnitEntity.mAttributeComponent.mAttackInterval = mUnitData.mAttackInterval;
            // The first attack comes after 1 to 1.5 intervals, so the two sides rarely move at once.
            mUnitEntity.mAttackComponent.mAttackIntervalTime = mUnitData.mAttackInterval * (1 + Utils.RandomRange(0, 50) / 100f);
            AfterInit();
        }

        protected virtual void AfterInit()
        {
        }

        protected void FixedUpdate()
        {
            OnFixedUpdate?.Invoke(Time.fixedDeltaTime);
        }

        protected void Update()
        {
            SetSpeed(1f);
        }

        public virtual void AddPower(int addPower)
        {
        }

        public virtual void OnHpChanged(int addHp, bool isCrit, bool isParry)
        {
        }

        public virtual void OnShowSkill(string skillId)
        {
        }

        public virtual void PlayAttackAnimation(float attackInterval)
        {
        }

        public virtual void PlayDeadAnimation()
        {
        }

        public virtual void PlayIdleAnimation()
        {
        }

        public virtual void PlayMoveAnimation()
        {
        }

        public virtual void PlayReleaseSkillAnimation()
        {
        }

        public virtual void PlayAnimation(string stateName)
        {
        }

        /// <summary>
        /// Animation speed; the view may scale it by the battle's time scale.
        /// </summary>
        public virtual void SetSpeed(float speed)
        {
        }
    }
}
