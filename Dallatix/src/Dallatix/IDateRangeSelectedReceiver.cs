/*
 * Receives a selected date range and, through a separate method, an integer tag.
 */
using System;

namespace Dallatix
{
    public interface IDateRangeSelectedReceiver
    {
        void DateRangeSelected(Core.DateRange pDateRange);
        void SetDateRangeSelectedTag(Int32 pTag);
    }
}
