using System.Globalization;

namespace TordeRel
{
    // C# parse methods can change behavior depending on the culture settings on the particular device
    // Use this class, if you need a neutral parse method.
    public static class CultureNeutralParse
    {
        /// <summary>
        /// Invariant culture always uses '.' for decimals, whatever the device locale. All three
        /// methods throw on bad input.
        /// </summary>
        static CultureInfo culture = CultureInfo.InvariantCulture;

        public static float Float(string str)
        {
            return float.Parse(str, culture);
        }

        public static double Double(string str)
        {
            return double.Parse(str, culture);
        }

        public static int Int(string str)
        {
            return int.Parse(str, culture);
        }
    }
}
