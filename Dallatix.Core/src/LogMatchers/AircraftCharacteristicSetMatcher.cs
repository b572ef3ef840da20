/*
 * Matches a record only when every listed characteristic column holds true, which gives an AND
 * over a cleaned list of column names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class AircraftCharacteristicSetMatcher : Matcher
    {
        string[] mAircraftCharacteristics;

        public AircraftCharacteristicSetMatcher(IEnumerable<string> pAircraftCharacteristics)
        {
            // Null input gives an empty list, and blank or null names are dropped while the rest
            // are trimmed: [" Wings ", null, ""] becomes ["Wings"].
            mAircraftCharacteristics = pAircraftCharacteristics is null
                ? new string[0]
                : pAircraftCharacteristics
                    .Select(x => (x ?? string.Empty).Trim())
                    .Where(x => x != string.Empty)
                    .ToArray();            
        }

        public override bool IsMatch(CSGenericRecord pDataRow)
        {
            // Starting at true means an empty list matches every row, and the loop stops at the
            // first column that is not true.
            bool vReturn = true;
            foreach (string ac in mAircraftCharacteristics)
            {
                if (!Convert.ToBoolean(pDataRow[ac]))
                {
                    vReturn = false;
                    break;
                }
            }
            return vReturn;
        }
    }
}
