using System;

namespace TordeRel.CheatGui
{
    // Marks a method for the cheat GUI to offer as a button. What the flag selects is not known
    // from the callers.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CheatGuiInvokableAttribute : Attribute
    {
        public CheatGuiInvokableAttribute(bool flag)
        {
        }

        public CheatGuiInvokableAttribute(bool flag, bool secondFlag)
        {
        }
    }
}
