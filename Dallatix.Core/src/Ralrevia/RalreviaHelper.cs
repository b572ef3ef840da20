/*
 * Reads named items from the RALREVIA database through CSDatabase and turns them into values the
 * program can use. Text constants come back as strings, images and binary blobs are written out as
 * files and come back as paths, and airline or manufacturer names are mapped to logo image paths.
 * Each single-name lookup normalizes its key and goes through Memoized. Memoized caches the result
 * per key, empty string included, in one of four dictionaries shared under mLock, until
 * ResetMemoization swaps them for new ones. In TEXTCONST and IMAGES, a row for the current test id
 * wins over a row with TESTID 0 or NULL. Report prefix lookups query afresh on each call, while
 * flags and logos build image names and hand them to Images.ForName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dallatix.Core.DataModels;
using Newtonsoft.Json;
using Vici.CoolStorage;

namespace Dallatix.Core.Ralrevia
{
	/// <summary>
	/// Read side of the RALREVIA content store that RalreviaUpdateHelper fills from updates: text
	/// constants (TEXTCONST), images (IMAGES), binary data (BINARYDATA), airline company logos
	/// (AIRLINECOMPANYLOGOS) and flags. Images and binary data are written once into the
	/// application's Ralrevia folders and handed out as file paths; a missing item gives "".
	/// Lookups are memoized until ResetMemoization.
	/// </summary>
	public static class RalreviaHelper
	{
		/// <summary>
		/// Guards the four cache dictionaries. It is held only while reading from or storing into a
		/// dictionary, never while a query runs.
		/// </summary>
		private static readonly object mLock = new object();
		/// <summary>
		/// Caches keyed by trimmed, uppercased name, except logo base names, which use the
		/// normalized name. The value is the loaded result, with "" standing for not found, so a
		/// miss is remembered and not queried again.
		/// </summary>
		private static Dictionary<string, string> mTextConstants = new Dictionary<string, string>();
		private static Dictionary<string, string> mImagePaths = new Dictionary<string, string>();
		private static Dictionary<string, string> mBinaryDataPaths = new Dictionary<string, string>();
		private static Dictionary<string, string> mLogoBaseNames = new Dictionary<string, string>();

		public static void ResetMemoization()
		{
			lock (mLock)
			{
				// New dictionaries are assigned instead of clearing the old ones. A Memoized call
				// already in flight holds the old dictionary and stores its result there, so that
				// result does not land in the fresh cache.
				mTextConstants = new Dictionary<string, string>();
				mImagePaths = new Dictionary<string, string>();
				mBinaryDataPaths = new Dictionary<string, string>();
				mLogoBaseNames = new Dictionary<string, string>();
			}
			Country.ResetMemorization();
		}

		private static int CurrentTestId()
		{
			// Any exception while reading Setting.RalreviaTestId gives 0. The queries then match
			// only rows whose TESTID is 0 or NULL.
			try { return Setting.RalreviaTestId; } catch (Exception) { return 0; }
		}

		/// <summary>
		/// Returns the cached value for pKey, or runs pLoad and caches what it returns. The lock is
		/// released while pLoad runs, so two threads missing the same key may both load it; the
		/// later store overwrites the earlier one.
		/// </summary>
		private static string Memoized(Dictionary<string, string> pCache, string pKey, Func<string> pLoad)
		{
			lock (mLock)
			{
				if (pCache.TryGetValue(pKey, out string value)) return value;
			}
			string loaded = string.Empty;
			try
			{
				// pLoad runs only when the RALREVIA database exists. A missing database, a null
				// result, or an exception (logged through DLogger) all cache "" for the key. So a
				// lookup made before the database exists keeps returning "" until
				// ResetMemoization.
				if (DataManager.ExistsRalreviaDb) loaded = pLoad() ?? string.Empty;
			}
			catch (Exception ex)
			{
				CommonLibrary.Logging.DLogger.WriteLog(ex);
			}
			lock (mLock)
			{
				pCache[pKey] = loaded;
			}
			return loaded;
		}

		/// <summary>Writes pData to pFolder/pFileName unless an identical file is there, and returns its path.</summary>
		private static string WriteFile(string pFolder, string pFileName, byte[] pData)
		{
			// Null or empty data, or no folder configured, gives "", so callers see the item as
			// missing and nothing is written.
			if (pData == null || pData.Length == 0 || string.IsNullOrEmpty(pFolder)) return string.Empty;
			Directory.CreateDirectory(pFolder);
			// Path.GetFileName keeps only the last segment of pFileName, so a stored name such as
			// sub\logo.png is written as logo.png directly in pFolder.
			string path = Path.Combine(pFolder, Path.GetFileName(pFileName));
			// An existing file is judged only by its length. A 2048-byte file is left untouched
			// when pData is also 2048 bytes, and a file of any other length is overwritten. This
			// keeps repeated lookups of the same item from rewriting its file.
			if (!File.Exists(path) || new FileInfo(path).Length != pData.Length) File.WriteAllBytes(path, pData);
			return path;
		}

		/// <summary>
		/// The text constant holding the address of a page (the wizard pages are named this way).
		/// </summary>
		public static string GetTextConstantUrl(string pConstantName)
		{
			// The value is trimmed, and a missing constant gives "" because that is the default
			// passed.
			return TextConstants.GetTextConstByName(pConstantName, string.Empty).Trim();
		}

		/// <summary>All text constants whose name starts with pPrefix, keyed by the rest of the name.</summary>
		private static Dictionary<string, string> GetTextConstantsByPrefix(string pPrefix)
		{
			// Not memoized: each call queries TEXTCONST again. A missing database gives an empty
			// dictionary.
			var result = new Dictionary<string, string>();
			if (!DataManager.ExistsRalreviaDb) return result;
			// Rows are sorted by TESTID ascending, with NULL counted as 0, so the shared rows are
			// stored first and a row for the current test then overwrites the shared row of the
			// same name. Example: with test id 5, RPTT_LOGBOOK stored as "A" for TESTID 0 and as
			// "B" for TESTID 5 yields ["LOGBOOK"] = "B".
			var rows = CSDatabase.Context["RALREVIA"].RunQuery<RalreviaUpdateHelper.RalreviaTextConstant>(
				"SELECT ID, CONSTNAME, CONSTVALUE, GROUPID, TESTID, LASTMOD FROM TEXTCONST WHERE CONSTNAME LIKE @Prefix AND (TESTID=@TestId OR TESTID=0 OR TESTID IS NULL) ORDER BY IFNULL(TESTID,0)",
				"@Prefix", pPrefix + "%", "@TestId", CurrentTestId());
			foreach (var row in rows)
			{
				// In LIKE, '_' matches any one character, so "RPTT_%" also matches a name such as
				// RPTTXLOGBOOK; the StartsWith check drops those. The key keeps the case stored in
				// the row, and a null value becomes "".
				if (row.CONSTNAME != null && row.CONSTNAME.StartsWith(pPrefix, StringComparison.OrdinalIgnoreCase))
					result[row.CONSTNAME.Substring(pPrefix.Length)] = row.CONSTVALUE ?? string.Empty;
			}
			return result;
		}

		/// <summary>All images whose name starts with pPrefix, keyed by the rest of the name, as file URLs.</summary>
		private static Dictionary<string, string> GetImageUrlsByPrefix(string pPrefix)
		{
			var result = new Dictionary<string, string>();
			if (!DataManager.ExistsRalreviaDb) return result;
			// Lists only names that have a non-null BINIMAGE for this test or for the shared rows.
			// Each name is then loaded through Images.ForName, which has its own per-name cache,
			// so a repeated call does not rewrite the files.
			var names = CSDatabase.Context["RALREVIA"].GetScalarList<string>(
				"SELECT IMAGENAME FROM IMAGES WHERE IMAGENAME LIKE @Prefix AND (TESTID=@TestId OR TESTID=0 OR TESTID IS NULL) AND BINIMAGE IS NOT NULL",
				"@Prefix", pPrefix + "%", "@TestId", CurrentTestId());
			foreach (string name in names)
			{
				string path = Images.ForName(name);
				// Names whose image cannot be written out, where ForName gives "", are left out.
				// The key is the rest of the name as stored, and the value is the path turned into
				// a file URL by ToFileUrl.
				if (path != string.Empty) result[name.Substring(pPrefix.Length)] = path.ToFileUrl();
			}
			return result;
		}

		/// <summary>
		/// Lookups of single constants by name. Each property below reads the constant spelled like
		/// the property itself.
		/// </summary>
		public static class TextConstants
		{
			/// <summary>The value of the TEXTCONST row named pName (the current test's row before the shared one), or pDefault.</summary>
			public static string GetTextConstByName(string pName, string pDefault)
			{
				// Trimming and uppercasing make " sync_now_message" and "SYNC_NOW_MESSAGE" share
				// one cache entry and one query. The query compares the key against
				// upper(CONSTNAME).
				string key = (pName ?? string.Empty).Trim().ToUpperInvariant();
				if (key == string.Empty) return pDefault;
				string value = Memoized(mTextConstants, key, () =>
				{
					// Sorting TESTID descending, with NULL counted as 0, puts the current test's
					// row first when the test id is above 0. With test id 5, the TESTID 5 row
					// comes before the TESTID 0 row and rows[0] takes it.
					var rows = CSDatabase.Context["RALREVIA"].RunQuery<RalreviaUpdateHelper.RalreviaTextConstant>(
						"SELECT ID, CONSTNAME, CONSTVALUE, GROUPID, TESTID, LASTMOD FROM TEXTCONST WHERE upper(CONSTNAME)=@Name AND (TESTID=@TestId OR TESTID=0 OR TESTID IS NULL) ORDER BY IFNULL(TESTID,0) DESC",
						"@Name", key, "@TestId", CurrentTestId());
					return rows.Length > 0 ? rows[0].CONSTVALUE : string.Empty;
				});
				// A stored empty value and a missing row look the same here: both give pDefault.
				// Example: GetTextConstByName("GZ_ERROR_TEXT", "none") returns "none" when that
				// row holds "".
				return value == string.Empty ? pDefault : value;
			}

			/// <summary>
			/// Each property passes its own name through nameof, so renaming a property changes
			/// which row it reads. All of them default to "".
			/// </summary>
			public static string AAN_M_BATCHREGISTRATIONSINPUT_TOP { get { return GetTextConstByName(nameof(AAN_M_BATCHREGISTRATIONSINPUT_TOP), string.Empty); } }
			public static string AAN_M_OPERATORSEARCH_NOTFOUND { get { return GetTextConstByName(nameof(AAN_M_OPERATORSEARCH_NOTFOUND), string.Empty); } }
			public static string AAN_M_OPERATORSEARCH_TOP_SELECTMULTIPLE { get { return GetTextConstByName(nameof(AAN_M_OPERATORSEARCH_TOP_SELECTMULTIPLE), string.Empty); } }
			public static string AAN_M_OPERATORSEARCH_TOP_SELECTSINGLE { get { return GetTextConstByName(nameof(AAN_M_OPERATORSEARCH_TOP_SELECTSINGLE), string.Empty); } }
			public static string ADD_LIST_ENTRY_TITLE { get { return GetTextConstByName(nameof(ADD_LIST_ENTRY_TITLE), string.Empty); } }
			public static string AIRCRAFT_CHARACTERISTICS_PROBLEMS { get { return GetTextConstByName(nameof(AIRCRAFT_CHARACTERISTICS_PROBLEMS), string.Empty); } }
			public static string AIRCRAFT_ISSUE_DETECTION_BUTTON { get { return GetTextConstByName(nameof(AIRCRAFT_ISSUE_DETECTION_BUTTON), string.Empty); } }
			public static string AIRCRAFT_ISSUE_DETECTION_MESSAGE_FOUND { get { return GetTextConstByName(nameof(AIRCRAFT_ISSUE_DETECTION_MESSAGE_FOUND), string.Empty); } }
			public static string AIRCRAFT_ISSUE_DETECTION_SYNC_NOTICE { get { return GetTextConstByName(nameof(AIRCRAFT_ISSUE_DETECTION_SYNC_NOTICE), string.Empty); } }
			public static string AIRCRAFT_LIST_EMPTY { get { return GetTextConstByName(nameof(AIRCRAFT_LIST_EMPTY), string.Empty); } }
			public static string AIRCRAFT_MANUFACTURER_ALIASES { get { return GetTextConstByName(nameof(AIRCRAFT_MANUFACTURER_ALIASES), string.Empty); } }
			/// <summary>
			/// Read by ParseLogoList below, whose entries take the ##A|B&gt;&gt;C.png## form.
			/// </summary>
			public static string AIRLINECOMPANYLOGOLIST { get { return GetTextConstByName(nameof(AIRLINECOMPANYLOGOLIST), string.Empty); } }
			public static string AIRPORT_ISSUE_DETECTION_BUTTON { get { return GetTextConstByName(nameof(AIRPORT_ISSUE_DETECTION_BUTTON), string.Empty); } }
			public static string AIRPORT_ISSUE_DETECTION_MESSAGE_FOUND { get { return GetTextConstByName(nameof(AIRPORT_ISSUE_DETECTION_MESSAGE_FOUND), string.Empty); } }
			public static string AIRPORT_ISSUE_DETECTION_SYNC_NOTICE { get { return GetTextConstByName(nameof(AIRPORT_ISSUE_DETECTION_SYNC_NOTICE), string.Empty); } }
			public static string AIRPORT_LIST_EMPTY { get { return GetTextConstByName(nameof(AIRPORT_LIST_EMPTY), string.Empty); } }
			public static string ALERT_AIRCRAFT_HAS_CHARACTERISTIC_PROBLEMS { get { return GetTextConstByName(nameof(ALERT_AIRCRAFT_HAS_CHARACTERISTIC_PROBLEMS), string.Empty); } }
			public static string ALERT_PLEASE_ENTER_A_DATE { get { return GetTextConstByName(nameof(ALERT_PLEASE_ENTER_A_DATE), string.Empty); } }
			public static string ALERT_SHOW_ONE_HIDDEN_FIELD { get { return GetTextConstByName(nameof(ALERT_SHOW_ONE_HIDDEN_FIELD), string.Empty); } }
			public static string ALERT_SHOW_SEVERAL_HIDDEN_FIELDS { get { return GetTextConstByName(nameof(ALERT_SHOW_SEVERAL_HIDDEN_FIELDS), string.Empty); } }
			public static string BASE_FLAG_FILE_NAME_BY_COUNTRYID { get { return GetTextConstByName(nameof(BASE_FLAG_FILE_NAME_BY_COUNTRYID), string.Empty); } }
			public static string DELETE_USER_DATA_ALERT { get { return GetTextConstByName(nameof(DELETE_USER_DATA_ALERT), string.Empty); } }
			public static string DURATION_MISMATCH_WARNING { get { return GetTextConstByName(nameof(DURATION_MISMATCH_WARNING), string.Empty); } }
			public static string DUTY_TIMES_SUMMARY_WARNING { get { return GetTextConstByName(nameof(DUTY_TIMES_SUMMARY_WARNING), string.Empty); } }
			public static string FIELD_SHORTENING_REPLACEMENTS { get { return GetTextConstByName(nameof(FIELD_SHORTENING_REPLACEMENTS), string.Empty); } }
			public static string FIELD_SHORT_NAMES { get { return GetTextConstByName(nameof(FIELD_SHORT_NAMES), string.Empty); } }
			public static string FLIGHT_TIME_WARNING { get { return GetTextConstByName(nameof(FLIGHT_TIME_WARNING), string.Empty); } }
			public static string GZ_ERROR_TEXT { get { return GetTextConstByName(nameof(GZ_ERROR_TEXT), string.Empty); } }
			public static string HELP_AIRCRAFTINACTIVE_HTML { get { return GetTextConstByName(nameof(HELP_AIRCRAFTINACTIVE_HTML), string.Empty); } }
			public static string HELP_AIRCRAFTINACTIVE_TITLE { get { return GetTextConstByName(nameof(HELP_AIRCRAFTINACTIVE_TITLE), string.Empty); } }
			public static string HELP_AIRCRAFTINTERNALCODE_HTML { get { return GetTextConstByName(nameof(HELP_AIRCRAFTINTERNALCODE_HTML), string.Empty); } }
			public static string HELP_AIRCRAFTINTERNALCODE_TITLE { get { return GetTextConstByName(nameof(HELP_AIRCRAFTINTERNALCODE_TITLE), string.Empty); } }
			public static string HELP_AIRCRAFTLIST_HTML { get { return GetTextConstByName(nameof(HELP_AIRCRAFTLIST_HTML), string.Empty); } }
			public static string HELP_AIRPORTCURRENCY_HTML { get { return GetTextConstByName(nameof(HELP_AIRPORTCURRENCY_HTML), string.Empty); } }
			public static string HELP_AIRPORTCURRENCY_TITLE { get { return GetTextConstByName(nameof(HELP_AIRPORTCURRENCY_TITLE), string.Empty); } }
			public static string HELP_AIRPORTLIST_HTML { get { return GetTextConstByName(nameof(HELP_AIRPORTLIST_HTML), string.Empty); } }
			public static string HELP_CATEGORYCLASSETC_HTML { get { return GetTextConstByName(nameof(HELP_CATEGORYCLASSETC_HTML), string.Empty); } }
			public static string HELP_CATEGORYCLASSETC_TITLE { get { return GetTextConstByName(nameof(HELP_CATEGORYCLASSETC_TITLE), string.Empty); } }
			public static string HELP_FILTER_HTML { get { return GetTextConstByName(nameof(HELP_FILTER_HTML), string.Empty); } }
			public static string HELP_FILTER_TITLE { get { return GetTextConstByName(nameof(HELP_FILTER_TITLE), string.Empty); } }
			public static string HELP_MEDICALEXAMINATIONEFFECTIVE_HTML { get { return GetTextConstByName(nameof(HELP_MEDICALEXAMINATIONEFFECTIVE_HTML), string.Empty); } }
			public static string HELP_MEDICALEXAMINATIONEFFECTIVE_TITLE { get { return GetTextConstByName(nameof(HELP_MEDICALEXAMINATIONEFFECTIVE_TITLE), string.Empty); } }
			public static string HELP_MILESTONEAGENCY_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONEAGENCY_HTML), string.Empty); } }
			public static string HELP_MILESTONEAIRCRAFT_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONEAIRCRAFT_HTML), string.Empty); } }
			public static string HELP_MILESTONECERTIFICATENUMBER_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONECERTIFICATENUMBER_HTML), string.Empty); } }
			public static string HELP_MILESTONEDESCRIPTION_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONEDESCRIPTION_HTML), string.Empty); } }
			public static string HELP_MILESTONEEXPIRATION_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONEEXPIRATION_HTML), string.Empty); } }
			public static string HELP_MILESTONEGENERALHELP_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONEGENERALHELP_HTML), string.Empty); } }
			public static string HELP_MILESTONEMAKESIRRELEVANT_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONEMAKESIRRELEVANT_HTML), string.Empty); } }
			public static string HELP_MILESTONERESTOREFAAEFVS_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONERESTOREFAAEFVS_HTML), string.Empty); } }
			public static string HELP_MILESTONERESTOREFAAEFVS_TITLE { get { return GetTextConstByName(nameof(HELP_MILESTONERESTOREFAAEFVS_TITLE), string.Empty); } }
			public static string HELP_MILESTONERESTOREFAAIFR_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONERESTOREFAAIFR_HTML), string.Empty); } }
			public static string HELP_MILESTONERESTOREFAANVG_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONERESTOREFAANVG_HTML), string.Empty); } }
			public static string HELP_MILESTONETYPE_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONETYPE_HTML), string.Empty); } }
			public static string HELP_MILESTONEWHEN_HTML { get { return GetTextConstByName(nameof(HELP_MILESTONEWHEN_HTML), string.Empty); } }
			public static string HELP_PERSONLIST_HTML { get { return GetTextConstByName(nameof(HELP_PERSONLIST_HTML), string.Empty); } }
			public static string HELP_PRIORTOTALS_HTML { get { return GetTextConstByName(nameof(HELP_PRIORTOTALS_HTML), string.Empty); } }
			public static string HELP_TOTALSFIELDSVSFIELDS_HTML { get { return GetTextConstByName(nameof(HELP_TOTALSFIELDSVSFIELDS_HTML), string.Empty); } }
			public static string HELP_TOTALSFIELDSVSFIELDS_TITLE { get { return GetTextConstByName(nameof(HELP_TOTALSFIELDSVSFIELDS_TITLE), string.Empty); } }
			public static string IAPTYPE_GROUP_PREFIXES { get { return GetTextConstByName(nameof(IAPTYPE_GROUP_PREFIXES), string.Empty); } }
			public static string MASTER_AIRCRAFTTYPES_LIST { get { return GetTextConstByName(nameof(MASTER_AIRCRAFTTYPES_LIST), string.Empty); } }
			public static string MASTER_MANUFACTURERS_LIST { get { return GetTextConstByName(nameof(MASTER_MANUFACTURERS_LIST), string.Empty); } }
			public static string MILESTONE_TABBASICINFORMATION_EXPLANATION { get { return GetTextConstByName(nameof(MILESTONE_TABBASICINFORMATION_EXPLANATION), string.Empty); } }
			public static string MILESTONE_TABEXTENDEDINFORMATION_EXPLANATION { get { return GetTextConstByName(nameof(MILESTONE_TABEXTENDEDINFORMATION_EXPLANATION), string.Empty); } }
			public static string MILESTONE_TABIMAGESANDSCANS_EXPLANATION { get { return GetTextConstByName(nameof(MILESTONE_TABIMAGESANDSCANS_EXPLANATION), string.Empty); } }
			public static string MILESTONE_TABNOTESCOMMENTS_EXPLANATION { get { return GetTextConstByName(nameof(MILESTONE_TABNOTESCOMMENTS_EXPLANATION), string.Empty); } }
			public static string PEOPLE_LIST_EMPTY { get { return GetTextConstByName(nameof(PEOPLE_LIST_EMPTY), string.Empty); } }
			public static string PREDEFINED_MILESTONE_TYPES { get { return GetTextConstByName(nameof(PREDEFINED_MILESTONE_TYPES), string.Empty); } }
			public static string RECENT_REPORT_DELETE_CONFIRMATION { get { return GetTextConstByName(nameof(RECENT_REPORT_DELETE_CONFIRMATION), string.Empty); } }
			public static string REPORT_PREVIEW_CSS { get { return GetTextConstByName(nameof(REPORT_PREVIEW_CSS), string.Empty); } }
			public static string REPORT_TREE_OUTPUT { get { return GetTextConstByName(nameof(REPORT_TREE_OUTPUT), string.Empty); } }
			public static string SEARCH_IN_PILOTNAV_MESSAGE { get { return GetTextConstByName(nameof(SEARCH_IN_PILOTNAV_MESSAGE), string.Empty); } }
			public static string SYNC_NOW_MESSAGE { get { return GetTextConstByName(nameof(SYNC_NOW_MESSAGE), string.Empty); } }
			/// <summary>
			/// Like the rest, a constant missing from TEXTCONST gives "", and that miss stays
			/// cached until ResetMemoization.
			/// </summary>
			public static string SYNC_SCREEN_DID_YOU_KNOW { get { return GetTextConstByName(nameof(SYNC_SCREEN_DID_YOU_KNOW), string.Empty); } }
		}

		/// <summary>
		/// Images by name, written to the Ralrevia images folder on first lookup and returned as
		/// file paths from then on.
		/// </summary>
		public static class Images
		{
			/// <summary>The file path of the IMAGES row named pName, written into the Ralrevia images folder, or "".</summary>
			public static string ForName(string pName)
			{
				// Same key rule as for text constants, so the case and surrounding spaces of pName
				// do not matter.
				string key = (pName ?? string.Empty).Trim().ToUpperInvariant();
				if (key == string.Empty) return string.Empty;
				return Memoized(mImagePaths, key, () =>
				{
					// Same ordering rule as for text constants: with a positive test id, that
					// test's row comes before the shared one. Rows without BINIMAGE are never
					// returned.
					var rows = CSDatabase.Context["RALREVIA"].RunQuery<RalreviaUpdateHelper.RalreviaImage>(
						"SELECT ID, PICTYPE, GROUPID, TESTID, IMAGENAME, DESCRIPTION, FILENAME, BINIMAGE, LASTMOD, FIGURESECTIONID, PIXELSPERNM, SORTBY FROM IMAGES WHERE upper(IMAGENAME)=@Name AND (TESTID=@TestId OR TESTID=0 OR TESTID IS NULL) AND BINIMAGE IS NOT NULL ORDER BY IFNULL(TESTID,0) DESC",
						"@Name", key, "@TestId", CurrentTestId());
					if (rows.Length == 0) return string.Empty;
					// Without a FILENAME, the file is named after the key, so ALERT_24 becomes
					// alert_24.png. A given FILENAME is used trimmed, with its own extension.
					string fileName = string.IsNullOrWhiteSpace(rows[0].FILENAME) ? key.ToLowerInvariant() + ".png" : rows[0].FILENAME.Trim();
					// The returned path is what gets cached, so later lookups of this name skip
					// both the query and the write. An empty BINIMAGE makes WriteFile give "", and
					// that is cached as a miss.
					return WriteFile(ApplicationData.Instance.RalreviaImagesFolder, fileName, rows[0].BINIMAGE);
				});
			}

			/// <summary>
			/// Each property reads the image named like itself. Mixed-case names such as
			/// CHRDICON0_over work because ForName uppercases the key.
			/// </summary>
			public static string AJAX_LOADER { get { return ForName(nameof(AJAX_LOADER)); } }
			public static string ALERT_24 { get { return ForName(nameof(ALERT_24)); } }
			public static string BACKUP_RESTORE_HEADER { get { return ForName(nameof(BACKUP_RESTORE_HEADER)); } }
			public static string BIG_LEFT_ARROW { get { return ForName(nameof(BIG_LEFT_ARROW)); } }
			public static string BLACK_BALL { get { return ForName(nameof(BLACK_BALL)); } }
			public static string BLANK_9X11 { get { return ForName(nameof(BLANK_9X11)); } }
			public static string BTN_ADD { get { return ForName(nameof(BTN_ADD)); } }
			public static string BTN_ADD_HIGHLIGHTED { get { return ForName(nameof(BTN_ADD_HIGHLIGHTED)); } }
			public static string BTN_CALENDAR { get { return ForName(nameof(BTN_CALENDAR)); } }
			public static string BTN_CALENDAR_HIGHLIGHTED { get { return ForName(nameof(BTN_CALENDAR_HIGHLIGHTED)); } }
			public static string BUTTON_BACKTOLOG { get { return ForName(nameof(BUTTON_BACKTOLOG)); } }
			public static string BUTTON_BACKTOLOG_OVER { get { return ForName(nameof(BUTTON_BACKTOLOG_OVER)); } }
			public static string BUTTON_DELETERECORD { get { return ForName(nameof(BUTTON_DELETERECORD)); } }
			public static string BUTTON_DELETERECORD_OVER { get { return ForName(nameof(BUTTON_DELETERECORD_OVER)); } }
			public static string BUTTON_SAVERECORD { get { return ForName(nameof(BUTTON_SAVERECORD)); } }
			public static string BUTTON_SAVERECORD_OVER { get { return ForName(nameof(BUTTON_SAVERECORD_OVER)); } }
			public static string BUTTON_SELECT_24_NORMAL { get { return ForName(nameof(BUTTON_SELECT_24_NORMAL)); } }
			public static string BUTTON_SELECT_24_ROLLED { get { return ForName(nameof(BUTTON_SELECT_24_ROLLED)); } }
			public static string CALENDAR_INNER_HEADER_ITEM { get { return ForName(nameof(CALENDAR_INNER_HEADER_ITEM)); } }
			public static string CHRDICON0 { get { return ForName(nameof(CHRDICON0)); } }
			public static string CHRDICON0_over { get { return ForName(nameof(CHRDICON0_over)); } }
			public static string CHRDICON1 { get { return ForName(nameof(CHRDICON1)); } }
			public static string CHRDICON1_over { get { return ForName(nameof(CHRDICON1_over)); } }
			public static string CHRDICON2 { get { return ForName(nameof(CHRDICON2)); } }
			public static string CHRDICON2_over { get { return ForName(nameof(CHRDICON2_over)); } }
			public static string CHRDICON3 { get { return ForName(nameof(CHRDICON3)); } }
			public static string CHRDICON3_over { get { return ForName(nameof(CHRDICON3_over)); } }
			public static string CHRDICON5 { get { return ForName(nameof(CHRDICON5)); } }
			public static string CHRDICON5_over { get { return ForName(nameof(CHRDICON5_over)); } }
			public static string CRCYICON_UNSPECIFIED { get { return ForName(nameof(CRCYICON_UNSPECIFIED)); } }
			public static string DALLATIXDALOGO { get { return ForName(nameof(DALLATIXDALOGO)); } }
			public static string DALLATIX_PRINTING_LOGO { get { return ForName(nameof(DALLATIX_PRINTING_LOGO)); } }
			public static string ETCTEXTTYPE_ICON_0 { get { return ForName(nameof(ETCTEXTTYPE_ICON_0)); } }
			public static string ETCTEXTTYPE_ICON_1 { get { return ForName(nameof(ETCTEXTTYPE_ICON_1)); } }
			public static string ETCTEXTTYPE_ICON_2 { get { return ForName(nameof(ETCTEXTTYPE_ICON_2)); } }
			public static string ETCTEXTTYPE_ICON_3 { get { return ForName(nameof(ETCTEXTTYPE_ICON_3)); } }
			public static string ETCTEXTTYPE_ICON_4 { get { return ForName(nameof(ETCTEXTTYPE_ICON_4)); } }
			public static string ETCTEXTTYPE_ICON_5 { get { return ForName(nameof(ETCTEXTTYPE_ICON_5)); } }
			public static string ETCTEXTTYPE_ICON_6 { get { return ForName(nameof(ETCTEXTTYPE_ICON_6)); } }
			public static string ETCTEXTTYPE_ICON_7 { get { return ForName(nameof(ETCTEXTTYPE_ICON_7)); } }
			public static string ETCTEXTTYPE_ICON_8 { get { return ForName(nameof(ETCTEXTTYPE_ICON_8)); } }
			public static string FILETYPE_ICON_DOC_SMALL { get { return ForName(nameof(FILETYPE_ICON_DOC_SMALL)); } }
			public static string FILETYPE_ICON_IMG_SMALL { get { return ForName(nameof(FILETYPE_ICON_IMG_SMALL)); } }
			public static string FILETYPE_ICON_OTHER_SMALL { get { return ForName(nameof(FILETYPE_ICON_OTHER_SMALL)); } }
			public static string FILETYPE_ICON_PDF_SMALL { get { return ForName(nameof(FILETYPE_ICON_PDF_SMALL)); } }
			public static string GH_FAA { get { return ForName(nameof(GH_FAA)); } }
			public static string GH_IATA { get { return ForName(nameof(GH_IATA)); } }
			public static string GH_ICAO { get { return ForName(nameof(GH_ICAO)); } }
			public static string GH_PILOTNAV { get { return ForName(nameof(GH_PILOTNAV)); } }
			public static string GRAPHS_INNER_HEADER_ITEM { get { return ForName(nameof(GRAPHS_INNER_HEADER_ITEM)); } }
			public static string LOG_COPYDUTY_NORMAL { get { return ForName(nameof(LOG_COPYDUTY_NORMAL)); } }
			public static string LOG_COPYDUTY_ROLLED { get { return ForName(nameof(LOG_COPYDUTY_ROLLED)); } }
			public static string LOG_COPYFLIGHT_NORMAL { get { return ForName(nameof(LOG_COPYFLIGHT_NORMAL)); } }
			public static string LOG_COPYFLIGHT_ROLLED { get { return ForName(nameof(LOG_COPYFLIGHT_ROLLED)); } }
			public static string LOG_DELETE_NORMAL { get { return ForName(nameof(LOG_DELETE_NORMAL)); } }
			public static string LOG_DELETE_ROLLED { get { return ForName(nameof(LOG_DELETE_ROLLED)); } }
			public static string LOG_EDIT_NORMAL { get { return ForName(nameof(LOG_EDIT_NORMAL)); } }
			public static string LOG_EDIT_ROLLED { get { return ForName(nameof(LOG_EDIT_ROLLED)); } }
			public static string LOG_GOOGLEEARTH_NORMAL { get { return ForName(nameof(LOG_GOOGLEEARTH_NORMAL)); } }
			public static string LOG_GOOGLEEARTH_ROLLED { get { return ForName(nameof(LOG_GOOGLEEARTH_ROLLED)); } }
			public static string LOG_GOOGLEMAPS_NORMAL { get { return ForName(nameof(LOG_GOOGLEMAPS_NORMAL)); } }
			public static string LOG_GOOGLEMAPS_ROLLED { get { return ForName(nameof(LOG_GOOGLEMAPS_ROLLED)); } }
			public static string LOG_LOGIT_NORMAL { get { return ForName(nameof(LOG_LOGIT_NORMAL)); } }
			public static string LOG_LOGIT_ROLLED { get { return ForName(nameof(LOG_LOGIT_ROLLED)); } }
			public static string LOG_MOVEDOWN_NORMAL { get { return ForName(nameof(LOG_MOVEDOWN_NORMAL)); } }
			public static string LOG_MOVEDOWN_ROLLED { get { return ForName(nameof(LOG_MOVEDOWN_ROLLED)); } }
			public static string LOG_MOVEUP_NORMAL { get { return ForName(nameof(LOG_MOVEUP_NORMAL)); } }
			public static string LOG_MOVEUP_ROLLED { get { return ForName(nameof(LOG_MOVEUP_ROLLED)); } }
			public static string LOG_NEWFLIGHT_NORMAL { get { return ForName(nameof(LOG_NEWFLIGHT_NORMAL)); } }
			public static string LOG_NEWFLIGHT_ROLLED { get { return ForName(nameof(LOG_NEWFLIGHT_ROLLED)); } }
			public static string LOG_NEWSCHEDULE_NORMAL { get { return ForName(nameof(LOG_NEWSCHEDULE_NORMAL)); } }
			public static string LOG_NEWSCHEDULE_ROLLED { get { return ForName(nameof(LOG_NEWSCHEDULE_ROLLED)); } }
			public static string LOG_NEWTOTAL_NORMAL { get { return ForName(nameof(LOG_NEWTOTAL_NORMAL)); } }
			public static string LOG_NEWTOTAL_ROLLED { get { return ForName(nameof(LOG_NEWTOTAL_ROLLED)); } }
			public static string LOG_PRINT_NORMAL { get { return ForName(nameof(LOG_PRINT_NORMAL)); } }
			public static string LOG_PRINT_ROLLED { get { return ForName(nameof(LOG_PRINT_ROLLED)); } }
			public static string LOG_RETURNFLIGHT_NORMAL { get { return ForName(nameof(LOG_RETURNFLIGHT_NORMAL)); } }
			public static string LOG_RETURNFLIGHT_ROLLED { get { return ForName(nameof(LOG_RETURNFLIGHT_ROLLED)); } }
			public static string MEDICAL_CERTIFICATE_CI1 { get { return ForName(nameof(MEDICAL_CERTIFICATE_CI1)); } }
			public static string MEDICAL_CERTIFICATE_CI2 { get { return ForName(nameof(MEDICAL_CERTIFICATE_CI2)); } }
			public static string MEDICAL_CERTIFICATE_CI3 { get { return ForName(nameof(MEDICAL_CERTIFICATE_CI3)); } }
			public static string MEDICAL_CERTIFICATE_STUDENT { get { return ForName(nameof(MEDICAL_CERTIFICATE_STUDENT)); } }
			public static string MEDICAL_INNER_HEADER_ITEM { get { return ForName(nameof(MEDICAL_INNER_HEADER_ITEM)); } }
			public static string MILESTONE_INNER_HEADER_ITEM { get { return ForName(nameof(MILESTONE_INNER_HEADER_ITEM)); } }
			public static string MILITARY_ICON_24 { get { return ForName(nameof(MILITARY_ICON_24)); } }
			public static string MINUS_9X11 { get { return ForName(nameof(MINUS_9X11)); } }
			public static string MULTICREW_ICON_24 { get { return ForName(nameof(MULTICREW_ICON_24)); } }
			public static string NO_PHOTO_PERSON { get { return ForName(nameof(NO_PHOTO_PERSON)); } }
			public static string NO_THUMBNAIL_128 { get { return ForName(nameof(NO_THUMBNAIL_128)); } }
			public static string OFFSITE_BACKUP_TOP { get { return ForName(nameof(OFFSITE_BACKUP_TOP)); } }
			public static string PCATD_ICON_24 { get { return ForName(nameof(PCATD_ICON_24)); } }
			public static string PHOTO_ICON { get { return ForName(nameof(PHOTO_ICON)); } }
			public static string PLUS_9X11 { get { return ForName(nameof(PLUS_9X11)); } }
			public static string RPTI_COMINGSOON { get { return ForName(nameof(RPTI_COMINGSOON)); } }
			public static string RPTI_FOLDER { get { return ForName(nameof(RPTI_FOLDER)); } }
			public static string RPTI_GENERIC { get { return ForName(nameof(RPTI_GENERIC)); } }
			public static string SIM_ICON_24 { get { return ForName(nameof(SIM_ICON_24)); } }
			public static string STATUSICON_CHECK { get { return ForName(nameof(STATUSICON_CHECK)); } }
			public static string STATUSICON_DONOTHOLD { get { return ForName(nameof(STATUSICON_DONOTHOLD)); } }
			public static string STATUSICON_QUESTION { get { return ForName(nameof(STATUSICON_QUESTION)); } }
			public static string STATUSICON_WARNING { get { return ForName(nameof(STATUSICON_WARNING)); } }
			public static string STATUSICON_X { get { return ForName(nameof(STATUSICON_X)); } }
			/// <summary>
			/// Looked up as SUMMARIZES_SEVERAL_24X24 after uppercasing.
			/// </summary>
			public static string SUMMARIZES_SEVERAL_24x24 { get { return ForName(nameof(SUMMARIZES_SEVERAL_24x24)); } }
			public static string TOOLICON1005 { get { return ForName(nameof(TOOLICON1005)); } }
			public static string TOOLICON1011 { get { return ForName(nameof(TOOLICON1011)); } }
			public static string TOOLICON1012 { get { return ForName(nameof(TOOLICON1012)); } }
			public static string TOOLICON1034 { get { return ForName(nameof(TOOLICON1034)); } }
			/// <summary>
			/// Each of these gives "" when no row exists or the RALREVIA database is absent.
			/// </summary>
			public static string UAV_ICON_24 { get { return ForName(nameof(UAV_ICON_24)); } }
		}

		/// <summary>
		/// Binary items other than images, written into the Ralrevia binary data folder and
		/// returned as paths.
		/// </summary>
		public static class BinaryData
		{
			/// <summary>The file path of the BINARYDATA row named pImageName, written into the Ralrevia binary data folder, or "".</summary>
			public static string ForImageName(string pImageName)
			{
				string key = (pImageName ?? string.Empty).Trim().ToUpperInvariant();
				if (key == string.Empty) return string.Empty;
				return Memoized(mBinaryDataPaths, key, () =>
				{
					// Unlike IMAGES and TEXTCONST, BINARYDATA is not filtered by test id. When
					// several rows share a name, the one with the latest LASTMOD wins.
					var rows = CSDatabase.Context["RALREVIA"].RunQuery<RalreviaUpdateHelper.RalreviaBinaryData>(
						"SELECT ID, CATEGORY, GROUPID, IMAGENAME, DESCRIPTION, FILENAME, BINTYPE, BINDATA, LASTMOD FROM BINARYDATA WHERE upper(IMAGENAME)=@Name AND BINDATA IS NOT NULL ORDER BY LASTMOD DESC",
						"@Name", key);
					if (rows.Length == 0) return string.Empty;
					// Without a FILENAME, the lowercased key is used with no extension added, so
					// TZDB_NZD becomes tzdb_nzd.
					string fileName = string.IsNullOrWhiteSpace(rows[0].FILENAME) ? key.ToLowerInvariant() : rows[0].FILENAME.Trim();
					return WriteFile(ApplicationData.Instance.RalreviaBinaryDataFolder, fileName, rows[0].BINDATA);
				});
			}

			/// <summary>The NodaTime time zone database (tzdb.nzd).</summary>
			[BinaryDataImageName("TZDB_NZD")]
			public static string TZDB_NZD { get { return ForImageName("TZDB_NZD"); } }
		}

		/// <summary>Report texts and pictures, keyed by report name (RPTT_name, RPTD_name, ... in TEXTCONST; RPTI_name, REPORT_THUMB_name in IMAGES).</summary>
		public static class Reports
		{
			/// <summary>
			/// Each dictionary maps the part of the name after the prefix to its value; for
			/// example, RPTT_LOGBOOK gives the key LOGBOOK. Every call runs a fresh prefix query.
			/// </summary>
			public static Dictionary<string, string> GetReportsTitleDictionary() { return GetTextConstantsByPrefix("RPTT_"); }
			public static Dictionary<string, string> GetReportsDescriptionDictionary() { return GetTextConstantsByPrefix("RPTD_"); }
			public static Dictionary<string, string> GetReportsProTipDictionary() { return GetTextConstantsByPrefix("RPTPT_"); }
			public static Dictionary<string, string> GetReportsButtonCaptionDictionary() { return GetTextConstantsByPrefix("RPTBT_"); }
			public static Dictionary<string, string> GetReportsPreviewDictionary() { return GetTextConstantsByPrefix("RPTPV_"); }
			/// <summary>
			/// Icons and thumbnails come back as file URLs, and images that cannot be written out
			/// are left out.
			/// </summary>
			public static Dictionary<string, string> GetReportsIconDictionary() { return GetImageUrlsByPrefix("RPTI_"); }
			public static Dictionary<string, string> GetReportsThumbnailDictionary() { return GetImageUrlsByPrefix("REPORT_THUMB_"); }
		}

		/// <summary>Flag images are named FLAG_&lt;base name&gt;, the base names coming from Country.</summary>
		public static class Flags
		{
			/// <summary>
			/// Base name of the fallback flag. It is looked up as FLAG_UNSPECIFIED once uppercased.
			/// </summary>
			private const string UNSPECIFIED = "unspecified";

			public static string ForBaseName(string pBaseName)
			{
				string baseName = Country.CleanupFlagFileBaseName(pBaseName);
				// An empty cleaned-up base name gives "" with no query. Otherwise FLAG_ plus the
				// base name is looked up as an image, regardless of case, since Images.ForName
				// uppercases it.
				return baseName == string.Empty ? string.Empty : Images.ForName("FLAG_" + baseName);
			}

			public static string ForCountry(int pCountryId)
			{
				return ForBaseName(Country.GetCountryFlagFileBaseName(pCountryId));
			}

			public static string ForStateBaseName(string pStateBaseName)
			{
				// States go through the same FLAG_ lookup as countries.
				return ForBaseName(pStateBaseName);
			}

			public static string GetUnspecifiedFlagName()
			{
				// Path of the FLAG_UNSPECIFIED image, or "" when that image is missing.
				return ForBaseName(UNSPECIFIED);
			}

			public static IEnumerable<string> GetAllFlagImageNames()
			{
				// Builds every image name the flag lookups can ask for: each country and state
				// base name plus the unspecified one. They are trimmed and uppercased to the key
				// form ForName uses, and repeats are dropped, so " de " becomes FLAG_DE once.
				return Country.BaseFlagNameByCountryId.Values.Concat(Country.BaseFlagNameByStateAbbr.Values).Concat(new[] { UNSPECIFIED })
					.Select(x => "FLAG_" + x.Trim().ToUpperInvariant()).Distinct();
			}
		}

		/// <summary>
		/// Logos of airlines and manufacturers: AIRLINECOMPANYLOGOS maps a normalized name (A-Z, 0-9) to
		/// an image base name; the image is IMAGES row &lt;base name&gt; (variant S127x32: &lt;base name&gt;_127X32).
		/// A category (e.g. "MANUFACTURER") is tried as a name prefix before the plain name.
		/// </summary>
		public static class AirlineCompanyLogos
		{
			/// <summary>
			/// Default reads the image named by the base name alone, while S127x32 reads &lt;base
			/// name&gt;_127X32.
			/// </summary>
			public enum LogoVariants
			{
				Default,
				S127x32
			}

			/// <summary>
			/// Matches every character outside A-Z and 0-9. It is applied after uppercasing, so
			/// lowercase letters survive as capitals.
			/// </summary>
			private static readonly Regex mNormalize = new Regex(@"[^A-Z0-9]", RegexOptions.Compiled);

			private static string Normalize(string pName)
			{
				// Example: "Air France" becomes AIRFRANCE, and null becomes "".
				return mNormalize.Replace((pName ?? string.Empty).ToUpperInvariant(), string.Empty);
			}

			private static string LookupBaseName(string pNormalizedName)
			{
				// An empty normalized name returns "" without a query or a cache entry.
				if (pNormalizedName == string.Empty) return string.Empty;
				// The cache is keyed by the normalized name. A null scalar result is stored as "",
				// so an unknown name is not queried twice.
				return Memoized(mLogoBaseNames, pNormalizedName, () =>
					CSDatabase.Context["RALREVIA"].GetScalar<string>("SELECT IMAGEBASENAME FROM AIRLINECOMPANYLOGOS WHERE NORMALIZEDNAME=@Name", "@Name", pNormalizedName));
			}

			public static string CalculateAirlineCompanyLogoBaseName(string pName, string pCategory)
			{
				// With a category, the category is put in front of the name before normalizing.
				// ("Boeing", "MANUFACTURER") first tries MANUFACTURERBOEING and falls back to
				// BOEING when that has no row.
				string baseName = string.IsNullOrEmpty(pCategory) ? string.Empty : LookupBaseName(Normalize(pCategory + pName));
				if (baseName == string.Empty) baseName = LookupBaseName(Normalize(pName));
				// The stored base name may carry an extension, so it is trimmed and stripped;
				// airfrance.png gives airfrance.
				return Path.GetFileNameWithoutExtension(baseName.Trim());
			}

			public static string ForName(string pName)
			{
				return ForName(pName, string.Empty);
			}

			public static string ForName(string pName, string pCategory, LogoVariants pVariant = LogoVariants.Default)
			{
				string baseName = CalculateAirlineCompanyLogoBaseName(pName, pCategory);
				// No base name gives "" without touching IMAGES. Otherwise the variant's image is
				// looked up, so airfrance with S127x32 reads airfrance_127X32, with no fallback to
				// Default here.
				return baseName == string.Empty ? string.Empty : Images.ForName(ImageName(baseName, pVariant));
			}

			private static string ImageName(string pBaseName, LogoVariants pVariant)
			{
				return pVariant == LogoVariants.S127x32 ? pBaseName + "_127X32" : pBaseName;
			}

			/// <summary>The first name listed for pBaseName in AIRLINECOMPANYLOGOLIST (##A|B>>C.png##), or "".</summary>
			public static string GetCanonicalNameForBaseName(string pBaseName)
			{
				foreach (var entry in ParseLogoList())
				{
					// The first entry whose file part matches pBaseName, ignoring case, wins, so
					// list order decides between names that share a logo.
					if (string.Equals(entry.Value, pBaseName, StringComparison.OrdinalIgnoreCase)) return entry.Key;
				}
				return string.Empty;
			}

			private static IEnumerable<KeyValuePair<string, string>> ParseLogoList()
			{
				// Each ##...>>...## group gives the text before the first '|' as the name and the
				// file name without extension as the value. Example: ##Air
				// France|AF>>airfrance.png## yields (Air France, airfrance).
				foreach (Match m in Regex.Matches(TextConstants.AIRLINECOMPANYLOGOLIST, @"##([^>]+)>>([^#]+)##"))
				{
					string name = m.Groups[1].Value.Split('|')[0].Trim();
					// Entries whose first name is blank are skipped. The list text is parsed again
					// on every call, although reading the constant itself is cached.
					if (name != string.Empty) yield return new KeyValuePair<string, string>(name, Path.GetFileNameWithoutExtension(m.Groups[2].Value.Trim()));
				}
			}

			public static IEnumerable<string> GetRequiredLogoImageNames()
			{
				// Without the database, no names are returned. Rows with an empty IMAGEBASENAME
				// are excluded by the query.
				var baseNames = DataManager.ExistsRalreviaDb
					? CSDatabase.Context["RALREVIA"].GetScalarList<string>("SELECT DISTINCT IMAGEBASENAME FROM AIRLINECOMPANYLOGOS WHERE IMAGEBASENAME<>''")
					: new string[0];
				// Each base name yields both variant names; airfrance gives airfrance and
				// airfrance_127X32. Distinct drops repeats, such as base names that differ only by
				// extension.
				return baseNames.Select(x => Path.GetFileNameWithoutExtension(x.Trim()))
					.SelectMany(x => new[] { ImageName(x, LogoVariants.Default), ImageName(x, LogoVariants.S127x32) }).Distinct();
			}

			/// <summary>[{"Name":..., "LogoUrl":...}] for every listed airline whose logo image is present.</summary>
			public static string GetAvailableAirlineLogosJson()
			{
				var logos = new List<Dictionary<string, string>>();
				foreach (var entry in ParseLogoList())
				{
					// The 127x32 image is preferred and the plain one is the fallback. Entries
					// with neither are left out, and an empty list serializes as [].
					string path = Images.ForName(ImageName(entry.Value, LogoVariants.S127x32));
					if (path == string.Empty) path = Images.ForName(entry.Value);
					if (path != string.Empty) logos.Add(new Dictionary<string, string> { { "Name", entry.Key }, { "LogoUrl", path.ToFileUrl() } });
				}
				return JsonConvert.SerializeObject(logos);
			}

			public static void AppendAirlineLogoUrlColumn(CSGenericRecordList pDataTable, LogoVariants pVariant)
			{
				// Fills AirlineLogoUrl from the AirlineName column, with no category prefix.
				AppendLogoUrlColumn(pDataTable, "AirlineName", string.Empty, "AirlineLogoUrl", pVariant);
			}

			public static void AppendManufacturerLogoUrlColumn(CSGenericRecordList pDataTable, LogoVariants pVariant)
			{
				// Manufacturers are tried with the MANUFACTURER prefix first, so
				// MANUFACTURERBOEING before BOEING.
				AppendLogoUrlColumn(pDataTable, "Manufacturer", "MANUFACTURER", "ManufacturerLogoUrl", pVariant);
			}

			private static void AppendLogoUrlColumn(CSGenericRecordList pDataTable, string pNameColumn, string pCategory, string pUrlColumn, LogoVariants pVariant)
			{
				foreach (CSGenericRecord record in pDataTable)
				{
					// Convert.ToString turns a null cell into "", which finds no base name, so
					// that record gets "".
					string path = ForName(Convert.ToString(record[pNameColumn]), pCategory, pVariant);
					// When the requested variant has no image, the Default variant is tried, and
					// Default itself has no further fallback.
					if (path == string.Empty && pVariant != LogoVariants.Default) path = ForName(Convert.ToString(record[pNameColumn]), pCategory);
					// Every record gets the column written, holding "" when no logo was found and
					// otherwise the path as a file URL.
					record[pUrlColumn] = path == string.Empty ? string.Empty : path.ToFileUrl();
				}
			}
		}
	}
}
