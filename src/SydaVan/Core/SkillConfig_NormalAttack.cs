/*
 * Pairs a skill configuration, registered through the Skill attribute with id 0 and its execution
 * type, with an execution that lands one immediate hit. Executing takes the executor's attack
 * power, clamped at zero, off the input target's Hp, plays the attack animation and shows the Hp
 * change, then ends at once.
 */
using ET;
using System;
using SoLD.Framework;
using UnityEngine;

namespace SydaVan.Core
{
    [Skill("普通攻击", 0, typeof(SkillExecution_NormalAttack))]
    public class SkillConfig_NormalAttack : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "普通攻击，对目标单位攻击";
        protected override bool IsFixedTargetSelect => true;

        public bool mIsBullet;
        public BulletConfig mBulletConfig = new BulletConfig();
        public float mDamageRange = 0;
        public bool IsAttackedPointEffect = false;
        public EffectConfig mAttackedPointEffect;
        public bool IsAttackedUnitEffect = false;
        public EffectConfig mAttackedUnitEffect;
    }

    /// <summary>
    /// A plain hit at once: the executor's attack power off the input target's Hp.
    /// </summary>
    public class SkillExecution_NormalAttack : SkillExecution
    {
        public override void Executing()
        {
            if (mInputTarget != null)
            {
                // Math.Max stops a negative attack power from healing the target: an attack power
                // of -3 deals 0.
                int damage = Math.Max(0, mExecutor.mAttributeComponent[AttributeType.AttackPower]);
                mExecutor.mUnitViewComponent.PlayAnimation(AnimationType.Attack);
                mInputTarget.mAttributeComponent.AddHP(-damage);
                mInputTarget.mUnitViewComponent.mUnitView.OnHpChanged(-damage, false, false);
            }
            // Runs even with no input target, so the execution always finishes in the same call.
            EndExecute();
        }
    }
}
