/*
 * Formats and parses non-negative integer fields, writing zero as empty text and clamping parsed
 * negatives to zero. It also recognises the approach-count field names.
 */
using System;
using Vici.Core;

namespace Dallatix.Core
{
    public static class PosIntegerHelper
    {
        public static string ToFormattedString(int pInteger)
        {
            return ToFormattedString(pInteger, false);
        }

        public static string ToFormattedString(int pInteger, bool pCalculateZeroValue)
        {
            string returnString = string.Empty;
            // Negatives also give empty text, for example -3 gives "", unless pCalculateZeroValue
            // is true, in which case "-3" is written.
            if (pInteger > 0
            ||  pCalculateZeroValue)
            {
                returnString = pInteger.ToString();
            }

            return returnString;
        }

        public static int FromFormattedString(string pFormattedString)
        {
            int returnInt = 0;

            // A failed parse leaves 0, and "-4" parses but is then clamped to 0.
            int.TryParse(pFormattedString.Trim(), out returnInt);
            if (returnInt < 0)
                returnInt = 0;

            return returnInt;
        }

        public static bool IsApproachRelatedField(string pFieldName)
        {
            bool isApproachRelatedField = false;
            // This is an exact, case-sensitive comparison against the four approach-count field
            // names.
            if (pFieldName == "NUMINSTRUMENTAPPROACHES"
            ||  pFieldName == "NUMNPINSTRUMENTAPPROACHES"
            ||  pFieldName == "NUMPINSTRUMENTAPPROACHES"
            ||  pFieldName == "NUMVISUALAPPROACHES")
            {
                isApproachRelatedField = true;
            }
            return isApproachRelatedField;
        }
    }
}
