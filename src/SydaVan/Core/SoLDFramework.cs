namespace SoLD.Framework
{
    /// <summary>
    /// Projectile settings of a skill; the cricket skills fire none.
    /// </summary>
    public class BulletConfig
    {
    }

    /// <summary>
    /// Hit effect settings of a skill; the cricket skills use none.
    /// </summary>
    public class EffectConfig
    {
    }
}
