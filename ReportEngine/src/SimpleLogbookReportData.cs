/*
 * Holds the data a simple logbook report is built from: its column fields, its row configurations
 * and any prior totals.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    public class SimpleLogbookReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<dynamic> PriorTotals { get; set; }

        /// <summary>
        /// Columns and rows start as empty lists, so enumerating them before they are assigned
        /// yields nothing.
        /// </summary>
        public SimpleLogbookReportData() : base()
        {
            Columns = new List<FieldConfiguration>();
            Rows = new List<LogbookRowConfiguration>();
        }
    }
}
