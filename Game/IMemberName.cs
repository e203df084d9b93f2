// ReSharper disable once CheckNamespace
public interface IMemberName
{
    /// <summary>
    /// Only a setter, so implementers receive the name and callers cannot read it back.
    /// </summary>
    string MemberName { set; }
}
