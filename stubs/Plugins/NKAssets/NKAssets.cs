// Stand-in for the NKAssets plug-in's namespace, which NativeInput imports without using a type of it.
namespace NKAssets.Game
{
    internal static class NKAssetsPlaceholder
    {
    }
}
