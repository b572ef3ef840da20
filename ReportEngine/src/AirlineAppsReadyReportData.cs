/*
 * Carries five table sections for a report, each pairing a sequence of column headers with rows
 * given as sequences of string cells; it only stores values and does no formatting or checking.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    public class AirlineAppsReadyReportData : ReportData
    {
        public IEnumerable<string> AircraftTypeColumns { get; set; }
        /// <summary>
        /// Nothing here checks that each row's cell count matches its column headers.
        /// </summary>
        public IEnumerable<IEnumerable<string>> AircraftTypeRows { get; set; }

        public IEnumerable<string> MilitaryColumns { get; set; }
        public IEnumerable<IEnumerable<string>> MilitaryRows { get; set; }

        public IEnumerable<string> FlightConditionsColumns { get; set; }
        public IEnumerable<IEnumerable<string>> FlightConditionsRows { get; set; }

        public IEnumerable<string> SimulatorColumns { get; set; }
        public IEnumerable<IEnumerable<string>> SimulatorRows { get; set; }

        public IEnumerable<string> ApproachesColumns { get; set; }
        public IEnumerable<IEnumerable<string>> ApproachesRows { get; set; }
    }
}
