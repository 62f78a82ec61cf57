/*
 * Pulls a host name out of escaped URL text and cuts a host down to its last two or three labels.
 * ExtractDomainFromRegex skips up to the first ':', resolves backslash escapes and keeps the last
 * run of letters, digits, dots and hyphens. ExtractSecondLevelFromDomain then trims that host
 * using ThreeSegmentTlds.
 */
using System;
using System.Collections.Generic;

namespace ValvaTec.Common
{
    public static class UrlRegex
    {
        public static string ExtractDomainFromRegex(string s)
        {
            string result = "";
            string domain = "";
            var afterColon = false;
            var escaped = false;
            for (var i = 0; i < s.Length; i++)
            {
                var c = s[i];

                // afterColon stays true once the first ':' is seen, so text with no ':' gives "".
                if (!afterColon) //skipping protocol part
                {
                    afterColon = c == ':';
                    continue;
                }

                if (!escaped)
                {
                    if (c == '\\')
                    {
                        escaped = true;
                        continue;
                    }
                }
                else
                {
                    if (c == 'u')
                    {
                        // With fewer than four characters after the 'u', the 'u' itself is kept as
                        // a letter.
                        if (s.Length >= i + 5)
                        {
                            c = FourDigitHexString2Unicode(s.Substring(i + 1, 4));
                            i += 4;
                        }
                        escaped = false;
                    }
                    else
                    {
                        // Any other escaped character, such as the '.' of "\.", is then judged as
                        // itself below.
                        escaped = false;
                    }
                }

                if (Char.IsLetterOrDigit(c) || c == '.' || c == '-')
                {
                    // A run never starts with '.', so the "." of an escaped "\." alone does not
                    // begin a domain.
                    if (domain != "" || c != '.')
                    {
                        domain += c;
                    }
                }
                else
                {
                    if (domain.Length > 0)
                    {
                        result = domain;
                    }
                    domain = "";
                }
            }
            if (domain.Length > 0)
            {
                result = domain;
            }
            return result.Trim(new []{'.'});
        }

        private static char FourDigitHexString2Unicode(string hex)
        {
            // ToInt32 throws on non-hex digits, and ConvertFromUtf32 throws on surrogate values
            // from D800 to DFFF.
            var utf32 = System.Convert.ToInt32(hex, 16);
            return Char.ConvertFromUtf32(utf32)[0];
        }

        public static string ExtractSecondLevelFromDomain(string domain)
        {
            var result = "";
            var levels = domain.Split(new []{'.'}, StringSplitOptions.RemoveEmptyEntries);
            // Hosts of two labels or fewer come back whole, only lower-cased.
            if (levels.Length <= 2)
            {
                return domain.ToLower();
            }
            var levelsToExtract = 2;
            var topLevel = levels[levels.Length - 1];
            if (ThreeSegmentTlds.Contains(topLevel.ToLower()))
                levelsToExtract = 3;
            result = topLevel;
            for (int i = 0; i < levelsToExtract-1; ++i)
            {
                result = levels[levels.Length - 2 - i] + "." + result;
            }
            return result.ToLower();
        }

        private static readonly List<string> ThreeSegmentTlds = new List<string>()
        {
            "au", "at", "br", "hu", "mx", "nz", "il", "za", "tr", "ua", "uk", "id", "ph", "th", "in", "my", "pt", "sg", "ar", "pl", "jp", "hk"
        };
    }
}
