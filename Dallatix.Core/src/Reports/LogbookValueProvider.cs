/*
 * Supplies logbook report values by turning record ids into display strings, durations and counts.
 * Simple lookups read a single record and return an empty string or zero when nothing is found.
 * Comment types, route-via airports, flight time rows, approach type text and approach counts each
 * come from one bulk query, run on first use. The results are kept in dictionaries keyed by flight
 * id for the life of the instance. Later calls therefore reuse the loaded rows, and changes made
 * to those tables after loading are not seen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Reports;
using Vici.CoolStorage;
using static Dallatix.Core.DataModels.Auxiliary.DutyPeriod;

namespace Dallatix.Core.Reports {
    public class LogbookValueProvider : ILogbookValueProvider {
        /// <summary>
        /// Flight id to its stored comment type numbers, filled on the first GetCommentsRemarks
        /// call.
        /// </summary>
        private Dictionary<int, int[]> etcTextCache;
        /// <summary>
        /// Flight id to route-via airport ids in ordinal order, built together with airportCache in
        /// GetRouteVia.
        /// </summary>
        private Dictionary<int, int[]> routeViaCache;
        private Dictionary<int, Airport.ListEntry> airportCache;
        /// <summary>
        /// Flight id to its LOG row holding only the time and category columns used by
        /// GetTimeForFAACAT.
        /// </summary>
        private Dictionary<int, CSGenericRecord> flightCache;
        private Dictionary<int, string> approachTypesCache;
        private Dictionary<int, int> numberApproachesCache;

        /// <summary>
        /// Field names come back upper-cased with the invariant culture; an unknown aircraft yields
        /// an empty set, not null.
        /// </summary>
        public HashSet<string> GetAircraftCharacteristics(int aircraftId) {
            var ac = Aircraft.ReadSafe(aircraftId);

            if (ac == null) {
                return new HashSet<string>();
            }

            return new HashSet<string>(AircraftCharacteristicConfiguration.Instance.
                GetAssignedCharacteristicFieldNamesForAircraft(ac).
                Select(c => c.ToUpperInvariant()));
        }

        public string GetAircraftRegistartion(int aircraftId) {
            return Aircraft.ReadSafe(aircraftId)?.Registration ?? string.Empty;
        }

        public string GetAircraftTypeName(int aircraftId) {
            return Aircraft.ListEntry.GetById(aircraftId)?.GetAircraftTypeName(Setting.ACTYPEDISPLAY) ?? string.Empty;
        }

        public string GetAirportDisplayName(int airportId) {
            return Airport.ReadSafe(airportId)?.DisplayNameShort ?? string.Empty;
        }

        public string GetPersonDisplayName(int personId) {
            return Person.ReadSafe(personId)?.DisplayName ?? string.Empty;
        }

        public string GetTextLookup(int textLookupId) {
            return TextLookup.ReadSafe(textLookupId)?.Value ?? string.Empty;
        }

        public string GetCommentsRemarks(int flightId, HashSet<string> commentSettings, bool showCommentTypeLabel) {
            var sb = new StringBuilder();

            // The comment type index for every flight is loaded once; flights without comment rows
            // return an empty string below.
            if (etcTextCache == null) {
                var result = CSDatabase.RunQuery("SELECT XID, ETCTEXTTYPE FROM ETCTEXT ORDER BY XID");
                etcTextCache = result.GroupBy(record => Convert.ToInt32(record["XID"]),
                       record => Convert.ToInt32(record["ETCTEXTTYPE"]),
                       (xid, etctexttypes) => new {
                           XID = xid,
                           EtcTextTypes = etctexttypes
                       })
                   .ToDictionary(x => x.XID, x => x.EtcTextTypes.ToArray());
            }

            if (!etcTextCache.ContainsKey(flightId)) {
                return string.Empty;
            }

            int[] etcTextTypes = etcTextCache[flightId];

            for (var i =0; i < etcTextTypes.Length; i++) {
                var etcTextType = etcTextTypes[i];
                // A type is written only if it indexes TypeNames, its number as text is in
                // commentSettings, and it is user editable; for example type 3 needs "3" in the
                // settings. Each entry ends with a newline, so a non-empty result ends with one
                // too.
                if (etcTextType >= 0 && etcTextType < DataModels.EtcText.TypeNames.Length &&
                    commentSettings.Contains(etcTextType.ToString()) &&
                    DataModels.EtcText.UserEditableTypeList.Any(x => x.TypeId == etcTextType)) {
                    // Unlike the type index, the text itself is read from the flight record for
                    // each matching type.
                    var txt = DataModels.EtcText.GetEtcTextForFlightAndType(Flight.ReadSafe(flightId), etcTextType);
                    var val = showCommentTypeLabel ? $"{DataModels.EtcText.TypeNames[etcTextType]}: {txt}{Environment.NewLine}" : $"{txt}{Environment.NewLine}";
                    sb.Append(val);
                }
            }

            return sb.ToString();
        }

        public int GetDutyPeriodDuration(int dutyPeriodId) {

            // Ids of zero or below return 0 without touching storage; unknown ids also give 0.
            if (dutyPeriodId <= 0) {
                return 0;
            }

            return AuxDutyPeriodStorage.Instance[dutyPeriodId]?.DurationMinutes ?? 0;
        }

        /// <summary>
        /// A non-blank type name from the logbook field configuration wins; otherwise the setting's
        /// field type is used.
        /// </summary>
        public string GetFieldTypeName(string fieldName) {

            string fieldType = String.Empty;
            var fieldConfig = LogbookConfiguration.Instance[fieldName];

            if (fieldConfig != null) {
                fieldType = fieldConfig.TypeName;
            }

            if (String.IsNullOrWhiteSpace(fieldType)) {
                fieldType = Setting.GetFieldType(fieldName);
            }


            return fieldType;
        }

        public int GetFlightNumber(int flightId) {
            return LogbookTableGenerator.GetFlightNumber(flightId);
        }

        public bool IsFieldOptionField(string typeName) {
            return DataModels.FieldOption.IsFieldOptionField(typeName);
        }

        public string GetNameForFieldOptionField(int fieldId, string typeName) {
            return DataModels.FieldOption.GetNameForValue(fieldId, typeName);
        }

        public string GetRouteVia(int flightId) {
            // With route-via logging off, the cache is never loaded.
            if (!LogbookConfiguration.Instance.IsLoggingRouteVia) {
                return string.Empty;
            }

            // Ordering by ORDINAL keeps each flight's airports in route order; the airport lookup
            // is built from the same rows, so both caches are only ever set here.
            if (routeViaCache == null) {
                var result = CSDatabase.RunQuery("SELECT XID, AIRPORTID FROM ROUTEVIA ORDER BY XID, ORDINAL");
                routeViaCache = result.GroupBy(record => Convert.ToInt32(record["XID"]),
                       record => Convert.ToInt32(record["AIRPORTID"]),
                       (xid, airportids) => new {
                           XID = xid,
                           AirportIDs = airportids
                       })
                   .ToDictionary(x => x.XID, x => x.AirportIDs.ToArray());

                int[] airportIDs = result.Select(x => Convert.ToInt32(x["AIRPORTID"])).ToArray();
                var list = DataModels.Airport.ListEntry.GetList(airportIDs);
                airportCache = new Dictionary<int, Airport.ListEntry>(list.ToDictionary(x => x.AIRPORTID, x => x));
            }

            if (!routeViaCache.ContainsKey(flightId)) {
                return string.Empty;
            }

            // Airports missing from the lookup become empty segments; airports A and B give "A -
            // B", and with VIADELIMB set this becomes "- A - B - ".
            var sb = string.Join(" - ", routeViaCache[flightId].Select(item => airportCache.ContainsKey(item) ? airportCache[item].DisplayNameShort : string.Empty));
            if (!string.IsNullOrWhiteSpace(sb)) {
                if (DataModels.Setting.VIADELIMB == true) {
                    sb = $"- {sb} - ";
                }
            }
            return sb;
        }

        public double GetTimeForFAACAT(int flightId, string fieldName, DurationSource durationSource) {

            if (flightCache == null) {
                flightCache = CSDatabase.RunQuery("SELECT XID, TOTALFLIGHTTIME, BLOCKDURATION, CATCLASSPARADE FROM LOG").ToDictionary(x => Convert.ToInt32(x["XID"]), x => x);;
            }

            if (!flightCache.ContainsKey(flightId)) {
                return 0d;
            }

            var record = flightCache[flightId];

            // Returns 0 unless the category text contains fieldName from its tenth character on;
            // fieldName shorter than nine characters makes Substring throw.
            if (!Convert.ToString(record["CATCLASSPARADE"]).Contains(fieldName.Substring(9))) {
                return 0d;
            }

            int flightTime = Convert.ToInt32(record["TOTALFLIGHTTIME"]);
            int blockDuration = Convert.ToInt32(record["BLOCKDURATION"]);

            // For flight time 0 and block time 95, MinimumFlightAndBlockTime gives 0 while
            // MinimumButNotZero gives 95; values not listed fall through to the helper below.
            switch (durationSource) {
                case DurationSource.FlightTime:
                    return flightTime;
                case DurationSource.BlockTime:
                    return blockDuration;
                case DurationSource.MaximumFlightAndBlockTime:
                    return Math.Max(flightTime, blockDuration);
                case DurationSource.MinimumFlightAndBlockTime:
                    return Math.Min(flightTime, blockDuration);
                case DurationSource.MinimumButNotZeroFlightAndBlockTime:
                    var min = Math.Min(flightTime, blockDuration);
                    return min != 0 ? min : Math.Max(flightTime, blockDuration);
            }

            return FlightTimeHelper.GetTimeForFAACAT(flightTime, blockDuration, "");
        }

        public string GetApproachTypesForDisplay(int flightId) {

            // On the first call the display text for every flight with approaches is built at
            // once.
            if (approachTypesCache == null) {
                approachTypesCache = new Dictionary<int, string>();

                var sql = new StringBuilder();
                sql.AppendLine(@"SELECT");
                sql.AppendLine(@"XID,");
                sql.AppendLine(@"IAP.IAPId,");
                // The left join with IFNULL gives approaches without a known type the id 0 and an
                // empty name.
                sql.AppendLine(@"IFNULL(IAPTypes.IAPTypeId, 0) IAPTypeId,");
                sql.AppendLine(@"IFNULL(IAPTypes.IAPType, '') IAPTypeName,");
                sql.AppendLine(@"IFNULL(IAPTypes.PNPVis, '') PNPVis");
                sql.AppendLine(@"FROM IAP");
                sql.AppendLine(@"LEFT JOIN IAPTypes ON IAP.IAPTypeId=IAPTypes.IAPTypeId");

                var result = CSDatabase.RunQuery(sql.ToString());

                Dictionary<int, string> iapTypeNames = new Dictionary<int, string>();
                var flightGrouping = result.GroupBy(x => Convert.ToInt32(x["XID"]), y => y, (k, r) => new { Id = k, Approaches = r });
                foreach (var flight in flightGrouping) {
                    Dictionary<int, int> approachesCount = new Dictionary<int, int>();
                    foreach (var approach in flight.Approaches) {
                        string pnpVis = Convert.ToString(approach["PNPVis"]).Trim().ToUpperInvariant();
                        int iapTypeId = Convert.ToInt32(approach["IAPTypeId"]);

                        // Only approaches marked P or N are counted; others still register their
                        // type name but add nothing to the text.
                        if (pnpVis == "P" || pnpVis == "N") {
                            if (approachesCount.ContainsKey(iapTypeId)) {
                                approachesCount[iapTypeId]++;
                            }
                            else {
                                approachesCount[iapTypeId] = 1;
                            }
                        }

                        // Type names are shared across all flights, and the first name seen for an
                        // id is kept; ids 19 and 20 always get the fixed short names.
                        if (!iapTypeNames.ContainsKey(iapTypeId)) {
                            var name = Convert.ToString(approach["IAPTypeName"]).Trim();
                            switch (iapTypeId) {
                                case 19:
                                    name = "PREC";
                                    break;
                                case 20:
                                    name = "NONPR";
                                    break;
                            }
                            iapTypeNames[iapTypeId] = name;
                        }
                    }

                    // Types are sorted by id, and a count prefix appears only when the flight has
                    // several types and that type occurs more than once; two ILS and one VOR give
                    // "2 ILS, VOR", while two ILS alone give "ILS".
                    string approachList = string.Join(", ", approachesCount.OrderBy(x => x.Key).Select(x => { return (approachesCount.Count > 1 && x.Value > 1 ? $"{x.Value} " : string.Empty) + iapTypeNames[x.Key]; }));

                    approachTypesCache[flight.Id] = approachList;
                }
            }

            if (!approachTypesCache.ContainsKey(flightId)) {
                return string.Empty;
            }

            return approachTypesCache[flightId];
        }

        public int GetNumberOfApproaches(int flightId) {

            if (numberApproachesCache == null) {
                // Counts every IAP row per flight regardless of its P or N marking.
                var sql = "SELECT XID, COUNT(IAP.IAPId) AS NUM FROM IAP GROUP BY XID";
                var result = CSDatabase.RunQuery(sql);
                numberApproachesCache = result.ToDictionary(k => Convert.ToInt32(k["XID"]), v => Convert.ToInt32(v["NUM"]));
            }

            if (!numberApproachesCache.ContainsKey(flightId)) {
                return 0;
            }

            return numberApproachesCache[flightId];
        }
    }
}
