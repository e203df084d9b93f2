// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum EVENTBROADCASTC
    {
        /// <summary>
        /// Target is the default value 0.
        /// </summary>
        Target,
        EventListeners,
        Both
    }
}
