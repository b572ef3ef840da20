/*
 * Serves aircraft lookups and creation against two databases: the default one holding AIRCRAFT,
 * AIRCRAFTTYPES and MANUFACTURERS, and the MASTER_AIRCRAFT context holding the Published* tables.
 * The two suggestion methods run SQL and add summary columns to each returned record:
 * characteristic lists and counts, a validation flag, a model abbreviation and logo URLs. They
 * then strip the raw characteristic columns and wrap the rows in view models, either by
 * registration or grouped by manufacturer and model for an airline. The create methods turn DTOs
 * into AircraftType and Aircraft records through fluent builders, saving a new type before the
 * aircraft that refers to it. A per-user setting holds a comma-separated list of suppressed
 * message names, which the two message methods read and extend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Concurrent;
using Vici.CoolStorage;
using Vici.Core;
using Dallatix.Core.ViewModels.MasterAircraft;
using Dallatix.Core.DataModels;
using Dallatix.Core.Dtos.MasterAircraft;
using Dallatix.Core.Ralrevia;
using static Dallatix.Core.Ralrevia.RalreviaHelper;

namespace Dallatix.Core.Services
{
    /// <summary>
    /// Aircraft database read / update / create / delete operations
    /// 
    /// Create and update operations involve manipulation of rows in the following tables:
    /// - AIRCRAFT
    /// - AIRCRAFTTYPES
    /// - MANUFACTURERS
    /// 
    /// Read operations (for suggestions) involve the three above mentionned tables plus:
    /// - TextLookup (AIRLINES also works)
    /// </summary>
    public class AircraftService
    {
        /// <summary>
        /// Normalizes the name by trimming and upper-casing, so ' abc ' and 'ABC' are treated
        /// alike. The message is returned even when it is suppressed, with the flag set so the
        /// caller decides whether to show it. An empty or null name skips both lookups and yields
        /// an empty value that is not suppressed.
        /// </summary>
        public static AircraftMessageViewModel GetMessageIfNotSuppressed(string messageName)
        {
            messageName = (messageName ?? String.Empty).Trim().ToUpperInvariant();

            string messageValue = String.Empty;
            bool isSuppressed = false;
            if (messageName != String.Empty)
            {
                // Each stored entry is matched after the same trim and upper-casing, so a stored '
                // abc ,def' suppresses ABC, but a partial name such as AB matches nothing.
                isSuppressed = Setting.GetUserSettingLongString("AIRCRAFT_ADD_NEW_SUPPRESSED_MESSAGES", String.Empty)
                    .Split(',')
                    .Select(x => (x ?? String.Empty).Trim().ToUpperInvariant())
                    .Any(x => x == messageName);
                // The text constant is looked up whether or not the message is suppressed;
                // String.Empty is the fallback when no constant carries this name.
                messageValue = RalreviaHelper.TextConstants.GetTextConstByName(messageName, String.Empty);
            }

            return new AircraftMessageViewModel(messageName, messageValue, isSuppressed);
        }

        /// <summary>
        /// Adds the normalized name to the user's suppressed list, at most once.
        /// </summary>
        public static void SetMessageSuppressed(string messageName)
        {
            messageName = (messageName ?? String.Empty).Trim().ToUpperInvariant();

            // Some validation 
            if (messageName != String.Empty && messageName.Length <= 50 && !messageName.Contains(","))
            {
                // Names are rejected when empty, longer than 50 characters or containing a comma,
                // because the comma separates entries in the stored setting and would split one
                // name into two. Building a set from the stored value drops blank entries and
                // duplicates.
                HashSet<string> messageNames = new HashSet<string>(
                    Setting.GetUserSettingLongString("AIRCRAFT_ADD_NEW_SUPPRESSED_MESSAGES", String.Empty)
                    .Split(',')
                    .Select(x => (x ?? String.Empty).Trim().ToUpperInvariant())
                    .Where(x => x != String.Empty)
                );

                // The setting is rewritten only when the name is new, and then from the cleaned
                // set. For example, a stored ' abc,,abc' plus the new name DEF is written back as
                // ABC and DEF joined by a comma.
                if (!messageNames.Contains(messageName))
                {
                    messageNames.Add(messageName);
                    Setting.SetUserSettingLongString("AIRCRAFT_ADD_NEW_SUPPRESSED_MESSAGES", String.Join(",", messageNames));
                }
            }
        }

        /// <summary>
        /// Matches any character other than an uppercase ASCII letter or digit. It is applied to
        /// upper-cased registrations so that forms differing only in separators, such as 'F-ABCD'
        /// and 'F ABCD', both reduce to 'FABCD'; letters outside A–Z are removed as well.
        /// </summary>
        private static Regex rxNonLettersDigits = new Regex("[^A-Z0-9]", RegexOptions.Compiled);
 
        /// <summary>
        /// Retrieves a list of aircraft candidate suggestions, based on <paramref name="registration"/> provided
        /// </summary>
        /// <param name="registration">Aircraft Registration</param>
        /// <returns><see cref="AircraftSuggestionsViewModel"/> containing aircraft suggestions</returns>
        public static AircraftSuggestionsViewModel GetSuggestionForRegistration(string registration)
        {
            // The same normalized registration is the parameter of both queries and is echoed in
            // the result. The SQL comparison is a plain equality, so a stored registration written
            // with different separators is not found.
            registration = (registration ?? String.Empty).Trim().ToUpperInvariant();

            AircraftCharacteristicConfiguration config = AircraftCharacteristicConfiguration.Instance;
            Dictionary<string, string> acFieldAndDisplayNames = config.DisplayNameByFieldName;
            // Fields whose name starts with IS___CUSTOM, in any case, are left out of the
            // MASTER_AIRCRAFT query, which reads these columns from PublishedAircraftTypes. The
            // local query uses every configured field from AIRCRAFT.
            Dictionary<string, string> lowFeeFieldAndDisplayNames = acFieldAndDisplayNames
                .Where(x => !x.Key.ToUpperInvariant().StartsWith("IS___CUSTOM"))
                .ToDictionary(x => x.Key, x => x.Value);

            AircraftCharacteristicValidator validator = AircraftCharacteristicValidator.Instance;

            // Populate the suggestion from the database; each item in the list is a full DataRow
            // containing fields from AIRCRAFT and AIRCRAFTTYPES
            Manufacturer.ManufacturerComparer.GetInstance(false);

            // Each configured characteristic field is selected as its own AIRCRAFT column, so the
            // loop below can read it by field name from every record. Text columns are trimmed and
            // null-coalesced to empty strings. The airline join is a LEFT JOIN, so an aircraft
            // without a matching TextLookup row still appears, with an empty AirlineName.
            string sqlQuery = new StringBuilder()
                .AppendLine("SELECT")
                .AppendLine("AIRCRAFT.AIRCRAFTID,")
                .AppendLine("trim(IFNULL(AIRCRAFT.Registration,'')) Registration,")
                .AppendLine("trim(IFNULL(MANUFACTURERS.Manufacturer,'')) Manufacturer,")
                .AppendLine("trim(IFNULL(AIRCRAFTTYPES.MODEL,'')) MODEL,")
                .AppendLine("trim(IFNULL(AircraftTypes.ABBREVIATION,'')) ABBREVIATION,")
                .AppendLine("trim(IFNULL(TextLookup.TheText,'')) AirlineName,")
                .AppendLine(String.Join(",", acFieldAndDisplayNames.Keys.Select(x => "AIRCRAFT." + x)))
                .AppendLine("FROM AIRCRAFT")
                .AppendLine("INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID")
                .AppendLine("INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID")
                .AppendLine("LEFT JOIN TextLookup ON AIRCRAFT.AIRLINE=TextLookup.TextLookupID")
                .AppendLine("WHERE AIRCRAFT.REGISTRATION=@Registration")
                .AppendLine("ORDER BY Manufacturer, Model, Registration")
                .ToString();
            // The registration is passed as a bound parameter rather than concatenated into the
            // SQL text.
            CSGenericRecordList dt = CSDatabase.RunQuery(sqlQuery, "@Registration", registration);
            // Appends the ModelAbbreviation column to every record; GetSuggestionsForAirlineName
            // reads this column by name for its grouping.
            Aircraft.AppendModelAbbreviationColumn(dt);

            foreach (CSGenericRecord dr in dt)
            {
                // A characteristic counts as present when its column converts to true. Example:
                // with three configured fields where only X and Y are true, with display names Dx
                // and Dy, the record gets 'X,Y', 'Dx, Dy', the configuration's description for X
                // and Y, and NbCharacteristics 2. With none true, it gets two empty strings and 0.
                KeyValuePair<string, string>[] thisAcCharacteristics =
                   acFieldAndDisplayNames
                   .Where(x => Convert.ToBoolean(dr[x.Key]))
                   .ToArray();

                dr["CommaSeparatedCharacteristics"] =
                     String.Join(",", thisAcCharacteristics.Select(x => x.Key));
                dr["DisplayableCharacteristics"] =
                     String.Join(", ", thisAcCharacteristics.Select(x => x.Value));
                dr["DescriptionBasedOnCharacteristics"] =
                     config.GetDescriptionBasedOnCharacteristics(thisAcCharacteristics.Select(x => x.Key));
                dr["NbCharacteristics"] = thisAcCharacteristics.Length;
            }

            // Adds the HasValidationWarnings flag. Here, flagged records are still returned;
            // GetSuggestionsForAirlineName drops them instead.
            validator.AppendHasValidationWarningsColumn(dt);

            Country.AppendFlagColumnBasedOnRegistration(dt);

            // Logos are shown unless the setting reads NO after trimming and upper-casing; a
            // missing setting defaults to YES.
            if (Setting.GetSettingValue("AIRLINEFIELDSHOWLOGO", "YES").ToUpperInvariant().Trim() != "NO")
            {
                // Use the user DB for getting the logo URLs
                AirlineCompanyLogos.AppendAirlineLogoUrlColumn(dt, AirlineCompanyLogos.LogoVariants.S127x32);
                AirlineCompanyLogos.AppendManufacturerLogoUrlColumn(dt, AirlineCompanyLogos.LogoVariants.S127x32);
            }
            else
            {
                // Empty logo columns keep the record shape the same as in the logo branch, so
                // AirlineLogoUrl and ManufacturerLogoUrl exist here too.
                dt.ForEach(x => x.Add("AirlineLogoUrl", string.Empty));
                dt.ForEach(x => x.Add("ManufacturerLogoUrl", string.Empty));
            }

            // Remove these columns (and other unwanted characteristics columns) before return to WS
            foreach (string fieldName in acFieldAndDisplayNames.Keys)
            {
                // Runs after every step above that reads the rows. Only the derived summary
                // columns stand in for the raw characteristic fields in the output.
                dt.ForEach(x => x.Remove(fieldName));
            }

            // Ok - case 2, against MASTER_AIRCRAFT ----------------------------------------------------------

            List<AircraftSourceViewModel> masterAircraftSources = new List<AircraftSourceViewModel>();

            // Uses the same column shape as the local query, plus PublishedAircraftSourceId for
            // grouping. AIRCRAFTID is fixed at 0 because these records do not come from the local
            // AIRCRAFT table. The operator join is an INNER JOIN, so a published aircraft with no
            // matching PublishedOperators row is not returned.
            sqlQuery = new StringBuilder()
                .AppendLine("SELECT")
                .AppendLine("0 AIRCRAFTID,")
                .AppendLine("PublishedAircraft.PublishedAircraftSourceId,")
                .AppendLine("trim(IFNULL(PublishedAircraft.AircraftRegistration,'')) Registration,")
                .AppendLine("trim(IFNULL(PublishedManufacturers.Manufacturer,'')) Manufacturer,")
                .AppendLine("trim(IFNULL(PublishedAircraftTypes.MODEL,'')) MODEL,")
                .AppendLine("trim(IFNULL(PublishedAircraftTypes.ABBREVIATION,'')) ABBREVIATION,")
                .AppendLine("trim(IFNULL(PublishedOperators.OperatorName,'')) AirlineName,")
                .AppendLine(String.Join(",", lowFeeFieldAndDisplayNames.Keys.Select(x => "PublishedAircraftTypes." + x)))
                .AppendLine("FROM PublishedAircraft")
                .AppendLine("INNER JOIN PublishedAircraftTypes ON PublishedAircraft.PublishedAircraftTypeId=PublishedAircraftTypes.ID")
                .AppendLine("INNER JOIN PublishedManufacturers ON PublishedAircraftTypes.PublishedManufacturerId=PublishedManufacturers.ID")
                .AppendLine("INNER JOIN PublishedOperators ON PublishedAircraft.PublishedOperatorId=PublishedOperators.ID")
                .AppendLine("WHERE PublishedAircraft.AircraftRegistration=@Registration")
                .AppendLine("ORDER BY Manufacturer, Model, Registration")
                .ToString();

            // Runs against the MASTER_AIRCRAFT context, not the default database used for the
            // first query.
            CSGenericRecordList dtMasterAircraft = CSDatabase.Context["MASTER_AIRCRAFT"].RunQuery(sqlQuery, "@Registration", registration);
            // The master records get the same ModelAbbreviation column as the local ones.
            Aircraft.AppendModelAbbreviationColumn(dtMasterAircraft);

            foreach (CSGenericRecord dr in dtMasterAircraft)
            {
                // Builds the same characteristic summary as for local rows, but only over the
                // non-custom fields this query selected.
                KeyValuePair<string, string>[] thisAcCharacteristics =
                    lowFeeFieldAndDisplayNames
                    .Where(x => Convert.ToBoolean(dr[x.Key]))
                    .ToArray();

                dr["CommaSeparatedCharacteristics"] =
                     String.Join(",", thisAcCharacteristics.Select(x => x.Key));
                dr["DisplayableCharacteristics"] =
                     String.Join(", ", thisAcCharacteristics.Select(x => x.Value));
                dr["DescriptionBasedOnCharacteristics"] =
                     config.GetDescriptionBasedOnCharacteristics(thisAcCharacteristics.Select(x => x.Key));
                dr["NbCharacteristics"] = thisAcCharacteristics.Length;
            }

            // Flagged master records are kept as well, with the flag set.
            validator.AppendHasValidationWarningsColumn(dtMasterAircraft);

            Country.AppendFlagColumnBasedOnRegistration(dtMasterAircraft);

            if (Setting.GetSettingValue("AIRLINEFIELDSHOWLOGO", "YES").ToUpperInvariant().Trim() != "NO")
            {
                // Use the user DB for getting the logo URLs
                AirlineCompanyLogos.AppendAirlineLogoUrlColumn(dtMasterAircraft, AirlineCompanyLogos.LogoVariants.S127x32);
                AirlineCompanyLogos.AppendManufacturerLogoUrlColumn(dtMasterAircraft, AirlineCompanyLogos.LogoVariants.S127x32);
            }
            else
            {
                dtMasterAircraft.ForEach(x => x.Add("AirlineLogoUrl", string.Empty));
                dtMasterAircraft.ForEach(x => x.Add("ManufacturerLogoUrl", string.Empty));
            }

            // Remove these columns (and other unwanted characteristics columns) before return to WS
            foreach (string fieldName in lowFeeFieldAndDisplayNames.Keys)
            {
                dtMasterAircraft.ForEach(x => x.Remove(fieldName));
            }


            // Group the MASTER_AIRCRAFT rows by their published source

            for (int i = 0; i <= dtMasterAircraft.Count - 1; i++)
            {
                // Each master record is attached to the source it came from. A source entry is
                // created the first time its ID is met, so the sources table is queried once per
                // distinct source rather than once per record.
                CSGenericRecord dr = dtMasterAircraft[i];

                // The record's source ID forms the key; for example, source 7 gives
                // 'national_registry_7'.
                string thisSourceName = string.Format("national_registry_{0}", dr["PUBLISHEDAIRCRAFTSOURCEID"]);
                // If aircraftsource not yet added to list; add it
                if (!masterAircraftSources.Any(x => x.Name == thisSourceName))
                {
                    // Fetches the display data for that source. The name shown is built from the
                    // country or region and the source name, joined by ' - '.
                    sqlQuery = "SELECT ID, CountryRegionName, Name, DisplayRank FROM PublishedAircraftSources WHERE ID=@ID";
                    foreach (CSGenericRecord dr2 in CSDatabase.Context["MASTER_AIRCRAFT"].RunQuery(sqlQuery,
                        "@ID", Convert.ToInt32(dr["PUBLISHEDAIRCRAFTSOURCEID"]))
                    )
                    {
                        masterAircraftSources.Add(new AircraftSourceViewModel(thisSourceName,
                            AircraftSourceViewModel.FormatDisplayName(Convert.ToString(dr2["COUNTRYREGIONNAME"]), Convert.ToString(dr2["NAME"]), " - "),
                            Convert.ToInt32(dr2["DISPLAYRANK"])));
                    }
                }

                // When the source lookup returned no row, no entry exists for this key and the
                // record is left out of the result.
                if (masterAircraftSources.Any(x => x.Name == thisSourceName))
                {
                    masterAircraftSources.Single(x => x.Name == thisSourceName).SuggestionList.Add(
                        new AircraftSuggestionItemViewModel(dr)
                        );
                }

            }


            // Local suggestions keep the SQL order of manufacturer, model and registration. Master
            // sources are ordered by DisplayRank, and each source keeps its records in SQL order.
            return new AircraftSuggestionsViewModel(
                registration,
                dt.Select(x => new AircraftSuggestionItemViewModel(x)).ToArray(),
                masterAircraftSources.OrderBy(x => x.DisplayRank).ToArray()
            );
        }

        /// <summary>
        /// Creates one aircraft per registration with the given type and airline, skipping
        /// registrations already present. A type ID of 0 creates nothing.
        /// </summary>
        public static void CreateAircraftBatch(string[] pRegistrations, int pAircraftTypeId, string pAirlineName)
        {
            if (pAircraftTypeId != 0)
            {
                // The type is read once and shared by every aircraft in the batch.
                AircraftType aircraftType = AircraftType.ReadSafe(pAircraftTypeId);
                foreach (string thisRegistration in pRegistrations)
                {
                    // Currently we only match registration exact, in the same database :
                    if (Aircraft.GetAircraftIdByRegistration(thisRegistration) == 0)
                    {
                        // Only a registration with no existing aircraft ID, meaning the lookup
                        // returned 0, gets a new record. Default values are populated before the
                        // With calls set registration, type and airline.
                        Aircraft aircraft = Aircraft.New()
                            .PopulateDefaultValues()
                            .WithRegistration(thisRegistration)
                            .WithAircraftType(aircraftType)
                            .WithAirline(pAirlineName);
                        aircraft.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves a list of aircraft candidate suggestions, with standardized registration censoring
        /// </summary>
        /// <param name="pAirlineName">Airline name</param>
        /// <returns><see cref="AirlineSuggestionsViewModel"/> containing aircraft suggestions</returns>
        public static AirlineSuggestionsViewModel GetSuggestionsForAirlineName(string pAirlineName)
        {
            // Finds the published operators matching the airline name, then builds a manufacturer
            // > model > aircraft tree from their MASTER_AIRCRAFT records. An empty name, or one
            // that matches no operator, returns the view model with an empty manufacturer list.
            // The name is echoed back exactly as passed in.
            string airlineNameUpperCased = (pAirlineName ?? string.Empty).Trim().ToUpperInvariant();

            // Below we grab PublishedOperators.ID
            string airlineBaseName = string.Empty;
            string canonicalName = string.Empty;
            string airlineLogoUrl = string.Empty;
            List<int> matchingPublishedOperatorIds = new List<int>();
            List<ManufacturerViewModel> manufacturers = new List<ManufacturerViewModel>();

            if (airlineNameUpperCased != string.Empty)
            {
                // AIRLINE_ID ---------------------------------------
                airlineBaseName = AirlineCompanyLogos.CalculateAirlineCompanyLogoBaseName(airlineNameUpperCased, string.Empty);
                airlineLogoUrl = AirlineCompanyLogos.ForName(airlineNameUpperCased, String.Empty);
                // The logo path is converted to a file URL only when a logo was found.
                airlineLogoUrl = airlineLogoUrl != String.Empty ? airlineLogoUrl.ToFileUrl() : String.Empty;

                // All operators except ID 0 are loaded and filtered in memory, because matching
                // relies on the C# base-name function rather than on SQL.
                string sqlQuery = new StringBuilder()
                    .AppendLine("SELECT PublishedOperators.ID, PublishedOperators.OperatorName AirlineName")
                    .AppendLine("FROM PublishedOperators")
                    .AppendLine("WHERE PublishedOperators.ID<>0")
                    .AppendLine("ORDER BY PublishedOperators.OperatorName")
                    .ToString();
                CSGenericRecordList dt = CSDatabase.Context["MASTER_AIRCRAFT"].RunQuery(sqlQuery);

                // ForAll runs the predicate on several threads at once, so matching IDs are
                // gathered in a ConcurrentBag. Their order is not fixed, which does not affect the
                // result because the IDs only feed an IN list whose query sorts its own output.
                ConcurrentBag<int> concurentBag = new ConcurrentBag<int>();
                // When a logo base name can be computed, matching uses it: the input and every
                // operator name are reduced with the same function and compared.
                if (airlineBaseName != string.Empty)
                {
                    // Get the query candidate output object from database
                    canonicalName = AirlineCompanyLogos.GetCanonicalNameForBaseName(airlineBaseName);

                    // Find all airline name matches
                    dt.AsParallel().ForAll(e =>
                    {
                        // Example: if two spellings of one operator reduce to the same base name
                        // as the input, both operator IDs are collected.
                        if (AirlineCompanyLogos.CalculateAirlineCompanyLogoBaseName(e["AirlineName"].ToString().Trim(), string.Empty)
                            == airlineBaseName)
                        {
                            concurentBag.Add(Convert.ToInt32(e["ID"]));
                        }
                    });
                }
                else
                {
                    // Find all airline name matches
                    string airlineNameUpperCased2 = airlineNameUpperCased.ToUpperInvariant();
                    // Without a base name, an operator matches only when its trimmed, upper-cased
                    // name equals the normalized input exactly.
                    dt.AsParallel().ForAll(e =>
                    {
                        if (e["AirlineName"].ToString().Trim().ToUpperInvariant() == airlineNameUpperCased2)
                        {
                            concurentBag.Add(Convert.ToInt32(e["ID"]));
                        }
                    });
                }

                matchingPublishedOperatorIds = concurentBag.ToList();
            }

            // Everything below runs only when at least one operator matched.
            if (matchingPublishedOperatorIds.Count > 0)
            {
                // With the airline ID and logo in hand, create output tree

                // Up until now, only consider characteristics that appear on CL / WA / WF Dallatix Application
                // Ignore "custom / foreign" characteristics and let the web application do that.
                AircraftCharacteristicConfiguration config = AircraftCharacteristicConfiguration.Instance;
                Dictionary<string, string> lowFeeFieldAndDisplayNames = config.DisplayNameByFieldName
                    .Where(x => !x.Key.ToUpperInvariant().StartsWith("IS___CUSTOM"))
                    .ToDictionary(x => x.Key, x => x.Value);


                AircraftCharacteristicValidator validator = AircraftCharacteristicValidator.Instance;

                // Get the data from DB ----------------------------------------------------

                // Populate the suggestion from the database; each item in the list is a full DataRow
                // containing fields from the published aircraft tables

                string matchingAirlineIdCommaSeparated = string.Join(", ", matchingPublishedOperatorIds.Select(x => x.ToString()));
                // The operator IDs are integers read from the database, so the IN list built from
                // them contains only digits, commas and spaces, for example '12, 40'. Field names
                // are bracketed in this query, unlike in GetSuggestionForRegistration.
                string sqlQuery = new StringBuilder()
                    .AppendLine("SELECT")
                    .AppendLine("0 AIRCRAFTID,")
                    .AppendLine("trim(IFNULL(PublishedAircraft.AircraftRegistration,'')) Registration,")
                    .AppendLine("trim(IFNULL(PublishedManufacturers.Manufacturer,'')) Manufacturer,")
                    .AppendLine("trim(IFNULL(PublishedAircraftTypes.MODEL,'')) MODEL,")
                    .AppendLine("trim(IFNULL(PublishedAircraftTypes.ABBREVIATION,'')) ABBREVIATION,")
                    .AppendLine("trim(IFNULL(PublishedOperators.OperatorName,'')) AirlineName,")
                    .AppendLine(String.Join(",", lowFeeFieldAndDisplayNames.Keys.Select(x => "PublishedAircraftTypes.[" + x + "]")))
                    .AppendLine("FROM PublishedAircraft")
                    .AppendLine("INNER JOIN PublishedAircraftTypes ON PublishedAircraft.PublishedAircraftTypeId=PublishedAircraftTypes.ID")
                    .AppendLine("INNER JOIN PublishedManufacturers ON PublishedAircraftTypes.PublishedManufacturerId=PublishedManufacturers.ID")
                    .AppendLine("INNER JOIN PublishedOperators ON PublishedAircraft.PublishedOperatorId=PublishedOperators.ID")
                    .AppendLine("WHERE PublishedAircraft.PublishedOperatorId IN (" + matchingAirlineIdCommaSeparated + ")")
                    .AppendLine("ORDER BY Manufacturer, Model, Registration")
                    .ToString();

                // Records come back ordered by manufacturer, model and registration. This order
                // decides which duplicate registration is kept when two have equal characteristic
                // counts.
                CSGenericRecordList dtAircraft = CSDatabase.Context["MASTER_AIRCRAFT"].RunQuery(sqlQuery);
                Aircraft.AppendModelAbbreviationColumn(dtAircraft);

                // Loop over candidates and add "NbCharacteristics", "DescriptionBasedOnCharacteristics", ...
                validator.AppendHasValidationWarningsColumn(dtAircraft);

                // Maps a registration reduced to letters and digits to the index of the record
                // currently chosen for it. Only the indexes stored here reach the output tree.
                Dictionary<string, int> registrationsAlreadySeen = new Dictionary<string, int>();

                for (int i = 0; i <= dtAircraft.Count - 1; i++)
                {
                    CSGenericRecord candidateDataRow = dtAircraft[i];

                    // Records with validation warnings are skipped entirely and never enter the
                    // tree.
                    if (!Convert.ToBoolean(candidateDataRow["HasValidationWarnings"]))
                    {
                        KeyValuePair<string, string>[] thisAcCharacteristics =
                            lowFeeFieldAndDisplayNames
                            .Where(x => Convert.ToBoolean(candidateDataRow[x.Key]))
                            .ToArray();

                        // Separators are stripped, so 'F-ABCD' and 'FABCD' count as the same
                        // aircraft. A registration with no letters or digits at all is skipped.
                        string thisRegistrationLettersDigitsOnly = rxNonLettersDigits
                            .Replace(candidateDataRow["Registration"].ToString().ToUpperInvariant(), String.Empty);


                        if (thisRegistrationLettersDigitsOnly != String.Empty)
                        {
                            bool isCandidate = false;
                            // A later record with the same reduced registration replaces the
                            // chosen one only when it has strictly more characteristics. Example:
                            // index 3 with 2 characteristics, then index 5 with 3, keeps 5; a
                            // third record at index 8 with 3 does not replace it. The comparison
                            // uses the NbCharacteristics written when the chosen record was
                            // accepted.
                            if (registrationsAlreadySeen.ContainsKey(thisRegistrationLettersDigitsOnly))
                            {
                                if (Convert.ToInt32(dtAircraft[registrationsAlreadySeen[thisRegistrationLettersDigitsOnly]]["NbCharacteristics"]) < thisAcCharacteristics.Length)
                                {
                                    isCandidate = true;
                                }
                            }
                            else
                            {
                                isCandidate = true;
                            }

                            if (isCandidate)
                            {
                                // Summary columns are written only on accepted records. Records
                                // that were replaced or skipped lack them, but they are no longer
                                // referenced by the dictionary.
                                candidateDataRow["CommaSeparatedCharacteristics"] =
                                     String.Join(",", thisAcCharacteristics.Select(x => x.Key));

                                candidateDataRow["DisplayableCharacteristics"] =
                                     String.Join(", ", thisAcCharacteristics.Select(x => x.Value));

                                candidateDataRow["DescriptionBasedOnCharacteristics"] =
                                     config.GetDescriptionBasedOnCharacteristics(thisAcCharacteristics.Select(x => x.Key));

                                candidateDataRow["NbCharacteristics"] = thisAcCharacteristics.Length;
                                // Storing the index overwrites any earlier choice for this
                                // registration, which drops that earlier record from the output.
                                registrationsAlreadySeen[thisRegistrationLettersDigitsOnly] = i;
                            }
                        }
                    }
                }

                // Remove these columns (and other unwanted characteristics columns) before return to WS
                foreach (string fieldName in lowFeeFieldAndDisplayNames.Keys)
                {
                    // Raw characteristic columns are removed from every record only after the
                    // duplicate pass has finished reading them.
                    dtAircraft.ForEach(x => x.Remove(fieldName));
                }

                // Rebuild >>>>
                var orderedManufacturerGroups =
                    registrationsAlreadySeen.Values.GroupBy(i => dtAircraft[i]["Manufacturer"].ToString().ToUpperInvariant(), i => i, (normalizedManufacturerName, indexes) =>
                        new
                        {
                            NormalizedManufacturerName = normalizedManufacturerName,
                            Indexes = indexes
                        })
                    .OrderBy(x => x.NormalizedManufacturerName).Select(x => x.Indexes).ToList();

                // Accepted indexes are grouped by upper-cased manufacturer and the groups are
                // sorted by that key, so spellings differing only in case share one group. The
                // displayed manufacturer name is taken from the group's first record.
                for (int i = 0; i <= orderedManufacturerGroups.Count - 1; i++)
                {
                    IEnumerable<int> dtRowIds = orderedManufacturerGroups[i];
                    string manufacturerName = dtAircraft[dtRowIds.First()]["Manufacturer"].ToString();

                    // Query the logo for URL preview - we can't use Logo object here
                    string manufacturerLogoUrl = AirlineCompanyLogos.ForName(manufacturerName, "MANUFACTURER");
                    // A manufacturer with no logo gets an empty URL.
                    manufacturerLogoUrl = manufacturerLogoUrl != String.Empty ? manufacturerLogoUrl.ToFileUrl() : String.Empty;

                    // Within a manufacturer, records are grouped again by upper-cased
                    // ModelAbbreviation and sorted by it. Model name, abbreviation and shown
                    // abbreviation all come from each group's first record, so records sharing a
                    // ModelAbbreviation but with different MODEL text appear under one model.
                    var orderedModelAbbreviationGroups =
                        dtRowIds.GroupBy(
                            j => dtAircraft[j]["ModelAbbreviation"].ToString().ToUpperInvariant(),
                            j => j,
                            (normalizedModelAbbreviation, indexes) => new
                            {
                                NormalizedModelAbbreviation = normalizedModelAbbreviation,
                                Indexes = indexes
                            })
                        .OrderBy(x => x.NormalizedModelAbbreviation).Select(x => x.Indexes).ToList();

                    List<ModelViewModel> models = new List<ModelViewModel>();
                    for (int j = 0; j <= orderedModelAbbreviationGroups.Count - 1; j++)
                    {
                        IEnumerable<int> jdtRowIds = orderedModelAbbreviationGroups[j];

                        string modelName = dtAircraft[jdtRowIds.First()]["MODEL"].ToString();
                        string modelAbbreviation = dtAircraft[jdtRowIds.First()]["ABBREVIATION"].ToString();
                        string modelAbbreviationShow = dtAircraft[jdtRowIds.First()]["ModelAbbreviation"].ToString();

                        // Aircraft within a model are sorted by upper-cased registration,
                        // independent of the SQL order.
                        var orderedCandidates = jdtRowIds.OrderBy(
                            k => dtAircraft[k]["Registration"].ToString().ToUpperInvariant()).ToList();

                        List<AircraftViewModel> candidates = new List<AircraftViewModel>();
                        for (int k = 0; k <= orderedCandidates.Count - 1; k++)
                        {
                            CSGenericRecord candidateDataRow = dtAircraft[orderedCandidates[k]];
                            candidates.Add(new AircraftViewModel(candidateDataRow));
                        }

                        ModelViewModel theModel = new ModelViewModel(
                                modelName,
                                modelAbbreviation,
                                modelAbbreviationShow,
                                candidates
                                );
                        models.Add(theModel);
                    }

                    // Each manufacturer is added once, in sorted order, with its models already
                    // built.
                    manufacturers.Add(new ManufacturerViewModel(
                        manufacturerName,
                        manufacturerLogoUrl,
                        models));
                }

                // Rebuild <<<<
            }

            // canonicalName and airlineLogoUrl stay empty when no base name or logo was found, and
            // manufacturers stays empty when nothing matched.
            return new AirlineSuggestionsViewModel(airlineBaseName, canonicalName, airlineLogoUrl, pAirlineName, manufacturers);
        }

        /// <summary>
        /// Creates one aircraft from a DTO, first creating a new aircraft type when no type ID is
        /// given. A null DTO, an empty registration, an unknown type ID or missing type fields
        /// result in nothing being saved.
        /// </summary>
        public static void CreateSingleAircraft(AircraftDto aircraftDto)
        {
            if (aircraftDto == null)
            {
                return;
            }

            AircraftCharacteristicConfiguration config = AircraftCharacteristicConfiguration.Instance;
            Dictionary<string, string> acFieldAndDisplayNames = config.DisplayNameByFieldName;

            // Characteristic names are upper-cased and trimmed, and kept only when they are keys
            // of the configured field map; for example, ' x , unknown' keeps just X when X is
            // configured. Unknown names are dropped silently, and the set removes duplicates.
            HashSet<string> checkedCharacteristics = new HashSet<string>(
                (aircraftDto.CommaSeparatedCharacteristics ?? String.Empty).Trim().ToUpperInvariant().Split(',')
                .Select(x => x.Trim())
                .Where(x => acFieldAndDisplayNames.ContainsKey(x))
            );

            AircraftType aircraftType = null;
            if (aircraftDto.Registration != String.Empty)
            {
                // A nonzero type ID must refer to an existing type. Otherwise aircraftType stays
                // null and no aircraft is saved; there is no fallback to creating a type.
                if (aircraftDto.AircraftTypeId != 0)
                {
                    if (AircraftType.ExistsAircraftTypeId(aircraftDto.AircraftTypeId))
                        aircraftType = AircraftType.ReadSafe(aircraftDto.AircraftTypeId);
                }
                else
                {
                    // With no type ID, a new type is created without looking for an existing type
                    // with the same manufacturer, model and abbreviation. All three fields must be
                    // non-empty, and the type is saved before the aircraft that refers to it.
                    if (aircraftDto.Manufacturer != string.Empty && aircraftDto.Model != string.Empty && aircraftDto.Abbreviation != string.Empty)
                    {
                        aircraftType = AircraftType.New().PopulateDefaultValues()
                            .WithManufacturer(aircraftDto.Manufacturer)
                            .WithModel(aircraftDto.Model)
                            .WithAbbreviation(aircraftDto.Abbreviation)
                            .WithCharacteristics(checkedCharacteristics);
                        aircraftType.Save();
                    }
                }

                if (aircraftType != null) // Ok to save the aircraft
                {
                    // The same characteristic set is applied to the aircraft as to any type
                    // created above.
                    Aircraft aircraft = Aircraft.New()
                        .PopulateDefaultValues()
                        .WithRegistration(aircraftDto.Registration)
                        .WithAircraftType(aircraftType)
                        .WithAirline(aircraftDto.AirlineName)
                        .WithCharacteristics(checkedCharacteristics);
                    aircraft.Save();
                }
            }
        }

        /// <summary>
        /// Creates an aircraft for each DTO, as CreateSingleAircraft does. When a type must be
        /// found from manufacturer, model and abbreviation, it can reuse an existing type according
        /// to pTryResolveAircraftType. It also remembers each type it resolves or creates, so later
        /// DTOs with the same fields share that type.
        /// </summary>
        public static void CreateMultipleAircraft(List<AircraftDto> pMultipleAircraftDtos, string pTryResolveAircraftType)
        {
            AircraftCharacteristicConfiguration config = AircraftCharacteristicConfiguration.Instance;
            Dictionary<string, string> acFieldAndDisplayNames = config.DisplayNameByFieldName;

            // The accepted modes are EXACT, PARTIAL and NO, in any case; anything else, including
            // null, means NO.
            string tryResolveAircraftType = (pTryResolveAircraftType ?? String.Empty).Trim().ToUpperInvariant();
            if (tryResolveAircraftType != "EXACT" && tryResolveAircraftType != "PARTIAL" && tryResolveAircraftType != "NO")
            {
                tryResolveAircraftType = "NO";
            }

            // Keyed by the upper-cased '#MANUFACTURER#MODEL#ABBREVIATION#' string and holding type
            // IDs only for the duration of this call. The # delimiters keep different splits
            // apart, so 'AB' plus 'C' and 'A' plus 'BC' give different keys.
            Dictionary<string, int> aircraftTypesAlreadyResolvedOrQueried = new Dictionary<string, int>();

            foreach (AircraftDto thisAircraftDto in pMultipleAircraftDtos)
            {
                // Applies the same characteristic filtering as CreateSingleAircraft, separately
                // for each DTO.
                HashSet<string> checkedCharacteristics = new HashSet<string>(
                    (thisAircraftDto.CommaSeparatedCharacteristics ?? String.Empty).Trim().ToUpperInvariant().Split(',')
                    .Select(x => x.Trim())
                    .Where(x => acFieldAndDisplayNames.ContainsKey(x))
                );

                AircraftType aircraftType = null;
                if (thisAircraftDto.Registration != String.Empty)
                {
                    // As in CreateSingleAircraft, an explicit type ID that does not exist leaves
                    // the DTO without a type, so it is skipped.
                    if (thisAircraftDto.AircraftTypeId != 0)
                    {
                        if (AircraftType.ExistsAircraftTypeId(thisAircraftDto.AircraftTypeId))
                        {
                            aircraftType = AircraftType.ReadSafe(thisAircraftDto.AircraftTypeId);
                        }
                    }
                    else
                    {
                        if (   thisAircraftDto.Manufacturer != string.Empty
                            && thisAircraftDto.Model != string.Empty
                            && thisAircraftDto.Abbreviation != string.Empty)
                        {
                            // Example: manufacturer 'mfr', model 'x1' and abbreviation 'x' give
                            // '#MFR#X1#X#'.
                            string alreadyExaminedType = string.Format("#{0}#{1}#{2}#",
                                thisAircraftDto.Manufacturer.ToUpperInvariant(),
                                thisAircraftDto.Model.ToUpperInvariant(),
                                thisAircraftDto.Abbreviation.ToUpperInvariant());

                            // A key already seen in this call is read back by its stored ID,
                            // skipping both resolution and creation.
                            if (aircraftTypesAlreadyResolvedOrQueried.ContainsKey(alreadyExaminedType))
                            {
                                aircraftType = AircraftType.ReadSafe(aircraftTypesAlreadyResolvedOrQueried[alreadyExaminedType]);
                            }
                            else
                            {
                                if (tryResolveAircraftType != "NO")
                                {
                                    // Item1 is the matched AIRCRAFTTYPES record and Item2 is a
                                    // flag that must be true in EXACT mode. PARTIAL accepts any
                                    // non-null result.
                                    Tuple<CSGenericRecord, bool> resolvedAircraftType =
                                        AircraftTypeService.TryResolveAircraftType(thisAircraftDto.Manufacturer,
                                        thisAircraftDto.Model, thisAircraftDto.Abbreviation, checkedCharacteristics);
                
                                    if (resolvedAircraftType != null)
                                    {
                                        if (tryResolveAircraftType == "PARTIAL"
                                            || (tryResolveAircraftType == "EXACT" && resolvedAircraftType.Item2)
                                        )
                                        {
                                            aircraftType = AircraftType.ReadSafe(Convert.ToInt32(resolvedAircraftType.Item1["AIRCRAFTTYPEID"]));
                                            // The resolved type's ID is cached, or 0 when the read
                                            // returned null.
                                            aircraftTypesAlreadyResolvedOrQueried[alreadyExaminedType] = 
                                                (aircraftType != null ?aircraftType.ID : 0);
                                        }
                                    }
                                }

                                // Reached when the mode is NO, nothing was resolved, or EXACT
                                // rejected a match. The new type is saved first so its ID can be
                                // cached and used by the aircraft.
                                if (aircraftType == null)
                                {
                                    aircraftType = AircraftType.New().PopulateDefaultValues()
                                        .WithManufacturer(thisAircraftDto.Manufacturer)
                                        .WithModel(thisAircraftDto.Model)
                                        .WithAbbreviation(thisAircraftDto.Abbreviation)
                                        .WithCharacteristics(checkedCharacteristics);
                                    aircraftType.Save();
                                    aircraftTypesAlreadyResolvedOrQueried[alreadyExaminedType] = aircraftType.ID;
                                }
                            }
                        }
                    }

                    // DTOs left without a type are skipped without raising an error.
                    if (aircraftType != null) // Ok to save the aircraft
                    {
                        Aircraft aircraft = Aircraft.New()
                            .PopulateDefaultValues()
                            .WithRegistration(thisAircraftDto.Registration)
                            .WithAircraftType(aircraftType)
                            .WithAirline(thisAircraftDto.AirlineName)
                            .WithCharacteristics(checkedCharacteristics);
                        aircraft.Save();
                    }
                }
            }
        }
    }
}
