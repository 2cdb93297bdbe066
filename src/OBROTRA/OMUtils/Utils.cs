/*
 * Checks that text has at most two characters after its last comma or dot: "12,5" and "100" pass,
 * "12,345" fails.
 */
using System;

namespace OMUtils
{
    public static class Utils
    {
        public static bool CzyDwaZnakiPoPrzecinku(string tekst)
        {
            int przecinek = Math.Max(tekst.LastIndexOf(','), tekst.LastIndexOf('.'));
            return przecinek == -1 || tekst.Length - przecinek - 1 <= 2;
        }
    }
}
