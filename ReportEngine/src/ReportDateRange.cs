/*
 * Pairs a From and To date; their order is not enforced.
 */
using System;

namespace ReportEngine
{
    public class ReportDateRange
    {
        public DateTime From { get; set; }

        public DateTime To { get; set; }
    }
}
