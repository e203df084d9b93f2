using System.Collections.Generic;

namespace TordeRel
{
    public static class FlurryHelper
    {
        /// <summary>
        /// Records a press of the named button as a "ButtonPressed" event.
        /// </summary>
        public static void LogButtonPressed(string buttonName)
        {
            Flurry.LogEvent("ButtonPressed", new Dictionary<string, string> { { "button", buttonName } });
        }
    }
}
