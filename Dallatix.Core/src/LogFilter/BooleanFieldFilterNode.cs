/*
 * Emits an equality test of one table column against 1 or 0, for example ("log", "night", true)
 * giving "([LOG].[NIGHT]=1)". Table and field names are upper-cased with the invariant culture. A
 * null name throws NullReferenceException in the constructor.
 */
using System;

namespace Dallatix.Core.LogFilter
{
    public class BooleanFieldFilterNode : FilterNode
    {
       
        protected string mTableName = string.Empty;
        protected string mFieldName = string.Empty;
        protected string mValue = string.Empty;

        public BooleanFieldFilterNode(string pTableName, string pFieldName, bool pValue)
        {
            mTableName = pTableName.ToUpperInvariant();
            mFieldName = pFieldName.ToUpperInvariant();
            mValue = pValue ? "1" : "0";
        }

        public override string ToString()
        {
            string strReturn = string.Empty;
            // The output is empty only when both names are empty; with just one of them empty, a
            // bracketed empty name is still written.
            if ((mTableName != string.Empty) || (mFieldName != string.Empty))
            {
                strReturn = "([" + mTableName + "].[" + mFieldName + "]" + "=" + mValue + ")";
            }
            return strReturn;
        }
    }
}
