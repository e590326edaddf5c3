using ET;
using SoLD.Framework;
using UnityEngine;

namespace SydaVan.Core
{
    [Skill("普通攻击", 0, typeof(SkillExecution_NormalAttack))]
    public class SkillConfig_NormalAttack : SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "普通攻击，对目标单位攻击";
        /// <summary>
        /// This attack always uses a fixed target selection.
        /// </summary>
        protected override bool IsFixedTargetSelect => true;

        public bool mIsBullet;
        public BulletConfig mBulletConfig = new BulletConfig();
        /// <summary>
        /// A default of 0 means the damage range is zero unless configured.
        /// </summary>
        public float mDamageRange = 0;
        public bool IsAttackedPointEffect = false;
        public EffectConfig mAttackedPointEffect;
        public bool IsAttackedUnitEffect = false;
        public EffectConfig mAttackedUnitEffect;
    }
}
