/*
 * Compares one record field, converted to an int, with a fixed value using an operator chosen at
 * construction, which allows range filters beyond plain equality.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class NumericComparisonMatcher : Matcher
    {
        /// <summary>
        /// Each operator has an explicit integer value, so an int cast to this enum selects the
        /// operator with that number.
        /// </summary>
        public enum ComparisonOperation
        {
            LessThan = 0,
            LessOrEqual = 1,
            GreaterThan = 2,
            GreaterOrEqual = 3,
            Equal = 4,
            NotEqual = 5
        } 

        private readonly string mFieldName;
        private readonly int mValue;
        private readonly ComparisonOperation mOperation;

        public NumericComparisonMatcher(string pFieldName, int pValue, ComparisonOperation pOperation)
        {
            mFieldName = pFieldName;
            mValue = pValue;
            mOperation = pOperation;
        }

        public override bool IsMatch(CSGenericRecord pDataRow)
        {
            bool vReturn = false;
            // The field goes on the left and the fixed value on the right: with field 7 and value
            // 5, GreaterThan gives true and LessOrEqual gives false.
            switch (mOperation)
            {
                case ComparisonOperation.LessThan:
                    // Convert.ToInt32 rounds fractional values to the nearest even integer on
                    // ties, so 4.5 compares as 4 and 5.5 as 6.
                    vReturn = Convert.ToInt32(pDataRow[mFieldName]) < mValue;
                    break;
                case ComparisonOperation.LessOrEqual:
                    vReturn = Convert.ToInt32(pDataRow[mFieldName]) <= mValue;
                    break;
                case ComparisonOperation.GreaterThan:
                    vReturn = Convert.ToInt32(pDataRow[mFieldName]) > mValue;
                    break;
                case ComparisonOperation.GreaterOrEqual:
                    vReturn = Convert.ToInt32(pDataRow[mFieldName]) >= mValue;
                    break;
                case ComparisonOperation.Equal:
                    vReturn = Convert.ToInt32(pDataRow[mFieldName]) == mValue;
                    break;
                case ComparisonOperation.NotEqual:
                    vReturn = Convert.ToInt32(pDataRow[mFieldName]) != mValue;
                    break;
                // An int cast to the enum outside 0 to 5 lands here, and the row never matches.
                default:
                    break;
            }

            return vReturn;
        }
    }
}
