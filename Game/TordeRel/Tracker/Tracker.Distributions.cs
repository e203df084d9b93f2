using UnityEngine;

namespace TordeRel.Tracker
{
    public partial class Tracker
    {
        /// <summary>
        /// Generates a set of distribution ranges with size depeding on v on a uniform temporal distribution.
        /// You can use this to reduce dimensionality target of the analysis.
        /// </summary>
        /// <param name="v">Based on v the created range is returned.</param>
        /// <param name="vMax">All values above vMax will be projected onto vMax.</param>
        public static int DiscreteLogarithmicDistribution(int v, int vMax, int nrSegments)
        {
            return _DiscreteLogarithmicDistribution(v, vMax, nrSegments, false);
        }

        static int _DiscreteLogarithmicDistribution(int v, int vMax, int nrSegments, bool roundUp)
        {
            // Values at or above vMax clamp to vMax and values at or below 0 clamp to 0, so Log is
            // never taken of 0 or a negative number.
            if (v >= vMax) return vMax;
            if (v <= 0) return 0;

            // The 0.999999 factor makes the top segment end just below vMax, so that value is
            // reached by the clamp above rather than by rounding.
            float total_y = Mathf.Log(vMax * 0.999999f);
            float v_n = Mathf.Log(v) / total_y;
            var upper_segment = Mathf.CeilToInt(v_n * nrSegments);
            var lower_segment = Mathf.FloorToInt(v_n * nrSegments);
            // When v falls exactly on a boundary, floor equals ceil. Bumping upper keeps the range
            // at least one segment wide, so the bound found by rounding up is always above the one
            // found by rounding down.
            if (lower_segment == upper_segment) upper_segment++;
            var n = roundUp ? upper_segment : lower_segment;
            // Maps the segment index back to a value: exp(n/nrSegments * log(vMax)). For example,
            // with vMax 100 and 2 segments, boundaries are about 1, 10 and 100, so v = 5 gives
            // lower bound 1 and upper bound 10.
            return Mathf.CeilToInt(Mathf.Exp((float)n / nrSegments * total_y));
        }

        public static string DiscreteLogarithmicDistributionRange(int v, int vMax, int nrSegments)
        {
            // A value at vMax is shown as the open range ">=vMax". A value of 0 is not caught here
            // and falls through to the clamp in the helper.
            if (v >= vMax) return ">=" + vMax;
            if (v < 0) return "<0";

            var first = _DiscreteLogarithmicDistribution(v, vMax, nrSegments, false);
            // The upper boundary minus 1 gives an inclusive range such as "1-9". When the segment
            // holds a single integer, only that number is shown.
            var last = _DiscreteLogarithmicDistribution(v, vMax, nrSegments, true) - 1;
            return first >= last ? first.ToString() : first.ToString() + "-" + last.ToString();
        }

        /// <summary>
        /// Generates a set of distribution ranges with uniform size on a uniform spatial distribution.
        /// You can use this to reduce dimensionality target of the analysis.
        /// </summary>
        /// <param name="v">Based on v the created range is returned.</param>
        /// <param name="vMin">All values below vMin will be projected onto vMin.</param>
        /// <param name="vMax">All values above vMax will be projected onto vMax.</param>
        public static int DiscreteLinearDistribution(int v, int vMin, int vMax, int nrSegments)
        {
            return _DiscreteLinearDistribution(v, vMin, vMax, nrSegments, false);
        }

        static int _DiscreteLinearDistribution(int v, int vMin, int vMax, int nrSegments, bool roundUp)
        {
            if (v > vMax) return vMax;
            if (v < vMin) return vMin;
            v = v - vMin;

            // The range is split into nrSegments equal steps; nrSegments must be positive. For
            // example, vMin 0, vMax 100 and 4 segments give a step of 25, so v = 30 yields
            // "25-49".
            var stepSize = (float)(vMax - vMin) / nrSegments;
            var upper_segment = Mathf.CeilToInt(v / stepSize);
            var lower_segment = Mathf.FloorToInt(v / stepSize);
            if (lower_segment == upper_segment) upper_segment++;
            var n = roundUp ? upper_segment : lower_segment;
            // Each boundary rounds up to the first integer in its segment, so a step that is not
            // whole still gives ranges that hold v, e.g. 3 in "0-3" for vMax 10 and 3 segments.
            return vMin + Mathf.CeilToInt(n * stepSize);
        }

        public static string DiscreteLinearDistributionRange(int v, int vMin, int vMax, int nrSegments)
        {
            if (v >= vMax) return ">=" + vMax;
            if (v < vMin) return "<" + vMin;

            var first = _DiscreteLinearDistribution(v, vMin, vMax, nrSegments, false);
            var last = _DiscreteLinearDistribution(v, vMin, vMax, nrSegments, true) - 1;
            return first >= last ? first.ToString() : first.ToString() + "-" + last.ToString();
        }
    }
}
