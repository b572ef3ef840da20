/*
 * Holds the column and row configurations, carried-forward totals and integer-keyed signatures
 * that a table report is built from.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    public class AsaSPReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<object> PriorTotals { get; set; }
        public Dictionary<int, string> SignaturesContainer { get; set; }
    }
}
