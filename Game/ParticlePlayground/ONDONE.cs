// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum ONDONE
    {
        /// <summary>
        /// Inactivate is the default value 0.
        /// </summary>
        Inactivate,
        Destroy
    }
}
