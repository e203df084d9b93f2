/// <summary>
/// The materials a link is built of. The upper-case names, Parabola and the Osm names are the
/// same materials under the names other parts of the game use.
/// </summary>
public enum BridgeLinkType
{
    Wood,
    Steel,
    Cable,
    Concrete,
    NotForConstruction,

    WOOD = Wood,
    STEEL = Steel,
    CABLE = Cable,
    CONCRETE = Concrete,
    Parabola = Cable,
    OsmBridgeTypeDefault = Wood,
    OsmBridgeTypeSuspension = Concrete
}
