/*
 * Compares strings ignoring both case and accents. Both sides are decomposed to Unicode form D,
 * non-spacing marks are dropped, and the rest is compared ordinally without case.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GalviDex.Base
{
    public static class StringExtensions
    {
        /// <summary>
        /// "Müller" equals "MULLER".
        /// </summary>
        public static bool EqualsIgnoringDiacriticsAndCase(this string s, string other)
        {
            return string.Equals(RemoveDiacritics(s), RemoveDiacritics(other), StringComparison.OrdinalIgnoreCase);
        }

        private static string RemoveDiacritics(string s)
        {
            // Null stays null, so two nulls are equal and null never equals a string.
            if (s == null)
                return null;
            // "ü" decomposes into "u" plus a combining diaeresis; the mark is a NonSpacingMark and
            // is removed.
            return new string(s.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        }
    }
}
