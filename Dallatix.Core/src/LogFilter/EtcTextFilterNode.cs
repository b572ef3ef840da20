/*
 * Matches log entries whose linked ETCTEXT rows contain the given text anywhere, through an XID
 * subquery with LIKE '%…%'.
 */
using System;

namespace Dallatix.Core.LogFilter
{
    internal class EtcTextFilterNode : FilterNode
    {
        protected int mEtcTextType = -1;
        protected string mContainsText = string.Empty;

        public EtcTextFilterNode(int pEtcTextType, string pContainsText)
        {
            mEtcTextType = pEtcTextType;
            mContainsText = pContainsText;
        }

        public override string ToString()
        {
            string strReturn = string.Empty;
            // The search text is unescaped first, with null treated as empty, and then single
            // quotes are doubled so the text stays inside the SQL string literal.
            string strContainsText = (LogbookFilter.UnescapeSearchText(mContainsText) ?? string.Empty).Replace("'", "''");
            // A negative type searches ETCTEXT rows of every type. Line feeds (X'0A') are replaced
            // by spaces, so a phrase that breaks across lines still matches.
            if (mEtcTextType < 0)
            {
                strReturn = "([LOG].XID IN (SELECT XID FROM ETCTEXT WHERE REPLACE(ETCTEXT, X'0A', ' ') LIKE '%" + strContainsText + "%'))";
            }
            else
            {
                strReturn = "([LOG].XID IN (SELECT XID FROM ETCTEXT WHERE ETCTEXTTYPE=" + mEtcTextType.ToString() + " AND REPLACE(ETCTEXT, X'0A', ' ') LIKE '%" + strContainsText + "%'))";
            }
            return strReturn;
        }
    }
}
