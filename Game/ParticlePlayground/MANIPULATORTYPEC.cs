// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    /// <summary>
    /// Enumerates manipulator kinds from None to Vortex, with values starting at zero.
    /// </summary>
    public enum MANIPULATORTYPEC
    {
        None,
        Attractor,
        AttractorGravitational,
        Repellent,
        Property,
        Combined,
        Vortex
    }
}
