// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    /// <summary>
    /// Enumerates eight ordering choices, Scrambled to Custom, whose values follow declaration
    /// order from zero.
    /// </summary>
    public enum SORTINGC
    {
        Scrambled,
        ScrambledLinear,
        Burst,
        Linear,
        Reversed,
        NearestNeighbor,
        NearestNeighborReversed,
        Custom
    }
}
