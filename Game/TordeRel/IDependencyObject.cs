namespace TordeRel
{
    /// <summary>
    /// An object of the dependency graph: it can be a service that dependents get with GetService.
    /// </summary>
    public interface IDependencyObject
    {
    }
}
