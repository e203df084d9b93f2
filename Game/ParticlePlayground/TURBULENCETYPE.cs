// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum TURBULENCETYPE
    {
        /// <summary>
        /// None is the default value 0.
        /// </summary>
        None,
        Simplex,
        Perlin
    }
}
