// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum OVERFLOWMODEC
    {
        /// <summary>
        /// SourceTransform is the default value 0.
        /// </summary>
        SourceTransform,
        World,
        SourcePoint
    }
}
