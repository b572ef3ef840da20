/*
 * Loads every flight that passes the current logbook filter with one SQL query and turns each row
 * into a FlightTimes record with its role times in minutes. GenerateAsync then sums those records
 * into five tables: aircraft types, military sorties, flight conditions, simulators and instrument
 * approaches. Each table starts as the full headers plus string rows, is cut to the column
 * positions chosen in the generator options by SelectColumns, and goes with the options to
 * AirlineAppsReadyReport for rendering. Time formats every minute total according to the stored
 * rounding option. Options are loaded from and stored in a JSON report setting, and each reload or
 * JSON update calls PopulateImages again.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Reports.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    /// <summary>
    /// Builds the airline application report from the filtered flights: times per aircraft type,
    /// military sorties, times by flight condition, simulator times and instrument approaches.
    /// PIC excludes instructor time (see the report's footnote); the time roles come from the
    /// FAA time-per-function fields.
    /// </summary>
    public class AirlineAppsReadyReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One filtered logbook row. Time fields hold minutes, and any database NULL has already
        /// been turned into 0 by GetFlights.
        /// </summary>
        private class FlightTimes
        {
            public int Xid;
            public string TypeName;
            public bool IsSimulator, IsMilitary;
            public double Pic, Instructor, Sic, Dual, Engineer, CrossCountry, Total, Simulator, Night, ActualInstrument, SimulatedInstrument;
            public int PrecisionApproaches, NonPrecisionApproaches, Approaches;
            public DateTime? FlightDate;

            /// <summary>PIC as logged, which includes instructor time.</summary>
            public double PicAndInstructor => Pic;
            /// <summary>
            /// Clamped at zero so instructor time logged above PIC cannot go negative: Pic 120 and
            /// Instructor 45 give 75, while Pic 120 and Instructor 150 give 0.
            /// </summary>
            public double PicWithoutInstructor => Math.Max(0, Pic - Instructor);
        }

        /// <summary>
        /// Default options keep ReportOptions non-null until LoadReportSettingsAsync replaces them.
        /// </summary>
        public AirlineAppsReadyReportGenerator()
        {
            ReportOptions = new AirlineAppsReadyReportOptions();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // Both casts throw InvalidCastException if the generator receives another options
            // type.
            var airlineGeneratorOptions = (AirlineAppsReadyGeneratorOptions)generatorOptions;
            var options = (AirlineAppsReadyReportOptions)ReportOptions;
            // The database query runs on the thread pool, so the caller is not blocked while it
            // reads.
            var flights = await Task.Run(() => GetFlights());

            var data = new AirlineAppsReadyReportData { ContactInfo = ReportConfiguration.GetRegistrationInfoBlock() };

            // Aircraft experience: one row per aircraft type, simulators excluded.
            var aircraftColumns = new[] { "Aircraft Type", "PIC Time*", "Instructor Time", "PIC + Instructor Time", "SIC Time", "Dual / Student Time", "Other Time", "Flight Engineer Time", "Total Time", "Date Last Flown", "Exact Date Last Flown" };
            // Only the "Exact Date Last Flown" column follows the user's day/month order; "Date
            // Last Flown" is always month/year.
            var exactDateFormat = Setting.PrefersMonthFirstDateFormat ? "MM/dd/yyyy" : "dd/MM/yyyy";
            var aircraftRows = flights.Where(f => !f.IsSimulator).GroupBy(f => f.TypeName).OrderBy(g => g.Key).Select(g =>
            {
                // Max over nullable dates skips nulls. If every flight of the type has no date,
                // lastFlown is null and both date cells stay empty.
                var lastFlown = g.Max(f => f.FlightDate);
                // Instructor time is not subtracted because it already sits inside Pic. For
                // example, Total 600, Pic 300, Sic 100, Dual 50 and Engineer 0 give Other 150.
                // When the logged roles overlap beyond the total, the result is clamped to 0
                // below.
                var other = g.Sum(f => f.Total) - g.Sum(f => f.Pic + f.Sic + f.Dual + f.Engineer);
                return new List<string> { g.Key, Time(g.Sum(f => f.PicWithoutInstructor)), Time(g.Sum(f => f.Instructor)),
                    Time(g.Sum(f => f.PicAndInstructor)), Time(g.Sum(f => f.Sic)), Time(g.Sum(f => f.Dual)), Time(Math.Max(0, other)),
                    Time(g.Sum(f => f.Engineer)), Time(g.Sum(f => f.Total)),
                    lastFlown?.ToString("MM/yyyy") ?? string.Empty, lastFlown?.ToString(exactDateFormat) ?? string.Empty };
            });
            (data.AircraftTypeColumns, data.AircraftTypeRows) = SelectColumns(aircraftColumns, aircraftRows, airlineGeneratorOptions.AircraftExperienceSelectedColumns);

            // Military sorties: one row per military aircraft type.
            var sorties = new NumberOfSortiesCalculator(Flight.GetLogFields().Select(x => x.FieldName), (int)options.CountingSorties);
            var militaryColumns = new[] { "Aircraft Type", "Sorties", "PIC", "Instructor", "PIC + Instructor", "SIC", "Total Time" };
            // Sorties are counted per flight by its Xid with the counting mode taken from the
            // options, then summed per military aircraft type. Simulator types are excluded here
            // even when marked military.
            var militaryRows = flights.Where(f => f.IsMilitary && !f.IsSimulator).GroupBy(f => f.TypeName).OrderBy(g => g.Key).Select(g =>
                new List<string> { g.Key, g.Sum(f => sorties.GetNumberOfSorties(f.Xid)).ToString(), Time(g.Sum(f => f.PicWithoutInstructor)),
                    Time(g.Sum(f => f.Instructor)), Time(g.Sum(f => f.PicAndInstructor)), Time(g.Sum(f => f.Sic)), Time(g.Sum(f => f.Total)) });
            (data.MilitaryColumns, data.MilitaryRows) = SelectColumns(militaryColumns, militaryRows, airlineGeneratorOptions.MilitarySortiesSelectedColumns);

            // Flight conditions: one row per condition, over all aircraft flights.
            var aircraftFlights = flights.Where(f => !f.IsSimulator).ToList();
            var conditionsColumns = new[] { "Category", "Total Time" };
            // The four rows are fixed and appear even when their totals are zero. Column selection
            // applies by position, so index 0 is Category and index 1 is Total Time.
            var conditionsRows = new[]
            {
                new List<string> { "Night", Time(aircraftFlights.Sum(f => f.Night)) },
                new List<string> { "Actual Instrument", Time(aircraftFlights.Sum(f => f.ActualInstrument)) },
                new List<string> { "Simulated Instrument", Time(aircraftFlights.Sum(f => f.SimulatedInstrument)) },
                new List<string> { "Cross Country", Time(aircraftFlights.Sum(f => f.CrossCountry)) },
            };
            (data.FlightConditionsColumns, data.FlightConditionsRows) = SelectColumns(conditionsColumns, conditionsRows, airlineGeneratorOptions.FlightTimeByFlightConditionsSelectedColumns);

            // Simulators: one row per simulator type, timed by the simulator time field.
            var simulatorColumns = new[] { "Simulator Type", "PIC", "Instructor", "PIC + Instructor", "SIC", "Dual / Student", "Total Time" };
            // Includes simulator types and also aircraft flights that logged simulator time, so
            // such a flight counts in both the aircraft and the simulator table. The Total column
            // uses simulator time when it is positive and otherwise the flight total; for example,
            // a simulator entry with Simulator 0 and Total 90 adds 90.
            var simulatorRows = flights.Where(f => f.IsSimulator || f.Simulator > 0).GroupBy(f => f.TypeName).OrderBy(g => g.Key).Select(g =>
                new List<string> { g.Key, Time(g.Sum(f => f.PicWithoutInstructor)), Time(g.Sum(f => f.Instructor)), Time(g.Sum(f => f.PicAndInstructor)),
                    Time(g.Sum(f => f.Sic)), Time(g.Sum(f => f.Dual)), Time(g.Sum(f => f.Simulator > 0 ? f.Simulator : f.Total)) });
            (data.SimulatorColumns, data.SimulatorRows) = SelectColumns(simulatorColumns, simulatorRows, airlineGeneratorOptions.FlightTimeBySimulatorSelectedColumns);

            var approachesColumns = new[] { "Precision", "Non-Precision", "Total" };
            // Summed over all flights, simulators included. Total is the logged total-approaches
            // field, not Precision plus Non-Precision, so the three cells need not add up.
            var approachesRows = new[] { new List<string> { flights.Sum(f => f.PrecisionApproaches).ToString(), flights.Sum(f => f.NonPrecisionApproaches).ToString(), flights.Sum(f => f.Approaches).ToString() } };
            (data.ApproachesColumns, data.ApproachesRows) = SelectColumns(approachesColumns, approachesRows, airlineGeneratorOptions.InstrumentApproachesSelectedColumns);

            var report = new AirlineAppsReadyReport(options, data);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        /// <summary>
        /// Keeps the columns at the selected positions; a null selection keeps them all. Rows are
        /// materialised, as the report walks them by index.
        /// </summary>
        private static (IEnumerable<string>, IEnumerable<IEnumerable<string>>) SelectColumns(string[] columns, IEnumerable<List<string>> rows, HashSet<int> selected)
        {
            // Selected values are positions in the full column array and are applied to every row
            // the same way, which keeps cells under their headers. For example, {0, 2} on the
            // aircraft columns keeps Aircraft Type and Instructor Time in each row.
            Func<int, bool> keep = i => selected == null || selected.Contains(i);
            return (columns.Where((c, i) => keep(i)).ToList(),
                rows.Select(r => (IEnumerable<string>)r.Where((c, i) => keep(i)).ToList()).ToList());
        }

        /// <summary>Minutes as hours after the chosen rounding, or in the user's flight time format.</summary>
        private string Time(double minutes)
        {
            // With NormalRounding, 90 minutes gives 1.5, which rounds to 2. 30 minutes gives 0.5,
            // which rounds to 1 because midpoints go away from zero, and 89 minutes gives 1.
            switch (((AirlineAppsReadyReportOptions)ReportOptions).FlightTimeRounding)
            {
                case FlightTimeRounding.RoundDown:
                    return FlightTimeHelper.MinutesToFullHours(minutes).ToString();
                case FlightTimeRounding.NormalRounding:
                    return Math.Round(minutes / 60, MidpointRounding.AwayFromZero).ToString();
                default:
                    return FlightTimeHelper.ToFormattedString(minutes, true);
            }
        }

        private static List<FlightTimes> GetFlights()
        {
            // The FAA time-per-function arrays are filled by InitConfigurationElements, as for
            // GetAllPossibleFAACAT___LogFieldConfigurationList. A role not configured counts as zero.
            Setting.InitConfigurationElements();
            // An unconfigured role becomes the literal 0, so the SELECT still yields that column
            // and the flight reports zero for it.
            Func<string, string> role = name =>
            {
                var field = Setting.GetFAATPFField(name);
                return string.IsNullOrEmpty(field) ? "0" : "LOG." + field;
            };
            // The evaluator supplies the FROM and WHERE clauses of the current logbook filter, and
            // AIRCRAFTTYPES is requested so the type columns in the SELECT resolve.
            var evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
            // TYPENAME takes the abbreviation unless it is NULL or empty, then the model, and then
            // an empty string. The simulator and military flags default to 0 for flights without a
            // matching type.
            var sql = "SELECT LOG.XID, LOG.FLIGHTDATE, IFNULL(NULLIF(AIRCRAFTTYPES.ABBREVIATION, ''), IFNULL(AIRCRAFTTYPES.MODEL, '')) AS TYPENAME, IFNULL(AIRCRAFTTYPES.ISSIMULATOR, 0) AS ISSIM, IFNULL(AIRCRAFTTYPES.ISMILITARY, 0) AS ISMIL, "
                + role("PIC") + " AS PIC, " + role("as Flight Instructor") + " AS INSTR, " + role("SIC") + " AS SIC, " + role("Dual Received") + " AS DUAL, "
                + role("as Flight Engineer") + " AS FE, " + role("Cross Country") + " AS XC, LOG.TOTALFLIGHTTIME, LOG.SIMULATORTIME, LOG.NIGHTTIME, LOG.ACTUALINSTRUMENT, LOG.SIMINSTRUMENT, "
                + "LOG.NUMPINSTRUMENTAPPROACHES, LOG.NUMNPINSTRUMENTAPPROACHES, LOG.NUMINSTRUMENTAPPROACHES "
                + evaluator.GetFromWhere(new[] { "AIRCRAFTTYPES" });

            // NULL and DBNull both count as 0, so missing times and counts add nothing to the
            // sums.
            Func<object, double> number = o => o == null || o is DBNull ? 0 : Convert.ToDouble(o);
            // A blank type name becomes "(not specified)", so all untyped flights group into a
            // single row in each table.
            return CSDatabase.RunQuery(sql).Select(r => new FlightTimes
            {
                Xid = Convert.ToInt32(r["XID"]),
                FlightDate = r["FLIGHTDATE"] == null || r["FLIGHTDATE"] is DBNull ? (DateTime?)null : Convert.ToDateTime(r["FLIGHTDATE"]),
                TypeName = string.IsNullOrWhiteSpace(Convert.ToString(r["TYPENAME"])) ? "(not specified)" : Convert.ToString(r["TYPENAME"]).Trim(),
                IsSimulator = number(r["ISSIM"]) != 0,
                IsMilitary = number(r["ISMIL"]) != 0,
                Pic = number(r["PIC"]), Instructor = number(r["INSTR"]), Sic = number(r["SIC"]), Dual = number(r["DUAL"]), Engineer = number(r["FE"]),
                CrossCountry = number(r["XC"]), Total = number(r["TOTALFLIGHTTIME"]), Simulator = number(r["SIMULATORTIME"]), Night = number(r["NIGHTTIME"]),
                ActualInstrument = number(r["ACTUALINSTRUMENT"]), SimulatedInstrument = number(r["SIMINSTRUMENT"]),
                PrecisionApproaches = (int)number(r["NUMPINSTRUMENTAPPROACHES"]), NonPrecisionApproaches = (int)number(r["NUMNPINSTRUMENTAPPROACHES"]),
                Approaches = (int)number(r["NUMINSTRUMENTAPPROACHES"]),
            }).ToList();
        }

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            return ReportOptions.GetDescriptors();
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // Missing or blank stored JSON falls back to default options. PopulateImages runs
                // after ReportOptions is replaced so it sees the loaded values.
                var json = ReportSetting.GetReportSettingLongString(nameof(AirlineAppsReadyReportOptions), string.Empty);
                ReportOptions = string.IsNullOrWhiteSpace(json) ? new AirlineAppsReadyReportOptions() : json.ToReportOptions<AirlineAppsReadyReportOptions>();
                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            // Only ReportOptions is saved; the generatorOptions argument plays no part.
            await Task.Run(() => ReportSetting.SetReportSettingLongString(nameof(AirlineAppsReadyReportOptions), ReportOptions.ToJson()));
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The JSON is read together with the current options as a base. Images are then
            // repopulated for the new options before they are returned.
            ReportOptions = AirlineAppsReadyReportOptions.FromJson(json, (AirlineAppsReadyReportOptions)ReportOptions);
            PopulateImages();
            return ReportOptions;
        }
    }
}
