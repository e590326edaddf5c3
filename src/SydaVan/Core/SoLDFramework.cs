namespace SoLD.Framework
{
    /// <summary>
    /// Projectile settings of a skill (no projectiles are shown in this port).
    /// </summary>
    public class BulletConfig
    {
    }

    /// <summary>
    /// Hit effect settings of a skill (no effects are shown in this port).
    /// </summary>
    public class EffectConfig
    {
    }
}
