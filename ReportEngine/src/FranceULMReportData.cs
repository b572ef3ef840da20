/*
 * Holds the data for a France ULM logbook report: column and row configurations, prior totals and
 * signature strings keyed by integer, on top of the shared report data.
 */
using System.Collections.Generic;
using System.Resources;
using Xfinium.Pdf;

namespace ReportEngine
{
    public class FranceULMReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }

        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }

        public IEnumerable<object> PriorTotals { get; set; }

        public Dictionary<int, string> SignaturesContainer { get; set; }


        /// <summary>
        /// Starts with empty collections; PriorTotals is not set here and stays null.
        /// </summary>
        public FranceULMReportData() : base()
        {
            Columns = new List<FieldConfiguration>();
            Rows = new List<LogbookRowConfiguration>();
            SignaturesContainer = new Dictionary<int, string>();
        }
    }
}
