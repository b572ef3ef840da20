using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core.Services
{
    /// <summary>
    /// Helper class that deals with all the work of mapping aircraft registration country information gathered from different data sources, ultimately deriving which country applies to each aircraft registration. This class also deals with generating filtering nodes for filtering on aircraft by country.
    /// </summary>
    public class AircraftCountryHelper
    {
        #region Public properties

        #endregion

        #region Private fields

        /// <summary>
        /// Built lazily on first use and never refreshed, so changes to the country table are not
        /// seen until a new instance exists.
        /// </summary>
        private Dictionary<string, string> mCountryNameByFlagFileBaseNameMap; // Cached mapping of flag file base names to country names

        #endregion

        #region Singleton helper

        private static AircraftCountryHelper instance; // The singleton instance on the provider

        /// <summary>
        /// Returns a singleton instance of this object.
        /// </summary>
        public static AircraftCountryHelper Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // the inner test stops two threads that both passed the outer test from creating
                // two instances.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new AircraftCountryHelper();
                    }
                }
                return instance;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a collection of country names sorted by name to present as filtering options in the UI.
        /// </summary>
        /// <param name="pFilter">Filtering is optional and limits the result set to country names that actually apply for filtered flights.</param>
        /// <returns>A non-null but potentially empty collection of country options used in filtering and for displaying in the UI.</returns>
        public List<(string flagFileBaseName, string countryName)> GetAircraftCountryOptions(FilterNode pFilter)
        {
            List<(string flagFileBaseName, string countryName)> result = new List<(string flagFileBaseName, string countryName)>();

            // A null filter is handed straight to the evaluator; the result only holds aircraft
            // that appear in the filtered flights.
            var distinctAircraft = new FilterEvaluator(pFilter).GetDistinctAircraftRegistrations();
            if (distinctAircraft.Count > 0)
            {
                string aircraftIds = string.Join(",",
                    distinctAircraft.
                    AsEnumerable().
                    Select(dr => Convert.ToInt32(dr["AIRCRAFTID"])). // CodeReview; use 0 for aircraft with missing aircraft id here
                    Where(aircraftId => aircraftId != 0).
                    Select(aircraftId => aircraftId.ToString()));

                // Aircraft ids can be 0 in a flight log, for example if the imported log was too old or just plain wrong. We can't really deal with this at the airport because we don't have any info to anchor on.
                // However those values would throw the query below off as we're asking for data based on a primary key field that'll never legitimately be 0, so we filter them here.
                if (!string.IsNullOrEmpty(aircraftIds))
                {
                    HashSet<string> uniqueFlagFileBaseNames = new HashSet<string>();
                    HashSet<string> specialCaseNames = new HashSet<string>();

                    // The id list is built only from integers, so the IN clause holds numbers and
                    // commas only; it is never empty here because the empty case was skipped
                    // above.
                    var aircraftTable = CSDatabase.RunQuery("SELECT * FROM AIRCRAFT WHERE AIRCRAFTID IN (" + aircraftIds + ")");
                    if (aircraftTable.Count > 0)
                    {
                        foreach (var dr in aircraftTable)
                        {
                            var specialCaseNamesForThisAircraft = SpecialCaseNamesIfAnyFor(dr);

                            string resultingFlagFileBaseName = string.Empty;
                            // A flag is looked up only for aircraft with no special case; any
                            // special case leaves the name empty and sends the aircraft to the
                            // else branch.
                            if (specialCaseNamesForThisAircraft.Count == 0) resultingFlagFileBaseName = Country.GetFlagFileBaseNameForAircraftCountryIdRegistration(Convert.ToInt32(dr["COUNTRYID"]), Convert.ToString(dr["REGISTRATION"]));

                            if (!string.IsNullOrEmpty(resultingFlagFileBaseName))
                            {
                                // This is probably the most common option: this particular aircraft type can be properly mapped to a country, so determine the country code/flag for this country
                                uniqueFlagFileBaseNames.Add(resultingFlagFileBaseName);
                            }
                            else
                            {
                                // This is probably not the option that's applicable, let's check whether this is a special case (could also be a multi-lane or glider).
                                foreach (string s in specialCaseNamesForThisAircraft)
                                {
                                    specialCaseNames.Add(s);
                                }

                                // We do assume it could always be unknown as well. For example if we find some hidden aircraft type that we can't pigeonhole in the special cases above. Ultimately this can be wrong, but if we don't do it here we'll see this flag missing; so we'll assume the worst and we'll just be overly transparent on the user interface in one place. Rather than missing on things in obscure places like a map pin filter. It won't activate the filter unless it's actually been set anyway.
                                specialCaseNames.Add(SpecialCase.Unknown.Name);
                            }
                        }
                    }

                    // Special cases come first, in the fixed order of SpecialCase.All rather than
                    // by name, so the list always opens with them ahead of the sorted countries.
                    foreach (var specialCase in SpecialCase.All) if (specialCaseNames.Contains(specialCase.Name)) result.Add((specialCase.Name, specialCase.DisplayName));

                    // Only names found in the map survive, so a flag file with no matching country
                    // gives no option even though aircraft used it.
                    Dictionary<string, string> countryNameByFlagFileBaseName = GetCountryNameByFlagFileBaseNameMap();

                    // Now once we have the code which we can use to locate flag images, as well as the name of the related country, we can construct a filtering option in the UI to filter by this country, and most likely also display the flag of that country.
                    result.AddRange(uniqueFlagFileBaseNames.
                        Select(x => { if (!countryNameByFlagFileBaseName.TryGetValue(x, out var y)) y = string.Empty; return (x, y); }). // We just say we didn't get a name if the flag file name isn't mapped to a country.
                        Where(item => !string.IsNullOrEmpty(item.Item2)). // Options without a country name are left out.
                        OrderBy(item => item.Item2, StringComparer.InvariantCultureIgnoreCase));
                }
            }

            // Empty when no filtered flight has a non-zero aircraft id or when no matching
            // aircraft row exists.
            return result;
        }

        /// <summary>
        /// Gets the appropriate description to show a country name/description when the user is shown the list of aircraft countries in the UI.
        /// </summary>
        /// <param name="pBaseFlagFileNameOrSpecialCase">Either a valid flag file name or a special case representing a country option/filtering that's possible, including special cases.</param>
        public string GetDescription(string pBaseFlagFileNameOrSpecialCase)
        {
            // Input is trimmed and upper-cased so special case names match regardless of case;
            // null becomes empty.
            pBaseFlagFileNameOrSpecialCase = pBaseFlagFileNameOrSpecialCase?.Trim().ToUpperInvariant() ?? string.Empty;
            if (pBaseFlagFileNameOrSpecialCase == string.Empty) return "unknown"; // Just say unknown for lack of an appropriate label

            // We start with checking special cases first, there aren't that many special cases and they usually fail at this step because we won't be looking for a name like ':MILITARY' in the mapping of flag name to country name.
            SpecialCase specialCase;
            // TryParse already leaves null on failure; the explicit assignment keeps the else
            // branch reached for every non-special name.
            if (!SpecialCase.TryParse(pBaseFlagFileNameOrSpecialCase, out specialCase)) specialCase = null;
            if (specialCase != null)
            {
                string specialCaseName = specialCase.Name;

                // Unknown itself falls through all of these checks and ends in the plain "unknown"
                // below.
                if (specialCaseName == SpecialCase.Summary.Name) return "unknown (summary)";
                if (specialCaseName == SpecialCase.Military.Name) return "unknown (military)";
                if (specialCaseName == SpecialCase.Uav.Name) return "unknown (UAV)";
                if (specialCaseName == SpecialCase.Simulator.Name) return "unknown (simulator)";
            }
            else
            {
                Dictionary<string, string> mCountryNameByFlagFileBaseNameMap = GetCountryNameByFlagFileBaseNameMap();

                // Map keys come from the database via CleanupFlagFileBaseName and are looked up
                // lower-cased, so the upper-cased input is turned back here.
                if (mCountryNameByFlagFileBaseNameMap.TryGetValue(pBaseFlagFileNameOrSpecialCase.ToLowerInvariant(), out string countryName)) return countryName; // This case is what's likely to succeed.
            }

            return "unknown"; // At the very least we don't mislead by saying the wrong country. Unknown is better than wrong.
        }

        /// <summary>
        /// Not locked; two threads on first use may both build the map, and the later assignment
        /// wins.
        /// </summary>
        private Dictionary<string, string> GetCountryNameByFlagFileBaseNameMap()
        {
            if (mCountryNameByFlagFileBaseNameMap == null)
            {
                mCountryNameByFlagFileBaseNameMap = new Dictionary<string, string>();

                // Read country names & flags from the database once and keep them for later calls.
                foreach (var dr in CSDatabase.RunQuery(@"
                                    SELECT
                                    CountryID,
                                    Cou2 AS CountryName,
                                    FLAGFILENAME AS FlagFileName
                                    FROM COUNTRIES 
                                    ORDER BY Cou2"))
                {
                    string countryName = Convert.ToString(dr["CountryName"]).Trim();

                    string flagFileBaseName = Country.CleanupFlagFileBaseName(Convert.ToString(dr["FlagFileName"]).Trim());
                    // A later row with the same cleaned flag name overwrites the earlier one, so
                    // with rows ordered by name the last name alphabetically wins.
                    if (!string.IsNullOrEmpty(flagFileBaseName)) mCountryNameByFlagFileBaseNameMap[flagFileBaseName] = countryName;
                }
            }

            return mCountryNameByFlagFileBaseNameMap;
        }

        /// <summary>
        /// Creates a filtering node for a country option or a special case option, which is a filtering option that isn't a real name of a country but instead indicates a specific case, e.g. all military aircraft, all simulators, etc. Flag filenames that contain a special leading ':' do not denote a real filename, and never will.
        /// </summary>
        public FilterNode CreateFilterNode(string pBaseFlagFileNameOrSpecialCase, FilterNode pFilterSoFar = null)
        {
            pBaseFlagFileNameOrSpecialCase = pBaseFlagFileNameOrSpecialCase?.Trim().ToUpperInvariant() ?? string.Empty;
            if (pBaseFlagFileNameOrSpecialCase == string.Empty) return null; // Nothing was provided

            FilterNode result = null;

            // We start with checking special cases first, there aren't that many special cases and they usually fail at this step because we won't be looking for a name like ':MILITARY' in the mapping of flag name to country name.
            SpecialCase specialCase;
            if (!SpecialCase.TryParse(pBaseFlagFileNameOrSpecialCase, out specialCase)) specialCase = null;
            // Unknown is handled with real flags because an aircraft without any resolved flag
            // produces an empty flag name, which matches the empty target used for Unknown.
            if (specialCase == null || specialCase.Name == SpecialCase.Unknown.Name) // Unknown is special because it's also a flag name.
            {
                // This is necessary because the flag name should really be 'marked as', e.g. as a simulator then do not show the unknown flag and so on
                var set = new List<int>();

                // The same aircraft lookup as in GetAircraftCountryOptions, so an option listed
                // there selects the same aircraft here.
                var distinctAircraft = new FilterEvaluator(pFilterSoFar).GetDistinctAircraftRegistrations();
                if (distinctAircraft.Count > 0)
                {
                    string aircraftIds = string.Join(",",
                        distinctAircraft.
                        AsEnumerable().
                        Select(dr => Convert.ToInt32(dr["AIRCRAFTID"])). // CodeReview; use 0 for aircraft with missing aircraft id here
                        Where(aircraftId => aircraftId != 0).
                        Select(aircraftId => aircraftId.ToString()));

                    // Aircraft ids can be 0 in a flight log, for example if the imported log was too old or just plain wrong. We can't really deal with this at the airport because we don't have any info to anchor on.
                    // However those values would throw the query below off as we're asking for data based on a primary key field that'll never legitimately be 0, so we filter them here.
                    if (aircraftIds != string.Empty)
                    {
                        // For a flag the target is the lower-cased name; for Unknown it is empty,
                        // which matches every aircraft that has a special case or no resolvable
                        // flag.
                        string resultingFlagFileBaseName = specialCase == null ? pBaseFlagFileNameOrSpecialCase.ToLowerInvariant() : string.Empty;

                        var aircraftTable = CSDatabase.RunQuery("SELECT * FROM AIRCRAFT WHERE AIRCRAFTID IN (" + aircraftIds + ")");
                        if (aircraftTable.Count > 0)
                        {
                            foreach (var dr in aircraftTable)
                            {
                                var specialCaseNamesForThisAircraft = SpecialCaseNamesIfAnyFor(dr);

                                string currentAircraftRecordResultingFlagFileBaseName = string.Empty;
                                if (specialCaseNamesForThisAircraft.Count == 0) currentAircraftRecordResultingFlagFileBaseName = Country.GetFlagFileBaseNameForAircraftCountryIdRegistration(Convert.ToInt32(dr["COUNTRYID"]), Convert.ToString(dr["REGISTRATION"]));

                                // Exact, case-sensitive comparison, so the flag name returned by
                                // Country must already be lower case to match.
                                if (currentAircraftRecordResultingFlagFileBaseName == resultingFlagFileBaseName) set.Add(Convert.ToInt32(dr["AIRCRAFTID"]));
                            }
                        }
                    }
                }

                // The set may be empty, which gives a filter that matches no flights rather than
                // no filter at all.
                result = new IntegerFieldFilterNode("LOG", "ACREG", set);
            }
            else
            {
                string specialCaseName = specialCase.Name;

                // Each special case filters on aircraft characteristics instead of ids, so it does
                // not depend on the flights already filtered.
                if (specialCaseName == SpecialCase.Summary.Name) result = AircraftCharacteristicNode.IsSet("isSummarizesSeveral");
                else if (specialCaseName == SpecialCase.Military.Name) result = AircraftCharacteristicNode.IsSet("isMilitary");
                else if (specialCaseName == SpecialCase.Uav.Name) result = AircraftCharacteristicNode.IsSet("isUAV");
                else if (specialCaseName == SpecialCase.Simulator.Name) result = AircraftCharacteristicNode.IsSet("isSimulator").Or(AircraftCharacteristicNode.IsSet("isSIMULATORLEVELA")).Or(AircraftCharacteristicNode.IsSet("isSIMULATORLEVELB")).Or(AircraftCharacteristicNode.IsSet("isSIMULATORLEVELC")).Or(AircraftCharacteristicNode.IsSet("isSIMULATORLEVELD")).Or(AircraftCharacteristicNode.IsSet("isFTD")).Or(AircraftCharacteristicNode.IsSet("isAATD")).Or(AircraftCharacteristicNode.IsSet("isBATD")).Or(AircraftCharacteristicNode.IsSet("isPCATD"));
            }

            // Reached only when a parsed special case matches none of the branches above.
            if (result == null) result = new IntegerFieldFilterNode("LOG", "ACREG", new List<int>()); // Filter result to show nothing, this just shouldn't happen because at the very least we'd match in the unknown option, unless we've previously condensed enough and the flights don't have that unknown value.

            return result;
        }

        /// <summary>
        /// Given a distinct aircraft type record returns the special case names if any that apply to this record.
        /// </summary>
        /// <param name="dr">An AIRCRAFT database row.</param>
        /// <returns>A hashset. Note a single aircraft type can have many special cases because a special case row is added for every applicable special case.</returns>
        private HashSet<string> SpecialCaseNamesIfAnyFor(CSGenericRecord dr)
        {
            HashSet<string> result = new HashSet<string>();

            // A null registration converts to an empty string, length 0, which never passes the 4
            // to 6 check below.
            int registrationLength = Convert.ToString(dr["REGISTRATION"]).Length;

            // Gliders, motor gliders and gyroplanes only count as regular aircraft when none of the other categories apply and the registration length is plausible.
            bool bIsMultiLane = Vici.Core.ObjectConverter.Convert<bool>(dr["ISAIRPLANE"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISHELICOPTER"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISPOWERED_LIFT"]);
            // Registrations of 4 to 6 characters qualify, e.g. "D-1234" (6) passes and "ABC" (3)
            // does not.
            if (!bIsMultiLane && registrationLength > 3 && registrationLength < 7)
            {
                bIsMultiLane = Vici.Core.ObjectConverter.Convert<bool>(dr["ISGLIDER"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISMOTOR_GLIDER"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISGYROPLANE"]);
            }

            if (Vici.Core.ObjectConverter.Convert<bool>(dr["ISSUMMARIZESSEVERAL"])) result.Add(SpecialCase.Summary.Name);

            if (Vici.Core.ObjectConverter.Convert<bool>(dr["ISMILITARY"])) result.Add(SpecialCase.Military.Name);

            if (Vici.Core.ObjectConverter.Convert<bool>(dr["ISUAV"])) result.Add(SpecialCase.Uav.Name);

            // A flight can be multiple flight simulator levels at the same time and that's OK
            if (Vici.Core.ObjectConverter.Convert<bool>(dr["ISSIMULATOR"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISSIMULATORLEVELA"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISSIMULATORLEVELB"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISSIMULATORLEVELC"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISSIMULATORLEVELD"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISFTD"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISAATD"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISBATD"]) || Vici.Core.ObjectConverter.Convert<bool>(dr["ISPCATD"])) result.Add(SpecialCase.Simulator.Name);

            // Unknown is added alongside any other special case, so an aircraft marked military is
            // listed both under military and under unknown.
            if (result.Count > 0 || !bIsMultiLane) result.Add(SpecialCase.Unknown.Name); // Aircraft with a special case, or that aren't a recognised regular category, are also counted as unknown.

            return result;
        }

        #endregion

        #region Private and internal properties

        static object syncRoot = new object(); // Used when locking

        #endregion

        public class SpecialCase
        {
            public string Name { get; }
            public string DisplayName { get; }

            /// <summary>
            /// Private constructor, so the five static instances are the only special cases there
            /// are.
            /// </summary>
            SpecialCase(string name, string displayName)
            {
                Name = name;
                DisplayName = displayName;
            }

            public readonly static SpecialCase Unknown = new SpecialCase(":UNKNOWN", "(unknown)");
            public readonly static SpecialCase Summary = new SpecialCase(":SUMMARY", "(summary)");
            public readonly static SpecialCase Military = new SpecialCase(":MILITARY", "(military)");
            public readonly static SpecialCase Uav = new SpecialCase(":UAV", "(UAV)");
            public readonly static SpecialCase Simulator = new SpecialCase(":SIMULATOR", "(simulator)");

            /// <summary>
            /// Order here sets the order of special case options in the UI.
            /// </summary>
            static readonly SpecialCase[] mAll = new SpecialCase[]
            {
                Unknown,
                Summary,
                Military,
                Uav,
                Simulator
            };

            public static readonly ImmutableList<SpecialCase> All = ImmutableList.ToImmutableList(mAll);

            /// <summary>
            /// Case-insensitive, so ":military" parses the same as ":MILITARY".
            /// </summary>
            static readonly Dictionary<string, SpecialCase> mAllByName = mAll.ToDictionary(x => x.Name, x => x, StringComparer.InvariantCultureIgnoreCase);

            public static bool TryParse(string s, out SpecialCase result)
            {
                if(String.IsNullOrWhiteSpace(s))
                {
                    result = null;
                    return false;
                }

                return mAllByName.TryGetValue(s.Trim(), out result);
            }
        }
    }
}
