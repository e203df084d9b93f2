// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum PIXELMODEC
    {
        /// <summary>
        /// Bilinear is the default value 0.
        /// </summary>
        Bilinear,
        Pixel32
    }
}
