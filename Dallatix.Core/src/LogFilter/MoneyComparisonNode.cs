using System;
using System.Globalization;

namespace Dallatix.Core.LogFilter
{
    /// <summary>
    /// Compares a money column after rounding it to cents. A name given as "TABLE.FIELD" adds TABLE
    /// to the dependency list.
    /// </summary>
    public class MoneyComparisonNode : FilterNode
    {
        private string mTableName;
        private string[] mDependsOnTables;

        public enum ComparisonOperation { LessThan, LessOrEqual, GreaterThan, GreaterOrEqual, Equal, NotEqual, Unknown };

        protected string mFieldName = string.Empty;
        protected string mValue = string.Empty;
        protected ComparisonOperation mOperation;

        /// <summary>
        /// The value is formatted as invariant "F2", so the SQL always uses a dot decimal. For
        /// example, 1200 becomes "1200.00", matching the ROUND(...,2) on the column.
        /// </summary>
        public MoneyComparisonNode(string pFieldName, double pValue, ComparisonOperation pOperation) : this(pFieldName, pValue.ToString("F2", CultureInfo.InvariantCulture), pOperation)
        {
        }

        private MoneyComparisonNode(string pFieldName, string pValue, ComparisonOperation pOperation)
        {
            pFieldName = pFieldName.Trim().ToUpperInvariant();
            if (pFieldName.Contains("."))
            {
                // Only the first two parts are used, so a name like "A.B.C" ends up with field B.
                string[] lFields = pFieldName.Split('.');
                mTableName = lFields[0].Trim();
                mDependsOnTables = new string[] { mTableName };
                mFieldName = lFields[1].Trim();
            }
            else
            {
                mTableName = "LOG";
                // A bare field defaults to LOG, but LOG is not reported as a dependency.
                mDependsOnTables = new string[] { };
                mFieldName = pFieldName;
            }
            mValue = pValue;
            mOperation = pOperation;
        }

        public override string[] DependsOnTables { get { return mDependsOnTables; } }

        /// <summary>
        /// Returns a SQL expression to find a floating point field value based on the ComparisonOperation the class was initalized with and the given field name and value.
        /// For example:  Comparing a given field to 1200.0 that was initialized with a double value with a LessThan expression will produce an SQL expression like "WHERE [LOG].[FIELDNAME]<1200.00".
        /// </summary>
        /// <returns>SQL expression to test field against some supplied value, based on the ComparisonOperation of the class.</returns>
        public override string ToString()
        {
            string lResult = string.Empty;

            if (mFieldName != string.Empty && mValue != string.Empty)
            {
                string lOperationString = ToSqlOperator();
                if (lOperationString != string.Empty)
                {
                    // Rounding both sides to 2 decimals avoids floating-point misses. For example,
                    // a stored 99.999 compares equal to 100.00.
                    lResult = "(ROUND([" + mTableName + "].[" + mFieldName + "],2)" + lOperationString + mValue + ")";
                }
            }

            return lResult;
        }

        /// <summary>
        /// Produces a SQL operator expression for the ComparisonOperation for the current class.
        /// </summary>
        /// <returns>SQL "expression" for the operator.</returns>
        public string ToSqlOperator()
        {
            string lResult = string.Empty;

            switch (mOperation)
            {
                case ComparisonOperation.LessThan:
                    lResult = "<";
                    break;
                case ComparisonOperation.LessOrEqual:
                    lResult = "<=";
                    break;
                case ComparisonOperation.GreaterThan:
                    lResult = ">";
                    break;
                case ComparisonOperation.GreaterOrEqual:
                    lResult = ">=";
                    break;
                case ComparisonOperation.Equal:
                    lResult = "=";
                    break;
                case ComparisonOperation.NotEqual:
                    lResult = "<>";
                    break;
            }

            return lResult;
        }
    }
}
