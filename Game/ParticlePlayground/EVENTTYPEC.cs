// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum EVENTTYPEC
    {
        /// <summary>
        /// Birth is the default value 0.
        /// </summary>
        Birth,
        Death,
        Collision,
        Time
    }
}
