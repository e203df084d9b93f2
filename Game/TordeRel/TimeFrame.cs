/*
 * Serializable date window that starts on startMonth and startDay and lasts the given number of
 * days, read by the seasonal world checks.
 */
using UnityEngine;
using System;

namespace TordeRel
{
    [System.Serializable]
    public class TimeFrame
    {
        [Range(0, 365)]
        public int days;
        
        [Range(1, 12)]
        public int startMonth = 1;
        
        public int startDay = 1;
    }
}
