/*
 * Tells whether the Easter world is offered and whether the current region belongs to it. Demo
 * builds never get the world; otherwise the Cheat easterworld override decides, and Auto checks
 * today against the recurring timeFrame through Winterworld's shared date test.
 */
using System;
using UnityEngine;

namespace TordeRel
{
    public class Easterworld : SingletonMonoBehaviour<Easterworld>
    {
        public const int firstRegion = 9;

        /// <summary>
        /// Amount of used via this world written levels for the first of two included regions.
        /// </summary>
        public const int usedLevelCountFirstRegion = 8;

        public TimeFrame timeFrame = new TimeFrame();

        public bool IsCurrentRegionOfWorld()
        {
            return RegionLoader.IsEasterworldRegion(SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion);
        }

        public bool IsWorldAvailable()
        {
            if (SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion)
            {
                return false;
            }

            // A value outside the three enum members throws InvalidOperationException instead of
            // falling back to any default.
            switch (SingletonMonoBehaviour<Cheat>.Instance.easterworld)
            {
                case Cheat.State.Off:
                    return false;
                case Cheat.State.Auto:
                    return Winterworld.IsNowInsideRecurringTimeFrame(timeFrame);
                case Cheat.State.On:
                    return true;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
