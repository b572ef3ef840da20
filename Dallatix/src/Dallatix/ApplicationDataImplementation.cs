/*
 * Implements ApplicationData for the Windows build: the app's name and version, a settings store
 * in an XML configuration file under the data root, data folders under LocalApplicationData that
 * are created and cached on first access, and asset reads for database templates and the aircraft
 * list. Every settings read and write goes through the lazy Configuration property, which opens
 * the file at SettingsFilePath on first use. If the file cannot be parsed, that property deletes
 * it and opens a fresh one. ResetApplicationSettings clears the cached Configuration, so the next
 * access reopens the file from scratch.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;

using Newtonsoft.Json;

using CommonLibrary.Logging;
using Dallatix.Core;
using Dallatix.Core.Utilities;

namespace Dallatix
{
	public class ApplicationDataImplementation : ApplicationData
	{
		#region Private members
		/// <summary>
		/// Cached settings path; stays null until SettingsFilePath is first read.
		/// </summary>
		private string mSettingsFilePath;
		private Configuration mConfiguration;
		private string mDataRootFolder;
		private string mTemporaryRootFolder;
		private string mUserFilesFolder;
		private string mRalreviaImagesFolder;
		private string mRalreviaBinaryDataFolder;
		#endregion

		#region Init

		public ApplicationDataImplementation()
		{
			mDataRootFolder = null;
			mTemporaryRootFolder = null;
		}

		#endregion


		#region Application Info
		public override string ApplicationName
		{
			get { return "Dallatix for Windows"; }
		}

		public override string ApplicationVersion
		{
			get
			{
				return Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}
		#endregion

		#region Config files
		/// <summary>
		/// Built once from DataRootFolder, so the first read also creates the data root folder.
		/// ResetApplicationSettings leaves this cache in place.
		/// </summary>
		private string SettingsFilePath
		{
			get
			{
				if (string.IsNullOrEmpty(mSettingsFilePath))
				{
					mSettingsFilePath = Path.Combine(DataRootFolder, "dallatix.config");
										
				}

				return mSettingsFilePath;
			}
		}

		/// <summary>
		/// On ConfigurationErrorsException the file is deleted and reopened, so all stored settings
		/// are lost. On any other exception the file is reset only if it is zero-length or its text
		/// is not valid XML. Otherwise the exception is only logged, mConfiguration stays null,
		/// null is returned, and the next access tries to open the file again.
		/// </summary>
		private Configuration Configuration
		{
			get
			{

				if (mConfiguration == null)
				{
					try
					{
						CreateOrConnectToConfigurationFile();

					}
					catch (ConfigurationErrorsException ex)
					{
						DLogger.WriteLog(ex);
						ResetApplicationSettings();
						CreateOrConnectToConfigurationFile();
					}
					catch (Exception ex)
					{
						var lFileInfo = new FileInfo(SettingsFilePath);
						if((lFileInfo.Length == 0) || (!File.ReadAllText(SettingsFilePath).IsValidXml()))
						{
							ResetApplicationSettings();
							CreateOrConnectToConfigurationFile();
						}

						DLogger.WriteLog(ex);
					}
				}

				return mConfiguration;
			}
		}

		private void CreateOrConnectToConfigurationFile()
		{
			ExeConfigurationFileMap lFileMap = new ExeConfigurationFileMap { ExeConfigFilename = SettingsFilePath };
			// ConfigurationUserLevel.None opens the file at the mapped path directly rather than a
			// per-user file. A missing file opens as an empty configuration that Save writes out.
			mConfiguration = ConfigurationManager.OpenMappedExeConfiguration(lFileMap, ConfigurationUserLevel.None);
		}
		#endregion

		#region Application settings storage
		public override string GetApplicationSetting(string pSettingName, string pDefaultValue)
		{
			string lResult = pDefaultValue;
			// The trimmed name goes through Crypt before lookup, so keys in the file are stored in
			// that form. SaveApplicationSetting must apply the same transform for the two methods
			// to find each other's keys. Contains is the LINQ overload with default string
			// equality, which is case-sensitive.
			pSettingName = (pSettingName.Trim()).Crypt();
			var lAllKeys = Configuration.AppSettings.Settings;
			bool lNameIsStored = lAllKeys.AllKeys.Contains(pSettingName);
			// A missing key returns pDefaultValue exactly as passed, without trimming or Decrypt.
			if (lNameIsStored)
			{
				lResult = (lAllKeys[pSettingName].Value.Trim()).Decrypt();
			}


			return lResult;
		}

		/// <summary>
		/// Name and value are both trimmed and passed through Crypt, matching the read path. A null
		/// name or value throws NullReferenceException at Trim.
		/// </summary>
		public override void SaveApplicationSetting(string pSettingName, string pSettingValue)
		{
			pSettingValue =  (pSettingValue.Trim()).Crypt();
			pSettingName = (pSettingName.Trim()).Crypt();
			var lAllKeys = Configuration.AppSettings.Settings;
			bool lNameIsStored = lAllKeys.AllKeys.Contains(pSettingName);
			if (lNameIsStored)
			{
				lAllKeys[pSettingName].Value = pSettingValue;
			}
			else
			{
				lAllKeys.Add(pSettingName, pSettingValue);
			}

			// Each call writes the file right away, writing only the properties that have changed.
			Configuration.Save(ConfigurationSaveMode.Modified);
		}

		/// <summary>
		/// Does nothing on this platform. WizardView.DoSave still calls it after setting the user's
		/// email and password.
		/// </summary>
		public override void SynchronizeApplicationSettings() { }


		public override void ResetApplicationSettings()
		{
			// Clearing the cache first makes the next Configuration access reopen the file.
			// Because the file is gone by then, it opens as an empty configuration.
			mConfiguration = null;
			if (File.Exists(SettingsFilePath))
			{
				File.Delete(SettingsFilePath);
			}
		}
		#endregion

		#region File Management

		public override string DataRootFolder
		{
			get
			{
				// Under LocalApplicationData, as Harbor Labs\Dallatix; the folder is created on
				// first access and the path is cached.
				if (mDataRootFolder == null)
				{
					mDataRootFolder = Path.Combine (Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) , @"Harbor Labs")  ;
					mDataRootFolder = Path.Combine(mDataRootFolder, @"Dallatix");
					if (!Directory.Exists(mDataRootFolder))
					{
						Directory.CreateDirectory(mDataRootFolder);
					}

					DLogger.WriteLog("DataRootFolder: {0}", mDataRootFolder);
				}

				return mDataRootFolder;
			}
		}

		public override string TemporaryRootFolder
		{
			get
			{
				if (mTemporaryRootFolder == null)
				{
					// Unlike the user folders below, this one has no try/catch, so a failure in
					// CreateDirectory reaches the caller.
					mTemporaryRootFolder = Path.Combine(DataRootFolder, "tmp");
					if (!Directory.Exists(mTemporaryRootFolder))
					{
						Directory.CreateDirectory(mTemporaryRootFolder);
					}

					DLogger.WriteLog("TemporaryRootFolder: {0}", mTemporaryRootFolder);
				}

				return mTemporaryRootFolder;
			}
		}
		#endregion

		#region Databases Management

		/// <summary>
		/// Read from the asset folder on every call with no caching. A missing asset throws from
		/// File.ReadAllBytes.
		/// </summary>
		public override byte[] GetMasterDbTemplateBytes()
		{
			return File.ReadAllBytes(AssetHelper.GetFullPath("master.sqlite"));
		}

		public override byte[] GetAnalysisDbTemplateBytes()
		{
			return File.ReadAllBytes(AssetHelper.GetFullPath("analysis.sqlite"));
		}

		public override byte[] GetRalreviaDbTemplateBytes()
		{
			return File.ReadAllBytes(AssetHelper.GetFullPath("ralrevia.sqlite"));
		}
		#endregion

		#region Aircraft

		public override byte[] GetMasterAircraftDbTemplateBytes()
		{
			return File.ReadAllBytes(AssetHelper.GetFullPath("master_aircraft.sqlite"));
		}

		public override string[] GetAircraftCharacteristicConfigurationLines()
		{
			return File.ReadAllLines(AssetHelper.GetFullPath("AIRCRAFT_CHARACTERISTICS_MASTERLIST.txt"));
		}
		#endregion

		#region User Files

		public override string UserFilesFolder
		{
			get 
			{
				if (mUserFilesFolder == null)
				{
					// If the folder cannot be created, the cache holds an empty string. Creation
					// is then never retried, and callers get "" instead of a path.
					mUserFilesFolder = Path.Combine(DataRootFolder, "UserFiles");
					try
					{
						if (!Directory.Exists(mUserFilesFolder))
						{
							Directory.CreateDirectory(mUserFilesFolder);
						}
					}
					catch (Exception)
					{
						mUserFilesFolder = string.Empty;
					}

					DLogger.WriteLog("UserFilesFolder: {0}", mUserFilesFolder);
				}

				return mUserFilesFolder;
			}
		}

		public override string RalreviaImagesFolder
		{
			get 
			{
				if (mRalreviaImagesFolder == null)
				{
					mRalreviaImagesFolder = Path.Combine(DataRootFolder, "RalreviaImages");
					try
					{
						if (!Directory.Exists(mRalreviaImagesFolder))
						{
							Directory.CreateDirectory(mRalreviaImagesFolder);
						}
					}
					catch (Exception)
					{
						mRalreviaImagesFolder = string.Empty;
					}

					DLogger.WriteLog("RalreviaImagesFolder: {0}", mRalreviaImagesFolder);
				}

				return mRalreviaImagesFolder;
			}
		}

		public override string RalreviaBinaryDataFolder
		{
			get 
			{
				if (mRalreviaBinaryDataFolder == null)
				{
					mRalreviaBinaryDataFolder = Path.Combine(DataRootFolder, "RalreviaBinaryData");
					try
					{
						if (!Directory.Exists(mRalreviaBinaryDataFolder))
						{
							Directory.CreateDirectory(mRalreviaBinaryDataFolder);
						}
					}
					catch (Exception)
					{
						mRalreviaBinaryDataFolder = string.Empty;
					}

					DLogger.WriteLog("RalreviaBinaryDataFolder: {0}", mRalreviaBinaryDataFolder);
				}

				return mRalreviaBinaryDataFolder;
			}
		}

		public override string RalreviaGroupAbbreviation
		{
			get { return "SLI"; }
		}
		#endregion

		public override bool IsMasterAircraftSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Delegates to ApplicationHelper with the same arguments.
		/// </summary>
		public override void OpenUrl_Printing(string reportName = "", bool isSynqRequired = true)
		{
			ApplicationHelper.OpenUrl_Printing(reportName, isSynqRequired);
		}

		public override string SaveImageToUserFiles(string pImagePath)
		{
			return Helpers.UserFileHelper.SaveImageToUserFiles(pImagePath);
		}

		// A PC has file dialogs and no camera.
		public override bool IsChoosingFilesAvailable => true;

		public override bool IsCameraAvailable => false;
	}
}
