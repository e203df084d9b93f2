using System;

namespace TordeRel.CheatGui
{
    // Marks a method that draws its own part of the cheat GUI. Its signature is
    // Cursor M(Cursor cursor, bool isRenderingPass): it allocates its lines from the cursor and
    // returns the cursor moved past them.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CheatGuiCustomContentAttribute : Attribute
    {
    }
}
