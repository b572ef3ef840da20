/*
 * Collects airline or company names from several tables and builds filter choices for aircraft
 * airlines. GetUserAirlineCompanyNames merges names from the TEXTLOOKUP-backed airline columns and
 * from person companies into one case-insensitively distinct, sorted list. GetAircraftAirlines
 * turns distinct airline lookups from a FilterEvaluator into pairs of an AIRCRAFTAIRLINE filter
 * expression and a caption. MakeUniqueCaptions then numbers captions that would otherwise look
 * identical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Vici.CoolStorage;

namespace Dallatix.Core.Services
{
    public class AirlineCompanyService
    {
        /// <summary>
        /// Source names are trimmed and lower-cased, and unknown ones are ignored. A null, empty or
        /// all-unknown argument selects all four sources.
        /// </summary>
        public static List<string> GetUserAirlineCompanyNames(IEnumerable<string> pSources = null)
        {
            // Keyed by the upper-cased name, so the first spelling met wins. Lookup-table names
            // come first in THETEXT order, then person companies.
            Dictionary<string, string> dict = new Dictionary<string, string>(); // upper case vs orginal case
            HashSet<string> validSources = new HashSet<string>() { "log_airline", "aircraft_airline", "aircrafttype_airline", "person_company" };
            HashSet<string> sources = new HashSet<string>((pSources ?? new List<string>()).Select(x => x.Trim().ToLowerInvariant()).Where(x => validSources.Contains(x)));
            if(sources.Count == 0)
            {
                sources = new HashSet<string>(validSources);
            }
            List<string> lookups = new List<string>();
            if (sources.Contains("log_airline")) lookups.Add("TEXTLOOKUPID IN (SELECT AIRLINE FROM LOG)");
            if (sources.Contains("aircraft_airline")) lookups.Add("TEXTLOOKUPID IN (SELECT AIRLINE FROM AIRCRAFT)");
            if (sources.Contains("aircrafttype_airline")) lookups.Add("TEXTLOOKUPID IN (SELECT AIRLINE FROM AIRCRAFTTYPES)");

            // Skipped when only person_company is selected, since an empty lookups list would
            // leave an empty "AND ()" in the SQL.
            if (lookups.Count > 0)
            {
                foreach (CSGenericRecord dr in CSDatabase.RunQuery(new StringBuilder()
                    .AppendLine("SELECT THETEXT")
                    .AppendLine("FROM TEXTLOOKUP")
                    .AppendLine("WHERE THETEXT<>''")
                    .AppendLine("AND (")
                    .AppendLine(string.Join(" OR ", lookups))
                    .AppendLine(")")
                    .AppendLine("ORDER BY THETEXT")
                    .ToString()))
                {
                    string airline = Convert.ToString(dr["THETEXT"]);
                    if (string.IsNullOrWhiteSpace(airline)) continue;
                    string key = airline.ToUpperInvariant();
                    if (dict.ContainsKey(key)) continue;
                    dict.Add(key, airline);
                }
            }

            if (sources.Contains("person_company"))
            {
                foreach (CSGenericRecord dr in CSDatabase.RunQuery("SELECT COMPANY FROM PERSONS WHERE COMPANY IS NOT NULL AND COMPANY<>''"))
                {
                    string airline = Convert.ToString(dr["COMPANY"]);
                    if (string.IsNullOrWhiteSpace(airline)) continue;
                    string key = airline.ToUpperInvariant();
                    if (dict.ContainsKey(key)) continue;
                    dict.Add(key, airline);
                }
            }

            // Sorted by the upper-cased key, so the order ignores case while each entry keeps its
            // original spelling.
            return dict.OrderBy(x => x.Key).Select(x => x.Value).ToList();
        }

        public static string GetAirlineFieldDisplayNameWithDefault()
        {
            // An empty setting falls back to "Operator".
            return Dallatix.Core.DataModels.Setting.AIRLINEFIELDNAME == string.Empty ? "Operator" : Dallatix.Core.DataModels.Setting.AIRLINEFIELDNAME;
        }

        /// <summary>
        /// Each pair is ("AIRCRAFTAIRLINE=&lt;id&gt;", caption). A null id becomes 0 and is
        /// captioned "(not specified)". A nonzero id with blank text is captioned "(empty)".
        /// </summary>
        public static List<(string, string)> GetAircraftAirlines(FilterNode pFilter)
        {
            List<(string, string)> ret = new List<(string, string)>();
            FilterEvaluator criteria = new FilterEvaluator(pFilter);

            CSGenericRecordList records = criteria.GetDistinctAircraftAirlines();
            if (records.Count > 0)
            {
                List<(string, string)> unconstrained = new List<(string, string)>();
                foreach (CSGenericRecord dr in records)
                {
                    int key = dr["TEXTLOOKUPID"] == null ? 0 : Convert.ToInt32(dr["TEXTLOOKUPID"]);
                    string value = dr["THETEXT"] == null ? string.Empty : dr["THETEXT"].ToString().Trim();
                    if (key == 0)
                    {
                        value = "(not specified)";
                    }
                    else if (value == string.Empty)
                    {
                        value = "(empty)";
                    }
                    unconstrained.Add((string.Format("AIRCRAFTAIRLINE={0}", key), value));
                }

                foreach ((string, string) kvp in MakeUniqueCaptions(unconstrained))
                {
                    ret.Add((kvp.Item1, kvp.Item2));
                }
            }
            return ret;
        }

        /// <summary>
        /// Captions that collide after trimming and upper-casing get " [#n]" appended, numbered
        /// from 1 in input order. Unique captions and input order are left unchanged. Example:
        /// "Swiss", "SWISS ", "Alpine" become "Swiss [#1]", "SWISS  [#2]", "Alpine". The original
        /// untrimmed text is kept before the suffix. A null input yields an empty list.
        /// </summary>
        private static List<(string, string)> MakeUniqueCaptions(List<(string, string)> pInput)
        {
            var ret = new List<(string, string)>(); // keep sort order
            if (pInput != null)
            {
                var captionsToUniquify = pInput
                    .GroupBy(x => (x.Item2 ?? string.Empty).Trim().ToUpperInvariant())
                    .Select(x => new
                    {
                        Key = x.Key,
                        Count = x.Count()
                    })
                    .Where(x => x.Count > 1)
                    .ToDictionary(x => x.Key, x => 0);

                if (captionsToUniquify != null && captionsToUniquify.Count > 0)
                {
                    foreach ((string, string) kvp in pInput)
                    {
                        string key = (kvp.Item2 ?? string.Empty).Trim().ToUpperInvariant();
                        int value;
                        if (captionsToUniquify.TryGetValue(key, out value))
                        {
                            value++;
                            captionsToUniquify[key] = value;
                            ret.Add((kvp.Item1, string.Format("{0} [#{1}]", kvp.Item2, value)));
                        }
                        else
                        {
                            ret.Add(kvp);
                        }
                    }
                }
                else
                {
                    // With no collisions the result is a copy of the input list.
                    ret = pInput.ToList();                    
                }
            }
            return ret;
        }
    }
}
