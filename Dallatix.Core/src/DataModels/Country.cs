/*
 * Maps the COUNTRIES table through Vici.CoolStorage and turns country ids, country names and
 * aircraft registrations into flag file base names. Lookups by id go through ReadSafe and lookups
 * by name through ReadFirst on Cou2, while registrations are resolved purely in code by matching
 * prefixes. Three static caches are filled lazily on first use: US state abbreviations, country id
 * to base flag name parsed from a text constant, and country id to the FLAGFILENAME column read
 * once from the database. ResetMemorization clears only the second of these. EnsureFromMaster
 * refills the table from master data inside a transaction, and AppendFlagColumnBasedOnRegistration
 * writes a Flag value into each row of a generic record list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dallatix.Core.DataModels.MasterDatabase;
using Dallatix.Core.Ralrevia;
using Vici.Core;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    [MapTo("COUNTRIES")]
	public class Country : CSObject<Country, int>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Row shape for the RunQuery call in GetFlagFileNameForCountryIdFast; the field names
		/// match the column names selected there, which is how the values are bound.
		/// </summary>
		public class CountryFlagFileName
		{
			public int COUNTRYID;
			public string FLAGFILENAME;
		}

		public Country()
		//-----------------------------------------------------------------------
		{
		}

		#endregion

		#region Properties

        /// <summary>
        /// NullValue(0) ties the value 0 to a database null in COUNTRYID, and 0 is also one of the
        /// two ids GetFlagFileBaseNameForAircraftCountryIdRegistration treats as no country.
        /// </summary>
        [MapTo("COUNTRYID")]
        [NullValue(0)]
        public int ID
		//-----------------------------------------------------------------------
		{
			// GetField and SetField are keyed by the property name, not the column name, so
			// renaming a property means changing these strings to match.
			get { return (int)GetField("ID"); }
			set { SetField("ID", value); }
		}

        [MapTo("ABBREV")]
        [NullValue("")]
        public string Abbreviation
		//-----------------------------------------------------------------------
		{
			get { return (string)GetField("Abbreviation"); }
			set { SetField("Abbreviation", value); }
		}

        [MapTo("COU1")]
        [NullValue("")]
        public string Cou1
		//-----------------------------------------------------------------------
		{
			get { return (string)GetField("Cou1"); }
			set { SetField("Cou1", value); }
		}

        [MapTo("COU2")]
        [NullValue("")]
        public string Cou2
		//-----------------------------------------------------------------------
		{
			get { return (string)GetField("Cou2"); }
			set { SetField("Cou2", value); }
		}

        [MapTo("FLAGFILENAME")]
        [NullValue("")]
        public string FlagFileName
		//-----------------------------------------------------------------------
		{
			get { return (string)GetField("FlagFileName"); }
			set { SetField("FlagFileName", value); }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns 10000 when the name is null, empty or only whitespace, or when no row's Cou2
		/// equals the normalised name. Otherwise it returns the ID of the first match. For example,
		/// " germany " is turned into "GERMANY" before the query. The fallback 10000 is the same
		/// value that GetFlagFileBaseNameForAircraftCountryIdRegistration treats as an unknown
		/// country.
		/// </summary>
		public static int GetIdForName(string pName)
		//-----------------------------------------------------------------------
		{
			int iRetval = 10000;
			if(!string.IsNullOrEmpty(pName))
			{
				pName = pName.Trim().ToUpperInvariant();
				// A whitespace-only name passes the IsNullOrEmpty check above but trims to empty,
				// so this second check keeps the query from running with an empty parameter.
				if (pName != string.Empty)
				{
					var result = ReadFirst("Cou2=@Cou2", @"@Cou2", pName);
					if (result != null)
					{
						iRetval = result.ID;
					}

				}
			}
			return iRetval;
		}

		/// <summary>
		/// Returns the Cou2 text for the id, or an empty string when ReadSafe finds no row.
		/// </summary>
		public static string GetNameForId(int pId)
		//-----------------------------------------------------------------------
		{
			string strRetVal = string.Empty;
			var record = Country.ReadSafe(pId);
			if (record != null)
			{
				strRetVal = record.Cou2;
			}


			return strRetVal;
		}

		/// <summary>
		/// Ids 0 and 10000 mean no known country, so the flag is guessed from the registration
		/// prefix instead. Any other id is looked up in the table parsed from the text constant,
		/// not in the database FLAGFILENAME column. An id missing from that table yields an empty
		/// string, even when a registration is given.
		/// </summary>
		public static string GetFlagFileBaseNameForAircraftCountryIdRegistration(int pCountryId, string pRegistration)
		{
			if (pCountryId == 0 || pCountryId == 10000)
				return GetFlagFileBaseNameForAircraftRegistration(pRegistration);
			else
				return GetCountryFlagFileBaseName(pCountryId);
		}

		/// <summary>
		/// Reads FLAGFILENAME through ReadSafe on every call, so each call costs a database round
		/// trip. GetFlagFileNameForCountryIdFast serves the same column from a cache that is filled
		/// once.
		/// </summary>
		public static string GetFlagFileNameForCountryId(int pCountryId)
		//-----------------------------------------------------------------------
		{
			string strRetVal = string.Empty;
			var record = Country.ReadSafe(pCountryId);
			if (record != null)
			{
				strRetVal = record.FlagFileName;
			}


			return strRetVal;
		}

		/// <summary>
		/// Guesses a base flag name from an aircraft registration by checking prefixes of
		/// increasing length: 1 character, then 2, 3 and 4. Each later match overwrites the earlier
		/// one, so the longest matching prefix wins. The China and Germany special cases are
		/// applied last. The result is an empty string when nothing matches. pRegistration must not
		/// be null, because Trim is called on it directly.
		/// </summary>
		public static string GetFlagFileBaseNameForAircraftRegistration(string pRegistration)
		//-----------------------------------------------------------------------
		{
			string strRetVal = string.Empty;
			// Uppercases the registration and strips everything but A–Z and 0–9, so "d-eabc"
			// becomes "DEABC" before any prefix is compared.
			Regex oRE = new Regex("[^A-Z0-9]", RegexOptions.CultureInvariant);
			pRegistration = oRE.Replace(pRegistration.Trim().ToUpperInvariant(), string.Empty);
			Regex oOnlyDigits = new Regex(@"\d");
			// Anything shorter than two characters after stripping, including an empty string,
			// yields an empty result.
			if (pRegistration.Length < 2)
				return strRetVal;
			// Padding with "!" lets Substring(0, 3) and Substring(0, 4) below succeed on 2- or
			// 3-character registrations. "!" never survives the stripping above, so a padded
			// prefix such as "N1!!" can never match a case.
			String strPrefix = pRegistration + "!!!!!!";
			string strPossible = strPrefix.Substring(0, 1);
			switch (strPossible)
			{
				case "B":
					strRetVal = "china";
					break;
				case "C":
					strRetVal = "canada";
					break;
				case "D":
					strRetVal = "germany";
					break;
				case "F":
					strRetVal = "france";
					break;
				case "G":
					strRetVal = "great_britain";
					break;
				case "I":
					strRetVal = "italy";
					break;
				case "M":
					strRetVal = "isle_of_man";
					break;
				case "N":
					strRetVal = "usa";
					break;
				case "P":
					strRetVal = "north_korea";
					break;
				case "Z":
					strRetVal = "zimbabwe";
					break;
				default:
					break;
			}
			// Two-character prefixes are only tried when the registration has at least five
			// characters. A 4-character "EIAB" keeps the one-letter result, which is empty here
			// because no case exists for "E", whereas "EIABC" becomes ireland.
			if (pRegistration.Length >= 5)
			{
				strPossible = strPrefix.Substring(0, 2);

				switch (strPossible)
				{
					case "3A":
						strRetVal = "monaco";
						break;
					case "3B":
						strRetVal = "mauritius";
						break;
					case "3C":
						strRetVal = "equatorial_guinea";
						break;
					case "3D":
						strRetVal = "swaziland";
						break;
					case "3X":
						strRetVal = "guinea";
						break;
					case "4K":
						strRetVal = "azerbaijan";
						break;
					case "4L":
						strRetVal = "georgia";
						break;
					case "4O":
						strRetVal = "montenegro";
						break;
					case "4R":
						strRetVal = "sri_lanka";
						break;
					case "4X":
						strRetVal = "israel";
						break;
					case "5A":
						strRetVal = "libya";
						break;
					case "5B":
						strRetVal = "cyprus";
						break;
					case "5H":
						strRetVal = "tanzania";
						break;
					case "5N":
						strRetVal = "nigeria";
						break;
					case "5R":
						strRetVal = "madagascar";
						break;
					case "5T":
						strRetVal = "mauretania";
						break;
					case "5U":
						strRetVal = "niger";
						break;
					case "5V":
						strRetVal = "togo";
						break;
					case "5W":
						strRetVal = "samoa";
						break;
					case "5X":
						strRetVal = "uganda";
						break;
					case "5Y":
						strRetVal = "kenya";
						break;
					case "6O":
						strRetVal = "somalia";
						break;
					case "6V":
						strRetVal = "senegal";
						break;
					case "6W":
						strRetVal = "senegal";
						break;
					case "6Y":
						strRetVal = "jamaica";
						break;
					case "7O":
						strRetVal = "yemen";
						break;
					case "7P":
						strRetVal = "lesotho";
						break;
					case "7Q":
						strRetVal = "malawi";
						break;
					case "7T":
						strRetVal = "algeria";
						break;
					case "8P":
						strRetVal = "barbados";
						break;
					case "8Q":
						strRetVal = "maledives";
						break;
					case "8R":
						strRetVal = "guyana";
						break;
					case "9A":
						strRetVal = "croatia";
						break;
					case "9G":
						strRetVal = "ghana";
						break;
					case "9H":
						strRetVal = "malta";
						break;
					case "9J":
						strRetVal = "zambia";
						break;
					case "9K":
						strRetVal = "kuwait";
						break;
					case "9L":
						strRetVal = "sierra_leone";
						break;
					case "9M":
						strRetVal = "malaysia";
						break;
					case "9N":
						strRetVal = "nepal";
						break;
					case "9Q":
						strRetVal = "congo_democratic_republic";
						break;
					case "9U":
						strRetVal = "burundi";
						break;
					case "9V":
						strRetVal = "singapore";
						break;
					case "9Y":
						strRetVal = "trinidad_and_tobago";
						break;
					case "A2":
						strRetVal = "botswana";
						break;
					case "A3":
						strRetVal = "tonga";
						break;
					case "A5":
						strRetVal = "bhutan";
						break;
					case "A6":
						strRetVal = "united_arab_emirates";
						break;
					case "A7":
						strRetVal = "qatar";
						break;
					case "A8":
						strRetVal = "liberia";
						break;
					case "AP":
						strRetVal = "pakistan";
						break;
					case "BM":
						strRetVal = "macau";
						break;
					case "C2":
						strRetVal = "nauru";
						break;
					case "C3":
						strRetVal = "andorra";
						break;
					case "C5":
						strRetVal = "gambia";
						break;
					case "C6":
						strRetVal = "bahamas";
						break;
					case "C9":
						strRetVal = "mozambique";
						break;
					case "CC":
						strRetVal = "chile";
						break;
					case "CN":
						strRetVal = "morocco";
						break;
					case "CP":
						strRetVal = "bolivia";
						break;
					case "CR":
						strRetVal = "portugal";
						break;
					case "CS":
						strRetVal = "portugal";
						break;
					case "CX":
						strRetVal = "uruquay";
						break;
					case "D2":
						strRetVal = "angola";
						break;
					case "D4":
						strRetVal = "cape_verde";
						break;
					case "D6":
						strRetVal = "comoros";
						break;
					case "DQ":
						strRetVal = "fiji";
						break;
					case "E3":
						strRetVal = "eritrea";
						break;
					case "E5":
						strRetVal = "cook_islands";
						break;
					case "E7":
						strRetVal = "bosnia_and_herzegovina";
						break;
					case "EC":
						strRetVal = "spain";
						break;
					case "EI":
						strRetVal = "ireland";
						break;
					case "EK":
						strRetVal = "armenia";
						break;
					case "EP":
						strRetVal = "iran";
						break;
					case "ER":
						strRetVal = "moldova";
						break;
					case "ES":
						strRetVal = "estonia";
						break;
					case "ET":
						strRetVal = "ethiopia";
						break;
					case "EW":
						strRetVal = "belarus";
						break;
					case "EX":
						strRetVal = "kyrgyzstan";
						break;
					case "EY":
						strRetVal = "tajikistan";
						break;
					case "EZ":
						strRetVal = "turkmenistan";
						break;
					case "H4":
						strRetVal = "solomon_islands";
						break;
					case "HA":
						strRetVal = "hungary";
						break;
					case "HB":
						strRetVal = "switzerland";
						break;
					case "HC":
						strRetVal = "equador";
						break;
					case "HH":
						strRetVal = "haiti";
						break;
					case "HI":
						strRetVal = "dominican_republic";
						break;
					case "HJ":
						strRetVal = "colombia";
						break;
					case "HK":
						strRetVal = "colombia";
						break;
					case "HL":
						strRetVal = "south_korea";
						break;
					case "HP":
						strRetVal = "panama";
						break;
					case "HR":
						strRetVal = "honduras";
						break;
					case "HS":
						strRetVal = "thailand";
						break;
					case "HZ":
						strRetVal = "saudi_arabia";
						break;
					case "J2":
						strRetVal = "djibouti";
						break;
					case "J3":
						strRetVal = "grenada";
						break;
					case "J5":
						strRetVal = "guinea_bissau";
						break;
					case "J6":
						strRetVal = "saint_lucia";
						break;
					case "J7":
						strRetVal = "dominica";
						break;
					case "J8":
						strRetVal = "saint_vincent_and_the_grenadines";
						break;
					case "JA":
						strRetVal = "japan";
						break;
					case "JU":
						strRetVal = "mongolia";
						break;
					case "JY":
						strRetVal = "jordan";
						break;
					case "LN":
						strRetVal = "norway";
						break;
					case "LQ":
						strRetVal = "argentina";
						break;
					case "LV":
						strRetVal = "argentina";
						break;
					case "LX":
						strRetVal = "luxembourg";
						break;
					case "LY":
						strRetVal = "lithuania";
						break;
					case "LZ":
						strRetVal = "bulgaria";
						break;
					case "OB":
						strRetVal = "peru";
						break;
					case "OD":
						strRetVal = "lebanon";
						break;
					case "OE":
						strRetVal = "austria";
						break;
					case "OH":
						strRetVal = "finland";
						break;
					case "OK":
						strRetVal = "czech_republic";
						break;
					case "OM":
						strRetVal = "slovakia";
						break;
					case "OO":
						strRetVal = "belgium";
						break;
					case "OY":
						strRetVal = "denmark";
						break;
					case "P2":
						strRetVal = "papua_new_guinea";
						break;
					case "P4":
						strRetVal = "aruba";
						break;
					case "PH":
						strRetVal = "netherlands";
						break;
					case "PJ":
						strRetVal = "netherlands_antilles";
						break;
					case "PK":
						strRetVal = "indonesia";
						break;
					case "PP":
						strRetVal = "brazil";
						break;
					case "PR":
						strRetVal = "brazil";
						break;
					case "PS":
						strRetVal = "brazil";
						break;
					case "PT":
						strRetVal = "brazil";
						break;
					case "PU":
						strRetVal = "brazil";
						break;
					case "PZ":
						strRetVal = "suriname";
						break;
					case "RA":
						strRetVal = "russia";
						break;
					case "RF":
						strRetVal = "russia";
						break;
					case "S2":
						strRetVal = "bangladesh";
						break;
					case "S5":
						strRetVal = "slovenia";
						break;
					case "S7":
						strRetVal = "seychelles";
						break;
					case "S9":
						strRetVal = "sao_tome_and_principe";
						break;
					case "SE":
						strRetVal = "sweden";
						break;
					case "SP":
						strRetVal = "poland";
						break;
					case "ST":
						strRetVal = "sudan";
						break;
					case "SU":
						strRetVal = "egypt";
						break;
					case "SX":
						strRetVal = "greece";
						break;
					case "T2":
						strRetVal = "tuvalu";
						break;
					case "T3":
						strRetVal = "kiribati";
						break;
					case "T7":
						strRetVal = "san_marino";
						break;
					case "T9":
						strRetVal = "bosnia_and_herzegovina";
						break;
					case "TC":
						strRetVal = "turkey";
						break;
					case "TF":
						strRetVal = "iceland";
						break;
					case "TG":
						strRetVal = "guatemala";
						break;
					case "TI":
						strRetVal = "costa_rica";
						break;
					case "TJ":
						strRetVal = "cameroon";
						break;
					case "TL":
						strRetVal = "central_african_republic";
						break;
					case "TN":
						strRetVal = "congo_republic";
						break;
					case "TR":
						strRetVal = "gabon";
						break;
					case "TS":
						strRetVal = "tunisia";
						break;
					case "TT":
						strRetVal = "chad";
						break;
					case "TU":
						strRetVal = "cote_divoire";
						break;
					case "TY":
						strRetVal = "benin";
						break;
					case "TZ":
						strRetVal = "mali";
						break;
					case "UK":
						strRetVal = "uzbekistan";
						break;
					case "UP":
						strRetVal = "kazakhstan";
						break;
					case "UR":
						strRetVal = "ukraine";
						break;
					case "V2":
						strRetVal = "antigua_and_barbuda";
						break;
					case "V3":
						strRetVal = "belize";
						break;
					case "V4":
						strRetVal = "saint_kitts_and_nevis";
						break;
					case "V5":
						strRetVal = "namibia";
						break;
					case "V6":
						strRetVal = "micronesia";
						break;
					case "V7":
						strRetVal = "marshall_islands";
						break;
					case "V8":
						strRetVal = "brunei";
						break;
					case "VH":
						strRetVal = "australia";
						break;
					case "VN":
						strRetVal = "vietnam";
						break;
					case "VT":
						strRetVal = "india";
						break;
					case "XA":
						strRetVal = "mexico";
						break;
					case "XB":
						strRetVal = "mexico";
						break;
					case "XC":
						strRetVal = "mexico";
						break;
					case "XT":
						strRetVal = "burkina_faso";
						break;
					case "XU":
						strRetVal = "cambodia";
						break;
					case "XY":
						strRetVal = "myanmar";
						break;
					case "XZ":
						strRetVal = "myanmar";
						break;
					case "YA":
						strRetVal = "afghanistan";
						break;
					case "YI":
						strRetVal = "iraq";
						break;
					case "YJ":
						strRetVal = "vanuatu";
						break;
					case "YK":
						strRetVal = "syria";
						break;
					case "YL":
						strRetVal = "latvia";
						break;
					case "YN":
						strRetVal = "nicaragua";
						break;
					case "YR":
						strRetVal = "romania";
						break;
					case "YS":
						strRetVal = "el_salvador";
						break;
					case "YU":
						strRetVal = "serbia";
						break;
					case "YV":
						strRetVal = "venezuela";
						break;
					case "Z3":
						strRetVal = "macedonia";
						break;
					case "ZA":
						strRetVal = "albania";
						break;
					case "ZK":
						strRetVal = "new_zealand";
						break;
					case "ZL":
						strRetVal = "new_zealand";
						break;
					case "ZP":
						strRetVal = "paraquay";
						break;
					case "ZS":
						strRetVal = "south_africa";
						break;
					case "ZT":
						strRetVal = "south_africa";
						break;
					case "ZU":
						strRetVal = "south_africa";
						break;
				}
			}
			// Three-character prefixes are tried at any length of two or more and override earlier
			// matches. For example, "VPBAB" has no match on "V" or "VP" but matches "VPB" here and
			// becomes bermuda.
			strPossible = strPrefix.Substring(0, 3);
			switch (strPossible)
			{
				case "9XR":
					strRetVal = "rwanda";
					break;
				case "A4O":
					strRetVal = "oman";
					break;
				case "A9C":
					strRetVal = "bahrain";
					break;
				case "CUT":
					strRetVal = "cuba";
					break;
				case "FKH":
					strRetVal = "cambodia";
					break;
				case "RPC":
					strRetVal = "philippines";
					break;
				case "VPA":
					strRetVal = "anguilla";
					break;
				case "VPB":
					strRetVal = "bermuda";
					break;
				case "VPC":
					strRetVal = "cayman_islands";
					break;
				case "VPF":
					strRetVal = "falkland_islands";
					break;
				case "VPG":
					strRetVal = "gibraltar";
					break;
				case "VPH":
					strRetVal = "belize";
					break;
				case "VPJ":
					strRetVal = "jamaica";
					break;
				case "VPK":
					strRetVal = "kenia";
					break;
				case "VPL":
					strRetVal = "british_virgin_islands";
					break;
				case "VPM":
					strRetVal = "montserrat";
					break;
				case "VPN":
					strRetVal = "malawi";
					break;
				case "VPR":
					strRetVal = "zambia";
					break;
				case "VPT":
					strRetVal = "trinidad_and_tobago";
					break;
				case "VPU":
					strRetVal = "uganda";
					break;
				case "VPV":
					strRetVal = "saint_vincent_and_the_grenadines";
					break;
				case "VPW":
					strRetVal = "zimbabwe";
					break;
				case "VPX":
					strRetVal = "gambia";
					break;
				case "VPY":
					strRetVal = "zimbabwe";
					break;
				case "VPZ":
					strRetVal = "tanzania";
					break;
				case "VQB":
					strRetVal = "bermuda";
					break;
				case "VQH":
					strRetVal = "saint_helena";
					break;
				case "VQT":
					strRetVal = "turks_and_caicos_islands";
					break;
				case "VRC":
					strRetVal = "cayman_islands";
					break;
				case "VRH":
					strRetVal = "hong_kong";
					break;
				case "VRT":
					strRetVal = "tanzania";
					break;
			}
			// Only a single four-character prefix is checked, and it overrides everything before
			// it.
			strPossible = strPrefix.Substring(0, 4);
			if (strPossible == "RDPL")
				strRetVal = "laos";
			// The refinement below only runs while the result is still "china", meaning the
			// registration starts with B and no longer prefix replaced it. For example, "BMABC"
			// has already become macau and is skipped.
			if (strRetVal == "china")
			{
				// A 4-character registration starting BH, BK or BL, such as "B-HKA" stripped to
				// "BHKA", becomes hong_kong. Other 4-character B registrations stay china.
				if (pRegistration.Length == 4)
				{
					#region HongkongRegistration
					strPossible = pRegistration.Substring(0, 2);
					if ((strPossible == "BH") || (strPossible == "BK") || (strPossible == "BL"))
						strRetVal = "hong_kong";
					#endregion
				}
				else if (pRegistration.Length == 6)
				{
					#region TaiwanRegistration
					// just any other should be in the format "B-123?"
					strRetVal = "taiwan";
					#endregion
				}
			}
			// A 5-character registration made of a D and four digits is forced to germany. This
			// matters when a two-letter case has overwritten the one-letter match: "D2345" first
			// becomes angola via "D2" and is set back here.
			if ((pRegistration.Length == 5) && (pRegistration.StartsWith("D")) && (oOnlyDigits.Replace(pRegistration, string.Empty) == "D"))
				strRetVal = "germany";
			// Every literal above is already lowercase, so the empty result and each match pass
			// through unchanged.
			return strRetVal.ToLowerInvariant();
		}

		/// <summary>
		/// Built on first access and never rebuilt. The keys are two-letter uppercase codes, and
		/// the default comparer is case-sensitive, so "ca" finds nothing.
		/// </summary>
		static Dictionary<string, string> mBaseFlagNameByStateAbbr = null;
		public static Dictionary<string, string> BaseFlagNameByStateAbbr
		//-----------------------------------------------------------------------
		{
			get
			{
				if (mBaseFlagNameByStateAbbr == null)
				{
					mBaseFlagNameByStateAbbr = new Dictionary<string, string>();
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
		/// Returns the state's base flag name, or an empty string for an unknown abbreviation. A
		/// null abbreviation makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public static string GetStateFlagFileBaseName(string pStateAbbr)
		//-----------------------------------------------------------------------
		{
			string strRetVal = string.Empty;
			if (BaseFlagNameByStateAbbr.ContainsKey(pStateAbbr))
				strRetVal = BaseFlagNameByStateAbbr[pStateAbbr];
			return strRetVal;
		}


		/// <summary>
		/// Filled from a newline-separated text constant. The cache is rebuilt after
		/// ResetMemorization, and whenever it is found empty.
		/// </summary>
		static Dictionary<int, string> mBaseFlagNameByCountryId = null;
		public static Dictionary<int, string> BaseFlagNameByCountryId
		//-----------------------------------------------------------------------
		{
			get
			{
				// The Count == 0 test means a blank constant leaves an empty dictionary that is
				// re-created and re-checked on every access.
				if (mBaseFlagNameByCountryId == null || mBaseFlagNameByCountryId.Count == 0)
				{
					mBaseFlagNameByCountryId = new Dictionary<int, string>();
					// Load split data
					if(!string.IsNullOrWhiteSpace(RalreviaHelper.TextConstants.BASE_FLAG_FILE_NAME_BY_COUNTRYID))
					{ 
						// Each non-empty line must be "id,name"; CRLF is first normalised to LF.
						// For example, "12,germany" yields the entry 12 → "germany". A duplicate
						// id makes ToDictionary throw ArgumentException, a line without a name
						// part fails on item[1], and a non-numeric id throws FormatException from
						// Convert.ToInt32.
						mBaseFlagNameByCountryId = RalreviaHelper.TextConstants.BASE_FLAG_FILE_NAME_BY_COUNTRYID
							.Replace("\r\n", "\n")
							.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries)
							.Select(x => x.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries))
							.ToDictionary(item => System.Convert.ToInt32(item[0]), item => item[1].ToString());
					}
				}
				return mBaseFlagNameByCountryId;
			}
		}

		/// <summary>
		/// Returns an empty string when the id is not in the parsed table. This happens for every
		/// id when the text constant is blank.
		/// </summary>
		public static string GetCountryFlagFileBaseName(int pCountryId)
		//-----------------------------------------------------------------------
		{
			string strRetVal = string.Empty;
			if (BaseFlagNameByCountryId.ContainsKey(pCountryId))
				strRetVal = BaseFlagNameByCountryId[pCountryId];
			return strRetVal;
		}

		/// <summary>
		/// Only the id-to-base-name cache is dropped, so the next read of BaseFlagNameByCountryId
		/// parses the constant again. The state table and the FLAGFILENAME cache used by
		/// GetFlagFileNameForCountryIdFast are left as they are.
		/// </summary>
		public static void ResetMemorization()
		//-----------------------------------------------------------------------
		{
			mBaseFlagNameByCountryId = null;
		}

		/// <summary>
		/// An empty string is placed first so that a blank choice heads the list. It is followed by
		/// every Cou2 value except the one for COUNTRYID 0, sorted by the database.
		/// </summary>
		public static string[] GetSuggestions()
		//-----------------------------------------------------------------------
		{
			List<string> lstRetVal = new List<string>() { string.Empty };
			lstRetVal.AddRange(CSDatabase.GetScalarList<string>(@"SELECT COU2 FROM COUNTRIES WHERE COUNTRYID<>0 ORDER BY COU2"));
			return lstRetVal.ToArray();
		}

		/// <summary>
		/// Refills COUNTRIES from the master canonical list when the table is empty or
		/// pForceRecreate is set. The row count is read before the transaction starts. Existing
		/// rows are deleted only when some were present.
		/// </summary>
		public static void EnsureFromMaster(bool pForceRecreate)
		//---------------------------------------------------------------------------
		{
			bool blnNotEmpty = CSDatabase.GetScalar<int>("SELECT count(*) FROM COUNTRIES") > 0;
			if ((!blnNotEmpty) || pForceRecreate)
			{
				MasterCountry.MasterCountryPlain[] arrValues = MasterDatabase.MasterCountry.MasterCountryPlain.GetAllCanonical();
				string strSql = "INSERT INTO COUNTRIES(COUNTRYID, ABBREV, COU1, COU2, FLAGFILENAME) " +
					"VALUES(@ID, @Abbreviation, @Cou1, @Cou2, @FlagFileName)";
				// One parameter collection is created and reused for every insert, with only the
				// values overwritten per row, so each of the five names must match a placeholder
				// in strSql.
				CSParameterCollection oParameters = new CSParameterCollection();
				oParameters.Add("@ID");
				oParameters.Add("@Abbreviation");
				oParameters.Add("@Cou1");
				oParameters.Add("@Cou2");
				oParameters.Add("@FlagFileName");
				// The delete and all inserts share one ReadCommitted transaction. An exception
				// from any insert skips Commit, so the new rows are never committed.
				using (CSTransaction oTrans = new CSTransaction(IsolationLevel.ReadCommitted))
				{
					if (blnNotEmpty)
						CSDatabase.ExecuteNonQuery("DELETE FROM COUNTRIES");
					foreach (MasterCountry.MasterCountryPlain item in arrValues)
					{
						oParameters["@ID"].Value = item.ID;
						oParameters["@Abbreviation"].Value = item.Abbreviation;
						oParameters["@Cou1"].Value = item.Cou1;
						oParameters["@Cou2"].Value = item.Cou2;
						oParameters["@FlagFileName"].Value = item.FlagFileName;
						CSDatabase.ExecuteNonQuery(strSql, oParameters);
					}
					oTrans.Commit();
				}
			}
		}

		/// <summary>
		/// Loaded from the database on the first call and never refreshed afterwards;
		/// ResetMemorization does not clear it. A duplicate COUNTRYID in the table would make Add
		/// throw while the cache is being filled.
		/// </summary>
		static Dictionary<int, string> mFlagFileNameForCountryId = null;
		public static string GetFlagFileNameForCountryIdFast(int pCountryId)
		//---------------------------------------------------------------------------
		{
			// get whole dataset if not done prior
			if (mFlagFileNameForCountryId == null)
			{
				CountryFlagFileName[] dataSource = CSDatabase.RunQuery<CountryFlagFileName>("SELECT COUNTRYID, FLAGFILENAME FROM COUNTRIES");
				mFlagFileNameForCountryId = new Dictionary<int, string>();
				foreach (CountryFlagFileName item in dataSource)
				{
					mFlagFileNameForCountryId.Add(item.COUNTRYID, item.FLAGFILENAME);
				}
			}
			// just in case the flag may not be encountered 
			if (!mFlagFileNameForCountryId.ContainsKey(pCountryId))
				return string.Empty;
			// Gives the same value as GetFlagFileNameForCountryId but without a query per call.
			// Unknown ids return an empty string instead of throwing.
			return mFlagFileNameForCountryId[pCountryId];
		}

        /// <summary>
        /// Sets Flag on every record. A record gets the registration-based flag only when it is an
        /// airplane, helicopter or powered lift and none of the summary, military, UAV, simulator
        /// or training-device columns is true; every other record gets an empty string. Each record
        /// must carry all the columns read here, and ObjectConverter turns each value into a bool.
        /// </summary>
        public static void AppendFlagColumnBasedOnRegistration(CSGenericRecordList pDataTable)
        //---------------------------------------------------------------------------
        {
            foreach (var record in pDataTable)
            {
				bool isAircraft = Vici.Core.ObjectConverter.Convert<bool>(record["ISAIRPLANE"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISHELICOPTER"]) 
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISPOWERED_LIFT"]);
				bool notUse = Vici.Core.ObjectConverter.Convert<bool>(record["ISSUMMARIZESSEVERAL"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISMILITARY"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISUAV"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISSIMULATOR"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISSIMULATORLEVELA"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISSIMULATORLEVELB"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISSIMULATORLEVELC"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISSIMULATORLEVELD"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISFTD"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISAATD"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISBATD"])
					|| Vici.Core.ObjectConverter.Convert<bool>(record["ISPCATD"]);
				if (isAircraft && !notUse)
				{	
					// Convert.ToString turns a null registration into an empty string.
					// GetFlagFileBaseNameForAircraftRegistration then returns an empty flag for
					// it, because the stripped value is shorter than two characters.
					record["Flag"] = GetFlagFileBaseNameForAircraftRegistration(Convert.ToString(record["Registration"]));
				}
				else 
					record["Flag"] = string.Empty;
			}
        }

        /// <summary>
        /// Reduces a path or file name to a bare flag base name. It lowercases, keeps the last
        /// segment after \ or /, cuts at the first dot and drops a leading "flag_". For example,
        /// "Images\Flags\flag_Germany.png" becomes "germany". Null or blank input gives an empty
        /// string. Because empty pieces are removed, ".png" gives "png" rather than an empty
        /// string.
        /// </summary>
        public static string CleanupFlagFileBaseName(string pInput)
        //---------------------------------------------------------------------------
        {
            string strRetVal = string.Empty;
            pInput = (pInput ?? string.Empty).Trim().ToLowerInvariant();
            if (!string.IsNullOrEmpty(pInput))
            {
                var pieces = pInput.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault()?.Trim() ?? string.Empty;
                var possibleBaseName = pieces.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()?.Trim() ?? string.Empty;
                if (possibleBaseName.StartsWith("flag_"))
                {
                    strRetVal = possibleBaseName.Substring(5);
                }
                else
                {
                    strRetVal = possibleBaseName;
                }
            }
            return strRetVal;
        }

		#endregion
	}
}
