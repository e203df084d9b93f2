/*
 * Converts an amount between currencies through a fixed table giving the USD value of one unit of
 * each code. The amount is first multiplied into USD, then divided by the USD value of one unit of
 * the target currency. Codes are upper-cased first, so case does not matter. An unknown target or
 * source code yields 0.
 */
using System;

namespace TordeRel
{
    public static class CurrencyConverter
    {
        /// <summary>
        /// Convert Currency Using conversion rates based on USD.
        /// </summary>
        /// <param name="amount">Amount to convert</param>
        /// <param name="currencyCode_From">Original Currency Code, outputs 0 if invalid</param>
        /// <param name="currencyCode_To">Currency Code to convert to, outputs 0 if invalid</param>
        public static double Convert(double amount, string currencyCode_From, string currencyCode_To)
        {
            currencyCode_From = currencyCode_From.ToUpperInvariant();
            currencyCode_To = currencyCode_To.ToUpperInvariant();
            var usd_from = ToUSD(currencyCode_From);
            var usd_to = ToUSD(currencyCode_To);
            // Guards against dividing by zero when the target code is unknown; an unknown source
            // already yields 0 through the multiplication. Example: 100 EUR to GBP gives 100 *
            // 1.274 / 1.6286 ≈ 78.23.
            if (usd_to == 0.0) return 0.0;
            return (amount * usd_from / usd_to);
        }

        /// <summary>
        /// Expects an upper-case code, which Convert supplies; any code not in the table returns 0.
        /// </summary>
        static double ToUSD(string currencyCode)
        {
            var usd = 0.0;
            switch (currencyCode)
            {
                case "USD": usd = 1.0; break;
                case "EUR": usd = 1.274; break;
                case "CAD": usd = 0.9005; break;
                case "GBP": usd = 1.6286; break;
                case "KRW": usd = 0.000981; break;
                case "SEK": usd = 0.1387; break;
                case "NZD": usd = 0.8320; break;
                case "AUD": usd = 0.9340; break;
                case "NOK": usd = 0.1559; break;
                case "RUB": usd = 0.02606; break;
                case "CHF": usd = 1.0545; break;
                case "JPY": usd = 0.009527; break;
                case "DKK": usd = 0.1711; break;
                case "BRL": usd = 0.41969; break;
                case "MXN": usd = 0.0751; break;
                case "CNY": usd = 0.1629; break;
                case "TRY": usd = 0.4450; break;
                case "TWD": usd = 0.0323; break;
                case "PLN": usd = 0.3049; break;
                case "CZK": usd = 0.0463; break;
                case "ISK": usd = 0.008288; break;
                default: break;
            }
            return usd;
        }
    }
}
