// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    /// <summary>
    /// Enumerates the property kinds a manipulator can apply, from None to Turbulence, with integer
    /// values following declaration order from zero.
    /// </summary>
    public enum MANIPULATORPROPERTYTYPEC
    {
        None,
        Color,
        Velocity,
        AdditiveVelocity,
        Size,
        Target,
        Death,
        Attractor,
        Gravitational,
        Repellent,
        LifetimeColor,
        Vortex,
        MeshTarget,
        SkinnedMeshTarget,
        Turbulence
    }
}
