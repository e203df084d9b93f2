// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum LERPTYPEC
    {
        /// <summary>
        /// PositionColor is the default value 0.
        /// </summary>
        PositionColor,
        Position,
        Color
    }
}
