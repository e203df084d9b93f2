// ReSharper disable once CheckNamespace
public enum BridgeLinkMaterialType
{
    /// <summary>
    /// Undefined is the default value 0.
    /// </summary>
    Undefined,
    NoColor,
    MaterialColor,
    VertexColor
}
