// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    /// <summary>
    /// Nine origin anchors forming a three-by-three grid, listed row by row from top-left to
    /// bottom-right.
    /// </summary>
    public enum PLAYGROUNDORIGINC
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
