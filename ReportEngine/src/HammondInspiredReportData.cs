/*
 * Holds the column, row, prior-total and signature collections that fill one report, adding them
 * to what ReportData carries.
 */
using System.Collections.Generic;


namespace ReportEngine
{
    public class HammondInspiredReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<object> PriorTotals { get; set; }
        public Dictionary<int, string> SignaturesContainer { get; set; }

        /// <summary>
        /// Starts Columns, Rows and SignaturesContainer as empty collections so they can be
        /// enumerated at once; PriorTotals stays null until assigned.
        /// </summary>
        public HammondInspiredReportData()
                        : base()
        {
            Columns = new List<FieldConfiguration>();
            Rows = new List<LogbookRowConfiguration>();
            SignaturesContainer = new Dictionary<int, string>();
        }
    }
}
