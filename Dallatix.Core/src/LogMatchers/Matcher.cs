/*
 * Defines the row test every log matcher implements, plus two helpers that run a sequence of
 * matchers against one record.
 */
using System.Collections.Generic;
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public abstract class Matcher
    {
        public abstract bool IsMatch(CSGenericRecord pDataRow);

        public static int GetMatchingIndex(IEnumerable<Matcher> pMatchers, CSGenericRecord pDataRow)
        {
            // Returns the position of the first matcher that accepts the row, or -1; later
            // matchers are not evaluated, so list order sets priority.
            int vReturn = -1;
            int vIndex = 0;
            foreach (Matcher matcher in pMatchers)
            {
                if (matcher.IsMatch(pDataRow))
                {
                    vReturn = vIndex;
                    break;
                }
                vIndex++;
            }
            return vReturn;
        }

        public static List<int> GetMatchingIndexes(IEnumerable<Matcher> pMatchers, CSGenericRecord pDataRow)
        {
            // Every matcher is run and each accepting position is added in ascending order, so
            // results false, true, true give [1, 2] and no match gives an empty list.
            List<int> vReturn = new List<int>();
            int vIndex = 0;            
            foreach (Matcher matcher in pMatchers)
            {
                if (matcher.IsMatch(pDataRow))
                {
                    vReturn.Add(vIndex);
                }
                vIndex++;
            }
            return vReturn;
        }
    }
}
