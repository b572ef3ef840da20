/*
 * Matches a lookup-id column against TextLookup rows whose TheText contains a given substring,
 * producing an IN subquery and reporting the column's table as its dependency.
 */
using System;

namespace Dallatix.Core.LogFilter
{
    public class TextLookupFilterNode : FilterNode
    {
        protected string mTableName = string.Empty;
        protected string mFieldName = string.Empty;
        protected string mContainsText = string.Empty;

        public TextLookupFilterNode(string pTableName, string pFieldName, string pContainsText)
        {
            mTableName = pTableName.ToUpperInvariant();
            mFieldName = pFieldName.ToUpperInvariant();
            mContainsText = pContainsText;
        }

        public override string ToString()
        {
            string lResult = string.Empty;

            if (mTableName != string.Empty && mFieldName != string.Empty)
            {
                // Single quotes are doubled so the search text stays inside the SQL literal, and
                // the surrounding % signs make LIKE a contains match.
                lResult = "([" + mTableName + "].[" + mFieldName+ "] IN (SELECT TextLookupID FROM TextLookup WHERE TheText LIKE '%" + mContainsText.Replace("'","''") + "%'))";
            }

            return lResult;
        }

        public override string[] DependsOnTables { get { return new string[] { mTableName }; } }
    }
}
