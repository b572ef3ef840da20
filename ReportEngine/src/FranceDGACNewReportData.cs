/*
 * Carries the report's content: translated column configurations, logbook row configurations,
 * prior totals and integer-keyed signature strings, added to the base report data.
 */
using System.Collections.Generic;
using ReportEngine.ExtensionMethods;

namespace ReportEngine
{
    public class FranceDGACNewReportData : ReportData
    {
        public IEnumerable<FieldConfigurationTranslated> Columns { get; set; }
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<object> PriorTotals { get; set; }
        public Dictionary<int, string> SignaturesContainer { get; set; }

        public FranceDGACNewReportData() : base()
        {
            // Columns, Rows and signatures start empty; PriorTotals stays null unless assigned.
            Columns = new List<FieldConfigurationTranslated>();
            Rows = new List<LogbookRowConfiguration>();
            SignaturesContainer = new Dictionary<int, string>();
        }
    }
}
