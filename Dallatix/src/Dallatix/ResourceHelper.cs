/*
 * Acts as a static registry of the app's bundled assets. It finds an Assets folder inside the main
 * bundle's resource directory, turns relative names into full paths under it, and hands out
 * NSImage objects built from files in its Images subfolder. Each image property loads its file on
 * first access and keeps the result in a private static field, so later reads return the same
 * shared instance. CopyContentToTemporaryFolder mirrors the Content subfolder into the
 * application's temporary folder through a recursive copy. Link-status images are cached in a
 * dictionary keyed by a colour word, and flag names are built by putting a fixed prefix in front
 * of a base name from the Country model.
 */
using System;
using System.IO;
using MonoMac.AppKit;
using System.Collections.Generic;

namespace Dallatix
{
	/// <summary>
	/// Every member that does work is static and backed by static fields, so the caches last for
	/// the whole process and are shared by every caller; nothing in this class clears or reloads
	/// them once they are filled.
	/// </summary>
	public class ResourceHelper
	{
		#region Constants
		/// <summary>
		/// Prefix joined to the Country model's base name in GetFlagForAircraftRegistration; a base
		/// name B becomes "flag_B", with no folder or extension added.
		/// </summary>
		private const string mFlagNameStart = "flag_";
		#endregion

		#region Inner classes
		#endregion

		#region Custom Events

		#endregion

		#region Private Variables
		/// <summary>
		/// Holds the combined Assets path once ResourceRootFolder has built it; null means it has
		/// not been computed yet, so the bundle is queried only on the first read.
		/// </summary>
		private static string mResourceRootFolder = null;
		/// <summary>
		/// Each NSImage field below backs the property of the same name without the m prefix. Null
		/// means the file has not been loaded yet; once a field is set it is never reset, so the
		/// first loaded image is returned for the rest of the run.
		/// </summary>
		private static NSImage mSplashImage = null;
		private static NSImage mFirstPage = null;
		private static NSImage mPreviousPage = null;
		private static NSImage mNextPage = null;
		private static NSImage mLastPage = null;
		private static NSImage mLogbookNormal = null;
		private static NSImage mLogbookOver = null;
		private static NSImage mAircraftNormal = null;
		private static NSImage mAircraftOver = null;
		private static NSImage mAirportsNormal = null;
		private static NSImage mAirportsOver = null;
		private static NSImage mSummaryNormal  = null;
		private static NSImage mSummaryOver  = null;
		private static NSImage mOtherRecordsAndTools  = null;
		private static NSImage mOtherRecordsAndToolsOver  = null;
		private static NSImage mSetupNormal  = null;
		private static NSImage mSetupOver  = null;
		private static NSImage mPeopleNormal  = null;
		private static NSImage mPeopleOver  = null;
		private static NSImage mCurrencyNormal  = null;
		private static NSImage mCurrencyOver  = null;
		private static NSImage mLicensingNormal  = null;
		private static NSImage mLicensingOver  = null;
		private static NSImage mMedicalNormal  = null;
		private static NSImage mMedicalOver  = null;
		private static NSImage mCareerMilestonesNormal  = null;
		private static NSImage mCareerMilestonesOver  = null;
		private static NSImage mImportExportNormal  = null;
		private static NSImage mImportExportOver  = null;
		private static NSImage mLogOutNormal = null;
		private static NSImage mEditPersonPhoto = null;
		private static NSImage mEditPersonChangePhoto = null;
		private static NSImage mEditPersonDeletePhoto = null;
		private static NSImage mRibbon = null;
		private static NSImage mRibbonTop = null;
		private static NSImage mRibbonBottom = null;
		private static NSImage mTopPart = null;
		private static NSImage mCornerTop = null;
		private static NSImage mCornerBottom = null;
		private static NSImage mBgTop = null;
		private static NSImage mBgBottom = null;
		private static NSImage mBgCorners = null;
		private static NSImage mShowFilter = null;
		private static NSImage mHideFilter = null;
		private static NSImage mSmallAircraftErrorDiagnosis = null;
		private static NSImage mSearch = null;
		private static NSImage mDelete = null;
		private static NSImage mEdit = null;
		private static NSImage mCopyFromPrevious = null;
		private static NSImage mPhotosNoEntriesBackground = null;
		private static NSImage mPhotosHasEntriesBackground = null;
		private static NSImage mDocumentsNoEntriesBackground = null;
		private static NSImage mDocumentsHasEntriesBackground = null;
		private static NSImage mCommentsNoEntriesBackground = null;
		private static NSImage mCommentsHasEntriesBackground = null;
		private static NSImage mSingleFlightNewHeader = null;
		private static NSImage mSingleFlightEditHeader = null;
		private static NSImage mSingleScheduledFlightNewHeader = null;
		private static NSImage mSingleScheduledFlightEditHeader = null;
		private static NSImage mSinglePriorTotalsEditHeader = null;
		private static NSImage mSinglePriorTotalsNewHeader = null;
		private static NSImage mPriorTotalsHeader = null;
		private static NSImage mBigSave = null;
		private static NSImage mSaveAndMarkLogged = null;
		private static NSImage mRemoveTab = null;
		private static NSImage mNextTab = null;
		private static NSImage mPreviousTab = null;
		private static NSImage mNewTab = null;
		private static NSImage mWebSync = null;
		private static NSImage mWelcomeBackground = null;
		private static NSImage mSyncBackground = null;
		private static NSImage mComments = null;
		private static NSImage mRoute = null;
		private static NSImage mAircraft = null;
		private static NSImage mPassengers = null;
		private static NSImage mTrainingRecord = null;
		private static NSImage mJournal = null;
		private static NSImage mEndorsements = null;
		private static NSImage mWeatherConditions = null;
		private static NSImage mInstrumentApproaches = null;
		private static NSImage mAdd = null;
		private static NSImage mSuggestionUnlinked = null;
		private static NSImage mSuggestionLinked = null;
		private static NSImage mSuggestionFillButton = null;
		private static NSImage mSuggestionTypeBlock = null;
		private static NSImage mSuggestionTypeDay = null;
		private static NSImage mSuggestionTypeDuty = null;
		private static NSImage mSuggestionTypeFlight = null;
		private static NSImage mSuggestionTypeNight = null;
		private static NSImage mTabActive = null;
		private static NSImage mTabInactive = null;
		private static NSImage mTabNew = null;
		private static NSImage mPrint = null;
		private static NSImage mJumpPage = null;
		private static NSImage mJumpDate = null;
		private static NSImage mAircraftListHeader = null;
		private static NSImage mAirportsListHeader = null;
		private static NSImage mPeopleListHeader = null;
		private static NSImage mCurrencyListHeader = null;
		private static NSImage mLogTop = null;
		private static NSImage mLogTopInactive = null;
		private static NSImage mScheduleTop = null;
		private static NSImage mScheduleTopInactive = null;
		private static NSImage mMapViewTop = null;
		private static NSImage mSummaryTop = null;
		private static NSImage mFilterBackgroundTop = null;
		private static NSImage mFilterBackgroundBottom = null;
		private static NSImage mFilterApplyButton = null;
		private static NSImage mFilterClearButton = null;
		private static NSImage mFilterFromButton = null;
		private static NSImage mFilterViaButton = null;
		private static NSImage mFilterToButton = null;
		private static NSImage mFilterDeleteButton = null;
		private static NSImage mPilotNavLogo = null;
		private static NSImage mAddMasterActive = null;
		private static NSImage mAddMasterInactive = null;
		private static NSImage mAddCustomInactive = null;
		private static NSImage mAddCustomActive = null;
		private static NSImage mEditMasterActive = null;
		private static NSImage mAddLatLonLocationActive = null;
		private static NSImage mAddLatLonLocationInactive = null;
		private static NSImage mScheduleImporter = null;
		private static NSImage mCommentsActive = null;
		private static NSImage mCommentsInactive = null;
		private static NSImage mAircraftActive = null;
		private static NSImage mAircraftInactive = null;
		private static NSImage mEndorsementsActive = null;
		private static NSImage mEndorsementsInactive = null;
		private static NSImage mInstrumentApproachesActive = null;
		private static NSImage mInstrumentApproachesInactive = null;
		private static NSImage mJournalActive = null;
		private static NSImage mJournalInactive = null;
		private static NSImage mPassengersActive = null;
		private static NSImage mPassengersInactive = null;
		private static NSImage mRouteActive = null;
		private static NSImage mRouteInactive = null;
		private static NSImage mTrainingRecordActive = null;
		private static NSImage mTrainingRecordInactive = null;
		private static NSImage mWeatherConditionsActive = null;
		private static NSImage mWeatherConditionsInactive = null;
		private static NSImage mWebViewHeader = null;
		/// <summary>
		/// Created on the first call to GetPilotNavLinkStatusImage rather than here; it maps the
		/// colour words green, yellow, blue and red to loaded images, so it never holds more than
		/// four entries.
		/// </summary>
		private static Dictionary<string, NSImage> mLinkStatusImageCache = null;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Has nothing to set up: all state is static and is filled lazily by the properties and
		/// methods below, so an instance adds nothing.
		/// </summary>
		public ResourceHelper ()
		{
		}
		#endregion
		
		#region Public Properties

		/// <summary>
		/// Gets the resource root folder.
		/// </summary>
		/// <value>
		/// The resource root folder.
		/// </value>
		public static string ResourceRootFolder
		{
			get
			{
				// Null is the not-yet-computed marker; once the path is stored, later reads skip
				// the bundle lookup.
				if (mResourceRootFolder == null)
				{
					// ResourceUrl.Path is the main bundle's resource directory, and Path.Combine
					// adds the separator, so a directory R becomes R/Assets; every path helper
					// below starts from this value.
					mResourceRootFolder = Path.Combine(MonoMac.Foundation.NSBundle.MainBundle.ResourceUrl.Path, "Assets");
				}
				return mResourceRootFolder;
			}
		}

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Copies the content to temporary folder.
		/// </summary>
		public static void CopyContentToTemporaryFolder()
		{
			// ApplicationData is resolved from the TinyIoC container at call time, so the copy
			// goes to whatever TemporaryRootFolder that resolved instance reports when this method
			// runs.
			Dallatix.Core.ApplicationData lApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<Dallatix.Core.ApplicationData>();
			// The source is the Content subfolder of the asset root, joined with a literal slash.
			// Overwrite is true, so files already present in the temporary folder with the same
			// names are replaced, while other files there are left as they are.
			CopyDirectory(ResourceRootFolder + "/Content", lApplicationData.TemporaryRootFolder, true);
		}

		/// <summary>
		/// Copies the directory.
		/// </summary>
		/// <param name="SourcePath">Source path.</param>
		/// <param name="DestinationPath">Destination path.</param>
		/// <param name="overwriteexisting">If set to <c>true</c> overwriteexisting.</param>
		private static bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
		{
			// Recursively mirrors SourcePath into DestinationPath: it copies the files at this
			// level first, then handles each subfolder through a call to itself with the same
			// overwrite flag.
			bool lSuccessful = false;

		    // Any exception from the file system lands in the catch below and makes the result
		    // false. That includes a null path, or a copy refused because overwrite is off and the
		    // target file exists. Files copied before the failure stay in place.
		    try 
		    {
		        // Both paths get a trailing slash because later steps build child paths by plain
		        // concatenation. For example, /a/Content becomes /a/Content/, so a file x.png goes
		        // to DestinationPath + "x.png" without a missing separator.
		        SourcePath = SourcePath.EndsWith(@"/")? SourcePath : SourcePath + @"/";
		        DestinationPath = DestinationPath.EndsWith(@"/")? DestinationPath : DestinationPath + @"/";

		        // A missing source is not treated as an error: the copy is skipped and control
		        // still reaches the success flag below, so the method returns true with nothing
		        // copied.
		        if (Directory.Exists(SourcePath)) 
		        {
		            // The destination, including any missing parent folders, is created only when
		            // it does not exist, so an existing folder and its other contents are left
		            // alone.
		            if (!Directory.Exists (DestinationPath)) 
					{
		            	Directory.CreateDirectory(DestinationPath);
		            }

		            //Copy all the files & Replaces any files with the same name
		            foreach (string newPath in Directory.GetFiles (SourcePath)) 
		            {
		                // FileInfo supplies just the file name, so each file lands directly in the
		                // destination folder; with overwrite false, an existing file of that name
		                // makes CopyTo throw an IOException.
		                System.IO.FileInfo lFile = new System.IO.FileInfo(newPath);
						lFile.CopyTo(DestinationPath + lFile.Name, overwriteexisting);
		            }

					// Subfolders are handled after the files of this level. Each child destination
					// is the parent destination plus the folder's name, and the recursive call
					// adds its own trailing slash, so Content/Images maps to
					// TemporaryRootFolder/Images.
					foreach (string newFolderPath in Directory.GetDirectories (SourcePath)) 
					{
						System.IO.DirectoryInfo lNewFolder = new System.IO.DirectoryInfo(newFolderPath);
						if (!CopyDirectory(newFolderPath, DestinationPath + lNewFolder.Name, overwriteexisting))
							lSuccessful = false;
					}
		        }

				// Reached after both copy loops finish, and also straight away when the source
				// folder does not exist.
				lSuccessful = true;
		    }

		    catch (Exception) 
		    {
				lSuccessful = false;
			}

			// True when the try block finished without throwing; false when any exception was
			// caught.
			return lSuccessful;
		}

		/// <summary>
		/// Gets the full path of a file or folder in the resource folder.
		/// </summary>
		/// <returns>The full path.</returns>
		/// <param name="pRelativePath">P relative path.</param>
		public static string GetFullPath(string pRelativePath)
		{
			// Path.Combine inserts a separator between the root and the relative path. If
			// pRelativePath is rooted, Combine returns it unchanged and the asset root is ignored;
			// a null argument throws ArgumentNullException.
			return Path.Combine(ResourceRootFolder, pRelativePath);
		}
		
		/// <summary>
		/// Gets an image.
		/// </summary>
		/// <returns>The image path.</returns>
		/// <param name="pImageName">The image name.</param>
		public static string GetImagePath(string pImageName)
		{
			// Joins the Images subfolder with a forward slash, so book.jpg becomes
			// ResourceRootFolder/Images/book.jpg. The name is used exactly as given, including its
			// extension and letter case.
			return GetFullPath("Images/" + pImageName);
		}
		#endregion

		#region Image properties 
		/// <summary>
		/// Like every image property below, this builds the NSImage from GetImagePath on its first
		/// read and then returns the cached object. All callers therefore share one instance, so a
		/// change made to it, such as its size, is seen everywhere it is used.
		/// </summary>
		public static NSImage SplashImage
		{
			get
			{
				if (mSplashImage == null) mSplashImage = new NSImage(GetImagePath("book.jpg"));
				return mSplashImage;
			}
		}

		/// <summary>
		/// The four page-navigation images FirstPage, PreviousPage, NextPage and LastPage come from
		/// the cmd_arrow files; each is loaded on its own first use, independently of the others.
		/// </summary>
		public static NSImage FirstPage
		{
			get
			{
				if (mFirstPage == null) mFirstPage = new NSImage(GetImagePath("cmd_arrowfirst.png"));
				return mFirstPage;
			}
		}

		public static NSImage PreviousPage
		{
			get
			{
				if (mPreviousPage == null) mPreviousPage = new NSImage(GetImagePath("cmd_arrowprevious.png"));
				return mPreviousPage;
			}
		}

		public static NSImage NextPage
		{
			get
			{
				if (mNextPage == null) mNextPage = new NSImage(GetImagePath("cmd_arrownext.png"));
				return mNextPage;
			}
		}

		public static NSImage LastPage
		{
			get
			{
				if (mLastPage == null) mLastPage = new NSImage(GetImagePath("cmd_arrowlast.png"));
				return mLastPage;
			}
		}

		/// <summary>
		/// Menu images come in Normal and Over pairs that load separate files, one named with an
		/// _over suffix and one without; reading one half of a pair does not load the other.
		/// </summary>
		public static NSImage LogbookNormal
		{
			get
			{
				if (mLogbookNormal == null) mLogbookNormal = new NSImage(GetImagePath("menu_logbook.png"));
				return mLogbookNormal;
			}
		}

		public static NSImage LogbookOver
		{
			get
			{
				if (mLogbookOver == null) mLogbookOver = new NSImage(GetImagePath("menu_logbook_over.png"));
				return mLogbookOver;
			}
		}

		public static NSImage AircraftNormal
		{
			get
			{
				if (mAircraftNormal == null) mAircraftNormal = new NSImage(GetImagePath("menu_aircraft.png"));
				return mAircraftNormal;
			}
		}

		public static NSImage AircraftOver
		{
			get
			{
				if (mAircraftOver == null) mAircraftOver = new NSImage(GetImagePath("menu_aircraft_over.png"));
				return mAircraftOver;
			}
		}

		public static NSImage AirportsNormal
		{
			get
			{
				if (mAirportsNormal == null) mAirportsNormal = new NSImage(GetImagePath("menu_airports.png"));
				return mAirportsNormal;
			}
		}

		public static NSImage AirportsOver
		{
			get
			{
				if (mAirportsOver == null) mAirportsOver = new NSImage(GetImagePath("menu_airports_over.png"));
				return mAirportsOver;
			}
		}
		
		public static NSImage SummaryNormal
		{
			get
			{
				if (mSummaryNormal == null) mSummaryNormal = new NSImage(GetImagePath("menu_summary.png"));
				return mSummaryNormal;
			}
		}

		public static NSImage SummaryOver
		{
			get
			{
				if (mSummaryOver == null) mSummaryOver = new NSImage(GetImagePath("menu_summary_over.png"));
				return mSummaryOver;
			}
		}
		
		/// <summary>
		/// OtherRecordsAndTools has no Normal suffix but is the non-_over half of the pair with
		/// OtherRecordsAndToolsOver.
		/// </summary>
		public static NSImage OtherRecordsAndTools
		{
			get
			{
				if (mOtherRecordsAndTools == null) mOtherRecordsAndTools = new NSImage(GetImagePath("menu_other_records.png"));
				return mOtherRecordsAndTools;
			}
		}
		
		public static NSImage OtherRecordsAndToolsOver
		{
			get
			{
				if (mOtherRecordsAndToolsOver == null) mOtherRecordsAndToolsOver = new NSImage(GetImagePath("menu_other_records_over.png"));
				return mOtherRecordsAndToolsOver;
			}
		}
		
		public static NSImage SetupNormal
		{
			get
			{
				if (mSetupNormal == null) mSetupNormal = new NSImage(GetImagePath("menu_setup.png"));
				return mSetupNormal;
			}
		}
		
		public static NSImage SetupOver
		{
			get
			{
				if (mSetupOver == null) mSetupOver = new NSImage(GetImagePath("menu_setup_over.png"));
				return mSetupOver;
			}
		}
		
		public static NSImage PeopleNormal
		{
			get
			{
				if (mPeopleNormal == null) mPeopleNormal = new NSImage(GetImagePath("menu_people.png"));
				return mPeopleNormal;
			}
		}
		
		public static NSImage PeopleOver
		{
			get
			{
				if (mPeopleOver == null) mPeopleOver = new NSImage(GetImagePath("menu_people_over.png"));
				return mPeopleOver;
			}
		}

		public static NSImage CurrencyNormal
		{
			get
			{
				if (mCurrencyNormal == null) mCurrencyNormal = new NSImage(GetImagePath("menu_currency.png"));
				return mCurrencyNormal;
			}
		}
		
		public static NSImage CurrencyOver
		{
			get
			{
				if (mCurrencyOver == null) mCurrencyOver = new NSImage(GetImagePath("menu_currency_over.png"));
				return mCurrencyOver;
			}
		}
		
		public static NSImage LicensingNormal
		{
			get
			{
				if (mLicensingNormal == null) mLicensingNormal = new NSImage(GetImagePath("menu_licensing.png"));
				return mLicensingNormal;
			}
		}
		
		public static NSImage LicensingOver
		{
			get
			{
				if (mLicensingOver == null) mLicensingOver = new NSImage(GetImagePath("menu_licensing_over.png"));
				return mLicensingOver;
			}
		}

		public static NSImage MedicalNormal
		{
			get
			{
				if (mMedicalNormal == null) mMedicalNormal = new NSImage(GetImagePath("menu_medical.png"));
				return mMedicalNormal;
			}
		}
		
		public static NSImage MedicalOver
		{
			get
			{
				if (mMedicalOver == null) mMedicalOver = new NSImage(GetImagePath("menu_medical_over.png"));
				return mMedicalOver;
			}
		}
		
		public static NSImage CareerMilestonesNormal
		{
			get
			{
				if (mCareerMilestonesNormal == null) mCareerMilestonesNormal = new NSImage(GetImagePath("menu_careermilestones.png"));
				return mCareerMilestonesNormal;
			}
		}
		
		public static NSImage CareerMilestonesOver
		{
			get
			{
				if (mCareerMilestonesOver == null) mCareerMilestonesOver = new NSImage(GetImagePath("menu_careermilestones_over.png"));
				return mCareerMilestonesOver;
			}
		}
		
		public static NSImage ImportExportNormal
		{
			get
			{
				if (mImportExportNormal == null) mImportExportNormal = new NSImage(GetImagePath("menu_import_export.png"));
				return mImportExportNormal;
			}
		}
		
		public static NSImage ImportExportOver
		{
			get
			{
				if (mImportExportOver == null) mImportExportOver = new NSImage(GetImagePath("menu_import_export_over.png"));
				return mImportExportOver;
			}
		}

		/// <summary>
		/// LogOutNormal has no Over counterpart in this class.
		/// </summary>
		public static NSImage LogOutNormal
		{
			get
			{
				if (mLogOutNormal == null) mLogOutNormal = new NSImage(GetImagePath("logout_normal.png"));
				return mLogOutNormal;
			}
		}

		/// <summary>
		/// The three edit-person images load separate files, and each is cached independently of
		/// the others.
		/// </summary>
		public static NSImage EditPersonPhoto
		{
			get
			{
				if (mEditPersonPhoto == null) mEditPersonPhoto = new NSImage(GetImagePath("edit_person_photo.png"));
				return mEditPersonPhoto;
			}
		}

		public static NSImage EditPersonChangePhoto
		{
			get
			{
				if (mEditPersonChangePhoto == null) mEditPersonChangePhoto = new NSImage(GetImagePath("edit_person_change_photo.png"));
				return mEditPersonChangePhoto;
			}
		}

		public static NSImage EditPersonDeletePhoto
		{
			get
			{
				if (mEditPersonDeletePhoto == null) mEditPersonDeletePhoto = new NSImage(GetImagePath("edit_person_delete_photo.png"));
				return mEditPersonDeletePhoto;
			}
		}

		/// <summary>
		/// The ribbon, corner and background images from here to BgCorners are JPEG files, while
		/// most command and menu images are PNG. The extension is passed through unchanged, so the
		/// file on disk must match it exactly.
		/// </summary>
		public static NSImage Ribbon
		{
			get
			{
				if (mRibbon == null) mRibbon = new NSImage(GetImagePath("bg_ribbon.jpg"));
				return mRibbon;
			}
		}

		public static NSImage RibbonTop
		{
			get
			{
				if (mRibbonTop == null) mRibbonTop = new NSImage(GetImagePath("ribbon_top.jpg"));
				return mRibbonTop;
			}
		}

		public static NSImage RibbonBottom
		{
			get
			{
				if (mRibbonBottom == null) mRibbonBottom = new NSImage(GetImagePath("ribbon_bottom.jpg"));
				return mRibbonBottom;
			}
		}

		public static NSImage TopPart
		{
			get
			{
				if (mTopPart == null) mTopPart = new NSImage(GetImagePath("top_part.jpg"));
				return mTopPart;
			}
		}

		public static NSImage CornerTop
		{
			get
			{
				if (mCornerTop == null) mCornerTop = new NSImage(GetImagePath("corner_top.jpg"));
				return mCornerTop;
			}
		}

		public static NSImage CornerBottom
		{
			get
			{
				if (mCornerBottom == null) mCornerBottom = new NSImage(GetImagePath("corner_bottom.jpg"));
				return mCornerBottom;
			}
		}

		public static NSImage BgTop
		{
			get
			{
				if (mBgTop == null) mBgTop = new NSImage(GetImagePath("bg_top_part.jpg"));
				return mBgTop;
			}
		}

		public static NSImage BgBottom
		{
			get
			{
				if (mBgBottom == null) mBgBottom = new NSImage(GetImagePath("bg_bottom.jpg"));
				return mBgBottom;
			}
		}

		public static NSImage BgCorners
		{
			get
			{
				if (mBgCorners == null) mBgCorners = new NSImage(GetImagePath("bg_corners.jpg"));
				return mBgCorners;
			}
		}

		public static NSImage ShowFilter
		{
			get
			{
				if (mShowFilter == null) mShowFilter = new NSImage(GetImagePath("cmd_showfilter.png"));
				return mShowFilter;
			}
		}

		public static NSImage HideFilter
		{
			get
			{
				if (mHideFilter == null) mHideFilter = new NSImage(GetImagePath("cmd_hidefilter.png"));
				return mHideFilter;
			}
        }
		
		public static NSImage SmallAircraftErrorDiagnosis
		{
			get
			{
				if (mSmallAircraftErrorDiagnosis == null) mSmallAircraftErrorDiagnosis = new NSImage(GetImagePath("small_aircraft_error_diagnosis.png"));
				return mSmallAircraftErrorDiagnosis;
			}
		}

		public static NSImage Search
		{
			get
			{
				if (mSearch == null) mSearch = new NSImage(GetImagePath("btn_search.png"));
				return mSearch;
			}
		}

		public static NSImage Delete
		{
			get
			{
				if (mDelete == null) mDelete = new NSImage(GetImagePath("btn_delete.png"));
				return mDelete;
			}
		}
		
		public static NSImage Edit
		{
			get
			{
				if (mEdit == null) mEdit = new NSImage(GetImagePath("btn_edit.png"));
				return mEdit;
			}
		}
		
		public static NSImage CopyFromPrevious
		{
			get
			{
				if (mCopyFromPrevious == null) mCopyFromPrevious = new NSImage(GetImagePath("btn_copy_from_previous.png"));
				return mCopyFromPrevious;
			}
		}
		
		/// <summary>
		/// The no-entries and has-entries background pairs for photos, documents and comments each
		/// load two files. Callers pick between them, and each stays cached once read.
		/// </summary>
		public static NSImage PhotosNoEntriesBackground
		{
			get
			{
				if (mPhotosNoEntriesBackground == null) mPhotosNoEntriesBackground = new NSImage(GetImagePath("photos_background_noentries.png"));
				return mPhotosNoEntriesBackground;
			}
		}
		
		public static NSImage PhotosHasEntriesBackground
		{
			get
			{
				if (mPhotosHasEntriesBackground == null) mPhotosHasEntriesBackground = new NSImage(GetImagePath("photos_background_hasentries.png"));
				return mPhotosHasEntriesBackground;
			}
		}

		public static NSImage DocumentsNoEntriesBackground
		{
			get
			{
				if (mDocumentsNoEntriesBackground == null) mDocumentsNoEntriesBackground = new NSImage(GetImagePath("documents_background_noentries.png"));
				return mDocumentsNoEntriesBackground;
			}
		}
		
		public static NSImage DocumentsHasEntriesBackground
		{
			get
			{
				if (mDocumentsHasEntriesBackground == null) mDocumentsHasEntriesBackground = new NSImage(GetImagePath("documents_background_hasentries.png"));
				return mDocumentsHasEntriesBackground;
			}
		}
		
		public static NSImage CommentsNoEntriesBackground
		{
			get
			{
				if (mCommentsNoEntriesBackground == null) mCommentsNoEntriesBackground = new NSImage(GetImagePath("comments_background_noentries.png"));
				return mCommentsNoEntriesBackground;
			}
		}
		
		public static NSImage CommentsHasEntriesBackground
		{
			get
			{
				if (mCommentsHasEntriesBackground == null) mCommentsHasEntriesBackground = new NSImage(GetImagePath("comments_background_hasentries.png"));
				return mCommentsHasEntriesBackground;
			}
		}

		public static NSImage SingleFlightNewHeader
		{
			get
			{
				if (mSingleFlightNewHeader == null) mSingleFlightNewHeader = new NSImage(GetImagePath("single_flight_new_header.png"));
				return mSingleFlightNewHeader;
			}
		}

		/// <summary>
		/// Loads single_flight_edit.png, a name without the _header suffix the neighbouring header
		/// images use, so a rename of the header files must handle this one separately.
		/// </summary>
		public static NSImage SingleFlightEditHeader
		{
			get
			{
				if (mSingleFlightEditHeader == null) mSingleFlightEditHeader = new NSImage(GetImagePath("single_flight_edit.png"));
				return mSingleFlightEditHeader;
			}
		}

		public static NSImage SingleScheduledFlightNewHeader
		{
			get
			{
				if (mSingleScheduledFlightNewHeader == null) mSingleScheduledFlightNewHeader = new NSImage(GetImagePath("single_scheduled_flight_new_header.png"));
				return mSingleScheduledFlightNewHeader;
			}
		}

		public static NSImage SingleScheduledFlightEditHeader
		{
			get
			{
				if (mSingleScheduledFlightEditHeader == null) mSingleScheduledFlightEditHeader = new NSImage(GetImagePath("single_scheduled_flight_edit_header.png"));
				return mSingleScheduledFlightEditHeader;
			}
		}
		
		public static NSImage SinglePriorTotalsEditHeader
		{
			get
			{
				if (mSinglePriorTotalsEditHeader == null) mSinglePriorTotalsEditHeader = new NSImage(GetImagePath("single_prior_totals_edit_header.png"));
				return mSinglePriorTotalsEditHeader;
			}
		}
		
		public static NSImage SinglePriorTotalsNewHeader
		{
			get
			{
				if (mSinglePriorTotalsNewHeader == null) mSinglePriorTotalsNewHeader = new NSImage(GetImagePath("single_prior_totals_new_header.png"));
				return mSinglePriorTotalsNewHeader;
			}
		}
		
		public static NSImage PriorTotalsHeader
		{
			get
			{
				if (mPriorTotalsHeader == null) mPriorTotalsHeader = new NSImage(GetImagePath("prior_totals_header.png"));
				return mPriorTotalsHeader;
			}
		}
		/// <summary>
		/// BigSave and SaveAndMarkLogged load upper-case file names, which must match the assets
		/// exactly on a case-sensitive volume.
		/// </summary>
		public static NSImage BigSave
		{
			get
			{
				if (mBigSave == null) mBigSave = new NSImage(GetImagePath("BIGSAVE_BUTTON.jpg"));
				return mBigSave;
			}
		}

		public static NSImage SaveAndMarkLogged
		{
			get
			{
				if (mSaveAndMarkLogged == null) mSaveAndMarkLogged = new NSImage(GetImagePath("SAVEANDMARKLOGGED_BUTTON.jpg"));
				return mSaveAndMarkLogged;
			}
		}

		/// <summary>
		/// The tab-navigation images use TIFF files: .tif for RemoveTab and .tiff for NextTab and
		/// PreviousTab. NSImage reads these from a path just as it reads the PNG and JPEG files.
		/// </summary>
		public static NSImage RemoveTab
		{
			get
			{
				if (mRemoveTab == null) mRemoveTab = new NSImage(GetImagePath("TabClose_Front.tif"));
				return mRemoveTab;
			}
		}

		public static NSImage NextTab
		{
			get
			{
				if (mNextTab == null) mNextTab = new NSImage(GetImagePath("overflowImage.tiff"));
				return mNextTab;
			}
		}

		public static NSImage PreviousTab
		{
			get
			{
				if (mPreviousTab == null) mPreviousTab = new NSImage(GetImagePath("overflowImage1.tiff"));
				return mPreviousTab;
			}
		}

		public static NSImage NewTab
		{
			get
			{
				if (mNewTab == null) mNewTab = new NSImage(GetImagePath("TabNew.png"));
				return mNewTab;
			}
		}

		/// <summary>
		/// Loads a GIF, another format NSImage reads from a file path; it is cached the same way as
		/// the other images.
		/// </summary>
		public static NSImage WebSync
		{
			get
			{
				if (mWebSync == null) mWebSync = new NSImage(GetImagePath("web_sync.gif"));
				return mWebSync;
			}
		}

		public static NSImage WelcomeBackground
		{
			get
			{
				if (mWelcomeBackground == null) mWelcomeBackground = new NSImage(GetImagePath("welcome_bg.jpg"));
				return mWelcomeBackground;
			}
		}

		public static NSImage SyncBackground
		{
			get
			{
				if (mSyncBackground == null) mSyncBackground = new NSImage(GetImagePath("websync_bg.jpg"));
				return mSyncBackground;
			}
		}

		/// <summary>
		/// The section icons from Comments to InstrumentApproaches all load numbered etcTextIcon
		/// GIFs, and the numbers do not follow property order: Route 0, Comments 1, TrainingRecord
		/// 2, Journal 3, WeatherConditions 4, Passengers 5, Endorsements 6, Aircraft 7,
		/// InstrumentApproaches 8.
		/// </summary>
		public static NSImage Comments
		{
			get
			{
				if (mComments == null) mComments = new NSImage(GetImagePath("etcTextIcon1.gif"));
				return mComments;
			}
		}

		public static NSImage Route
		{
			get
			{
				if (mRoute == null) mRoute = new NSImage(GetImagePath("etcTextIcon0.gif"));
				return mRoute;
			}
		}
		
		public static NSImage Aircraft
		{
			get
			{
				if (mAircraft == null) mAircraft = new NSImage(GetImagePath("etcTextIcon7.gif"));
				return mAircraft;
			}
		}
		
		public static NSImage Passengers
		{
			get
			{
				if (mPassengers == null) mPassengers = new NSImage(GetImagePath("etcTextIcon5.gif"));
				return mPassengers;
			}
		}

		public static NSImage TrainingRecord
		{
			get
			{
				if (mTrainingRecord == null) mTrainingRecord = new NSImage(GetImagePath("etcTextIcon2.gif"));
				return mTrainingRecord;
			}
		}

		public static NSImage Journal
		{
			get
			{
				if (mJournal == null) mJournal = new NSImage(GetImagePath("etcTextIcon3.gif"));
				return mJournal;
			}
		}

		public static NSImage Endorsements
		{
			get
			{
				if (mEndorsements == null) mEndorsements = new NSImage(GetImagePath("etcTextIcon6.gif"));
				return mEndorsements;
			}
		}

		public static NSImage WeatherConditions
		{
			get
			{
				if (mWeatherConditions == null) mWeatherConditions = new NSImage(GetImagePath("etcTextIcon4.gif"));
				return mWeatherConditions;
			}
		}

		public static NSImage InstrumentApproaches
		{
			get
			{
				if (mInstrumentApproaches == null) mInstrumentApproaches = new NSImage(GetImagePath("etcTextIcon8.gif"));
				return mInstrumentApproaches;
			}
		}

		public static NSImage Add
		{
			get
			{
				if (mAdd == null) mAdd = new NSImage(GetImagePath("add.jpg"));
				return mAdd;
			}
		}

		/// <summary>
		/// SuggestionUnlinked and SuggestionLinked are separate cached button images. PilotNav link
		/// state is handled through its own dictionary in GetPilotNavLinkStatusImage instead.
		/// </summary>
		public static NSImage SuggestionUnlinked
		{
			get
			{
				if (mSuggestionUnlinked == null) mSuggestionUnlinked = new NSImage(GetImagePath("btn_suggestion_unlinked.png"));
				return mSuggestionUnlinked;
			}
		}

		public static NSImage SuggestionLinked
		{
			get
			{
				if (mSuggestionLinked == null) mSuggestionLinked = new NSImage(GetImagePath("btn_suggestion_linked.png"));
				return mSuggestionLinked;
			}
		}

		/// <summary>
		/// A GIF, unlike the PNG suggestion images around it.
		/// </summary>
		public static NSImage SuggestionFillButton
		{
			get
			{
				if (mSuggestionFillButton == null) mSuggestionFillButton = new NSImage(GetImagePath("suggestion_button.gif"));
				return mSuggestionFillButton;
			}
		}

		/// <summary>
		/// The five SuggestionType images (block, day, duty, flight and night) each have their own
		/// field and load on first use.
		/// </summary>
		public static NSImage SuggestionTypeBlock
		{
			get
			{
				if (mSuggestionTypeBlock == null) mSuggestionTypeBlock = new NSImage(GetImagePath("suggestion_type_block.png"));
				return mSuggestionTypeBlock;
			}
		}

		public static NSImage SuggestionTypeDay
		{
			get
			{
				if (mSuggestionTypeDay == null) mSuggestionTypeDay = new NSImage(GetImagePath("suggestion_type_day.png"));
				return mSuggestionTypeDay;
			}
		}

		public static NSImage SuggestionTypeDuty
		{
			get
			{
				if (mSuggestionTypeDuty == null) mSuggestionTypeDuty = new NSImage(GetImagePath("suggestion_type_duty.png"));
				return mSuggestionTypeDuty;
			}
		}

		public static NSImage SuggestionTypeFlight
		{
			get
			{
				if (mSuggestionTypeFlight == null) mSuggestionTypeFlight = new NSImage(GetImagePath("suggestion_type_flight.png"));
				return mSuggestionTypeFlight;
			}
		}

		public static NSImage SuggestionTypeNight
		{
			get
			{
				if (mSuggestionTypeNight == null) mSuggestionTypeNight = new NSImage(GetImagePath("suggestion_type_night.png"));
				return mSuggestionTypeNight;
			}
		}

		/// <summary>
		/// TabActive, TabInactive and TabNew load PNG files. TabNew reads tab_new.png while NewTab
		/// above reads TabNew.png, so the two properties are different images.
		/// </summary>
		public static NSImage TabActive
		{
			get
			{
				if (mTabActive == null) mTabActive = new NSImage(GetImagePath("tab_active.png"));
				return mTabActive;
			}
		}

		public static NSImage TabInactive
		{
			get
			{
				if (mTabInactive == null) mTabInactive = new NSImage(GetImagePath("tab_inactive.png"));
				return mTabInactive;
			}
		}

		public static NSImage TabNew
		{
			get
			{
				if (mTabNew == null) mTabNew = new NSImage(GetImagePath("tab_new.png"));
				return mTabNew;
			}
		}

		public static NSImage Print
		{
			get
			{
				if (mPrint == null) mPrint = new NSImage(GetImagePath("print.png"));
				return mPrint;
			}
		}
		
		public static NSImage JumpPage
		{
			get
			{
				if (mJumpPage == null) mJumpPage = new NSImage(GetImagePath("cmd_jumppage.png"));
				return mJumpPage;
			}
		}

		public static NSImage JumpDate
		{
			get
			{
				if (mJumpDate == null) mJumpDate = new NSImage(GetImagePath("cmd_jumpdate.png"));
				return mJumpDate;
			}
		}

		/// <summary>
		/// The list-header file names are singular for two of them: AirportsListHeader loads
		/// airport_list_header.png and PeopleListHeader loads person_list_header.png.
		/// </summary>
		public static NSImage AircraftListHeader
		{
			get
			{
				if (mAircraftListHeader == null) mAircraftListHeader = new NSImage(GetImagePath("aircraft_list_header.png"));
				return mAircraftListHeader;
			}
		}

		public static NSImage AirportsListHeader
		{
			get
			{
				if (mAirportsListHeader == null) mAirportsListHeader = new NSImage(GetImagePath("airport_list_header.png"));
				return mAirportsListHeader;
			}
		}

		public static NSImage PeopleListHeader
		{
			get
			{
				if (mPeopleListHeader == null) mPeopleListHeader = new NSImage(GetImagePath("person_list_header.png"));
				return mPeopleListHeader;
			}
		}

		public static NSImage CurrencyListHeader
		{
			get
			{
				if (mCurrencyListHeader == null) mCurrencyListHeader = new NSImage(GetImagePath("currency_list_header.png"));
				return mCurrencyListHeader;
			}
		}
		
		public static NSImage LogTop
		{
			get
			{
				if (mLogTop == null) mLogTop = new NSImage(GetImagePath("log_top.png"));
				return mLogTop;
			}
		}
		
		public static NSImage LogTopInactive
		{
			get
			{
				if (mLogTopInactive == null) mLogTopInactive = new NSImage(GetImagePath("log_inactive.png"));
				return mLogTopInactive;
			}
		}

		public static NSImage ScheduleTop
		{
			get
			{
				if (mScheduleTop == null) mScheduleTop = new NSImage(GetImagePath("schedule_top.png"));
				return mScheduleTop;
			}
		}
		
		public static NSImage ScheduleTopInactive
		{
			get
			{
				if (mScheduleTopInactive == null) mScheduleTopInactive = new NSImage(GetImagePath("schedule_top_inactive.png"));
				return mScheduleTopInactive;
			}
		}

		public static NSImage MapViewTop
		{
			get
			{
				if (mMapViewTop == null) mMapViewTop = new NSImage(GetImagePath("map_view_top.jpg"));
				return mMapViewTop;
			}
		}
		
		/// <summary>
		/// The path uses the file name summury_top.jpg as spelled, so the asset must carry that
		/// exact name for this image to load.
		/// </summary>
		public static NSImage SummaryTop
		{
			get
			{
				if (mSummaryTop == null) mSummaryTop = new NSImage(GetImagePath("summury_top.jpg"));
				return mSummaryTop;
			}
		}
		
		/// <summary>
		/// The filter images from FilterBackgroundTop to FilterDeleteButton are PNG files, each
		/// cached in its own field.
		/// </summary>
		public static NSImage FilterBackgroundTop
		{
			get
			{
				if (mFilterBackgroundTop == null) mFilterBackgroundTop = new NSImage(GetImagePath("filter_bg_top.png"));
				return mFilterBackgroundTop;
			}
		}
		
		public static NSImage FilterBackgroundBottom
		{
			get
			{
				if (mFilterBackgroundBottom == null) mFilterBackgroundBottom = new NSImage(GetImagePath("filter_bg_bottom.png"));
				return mFilterBackgroundBottom;
			}
		}
		
		public static NSImage FilterApplyButton
		{
			get
			{
				if (mFilterApplyButton == null) mFilterApplyButton = new NSImage(GetImagePath("filter_apply.png"));
				return mFilterApplyButton;
			}
		}
		
		public static NSImage FilterClearButton
		{
			get
			{
				if (mFilterClearButton == null) mFilterClearButton = new NSImage(GetImagePath("filter_clear.png"));
				return mFilterClearButton;
			}
		}
		
		public static NSImage FilterFromButton
		{
			get
			{
				if (mFilterFromButton == null) mFilterFromButton = new NSImage(GetImagePath("filter_from.png"));
				return mFilterFromButton;
			}
		}
		
		public static NSImage FilterViaButton
		{
			get
			{
				if (mFilterViaButton == null) mFilterViaButton = new NSImage(GetImagePath("filter_via.png"));
				return mFilterViaButton;
			}
		}
		
		public static NSImage FilterToButton
		{
			get
			{
				if (mFilterToButton == null) mFilterToButton = new NSImage(GetImagePath("filter_to.png"));
				return mFilterToButton;
			}
		}
		
		public static NSImage FilterDeleteButton
		{
			get
			{
				if (mFilterDeleteButton == null) mFilterDeleteButton = new NSImage(GetImagePath("filter_delete.png"));
				return mFilterDeleteButton;
			}
		}
		
		public static NSImage PilotNavLogo
		{
			get
			{
				if (mPilotNavLogo == null) mPilotNavLogo = new NSImage(GetImagePath("pilotnav_logo.png"));
				return mPilotNavLogo;
			}
		}
		
		/// <summary>
		/// The add and edit images for master, custom and lat-lon entries are JPEGs in Active and
		/// Inactive pairs, except EditMasterActive, which has no Inactive partner here.
		/// </summary>
		public static NSImage AddMasterActive
		{
			get
			{
				if (mAddMasterActive == null) mAddMasterActive = new NSImage(GetImagePath("add_master_active.jpg"));
				return mAddMasterActive;
			}
		}
		
		public static NSImage AddMasterInactive
		{
			get
			{
				if (mAddMasterInactive == null) mAddMasterInactive = new NSImage(GetImagePath("add_master_inactive.jpg"));
				return mAddMasterInactive;
			}
		}
		
		public static NSImage AddCustomInactive
		{
			get
			{
				if (mAddCustomInactive == null) mAddCustomInactive = new NSImage(GetImagePath("add_custom_inactive.jpg"));
				return mAddCustomInactive;
			}
		}
		
		public static NSImage AddCustomActive
		{
			get
			{
				if (mAddCustomActive == null) mAddCustomActive = new NSImage(GetImagePath("add_custom_active.jpg"));
				return mAddCustomActive;
			}
		}
		
		public static NSImage EditMasterActive
		{
			get
			{
				if (mEditMasterActive == null) mEditMasterActive = new NSImage(GetImagePath("edit_master_active.jpg"));
				return mEditMasterActive;
			}
		}
		
		public static NSImage AddLatLonLocationActive
		{
			get
			{
				if (mAddLatLonLocationActive == null) mAddLatLonLocationActive = new NSImage(GetImagePath("add_lat_lon_location_active.jpg"));
				return mAddLatLonLocationActive;
			}
		}
		
		public static NSImage AddLatLonLocationInactive
		{
			get
			{
				if (mAddLatLonLocationInactive == null) mAddLatLonLocationInactive = new NSImage(GetImagePath("add_lat_lon_location_inactive.jpg"));
				return mAddLatLonLocationInactive;
			}
		}
		
		public static NSImage ScheduleImporter
		{
			get
			{
				if (mScheduleImporter == null) mScheduleImporter = new NSImage(GetImagePath("schedule_import.png"));
				return mScheduleImporter;
			}
		}
		
		public static NSImage CommentsActive
		{
			get
			{
				if (mCommentsActive == null) mCommentsActive = new NSImage(GetImagePath("comments_active.png"));
				return mCommentsActive;
			}
		}
		
		public static NSImage CommentsInactive
		{
			get
			{
				if (mCommentsInactive == null) mCommentsInactive = new NSImage(GetImagePath("comments_inactive.png"));
				return mCommentsInactive;
			}
		}
		
		/// <summary>
		/// AircraftActive and AircraftInactive load the aircraft_system_problem files. They are
		/// separate from the etcTextIcon GIF behind Aircraft and the menu PNGs behind
		/// AircraftNormal and AircraftOver, so the three aircraft image sets are independent.
		/// </summary>
		public static NSImage AircraftActive
		{
			get
			{
				if (mAircraftActive == null) mAircraftActive = new NSImage(GetImagePath("aircraft_system_problem_active.png"));
				return mAircraftActive;
			}
		}
		
		public static NSImage AircraftInactive
		{
			get
			{
				if (mAircraftInactive == null) mAircraftInactive = new NSImage(GetImagePath("aircraft_system_problem_inactive.png"));
				return mAircraftInactive;
			}
		}		

		/// <summary>
		/// From here to WeatherConditionsInactive, each section has an Active and an Inactive PNG
		/// pair named after the section; each half is cached separately once read.
		/// </summary>
		public static NSImage EndorsementsActive
		{
			get
			{
				if (mEndorsementsActive == null) mEndorsementsActive = new NSImage(GetImagePath("endorsements_active.png"));
				return mEndorsementsActive;
			}
		}

		public static NSImage EndorsementsInactive
		{
			get
			{
				if (mEndorsementsInactive == null) mEndorsementsInactive = new NSImage(GetImagePath("endorsements_inactive.png"));
				return mEndorsementsInactive;
			}
		}
			
		
		public static NSImage InstrumentApproachesActive
		{
			get
			{
				if (mInstrumentApproachesActive == null) mInstrumentApproachesActive = new NSImage(GetImagePath("instrument_approaches_active.png"));
				return mInstrumentApproachesActive;
			}
		}
		
		public static NSImage InstrumentApproachesInactive
		{
			get
			{
				if (mInstrumentApproachesInactive == null) mInstrumentApproachesInactive = new NSImage(GetImagePath("instrument_approaches_inactive.png"));
				return mInstrumentApproachesInactive;
			}
		}
		
		public static NSImage JournalActive
		{
			get
			{
				if (mJournalActive == null) mJournalActive = new NSImage(GetImagePath("journal_active.png"));
				return mJournalActive;
			}
		}
		
		public static NSImage JournalInactive
		{
			get
			{
				if (mJournalInactive == null) mJournalInactive = new NSImage(GetImagePath("journal_inactive.png"));
				return mJournalInactive;
			}
		}
		
		public static NSImage PassengersActive
		{
			get
			{
				if (mPassengersActive == null) mPassengersActive = new NSImage(GetImagePath("passengers_active.png"));
				return mPassengersActive;
			}
		}
		
		public static NSImage PassengersInactive
		{
			get
			{
				if (mPassengersInactive == null) mPassengersInactive = new NSImage(GetImagePath("passengers_inactive.png"));
				return mPassengersInactive;
			}
		}
		
		public static NSImage RouteActive
		{
			get
			{
				if (mRouteActive == null) mRouteActive = new NSImage(GetImagePath("route_active.png"));
				return mRouteActive;
			}
		}
		
		public static NSImage RouteInactive
		{
			get
			{
				if (mRouteInactive == null) mRouteInactive = new NSImage(GetImagePath("route_inactive.png"));
				return mRouteInactive;
			}
		}

		public static NSImage TrainingRecordActive
		{
			get
			{
				if (mTrainingRecordActive == null) mTrainingRecordActive = new NSImage(GetImagePath("training_record_active.png"));
				return mTrainingRecordActive;
			}
		}
		
		public static NSImage TrainingRecordInactive
		{
			get
			{
				if (mTrainingRecordInactive == null) mTrainingRecordInactive = new NSImage(GetImagePath("training_record_inactive.png"));
				return mTrainingRecordInactive;
			}
		}
		
		public static NSImage WeatherConditionsActive
		{
			get
			{
				if (mWeatherConditionsActive == null) mWeatherConditionsActive = new NSImage(GetImagePath("weather_conditions_active.png"));
				return mWeatherConditionsActive;
			}
		}
		
		public static NSImage WeatherConditionsInactive
		{
			get
			{
				if (mWeatherConditionsInactive == null) mWeatherConditionsInactive = new NSImage(GetImagePath("weather_conditions_inactive.png"));
				return mWeatherConditionsInactive;
			}
		}

		/// <summary>
		/// The last lazily cached image. New image properties follow the same pattern: a
		/// null-initialised static field plus a getter that loads through GetImagePath.
		/// </summary>
		public static NSImage WebViewHeader
		{
			get
			{
				if (mWebViewHeader == null) mWebViewHeader = new NSImage(GetImagePath("webview_header.png"));
				return mWebViewHeader;
			}
		}
		#endregion
		
		#region All methods needed for flag loading

		/// <summary>
		/// Gets the flag for aircraft registration.
		/// </summary>
		/// <returns>The flag for aircraft registration.</returns>
		/// <param name="pRegistration">P registration.</param>
		public static string GetFlagForAircraftRegistration(string pRegistration)
		{
			// Returns only a name, such as flag_B for a base name B from the Country model, with
			// no folder or extension; the caller must turn it into a path or image. The
			// registration is passed through unchanged, so how null or unknown registrations are
			// handled is up to the Country method.
			return mFlagNameStart + Dallatix.Core.DataModels.Country.GetFlagFileBaseNameForAircraftRegistration(pRegistration);
		}
		#endregion

		#region Code needed for cached load of PilotNav link status images

		/// <summary>
		/// Chooses one of four status images from two flags and keeps each one in
		/// mLinkStatusImageCache, so repeated calls with the same flags return the same NSImage.
		/// </summary>
		public static NSImage GetPilotNavLinkStatusImage(bool pIsLinked, bool pAutoUpdate)
		{
			// The dictionary is created on first use; later calls find it already set.
			if (mLinkStatusImageCache == null) mLinkStatusImageCache = new Dictionary<string, NSImage>();

			string lKey = string.Empty;
			// The key maps the flags to a colour word: linked with auto update gives green, linked
			// without auto update gives yellow, not linked with auto update gives blue, and
			// neither gives red.
			if (pIsLinked)
				lKey = pAutoUpdate ? "green" : "yellow";
			else
				lKey = pAutoUpdate ? "blue" : "red";

			NSImage lImage = null;
			// On a miss, the file name is built from the key, so green loads
			// pn_link_status_green.png. The result is stored before returning, so the next call
			// with the same flags takes the else branch.
			if (!mLinkStatusImageCache.ContainsKey(lKey))
			{
				lImage = new NSImage (ResourceHelper.GetImagePath("pn_link_status_" + lKey + ".png"));
				mLinkStatusImageCache[lKey] = lImage;
			}
			else
				lImage = mLinkStatusImageCache[lKey];

			// Always one of at most four cached instances, which callers share just like the
			// images from the properties above.
			return lImage;
		}
		#endregion
    }
}
