/*
 * Tells whether the Halloween world is offered and whether the current region belongs to it. Demo
 * builds never get the world; otherwise the Cheat halloweenworld override decides between off, on
 * and Auto, where Auto checks today against the recurring timeFrame.
 */
using System;
using UnityEngine;

namespace TordeRel
{
    public class Halloweenworld : SingletonMonoBehaviour<Halloweenworld>
    {
        public const int firstRegion = 13;

        /// <summary>
        /// Amount of used via this world written levels for the first of two included regions.
        /// </summary>
        public const int usedLevelCountFirstRegion = 5;
        
        public TimeFrame timeFrame = new TimeFrame();

        public bool IsCurrentRegionOfWorld()
        {
            return RegionLoader.IsHalloweenworldRegion(SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion);
        }

        public bool IsWorldAvailable()
        {
            if (SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion)
            {
                return false;
            }

            switch (SingletonMonoBehaviour<Cheat>.Instance.halloweenworld)
            {
                case Cheat.State.Off:
                    return false;
                case Cheat.State.Auto:
                    // Reuses Winterworld's static check, so Halloween windows follow the same
                    // rules, including windows that run past New Year.
                    return Winterworld.IsNowInsideRecurringTimeFrame(timeFrame);
                case Cheat.State.On:
                    return true;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
