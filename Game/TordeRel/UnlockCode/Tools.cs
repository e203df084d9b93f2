using TordeRel;

namespace TordeRel.UnlockCode
{
    /// <summary>
    /// Implicit field defaults are zero and null.
    /// </summary>
    public struct ProductInfo
    {
        public int appID;
        public int appVersionMajor;
        public int appVersionMinor;
        public string productLine;
        /// <summary>
        /// Changing this changes which codes match.
        /// </summary>
        public int codeVersion; //codes changes by changing the app version -> add increasing offset to supported app version for created codes
    }

    public struct RequestCodeData
    {
        public int appID; //to prevent usage of codes for games that don't support it
        public int appVersionMajor; //to prevent usage of codes for game that don't support this major version
        public int appVersionMinor; //to prevent usage of codes for game that don't support this minor version
        /// <summary>
        /// Mixed into the code along with the other fields.
        /// </summary>
        public int seed; //to make adding the crc impossible for anyone not knowing the algorithm. This is not save from a decompiler!
    }

    /// <summary>
    /// Values are implicit from 0, so inserting a member renumbers every member after it.
    /// </summary>
    public enum UnlockType
    {
        eGiveCurrency,
        eGiveCurrencyX1000,
        eGiveCurrencyX1000000,

        eUnlockAllUntilLevel,
        eUnlockLevel,

        eUnlockSpecial
    }
}
