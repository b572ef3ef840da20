/*
 * Base class for report generators that supplies what a concrete generator shares. It fills
 * ReportOptions with picker lists of logo and signature images. It builds maps from airline names
 * to logos and from signature record ids to file locations, and it lists the fields a report may
 * show. GetReportDataAsync builds one SQL SELECT from the chosen display fields, adds the
 * FROM/WHERE clause a FilterEvaluator produces for the given filter and the configured ORDER BY,
 * and runs it on a worker thread. AggregatePriorTotals then sums the total-bearing columns over a
 * set of rows, reading each value through a ReportValueProvider.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using Dallatix.Core.Ralrevia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TinyIoC;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public abstract class ReportGenerator
    {


        #region properties

        /// <summary>
        /// PopulateImages writes its lists into this object, so it must be assigned before that
        /// method is called.
        /// </summary>
        public ReportOptions ReportOptions { get; set; }

        #endregion properties

        /// <summary>
        /// Concrete generators produce the finished report as a string from the given options.
        /// </summary>
        public abstract Task<string> GenerateAsync(GeneratorOptions generatorOptions);

        /// <summary>
        /// loads the report settings for the report.
        /// </summary>
        /// <returns>actual <see cref="Task"/> object</returns>
        public abstract Task LoadReportSettingsAsync();

        /// <summary>
        /// stores the report settings for the report. Report settings must be loaded before by calling <see cref="LoadReportSettingsAsync()"/>
        /// </summary>
        /// <returns>actual <see cref="Task"/> object.</returns>
        public abstract Task StoreReportSettingsAsync(GeneratorOptions generatorOptions);

        public abstract IEnumerable<OptionDescriptor> GetOptionsDescriptors();

        public abstract ReportOptions UpdateReportOptionsFromJson(string json);



        /// <summary>
        /// Fills ReportOptions.Logos and ReportOptions.Signatures with (UniqueName, Description)
        /// pairs of EtcPhoto records tagged REPORT_LOGO or SIGNATURE; records with a blank
        /// description are left out of both lists.
        /// </summary>
        public void PopulateImages()
        {


            var logos = (from e in CSObject<EtcPhoto, int>.List("UsageTag = 'REPORT_LOGO'") where !string.IsNullOrWhiteSpace(e.Description) select e).Select(e => new Tuple<string, string>(e.UniqueName, e.Description)).ToList();
            // Index 0 is always the "None" choice with an empty key and index 1 the built-in
            // Dallatix logo; the user-tagged logos follow after them.
            logos.InsertRange(0, new[] { new Tuple<string, string>(string.Empty, "None"), new Tuple<string, string>("DALLATIX", "Dallatix") });
           
            ReportOptions.Logos = logos;


            var signatures = (from e in CSObject<EtcPhoto, int>.List("UsageTag = 'SIGNATURE'") where !string.IsNullOrWhiteSpace(e.Description) select e).Select(e => new Tuple<string, string>(e.UniqueName, e.Description)).ToList();
            // Only a "None" entry with an empty key is put in front here; the signature list has
            // no built-in entry.
            signatures.Insert(0, new Tuple<string, string>(string.Empty, "None"));
            ReportOptions.Signatures = signatures;
            
        }



        /// <summary>
        /// Matches the field name against the first tuple element ignoring case and returns its
        /// flag, so "remarks" finds ("REMARKS", true) and gives true; First throws
        /// InvalidOperationException when nothing matches, so the name must be present.
        /// </summary>
        protected bool IsFieldChecked(IEnumerable<(string, bool)> fieldsSettings, string fieldName)
        {
            return fieldsSettings.First(s => s.Item1.ToUpperInvariant() == fieldName.ToUpperInvariant()).Item2;


        }

        /// <summary>
        /// Same lookup as the tuple overload, but it matches on Caption and returns Selected; a
        /// caption missing from fieldsSettings also throws.
        /// </summary>
        protected bool IsFieldChecked(IEnumerable<DisplayFieldConfiguration> fieldsSettings, DisplayFieldConfiguration field )
        {

            return fieldsSettings.First(s => s.Caption.ToUpperInvariant() == field.Caption.ToUpperInvariant()).Selected;


        }

        /// <summary>
        /// Maps each airline name found for the current logbook filter to the logo RalreviaHelper
        /// returns for it, keyed by the upper-case name.
        /// </summary>
        protected Dictionary<string, string> GetAirlineLogosContainer()
        {

            var configuredFieldNames = Flight.GetLogFields()
                                             .Select(x => x.FieldName);

            var filterEval = new FilterEvaluator(LogbookFilter.Instance.FilterNode);

            var airlinesFromAircraft = filterEval.GetDistinctAircraftAirlines()
                                                 .Select(x => ((Dictionary<string, object>)x)["THETEXT"].ToString());
            // Airline texts from the log itself are only read when the configured log fields
            // include one named AIRLINE; otherwise only the aircraft airlines are used.
            IEnumerable<string> airlinesFromLog = 
                configuredFieldNames.Any(x => "AIRLINE" == x)
                    ? filterEval.GetDistinctTexts("AIRLINE").Select(x => ((Dictionary<string, object>)x)["THETEXT"].ToString())
                    : new string[0];

            // Names are trimmed and upper-cased before Distinct, so " abc" and "ABC" become one
            // key; an empty name becomes "(NOT SPECIFIED)", which is also the key its logo is
            // stored under.
            var airlines = airlinesFromAircraft.Concat(airlinesFromLog)
                                                 .Select(x => x.Trim().ToUpperInvariant())
                                                .Distinct()
                                                .OrderBy(x => x)
                                                .Select(x => x == string.Empty ? "(not specified)".ToUpperInvariant() : x)
                                                .ToArray();

            var airlinelogos = new Dictionary<string, string>();
            foreach (var airline in airlines)
            {
                var logo = RalreviaHelper.AirlineCompanyLogos.ForName(airline);
                airlinelogos[airline.ToUpperInvariant()] = logo;
            }
            
            return airlinelogos;
        }
        /// <summary>
        /// Maps the XID of each signature record in LOGDOCUMENTS and LOGPHOTOS to the user file
        /// location of its unique name, resolved through the ApplicationData registered in the
        /// TinyIoC container. Both result sets go into one list, so when an XID occurs in both
        /// tables the LOGPHOTOS row, added second, overwrites the earlier entry.
        /// </summary>
        protected Dictionary<int, string> GetSignaturesContainer()
        {
            var signaturesContainer = new Dictionary<int, string>();
            var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            var logDocumentResult = new CSGenericRecordList();
            var query = CSDatabase.RunQuery("SELECT XID, UNIQUENAME FROM LOGDOCUMENTS WHERE USAGETAG='SIGNATURE'");
            logDocumentResult.AddRange(query);
            var query2 = CSDatabase.RunQuery("SELECT XID, UNIQUENAME FROM LOGPHOTOS WHERE USAGETAG='SIGNATURE'");
            logDocumentResult.AddRange(query2);
            foreach( var signature in logDocumentResult)
            {
                var row = (Dictionary<string, object>)signature;
                var xid = Convert.ToInt32(row["XID"]);
                var uniqueName = Convert.ToString(row["UNIQUENAME"]);
                var fileLocation = applicationData.GetUserFileLocationForUniqueName(uniqueName);
                signaturesContainer[xid] = fileLocation;
            }

            return signaturesContainer;
        }
        /// <summary>
        /// returns a list of <see cref="LogFieldConfiguration"/> which represents the possible (so non user defined) fields, which can be used in reports.
        /// </summary>
        /// <returns>list of <see cref="LogFieldConfiguration"/></returns>
        public List<LogFieldConfiguration> GetAvailableCustomFields()
        {
            var logFileds = Flight.GetLogFields(null, true);
            var ignoredTYpes = new HashSet<string> { "ACTYPE", "ACREGISTRATION", "AIRPORT", "ROUTEVIA" };
            var usableUserFields = new List<LogFieldConfiguration>();
            foreach (var fd in logFileds)
            {
                // A field is dropped only when both its caption and its section are blank; one of
                // the two being set is enough to keep it.
                if (string.IsNullOrWhiteSpace(fd.Caption) && string.IsNullOrWhiteSpace(fd.Section))
                {

                    continue;
                }

                // These type names are excluded whatever the caption; the comparison is exact, so
                // the case must match.
                if (ignoredTYpes.Contains(fd.TypeName))
                {
                    continue;
                }


                usableUserFields.Add(fd);
            }

            return usableUserFields;
        }


        /// <summary>
        /// returns all available field names, for the report based on <see cref="LogbookConfiguration.FlightFieldConfigurationList"/> and <paramref name="customFieldNames"/>.
        /// </summary>
        /// <param name="customFieldNames">custom, already defined field names, which should be injected.</param>
        /// <returns>list of string of available field names.</returns>
        public List<String> GetAvailableInputFieldNames(IEnumerable<string> customFieldNames = null)
        {
            // Null becomes an empty sequence and blank names are removed before merging, so this
            // argument never adds an empty or whitespace name.
            customFieldNames = (customFieldNames ?? new List<String>()).Where(x => !string.IsNullOrWhiteSpace(x));

            var fieldNames = LogbookConfiguration.Instance.FlightFieldConfigurationList.Select(f => f.FieldName)
                .ToList();
            fieldNames.AddRange(customFieldNames);
            // Distinct keeps the first occurrence, so configured fields stay in their configured
            // order and a custom name equal to a configured one is not repeated; XID is added
            // after this step as the last entry.
            var totalFieldNames = fieldNames.Distinct().ToList();
            totalFieldNames.Add("XID");
            return totalFieldNames;
        }


        /// <summary>
        /// Builds and runs one SELECT for the given filter and display fields on a thread-pool
        /// thread, so the caller is not blocked by the query. Each record carries XID and
        /// CATCLASSPARADE first, then the optional columns, then one or more columns per display
        /// field.
        /// </summary>
        public async Task<CSGenericRecordList> GetReportDataAsync(FilterNode pFilter, IEnumerable<DisplayFieldConfiguration> fieldSettings)
        {
            return await Task.Run(() =>
            {
                var sql = new StringBuilder();

                sql.AppendLine("SELECT");
                sql.Append("LOG.XID, LOG.CATCLASSPARADE");
                if (!LogbookConfiguration.Instance.IsLoggingTotalFlightTime)
                    sql.Append(",LOG.TOTALFLIGHTTIME");
                if (!LogbookConfiguration.Instance.IsLoggingBlockDuration)
                    sql.Append(",LOG.BLOCKDURATION");
                // A DUTYDURATION field selects DUTYPERIODID as well, in its own branch below.
                if (LogbookConfiguration.Instance.IsLoggingDutyStartFinish)
                    sql.Append(",LOG.DUTYPERIODID");

                foreach (var fieldConfiguration in fieldSettings)
                {
                    //Skip RouteVia, which is just a "marker".
                    if (fieldConfiguration.FieldName == "ROUTEVIA")
                    {
                        continue;
                    }
                    // ETCTEXT, like ROUTEVIA, adds no column.
                    if (fieldConfiguration.FieldName == "ETCTEXT")
                    {
                        continue;
                    }

                    // The comma is written before each column, so every field must add a column
                    // (an unparsable IAP type adds a 0 column).
                    sql.AppendLine(",");

                    if (FlightTimeHelper.IsCategoryField(fieldConfiguration.FieldName))
                    {
                        // Example: FAACAT___ASEL gives className ASEL, so the column FAACAT___ASEL
                        // holds TotalFlightTime for rows whose CatClassParade contains ASEL and 0
                        // for all others, and summing it gives the time per class.
                        var className = fieldConfiguration.FieldName.Replace("FAACAT___", "");
                        sql.AppendFormat(
                            "CASE WHEN LOG.CatClassParade LIKE '%{0}%' THEN LOG.TotalFlightTime ELSE 0 END AS [{1}]",
                            EscapeSqlLiteral(className), EscapeSqlIdentifier(fieldConfiguration.FieldName));
                    }

                    else if (fieldConfiguration.FieldName.ToUpperInvariant() == "DUTYDURATION")
                    {
                        // This branch adds two columns, the duty duration and its duty period id.
                        sql.Append("LOG.DUTYDURATION, LOG.DUTYPERIODID");
                    }
                    else if (fieldConfiguration.FieldName.ToUpperInvariant().StartsWith("NB_LAUNCHES"))
                    {
                        // Example: NB_LAUNCHES_3 becomes _3 and then 3, giving a column that is 1
                        // for rows with LAUNCHTYPE 3 and 0 otherwise; plain NB_LAUNCHES leaves an
                        // empty suffix and counts every row. Replace works on the name as written,
                        // while the StartsWith test ignores case.
                        var launchType = fieldConfiguration.FieldName.Replace("NB_LAUNCHES", "");
                        launchType = launchType.Replace("_", "")
                            .Trim();

                        if (launchType == string.Empty)
                        {
                            sql.Append("1 as [NB_LAUNCHES]");
                        }
                        else
                        {
                            var launchTypeIndex = 0;
                            if (!int.TryParse(launchType, out launchTypeIndex))
                            {
                                // A suffix that is not a number selects launch type 0.
                                launchTypeIndex = 0;
                            }
                            sql.AppendFormat("CASE LOG.LAUNCHTYPE WHEN {0} THEN 1 ELSE 0 END AS [{1}]", launchTypeIndex, EscapeSqlIdentifier(fieldConfiguration.FieldName));

                        }
                    }
                    else if (fieldConfiguration.FieldName.ToUpperInvariant() == "ANYTAKEOFFS")
                    {
                        sql.Append("LOG.DAYTAKEOFFS+LOG.NIGHTTAKEOFFS AS [ANYTAKEOFFS]");
                    }
                    else if (fieldConfiguration.FieldName.ToUpperInvariant() == "ANYLANDINGS")
                    {
                        sql.Append("LOG.DAYLANDINGS+LOG.NIGHTLANDINGS AS [ANYLANDINGS]");
                    }
                    else if (fieldConfiguration.FieldName.ToUpperInvariant() == "NB_FLIGHTS")
                    {
                        // A constant 1 per row lets a sum over the column count flights.
                        sql.Append("1 AS [NB_FLIGHTS]");
                    }
                    else if (fieldConfiguration.FieldName.ToUpperInvariant().StartsWith("NB_IAP_OF_TYPE_"))
                    {
                        // Example: NB_IAP_OF_TYPE_7 yields the number of IAP rows linked to the
                        // flight's XID with IAPTypeId 7.
                        var iapTypeCheck = fieldConfiguration.FieldName.Substring("NB_IAP_OF_TYPE_".Length);
                        var iapIdCheck = 0;
                        if (int.TryParse(iapTypeCheck, out iapIdCheck))
                        {
                            sql.AppendFormat("(SELECT count(*) FROM IAP WHERE IAP.XID=[LOG].XID AND IAP.IAPTypeId={0}) as [{1}]",
                                iapIdCheck, EscapeSqlIdentifier(fieldConfiguration.FieldName));
                        }
                        else
                        {
                            sql.AppendFormat("0 as [{0}]", EscapeSqlIdentifier(fieldConfiguration.FieldName));
                        }

                    }
                    else
                    {
                        // Any other field is read directly from the LOG column of the same name.
                        sql.AppendFormat("LOG.[{0}]", EscapeSqlIdentifier(fieldConfiguration.FieldName));
                    }

                }

                sql.AppendLine();

                FilterEvaluator filterEval = new FilterEvaluator(pFilter);
                // The FROM and WHERE clauses come from a FilterEvaluator built on pFilter, and the
                // ORDER BY from the flight configuration, so this method decides only the column
                // list.
                sql.Append(filterEval.GetFromWhere());

                sql.AppendLine();

                sql.Append(Flight.ConfiguredOrderByClauseSql);
                sql.AppendLine();

                CSGenericRecordList result = CSDatabase.RunQuery(sql.ToString());

                return result;

            });

        }

        /// <summary>
        /// Doubles closing brackets so a field name stays inside its [ ] quoting: a]b becomes a]]b,
        /// and null gives an empty string.
        /// </summary>
        private static string EscapeSqlIdentifier(string name)
        {
            return (name ?? string.Empty).Replace("]", "]]");
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL string: it's becomes it''s, and null
        /// gives an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }


        /// <summary>
        /// Returns one slot per column, in column order, holding the running total for columns with
        /// HasTotals set; other slots stay null, as do slots of field types not handled below. With
        /// null rows the array comes back unfilled, and with no columns it is empty.
        /// </summary>
        protected object[] AggregatePriorTotals(
            ReportValueProvider fieldProvider,
            IEnumerable<Dictionary<string, object>> dataRows,
            IEnumerable<FieldConfiguration> columns)
        {
            var columnConfigs = columns?.ToArray() ?? Array.Empty<FieldConfiguration>();
            var totals = new object[columnConfigs.Length];

            if (dataRows == null || columnConfigs.Length == 0)
            {
                return totals;
            }

            foreach (var rowCollection in dataRows)
            {
                for (var i = 0; i < columnConfigs.Length; i++)
                {
                    var col = columnConfigs[i];
                    if (!col.HasTotals)
                    {
                        continue;
                    }

                    var value = fieldProvider.GetValue(rowCollection, col.FieldName);

                    switch (col.FieldType)
                    {
                        case "POSINTEGER":
                            // FlightNumber is not summed in the aggregate row
                            if (col.FieldName != "FLIGHTNUMBER")
                            {
                                // A null slot counts as 0 on first use, so the first row starts
                                // the sum: values 3 and 4 give 7. Convert.ToInt32 turns a null
                                // value into 0.
                                totals[i] = (totals[i] as int? ?? 0) + Convert.ToInt32(value);
                            }
                            break;
                        case "FLIGHTTIME":
                        case "FLIGHTHOUR":
                        case "FLIGHTMINUTE":
                        case "MONEY":
                            // Time and money columns sum as doubles, for example 1.5 + 0.25 =
                            // 1.75.
                            totals[i] = (totals[i] as double? ?? 0.0) + Convert.ToDouble(value);
                            break;
                        case "DISTANCE":
                            // Only FLIGHTDISTANCE sums as a double; other distance columns sum as
                            // int.
                            if (col.FieldName == "FLIGHTDISTANCE")
                            {
                                totals[i] = (totals[i] as double? ?? 0.0) + Convert.ToDouble(value);
                            }
                            else
                            {
                                totals[i] = (totals[i] as int? ?? 0) + Convert.ToInt32(value);
                            }
                            break;
                        case "COMBINEDFLIGHTTIME":
                            // Values that are not a Tuple<double, double> are skipped, and a row
                            // with both actual and simulated time 0 leaves the slot unchanged.
                            // Rows (1.5, 0), (0, 0) and (2.0, 1.0) give (3.5, 1.0); if every row
                            // is (0, 0) the slot stays null.
                            if (value is Tuple<double, double> timeTuple)
                            {
                                var actualTime = timeTuple.Item1;
                                var simTime = timeTuple.Item2;
                                if (actualTime != 0 || simTime != 0)
                                {
                                    if (totals[i] is Tuple<double, double> tTuple)
                                    {
                                        actualTime += tTuple.Item1;
                                        simTime += tTuple.Item2;
                                    }
                                    totals[i] = Tuple.Create(actualTime, simTime);
                                }
                            }
                            break;
                    }
                }
            }
            return totals;
        }



    }
}
