using System;

namespace TordeRel
{
    /// <summary>
    /// Marks a field that is filled by GetService. A marker only: the out parameter does the work.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectedAttribute : Attribute
    {
    }
}
