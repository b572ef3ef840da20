/*
 * Checks whether the totals of the fields tied to aircraft characteristics add up to the total
 * flight time or block duration, reading each value from a row of formatted total strings.
 * GetIndexForFieldName maps a field name to its cell in that row, TotalValueForFieldName parses
 * one cell, and the check adds up the relevant cells.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dallatix.Core
{
    internal class RoleSummaryHelper
    {
        /// <summary>
        /// Counts only configured fields that have HasTotal set, so the result is the field's
        /// position in the totals row. It returns -1 when no such field has this exact,
        /// case-sensitive name. For example, fields A (totalled), B (not totalled) and C (totalled)
        /// give C the index 1.
        /// </summary>
        public static int GetIndexForFieldName(string pFieldName)
        {
            int retval = -1;

            int j = -1;
            for (int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++)
            {
                FlightFieldConfiguration h = LogbookConfiguration.Instance[i];
                if (h.HasTotal)
                {
                    j = j + 1;

                    if (h.FieldName == pFieldName)
                    {
                        retval = j;
                        break;
                    }
                }
            }
            return retval;
        }

        private static double TotalValueForFieldName(string pFieldName, string[] pTotals)
        {
            double retval = 0.0;

            string upper = pFieldName.Trim().ToUpperInvariant();
            int j = GetIndexForFieldName(upper);
            // A name with no totalled field, or an index past the end of pTotals, yields 0.0
            // instead of an exception.
            if (j >= 0 && j < pTotals.Length)
            {
                retval = FlightTimeHelper.FromFormattedString(pTotals[j]);
            }
            return retval;
        }

        /// <summary>
        /// TimeInCommand + TimeDual + ... = TotalFlightTime? ... BlockDuration?
        /// </summary>
        public static bool AllAllDoesNotMatchTotalFlightTimeOrBlockDuration(string[] pTotalsBottom)
        {
            bool retval = false;
            // Null or empty totals, or a configuration with no total field or no related field,
            // return false.
            if (pTotalsBottom != null)
            {
                if (pTotalsBottom.Length > 0)
                {

                    List<LogFieldConfiguration> allFields = Flight.GetLogFields(null, false);

                    string[] totalsFieldNames = allFields.Where((x) => x.FieldName == "TOTALFLIGHTTIME" || x.FieldName == "BLOCKDURATION")
                                                         .Select((x) => x.FieldName).ToArray();

                    string[] relevantFieldNames = allFields.Where((x) => FlightFieldConfiguration.IsRelatedToAircraftCharacteristics(x.FieldName))
                                                           .Select((x) => x.FieldName.Trim().ToUpperInvariant()).ToArray();

                    if (totalsFieldNames.Length > 0 && relevantFieldNames.Length > 0)
                    {
                        retval = true;

                        double sum = relevantFieldNames.Aggregate(0.0, (acc, fieldName) => acc + TotalValueForFieldName(fieldName, pTotalsBottom));

                        foreach (string totalFieldName in totalsFieldNames)
                        {
                            double sum2 = TotalValueForFieldName(totalFieldName, pTotalsBottom);

                            // A total within 0.5 of the sum, in the units FromFormattedString
                            // returns, counts as a match and makes the result false. For example,
                            // a sum of 10.0 against TOTALFLIGHTTIME 12.0 and BLOCKDURATION 10.4
                            // returns false, because the block duration is within range.
                            if (!(Math.Abs(sum - sum2) > 0.5))
                            {
                                retval = false;
                                break;
                            }
                        }
                    }
                }
            }

            return retval;
        }
    }
}
