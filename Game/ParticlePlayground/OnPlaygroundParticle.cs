// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    /// <summary>
    /// Callback that receives one particle event.
    /// </summary>
    public delegate void OnPlaygroundParticle(PlaygroundEventParticle particle);
}
