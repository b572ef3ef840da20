namespace Dallatix.Core.DataModels
{
	using Vici.CoolStorage;
	using System;
	
	
	/// <summary>
	/// A strong-typed CSObject subclass that represents a 'Setting' object which details maps to the table 'SETTINGS'.
	/// </summary>
	[MapTo("SETTINGS")]
	public partial class Setting : CSObject<Setting, int>, IActionLoggable
	{
		/// <summary>Indicates whether or not the airline logo and the airline flight number text should be displayed.</summary>
		private static int? mAIRLINETEXTLOGOSHOWING = null;
		/// <summary>The name of the airline field</summary>
		private static string mAIRLINEFIELDNAME = null;
		/// <summary> airportdisplayorder </summary>
		private static string mAIRPORTDISPLAYORDER = null;
		/// <summary> allowminuteentry </summary>
		private static string mALLOWMINUTEENTRY = null;
		/// <summary>If YES, copy the etc text in a flight when copying a flight within the program.</summary>
		private static bool? mCOPYFLIGHT_COPYETCTEXT = null;
		/// <summary> default_hopcapacity </summary>
		private static int? mDEFAULT_HOPCAPACITY = null;
		/// <summary> default_handlingrole </summary>
		private static int? mDEFAULT_HANDLINGROLE = null;
		/// <summary> default_nameofpic </summary>
		private static int? mDEFAULT_NAMEOFPIC = null;
		/// <summary> default_takeoff_and_landing_to_1 </summary>
		private static bool? mDEFAULT_TAKEOFF_AND_LANDING_TO_1 = null;
		/// <summary> default_day_takeoff_to_1 </summary>
		private static bool? mDEFAULT_DAY_TAKEOFF_TO_1 = null;
		/// <summary> default_day_landing_to_1 </summary>
		private static bool? mDEFAULT_DAY_LANDING_TO_1 = null;
		/// <summary> default_night_takeoff_to_1 </summary>
		private static bool? mDEFAULT_NIGHT_TAKEOFF_TO_1 = null;
		/// <summary> default_night_landing_to_1 </summary>
		private static bool? mDEFAULT_NIGHT_LANDING_TO_1 = null;
		/// <summary> link_day_landings_to_day_takeoffs </summary>
		private static bool? mLINK_DAY_LANDINGS_TO_DAY_TAKEOFFS = null;
		/// <summary> link_night_landings_to_night_takeoffs </summary>
		private static bool? mLINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS = null;
		/// <summary> defaultiapeditmode </summary>
		private static int? mDEFAULTIAPEDITMODE = null;
		/// <summary>Show the route(via) field or not.</summary>
		private static bool? mDISPLAYVIA = null;
		/// <summary> flightdistanceunits </summary>
		private static string mFLIGHTDISTANCEUNITS = null;
		/// <summary>flight time format in logview.</summary>
		private static int? mFLIGHTTIME_FORMAT = null;
		/// <summary> instrumentapproachessetting </summary>
		private static string mINSTRUMENTAPPROACHESSETTING = null;
		/// <summary>style of jaa log </summary>
		private static int? mJAA_TIMES_STYLE = null;
		/// <summary>last selected aircraft</summary>
		private static int? mLASTSELECTEDAIRCRAFTID = null;
		/// <summary> link_datenighttimes </summary>
		private static string[] mLINK_DATENIGHTTIMES_ARRAY = null;
		/// <summary>link Day/Night times to date</summary>
		private static string mLINK_DATENIGHTTIMES = null;
		/// <summary> link_instrumentflying_to </summary>
		private static string mLINK_INSTRUMENTFLYING_TO = null;
		/// <summary> link_instrumentflying_to_tft </summary>
		private static bool? mLINK_INSTRUMENTFLYING_TO_TFT = null;
		/// <summary> link_instrumentflying_subtract </summary>
		private static int? mLINK_INSTRUMENTFLYING_SUBTRACT = null;
		/// <summary> link_takeoffs_landings </summary>
		private static string[] mLINK_TAKEOFFS_LANDINGS_ARRAY = null;
		/// <summary> link_takeoffs_landings </summary>
		private static string mLINK_TAKEOFFS_LANDINGS = null;
		/// <summary>time entry granularity</summary>
		private static int? mMINUTEGRANULARITY = null;
		/// <summary> namedisplayorder </summary>
		private static string mNAMEDISPLAYORDER = null;
		/// <summary> namedisplaycode </summary>
		private static string mNAMEDISPLAYCODE = null;
		/// <summary>Night time used in Jaa counts time inclusive, exclusive, visible of set, or civilian</summary>
		private static int? mNIGHT_FINISH_VARIANT = null;
		/// <summary>Night time used in Jaa counts time inclusive, exclusive, visible of set, or civilian</summary>
		private static int? mNIGHT_START_VARIANT = null;
		/// <summary> nighttimecalculationmethod </summary>
		private static string mNIGHTTIMECALCULATIONMETHOD = null;
		/// <summary> numberofentriesperpage </summary>
		private static int? mNUMBEROFENTRIESPERPAGE = null;
		/// <summary>Is person list is listing inactive person by default or not</summary>
		private static bool? mPERSONLISTINCLUDEINACTIVE = null;
		/// <summary>Is aircraft list is listing inactive person by default or not</summary>
		private static bool? mAIRCRAFTLISTINCLUDEINACTIVE = null;
		/// <summary>record the airline flightnumber or not.</summary>
		private static bool? mRECORDAIRLINEFLIGHTNUMBER = null;
		/// <summary> default_airlineflightnumber_prefix </summary>
		private static string mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX = null;
		/// <summary> recordduty </summary>
		private static string mRECORDDUTYTIME = null;
		/// <summary> recordblock </summary>
		private static string mRECORDBLOCKTIME = null;
		/// <summary> blocktimecaptions </summary>
		private static string mBLOCKTIMECAPTIONS = null;
		/// <summary>Prefill EtC text fields with Last Used when adding a new EtC</summary>
		private static string mREMEMBERAIRLINEFLIGHTROUTE = null;
		/// <summary>If YES, copy etc text from outbound flight to return flight</summary>
		private static bool? mRETURNFLIGHT_COPYETCTEXT = null;
		/// <summary> sfdpreferenceorder </summary>
		private static string mSFDPREFERENCEORDER = null;
		/// <summary>Whether to show the flight updated/added message dialog</summary>
		private static bool? mFLIGHTSAVEDDLG = null;
		/// <summary> startsameaircraft </summary>
		private static bool? mSTARTSAMEAIRCRAFT = null;
		/// <summary> startsameaircraftid </summary>
		private static int? mSTARTSAMEAIRCRAFTID = null;
		/// <summary> staticsunriseminutes </summary>
		private static int? mSTATICSUNRISEMINUTES = null;
		/// <summary> staticsunsetminutes </summary>
		private static int? mSTATICSUNSETMINUTES = null;
		/// <summary>at what degrees if the angle of the sun should sunset happen</summary>
		private static int? mSUNSET_OFFSET = null;
		/// <summary>at what degrees if the angle of the sun should sunrise happen</summary>
		private static int? mSUNRISE_OFFSET = null;
		/// <summary> timetypeassume </summary>
		private static string mTIMETYPEASSUME = null;
		/// <summary> timetypehidelogview </summary>
		private static bool? mTIMETYPEHIDELOGVIEW = null;
		/// <summary> timeofday_utc_format </summary>
		private static string mTIMEOFDAY_UTC_FORMAT = null;
		/// <summary> timeofday_local_format </summary>
		private static string mTIMEOFDAY_LOCAL_FORMAT = null;
		/// <summary>Utc format</summary>
		private static string mUTCFORMAT = null;
		/// <summary>print at which paper logbook should the jaa/eu time go last page or end of column</summary>
		private static int? mWHICH_PAPER_LOGBOOK = null;
		/// <summary> web_synchstartup </summary>
		private static bool? mWEB_SYNCHSTARTUP = null;
		/// <summary> web_synchshutdown </summary>
		private static bool? mWEB_SYNCHSHUTDOWN = null;
		/// <summary> ts_airplaneoraeroplane </summary>
		private static string mTS_AIRPLANEORAEROPLANE = null;
		/// <summary> ts_carburatororcarburetter </summary>
		private static string mTS_CARBURATORORCARBURETTOR = null;
		/// <summary> ts_constantspeedpropelleroorvariablepitchpropeller </summary>
		private static string mTS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER = null;
		/// <summary> ts_reciprocatingenginepistonegng </summary>
		private static string mTS_RECIPROCATINGENGINEORPISTONEGNGINE = null;
		/// <summary> ts_integralparachuteorballisticparachute </summary>
		private static string mTS_INTEGRALPARACHUTEORBALLISTICPARACHUTE = null;
		/// <summary> ts_gliderorsailplane </summary>
		private static string mTS_GLIDERORSAILPLANE = null;
		/// <summary> ts_corporateorbusiness </summary>
		private static string mTS_CORPORATEORBUSINESS = null;
		/// <summary> ts_airshipordirigible </summary>
		private static string mTS_AIRSHIPORDIRIGIBLE = null;
		/// <summary> ts_airshipordirigibleorzeppelin </summary>
		private static string mTS_AIRSHIPORDIRIGIBLEORZEPPELIN = null;
		/// <summary> ts_blimporairship </summary>
		private static string mTS_BLIMPORDIRIGIBLE = null;
		/// <summary> ts_emsorambulanceorairambulance </summary>
		private static string mTS_EMSORAMBULANCEORAIRAMBULANCE = null;
		/// <summary> ts_cargoorfreight </summary>
		private static string mTS_CARGOORFREIGHT = null;
		/// <summary> displaynblegswithcaption </summary>
		private static string mDISPLAYNBLEGSWITHCAPTION = null;
		/// <summary> actypedisplay </summary>
		private static string mACTYPEDISPLAY = null;
		/// <summary>Show Flight Distance or not</summary>
		private static bool? mDISPLAYFLIGHTDISTANCE = null;
		/// <summary>If YES this will cause an additional field to appear in the log book that will allow you to assign a handling role to each person in the crew.  You can also change the default role for each entry.</summary>
		private static bool? mSHOW_HANDLING_ROLES = null;
		/// <summary>record departing and arriving time</summary>
		private static bool? mRECORDDEPARTUREARRIVALTIME = null;
		/// <summary> display_nighttime </summary>
		private static bool? mDISPLAY_NIGHTTIME = null;
		/// <summary> display_actualinstrument </summary>
		private static bool? mDISPLAY_ACTUALINSTRUMENT = null;
		/// <summary> display_siminstrument </summary>
		private static bool? mDISPLAY_SIMINSTRUMENT = null;
		/// <summary> display_simulatortime </summary>
		private static bool? mDISPLAY_SIMULATORTIME = null;
		/// <summary> xccanada_show </summary>
		private static bool? mXCCANADA_SHOW = null;
		/// <summary> canada_show_sep2 </summary>
		private static bool? mCANADA_SHOW_SEP2 = null;
		/// <summary> australia_show_secopilot </summary>
		private static bool? mAUSTRALIA_SHOW_SECOPILOT = null;
		/// <summary> Count Number of flights with single airport with zero legs in export logbook totals or not. </summary>
		private static bool? mCONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS = null;
		/// <summary>Whether IAP list data is shown in dv comment or list in the approaches grid</summary>
		private static bool? mSHOW_IAP_LIST_IN_COMMENTS = null;
		/// <summary>date display format</summary>
		private static string mDATE_FORMAT = null;
		/// <summary>define the route display</summary>
		private static string mVIADELIM = null;
		/// <summary>draw the Route delimiters</summary>
		private static bool? mVIADELIMB = null;
		/// <summary>Display Aircraft Operators Logo or Airline(logo?)</summary>
		private static bool? mDT_USELOGOS = null;
		/// <summary> etctextshowheaders </summary>
		private static string mETCTEXTSHOWHEADERS = null;
		/// <summary> etctextkeeplinebreaks </summary>
		private static bool? mETCTEXTKEEPLINEBREAKS = null;
		/// <summary> displaycopyduty </summary>
		private static bool? mDISPLAYCOPYDUTY = null;
		/// <summary> displaycopyflight </summary>
		private static bool? mDISPLAYCOPYFLIGHT = null;
		/// <summary> displayreturnflight </summary>
		private static bool? mDISPLAYRETURNFLIGHT = null;
		/// <summary>show icon next to aircraft that has issue</summary>
		private static bool? mAIRCRAFT_ISSUES_DETECTED = null;
		/// <summary>show icon next to airport that has issue</summary>
		private static bool? mAIRPORT_ISSUES_DETECTED = null;
		/// <summary>medical currency to track</summary>
		private static string mMEDICALLIST_CURRENTRECENTEXPIRED = null;
		/// <summary>Agency for medical to track</summary>
		private static string mMEDICALLIST_AGENCY = null;
		/// <summary>milestones currency to track</summary>
		private static string mMILESTONELIST_CURRENTRECENTEXPIRED = null;
		/// <summary>Agency for milestone to track</summary>
		private static string mMILESTONELIST_AGENCY = null;
		/// <summary>milestone type.  Performance or experience</summary>
		private static string mMILESTONELIST_TYPE = null;
		/// <summary> use_usmilitary_time_calculation_rules </summary>
		private static bool? mUSE_USMILITARY_TIME_CALCULATION_RULES = null;
		/// <summary> remember_airline_flight_deparrtime </summary>
		private static string mREMEMBERAIRLINEFLIGHTDEPARRTIME = null;
		/// <summary> remember_airline_flight_blockoffontime </summary>
		private static string mREMEMBERAIRLINEFLIGHTBLOCKOFFONTIME = null;
		/// <summary> remember_airline_flight_dutystartfinishtime </summary>
		private static string mREMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME = null;
		/// <summary> update_autolinked_fields_on_load </summary>
		private static bool? mUPDATE_AUTOLINKED_FIELDS_ON_LOAD = null;
		/// <summary> autofill_totalflighttime_from_start_finish </summary>
		private static string mAUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH = null;
		/// <summary> autofill_blockduration_from_start_finish </summary>
		private static string mAUTOFILL_BLOCKDURATION_FROM_START_FINISH = null;
		/// <summary> autofill_dutyduration_from_start_finish </summary>
		private static string mAUTOFILL_DUTYDURATION_FROM_START_FINISH = null;
		/// <summary>Start same person in new flight</summary>
		private static bool? mSTARTSAMEPERSON = null;
		/// <summary> dsv_w_medical </summary>
		private static int? mDSV_W_MEDICAL = null;
		/// <summary> dsv_w_milestone </summary>
		private static int? mDSV_W_MILESTONE = null;
		/// <summary> default_precision_iaptype_id </summary>
		private static int? mDEFAULT_PRECISION_IAPTYPE_ID = null;
		/// <summary> default_nonprecision_iaptype_id </summary>
		private static int? mDEFAULT_NONPRECISION_IAPTYPE_ID = null;
		/// <summary> default_instrument_iaptype_id </summary>
		private static int? mDEFAULT_INSTRUMENT_IAPTYPE_ID = null;
		/// <summary> default_visual_iaptype_id </summary>
		private static int? mDEFAULT_VISUAL_IAPTYPE_ID = null;
		/// <summary> default_new_flight_date </summary>
		private static string mDEFAULT_NEW_FLIGHT_DATE = null;
		/// <summary>When clicking "Save New Flight" stop on screen, or move to the new screen.</summary>
		private static bool? mONSAVENEWFLIGHT = null;
		/// <summary>Which source should be use for FAA Catagories.  Faa Catagories or FAA Catagories and ECD</summary>
		private static string mSOURCE_FOR_FAACAT = null;
		/// <summary>Date Accepted Privacy Policy</summary>
		private static string dateAcceptedPrivacy = null;
		/// <summary> hide_numvisualapproaches </summary>
		private static bool? mHIDE_NUMVISUALAPPROACHES = null;
		/// <summary> printingcategoryviewmode </summary>
		private static string mPRINTINGCATEGORYVIEWMODE = null;
		/// <summary> person_default_company </summary>
		private static string mPERSON_DEFAULT_COMPANY = null;
		/// <summary> person_default_home_airport </summary>
		private static int? mPERSON_DEFAULT_HOME_AIRPORT = null;
		/// <summary> person_default_work_phone </summary>
		private static string mPERSON_DEFAULT_WORK_PHONE = null;
		/// <summary> person_default_work_address </summary>
		private static string mPERSON_DEFAULT_WORK_ADDRESS = null;
		/// <summary> prefers_monthfirst_date_format </summary>
		private static bool? mPrefersMonthFirstDateFormat = null;
		/// <summary>Sql "Order By" clause to be used for displaying airport list (not including the "Order By" verbage.)</summary>
		private static string mAirportOrderBy = null;
		/// <summary>Sql "Order By" clause to be used for displaying airport list (not including the "Order By" verbage.)</summary>
		private static string mAirportOrderByRawSql = null;
		/// <summary> Determines how non en-AU users should be interpreted.  Options are '+AU', '-NZ' and 'Unknown' </summary>
		private static string mCountryCompileMode = null;
		/// <summary> ralrevia_test_id </summary>
		private static int? mRalreviaTestId = null;
		/// <summary> quickbuttonvariation </summary>
		private static Dallatix.Core.DataModels.Setting.StringSettingCollection mQUICKBUTTONVARIATION = null;
		/// <summary> hidefield_edit </summary>
		private static Dallatix.Core.DataModels.Setting.BooleanSettingCollection mHIDEFIELD_EDIT = null;
		/// <summary> hidefield_list </summary>
		private static Dallatix.Core.DataModels.Setting.BooleanSettingCollection mHIDEFIELD_LIST = null;
		/// <summary> fieldsuggestion_list </summary>
		private static Dallatix.Core.DataModels.Setting.StringSettingCollection mFIELDSUGGESTION_LIST = null;
		/// <summary> defaultsortvariation </summary>
		private static Dallatix.Core.DataModels.Setting.DefaultSortVariationCollection mDefaultSortVariation = null;
		/// <summary>linked_faatpf_show </summary>
		private static bool[] mFAATPF_SHOW_ARRAY = null;
		/// <summary>linked_faatpf_order </summary>
		private static int[] mFAATPF_ORDER_ARRAY = null;
		/// <summary>linked_faamoney_show </summary>
		private static bool[] mFAAMONEY_SHOW_ARRAY = null;
		/// <summary>linked_faacrew_show </summary>
		private static bool[] mFAACREW_SHOW_ARRAY = null;
		/// <summary>linked_faaint_show </summary>
		private static bool[] mFAAINT_SHOW_ARRAY = null;
		/// <summary>linked_faatex_show </summary>
		private static bool[] mFAATEX_SHOW_ARRAY = null;
		/// <summary>linked_faacat_show </summary>
		private static bool[] mFAACAT_SHOW_ARRAY = null;
		/// <summary>linked_faagli_show </summary>
		private static bool[] mFAAGLI_SHOW_ARRAY = null;
		/// <summary>linked_faacus_show </summary>
		private static bool[] mFAACUS_SHOW_ARRAY = null;
		/// <summary>linked_faatpf_show_list</summary>
		private static System.Collections.Generic.HashSet<string> mLinkedFAATPF = null;
		/// <summary>Start, Finish Times Offset for Duration configuration</summary>
		private static Dallatix.Core.FieldSuggestions.StartFinishOffsetForDurationConfigurationCollection mStartFinishOffsetForDurationConfigurationCollection = null;
		/// <summary> Airports Order By clause, which takes into account if home airport exists or not and if we have multiple home airports. </summary>
		private static string mMasterAirportOrderByRawSql = null;
		/// <summary> SFD_Groups </summary>
		private static string[][] mSFD_Groups = null;
		/// <summary>
		/// Determines whether lists shown by default only favorite
		/// </summary>
		private static bool? mAIRPORTLISTFAVORITEFIRST = null;
		/// <summary>
		/// Determines whether aircraft type lists shown by default only favorite
		/// </summary>
		private static bool? mAIRCRAFTTYPELISTFAVORITEFIRST = null;
		/// <summary>
		/// Determines whether aircraft lists shown by default only favorite
		/// </summary>
		private static bool? mAIRCRAFTLISTFAVORITEFIRST = null;
		/// <summary>
		/// Determines whether person lists shown by default only favorite
		/// </summary>
		private static bool? mPERSONLISTFAVORITEFIRST = null;
		/// <summary> Multi-crew custom field name </summary>
		public static string MULTICREW_FIELD_NAME;
		/// <summary> Multi-crew custom field new index 0-based </summary>
		public static int MULTICREW_FIELD_INDEX_TPF;
		private static string[] AC_CUSTOM_CHAR;
		#region IActionLoggable Implementation

		/// <summary>
		/// Adds this row to the shared list of objects to be logged or exported, keyed by GLOBALID.
		/// A null GLOBALID would make the dictionary lookup throw, so the row is expected to carry
		/// a global id before it is listed.
		/// </summary>
		public void EnsureListedIn(
			System.Collections.Generic.Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// Only the first Setting registered under a given GLOBALID is kept; a later call with
			// the same GLOBALID leaves the earlier instance in the dictionary, so the list holds
			// at most one object per global id.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
			}
		}

		/// <summary>
		/// Writes this row as a DATAITEM element with WHAT="SETTINGS" and appends it to
		/// pObjectListElement. Child order is ID (only when pWithLocalIDs), GLOBALID_OF_ID,
		/// SETTING, VALU, so readers that go by position must allow the ID element to be absent.
		/// pBlobList is not touched because a setting row carries no blob data.
		/// </summary>
		public void AppendAsChildToXmlElement(
			System.Xml.XmlDocument pDocument,
			System.Xml.XmlElement pObjectListElement,
			bool pWithLocalIDs,
			System.Collections.Generic.List<(string, string, string)> pBlobList)
		{
			System.Xml.XmlElement _order_row_element = pDocument
				.CreateElement("DATAITEM");
			_order_row_element.SetAttribute("WHAT", "SETTINGS");
			// One variable is reused for every child element; each one is appended before the
			// variable is pointed at the next, so moving an AppendChild below the following
			// CreateElement would drop an element.
			System.Xml.XmlElement _id_element;
			// The local ID is only meaningful inside this database, so it is written only when the
			// caller asks for local ids; the GLOBALID element is always written so the row can be
			// matched elsewhere.
			if (pWithLocalIDs)
			{
				_id_element = pDocument.CreateElement("ID");
				_id_element.AppendChild(
					DataManager
						.CreateTextNodeOrCDataSection(
							pDocument,
							DataManager
								.ToXmlString(ID)));
				_order_row_element.AppendChild(_id_element);
			}
			// The element names here are the column names from the MapTo attributes
			// (GLOBALID_OF_ID, SETTING, VALU), not the property names, so a renamed property does
			// not change the XML but a renamed column should be mirrored here.
			_id_element = pDocument.CreateElement("GLOBALID_OF_ID");
			_id_element.AppendChild(
				DataManager
					.CreateTextNodeOrCDataSection(
						pDocument,
						DataManager
							.ToXmlString(
								GLOBALID)));
			_order_row_element.AppendChild(_id_element);
			_id_element = pDocument.CreateElement("SETTING");
			_id_element.AppendChild(
				DataManager
					.CreateTextNodeOrCDataSection(
						pDocument,
						DataManager
							.ToXmlString(Name)));
			_order_row_element.AppendChild(_id_element);
			_id_element = pDocument.CreateElement("VALU");
			_id_element.AppendChild(
				DataManager
					.CreateTextNodeOrCDataSection(
						pDocument,
						DataManager
							.ToXmlString(Value)));
			_order_row_element.AppendChild(_id_element);
			// The DATAITEM is attached to the list only after all its children are built, so a
			// failure in ToXmlString leaves no half-written item in the list.
			pObjectListElement.AppendChild(_order_row_element);
		}

		#endregion IActionLoggable Implementation

		#region Db fields

		/// <summary>
		/// Identity column assigned by the database; it has no setter, so it cannot be set from
		/// code before the row is saved.
		/// </summary>
		[MapTo("ID")]
		[Identity]
		public int ID
		{
			get { return (int)base.GetField("ID"); }
		}

		/// <summary>
		/// NullValue("") maps a database NULL to an empty string, so GLOBALID, Name and Value read
		/// as "" rather than null for rows stored with NULL.
		/// </summary>
		[MapTo("GLOBALID_OF_ID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)base.GetField("GLOBALID"); }
			set { base.SetField("GLOBALID", value); }
		}

		/// <summary>The collection key or index.</summary>
		[MapTo("SETTING")]
		[NullValue("")]
		public string Name
		{
			get { return (string)base.GetField("Name"); }
			set { base.SetField("Name", value); }
		}

		/// <summary>The data value.</summary>
		[MapTo("VALU")]
		[NullValue("")]
		public string Value
		{
			get { return (string)base.GetField("Value"); }
			set { base.SetField("Value", value); }
		}

		#endregion
		
		/// <summary>
		/// Sets Name and Value to empty strings and returns this so the call can be chained after
		/// creating a new row.
		/// </summary>
		public Setting PopulateDefaultValues()
		{
			this.Name = "";
			this.Value = "";
			
			return this;
		}
		#region Static methods

		/// <summary>Clears memoized values for all settings.</summary>
		public static void ResetMemoization()
		{
			mAIRLINETEXTLOGOSHOWING = null;
			mAIRLINEFIELDNAME = null;
			mAIRPORTDISPLAYORDER = null;
			mALLOWMINUTEENTRY = null;
			mCOPYFLIGHT_COPYETCTEXT = null;
			mDEFAULT_HOPCAPACITY = null;
			mDEFAULT_HANDLINGROLE = null;
			mDEFAULT_NAMEOFPIC = null;
			mDEFAULT_TAKEOFF_AND_LANDING_TO_1 = null;
			mDEFAULT_DAY_TAKEOFF_TO_1 = null;
			mDEFAULT_DAY_LANDING_TO_1 = null;
			mDEFAULT_NIGHT_TAKEOFF_TO_1 = null;
			mDEFAULT_NIGHT_LANDING_TO_1 = null;
			mLINK_DAY_LANDINGS_TO_DAY_TAKEOFFS = null;
			mLINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS = null;
			mDEFAULTIAPEDITMODE = null;
			mDISPLAYVIA = null;
			mFLIGHTDISTANCEUNITS = null;
			mFLIGHTTIME_FORMAT = null;
			mINSTRUMENTAPPROACHESSETTING = null;
			mJAA_TIMES_STYLE = null;
			mLASTSELECTEDAIRCRAFTID = null;
			mLINK_DATENIGHTTIMES = null;
			mLINK_INSTRUMENTFLYING_TO = null;
			mLINK_INSTRUMENTFLYING_TO_TFT = null;
			mLINK_INSTRUMENTFLYING_SUBTRACT = null;
			mLINK_TAKEOFFS_LANDINGS = null;
			mMINUTEGRANULARITY = null;
			mNAMEDISPLAYORDER = null;
			mNAMEDISPLAYCODE = null;
			mNIGHT_FINISH_VARIANT = null;
			mNIGHT_START_VARIANT = null;
			mNIGHTTIMECALCULATIONMETHOD = null;
			mNUMBEROFENTRIESPERPAGE = null;
			mPERSONLISTINCLUDEINACTIVE = null;
			mAIRCRAFTLISTINCLUDEINACTIVE = null;
			mRECORDAIRLINEFLIGHTNUMBER = null;
			mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX = null;
			mRECORDDUTYTIME = null;
			mRECORDBLOCKTIME = null;
			mBLOCKTIMECAPTIONS = null;
			mREMEMBERAIRLINEFLIGHTROUTE = null;
			mRETURNFLIGHT_COPYETCTEXT = null;
			mSFDPREFERENCEORDER = null;
			mFLIGHTSAVEDDLG = null;
			mSTARTSAMEAIRCRAFT = null;
			mSTARTSAMEAIRCRAFTID = null;
			mSTATICSUNRISEMINUTES = null;
			mSTATICSUNSETMINUTES = null;
			mSUNSET_OFFSET = null;
			mSUNRISE_OFFSET = null;
			mTIMETYPEASSUME = null;
			mTIMETYPEHIDELOGVIEW = null;
			mTIMEOFDAY_UTC_FORMAT = null;
			mTIMEOFDAY_LOCAL_FORMAT = null;
			mUTCFORMAT = null;
			mWHICH_PAPER_LOGBOOK = null;
			mWEB_SYNCHSTARTUP = null;
			mWEB_SYNCHSHUTDOWN = null;
			mTS_AIRPLANEORAEROPLANE = null;
			mTS_CARBURATORORCARBURETTOR = null;
			mTS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER = null;
			mTS_RECIPROCATINGENGINEORPISTONEGNGINE = null;
			mTS_INTEGRALPARACHUTEORBALLISTICPARACHUTE = null;
			mTS_GLIDERORSAILPLANE = null;
			mTS_CORPORATEORBUSINESS = null;
			mTS_AIRSHIPORDIRIGIBLE = null;
			mTS_AIRSHIPORDIRIGIBLEORZEPPELIN = null;
			mTS_BLIMPORDIRIGIBLE = null;
			mTS_EMSORAMBULANCEORAIRAMBULANCE = null;
			mTS_CARGOORFREIGHT = null;
			mDISPLAYNBLEGSWITHCAPTION = null;
			mACTYPEDISPLAY = null;
			mDISPLAYFLIGHTDISTANCE = null;
			mSHOW_HANDLING_ROLES = null;
			mRECORDDEPARTUREARRIVALTIME = null;
			mDISPLAY_NIGHTTIME = null;
			mDISPLAY_ACTUALINSTRUMENT = null;
			mDISPLAY_SIMINSTRUMENT = null;
			mDISPLAY_SIMULATORTIME = null;
			mXCCANADA_SHOW = null;
			mCANADA_SHOW_SEP2 = null;
			mAUSTRALIA_SHOW_SECOPILOT = null;
			mCONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS = null;
			mSHOW_IAP_LIST_IN_COMMENTS = null;
			mDATE_FORMAT = null;
			mVIADELIM = null;
			mVIADELIMB = null;
			mDT_USELOGOS = null;
			mETCTEXTSHOWHEADERS = null;
			mETCTEXTKEEPLINEBREAKS = null;
			mDISPLAYCOPYDUTY = null;
			mDISPLAYCOPYFLIGHT = null;
			mDISPLAYRETURNFLIGHT = null;
			mAIRCRAFT_ISSUES_DETECTED = null;
			mAIRPORT_ISSUES_DETECTED = null;
			mMEDICALLIST_CURRENTRECENTEXPIRED = null;
			mMEDICALLIST_AGENCY = null;
			mMILESTONELIST_CURRENTRECENTEXPIRED = null;
			mMILESTONELIST_AGENCY = null;
			mMILESTONELIST_TYPE = null;
			mUSE_USMILITARY_TIME_CALCULATION_RULES = null;
			mREMEMBERAIRLINEFLIGHTDEPARRTIME = null;
			mREMEMBERAIRLINEFLIGHTBLOCKOFFONTIME = null;
			mREMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME = null;
			mUPDATE_AUTOLINKED_FIELDS_ON_LOAD = null;
			mAUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH = null;
			mAUTOFILL_BLOCKDURATION_FROM_START_FINISH = null;
			mAUTOFILL_DUTYDURATION_FROM_START_FINISH = null;
			mSTARTSAMEPERSON = null;
			mDSV_W_MEDICAL = null;
			mDSV_W_MILESTONE = null;
			mDEFAULT_PRECISION_IAPTYPE_ID = null;
			mDEFAULT_NONPRECISION_IAPTYPE_ID = null;
			mDEFAULT_INSTRUMENT_IAPTYPE_ID = null;
			mDEFAULT_VISUAL_IAPTYPE_ID = null;
			mDEFAULT_NEW_FLIGHT_DATE = null;
			mONSAVENEWFLIGHT = null;
			mSOURCE_FOR_FAACAT = null;
			mHIDE_NUMVISUALAPPROACHES = null;
			mPrefersMonthFirstDateFormat = null;
			mAirportOrderBy = null;
			mAirportOrderByRawSql = null;
			mCountryCompileMode = null;
			mRalreviaTestId = null;
			// The parsed array forms are cleared along with their string sources so an array is
			// never left built from a value that has since been reset.
			mLINK_DATENIGHTTIMES_ARRAY = null;
			mLINK_TAKEOFFS_LANDINGS_ARRAY = null;
			mLinkedFAATPF = null;
			mFAATPF_SHOW_ARRAY = null;
			mFAATPF_ORDER_ARRAY = null;
			mFAAMONEY_SHOW_ARRAY = null;
			mFAACREW_SHOW_ARRAY = null;
			mFAAINT_SHOW_ARRAY = null;
			mFAATEX_SHOW_ARRAY = null;
			mFAACAT_SHOW_ARRAY = null;
			mFAAGLI_SHOW_ARRAY = null;
			mFAACUS_SHOW_ARRAY = null;
			mMasterAirportOrderByRawSql = null;
			mSFD_Groups = null;
			mStartFinishOffsetForDurationConfigurationCollection = null;
			mHIDEFIELD_EDIT = null;
			mHIDEFIELD_LIST = null;
			mFIELDSUGGESTION_LIST = null;
			mQUICKBUTTONVARIATION = null;
			mDefaultSortVariation = null;
			dateAcceptedPrivacy = null;
			mPRINTINGCATEGORYVIEWMODE = null;
			mPERSON_DEFAULT_COMPANY = null;
			mPERSON_DEFAULT_HOME_AIRPORT = null;
			mPERSON_DEFAULT_WORK_PHONE = null;
			mPERSON_DEFAULT_WORK_ADDRESS = null;
		}
		/// <summary>Indicates whether or not the airline logo and the airline flight number text should be displayed.</summary>
		public static int AIRLINETEXTLOGOSHOWING
		{
			get
			{
				// Null means not yet read; 0 is used when the row is missing. Because the cache is
				// a static int?, the value is shared by every caller in the process until
				// ResetMemoization runs.
				if (mAIRLINETEXTLOGOSHOWING == null)
				{
					mAIRLINETEXTLOGOSHOWING =
						GetSettingValueInteger("AIRLINETEXTLOGOSHOWING", 0);
				}
	
				return (int)mAIRLINETEXTLOGOSHOWING;
			}
	
			set
			{
				mAIRLINETEXTLOGOSHOWING = value;
				SetSettingValue("AIRLINETEXTLOGOSHOWING", (int)mAIRLINETEXTLOGOSHOWING);
			}
		}
		/// <summary>The name of the airline field</summary>
		public static string AIRLINEFIELDNAME
		{
			get
			{
				if (mAIRLINEFIELDNAME == null)
				{
					// A missing row gives string.Empty, which is non-null, so the table is read at
					// most once until the next reset.
					mAIRLINEFIELDNAME =
						GetSettingValue("AIRLINEFIELDNAME", string.Empty);
				}
	
				return mAIRLINEFIELDNAME;
			}
	
			set
			{
				mAIRLINEFIELDNAME = value;
				SetSettingValue("AIRLINEFIELDNAME", mAIRLINEFIELDNAME);
			}
		}
		public static string AIRPORTDISPLAYORDER
		{
			get
			{
				// The stored value is upper-cased once on read, so comparisons elsewhere can use
				// upper-case text, for example "cfin" reads back as "CFIN". There is no setter;
				// the value can only change in the table followed by ResetMemoization.
				if (mAIRPORTDISPLAYORDER == null)
				{
					mAIRPORTDISPLAYORDER =
						GetSettingValue("AIRPORTDISPLAYORDER", "CFIN").ToUpperInvariant();
				}

				return mAIRPORTDISPLAYORDER;
			}
		}
		public static string ALLOWMINUTEENTRY
		{
			get
			{
				// Only NO, YES and HOURSMINUTES are accepted after upper-casing; any other stored
				// text, including an empty value, reads as NO. For example "yes" reads as YES and
				// "maybe" reads as NO.
				if (mALLOWMINUTEENTRY == null)
				{
					mALLOWMINUTEENTRY = GetSettingValue("ALLOWMINUTEENTRY", "NO").ToUpperInvariant();
					switch (mALLOWMINUTEENTRY)
					{
						case "NO":
							break;
						case "YES":
							break;
						case "HOURSMINUTES":
							break;
						default:
							mALLOWMINUTEENTRY = "NO";
							break;
					}
				}

				return mALLOWMINUTEENTRY;
			}
		}
		/// <summary>When clicking "Save New Flight" stop on screen, or move to the new screen.</summary>
		public static bool ONSAVENEWFLIGHT
		{
			get
			{
				if (mONSAVENEWFLIGHT == null)
				{
					// Only the text YES, in any letter case, reads as true; a missing row, an
					// empty value or any other text reads as false.
					mONSAVENEWFLIGHT =
						GetSettingValue("ONSAVENEWFLIGHT", "NO").ToUpperInvariant()
						 == "YES";
				}
	
				return (bool)mONSAVENEWFLIGHT;
			}
	
			set
			{
				mONSAVENEWFLIGHT = value;
				// Booleans are stored as the text YES or NO, matching what the getter compares
				// against.
				SetSettingValue("ONSAVENEWFLIGHT", (bool)mONSAVENEWFLIGHT ? "YES" : "NO");
			}
		}
		/// <summary>If YES, copy the etc text in a flight when copying a flight within the program.</summary>
		public static bool COPYFLIGHT_COPYETCTEXT
		{
			get
			{
				if (mCOPYFLIGHT_COPYETCTEXT == null)
				{
					// No setter is defined, so this value can only be changed in the table and
					// picked up after ResetMemoization.
					mCOPYFLIGHT_COPYETCTEXT =
						GetSettingValue("COPYFLIGHT_COPYETCTEXT", "NO").ToUpperInvariant()
						 == "YES";
				}

				return (bool)mCOPYFLIGHT_COPYETCTEXT;
			}
		}

		/// <summary>
		/// A missing row reads as 0, so callers cannot tell a stored 0 from an absent row.
		/// </summary>
		public static int DEFAULT_HOPCAPACITY
		{
			get
			{
				if (mDEFAULT_HOPCAPACITY == null)
				{
					mDEFAULT_HOPCAPACITY =
						GetSettingValueInteger("DEFAULT_HOPCAPACITY", 0);
				}

				return (int)mDEFAULT_HOPCAPACITY;
			}
		}

		public static int DEFAULT_HANDLINGROLE
		{
			get
			{
				if (mDEFAULT_HANDLINGROLE == null)
				{
					mDEFAULT_HANDLINGROLE =
						GetSettingValueInteger("DEFAULT_HANDLINGROLE", 0);
				}

				return (int)mDEFAULT_HANDLINGROLE;
			}
		}

		public static int DEFAULT_NAMEOFPIC
		{
			get
			{
				if (mDEFAULT_NAMEOFPIC == null)
				{
					mDEFAULT_NAMEOFPIC =
						GetSettingValueInteger("DEFAULT_NAMEOFPIC", 0);
				}

				return (int)mDEFAULT_NAMEOFPIC;
			}
		}

		/// <summary>
		/// Private; it is read only as the fallback for DEFAULT_DAY_TAKEOFF_TO_1 and written by
		/// that property's setter.
		/// </summary>
		private static bool DEFAULT_TAKEOFF_AND_LANDING_TO_1
		{
			get
			{
				if (mDEFAULT_TAKEOFF_AND_LANDING_TO_1 == null)
				{
					mDEFAULT_TAKEOFF_AND_LANDING_TO_1 =
						GetSettingValue("DEFAULT_TAKEOFF_AND_LANDING_TO_1", "NO").ToUpperInvariant()
						 == "YES";
				}

				return (bool)mDEFAULT_TAKEOFF_AND_LANDING_TO_1;
			}

			set
			{
				mDEFAULT_TAKEOFF_AND_LANDING_TO_1 = value;
				SetSettingValue("DEFAULT_TAKEOFF_AND_LANDING_TO_1", (bool)mDEFAULT_TAKEOFF_AND_LANDING_TO_1 ? "YES" : "NO");
			}
		}

		public static bool DEFAULT_DAY_TAKEOFF_TO_1
		{
			get
			{
				if (mDEFAULT_DAY_TAKEOFF_TO_1 == null)
				{
					// YES and NO are matched after upper-casing; an empty or missing value, or any
					// other text, leaves the cache null so the next step supplies the value.
					switch (GetSettingValue("DEFAULT_DAY_TAKEOFF_TO_1", string.Empty).ToUpperInvariant())
					{
						case "YES":
							mDEFAULT_DAY_TAKEOFF_TO_1 = true;
							break;
						case "NO":
							mDEFAULT_DAY_TAKEOFF_TO_1 = false;
							break;
					}
					// When the newer row gives no answer, the value comes from
					// DEFAULT_TAKEOFF_AND_LANDING_TO_1, which in turn reads as false if that row
					// is missing too. Once filled, the cache is non-null, so the older row is read
					// at most once until the next reset.
					if (mDEFAULT_DAY_TAKEOFF_TO_1 == null)
					{
						mDEFAULT_DAY_TAKEOFF_TO_1 = DEFAULT_TAKEOFF_AND_LANDING_TO_1; // pull from old setting for backward compatibility
					}
				}
				// Value is safe here because each path above leaves the field non-null.
				return mDEFAULT_DAY_TAKEOFF_TO_1.Value;
			}
			set
			{
				// The cache is set before the table write so the combined flag below reads the new
				// value and not the stored one.
				mDEFAULT_DAY_TAKEOFF_TO_1 = value;
				SetSettingValue("DEFAULT_DAY_TAKEOFF_TO_1", mDEFAULT_DAY_TAKEOFF_TO_1.Value ? "YES" : "NO");
				// The combined flag is rewritten as the AND of the day takeoff and day landing
				// values. For example, day takeoff true and day landing false stores NO. Reading
				// DEFAULT_DAY_LANDING_TO_1 here may load that setting from the table.
				DEFAULT_TAKEOFF_AND_LANDING_TO_1 = DEFAULT_DAY_TAKEOFF_TO_1 && DEFAULT_DAY_LANDING_TO_1; // set old one for backwards compatibility
			}
		}

		#endregion
	}
}
