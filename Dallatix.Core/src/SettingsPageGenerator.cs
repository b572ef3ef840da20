/*
 * Builds the settings screen as one HTML string, reading current values from the Setting data
 * model so the matching radio, select option or checkbox starts out marked. Callers get it through
 * GetSettings, which reads the SettingsHtml property, and that property rebuilds the whole page on
 * every read. Each section is framed by SetupSectionTableStart and SetupSectionTableEnd, and its
 * rows are added between them with NewOption. Controls are built from AddRadioTableOption,
 * AddCheckbox or AddOption fragments, then wrapped by OutputRadio or OutputSelect before being
 * handed to NewOption. Clicks and changes call the script functions settingView_Clicked and
 * settingView_Changed, and section headers call togglevisibility; these must exist in the hosting
 * page.
 */
using System;

namespace Dallatix.Core
{
	public class SettingsPageGenerator
	{
		/// <summary>
		/// Every other member of the class is static, so an instance holds no state and isn't
		/// needed to build the page.
		/// </summary>
		public SettingsPageGenerator ()
		{
		}

		/// <summary>
		/// Nothing is cached, so each call regenerates the full markup from the current Setting
		/// values, and changes saved since the last call show up.
		/// </summary>
		public static string GetSettings ()
		{
			return SettingsHtml;
		}

		/// <summary>
		/// Builds the page top to bottom, so the order of sections here is their order on screen.
		/// Each section's options must be appended after its SetupSectionTableStart and before its
		/// SetupSectionTableEnd, or the rows fall outside the hidden DIV and its TABLE.
		/// </summary>
		private static string SettingsHtml {
			get {
				string returnValue = "";

				// The logo's SRC is the file URL that ToFileUrl gives for the DALLATIXDALOGO
				// image.
				returnValue += "<CENTER><TABLE CELLPADDING=1><TR><TD><IMG SRC=\"" + Dallatix.Core.Ralrevia.RalreviaHelper.Images.DALLATIXDALOGO.ToFileUrl() + "\"></TD></TR></TABLE></CENTER>";
				// The link points at settingsPage.html with an ACTION query value; the helpdesk
				// link in the last section follows the same pattern with ACTION=HELPDESK.
				returnValue += "<p>This setup screen provides a rather limited number of options for you. The vast bulk of the setup options that affect how your logbook look and function are available to you in the setup screen of your SafelgWeb.com account.</p>" + "<p>We suggest that you modify your options there instead if possible. <a href=settingsPage.html?ACTION=VISITDALLATIXWEB>Click here to visit your setup screen at DallatixWeb.com</a>. You will need to synchronize this copy of Dallatix for Mac with DallatixWeb so that changes there will be reflected here.</p>";

				#region Options Section - Basic Entry Settings

				// The second argument becomes the DIV id that this section's header passes to
				// togglevisibility.
				returnValue += SetupSectionTableStart("Basic Entry Settings", "BasicEntrySettings");

				/*OPTION*/
				string optionDescription = "Start a new flight with the same aircraft as your last flight?";
				// Both radios share the name STARTSAMEAIRCRAFT, and the boolean setting checks YES
				// when true and NO when false, so exactly one starts checked. This option passes
				// click indices 0 and 1, while the options below start at 1.
				string optionItself = AddRadioTableOption("STARTSAMEAIRCRAFT", "YES", Dallatix.Core.DataModels.Setting.STARTSAMEAIRCRAFT, 0, "Yes, start each new flight with the same aircraft as my previous flight") +
				AddRadioTableOption("STARTSAMEAIRCRAFT", "NO", !Dallatix.Core.DataModels.Setting.STARTSAMEAIRCRAFT, 1, "No, just start off with the 'aircraft' field blank.");
				// OutputRadio wraps the two rows in one inner table so the pair fits in the single
				// control cell that NewOption builds.
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Number of log entries per page";
				string selectTable = string.Empty;

				// Produces OPTION elements 1 through 100, marking the one equal to
				// NUMBEROFENTRIESPERPAGE as selected. With a stored value of 25, only i = 24 gives
				// the selected option; a value outside 1..100 leaves none marked.
				for (int i = 0; i < 100; i++) {
					selectTable += AddOption((i + 1).ToString(), (i + 1).ToString(), (i + 1) == Dallatix.Core.DataModels.Setting.NUMBEROFENTRIESPERPAGE);
				}
				// Single-select, so onchange sends the select's name and its one chosen value to
				// settingView_Changed.
				selectTable = OutputSelect(selectTable, "NUMBEROFENTRIESPERPAGE", false);
				returnValue += NewOption(optionDescription, selectTable);

				// Closes the DIV and table opened at the start of Basic Entry Settings.
				returnValue += SetupSectionTableEnd();

				#endregion

				#region Options Section - Terminology Setup

				returnValue += SetupSectionTableStart("Terminology Setup", "TerminologySetup");

				/*OPTION*/
				optionDescription = "Use the term 'airplane' or 'aeroplane'?";
				// The value passed as GetSettingValue's second argument depends on
				// CountryCompileMode: exactly "FAA" gives "Airplane", and any other mode gives
				// "Aeroplane".
				string defaultTermAirplaneOrAeroplane = Dallatix.Core.DataModels.Setting.CountryCompileMode == "FAA" ? "Airplane" : "Aeroplane";
				// String.Equals is ordinal and case-sensitive, so only the exact text "Airplane"
				// checks the first radio. Any other result, including "airplane", checks the
				// second.
				var isAirplane = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_AIRPLANEORAEROPLANE", defaultTermAirplaneOrAeroplane).Equals("Airplane");

				// The radio VALUEs are YES and NO rather than the terms themselves; the index 1 or
				// 2 sent to settingView_Clicked tells the two apart.
				optionItself = AddRadioTableOption("TS_AIRPLANEORAEROPLANE", "YES", isAirplane, 1, "Use the term 'airplane'.");
				optionItself += AddRadioTableOption("TS_AIRPLANEORAEROPLANE", "NO", !isAirplane, 2, "Use the term 'aeroplane'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);


				/*OPTION*/
				optionDescription = "Use the spelling 'carburator' or 'carburettor'?";
				// Same FAA rule as the airplane option, choosing between "Carburator" and
				// "Carburettor" as the value given to GetSettingValue.
				string defaultSpellingCarburatorOrCarburettor = Dallatix.Core.DataModels.Setting.CountryCompileMode == "FAA" ? "Carburator" : "Carburettor";
				var isCarburator = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_CARBURATORORCARBURETTOR", defaultSpellingCarburatorOrCarburettor).Equals("Carburator");

				optionItself = AddRadioTableOption("TS_CARBURATORORCARBURETTOR", "YES", isCarburator, 1, "Use 'carburator'. This spelling is more common in the USA.");
				optionItself += AddRadioTableOption("TS_CARBURATORORCARBURETTOR", "NO", !isCarburator, 2, "Use 'carburettor'. This spelling is more common in the UK, Canada, South Africa, Australia, New Zealand, and elsewhere.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'constant speed propeller' or 'variable pitch propeller'?";
				// Unlike the two options above, the second argument here is a fixed string with no
				// country check; this pattern holds for the rest of the terminology options.
				var isConstantSpeedPropeller = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", "Constant Speed Propeller").Equals("Constant Speed Propeller");

				optionItself = AddRadioTableOption("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", "YES", isConstantSpeedPropeller, 1, "Use the term 'constant speed propeller'.");
				optionItself += AddRadioTableOption("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", "NO", !isConstantSpeedPropeller, 2, "Use the term 'variable pitch propeller'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'reciprocating engine' or 'piston engine'?";
				// The key text is read and reported exactly as written, so altering its spelling
				// here would read a different setting than the one the click handler reports.
				var isReciprocatingEngine = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_RECIPROCATINGENGINEORPISTONEGNGINE", "Reciprocating Engine").Equals("Reciprocating Engine");

				optionItself = AddRadioTableOption("TS_RECIPROCATINGENGINEORPISTONEGNGINE", "YES", isReciprocatingEngine, 1, "Use the term 'reciprocating engine'.");
				optionItself += AddRadioTableOption("TS_RECIPROCATINGENGINEORPISTONEGNGINE", "NO", !isReciprocatingEngine, 2, "Use the term 'piston engine'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'ballistic parachute' or 'integral parachute'?";
				// The key names the integral term first, but YES and index 1 still stand for
				// 'ballistic parachute', matching the default "Ballistic Parachute".
				var isBallisticParachute = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", "Ballistic Parachute").Equals("Ballistic Parachute");

				optionItself = AddRadioTableOption("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", "YES", isBallisticParachute, 1, "Use the term 'ballistic parachute'.");
				optionItself += AddRadioTableOption("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", "NO", !isBallisticParachute, 2, "Use the term 'integral parachute'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'glider' or 'sailplane'?";
				var isGlider = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_GLIDERORSAILPLANE", "Glider").Equals("Glider");

				optionItself = AddRadioTableOption("TS_GLIDERORSAILPLANE", "YES", isGlider, 1, "Use the term 'glider'.");
				optionItself += AddRadioTableOption("TS_GLIDERORSAILPLANE", "NO", !isGlider, 2, "Use the term 'sailplane'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'corporate' or 'business' when referring to, for example, corporate/business jets?";
				var isCorporate = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_CORPORATEORBUSINESS", "Corporate").Equals("Corporate");

				optionItself = AddRadioTableOption("TS_CORPORATEORBUSINESS", "YES", isCorporate, 1, "Use the term 'corporate'.");
				optionItself += AddRadioTableOption("TS_CORPORATEORBUSINESS", "NO", !isCorporate, 2, "Use the term 'business'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'airship' or 'dirigible' when referring to rigid, semi-rigid, and blimp type lighter than air airships/dirigibles?";
				// This key covers all lighter-than-air craft, while
				// TS_AIRSHIPORDIRIGIBLEORZEPPELIN below is asked separately for rigid and
				// semi-rigid ones.
				var isAirshipForDirigible = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_AIRSHIPORDIRIGIBLE", "Airship").Equals("Airship");

				optionItself = AddRadioTableOption("TS_AIRSHIPORDIRIGIBLE", "YES", isAirshipForDirigible, 1, "Use the term 'airship' in such situations.");
				optionItself += AddRadioTableOption("TS_AIRSHIPORDIRIGIBLE", "NO", !isAirshipForDirigible, 2, "Use the term 'dirigible' in such situations.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'airship', 'dirigible', or 'zeppelin' when referring to rigid and semi-rigid airships/dirigibles/zeppilins?";
				// A three-way choice: each radio is checked by its own exact match, so a stored
				// value that is none of Airship, Dirigible or Zeppelin leaves all three unchecked.
				var airshipForDirigibleForZeppelin = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "Airship");
				var isAirship = airshipForDirigibleForZeppelin.Equals("Airship");
				var isDirigible = airshipForDirigibleForZeppelin.Equals("Dirigible");
				var isZeppelin = airshipForDirigibleForZeppelin.Equals("Zeppelin");

				// Options 2 and 3 both carry VALUE "NO", so only the index 1, 2 or 3 passed to
				// settingView_Clicked identifies which was chosen; the same holds for every
				// multi-way option below.
				optionItself = AddRadioTableOption("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "YES", isAirship, 1, "Use the term 'airship' in such situations.");
				optionItself += AddRadioTableOption("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "NO", isDirigible, 2, "Use the term 'dirigible' in such situations.");
				optionItself += AddRadioTableOption("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "NO", isZeppelin, 3, "Use the term 'zeppelin' in such situations.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'blimp' or 'dirigible' when referring to non-rigid blimps?";
				var isBlimpForDirigible = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_BLIMPORDIRIGIBLE", "Blimp").Equals("Blimp");

				optionItself = AddRadioTableOption("TS_BLIMPORDIRIGIBLE", "YES", isBlimpForDirigible, 1, "Use the term 'blimp'.");
				optionItself += AddRadioTableOption("TS_BLIMPORDIRIGIBLE", "NO", !isBlimpForDirigible, 2, "Use the term 'dirigible'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the term 'EMS', 'ambulance', or 'air ambulance' for airborne EMS/Ambulance?";
				// Matching needs "Air ambulance" with a lower-case a, so a stored "Air Ambulance"
				// would check none of the three.
				var emsForAmbulanceForAirAmbulance = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_EMSORAMBULANCEORAIRAMBULANCE", "EMS");
				var isEms = emsForAmbulanceForAirAmbulance.Equals("EMS");
				var isAmbulance = emsForAmbulanceForAirAmbulance.Equals("Ambulance");
				var isAirAmbulance = emsForAmbulanceForAirAmbulance.Equals("Air ambulance");

				optionItself = AddRadioTableOption("TS_EMSORAMBULANCEORAIRAMBULANCE", "YES", isEms, 1, "Use the term 'EMS'.");
				optionItself += AddRadioTableOption("TS_EMSORAMBULANCEORAIRAMBULANCE", "NO", isAmbulance, 2, "Use the term 'ambulance'.");
				optionItself += AddRadioTableOption("TS_EMSORAMBULANCEORAIRAMBULANCE", "NO", isAirAmbulance, 3, "Use the term 'air ambulance'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "How to refer to referring to object carrying aircraft operations?";
				// Five candidate terms are stored under the key TS_CARGOORFREIGHT, and the default
				// "Cargo" checks the first radio. The matched values are capitalised as written
				// here, while the labels shown are lower-case.
				var cargoForFreightForAirFreightForAirCargoForFreighterForFreighter = Dallatix.Core.DataModels.Setting.GetSettingValue("TS_CARGOORFREIGHT", "Cargo");
				var isCargo = cargoForFreightForAirFreightForAirCargoForFreighterForFreighter.Equals("Cargo");
				var isAirFreight = cargoForFreightForAirFreightForAirCargoForFreighterForFreighter.Equals("Air freight");
				var isAirCargo = cargoForFreightForAirFreightForAirCargoForFreighterForFreighter.Equals("Air cargo");
				var isFreight = cargoForFreightForAirFreightForAirCargoForFreighterForFreighter.Equals("Freight");
				var isFreighter = cargoForFreightForAirFreightForAirCargoForFreighterForFreighter.Equals("Freighter");

				optionItself = AddRadioTableOption("TS_CARGOORFREIGHT", "YES", isCargo, 1, "Use the term 'cargo'.");
				optionItself += AddRadioTableOption("TS_CARGOORFREIGHT", "NO", isAirFreight, 2, "Use the term 'air freight'.");
				optionItself += AddRadioTableOption("TS_CARGOORFREIGHT", "NO", isAirCargo, 3, "Use the term 'air cargo'.");
				optionItself += AddRadioTableOption("TS_CARGOORFREIGHT", "NO", isFreight, 4, "Use the term 'freight'.");
				optionItself += AddRadioTableOption("TS_CARGOORFREIGHT", "NO", isFreighter, 5, "Use the term 'freighter'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				returnValue += SetupSectionTableEnd();

				#endregion

				#region Options Section - Times and Dates

				returnValue += SetupSectionTableStart("Times and Dates", "TimesAndDates");

				/*OPTION*/
				optionDescription = "How should 'one hour and twenty four minutes', 'thirty minutes', and 'one minute' (of flight time, for example) be displayed?";
				// FLIGHTTIME_FORMAT is compared as a number, and each radio's index equals the
				// format number that checks it. For example, a stored 3 checks the '1.4, 0.5, and
				// 0.1' row and sends index 3 on click; a number outside 1..7 checks none.
				optionItself = AddRadioTableOption("FLIGHTTIME_FORMAT", "YES", Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT == 1, 1, "1:24, 0:30, and 0:01") +
				AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT == 2, 2, "1:24, :30, and :01") +
				AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT == 3, 3, "1.4, 0.5, and 0.1") +
				AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT == 4, 4, "1.4, .5, and .1") +
				AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT == 5, 5, "1.40, 0.50, and 0.01") +
				AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT == 6, 6, "1.40, .50, and .01") +
				AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT == 7, 7, "84, 30, and 1 (minutes)");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "How should Coordinated Universal Time (Zulu, GMT) be abbreviated?";
				// Stored as the abbreviation itself, and the default "UTC" checks the first radio.
				var utcForZForGmt = Dallatix.Core.DataModels.Setting.GetSettingValue("UTCFORMAT", "UTC");
				var isUtc = utcForZForGmt.Equals("UTC");
				var isZ = utcForZForGmt.Equals("Z");
				var isGmt = utcForZForGmt.Equals("GMT");

				optionItself = AddRadioTableOption("UTCFORMAT", "YES", isUtc, 1, "UTC");
				optionItself += AddRadioTableOption("UTCFORMAT", "NO", isZ, 2, "Z");
				optionItself += AddRadioTableOption("UTCFORMAT", "NO", isGmt, 3, "GMT");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Time 'Minutes' Granularity";
				// Granularity is stored as the text "1", "5", "10" or "15", but the click index is
				// the radio's position. Clicking '15 Minutes' therefore sends index 4, not 15.
				var minutesForFive = Dallatix.Core.DataModels.Setting.GetSettingValue("MINUTEGRANULARITY", "1");
				var one = minutesForFive.Equals("1");
				var five = minutesForFive.Equals("5");
				var ten = minutesForFive.Equals("10");
				var fifteen = minutesForFive.Equals("15");

				optionItself = AddRadioTableOption("MINUTEGRANULARITY", "YES", one, 1, "1 Minute (:01, :01, :02, 03...)");
				optionItself += AddRadioTableOption("MINUTEGRANULARITY", "NO", five, 2, "5 Minutes (:00, :05, :10, :15...)");
				optionItself += AddRadioTableOption("MINUTEGRANULARITY", "NO", ten, 3, "10 Minutes (:00, :10, :20, :30...)");
				optionItself += AddRadioTableOption("MINUTEGRANULARITY", "NO", fifteen, 4, "15 Minutes (:00, :15, :30, :45...)");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				selectTable = string.Empty;
				optionDescription = "Assume time of day values are:";
				// The empty string is both the value passed as the default and a real choice: it
				// checks 'Don't make any assumptions'. "UTC" and "LOCAL" check the other two.
				string timetypeassume = Dallatix.Core.DataModels.Setting.GetSettingValue("TIMETYPEASSUME", "");
				var nothing = timetypeassume.Equals("");
				var utc = timetypeassume.Equals("UTC");
				var local = timetypeassume.Equals("LOCAL");

				optionItself = AddRadioTableOption("TIMETYPEASSUME", "YES", nothing, 1, "Don't make any assumptions - I will enter this as needed each time");
				optionItself += AddRadioTableOption("TIMETYPEASSUME", "NO", utc, 2, "Z (GMT, UTC) values");
				optionItself += AddRadioTableOption("TIMETYPEASSUME", "NO", local, 3, "LOCAL values");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				returnValue += SetupSectionTableEnd();

				#endregion

				#region Options Section - Airline Options

				returnValue += SetupSectionTableStart("Airline Options", "AirlineOptions");

				/*OPTION*/
				optionDescription = "Display a column for (Airline) Flight Number (ie UA800, BA001, etc)?";
				// Same boolean YES/NO pattern as STARTSAMEAIRCRAFT, but with indices 1 and 2.
				optionItself = AddRadioTableOption("RECORDAIRLINEFLIGHTNUMBER", "YES", Dallatix.Core.DataModels.Setting.RECORDAIRLINEFLIGHTNUMBER, 1, "Yes, I want to record my (airline) flight numbers.") +
				AddRadioTableOption("RECORDAIRLINEFLIGHTNUMBER", "NO", !Dallatix.Core.DataModels.Setting.RECORDAIRLINEFLIGHTNUMBER, 2, "No, thanks.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Auto-remember routing data for given flight numbers? (Only applies if (Airline) Flight Number column is displayed)";
				// Three stored codes, YES, NOTFORRETURNORCOPYFLIGHT and NO, each checking its
				// radio by exact match in that order.
				var yesOrNotForreturnOrCopyFlight = Dallatix.Core.DataModels.Setting.GetSettingValue("REMEMBERAIRLINEFLIGHTROUTE", "YES");
				var isYes = yesOrNotForreturnOrCopyFlight.Equals("YES");
				var isNotforReturnorCopy = yesOrNotForreturnOrCopyFlight.Equals("NOTFORRETURNORCOPYFLIGHT");
				var isNo = yesOrNotForreturnOrCopyFlight.Equals("NO");

				optionItself = AddRadioTableOption("REMEMBERAIRLINEFLIGHTROUTE", "YES", isYes, 1, "Yes, Dallatix should try to remember which flight numbers are associated with which routes (can be over-ridden).");
				optionItself += AddRadioTableOption("REMEMBERAIRLINEFLIGHTROUTE", "NO", isNotforReturnorCopy, 2, "Dallatix should try to remember which flight numbers are associated with which routes, but it will NOT overwrite routes in flights created using 'Create a new flight as a copy of this flight' or 'Create a return flight' features.");
				optionItself += AddRadioTableOption("REMEMBERAIRLINEFLIGHTROUTE", "NO", isNo, 3, "No thanks - I'll enter this manually each time.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Record (Airline, etc.) Duty Times?";
				// Here each radio's VALUE is the stored code itself (YES, TIMEONLY, NO), read from
				// the RECORDDUTYTIME property instead of through GetSettingValue.
				optionItself = AddRadioTableOption("RECORDDUTYTIME", "YES", Dallatix.Core.DataModels.Setting.RECORDDUTYTIME.Equals("YES"), 1, "Yes, I want to record my DUTY times by entering the time (of day) I start my duty and and the time (of day) I finish my duty and have Dallatix compute the difference.") +
				AddRadioTableOption("RECORDDUTYTIME", "TIMEONLY", Dallatix.Core.DataModels.Setting.RECORDDUTYTIME.Equals("TIMEONLY"), 2, "Yes, I want to record my DUTY times, but I want to do it simply by entering the DUTY time duration for a given flight.") +
				AddRadioTableOption("RECORDDUTYTIME", "NO", Dallatix.Core.DataModels.Setting.RECORDDUTYTIME.Equals("NO"), 3, "No, I do not wish to record DUTY times.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Use the following preference order for quick fill of logbook times";
				// The stored code is a three-letter order whose letters follow the label order.
				// For example, "BDT" checks 'Block -> Duty -> Departure/Arrival' at index 4, and
				// the default "TBD" checks the first radio.
				string SFDPREFERENCEORDER = Dallatix.Core.DataModels.Setting.GetSettingValue("SFDPREFERENCEORDER", "TBD");
				var TBD = SFDPREFERENCEORDER.Equals("TBD");
				var TDB = SFDPREFERENCEORDER.Equals("TDB");
				var BTD = SFDPREFERENCEORDER.Equals("BTD");
				var BDT = SFDPREFERENCEORDER.Equals("BDT");
				var DTB = SFDPREFERENCEORDER.Equals("DTB");
				var DBT = SFDPREFERENCEORDER.Equals("DBT");

				optionItself = AddRadioTableOption("SFDPREFERENCEORDER", "YES", TBD, 1, "Departure/Arrival -> Block -> Duty");
				optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", TDB, 2, "Departure/Arrival -> Duty -> Block");
				optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", BTD, 3, "Block -> Departure/Arrival -> Duty");
				optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", BDT, 4, "Block -> Duty -> Departure/Arrival");
				optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", DTB, 5, "Duty -> Departure/Arrival -> Block");
				optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", DBT, 6, "Duty -> Block -> Departure/Arrival");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				/*OPTION*/
				optionDescription = "Show a logbook field for aircraft Airline, Operator, or Company?";
				// An empty stored value means the field is hidden. The default "Airline" shows the
				// field under that name.
				var AIRLINEFIELDNAME = Dallatix.Core.DataModels.Setting.GetSettingValue("AIRLINEFIELDNAME", "Airline");
				var empty = AIRLINEFIELDNAME.Equals("");
				var Airline = AIRLINEFIELDNAME.Equals("Airline");
				var Operator = AIRLINEFIELDNAME.Equals("Operator");
				var Company = AIRLINEFIELDNAME.Equals("Company");

				optionItself = AddRadioTableOption("AIRLINEFIELDNAME", "YES", empty, 1, "No, don't show this field.");
				optionItself += AddRadioTableOption("AIRLINEFIELDNAME", "NO", Airline, 2, "Yes, show this field and call it 'Airline'.");
				optionItself += AddRadioTableOption("AIRLINEFIELDNAME", "NO", Operator, 3, "Yes, show this field and call it 'Operator'.");
				optionItself += AddRadioTableOption("AIRLINEFIELDNAME", "NO", Company, 4, "Yes, show this field and call it 'Company'.");
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				returnValue += SetupSectionTableEnd();

				#endregion

				// This section sits outside any #region, but it still needs the same start and end
				// pairing as the others.
				returnValue += SetupSectionTableStart("DallatixWeb", "DallatixWeb");

				/*OPTION*/
				optionDescription = "Automatic Synchronization";

				optionItself = string.Empty;
				// Checkboxes rather than radios, so synchronizing at startup and at shutdown can
				// each be on or off on its own.
				optionItself += AddCheckbox("WEB_SYNCHSTARTUP", Dallatix.Core.DataModels.Setting.WEB_SYNCHSTARTUP, "Synchronize with DallatixWeb at startup");
				optionItself += AddCheckbox("WEB_SYNCHSHUTDOWN", Dallatix.Core.DataModels.Setting.WEB_SYNCHSHUTDOWN, "Synchronize with DallatixWeb at shutdown");

				// OutputRadio only wraps rows in a table, so it serves checkbox rows as well as
				// radio rows.
				optionItself = OutputRadio(optionItself);
				returnValue += NewOption(optionDescription, optionItself);

				returnValue += SetupSectionTableEnd();

				#region Options Section - Logbook Cover / Owner Information

				// This is already a complete TR/TD row. Passed to NewOption with an empty
				// description, it ends up nested inside NewOption's own spanning cell.
				string DisclaimerAboutLogbookCoverInformation = "<TR VALIGN=TOP><TD BGCOLOR=\"#FFFFFF\" COLSPAN=\"2\">" +
				"<p style=\"font-family:Verdana,Arial;font-size:12px;\">It is not possible for you to directly change the owner/user information (name, address, email, etc.) as it appears on the logbook cover and elsewhere in the software.  This is because this information is connected to the security mechanisms of the software itself.  However, our team will be happy to update your information based on a reasonable and clearly explained request. </p> " +
				"<p style=\"font-family:Verdana,Arial;font-size:12px;\">To update the information presented on this logbook cover, please write us a note via our helpdesk that CLEARLY and UNAMBIGUOUSLY tells us which information you want changed and what you want it changed to along with a brief explanation of why this update is requested.  Our team processes such requests in the normal work flow and then the updated information becomes available in Dallatix itself shortly thereafter. </p>" +
				"<p style=\"font-family:Verdana,Arial;font-size:12px;\">Our helpdesk can be reached at <A HREF=settingsPage.html?ACTION=HELPDESK>http://www.raldavia-soft.com/helpdesk</A>." +
				"</p>" + "</TD></TR>";

				returnValue += SetupSectionTableStart("Logbook Cover / Owner Information", "LogbookCoverOwnerInformation");
				// The empty description selects NewOption's single-cell COLSPAN=2 layout, so the
				// disclaimer spans the section's full width.
				returnValue += NewOption("", DisclaimerAboutLogbookCoverInformation);
				returnValue += SetupSectionTableEnd();
				#endregion

				// The finished page holds the logo, the intro and six collapsible sections, each
				// header followed by its hidden DIV.
				return returnValue;
			}
		}

		/// <summary>
		/// Returns the clickable header table followed by the opening of the hidden DIV and its
		/// option table, so every call needs one matching SetupSectionTableEnd. pDivId is written
		/// both as the DIV ID and into the header's togglevisibility call, which keeps the two in
		/// step.
		/// </summary>
		private static string SetupSectionTableStart(string pSectionDisplayName, string pDivId)
		{
			string returnMe = string.Empty;
			returnMe += NewSettingSection(pSectionDisplayName, pDivId);
			// With display:none, every section's options start out hidden and only its header
			// shows.
			returnMe += "<DIV style=\"display:none\" ID=\"" + pDivId + "\">" + Environment.NewLine + Environment.NewLine + "<TABLE CELLPADDING=8 CELLSPACING=1 WIDTH=\"100%\" bgcolor=\"#EEEEEE\">";
			return returnMe;
		}

		/// <summary>
		/// Closes only the TABLE and DIV that SetupSectionTableStart left open.
		/// </summary>
		private static string SetupSectionTableEnd()
		{
			string returnMe = string.Empty;
			returnMe += Environment.NewLine + "</TABLE></DIV>" + Environment.NewLine + Environment.NewLine;
			return returnMe;
		}

		/// <summary>
		/// The header is a separate one-row table placed before the hidden DIV, so it stays visible
		/// while the DIV is hidden. Display name and id are inserted as given.
		/// </summary>
		private static string NewSettingSection(string pSectionDisplayName, string pDivId)
		{
			string returnMe = string.Empty;
			returnMe += "<TABLE CELLPADDING=8 CELLSPACING=1 WIDTH=\"100%\" bgcolor=\"#EEEEEE\"><TR style=\"background-color: #1A3366; color: #ffffff; font-family: Segoe UI,Helvetica; text-align: left; font-weight: bold; font-size: 14px; line-height: 20px; cursor: pointer;\"> <TD style=\"text-align:left;cursor:pointer;font-family: Arial, Helvetica, sans-serif;font-size:11pt;font-style:normal;font-weight:bold;color:#ffffff;\" onclick=\"togglevisibility('" + pDivId + "');\">" + pSectionDisplayName + "</TD></TR></TABLE>" + Environment.NewLine;
			return returnMe;
		}

		/// <summary>
		/// Builds one table row with the radio in the first cell and the label in the second. NAME
		/// is pOptionName, so all radios of one option form a single group in which checking one
		/// unchecks the rest. pIndex goes into the onclick as a quoted string, e.g.
		/// settingView_Clicked('UTCFORMAT', '2') for the Z radio.
		/// </summary>
		private static string AddRadioTableOption(string pOptionName, string pOptionValue, bool pIsSelected, int pIndex, string pTextToGoWith)
		{
			string returnMe = string.Empty;

			returnMe += "<TR><TD>";
			returnMe += "<INPUT TYPE=\"RADIO\" NAME=\"" + pOptionName + "\" ID=\"" + pOptionName + "\" VALUE=\"" + pOptionValue + "\"";

			// Only the radio whose stored value matched gets the CHECKED attribute, which sets its
			// starting state.
			if (pIsSelected) {
				returnMe += " SELECTED CHECKED ";
			}

			returnMe += " onclick=\"settingView_Clicked('" + pOptionName + "', '" + pIndex.ToString() + "');\"></TD><TD><FONT FACE=\"Verdana, Arial\" SIZE=\"-1\" COLOR=\"#000000\">" + pTextToGoWith + "</FONT></TD></TR>" + Environment.NewLine;

			return returnMe;
		}

		/// <summary>
		/// Builds one settings row. A description that is empty or only whitespace after Trim gives
		/// a single white cell spanning both columns. Otherwise the row has a grey description cell
		/// at 30% width and a white control cell at 70%.
		/// </summary>
		private static string NewOption(string optionDescription, string optionItself)
		{
			string returnValue = "";

			returnValue += Environment.NewLine + Environment.NewLine;
			returnValue += "<TR VALIGN=\"TOP\">";

			// Trim lets a description of only spaces count as empty too.
			if (optionDescription.Trim().Equals(string.Empty)) {
				returnValue += "<TD BGCOLOR=\"#FFFFFF\" COLSPAN=\"2\">" + optionItself + "</TD>";
			} else {
				returnValue += "<TD VALIGN=\"TOP\" BGCOLOR=\"#CCCCCC\" WIDTH=\"30%\"><FONT FACE=\"Verdana,Arial\" SIZE=\"-1\" COLOR=\"#000000\">" + optionDescription + "</FONT></TD>";
				returnValue += "<TD BGCOLOR=\"#FFFFFF\" WIDTH=\"70%\">" + optionItself + "</TD>";
			}

			returnValue += "</TR>";
			return returnValue;
		}

		/// <summary>
		/// Wraps already-built TR rows in a CELLPADDING=1 table so they can sit inside a single
		/// cell made by NewOption.
		/// </summary>
		private static string OutputRadio(string pText)
		{
			string returnMe = string.Empty;
			returnMe += Environment.NewLine;
			returnMe += "<TABLE CELLPADDING=1>" + Environment.NewLine + pText + Environment.NewLine + "</TABLE>";
			return returnMe;
		}

		/// <summary>
		/// Builds one OPTION element with its VALUE written without quotes; the only caller here
		/// passes the plain numbers 1..100 as both text and value.
		/// </summary>
		private static string AddOption(string pText, string pValue, bool pIsSelected)
		{
			string returnMe = string.Empty;
			returnMe += "<OPTION VALUE=" + pValue;

			if (pIsSelected) {
				returnMe += " SELECTED CHECKED ";
			}

			returnMe += ">" + pText + "</OPTION>" + Environment.NewLine;

			return returnMe;
		}

		/// <summary>
		/// pName becomes both the select's ID and its NAME, so onchange sends the setting key and
		/// the chosen value, e.g. settingView_Changed('NUMBEROFENTRIESPERPAGE', '25').
		/// </summary>
		private static string OutputSelect(string selectTable, string pName, bool pIsMultiselect)
		{
			string returnMe = string.Empty;
			returnMe += "<SELECT ID=" + pName + " NAME=" + pName;

			// No shown caller passes true, so the entries-per-page select allows a single choice.
			if (pIsMultiselect) {
				returnMe += " MULTI MULTISELECT MULTIPLE";
			}

			returnMe += " onchange=\"settingView_Changed(this.name, this.value);\">" + Environment.NewLine + selectTable + Environment.NewLine + "</SELECT>";
			return returnMe;
		}

		/// <summary>
		/// Builds a checkbox row in the same two-cell layout as the radio rows, delegating the
		/// input element to HtmlCheckbox.
		/// </summary>
		private static string AddCheckbox(string pOptionName, bool pIsChecked, string pTextToGoWith)
		{
			string returnMe = string.Empty;

			returnMe += "<TR><TD>";
			returnMe += HtmlCheckbox(pOptionName, pIsChecked);
			returnMe += "</TD><TD><FONT FACE=Verdana,Arial SIZE=-1 COLOR=#000000>" + pTextToGoWith + "</TD></TR>" + Environment.NewLine;

			return returnMe;
		}

		/// <summary>
		/// The ID carries the setting key, while NAME carries TRUE or FALSE to mirror the starting
		/// state. Every checkbox sends index '1' on click, so the handler tells checkboxes apart
		/// only by key, e.g. settingView_Clicked('WEB_SYNCHSTARTUP', '1').
		/// </summary>
		private static string HtmlCheckbox(string pOptionName, bool pIsChecked)
		{
			string returnMe = string.Empty;

			returnMe += "<INPUT TYPE=CHECKBOX ID=" + pOptionName;

			if (pIsChecked) {
				returnMe += " NAME=TRUE CHECKED ";
			} else {
				returnMe += " NAME=FALSE";
			}

			returnMe += " onclick=\"settingView_Clicked('" + pOptionName + "', '1');\">";
			return returnMe;
		}

		/// <summary>
		/// Returns a script block that calls the page function tpfReorder when the browser parses
		/// it; the HTML comment markers hide the script text from browsers that don't run scripts.
		/// </summary>
		private static string OnPageLoadJS {
			get {
				return "<script language=javascript>" + Environment.NewLine + "<!--" + Environment.NewLine + "tpfReorder();" + Environment.NewLine + "//-->" + Environment.NewLine + "</script>";
			}
		}
	}
}
