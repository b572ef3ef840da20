/*
 * Turns a set of flight record type codes into a SQL condition on [LOG].[RecordType]. The
 * constructor reduces free-form input to a canonical pipe-delimited subset of PL, FL and FS, and
 * ToString emits an OR of matching clauses, or an empty string when no type or the full set is
 * chosen.
 */
using System;

namespace Dallatix.Core.LogFilter
{
    internal class FlightRecordTypeNode : FilterNode
    {
        protected string mRecordTypes;

        public FlightRecordTypeNode(string pRecordTypes)
        {
            pRecordTypes = pRecordTypes == null ? string.Empty : pRecordTypes.Trim().ToUpperInvariant();

            // Each code is found by substring, so order and separators in the input don't matter:
            // " fs|pl " becomes "PL|FS", always listed in PL, FL, FS order.
            mRecordTypes = string.Empty;
            if (pRecordTypes.Contains("PL"))
            {
                mRecordTypes += (mRecordTypes == string.Empty ? string.Empty : "|") + "PL";
            }
            if (pRecordTypes.Contains("FL"))
            {
                mRecordTypes += (mRecordTypes == string.Empty ? string.Empty : "|") + "FL";
            }
            if (pRecordTypes.Contains("FS"))
            {
                mRecordTypes += (mRecordTypes == string.Empty ? string.Empty : "|") + "FS";
            }
        }

        public override string ToString()
        {
            string lResult = string.Empty;

            if (mRecordTypes == RecordTypeHelper.AllRecordTypesPipeDelimitedSet)
            {
                mRecordTypes = string.Empty;
            }

            if (mRecordTypes.Contains("PL"))
            {
                lResult += (lResult == string.Empty ? string.Empty : " OR ") + "[LOG].[RecordType]='PL'";
            }
            if (mRecordTypes.Contains("FL"))
            {
                // FL also matches an empty RecordType, so rows with a blank type count as FL.
                lResult += (lResult == string.Empty ? string.Empty : " OR ") + "[LOG].[RecordType]='' OR [LOG].[RecordType]='FL'";
            }
            if (mRecordTypes.Contains("FS"))
            {
                lResult += (lResult == string.Empty ? string.Empty : " OR ") + "[LOG].[RecordType]='FS'";
            }

            if (lResult != string.Empty)
            {
                lResult = "(" + lResult + ")";
            }

            return lResult;
        }
    }
}
