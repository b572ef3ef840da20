/*
 * Carries report content: columns, rows, prior totals and signatures keyed by integer.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    public class BelnolorReportData : ReportData
    {
        /// <summary>
        /// The collections start empty so they can be enumerated without null checks, while
        /// PriorTotals stays null until it is assigned.
        /// </summary>
        public BelnolorReportData()
        {
            Columns = new List<FieldConfiguration>();
            Rows = new List<LogbookRowConfiguration>();
            SignaturesContainer = new Dictionary<int, string>();
        }

        public IEnumerable<FieldConfiguration> Columns { get; set; }

        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }

        public IEnumerable<object> PriorTotals { get; set; }

        public Dictionary<int, string> SignaturesContainer { get; set; }
    }
}
