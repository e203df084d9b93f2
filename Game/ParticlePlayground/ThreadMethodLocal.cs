// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum ThreadMethodLocal
    {
        /// <summary>
        /// Inherit is the default value 0.
        /// </summary>
        Inherit,
        NoThreads,
        OnePerSystem,
        OneForAll
    }
}
