/*
 * Runs the report-options dialog, a web view whose script side is filled from C# and talks back
 * through named calls. The constructor upper-cases the report and generator names and derives a
 * status. ReportOptionsView_Loaded sends the page its static data, then picks a loader by
 * generator name. Each loader puts a new generator in the shared reportGenerator field, loads that
 * generator's stored settings and pushes its option descriptors and values through
 * UpdateReportOptions. A VIEW_REPORT request arrives through ProcessRequest and goes to a
 * per-family View method, which merges the page's JSON, stores the settings, writes a timestamped
 * PDF and either opens it or shows the error. Image selection and measurement-unit changes edit
 * the same generator and push the options again.
 */
using Newtonsoft.Json.Linq;
using Dallatix.Core;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Reports;
using Dallatix.Core.Totals;
using Dallatix.Core.Utilities;
using Dallatix.Helpers;
using System.Windows.Forms;
using Vici.CoolStorage;
using Dallatix.Core.Logbook;
using ReportEngine;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Diagnostics;
using Dallatix.Core.DataModels;

namespace Dallatix
{
    public partial class ReportOptionsView : BaseWebView
    {

        // ------------------------ INVARIANTS -------------------------
        private string status;
        /// <summary>
        /// Upper-cased in the constructor. It keys the description, pro-tip, thumbnail, icon,
        /// caption and preview lookups, and it is the name the redirect and printing-URL paths pass
        /// on. Every View method declares a local variable with the same name for the PDF file
        /// name, and inside those methods that local hides this field.
        /// </summary>
        private string reportName;
        /// <summary>
        /// Upper-cased copy that every switch in this class matches against. All case labels are
        /// upper case, so mixed-case input still reaches its case. It also decides in
        /// GetReportStatus whether the caller's status is kept as given.
        /// </summary>
        private string generatorName;
        /// <summary>
        /// Shared by all loaders, option pushers and View methods. Each loader replaces it with a
        /// freshly created generator before loading settings. Everything that reads ReportOptions
        /// or calls PopulateImages or GenerateAsync assumes a loader has already run. It stays null
        /// for COMING_SOON reports and for generator names that reach the default case of
        /// ReportOptionsView_Loaded.
        /// </summary>
        private ReportGenerator reportGenerator = null;
        /// <summary>
        /// Tab index handed to the page script unchanged at initialization. The default of 2, here
        /// and in the constructor, is only the number that is passed through.
        /// </summary>
        private int activeTab = 2;
        /// <summary>
        /// Created once per view and used only to build the ShortName of each custom field in
        /// GetAvailableCustomFieldsJson.
        /// </summary>
        private DisplayNameFormatter displayNameFormatter = null;


        // ------------------------ PROPERTIES ---------------------------

        public override string Url => AssetHelper.ReportOptionsViewUrl;

        /// <summary>
        /// This property is named Path, so the class has to write System.IO.Path in full for
        /// file-path helpers, as GetReportPath and ReportOptionsView_OpenChooseImageDialog do. A
        /// bare Path inside the class means this property.
        /// </summary>
        public override string Path => AssetHelper.ReportOptionsViewPath;


        // ------------------------ CONSTRUCTORS -------------------------
        public ReportOptionsView(BaseWebForm webForm, bool pIsModal, string reportName, string generatorName, string status = "", int activeTab = 2): base(webForm, pIsModal)
        {
            // Both names are upper-cased with the invariant culture so the case labels match
            // whatever case the caller used, e.g. "simplelogbook" becomes "SIMPLELOGBOOK". A null
            // name throws here.
            this.reportName = reportName.ToUpperInvariant();
            this.generatorName = generatorName.ToUpperInvariant();
            // Must run after generatorName has been assigned, because GetReportStatus checks
            // generatorName against the list of locally implemented report names.
            this.status = GetReportStatus(status);
            this.activeTab = activeTab;

            this.displayNameFormatter = new DisplayNameFormatter();
        }

        /// <summary>
        /// Fills the page in two stages. First a single reportOptionsView_Initialize call sends all
        /// the static data. Then, unless the report is COMING_SOON or its generator name is
        /// unknown, a loader builds the generator and later pushes the option values. Each awaited
        /// loader finishes loading settings and pushing options before this method's switch is
        /// left.
        /// </summary>
        public async void ReportOptionsView_Loaded()
        {
            string reportDescription;
            // TryGetValue sets the out variable to null when the name is not in the dictionary.
            // That is why the description and the pro tip are coalesced to empty strings in the
            // call below, while the thumbnail and caption are sent as they are.
            RalreviaHelper.Reports.GetReportsDescriptionDictionary().TryGetValue(reportName, out reportDescription);

            string proTip;
            RalreviaHelper.Reports.GetReportsProTipDictionary().TryGetValue(reportName, out proTip);

            string thumbnailName;
            RalreviaHelper.Reports.GetReportsThumbnailDictionary().TryGetValue(reportName, out thumbnailName);

            // A report without a usable thumbnail entry falls back to its icon entry. If the icon
            // is missing too, TryGetValue leaves thumbnailName null, and null is what the page
            // receives.
            if(string.IsNullOrWhiteSpace(thumbnailName))
            {
                RalreviaHelper.Reports.GetReportsIconDictionary().TryGetValue(reportName, out thumbnailName);
            }

            string buttonCaption;
            RalreviaHelper.Reports.GetReportsButtonCaptionDictionary().TryGetValue(reportName, out buttonCaption);

            // GetPreviewTemplate returns a pair whose first item is read as the preview HTML and
            // whose second as its CSS.
            var previewDetails = ReportsHelper.GetPreviewTemplate(reportName);

            string previewHtml = previewDetails.Item1;
            string previewCss = previewDetails.Item2;

            // A COMING_SOON report gets no preview, so both strings are blanked before they reach
            // the page.
            if (status == "COMING_SOON")
            {
                previewHtml = string.Empty;
                previewCss = string.Empty;
            }

            // The arguments are positional, so this order must match the script function's
            // parameter list; inserting or reordering an entry shifts every later value. The
            // filter description, the four logging flags, the preview header variant and the
            // show-preview flag are all read once, at this moment.
            CallJS("reportOptionsView_Initialize", new object[] {
                reportDescription ?? string.Empty, proTip ?? string.Empty,
                thumbnailName, generatorName, buttonCaption, status, activeTab,
                LogbookFilter.Instance.FilterHtmlDescription,
                RalreviaHelper.Images.RPTI_GENERIC.ToFileUrl(),
                RalreviaHelper.Images.BTN_CALENDAR.ToFileUrl(),
                RalreviaHelper.Images.BTN_CALENDAR_HIGHLIGHTED.ToFileUrl(),
                LogbookConfiguration.Instance.IsLoggingTotalFlightTime,
                LogbookConfiguration.Instance.IsLoggingBlockDuration,
                LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime,
                LogbookConfiguration.Instance.IsLoggingBlockOffOn,
                previewCss,
                RalreviaHelper.TextConstants.REPORT_PREVIEW_CSS,
                appData.ReportPreviewHeader,
                Setting.SOURCE_FOR_FAACAT,
                previewHtml,
                appData.ShowReportPreview
            });

            // COMING_SOON stops here, before any generator is created, so reportGenerator stays
            // null and the page is told to show only its About tab.
            if (status == "COMING_SOON")
            {
                CallJS("reportOptionsView_ShowOnlyAboutTab");
                return;
            }

            // Totals variants are named TOTALSREPORT_<rows>_<columns>: the first code picks the
            // row grouping and the second the column grouping. For example, TOTALSREPORT_AT_HR
            // loads rows AIRCRAFTTYPES and columns HANDLINGROLES, and plain TOTALSREPORT is
            // treated exactly like TOTALSREPORT_LF_D. Every totals case runs through the
            // two-argument loader, which saves the chosen rows and columns.
            switch (generatorName)
            {
                case "TOTALSREPORT":
                case "TOTALSREPORT_LF_D":
                    await TotalsReport_Loaded("FIELDS", "DATES");
                    break;
                case "TOTALSREPORT_LF_LF":
                    await TotalsReport_Loaded("FIELDS", "FIELDS");
                    break;
                case "TOTALSREPORT_LF_HR":
                    await TotalsReport_Loaded("FIELDS", "HANDLINGROLES");
                    break;
                case "TOTALSREPORT_LF_OC":
                    await TotalsReport_Loaded("FIELDS", "HOPCAPACITIES");
                    break;
                case "TOTALSREPORT_AT_D":
                    await TotalsReport_Loaded("AIRCRAFTTYPES", "DATES");
                    break;
                case "TOTALSREPORT_AT_LF":
                    await TotalsReport_Loaded("AIRCRAFTTYPES", "FIELDS");
                    break;
                case "TOTALSREPORT_AT_HR":
                    await TotalsReport_Loaded("AIRCRAFTTYPES", "HANDLINGROLES");
                    break;
                case "TOTALSREPORT_AT_OC":
                    await TotalsReport_Loaded("AIRCRAFTTYPES", "HOPCAPACITIES");
                    break;
                case "TOTALSREPORT_IA_D":
                    await TotalsReport_Loaded("AIRCRAFTREGISTRATIONS", "DATES");
                    break;
                case "TOTALSREPORT_IA_LF":
                    await TotalsReport_Loaded("AIRCRAFTREGISTRATIONS", "FIELDS");
                    break;
                case "TOTALSREPORT_IA_HR":
                    await TotalsReport_Loaded("AIRCRAFTREGISTRATIONS", "HANDLINGROLES");
                    break;
                case "TOTALSREPORT_IA_OC":
                    await TotalsReport_Loaded("AIRCRAFTREGISTRATIONS", "HOPCAPACITIES");
                    break;
                case "TOTALSREPORT_AC_D":
                    await TotalsReport_Loaded("AIRCRAFTCHARACTERISTICS", "DATES");
                    break;
                case "TOTALSREPORT_AC_LF":
                    await TotalsReport_Loaded("AIRCRAFTCHARACTERISTICS", "FIELDS");
                    break;
                case "TOTALSREPORT_AC_HR":
                    await TotalsReport_Loaded("AIRCRAFTCHARACTERISTICS", "HANDLINGROLES");
                    break;
                case "TOTALSREPORT_AC_OC":
                    await TotalsReport_Loaded("AIRCRAFTCHARACTERISTICS", "HOPCAPACITIES");
                    break;
                case "TOTALSREPORT_CC_D":
                    await TotalsReport_Loaded("COMPOSITEAC", "DATES");
                    break;
                case "TOTALSREPORT_CC_LF":
                    await TotalsReport_Loaded("COMPOSITEAC", "FIELDS");
                    break;
                case "TOTALSREPORT_CC_HR":
                    await TotalsReport_Loaded("COMPOSITEAC", "HANDLINGROLES");
                    break;
                case "TOTALSREPORT_CC_OC":
                    await TotalsReport_Loaded("COMPOSITEAC", "HOPCAPACITIES");
                    break;
                case "TOTALSREPORT_O_D":
                    await TotalsReport_Loaded("AIRLINES", "DATES");
                    break;
                case "TOTALSREPORT_O_LF":
                    await TotalsReport_Loaded("AIRLINES", "FIELDS");
                    break;
                case "TOTALSREPORT_O_HR":
                    await TotalsReport_Loaded("AIRLINES", "HANDLINGROLES");
                    break;
                case "TOTALSREPORT_O_OC":
                    await TotalsReport_Loaded("AIRLINES", "HOPCAPACITIES");
                    break;
                case "TOTALSREPORT_OA_D":
                    await TotalsReport_Loaded("AIRCRAFTAIRLINES", "DATES");
                    break;
                case "TOTALSREPORT_OA_LF":
                    await TotalsReport_Loaded("AIRCRAFTAIRLINES", "FIELDS");
                    break;
                case "TOTALSREPORT_OA_HR":
                    await TotalsReport_Loaded("AIRCRAFTAIRLINES", "HANDLINGROLES");
                    break;
                case "TOTALSREPORT_OA_OC":
                    await TotalsReport_Loaded("AIRCRAFTAIRLINES", "HOPCAPACITIES");
                    break;
                // Non-totals names map one-to-one to a loader. The EASA FCL, ASA SP, CAP 407, UK
                // AFE, Calvotix, Belnolor and Hammond loaders each set a specific generator and
                // then share one loading routine within their family.
                case "AIRLINEAPPSREADYREPORT":
                    await AirlineAppsReadyReport_Loaded();
                    break;
                case "LOGBOOKVIEWREPORT":
                    await LogbookViewReport_Loaded();
                    break;
                case "FRANCEDGAC_NEW":
                    await FranceDGACNewReport_Loaded();
                    break;
                case "INDIADGCA":
                    await IndiaDGCAReport_Loaded();
                    break;
                case "JAA_EUROPE":
                    await EasaFCLReport13_Loaded();
                    break;
                case "JAR_FCL":
                    await EasaFCLReport14_Loaded();
                    break;
                case "FAASTUDENT":
                    await AsaSP10Report_Loaded();
                    break;
                case "FAAPRO":
                    await AsaSP30Report_Loaded();
                    break;
                case "FAAPRO_B":
                    await AsaSP30OnePageReport_Loaded();
                    break;
                case "FAR_FCL":
                    await FarFCLReport_Loaded();
                    break;
                case "CAA_CAP407":
                    await Cap407AReport_Loaded();
                    break;
                case "CAA_CAP407B":
                    await Cap407BReport_Loaded();
                    break;
                case "UKPRO":
                    await EasaAFEReport3_Loaded();
                    break;
                case "UKPRO_5CUSTFLDS":
                    await EasaAFEReport5_Loaded();
                    break;
                case "SIMPLELOGBOOK":
                    await SimpleLogbookReport_Loaded();
                    break;
                case "ASA_SP_6I":
                    await AsaSP6IReport_Loaded();
                    break;
                case "CYDALIA_PILOT_FLYING_LOG":
                    await CydaliaPilotReport_Loaded();
                    break;
                case "CYDALIA_BALLOON_LOG":
                    await CydaliaBalloonReport_Loaded();
                    break;
                case "CYDALIA_GLIDER_LOG":
                    await CydaliaGliderReport_Loaded();
                    break;
                case "CYDALIA_NONEASA_COMMERCIAL":
                    await CydaliaNonJARReport_Loaded();
                    break;
                case "AEROCLUB_SWITZERLAND_PRIVATE":
                    await AeroClubSwitzerlandReport_Loaded();
                    break;
                case "CALVOTIX_PILOT_FLIGHT_LOG":
                    await CalvotixInspiredPilotReport_Loaded();
                    break;
                case "CALVOTIX_SENIOR_PILOT_FLIGHT_LOG":
                    await CalvotixInspiredSeniorReport_Loaded();
                    break;
                case "CALVOTIX_MINI_FLIGHT_LOG":
                    await CalvotixInspiredMiniReport_Loaded();
                    break;
                case "CALVOTIX_SAILPLANE_FLIGHT_LOG":
                    await CalvotixInspiredSailplaneReport_Loaded();
                    break;
                case "BELNOLOR_MEDIUM":
                    await BelnolorMediumReport_Loaded();
                    break;
                case "BELNOLOR":
                    await BelnolorPilotReport_Loaded();
                    break;
                case "BELNOLOR_PRO":
                    await BelnolorProPilotReport_Loaded();
                    break;
                case "PETER_PAUPER_LANROTEC":
                    await PeterPauperReport_Loaded();
                    break;
                case "HAMMOND_STUDENT_PRIVATE":
                    await HammondInspiredSmallReport_Loaded();
                    break;
                case "HAMMOND_PROFESSIONAL":
                    await HammondInspiredLargeReport_Loaded();
                    break;
                case "HAMMOND_PROFESSIONAL_WIDE":
                    await HammondInspiredWideReport_Loaded();
                    break;
                case "FRANCE_ULMGENERIC":
                    await FranceULMReport_Loaded();
                    break;
                case "CHINACAAC":
                    await ChinaCAACReport_Loaded();
                    break;
                case "SA_CAA":
                    await SouthAfricanCAAReport_Loaded();
                    break;
                // Any other generator name gets only the About tab and no generator. Such reports
                // are later sent to the printing URL by the default case of ViewReportAction.
                default:
                    CallJS("reportOptionsView_ShowOnlyAboutTab");
                    return;
            }
        }

        /// <summary>
        /// Worked cases: a generator name in the implemented list keeps the caller's status,
        /// upper-cased, even when that status is empty. Any other name with an empty or whitespace
        /// status becomes "CLOUD", so ("", not implemented) gives "CLOUD". A non-empty status is
        /// always kept, so ("redirect", not implemented) gives "REDIRECT".
        /// </summary>
        private string GetReportStatus(string status)
        {
            // A null status throws here. The constructor's default of "" avoids that for callers
            // that omit the argument.
            status = status.ToUpperInvariant();

            // Reports that can be generated locally keep their status
            if (ReportEngineHelper.GetImplementedReportNames().Contains(generatorName))
            {
                return status;
            }

            // Status is cloud for reports that are not available for local download
            if (string.IsNullOrWhiteSpace(status))
            {
                return "CLOUD";
            }

            return status;
        }

        /// <summary>
        /// Routes to the family's option pusher, which sends the generator's option descriptors and
        /// current values to the page. It runs after every loader and after each change made on the
        /// C# side, such as a measurement unit or a new image. Names with no case here push
        /// nothing.
        /// </summary>
        private void UpdateReportOptions()
        {
            switch (generatorName)
            {
                // All totals variants share one pusher because they all use TotalsReportGenerator.
                // The row and column choice lives in the saved variant configuration, not in the
                // generator type.
                case "TOTALSREPORT":
                case "TOTALSREPORT_LF_D":
                case "TOTALSREPORT_LF_LF":
                case "TOTALSREPORT_LF_HR":
                case "TOTALSREPORT_LF_OC":
                case "TOTALSREPORT_AT_D":
                case "TOTALSREPORT_AT_LF":
                case "TOTALSREPORT_AT_HR":
                case "TOTALSREPORT_AT_OC":
                case "TOTALSREPORT_IA_D":
                case "TOTALSREPORT_IA_LF":
                case "TOTALSREPORT_IA_HR":
                case "TOTALSREPORT_IA_OC":
                case "TOTALSREPORT_AC_D":
                case "TOTALSREPORT_AC_LF":
                case "TOTALSREPORT_AC_HR":
                case "TOTALSREPORT_AC_OC":
                case "TOTALSREPORT_CC_D":
                case "TOTALSREPORT_CC_LF":
                case "TOTALSREPORT_CC_HR":
                case "TOTALSREPORT_CC_OC":
                case "TOTALSREPORT_O_D":
                case "TOTALSREPORT_O_LF":
                case "TOTALSREPORT_O_HR":
                case "TOTALSREPORT_O_OC":
                case "TOTALSREPORT_OA_D":
                case "TOTALSREPORT_OA_LF":
                case "TOTALSREPORT_OA_HR":
                case "TOTALSREPORT_OA_OC":
                    TotalsReport_UpdateOptions();
                    break;

                case "AIRLINEAPPSREADYREPORT":
                    AirlineAppsReadyReport_UpdateOptions();
                    break;

                case "LOGBOOKVIEWREPORT":
                    LogbookViewReport_UpdateOptions();
                    break;

                case "FRANCEDGAC_NEW":
                    FranceDGACNewReport_UpdateOptions();
                    break;

                case "INDIADGCA":
                    IndiaDGCAReport_UpdateOptions();
                    break;

                // Families that share a pusher differ only in their generator class. The pusher
                // reads whichever generator is currently held in reportGenerator.
                case "JAA_EUROPE":
                case "JAR_FCL":
                    EasaFCLReport_UpdateOptions();
                    break;

                case "FAASTUDENT":
                case "FAAPRO":
                case "FAAPRO_B":
                case "ASA_SP_6I":
                    AsaSPReport_UpdateOptions();
                    break;

                case "FAR_FCL":
                    FarFCLReport_UpdateOptions();
                    break;

                case "CAA_CAP407":
                case "CAA_CAP407B":
                    Cap407Report_UpdateOptions();
                    break;

                case "UKPRO":
                case "UKPRO_5CUSTFLDS":
                    EasaAFEReport_UpdateOptions();
                    break;

                case "SIMPLELOGBOOK":
                    SimpleLogbookReport_UpdateOptions();
                    break;

                case "CYDALIA_PILOT_FLYING_LOG":
                    CydaliaPilotReport_UpdateOptions();
                    break;

                case "CYDALIA_BALLOON_LOG":
                    CydaliaBalloonReport_UpdateOptions();
                    break;

                case "CYDALIA_GLIDER_LOG":
                    CydaliaGliderReport_UpdateOptions();
                    break;

                case "CYDALIA_NONEASA_COMMERCIAL":
                    CydaliaNonJARReport_UpdateOptions();
                    break;

                case "AEROCLUB_SWITZERLAND_PRIVATE":
                    AeroClubSwitzerlandReport_UpdateOptions();
                    break;

                // All four Calvotix names, MINI included, share this pusher, although the mini
                // report has its own View method.
                case "CALVOTIX_PILOT_FLIGHT_LOG":
                case "CALVOTIX_SENIOR_PILOT_FLIGHT_LOG":
                case "CALVOTIX_MINI_FLIGHT_LOG":
                case "CALVOTIX_SAILPLANE_FLIGHT_LOG":
                    CalvotixInspiredPilotReport_UpdateOptions();
                    break;

                case "BELNOLOR_MEDIUM":
                    BelnolorMediumReport_UpdateOptions();
                    break;

                case "BELNOLOR":
                case "BELNOLOR_PRO":
                    BelnolorPilotReport_UpdateOptions();
                    break;

                case "PETER_PAUPER_LANROTEC":
                    PeterPauperReport_UpdateOptions();
                    break;

                case "HAMMOND_STUDENT_PRIVATE":
                case "HAMMOND_PROFESSIONAL":
                case "HAMMOND_PROFESSIONAL_WIDE":
                    HammondInspiredReport_UpdateOptions();
                    break;

                case "FRANCE_ULMGENERIC":
                    FranceULMReport_UpdateOptions();
                    break;

                case "CHINACAAC":
                    ChinaCAACReport_UpdateOptions();
                    break;

                case "SA_CAA":
                    SouthAfricanCAAReport_UpdateOptions();
                    break;
            }
        }

        /// <summary>
        /// Entry point for requests sent by the page. An empty dictionary is ignored. A non-empty
        /// one must carry an ACTION key, because the dictionary indexer throws KeyNotFoundException
        /// for an absent key. Only VIEW_REPORT is acted on; any other action falls through with no
        /// effect.
        /// </summary>
        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count == 0)
            {
                return;
            }

            string action = pActionType["ACTION"];

            switch (action)
            {
                case "VIEW_REPORT":
                    ViewReportAction(pActionType);
                    break;
            }
        }

        public void ReportOptionsView_MeasurementUnitChanged()
        {
            // Reads the new unit from the first slot of the page's parameter array. For example, "
            // 1 " is trimmed to "1", converted to 1 and cast to MeasurementUnit; an enum cast does
            // not check that the number names a defined member. A non-numeric value makes
            // Convert.ToInt32 throw before anything changes.
            var measurementUnit = (MeasurementUnit)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
            // Writes into the live options of the loaded generator, so a loader must have run. All
            // options are then pushed back to the page.
            reportGenerator.ReportOptions.MeasurementUnit = measurementUnit;

            UpdateReportOptions();
        }

        /// <summary>
        /// Clears the shared LogbookFilter first, then reloads only the totals variants. The
        /// parameterless TotalsReport_Loaded builds a fresh TotalsReportGenerator and reloads
        /// settings without rewriting the variant configuration, so the current rows and columns
        /// are kept. For every other generator the filter is reset, but nothing is reloaded or
        /// pushed here.
        /// </summary>
        public async void ReportOptionsView_TurnOffFilter()
        {
            // Reset the logbook filter and reload the totals reports
            LogbookFilter.Instance.Reset();

            switch (generatorName)
            {
                case "TOTALSREPORT":
                case "TOTALSREPORT_LF_D":
                case "TOTALSREPORT_LF_LF":
                case "TOTALSREPORT_LF_HR":
                case "TOTALSREPORT_LF_OC":
                case "TOTALSREPORT_AT_D":
                case "TOTALSREPORT_AT_LF":
                case "TOTALSREPORT_AT_HR":
                case "TOTALSREPORT_AT_OC":
                case "TOTALSREPORT_IA_D":
                case "TOTALSREPORT_IA_LF":
                case "TOTALSREPORT_IA_HR":
                case "TOTALSREPORT_IA_OC":
                case "TOTALSREPORT_AC_D":
                case "TOTALSREPORT_AC_LF":
                case "TOTALSREPORT_AC_HR":
                case "TOTALSREPORT_AC_OC":
                case "TOTALSREPORT_CC_D":
                case "TOTALSREPORT_CC_LF":
                case "TOTALSREPORT_CC_HR":
                case "TOTALSREPORT_CC_OC":
                case "TOTALSREPORT_O_D":
                case "TOTALSREPORT_O_LF":
                case "TOTALSREPORT_O_HR":
                case "TOTALSREPORT_O_OC":
                case "TOTALSREPORT_OA_D":
                case "TOTALSREPORT_OA_LF":
                case "TOTALSREPORT_OA_HR":
                case "TOTALSREPORT_OA_OC":
                    await TotalsReport_Loaded();
                    break;
            }
        }

        /// <summary>
        /// Turns the page's VIEW_REPORT request into a generated PDF. Each supported family
        /// percent-decodes the REPORT_OPTIONS and GENERATOR_OPTIONS strings and hands them to its
        /// View method. Both keys must be present in the request, and a null value becomes an empty
        /// string before decoding.
        /// </summary>
        private async void ViewReportAction(Dictionary<string, string> pActionType)
        {
            // A REDIRECT report closes the dialog, asks the script to redirect to this report and
            // returns. No generator is used, whatever the generator name is.
            if (status == "REDIRECT")
            {
                CloseModal(true);
                CallJS("selectReportView_Redirect", new object[] { reportName });
                return;
            }

            switch (generatorName)
            {
                case "TOTALSREPORT":
                case "TOTALSREPORT_LF_D":
                case "TOTALSREPORT_LF_LF":
                case "TOTALSREPORT_LF_HR":
                case "TOTALSREPORT_LF_OC":
                case "TOTALSREPORT_AT_D":
                case "TOTALSREPORT_AT_LF":
                case "TOTALSREPORT_AT_HR":
                case "TOTALSREPORT_AT_OC":
                case "TOTALSREPORT_IA_D":
                case "TOTALSREPORT_IA_LF":
                case "TOTALSREPORT_IA_HR":
                case "TOTALSREPORT_IA_OC":
                case "TOTALSREPORT_AC_D":
                case "TOTALSREPORT_AC_LF":
                case "TOTALSREPORT_AC_HR":
                case "TOTALSREPORT_AC_OC":
                case "TOTALSREPORT_CC_D":
                case "TOTALSREPORT_CC_LF":
                case "TOTALSREPORT_CC_HR":
                case "TOTALSREPORT_CC_OC":
                case "TOTALSREPORT_O_D":
                case "TOTALSREPORT_O_LF":
                case "TOTALSREPORT_O_HR":
                case "TOTALSREPORT_O_OC":
                case "TOTALSREPORT_OA_D":
                case "TOTALSREPORT_OA_LF":
                case "TOTALSREPORT_OA_HR":
                case "TOTALSREPORT_OA_OC":

                    // Trim runs on the encoded text, then Uri.UnescapeDataString decodes %XX
                    // sequences, e.g. "%7B%22A%22%3A1%7D" becomes {"A":1}. A '+' is left as it is
                    // and is not turned into a space.
                    var selectedReportOptionsJson = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var selectedGeneratorOptionsJson = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    TotalsReport_View(selectedReportOptionsJson, selectedGeneratorOptionsJson);
                    break;

                case "AIRLINEAPPSREADYREPORT":
                    // Same decoding as the totals case. The airline-ready View method reads only
                    // GuidOption and LpaOption from the generator JSON.
                    var airlineAppsReadyselectedReportOptionsJson = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var airlineAppsReadyselectedGeneratorOptionsJson = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    AirlineAppsReadyReport_View(airlineAppsReadyselectedReportOptionsJson, airlineAppsReadyselectedGeneratorOptionsJson);
                    break;

                case "LOGBOOKVIEWREPORT":
                    var logbookViewselectedReportOptionsJson = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var logbookViewselectedGeneratorOptionsJson = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    LogbookViewReport_View(logbookViewselectedReportOptionsJson, logbookViewselectedGeneratorOptionsJson);
                    break;

                case "FRANCEDGAC_NEW":
                    // DGAC and India follow the same decode-and-dispatch pattern. Their View
                    // methods also attach stored extra-page images.
                    var dgacCardOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var dgacCardGeneratorOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    FranceDGACNewReport_View(dgacCardOptions, dgacCardGeneratorOptions);
                    break;
                case "INDIADGCA":
                    var indiaDGCAReportOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var indiaDGCAReportGeneratorOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    IndiaDGCAReport_View(indiaDGCAReportOptions, indiaDGCAReportGeneratorOptions);
                    break;
                case "JAA_EUROPE":
                case "JAR_FCL":
                    // Despite the variable names, the first argument passed on is REPORT_OPTIONS
                    // and the second is GENERATOR_OPTIONS. That matches the View parameter order.
                    // The same holds for the FAA, FAR, CAA, UK, simple, Pooley's, aero club,
                    // Sporty's, Belnolor, Hammond, ULM, China and South African cases below.
                    var jaaGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var jaaReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    EasaFCLReport_View(jaaGeneratorOptions, jaaReportOptions);
                    break;
                case "FAASTUDENT":
                case "FAAPRO":
                case "FAAPRO_B":
                case "ASA_SP_6I":
                    var faaGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var faaReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    AsaSPReport_View(faaGeneratorOptions, faaReportOptions);
                    break;
                case "FAR_FCL":
                    var farGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var farReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    FarFCLReport_View(farGeneratorOptions, farReportOptions);
                    break;
                case "CAA_CAP407":
                case "CAA_CAP407B":
                    var caaGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var caaReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    Cap407Report_View(caaGeneratorOptions, caaReportOptions);
                    break;
                case "UKPRO":
                case "UKPRO_5CUSTFLDS":
                    var ukGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var ukReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    EasaAFEReport_View(ukGeneratorOptions, ukReportOptions);
                    break;
                case "SIMPLELOGBOOK":
                    var simpleGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var simpleReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    SimpleLogbookReport_View(simpleGeneratorOptions, simpleReportOptions);
                    break;
                case "CYDALIA_PILOT_FLYING_LOG":
                case "CYDALIA_BALLOON_LOG":
                case "CYDALIA_GLIDER_LOG":
                case "CYDALIA_NONEASA_COMMERCIAL":
                    var poolysGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var poolysReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    // All four Cydalia names go to the pilot View method, which builds
                    // CydaliaPilotReportGeneratorOptions whichever Cydalia generator was loaded.
                    CydaliaPilotReport_View(poolysGeneratorOptions, poolysReportOptions);
                    break;
                case "AEROCLUB_SWITZERLAND_PRIVATE":
                    var aeroclubsGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var aeroclubsReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    AeroClubSwitzerlandReport_View(aeroclubsGeneratorOptions, aeroclubsReportOptions);
                    break;
                case "CALVOTIX_PILOT_FLIGHT_LOG":
                case "CALVOTIX_SENIOR_PILOT_FLIGHT_LOG":
                case "CALVOTIX_SAILPLANE_FLIGHT_LOG":
                    var calvotixsGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var calvotixReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    CalvotixInspiredPilotReport_View(calvotixsGeneratorOptions, calvotixReportOptions);
                    break;
                case "CALVOTIX_MINI_FLIGHT_LOG":
                    // The mini Calvotix report has its own View method. Its local variables are
                    // named in the same order as the keys they read.
                    var calvotixMiniReportOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var calvotixMiniGeneratorOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    CalvotixInspiredMiniReport_View(calvotixMiniReportOptions, calvotixMiniGeneratorOptions);
                    break;
                case "BELNOLOR_MEDIUM":
                    var belnolorMediumsGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var belnolorMediumReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    BelnolorMediumReport_View(belnolorMediumsGeneratorOptions, belnolorMediumReportOptions);
                    break;
                case "BELNOLOR":
                case "BELNOLOR_PRO":
                    var belnolorGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var belnolorReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    BelnolorPilotReport_View(belnolorGeneratorOptions, belnolorReportOptions);
                    break;
                case "PETER_PAUPER_LANROTEC":
                    var peterPaupersGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var peterPaupersReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    PeterPauperReport_View(peterPaupersGeneratorOptions, peterPaupersReportOptions);
                    break;
                case "HAMMOND_STUDENT_PRIVATE":
                case "HAMMOND_PROFESSIONAL":
                case "HAMMOND_PROFESSIONAL_WIDE":
                    var hammondsGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var hammondsReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    HammondInspiredReport_View(hammondsGeneratorOptions, hammondsReportOptions);
                    break;
                case "FRANCE_ULMGENERIC":
                    var franceULMGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var franceULMReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    FranceULMReport_View(franceULMGeneratorOptions, franceULMReportOptions);
                    break;
                case "CHINACAAC":
                    var chinaCAACGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var chinaCAACReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    ChinaCAACReport_View(chinaCAACGeneratorOptions, chinaCAACReportOptions);
                    break;
                case "SA_CAA":
                    var southAfricanCAAGeneratorOptions = Uri.UnescapeDataString((pActionType["REPORT_OPTIONS"] ?? string.Empty).Trim());
                    var southAfricanCAAReportOptions = Uri.UnescapeDataString((pActionType["GENERATOR_OPTIONS"] ?? string.Empty).Trim());
                    SouthAfricanCAAReport_View(southAfricanCAAGeneratorOptions, southAfricanCAAReportOptions);
                    break;
                default:
                    // Reports without a local generator end up here: the CLOUD ones and any name
                    // this switch does not list. The dialog is closed, and after a 300 ms pause
                    // the printing URL for reportName opens. This reportName is the upper-cased
                    // field, since this method declares no local with that name.
                    CloseModal(true);
                    await Task.Delay(300);
                    ApplicationHelper.OpenUrl_Printing(reportName, false);
                    break;
            }
        }

        /// <summary>
        /// The keyword DALLATIX (any case, surrounding spaces ignored) selects the built-in
        /// printing logo. Any other name is looked up as a stored photo. Null or no match yields an
        /// empty string.
        /// </summary>
        private static string GetLogoPath(string logoName)
        {
            logoName = (logoName ?? string.Empty).Trim().ToUpperInvariant();

            if (logoName == "DALLATIX")
            {
                return RalreviaHelper.Images.DALLATIX_PRINTING_LOGO;
            }

            // Other names are passed on already upper-cased, so they match photo records whose
            // UniqueName was stored upper-cased, as ImageFileSelected stores it. An empty name
            // goes through the same lookup.
            return GetEtcPhotoPath(logoName);
        }

        /// <summary>
        /// Looks up the first EtcPhoto whose UniqueName equals photoName, using a parameterised
        /// query, so the name is bound as a value rather than spliced into the query text. No match
        /// returns an empty string. A match is resolved to a path by UserFileHelper from the
        /// record's UniqueName and its stored FileName. Callers that pass a Setting constant get no
        /// upper-casing first.
        /// </summary>
        private static string GetEtcPhotoPath(string photoName)
        {
            var photoMatches = CSObject<EtcPhoto>.ReadFirst("UniqueName=@UniqueName", "@UniqueName", photoName);
            if (photoMatches == null)
            {
                return string.Empty;
            }

            return UserFileHelper.GetImageForUserFile(photoMatches.UniqueName, photoMatches.FileName);
        }

        /// <summary>
        /// Output goes straight into the user's Personal folder, which is My Documents on Windows,
        /// with no sub-folder. Every generated PDF therefore lands side by side there, each under
        /// its timestamped name.
        /// </summary>
        private static string GetReportPath(string reportName)
        {
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), reportName);
        }

        public void ReportOptionsView_OpenChooseImageDialog()
        {
            // The first page parameter says what the image is for. It is upper-cased and trimmed,
            // and SIGNATURE is the value ImageFileSelected treats specially.
            var usageTag = CurrentWebForm.ParametersHolderArray[0].ToString().ToUpperInvariant().Trim();

            var selectedFilePath = string.Empty;
            var openFilenameDialog = new OpenFileDialog();
            // Four filter entries with one extension each; the dialog shows one type at a time
            // from its type list.
            openFilenameDialog.Filter = "JPG Files (*.jpg)|*.jpg|PNG Files (*.png)|*.png|JPEG Files (*.jpeg)|*.jpeg|GIF Files (*.gif)|*.gif";

            // ShowDialog blocks until the user closes the dialog. Cancel leaves selectedFilePath
            // empty, which ends the method without saving anything.
            if (openFilenameDialog.ShowDialog() == DialogResult.OK)
            {
                selectedFilePath = openFilenameDialog.FileName;
            }

            if (!string.IsNullOrWhiteSpace(selectedFilePath))
            {
                // The image is copied into the user files first. An empty unique name means that
                // step produced nothing, and no photo record is created.
                var uniqueName = UserFileHelper.SaveImageToUserFiles(selectedFilePath);
                if (uniqueName != string.Empty)
                {
                    var extensionWithDot = System.IO.Path.GetExtension(selectedFilePath);
                    var extensionNoDot = extensionWithDot.Trim().TrimStart('.').ToLowerInvariant();
                    var fileName = System.IO.Path.GetFileName(selectedFilePath);

                    // Worked example: choosing C:\pics\Logo.PNG, with ABC returned as the unique
                    // name, gives extension ".PNG", then "png", a stored path of
                    // %PHOTODIR%\ABC.png and the description Logo.PNG. ImageFileSelected later
                    // upper-cases the record's UniqueName, while the stored path keeps the case
                    // returned here.
                    ImageFileSelected(uniqueName, string.Format(@"%PHOTODIR%\{0}.{1}", uniqueName, extensionNoDot), fileName, usageTag);
                }
            }
        }

        /// <summary>
        /// Records a chosen image and refreshes the options. Null or blank unique names end the
        /// method with nothing saved. The name is otherwise upper-cased so GetLogoPath's
        /// upper-cased lookups find it. A generator must already be loaded, because PopulateImages
        /// and UpdateReportOptions both work on reportGenerator.
        /// </summary>
        public void ImageFileSelected(string pUniqueName, string pStoredFilePath, string pDescription, string pUsageTag)
        {
            pUniqueName = string.IsNullOrWhiteSpace(pUniqueName) ? string.Empty : pUniqueName.Trim().ToUpperInvariant();

            if (pUniqueName == string.Empty)
            {
                return;
            }

            EtcPhoto etcPhoto = CSObject<EtcPhoto>.New();
            etcPhoto.UniqueName = pUniqueName;
            etcPhoto.FileName = pStoredFilePath;
            etcPhoto.Description = pDescription;
            etcPhoto.UsageTag = pUsageTag;
            // Save writes the record before PopulateImages runs, so the generator's image list can
            // include it.
            etcPhoto.Save();

            reportGenerator.PopulateImages();

            // Choosing a signature image turns PilotsSignature on. Nothing here ever turns it off,
            // so other usage tags leave the flag as it was.
            if (pUsageTag == "SIGNATURE" && !(reportGenerator.ReportOptions.PilotsSignature))
            {
                reportGenerator.ReportOptions.PilotsSignature = true;
            }

            UpdateReportOptions();
        }

        public void ReportOptionsView_PreviewHeaderVariantChanged()
        {
            // Example: a parameter of "1" stores TABLE, and any other integer, such as 0 or 2,
            // stores IMAGE. A non-numeric parameter makes Convert.ToInt32 throw before anything is
            // stored.
            var headerVariant = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
            appData.ReportPreviewHeader = (headerVariant == 1) ? "TABLE" : "IMAGE";
        }

        public void ReportOptionView_ShowPreviewChanged()
        {
            // Flips the stored flag without reading any parameter, so it stays in step with the
            // page only if it is called exactly once per change. The initialize call in
            // ReportOptionsView_Loaded reads the value again.
            appData.ShowReportPreview = !appData.ShowReportPreview;
        }

        public void ReportOptionsView_Close()
        {
            CloseModal(true);
        }

        /// <summary>
        /// Receives the full path built by GetReportPath, and is called only after GenerateAsync
        /// returned no error text.
        /// </summary>
        private static void OpenFile(string reportPath)
        {
            // The desktop's opener shows the PDF in whatever program is registered for .pdf files.
            AppDelegate.Instance.OpenUrlInSystemBrowser(reportPath);
        }


        // ------- TOTALS REPORT -------
        private async Task TotalsReport_Loaded(string rowsSetting, string columnsSetting)
        {
            // IMPORTANT !!! : 
            // This method must be called every time a new TOTALS REPORT VARIANT is Loaded
            // i.e. even default Totals reports must run though this function
            var variantConfiguration = TotalsSettings.GetVariantConfiguration();
            // Rows and columns come from the variant name matched in ReportOptionsView_Loaded.
            // FieldSetting and RuleSetting are copied from the stored configuration, so switching
            // variant keeps the field and rule choices. The save happens before the overload below
            // creates the generator and loads its settings.
            TotalsSettings.SaveVariantConfiguration(rowsSetting, columnsSetting,
                                                    variantConfiguration.FieldSetting, variantConfiguration.RuleSetting);

            await TotalsReport_Loaded();
        }
        private async Task TotalsReport_Loaded()
        {
            // Always a fresh generator, replacing whatever was loaded before. Its ReportOptions
            // therefore start from the stored settings, not from unsaved edits made in the page.
            reportGenerator = new TotalsReportGenerator();

            // The indicator brackets only the settings load. It is turned off before the options
            // are pushed to the page.
            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            // This reaches TotalsReport_UpdateOptions because generatorName is one of the totals
            // names.
            UpdateReportOptions();
        }
        private void TotalsReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            string reportOptionsJson;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();

            // Adds a Field entry to the generic options JSON: the options are serialised, read
            // back as a dictionary, joined with the generator's FieldIndex and serialised again.
            // For example, {"A":1} with FieldIndex 3 becomes {"A":1,"Field":3}. ToDictionary
            // requires distinct keys. The cast holds because only totals names reach this method,
            // and their loaders always create a TotalsReportGenerator.
            reportOptionsJson = JsonConvert.SerializeObject(
                   JsonConvert.DeserializeObject<Dictionary<string, object>>(reportGenerator.ReportOptions.ToJson())
                       .Union(new Dictionary<string, object>() {
                        { "Field", ((TotalsReportGenerator)reportGenerator).FieldIndex }
                       }).ToDictionary(k => k.Key, v => v.Value)
                   );
            // Sends the descriptors and then the augmented values, in that order, to the shared
            // update function.
            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(), reportOptionsJson });
        }
        private async void TotalsReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            // UpdateReportOptionsFromJson applies the page's choices to the generator's options
            // and returns them. The page sends a logo name, and GetLogoPath turns it into the path
            // set on the returned options.
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);

            // The cover page always uses the built-in printing logo, whatever logo the user
            // picked.
            reportOptions.CoverPageLogoPath = RalreviaHelper.Images.DALLATIX_PRINTING_LOGO;

            ShowActivityIndicator("Please wait ...");

            // This local hides the field of the same name. The stamp is year, month, day, 24-hour
            // hour, minute and second, so file names sort by creation time and change at most once
            // per second.
            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);
            var generatorOptions = new TotalsGeneratorOptions() { ReportPath = reportPath };
            // ReportPath is set first, then PopulateObject copies every matching property from the
            // page JSON onto the same options object.
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            // The variant is rebuilt. Rule and field settings come from the populated object,
            // while rows and columns are read as integers from the top-level RowsSetting and
            // ColumnsSetting of the raw JSON and passed through SetningToReportOptionsConverter.
            // For example, {"RowsSetting":1,"ColumnsSetting":0} hands 1 and 0 to the two
            // converters. The JSON is parsed again for each value.
            generatorOptions.TotalsVariantConfiguration = new TotalsVariantConfiguration()
            {
                RuleSetting = generatorOptions.TotalsVariantConfiguration.RuleSetting,
                FieldSetting = generatorOptions.TotalsVariantConfiguration.FieldSetting,
                RowsSetting = SetningToReportOptionsConverter.ConvertTotalsRowsSetting(
                        ((JObject)JsonConvert.DeserializeObject(selectedGeneratorOptionsJson))["RowsSetting"]
                            .ToObject<int>()
                    ),
                ColumnsSetting = SetningToReportOptionsConverter.ConvertTotalsColumnsSetting(
                        ((JObject)JsonConvert.DeserializeObject(selectedGeneratorOptionsJson))["ColumnsSetting"]
                            .ToObject<int>()
                    )
            };

            // Settings are stored before generation, so the user's choices are kept even when
            // GenerateAsync then returns an error.
            await reportGenerator.StoreReportSettingsAsync(generatorOptions);
            // GenerateAsync reports failure as text. Null, empty or whitespace means success.
            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            // On success the PDF is opened. On failure the text is shown under the title Dallatix
            // and the file is not opened.
            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }


        // ------- AIRLINE APPS READY REPORT -------
        private async Task AirlineAppsReadyReport_Loaded()
        {
            // Same load sequence as the totals loader, but with no variant configuration to save.
            reportGenerator = new AirlineAppsReadyReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }
        /// <summary>
        /// Sends the options JSON unchanged, with no extra Field entry, to the plain update
        /// function.
        /// </summary>
        private void AirlineAppsReadyReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions logbookOptions;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            logbookOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            logbookOptions.ToJson() });
        }
        private async void AirlineAppsReadyReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {

            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);
            reportOptions.CoverPageLogoPath = RalreviaHelper.Images.DALLATIX_PRINTING_LOGO;

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // Unlike the other View methods, this one does not call PopulateObject. Only
            // GuidOption and LpaOption are read, each as an integer, from the top-level generator
            // JSON; for example, {"GuidOption":2,"LpaOption":0} yields 2 and 0. Any other keys are
            // ignored.
            var generatorOptions = new AirlineAppsReadyGeneratorOptions()
            {
                ReportPath = reportPath,
                GuidOption = ((JObject)JsonConvert.DeserializeObject(selectedGeneratorOptionsJson))["GuidOption"]
                            .ToObject<int>(),
                LpaOption = ((JObject)JsonConvert.DeserializeObject(selectedGeneratorOptionsJson))["LpaOption"]
                            .ToObject<int>()
            };


            // As in the other View methods, storing comes first, and the returned text decides
            // whether the PDF opens or a message is shown.
            await reportGenerator.StoreReportSettingsAsync(generatorOptions);
            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }


        // ------- LOGBOOK VIEW REPORT -------
        private async Task LogbookViewReport_Loaded()
        {
            reportGenerator = new LogbookViewReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }
        private void LogbookViewReport_UpdateOptions()
        {
            // The cast is valid because LogbookViewReport_Loaded is the only loader for this name
            // and always creates a LogbookViewReportGenerator.
            var logbookViewGenerator = (LogbookViewReportGenerator)reportGenerator;
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;
            // The selectable standard fields are requested with false, serialised with Json.NET
            // and sent as a third argument to an update function used only by this report.
            var selectableStandardFields = logbookViewGenerator.GetSelectableStandardFields(false);

            CallJS("reportOptionsView_LogbookViewUpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            JsonConvert.SerializeObject(selectableStandardFields) });
        }


        // ------- FRANCE DGAC CARD -------

        public async Task FranceDGACNewReport_Loaded()
        {
            // A new generator replaces any previous one before its settings are loaded and pushed.
            reportGenerator = new FranceDGACNewReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// Pushes descriptors and values without the custom-field list.
        /// </summary>
        private void FranceDGACNewReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;


            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson() });
        }

        private async void FranceDGACNewReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            // The right-hand extra page is the photo whose unique name is held in
            // Setting.DGACEXTRAPAGERIGHT. An unmatched name gives an empty path.
            reportOptions.DgacExtraPageRight = GetEtcPhotoPath(Setting.DGACEXTRAPAGERIGHT);
            // This report resolves Logo4Name into Logo4Path. LogoPath and the cover logo are not
            // set here.
            reportOptions.Logo4Path = GetLogoPath(reportOptions.Logo4Name);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = new FranceDGACNewGeneratorOptions() { ReportPath = reportPath };
            // ReportPath is set in the initializer, and the page JSON then fills the remaining
            // properties.
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        public async Task IndiaDGCAReport_Loaded()
        {
            // Same load-then-push sequence, with an IndiaDGCAReportGenerator.
            reportGenerator = new IndiaDGCAReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// Pushes through the plain update function, without custom fields.
        /// </summary>
        private void IndiaDGCAReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;


            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson() });
        }


        private async void IndiaDGCAReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            // The extra page is the photo whose unique name is Setting.INDIAEXTRAPAGE. It is empty
            // when no such photo is stored.
            reportOptions.IndiaExtraPage = GetEtcPhotoPath(Setting.INDIAEXTRAPAGE);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // The India generator receives IndiaDGCAGeneratorOptions, with ReportPath set before
            // the page JSON is applied.
            var generatorOptions = new IndiaDGCAGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        public async Task EasaFCLReport13_Loaded()
        {
            // JAA_EUROPE uses the 13 generator and JAR_FCL the 14 generator. Both then run the
            // shared loader below, which works on whichever generator was just stored.
            reportGenerator = new EasaFCLReportGenerator13();
            await EasaFCLReport_Loaded();
        }

        public async Task EasaFCLReport14_Loaded()
        {
            reportGenerator = new EasaFCLReportGenerator14();
            await EasaFCLReport_Loaded();
        }

        /// <summary>
        /// Creates no generator of its own; it expects reportGenerator to have been set by
        /// EasaFCLReport13_Loaded or EasaFCLReport14_Loaded just before.
        /// </summary>
        public async Task EasaFCLReport_Loaded()
        {

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// Sends the custom-field list as a third argument to the WithCustomFields update function.
        /// That list always starts with an entry whose values are all empty.
        /// </summary>
        private void EasaFCLReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void EasaFCLReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);


            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // Both EASA FCL generators are given the same EasaFCLGeneratorOptions type.
            var generatorOptions = new EasaFCLGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        //-----------------------
        // DOCUMENT REPORT //
        //-----------------------

        public async Task AsaSP6IReport_Loaded()
        {
            // ASA_SP_6I, FAASTUDENT, FAAPRO and FAAPRO_B map to the 6I, 10, 30 and 30 one-page
            // generators. Each sets reportGenerator and then runs AsaSPReport_Loaded.
            reportGenerator = new AsaSP6IReportGenerator();
            await AsaSPReport_Loaded();
        }

        public async Task AsaSP10Report_Loaded()
        {
            reportGenerator = new AsaSP10ReportGenerator();
            await AsaSPReport_Loaded();
        }

        public async Task AsaSP30Report_Loaded()
        {
            reportGenerator = new AsaSP30ReportGenerator();
            await AsaSPReport_Loaded();
        }

        public async Task AsaSP30OnePageReport_Loaded()
        {
            reportGenerator = new AsaSP30OnePageReportGenerator();
            await AsaSPReport_Loaded();
        }

        /// <summary>
        /// Shared by the four ASA SP loaders; reportGenerator must already hold the chosen variant.
        /// </summary>
        public async Task AsaSPReport_Loaded()
        {
            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// One custom-field pusher serves all four ASA SP generators.
        /// </summary>
        private void AsaSPReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void AsaSPReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);


            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // All four ASA SP generators receive AsaSPGeneratorOptions filled from the same JSON.
            var generatorOptions = new AsaSPGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        public async Task FarFCLReport_Loaded()
        {
            // FAR_FCL has a single generator, so loading, pushing and viewing are not shared with
            // another name.
            reportGenerator = new FarFCLReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void FarFCLReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            // Uses the custom-field update function, like the EASA and ASA families.
            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void FarFCLReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);


            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // The FAR FCL generator receives FarFCLGeneratorOptions; the logo is resolved through
            // GetLogoPath before generation.
            var generatorOptions = new FarFCLGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        public async Task Cap407AReport_Loaded()
        {
            // CAA_CAP407 loads the A generator and CAA_CAP407B the B generator. Both share
            // Cap407Report_Loaded, the custom-field pusher and Cap407Report_View.
            reportGenerator = new Cap407AReportGenerator();
            await Cap407Report_Loaded();
        }

        public async Task Cap407BReport_Loaded()
        {
            reportGenerator = new Cap407BReportGenerator();
            await Cap407Report_Loaded();
        }

        public async Task Cap407Report_Loaded()
        {
            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void Cap407Report_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void Cap407Report_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);


            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // Both CAP 407 generators receive the same Cap407GeneratorOptions type.
            var generatorOptions = new Cap407GeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        // ------- UK PRO REPORT: UK AFE REPORT -------

        public async Task EasaAFEReport3_Loaded()
        {
            // UKPRO uses generator 3 and UKPRO_5CUSTFLDS uses generator 5. Both share
            // EasaAFEReport_Loaded, the custom-field pusher and EasaAFEReport_View.
            reportGenerator = new EasaAFEReportGenerator3();
            await EasaAFEReport_Loaded();
        }

        public async Task EasaAFEReport5_Loaded()
        {
            reportGenerator = new EasaAFEReportGenerator5();
            await EasaAFEReport_Loaded();
        }

        public async Task EasaAFEReport_Loaded()
        {
            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void EasaAFEReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void EasaAFEReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);


            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // Both UK AFE generators receive EasaAFEGeneratorOptions.
            var generatorOptions = new EasaAFEGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        // ------ SIMPLE LOGBOOK PRINTABLE -------
        public async Task SimpleLogbookReport_Loaded()
        {
            // Single-generator family, with its load sequence written inline.
            reportGenerator = new SimpleLogbookReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void SimpleLogbookReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson() });
        }

        /// <summary>
        /// No logo or extra-page path is resolved for this report. The same holds for the Cydalia,
        /// aero club, Calvotix, Belnolor, Hammond, Peter Pauper and ULM View methods below.
        /// </summary>
        private async void SimpleLogbookReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = new SimpleLogbookGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }



        //-----------------------
        // --- POOLEY //
        //-----------------------

        public async Task CydaliaPilotReport_Loaded()
        {
            // Each Cydalia loader sets its own generator and repeats the load sequence inline
            // rather than sharing a routine.
            reportGenerator = new CydaliaPilotReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// The pilot and non-EASA Cydalia reports push options without custom fields; the balloon
        /// and glider reports below push them with custom fields.
        /// </summary>
        private void CydaliaPilotReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson() });
        }


        public async Task CydaliaBalloonReport_Loaded()
        {
            reportGenerator = new CydaliaBalloonReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// Balloon and glider use the custom-field update function, so they also send the list from
        /// GetAvailableCustomFieldsJson.
        /// </summary>
        private void CydaliaBalloonReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        public async Task CydaliaGliderReport_Loaded()
        {
            reportGenerator = new CydaliaGliderReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void CydaliaGliderReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        public async Task CydaliaNonJARReport_Loaded()
        {
            reportGenerator = new CydaliaNonJARReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void CydaliaNonJARReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson() });
        }

        /// <summary>
        /// Shared by all four Cydalia names. Whichever Cydalia generator is loaded receives
        /// CydaliaPilotReportGeneratorOptions.
        /// </summary>
        private async void CydaliaPilotReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = new CydaliaPilotReportGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }



        //-----------------------------------------------------
        // SWISS AEROCLUB private report //
        //-----------------------------------------------------

        public async Task AeroClubSwitzerlandReport_Loaded()
        {
            // Single generator for AEROCLUB_SWITZERLAND_PRIVATE, with the usual load-then-push
            // sequence.
            reportGenerator = new AeroClubSwitzerlandReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// Pushes through the plain update function, without custom fields.
        /// </summary>
        private void AeroClubSwitzerlandReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson() });
        }

        private async void AeroClubSwitzerlandReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // The aero club generator receives AeroClubSwitzerlandGeneratorOptions filled from the
            // page JSON.
            var generatorOptions = new AeroClubSwitzerlandGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }


        //-----------------------------------------------------
        // CALVOTIX INSPRIRED FAKE CARD //
        //-----------------------------------------------------

        public async Task CalvotixInspiredMiniReport_Loaded()
        {
            // The MINI, SAILPLANE, PILOT and SENIOR names each pick their generator in these four
            // methods and then share CalvotixInspiredReport_Loaded.
            reportGenerator = new CalvotixInspiredMiniReportGenerator();
            await CalvotixInspiredReport_Loaded();
        }

        public async Task CalvotixInspiredSailplaneReport_Loaded()
        {
            reportGenerator = new CalvotixInspiredSailplaneReportGenerator();
            await CalvotixInspiredReport_Loaded();
        }

        public async Task CalvotixInspiredPilotReport_Loaded()
        {
            reportGenerator = new CalvotixInspiredPilotReportGenerator();
            await CalvotixInspiredReport_Loaded();
        }

        public async Task CalvotixInspiredSeniorReport_Loaded()
        {
            reportGenerator = new CalvotixInspiredSeniorReportGenerator();
            await CalvotixInspiredReport_Loaded();
        }

        /// <summary>
        /// Expects reportGenerator to have just been set by one of the four Calvotix variant
        /// loaders.
        /// </summary>
        public async Task CalvotixInspiredReport_Loaded()
        {
            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void CalvotixInspiredPilotReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        /// <summary>
        /// Serves the pilot, senior and sailplane names. The mini name uses the method below, which
        /// builds the same options type.
        /// </summary>
        private async void CalvotixInspiredPilotReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = new CalvotixInspiredPilotGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        private async void CalvotixInspiredMiniReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // The mini report also receives CalvotixInspiredPilotGeneratorOptions.
            var generatorOptions = new CalvotixInspiredPilotGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        //-----------------------------------------------------
        // BELNOLOR REPORT //
        //-----------------------------------------------------
        public async Task BelnolorMediumReport_Loaded()
        {
            // BELNOLOR_MEDIUM has its own loader and pusher, but its View method builds the same
            // BelnolorGeneratorOptions as the other two Belnolor names.
            reportGenerator = new BelnolorMediumReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void BelnolorMediumReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void BelnolorMediumReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = new BelnolorGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        public async Task BelnolorProPilotReport_Loaded()
        {
            // The pro and standard Belnolor generators share a loader that uses whatever
            // reportGenerator holds.
            reportGenerator = new BelnolorProLanroTecbookReportGenerator();
            await BelnolorBasePilotReport_Loaded();
        }

        public async Task BelnolorPilotReport_Loaded()
        {
            reportGenerator = new BelnolorLanroTecbookReportGenerator();
            await BelnolorBasePilotReport_Loaded();
        }

        /// <summary>
        /// Runs on the generator set by BelnolorProPilotReport_Loaded or
        /// BelnolorPilotReport_Loaded.
        /// </summary>
        public async Task BelnolorBasePilotReport_Loaded()
        {
            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void BelnolorPilotReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        /// <summary>
        /// Serves BELNOLOR and BELNOLOR_PRO, giving either generator BelnolorGeneratorOptions.
        /// </summary>
        private async void BelnolorPilotReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = new BelnolorGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        //-----------------------------------------------------
        // HAMMOND REPORT //
        //-----------------------------------------------------

        public async Task HammondInspiredWideReport_Loaded()
        {
            // The wide, large and small generators belong to HAMMOND_PROFESSIONAL_WIDE,
            // HAMMOND_PROFESSIONAL and HAMMOND_STUDENT_PRIVATE. All three share the loader, pusher
            // and View method below.
            reportGenerator = new HammondInspiredWideReportGenerator();
            await HammondInspiredReport_Loaded();
        }

        public async Task HammondInspiredLargeReport_Loaded()
        {
            reportGenerator = new HammondInspiredLargeReportGenerator();
            await HammondInspiredReport_Loaded();
        }

        public async Task HammondInspiredSmallReport_Loaded()
        {
            reportGenerator = new HammondInspiredSmallReportGenerator();
            await HammondInspiredReport_Loaded();
        }

        /// <summary>
        /// Expects reportGenerator to have just been set by one of the three Hammond variant
        /// loaders.
        /// </summary>
        public async Task HammondInspiredReport_Loaded()
        {
            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void HammondInspiredReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void HammondInspiredReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // All three Hammond generators receive HammondInspiredGeneratorOptions.
            var generatorOptions = new HammondInspiredGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }


        //-----------------------------------------------------
        // PETER PAUPER FAKE CARD //
        //-----------------------------------------------------

        public async Task PeterPauperReport_Loaded()
        {
            // Single generator for PETER_PAUPER_LANROTEC, with the load sequence inline.
            reportGenerator = new PeterPauperReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void PeterPauperReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void PeterPauperReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // The Peter Pauper generator receives PeterPauperGeneratorOptions filled from the page
            // JSON.
            var generatorOptions = new PeterPauperGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        //-----------------------------------------------------
        // FRANCE ULM GENERIC REPORT //
        //-----------------------------------------------------

        public async Task FranceULMReport_Loaded()
        {
            // Single generator for FRANCE_ULMGENERIC, with the load sequence inline.
            reportGenerator = new FranceULMReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void FranceULMReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void FranceULMReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            // The ULM generator receives FranceULMGeneratorOptions filled from the page JSON.
            var generatorOptions = new FranceULMGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }


        public async Task ChinaCAACReport_Loaded()
        {
            // Single generator for CHINACAAC, with the load sequence inline.
            reportGenerator = new ChinaCAACReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// Pushes through the plain update function, without custom fields.
        /// </summary>
        private void ChinaCAACReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson() });
        }

        private async void ChinaCAACReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            // China and South Africa fill LogoPath through GetPhotoRelativePath instead of
            // GetLogoPath.
            reportOptions.LogoPath = GetPhotoRelativePath(reportOptions.LogoName);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = new ChinaCAACGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }


        public async Task SouthAfricanCAAReport_Loaded()
        {
            // Single generator for SA_CAA, with the load sequence inline.
            reportGenerator = new SouthAfricanCAAReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        private void SouthAfricanCAAReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions reportOptions;


            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            reportOptions = reportGenerator.ReportOptions;

            // South Africa uses the custom-field update function, unlike China.
            CallJS("reportOptionsView_UpdateReportOptionsWithCustomFields", new object[] { optionDescriptors.ToJson(),
                                                            reportOptions.ToJson(),
                                                            GetAvailableCustomFieldsJson() });
        }

        private async void SouthAfricanCAAReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            // Uses the same logo helper as the China View method.
            reportOptions.LogoPath = GetPhotoRelativePath(reportOptions.LogoName);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = new SouthAfricanCAAGeneratorOptions() { ReportPath = reportPath };
            JsonConvert.PopulateObject(selectedGeneratorOptionsJson, generatorOptions);

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);

            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        //----------- CAREER SUMMARY -------------//
        private async Task CareerSummaryReport_Loaded()
        {
            // Creates a CareerSummaryReportGenerator and follows the usual load-then-push
            // sequence.
            reportGenerator = new CareerSummaryReportGenerator();

            ShowActivityIndicator("Please wait ...");
            await reportGenerator.LoadReportSettingsAsync();
            DisableActivityIndicator();

            UpdateReportOptions();
        }

        /// <summary>
        /// Sends descriptors and values without custom fields, like the airline-ready pusher.
        /// </summary>
        private void CareerSummaryReport_UpdateOptions()
        {
            IEnumerable<OptionDescriptor> optionDescriptors;
            ReportOptions logbookOptions;

            optionDescriptors = reportGenerator.GetOptionsDescriptors();
            logbookOptions = reportGenerator.ReportOptions;

            CallJS("reportOptionsView_UpdateReportOptions", new object[] { optionDescriptors.ToJson(),
                                                            logbookOptions.ToJson() });
        }

        /// <summary>
        /// Resolves the logo and sets the built-in cover logo as the totals report does, but builds
        /// a base GeneratorOptions that carries only ReportPath.
        /// </summary>
        private async void CareerSummaryReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            // this.reportGenerator is the same shared field the other View methods use without the
            // prefix.
            ReportOptions careerReportOptions = this.reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            careerReportOptions.LogoPath = GetLogoPath(careerReportOptions.LogoName);
            careerReportOptions.CoverPageLogoPath = RalreviaHelper.Images.DALLATIX_PRINTING_LOGO;

            ShowActivityIndicator("Please wait ...");

            string reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            string reportPath = GetReportPath(reportName);

            var careerSummaryOptions = new GeneratorOptions() { ReportPath = reportPath };

            await this.reportGenerator.StoreReportSettingsAsync(careerSummaryOptions);
            var error = await this.reportGenerator.GenerateAsync(careerSummaryOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        // ------ HELPERS -------
        private string GetAvailableCustomFieldsJson()
        {
            // Builds the custom-field list sent to the page by every WithCustomFields update call,
            // taken from the currently loaded generator.
            var availableCustomFields = reportGenerator.GetAvailableCustomFields()
                                            .Select((x) =>
                                            {
                                                // Name joins caption and section with " > " and then
                                                // trims spaces, then '>' characters, from both ends.
                                                // "Notes" with "Extra" gives "Notes > Extra".
                                                // "Notes" with an empty section gives "Notes ",
                                                // because the space before the '>' survives the
                                                // second trim. An empty caption with "Extra" gives "
                                                // Extra".
                                                return new CustomField
                                                {
                                                    FieldName = x.FieldName,
                                                    Name = (x.Caption + " > " + x.Section).Trim().Trim('>'),
                                                    ShortName = displayNameFormatter.GetShortNameFor(x)
                                                };
                                            })
                                            .ToList();

            // The empty entry is inserted at index 0 after mapping. The JSON array therefore
            // always has at least one element, and its first element has all three strings empty,
            // even when the generator reports no custom fields.
            availableCustomFields.Insert(0, new CustomField { FieldName = string.Empty, Name = string.Empty, ShortName = string.Empty });

            return JsonConvert.SerializeObject(availableCustomFields);
        }

        /// <summary>
        /// Private shape for the JSON built above. Json.NET writes its three properties under these
        /// names.
        /// </summary>
        class CustomField
        {
            public string FieldName { get; set; }
            public string Name { get; set; }
            public string ShortName { get; set; }
        }
    }
}
