/*
 * Restricts log entries to flights that have at least one IAP row of the given approach type ids,
 * matched through XID in a subquery. A single id is kept in mIapTypeId and a set of several in
 * mIapTypeIds, and the constructors leave at most one of them non-null. ToString picks between an
 * IN list, an equality and a predicate that matches nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dallatix.Core.LogFilter
{
    public class ApproachTypeFilterNode : FilterNode
    {
        protected int? mIapTypeId;
        protected int[] mIapTypeIds;

        public ApproachTypeFilterNode(int pIapTypeId)
        {
            mIapTypeId = pIapTypeId;
            mIapTypeIds = null;
        }

        /// <summary>
        /// Duplicates are removed first, so {3, 3} collapses to the single id 3 and gives
        /// "IAPTypeId=3". A null or empty sequence leaves both fields null.
        /// </summary>
        public ApproachTypeFilterNode(IEnumerable<int> pIapTypeIds)
        {
            if (pIapTypeIds != null)
            {
                mIapTypeIds = pIapTypeIds.Distinct().ToArray();
                if (mIapTypeIds.Length == 0)
                {
                    mIapTypeIds = null;
                    mIapTypeId = null;
                }
                else if (mIapTypeIds.Length == 1)
                {
                    mIapTypeId = mIapTypeIds[0];
                    mIapTypeIds = null;
                }
                else
                    mIapTypeId = null;
            }
        }

        public override string ToString()
        {
            string strReturn = string.Empty;
            if (mIapTypeIds != null)
            {
                strReturn = "([LOG].XID IN (SELECT XID FROM IAP WHERE IAPTypeId IN (" + String.Join(",", mIapTypeIds) + ")))";
            }
            else if (mIapTypeId != null)
            {
                strReturn = "([LOG].XID IN (SELECT XID FROM IAP WHERE IAPTypeId=" + mIapTypeId.ToString() + "))";
            }
            else
            {
                // With no id at all the filter is always false, so it excludes every flight rather
                // than none.
                strReturn = "(1<>1)";
            }
            return strReturn;
        }
    }
}
