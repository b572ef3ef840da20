/*
 * Carries a report request's column selections as index sets for five tables, plus two integer
 * options.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    public class AirlineAppsReadyGeneratorOptions : GeneratorOptions
    {
        /// <summary>
        /// Each set holds the positions of the chosen columns in its table; a column counts as
        /// chosen only when its index is present.
        /// </summary>
        public HashSet<int> AircraftExperienceSelectedColumns { get; set; }
        public HashSet<int> MilitarySortiesSelectedColumns { get; set; }
        public HashSet<int> FlightTimeByFlightConditionsSelectedColumns { get; set; }
        public HashSet<int> FlightTimeBySimulatorSelectedColumns { get; set; }
        public HashSet<int> InstrumentApproachesSelectedColumns { get; set; }

        /// <summary>Integer choices the options page sends with the report (keys GuidOption, LpaOption).</summary>
        public int GuidOption { get; set; }
        public int LpaOption { get; set; }
    }
}
