/*
 * Maps the COUNTRIES table to Country objects through CoolStorage, and offers static lookups that
 * turn country ids, country names, US state codes and aircraft registrations into names or flag
 * file names. The database-backed lookups either read one row per call or read a static dictionary
 * filled from COUNTRIES on first use. The state table, the table parsed from a text constant, and
 * the registration-prefix switch chain need no database at all. EnsureFromMaster fills COUNTRIES
 * from the master country list when the table is empty, or always when forced, deleting existing
 * rows first inside one transaction. Every static cache is built lazily on first access and then
 * reused for the rest of the process.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System;
using Vici.CoolStorage;

using Dallatix.Core.DataModels.MasterDatabase;
using Dallatix.Core.Ralrevia;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Each instance is one COUNTRIES row. Every property reads and writes through
    /// GetField/SetField keyed by the property's own name, and MapTo ties that property to its
    /// column.
    /// </summary>
    [MapTo("COUNTRIES")]
    public class Country : CSObject<Country, int>
    {
        /// <summary>
        /// Lightweight row holder for the two-column query in GetFlagFileNameForCountryIdFast. Its
        /// field names are spelled exactly as the selected columns COUNTRYID and FLAGFILENAME,
        /// which is how RunQuery fills them without loading full Country objects.
        /// </summary>
        public class CountryFlagFileName
        {
            public int COUNTRYID;
            public string FLAGFILENAME;
        };

        public Country()
            : base()
        {
        }

        #region DATA STORE MAPPINGS

        /// <summary>
        /// NullValue(0) makes a database NULL in COUNTRYID read as 0 and a 0 written back as NULL.
        /// GetSuggestions filters on COUNTRYID&lt;&gt;0.
        /// </summary>
        [MapTo("COUNTRYID")]
        [NullValue(0)]
        public int ID { get { return (int)GetField("ID"); } set { SetField("ID", value); } }

        /// <summary>
        /// Each string column below uses NullValue(""), so callers see an empty string rather than
        /// null for a NULL column, and an empty string is stored as NULL.
        /// </summary>
        [MapTo("ABBREV")]
        [NullValue("")]
        public string Abbreviation { get { return (string)GetField("Abbreviation"); } set { SetField("Abbreviation", value); } }

        [MapTo("COU1")]
        [NullValue("")]
        public string Cou1 { get { return (string)GetField("Cou1"); } set { SetField("Cou1", value); } }

        [MapTo("COU2")]
        [NullValue("")]
        public string Cou2 { get { return (string)GetField("Cou2"); } set { SetField("Cou2", value); } }

        /// <summary>
        /// GetFlagFileNameForCountryId reads this property. GetFlagFileNameForCountryIdFast reads
        /// the same FLAGFILENAME column with raw SQL instead.
        /// </summary>
        [MapTo("FLAGFILENAME")]
        [NullValue("")]
        public string FlagFileName { get { return (string)GetField("FlagFileName"); } set { SetField("FlagFileName", value); } }

        #endregion

        /// <summary>
        /// Uses the DataStore to find a Country Id for the given name. Dallatix default
        /// name properties are Cou2 for Country (not Cou1) and StateProvince_MM (COU3).
        /// </summary>
        /// <param name="pName">The name to use to find the id, usually Cou2 or StateProvince_MM.</param>
        /// <returns>The countryid if found else the id of the 'Not Defined - Country' (10000) record in the Country database.</returns>
        public static int GetIdForName(string pName)
        {
            // The fallback id is returned for a null, empty or whitespace-only name and for a name
            // with no matching row.
            int _Id = 10000;
            if (!string.IsNullOrEmpty(pName))
            {
                // The name is trimmed and upper-cased with the invariant culture before the query.
                // For example, "  france " is searched as "FRANCE". Whether that matches a stored
                // "France" depends on how the database compares strings.
                pName = pName.Trim().ToUpperInvariant();
                // This second check catches whitespace-only input, which passes IsNullOrEmpty but
                // is empty after Trim.
                if (pName != string.Empty)
                {
                    // ReadFirst returns only the first matching row. If several rows share a Cou2
                    // value, which id comes back is left to the database's row order.
                    Country _c = Country.ReadFirst("Cou2=@Cou2", "@Cou2", pName);
                    if (_c != null)
                    {
                        _Id = _c.ID;
                    }
                }
            }
            return _Id;
        }

        /// <summary>
        /// Uses the DataStore to find the Country name for the given countryid. Dallatix default
        /// name properties are Cou2 for Country (not Cou1) and StateProvince_MM (COU3).
        /// </summary>
        /// <param name="pId">The countryid to use to find the name, usually Cou2 or StateProvince_MM.</param>
        /// <returns>The countryname if found or an empty string.</returns>
        public static string GetNameForId(int pId)
        {
            // An empty string is the result when no row has this id. A row whose Cou2 is NULL also
            // yields an empty string, through NullValue("").
            string _Name = string.Empty;
            // ReadSafe is used with a null check, so a missing id gives the empty default here
            // rather than failing.
            Country _c = Country.ReadSafe(pId);
            if (_c != null)
            {
                // Reads Cou2, the same column GetIdForName searches, not Cou1.
                _Name = _c.Cou2;
            }
            return _Name;
        }

        /// <summary>
        /// Reads the whole row on every call and returns its FLAGFILENAME value, or an empty string
        /// when the id has no row. GetFlagFileNameForCountryIdFast returns the same column from a
        /// dictionary filled once.
        /// </summary>
        public static string GetFlagFileNameForCountryId(int pCountryId)
        {
            string _FlagFileName = string.Empty;
            Country _c = Country.ReadSafe(pCountryId);
            if (_c != null)
            {
                _FlagFileName = _c.FlagFileName;
            }
            return _FlagFileName;
        }

        /// <summary>
        /// Lazily built table from the 50 two-letter uppercase state codes to lowercase base names,
        /// with underscores in place of spaces, for example "NH" to "new_hampshire". The same
        /// dictionary instance is returned on every later access.
        /// </summary>
        public static Dictionary<string, string> BaseFlagNameByStateAbbr
        {
            get
            {
                // The dictionary is filled only on the first access. After that the null test
                // skips the 50 Add calls.
                if (mBaseFlagNameByStateAbbr == null)
                {
                    // Capacity 50 matches the number of entries added below, so the dictionary
                    // never has to grow while being filled.
                    mBaseFlagNameByStateAbbr = new Dictionary<string, string>(50);
                    mBaseFlagNameByStateAbbr.Add("AL", "alabama");
                    mBaseFlagNameByStateAbbr.Add("AK", "alaska");
                    mBaseFlagNameByStateAbbr.Add("AZ", "arizona");
                    mBaseFlagNameByStateAbbr.Add("AR", "arkansas");
                    mBaseFlagNameByStateAbbr.Add("CA", "california");
                    mBaseFlagNameByStateAbbr.Add("CO", "colorado");
                    mBaseFlagNameByStateAbbr.Add("CT", "connecticut");
                    mBaseFlagNameByStateAbbr.Add("DE", "delaware");
                    mBaseFlagNameByStateAbbr.Add("FL", "florida");
                    mBaseFlagNameByStateAbbr.Add("GA", "georgia");
                    mBaseFlagNameByStateAbbr.Add("HI", "hawaii");
                    mBaseFlagNameByStateAbbr.Add("ID", "idaho");
                    mBaseFlagNameByStateAbbr.Add("IL", "illinois");
                    mBaseFlagNameByStateAbbr.Add("IN", "indiana");
                    mBaseFlagNameByStateAbbr.Add("IA", "iowa");
                    mBaseFlagNameByStateAbbr.Add("KS", "kansas");
                    mBaseFlagNameByStateAbbr.Add("KY", "kentucky");
                    mBaseFlagNameByStateAbbr.Add("LA", "louisiana");
                    mBaseFlagNameByStateAbbr.Add("ME", "maine");
                    mBaseFlagNameByStateAbbr.Add("MD", "maryland");
                    mBaseFlagNameByStateAbbr.Add("MA", "massachusetts");
                    mBaseFlagNameByStateAbbr.Add("MI", "michigan");
                    mBaseFlagNameByStateAbbr.Add("MN", "minnesota");
                    mBaseFlagNameByStateAbbr.Add("MS", "mississippi");
                    mBaseFlagNameByStateAbbr.Add("MO", "missouri");
                    mBaseFlagNameByStateAbbr.Add("MT", "montana");
                    mBaseFlagNameByStateAbbr.Add("NE", "nebraska");
                    mBaseFlagNameByStateAbbr.Add("NV", "nevada");
                    mBaseFlagNameByStateAbbr.Add("NH", "new_hampshire");
                    mBaseFlagNameByStateAbbr.Add("NJ", "new_jersey");
                    mBaseFlagNameByStateAbbr.Add("NM", "new_mexico");
                    mBaseFlagNameByStateAbbr.Add("NY", "new_york");
                    mBaseFlagNameByStateAbbr.Add("NC", "north_carolina");
                    mBaseFlagNameByStateAbbr.Add("ND", "north_dakota");
                    mBaseFlagNameByStateAbbr.Add("OH", "ohio");
                    mBaseFlagNameByStateAbbr.Add("OK", "oklahoma");
                    mBaseFlagNameByStateAbbr.Add("OR", "oregon");
                    mBaseFlagNameByStateAbbr.Add("PA", "pennsylvania");
                    mBaseFlagNameByStateAbbr.Add("RI", "rhode_island");
                    mBaseFlagNameByStateAbbr.Add("SC", "south_carolina");
                    mBaseFlagNameByStateAbbr.Add("SD", "south_dakota");
                    mBaseFlagNameByStateAbbr.Add("TN", "tennessee");
                    mBaseFlagNameByStateAbbr.Add("TX", "texas");
                    mBaseFlagNameByStateAbbr.Add("UT", "utah");
                    mBaseFlagNameByStateAbbr.Add("VT", "vermont");
                    mBaseFlagNameByStateAbbr.Add("VA", "virginia");
                    mBaseFlagNameByStateAbbr.Add("WA", "washington");
                    mBaseFlagNameByStateAbbr.Add("WV", "west_virginia");
                    mBaseFlagNameByStateAbbr.Add("WI", "wisconsin");
                    mBaseFlagNameByStateAbbr.Add("WY", "wyoming");
                }

                return mBaseFlagNameByStateAbbr;
            }
        }
        /// <summary>
        /// Backing store for BaseFlagNameByStateAbbr. It stays null until the property is first
        /// read.
        /// </summary>
        private static Dictionary<string, string> mBaseFlagNameByStateAbbr;

        /// <summary>
        /// Lookup uses the dictionary's default, case-sensitive string comparer. "TX" gives
        /// "texas", but "tx" or " TX" give an empty string. A null code makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static string GetStateFlagFileBaseName(string pStateAbbr)
        {
            string _FlagName = string.Empty;

            if (BaseFlagNameByStateAbbr.ContainsKey(pStateAbbr))
            {
                _FlagName = BaseFlagNameByStateAbbr[pStateAbbr];
            }

            return _FlagName;
        }

        /// <summary>
        /// Parses RalreviaHelper.TextConstants.BASE_FLAG_FILE_NAME_BY_COUNTRYID into an
        /// id-to-base-name map. The constant holds one "id,name" pair per line. For example, the
        /// text "42,abc\r\n43,def" becomes {42:"abc", 43:"def"}.
        /// </summary>
        public static Dictionary<int, string> BaseFlagNameByCountryId
        {
            get
            {
                // The map is rebuilt whenever it is null or has no entries. So when the constant
                // is blank, an empty dictionary is returned and the check runs again on the next
                // access, instead of being fixed at empty.
                if (mBaseFlagNameByCountryId == null || mBaseFlagNameByCountryId.Count == 0)
                {
                    mBaseFlagNameByCountryId = new Dictionary<int, string>();
                    // When the constant is null or whitespace, the property returns the empty
                    // dictionary just created above.
                    if (!string.IsNullOrWhiteSpace(RalreviaHelper.TextConstants.BASE_FLAG_FILE_NAME_BY_COUNTRYID))
                    {
                        // CRLF is first normalised to LF so both line-ending styles split the same
                        // way, and blank lines are dropped. Each line is split on commas with
                        // empty pieces removed, and only the first two pieces are used. A
                        // non-numeric id throws FormatException, a line with only one piece throws
                        // IndexOutOfRangeException, and a repeated id makes ToDictionary throw
                        // ArgumentException. In each of these cases the field keeps the empty
                        // dictionary assigned just before.
                        mBaseFlagNameByCountryId = RalreviaHelper.TextConstants.BASE_FLAG_FILE_NAME_BY_COUNTRYID
                            .Replace("\r\n", "\n")
                            .Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(x => x.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                            .ToDictionary(item => Convert.ToInt32(item[0]), item => item[1].ToString());
                    }
                }

                return mBaseFlagNameByCountryId;
            }
        }
        private static Dictionary<int, string> mBaseFlagNameByCountryId;

        /// <summary>
        /// Returns the base name for the id from BaseFlagNameByCountryId, or an empty string when
        /// the id is absent. Reading the property here may trigger the one-time parse of the text
        /// constant.
        /// </summary>
        public static string GetCountryFlagFileBaseName(int pCountryId)
        {
            string _FlagName = string.Empty;

            if (BaseFlagNameByCountryId.ContainsKey(pCountryId))
            {
                _FlagName = BaseFlagNameByCountryId[pCountryId];
            }

            return _FlagName;
        }

        /// <summary>
        /// Works out a lowercase flag base name from an aircraft registration by testing its
        /// leading characters against prefix tables of length one, two, three and four. Each longer
        /// match overrides the shorter one, then two length-based rules adjust the result. The
        /// result is an empty string when nothing matches or when fewer than two letters or digits
        /// remain. A null registration throws, because Trim is called on it directly.
        /// </summary>
        public static string GetFlagFileBaseNameForAircraftRegistration(string pRegistration)
        {            
            string _FlagName = string.Empty;
            
            // The negated class removes everything that is not an uppercase ASCII letter or digit,
            // so hyphens, spaces and punctuation disappear. It is applied after upper-casing, so
            // lowercase input survives.
            Regex _rgxAlphaNumeric = new Regex("[^A-Z0-9]", RegexOptions.CultureInvariant);
            // For example, " g-abcd " becomes "GABCD" and "n123ab" becomes "N123AB". All later
            // checks work on this cleaned value.
            pRegistration = _rgxAlphaNumeric.Replace(pRegistration.Trim().ToUpperInvariant(), string.Empty);
            // Fewer than two remaining characters return an empty name, so a single "N" gets no
            // flag at all.
            if (pRegistration.Length < 2)
            {
                return _FlagName;
            }
            
            // Six "!" characters are appended so Substring(0, 3) and Substring(0, 4) below never
            // run past the end of a two- or three-character registration. No case label contains
            // "!", so the padding itself never matches.
            string _pRegistration = pRegistration + "!!!!!!";
            string _CheckValue = string.Empty;

            // Used only by the final Germany rule, to strip digits and see which letters remain.
            Regex _rgxDigits = new Regex(@"\d");

            // Generic rule is first character:

            _CheckValue = _pRegistration.Substring(0, 1);
            // The broadest match, on the first character alone, sets a starting value that the
            // longer prefixes below may replace. For example, "GABCD" gets "great_britain" here
            // and keeps it, because "GA", "GAB" and "GABC" have no case.
            switch (_CheckValue)
            {
                case "B":
                    _FlagName = "china";
                    break;
                case "C":
                    _FlagName = "canada";
                    break;
                case "D":
                    _FlagName = "germany";
                    break;
                case "F":
                    _FlagName = "france";
                    break;
                case "G":
                    _FlagName = "great_britain";
                    break;
                case "I":
                    _FlagName = "italy";
                    break;
                case "M":
                    _FlagName = "isle_of_man";
                    break;
                case "N":
                    _FlagName = "usa";
                    break;
                case "P":
                    _FlagName = "north_korea";
                    break;
                case "Z":
                    _FlagName = "zimbabwe";
                    break;
                default:
                    break;
            }

            // Then first and second two-charactes

            _CheckValue = _pRegistration.Substring(0, 2);
            // A two-character match replaces the one-character result, but a miss leaves it in
            // place through the empty default. For example, "CSTNA" is first "canada" from "C",
            // then "portugal" from "CS". "CFABC" stays "canada" because "CF" has no case.
            switch (_CheckValue)
            {
                case "3A":
                    _FlagName = "monaco";
                    break;
                case "3B":
                    _FlagName = "mauritius";
                    break;
                case "3C":
                    _FlagName = "equatorial_guinea";
                    break;
                case "3D":
                    _FlagName = "swaziland";
                    break;
                case "3X":
                    _FlagName = "guinea";
                    break;
                case "4K":
                    _FlagName = "azerbaijan";
                    break;
                case "4L":
                    _FlagName = "georgia";
                    break;
                case "4O":
                    _FlagName = "serbia_montenegro";
                    break;
                case "4R":
                    _FlagName = "sri_lanka";
                    break;
                case "4X":
                    _FlagName = "israel";
                    break;
                case "5A":
                    _FlagName = "libya";
                    break;
                case "5B":
                    _FlagName = "cyprus";
                    break;
                case "5H":
                    _FlagName = "tanzania";
                    break;
                case "5N":
                    _FlagName = "nigeria";
                    break;
                case "5R":
                    _FlagName = "madagascar";
                    break;
                case "5T":
                    _FlagName = "mauretania";
                    break;
                case "5U":
                    _FlagName = "niger";
                    break;
                case "5V":
                    _FlagName = "togo";
                    break;
                case "5W":
                    _FlagName = "samoa";
                    break;
                case "5X":
                    _FlagName = "uganda";
                    break;
                case "5Y":
                    _FlagName = "kenya";
                    break;
                case "6O":
                    _FlagName = "somalia";
                    break;
                case "6V":
                    _FlagName = "senegal";
                    break;
                case "6W":
                    _FlagName = "senegal";
                    break;
                case "6Y":
                    _FlagName = "jamaica";
                    break;
                case "7O":
                    _FlagName = "yemen";
                    break;
                case "7P":
                    _FlagName = "lesotho";
                    break;
                case "7Q":
                    _FlagName = "malawi";
                    break;
                case "7T":
                    _FlagName = "algeria";
                    break;
                case "8P":
                    _FlagName = "barbados";
                    break;
                case "8Q":
                    _FlagName = "maledives";
                    break;
                case "8R":
                    _FlagName = "guyana";
                    break;
                case "9A":
                    _FlagName = "croatia";
                    break;
                case "9G":
                    _FlagName = "ghana";
                    break;
                case "9H":
                    _FlagName = "malta";
                    break;
                case "9J":
                    _FlagName = "zambia";
                    break;
                case "9K":
                    _FlagName = "kuwait";
                    break;
                case "9L":
                    _FlagName = "sierra_leone";
                    break;
                case "9M":
                    _FlagName = "malaysia";
                    break;
                case "9N":
                    _FlagName = "nepal";
                    break;
                case "9Q":
                    _FlagName = "congo_democratic_republic";
                    break;
                case "9U":
                    _FlagName = "burundi";
                    break;
                case "9V":
                    _FlagName = "singapore";
                    break;
                case "9Y":
                    _FlagName = "trinidad_and_tobago";
                    break;
                case "A2":
                    _FlagName = "botswana";
                    break;
                case "A3":
                    _FlagName = "tonga";
                    break;
                case "A5":
                    _FlagName = "bhutan";
                    break;
                case "A6":
                    _FlagName = "united_arab_emirates";
                    break;
                case "A7":
                    _FlagName = "qatar";
                    break;
                case "A8":
                    _FlagName = "liberia";
                    break;
                case "AP":
                    _FlagName = "pakistan";
                    break;
                case "BH":
                    _FlagName = "hong_kong";
                    break;
                case "BK":
                    _FlagName = "hong_kong";
                    break;
                case "BL":
                    _FlagName = "hong_kong";
                    break;
                case "BM":
                    _FlagName = "macau";
                    break;
                case "C2":
                    _FlagName = "nauru";
                    break;
                case "C3":
                    _FlagName = "andorra";
                    break;
                case "C5":
                    _FlagName = "gambia";
                    break;
                case "C6":
                    _FlagName = "bahamas";
                    break;
                case "C9":
                    _FlagName = "mozambique";
                    break;
                case "CC":
                    _FlagName = "chile";
                    break;
                case "CN":
                    _FlagName = "morocco";
                    break;
                case "CP":
                    _FlagName = "bolivia";
                    break;
                case "CR":
                    _FlagName = "portugal";
                    break;
                case "CS":
                    _FlagName = "portugal";
                    break;
                case "CX":
                    _FlagName = "uruquay";
                    break;
                case "D2":
                    _FlagName = "angola";
                    break;
                case "D4":
                    _FlagName = "cape_verde";
                    break;
                case "D6":
                    _FlagName = "comoros";
                    break;
                case "DQ":
                    _FlagName = "fiji";
                    break;
                case "E3":
                    _FlagName = "eritrea";
                    break;
                case "E5":
                    _FlagName = "cook_islands";
                    break;
                case "E7":
                    _FlagName = "bosnia_and_herzegovina";
                    break;
                case "EC":
                    _FlagName = "spain";
                    break;
                case "EI":
                    _FlagName = "ireland";
                    break;
                case "EK":
                    _FlagName = "armenia";
                    break;
                case "EP":
                    _FlagName = "iran";
                    break;
                case "ER":
                    _FlagName = "moldova";
                    break;
                case "ES":
                    _FlagName = "estonia";
                    break;
                case "ET":
                    _FlagName = "ethiopia";
                    break;
                case "EW":
                    _FlagName = "belarus";
                    break;
                case "EX":
                    _FlagName = "kyrgyzstan";
                    break;
                case "EY":
                    _FlagName = "tajikistan";
                    break;
                case "EZ":
                    _FlagName = "turkmenistan";
                    break;
                case "H4":
                    _FlagName = "solomon_islands";
                    break;
                case "HA":
                    _FlagName = "hungary";
                    break;
                case "HB":
                    _FlagName = "switzerland";
                    break;
                case "HC":
                    _FlagName = "equador";
                    break;
                case "HH":
                    _FlagName = "haiti";
                    break;
                case "HI":
                    _FlagName = "dominican_republic";
                    break;
                case "HJ":
                    _FlagName = "colombia";
                    break;
                case "HK":
                    _FlagName = "colombia";
                    break;
                case "HL":
                    _FlagName = "south_korea";
                    break;
                case "HP":
                    _FlagName = "panama";
                    break;
                case "HR":
                    _FlagName = "honduras";
                    break;
                case "HS":
                    _FlagName = "thailand";
                    break;
                case "HZ":
                    _FlagName = "saudi_arabia";
                    break;
                case "J2":
                    _FlagName = "djibouti";
                    break;
                case "J3":
                    _FlagName = "grenada";
                    break;
                case "J5":
                    _FlagName = "guinea_bissau";
                    break;
                case "J6":
                    _FlagName = "saint_lucia";
                    break;
                case "J7":
                    _FlagName = "dominica";
                    break;
                case "J8":
                    _FlagName = "saint_vincent_and_the_grenadines";
                    break;
                case "JA":
                    _FlagName = "japan";
                    break;
                case "JU":
                    _FlagName = "mongolia";
                    break;
                case "JY":
                    _FlagName = "jordan";
                    break;
                case "LN":
                    _FlagName = "norway";
                    break;
                case "LQ":
                    _FlagName = "argentina";
                    break;
                case "LV":
                    _FlagName = "argentina";
                    break;
                case "LX":
                    _FlagName = "luxembourg";
                    break;
                case "LY":
                    _FlagName = "lithuania";
                    break;
                case "LZ":
                    _FlagName = "bulgaria";
                    break;
                case "OB":
                    _FlagName = "peru";
                    break;
                case "OD":
                    _FlagName = "lebanon";
                    break;
                case "OE":
                    _FlagName = "austria";
                    break;
                case "OH":
                    _FlagName = "finland";
                    break;
                case "OK":
                    _FlagName = "czech_republic";
                    break;
                case "OM":
                    _FlagName = "slovakia";
                    break;
                case "OO":
                    _FlagName = "belgium";
                    break;
                case "OY":
                    _FlagName = "denmark";
                    break;
                case "P2":
                    _FlagName = "papua_new_guinea";
                    break;
                case "P4":
                    _FlagName = "aruba";
                    break;
                case "PH":
                    _FlagName = "netherlands";
                    break;
                case "PJ":
                    _FlagName = "netherlands_antilles";
                    break;
                case "PK":
                    _FlagName = "indonesia";
                    break;
                case "PP":
                    _FlagName = "brazil";
                    break;
                case "PR":
                    _FlagName = "brazil";
                    break;
                case "PT":
                    _FlagName = "brazil";
                    break;
                case "PU":
                    _FlagName = "brazil";
                    break;
                case "PZ":
                    _FlagName = "suriname";
                    break;
                case "RA":
                    _FlagName = "russia";
                    break;
                case "RF":
                    _FlagName = "russia";
                    break;
                case "S2":
                    _FlagName = "bangladesh";
                    break;
                case "S5":
                    _FlagName = "slovenia";
                    break;
                case "S7":
                    _FlagName = "seychelles";
                    break;
                case "S9":
                    _FlagName = "sao_tome_and_principe";
                    break;
                case "SE":
                    _FlagName = "sweden";
                    break;
                case "SP":
                    _FlagName = "poland";
                    break;
                case "ST":
                    _FlagName = "sudan";
                    break;
                case "SU":
                    _FlagName = "egypt";
                    break;
                case "SX":
                    _FlagName = "greece";
                    break;
                case "T2":
                    _FlagName = "tuvalu";
                    break;
                case "T3":
                    _FlagName = "kiribati";
                    break;
                case "T7":
                    _FlagName = "san_marino";
                    break;
                case "T9":
                    _FlagName = "bosnia_and_herzegovina";
                    break;
                case "TC":
                    _FlagName = "turkey";
                    break;
                case "TF":
                    _FlagName = "iceland";
                    break;
                case "TG":
                    _FlagName = "guatemala";
                    break;
                case "TI":
                    _FlagName = "costa_rica";
                    break;
                case "TJ":
                    _FlagName = "cameroon";
                    break;
                case "TL":
                    _FlagName = "central_african_republic";
                    break;
                case "TN":
                    _FlagName = "congo_republic";
                    break;
                case "TR":
                    _FlagName = "gabon";
                    break;
                case "TS":
                    _FlagName = "tunisia";
                    break;
                case "TT":
                    _FlagName = "chad";
                    break;
                case "TU":
                    _FlagName = "cote_divoire";
                    break;
                case "TY":
                    _FlagName = "benin";
                    break;
                case "TZ":
                    _FlagName = "mali";
                    break;
                case "UK":
                    _FlagName = "uzbekistan";
                    break;
                case "UP":
                    _FlagName = "kazakhstan";
                    break;
                case "UR":
                    _FlagName = "ukraine";
                    break;
                case "V2":
                    _FlagName = "antigua_and_barbuda";
                    break;
                case "V3":
                    _FlagName = "belize";
                    break;
                case "V4":
                    _FlagName = "saint_kitts_and_nevis";
                    break;
                case "V5":
                    _FlagName = "namibia";
                    break;
                case "V6":
                    _FlagName = "micronesia";
                    break;
                case "V7":
                    _FlagName = "marshall_islands";
                    break;
                case "V8":
                    _FlagName = "brunei";
                    break;
                case "VH":
                    _FlagName = "australia";
                    break;
                case "VN":
                    _FlagName = "vietnam";
                    break;
                case "VT":
                    _FlagName = "india";
                    break;
                case "XA":
                    _FlagName = "mexico";
                    break;
                case "XB":
                    _FlagName = "mexico";
                    break;
                case "XC":
                    _FlagName = "mexico";
                    break;
                case "XT":
                    _FlagName = "burkina_faso";
                    break;
                case "XU":
                    _FlagName = "cambodia";
                    break;
                case "XY":
                    _FlagName = "burma";
                    break;
                case "XZ":
                    _FlagName = "burma";
                    break;
                case "YA":
                    _FlagName = "afghanistan";
                    break;
                case "YI":
                    _FlagName = "iraq";
                    break;
                case "YJ":
                    _FlagName = "vanuatu";
                    break;
                case "YK":
                    _FlagName = "syria";
                    break;
                case "YL":
                    _FlagName = "latvia";
                    break;
                case "YN":
                    _FlagName = "nicaragua";
                    break;
                case "YR":
                    _FlagName = "romania";
                    break;
                case "YS":
                    _FlagName = "el_salvador";
                    break;
                case "YU":
                    _FlagName = "serbia_montenegro";
                    break;
                case "YV":
                    _FlagName = "venezuela";
                    break;
                case "Z3":
                    _FlagName = "macedonia";
                    break;
                case "ZA":
                    _FlagName = "albania";
                    break;
                case "ZK":
                    _FlagName = "new_zealand";
                    break;
                case "ZL":
                    _FlagName = "new_zealand";
                    break;
                case "ZP":
                    _FlagName = "paraquay";
                    break;
                case "ZS":
                    _FlagName = "south_africa";
                    break;
                case "ZT":
                    _FlagName = "south_africa";
                    break;
                case "ZU":
                    _FlagName = "south_africa";
                    break;
                default:
                    break;
            }

             // Then first and second three-character values like VP and OF

             _CheckValue = _pRegistration.Substring(0, 3);
            // The three-character prefixes are the most specific so far and win over both earlier
            // switches. For example, "VPCAB" gets nothing from "V" or "VP", then "cayman_islands"
            // from "VPC".
            switch (_CheckValue)
            {
                case "9XR":
                    _FlagName = "rwanda";
                    break;
                case "A4O":
                    _FlagName = "oman";
                    break;
                case "A9C":
                    _FlagName = "bahrain";
                    break;
                case "CUT":
                    _FlagName = "cuba";
                    break;
                case "RPC":
                    _FlagName = "philippines";
                    break;
                case "VPA":
                    _FlagName = "anguilla";
                    break;
                case "VPB":
                    _FlagName = "bermuda";
                    break;
                case "VPC":
                    _FlagName = "cayman_islands";
                    break;
                case "VPF":
                    _FlagName = "falkland_islands";
                    break;
                case "VPG":
                    _FlagName = "gibraltar";
                    break;
                case "VPL":
                    _FlagName = "british_virgin_islands";
                    break;
                case "VPM":
                    _FlagName = "montserrat";
                    break;
                case "VQB":
                    _FlagName = "bermuda";
                    break;
                case "VQH":
                    _FlagName = "saint_helena";
                    break;
                case "VQT":
                    _FlagName = "turks_and_caicos_islands";
                    break;
                case "VRH":
                    _FlagName = "hong_kong";
                    break;
                default:
                    break;
            }

          // Then the four-character values

            _CheckValue = _pRegistration.Substring(0, 4);
            // The single four-character prefix. "RDPL34" passes through "R", "RD" and "RDP"
            // without a match and ends as "laos".
            switch (_CheckValue)
            {
                case "RDPL":
                    _FlagName = "laos";
                    break;
                default:
                    break;
            }

            // This rule applies only when the result is still exactly "china", meaning a "B"
            // registration whose two-character prefix matched none of the B cases. It tests the
            // unpadded cleaned length. For example, "B18701" has six characters and becomes
            // "taiwan", while "B1234" has five and stays "china".
            if (_FlagName == "china")
            {
                if (pRegistration.Length == 4 || pRegistration.Length == 6)
                {
                    _FlagName = "taiwan";
                }
            }

            // Germany: five characters starting with D and no other letters.
            if (pRegistration.Length == 5 && pRegistration.StartsWith("D") && _rgxDigits.Replace(pRegistration, string.Empty) == "D")
            {
                // Five characters that are "D" plus four digits always end as "germany", whatever
                // the prefix switches chose. For example, "D2345" is set to "germany" by "D" and
                // then to "angola" by "D2", and is set back here. "DABCD" keeps "germany" from the
                // first switch, because removing digits leaves "DABCD", not "D".
                _FlagName = "germany";
            }

            // Forces lowercase on the result, which is an empty string when no prefix matched.
            return _FlagName.ToLowerInvariant();
        }

        /// <summary>
        /// Builds the list of country names offered as suggestions: a blank entry first, followed
        /// by every Cou2 value from the database.
        /// </summary>
        public static string[] GetSuggestions()
        {
            List<string> _oList = new List<string>();
            // The blank entry is added first, so index 0 of the returned array is always an empty
            // string, even when the table has no rows.
            _oList.Add(string.Empty);
            // Rows with COUNTRYID 0 are left out, and the names come back sorted by COU2 in the
            // database's collation. Duplicate names are not removed.
            _oList.AddRange(CSDatabase.GetScalarList<string>("SELECT COU2 FROM COUNTRIES WHERE COUNTRYID<>0 ORDER BY COU2"));
            return _oList.ToArray();
        }

        /// <summary>
        /// Seeds COUNTRIES from MasterCountry.MasterCountryPlain.GetAllCanonical() when the table
        /// is empty, or replaces all of its rows when pForceRecreate is true. Otherwise it does
        /// nothing.
        /// </summary>
        public static void EnsureFromMaster(bool pForceRecreate)
        {
            // The row count is read before the transaction starts. It decides both whether to run
            // at all and whether a DELETE is needed.
            int _CountryCount = CSDatabase.GetScalar<int>("SELECT count(*) FROM COUNTRIES");

            // With rows present and no force flag, the existing data is left untouched.
            if (_CountryCount == 0 || pForceRecreate)
            {
                // The master list is loaded before the transaction opens, so the delete and the
                // inserts below run back to back inside it.
                MasterCountry.MasterCountryPlain[] _MasterCountryPlainArray = MasterCountry.MasterCountryPlain.GetAllCanonical();
                // Column order in the insert follows the mapped properties, and the ids are taken
                // from the master rows, not generated by the database.
                string _InsertSql = @"INSERT INTO COUNTRIES(COUNTRYID, ABBREV, COU1, COU2, FLAGFILENAME) VALUES(@ID, @Abbreviation, @Cou1, @Cou2, @FlagFileName)";
                // A single parameter collection is created once. Its values are overwritten for
                // every master row, and it is passed to each insert.
                CSParameterCollection _Parameters = new CSParameterCollection();
                _Parameters.Add("@ID");
                _Parameters.Add("@Abbreviation");
                _Parameters.Add("@Cou1");
                _Parameters.Add("@Cou2");
                _Parameters.Add("@FlagFileName");
                // The delete and all inserts share one ReadCommitted transaction, and the changes
                // are committed only after the last insert.
                using (CSTransaction _Transaction = new CSTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    // The delete runs only when the count showed existing rows, which on this path
                    // means pForceRecreate was true.
                    if (_CountryCount > 0)
                    {
                        // BEWARE! This will delete ALL countries and recreate from the master list.
                        CSDatabase.ExecuteNonQuery("DELETE FROM COUNTRIES");
                    }

                    foreach (MasterCountry.MasterCountryPlain _MasterCountryPlain in _MasterCountryPlainArray)
                    {
                        // Every parameter is assigned on each pass, so no value from the previous
                        // row is carried into the next insert.
                        _Parameters["@ID"].Value = _MasterCountryPlain.ID;
                        _Parameters["@Abbreviation"].Value = _MasterCountryPlain.Abbreviation;
                        _Parameters["@Cou1"].Value = _MasterCountryPlain.Cou1;
                        _Parameters["@Cou2"].Value = _MasterCountryPlain.Cou2;
                        _Parameters["@FlagFileName"].Value = _MasterCountryPlain.FlagFileName;
                        CSDatabase.ExecuteNonQuery(_InsertSql, _Parameters);
                    }

                    // Commit is reached only when every insert has returned without throwing.
                    _Transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Cache for GetFlagFileNameForCountryIdFast. It is filled once from COUNTRIES and never
        /// cleared in this class, so rows changed later, for example by EnsureFromMaster, do not
        /// appear in it.
        /// </summary>
        private static Dictionary<int, string> mFlagFileNameForCountryId;

        /// <summary>
        /// Returns the FLAGFILENAME value for a country id from the static cache, querying the
        /// database only on the first call. An unknown id gives an empty string.
        /// </summary>
        public static string GetFlagFileNameForCountryIdFast(int pCountryId)
        {
            string _FlagFileName;

            // Only the first call runs the query. Every later call is a dictionary lookup, even
            // when the first query returned no rows and left the dictionary empty.
            if (mFlagFileNameForCountryId == null)
            {
                // Only the two needed columns are selected, into CountryFlagFileName holders,
                // rather than loading full Country objects.
                Country.CountryFlagFileName[] _CountryFlagFileNameArray = CSDatabase.RunQuery<Country.CountryFlagFileName>("SELECT COUNTRYID, FLAGFILENAME FROM COUNTRIES");

                mFlagFileNameForCountryId = new Dictionary<int, string>();

                foreach (Country.CountryFlagFileName _CountryFlagFileName in _CountryFlagFileNameArray)
                {
                    // Add throws ArgumentException if the same COUNTRYID appears twice in the
                    // query result. The field has already been assigned before the loop, so it
                    // would then stay partly filled.
                    mFlagFileNameForCountryId.Add(_CountryFlagFileName.COUNTRYID, _CountryFlagFileName.FLAGFILENAME);
                }
            }

            // An id missing from the cache yields an empty string, the same result
            // GetFlagFileNameForCountryId gives for a missing row.
            _FlagFileName = !mFlagFileNameForCountryId.ContainsKey(pCountryId) ? "" : mFlagFileNameForCountryId[pCountryId];

            return _FlagFileName;
        }
    }
}
