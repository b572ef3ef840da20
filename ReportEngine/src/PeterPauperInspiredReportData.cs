using System.Collections.Generic;

namespace ReportEngine
{
    /// <summary>
    /// Report data for the ruled logbook table: columns, rows, totals carried over from earlier
    /// pages and signatures.
    /// </summary>
    public class PeterPauperInspiredReportData : ReportData
    {
        /// <summary>
        /// A collection of FieldConfiguration classes.  Each entry represents the vertical columns of the tabular data.
        /// </summary>
        public IEnumerable<FieldConfiguration> Columns { get; set; }

        /// <summary>
        /// A collection of LogbookRowConfiguration classes.  Each entry represents the horizontal (row) of the tabular data.
        /// </summary>
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }

        /// <summary>
        /// A collection of TotalsConfiguration classes. Each entry represents the prior page totals
        /// </summary>
        public IEnumerable<object> PriorTotals { get; set; }

        /// <summary>
        /// Initialized here so it is never null; the integer key is whatever the caller assigns to
        /// each signature string.
        /// </summary>
        public Dictionary<int, string> SignaturesContainer { get; set; } = new Dictionary<int, string>();

        public PeterPauperInspiredReportData()
        {
            // Columns and Rows start as empty lists, so a new instance can be enumerated before
            // any data is set.
            Columns = new List<FieldConfiguration>();
            Rows = new List<LogbookRowConfiguration>();
        }
    }
}
