/*
 * Runs the report picker. On load it gathers report titles, descriptions, tips, icons, implemented
 * report names, recent reports, preview settings and which log fields exist, and hands them to the
 * page script as JSON in one call. Choosing a report records it as recent and opens either a print
 * view or the report options dialog. Removing a recent report takes two steps: the name is held in
 * a field while a confirmation alert shows, and the alert's first-button reply removes it and
 * reloads everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonLibrary;
using CommonLibrary.Extension;

using Newtonsoft.Json;

using ReportEngine;

using Dallatix.Classes;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Reports;

namespace Dallatix
{
	public class SelectReportView : BaseWebView
	{
		/// <summary>
		/// Set when the confirmation alert is raised and read when its reply arrives in
		/// ProcessRequest, so it carries the name across the two calls.
		/// </summary>
		private string removeRecentReportName;

		#region DataOverrides
		public override string Url
		{
			get { return AssetHelper.SelectReportViewUrl; }
		}

		public override string Path
		{
			get { return AssetHelper.SelectReportViewPath; }
		}
		#endregion

		public SelectReportView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
		}

		public override void Show(bool pIsLoadOnly)
		{
			CallJS("selectReportView_LoadSelectReportView", new object[0], false);
			base.Show(pIsLoadOnly);
		}

		public void SelectReportView_Loaded()
		{
			Dictionary<string, string> reportsTitleDictionary = RalreviaHelper.Reports.GetReportsTitleDictionary();
			Dictionary<string, string> reportsDescriptionDictionary = RalreviaHelper.Reports.GetReportsDescriptionDictionary();
			Dictionary<string, string> reportsProTipDictionary = RalreviaHelper.Reports.GetReportsProTipDictionary();
			Dictionary<string, string> reportsIconDictionary = RalreviaHelper.Reports.GetReportsIconDictionary();
			HashSet<string> implementedReports = ReportEngineHelper.GetImplementedReportNames();
			IEnumerable<ReportTreeItem> recentReports = ReportSetting.GetRecentReports();
			Dictionary<string, object> parameters = ReportsHelper.CreatePreviewConfigDictionary();

			// The three booleans tell the script whether AIRLINE, HANDLINGROLE and
			// HOLDERSOPERATINGCAPACITY appear among these log fields. Arguments are positional, so
			// their order must match the script function's parameters.
			List<LogFieldConfiguration> logFields = Flight.GetLogFields(null, false);
			CallJS("selectReportView_Initialize", new object[]
            {
                RalreviaHelper.TextConstants.REPORT_TREE_OUTPUT, 
                JsonConvert.SerializeObject(reportsTitleDictionary), 
                JsonConvert.SerializeObject(reportsDescriptionDictionary), 
                JsonConvert.SerializeObject(reportsProTipDictionary), 
                JsonConvert.SerializeObject(reportsIconDictionary), 
                JsonConvert.SerializeObject(implementedReports),
                JsonConvert.SerializeObject(recentReports),
                logFields.Any(x => x.FieldName == "AIRLINE"),
                logFields.Any(x => x.FieldName == "HANDLINGROLE"),
                logFields.Any(x => x.FieldName == "HOLDERSOPERATINGCAPACITY"),
                RalreviaHelper.Images.RPTI_GENERIC.ToFileUrl(),
                RalreviaHelper.Images.RPTI_FOLDER.ToFileUrl(),
                RalreviaHelper.Images.RPTI_COMINGSOON.ToFileUrl(),
                Setting.PRINTINGCATEGORYVIEWMODE,
                JsonConvert.SerializeObject(parameters),
                RalreviaHelper.TextConstants.REPORT_PREVIEW_CSS
            }, false);
		}

		public void SelectReportView_ShowReportOptions()
		{
			// The script fills ParametersHolderArray before calling this. Indexes 0 to 3 hold the
			// display name, internal name, generator and description, each trimmed. The report is
			// saved as recent before either dialog opens.
			string reportDisplayName = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			string reportName = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			string generator = CurrentWebForm.ParametersHolderArray[2].ToString().Trim();
			string description = CurrentWebForm.ParametersHolderArray[3].ToString().Trim();

			// save the report in the recent reports collection
			SaveRecentReport(reportName, generator);

			// One report name goes to the older print view in mode 2, in a fixed 750 by 540
			// window. Every other name goes to the options dialog at 1000 by 530 with its
			// generator and description.
			if (!string.IsNullOrWhiteSpace(reportName) && reportName == "FAAJEPPESENPRIVATE")
			{
				PrintView legacyReportView = new PrintView(CurrentWebForm, true, 2);
				legacyReportView.ShowModal("Jeppesen-inspired FAA Private Pilot Logbook", 750, 540);
			}
			else
			{
				ReportOptionsView reportOptionsView = new ReportOptionsView(CurrentWebForm, true, reportName, generator, description, 2);
				reportOptionsView.ShowModal(reportDisplayName ?? "", 1000, 530);
			}
		}

		public void SelectReportView_RemoveRecentReport()
		{
			removeRecentReportName = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();

			// A blank name stops here without an alert, though the field already holds it.
			if (string.IsNullOrWhiteSpace(removeRecentReportName))
			{
				return;
			}

			ShowAlertNotification("Dallatix",
				RalreviaHelper.TextConstants.RECENT_REPORT_DELETE_CONFIRMATION,
				"Delete",
				"Cancel",
				ViewName);
		}

		/// <summary>
		/// Stores only the name, the fixed type REPORT and the generator.
		/// </summary>
		private void SaveRecentReport(string reportName, string generatorName)
		{
			ReportTreeItem recentReport = new ReportTreeItem
			{
				Name = reportName,
				Type = "REPORT",
				Generator = generatorName
			};

			ReportSetting.SaveRecentReport(recentReport);
		}

		public void SelectReportView_ShowLegacyReports()
		{
			// Opens the same print view as the special report, but in mode -1 instead of 2.
			PrintView legacyReportView = new PrintView(CurrentWebForm, true, -1);
			legacyReportView.ShowModal("Legacy Print Screen", 750, 540);
		}

		public void SelectReportView_CategoryViewModeChanged()
		{
			// Stored upper-cased and trimmed. SelectReportView_Loaded passes this setting back to
			// the script on the next load.
			Setting.PRINTINGCATEGORYVIEWMODE = CurrentWebForm.ParametersHolderArray[0].ToString().ToUpperInvariant().Trim();
		}

		#region DataOverrides
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count <= 0)
				return;

			switch (pActionType["ACTION"])
			{
				// Only the confirmation's first button is handled; any other reply leaves the
				// recent list untouched.
				case "FIRSTALERTBUTTONCLICKED":
					RemoveRecentReport();
					break;
			}
		}
		#endregion

		private void RemoveRecentReport()
		{
			ReportSetting.RemoveRecentReport(removeRecentReportName);
			// Rerunning the full load re-sends every dictionary, so the script redraws the recent
			// list.
			SelectReportView_Loaded();
		}
	}
}
