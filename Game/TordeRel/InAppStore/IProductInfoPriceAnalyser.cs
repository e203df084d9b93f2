namespace TordeRel.InAppStore
{
    //implement this interface if the OS or your backend server returns the price as a string
    public interface IProductInfoPriceAnalyser
    {
        /// <summary>
        /// Implementations must assign both out values on every path.
        /// </summary>
        void Analyse(string formattedPrice, out double price, out string currencySymbol);
    }
}
