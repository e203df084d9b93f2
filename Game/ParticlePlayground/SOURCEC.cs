// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    /// <summary>
    /// Enumerates seven source kinds, State through Projection, numbered zero to six.
    /// </summary>
    public enum SOURCEC
    {
        State,
        Transform,
        WorldObject,
        SkinnedWorldObject,
        Script,
        Paint,
        Projection
    }
}
