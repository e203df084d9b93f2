// ReSharper disable once CheckNamespace
internal interface IInitializable
{
    /// <summary>
    /// Expected to make IsInitialized return true afterwards.
    /// </summary>
    void Initialize();
    bool IsInitialized();
}
