/*
 * Loads an outline of aircraft characteristics into trees once, through the lazily built Instance.
 * It then uses those trees to read, set and describe the boolean characteristic flags on Aircraft,
 * AircraftType and MasterAircraftType records. ReadConfiguration turns each configuration line
 * into a node: the count of leading dashes gives its depth, and lines without dashes start new
 * sections. It also fills parallel flat lists of field names and display names. Each configured
 * field name is then linked to the public properties of the three record types whose MapTo
 * attribute carries that name, so the get and set methods work by reflection.
 * GetDescriptionBasedOnCharacteristics walks leaf paths below three remembered section roots to
 * build a short phrase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using System.Reflection;

using Dallatix.Core.DataModels;

namespace Dallatix.Core
{
    /// <summary>
    /// Singleton. ReadConfiguration fills every field on first access to Instance, and the fields
    /// are only read afterwards, except the three path caches, which fill on first use by
    /// GetDescriptionBasedOnCharacteristics.
    /// </summary>
    public class AircraftCharacteristicConfiguration
    {
        /// <summary>
        /// The single shared instance, null until Instance is first read.
        /// </summary>
        private static AircraftCharacteristicConfiguration mInstance;

        /// <summary>
        /// Read once at construction, so later changes to the setting are not seen by this
        /// instance; the value "FAA" selects the US spellings in
        /// GetAircraftTerminologySettingValue.
        /// </summary>
        string mCountryCompileMode;
        /// <summary>
        /// Matches a {{name}} placeholder, where name is one or more word characters; group 1 holds
        /// the name passed to the settings lookup.
        /// </summary>
        System.Text.RegularExpressions.Regex rxTerminologyPlaceholder;
        string[] mSections; // the outmost nodes
        AircraftCharacteristic[] mSectionTrees; // provides baloon with tree structure - under each outmost node there may be child nodes, and each of these may also have further child nodes, etc, no limit.
        string[] mFieldNameFlatList; // simple list of all the tree nodes currently in the configuration file, excluding 'outmost nodes'
        string[] mDisplayNameFlatList; // Display names for FieldNameFlatList - exact same number of elements, and in the same order.

        string[][] mSectionFieldNameFlatList; // a list of lists of FieldName sorted in alpha order, corresponding to Sections.

        // convenience access collections
        private Dictionary<string, string> mDisplayNameByFieldName;
        /// <summary>
        /// Keys are configured field names in upper case, such as ISAIRPLANE; values are Aircraft
        /// properties whose MapTo attribute gives that exact name. A configured name that no
        /// property maps to has no entry, so the get and set methods ignore it.
        /// </summary>
        private Dictionary<string, PropertyInfo> mAircraftPropertyByFieldName;
        /// <summary>
        /// Built the same way as the Aircraft map, but over the properties of AircraftType.
        /// </summary>
        Dictionary<string, PropertyInfo> mAircraftTypePropertyByFieldName;
        /// <summary>
        /// Built the same way as the Aircraft map, but over the properties of MasterAircraftType.
        /// </summary>
        Dictionary<string, PropertyInfo> mMasterAircraftTypePropertyByFieldName;

        // quick access facility to tree section trees for certain section names:
        AircraftCharacteristic mSectionTree_BasicAircraftType;
        /// <summary>
        /// Cache of the leaf paths below the basic-aircraft-type root, built by GetSectionPaths the
        /// first time a description needs it; the other two path caches work the same way.
        /// </summary>
        List<List<AircraftCharacteristic>> mSectionPaths_BasicAircraftType;
        /// <summary>
        /// Set while reading to the root of whichever section contains a node named ISLAND; the
        /// other two roots are found by ISAIRPLANE and ISSINGLE_ENGINE. A root stays null when the
        /// configuration has no such node, and the description then skips that section.
        /// </summary>
        AircraftCharacteristic mSectionTree_TerrainAndPerformance;
        List<List<AircraftCharacteristic>> mSectionPaths_TerrainAndPerformance;
        AircraftCharacteristic mSectionTree_NumberOfEngines;
        List<List<AircraftCharacteristic>> mSectionPaths_NumberOfEngines;

        /// <summary>
        /// This is a singleton, so cannot be instantiated except though on on its member functions.
        /// </summary>
        private AircraftCharacteristicConfiguration()
        {
            mCountryCompileMode = DataModels.Setting.CountryCompileMode;
            // The doubled backslashes escape the braces for the regex, so
            // "{{AirplaneOrAeroplane}}" matches as a whole with group 1 = "AirplaneOrAeroplane".
            this.rxTerminologyPlaceholder = new System.Text.RegularExpressions.Regex("\\{\\{(\\w+)\\}\\}", 
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Builds the trees, the flat lists and the property maps in one pass over the
        /// configuration lines, then copies the lists into the array fields.
        /// </summary>
        private void ReadConfiguration()
        {
            List<string> _sections = new List<string>();
            List<AircraftCharacteristic> _sectionTrees = new List<AircraftCharacteristic>();

            List<string> _fieldNameFlatList = new List<string>();
            List<string> _displayNameFlatList = new List<string>();
            List<List<string>> _sectionFieldNameFlatList = new List<List<string>>();

            AircraftCharacteristic _node;
            // Invariant: _stack[n] holds the most recent node read at depth n, and index 0 holds
            // the current section root.
            List<AircraftCharacteristic> _stack = new List<AircraftCharacteristic>();
            int _level = 0;
            
            // Lines come from the ApplicationData registered in the TinyIoC container and are read
            // in order. Order matters, since each dashed line attaches to the most recent node one
            // level above it.
            foreach (string _cLine in TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>().GetAircraftCharacteristicConfigurationLines())
            {
                string _line = _cLine.Trim();
                // Blank lines are skipped and leave the stack unchanged.
                if (_line != string.Empty)
                {
                    _level = 0;
                    if (_line.StartsWith("-"))
                    {
                        // Counts the leading dashes: "---Foo" gives level 3. The line is trimmed
                        // and starts with "-", so the level is at least 1.
                        while (_line.Substring(_level, 1) == "-") { _level++; }

                        _node = this.ParseSingleLineIntoAircraftCharacteristic(_line);
                        // The parent comes from the slot one level up. The first dashed line
                        // therefore needs a section line before it, and a line should be at most
                        // one dash deeper than the line before it; otherwise it attaches to an
                        // older node left in that slot.
                        _stack[_level - 1].AddChild(_node);

                        _fieldNameFlatList.Add(_node.FieldName);
                        _displayNameFlatList.Add(_node.DisplayName);
                        // The field name is appended, in file order, to the list of the section
                        // started most recently.
                        _sectionFieldNameFlatList[_sectionFieldNameFlatList.Count - 1].Add(_node.FieldName);
                        // Records which section root contains one of three marker nodes; if a
                        // marker appears under more than one section, the last one read wins.
                        switch (_node.FieldName.ToUpperInvariant())
                        {
                            case "ISAIRPLANE":
                                this.mSectionTree_BasicAircraftType = _stack[0];
                                break;
                            case "ISLAND":
                                this.mSectionTree_TerrainAndPerformance = _stack[0];
                                break;
                            case "ISSINGLE_ENGINE":
                                this.mSectionTree_NumberOfEngines = _stack[0];
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // outmost nodes
                        _sections.Add(_line);
                        // A section root gets no field name or display name here; its text goes
                        // only into _sections, so roots never appear in the flat lists.
                        _node = new AircraftCharacteristic();
                        _sectionTrees.Add(_node);
                        _sectionFieldNameFlatList.Add(new List<string>());
                    }

                    // make sure stack has room in it to put _node at index = _level
                    while (_stack.Count < _level + 1) { _stack.Add(null); }

                    // Trace: "Basic" goes to slot 0, "-Airplane" becomes a child of slot 0 and
                    // goes to slot 1, and "--Tailwheel" becomes a child of slot 1 and goes to slot
                    // 2.
                    _stack[_level] = _node;
                }
            }

            this.mSections = _sections.ToArray();
            this.mSectionTrees = _sectionTrees.ToArray();
            this.mFieldNameFlatList = _fieldNameFlatList.ToArray();
            this.mDisplayNameFlatList = _displayNameFlatList.ToArray();
            // Copies each section's list into its own array, so SectionFieldNameFlatList[i] lines
            // up with Sections[i].
            this.mSectionFieldNameFlatList = new string[_sectionFieldNameFlatList.Count][];
            for (int i = 0; i < _sectionFieldNameFlatList.Count; i++) { this.mSectionFieldNameFlatList[i] = _sectionFieldNameFlatList[i].ToArray(); }

            // Create indexed collections
            this.mDisplayNameByFieldName = new Dictionary<string, string>();
            // Keys are upper-cased. A field name repeated in the configuration keeps the display
            // name of its last occurrence, while the flat lists keep both entries.
            for (int i = 0; i <= this.mFieldNameFlatList.Length - 1; i++  )
            {
                this.mDisplayNameByFieldName[this.mFieldNameFlatList[i].ToUpperInvariant()] = this.mDisplayNameFlatList[i];
            }
            this.mAircraftPropertyByFieldName = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo _pinfo in typeof(Dallatix.Core.DataModels.Aircraft).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // The final true also searches inherited attributes; properties without MapTo are
                // skipped.
                MapToAttribute _attr = (MapToAttribute)Attribute.GetCustomAttribute(_pinfo, typeof(MapToAttribute), true);
                if (_attr != null)
                {
                    string _fieldName = _attr.Name;
                    // ContainsKey is case-sensitive here, so only a MapTo name written exactly as
                    // the upper-case field name (for example "ISLAND") is mapped.
                    if (this.mDisplayNameByFieldName.ContainsKey(_fieldName))
                    {
                        this.mAircraftPropertyByFieldName[_fieldName] = _pinfo;
                    }
                }
            }

            this.mAircraftTypePropertyByFieldName = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo _pinfo in typeof(Dallatix.Core.DataModels.AircraftType).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                MapToAttribute _attr = (MapToAttribute)Attribute.GetCustomAttribute(_pinfo, typeof(MapToAttribute), true);
                if (_attr != null)
                {
                    string _fieldName = _attr.Name;
                    if (this.mDisplayNameByFieldName.ContainsKey(_fieldName))
                    {
                        this.mAircraftTypePropertyByFieldName[_fieldName] = _pinfo;
                    }
                }
            }
            this.mMasterAircraftTypePropertyByFieldName = new Dictionary<string, PropertyInfo>();
            // Same mapping as for Aircraft and AircraftType, repeated for MasterAircraftType.
            foreach (PropertyInfo _pinfo in typeof(DataModels.Ralrevia.MasterAircraftType).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                MapToAttribute _attr = (MapToAttribute)Attribute.GetCustomAttribute(_pinfo, typeof(MapToAttribute), true);
                if (_attr != null)
                {
                    string _fieldName = _attr.Name;
                    if (this.mDisplayNameByFieldName.ContainsKey(_fieldName))
                    {
                        this.mMasterAircraftTypePropertyByFieldName[_fieldName] = _pinfo;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a line like: "-Airplane|{{AirplaneOrAeroplane}}" into an AircraftCharacteristic instance.
        /// </summary>
        /// <param name="pInput">Original line from configuration file.</param>
        /// <returns>Aircraft Characteristic instance that corresponds to it.</returns>
        private AircraftCharacteristic ParseSingleLineIntoAircraftCharacteristic(string pInput)
        {
            // Trace: "--Single_Engine|One engine ~~ alt" splits on "~~" into the text before it
            // and "alt". The first part splits on '|' into "--Single_Engine" and "One engine ".
            // This gives FieldName "ISSINGLE_ENGINE", DisplayName "One engine" and the alternative
            // spellings "alt".
            AircraftCharacteristic _ac = new AircraftCharacteristic();
            string _alternativeSpellings = string.Empty;
            // Only the text between the first and second "~~" is used as alternative spellings;
            // anything after a second "~~" is dropped.
            string[] _altSpellingBlocks = pInput.Split(new string[] {"~~"}, StringSplitOptions.None);
            if (_altSpellingBlocks.Length > 1)
            {
                _alternativeSpellings = _altSpellingBlocks[1].Trim();
            }
            string[] _blocks = _altSpellingBlocks[0].Split(new char[] { '|' });
            // A Field Name always starts with "Is"
            _ac.FieldName = "IS" + _blocks[0].Trim().ToUpperInvariant().Replace("-", string.Empty);
            // A line without '|' leaves DisplayName unset here, and any third '|' block is
            // ignored.
            if (_blocks.Length > 1)
            {
                _ac.DisplayName = this.FillTerminologyPlaceholders(_blocks[1]);
            }
            if (_alternativeSpellings != string.Empty)
            {
                _ac.SetAlternativeSpellings(_alternativeSpellings);
            }
            return _ac;
        }

        /// <summary>
        /// Trims the input and replaces each {{name}} with its terminology value; text outside the
        /// placeholders is kept as it is.
        /// </summary>
        private string FillTerminologyPlaceholders(string pInput)
        {
            return rxTerminologyPlaceholder.Replace(pInput.Trim(), this.TerminologyPlaceholdersMatchEvaluator);
        }

        private string TerminologyPlaceholdersMatchEvaluator(System.Text.RegularExpressions.Match m)
        {
            return GetAircraftTerminologySettingValue(m.Groups[1].Value);
        }

        private string GetAircraftTerminologySettingValue(string pPlaceholderName)
        {
            // Names are matched in upper case. An unknown name falls through the switch and comes
            // back as that upper-case name, so "{{Foo}}" becomes "FOO".
            string _output = pPlaceholderName.Trim().ToUpperInvariant();
            switch (_output)
            {
                case "AIRPLANEORAEROPLANE":
                    // Each case first reads the setting "TS_" plus the placeholder name and uses
                    // the built-in wording only when that setting is empty.
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "AIRPLANEORAEROPLANE", string.Empty);
                    if (string.Empty == _output)
                    {
                        // Only this placeholder and the carburetor one depend on the compile mode;
                        // the others fall back to one fixed wording.
                        _output = mCountryCompileMode == "FAA" ? "Airplane" : "Aeroplane";
                    }
                    break;
                case "CARBURATORORCARBURETTOR":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "CARBURATORORCARBURETTOR", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = mCountryCompileMode == "FAA" ? "Carburator" : "Carburettor";
                    }
                    break;
                case "CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Constant Speed Propeller";
                    }
                    break;
                case "RECIPROCATINGENGINEORPISTONEGNGINE":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "RECIPROCATINGENGINEORPISTONEGNGINE", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Reciprocating Engine";
                    }
                    break;
                case "INTEGRALPARACHUTEORBALLISTICPARACHUTE":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "INTEGRALPARACHUTEORBALLISTICPARACHUTE", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Ballistic Parachute";
                    }
                    break;
                case "GLIDERORSAILPLANE":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "GLIDERORSAILPLANE", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Glider";
                    }
                    break;
                case "CORPORATEORBUSINESS":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "CORPORATEORBUSINESS", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Corporate";
                    }
                    break;
                case "AIRSHIPORDIRIGIBLE":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "AIRSHIPORDIRIGIBLE", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Airship";
                    }
                    break;
                case "AIRSHIPORDIRIGIBLEORZEPPELIN":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "AIRSHIPORDIRIGIBLEORZEPPELIN", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Airship";
                    }
                    break;
                case "BLIMPORDIRIGIBLE":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "BLIMPORDIRIGIBLE", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Blimp";
                    }
                    break;
                case "EMSORAMBULANCEORAIRAMBULANCE":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "EMSORAMBULANCEORAIRAMBULANCE", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "EMS";
                    }
                    break;
                case "CARGOORFREIGHT":
                    _output = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_" + "CARGOORFREIGHT", string.Empty);
                    if (string.Empty == _output)
                    {
                        _output = "Cargo";
                    }
                    break;
                default:
                    // Trace: "{{Custom3}}" becomes "CUSTOM3", which leaves "3" and reads setting
                    // "CUSTOM_AC_CHAR3"; an empty value shows the setup hint. "CUSTOMX" fails to
                    // parse and is returned unchanged.
                    if (_output.StartsWith("CUSTOM"))
                    {
                        int _which = 0;
                        if (int.TryParse(_output.Trim().Replace("CUSTOM", string.Empty), out _which))
                        {
                            _output = GetCustomAircraftCharacteristicDisplayName(_which);
                            if (_output == string.Empty)
                            {
                                _output = "(configure me in 'setup')";
                            }
                        }
                    }
                    break;
            }
            return _output;
        }

        /// <summary>
        /// Reads setting "CUSTOM_AC_CHAR" followed by the number, with an empty string as the
        /// default.
        /// </summary>
        private string GetCustomAircraftCharacteristicDisplayName(int pWhich)
        {
            return Dallatix.Core.DataModels.Setting.GetSettingValue("CUSTOM_AC_CHAR" + pWhich.ToString(), string.Empty);
        }
        
        /// <summary>
        /// Creates the instance and reads the configuration on first access; every later access
        /// returns that same object without reading again.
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
        /// These properties return the stored arrays and dictionary themselves, so every caller
        /// shares the same objects.
        /// </summary>
        public string[] Sections { get { return this.mSections; } }
        public AircraftCharacteristic[] SectionTrees { get { return this.mSectionTrees; } }
        public string[] FieldNameFlatList { get { return this.mFieldNameFlatList; } }
        public string[] DisplayNameFlatList { get { return this.mDisplayNameFlatList; } }
        public string[][] SectionFieldNameFlatList { get { return this.mSectionFieldNameFlatList; } }
        public Dictionary<string, string> DisplayNameByFieldName { get { return this.mDisplayNameByFieldName; } }

        /// <summary>
        /// Trims and upper-cases before the lookup, so " isAirplane" finds the ISAIRPLANE entry; an
        /// unknown name gives an empty string.
        /// </summary>
        public string GetDisplayNameForFieldName(string pFieldName)
        {
            string _output = string.Empty;
            pFieldName = pFieldName.Trim().ToUpperInvariant();
            if (mDisplayNameByFieldName.ContainsKey(pFieldName))
            {
                _output = mDisplayNameByFieldName[pFieldName];
            }
            return _output;
        }

        /// <param name="pAircraft">Aircraft with flags set to its respective AircraftCharacteristics (ref ResultAircraft class).</param>
        public string[] GetAssignedCharacteristicDisplayNamesForAircraft(Dallatix.Core.DataModels.Aircraft pAircraft)
        {
            List<string> _attributes = new List<string>();
            foreach (string s in this.GetAssignedCharacteristicFieldNamesForAircraft(pAircraft))
            {
                string _dName = GetDisplayNameForFieldName(s);
                if (_dName != string.Empty) { _attributes.Add(_dName); }
            }
            return _attributes.ToArray();
        }

        /// <summary>
        /// A null aircraft gives an empty array. Otherwise each mapped property is read and cast to
        /// bool, so every mapped property has to be a bool, and the name of each property that is
        /// true is returned.
        /// </summary>
        public string[] GetAssignedCharacteristicFieldNamesForAircraft(Dallatix.Core.DataModels.Aircraft pAircraft)
        {
            List<string> _attributes = new List<string>();
            if (pAircraft != null)
            {
                foreach (string _fieldName in this.mAircraftPropertyByFieldName.Keys)
                {
                    PropertyInfo _p = mAircraftPropertyByFieldName[_fieldName];
                    if (_p != null)
                    {
                        bool _v = (bool)_p.GetValue(pAircraft, null);
                        if (_v) 
                        {
                            _attributes.Add(_fieldName);
                        }
                    }
                }
            }
            return _attributes.ToArray();
        }

        public void SetAssignedCharacteristicFieldNamesForAircraft(Dallatix.Core.DataModels.Aircraft pAircraft, string[] pFieldNames)
        {
            // Builds a delimited upper-case list so each name is matched whole. Trace:
            // {"isAirplane","ISLAND"} gives "|ISAIRPLANE||ISLAND|", which contains "|ISLAND|", but
            // a field named ISLAND_X finds no match. A null array throws from string.Join.
            string _cList = "|" + string.Join("||", pFieldNames).ToUpperInvariant() + "|";

            foreach (string _fieldName in this.mAircraftPropertyByFieldName.Keys)
            {
                PropertyInfo _p = mAircraftPropertyByFieldName[_fieldName];
                if (_p != null)
                {
                    // Every mapped property is assigned, so a field missing from pFieldNames is
                    // cleared to false, and an empty array clears them all; names with no mapped
                    // property are ignored.
                    _p.SetValue(pAircraft, _cList.Contains("|" + _fieldName + "|"), null);
                }
            }
        }

        /// <summary>
        /// Same as the Aircraft version, but reads the AircraftType flags.
        /// </summary>
        public string[] GetAssignedCharacteristicDisplayNamesForAircraftType(Dallatix.Core.DataModels.AircraftType pAircraftType)
        {
            List<string> _attributes = new List<string>();
            foreach (string s in this.GetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType))
            {
                string _dName = GetDisplayNameForFieldName(s);
                if (_dName != string.Empty) { _attributes.Add(_dName); }
            }
            return _attributes.ToArray();
        }

        /// <summary>
        /// Same as the Aircraft version, but uses the AircraftType property map; null input gives
        /// an empty array.
        /// </summary>
        public string[] GetAssignedCharacteristicFieldNamesForAircraftType(Dallatix.Core.DataModels.AircraftType pAircraftType)
        {
            List<string> _attributes = new List<string>();
            if (pAircraftType != null)
            {
                foreach (string _fieldName in this.mAircraftTypePropertyByFieldName.Keys)
                {
                    PropertyInfo _p = mAircraftTypePropertyByFieldName[_fieldName];
                    if (_p != null)
                    {
                        bool _v = (bool)_p.GetValue(pAircraftType, null);
                        if (_v) { _attributes.Add(_fieldName); }
                    }
                }
            }
            return _attributes.ToArray();
        }

        /// <summary>
        /// Same as the Aircraft version: each mapped AircraftType flag is set to whether its name
        /// appears in pFieldNames.
        /// </summary>
        public void SetAssignedCharacteristicFieldNamesForAircraftType(Dallatix.Core.DataModels.AircraftType pAircraftType, string[] pFieldNames)
        {
            string _cList = "|" + string.Join("||", pFieldNames).ToUpperInvariant() + "|";

            foreach (string _fieldName in this.mAircraftTypePropertyByFieldName.Keys)
            {
                PropertyInfo _p = mAircraftTypePropertyByFieldName[_fieldName];
                if (_p != null)
                {
                    _p.SetValue(pAircraftType, _cList.Contains("|" + _fieldName + "|"), null);
                }
            }
        }

        /// <summary>
        /// Replaces all of an aircraft type's flags with a preset list for supertypes 0 to 15,
        /// numbered as in GetDescriptionForSuperType. Preset names that have no mapped property are
        /// skipped by the setter.
        /// </summary>
        public void SetAssignedCharacteristicFieldNamesForAircraftTypeBySuperType(Dallatix.Core.DataModels.AircraftType pAircraftType, int pSuperType)
        {
            // Any other supertype keeps this empty list, so every mapped flag is cleared to false.
            string[] _superTypes = new string[] { };

            switch (pSuperType)
	        {
                case 0:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISRECIPROCATING_ENGINE", "ISSINGLE_ENGINE", "ISTAILWHEEL", "ISHIGH_WING", "ISTUBE_AND_FABRIC", "ISWEIGHS_UNDER_12500" };
                    break;
                case 1:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISRECIPROCATING_ENGINE", "ISSINGLE_ENGINE", "ISTRICYCLE_GEAR", "ISHIGH_WING", "ISWEIGHS_UNDER_12500" };
                    break;
                case 2:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISRECIPROCATING_ENGINE", "ISSINGLE_ENGINE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISWEIGHS_UNDER_12500" };
                    break;
                case 3:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISRECIPROCATING_ENGINE", "ISFUEL_INJECTED", "ISCONSTANT_SPEED_PROPELLER",
                        "ISSINGLE_ENGINE", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISHIGH_WING", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISCOMPLEX", "ISWEIGHS_UNDER_12500"};
                    break;
                case 4:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISRECIPROCATING_ENGINE", "ISFUEL_INJECTED", "ISCONSTANT_SPEED_PROPELLER",
                        "ISSINGLE_ENGINE", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISCOMPLEX", "ISWEIGHS_UNDER_12500"};
                    break;
                case 5:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISRECIPROCATING_ENGINE", "ISFUEL_INJECTED", "ISCONSTANT_SPEED_PROPELLER", "ISMULTI_ENGINE", "ISTWO_ENGINES",
                        "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISCOMPLEX", "ISWEIGHS_UNDER_12500"};
                    break;
                case 6:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISCONSTANT_SPEED_PROPELLER", "ISTURBINE", "ISTURBOPROP", "ISFMS", "ISEFIS", "ISMULTI_ENGINE",
                        "ISTWO_ENGINES", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISHIGH_WING", "ISPRESSURIZED", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISCOMPLEX", "ISMULTICREW",
                        "ISREQUIRES_TYPE_RATING", "ISWEIGHS_12500_TO_41000", "ISAIRLINER" };
                    break;
                case 7:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISCONSTANT_SPEED_PROPELLER", "ISTURBINE", "ISTURBOPROP", "ISFMS", "ISEFIS", "ISMULTI_ENGINE",
                        "ISTWO_ENGINES", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISPRESSURIZED", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISCOMPLEX", "ISMULTICREW",
                        "ISREQUIRES_TYPE_RATING", "ISWEIGHS_12500_TO_41000", "ISAIRLINER"};
                    break;
                case 8:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISTURBINE",  "ISTURBOJET", "ISFMS", "ISEFIS", "ISMULTI_ENGINE",
                        "ISTWO_ENGINES", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISPRESSURIZED", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISMULTICREW",
                        "ISREQUIRES_TYPE_RATING", "ISWEIGHS_12500_TO_41000" };
                    break;
                case 9:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISTURBINE",  "ISTURBOJET", "ISFMS", "ISEFIS", "ISMULTI_ENGINE",
                        "ISTHREE_ENGINES", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISPRESSURIZED", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISMULTICREW",
                        "ISREQUIRES_TYPE_RATING", "ISWEIGHS_12500_TO_41000"};
                    break;
                case 10:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISTURBINE", "ISTURBOJET", "ISFMS", "ISEFIS", "ISMULTI_ENGINE",
                        "ISTWO_ENGINES", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISPRESSURIZED", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISMULTICREW",
                        "ISREQUIRES_TYPE_RATING", "ISWEIGHS_41000_TO_255000", "ISAIRLINER"};
                    break;
                case 11:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISTURBINE", "ISTURBOJET", "ISFMS", "ISEFIS", "ISMULTI_ENGINE",
                        "ISTHREE_ENGINES", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISPRESSURIZED", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISMULTICREW",
                        "ISREQUIRES_TYPE_RATING", "ISWEIGHS_OVER_255000", "ISAIRLINER" };
                    break;
                case 12:
                    _superTypes = new string[] { "ISAIRPLANE", "ISLAND", "ISTURBINE", "ISTURBOJET", "ISFMS", "ISEFIS", "ISMULTI_ENGINE",
                        "ISFOUR_ENGINES", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISLOW_WING", "ISPRESSURIZED", "ISFLAPS", "ISHIGH_PERFORMANCE", "ISMULTICREW",
                        "ISREQUIRES_TYPE_RATING", "ISWEIGHS_OVER_255000", "ISAIRLINER" };
                    break;
                case 13:
                    _superTypes = new string[] { "ISHELICOPTER", "ISLAND", "ISRECIPROCATING_ENGINE", "ISSINGLE_ENGINE", "ISWEIGHS_UNDER_12500" };
                    break;
                case 14:
                    _superTypes = new string[] { "ISHELICOPTER", "ISLAND", "ISTURBINE", "ISTURBOJET", "ISFMS", "ISMULTI_ENGINE",
                        "ISTWO_ENGINES", "ISRETRACTABLE", "ISTRICYCLE_GEAR", "ISREQUIRES_TYPE_RATING", "ISWEIGHS_UNDER_12500" };
                    break;
                case 15:
                    _superTypes = new string[] { "ISGLIDER", "ISLAND", "ISWEIGHS_UNDER_12500" };
                    break;
                default:
                    break;
	        }

            this.SetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType, _superTypes);
        }

        /// <summary>
        /// Gives the wording for the same supertype numbers used by the preset flag lists; any
        /// other number gives an empty string.
        /// </summary>
        public string GetDescriptionForSuperType(int pSuperType)
        {
            string _output = string.Empty;
            switch (pSuperType)
            {
                case 0:
                    _output = "high-wing tube and fabric tailwheel airplane";
                    break;
                case 1:
                    _output = "high wing, fixed tricycle gear airplane";
                    break;
                case 2:
                    _output = "low wing, fixed tricycle gear airplane";
                    break;
                case 3:
                    _output = "high wing, complex, tricycle gear airplane";
                    break;
                case 4:
                    _output = "low wing, complex, tricycle gear airplane";
                    break;
                case 5:
                    _output = "low wing, complex, tricycle gear twin-engine airplane";
                    break;
                case 6:
                    _output = "high-wing twin engine airliner-class turboprop";
                    break;
                case 7:
                    _output = "low-wing twin engine airliner-class turboprop";
                    break;
                case 8:
                    _output = "twin engine business jet";
                    break;
                case 9:
                    _output = "triple-engine business jet";
                    break;
                case 10:
                    _output = "twin engine turbine airliner";
                    break;
                case 11:
                    _output = "triple-engine turbine airliner";
                    break;
                case 12:
                    _output = "four engine turbine airliner";
                    break;
                case 13:
                    _output = "small reciprocating-engine helicopter";
                    break;
                case 14:
                    _output = "twin-turbine powered helicopter";
                    break;
                case 15:
                    _output = "glider";
                    break;
                default:
                    break;
            }
            return _output;
        }

        /// <summary>
        /// Maps each flagged MasterAircraftType field name to its display name and drops any that
        /// comes back empty.
        /// </summary>
        public string[] GetAssignedCharacteristicDisplayNamesForMasterAircraftType(DataModels.Ralrevia.MasterAircraftType pMasterAircraftType)
        {
            List<string> _attributes = new List<string>();
            foreach (string _cName in this.GetAssignedCharacteristicFieldNamesForMasterAircraftType(pMasterAircraftType))
            {
                string _dName = GetDisplayNameForFieldName(_cName);
                if (_dName != string.Empty)
                {
                    _attributes.Add(_dName);
                }
            }
            return _attributes.ToArray();
        }

        /// <summary>
        /// Reads the MasterAircraftType flags by reflection in the same way as the Aircraft
        /// version; null input gives an empty array.
        /// </summary>
        public string[] GetAssignedCharacteristicFieldNamesForMasterAircraftType(DataModels.Ralrevia.MasterAircraftType pMasterAircraftType)
        {
            List<string> _attributes = new List<string>();
            if (pMasterAircraftType != null)
            {
                foreach (string _fieldName in this.mMasterAircraftTypePropertyByFieldName.Keys)
                {
                    PropertyInfo _p = mMasterAircraftTypePropertyByFieldName[_fieldName];
                    if (_p != null)
                    {
                        bool _v = (bool)_p.GetValue(pMasterAircraftType, null);
                        if (_v) { _attributes.Add(_fieldName); }
                    }
                }
            }
            return _attributes.ToArray();
        }

        /// <summary>
        /// Returns field name to display name for each configured characteristic that at least one
        /// stored Aircraft has set, running one count query per field name.
        /// </summary>
        public Dictionary<string, string> GetPresentAircraftCharacteristics()
        {
            Dictionary<string, string> _pacChars = new Dictionary<string, string>();

            for (int i = 0; i < this.mFieldNameFlatList.Length; i++ )
            {
                // The field name is used as the column name in the CoolStorage filter, with @Value
                // bound to true; CountFast above zero means some aircraft has the flag.
                bool _isPresent = Aircraft.List(this.mFieldNameFlatList[i] + "=@Value", "@Value", true).CountFast > 0;
                if (_isPresent)
                {
                    // Add throws on a repeated key, so field names must be unique in the
                    // configuration for this method.
                    _pacChars.Add(this.mFieldNameFlatList[i], this.mDisplayNameFlatList[i]);
                }
            }
            return _pacChars;
        }

        /// <summary>
        /// For FAA, most of the important Aircraft Characteristic information are always shown.  However, for Ralrevia
        /// we decide which Aircraft Characteristic to show next to the aircraft based on the value of other characteristics.  This
        /// is another method tied into the principle of a hierarchical structure design of the configuration file.
        /// </summary>
        /// <param name="pCharacteristicFieldNames">List of all the characteristic field names assigned to a given aircraft or aircraft type.</param>
        public string GetDescriptionBasedOnCharacteristics(IEnumerable<string> pCharacteristicFieldNames)
        {
            string _output = string.Empty;

            if (pCharacteristicFieldNames != null)
            {
                // Trims and upper-cases each name; null or blank entries are dropped and
                // duplicates collapse into one.
                HashSet<string> _cNames = new HashSet<string>(pCharacteristicFieldNames.Select(x => (x ?? string.Empty).Trim().ToUpperInvariant()).Where(x => x != string.Empty));
                if (_cNames.Count > 0)
                {
                    List<string> _selCNames = new List<string>();

                    // The sections are always added in this order: basic aircraft type, which
                    // contributes its deepest selected node, then number of engines, then terrain
                    // and performance, which both contribute the first-level node.
                    if (this.mSectionTree_BasicAircraftType != null)
                    {
                        if (this.mSectionPaths_BasicAircraftType == null) { this.mSectionPaths_BasicAircraftType = this.GetSectionPaths(this.mSectionTree_BasicAircraftType); }
                        _selCNames.AddRange(GetSelectedLeaveOrFirstLevelNodeFieldNames(this.mSectionPaths_BasicAircraftType, _cNames, true));
                    }

                    if (this.mSectionTree_NumberOfEngines != null)
                    {
                        if (this.mSectionPaths_NumberOfEngines == null) { this.mSectionPaths_NumberOfEngines = this.GetSectionPaths(this.mSectionTree_NumberOfEngines); }
                        _selCNames.AddRange(GetSelectedLeaveOrFirstLevelNodeFieldNames(this.mSectionPaths_NumberOfEngines, _cNames, false));
                    }

                    if (this.mSectionTree_TerrainAndPerformance != null)
                    {
                        if (this.mSectionPaths_TerrainAndPerformance == null) { this.mSectionPaths_TerrainAndPerformance = this.GetSectionPaths(this.mSectionTree_TerrainAndPerformance); }
                        _selCNames.AddRange(GetSelectedLeaveOrFirstLevelNodeFieldNames(this.mSectionPaths_TerrainAndPerformance, _cNames, false));
                    }

                    // Each selected name becomes its display name, joined with single spaces; a
                    // name with no display name adds an empty word.
                    _output = string.Join(" ", _selCNames.Select(x => this.GetDisplayNameForFieldName(x)));
                }
            }
            return _output;
        }

        /// <summary>
        /// With pGetLeaves, returns the deepest selected node of each path and drops any shallower
        /// node already chosen. Without it, returns the first-level node of each path that has any
        /// selected node. Each name appears at most once, in path order.
        /// </summary>
        private List<string> GetSelectedLeaveOrFirstLevelNodeFieldNames(List<List<AircraftCharacteristic>> pSectionPaths, HashSet<string> pCandidateNames, bool pGetLeaves)
        {
            List<string> _output = new List<string>();
            if (pSectionPaths != null && pSectionPaths.Count > 0 && pCandidateNames != null && pCandidateNames.Count > 0)
            {
                // to avoid repeating fieldNames that are at the same level (i.e. same tree path)
                HashSet<string> _repeatedFieldNames = new HashSet<string>();

                foreach (List<AircraftCharacteristic> _path in pSectionPaths)
                {
                    if (_path != null && _path.Count > 0)
                    {
                        // _index stays -1 when no node on the path is selected, and the path then
                        // adds nothing.
                        int _index = -1;
                        if (pGetLeaves)
                        {
                            // look for the last item in the list (which corresponds to the child node) whose fieldName is in the _cNames list.
                            _index = _path.FindLastIndex(x => pCandidateNames.Contains(x.FieldName.ToUpperInvariant()));
                            if (_index >= 0)
                            {
                                string _key = _path[_index].FieldName.ToUpperInvariant();
                                if (!_repeatedFieldNames.Contains(_key))
                                {
                                    // Mark every node above the present node in the path as repeated and drop it from _output.
                                    for (int i = 0; i <= _index - 1; i++)
                                    {
                                        string _k = _path[i].FieldName.ToUpperInvariant();
                                        _repeatedFieldNames.Add(_k);
                                        // Trace with paths [A,B] and [A,C]: for the set {A,B,C}
                                        // the first path adds B and marks A, and the second adds
                                        // C, giving [B,C]. For {A,B} with [A,C] read first, A is
                                        // added, then the second path picks B and removes A,
                                        // giving [B].
                                        _output.Remove(_k);
                                    }

                                    _repeatedFieldNames.Add(_key);
                                    _output.Add(_key);
                                }
                            }
                        }
                        else
                        {
                            // look for the first item in the list (which corresponds to the parent node at level zero) whose fieldName is in the _cNames list.
                            _index = _path.FindIndex(x => pCandidateNames.Contains(x.FieldName.ToUpperInvariant()));
                            if (_index >= 0)
                            {
                                // Adds path[0], the first-level node, and not the node that
                                // matched. With path [P,Q] and only Q selected, P is added, and a
                                // second path under P adds nothing more.
                                string _key = _path[0].FieldName.ToUpperInvariant();
                                if (!_repeatedFieldNames.Contains(_key))
                                {
                                    _repeatedFieldNames.Add(_key);
                                    _output.Add(_key);
                                }
                            }
                        }
                    }
                }
            }
            return _output;
        }

        /// <summary>
        /// Returns one path per leaf below pNode, ordered by children, from the first child level
        /// down to the leaf and not including pNode. Trace: root has children A and D, and A has
        /// children B and C, giving [[A,B],[A,C],[D]].
        /// </summary>
        private List<List<AircraftCharacteristic>> GetSectionPaths(AircraftCharacteristic pNode, IEnumerable<AircraftCharacteristic> pPathSoFar = null)
        {
            List<List<AircraftCharacteristic>> _output = new List<List<AircraftCharacteristic>>();
            if (pPathSoFar == null) { pPathSoFar = new List<AircraftCharacteristic>(); }

            if (pNode.HasChildren)
            {
                foreach(AircraftCharacteristic _child in pNode.Children)
                {
                    // Each child gets its own copy of the path so far, so sibling paths never
                    // share a list.
                    List<AircraftCharacteristic> _childPath = new List<AircraftCharacteristic>(pPathSoFar);
                    _childPath.Add(_child);
                    _output.AddRange(this.GetSectionPaths(_child, _childPath));
                }
            }
            else
            {
                // At a leaf, the path built so far is copied out; a start node with no children
                // gives one empty path, which GetSelectedLeaveOrFirstLevelNodeFieldNames skips.
                _output.Add(pPathSoFar.ToList());
            }

            return _output;
        }
    }
}
