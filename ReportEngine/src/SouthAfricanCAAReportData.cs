/*
 * Holds the inputs for a South African CAA logbook report: column and row configurations, prior
 * totals, and signatures keyed by integer. The constructor starts columns, rows and signatures as
 * empty collections, while both prior-totals properties start null.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    public class SouthAfricanCAAReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<object> PriorTotals { get; set; }
        public object PriorTotalsData { get; set; }
        public Dictionary<int, string> SignaturesContainer { get; set; }

        public SouthAfricanCAAReportData()
        {
            this.Columns = new List<FieldConfiguration>();
            this.Rows = new List<LogbookRowConfiguration>();

            this.SignaturesContainer = new Dictionary<int, string>();
        }
    }
}
