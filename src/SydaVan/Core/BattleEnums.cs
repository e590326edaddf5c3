namespace SydaVan.Core
{
    /// <summary>
    /// Unit attributes. Each XBase is X + BASE_OFFSET: writing a base value also sets its derived
    /// value (no modifiers exist), and the executions read the derived ones.
    /// </summary>
    public enum AttributeType
    {
        None = 0,
        MaxHP = 1,
        AttackPower = 2,
        CritProbability = 3,
        CritMultiplier = 4,
        Parry = 5,
        ParryValue = 6,
        CounterattackValue = 7,
        KillPowerRate = 8,
        Hp = 50,
        AttackDesire = 51,
        MaxHPBase = 101,
        AttackPowerBase = 102,
        CritProbabilityBase = 103,
        CritMultiplierBase = 104,
        ParryBase = 105,
        ParryValueBase = 106,
        CounterattackValueBase = 107,
        KillPowerRateBase = 108,
    }

    /// <summary>
    /// Events a unit raises on itself through its event component.
    /// </summary>
    public enum EventTriggerType
    {
        PostReceiveAttack,
        PostReceiveDamage,
    }

    /// <summary>
    /// Counted statuses; ImmuneDamage above zero makes AddHP ignore damage.
    /// </summary>
    public enum StatusType
    {
        ImmuneDamage,
    }

    public enum AnimationType
    {
        Idle,
        Move,
        Attack,
        Dead,
    }

    public enum GroupType
    {
        SelfTeam,
        EnemyTeam,
    }

    /// <summary>
    /// How an attached skill fires: None only when code releases it (basic attack, a DeadSkill's
    /// skill), Attack in place of the basic attack, Event on its unit's mTriggerEvent, Dead when its
    /// unit dies.
    /// </summary>
    public enum SkillTriggerType
    {
        None,
        Attack,
        Event,
        Dead,
    }

    public static class GameConstant
    {
        /// <summary>
        /// Slide speed of an attacking unit, world units per second of battle time.
        /// </summary>
        public const float JUMP_MOVE_SPEED = 8f;
        /// <summary>
        /// Power drained by one kill-power roll (twice on a crit).
        /// </summary>
        public const int ONCE_KILL_POWER_NUM = 1;
        /// <summary>
        /// Distance along x between a unit and the point an attacker stands on to hit it.
        /// </summary>
        public const float ATTACK_DISTANCE = 1f;
        public const int ATTRIBUTE_BASE_OFFSET = 100;
    }
}
