/*
 * Splits a free-form price string into a number and a currency symbol, and maps symbols to culture
 * names or ISO currency codes through two lookup tables that share the same keys. ParsePriceString
 * first scans the characters into those two parts. It then parses the number with the caller's
 * culture, falling back to the symbol's culture and finally to a culture guessed from the last
 * separator. DoubleFromPercentString works on its own and parses with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValvaTec.Common
{
    public class CurrencyHelper
    {
        public static void ParsePriceString(string price, CultureInfo culture, out double amount, out string symbol)
        {
            symbol = "";
            string numberPart = "";
            char decimalSeparator = '.';
            bool readingHasStarted = false;
            // Example "€ 1.234,56": '€' goes to symbol, the space stops reading, the digits and
            // both separators build numberPart "1.234,56", and decimalSeparator ends as ','.
            foreach (var c in price)
            {
                if (c >= '0' && c <= '9')
                {
                    readingHasStarted = true;
                    numberPart += c;
                }
                else if (c == '.' || c == ',')
                {
                    // A separator before any digit, or after a space or symbol character, counts
                    // as part of the symbol, so "Sfr. 12" yields symbol "Sfr.".
                    if (readingHasStarted)
                    {
                        numberPart += c;
                        decimalSeparator = c;
                    }
                    else symbol += c;
                }
                else if (c == ' ')
                {
                    // Spaces are dropped, and digits after them still join the same numberPart, so
                    // "1 000" becomes "1000".
                    readingHasStarted = false;
                }
                else if (culture.NumberFormat.CurrencyGroupSeparator.IndexOf(c) < 0)
                {
                    readingHasStarted = false;
                    symbol += c;
                }
            }
            if (!Double.TryParse(numberPart, NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                                                                  NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands
                                                                  | NumberStyles.AllowExponent, culture, out amount))
            {
                // Reached only when the caller's culture rejects the text; a symbol missing from
                // the tables falls back to en-US.
                string cultureToTry = GetCultureFromSymbol(symbol);
                if (!Double.TryParse(numberPart, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CreateSpecificCulture(cultureToTry), out amount))
                {
                    // The last separator seen picks the culture; if this attempt also fails,
                    // TryParse leaves amount at 0.
                    var cultureToTry2 = decimalSeparator == '.' ? "en-US" : "de-DE";
                    Double.TryParse(numberPart, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CreateSpecificCulture(cultureToTry2), out amount);
                }
            }
        }

        private static readonly Dictionary<string, string> Symbol2CultureTable = new Dictionary<string, string>()
        {
            {"$", "en-US"},
            {"€", "de-DE"},
            {"sfr", "de-CH"}
        };

        private static readonly Dictionary<string, string> Symbol2CurrencyTable = new Dictionary<string, string>()
        {
            {"$", "USD"},
            {"€", "EUR"},
            {"sfr", "CHF"}
        };

        public static double DoubleFromPercentString(string s)
        {
            var percentString = "";
            foreach (var c in s)
            {
                if ((c >= '0' && c <= '9') || c == '.')
                {
                    percentString += c;
                }
                else if (c == ',')
                {
                    // Comma and dot both become '.', so "12,5 %" gives 12.5; text that still fails
                    // to parse, such as one with two separators, returns 0.
                    percentString += ".";
                }
                else
                {
                    //Skipping non numeric characters
                }
            }
            double percent;
            Double.TryParse(percentString, NumberStyles.Float, CultureInfo.InvariantCulture, out percent);
            return percent;
        }

        private static string GetCultureFromSymbol(string symbol)
        {
            // Lowercasing and trimming dots let "SFR." match the "sfr" key, while "$" and "€" pass
            // through unchanged.
            symbol = symbol.ToLower();
            symbol = symbol.Trim(new []{'.'});
            if (Symbol2CurrencyTable.ContainsKey(symbol))
            {
                return Symbol2CultureTable[symbol];
            }
            return "en-US";
        }

        public static string GetCurrencyFromSymbol(string symbol)
        {
            symbol = symbol.ToLower();
            symbol = symbol.Trim(new[] { '.' });
            if (Symbol2CurrencyTable.ContainsKey(symbol))
            {
                return Symbol2CurrencyTable[symbol];
            }
            return "";
        }
    }
}
