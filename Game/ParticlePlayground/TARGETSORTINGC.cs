// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum TARGETSORTINGC
    {
        /// <summary>
        /// Scrambled is the default value 0.
        /// </summary>
        Scrambled,
        Linear,
        Reversed
    }
}
