// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum VELOCITYBENDINGTYPEC
    {
        SourcePosition,
        ParticleDeltaPosition
    }
}
