/*
 * Builds absolute paths and file URLs for the HTML views, scripts and images kept in an Assets
 * folder beside the running executable. It also loads and caches the HTML snippets for form
 * fields, and runs two data migrations. Every path property goes through PathCombine, which joins
 * onto the lazily computed AssetRootFolder and turns backslashes into forward slashes. Each Url
 * property passes its Path counterpart to UrlFromPath to get a file URI. The migrations move
 * stored credentials from an XML settings file into ApplicationData, and copy the data folder tree
 * from roaming to local application data while a modal progress window is shown, with
 * DirectoryCopy advancing the bar.
 */
using System;
using System.IO;
using System.Drawing;

using CommonLibrary.Logging;
using Dallatix.Core;
using System.Threading;
using System.Windows.Forms;

using System.Xml.XPath;
using System.Xml;

namespace Dallatix
{
    /// <summary>
    /// Every member is static, so the cached root folder and field snippets are shared by all
    /// callers for the life of the process.
    /// </summary>
    public static class AssetHelper
    {
        /// <summary>
        /// Stays null until AssetRootFolder is first read; after that it holds the computed root
        /// and is never recomputed.
        /// </summary>
        private static string mAssetRootFolder;
        /// <summary>
        /// Root for every other path here: the application base directory plus "Assets". A base of
        /// C:\App\ gives "C:/App/Assets".
        /// </summary>
        public static string AssetRootFolder
        {
            get
            {
                // The null check makes the value computed once and reused on every later read.
                if (mAssetRootFolder == null)
                {
                    mAssetRootFolder = PathCombine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
                }
                return mAssetRootFolder;
            }
        }
        /// <summary>
        /// Twelve snippet caches, one per field property below. Each stays empty until its property
        /// is first read, and is filled from the matching .htm file in html/Views.
        /// </summary>
        private static string mTextFieldHtml;
        private static string mAutocompleteFieldHtml;
        private static string mDateFieldHtml;
        private static string mDistanceFieldHtml;
        private static string mMultilineFieldHtml;
        private static string mSearchWithCacheFieldHtml;
        private static string mSearchWithCache2FieldHtml;
        private static string mTimeOfDayFieldHtml;
        private static string mValue1FieldHtml;
        private static string mBoolFieldHtml;
        private static string mAlertFieldHtml;
        private static string mApproachesFieldHtml;

        /// <summary>
        /// Joins two parts with Path.Combine and then turns every backslash into a forward slash.
        /// "C:\App\Assets" plus "html/Views/X.htm" gives "C:/App/Assets/html/Views/X.htm". Under
        /// the Path.Combine rules, a rooted path2 replaces path1 entirely.
        /// </summary>
        private static string PathCombine(string path1, string path2)
        {
            return Path.Combine(path1, path2).Replace("\\", "/");
        }

        /// <summary>
        /// Resolves a path relative to the asset root. An absolute argument comes back unchanged
        /// apart from the slash conversion, because Path.Combine discards the root in that case.
        /// </summary>
        public static string GetFullPath(string pRelativePath)
        {
            return PathCombine(AssetRootFolder, pRelativePath);
        }

        public static string GetViewPath(string pViewFileName)
        {
            // Same slash conversion as PathCombine, but with the html/Views subfolder inserted.
            // "Foo.htm" gives "<root>/html/Views/Foo.htm".
            return Path.Combine(AssetRootFolder, "html/Views", pViewFileName).Replace("\\", "/");
        }

        public static string GetImagePath(string pImageFileName)
        {
            // Resolves against the img subfolder of the asset root, with forward slashes like the
            // other helpers.
            return Path.Combine(AssetRootFolder, "img", pImageFileName).Replace("\\", "/");
        }

        /// <summary>
        /// The argument must be an absolute path; a relative one makes the Uri constructor throw
        /// UriFormatException.
        /// </summary>
        public static string UrlFromPath(string pathToFile)
        {
            return new Uri(pathToFile, UriKind.Absolute).AbsoluteUri;
        }
        /// <summary>
        /// Ends in a trailing slash, so callers can append a script file name directly. With root
        /// "C:/App/Assets" it returns "C:/App/Assets/js/".
        /// </summary>
        public static string ScriptsPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "js/");
            }
        }
        /// <summary>
        /// Unlike most views, the login view has no separate Path property; the path is built
        /// inline and converted to a URL in one step.
        /// </summary>
        public static string LoginViewUrl
        {
            get
            {
                return UrlFromPath(PathCombine(AssetRootFolder, "html/Views/LoginView.htm"));
            }
        }
        /// <summary>
        /// Each Url property in the pairs that follow recomputes its string on every read by
        /// converting the matching Path property. Only the root folder itself is cached.
        /// </summary>
        public static string SynchronizeViewUrl
        {
            get
            {
                return UrlFromPath(SynchronizeViewPath);
            }
        }
        public static string SynchronizeViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/SynchronizeView.htm");
            }
        }
        public static string SynchronizeViewModalUrl
        {
            get
            {
                return UrlFromPath(SynchronizeViewModalPath);
            }
        }
        public static string SynchronizeViewModalPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/SynchronizeViewModal.htm");
            }
        }
        public static string PersonViewUrl
        {
            get
            {
                return UrlFromPath(PersonViewPath);
            }
        }
        /// <summary>
        /// Path properties return plain filesystem paths with forward slashes, for code that needs
        /// the file itself, such as reading it. Their Url twins are for navigating to the view.
        /// </summary>
        public static string PeopleListViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/PeopleListView.htm");
            }
        }
        public static string PeopleListViewUrl
        {
            get
            {
                return UrlFromPath(PeopleListViewPath);
            }
        }
        public static string PersonViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/PersonView.htm");
            }
        }
        public static string AircraftViewUrl
        {
            get
            {
                return UrlFromPath(AircraftViewPath);
            }
        }
        public static string AircraftViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftView.htm");
            }
        }
        public static string AirportsListViewUrl
        {
            get
            {
                return UrlFromPath(AirportsListViewPath);
            }
        }
        public static string AirportsListViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AirportsListView.htm");
            }
        }
        public static string AircraftListViewUrl
        {
            get
            {
                return UrlFromPath(AircraftListViewPath);
            }
        }
        public static string AircraftListViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftListView.htm");
            }
        }
        public static string AircraftTypeListViewUrl
        {
            get
            {
                return UrlFromPath(AircraftTypeListViewPath);
            }
        }
        public static string AircraftTypeListViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftTypeListView.htm");
            }
        }
        public static string MyAircraftTypeListViewUrl
        {
            get
            {
                return UrlFromPath(MyAircraftTypeListViewPath);
            }
        }
        public static string MyAircraftTypeListViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/MyAircraftTypeListView.htm");
            }
        }
        public static string AircraftTypeActionViewUrl
        {
            get
            {
                return UrlFromPath(AircraftTypeActionViewPath);
            }
        }
        public static string AircraftTypeActionViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftTypeActionView.htm");
            }
        }
        public static string AirportViewUrl
        {
            get
            {
                return UrlFromPath(AirportViewPath);
            }
        }
        public static string AirportViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AirportView.htm");
            }
        }
        public static string AircraftTypeViewUrl
        {
            get
            {
                return UrlFromPath(AircraftTypeViewPath);
            }
        }
        public static string AircraftTypeViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftTypeView.htm");
            }
        }
        public static string MedicalViewUrl
        {
            get
            {
                return UrlFromPath(MedicalViewPath);
            }
        }
        /// <summary>
        /// The file on disk is MilestonesListView.htm, with a plural "Milestones", so the name
        /// cannot be derived from the property name.
        /// </summary>
        public static string MilestoneListViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/MilestonesListView.htm");
            }
        }
        public static string SelectMilestoneViewUrl
        {
            get
            {
                return (UrlFromPath(SelectMilestoneViewPath));
            }
        }
        public static string SelectMilestoneViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/SelectMilestoneView.htm");
            }
        }
        public static string MilestoneListViewUrl
        {
            get
            {
                return UrlFromPath(MilestoneListViewPath);
            }
        }
        public static string MilestoneViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/MilestoneView.htm");
            }
        }
        public static string MilestoneViewUrl
        {
            get
            {
                return UrlFromPath(MilestoneViewPath);
            }
        }
        public static string MedicalViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/MedicalView.htm");
            }
        }
        public static string SelectFlightViewUrl
        {
            get
            {
                return UrlFromPath(SelectFlightViewPath);
            }
        }
        public static string SelectFlightViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/SelectFlightView.htm");
            }
        }
        public static string AnalysisViewUrl
        {
            get
            {
                return UrlFromPath(AnalysisViewPath);
            }
        }
        public static string AnalysisViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AnalysisView.htm");
            }
        }
        /// <summary>
        /// Like LoginViewUrl, this view has only a URL property, with the path built inline.
        /// </summary>
        public static string MainViewUrl
        {
            get
            {
                return UrlFromPath(PathCombine(AssetRootFolder, "html/Views/MainView.htm"));
            }
        }
        public static string FlightsViewUrl
        {
            get
            {
                return UrlFromPath(FlightsViewPath);
            }
        }
        public static string FlightsViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/FlightsView.htm");
            }
        }
        public static string AirportSummaryViewUrl
        {
            get
            {
                return UrlFromPath(AirportSummaryViewPath);
            }
        }
        public static string AirportSummaryViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AirportSummaryView.htm");
            }
        }
        public static string ChangeDateViewUrl
        {
            get
            {
                return UrlFromPath(ChangeDateViewPath);
            }
        }
        public static string ChangeDateViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/ChangeDateView.htm");
            }
        }
        public static string ProgressDialogUrl
        {
            get
            {
                return UrlFromPath(ProgressDialogPath);
            }
        }
        public static string ProgressDialogPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/ProgressDialog.htm");
            }
        }
        public static string HelpViewUrl
        {
            get
            {
                return UrlFromPath(HelpViewPath);
            }
        }
        public static string HelpViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/HelpView.htm");
            }
        }
        public static string AirportActionViewUrl
        {
            get
            {
                return UrlFromPath(AirportActionViewPath);
            }
        }
        public static string AirportActionViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AirportActionView.htm");
            }
        }
        public static string AircraftActionViewUrl
        {
            get
            {
                return UrlFromPath(AircraftActionViewPath);
            }
        }
        public static string AircraftActionViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftActionView.htm");
            }
        }
        public static string InnerWebViewUrl
        {
            get
            {
                return UrlFromPath(InnerWebViewPath);
            }
        }
        public static string InnerWebViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/InnerWebView.htm");
            }
        }
        public static string CommentsViewUrl
        {
            get
            {
                return UrlFromPath(CommentsViewPath);
            }
        }
        public static string CommentsViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/CommentsView.htm");
            }
        }
        public static string PhotoListViewUrl
        {
            get
            {
                return UrlFromPath(PhotoListViewPath);
            }
        }
        public static string PhotoListViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/PhotoListView.htm");
            }
        }
        public static string DocumentListViewUrl
        {
            get
            {
                return UrlFromPath(DocumentListViewPath);
            }
        }
        public static string DocumentListViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/DocumentListView.htm");
            }
        }
        public static string ApproachViewUrl
        {
            get
            {
                return UrlFromPath(ApproachViewPath);
            }
        }
        public static string ApproachViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/ApproachView.htm");
            }
        }
        public static string AircraftCharacteristicValidationViewUrl
        {
            get
            {
                return UrlFromPath(AircraftCharacteristicValidationViewPath);
            }
        }
        public static string AircraftCharacteristicValidationViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftCharacteristicValidationView.htm");
            }
        }
        public static string PriorTotalsViewUrl
        {
            get
            {
                return UrlFromPath(PriorTotalsViewPath);
            }
        }
        /// <summary>
        /// The property maps to the file name PriorTotalsViewView.htm. The string must match the
        /// file in html/Views exactly, or the view cannot be found.
        /// </summary>
        public static string PriorTotalsViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/PriorTotalsViewView.htm");
            }
        }
        public static string SubscriptionStatusViewUrl
        {
            get
            {
                return UrlFromPath(SubscriptionStatusViewPath);
            }
        }
        public static string SubscriptionStatusViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/SubscriptionStatusView.htm");
            }
        }
        public static string AddMultipleItemsViewUrl
        {
            get
            {
                return UrlFromPath(AddMultipleItemsViewPath);
            }
        }
        public static string AddMultipleItemsViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AddMultipleItemsView.htm");
            }
        }
        public static string BackupViewUrl
        {
            get
            {
                return UrlFromPath(BackupViewPath);
            }
        }
        public static string BackupViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/BackupView.htm");
            }
        }
        public static string DashboardSettingsViewUrl
        {
            get
            {
                return UrlFromPath(DashboardSettingsViewPath);
            }
        }
        /// <summary>
        /// The file name used here is DasboardSettingsView.htm, which differs from the property
        /// name. Any rename has to be made on disk and here together.
        /// </summary>
        public static string DashboardSettingsViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/DasboardSettingsView.htm");
            }
        }
        public static string SyncVariantViewUrl
        {
            get
            {
                return UrlFromPath(SyncVariantViewPath);
            }
        }
        public static string SyncVariantViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/SyncVariantView.htm");
            }
        }
        public static string PrintViewUrl
        {
            get
            {
                return UrlFromPath(PrintViewPath);
            }
        }
        public static string PrintViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/PrintView.htm");
            }
        }
        public static string FlightReportDialogUrl
        {
            get
            {
                return UrlFromPath(FlightReportDialogPath);
            }
        }
        public static string FlightReportDialogPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/FlightReportDialog.htm");
            }
        }
        public static string DocumentUploadViewUrl
        {
            get
            {
                return UrlFromPath(DocumentUploadViewPath);
            }
        }
        public static string DocumentUploadViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/DocumentUploadView.htm");
            }
        }
        public static string PeopleActionViewUrl
        {
            get
            {
                return UrlFromPath(PeopleActionViewPath);
            }
        }
        public static string PeopleActionViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/PeopleActionView.htm");
            }
        }
        public static string AircraftAddNewViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftAddNewView.htm");
            }
        }
        public static string AircraftAddNewViewUrl
        {
            get
            {
                return UrlFromPath(AircraftAddNewViewPath);
            }
        }
        public static string GoogleEarthSettingsViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/GoogleEarthSettingsView.htm");
            }
        }
        public static string GoogleEarthSettingsViewUrl
        {
            get
            {
                return UrlFromPath(GoogleEarthSettingsViewPath);
            }
        }
        public static string ReportOptionsViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/ReportOptionsView.htm");
            }
        }
        public static string ReportOptionsViewUrl
        {
            get
            {
                return UrlFromPath(ReportOptionsViewPath);
            }
        }
        public static string SelectReportViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/SelectReportView.htm");
            }
        }
        public static string SelectReportViewUrl
        {
            get
            {
                return UrlFromPath(SelectReportViewPath);
            }
        }
        public static string AircraftGroupingViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AircraftGroupingView.htm");
            }
        }
        public static string AircraftGroupingViewUrl
        {
            get
            {
                return UrlFromPath(AircraftGroupingViewPath);
            }
        }
        public static string FullSyncReminderViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/FullSyncReminderView.htm");
            }
        }
        public static string FullSyncReminderViewUrl
        {
            get
            {
                return UrlFromPath(FullSyncReminderViewPath);
            }
        }

        public static string AutoBackupViewPath
        {
            get
            {
                return PathCombine(AssetRootFolder, "html/Views/AutoBackupView.htm");
            }
        }

        public static string AutoBackupViewUrl
        {
            get
            {
                return UrlFromPath(AutoBackupViewPath);
            }
        }

        /// <summary>
        /// Loads a view's markup by bare name. ".htm" is appended and the file is read from
        /// html/Views, so "TextFieldView" reads "&lt;root&gt;/html/Views/TextFieldView.htm".
        /// </summary>
        public static string GetViewHtml(string pViewName)
        {
            string html = string.Empty;
            // A null, empty or whitespace name skips the disk read and returns an empty string. A
            // name with no file behind it makes File.ReadAllText throw to the caller.
            if (!string.IsNullOrWhiteSpace(pViewName))
            {
                html = File.ReadAllText(GetViewPath(string.Format("{0}.htm", pViewName)));
            }
            return html;
        }

        /// <summary>
        /// Each field snippet property follows the same pattern: the first read loads the file
        /// through GetViewHtml and stores it, and later reads return the stored text.
        /// </summary>
        public static string TextFieldHtml
        {
            get
            {
                // The test is IsNullOrWhiteSpace rather than a null check, so a file that is empty
                // or whitespace-only is read again on every access.
                if (string.IsNullOrWhiteSpace(mTextFieldHtml))
                {
                    mTextFieldHtml = GetViewHtml("TextFieldView");
                }
                return mTextFieldHtml;
            }
        }

        public static string AutocompleteFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mAutocompleteFieldHtml))
                {
                    // The file name passed to GetViewHtml does not always follow the property
                    // name. Here it is AutoCompleteField.htm, with no "View" suffix; MultiLineView
                    // and SearchWithCache are similar cases.
                    mAutocompleteFieldHtml = GetViewHtml("AutoCompleteField");
                }
                return mAutocompleteFieldHtml;
            }
        }
        public static string DateFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mDateFieldHtml))
                {
                    mDateFieldHtml = GetViewHtml("DateFieldView");
                }
                return mDateFieldHtml;
            }
        }
        public static string DistanceFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mDistanceFieldHtml))
                {
                    mDistanceFieldHtml = GetViewHtml("DistanceFieldView");
                }
                return mDistanceFieldHtml;
            }
        }

        public static string MultilineFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mMultilineFieldHtml))
                {
                    mMultilineFieldHtml = GetViewHtml("MultiLineView");
                }
                return mMultilineFieldHtml;
            }
        }

        public static string SearchWithCacheFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mSearchWithCacheFieldHtml))
                {
                    mSearchWithCacheFieldHtml = GetViewHtml("SearchWithCache");
                }
                return mSearchWithCacheFieldHtml;
            }
        }

        public static string SearchWithCache2FieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mSearchWithCache2FieldHtml))
                {
                    mSearchWithCache2FieldHtml = GetViewHtml("SearchWithCache2");
                }
                return mSearchWithCache2FieldHtml;
            }
        }
        public static string TimeOfDayFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mTimeOfDayFieldHtml))
                {
                    mTimeOfDayFieldHtml = GetViewHtml("TimeOfDayView");
                }
                return mTimeOfDayFieldHtml;
            }
        }
        public static string Value1FieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mValue1FieldHtml))
                {
                    mValue1FieldHtml = GetViewHtml("Value1View");
                }
                return mValue1FieldHtml;
            }
        }
        public static string BoolFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mBoolFieldHtml))
                {
                    mBoolFieldHtml = GetViewHtml("BoolFieldView");
                }
                return mBoolFieldHtml;
            }
        }
        public static string AlertFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mAlertFieldHtml))
                {
                    mAlertFieldHtml = GetViewHtml("AlertFieldView");
                }
                return mAlertFieldHtml;
            }
        }
        public static string ApproachesFieldHtml
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mApproachesFieldHtml))
                {
                    mApproachesFieldHtml = GetViewHtml("ApproachesFieldView");
                }
                return mApproachesFieldHtml;
            }
        }

        /// <summary>
        /// Reports whether a file exists and can be opened right now for exclusive read/write
        /// access. If another handle holds it, or access is denied, the open throws and the method
        /// returns false.
        /// </summary>
        public static bool IsFileAvailable(string path)
        {
            try
            {
                // A missing file returns false at once, without attempting an open.
                if (!File.Exists(path))
                {
                    return false;
                }
                else
                {
                    // The body is empty because the open itself is the test. FileShare.None fails
                    // if any other handle is open, and the using block closes the stream straight
                    // away.
                    using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every exception becomes false, so a locked file, a bad path and a permission
                // error all look the same to the caller.
                return false;
            }

        }
        //This is only needed to migrate app keys to local app configuration table.
        public static void MigratingAppSettingsToConfigurationManager()
        {
            // The settings file sits in ApplicationData.Instance.DataRootFolder, so that folder
            // must be set before this runs.
            var filePath = Path.Combine(ApplicationData.Instance.DataRootFolder, "ApplicationSettings.xml");
            try
            {
                // With no settings file nothing happens, which makes repeated calls do nothing
                // after the first migration has deleted the file.
                if (File.Exists(filePath))
                {

                    var doc = new XmlDocument();
                    // A null resolver stops the load from fetching external DTDs or entities
                    // referenced by the file.
                    doc.XmlResolver = null;
                    doc.Load(filePath);
                    if (doc != null)
                    {
                        var appSettings = doc.DocumentElement;
                        XmlNode xmlNode = null;

                        if (appSettings != null)
                        {
                            // A bare element name matches only a direct child of the root element,
                            // e.g. <Settings><USER_EMAIL>value</USER_EMAIL></Settings>. A missing
                            // element leaves the current ApplicationData value unchanged.
                            xmlNode = appSettings.SelectSingleNode("USER_EMAIL");
                            if (xmlNode != null)
                            {
                                var val = xmlNode.InnerText;
                                ApplicationData.Instance.UserEmail = val;
                            }

                            xmlNode = appSettings.SelectSingleNode("USER_PASSWORD");
                            if (xmlNode != null)
                            {
                                var val = xmlNode.InnerText;
                                ApplicationData.Instance.UserPassword = val;
                            }
                        }
                    }
                    // The file is deleted once the values are copied, so the next call finds
                    // nothing to migrate.
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                // On any failure, such as malformed XML, the file is removed and both credential
                // values are cleared. The user ends with no stored credentials rather than a mix
                // of migrated and unmigrated ones.
                File.Delete(filePath);
                ApplicationData.Instance.UserEmail = String.Empty;
                ApplicationData.Instance.UserPassword = string.Empty;
            }
        }

        /// <summary>
        /// Copies the whole old data root from roaming to local application data on a worker
        /// thread, while the calling thread waits in a modal progress window. It then renames the
        /// old application folder with a ".Deprecated" suffix.
        /// </summary>
        public static void MigratingToLocalApplicationData()
        {
            // Four locations are used: the new root under local application data, the old root
            // under roaming application data, the old application folder inside that root, and the
            // name the old folder is moved to.
            var newDataRootFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Northwind Apps");
            var prevDataRootFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Northwind Apps");
            var prevDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Northwind Apps", "Dallatix");
            var prevDeprecatedDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Northwind Apps", "Dallatix.Deprecated");

            // The window and its controls are built in code and only shown if a migration is
            // actually needed.
            Form progressForm = new Form();
            progressForm.Text = "Dallatix Pilot Logbook";

            progressForm.StartPosition = FormStartPosition.CenterScreen;
            progressForm.Size = new Size(400, 200);
            progressForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;

            Label progressLabel = new Label();
            progressLabel.Text = $"Configuring application, please wait...";
            progressLabel.ForeColor = Color.Black;
            progressLabel.Font = new Font("Arial", 12, FontStyle.Regular);
            progressLabel.Size = new Size(300, 40);
            progressLabel.Location = new Point(70, 50);

            ProgressBar progressBar = new ProgressBar();
            progressBar.Visible = true;
            progressBar.Size = new Size(300, 20);
            progressBar.Location = new Point(50, 90);

            progressForm.Controls.Add(progressLabel);
            progressForm.Controls.Add(progressBar);

            try
            {
                // Migration runs only when the new root is absent and the old application folder
                // exists. Once the copy has created the new root, later calls skip it.
                if (!Directory.Exists(newDataRootFolder) && Directory.Exists(prevDataFolder))
                {
                    // The counts cover everything under the old root, including sibling folders
                    // next to the application folder. This matches what DirectoryCopy walks, since
                    // it copies the same root recursively.
                    var dirList = Directory.GetDirectories(prevDataRootFolder, "*", SearchOption.AllDirectories);
                    var fileList = Directory.GetFiles(prevDataRootFolder, "*.*", SearchOption.AllDirectories);

                    // The bar counts one step per file and per directory under the old root
                    // folder, plus one spare. For example, 3 folders and 40 files give a maximum
                    // of 44.
                    progressBar.Maximum = dirList.Length + fileList.Length + 1;
                    // The bar starts empty; DirectoryCopy raises it one step at a time through
                    // Invoke.
                    progressBar.Value = 0;


                    // The work starts from the Shown event so that the form's window handle
                    // already exists when the worker calls Invoke. Running on the thread pool
                    // leaves the UI thread in the modal loop, free to process those Invoke calls.
                    progressForm.Shown += (s, e) => ThreadPool.QueueUserWorkItem((Object threadContext) =>
                    {
                        try
                        {
                            // The old folder is renamed only if the whole copy finished without
                            // throwing. If it fails, the exception is logged and the old folder
                            // stays in place.
                            DirectoryCopy(prevDataRootFolder, newDataRootFolder, true, progressBar);
                            // The move stays inside the old root. It throws if a folder with the
                            // ".Deprecated" name already exists, and that exception is caught and
                            // logged below.
                            Directory.Move(prevDataFolder, prevDeprecatedDataFolder);
                        }
                        catch (Exception workerEx)
                        {
                            DLogger.WriteLog(workerEx);
                        }
                        finally
                        {
                            // The finally block ends the dialog even after a failure. Closing has
                            // to be marshaled to the UI thread because this code runs on a pool
                            // thread.
                            progressForm.Invoke(new MethodInvoker(() => { progressForm.Close(); }));
                        }
                    });

                    // Blocks the calling thread until the worker closes the form.
                    progressForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Errors raised on this thread, such as listing the old folders, are logged and
                // not rethrown, so startup continues without a migration.
                DLogger.WriteLog(ex);
            }
            finally
            {
                // Also runs when the migration was skipped and the window was never shown.
                progressForm.Close();
            }
        }

        /// <summary>
        /// Copies recursively: first the files in the current folder, then each subfolder. Each
        /// copied file and each finished subfolder adds one to the bar. With 2 files at the top and
        /// one subfolder holding 3 files, that is 2 + 3 + 1 = 6 steps, against a maximum of 1 + 5 +
        /// 1 = 7 set by the caller.
        /// </summary>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, ProgressBar pProgressBar)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            // The subfolder list is taken once, before any copying, so folders created inside the
            // destination are not walked.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);
                // With overwrite set to false, an existing destination file makes CopyTo throw
                // IOException, which stops the whole copy.
                file.CopyTo(tempPath, false);
                // The bar is updated through Invoke because this runs on a worker thread during
                // migration; Invoke needs the bar's handle to have been created.
                pProgressBar.Invoke(new MethodInvoker(() => { pProgressBar.Value++; }));
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                // When copySubDirs is false, only the top-level files are copied and subfolders
                // are ignored.
                foreach (DirectoryInfo subdir in dirs)
                {
                    string tempPath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, tempPath, copySubDirs, pProgressBar);
                    // The step for a subfolder is counted only after its whole subtree has been
                    // copied.
                    pProgressBar.Invoke(new MethodInvoker(() => { pProgressBar.Value++; }));
                }
            }
        }
    }
}
