/*
 * Resolves an aircraft type record from manufacturer, model, abbreviation and a set of boolean
 * characteristic columns, or loads one by its id. The string overload turns comma-separated
 * characteristics into a set and delegates to the set overload. The set overload queries the rows
 * with the same model and abbreviation and filters them by manufacturer equivalence. It then keeps
 * the row whose true characteristics differ least from the requested ones. Both lookups build the
 * same column list from AircraftCharacteristicConfiguration, so the record passed to
 * AircraftTypeDto has every configured characteristic column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;

namespace Dallatix.Core.Services
{
    public class AircraftTypeService
    {
        /// <summary>
        /// Returns null when any of the three names is empty or no record resolves. These checks
        /// compare against empty without trimming; the overload it calls trims and checks again.
        /// </summary>
        public static Dallatix.Core.Dtos.MasterAircraft.AircraftTypeDto TryResolveAircraftType(string pManufacturer, string pModel, string pAbbreviation, string pCommaSerparatedCharacteristics)
        {
            Dallatix.Core.Dtos.MasterAircraft.AircraftTypeDto dto = null;
            if (pManufacturer != string.Empty && pModel != string.Empty && pAbbreviation != string.Empty)
            {
                Dictionary<string, string> displayNameByAircraftCharacteristic = Dallatix.Core.AircraftCharacteristicConfiguration.Instance.DisplayNameByFieldName;
                // Keys whose upper-cased form starts with IS___CUSTOM are dropped, so custom
                // characteristics never take part in matching.
                Dictionary<string, string> acNonCustomFieldAndDisplayNames = displayNameByAircraftCharacteristic.Where(x => !x.Key.ToUpperInvariant().StartsWith("IS___CUSTOM")).ToDictionary(x => x.Key, x => x.Value);
                // Worked example: " a, b ,X" becomes "A", "B" and "X" after trimming,
                // upper-casing, splitting and trimming each token. Only tokens equal to a key of
                // the non-custom map are kept, and duplicates collapse in the set.
                HashSet<string> aircraftCharacteristicDisplayNames = new HashSet<string>((pCommaSerparatedCharacteristics ?? String.Empty).Trim().ToUpperInvariant().Split(',').Select(x => x.Trim()).Where(x => acNonCustomFieldAndDisplayNames.ContainsKey(x)));
                Tuple<CSGenericRecord, bool> ret = TryResolveAircraftType(pManufacturer, pModel, pAbbreviation, aircraftCharacteristicDisplayNames);
                if (ret != null)
                {
                    dto = new Dallatix.Core.Dtos.MasterAircraft.AircraftTypeDto(ret);
                }
            }
            return dto;
        }

        /// <summary>
        /// Item1 is the chosen record. Item2 is true only when its true characteristics equal the
        /// requested set exactly. Returns null on an empty name, when no row has this model and
        /// abbreviation, or when no row's manufacturer is equivalent.
        /// </summary>
        public static Tuple<CSGenericRecord, bool> TryResolveAircraftType(string pManufacturer, string pModel, string pAbbreviation, HashSet<string> pCharacteristics)
        {
            Tuple<CSGenericRecord, bool> ret = null; // "found" & "exact match" flags
            pManufacturer = (pManufacturer ?? String.Empty).Trim();
            pModel = (pModel ?? String.Empty).Trim();
            pAbbreviation = (pAbbreviation ?? String.Empty).Trim();
            if (pManufacturer != string.Empty && pModel != string.Empty && pAbbreviation != string.Empty)
            {
                Dictionary<string, string> displayNameByAircraftCharacteristic = Dallatix.Core.AircraftCharacteristicConfiguration.Instance.DisplayNameByFieldName;
                Dictionary<string, string> acNonCustomFieldAndDisplayNames = displayNameByAircraftCharacteristic.Where(x => !x.Key.ToUpperInvariant().StartsWith("IS___CUSTOM")).ToDictionary(x => x.Key, x => x.Value);
                /* Characteristics
                  * strip/clean characteristics (exclude anything not included as goverened per config)
                  * build characteristics hashset
                  * look up through records and mark any true characteristic -> build char hashset
                  * check hash set comparition
                 */
                HashSet<string> aircraftCharacteristicDisplayNames = new HashSet<string>((pCharacteristics ?? new HashSet<string>()).Select(x => x.Trim()).Where(x => acNonCustomFieldAndDisplayNames.ContainsKey(x)));
                // Model and abbreviation are matched in SQL, while manufacturer is compared in
                // code through the comparer. Every configured characteristic column is selected,
                // including custom ones, because AircraftTypeDto is built from the full record.
                CSGenericRecordList at = CSDatabase.RunQuery(new StringBuilder()
                    .AppendLine("SELECT")
                    .AppendLine("AIRCRAFTTYPES.AIRCRAFTTYPEID,")
                    .AppendLine("trim(IFNULL(MANUFACTURERS.Manufacturer,'')) Manufacturer,")
                    .AppendLine("trim(IFNULL(AIRCRAFTTYPES.MODEL,'')) MODEL,")
                    .AppendLine("trim(IFNULL(AIRCRAFTTYPES.ABBREVIATION,'')) ABBREVIATION,")
                    .AppendLine(string.Join(",", displayNameByAircraftCharacteristic.Keys.Select(x => "AIRCRAFTTYPES.[" + x + "]")))
                    .AppendLine("FROM AIRCRAFTTYPES")
                    .AppendLine("INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID")
                    .AppendLine("WHERE AIRCRAFTTYPES.Model=@Model")
                    .AppendLine("AND AIRCRAFTTYPES.Abbreviation=@Abbreviation")
                    .AppendLine("ORDER BY Manufacturer, Model, Abbreviation")
                    .ToString(), "@Model", pModel, "@Abbreviation", pAbbreviation);
                if (at.Count > 0)
                {
                    Aircraft.AppendModelAbbreviationColumn(at);

                    Manufacturer.ManufacturerComparer mc = Manufacturer.ManufacturerComparer.GetInstance(false);
                    CSGenericRecord bestFit = null;
                    // Count of requested characteristics that the best record does not have set.
                    int currentCountUnmatchedChar = 0; // to aircraft record
                    // Count of characteristics set on the best record that were not requested.
                    int currentCountUnmatchedChar2 = 0; // fromaircraft record

                    foreach (CSGenericRecord dr in at)
                    {
                        // Local copy so the lambda below captures this iteration's row.
                        CSGenericRecord local_dr = dr;
                        if (mc.IsEquivalent(Convert.ToString(dr["Manufacturer"]), pManufacturer))
                        {
                            // Characteristic columns of this row that convert to true, limited to
                            // non-custom keys.
                            HashSet<string> trueAircraftCharacteristics = new HashSet<string>(acNonCustomFieldAndDisplayNames.Where(x => Convert.ToBoolean(local_dr[x.Key])).Select(x => x.Key));
                            int currentUnMatchedChar = aircraftCharacteristicDisplayNames.Except(trueAircraftCharacteristics).Count();
                            int currentUnMatchedChar2 = trueAircraftCharacteristics.Except(aircraftCharacteristicDisplayNames).Count();
                            
                            bool promote = false;
                            if (bestFit == null)
                            {
                                promote = true;
                            }
                            else if (currentUnMatchedChar <= currentCountUnmatchedChar && currentUnMatchedChar2 <= currentCountUnmatchedChar2 && (currentUnMatchedChar < currentCountUnmatchedChar || currentUnMatchedChar2 < currentCountUnmatchedChar2))
                            {
                                promote = true;
                            }
                            if (promote)
                            {
                                bestFit = local_dr;
                                currentCountUnmatchedChar = currentUnMatchedChar;
                                currentCountUnmatchedChar2 = currentUnMatchedChar2;
                            }
                        }
                    }

                    if (bestFit != null)
                    {
                        ret = Tuple.Create(bestFit, currentCountUnmatchedChar == 0 && currentCountUnmatchedChar2 == 0);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Id 0 returns null without querying. Otherwise the first row for the id is returned, or
        /// null if none exists.
        /// </summary>
        public static Dallatix.Core.Dtos.MasterAircraft.AircraftTypeDto GetAircraftType(int pAircraftTypeId)
        {
            if (pAircraftTypeId == 0)
            {
                return null;
            }
            Dictionary<string, string> displayNameByAircraftCharacteristic = Dallatix.Core.AircraftCharacteristicConfiguration.Instance.DisplayNameByFieldName;
            CSGenericRecordList at = CSDatabase.RunQuery(new StringBuilder()
                .AppendLine("SELECT")
                .AppendLine("AIRCRAFTTYPES.AIRCRAFTTYPEID,")
                .AppendLine("trim(IFNULL(MANUFACTURERS.Manufacturer,'')) Manufacturer,")
                .AppendLine("trim(IFNULL(AIRCRAFTTYPES.MODEL,'')) MODEL,")
                .AppendLine("trim(IFNULL(AIRCRAFTTYPES.ABBREVIATION,'')) ABBREVIATION,")
                .AppendLine(string.Join(",", displayNameByAircraftCharacteristic.Keys.Select(x => "AIRCRAFTTYPES.[" + x + "]")))
                .AppendLine("FROM AIRCRAFTTYPES")
                .AppendLine("INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID")
                .AppendLine("WHERE AIRCRAFTTYPES.AIRCRAFTTYPEID=@AircraftTypeId")
                .ToString(), "@AircraftTypeId", pAircraftTypeId);
            Dallatix.Core.Dtos.MasterAircraft.AircraftTypeDto dto = null;
            if (at.Count > 0)
            {
                Aircraft.AppendModelAbbreviationColumn(at);
                dto = new Dallatix.Core.Dtos.MasterAircraft.AircraftTypeDto(at[0]);
            }
            return dto;
        }

    }
}
