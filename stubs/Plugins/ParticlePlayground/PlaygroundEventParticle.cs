// Stand-in for Particle Playground's event particle: the plug-in is not here, so no particle
// event is ever raised and none is ever made.
namespace ParticlePlayground
{
    public class PlaygroundEventParticle
    {
    }
}
