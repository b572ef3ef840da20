/*
 * Reads and writes the user's choices for the totals view as rows of the Settings table. Field
 * choices are stored under "DTF_" keys and date-range choices under "DTR_" keys. An item counts as
 * selected unless its stored value is exactly "0", so items with no row yet are shown. Each save
 * writes a "1" or "0" for every known item. The four variant settings are checked against fixed
 * allowed values and, when read, against the logbook configuration, and any value that fails falls
 * back to a default.
 */
namespace Dallatix.Core.Totals {
    using Dallatix.Core.Classes;
    using Dallatix.Core.DataModels;
    using Dallatix.Core.Logbook;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Vici.CoolStorage;
    using Vici.Core;

    /// <summary>
    /// Helper for loading and saving the settings attached to the "Totals" functionality
    /// </summary>
    public class TotalsSettings {
        /// <summary>
        /// Gets the values in the "DTF_" Settings; these are the fields for which the user wants to see totals
        /// </summary>
        /// <returns></returns>
        public static HashSet<string> GetSelectedTotalFieldNames() {
            // Every known field starts as true, keyed by its trimmed upper-case name. ToDictionary
            // throws if two field names become equal after this normalization.
            Dictionary<string, bool> iResult = Flight.GetAllTotalDisplayFieldConfigurations().Select(x => x.FieldName.Trim().ToUpperInvariant()).ToDictionary(x => x, x => true);
            foreach (CSGenericRecord iRowRecord in CSDatabase.RunQuery(@"SELECT Settings.Setting, Settings.Valu FROM Settings WHERE Setting LIKE 'DTF_%'")) {
                string iStringValue = (iRowRecord["VALU"] ?? string.Empty).ToString();
                // Only a value that trims to "0" deselects; "1", empty or any other text leaves
                // the field selected. For example, the setting "DTF_NIGHTTIME" with value "0"
                // gives the key "NIGHTTIME", which is set to false.
                if(iStringValue.ToString().Trim().ToUpperInvariant() == "0") {
                    // Substring(4) drops the four-character prefix before the name is compared.
                    string iFieldName = iRowRecord["SETTING"].ToString().Substring(4).ToUpperInvariant().Trim();
                    // Stored rows for fields that are no longer known are ignored, so they cannot
                    // add names to the result.
                    if(iResult.ContainsKey(iFieldName)) {
                        iResult[iFieldName] = false;
                    }
                }
            }
            return new HashSet<string>(iResult.Where(x => x.Value).Select(x => x.Key));
        }

        /// <summary>
        /// Saves the selected total field names
        /// </summary>
        /// <param name="pFieldNames"></param>
        public static void SaveSelectedTotalFieldNames(HashSet<string> pFieldNames) {
            // Every known field is first marked "0" under its prefixed key, so any field left out
            // of pFieldNames is saved as deselected rather than keeping its old value.
            Dictionary<string, bool> iResult = Flight.GetAllTotalDisplayFieldConfigurations().Select(x => x.FieldName.Trim().ToUpperInvariant()).ToDictionary(x => "DTF_" + x, x => false);
            foreach(string iFieldName in pFieldNames) {
                string iFinalFieldName = (iFieldName ?? string.Empty).Trim().ToUpperInvariant();
                // Null or blank names are skipped. A name that is not a known field is still added
                // through the indexer and saved as "1".
                if(iFinalFieldName != string.Empty) {
                    iFinalFieldName = "DTF_" + iFinalFieldName;
                    iResult[iFinalFieldName] = true;
                }
            }
            // One setting is written per key, so names that become equal after trimming and
            // upper-casing are written once.
            foreach(string iFieldName in iResult.Keys) {
                Setting.SetSettingValue(iFieldName, iResult[iFieldName] ? "1" : "0");
            }
        }


        /// <summary>
        /// Gets the values in the "DTR_" Settings; these are the date-ranges for which the user wants to see statistics
        /// </summary>
        /// <returns></returns>
        public static HashSet<string> GetSelectedDateRangeCodes() {
            // Codes are used as given, but stored codes read back are upper-cased and trimmed. A
            // stored "0" therefore takes effect only for a predefined code already in that form.
            Dictionary<string, bool> iResult = DateRangeSet.GetPredefinedVariants().Select(x => x.Code).ToDictionary(x => x, x => true);
            foreach (CSGenericRecord iRowRecord in CSDatabase.RunQuery(@"SELECT Settings.Setting, Settings.Valu FROM Settings WHERE Setting LIKE 'DTR_%'")) {
                string iStringValue = (iRowRecord["VALU"] ?? string.Empty).ToString();
                if(iStringValue.ToString().Trim().ToUpperInvariant() == "0") {
                    string iDateRangeCode = iRowRecord["SETTING"].ToString().Substring(4).ToUpperInvariant().Trim();
                    if(iResult.ContainsKey(iDateRangeCode)) {
                        iResult[iDateRangeCode] = false;
                    }
                }
            }
            return new HashSet<string>(iResult.Where(x => x.Value).Select(x => x.Key));
        }

        /// <summary>
        /// Saves the selected date-range codes
        /// </summary>
        /// <param name="pDateRangeCodes"></param>
        public static void SaveSelectedDateRangeCodes(HashSet<string> pDateRangeCodes) {
            // Codes from pDateRangeCodes are upper-cased before prefixing, while the predefined
            // keys are not. A predefined code in another case would get a second key, and both
            // would be written.
            Dictionary<string, bool> iResult = DateRangeSet.GetPredefinedVariants().Select(x => x.Code).ToDictionary(x => "DTR_" + x, x => false);
            foreach(string iDateRangeCode in pDateRangeCodes) {
                string iFinalDateRangeCode = (iDateRangeCode ?? string.Empty).Trim().ToUpperInvariant();
                if(iFinalDateRangeCode != string.Empty) {
                    iFinalDateRangeCode = "DTR_" + iFinalDateRangeCode;
                    iResult[iFinalDateRangeCode] = true;
                }
            }
            foreach(string iDateRangeCode in iResult.Keys) {
                Setting.SetSettingValue(iDateRangeCode, iResult[iDateRangeCode] ? "1" : "0");
            }
        }

        /// <summary>
        /// Gets the configuration of the totals variant
        /// </summary>
        /// <param name="pLogbookConfiguration"></param>
        /// <param name="pAllTotalDisplayFieldConfigurations"></param>
        /// <returns></returns>
        public static TotalsVariantConfiguration GetVariantConfiguration(List<LogFieldConfiguration> pLogbookConfiguration=null, List<DisplayFieldConfiguration> pAllTotalDisplayFieldConfigurations=null) {
            // Missing arguments are loaded here. The display fields are derived from the same
            // logbook configuration, so both checks below agree.
            if(pLogbookConfiguration == null) {
                pLogbookConfiguration = Flight.GetLogFields();
            }
            if(pAllTotalDisplayFieldConfigurations == null) {
                pAllTotalDisplayFieldConfigurations = Flight.GetAllTotalDisplayFieldConfigurations(pLogbookConfiguration);
            }
            // Each setting is trimmed and upper-cased before the switches, so stored values
            // compare case-insensitively.
            string iRowsSetting = Setting.GetSettingValue("DTVARIANT_ROWS_SETTING", "FIELDS").Trim().ToUpperInvariant();
            string iColumnsSetting = Setting.GetSettingValue("DTVARIANT_COLUMNS_SETTING", "DATES").Trim().ToUpperInvariant();
            string iFieldSetting = Setting.GetSettingValue("DTVARIANT_FIELD_SETTING", "TOTALFLIGHTTIME").Trim().ToUpperInvariant();
            string iRuleSetting = Setting.GetSettingValue("DTVARIANT_RULE_SETTING", "TOTALS").Trim().ToUpperInvariant();
            // AIRLINES rows are kept only when the logbook has an AIRLINE field. Save accepts
            // AIRLINES unconditionally, so a saved AIRLINES reads back as FIELDS when that field
            // is absent. Any unknown value also becomes FIELDS.
            switch (iRowsSetting) {
                case "FIELDS":
                case "AIRCRAFTTYPES":
                case "AIRCRAFTREGISTRATIONS":
                case "AIRCRAFTCHARACTERISTICS":
                case "COMPOSITEAC":
                case "AIRCRAFTAIRLINES":
                    break;
                case "AIRLINES":
                    if (!LogFieldConfiguration.IsFieldPresentInConfiguration(pLogbookConfiguration, "AIRLINE")) {
                        iRowsSetting = "FIELDS";
                    }
                    break;
                default:
                    iRowsSetting = "FIELDS";
                    break;
            }
            // HOPCAPACITIES needs the HOLDERSOPERATINGCAPACITY field and HANDLINGROLES needs
            // HANDLINGROLE. Without them, or for an unknown value, the columns become DATES.
            switch(iColumnsSetting) {
                case "HOPCAPACITIES":
                    if(!LogFieldConfiguration.IsFieldPresentInConfiguration(pLogbookConfiguration, "HOLDERSOPERATINGCAPACITY")) {
                        iColumnsSetting = "DATES";
                    }
                    break;
                case "HANDLINGROLES":
                    if(!LogFieldConfiguration.IsFieldPresentInConfiguration(pLogbookConfiguration, "HANDLINGROLE")) {
                        iColumnsSetting = "DATES";
                    }
                    break;
                case "DATES":
                case "FIELDS":
                    break;
                default:
                    iColumnsSetting = "DATES";
                    break;
            }
            // The match is exact against FieldName. Because the setting was upper-cased, only
            // upper-case field names can match. The fallback TOTALFLIGHTTIME is not itself
            // checked.
            if(!pAllTotalDisplayFieldConfigurations.Any(x => x.FieldName == iFieldSetting)) {
                iFieldSetting = "TOTALFLIGHTTIME";
            }
            // Any rule other than the three listed becomes TOTALS.
            switch(iRuleSetting) {
                case "TOTALS":
                case "TOTALSLIMITED":
                case "NBFLIGHTS":
                    break;
                default:
                    iRuleSetting = "TOTALS";
                    break;
            }
            // The constructor trims and upper-cases again, which leaves these already normalized
            // values unchanged.
            return new TotalsVariantConfiguration(iRowsSetting, iColumnsSetting, iFieldSetting, iRuleSetting);
        }

        /// <summary>
        /// Saves the configuration
        /// </summary>
        /// <param name="pRowsSetting"></param>
        /// <param name="pColumnsSetting"></param>
        /// <param name="pFieldSetting"></param>
        /// <param name="pRuleSetting"></param>
        /// <param name="pAllTotalDisplayFieldConfigurations"></param>
        public static TotalsVariantConfiguration SaveVariantConfiguration(string pRowsSetting, string pColumnsSetting, string pFieldSetting, string pRuleSetting, List<DisplayFieldConfiguration> pAllTotalDisplayFieldConfigurations = null) {
            // Without an argument, the display fields come from the overload that takes no logbook
            // configuration.
            if(pAllTotalDisplayFieldConfigurations == null) {
                pAllTotalDisplayFieldConfigurations = Flight.GetAllTotalDisplayFieldConfigurations();
            }
            // Unlike GetVariantConfiguration, these switches compare the raw arguments without
            // trimming or upper-casing. For example, "airlines" does not match and is saved as
            // "FIELDS".
            switch(pRowsSetting) {
                case "FIELDS":
                case "AIRCRAFTTYPES":
                case "AIRCRAFTREGISTRATIONS":
                case "AIRCRAFTCHARACTERISTICS":
                case "AIRLINES":
                case "COMPOSITEAC":
                case "AIRCRAFTAIRLINES":
                    break;
                default:
                    pRowsSetting = "FIELDS";
                    break;
            }
            // Columns needing a logbook field are accepted here without checking that field; only
            // reading applies that check.
            switch(pColumnsSetting) {
                case "DATES":
                case "FIELDS":
                case "HOPCAPACITIES":
                case "HANDLINGROLES":
                    break;
                default:
                    pColumnsSetting = "DATES";
                    break;
            }
            // The field name is compared exactly as passed, so a lower-case name falls back to
            // TOTALFLIGHTTIME.
            if(!pAllTotalDisplayFieldConfigurations.Any(x => x.FieldName == pFieldSetting)) {
                pFieldSetting = "TOTALFLIGHTTIME";
            }
            switch(pRuleSetting) {
                case "TOTALS":
                case "TOTALSLIMITED":
                case "NBFLIGHTS":
                    break;
                default:
                    pRuleSetting = "TOTALS";
                    break;
            }
            // The validated values are stored and also returned, so the caller sees what was
            // saved. A later read may still change the AIRLINES rows or field-based columns if the
            // logbook lacks the field.
            Setting.SetSettingValue("DTVARIANT_ROWS_SETTING", pRowsSetting);
            Setting.SetSettingValue("DTVARIANT_COLUMNS_SETTING", pColumnsSetting);
            Setting.SetSettingValue("DTVARIANT_FIELD_SETTING", pFieldSetting);
            Setting.SetSettingValue("DTVARIANT_RULE_SETTING", pRuleSetting);
            return new TotalsVariantConfiguration(pRowsSetting, pColumnsSetting, pFieldSetting, pRuleSetting);
        }
    }
}
