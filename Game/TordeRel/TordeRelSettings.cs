/*
 * Holds one global pooling switch that is writable and on by default.
 */
namespace TordeRel
{
    public static class TordeRelSettings
    {
        public static bool poolingEnabled = true;
    }
}
