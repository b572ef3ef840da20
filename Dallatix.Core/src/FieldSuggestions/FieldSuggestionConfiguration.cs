/*
 * Builds the field-suggestion settings for a logbook layout: which editable time fields and
 * day/night landing and takeoff fields can be filled from FLIGHT, BLOCK or DUTY times, and how.
 * The collection first reads the layout and option lists, then decides which sources can give a
 * total and which can also give a day/night split. It then walks every field, takes source,
 * auto-fill and adjustment from the field's own setting string or from linked system settings, and
 * forces the result to fit the available sources. Per-field option filters are stored as one JSON
 * user setting and are checked again on every build. Results go out through hand-built ToJson
 * methods, and two small helper types describe start/finish/duration field triplets and clamped
 * offsets.
 */
using Newtonsoft.Json;
using Dallatix.Core.DataModels;
using Dallatix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dallatix.Core.FieldSuggestions
{
    /// <summary>
    /// Holds one resolved suggestion for one field; every field is readonly, so an instance does
    /// not change after construction except through the contents of its two lists.
    /// </summary>
    public class FieldSuggestionConfiguration
    {
        public readonly string FieldName;
        public readonly string FieldType;
        public readonly string FieldSection;
        public readonly string FieldCaption;
        public readonly string SourceName;
        public readonly string SourceVariantName;
        public readonly string ValueVariantName;
        public readonly bool AutoFill;
        public readonly int ValueAdjustment;
        public readonly string ValueAdjustmentUnit;
        /// <summary>
        /// These two lists are never null after construction, because the constructor replaces a
        /// null argument with an empty list; ToJson relies on this.
        /// </summary>
        public readonly List<int> HopCapacities;
        public readonly List<int> HandlingRoles;

        public FieldSuggestionConfiguration(
                    string pFieldName, string pFieldType, string pFieldSection, string pFieldCaption,
                    string pSourceName, string pSourceVariantName, string pValueVariantName,
                    bool pAutoFill, int pValueAdjustment, string pValueAdjustmentUnit,
                    IEnumerable<int> pHopCapacities, IEnumerable<int> pHandlingRoles)
        {
            FieldName = pFieldName;
            FieldType = pFieldType;
            FieldSection = pFieldSection;
            FieldCaption = pFieldCaption;
            SourceName = pSourceName;
            SourceVariantName = pSourceVariantName;
            ValueVariantName = pValueVariantName;
            AutoFill = pAutoFill;
            ValueAdjustment = pValueAdjustment;
            ValueAdjustmentUnit = pValueAdjustmentUnit;
            // ToList copies the sequence into a new list, so later changes to the caller's
            // collection do not show up here.
            HopCapacities = (pHopCapacities != null) ? pHopCapacities.ToList() : null;
            if (HopCapacities == null)
            {
                HopCapacities = new List<int>();
            }
            HandlingRoles = (pHandlingRoles != null) ? pHandlingRoles.ToList() : null;
            if (HandlingRoles == null)
            {
                HandlingRoles = new List<int>();
            }
        }

        /// <summary>
        /// Builds the JSON text by hand: strings go through StringsHelper.JsonEscapeString, the
        /// bool is written as a lowercase literal, and numbers and id lists are written bare. For
        /// example, AutoFill true, ValueAdjustment -10 and HopCapacities {1,3} produce
        /// "autoFill":true,"valueAdjustment":-10 and "hopCapacities":[1,3]; empty lists give [].
        /// </summary>
        public string ToJson()
        {
            return $"{{\"fieldName\":\"{StringsHelper.JsonEscapeString(FieldName)}\",\"fieldType\":\"{StringsHelper.JsonEscapeString(FieldType)}\",\"fieldSection\":\"{StringsHelper.JsonEscapeString(FieldSection)}\",\"fieldCaption\":\"{StringsHelper.JsonEscapeString(FieldCaption)}\",\"sourceName\":\"{StringsHelper.JsonEscapeString(SourceName)}\",\"sourceVariantName\":\"{StringsHelper.JsonEscapeString(SourceVariantName)}\",\"valueVariantName\":\"{StringsHelper.JsonEscapeString(ValueVariantName)}\",\"autoFill\":{(AutoFill ? "true" : "false")},\"valueAdjustment\":{ValueAdjustment},\"valueAdjustmentUnit\":\"{StringsHelper.JsonEscapeString(ValueAdjustmentUnit)}\",\"hopCapacities\":[{string.Join(",", HopCapacities.Select(x => x.ToString()))}],\"handlingRoles\":[{string.Join(",", HandlingRoles.Select(x => x.ToString()))}]}}";
        }
    }

    /// <summary>
    /// The constructor is private, so instances come only from GetInstance and are always fully
    /// built from the current settings.
    /// </summary>
    public class FieldSuggestionConfigurationCollection
    {
        /// <summary>
        /// Names of sources that can supply a total duration, in the order FLIGHT, BLOCK, DUTY as
        /// they were added; fallbacks below take the first entry, so this order matters.
        /// </summary>
        protected List<string> mTotalSources;
        /// <summary>
        /// Subset of the total sources whose start and finish fields are both present and editable,
        /// which is what a day/night split needs.
        /// </summary>
        protected List<string> mDayNightSources;
        protected List<FieldSuggestionConfiguration> mConfigurations;
        /// <summary>
        /// Set early in BuildFromSettings because LoadDetailedConfigurationSet checks stored field
        /// names against it.
        /// </summary>
        List<LogFieldConfiguration> mLogbookConfiguration;
        /// <summary>
        /// Valid non-zero option values; the list is left empty when the matching layout field is
        /// absent or hidden, and then every stored id for that list is dropped on load.
        /// </summary>
        private List<StringAndInteger> mHopCapacityOptions;
        private List<StringAndInteger> mHandlingRoleOptions;
        /// <summary>
        /// Keyed case-insensitively by trimmed, upper-cased field name; filled by
        /// LoadDetailedConfigurationSet and read by GetDetailedConfigurationFor.
        /// </summary>
        private Dictionary<string, DetailedConfiguration> mDetailedConfigurationSet;
        /// <summary>
        /// Whole-word, case-insensitive match, so "Day PIC" matches while "Today" does not; rxNight
        /// works the same way for "night".
        /// </summary>
        static readonly System.Text.RegularExpressions.Regex rxDay = new System.Text.RegularExpressions.Regex(@"\bday\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
        static readonly System.Text.RegularExpressions.Regex rxNight = new System.Text.RegularExpressions.Regex(@"\bnight\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
        /// <summary>
        /// Setting string format: source letter F, B or D, then 0 or 1 for auto-fill, an optional
        /// sign with up to four digits, and an optional P unit. "B1-15" gives BLOCK, auto-fill,
        /// -15, no unit; "F0+20P" gives FLIGHT, no auto-fill, +20, unit P. The match is
        /// case-sensitive, so lowercase strings only pass after ValidateSettingString upper-cases
        /// them.
        /// </summary>
        static readonly System.Text.RegularExpressions.Regex rxSetting = new System.Text.RegularExpressions.Regex(@"^([FBD])([01])([-+]?\d{0,4})([P]?)$", System.Text.RegularExpressions.RegexOptions.Compiled);
        private const string SETTING_NAME = "FIELD_SUGGESTION_DETAILED";

        private FieldSuggestionConfigurationCollection()
        {
            mTotalSources = new List<string>();
            mDayNightSources = new List<string>();
            mConfigurations = new List<FieldSuggestionConfiguration>();
        }

        /// <summary>
        /// Every call builds a new instance from the settings; nothing is cached between calls.
        /// </summary>
        public static FieldSuggestionConfigurationCollection GetInstance()
        {
            var rFSC = new FieldSuggestionConfigurationCollection();
            rFSC.BuildFromSettings();
            return rFSC;
        }

        /// <summary>
        /// The order of steps matters: layout first, then option lists, then the stored detailed
        /// set, which needs both; the sources come next, and the per-field loop needs all of them
        /// complete.
        /// </summary>
        private void BuildFromSettings()
        {
            // Collect configuration data

            // prepare base data f/m settings & layout
            List<string> vTotalSources = mTotalSources;
            // These are aliases of the member lists, so anything added here lands directly in the
            // instance's state.
            List<string> vDayNightSources = mDayNightSources;
            List<FieldSuggestionConfiguration> vConfigurations = mConfigurations;

            // get suggestion value options
            List<LogFieldConfiguration> vLogbookConfiguration = Flight.GetLogFields(null, false);
            mLogbookConfiguration = vLogbookConfiguration;
            // An option list is loaded only when its field is in the layout and not flagged in
            // HIDEFIELD_EDIT; entries with IntegerValue 0 are removed.
            if (vLogbookConfiguration.Any(x => x.FieldName == "HOLDERSOPERATINGCAPACITY") && !Setting.HIDEFIELD_EDIT["HOLDERSOPERATINGCAPACITY"])
            {
                mHopCapacityOptions = FieldOption.GetOptionListForType("HOPCAPACITY").Where(x => x.IntegerValue != 0).ToList();
            }
            else
            {
                mHopCapacityOptions = new List<StringAndInteger>();
            }
            if (vLogbookConfiguration.Any(x => x.FieldName == "HANDLINGROLE") && !Setting.HIDEFIELD_EDIT["HANDLINGROLE"])
            {
                mHandlingRoleOptions = FieldOption.GetOptionListForType("HANDLINGROLE").Where(x => x.IntegerValue != 0).ToList();
            }
            else
            {
                mHandlingRoleOptions = new List<StringAndInteger>();
            }
            // Has to come after both option lists are set, because stored ids are filtered against
            // them.
            mDetailedConfigurationSet = LoadDetailedConfigurationSet();

            // collect sources
            if (vLogbookConfiguration.Any(x => (x.FieldName == "DEPARTURETIME")) && !Setting.HIDEFIELD_EDIT["DEPARTURETIME"] &&
                vLogbookConfiguration.Any(x => (x.FieldName == "ARRIVALTIME")) && !Setting.HIDEFIELD_EDIT["ARRIVALTIME"]
                )
            {
                vTotalSources.Add("FLIGHT");
                vDayNightSources.Add("FLIGHT");
            }
            else if (vLogbookConfiguration.Any(x => (x.FieldName == "TOTALFLIGHTTIME")) && !Setting.HIDEFIELD_EDIT["TOTALFLIGHTTIME"])
            {
                vTotalSources.Add("FLIGHT");
            }

            if (vLogbookConfiguration.Any(x => (x.FieldName == "BLOCKTIMEOFF")) && !Setting.HIDEFIELD_EDIT["BLOCKTIMEOFF"] &&
                vLogbookConfiguration.Any(x => (x.FieldName == "BLOCKTIMEON")) && !Setting.HIDEFIELD_EDIT["BLOCKTIMEON"]
                )
            {
                vTotalSources.Add("BLOCK");
                vDayNightSources.Add("BLOCK");
            }
            else if (vLogbookConfiguration.Any(x => (x.FieldName == "BLOCKDURATION")) && !Setting.HIDEFIELD_EDIT["BLOCKDURATION"])
            {
                vTotalSources.Add("BLOCK");
            }

            if (vLogbookConfiguration.Any(x => (x.FieldName == "DUTYTIMESTART")) && !Setting.HIDEFIELD_EDIT["DUTYTIMESTART"] &&
                (vLogbookConfiguration.Any(x => (x.FieldName == "DUTYTIMEFINISH")) && !Setting.HIDEFIELD_EDIT["DUTYTIMEFINISH"]))
            {
                vTotalSources.Add("DUTY");
                vDayNightSources.Add("DUTY");
            }
            else if (vLogbookConfiguration.Any(x => (x.FieldName == "DUTYDURATION")) && !Setting.HIDEFIELD_EDIT["DUTYDURATION"])
            {
                vTotalSources.Add("DUTY");
            }

            // collect pickable fields via NAME/SECTION/FIELDTYPE pattern match
            //    FieldType FlightTime  & Caption/Section: Day/Night
            //    FieldType POSInteger  & Name: (Day|Night)(Landings|TakeOffs)
            string vSetting;
            string vValueVariantName;
            bool vAutoFill;
            int vValueAdjust;
            string vValueAdjustUnit;
            string vSourceName;
            string vSourceVariantName;

            // Null means "not read yet"; these values are loaded at most once per build, the first
            // time a field has no matching setting string.
            string vLINK_DATENIGHTTIMES = null;
            string vLINK_TAKEOFFS_LANDINGS = null;

            string vDefaultForTOT = null;
            string vDefaultForDN = null;

            // Each field is sorted into a value variant (DAY, NIGHT, TOTAL) and a source variant
            // (TIME, LANDING, TAKEOFF); a field becomes a configuration only when both are set and
            // a source remains at the end.
            foreach (var rOneFieldConfig in vLogbookConfiguration)
            {
                // Resetting to empty on every pass is what marks a field as skipped when no case
                // sets it.
                vValueVariantName = string.Empty;
                vSourceVariantName = string.Empty;

                switch (rOneFieldConfig.TypeName)
                {
                    case "FLIGHTTIME":
                        // Category fields and hidden fields break out with the value variant still
                        // empty, so the check below drops them even though other paths set "TIME".
                        if (FlightTimeHelper.IsCategoryField(rOneFieldConfig.FieldName) || Setting.HIDEFIELD_EDIT[rOneFieldConfig.FieldName])
                        {
                            // skip this field
                            break;
                        }

                        // A duration field gets TOTAL only when its own source cannot give
                        // day/night and another total source exists to suggest from. With
                        // DEPARTURETIME and ARRIVALTIME shown, FLIGHT is a day/night source and
                        // TOTALFLIGHTTIME is skipped; with only TOTALFLIGHTTIME plus the block
                        // times, it becomes TOTAL.
                        if (rOneFieldConfig.FieldName == "TOTALFLIGHTTIME")
                        {
                            if (!vDayNightSources.Contains("FLIGHT") && vTotalSources.Any(x => x != "FLIGHT"))
                            {
                                vValueVariantName = "TOTAL";
                            }
                        }
                        else if (rOneFieldConfig.FieldName == "BLOCKDURATION")
                        {
                            if (!vDayNightSources.Contains("BLOCK") && vTotalSources.Any(x => x != "BLOCK"))
                            {
                                vValueVariantName = "TOTAL";
                            }
                        }
                        else if (rOneFieldConfig.FieldName == "DUTYDURATION")
                        {
                            if (!vDayNightSources.Contains("DUTY") && vTotalSources.Any(x => x != "DUTY"))
                            {
                                vValueVariantName = "TOTAL";
                            }
                        }
                        else if (rxDay.IsMatch(rOneFieldConfig.Caption) || rxDay.IsMatch(rOneFieldConfig.Section))
                        {
                            vValueVariantName = "DAY";
                        }
                        else if (rxNight.IsMatch(rOneFieldConfig.Caption) || rxNight.IsMatch(rOneFieldConfig.Section))
                        {
                            vValueVariantName = "NIGHT";
                        }
                        else
                        {
                            vValueVariantName = "TOTAL";
                        }

                        vSourceVariantName = "TIME";
                        break;

                    // Only the four named counters are considered; any other integer field keeps
                    // empty variants and is dropped.
                    case "POSINTEGER":
                        switch (rOneFieldConfig.FieldName)
                        {
                            case "DAYLANDINGS":
                            case "DAYTAKEOFFS":
                            case "NIGHTLANDINGS":
                            case "NIGHTTAKEOFFS":
                                // This break leaves only the inner switch, with the variants still
                                // empty, so the hidden field is dropped.
                                if (Setting.HIDEFIELD_EDIT[rOneFieldConfig.FieldName])
                                {
                                    // skip this field
                                    break;
                                }

                                if (rOneFieldConfig.FieldName == "DAYLANDINGS" || rOneFieldConfig.FieldName == "DAYTAKEOFFS")
                                {
                                    vValueVariantName = "DAY";
                                }
                                else if (rOneFieldConfig.FieldName == "NIGHTLANDINGS" || rOneFieldConfig.FieldName == "NIGHTTAKEOFFS")
                                {
                                    vValueVariantName = "NIGHT";
                                }

                                if (rOneFieldConfig.FieldName == "DAYLANDINGS" || rOneFieldConfig.FieldName == "NIGHTLANDINGS")
                                {
                                    vSourceVariantName = "LANDING";
                                }
                                else if (rOneFieldConfig.FieldName == "DAYTAKEOFFS" || rOneFieldConfig.FieldName == "NIGHTTAKEOFFS")
                                {
                                    vSourceVariantName = "TAKEOFF";
                                }

                                break;
                        }
                        break;

                    default:
                        // skip this field
                        break;
                }

                // Defaults for an eligible field; they hold unless the setting string or a linked
                // system setting replaces them.
                if (vValueVariantName != string.Empty && vSourceVariantName != string.Empty)
                {
                    vSourceName = string.Empty;
                    vAutoFill = false;
                    vValueAdjust = 0;
                    vValueAdjustUnit = string.Empty;

                    // configuration from the global settings
                    vSetting = Setting.FIELDSUGGESTION_LIST[rOneFieldConfig.FieldName];
                    System.Text.RegularExpressions.Match vMatch = rxSetting.Match(vSetting);
                    if (vMatch.Success)
                    {
                        // A successful match guarantees one of F, B or D here, so the source is
                        // always set on this path.
                        switch (vMatch.Groups[1].Value)
                        {
                            case "F":
                                vSourceName = "FLIGHT";
                                break;
                            case "B":
                                vSourceName = "BLOCK";
                                break;
                            case "D":
                                vSourceName = "DUTY";
                                break;
                        }
                        if (vMatch.Groups[2].Value == "1")
                        {
                            vAutoFill = true;
                        }
                        // The adjustment group can be empty, a lone sign or a signed number of at
                        // most four digits; the first two cases fail to parse and give 0, for
                        // example "D1" or "F1+".
                        if (!int.TryParse(vMatch.Groups[3].Value, out vValueAdjust))
                        {
                            vValueAdjust = 0;
                        }
                        vValueAdjustUnit = vMatch.Groups[4].Value;
                    }
                    else
                    {
                        // retrieve system setting LINK_DATENIGHTTIMES
                        if (vLINK_DATENIGHTTIMES == null)
                        {
                            vLINK_DATENIGHTTIMES = Setting.GetSettingValue("LINK_DATENIGHTTIMES", string.Empty).ToUpperInvariant();
                        }
                        // retrieve system setting LINK_TAKEOFFS_LANDINGS
                        if (vLINK_TAKEOFFS_LANDINGS == null)
                        {
                            vLINK_TAKEOFFS_LANDINGS = Setting.GetSettingValue("LINK_TAKEOFFS_LANDINGS", string.Empty).ToUpperInvariant();
                        }
                        // retrieve SFD default values according the the preferred SFD method of calculating total time
                        if (vDefaultForTOT == null || vDefaultForDN == null)
                        {
                            vDefaultForTOT = string.Empty;
                            vDefaultForDN = string.Empty;
                            string[] vStringArray = new string[0];
                                switch (Setting.SFDPREFERENCEORDER.Trim().ToUpperInvariant())
                                {
                                    case "BTD":
                                        vStringArray = new string[] { "BLOCK", "FLIGHT", "DUTY" };
                                        break;
                                    case "TDB":
                                        vStringArray = new string[] { "FLIGHT", "DUTY", "BLOCK" };
                                        break;
                                    case "BDT":
                                        vStringArray = new string[] { "BLOCK", "DUTY", "FLIGHT" };
                                        break;
                                    case "DBT":
                                        vStringArray = new string[] { "DUTY", "BLOCK", "FLIGHT" };
                                        break;
                                    case "DTB":
                                        vStringArray = new string[] { "DUTY", "FLIGHT", "BLOCK" };
                                        break;
                                    default:
                                        vStringArray = new string[] { "FLIGHT", "BLOCK", "DUTY" };
                                        break;
                                }

                            foreach (string vPossibleSource in vStringArray)
                            {
                                if (vDefaultForTOT == string.Empty && vTotalSources.Contains(vPossibleSource))
                                {
                                    vDefaultForTOT = vPossibleSource;
                                }
                                if (vDefaultForDN == string.Empty && vDayNightSources.Contains(vPossibleSource))
                                {
                                    vDefaultForDN = vPossibleSource;
                                }
                            }
                        }

                        // note, a field might appear in both settings or more than once

                        switch (rOneFieldConfig.FieldName )
                        {
                            case "INSTRUMENTFLYING":
                                // "TFT" links to FLIGHT and "BLOCK" to BLOCK, with the subtract
                                // setting negated into a plain adjustment, so 6 becomes -6. Any
                                // other value leaves the field with no source, which the
                                // compatibility check below may then replace. This field does not
                                // consult the link lists.
                                switch (Setting.LINK_INSTRUMENTFLYING_TO)
                                {
                                    case "TFT":
                                        vSourceName = "FLIGHT";
                                        vAutoFill = true;
                                        vValueAdjust = (-Setting.LINK_INSTRUMENTFLYING_SUBTRACT);
                                        vValueAdjustUnit = string.Empty;
                                        break;
                                    case "BLOCK":
                                        vSourceName = "BLOCK";
                                        vAutoFill = true;
                                        vValueAdjust = (-Setting.LINK_INSTRUMENTFLYING_SUBTRACT);
                                        vValueAdjustUnit = string.Empty;
                                        break;
                                }
                                break;
                            default:
                                // The day/night list is tested before the takeoffs/landings list;
                                // both give the day/night default source with auto-fill, so a
                                // field named in both ends up the same either way.
                                if (vLINK_DATENIGHTTIMES.Contains("|" + rOneFieldConfig.FieldName + "|"))
                                {
                                    vSourceName = vDefaultForDN;
                                    vAutoFill = true;
                                    vValueAdjust = 0;
                                    vValueAdjustUnit = string.Empty;
                                }
                                else if (vLINK_TAKEOFFS_LANDINGS.Contains("|" + rOneFieldConfig.FieldName + "|"))
                                {
                                    vSourceName = vDefaultForDN;
                                    vAutoFill = true;
                                    vValueAdjust = 0;
                                    vValueAdjustUnit = string.Empty;
                                }
                                break;
                        }
                    }

                    // check source & layout compatibility
                    switch (vValueVariantName)
                    {
                        case "DAY":
                        case "NIGHT":
                            if (!vDayNightSources.Contains(vSourceName))
                            {
                                vAutoFill = false;
                                vValueAdjust = 0;
                                vValueAdjustUnit = string.Empty;
                                vSourceName = (vDayNightSources.Count > 0) ? vDayNightSources[0] : string.Empty;
                            }
                            break;

                        // A duration field is never suggested from its own source. TOTALFLIGHTTIME
                        // with "F1" and totals [FLIGHT, BLOCK] has its source cleared, fails the
                        // test below, loses auto-fill and falls back to BLOCK.
                        case "TOTAL":
                            if (rOneFieldConfig.FieldName == "TOTALFLIGHTTIME" && vSourceName == "FLIGHT")
                            {
                                vSourceName = string.Empty;
                            }
                            else if (rOneFieldConfig.FieldName == "BLOCKDURATION" && vSourceName == "BLOCK")
                            {
                                vSourceName = string.Empty;
                            }
                            else if (rOneFieldConfig.FieldName == "DUTYDURATION" && vSourceName == "DUTY")
                            {
                                vSourceName = string.Empty;
                            }

                            if (!vTotalSources.Contains(vSourceName))
                            {
                                vAutoFill = false;
                                vValueAdjust = 0;
                                vValueAdjustUnit = string.Empty;
                                if (rOneFieldConfig.FieldName == "TOTALFLIGHTTIME")
                                {
                                    // First total source other than the field's own, or empty when
                                    // there is none, in which case the field is dropped below.
                                    vSourceName = System.Linq.Enumerable.DefaultIfEmpty(System.Linq.Enumerable.Where(vTotalSources, x => x != "FLIGHT"), string.Empty).First();
                                }
                                else if (rOneFieldConfig.FieldName == "BLOCKDURATION")
                                {
                                    vSourceName = System.Linq.Enumerable.DefaultIfEmpty(System.Linq.Enumerable.Where(vTotalSources, x => x != "BLOCK"), string.Empty).First();
                                }
                                else if (rOneFieldConfig.FieldName == "DUTYDURATION")
                                {
                                    vSourceName = System.Linq.Enumerable.DefaultIfEmpty(System.Linq.Enumerable.Where(vTotalSources, x => x != "DUTY"), string.Empty).First();
                                }
                                else
                                {
                                    // Other TOTAL fields fall back to the first total source,
                                    // which follows the FLIGHT, BLOCK, DUTY order in which sources
                                    // were added.
                                    vSourceName = (vTotalSources.Count > 0) ? vTotalSources[0] : string.Empty;
                                }
                            }
                            break;

                        default:
                            vAutoFill = false;
                            vValueAdjust = 0;
                            vSourceName = string.Empty;
                            vValueAdjustUnit = string.Empty;
                            break;
                    }

                    // Adjustments apply only to time fields, so landing and takeoff counts always
                    // lose them. With unit P the range is -100 to 1000; with no unit it is -1000
                    // to 1000. Anything outside resets both, for example "B1-1500" or a large
                    // instrument-flying subtraction.
                    if (vSourceVariantName != "TIME")
                    {
                        vValueAdjust = 0;
                        vValueAdjustUnit = string.Empty;
                    }
                    else
                    {
                        switch (vValueAdjustUnit)
                        {
                            case "P":
                                if (vValueAdjust < -100 || vValueAdjust > 1000)
                                {
                                    vValueAdjust = 0;
                                    vValueAdjustUnit = string.Empty;
                                }
                                break;

                            case "":
                                if (vValueAdjust < -1000 || vValueAdjust > 1000)
                                {
                                    vValueAdjust = 0;
                                    vValueAdjustUnit = string.Empty;
                                }
                                break;
                        }
                    }

                    // Only fields that still have a source become configurations; the option
                    // filters stored for the field are attached, and the constructor turns null
                    // lists into empty ones.
                    if (vSourceName != string.Empty)
                    {
                        DetailedConfiguration fsdc = GetDetailedConfigurationFor(rOneFieldConfig.FieldName);

                        vConfigurations.Add(new FieldSuggestionConfiguration(rOneFieldConfig.FieldName, rOneFieldConfig.TypeName, rOneFieldConfig.Section, rOneFieldConfig.Caption,
                                    vSourceName, vValueVariantName, vSourceVariantName,
                                    vAutoFill, vValueAdjust, vValueAdjustUnit,
                                    fsdc.HopCapacities, fsdc.HandlingRoles
                                    ));
                    }
                }
            }
        }

        /// <summary>
        /// These properties return the live member lists, so callers can change the instance's
        /// state through them.
        /// </summary>
        public List<string> TotalSources { get => mTotalSources; }

        public List<string> DayNightSources { get => mDayNightSources; }

        public List<FieldSuggestionConfiguration> Configurations { get => mConfigurations; }

        /// <summary>
        /// Produces an object with three arrays; source names are escaped and quoted, and each
        /// configuration is written by its own ToJson.
        /// </summary>
        public string ToJson()
        {
            StringBuilder rS = new StringBuilder();
            rS.Append("{");
            rS.AppendFormat("\"totalSources\":[{0}],", string.Join(",", mTotalSources.Select(x => $"\"{StringsHelper.JsonEscapeString(x)}\"")));
            rS.AppendFormat("\"dayNightSources\":[{0}],", string.Join(",", mDayNightSources.Select(x => $"\"{StringsHelper.JsonEscapeString(x)}\"")));
            rS.AppendFormat("\"configurations\":[{0}]", string.Join(",", mConfigurations.Select(x => x.ToJson())));
            rS.Append("}");

            return rS.ToString();
        }

        /// <summary>
        /// Trims and upper-cases the input, treating null as empty, and returns the normalised
        /// string when it matches the setting format; otherwise it returns null. " b1-15 " gives
        /// "B1-15", while "X1" or blank input gives null.
        /// </summary>
        public static string ValidateSettingString(string pString)
        {
            string vR = null;

            pString = (pString ?? string.Empty).Trim().ToUpperInvariant();
            if (pString != string.Empty && rxSetting.IsMatch(pString))
            {
                vR = pString;
            }

            return vR;
        }

        /// <summary>
        /// JSON that is missing or cannot be parsed leaves an empty set. Each kept entry needs a
        /// non-blank key that names a layout field, and its lists are cut down to known option
        /// values in option-list order, which also removes duplicates. Stored [5,2,99] with options
        /// [2,5,7] becomes [2,5]. Keys that become equal after normalising overwrite each other, so
        /// the last one wins, and the parsed objects are changed in place.
        /// </summary>
        private Dictionary<string, DetailedConfiguration> LoadDetailedConfigurationSet()
        {
            var vR = new Dictionary<string, DetailedConfiguration>(StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, DetailedConfiguration> vStoredConfigurations = null;

            // validated retrieval from UserSetting
            try
            {
                var vStoredString = Setting.GetUserSettingLongString(SETTING_NAME, "", false);
                if (!string.IsNullOrWhiteSpace(vStoredString))
                {
                    vStoredConfigurations = JsonConvert.DeserializeObject<Dictionary<string, DetailedConfiguration>>(vStoredString);
                }
            }
            catch (Exception)
            {
                // ignore, corrupt or illegal json in storage
            }

            if (vStoredConfigurations != null)
            {
                foreach (var vStoredConfiguration in vStoredConfigurations)
                {
                    // name attribute validation
                    string fieldName = vStoredConfiguration.Key.Trim().ToUpperInvariant();
                    DetailedConfiguration detailedConfiguration = vStoredConfiguration.Value;
                    if (fieldName != string.Empty && detailedConfiguration != null && mLogbookConfiguration.Any(x => x.FieldName == fieldName))
                    {
                        // keep known options only, ordered by default option list
                        if (detailedConfiguration.HopCapacities == null)
                        {
                            detailedConfiguration.HopCapacities = new List<int>();
                        }
                        else
                        {
                            detailedConfiguration.HopCapacities = mHopCapacityOptions.Select(x => x.IntegerValue).Where(x => detailedConfiguration.HopCapacities.Contains(x)).ToList();
                        }

                        if (detailedConfiguration.HandlingRoles == null)
                        {
                            detailedConfiguration.HandlingRoles = new List<int>();
                        }
                        else
                        {
                            detailedConfiguration.HandlingRoles = mHandlingRoleOptions.Select(x => x.IntegerValue).Where(x => detailedConfiguration.HandlingRoles.Contains(x)).ToList();
                        }

                        vR[fieldName] = detailedConfiguration;
                    }
                }
            }

            return vR;
        }

        /// <summary>
        /// Never returns null: a blank name or a field with nothing stored gets a new, default
        /// DetailedConfiguration.
        /// </summary>
        private DetailedConfiguration GetDetailedConfigurationFor(string pFieldName)
        {
            DetailedConfiguration rDC = null;
            if (!string.IsNullOrWhiteSpace(pFieldName))
            {
                mDetailedConfigurationSet.TryGetValue(pFieldName.Trim().ToUpperInvariant(), out rDC);
            }

            if (rDC == null)
            {
                rDC = new DetailedConfiguration();
            }

            return rDC;
        }

        /// <summary>
        /// A null or empty set is stored as "{}"; otherwise it is serialised compactly with null
        /// properties left out. Ids are stored as given, and filtering happens only on load.
        /// </summary>
        public static void StoreDetailedConfigurationSet(int pUserId, IDictionary<string, DetailedConfiguration> pDetailedConfigurationSet)
        {
            string vStoreString = "{}";

            if (pDetailedConfigurationSet != null && pDetailedConfigurationSet.Any())
            {
                vStoreString = JsonConvert.SerializeObject(pDetailedConfigurationSet, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            }

            Setting.SetUserSettingLongString(SETTING_NAME, vStoreString);
        }
    }

    /// <summary>
    /// Ties each source name to its start, finish and duration field names; the constructor is
    /// private, so the three entries in List are the only instances.
    /// </summary>
    public class StartFinishDurationVariant
    {
        private StartFinishDurationVariant(string name, string start, string finish, string duration)
        {
            Name = name;
            Start = start;
            Finish = finish;
            Duration = duration;
        }

        public string Name { get; private set; }

        public string Start { get; private set; }

        public string Finish { get; private set; }

        public string Duration { get; private set; }

        /// <summary>
        /// Case-insensitive match against any of the three field names; the name must not be null,
        /// and ForFieldName ensures that.
        /// </summary>
        private bool ContainsField(string pFieldName)
        {
            return
                pFieldName.Equals(this.Start, StringComparison.InvariantCultureIgnoreCase) ||
                pFieldName.Equals(this.Finish, StringComparison.InvariantCultureIgnoreCase) ||
                pFieldName.Equals(this.Duration, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Trims the name and returns null for null or blank input or an unknown field, otherwise
        /// the first variant that contains it; "blockduration" gives the BLOCK entry.
        /// </summary>
        public static StartFinishDurationVariant ForFieldName(string pFieldName)
        {
            pFieldName = pFieldName?.Trim() ?? string.Empty;
            if (pFieldName == string.Empty)
            {
                return null;
            }

            foreach (var rSFDV in StartFinishDurationVariant.List)
            {
                if (rSFDV.ContainsField(pFieldName))
                {
                    return rSFDV;
                }
            }

            return null;
        }

        public static IReadOnlyList<StartFinishDurationVariant> List { get; } = new StartFinishDurationVariant[]
        {
            new StartFinishDurationVariant("FLIGHT", "DEPARTURETIME", "ARRIVALTIME", "TOTALFLIGHTTIME"),
            new StartFinishDurationVariant("BLOCK", "BLOCKTIMEOFF", "BLOCKTIMEON", "BLOCKDURATION"),
            new StartFinishDurationVariant("DUTY", "DUTYTIMESTART", "DUTYTIMEFINISH", "DUTYDURATION")
        };
    }

    /// <summary>
    /// A source name with start and finish offsets, each clamped to the range MIN_VALID_OFFSET to
    /// MAX_VALID_OFFSET; Empty has an empty source and zero offsets.
    /// </summary>
    public class StartFinishOffsetForDurationConfiguration
    {
        public static StartFinishOffsetForDurationConfiguration Empty { get; } = new StartFinishOffsetForDurationConfiguration(string.Empty, 0, 0);

        public readonly string SourceName;

        public readonly int Start;

        public readonly int Finish;

        public const int MIN_VALID_OFFSET = -120;
        public const int MAX_VALID_OFFSET = 120;

        public StartFinishOffsetForDurationConfiguration(string pSourceName, int pStartOffsetMinutes, int pFinishOffsetMinutes)
        {
            SourceName = pSourceName;
            // Clamps into the range, so 200 becomes 120 and -300 becomes -120, while values inside
            // the range are kept.
            Start = Math.Max(MIN_VALID_OFFSET, Math.Min(MAX_VALID_OFFSET, pStartOffsetMinutes));
            Finish = Math.Max(MIN_VALID_OFFSET, Math.Min(MAX_VALID_OFFSET, pFinishOffsetMinutes));
        }

        public string ToJson()
        {
            // Writes the escaped source name and the two clamped offsets as bare numbers.
            return $"{{\"sourceName\":\"{StringsHelper.JsonEscapeString(SourceName)}\",\"start\":{Start},\"finish\":{Finish}}}";
        }
    }
}
