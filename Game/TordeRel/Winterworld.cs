/*
 * Tells whether the winter world is offered and whether the current region is one of its regions,
 * and hosts the recurring date test that Easterworld and Halloweenworld reuse. Demo builds never
 * get the world; otherwise the Cheat override decides, and Auto compares the local clock against
 * timeFrame.
 */
using System;
using UnityEngine;

namespace TordeRel
{
    public class Winterworld : SingletonMonoBehaviour<Winterworld>
    {
        public const int firstRegion = 8;

        /// <summary>
        /// Amount of used via this world written levels for the first of two included regions.
        /// </summary>
        public const int usedLevelCountFirstRegion = 8;

        public TimeFrame timeFrame = new TimeFrame();
        
        public bool IsCurrentRegionOfWorld()
        {
            return RegionLoader.IsWinterworldRegion(SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion);
        }

        public bool IsWorldAvailable()
        {
            if (SingletonInitializationBehaviour<TordeRelApplication>.instance.isDemoVersion)
            {
                return false;
            }

            switch (SingletonMonoBehaviour<Cheat>.Instance.winterworld)
            {
                case Cheat.State.Off:
                    return false;
                case Cheat.State.Auto:
                    return IsNowInsideRecurringTimeFrame(timeFrame);
                case Cheat.State.On:
                    return true;
                default:
                    throw new InvalidOperationException();
            }
        }

        public static bool IsNowInsideRecurringTimeFrame(TimeFrame timeFrame)
        {
            DateTime now = DateTime.Now;
            int thisYear = now.Year;
            // Trying last year's start as well catches windows that cross New Year: a window from
            // December 20 lasting 20 days, checked on January 5, misses this year's start but
            // matches last year's December 20 to January 9.
            return IsInsideTimeFrame(now, thisYear - 1, timeFrame) || IsInsideTimeFrame(now, thisYear, timeFrame);
        }

        private static bool IsInsideTimeFrame(DateTime dateTime, int yearTheTimeFrameStarted, TimeFrame timeFrame)
        {
            DateTime start = new DateTime(yearTheTimeFrameStarted, timeFrame.startMonth, timeFrame.startDay);
            DateTime end = start + TimeSpan.FromDays(timeFrame.days);
            return IsInside(dateTime, start, end);
        }
        
        private static bool IsInside(DateTime dateTime, DateTime start, DateTime end)
        {
            // Inclusive at both ends, and start is midnight, so with days set to 0 only that exact
            // instant matches.
            return start <= dateTime && dateTime <= end;
        }
    }
}
