using System;
using System.Collections.Generic;
using System.Linq;

namespace Dallatix.Core.LogFilter
{
    /// <summary>
    /// An integer equality or IN filter on a named table column. Table and field names are stored
    /// in upper case.
    /// </summary>
    public class IntegerFieldFilterNode : FilterNode
    {
        protected string mTableName = string.Empty;
        protected string mFieldName = string.Empty;
        protected int? mValue;
        protected int[] mValues;
        protected bool mAllowNullForZeroEquality;

        /// <summary>
        /// Creates a filter node for the given Database and Field with a specific integer value.
        /// This will produce a Filter expression like the following
        /// WHERE [LOG].[LOCALID]=200
        /// NOTE: If pValue == 0, this will also allow for ([LOG].[LOCALID]=0 OR [LOG].[LOCALID] IS NULL), as the Value can be NULL or Zero.
        /// </summary>
        /// <param name="pTableName">Name of the expected SQL Server table to be queried.</param>
        /// <param name="pFieldName">The field/column name Filter is being applied to.</param>
        /// <param name="pValue">The integer value to be compared to.</param>
        public IntegerFieldFilterNode(string pTableName, string pFieldName, int pValue)
        {
            mTableName = pTableName.ToUpperInvariant();
            mFieldName = pFieldName.ToUpperInvariant();
            mValue = pValue;
            mValues = null;
            // Zero also matches NULL, because the column may hold either for "no value".
            mAllowNullForZeroEquality = (mValue == 0);
        }

        /// <summary>
        /// Creates a filter node for the given Database and Field with a list of range of integer values to be compared to as an OR list of values.
        /// This will produce a Filter expression like the following
        /// WHERE [LOG].[LOCALID] IN (200,250)
        /// NOTE: If the supplied list contains 0, this will also allow for ([LOG].[LOCALID] IN (...) OR [LOG].[LOCALID] IS NULL), as the Value can be NULL or Zero.
        /// </summary>
        /// <param name="pTableName">Name of the expected SQL Server table to be queried.</param>
        /// <param name="pFieldName">The field/column name Filter is being applied to.</param>
        /// <param name="pValues">A list of integer values to be compared to.  If they exceed 1, this gets generated into an "OR List" with the "IN" operator.</param>
        public IntegerFieldFilterNode(string pTableName, string pFieldName, IEnumerable<int> pValues)
        {
            mTableName = pTableName.ToUpperInvariant();
            mFieldName = pFieldName.ToUpperInvariant();
            if (pValues != null)
            {
                mValue = null;
                // Duplicates are removed first, so {5,5} is treated as the single value 5 and uses
                // "=" rather than IN.
                mValues = pValues.Distinct().ToArray();
                if (mValues.Length == 0)
                {
                    // An empty list leaves both mValue and mValues null, which ToString renders as
                    // the always-false "(1<>1)".
                    mValues = null;
                }
                else if (mValues.Length == 1)
                {
                    mValue = mValues[0];
                    mValues = null;
                    // A single remaining value takes the "=" path, with the same zero-or-NULL rule
                    // as the int constructor.
                    mAllowNullForZeroEquality = (mValue == 0);
                }
                else
                {
                    mAllowNullForZeroEquality = mValues.Contains(0);
                }
            }
            else
            {
                mValue = null;
                mValues = null;
            }
        }

        /// <summary>
        /// Returns either a hardcoded [false] Expression if no Filter values are supplied (i.e that evaluates to false), or the appropriately generated WHERE-style expression.
        /// Examples:
        /// 1) new IntegerFieldFilterNode("LOG", "LOCALID", 200);
        ///     WHERE [LOG].[LOCALID]=200
        /// 2) new IntegerFieldFilterNode("LOG", "LOCALID", new [] {222, 444});
        ///     WHERE [LOG].[LOCALID] IN (222,444)
        /// NOTE: 
        /// 1) If pValue == 0 or if "pValues" INCLUDES a 0, this will also allow for [LOG].[LOCALID] IS NULL, as the Value can be NULL or Zero.
        /// 2) The above queries might need additional escaping, depending on the context it's being used in.
        /// </summary>
        /// <returns>WHERE-style filter expression for the supplied filter search value(s).</returns>
        public override string ToString()
        {
            string lResult = string.Empty;

            // An empty table or field name produces no condition at all, not the false expression.
            if (mTableName != string.Empty && mFieldName != string.Empty)
            {
                if (mValues != null)
                {
                    // For example, {222,0,444} gives ([LOG].[LOCALID] IN (222,0,444) OR
                    // [LOG].[LOCALID] IS NULL).
                    lResult = "([" + mTableName + "].[" + mFieldName + "] IN (" + string.Join(",", mValues) + ")" + (mAllowNullForZeroEquality ? " OR [" + mTableName + "].[" + mFieldName + "] IS NULL" : string.Empty) + ")";
                }
                else if (mValue != null)
                {
                    lResult = string.Format("([{0}].[{1}]={2}{3})", mTableName, mFieldName, mValue.Value, mAllowNullForZeroEquality ? " OR [" + mTableName + "].[" + mFieldName + "] IS NULL" : string.Empty);
                }
                else
                {
                    // When no values are given, the filter matches nothing rather than everything.
                    lResult = "(1<>1)";
                }
            }

            return lResult;
        }

        public override string[] DependsOnTables { get { return new string[] { mTableName }; } }

    }
}
