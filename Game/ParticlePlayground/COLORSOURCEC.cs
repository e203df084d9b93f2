// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum COLORSOURCEC
    {
        /// <summary>
        /// Source is the default value 0.
        /// </summary>
        Source,
        LifetimeColor,
        LifetimeColors
    }
}
