// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum TRANSITIONTYPEC
    {
        /// <summary>
        /// Linear is the default value 0.
        /// </summary>
        Linear,
        EaseIn,
        EaseOut
    }
}
