/*
 * Holds the inputs for building this report: column and logbook row configurations, prior totals,
 * and a map of signature strings keyed by integer.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    public class CydaliaPilotReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<object> PriorTotals { get; set; }
        public Dictionary<int, string> SignaturesContainer { get; set; }

        /// <summary>
        /// PriorTotals is not set here, so it stays null until assigned, while the other three
        /// collections start empty.
        /// </summary>
        public CydaliaPilotReportData()
        {
            Columns = new List<FieldConfiguration>();
            Rows = new List<LogbookRowConfiguration>();
            SignaturesContainer = new Dictionary<int, string>();
        }
    }
}
