namespace TordeRel
{
    /// <summary>
    /// How GameObjectHelper activates a copy once it is placed.
    /// </summary>
    public enum ActivationType
    {
        KeepPrefabState,
        ActivateGameObject,
        AlwaysActivate
    }
}
