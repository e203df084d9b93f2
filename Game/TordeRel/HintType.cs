/*
 * Enumerates hint kinds: None as zero, then Truck and Juggernaut.
 */
namespace TordeRel
{
    public enum HintType
    {
        None,
        Truck,
        Juggernaut
    }
}
