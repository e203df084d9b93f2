// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum INDIVIDUALTRANSITIONTYPEC
    {
        /// <summary>
        /// Inherit is the default value 0.
        /// </summary>
        Inherit,
        Linear,
        EaseIn,
        EaseOut
    }
}
