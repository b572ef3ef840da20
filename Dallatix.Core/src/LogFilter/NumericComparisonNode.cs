using System;
using System.Globalization;
using System.Linq;

namespace Dallatix.Core.LogFilter
{
    /// <summary>
    /// Rounds the column to a whole number before comparing. A "TABLE.FIELD" name targets that
    /// table and reports it as a dependency.
    /// </summary>
    public class NumericComparisonNode : FilterNode
    {
        private string mTableName;
        private string[] mDependsOnTables;

        public enum ComparisonOperation { LessThan, LessOrEqual, GreaterThan, GreaterOrEqual, Equal, NotEqual, Unknown };

        protected string mFieldName = string.Empty;
        protected string mValue = string.Empty;
        protected ComparisonOperation mOperation;

        public NumericComparisonNode(string pFieldName, int pValue, ComparisonOperation pOperation) : this(pFieldName, pValue.ToString(CultureInfo.InvariantCulture), pOperation)
        {
        }
        /// <summary>
        /// The double is written with invariant formatting but not rounded. For example, 1200.5 is
        /// compared against ROUND(column,0) as "1200.5", so an Equal test can never match.
        /// </summary>
        public NumericComparisonNode(string pFieldName, double pValue, ComparisonOperation pOperation) : this(pFieldName, pValue.ToString(CultureInfo.InvariantCulture), pOperation)
        {
        }

        public NumericComparisonNode(string pFieldName, string pValue, ComparisonOperation pOperation)
        {
            pFieldName = pFieldName.Trim().ToUpperInvariant();
            if (pFieldName.Contains("."))
            {
                string[] lFields = pFieldName.Split('.');
                mTableName = lFields[0].Trim();
                mDependsOnTables = new string[] { mTableName };
                mFieldName = lFields[1].Trim();
            }
            else
            {
                mTableName = string.Empty;
                mDependsOnTables = new string[] { };
                mFieldName = pFieldName;
            }
            double lParsedValue;
            if (!string.IsNullOrEmpty(pValue) && !double.TryParse(pValue, NumberStyles.Float, CultureInfo.InvariantCulture, out lParsedValue))
                throw new ArgumentException("Value must be a number.", "pValue");
            mValue = pValue;
            mOperation = pOperation;
        }

        public override string[] DependsOnTables { get { return mDependsOnTables; } }

        /// <summary>
        /// Returns a SQL expression to find an Integer field value based on the ComparisonOperation the class was initalized with and the given field name and value.
        /// For example:  Comparing a given field to 1200.5 that was initialized with an integer value of 1201 with a LessThan expression will produce an SQL expression like "WHERE [LOG].[FIELDNAME]<1201".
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
                    if(mTableName != string.Empty) {
                        lResult = "(ROUND([" + mTableName.Replace("]", "]]") + "].[" + mFieldName.Replace("]", "]]") + "],0)" + lOperationString + mValue + ")";
                    } else if(mFieldName.StartsWith("FAACAT___")){
                        // A name starting with "FAACAT___" becomes a category test: the text after
                        // those 9 characters must appear in CatClassParade. The value compared is
                        // @FAACAT_SOURCE, which the surrounding query has to supply.
                        lResult = "([LOG].[CatClassParade] LIKE '%" + mFieldName.Substring(9).Replace("'", "''") + "%' AND ROUND(@FAACAT_SOURCE,0)" + lOperationString + mValue + ")";
                    } else {
                        lResult = "(ROUND([LOG].[" + mFieldName.Replace("]", "]]") + "],0)" + lOperationString + mValue + ")";
                    }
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
