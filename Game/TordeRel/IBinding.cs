/*
 * A dependency object that exposes data of type T and whether it is bound.
 */
namespace TordeRel
{
    public interface IBinding<T> : IDependencyObject
    {
        bool IsBound { get; }
        T Data { get; }
    }
}
