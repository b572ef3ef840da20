/*
 * Builds SQL FROM and WHERE text for the LOG table from a filter node and runs lookup queries that
 * list the distinct aircraft, people, texts, options and approach types found in the filtered
 * entries. Every query method combines FromClause, which turns table dependency tokens into LEFT
 * JOINs, with the WhereClause property, which renders the node. The instance keeps no state other
 * than the node it was built with, so both clauses are rebuilt on each call and reflect the node's
 * current ToString output. Results come back as CSGenericRecordList rows or as tuples assembled
 * from those rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Vici.CoolStorage;

namespace Dallatix.Core.LogFilter
{
    public class FilterEvaluator
    {
        /// <summary>
        /// Matches names made only of word characters. It guards the field names that
        /// GetDistinctPeople and GetDistinctTexts splice into table aliases and column references.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex mIdentifierRegex = new System.Text.RegularExpressions.Regex(@"^\w+$");

        /// <summary>
        /// May be null. In that case no WHERE text is produced, and the FROM clause joins only the
        /// tables a caller asks for.
        /// </summary>
        protected FilterNode mFilterNode;

        public FilterEvaluator(FilterNode pFilterNode)
        {
            mFilterNode = pFilterNode;
        }

        /// <summary>
        /// Renders the node's ToString output, trimmed, with a leading " WHERE ". It returns an
        /// empty string when the node is null or renders blank, so callers can append it directly
        /// after the FROM clause.
        /// </summary>
        private string WhereClause
        {
            get
            {
                string vWhereClause = string.Empty;

                if (mFilterNode != null)
                {
                    vWhereClause = mFilterNode.ToString().Trim();
                    if (vWhereClause != string.Empty)
                    {
                        // The placeholder is found case-insensitively and swapped for the SQL that
                        // FlightTimeHelper.GetSourceForFAACATSql returns. Other node text passes
                        // through unchanged.
                        if (vWhereClause.IndexOf("@FAACAT_SOURCE", StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            string vSource = FlightTimeHelper.GetSourceForFAACATSql(string.Empty);
                            vWhereClause = vWhereClause.ReplaceCI("@FAACAT_SOURCE", vSource);
                        }

                        // The leading space lets the result be appended directly after other SQL
                        // text.
                        vWhereClause = " WHERE " + vWhereClause;
                    }
                }

                return vWhereClause;
            }
        }
        private string FromClause()
        {
            return FromClause(null);
        }
        /// <summary>
        /// Gathers dependency tokens from the node and from pDependsOnTables into one upper-cased
        /// table list. A token of the form "TABLE~VARIANT" also records the variant under that
        /// table. It then emits a fixed chain of LEFT JOINs off [LOG]. For example, "persons~pic"
        /// becomes table PERSONS with variant PIC.
        /// </summary>
        private string FromClause(IEnumerable<string> pDependsOnTables)
        {
            string vFromClause = string.Empty;

            List<string> vUniqueDependsOnTables = new List<string>();
            Dictionary<string, List<string>> vTableVariants = new Dictionary<string, List<string>>();
            if (mFilterNode != null)
            {
                foreach (string dependsOnTable in mFilterNode.DependsOnTables)
                {
                    string vVariant = string.Empty;

                    // Upper-casing makes table names match case-insensitively. It also upper-cases
                    // the variant, which later becomes part of an alias and a LOG column name.
                    string laDependsOnTable = dependsOnTable.ToUpperInvariant();
                    // Only the first two parts of the split are used, so any text after a second
                    // '~' is ignored.
                    if (laDependsOnTable.Contains("~"))
                    {
                        string[] vParts = laDependsOnTable.Split('~');
                        laDependsOnTable = vParts[0];
                        vVariant = vParts[1];
                    }

                    // Duplicate tables and variants are dropped, so repeating a token never
                    // produces a repeated join or alias.
                    if (!vUniqueDependsOnTables.Contains(laDependsOnTable))
                        vUniqueDependsOnTables.Add(laDependsOnTable);

                    if (vVariant != string.Empty)
                    {
                        if (!vTableVariants.ContainsKey(laDependsOnTable))
                        {
                            vTableVariants.Add(laDependsOnTable, new List<string>());
                        }
                        if (!vTableVariants[laDependsOnTable].Contains(vVariant))
                        {
                            vTableVariants[laDependsOnTable].Add(vVariant);
                        }
                    }
                }
            }

            if (pDependsOnTables != null)
            {
                foreach (string dependsOnTable in pDependsOnTables)
                {
                    string vVariant = string.Empty;

                    string laDependsOnTable = dependsOnTable.ToUpperInvariant();
                    if (laDependsOnTable.Contains("~"))
                    {
                        string[] vParts = laDependsOnTable.Split('~');
                        laDependsOnTable = vParts[0];
                        vVariant = vParts[1];
                    }

                    if (!vUniqueDependsOnTables.Contains(laDependsOnTable))
                        vUniqueDependsOnTables.Add(laDependsOnTable);

                    if (vVariant != string.Empty)
                    {
                        if (!vTableVariants.ContainsKey(laDependsOnTable))
                        {
                            vTableVariants.Add(laDependsOnTable, new List<string>());
                        }
                        if (!vTableVariants[laDependsOnTable].Contains(vVariant))
                        {
                            vTableVariants[laDependsOnTable].Add(vVariant);
                        }
                    }
                }
            }

            // Joins are appended in dependency order: AIRCRAFTTYPES joins on AIRCRAFT, and
            // MANUFACTURERS and AIRCRAFTGROUPS join on AIRCRAFTTYPES. For that reason each earlier
            // condition also lists the tables that need it. Asking only for MANUFACTURERS still
            // yields AIRCRAFT, AIRCRAFTTYPES and MANUFACTURERS joins.
            if (vUniqueDependsOnTables.Contains("AIRCRAFT") || vUniqueDependsOnTables.Contains("AIRCRAFTTYPES") || vUniqueDependsOnTables.Contains("MANUFACTURERS") || vUniqueDependsOnTables.Contains("AIRCRAFTGROUPS") || vUniqueDependsOnTables.Contains("AIRCRAFTAIRLINES"))
                vFromClause += " LEFT JOIN AIRCRAFT ON LOG.ACREG=AIRCRAFT.AIRCRAFTID";
            if (vUniqueDependsOnTables.Contains("AIRCRAFTTYPES") || vUniqueDependsOnTables.Contains("MANUFACTURERS") || vUniqueDependsOnTables.Contains("AIRCRAFTGROUPS"))
                vFromClause += " LEFT JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID";
            if (vUniqueDependsOnTables.Contains("MANUFACTURERS"))
                vFromClause += " LEFT JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID";
            if (vUniqueDependsOnTables.Contains("AIRCRAFTGROUPS"))
                vFromClause += " LEFT JOIN AIRCRAFTGROUPS ON AIRCRAFTTYPES.GROUPID=AIRCRAFTGROUPS.GROUPID";
            if (vUniqueDependsOnTables.Contains("AIRCRAFTAIRLINES"))
                vFromClause += " LEFT JOIN TEXTLOOKUP AIRCRAFTAIRLINES ON AIRCRAFT.AIRLINE=AIRCRAFTAIRLINES.TEXTLOOKUPID";
            // PERSONS is joined once per variant and only when a variant exists, so a bare
            // "PERSONS" token adds no join. For variant PIC this emits " LEFT JOIN PERSONS
            // PERSONS__PIC ON LOG.PIC=PERSONS__PIC.XID".
            if (vUniqueDependsOnTables.Contains("PERSONS") && vTableVariants.ContainsKey("PERSONS"))
            {
                foreach (string vVariant in vTableVariants["PERSONS"])
                {
                    vFromClause += " LEFT JOIN PERSONS " + "PERSONS__" + vVariant + " ON LOG." + vVariant + "=" + "PERSONS__" + vVariant + ".XID";
                }
            }
            // TEXTLOOKUP works like PERSONS: one aliased join per variant, keyed on the LOG column
            // of the same name, and nothing for a bare token.
            if (vUniqueDependsOnTables.Contains("TEXTLOOKUP") && vTableVariants.ContainsKey("TEXTLOOKUP"))
            {
                foreach (string vVariant in vTableVariants["TEXTLOOKUP"])
                {
                    vFromClause += " LEFT JOIN TEXTLOOKUP " + "TEXTLOOKUP__" + vVariant + " ON LOG." + vVariant + "=" + "TEXTLOOKUP__" + vVariant + ".TEXTLOOKUPID";
                }
            }

            // The joins were collected first, so the base table is prefixed here. With no
            // dependencies the result is just "FROM [LOG]".
            vFromClause = "FROM [LOG]" + vFromClause;

            return vFromClause;
        }
        /// <summary>
        /// Returns the filter's FROM and WHERE text separated by a newline, for callers that write
        /// their own SELECT. The overload adds extra tables to join.
        /// </summary>
        public string GetFromWhere()
        {
            return FromClause() + Environment.NewLine + this.WhereClause;
        }
        public string GetFromWhere(IEnumerable<string> pDependsOnTables)
        {
            return FromClause(pDependsOnTables) + Environment.NewLine + this.WhereClause;
        }

        /// <summary>
        /// Log entries whose ACREG matches no aircraft come out of the LEFT JOIN as nulls. IFNULL
        /// folds them into one row with AIRCRAFTID 0 and an empty REGISTRATION.
        /// </summary>
        public CSGenericRecordList GetDistinctAircraftRegistrations()
        {
            return CSDatabase.RunQuery("SELECT DISTINCT IFNULL(AIRCRAFT.AIRCRAFTID, 0) AIRCRAFTID, IFNULL(AIRCRAFT.REGISTRATION, '') REGISTRATION " + Environment.NewLine +
                FromClause(new string[] { "AIRCRAFT" }) + Environment.NewLine +
                this.WhereClause + Environment.NewLine +
                "ORDER BY IFNULL(AIRCRAFT.REGISTRATION, '')");
        }
        /// <summary>
        /// Requesting MANUFACTURERS pulls in the AIRCRAFT and AIRCRAFTTYPES joins through
        /// FromClause's chain. Unmatched entries show as MANUFACTURERID 0 with an empty name.
        /// </summary>
        public CSGenericRecordList GetDistinctAircraftManufacturers()
        {
            return CSDatabase.RunQuery("SELECT DISTINCT IFNULL(MANUFACTURERS.MANUFACTURERID, 0) MANUFACTURERID, IFNULL(MANUFACTURERS.MANUFACTURER, '') MANUFACTURER " + Environment.NewLine +
                FromClause(new string[] { "MANUFACTURERS" }) + Environment.NewLine +
                this.WhereClause + Environment.NewLine +
                "ORDER BY IFNULL(MANUFACTURERS.MANUFACTURER,'')");
        }
        /// <summary>
        /// Reports, for each configured characteristic field, whether the filtered entries'
        /// aircraft have it set. A field gets a Present=true record when any row holds 1, and also
        /// a Present=false record when, in addition, some row holds 0. A field whose rows are all 0
        /// yields nothing.
        /// </summary>
        public CSGenericRecordList GetAircraftCharacteristicVariants(List<string> pExcept = null)
        {
            CSGenericRecordList vData = new CSGenericRecordList();
            CSGenericRecordList vCharacteristics = CSDatabase.RunQuery("SELECT AIRCRAFT.* " + Environment.NewLine +
                FromClause(new string[] { "AIRCRAFT" }) + Environment.NewLine +
                this.WhereClause);
            // FieldNameFlatList and DisplayNameFlatList are read by the same index, so they must
            // be parallel and equally long.
            if (AircraftCharacteristicConfiguration.Instance.FieldNameFlatList != null)
            {
                for (int i = 0; i < AircraftCharacteristicConfiguration.Instance.FieldNameFlatList.Length; i++)
                {
                    string vFieldName = AircraftCharacteristicConfiguration.Instance.FieldNameFlatList[i];
                    string vDisplayName = AircraftCharacteristicConfiguration.Instance.DisplayNameFlatList[i];

                    // if a field was mentioned in the "except" list, don't include it
                    if (pExcept != null && pExcept.Contains(vFieldName))
                        continue;


                    // Fields with an empty display name are skipped. So are names in pExcept,
                    // which is matched case-sensitively.
                    if (vDisplayName != string.Empty)
                    {
                        // The value is read by the configured field name from the AIRCRAFT.* rows
                        // and converted to an int. Only 1 and 0 are counted.
                        if (vCharacteristics.Count(x => Convert.ToInt32(x[vFieldName]) == 1) > 0)
                        {
                            CSGenericRecord vTag = new CSGenericRecord();
                            vTag.Add("FieldName", vFieldName);
                            vTag.Add("DisplayName", vDisplayName);
                            vTag.Add("Present", true);
                            vData.Add(vTag);
                            if (vCharacteristics.Count(x => Convert.ToInt32(x[vFieldName]) == 0) > 0)
                            {
                                vTag = new CSGenericRecord();
                                vTag.Add("FieldName", vFieldName);
                                vTag.Add("DisplayName", vDisplayName);
                                vTag.Add("Present", false);
                                vData.Add(vTag);
                            }
                        }
                    }
                }
            }

            return vData;
        }
        /// <summary>
        /// Each inner list names aircraft characteristic fields. A combination is returned, as its
        /// display label and sorted field list, when at least one filtered row has every one of its
        /// fields true. A null pCombinations, or one with no usable entries, returns an empty list
        /// without querying.
        /// </summary>
        public List<Tuple<string, List<string>>> GetAircraftCharacteristicCombinations(List<List<string>> pCombinations)
        {
            List<Tuple<string, List<string>>> vData = new List<Tuple<string, List<string>>>();

            var config = AircraftCharacteristicConfiguration.Instance;

            // all fields defined on the aircraft table that could potentially be shown
            HashSet<string> vAllKnownFields = new HashSet<string>(
                config.FieldNameFlatList.Select(x => x.ToUpperInvariant())
                );

            // Once normalized, two combinations with the same sorted fields collapse to the first
            // one seen. For example, ["HUD","GPS"] after ["gps"," Hud",""] is dropped, and the
            // label built from the first combination is kept.
            List<Tuple<string, List<string>>> vMaps = new List<Tuple<string, List<string>>>(); // each map: (display name, field list)
            if (pCombinations != null)
            {
                foreach (IList<string> vCombination in pCombinations)
                {
                    if (vCombination == null)
                        continue;

                    // 1. force upper
                    // 2. discard empties and dupes
                    // 3. discard unknown

                    HashSet<string> vInvolvedFields = new HashSet<string>();
                    List<string> vInvolvedDisplayNames = new List<string>();
                    foreach (string rifo in vCombination)
                    {
                        // Entries are trimmed and upper-cased. Null, empty, repeated, and
                        // unconfigured names are skipped. Display names keep input order for the
                        // label, while the field list itself is sorted.
                        string vFieldName = (rifo ?? string.Empty).Trim().ToUpperInvariant();
                        if (vFieldName == string.Empty)
                            // empty
                            continue;
                        if (vInvolvedFields.Contains(vFieldName))
                            // dupe
                            continue;

                        if (!vAllKnownFields.Contains(vFieldName))
                            // unknown
                            continue;

                        vInvolvedFields.Add(vFieldName);
                        vInvolvedDisplayNames.Add(config.GetDisplayNameForFieldName(vFieldName));
                    }

                    if (vInvolvedFields.Count > 0)
                        vMaps.Add(
                            new Tuple<string, List<string>>(
                                string.Join(" ", vInvolvedDisplayNames),
                                vInvolvedFields.OrderBy(x=>x).ToList()
                            )
                        );
                }

                //weed out dupes
                vMaps = vMaps.GroupBy(x => string.Join(" ", x.Item2), (x, y) => y.First()).ToList();
            }

            // One query fetches the union of fields used by all kept combinations. Each
            // combination is then tested in memory against those rows.
            if (vMaps.Count > 0)
            {

                // get the distinct list of involved fields in all the considered combinations
                string[] vDistinctInvolvedFields = vMaps.SelectMany(x => x.Item2).Distinct().OrderBy(x=>x).ToArray();

                CSGenericRecordList vRows = CSDatabase.RunQuery("SELECT " + Environment.NewLine +
                    String.Join(", ", vDistinctInvolvedFields.Select(x=>string.Format("AIRCRAFT.{0}", x))) + Environment.NewLine +
                    FromClause(new string[] { "AIRCRAFT" }) + Environment.NewLine +
                    this.WhereClause);

                // keep each combination that at least one row fully matches
                foreach (Tuple<string, List<string>> vSingleResultCandidate in vMaps)
                {
                    // Each column is interpreted with Convert.ToBoolean, and a combination needs
                    // all of its fields true in the same row.
                    if (vRows.Any(x => vSingleResultCandidate.Item2.All(y => Convert.ToBoolean(x[y]))))
                        vData.Add(vSingleResultCandidate);

                }
            }
            return vData;
        }
        /// <summary>
        /// MANUFACTURERS is listed alongside AIRCRAFTTYPES so both name columns resolve. The
        /// AIRCRAFT join is added implicitly, and missing values fold to 0 or an empty string.
        /// </summary>
        public CSGenericRecordList GetDistinctAircraftTypes()
        {
            return CSDatabase.RunQuery("SELECT DISTINCT IFNULL(AIRCRAFTTYPES.AIRCRAFTTYPEID, 0) AIRCRAFTTYPEID, IFNULL(AIRCRAFTTYPES.ABBREVIATION, '') ABBREVIATION, IFNULL(AIRCRAFTTYPES.MODEL, '') MODEL, IFNULL(MANUFACTURERS.MANUFACTURERID, 0) MANUFACTURERID, IFNULL(MANUFACTURERS.MANUFACTURER, '') MANUFACTURER  " + Environment.NewLine +
                FromClause(new string[] { "AIRCRAFTTYPES", "MANUFACTURERS" }) + Environment.NewLine +
                this.WhereClause + Environment.NewLine +
                "ORDER BY IFNULL(MANUFACTURERS.MANUFACTURER, ''), IFNULL(AIRCRAFTTYPES.MODEL, ''), IFNULL(AIRCRAFTTYPES.ABBREVIATION, '')");
        }
        /// <summary>
        /// AIRCRAFTGROUPS is joined through AIRCRAFT and AIRCRAFTTYPES. An entry with no group
        /// contributes GROUPID 0 and an empty GROUPNAME.
        /// </summary>
        public CSGenericRecordList GetDistinctAircraftGroups()
        {
            return CSDatabase.RunQuery("SELECT DISTINCT IFNULL(AIRCRAFTGROUPS.GROUPID, 0) GROUPID, IFNULL(AIRCRAFTGROUPS.GROUPNAME, '') GROUPNAME " + Environment.NewLine +
                FromClause(new string[] { "AIRCRAFTGROUPS" }) + Environment.NewLine +
                this.WhereClause + Environment.NewLine +
                "ORDER BY IFNULL(AIRCRAFTGROUPS.GROUPNAME, '')");
        }
        /// <summary>
        /// pFieldName is the LOG column holding a person id, and it becomes both the alias suffix
        /// and the join key. A name that is null or not purely word characters returns an empty
        /// list without querying.
        /// </summary>
        public CSGenericRecordList GetDistinctPeople(string pFieldName)
        {
            if (pFieldName == null || !mIdentifierRegex.IsMatch(pFieldName))
                return new CSGenericRecordList();

            return CSDatabase.RunQuery("SELECT DISTINCT PERSONS__" + pFieldName + ".XID, LTRIM(RTRIM(IFNULL(PERSONS__" + pFieldName + ".PERSONFIRSTNAME,''))) PERSONFIRSTNAME, LTRIM(RTRIM(IFNULL(PERSONS__" + pFieldName + ".PERSONLASTNAME,''))) PERSONLASTNAME, LTRIM(RTRIM(IFNULL(PERSONS__" + pFieldName + ".TRANSFEREDNAME,''))) TRANSFEREDNAME " + Environment.NewLine +
                FromClause(new string[] { "PERSONS~" + pFieldName }) + Environment.NewLine +
                this.WhereClause + Environment.NewLine +
                "ORDER BY LTRIM(RTRIM(IFNULL(PERSONS__" + pFieldName + ".PERSONLASTNAME,''))),LTRIM(RTRIM(IFNULL(PERSONS__" + pFieldName + ".PERSONFIRSTNAME,'')))");
        }
        /// <summary>
        /// Only three field names map to an option type, compared case-sensitively. Any other name
        /// returns an empty list without a query.
        /// </summary>
        public CSGenericRecordList GetDistinctFieldOptions(string pFieldName)
        {
            CSGenericRecordList vData;

            List<StringAndInteger> vOptionList;
            string vType = string.Empty;
            switch (pFieldName)
            {
                case "HOLDERSOPERATINGCAPACITY":
                    vType = "HOPCAPACITY";
                    break;
                case "LAUNCHTYPE":
                    vType = "LAUNCHTYPE";
                    break;
                case "HANDLINGROLE":
                    vType = "HANDLINGROLE";
                    break;
                default:
                    break;
            }

            // Collects the distinct integer values the filtered entries use in pFieldName, then
            // asks FieldOption for the matching options. Each option becomes a
            // FIELDVALUE/FIELDOPTION record.
            if (vType != string.Empty)
            {
                HashSet<int> vUsedInLogEntries = new HashSet<int>();
                CSGenericRecordList vRows = CSDatabase.RunQuery("SELECT DISTINCT [LOG].[" + pFieldName + "] " + Environment.NewLine +
                    FromClause() + Environment.NewLine +
                    this.WhereClause);

                foreach (CSGenericRecord iRec in vRows)
                {
                    vUsedInLogEntries.Add(Convert.ToInt32(iRec[pFieldName]));
                }

                vOptionList = DataModels.FieldOption.GetOptionListForTypeAndValues(vType, vUsedInLogEntries);

                vData = new CSGenericRecordList();
                if (vOptionList != null)
                {
                    foreach (StringAndInteger iOption in vOptionList)
                    {
                        CSGenericRecord vTag = new CSGenericRecord();
                        vTag.Add("FIELDVALUE", iOption.IntegerValue);
                        vTag.Add("FIELDOPTION", iOption.StringValue);
                        vData.Add(vTag);
                    }
                }
            }
            else
            {
                vData = new CSGenericRecordList();
            }

            return vData;
        }
        /// <summary>
        /// Same guard as GetDistinctPeople. The name selects a TEXTLOOKUP alias joined on the LOG
        /// column of that name, and missing lookups fold to TEXTLOOKUPID 0 with empty text.
        /// </summary>
        public CSGenericRecordList GetDistinctTexts(string pFieldName)
        {
            if (pFieldName == null || !mIdentifierRegex.IsMatch(pFieldName))
                return new CSGenericRecordList();

            return CSDatabase.RunQuery("SELECT DISTINCT IFNULL(TEXTLOOKUP__" + pFieldName + ".TEXTLOOKUPID, 0) TEXTLOOKUPID, IFNULL(TEXTLOOKUP__" + pFieldName + ".THETEXT, '') THETEXT " + Environment.NewLine +
                FromClause(new string[] { "TEXTLOOKUP~" + pFieldName }) + Environment.NewLine +
                this.WhereClause + Environment.NewLine +
                "ORDER BY LOWER(THETEXT)");
        }
        /// <summary>
        /// AIRCRAFTAIRLINES is the TEXTLOOKUP alias joined on AIRCRAFT.AIRLINE. Results are ordered
        /// by lower-cased text.
        /// </summary>
        public CSGenericRecordList GetDistinctAircraftAirlines()
        {
            return CSDatabase.RunQuery("SELECT DISTINCT IFNULL(AIRCRAFTAIRLINES.TEXTLOOKUPID, 0) TEXTLOOKUPID, IFNULL(AIRCRAFTAIRLINES.THETEXT, '') THETEXT " + Environment.NewLine +
                FromClause(new string[] { "AIRCRAFTAIRLINES" }) + Environment.NewLine +
                this.WhereClause + Environment.NewLine +
                "ORDER BY LOWER(THETEXT)");
        }
        /// <summary>
        /// The filter is applied as a subquery of LOG.XID values, and IAP rows are linked to it by
        /// XID. That lists each approach type used by the filtered entries once.
        /// </summary>
        public CSGenericRecordList GetDistinctIapTypes()
        {
            return CSDatabase.RunQuery("SELECT DISTINCT IAPTypes.IAPTypeId, IAPTypes.IAPType, IAPTypes.PNPVis " + Environment.NewLine +
                "FROM IAP INNER JOIN IAPTypes ON IAP.IAPTypeId=IAPTypes.IAPTypeId " + Environment.NewLine +
                "WHERE IAP.XID IN (SELECT LOG.XID " + Environment.NewLine +
                FromClause() + Environment.NewLine +
                this.WhereClause + Environment.NewLine +
                ") " + Environment.NewLine +
                "ORDER BY IAPTypes.IAPType");
        }
        /// <returns>Item1: IAPTYPEID; Item2: Field name; Item3: Display name</returns>
        public List<Tuple<int?, string, string>> GetDistinctIapTypesWithFlags()
        {
            List<Tuple<int?, string, string>> vData = new List<Tuple<int?, string, string>>();

            // {0} is a slot placed before the IAP.XID test so that an extra condition ending in
            // AND can be inserted. FROM and WHERE are rendered only once for all the queries
            // below.
            string vSqTemplate = "SELECT DISTINCT IAPTypes.IAPTypeId, IAPTypes.IAPType " + Environment.NewLine +
                "FROM IAP INNER JOIN IAPTypes ON IAP.IAPTypeId=IAPTypes.IAPTypeId " + Environment.NewLine +
                "WHERE {0} IAP.XID IN (SELECT LOG.XID " + Environment.NewLine +
                    FromClause() + Environment.NewLine +
                    this.WhereClause + Environment.NewLine +
                ") " + Environment.NewLine;

            // The first pass fills the slot with nothing and yields the plain types, with an empty
            // field name. A non-numeric IAPTYPEID becomes a null id.
            foreach (CSGenericRecord iRec in CSDatabase.RunQuery(string.Format(vSqTemplate, string.Empty)))
            {
                int vIntVal;
                int? v = null;
                if (int.TryParse(iRec["IAPTYPEID"].ToString(), out vIntVal))
                    v = vIntVal;

                vData.Add(Tuple.Create(v, string.Empty, iRec["IAPTYPE"].ToString()));
            }

            // The two arrays are parallel, 15 entries each. Each field name, prefixed with IS, is
            // an IAP column tested for 1.
            string[] vFlagFieldNames = new string[] { "AUTOLAND", "MISSEDAPPROACH", "GOAROUND", "CIRCLING", "PRM", "EFVS", "HANDFLOWN", "COUPLED", "FLIGHTDIRECTOR", "VERTICALGUIDANCE", "LNAVCOUPLEDONLY", "PILOTMONITORING", "AUTOTHROTTLE", "FLS", "FINALAPPROACH" };
            string[] vFlagFriendlyNames = new string[] { "Autoland", "Missed Approach", "Go Around", "Circling", "PRM", "EFVS", "Hand-Flown", "Coupled", "Flight Director", "Vertical Guidance", "LNAV Coupled Only", "Pilot Monitoring", "Autothrottle", "FLS", "Final Approach" };
            for (int i = 0; i <= vFlagFieldNames.Length - 1; i++)
            {
                string vFlagFieldName = vFlagFieldNames[i];
                string vFlagFriendlyName = vFlagFriendlyNames[i];
                string vFlagCondition = "IS" + vFlagFieldNames[i];
                // For AUTOLAND the inserted text is "IAP.ISAUTOLAND=1 AND", giving one query per
                // flag.
                CSGenericRecordList vRows = CSDatabase.RunQuery(string.Format(vSqTemplate, "IAP." + vFlagCondition + "=1 AND" + Environment.NewLine));

                bool vFlagMatched = false;
                foreach (CSGenericRecord iRec in vRows)
                {
                    vFlagMatched = true;

                    int vIntVal;
                    int? v = null;
                    if (int.TryParse(iRec["IAPTYPEID"].ToString(), out vIntVal))
                        v = vIntVal;

                    vData.Add(Tuple.Create(v, vFlagFieldName, iRec["IAPTYPE"]?.ToString() + " " + vFlagFriendlyName));
                }

                // When any type matched the flag, a generic entry with a null id and the bare
                // friendly name is added as well. So "ILS Autoland" and "Autoland" can both
                // appear.
                if (vFlagMatched)
                    vData.Add(Tuple.Create<int?, string, string>(null, vFlagFieldName, vFlagFriendlyName));
            }

            // The final list is sorted by display name only, so plain types, type-plus-flag
            // entries and generic flags interleave alphabetically.
            vData = vData.OrderBy(x => x.Item3).ToList();
            return vData;
        }
        /// <summary>
        /// pFieldNames must not be null. Pure word-character names are qualified as [LOG].[name];
        /// other entries pass through as written. For example, ["DATE","AIRCRAFT.REGISTRATION"]
        /// gives "[LOG].[DATE],AIRCRAFT.REGISTRATION", so pDependsOnTables must name any joined
        /// table those entries use.
        /// </summary>
        public CSGenericRecordList GetDataTable(string[] pFieldNames, IEnumerable<string> pDependsOnTables = null, bool pDescending = false)
        {
            System.Text.RegularExpressions.Regex vRegex = new System.Text.RegularExpressions.Regex(@"^\w+$", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string vColumnList = string.Empty;

            foreach (string iFieldName in pFieldNames)
            {
                string sDisplay = iFieldName;
                if (vRegex.IsMatch(sDisplay))
                {
                    sDisplay = "[LOG]." + "[" + sDisplay + "]";
                }

                vColumnList += (vColumnList == string.Empty ? "" : ",") + sDisplay;
            }

            // Rows are ordered by the clause configured on Flight, placed after the WHERE text.
            CSGenericRecordList vRows = CSDatabase.RunQuery(new StringBuilder().AppendLine("SELECT")
                .AppendLine(vColumnList)
                .AppendLine(FromClause(pDependsOnTables))
                .AppendLine(this.WhereClause)
                .AppendLine(Dallatix.Core.DataModels.Flight.ConfiguredOrderByClauseSql)
                .ToString());

            // Descending order is produced by reversing the fetched rows in memory, so the SQL
            // ordering stays the configured one.
            if (!pDescending)
                return vRows;

            CSGenericRecordList vReversed = new CSGenericRecordList();
            foreach (CSGenericRecord iRec in Enumerable.Reverse<CSGenericRecord>(vRows))
                vReversed.Add(iRec);
            return vReversed;
        }
    }
}
