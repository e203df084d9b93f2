// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum ThreadMethod
    {
        /// <summary>
        /// NoThreads is the default value 0.
        /// </summary>
        NoThreads,
        OnePerSystem,
        OneForAll,
        Automatic
    }
}
