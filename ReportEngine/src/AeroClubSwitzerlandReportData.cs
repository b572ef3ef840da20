using System.Collections.Generic;

namespace ReportEngine
{
    /// <summary>
    /// Data model containing logbook rows with pilot's signatures.
    /// </summary>
    public class AeroClubSwitzerlandReportData : ReportData
    {
        /// <summary>
        /// Contains column captions in a case of dynamically defined layout.
        /// </summary>
        public IEnumerable<FieldConfiguration> Columns { get; set; }

        /// <summary>
        /// Contains cell templates in a case of dynamically defined layout.
        /// </summary>
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }

        /// <summary>
        /// Contains optional page totals
        /// </summary>
        public IEnumerable<object> PriorTotals { get; set; }

        /// <summary>
        /// Maintains logbook signatures, where key is 'PilotID' for each logbook row in a report
        /// </summary>
        public Dictionary<int, string> SignaturesContainer { get; set; }

        /// <summary>
        /// Creates new report data model class.
        /// </summary>
        public AeroClubSwitzerlandReportData()
        {
            // Collections start empty rather than null, so a renderer can enumerate Columns, Rows
            // and SignaturesContainer without null checks. PriorTotals is not set here and stays
            // null until assigned.
            Columns = new List<FieldConfiguration>();
            Rows = new List<LogbookRowConfiguration>();
            // Keyed by an int ID, so adding a second signature for the same ID through Add throws;
            // assigning through the indexer replaces the first one.
            SignaturesContainer = new Dictionary<int, string>();
        }
    }
}
