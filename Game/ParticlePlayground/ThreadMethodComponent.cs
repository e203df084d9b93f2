// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum ThreadMethodComponent
    {
        /// <summary>
        /// InsideParticleCalculation is the default value 0.
        /// </summary>
        InsideParticleCalculation,
        OnePerSystem,
        OneForAll
    }
}
