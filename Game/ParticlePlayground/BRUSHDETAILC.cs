// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum BRUSHDETAILC
    {
        /// <summary>
        /// Perfect is the default value 0.
        /// </summary>
        Perfect,
        High,
        Medium,
        Low
    }
}
