/*
 * Turns the platform's raw text settings store into typed, defaulted properties, and adds path
 * helpers for the data, temporary, user-file, backup and blob-storage folders. Each platform
 * subclasses ApplicationData and supplies the abstract get and save setting hooks and the root
 * folders. Every property below reads and writes through those two hooks, so the concrete store is
 * the only shared state besides the lazily cached folder fields. The subclass must be registered
 * in the TinyIoC container before Instance is used. GZip file helpers, the reversible MXMEncoder
 * text encoding used for some settings, and a date-only DateRange sit alongside.
 */
using CommonLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Vici.CoolStorage;
using Dallatix.Core.Ralrevia;
using TinyIoC;
using Dallatix.Core.DataModels;
using Dallatix.Core.Network;

namespace Dallatix.Core {
	/// <summary>
	/// Each property keeps its value as text under a fixed key: dates as yyyyMMddHHmmss or yyyyMMdd
	/// digits, flags as YES/NO or True/False, and some numbers passed through MXMEncoder. Text that
	/// is empty or cannot be parsed is read back as the property's default or as null.
	/// </summary>
	public abstract class ApplicationData {
		// 3/ ApplicationData
		// all apps must implement a class called ApplicationData
		// these are used to pass info to the shared code

		// include
		// - name, version of the app
		// - handles the password
		// - handles the folder where all data is to be read/stored
		// - handles the making of the empty databases in each "area"

		const int DEFAULT_FREE_DEMO_ACCOUNT_LOG_NB_LIMIT = 10;
		public const int PostponeMonths = 2;

		// minimal abstract features which have to be implemented

		public static ApplicationData Instance {
			get {
				// Resolves from the container on every access rather than caching, so whichever
				// implementation is currently registered is returned; resolving fails if none has
				// been registered.
				return TinyIoCContainer.Current.Resolve<ApplicationData>();
			}
		}

		public abstract string ApplicationName { get;}
		public abstract string ApplicationVersion { get; }

		/// <summary>
		/// The properties below call this with a default that stands for "not set", so an
		/// implementation must return pDefaultValue when the key is absent.
		/// </summary>
		public abstract string GetApplicationSetting(string pSettingName, string pDefaultValue);
		public abstract void SaveApplicationSetting(string pSettingName, string pSettingValue);
		public abstract void SynchronizeApplicationSettings();

		/// <summary>
		/// Email and password are the credentials that UserId belongs to, so changing either one
		/// clears the cached id.
		/// </summary>
		public string UserEmail {
			get {
				return GetApplicationSetting("USER_EMAIL");
			}
			set {
				// Comparing first means assigning the same email again neither rewrites the
				// setting nor drops the stored UserId.
				if (UserEmail != value) {
					SaveApplicationSetting("USER_EMAIL", value);
					UserId = 0;
				}
			}
		}

		public string UserPassword {
			get {
				return GetApplicationSetting("USER_PASSWORD");
			}
			set {
				if (UserPassword != value) {
					SaveApplicationSetting("USER_PASSWORD", value);
					UserId = 0;
				}
			}
		}

		public int UserId {
			get {
				int userId = 0;
				// The id is stored MXM-encoded. A missing, tampered or non-numeric value decodes
				// to empty text and yields 0, the same value the credential setters write to mean
				// "no id".
				if (!int.TryParse(MXMEncoder.Decode(GetApplicationSetting("MXM_USERID").Trim()), out userId)) {
					userId = 0;
				}

				return userId;
			}
			set {
				// Setting 0 stores the encoded text "0" rather than removing the key; the getter
				// still reads it back as 0.
				string encodedUserId = MXMEncoder.Encode(value.ToString());
				SaveApplicationSetting("MXM_USERID", encodedUserId);
			}
		}

		/// <summary>
		/// The date settings share one shape. An empty or malformed string reads as null, and
		/// assigning null saves an empty string, so null round-trips. The format has no zone, so
		/// the DateTime Kind is not kept.
		/// </summary>
		public DateTime? LastMyLogbookBackupCreatedAt {
			get {
				DateTime dt;
				if (!DateTime.TryParseExact(GetApplicationSetting("LAST_MYLOGBOOK_BACKUP_CREATED_AT"),
						"yyyyMMddHHmmss", null, DateTimeStyles.None, out dt)) {
					return null;
				}

				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMddHHmmss") : string.Empty;
				SaveApplicationSetting("LAST_MYLOGBOOK_BACKUP_CREATED_AT", dt);
			}
		}

		public DateTime? LastAutoBackupCreatedAt {
			get {
				DateTime dt;
				if (!DateTime.TryParseExact(GetApplicationSetting("LAST_AUTO_BACKUP_CREATED_AT"),
						"yyyyMMddHHmmss", null, DateTimeStyles.None, out dt)) {
					return null;
				}

				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMddHHmmss") : string.Empty;
				SaveApplicationSetting("LAST_AUTO_BACKUP_CREATED_AT", dt);
			}
		}

		public bool AutoBackupEnabled {
			get {
				string autoBackup = GetApplicationSetting("AUTO_BACKUP_ENABLED", "YES");
				return autoBackup == "YES";
			}
			set {
				string rep = value ? "YES" : "NO";
				SaveApplicationSetting("AUTO_BACKUP_ENABLED", rep);
			}
		}

		public DateTime? LastSynchronizedAt {
			get {
				DateTime dt;
				if (!DateTime.TryParseExact(GetApplicationSetting("LAST_SYNCHRONIZED_AT"),
						"yyyyMMddHHmmss", null, DateTimeStyles.None, out dt)) {
					return null;
				}

				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMddHHmmss") : string.Empty;
				SaveApplicationSetting("LAST_SYNCHRONIZED_AT", dt);
			}
		}

		public DateTime? SyncLastRemindedAt {
			get {
				DateTime dt;
				if (!DateTime.TryParseExact(GetApplicationSetting("SYNC_LAST_REMINDED_AT"),
						"yyyyMMddHHmmss", null, DateTimeStyles.None, out dt)) {
					return null;
				}

				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMddHHmmss") : string.Empty;
				SaveApplicationSetting("SYNC_LAST_REMINDED_AT", dt);
			}
		}

		public DateTime? LastFullSynchronizedAt {
			get {
				string dt = GetApplicationSetting("LAST_FULL_SYNCHRONIZED_AT");
				// Reading has a side effect: the first read of an unset value stores the current
				// UTC time and returns it, so this property is null only if the stored text is
				// malformed.
				if (string.IsNullOrWhiteSpace(dt)) {
					// set and save default if nothing is returned
					dt = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
					SaveApplicationSetting("LAST_FULL_SYNCHRONIZED_AT", dt);
				}

				DateTime dtResult;
				if (!DateTime.TryParseExact(dt,
						"yyyyMMddHHmmss", null, DateTimeStyles.None, out dtResult)) {
					return null;
				}

				return dtResult;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMddHHmmss") : string.Empty;
				SaveApplicationSetting("LAST_FULL_SYNCHRONIZED_AT", dt);
			}
		}

		public DateTime? FullSyncLastRemindedAt {
			get {
				DateTime dt;
				if (!DateTime.TryParseExact(GetApplicationSetting("FULL_SYNC_LAST_REMINDED_AT"),
						"yyyyMMddHHmmss", null, DateTimeStyles.None, out dt)) {
					return null;
				}
				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMddHHmmss") : string.Empty;
				SaveApplicationSetting("FULL_SYNC_LAST_REMINDED_AT", dt);
			}
		}

		/// <summary>
		/// Stored at day precision (yyyyMMdd), so any time of day in an assigned value is dropped
		/// on save.
		/// </summary>
		public DateTime? DallatixExpires {
			get {
				DateTime dt;
				if (!DateTime.TryParseExact(GetApplicationSetting("DALLATIX_EXPIRES"),
						"yyyyMMdd", null, DateTimeStyles.None, out dt)) {
					return null;
				}

				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMdd") : string.Empty;
				SaveApplicationSetting("DALLATIX_EXPIRES", dt);
			}
		}

		public DateTime? DallatixWebExpires {
			get {
				DateTime dt;
				if (!DateTime.TryParseExact(GetApplicationSetting("DALLATIXWEB_EXPIRES"),
						"yyyyMMdd", null, DateTimeStyles.None, out dt)) {
					return null;
				}

				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMdd") : string.Empty;
				SaveApplicationSetting("DALLATIXWEB_EXPIRES", dt);
			}
		}

		/// <summary>
		/// Returns whichever of the two expiry dates is later, or the only one present. If only the
		/// web date is set, it is returned; if both are set and the non-web one is later, that one
		/// replaces it; if neither is set, the result is null.
		/// </summary>
		public DateTime? DallatixUnifiedExpires {
			get {
				DateTime? resultDt = null;

				//If both are null, it will return null

				if (DallatixWebExpires != null) {
					resultDt = DallatixWebExpires;
				}

				if (DallatixExpires != null) {

					if(DallatixWebExpires != null)
					{
						if (DallatixExpires.Value > DallatixWebExpires.Value) {
							resultDt = DallatixExpires;	
						}
					}

					// Covers the case where only DallatixExpires is set; when resultDt already
					// holds a date, it is left as it is.
					resultDt = resultDt == null ? DallatixExpires : resultDt;
				}

				return resultDt;
			}
		}

		// current date time of the logbook, and it saved in user files as xml tag
		public DateTime? CurrentDateTime {
			get {
				DateTime dt;
				// This is the only date setting parsed with AdjustToUniversal; the setter writes
				// the value's own digits without converting its zone.
				if (!DateTime.TryParseExact(GetApplicationSetting("CURRENT_DATE_TIME"),
						"yyyyMMddHHmmss", null, DateTimeStyles.AdjustToUniversal, out dt)) {
					return null;
				}

				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMddHHmmss") : string.Empty;
				SaveApplicationSetting("CURRENT_DATE_TIME", dt);
			}
		}

		public int FreeDemoAccountLogNbLimit {
			get {
				int nbLimit;
				// The limit never drops below the default of 10: stored text "5", or unparsable
				// text, reads as 10, while "25" reads as 25.
				if (!int.TryParse(GetApplicationSetting("FREE_DEMO_ACCOUNT_LOG_NB_LIMIT"), out nbLimit) ||
						nbLimit < DEFAULT_FREE_DEMO_ACCOUNT_LOG_NB_LIMIT) {
					return DEFAULT_FREE_DEMO_ACCOUNT_LOG_NB_LIMIT;
				}

				return nbLimit;
			}
			set {
				// The floor is also enforced on save, so assigning 3 stores "10".
				string nbLimitAsString = Math.Max(DEFAULT_FREE_DEMO_ACCOUNT_LOG_NB_LIMIT, value).ToString();
				SaveApplicationSetting("FREE_DEMO_ACCOUNT_LOG_NB_LIMIT", nbLimitAsString);
			}
		}

		public string FastSpringSubscriptionManagementUrl {
			get {
				string url = GetApplicationSetting("FASTSPRING_SUBSCRIPTION_MANAGEMENT_URL");
				return url;
			}
			set {
				// Null is saved as empty text and surrounding spaces are trimmed; the getter
				// returns the stored text unchanged.
				SaveApplicationSetting("FASTSPRING_SUBSCRIPTION_MANAGEMENT_URL", (value ?? string.Empty).Trim());
			}
		}

		public DateTime? FastSpringSubscriptionNextChargeDate {
			get {
				DateTime dt;
				if (!DateTime.TryParseExact(GetApplicationSetting("FASTSPRING_SUBSCRIPTION_NEXT_CHARGE_DATE"),
						"yyyyMMdd", null, DateTimeStyles.None, out dt)) {
					return null;
				}

				return dt;
			}
			set {
				string dt = value.HasValue ? value.Value.ToString("yyyyMMdd") : string.Empty;
				SaveApplicationSetting("FASTSPRING_SUBSCRIPTION_NEXT_CHARGE_DATE", dt);
			}
		}

		public bool ShowSyncRemainder {
			get {
				string show = GetApplicationSetting("SHOW_SYNC_REMAINDER");
				// Empty means true. The setter writes bool.ToString ("True"/"False"), which
				// bool.Parse accepts; any other non-empty text makes bool.Parse throw here.
				return (string.IsNullOrEmpty(show) ? true : bool.Parse(show));
			}
			set {
				string rep = value.ToString();
				SaveApplicationSetting("SHOW_SYNC_REMAINDER", rep);
			}
		}

		public SynchronizationTask.SynchronizationTaskScale SyncScale {
			get {
				string synScale = GetApplicationSetting("SYNC_SCALE");
				if (string.IsNullOrWhiteSpace(synScale)) {
					return SynchronizationTask.SynchronizationTaskScale.Full;
				} else {
					// The enum is stored as its integer value. Empty text falls back to Full, but
					// non-numeric text makes Convert.ToInt32 throw.
					return (SynchronizationTask.SynchronizationTaskScale)Convert.ToInt32(synScale);
				}
			}
			set {
				string syncScaleConverted = Convert.ToString((int)value);
				SaveApplicationSetting("SYNC_SCALE", syncScaleConverted);
			}
		}

		public string ReportPreviewHeader {
			get {
				return GetApplicationSetting("REPORT_PREVIEW_HEADER", "IMAGE");
			}
			set {
				// Case is normalized and only IMAGE or TABLE is kept: "table" is saved as "TABLE",
				// and anything else is saved as "IMAGE".
				string rep = value.ToUpperInvariant();
				if ((rep != "IMAGE") && (rep != "TABLE")) {
					rep = "IMAGE";
				}

				SaveApplicationSetting("REPORT_PREVIEW_HEADER", rep);
			}
		}

		public bool ShowReportPreview {
			get {
				return (GetApplicationSetting("SHOW_REPORT_PREVIEW", "YES") == "YES");
			}
			set {
				string rep = value ? "YES" : "NO";
				SaveApplicationSetting("SHOW_REPORT_PREVIEW", rep);
			}
		}

		public double ReportPreviewHeight {
			get {
				double dbl = 0;
				// The stored value is MXM-encoded, but the fallback "200" is plain text of length
				// 3, which Decode rejects as too short. The parse then fails and the explicit 200
				// below supplies the default.
				if (!double.TryParse(MXMEncoder.Decode(GetApplicationSetting("REPORT_PREVIEW_HEIGHT", "200").Trim()), out dbl)) {
					dbl = 200D;
				}

				return dbl;
			}
			set {
				string encodedDbl = MXMEncoder.Encode(value.ToString());
				SaveApplicationSetting("REPORT_PREVIEW_HEIGHT", encodedDbl);
			}
		}

		public string UserAuthenticationToken {
			get {
				// Builds the text "email=password" from the two settings and MXM-encodes it.
				// Because Encode goes through Encoding.ASCII, any non-ASCII character becomes '?'
				// before encoding.
				return MXMEncoder.Encode(string.Format("{0}={1}", this.UserEmail, this.UserPassword));
			}
		}

		public bool IsDemoAccount {
			get {
				// An account is treated as demo only when the unified expiry equals exactly this
				// fixed date. A later real expiry, or no expiry at all, means not demo.
				DateTime demoDt = new DateTime(1980, 1,1);

				DateTime? unifiedExpires = this.DallatixUnifiedExpires;

				if(unifiedExpires == null)
				{
					return false;
				}

				return (unifiedExpires.Value == demoDt);
			}
		}

		public string LogbookBackupFolder {
			get {
				return GetApplicationSetting("LOGBOOK_BACKUP_FOLDER");
			}
			set {
				// Assigning the same path again skips the save.
				if (LogbookBackupFolder != value) {
					SaveApplicationSetting("LOGBOOK_BACKUP_FOLDER", value);
				}
			}
		}

		public string FirstName {
			get {
				return GetApplicationSetting("FIRST_NAME", string.Empty);
			}
			set {
				string rep = value;
				SaveApplicationSetting("FIRST_NAME", rep);
			}
		}

		public string LastName {
			get {
				return GetApplicationSetting("LAST_NAME", string.Empty);
			}
			set {
				string rep = value;
				SaveApplicationSetting("LAST_NAME", rep);
			}
		}

		public string Company {
			get {
				return GetApplicationSetting("COMPANY", string.Empty);
			}
			set {
				string rep = value;
				SaveApplicationSetting("COMPANY", rep);
			}
		}

		public string Address {
			get {
				return GetApplicationSetting("ADDRESS", string.Empty);
			}
			set {
				string rep = value;
				SaveApplicationSetting("ADDRESS", rep);
			}
		}

		public string Phone {
			get {
				return GetApplicationSetting("PHONE", string.Empty);
			}
			set {
				string rep = value;
				SaveApplicationSetting("PHONE", rep);
			}
		}

		public string Fax {
			get {
				return GetApplicationSetting("FAX", string.Empty);
			}
			set {
				string rep = value;
				SaveApplicationSetting("FAX", rep);
			}
		}

		public string LogbookMode {
			get {
				// When unset, the logbook mode falls back to the flight-logged record type from
				// RecordTypeHelper.
				return GetApplicationSetting("LOGBOOK_MODE", RecordTypeHelper.FlightLogged);
			}
			set {
				string rep = value;
				SaveApplicationSetting("LOGBOOK_MODE", rep);
			}
		}

		public string LogbookThemeVariant {
			get {
				return GetApplicationSetting("LOGBOOK_THEME_VARIANT", "LIGHT");
			}
			set {
				SaveApplicationSetting("LOGBOOK_THEME_VARIANT", value);
			}
		}

		public bool LogbookThemeAutoSwitch {
			get {
				return (GetApplicationSetting("LOGBOOK_THEME_AUTO", "YES") == "YES");
			}
			set {
				string rep = value ? "YES" : "NO";
				SaveApplicationSetting("LOGBOOK_THEME_AUTO", rep);
			}
		}

		public bool ShowBottomDataEntryPopup {
			get {
				return (GetApplicationSetting("SHOW_BOTTOM_DATA_ENTRY_POPUP", "YES") == "YES");
			}
			set {
				string rep = value ? "YES" : "NO";
				SaveApplicationSetting("SHOW_BOTTOM_DATA_ENTRY_POPUP", rep);
			}
		}

		public bool PostponeReminder {
			get {
				// Unlike the other YES/NO flags, this one defaults to NO, so it stays off until it
				// is set.
				return (GetApplicationSetting("POSTPONE_REMINDER", "NO") == "YES");
			}
			set {
				string rep = value ? "YES" : "NO";
				SaveApplicationSetting("POSTPONE_REMINDER", rep);
			}
		}

		public int UiCategoryIndex {
			get {
				int uiCategoryIndex = 2;
				string uiCategoryIndexString = GetApplicationSetting("UI_CATEGORY_INDEX");
				if (!string.IsNullOrWhiteSpace(uiCategoryIndexString)) {
					// Only empty or whitespace text falls back to 2. Non-empty text that fails to
					// parse makes TryParse write 0 into the variable, so "abc" reads as 0, not 2.
					int.TryParse(uiCategoryIndexString, out uiCategoryIndex);
				}

				return uiCategoryIndex;
			}
			set {
				SaveApplicationSetting("UI_CATEGORY_INDEX", value.ToString());
			}
		}

		public int DataCategoryIndex {
			get {
				int dataCategoryIndex = 2;
				string dataCategoryIndexString = GetApplicationSetting("DATA_CATEGORY_INDEX");
				if (!string.IsNullOrWhiteSpace(dataCategoryIndexString)) {
					int.TryParse(dataCategoryIndexString, out dataCategoryIndex);
				}

				return dataCategoryIndex;
			}
			set {
				SaveApplicationSetting("DATA_CATEGORY_INDEX", value.ToString());
			}
		}

		// 3.2/ minimal methods

		public string GetApplicationSetting(string pSettingName) {
			// Uses empty text as the "not set" default that the date and number parsers above
			// treat as missing.
			return GetApplicationSetting(pSettingName, string.Empty);
		}

		public virtual void ResetApplicationSettings() {
		}

		// 3.3/ folder path manipulation
		public string GetFullPathInDataFolder(string pRelativePath) {
			// Path.Combine returns pRelativePath unchanged if it is rooted, so an absolute
			// argument escapes the data folder.
			return Path.Combine(DataRootFolder, pRelativePath);
		}

		public virtual void SpecialTreatmentForFileCreatedInDataFolder(string pFileFullPath) {
		}

		public string GetFullPathInTemporaryFolder(string pRelativePath) {
			return Path.Combine(TemporaryRootFolder, pRelativePath);
		}

		public virtual byte[] GetRalreviaDbTemplateBytes() {
			throw new NotImplementedException("ApplicationData.GetRalreviaDbTemplateBytes must be implemented to use Ralrevia-related features");
		}

		public virtual byte[] GetMasterAircraftDbTemplateBytes() {
			throw new NotImplementedException("ApplicationData.GetMasterAircraftDbTemplateBytes must be implemented to use master aircraft-related features");
		}

		// 3.5/ Ralrevia related, all this requires that the app is ready to handle ralrevia related files

		public virtual string UserFilesFolder {
			get {
				throw new NotImplementedException("ApplicationData.UserFilesFolder must be implemented");
			}
		}

		public string GetFullPathInUserFilesFolder(string pRelativePath) {
			return Path.Combine(UserFilesFolder, pRelativePath);
		}

		public string GetUserFileLocationForUniqueName(string pUniqueName) {
			string fileFullPath = string.Empty;

			// Unique names are matched in upper case, so stored user files are expected to have
			// upper-case base names, e.g. "abc" searches for "ABC.*".
			pUniqueName = (pUniqueName ?? string.Empty).Trim().ToUpperInvariant();
			if (pUniqueName != string.Empty) {
				// Any extension matches. When several files share the base name, the first one
				// Directory.GetFiles returns is used, and GetFiles throws if UserFilesFolder does
				// not exist.
				List<string> files = Directory.GetFiles(this.UserFilesFolder, pUniqueName + ".*").ToList();
				foreach (string file in files) {
					// Returns empty text when the name is blank or no file matches.
					if (File.Exists(file)) {
						fileFullPath = file;
						break;
					}
				}
			}

			return fileFullPath;
		}

		public virtual bool IsUserFileTypeSupportedByExtension(string pExtension) {
			bool isSupported = false;

			if (!string.IsNullOrWhiteSpace(pExtension)) {
				// The check ignores case, surrounding spaces and a leading dot, so ".JPG", "jpg"
				// and " Jpg " are all accepted. Only the ten extensions listed count as supported.
				pExtension = pExtension.Trim().TrimStart('.').ToLowerInvariant();
				switch (pExtension) {
					case "jpg":
					case "png":
					case "gif":
					case "pdf":
					case "rtf":
					case "doc":
					case "xls":
					case "jpeg":
					case "docx":
					case "xlsx":
						isSupported = true;
						break;

					default:
						isSupported = false;
						break;
				}
			}

			return isSupported;
		}

		public string GetUserFileLocationForUniqueNameIfPresentAndSupported(string pUniqueName) {
			string velcroFileLocation = string.Empty;

			string fileFullPath = GetUserFileLocationForUniqueName(pUniqueName);
			if (fileFullPath != string.Empty) {
				// Combines the lookup with the extension check: a file that exists but has an
				// unlisted extension, such as ".txt", gives empty text, the same as a file that is
				// missing.
				string extension = Path.GetExtension(fileFullPath).Trim().TrimStart('.').ToLowerInvariant();
				if (IsUserFileTypeSupportedByExtension(extension)) {
					velcroFileLocation = fileFullPath;
				}
			}

			return velcroFileLocation;
		}

		public virtual string RalreviaImagesFolder {
			get {
				throw new NotImplementedException("ApplicationData.RalreviaImagesFolder must be implemented to use Ralrevia-related features");
			}
		}

		public string GetFullPathInRalreviaImagesFolder(string pRelativePath) {
			return Path.Combine(RalreviaImagesFolder, pRelativePath);
		}

		public virtual string RalreviaBinaryDataFolder {
			get {
				throw new NotImplementedException("ApplicationData.RalreviaBinaryDataFolder must be implemented to use Ralrevia-related features");
			}
		}

		public string GetFullPathInRalreviaBinaryDataFolder(string pRelativePath) {
			return Path.Combine(RalreviaBinaryDataFolder, pRelativePath);
		}

		public virtual string RalreviaGroupAbbreviation {
			get {
				throw new NotImplementedException("ApplicationData.RalreviaGroupAbbreviation must be implemented to use Ralrevia-related features");
			}
		}

		private string mDbBackupFolder = null;
		public virtual string DbBackupFolder {
			get {
				// Resolved once and cached. A failure while creating the folder is cached as empty
				// text, so no later call retries. Exceptions from DataRootFolder itself occur
				// before the try and propagate.
				if(mDbBackupFolder == null) {
					mDbBackupFolder = Path.Combine(DataRootFolder, "DbBackup");
					try {
						if (!Directory.Exists(mDbBackupFolder)) {
							Directory.CreateDirectory(mDbBackupFolder);
						}
					} catch(Exception) {
						mDbBackupFolder = string.Empty;
					}
					// Logged only on the first resolution, because later calls return the cached
					// value.
					DLogger.WriteLog("DbBackupFolder: {0}", mDbBackupFolder);
				}

				return mDbBackupFolder;
			}
		}

		public string GetFullPathInDbBackupFolder(string pRelativePath) {
			return Path.Combine(DbBackupFolder, pRelativePath);
		}

		public virtual bool IsMasterAircraftSupported {
			get {
				return false;
			}
		}

		public abstract string DataRootFolder { get; }
		public abstract string TemporaryRootFolder { get; }

		public abstract byte[] GetMasterDbTemplateBytes();
		public abstract byte[] GetAnalysisDbTemplateBytes();
		public abstract string[] GetAircraftCharacteristicConfigurationLines();

		public virtual string ExternalPath { get; }

		public virtual void CopyFilesToNewExternalFolderIfNeeded() {
		}

		public virtual void EnsureNomediaFiles() {
		}

		public abstract void OpenUrl_Printing(string reportName = "", bool isSynqRequired = true);
		public abstract string SaveImageToUserFiles(string pImagePath);

		public virtual bool IsSupportedImageFile(string pUniqueName, string pStoredFilePath) {
			throw new NotImplementedException("ApplicationData.IsSupportedImageFile must be implemented to use features");
		}

		public abstract bool IsChoosingFilesAvailable { get; }
		public abstract bool IsCameraAvailable { get; }

		public virtual float GetFitTextSize(string text, float fontSize) {
			throw new NotImplementedException("ApplicationData.GetFitTextSize must be implemented to use features");
		}

		/// <summary>
		/// The name DALLATIX maps to a built-in logo constant; any other name is looked up as a
		/// stored photo and yields empty text when it is not found.
		/// </summary>
		public string GetLogoPath(string logoName) {
			logoName = (logoName ?? string.Empty).Trim().ToUpperInvariant();

			if (logoName == "DALLATIX") {
				return RalreviaHelper.Images.DALLATIX_PRINTING_LOGO;
			}

			return GetEtcPhotoPath(logoName);
		}

		public string GetEtcPhotoPath(string photoName) {
			photoName = (photoName ?? string.Empty).Trim().ToUpperInvariant();

			// The name is upper-cased above and bound as a parameter, so it is compared in the
			// same case that GetUserFileLocationForUniqueName searches with.
			EtcPhoto etcPhoto = EtcPhoto.ReadFirst("UniqueName=@UniqueName", "@UniqueName", photoName);

			if (etcPhoto == null) {
				return string.Empty;
			}

			// Goes through the container instance rather than this object, so the currently
			// registered implementation decides the file lookup.
			return ApplicationData.Instance.GetUserFileLocationForUniqueNameIfPresentAndSupported(etcPhoto.UniqueName);
		}

		private string mBlobStorageFolder = null;
		public virtual string BlobStorageFolder {
			get {
				if (mBlobStorageFolder == null) {
					try {
						// Placed beside the user files folder by going up one level. Because
						// UserFilesFolder is read inside the try, its NotImplementedException is
						// also caught and cached as empty text, which disables blob storage.
						mBlobStorageFolder = Path.Combine(UserFilesFolder, "../BlobStorage");
						if (!Directory.Exists(mBlobStorageFolder)) {
							Directory.CreateDirectory(mBlobStorageFolder);
						}
					} catch(Exception) {
						mBlobStorageFolder = string.Empty;
					}
					DLogger.WriteLog("BlobStorageFolder: {0}", mBlobStorageFolder);
				}

				return mBlobStorageFolder;
			}
		}

		public virtual void ClearBlobStorageFolder() {
			if(string.IsNullOrEmpty(BlobStorageFolder)) {
				return;
			}

			// Deletes only the subfolders (one per table) with their contents; files sitting
			// directly in the blob folder stay. Each folder that fails to delete is skipped, and
			// the loop continues with the rest.
			string[] folders = Directory.GetDirectories(BlobStorageFolder);
			foreach(string folder in folders) {
				try {
					Directory.Delete(folder, true);
				}
				catch {
					// ignore for now
				}
			}
		}

		public virtual void StoreBlobStorageFile(string pTableName, string pFieldName, string pGlobalId, byte[] pBlobData) {
			if(pBlobData == null) {
				return;
			}

			// Names are normalized the same way as in GetBlobStorageFileFullPath, so both methods
			// produce the same path. For example, id "ab-12" becomes file "AB12.dat" under
			// TABLE/FIELD.
			pTableName = (pTableName?.Trim().ToUpperInvariant() ?? string.Empty);
			pFieldName = (pFieldName?.Trim().ToUpperInvariant() ?? string.Empty);
			pGlobalId = (pGlobalId?.Replace("-", string.Empty).Trim().ToUpperInvariant() ?? string.Empty);

			if(pGlobalId != string.Empty) {
				// Returns empty text when blob storage is unavailable or DataManager does not list
				// the table and field as a blob field; in both cases nothing is written.
				string folder = EnsureBlobStorageTableFieldFolder(pTableName, pFieldName);
				if(folder != string.Empty) {
					string filename = pGlobalId + ".dat";
					string fullPath = Path.Combine(folder, filename);
					// WriteAllBytes replaces any earlier blob for the same id. An empty array
					// still writes an empty file; only null is skipped.
					File.WriteAllBytes(fullPath, pBlobData);
					// Lets the platform hook post-process each newly written file.
					SpecialTreatmentForFileCreatedInDataFolder(fullPath);
				}
			}
		}

		public virtual string EnsureBlobStorageTableFieldFolder(string pTableName, string pFieldName) {
			string folder = string.Empty;

			if(string.IsNullOrEmpty(BlobStorageFolder)) { 
				return string.Empty;
			}

			pTableName = (pTableName?.Trim().ToUpperInvariant() ?? string.Empty);
			pFieldName = (pFieldName?.Trim().ToUpperInvariant() ?? string.Empty);

			// Folders are created only for fields DataManager recognizes as blobs; other pairs get
			// empty text back.
			if(DataManager.IsBlobField(pTableName, pFieldName)) {
				string tableFolder = Path.Combine(BlobStorageFolder, pTableName);
				if(!Directory.Exists(tableFolder)) {
					Directory.CreateDirectory(tableFolder);
				}

				folder = Path.Combine(tableFolder, pFieldName);
				if(!Directory.Exists(folder)) {
					Directory.CreateDirectory(folder);
				}
			}

			return folder;
		}

		public string GetBlobStorageFileFullPath(string pTableName, string pFieldName, string pGlobalId) {
			string fullPath = string.Empty;

			pTableName = (pTableName?.Trim().ToUpperInvariant() ?? string.Empty);
			pFieldName = (pFieldName?.Trim().ToUpperInvariant() ?? string.Empty);
			pGlobalId = (pGlobalId?.Replace("-", string.Empty).Trim().ToUpperInvariant() ?? string.Empty);

			if(pTableName != string.Empty && pFieldName != string.Empty && pGlobalId != string.Empty) {
				// Builds the path only and checks neither that the file exists nor that the field
				// is a blob field. If BlobStorageFolder is empty, the result is relative, such as
				// "TABLE/FIELD/ID.dat".
				fullPath = Path.Combine(BlobStorageFolder, pTableName, pFieldName, pGlobalId + ".dat");
			}

			return fullPath;
		}

		// for asset on platforms with particular featured (like android)
		// default implementation does not use the path at all
		public virtual string GetAssetFullPath(string pRelativePath) {
			// The default keeps only the file name, dropping any directories, e.g. "img/a.png"
			// gives "a.png".
			return Path.GetFileName(pRelativePath);
		}
	}

	public static class CompressionHelper {

		public static void GZipCompressFile(string pInFileName, string pOutFileName) {
			using(FileStream inFileStream = File.OpenRead(pInFileName)) {
				using(FileStream outFileStream = File.Create(pOutFileName)) {
					using(System.IO.Compression.GZipStream compressionStream = new System.IO.Compression.GZipStream(outFileStream, System.IO.Compression.CompressionMode.Compress)) {
						// The streams are nested so the GZip stream is disposed first and writes
						// its trailer before the output file closes. File.Create overwrites an
						// existing output file.
						inFileStream.CopyTo(compressionStream);
					}
				}
			}
		}

		public static void GZipDecompressFile(string pInFileName, string pOutFileName) {
			using(FileStream inFileStream = File.OpenRead(pInFileName)) {
				using(FileStream outFileStream = File.Create(pOutFileName)) {
					// Reads the whole GZip input into the output file, which File.Create
					// overwrites if it already exists.
					using(System.IO.Compression.GZipStream decompressionStream = new System.IO.Compression.GZipStream(inFileStream, System.IO.Compression.CompressionMode.Decompress)) {
						decompressionStream.CopyTo(outFileStream);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reversible hex text encoding. The first two hex digits are an XOR checksum of the plain
	/// bytes, followed by each byte XORed with a mask that depends on its position. Decode returns
	/// empty text for anything it cannot verify.
	/// </summary>
	public static class MXMEncoder {

		public static string Encode(string pString) {
			string encodedString = string.Empty;
			if (!string.IsNullOrEmpty(pString)) {
				StringBuilder tmp = new StringBuilder();
				// Characters outside ASCII become '?' here, so they do not survive a round trip.
				byte[] str = Encoding.ASCII.GetBytes(pString);
				byte CBC = 0;
				for (int i = 0; i < str.Length; i++) {
					byte tempByte = str[i];
					// % binds tighter than -, so the mask is 0xFF - ((i+1) % 256). For "A" (0x41)
					// at i=0 the mask is 0xFE, which gives 0xBF; the checksum is 0x41, so the
					// output is "41BF".
					byte newByte = (byte)(tempByte ^ (0xFF - (i + 1) % 256));
					CBC ^= tempByte;
					tmp.AppendFormat("{0:X2}", newByte);
				}
				// The checksum is XORed over the original bytes, so Decode can recompute it from
				// the bytes it recovers.
				encodedString = string.Format("{0:X2}{1}", CBC, tmp.ToString());
			}

			return encodedString;
		}

		public static string Decode(string pEncodedString) {

			string decodedString = string.Empty;
			// Input of three characters or fewer is rejected, which excludes a checksum with no
			// data, e.g. plain text "200" decodes to empty text.
			if (pEncodedString != null && pEncodedString.Length > 3) {
				List<byte> tmp = new List<byte>();
				bool parseOk = true;
				byte CBC = 0;
				int i = 0;
				// i counts pairs from 1 so it matches the (i + 1) position used by Encode. A
				// trailing odd character is never read. Decoding "41BF": pair "BF" XOR 0xFE gives
				// 0x41, whose checksum 0x41 matches the prefix.
				for (int p = 2; p <= pEncodedString.Length - 2; p += 2) {
					i++;
					byte b = 0;
					if (byte.TryParse(pEncodedString.Substring(p, 2), NumberStyles.AllowHexSpecifier, null, out b)) {
						byte newByte = (byte)(b ^ (0xFF - (i % 256)));
						CBC ^= newByte;
						tmp.Add(newByte);
					} else {
						parseOk = false;
						break;
					}
				}
				if (!parseOk) {
					decodedString = string.Empty;
				} else {
					byte CBCInString = 0;
					if (!byte.TryParse(pEncodedString.Substring(0, 2), NumberStyles.AllowHexSpecifier, null, out CBCInString)) {
						decodedString = string.Empty;
					} else if (CBCInString != CBC) { //defective string
						decodedString = string.Empty;
					} else {
						decodedString = Encoding.ASCII.GetString(tmp.ToArray<byte>());
					}
				}
			}

			return decodedString;
		}
	}

	/// <summary>
	/// A span of whole days whose bounds are ordered no matter which order the arguments come in.
	/// </summary>
	public class DateRange {

		public DateTime MinDate;
		public DateTime MaxDate;

		public DateRange(DateTime pDate1, DateTime pDate2) {
			// The time of day is dropped before comparing, so two times on the same day give
			// MinDate equal to MaxDate.
			pDate1 = pDate1.Date;
			pDate2 = pDate2.Date;
			this.MinDate = pDate1 < pDate2 ? pDate1 : pDate2;
			this.MaxDate = pDate1 > pDate2 ? pDate1 : pDate2;
		}
	}
}
