/*
 * Carries the data for a table-style report: column and row configurations, prior totals, and
 * signature strings keyed by integer.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    public class FarFCLReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<object> PriorTotals { get; set; }

        public Dictionary<int, string> SignaturesContainer { get; set; }
    }
}
