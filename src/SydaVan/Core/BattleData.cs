using UnityEngine;

namespace SydaVan.Core
{
    /// <summary>
    /// A unit kind (Data/Unit/Unit_{ConfigResId}): its attack cooldown in seconds and basic attack.
    /// </summary>
    public class UnitDataObject : ScriptableObject
    {
        public float mAttackInterval = 0.8f;
        public SkillDataObject mNormalAttackSkill;
    }

    /// <summary>
    /// A skill asset (Data/Skill/Skill_{ConfigResId}); the view shows it by mConfigResId.
    /// </summary>
    public class SkillDataObject : ScriptableObject
    {
        public string mConfigResId;
        public SkillConfigBase SkillTemplateConfig;
    }

    /// <summary>
    /// A buff asset: the status it gives while it lasts.
    /// </summary>
    public class BuffDataObject : ScriptableObject
    {
        public StatusType mStatusType;
    }
}
