// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum MANIPULATORPROPERTYTRANSITIONC
    {
        /// <summary>
        /// None is the default value 0.
        /// </summary>
        None,
        Lerp,
        Linear
    }
}
