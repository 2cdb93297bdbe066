/*
 * Turns cell text into a date: null for null, empty or blank text, otherwise the trimmed text must
 * match one of four formats exactly.
 */
using System;
using System.Globalization;

namespace GWOPConversion
{
    public static class CConvert
    {
        private static readonly string[] FORMATY_DATY = { "yyyy-MM-dd", "yyyy.MM.dd", "d", "G" };

        public static DateTime? StringToDate(string tekst)
        {
            if (string.IsNullOrWhiteSpace(tekst))
            {
                return null;
            }
            // "d" and "G" are the current culture's short-date and general patterns; text matching
            // no format throws FormatException.
            return DateTime.ParseExact(tekst.Trim(), FORMATY_DATY, CultureInfo.CurrentCulture, DateTimeStyles.None);
        }
    }
}
