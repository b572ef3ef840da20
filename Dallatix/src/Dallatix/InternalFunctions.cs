/*
 * Holds the shared state and helpers of a flight-logging forms application. Main loads options,
 * resource strings, sync options and tips, then runs the main menu form. LoadDataDefinition must
 * run before the field helpers: it fills the customDataField array from a definition file, builds
 * one panel per panel number and sets the index fields that NewRSValue, CalcFlightTotalTime,
 * Copy_Values, AcTypeAcRegValues and SameEngineType read. Each saved record is a header line of
 * field names followed by a value line, so record ids map to pairs of entries in the data file.
 * Registration status comes from a key file, and a flight counter is kept in the registry.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Dallatix.CustomDataTypes;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace Dallatix
{
	[StandardModule]
	internal sealed class InternalFunctions
	{
		/// <summary>
		/// Set by CheckRegStatus from the result of checking the key file.
		/// </summary>
		public static bool RegisteredCopy;

		/// <summary>
		/// Assembly version text, logged at startup and written as appVersion into syncoptions.xml.
		/// </summary>
		public static string versionTXT = Assembly.GetExecutingAssembly().GetName().Version.ToString();

		/// <summary>
		/// Highest panel number found in the definition file; xPanel holds NumOfPanel + 1 panels so
		/// that panel numbers index it directly.
		/// </summary>
		public static int NumOfPanel;

		/// <summary>
		/// Row count of the definition file, used as the size of customDataField and as the bound
		/// of every field scan.
		/// </summary>
		public static int NumOfFields;

		/// <summary>
		/// Field definition file read by LoadDataDefinition and split into the columns FieldName,
		/// CustomDataName, Caption and PanelNumber.
		/// </summary>
		public static string datadef_path = Path.Combine(CommonFunctions.data_path, "dallatix.txt");

		/// <summary>
		/// Record file: SaveRecord appends to it, UpdateRecord and DeleteRecord rewrite entries in
		/// it, and NumRecords counts its records.
		/// </summary>
		public static string data_file = Path.Combine(CommonFunctions.data_path, "db.txt");

		public static string registration_file = Path.Combine(CommonFunctions.data_path, "user.key");

		/// <summary>
		/// CheckRegStatus reads this file only when registration_file is empty, and copies its
		/// content into registration_file.
		/// </summary>
		public static string registration_file_old = Path.Combine(CommonFunctions.app_path, "user.key");

		/// <summary>
		/// One entry per definition row, in file order; each entry's array index is also stored as
		/// its Id.
		/// </summary>
		public static CustDataType[] customDataField;

		/// <summary>
		/// Indexed by panel number; fields whose PanelIndex is n are stacked inside xPanel[n].
		/// </summary>
		public static Panel[] xPanel;

		public static string[] DataCols;

		public static frmMainMenu MainForm;

		/// <summary>
		/// Index of the first FLIGHTTIME field; 0 also means not yet found, which is why ResetIdx
		/// clears it before a reload.
		/// </summary>
		public static int FirstIdx_FlightTime;

		public static int FirstIdx_PosInteger;

		/// <summary>
		/// IdxAcReg and IdxAcType stay 0 when no matching field exists, so readers then use field
		/// 0.
		/// </summary>
		public static int IdxAcReg;

		public static int IdxAcType;

		/// <summary>
		/// Becomes true only at the end of a LoadDataDefinition that completes without error;
		/// SetAcTypefromCache does nothing until then.
		/// </summary>
		public static bool DetailsDataLoaded;

		/// <summary>
		/// Group 1 is a time such as "10:30" and group 2 an optional suffix after whitespace (AM,
		/// PM, LOCAL, Z, UTC or GMT, any case); without a suffix the time must end the string, so
		/// "10:30" and "10:30 pm" match but "10:30PM" does not.
		/// </summary>
		public static Regex reFlightTime = new Regex("(\\d{1,2}:\\d{1,2})(?:\\s+(PM|AM|LOCAL|Z|UTC|GMT)|$)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		/// Matches two suffixes joined by "|" when each is AM or PM, e.g. "am|pm";
		/// CalcFlightTotalTime uses it so that, of all differing suffixes, only an AM/PM pair is
		/// accepted.
		/// </summary>
		public static Regex reAMPMcheck = new Regex("(AM|PM)\\|(?:AM|PM)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

		public static bool isDebugVersion = false;

		public static bool isDebug = false;

		public static bool isLogStarted = false;

		public static CommonFunctions.cTipsOptions tipOptions;

		public static CommonFunctions.cAppOptions applicationOptions;

		public static XmlDocument tipContentXML;

		public const string MIN_PC_VERSION_REQUIRED = "4.42";

		public const string MIN_SYNCTOOL_VERSION_REQUIRED = "1.0.9.1";

		public const int MAX_DEMO_FLIGHT_COUNT = 2;

		public static string sHash = "YOUR_LICENSE_HASH_KEY";

		public static ListDictionary UnlockCodes = new ListDictionary();

		public static ListDictionary DeviceIDs = new ListDictionary();

		public static string deviceIDInternal = "";

		public static int ActiveUnlockCodeVersion = 2;

		/// <summary>
		/// Filled by initStrings through rsa and read by getFutureResourceString.
		/// </summary>
		public static Hashtable resourceStrings = new Hashtable();

		/// <summary>
		/// Registry key that holds the flight counter and demo stop values.
		/// </summary>
		public static string key = "SOFTWARE\\Apps\\Raldavia Software Dallatix\\";

		public static string flightCountValue = "flights";

		public static string flightStopValue = "stop";

		public static void Main()
		{
			// An ObjectDisposedException thrown during startup or while the form runs is swallowed
			// silently; any other exception is shown in a message box and ends Main.
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				CommonFunctions.LogWrite("if", "--", "loading app's options");
				applicationOptions = new CommonFunctions.cAppOptions("options.xml");
				// Debug logging is on only when the Debug/Logging/show option reads "on" after it
				// is trimmed and lowered.
				isDebug = (Operators.CompareString(applicationOptions.getValue("Debug", "Logging", "show").ToLower().Trim(), "on", false) == 0);
				// The data folder must exist before SaveSyncOptions writes syncoptions.xml into
				// it.
				Directory.CreateDirectory(CommonFunctions.data_path);
				// initStrings adds keys to a Hashtable, which throws on duplicate keys, so it can
				// run only once per process.
				initStrings();
				CommonFunctions.LogWrite("if", "--", "save sync options");
				SaveSyncOptions();
				CommonFunctions.LogWrite("if", "--", "loading tips");
				tipContentXML = new XmlDocument();
				// The tips content is read from a resource embedded in this assembly, not from a
				// file in the data folder.
				tipContentXML.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dallatix.tipsContent.xml"));
				CommonFunctions.LogWrite("if", "--", "loading tips' options");
				Cursor.Current = Cursors.Default;
				tipOptions = new CommonFunctions.cTipsOptions("tips.xml");
				Cursor.Current = Cursors.WaitCursor;
				isDebug = (Operators.CompareString(applicationOptions.getValue("Debug", "Logging", "show").ToLower().Trim(), "on", false) == 0);
				CommonFunctions.LogWrite("if", "--", CommonFunctions.OSVersionInfo());
				CommonFunctions.LogWrite("if", "--", "Debug mode is " + Conversions.ToString(isDebug));
				CommonFunctions.LogWrite("if", "--", "Application version is " + versionTXT);
				CommonFunctions.LogWrite("if", "--", "Application path is " + CommonFunctions.app_path);
				// If this log call throws, the catch logs the v1 licensing line instead, and
				// startup goes on.
				try
				{
					CommonFunctions.LogWrite("if", "--", "Licensing v." + ActiveUnlockCodeVersion);
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception ex2 = ex;
					CommonFunctions.LogWrite("if", "--", "Using v1 licensing");
					ProjectData.ClearProjectError();
				}
				CommonFunctions.LogWrite("if", "--", "creating main form");
				Cursor.Current = Cursors.Default;
				Cursor.Current = Cursors.WaitCursor;
				MainForm = new frmMainMenu();
				CommonFunctions.LogWrite("if", "--", "running application");
				// MainForm is assigned before Run, so code that runs inside the form can reach it
				// through this static field; Run blocks until the form closes.
				Application.Run(MainForm);
			}
			catch (ObjectDisposedException ex3)
			{
				ProjectData.SetProjectError(ex3);
				ObjectDisposedException ex4 = ex3;
				ProjectData.ClearProjectError();
			}
			catch (Exception ex5)
			{
				ProjectData.SetProjectError(ex5);
				Exception ex6 = ex5;
				MessageBox.Show(ex6.Message);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Clears the indexes and the loaded flag so that the next LoadDataDefinition starts its
		/// first-FLIGHTTIME and first-POSINTEGER detection afresh; without this, indexes from an
		/// earlier definition would be kept.
		/// </summary>
		public static void ResetIdx()
		{
			FirstIdx_FlightTime = 0;
			FirstIdx_PosInteger = 0;
			IdxAcReg = 0;
			IdxAcType = 0;
			DetailsDataLoaded = false;
		}

		/// <summary>
		/// Reads the definition rows, sizes the arrays, creates the panels, and then for each row
		/// fills a CustDataType, registers time fields with the details form and stacks the field's
		/// box in its panel. Any failure, including an empty file that makes the panel-number
		/// lookup throw, shows a message box and leaves DetailsDataLoaded false.
		/// </summary>
		public static void LoadDataDefinition(frmDetails _myForm)
		{
			try
			{
				int num = 0;
				int x = 0;
				Point location = new Point(x, num);
				Point point = location;
				Label label = new Label();
				int num2 = 18;
				int num3 = 0;
				int num4 = 0;
				int num5 = 0;
				DataTable dataTable = new DataTable();
				string[] array = new string[4]
				{
					"FieldName",
					"CustomDataName",
					"Caption",
					"PanelNumber"
				};
				dataTable = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(datadef_path)), array);
				Application.DoEvents();
				NumOfFields = dataTable.Rows.Count;
				// Utils.CopyArray keeps any existing elements in a new array of NumOfFields slots;
				// every slot is then replaced by a new CustDataType in the loop below.
				customDataField = (CustDataType[])Utils.CopyArray(customDataField, new CustDataType[checked(NumOfFields - 1 + 1)]);
				num4 = 0;
				int[] array2 = new int[checked(NumOfFields - 1 + 1)];
				DataCols = (string[])Utils.CopyArray(DataCols, new string[checked(NumOfFields - 1 + 1)]);
				int num6 = checked(NumOfFields - 1);
				num4 = 0;
				// Collects every row's panel number; a non-numeric PanelNumber makes ToInteger
				// throw and ends the load in the catch.
				while (num4 <= num6)
				{
					int num7 = 0;
					num7 = Conversions.ToInteger(dataTable.Rows[num4][3]);
					array2.SetValue(num7, num4);
					checked
					{
						++num4;
					}
				}
				Application.DoEvents();
				// Sorting ascending and then reversing puts the largest panel number first, e.g.
				// 2, 0, 3, 2 becomes 3, 2, 2, 0, which gives NumOfPanel 3.
				Array.Sort(array2);
				Array.Reverse(array2, 0, array2.Length);
				NumOfPanel = Conversions.ToInteger(array2.GetValue(0));
				// With NumOfPanel 3 this creates four panels, 0 to 3, each white at the top of the
				// client area with zero size; they only grow as fields are added.
				xPanel = (Panel[])Utils.CopyArray(xPanel, new Panel[checked(NumOfPanel + 1)]);
				int num8 = xPanel.Length - 1;
				num5 = 0;
				while (true)
				{
					int num9 = num5;
					int num10 = num8;
					if (num9 > num10)
					{
						break;
					}
					xPanel[num5] = new Panel();
					xPanel[num5].Location = new Point(0, num3);
					xPanel[num5].Size = new Size(0, 0);
					xPanel[num5].BackColor = Color.White;
					checked
					{
						++num5;
					}
				}
				Application.DoEvents();
				num5 = 0;
				int num11 = checked(NumOfFields - 1);
				num4 = 0;
				while (true)
				{
					int num12 = num4;
					int num13 = num11;
					if (num12 > num13)
					{
						break;
					}
					customDataField[num4] = new CustDataType();
					customDataField[num4].FieldName = Convert.ToString(dataTable.Rows[num4][0]);
					string text = Strings.Trim(customDataField[num4].FieldName).ToUpper();
					// The field name is matched after trimming and upper-casing. Arrival-side
					// fields go into sATimes and departure-side fields into sDTimes, keyed by
					// timeSpanType, while the indexes of the total fields go into
					// sTotalFieldsIndexes; CalcFlightTotalTime pairs sATimes with sDTimes by that
					// key. A later row with the same name replaces the earlier entry.
					switch (text)
					{
					case "ARRIVALTIME":
						setDictionaryValue(MainForm.DetailsForm.sATimes, timeSpanType.Flight, customDataField[num4]);
						break;
					case "BLOCKTIMEON":
						setDictionaryValue(MainForm.DetailsForm.sATimes, timeSpanType.Block, customDataField[num4]);
						break;
					case "DUTYTIMEFINISH":
						setDictionaryValue(MainForm.DetailsForm.sATimes, timeSpanType.Duty, customDataField[num4]);
						break;
					case "DEPARTURETIME":
						setDictionaryValue(MainForm.DetailsForm.sDTimes, timeSpanType.Flight, customDataField[num4]);
						break;
					case "BLOCKTIMEOFF":
						setDictionaryValue(MainForm.DetailsForm.sDTimes, timeSpanType.Block, customDataField[num4]);
						break;
					case "DUTYTIMESTART":
						setDictionaryValue(MainForm.DetailsForm.sDTimes, timeSpanType.Duty, customDataField[num4]);
						break;
					case "TOTALFLIGHTTIME":
						setDictionaryValue(MainForm.DetailsForm.sTotalFieldsIndexes, timeSpanType.Flight, num4);
						break;
					case "BLOCKDURATION":
						setDictionaryValue(MainForm.DetailsForm.sTotalFieldsIndexes, timeSpanType.Block, num4);
						break;
					case "DUTYDURATION":
						setDictionaryValue(MainForm.DetailsForm.sTotalFieldsIndexes, timeSpanType.Duty, num4);
						break;
					}
					customDataField[num4].NameOfDataType = Convert.ToString(dataTable.Rows[num4][1]);
					customDataField[num4].DisplayName = Convert.ToString(dataTable.Rows[num4][2]);
					// If several rows match, the last one sets IdxAcReg or IdxAcType.
					if (Operators.CompareString(customDataField[num4].NameOfDataType.ToUpper(), "ACREG", false) == 0 || Operators.CompareString(customDataField[num4].NameOfDataType.ToUpper(), "ACREGISTRATION", false) == 0)
					{
						IdxAcReg = num4;
					}
					if (Operators.CompareString(customDataField[num4].NameOfDataType.ToUpper(), "ACTYPE", false) == 0)
					{
						IdxAcType = num4;
					}
					// The first FLIGHTTIME or POSINTEGER field met while the index is still 0 gets
					// no copy arrow and records its index; later fields of that type get
					// ShowCopyArrow true, and Copy_Values fills such fields from the nearest
					// earlier field of the same type.
					if (Operators.CompareString(customDataField[num4].NameOfDataType.ToUpper(), "FLIGHTTIME", false) == 0)
					{
						if (FirstIdx_FlightTime == 0)
						{
							customDataField[num4].ShowCopyArrow = false;
							FirstIdx_FlightTime = num4;
						}
						else
						{
							customDataField[num4].ShowCopyArrow = true;
						}
					}
					else if (Operators.CompareString(customDataField[num4].NameOfDataType.ToUpper(), "POSINTEGER", false) == 0)
					{
						if (FirstIdx_PosInteger == 0)
						{
							customDataField[num4].ShowCopyArrow = false;
							FirstIdx_PosInteger = num4;
						}
						else
						{
							customDataField[num4].ShowCopyArrow = true;
						}
					}
					int num14 = 0;
					num14 = Conversions.ToInteger(dataTable.Rows[num4][3]);
					customDataField[num4].PanelIndex = num14;
					customDataField[num4].Id = num4;
					customDataField[num4].Width = _myForm.pClientArea.Width;
					int num15 = 0;
					// Every panel is checked, but only the one whose index equals PanelIndex takes
					// the field; a negative PanelIndex leaves the field in no panel.
					int num16 = checked(xPanel.Length - 1);
					num5 = num15;
					while (true)
					{
						int num17 = num5;
						int num18 = num16;
						if (num17 > num18)
						{
							break;
						}
						if (customDataField[num4].PanelIndex == num5)
						{
							// The field is placed at y equal to the panel's current height, and
							// the panel then grows by the field's height; e.g. fields 20 and 30
							// high in panel 1 sit at y 0 and y 20, and the panel ends 50 high.
							num3 = xPanel[num5].Height;
							location = new Point(x, num3);
							point = location;
							customDataField[num4].Location = point;
							xPanel[num5].Controls.Add(customDataField[num4].PanelBox);
							num3 = checked(num3 + customDataField[num4].Height);
							int num19 = num3;
							num3 = 0;
							location = new Point(0, 0);
							point = location;
							xPanel[num5].Width = _myForm.pClientArea.Width;
							xPanel[num5].Height = num19;
							// The panel is added to the client area and brought to the front each
							// time it receives a field.
							_myForm.pClientArea.Controls.Add(xPanel[num5]);
							xPanel[num5].BringToFront();
							num19 = 0;
						}
						Application.DoEvents();
						checked
						{
							++num5;
						}
					}
					Application.DoEvents();
					checked
					{
						++num4;
					}
				}
				DetailsDataLoaded = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				MessageBox.Show(ex2.Message);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Shows or hides the soft input panel; a failure is only logged, as "failed to show
		/// ipanel" or "failed to hide ipanel".
		/// </summary>
		public static void InputPanelUpdate(Microsoft.WindowsCE.Forms.InputPanel ipanel, bool enabled)
		{
			try
			{
				ipanel.Enabled = enabled;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				CommonFunctions.LogWrite("ipanelU", "--", Conversions.ToString(ObjectType.AddObj(ObjectType.AddObj("failed to ", RuntimeHelpers.GetObjectValue(Interaction.IIf(enabled, "show", "hide"))), " ipanel")));
				ProjectData.ClearProjectError();
			}
		}

		public static string NewRSValue()
		{
			return NewRSValue(true);
		}

		/// <summary>
		/// Builds a record's value line: each field's value in customDataField order, passed
		/// through FilterSavingChars and joined with "|". With zero fields, Substring(1) throws on
		/// "", so the catch shows a message and returns "".
		/// </summary>
		public static string NewRSValue(bool updateCache)
		{
			string result = "";
			try
			{
				string result2 = "";
				int num = checked(NumOfFields - 1);
				int num2 = 0;
				while (num2 <= num)
				{
					string text = customDataField[num2].Value;
					string nameOfDataType = customDataField[num2].NameOfDataType;
					if (Operators.CompareString(nameOfDataType, "FLIGHTTIME", false) == 0)
					{
						try
						{
							// Normalises FLIGHTTIME minutes to two digits, e.g. "1:5" with ":" as
							// the culture separator becomes "1:05"; a value with no separator
							// makes array[1] throw, and the value is then kept as it was.
							string[] array = Strings.Split(text, CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator, -1, CompareMethod.Binary);
							text = Conversions.ToString(Operators.AddObject(array[0], Operators.AddObject(":", Strings.Format(Conversions.ToInteger(array[1]), "00"))));
						}
						catch (Exception ex)
						{
							ProjectData.SetProjectError(ex);
							Exception ex2 = ex;
							ProjectData.ClearProjectError();
						}
					}
					else if (Operators.CompareString(nameOfDataType, "PERSON", false) == 0 && Operators.CompareString(text, "", false) != 0 && updateCache)
					{
						MainForm.updateCacheItem(customDataField[num2].FieldName, text);
					}
					result2 = result2 + "|" + CommonFunctions.FilterSavingChars(ref text);
					checked
					{
						++num2;
					}
				}
				result2 = result2.Substring(1);
				result = result2;
			}
			catch (Exception ex3)
			{
				ProjectData.SetProjectError(ex3);
				Exception ex4 = ex3;
				MessageBox.Show(ex4.Message);
				result = "";
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Builds a record's header line from the field names, marked with a leading "^", e.g.
		/// fields A and B give "^A|B"; with zero fields the catch returns "" after a message box.
		/// </summary>
		public static string UsedFieldNames()
		{
			string result = "";
			try
			{
				string text = "";
				int num = checked(NumOfFields - 1);
				int num2 = 0;
				while (num2 <= num)
				{
					string text2 = text;
					text = text2 + "|" + Conversions.ToString(customDataField[num2].FieldName);
					checked
					{
						++num2;
					}
				}
				text = text.Substring(1);
				text = "^" + text;
				result = text;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				MessageBox.Show(ex2.Message);
				result = "";
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Appends the header line and then the value line, so each record takes two entries in the
		/// data file; any exception shows a message and returns false.
		/// </summary>
		public static bool SaveRecord()
		{
			bool result = false;
			try
			{
				CommonFunctions.WriteRecord(UsedFieldNames(), data_file);
				CommonFunctions.WriteRecord(NewRSValue(), data_file);
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				MessageBox.Show(ex2.Message);
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		public static bool UpdateRecord(int id)
		{
			bool result = false;
			try
			{
				// Record id occupies entries 2 * id (header) and 2 * id + 1 (values), e.g. id 3
				// rewrites entries 6 and 7.
				id = checked(id * 2);
				CommonFunctions.ReWriteRecord(id, UsedFieldNames(), data_file);
				id = checked(id + 1);
				CommonFunctions.ReWriteRecord(id, NewRSValue(), data_file);
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				MessageBox.Show(ex2.Message);
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		public static bool DeleteRecord(int id)
		{
			bool result = false;
			try
			{
				// Entry 2 * id is the record's header entry, as in UpdateRecord.
				id = checked(id * 2);
				CommonFunctions.ReWriteRecord(id, "", data_file);
				CommonFunctions.ReWriteRecord(id, "", data_file);
				result = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				MessageBox.Show(ex2.Message);
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// Overwrites an existing key rather than calling Add, because ListDictionary.Add throws on
		/// a duplicate key; this lets a reloaded definition replace earlier entries.
		/// </summary>
		private static void setDictionaryValue(ListDictionary dict, object key, object value)
		{
			if (dict.Contains(RuntimeHelpers.GetObjectValue(key)))
			{
				dict[RuntimeHelpers.GetObjectValue(key)] = RuntimeHelpers.GetObjectValue(value);
			}
			else
			{
				dict.Add(RuntimeHelpers.GetObjectValue(key), RuntimeHelpers.GetObjectValue(value));
			}
		}

		/// <summary>
		/// For each time kind (flight, block, duty) that has both an arrival and a departure field,
		/// computes arrival minus departure and shows it as H:mm on both fields' total buttons.
		/// Returns true if at least one pair was computed, false if there are no arrival fields or
		/// none could be computed.
		/// </summary>
		public static bool CalcFlightTotalTime(CustDataType sender)
		{
			bool result = false;
			string text = "";
			string text2 = "";
			string value = "";
			string text3 = "";
			string text4 = "";
			string value2 = "";
			string text5 = "";
			bool flag = false;
			bool flag2 = false;
			if (MainForm.DetailsForm.sATimes.Count == 0)
			{
				return result;
			}
			IEnumerator enumerator = null;
			try
			{
				enumerator = MainForm.DetailsForm.sATimes.Keys.GetEnumerator();
				while (enumerator.MoveNext())
				{
					timeSpanType item = (timeSpanType)Conversions.ToInteger(enumerator.Current);
					try
					{
						// Kinds with an arrival field but no departure field are skipped; pairs
						// whose values do not both match reFlightTime are skipped and keep their
						// current buttons.
						if (MainForm.DetailsForm.sDTimes.Contains(item))
						{
							text = ((CustDataType)MainForm.DetailsForm.sATimes[item]).Value;
							text2 = ((CustDataType)MainForm.DetailsForm.sDTimes[item]).Value;
							value2 = "";
							CommonFunctions.LogWrite("CalcFlightTotalTime", "", "now checking if the time values acceptable to calculate");
							if (reFlightTime.IsMatch(text) & reFlightTime.IsMatch(text2))
							{
								CommonFunctions.LogWrite("CalcFlightTotalTime", "", "now checking if flightimes' time type is the same");
								text3 = reFlightTime.Replace(text, "$2").Trim().ToLower();
								text4 = reFlightTime.Replace(text2, "$2").Trim().ToLower();
								flag2 = false;
								// Differing suffixes are accepted only as an AM/PM pair; e.g. "z"
								// against "local", or "pm" against no suffix, throws, and the
								// catch hides both buttons.
								if (Operators.CompareString(text3, text4, false) != 0)
								{
									flag2 = reAMPMcheck.IsMatch(text3 + "|" + text4);
									if (!flag2)
									{
										CommonFunctions.LogWrite("CalcFlightTotalTime", "", "flighttimes could not be compared as have different time types");
										throw new Exception("Can't calc. time - different time types");
									}
								}
								CommonFunctions.LogWrite("CalcFlightTotalTime", "", "now calculating times");
								DateTime dateTime;
								DateTime dateTime2;
								if (!flag2)
								{
									// With equal suffixes the suffix is stripped and the bare
									// times are parsed, e.g. "08:00 Z" and "10:30 Z" become 08:00
									// and 10:30, a 2:30 span.
									text = reFlightTime.Replace(text, "$1").Trim().ToLower();
									text2 = reFlightTime.Replace(text2, "$1").Trim().ToLower();
									dateTime = Conversions.ToDate(text);
									dateTime2 = Conversions.ToDate(text2);
								}
								else
								{
									dateTime = Conversions.ToDate(text);
									dateTime2 = Conversions.ToDate(text2);
									// For departure "11:30 PM" and arrival "1:15 AM", the arrival
									// is moved 24 hours later, so the span is 1:45 instead of a
									// negative value.
									if (Operators.CompareString(text3, "am", false) == 0 & Operators.CompareString(text4, "pm", false) == 0)
									{
										dateTime = dateTime.AddHours(24.0);
										CommonFunctions.LogWrite("CalcFlightTotalTime", "", "pm->am adding 24 hrs to arrival time (" + dateTime.ToShortTimeString() + ")");
									}
								}
								TimeSpan timeSpan = dateTime.Subtract(dateTime2);
								CommonFunctions.LogWrite("CalcFlightTotalTime", "", "diffSpan=" + timeSpan.ToString() + " (" + timeSpan.TotalMinutes + ")");
								// A span that is zero or negative is taken as crossing midnight
								// and has one day added, e.g. departure 23:00 and arrival 01:30
								// give -21:30, which becomes 2:30; equal times give a full 24
								// hours.
								if (timeSpan.TotalSeconds <= 0.0)
								{
									TimeSpan timeSpan2 = TimeSpan.Parse("1.00:00");
									timeSpan = timeSpan2.Add(timeSpan);
									CommonFunctions.LogWrite("CalcFlightTotalTime", "", "(midnight passed, diffSpan=" + timeSpan.ToString() + " (" + timeSpan.TotalMinutes + ")");
								}
								// The span's ticks are turned into a DateTime so the "H:mm" format
								// can print hours and minutes.
								DateTime dateTime3 = new DateTime(timeSpan.Ticks);
								text5 = dateTime3.ToString("H:mm");
								value2 = timeSpan.TotalMinutes.ToString();
								Button pTimeTotal = ((CustDataType)MainForm.DetailsForm.sATimes[item]).pTimeTotal;
								pTimeTotal.Text = text5;
								// Each button takes the kind's colour from labelBGColors, or
								// Color.Empty when none is set.
								pTimeTotal.BackColor = (Color)(MainForm.DetailsForm.labelBGColors[item] ?? Color.Empty);
								pTimeTotal.Visible = true;
								pTimeTotal = ((CustDataType)MainForm.DetailsForm.sDTimes[item]).pTimeTotal;
								pTimeTotal.Text = text5;
								pTimeTotal.BackColor = (Color)(MainForm.DetailsForm.labelBGColors[item] ?? Color.Empty);
								pTimeTotal.Visible = true;
								flag = true;
							}
						}
					}
					catch (Exception ex)
					{
						ProjectData.SetProjectError(ex);
						Exception ex2 = ex;
						CommonFunctions.LogWrite("CalcFlightTotalTime", "", "can't calculate time(" + ex2.Message + ")");
						((CustDataType)MainForm.DetailsForm.sATimes[item]).pTimeTotal.Visible = false;
						((CustDataType)MainForm.DetailsForm.sDTimes[item]).pTimeTotal.Visible = false;
						value2 = "";
						ProjectData.ClearProjectError();
					}
				}
				return flag;
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
		}

		/// <summary>
		/// Walks back from the field before currentHit to field 0 and copies the first non-empty
		/// value of the same NameOfDataType into field currentHit, returning it; returns null when
		/// no earlier field qualifies, including when currentHit is 0.
		/// </summary>
		public static string Copy_Values(int currentHit)
		{
			string text = null;
			string nameOfDataType = customDataField[currentHit].NameOfDataType;
			int num = currentHit;
			while (num > 0)
			{
				checked
				{
					num--;
				}
				if (Operators.CompareString(customDataField[num].Value, string.Empty, false) != 0 && Operators.CompareString(customDataField[num].NameOfDataType, nameOfDataType, false) == 0)
				{
					customDataField[currentHit].Value = customDataField[num].Value;
					return customDataField[currentHit].Value;
				}
			}
			return text;
		}

		/// <summary>
		/// Reuses one CalculatorForm kept on MainForm, seeded with curValue; OK returns the display
		/// text, Cancel returns "", and any other dialog result returns null.
		/// </summary>
		public static string Get_CalcValues(int currentHit, string curValue)
		{
			if (MainForm.frmCalc == null)
			{
				MainForm.frmCalc = new CalculatorForm();
			}
			CalculatorForm frmCalc = MainForm.frmCalc;
			frmCalc.initValue(curValue);
			string result = null;
			DialogResult dialogResult = frmCalc.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				result = frmCalc.lDisplay.Text;
			}
			else if (dialogResult == DialogResult.Cancel)
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Reuses one AirportList form kept on the details form; OK returns the airport text,
		/// Cancel returns "", and any other result returns null. The form is hidden afterwards in
		/// every case.
		/// </summary>
		public static string Get_AirportValues(int currentHit)
		{
			if (Information.IsNothing(MainForm.DetailsForm.AirportsForm))
			{
				MainForm.DetailsForm.AirportsForm = new AirportList();
			}
			string result = null;
			DialogResult dialogResult = MainForm.DetailsForm.AirportsForm.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				result = MainForm.DetailsForm.AirportsForm.txtAirport.Text;
			}
			else if (dialogResult == DialogResult.Cancel)
			{
				result = "";
			}
			MainForm.DetailsForm.AirportsForm.Visible = false;
			return result;
		}

		/// <summary>
		/// Returns "registration|type" only when both values are non-empty; otherwise returns "".
		/// </summary>
		public static string AcTypeAcRegValues()
		{
			if (Operators.CompareString(customDataField[IdxAcReg].Value, "", false) != 0 && Operators.CompareString(customDataField[IdxAcType].Value, "", false) != 0)
			{
				return customDataField[IdxAcReg].Value + "|" + customDataField[IdxAcType].Value;
			}
			return "";
		}

		public static void SetAcTypefromCache(string _value)
		{
			if (DetailsDataLoaded)
			{
				customDataField[IdxAcType].Value = _value;
			}
		}

		/// <summary>
		/// Returns true only when some field whose trimmed name has "SE" as its second and third
		/// characters and some field with "ME" there both hold a value that is neither empty nor
		/// "0". A field name shorter than three characters makes Substring throw, which shows a
		/// message box and returns false.
		/// </summary>
		public static bool SameEngineType()
		{
			bool flag = false;
			bool flag2 = false;
			int num = 0;
			try
			{
				int num2 = 0;
				int num3 = checked(NumOfFields - 1);
				num = num2;
				while (true)
				{
					int num4 = num;
					int num5 = num3;
					if (num4 > num5)
					{
						break;
					}
					string text = Conversions.ToString(customDataField[num].FieldName.Trim());
					if (Operators.CompareString(text.Substring(1, 2), "SE", false) == 0)
					{
						// Once a filled SE field is found, the scan stops, so a later empty SE
						// field cannot reset the flag; the ME loop below works the same way.
						if (flag2)
						{
							break;
						}
						string value = customDataField[num].Value;
						flag2 = ((Operators.CompareString(value, Conversions.ToString(Information.IsDBNull(customDataField[num].Value)), false) != 0) ? ((Operators.CompareString(value, "", false) != 0) ? ((Operators.CompareString(value, "0", false) != 0) ? true : false) : false) : false);
					}
					checked
					{
						++num;
					}
				}
				int num6 = 0;
				int num7 = checked(NumOfFields - 1);
				num = num6;
				while (true)
				{
					int num8 = num;
					int num9 = num7;
					if (num8 > num9)
					{
						break;
					}
					string text2 = Conversions.ToString(customDataField[num].FieldName.Trim());
					if (Operators.CompareString(text2.Substring(1, 2), "ME", false) == 0)
					{
						if (flag)
						{
							break;
						}
						string value2 = customDataField[num].Value;
						flag = ((Operators.CompareString(value2, Conversions.ToString(Information.IsDBNull(customDataField[num].Value)), false) != 0) ? ((Operators.CompareString(value2, "", false) != 0) ? ((Operators.CompareString(value2, "0", false) != 0) ? true : false) : false) : false);
					}
					checked
					{
						++num;
					}
				}
				if (flag2 && flag)
				{
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				MessageBox.Show(ex2.Message);
				ProjectData.ClearProjectError();
				return false;
			}
		}

		/// <summary>
		/// Prefers the key file in the data folder; if it is empty, falls back to the one in the
		/// application folder and copies it into the data folder. The content is read as
		/// "code|deviceID" and checked against version 2, then version 1. Content without a "|"
		/// makes array[1] throw out of this method.
		/// </summary>
		public static void CheckRegStatus()
		{
			string value = CommonFunctions.LoadDataFile(registration_file);
			if (Operators.CompareString(value, "", false) == 0)
			{
				value = CommonFunctions.LoadDataFile(registration_file_old);
				if (Operators.CompareString(value, "", false) != 0)
				{
					CommonFunctions.WriteFile(value, registration_file);
				}
			}
			if (Operators.CompareString(value, "", false) != 0)
			{
				string value2 = value;
				char[] separator = new char[1]
				{
					'|'
				};
				string[] array = value2.Split(separator);
				string code = array[0];
				string deviceID = array[1];
				if (RegisterDevice.RegistrationValid(code, deviceID, 2))
				{
					RegisteredCopy = true;
				}
				else
				{
					RegisteredCopy = RegisterDevice.RegistrationValid(code, deviceID, 1);
				}
			}
			else
			{
				RegisteredCopy = false;
			}
		}

		/// <summary>
		/// Returns -1 unless GetDWORDValue assigns ret through the ref parameter.
		/// </summary>
		public static int GetFlightCount()
		{
			int ret = -1;
			Registry.GetDWORDValue(key, flightCountValue, ref ret);
			return ret;
		}

		/// <summary>
		/// Returns 0 unless GetDWORDValue assigns ret through the ref parameter.
		/// </summary>
		public static int GetDemoFlightStop()
		{
			int ret = 0;
			Registry.GetDWORDValue(key, flightStopValue, ref ret);
			return ret;
		}

		/// <summary>
		/// Sets both the flight counter and the stop value to 1.
		/// </summary>
		public static void AllowOneMoreSync()
		{
			Registry.CreateValueDWORD(key, flightCountValue, 1);
			Registry.CreateValueDWORD(key, flightStopValue, 1);
		}

		/// <summary>
		/// Increments a readable counter, e.g. 4 becomes 5; when GetFlightCount returns a negative
		/// value, the counter is written as 1.
		/// </summary>
		public static void IncFlightCount()
		{
			bool flag = false;
			int ret = -1;
			flag = false;
			ret = GetFlightCount();
			if (ret >= 0)
			{
				ret = checked(ret + 1);
				Registry.CreateValueDWORD(key, flightCountValue, ret);
			}
			else
			{
				flag = true;
			}
			if (flag)
			{
				ret = 1;
				Registry.CreateValueDWORD(key, flightCountValue, ret);
			}
		}

		/// <summary>
		/// Counts the records that SplitFileRecords finds in the data file's content; any exception
		/// gives 0.
		/// </summary>
		public static long NumRecords()
		{
			long result = 0L;
			try
			{
				checked
				{
					return CommonFunctions.SplitFileRecords(CommonFunctions.LoadOnlyDataFromFile(data_file)).Count;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				result = 0L;
				ProjectData.ClearProjectError();
				return result;
			}
		}

		/// <summary>
		/// Rewrites syncoptions.xml at each startup with four name/value option elements:
		/// protocolVersion 1, the app version, and the literal minimum PC and sync tool versions,
		/// which equal MIN_PC_VERSION_REQUIRED and MIN_SYNCTOOL_VERSION_REQUIRED.
		/// </summary>
		public static void SaveSyncOptions()
		{
			XmlTextWriter xmlTextWriter = new XmlTextWriter(CommonFunctions.data_path + "\\syncoptions.xml", Encoding.UTF8);
			xmlTextWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
			((XmlWriter)xmlTextWriter).WriteStartElement("options");
			((XmlWriter)xmlTextWriter).WriteStartElement("option");
			((XmlWriter)xmlTextWriter).WriteAttributeString("name", "protocolVersion");
			((XmlWriter)xmlTextWriter).WriteAttributeString("value", "1");
			xmlTextWriter.WriteEndElement();
			((XmlWriter)xmlTextWriter).WriteStartElement("option");
			((XmlWriter)xmlTextWriter).WriteAttributeString("name", "appVersion");
			((XmlWriter)xmlTextWriter).WriteAttributeString("value", versionTXT);
			xmlTextWriter.WriteEndElement();
			((XmlWriter)xmlTextWriter).WriteStartElement("option");
			((XmlWriter)xmlTextWriter).WriteAttributeString("name", "minPCVersion");
			((XmlWriter)xmlTextWriter).WriteAttributeString("value", "4.42");
			xmlTextWriter.WriteEndElement();
			((XmlWriter)xmlTextWriter).WriteStartElement("option");
			((XmlWriter)xmlTextWriter).WriteAttributeString("name", "minSyncVersion");
			((XmlWriter)xmlTextWriter).WriteAttributeString("value", "1.0.9.1");
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.Close();
		}

		public static void initStrings()
		{
			rsa("Aircraft.Select.NothingSelected", "Please make your selection or press the Cancel button to return to the previous window.");
			rsa("Aircraft.Edit.MissedRequiredData", "Sorry, but you have not filled in all the required data.  Please check your entry and try again, or press Cancel to abandon this entry.");
			rsa("ACType.Select.NothingSelected", "Please make a selection or press the Cancel button to return to the previous window.");
			rsa("ACType.Edit.MissedRequiredData", "Sorry, but you have not filled in all of the required data.  Please check your entry and try again, or press Cancel to abandon this edit.");
			rsa("Person.Edit.MissedRequiredData", "Sorry, but you did not fill in all of the required data.  Please check your entry and try again, or press Cancel to abandon this edit.");
			rsa("Person.Select.NothingSelected", "Please select a person from your list (or Cancel to make no selection).");
			rsa("Person.Edit.NameAutofill", "We have found that you have not yet updated this person's name.  Would you like to autofill it using the transferred name '{0}'?");
		}

		/// <summary>
		/// Hashtable.Add throws ArgumentException when stringID is already present.
		/// </summary>
		public static void rsa(object stringID, object stringValue)
		{
			resourceStrings.Add(RuntimeHelpers.GetObjectValue(stringID), RuntimeHelpers.GetObjectValue(stringValue));
		}

		/// <summary>
		/// Returns the stored text, or "missing #id#" for an unknown id, e.g. "missing #Foo#" for
		/// "Foo".
		/// </summary>
		public static string getFutureResourceString(string stringID)
		{
			if (resourceStrings.ContainsKey(stringID))
			{
				return Conversions.ToString(resourceStrings[stringID]);
			}
			return "missing #" + stringID + "#";
		}
	}
}
