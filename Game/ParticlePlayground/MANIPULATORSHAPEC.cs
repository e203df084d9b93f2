// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum MANIPULATORSHAPEC
    {
        /// <summary>
        /// Sphere is the default value 0.
        /// </summary>
        Sphere,
        Box
    }
}
