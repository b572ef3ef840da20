/*
 * Fills the static lookup tables on Setting that describe the logbook's field groups, and provides
 * helpers that edit a List<LogFieldConfiguration> describing log columns.
 * InitConfigurationElements first clears every table, then copies built-in name lists into 1-based
 * slots and gives each slot the letter key at the same position. It then reads user-defined
 * captions, link flags and custom types from SETTINGS rows. The private helpers add, rename or
 * remove entries in a field list, driven by static settings such as RECORDDUTYTIME and
 * INSTRUMENTAPPROACHESSETTING. The insert helpers share one insertion index passed by ref, so each
 * new column lands after the one added before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using Dallatix.Core.DataModels.Auxiliary;
using Vici.Core;
using NodaTime;

namespace Dallatix.Core.DataModels
{
	public partial class Setting : CSObject<Setting, int>, IActionLoggable
	{
		#region "Initialize Configuration Items - Pre Refactor"
		/// <summary>
		/// InitConfigurationElements procedure
		/// </summary>
		public static void InitConfigurationElements()
		{
			// Scratch values reused by every loop below: tempSetting holds first a lookup key and
			// then the value found, and setting receives the parsed custom number.
			string tempSetting = string.Empty;
			int setting = 0;

			// Sets indices 0 through 50 to the empty string, so each table needs at least 51
			// slots. Any slot that the later loops never write, including index 0 and the custom
			// captions of non-custom names, reads as empty rather than null.
			for (int I = 0; I <= 50; I++)
			{
				FAACAT_SHORTFORM[I] = string.Empty;
				FAACAT_LONGFORM[I] = string.Empty;
				FAACAT_LETTERKEY[I] = string.Empty;
				FAATPF_NAME[I] = string.Empty;
				FAATPF_LETTERKEY[I] = string.Empty;
				FAATPF_CUSTOM_CHAR[I] = string.Empty;
				FAAMONEY_NAME[I] = string.Empty;
				FAAMONEY_LETTERKEY[I] = string.Empty;
				FAAMONEY_CUSTOM_CHAR[I] = string.Empty;
				FAACREW_NAME[I] = string.Empty;
				FAACREW_LETTERKEY[I] = string.Empty;
				FAACREW_CUSTOM_CHAR[I] = string.Empty;
				FAAINT_NAME[I] = string.Empty;
				FAAINT_LETTERKEY[I] = string.Empty;
				FAAINT_CUSTOM_CHAR[I] = string.Empty;
				FAATEX_NAME[I] = string.Empty;
				FAATEX_LETTERKEY[I] = string.Empty;
				FAATEX_CUSTOM_CHAR[I] = string.Empty;
				FAAGLI_NAME[I] = string.Empty;
				FAAGLI_LETTERKEY[I] = string.Empty;
				FAAGLI_CUSTOM_CHAR[I] = string.Empty;
				FAACUS_NAME[I] = string.Empty;
				FAACUS_LETTERKEY[I] = string.Empty;
				FAACUS_TYPE[I] = string.Empty;
			}

			// AIRCRAFT.CUSTOM_... fields
			AC_CUSTOM_CHAR = new string[Setting.NUMBER_OF_CUSTOM_AIRCRAFT_CHARACTERISTICS + 1];
			// The array is sized NUMBER_OF_CUSTOM_AIRCRAFT_CHARACTERISTICS + 1 so that
			// characteristic numbers 1..N can be used directly as indices; slot 0 is only cleared
			// here.
			for (int I = 0; I <= Setting.NUMBER_OF_CUSTOM_AIRCRAFT_CHARACTERISTICS; I++)
				Setting.AC_CUSTOM_CHAR[I] = string.Empty;

			tempSetting = string.Empty;
			setting = 0;

			// TFC and TFH are parallel lists: the short and long form of one category share a
			// position.
			string[] TFC = { "ASEL", "AMEL", "ASES", "AMES", "Complex", "Retractable", "Helicopter", "Gyroplane", "Glider", "Hot Air Balloon", "Gas Balloon", "Airship", "Ultralight", "High Performance", "Turbine", "Turbojet", "Turboprop", "ASE-Amphibian", "AME-Amphibian", "Amphibian", "Tailwheel", "Simulator", "Multi-Crew", "SE", "ME", "SE (Airplane)", "ME (Airplane)", "SE (Helicopter)", "ME (Helicopter)", "Turbofan", "Weight-Shift", "Weight-Shift Land", "Weight-Shift Sea", "Microlight" };
			string[] TFH = { "Airplane Single Engine Land", "Airplane Multi Engine Land", "Airplane Single Engine Sea", "Airplane Multi Engine Sea", "Complex", "Retractable", "Helicopter", "Gyroplane", "Glider", "Hot Air Balloon", "Gas Balloon", "Airship", "Ultralight", "High Performance", "Turbine", "Turbojet", "Turboprop", "Airplane Single Engine Amphibian", "Airplane Multi Engine Amphibian", "Amphibian", "Tailwheel", "Simulator", "Multi-Crew", "Single-Engine", "Multi-Engine", "Single-Engine (Airplane)", "Multi-Engine (Airplane)", "Single-Engine (Helicopter)", "Multi-Engine (Helicopter)", "Turbofan", "Weight-Shift", "Weight-Shift Land", "Weight-Shift Sea", "Microlight" };

			for (int I = 0; I <= TFC.Length - 1; I++)
			{
				FAACAT_SHORTFORM[I + 1] = TFC[I];
				FAACAT_LONGFORM[I + 1] = TFH[I];
				FAACAT_LETTERKEY[I + 1] = LETTERKEYS[I];
			}

			string[] FAATPF = { "PIC", "SIC", "Cross Country", "as Flight Instructor", "as Safety Pilot", "Dual Received", "Solo", "as Examiner", "as Flight Engineer", "Aerobatic", "Airshow", "Part 121", "Part 135", "Agricultural", "For Hire", "50nm Cross Country", "Part 135 Cross Country", "Ground School", "FAATPF_CUS1", "FAATPF_CUS2", "FAATPF_CUS3", "FAATPF_CUS4", "FAATPF_CUS5", "FAATPF_CUS6", "FAATPF_CUS7", "FAATPF_CUS8", "FAATPF_CUS9", "FAATPF_CUS10", "FAATPF_CUS11", "FAATPF_CUS12", "FAATPF_CUS13", "FAATPF_CUS14", "FAATPF_CUS15", "Night Vision Goggles", "Multi-Crew" };
			// Read at the same index as FAATPF, so it must have at least as many entries. The
			// result lands in FAATPF_FAR at the matching 1-based slot.
			bool[] FAATPF_USEFARKEY = { true, true, true, true, true, true, true, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false };

			// Reset before the scan, so if no name matches Multi-Crew the field name stays empty
			// and the index stays 0.
			Setting.MULTICREW_FIELD_NAME = "";
			Setting.MULTICREW_FIELD_INDEX_TPF = 0;

			// Each group reads all of its matching rows in a single query and keeps them in a
			// dictionary, so the loop needs no query per slot. If the same SETTING value came back
			// twice, ToDictionary would throw.
			Dictionary<string, string> dTmpTFTLinks = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'FAATPFLINK_TFT%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));
			Dictionary<string, string> dCustTPFChar = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'CUSTOM_TPF_CHAR%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			for (int I = 0; I <= FAATPF.Length - 1; I++)
			{
				FAATPF_NAME[I + 1] = FAATPF[I];
				FAATPF_FAR[I + 1] = FAATPF_USEFARKEY[I];
				FAATPF_LETTERKEY[I + 1] = LETTERKEYS[I];
				// Compared in upper case, so any casing of Multi-Crew matches. In the list above
				// it is the 35th name, which gives slot 35 and a field name of FAATPF___ followed
				// by that slot's letter key.
				if (FAATPF_NAME[I + 1].ToUpperInvariant() == "MULTI-CREW")
				{
					Setting.MULTICREW_FIELD_NAME = "FAATPF___" + LETTERKEYS[I];
					Setting.MULTICREW_FIELD_INDEX_TPF = I + 1;
				}
				// The link flag is keyed by slot number: slot 3 reads FAATPFLINK_TFT3.
				tempSetting = "FAATPFLINK_TFT" + (I + 1).ToString();
				tempSetting = dTmpTFTLinks.ContainsKey(tempSetting) ? dTmpTFTLinks[tempSetting] : string.Empty;

				// A stored "0" gives false, and so do a missing row or an empty value; any other
				// non-empty text, such as "1", gives true.
				if (!tempSetting.Equals(string.Empty))
					FAATPFLINK_TFT[I + 1] = !tempSetting.Equals("0");
				else
					FAATPFLINK_TFT[I + 1] = false;
				setting = 0;
				// Only names with the FAATPF_CUS prefix get a caption. The prefix is 10 characters
				// long, so FAATPF_CUS12 yields 12 and looks up CUSTOM_TPF_CHAR12. That name sits
				// in slot 30, so the caption number is not the slot number.
				if (FAATPF_NAME[I + 1].StartsWith("FAATPF_CUS") && int.TryParse(FAATPF_NAME[I + 1].Substring(10, FAATPF_NAME[I + 1].Length - 10), out setting) && setting > 0)
				{
					tempSetting = "CUSTOM_TPF_CHAR" + setting.ToString();
					tempSetting = dCustTPFChar.ContainsKey(tempSetting) ? dCustTPFChar[tempSetting] : string.Empty;
					// A missing key and an empty value both leave the slot as the empty string.
					if (!tempSetting.Equals(string.Empty))
						FAATPF_CUSTOM_CHAR[I + 1] = tempSetting;
					else
						FAATPF_CUSTOM_CHAR[I + 1] = string.Empty;
				}
			}

			// Height of Tow is the fifth entry and so lands in slot 5.
			string[] FAAGLI = { "# Aero-Tows", "# Ground Launches", "# Power Launches", "# Landed Off", "Height of Tow" };

			Dictionary<string, string> dCustGLIChar = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'CUSTOM_GLI_CHAR%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			for (int I = 0; I <= FAAGLI.Length - 1; I++)
			{
				FAAGLI_NAME[I + 1] = FAAGLI[I];
				FAAGLI_LETTERKEY[I + 1] = LETTERKEYS[I];
				setting = 0;
				// Same pattern as the time groups: the ten-character prefix FAAGLI_CUS is stripped
				// and the rest is parsed as the CUSTOM_GLI_CHAR number.
				if (FAAGLI_NAME[I + 1].StartsWith("FAAGLI_CUS") && int.TryParse(FAAGLI_NAME[I + 1].Substring(10, FAAGLI_NAME[I + 1].Length - 10), out setting) && setting > 0)
				{
					tempSetting = "CUSTOM_GLI_CHAR" + setting.ToString();
					tempSetting = dCustGLIChar.ContainsKey(tempSetting) ? dCustGLIChar[tempSetting] : string.Empty;
					if (!tempSetting.Equals(string.Empty))
						FAAGLI_CUSTOM_CHAR[I + 1] = tempSetting;
					else
						FAAGLI_CUSTOM_CHAR[I + 1] = string.Empty;
				}
			}

			// The custom crew names start at slot 9. Student and Cruise Copilot follow them at
			// slots 14 and 15.
			string[] FAACREW = { "Captain", "Copilot", "Other Pilot", "Flight Engineer", "Team", "Examiner", "Instructor", "Reserve Pilot", "FAACREW_CUS1", "FAACREW_CUS2", "FAACREW_CUS3", "FAACREW_CUS4", "FAACREW_CUS5", "Student", "Cruise Copilot" };

			Dictionary<string, string> dCREWChar = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'CUSTOM_CREW_CHAR%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			for (int I = 0; I <= FAACREW.Length - 1; I++)
			{
				FAACREW_NAME[I + 1] = FAACREW[I];
				FAACREW_LETTERKEY[I + 1] = LETTERKEYS[I];
				setting = 0;
				// FAACREW_CUS is 11 characters long, so FAACREW_CUS3 in slot 11 reads
				// CUSTOM_CREW_CHAR3.
				if (FAACREW_NAME[I + 1].StartsWith("FAACREW_CUS") && int.TryParse(FAACREW_NAME[I + 1].Substring(11, FAACREW_NAME[I + 1].Length - 11), out setting) && setting > 0)
				{
					tempSetting = "CUSTOM_CREW_CHAR" + setting.ToString();
					tempSetting = dCREWChar.ContainsKey(tempSetting) ? dCREWChar[tempSetting] : string.Empty;
					if (!tempSetting.Equals(string.Empty))
						FAACREW_CUSTOM_CHAR[I + 1] = tempSetting;
					else
						FAACREW_CUSTOM_CHAR[I + 1] = string.Empty;
				}
			}

			// FAAMONEY_CUS1 is the 21st name and therefore lands in slot 21.
			string[] FAAMONEY = { "Amount Spent", "Amount Earned", "Rental Costs", "Landing Fees", "Fees Paid", "Fuel Cost", "Trip Cost", "Depreciation", "Income", "Amount Still Owed", "Amount Owed", "Amount Paid", "Fees", "Expenses", "Instructor Fees", "Parking/Landing Fees", "Handling Fee", "Gross Profit", "Net Profit", "Receipted Amount", "FAAMONEY_CUS1", "FAAMONEY_CUS2", "FAAMONEY_CUS3", "FAAMONEY_CUS4", "FAAMONEY_CUS5" };

			Dictionary<string, string> dMoneyChar = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'CUSTOM_MONEY_CHAR%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			for (int I = 0; I <= FAAMONEY.Length - 1; I++)
			{
				FAAMONEY_NAME[I + 1] = FAAMONEY[I];
				FAAMONEY_LETTERKEY[I + 1] = LETTERKEYS[I];
				setting = 0;
				// FAAMONEY_CUS is 12 characters long, so FAAMONEY_CUS5 parses to 5 and reads
				// CUSTOM_MONEY_CHAR5.
				if (FAAMONEY_NAME[I + 1].StartsWith("FAAMONEY_CUS") && int.TryParse(FAAMONEY_NAME[I + 1].Substring(12, FAAMONEY_NAME[I + 1].Length - 12), out setting) && setting > 0)
				{
					tempSetting = "CUSTOM_MONEY_CHAR" + setting.ToString();
					tempSetting = dMoneyChar.ContainsKey(tempSetting) ? dMoneyChar[tempSetting] : string.Empty;
					if (!tempSetting.Equals(string.Empty))
						FAAMONEY_CUSTOM_CHAR[I + 1] = tempSetting;
					else
						FAAMONEY_CUSTOM_CHAR[I + 1] = string.Empty;
				}
			}

			// Every name here carries the prefix, so slot n holds FAAINT_CUSn and its caption
			// comes from CUSTOM_INT_CHARn.
			string[] FAAINT = { "FAAINT_CUS1", "FAAINT_CUS2", "FAAINT_CUS3", "FAAINT_CUS4", "FAAINT_CUS5", "FAAINT_CUS6", "FAAINT_CUS7" };

			Dictionary<string, string> dINTChar = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'CUSTOM_INT_CHAR%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			for (int I = 0; I <= FAAINT.Length - 1; I++)
			{
				FAAINT_NAME[I + 1] = FAAINT[I];
				FAAINT_LETTERKEY[I + 1] = LETTERKEYS[I];
				setting = 0;
				if (FAAINT_NAME[I + 1].StartsWith("FAAINT_CUS") && int.TryParse(FAAINT_NAME[I + 1].Substring(10, FAAINT_NAME[I + 1].Length - 10), out setting) && setting > 0)
				{
					tempSetting = "CUSTOM_INT_CHAR" + setting.ToString();
					tempSetting = dINTChar.ContainsKey(tempSetting) ? dINTChar[tempSetting] : string.Empty;
					if (!tempSetting.Equals(string.Empty))
						FAAINT_CUSTOM_CHAR[I + 1] = tempSetting;
					else
						FAAINT_CUSTOM_CHAR[I + 1] = string.Empty;
				}
			}

			// As with the integer group, slot n holds FAATEX_CUSn and reads CUSTOM_TEX_CHARn for n
			// from 1 to 5.
			string[] FAATEX = { "FAATEX_CUS1", "FAATEX_CUS2", "FAATEX_CUS3", "FAATEX_CUS4", "FAATEX_CUS5" };

			Dictionary<string, string> dTEXChar = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'CUSTOM_TEX_CHAR%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			for (int I = 0; I <= FAATEX.Length - 1; I++)
			{
				FAATEX_NAME[I + 1] = FAATEX[I];
				FAATEX_LETTERKEY[I + 1] = LETTERKEYS[I];
				setting = 0;
				if (FAATEX_NAME[I + 1].StartsWith("FAATEX_CUS") && int.TryParse(FAATEX_NAME[I + 1].Substring(10, FAATEX_NAME[I + 1].Length - 10), out setting) && setting > 0)
				{
					tempSetting = "CUSTOM_TEX_CHAR" + setting.ToString();
					tempSetting = dTEXChar.ContainsKey(tempSetting) ? dTEXChar[tempSetting] : string.Empty;
					if (!tempSetting.Equals(string.Empty))
						FAATEX_CUSTOM_CHAR[I + 1] = tempSetting;
					else
						FAATEX_CUSTOM_CHAR[I + 1] = string.Empty;
				}
			}

			// Custom fields have no built-in names: both the type and the name come only from
			// FAACUS_TYPEn and FAACUS_NAMEn rows.
			Dictionary<string, string> dFAACUS = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'FAACUS_TYPE%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			Dictionary<string, string> dFAACUSName = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'FAACUS_NAME%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			// This loop runs once per letter key, so the FAACUS tables need LETTERKEYS.Length + 1
			// slots. Slot n reads the rows whose keys end in n.
			for (int I = 0; I <= Setting.LETTERKEYS.Length - 1; I++)
			{
				FAACUS_LETTERKEY[I + 1] = Setting.LETTERKEYS[I];
				tempSetting = "FAACUS_TYPE" + (I + 1).ToString();
				tempSetting = dFAACUS.ContainsKey(tempSetting) ? dFAACUS[tempSetting] : string.Empty;

				if (!tempSetting.Equals(string.Empty))
				{
					FAACUS_TYPE[I + 1] = tempSetting;
				}
				else
				{
					FAACUS_TYPE[I + 1] = string.Empty;
				}
				tempSetting = "FAACUS_NAME" + (I + 1).ToString();
				tempSetting = dFAACUSName.ContainsKey(tempSetting) ? dFAACUSName[tempSetting] : string.Empty;
				if (!tempSetting.Equals(string.Empty))
				{
					FAACUS_NAME[I + 1] = tempSetting;;
				}
				else
				{
					FAACUS_NAME[I + 1] = string.Empty;
				}
			}

			// AIRCRAFT.CUSTOM_... fields
			Dictionary<string, string> dCustAcChar = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE 'CUSTOM_AC_CHAR%'").ToDictionary(k => Convert.ToString(k["SETTING"]), v => Convert.ToString(v["VALU"]));

			// Starts at 1 to match the key numbering: CUSTOM_AC_CHAR1 fills slot 1.
			for (int I = 1; I <= Setting.NUMBER_OF_CUSTOM_AIRCRAFT_CHARACTERISTICS; I++)
			{
				string key =  "CUSTOM_AC_CHAR" + I.ToString();
				tempSetting = dCustAcChar.ContainsKey(key) ? dCustAcChar[key] : string.Empty;

				if (!tempSetting.Equals(string.Empty))
				{
					Setting.AC_CUSTOM_CHAR[I] = tempSetting;
				} else {
					Setting.AC_CUSTOM_CHAR[I] = string.Empty;
				}
			}
		}
		#endregion

		#region "Private Methods"
		/// <summary>
		/// IndexOfTFC function
		/// </summary>
		/// <param name="pFieldName">[String]</param>
		private static int IndexOfTFC(string pFieldName, List<LogFieldConfiguration> pList)
		{
			// Returns the position of the first entry whose FieldName matches exactly. A match at
			// position 0 and no match both return 0.
			int returnvalue = 0;
			for (int I = 0; I <= pList.Count - 1; I++)
			{
				if (pList[I].FieldName == pFieldName)
				{
					returnvalue = I;
					break;
				}
			}
			return returnvalue;
		}

		/// <summary>
		/// ConfigureForJAA_TIMES_STYLE procedure
		/// </summary>
		/// <param name="pList">
		/// [List](of LogFieldConfiguration)
		/// </param>
		private static void ConfigureForJAA_TIMES_STYLE(ref int insertPoint, List<LogFieldConfiguration> pList)
		{
			// Style 2 and style 6 both strip the aircraft-characteristic columns; only style 2
			// then adds a Night column.
			int JAA_STYLE = JAA_TIMES_STYLE;
			if (JAA_STYLE == 2 || JAA_STYLE == 6)
			{
				// if JAA_TIMES_STYLE is 2 or 6, remove all fields from TFC for aircraft characteristics
				for (int I = pList.Count - 1; I >= 0; I += -1)
				{
					if (FlightFieldConfiguration.IsRelatedToAircraftCharacteristics(pList[I].FieldName))
						pList.RemoveAt(I);
				}

				// Inserts at insertPoint without moving it, which places Night in front of the
				// entry currently there. insertPoint must not exceed the list's count after the
				// removals.
				if (JAA_TIMES_STYLE == 2)
					pList.Insert(insertPoint, new LogFieldConfiguration("NIGHTTIME", GetFieldType("NIGHTTIME"), "Night", string.Empty, true));
			}
		}

		private static void InsertNbLegs(ref int insertPoint, List<LogFieldConfiguration> pList)
		{
			// Increments before inserting, so the new column goes after the entry at insertPoint.
			// Because insertPoint is passed by ref, the caller's next insert then follows it.
			if (!string.IsNullOrEmpty(DISPLAYNBLEGSWITHCAPTION))
			{
				insertPoint++;
				pList.Insert(insertPoint, Setting.GetNbLegsLogFieldConfiguration());
			}
		}

		/// <summary>
		/// Duty columns go in before block columns. "YES" adds start, finish and duration columns;
		/// "TIMEONLY" adds the duration only; any other value adds nothing. With insertPoint 4,
		/// duty "YES" and block "TIMEONLY", the new columns land at 5, 6, 7 and 8, and insertPoint
		/// ends at 8.
		/// </summary>
		private static void InsertBlockAndDuty(ref int insertPoint, List<LogFieldConfiguration> pList)
		{
			// duty
			if (RECORDDUTYTIME == "YES" || RECORDDUTYTIME == "TIMEONLY")
			{
				if (RECORDDUTYTIME == "YES")
				{
					insertPoint++;
					pList.Insert(insertPoint, new LogFieldConfiguration("DUTYTIMESTART", GetFieldType("DUTYTIMESTART"), "Start", "Duty", false));
					insertPoint++;
					pList.Insert(insertPoint, new LogFieldConfiguration("DUTYTIMEFINISH", GetFieldType("DUTYTIMEFINISH"), "Finish", "Duty", false));
				}
				insertPoint++;
				pList.Insert(insertPoint, new LogFieldConfiguration("DUTYDURATION", GetFieldType("DUTYDURATION"), "Duration", "Duty", true));
			}

			// block
			if (RECORDBLOCKTIME == "YES" || RECORDBLOCKTIME == "TIMEONLY")
			{
				if (RECORDBLOCKTIME == "YES")
				{
					string blockTimeCaption1 = string.Empty;
					string blockTimeCaption2 = string.Empty;
					// Captions depend on BLOCKTIMECAPTIONS: OUTIN gives Out/In, STARTSTOP gives
					// Start/Stop and BEGINEND gives Begin/End. Any other value, including empty,
					// gives Off/On.
					switch (BLOCKTIMECAPTIONS)
					{
						case "OUTIN":
							blockTimeCaption1 = "Out";
							blockTimeCaption2 = "In";
							break;
						case "STARTSTOP":
							blockTimeCaption1 = "Start";
							blockTimeCaption2 = "Stop";
							break;
						case "BEGINEND":
							blockTimeCaption1 = "Begin";
							blockTimeCaption2 = "End";
							break;
						default:
							blockTimeCaption1 = "Off";
							blockTimeCaption2 = "On";
							break;
					}

					insertPoint++;
					pList.Insert(insertPoint, new LogFieldConfiguration("BLOCKTIMEOFF", GetFieldType("BLOCKTIMEOFF"), blockTimeCaption1, "Block", false));
					insertPoint++;
					pList.Insert(insertPoint, new LogFieldConfiguration("BLOCKTIMEON", GetFieldType("BLOCKTIMEON"), blockTimeCaption2, "Block", false));
				}
				insertPoint++;
				// Only the duration columns have HasTotal set to true; the start and end columns
				// are not totalled.
				pList.Insert(insertPoint, new LogFieldConfiguration("BLOCKDURATION", GetFieldType("BLOCKDURATION"), "Duration", "Block", true));
			}
		}

		private static void InsertInstrumentApproaches(List<LogFieldConfiguration> pList)
		{
			// Uses the existing NUMINSTRUMENTAPPROACHES entry as the anchor. Because the test is >
			// 0, an entry at position 0 is handled the same as a missing one, and the list is left
			// unchanged.
			int instrumentApproachInsertPoint = IndexOfTFC("NUMINSTRUMENTAPPROACHES", pList);
			if (instrumentApproachInsertPoint > 0)
			{
				// "NUM" keeps the entry, recaptions it as Instrument and adds Non-Instrument after
				// it. "PNP" renames it to precision approaches and adds Non-Precision and Visual
				// after it. Any other setting deletes the entry.
				switch (INSTRUMENTAPPROACHESSETTING)
				{
					case "NUM":
						pList[instrumentApproachInsertPoint].FieldName = "NUMINSTRUMENTAPPROACHES";
						pList[instrumentApproachInsertPoint].TypeName = GetFieldType("NUMINSTRUMENTAPPROACHES");
						pList[instrumentApproachInsertPoint].Caption = "Instrument";
						pList[instrumentApproachInsertPoint].Section = "Approaches";
						pList[instrumentApproachInsertPoint].HasTotal = true;
						instrumentApproachInsertPoint++;
						pList.Insert(instrumentApproachInsertPoint, new LogFieldConfiguration("NUMVISUALAPPROACHES", GetFieldType("NUMVISUALAPPROACHES"), "Non-Instrument", "Approaches", true));
						break;
					case "PNP":
						pList[instrumentApproachInsertPoint].FieldName = "NUMPINSTRUMENTAPPROACHES";
						pList[instrumentApproachInsertPoint].TypeName = GetFieldType("NUMPINSTRUMENTAPPROACHES");
						pList[instrumentApproachInsertPoint].Caption = "Precision";
						pList[instrumentApproachInsertPoint].Section = "Approaches";
						pList[instrumentApproachInsertPoint].HasTotal = true;
						instrumentApproachInsertPoint++;
						pList.Insert(instrumentApproachInsertPoint, new LogFieldConfiguration("NUMNPINSTRUMENTAPPROACHES", GetFieldType("NUMNPINSTRUMENTAPPROACHES"), "Non-Precision", "Approaches", true));
						instrumentApproachInsertPoint++;
						pList.Insert(instrumentApproachInsertPoint, new LogFieldConfiguration("NUMVISUALAPPROACHES", GetFieldType("NUMVISUALAPPROACHES"), "Visual", "Approaches", true));
						break;
					default:
						// remove instrument approaches
						pList.RemoveAt(instrumentApproachInsertPoint);
						break;
				}
			}
		}

		/// <summary>
		/// Builds the list from four parallel arrays, with pTFC setting the count, so the other
		/// three must be at least as long. Only a pTFT value of exactly 1 makes the column
		/// totalled.
		/// </summary>
		private static List<LogFieldConfiguration> MakeListFromArrays(string[] pTFH, string[] pTFC, int[] pTFT, string[] pTFP)
		{
			List<LogFieldConfiguration> returnvalue = new List<LogFieldConfiguration>();

			for (int I = 0; I <= pTFC.Length - 1; I++)
			{
				returnvalue.Add(new LogFieldConfiguration(pTFC[I], GetFieldType(pTFC[I]), pTFH[I], pTFP[I], pTFT[I] == 1));
			}

			return returnvalue;
		}
		/// <summary>
		/// Tokenize function
		/// </summary>
		/// <param name="s">[String]</param>
		private static string Tokenize(string s)
		{
			// Wraps the name in <% and %> markers: "DATE" becomes "<%DATE%>".
			return "<%" + s + "%>";
		}
		#endregion
	}
}
