/*
 * Holds the logbook report's column configurations, row configurations, prior totals and
 * integer-keyed signature strings; the constructor starts columns, rows and signatures as empty
 * collections.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    public class IndiaDGCAReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }

        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }

        public IEnumerable<object> PriorTotals { get; set; }

        public Dictionary<int, string> SignaturesContainer { get; set; }

        public IndiaDGCAReportData()
        {
            Columns = new List<FieldConfiguration>();
            Rows = new List<LogbookRowConfiguration>();
            SignaturesContainer = new Dictionary<int, string>();
        }
    }
}
