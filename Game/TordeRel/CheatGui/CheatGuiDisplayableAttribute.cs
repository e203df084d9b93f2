using System;

namespace TordeRel.CheatGui
{
    // Marks a field or property for the cheat GUI to show. The callers pass false first on
    // read-only properties too, so the first flag is taken as "editable"; what the other two
    // select is not known from them.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class CheatGuiDisplayableAttribute : Attribute
    {
        public CheatGuiDisplayableAttribute(bool editable)
        {
        }

        public CheatGuiDisplayableAttribute(bool editable, bool flag2, bool flag3)
        {
        }
    }
}
