/*
 * Loads the aircraft characteristic layout from the configuration lines held by ApplicationData
 * and turns it into section trees, flat name lists and a map from field name to display name. It
 * then binds configured field names to the bool properties of Aircraft, AircraftType and
 * MasterAircraftType that carry a MapToAttribute. AircraftCharacteristic is the tree node: section
 * headers become nameless roots and dash-prefixed lines become nested children. The configuration
 * is a lazily created singleton whose ReadConfiguration runs once, on the first Instance access,
 * and fills {{...}} placeholders in display names from terminology settings. Callers then read or
 * write an entity's characteristics by field name through reflection, or ask which characteristics
 * any stored aircraft has.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Ralrevia;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    /// <summary>
    /// A node in a characteristic tree. A section root keeps empty field and display names and only
    /// carries children, while each item node is filled in by
    /// ParseSingleLineIntoAircraftCharacteristic.
    /// </summary>
    public class AircraftCharacteristic
    {
        private string mFieldName;
        private string mDisplayName;
        private List<AircraftCharacteristic> mChildren;
        private List<string> mAlternativeSpellings;

        public AircraftCharacteristic()
        {
            this.mFieldName = string.Empty;
            this.mDisplayName = string.Empty;
            this.mChildren = new List<AircraftCharacteristic>();
            this.mAlternativeSpellings = new List<string>();
        }

        public string FieldName
        {
            get { return this.mFieldName; }
            set { this.mFieldName = value; }
        }

        public string DisplayName
        {
            get { return this.mDisplayName; }
            set { this.mDisplayName = value; }
        }

        public bool HasChildren
        {
            get { return this.mChildren.Count > 0; }
        }

        public List<AircraftCharacteristic> Children
        {
            get { return this.mChildren; }
        }

        public bool HasAlternativeSpellings
        {
            get { return this.mAlternativeSpellings.Count > 0; }
        }

        public List<string> AlternativeSpellings
        {
            get { return this.mAlternativeSpellings; }
        }

        /// <summary>
        /// Splits on '|', trims and upper-cases each piece and drops empty ones, so "abc | |def"
        /// yields ABC and DEF. Any earlier list is replaced rather than extended.
        /// </summary>
        public void SetAlternativeSpellings(string pInput)
        {
            this.mAlternativeSpellings = new List<string>();
            foreach (string lItem in pInput.Split(new char[] { '|' }))
            {
                string lCleanItem = lItem.Trim().ToUpperInvariant();
                if (lCleanItem != string.Empty)
                {
                    this.mAlternativeSpellings.Add(lCleanItem);
                }
            }
        }

        public void AddChild(AircraftCharacteristic pChild)
        {
            this.mChildren.Add(pChild);
        }
    } // class AircraftCharacteristic

    // *******************************************************************
    
    public class AircraftCharacteristicConfiguration
    {
        /// <summary>
        /// Read once at construction; the value "FAA" selects the FAA spellings among the
        /// terminology defaults, and any other value selects the alternative spellings.
        /// </summary>
        private string mCountryCompileMode;
        /// <summary>
        /// Matches {{Name}} tokens made of word characters; group 1 is the bare name handed to
        /// GetAircraftTerminologySettingValue.
        /// </summary>
        private Regex rxTerminologyPlaceholder;
        private string[] mSections;
        private AircraftCharacteristic[] mSectionTrees;
        private string[] mFieldNameFlatList;
        private string[] mDisplayNameFlatList;
        /// <summary>
        /// One array per section, in header order, holding the field names of every item under that
        /// header at any depth.
        /// </summary>
        private string[][] mSectionFieldNameFlatList;
        /// <summary>
        /// Keyed by upper-cased field name; a field name configured twice keeps the display name of
        /// its last occurrence.
        /// </summary>
        private Dictionary<string, string> mDisplayNameByFieldName;

        /// <summary>
        /// Each map holds only the properties whose MapToAttribute name exactly equals a configured
        /// field name; the getters and setters below read and assign bool values through these
        /// maps.
        /// </summary>
        private Dictionary<string, PropertyInfo> mAircraftPropertyByFieldName;
        private Dictionary<string, PropertyInfo> mAircraftTypePropertyByFieldName;
        private Dictionary<string, PropertyInfo> mMasterAircraftTypePropertyByFieldName;

        /// <summary>
        /// Created and filled on the first Instance access, then reused by every later access.
        /// </summary>
        private static AircraftCharacteristicConfiguration mInstance;

        /// <summary>
        /// Must run before ReadConfiguration, because parsing display names uses both the compile
        /// mode and the placeholder regex that are set here.
        /// </summary>
        private AircraftCharacteristicConfiguration()
        {
            this.mCountryCompileMode = Setting.CountryCompileMode;
            this.rxTerminologyPlaceholder = new Regex(@"\{\{(\w+)\}\}", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Constructs the object and reads the configuration on the first access only; later calls
        /// return the same object without rereading.
        /// </summary>
        public static AircraftCharacteristicConfiguration Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new AircraftCharacteristicConfiguration();
                    mInstance.ReadConfiguration();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Makes one pass over the lines and skips blank ones. The first non-blank line must be a
        /// section header, because a dash line before any header indexes an empty ancestry list and
        /// throws. For example, "Gear", "-Retract|Retractable", "--Float|Floats" gives a Gear root
        /// with child ISRETRACT, and ISRETRACT has child ISFLOAT.
        /// </summary>
        private void ReadConfiguration()
        {
            List<string> lSections = new List<string>();
            List<AircraftCharacteristic> lSectionTrees = new List<AircraftCharacteristic>();
            List<string> lFieldNameFlatList = new List<string>();
            List<string> lDisplayNameFlatList = new List<string>();
            List<List<string>> lSectionDisplayNameFlatList = new List<List<string>>();

            // for multi-level characteristics, we use level number (based on how many dashes they have), and an ancestry path of references,
            // that we can then assess when adding children from the configuration file

            string[] lLines = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>().GetAircraftCharacteristicConfigurationLines();
            AircraftCharacteristic lNextCharacteristic;

            // ancestry list
            List<AircraftCharacteristic> lParents = new List<AircraftCharacteristic>();
            // Holds the dash count of the current line; zero marks a section header.
            int lCurrentTreeLevel = 0;

            // scanning configuration
            foreach (string lLine in lLines)
            {
                string lCleanLine = lLine.Trim();
                if (lCleanLine != string.Empty)
                {
                    // find item level (how many dashes)
                    lCurrentTreeLevel = 0;
                    // A header starts a new root and a new per-section field-name list, so later
                    // items are appended to the latest section.
                    if (!lCleanLine.StartsWith("-"))
                    {
                        // must be a section header
                        lSections.Add(lCleanLine);
                        lNextCharacteristic = new AircraftCharacteristic();
                        lSectionTrees.Add(lNextCharacteristic);
                        lSectionDisplayNameFlatList.Add(new List<string>());
                    }
                    else
                    {
                        // Counts leading dashes to get the depth, so "--Float" has level 2.
                        while (lCleanLine.Substring(lCurrentTreeLevel, 1) == "-") { lCurrentTreeLevel++; }
                        lNextCharacteristic = this.ParseSingleLineIntoAircraftCharacteristic(lCleanLine);
                        // Attaches the node to the one last recorded a level up; level-1 items go
                        // under the current section root, which sits in slot 0.
                        lParents[lCurrentTreeLevel - 1].AddChild(lNextCharacteristic);
                        lFieldNameFlatList.Add(lNextCharacteristic.FieldName);
                        lDisplayNameFlatList.Add(lNextCharacteristic.DisplayName);
                        // Although named for display names, this list receives field names and
                        // later becomes mSectionFieldNameFlatList.
                        lSectionDisplayNameFlatList[lSectionDisplayNameFlatList.Count - 1].Add(lNextCharacteristic.FieldName);
                    }

                    // fill up parent list as needed
                    while (lParents.Count < (lCurrentTreeLevel + 1))
                    {
                        // Grows the ancestry list so the slot for this level exists before the
                        // node is stored there as the parent for deeper lines.
                        lParents.Add(null);
                    }

                    // now we want to add this to the parent list at this index ... if no parent, then this is top level.
                    lParents[lCurrentTreeLevel] = lNextCharacteristic;
                }
            }

            // assign arrays
            this.mSections = lSections.ToArray();
            this.mSectionTrees = lSectionTrees.ToArray();
            this.mFieldNameFlatList = lFieldNameFlatList.ToArray();
            this.mDisplayNameFlatList = lDisplayNameFlatList.ToArray();

            this.mSectionFieldNameFlatList = new string[lSectionDisplayNameFlatList.Count][];
            for (int i = 0; i < lSectionDisplayNameFlatList.Count; i++)
            {
                this.mSectionFieldNameFlatList[i] = lSectionDisplayNameFlatList[i].ToArray();
            }

            this.mDisplayNameByFieldName = new Dictionary<string, string>();
            // Field names from parsing are already upper case, so upper-casing the key here only
            // keeps it in line with the lookup in GetDisplayNameForFieldName.
            for (int i = 0; i <= this.mFieldNameFlatList.Length - 1; i++)
            {
                this.mDisplayNameByFieldName[this.mFieldNameFlatList[i].ToUpperInvariant()] = this.mDisplayNameFlatList[i];
            }

            // build aircraft property match-ups
            this.mAircraftPropertyByFieldName = new Dictionary<string, PropertyInfo>();
            // Scans public instance properties and keeps only those whose MapToAttribute names a
            // configured field; the same scan repeats below for AircraftType and
            // MasterAircraftType.
            foreach (PropertyInfo lProperty in typeof(Aircraft).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                MapToAttribute lMap = (MapToAttribute)Attribute.GetCustomAttribute(lProperty, typeof(MapToAttribute), true);
                if (lMap != null)
                {
                    string lFieldName = lMap.Name;
                    // The lookup is case-sensitive against upper-case keys, so a MapTo name such
                    // as "isRetract" would not bind.
                    if (this.mDisplayNameByFieldName.ContainsKey(lFieldName))
                    {
                        this.mAircraftPropertyByFieldName[lFieldName] = lProperty;
                    }
                }
            }

            this.mAircraftTypePropertyByFieldName = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo lProperty in typeof(AircraftType).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                MapToAttribute lMap = (MapToAttribute)Attribute.GetCustomAttribute(lProperty, typeof(MapToAttribute), true);
                if (lMap != null)
                {
                    string lFieldName = lMap.Name;
                    if (this.mDisplayNameByFieldName.ContainsKey(lFieldName))
                    {
                        this.mAircraftTypePropertyByFieldName[lFieldName] = lProperty;
                    }
                }
            }

            this.mMasterAircraftTypePropertyByFieldName = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo lProperty in typeof(MasterAircraftType).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                MapToAttribute lMap = (MapToAttribute)Attribute.GetCustomAttribute(lProperty, typeof(MapToAttribute), true);
                if (lMap != null)
                {
                    string lFieldName = lMap.Name;
                    if (this.mDisplayNameByFieldName.ContainsKey(lFieldName))
                    {
                        this.mMasterAircraftTypePropertyByFieldName[lFieldName] = lProperty;
                    }
                }
            }
        }

        /// <summary>
        /// Splits off the alternative spellings at "~~" first, so their '|' separators never reach
        /// the display-name split. "-Retract|Retractable {{GLIDERORSAILPLANE}}~~ RG | Retract"
        /// gives field ISRETRACT, a display name with the placeholder filled in, and spellings RG
        /// and RETRACT.
        /// </summary>
        private AircraftCharacteristic ParseSingleLineIntoAircraftCharacteristic(string pInput)
        {
            AircraftCharacteristic lReturnCharacteristic = new AircraftCharacteristic();
            string lAlternativeSpellings = string.Empty;
            string[] lWorkParts = pInput.Split(new string[] { "~~" }, StringSplitOptions.None);
            if (lWorkParts.Length > 1) // has alternative spelling
            {
                lAlternativeSpellings = lWorkParts[1].Trim();
            }
            string[] lParts = lWorkParts[0].Split(new char[] { '|' });

            // Every dash in the name part is removed, not only the leading ones, while spaces are
            // kept, so "-Nose-Wheel" becomes ISNOSEWHEEL.
            lReturnCharacteristic.FieldName = "IS" + lParts[0].Trim().ToUpperInvariant().Replace("-", string.Empty);
            if (lParts.Length > 1) // has display name
            {
                // Without a '|' the display name stays empty, and such items are later left out of
                // the display-name lists returned for entities.
                lReturnCharacteristic.DisplayName = this.FillTerminologyPlaceholders(lParts[1]);
            }
            if (lAlternativeSpellings != string.Empty)
            {
                lReturnCharacteristic.SetAlternativeSpellings(lAlternativeSpellings);
            }

            return lReturnCharacteristic;
        }

        /// <summary>
        /// Trims the input, then replaces each {{...}} token with the evaluator's result.
        /// </summary>
        private string FillTerminologyPlaceholders(string pInput)
        {
            return this.rxTerminologyPlaceholder.Replace(pInput.Trim(), this.TerminologyPlaceholdersMatchEvaluator);
        }

        private string TerminologyPlaceholdersMatchEvaluator(Match m)
        {
            return this.GetAircraftTerminologySettingValue(m.Groups[1].Value);
        }

        /// <summary>
        /// Compares the upper-cased name against the known placeholders. Each known one reads a TS_
        /// setting with a built-in default, and the two regional pairs pick their default by
        /// compile mode.
        /// </summary>
        private string GetAircraftTerminologySettingValue(string pPlaceholderName)
        {
            string lPlaceholderName = pPlaceholderName.Trim().ToUpperInvariant();
            switch (lPlaceholderName)
            {
                case "AIRPLANEORAEROPLANE":
                    lPlaceholderName = Setting.GetSettingValue("TS_AIRPLANEORAEROPLANE", (this.mCountryCompileMode != "FAA") ? "Aeroplane" : "Airplane");
                    break;
                case "CARBURATORORCARBURETTOR":
                    lPlaceholderName = Setting.GetSettingValue("TS_CARBURATORORCARBURETTOR", (this.mCountryCompileMode != "FAA") ? "Carburettor" : "Carburator");
                    break;
                case "CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER":
                    lPlaceholderName = Setting.GetSettingValue("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", "Constant Speed Propeller");
                    break;
                case "RECIPROCATINGENGINEORPISTONEGNGINE":
                    lPlaceholderName = Setting.GetSettingValue("TS_RECIPROCATINGENGINEORPISTONEGNGINE", "Reciprocating Engine");
                    break;
                case "INTEGRALPARACHUTEORBALLISTICPARACHUTE":
                    lPlaceholderName = Setting.GetSettingValue("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", "Ballistic Parachute");
                    break;
                case "GLIDERORSAILPLANE":
                    lPlaceholderName = Setting.GetSettingValue("TS_GLIDERORSAILPLANE", "Glider");
                    break;
                case "CORPORATEORBUSINESS":
                    lPlaceholderName = Setting.GetSettingValue("TS_CORPORATEORBUSINESS", "Corporate");
                    break;
                case "AIRSHIPORDIRIGIBLE":
                    lPlaceholderName = Setting.GetSettingValue("TS_AIRSHIPORDIRIGIBLE", "Airship");
                    break;
                case "AIRSHIPORDIRIGIBLEORZEPPELIN":
                    lPlaceholderName = Setting.GetSettingValue("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "Airship");
                    break;
                case "BLIMPORDIRIGIBLE":
                    lPlaceholderName = Setting.GetSettingValue("TS_BLIMPORDIRIGIBLE", "Blimp");
                    break;
                case "EMSORAMBULANCEORAIRAMBULANCE":
                    lPlaceholderName = Setting.GetSettingValue("TS_EMSORAMBULANCEORAIRAMBULANCE", "EMS");
                    break;
                case "CARGOORFREIGHT":
                    lPlaceholderName = Setting.GetSettingValue("TS_CARGOORFREIGHT", "Cargo");
                    break;
                // Unknown names come back upper-cased without braces, so "{{Foo}}" renders as FOO.
                default:
                    if (lPlaceholderName.StartsWith("CUSTOM"))
                    {
                        int lWhich = 0;
                        // "CUSTOM3" parses to 3 and reads the setting CUSTOM_AC_CHAR3. A suffix
                        // that is not an integer, as in CUSTOMX, leaves the name itself as the
                        // result.
                        if (int.TryParse(lPlaceholderName.Trim().Replace("CUSTOM", string.Empty), out lWhich))
                        {
                            lPlaceholderName = this.GetCustomAircraftCharacteristicDisplayName(lWhich);
                            // An unset custom name renders as a prompt text instead of an empty
                            // label.
                            if (lPlaceholderName == string.Empty) { lPlaceholderName = "(configure me in 'setup')"; }
                        }
                    }
                    break;
            }
            return lPlaceholderName;
        }

        private string GetCustomAircraftCharacteristicDisplayName(int pWhich)
        {
            return Setting.GetSettingValue("CUSTOM_AC_CHAR" + pWhich, string.Empty);
        }

        public string[] Sections
        {
            get { return this.mSections; }
        }

        public AircraftCharacteristic[] SectionTrees
        {
            get { return this.mSectionTrees; }
        }

        public string[] FieldNameFlatList
        {
            get { return this.mFieldNameFlatList; }
        }

        public string[] DisplayNameFlatList
        {
            get { return this.mDisplayNameFlatList; }
        }

        public string[][] SectionFieldNameFlatList
        {
            get { return this.mSectionFieldNameFlatList; }
        }

        public Dictionary<string, string> DisplayNameByFieldName
        {
            get { return this.mDisplayNameByFieldName; }
        }

        /// <summary>
        /// Trims and upper-cases the argument to match the map keys; an unknown name yields an
        /// empty string rather than throwing.
        /// </summary>
        public string GetDisplayNameForFieldName(string pFieldName)
        {
            string lReturner = string.Empty;
            pFieldName = pFieldName.Trim().ToUpperInvariant();
            if (this.mDisplayNameByFieldName.ContainsKey(pFieldName))
            {
                lReturner = this.mDisplayNameByFieldName[pFieldName];
            }
            return lReturner;
        }

        /// <summary>
        /// Maps each assigned field name to its display name and drops those without one, so the
        /// result can be shorter than the field-name list.
        /// </summary>
        public string[] GetAssignedCharacteristicDisplayNamesForAircraft(Aircraft pAircraft)
        {
            List<string> lReturner = new List<string>();
            string[] lFieldNames = this.GetAssignedCharacteristicFieldNamesForAircraft(pAircraft);
            foreach (string lFieldName in lFieldNames)
            {
                string lDisplayName = this.GetDisplayNameForFieldName(lFieldName);
                if (lDisplayName != string.Empty) { lReturner.Add(lDisplayName); }
            }
            return lReturner.ToArray();
        }

        /// <summary>
        /// Reads every mapped property of the aircraft and returns the field names whose value is
        /// true, in the dictionary's enumeration order; a null aircraft gives an empty array.
        /// </summary>
        public string[] GetAssignedCharacteristicFieldNamesForAircraft(Aircraft pAircraft)
        {
            List<string> lReturner = new List<string>();
            if (pAircraft != null)
            {
                foreach (string lFieldName in this.mAircraftPropertyByFieldName.Keys)
                {
                    PropertyInfo lProperty = this.mAircraftPropertyByFieldName[lFieldName];
                    if (lProperty != null)
                    {
                        // The cast expects each mapped property to be bool; any other type throws
                        // InvalidCastException.
                        if ((bool)lProperty.GetValue(pAircraft, null)) { lReturner.Add(lFieldName); }
                    }
                }
            }
            return lReturner.ToArray();
        }

        /// <summary>
        /// Writes every mapped property, not only the named ones: a field name in the list sets its
        /// property to true and all others become false.
        /// </summary>
        public void SetAssignedCharacteristicFieldNamesForAircraft(Aircraft pAircraft, string[] pFieldNames)
        {
            // Wrapping each name in bars lets a plain Contains test match whole names only.
            // ["isRetract", "ISFLOAT"] becomes "|ISRETRACT||ISFLOAT|", where "|ISFLOATS|" finds no
            // match. Names are upper-cased but not trimmed.
            string lPatterner = "|" + string.Join("||", pFieldNames).ToUpperInvariant() + "|";

            foreach (string lFieldName in this.mAircraftPropertyByFieldName.Keys)
            {
                PropertyInfo lProperty = this.mAircraftPropertyByFieldName[lFieldName];
                if (lProperty != null)
                {
                    lProperty.SetValue(pAircraft, lPatterner.Contains("|" + lFieldName + "|"), null);
                }
            }
        }

        /// <summary>
        /// Same as the Aircraft version, but resolved through the AircraftType field names.
        /// </summary>
        public string[] GetAssignedCharacteristicDisplayNamesForAircraftType(AircraftType pAircraftType)
        {
            List<string> lReturner = new List<string>();
            string[] lFieldNames = this.GetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType);
            foreach (string lFieldName in lFieldNames)
            {
                string lDisplayName = this.GetDisplayNameForFieldName(lFieldName);
                if (lDisplayName != string.Empty) { lReturner.Add(lDisplayName); }
            }
            return lReturner.ToArray();
        }

        /// <summary>
        /// Same as the Aircraft version, but over the AircraftType property map.
        /// </summary>
        public string[] GetAssignedCharacteristicFieldNamesForAircraftType(AircraftType pAircraftType)
        {
            List<string> lReturner = new List<string>();
            if (pAircraftType != null)
            {
                foreach (string lFieldName in this.mAircraftTypePropertyByFieldName.Keys)
                {
                    PropertyInfo lProperty = this.mAircraftTypePropertyByFieldName[lFieldName];
                    if (lProperty != null)
                    {
                        if ((bool)lProperty.GetValue(pAircraftType, null)) { lReturner.Add(lFieldName); }
                    }
                }
            }
            return lReturner.ToArray();
        }

        /// <summary>
        /// Same whole-name bar matching as the Aircraft setter, writing every mapped AircraftType
        /// property.
        /// </summary>
        public void SetAssignedCharacteristicFieldNamesForAircraftType(AircraftType pAircraftType, string[] pFieldNames)
        {
            string lPatterner = "|" + string.Join("||", pFieldNames).ToUpperInvariant() + "|";

            foreach (string lFieldName in this.mAircraftTypePropertyByFieldName.Keys)
            {
                PropertyInfo lProperty = this.mAircraftTypePropertyByFieldName[lFieldName];
                if (lProperty != null)
                {
                    lProperty.SetValue(pAircraftType, lPatterner.Contains("|" + lFieldName + "|"), null);
                }
            }
        }

        /// <summary>
        /// Same as the Aircraft version, but resolved through the MasterAircraftType field names.
        /// </summary>
        public string[] GetAssignedCharacteristicDisplayNamesForMasterAircraftType(MasterAircraftType pMasterAircraftType)
        {
            List<string> lReturner = new List<string>();
            string[] lFieldNames = this.GetAssignedCharacteristicFieldNamesForMasterAircraftType(pMasterAircraftType);
            foreach (string lFieldName in lFieldNames)
            {
                string lDisplayName = this.GetDisplayNameForFieldName(lFieldName);
                if (lDisplayName != string.Empty) { lReturner.Add(lDisplayName); }
            }
            return lReturner.ToArray();
        }

        /// <summary>
        /// Same as the Aircraft version, but over the MasterAircraftType property map; this type
        /// has no setter here.
        /// </summary>
        public string[] GetAssignedCharacteristicFieldNamesForMasterAircraftType(MasterAircraftType pMasterAircraftType)
        {
            List<string> lReturner = new List<string>();
            if (pMasterAircraftType != null)
            {
                foreach (string lFieldName in this.mMasterAircraftTypePropertyByFieldName.Keys)
                {
                    PropertyInfo lProperty = this.mMasterAircraftTypePropertyByFieldName[lFieldName];
                    if (lProperty != null)
                    {
                        if ((bool)lProperty.GetValue(pMasterAircraftType, null)) { lReturner.Add(lFieldName); }
                    }
                }
            }
            return lReturner.ToArray();
        }

        /// <summary>
        /// Runs one storage query per configured field name, in configuration order, and adds the
        /// field name with its display name when at least one stored aircraft has that flag set to
        /// true. Field names go into the filter text as they are, so each must name a column of the
        /// Aircraft store. A field name listed twice whose query finds rows makes Add throw on the
        /// duplicate key.
        /// </summary>
        public Dictionary<string, string> GetPresentAircraftCharacteristics()
        {
            Dictionary<string, string> lReturner = new Dictionary<string, string>();

            for (int i = 0; i < this.mFieldNameFlatList.Length; i++)
            {
                // find the scalar count of each var where it's true
                string lFilterSql = string.Format("{0}=@Value", this.mFieldNameFlatList[i]);
                // The value true is passed as the @Value parameter rather than written into the
                // filter text.
                CSList<Aircraft> lCountList = CSObject<Aircraft, int>.List(lFilterSql, "@Value", true);
                if (lCountList.CountFast > 0)
                {
                    lReturner.Add(this.mFieldNameFlatList[i], this.mDisplayNameFlatList[i]);
                }
            }

            return lReturner;
        }
    } // class AircraftCharacteristicConfiguration
}
