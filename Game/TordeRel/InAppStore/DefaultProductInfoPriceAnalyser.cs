/*
 * Splits a store's formatted price such as "$1,234.56" or "1.234,56 €" into a number and a
 * currency symbol, reading the number from the side away from the symbol.
 */
using System;


using System.Globalization;


using System.Linq;


using UnityEngine;

using UnityEngine.UI;



namespace TordeRel.InAppStore
{
    public class DefaultProductInfoPriceAnalyser : IProductInfoPriceAnalyser
    {
        /// <summary>
        /// A price with no digits leaves price at 0 and currencySymbol at "?", with a warning.
        /// formattedPrice must be non-null and non-blank, since Trim and [0] need a character.
        /// </summary>
        void IProductInfoPriceAnalyser.Analyse(string formattedPrice, out double price, out string currencySymbol)
        {
            price = 0.0;
            currencySymbol = "?";

            formattedPrice = formattedPrice.Trim();
            // AllowDecimalPoint accepts neither signs nor group separators, so the string is
            // rebuilt with digits and one '.' before parsing.
            NumberStyles parseNumberStyle = NumberStyles.AllowDecimalPoint;
            // We use the en-US number format since it uses dot as decimal separator.
            var numberFormat = CultureInfo.CreateSpecificCulture("en-US");
            // A leading digit means the symbol trails, so the scan runs backwards from the end;
            // otherwise it runs forwards from the start.
            bool currencySymbolIsAtEnd = Char.IsDigit(formattedPrice[0]);

            int start;
            int last;
            int step;
            if (currencySymbolIsAtEnd)
            {
                start = formattedPrice.Length - 1;
                last = 0;
                step = -1;
            }
            else
            {
                start = 0;
                last = formattedPrice.Length - 1;
                step = 1;
            }
            int i = start;
            while (true)
            {
                if (Char.IsDigit(formattedPrice[i]))
                {
                    string priceString = currencySymbolIsAtEnd ?
                        formattedPrice.Substring(0, i + 1) : formattedPrice.Substring(i);
                    string[] priceStringSplitted = priceString.Split(new char[] { ',', '.', ':', ' ' });

                    // For "1.234,56" the split gives "1", "234" and "56". A last group that is not
                    // three digits long is the fraction ("56" becomes ".56", giving "1234.56"),
                    // while a group of exactly three is a thousands group, so "1,000" parses as
                    // 1000.
                    if (priceStringSplitted.Length >= 2)
                    {
                        string lastString = priceStringSplitted[priceStringSplitted.Length - 1];
                        if (lastString.Length != 3)
                        {
                            priceString = "." + lastString;
                        }
                        else
                        {
                            priceString = lastString;
                        }
                        for (int n = priceStringSplitted.Length - 2; n >= 0; n--)
                        {
                            priceString = priceStringSplitted[n] + priceString;
                        }
                    }
                    // Drops anything the split kept that is not a digit or a point, such as an
                    // apostrophe group separator.
                    priceString = RemoveAllButDigitsAndPoints(priceString);
                    // On failure TryParse leaves price at 0, and the symbol is still set below.
                    if (!Double.TryParse(priceString, parseNumberStyle, numberFormat, out price))
                    {
                        Debug.LogWarning("Could not parse price number " + priceString + " from string '" + formattedPrice + "'");
                    }
                    // The symbol is whatever lies on the other side of the first digit met,
                    // trimmed, e.g. "$" or "€" in the examples.
                    currencySymbol = currencySymbolIsAtEnd ? formattedPrice.Substring(i + 1) : formattedPrice.Substring(0, i);
                    currencySymbol = currencySymbol.Trim();
                    return;
                }
                if (i == last)
                {
                    break;
                }
                i = i + step;
            }
            Debug.LogWarning("Could not parse price: " + formattedPrice);
        }
        string RemoveAllButDigitsAndPoints(string s)
        {
            string digits = "";
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (Char.IsDigit(c) || (c == '.'))
                {
                    digits += c;
                }
            }
            return digits;
        }
    }
}
