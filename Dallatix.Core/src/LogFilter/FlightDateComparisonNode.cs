using System;
using System.Globalization;

namespace Dallatix.Core.LogFilter
{
    /// <summary>
    /// Compares on whole calendar days only; any time of day in mValue is discarded by the
    /// "yyyy-MM-dd" format.
    /// </summary>
    internal class FlightDateComparisonNode : FilterNode
    {
        public enum ComparisonOperation { LessThan, LessOrEqual, GreaterThan, GreaterOrEqual, Equal, NotEqual };

        protected DateTime mValue;
        protected ComparisonOperation mOperation;

        public FlightDateComparisonNode(DateTime pValue, ComparisonOperation pOperation)
        {
            mValue = pValue;
            mOperation = pOperation;
        }

        /// <summary>
        /// Produces an expression using the FlightDate field of the LOG table and the ComparisonOperation selected by selecting the appropriate suffixed constructor.
        /// Example: 
        /// FlightDateComparisonNode mFDNode1 = new FlightDateComparisonNode(dtpDate1.Value, FlightDateComparisonNode.ComparisonOperation.GreaterOrEqual);
        ///    ... will produce "(date([LOG].[FLIGHTDATE])>='2015-12-15')"
        /// IMPORTANT: Generated query string may need additional escaping, depending on the context it's being used in!
        /// </summary>
        /// <returns>String expression to be appended to the WHERE clause of a SELECT query.</returns>
        public override string ToString()
        {
            // Empty if mOperation holds a value outside the enum, which a parent node then treats
            // as no condition.
            string lResult = string.Empty;

            switch (mOperation)
            {
                case ComparisonOperation.LessThan:
                    lResult = "(date([LOG].[FLIGHTDATE])<'" + mValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "')";
                    break;
                case ComparisonOperation.LessOrEqual:
                    // "<= D" is written as "< D+1", so every row dated on D counts. For example,
                    // 2015-12-15 becomes "< '2015-12-16'".
                    lResult = "(date([LOG].[FLIGHTDATE])<'" + mValue.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "')";
                    break;
                case ComparisonOperation.GreaterThan:
                    // "> D" is written as ">= D+1", which excludes the whole of day D.
                    lResult = "(date([LOG].[FLIGHTDATE])>='" + mValue.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "')";
                    break;
                case ComparisonOperation.GreaterOrEqual:
                    lResult = "(date([LOG].[FLIGHTDATE])>='" + mValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "')";
                    break;
                case ComparisonOperation.Equal:
                    // Equality is the half-open range [D, D+1). For example, 2015-12-15 matches
                    // from '2015-12-15' up to, but not including, '2015-12-16'.
                    lResult = "(date([LOG].[FLIGHTDATE])>='" + mValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' AND [LOG].[FLIGHTDATE]<'" + mValue.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "')";
                    break;
                case ComparisonOperation.NotEqual:
                    lResult = "(date([LOG].[FLIGHTDATE])<'" + mValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' OR [LOG].[FLIGHTDATE]>='" + mValue.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "')";
                    break;
            }

            return lResult;
        }
    }
}
