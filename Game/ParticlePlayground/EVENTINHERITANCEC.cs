// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum EVENTINHERITANCEC
    {
        /// <summary>
        /// User is the default value 0.
        /// </summary>
        User,
        Particle,
        Source
    }
}
