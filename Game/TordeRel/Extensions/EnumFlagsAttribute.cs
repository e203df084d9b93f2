using UnityEngine;

namespace TordeRel.Extensions
{
    // Marks a [Flags] enum field so that the inspector edits it as a mask. No effect outside the editor.
    public class EnumFlagsAttribute : PropertyAttribute
    {
    }
}
