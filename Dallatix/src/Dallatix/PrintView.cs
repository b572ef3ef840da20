/*
 * Drives the print dialog hosted in a web view, where the page's scripts and this class trade
 * values for three reports: Jeppesen style, standard and logbook view. Each report has one
 * configuration object, built and loaded the first time its property is read or reloaded in bulk
 * on a pool thread. The tab-click handlers push that configuration into the page through CallJS
 * calls. The PrintView_* callbacks read their arguments from CurrentWebForm.ParametersHolderArray
 * and write them back into the configuration, and some re-run an Init method so dependent widgets
 * stay consistent. A view-report call stores the configuration, renders the report on a pool
 * thread and opens the resulting file with the system browser.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using CefSharp;

using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using Dallatix.Core.Reports;
using Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;
using Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap;

namespace Dallatix
{
	public class PrintView : BaseWebView
	{
		/// <summary>
		/// Field selector with one member; no handler in this class switches on it.
		/// </summary>
		private enum InputField
		{
			EntriesPerPage
		}
		/// <summary>
		/// Integer values match the number the page sends back as the first argument of
		/// PrintView_SelectChanged. InitPageRange writes them straight into each select's onchange
		/// attribute, so From is 0 and To is 1.
		/// </summary>
		private enum SelectField
		{
			FromPage,
			ToPage
		}
		/// <summary>
		/// Integer values the page sends as the first argument of PrintView_CheckChanged: 0 toggles
		/// reverse page order and 1 toggles printing comments.
		/// </summary>
		private enum CheckField
		{
			PrintPageInReverseOrder,
			PrintComments
		}
		/// <summary>
		/// Integer values the page sends as the first argument of PrintView_DateChanged. Indices 0
		/// and 1 target the Jeppesen range and 2 and 3 the standard range, so the order of members
		/// must not change.
		/// </summary>
		private enum DateField
		{
			JeppesenFromDate,
			JeppesenToDate,
			StandardFromDate,
			StandartToDate,
		}

		#region Fields

		/// <summary>
		/// Backing fields for the three lazily created configurations. The background loaders in
		/// PrintView_Loaded and PrintView_Method1Clicked also assign them directly, replacing
		/// whatever instance the properties had cached.
		/// </summary>
		private StandardReportConfiguration mStandardReportConfiguration;
		private JeppesenReportConfiguration mJeppesenReportConfiguration;
		private LogbookReportConfiguration mLogbookReportConfiguration;
		/// <summary>
		/// Tab to open once the page has loaded. The default of -1 means no tab is opened
		/// automatically.
		/// </summary>
		private int prefferedTab;
		#endregion

		#region

		public override string Url
		{
			get
			{
				return AssetHelper.PrintViewUrl;
			}
		}
		public override string Path
		{
			get
			{
				return AssetHelper.PrintViewPath;
			}
		}
		#endregion

		/// <summary>
		/// Creates and loads the standard configuration on first read, then returns the cached
		/// instance. It passes true to Load, which the Jeppesen and logbook loaders do not.
		/// </summary>
		private StandardReportConfiguration StandardReportConfiguration
		{
			get
			{
				if (mStandardReportConfiguration == null)
				{
					mStandardReportConfiguration = new StandardReportConfiguration();
					mStandardReportConfiguration.Load(true);
				}
				return mStandardReportConfiguration;
			}
		}

		private JeppesenReportConfiguration JeppesenReportConfiguration
		{
			get
			{
				if (mJeppesenReportConfiguration == null)
				{
					mJeppesenReportConfiguration = new JeppesenReportConfiguration();
					mJeppesenReportConfiguration.Load();
				}
				return mJeppesenReportConfiguration;
			}
		}

		private LogbookReportConfiguration LogbookReportConfiguration
		{
			get
			{
				if (mLogbookReportConfiguration == null)
				{
					mLogbookReportConfiguration = new LogbookReportConfiguration();
					mLogbookReportConfiguration.Load();
				}
				return mLogbookReportConfiguration;
			}
		}

		/// <summary>
		/// The optional tab index is only kept here. It takes effect when the page reports it has
		/// loaded.
		/// </summary>
		public PrintView(BaseWebForm webForm, bool pIsModal, int prefferedTab = -1) :base(webForm, pIsModal)
		{
			this.prefferedTab = prefferedTab;
		}

        /// <summary>
        /// Called from the page once it is ready. Only tab indices 0 to 2 trigger anything; any
        /// other value leaves the page on its default tab and the configurations load lazily later.
        /// </summary>
        public void PrintView_Loaded()
        {
			if (prefferedTab >= 0 && prefferedTab < 3)
			{
				ShowActivityIndicator("Please wait ...");
				// All three configurations are reloaded on a pool thread while the indicator is
				// up, so the requested tab is not opened until its settings are in memory.
				ThreadPool.QueueUserWorkItem(v =>
				{
					mStandardReportConfiguration = new StandardReportConfiguration();
					mStandardReportConfiguration.Load(true);
					mLogbookReportConfiguration = new LogbookReportConfiguration();
					mLogbookReportConfiguration.Load();
					mJeppesenReportConfiguration = new JeppesenReportConfiguration();
					mJeppesenReportConfiguration.Load();
					DisableActivityIndicator();
					// The page is asked to open the tab only after the indicator is cleared and
					// every configuration has been replaced.
					CallJS("printView_OpenMethod1Tab", prefferedTab);
				});
			}
        }

		#region Jeppsen Style Report

		public void PrintView_JeppesenStyleTabClicked()
		{
			InitJeppsenStyleReportTab();
		}

		/// <summary>
		/// Fills the Jeppesen tab. The page range has to follow the date range and rows-per-page
		/// values, because the page count depends on them.
		/// </summary>
		private void InitJeppsenStyleReportTab()
		{
			InitDateRange();
			InitPageRange();
			InitCheckFields();
			InitReportTime();
		}

		/// <summary>
		/// Writes both Jeppesen dates and the rows-per-page spinner to the page. Months are sent
		/// zero-based, so January goes out as 0.
		/// </summary>
		private void InitDateRange()
		{
			CallJS("printView_SetDateById", "print_view_jeppsen_from_datepicker", JeppesenReportConfiguration.StartDate.Year, JeppesenReportConfiguration.StartDate.Month - 1, JeppesenReportConfiguration.StartDate.Day);
			CallJS("printView_SetDateById", "print_view_jeppsen_to_datepicker", JeppesenReportConfiguration.EndDate.Year, JeppesenReportConfiguration.EndDate.Month - 1, JeppesenReportConfiguration.EndDate.Day);
			CallJS("printView_SetSpinnerById", "print_view_jeppsen_entries_per_page", JeppesenReportConfiguration.RecordsPerPage);
		}

		/// <summary>
		/// Generates the Jeppesen report for the current configuration only to count its lines. It
		/// derives the page count, clamps the stored From and To pages into range and rebuilds both
		/// page selects. The dates, rows-per-page and select handlers call it again after they
		/// change a value.
		/// </summary>
		private void InitPageRange()
		{
			// The report result is indexed by "ReportLines" and cast to a list of records. The
			// count of that list is the only thing used here.
			var logRecords = JeppesenReportGenerator.GenerateReport(JeppesenReportConfiguration)["ReportLines"] as List<Vici.CoolStorage.CSGenericRecord>;
			var totalRecords = logRecords.Count;
			var pageSize = JeppesenReportConfiguration.RecordsPerPage;
			// Ceiling division with a floor of one. For 45 records at 20 per page, 45/20 is 2, and
			// 2*20 < 45 gives 3 pages. For 40 records it stays at 2. For 0 records the count
			// becomes 1, so the selects always offer at least page 1.
			var numberOfPages = totalRecords / pageSize;
			if (totalRecords == 0 || numberOfPages * pageSize < totalRecords)
				numberOfPages++;

			// A From page outside 1..pages resets to 1, and an out-of-range To page resets to the
			// last page. For example, with 3 pages a stored To of 5 becomes 3.
			if (JeppesenReportConfiguration.FromPage < 1 || JeppesenReportConfiguration.FromPage > numberOfPages)
				JeppesenReportConfiguration.FromPage = 1;

			if (JeppesenReportConfiguration.ToPage < 1 || JeppesenReportConfiguration.ToPage > numberOfPages)
				JeppesenReportConfiguration.ToPage = numberOfPages;

			// After clamping, a To page before the From page is raised to match it. From 3 and To
			// 2 becomes 3 to 3.
			if (JeppesenReportConfiguration.ToPage < JeppesenReportConfiguration.FromPage)
				JeppesenReportConfiguration.ToPage = JeppesenReportConfiguration.FromPage;

			// One option list, numbered 1 to the page count, is shared by both selects. The page
			// then marks the stored From or To value as selected.
			StringBuilder sbOptions = new StringBuilder();
			for (int i = 1; i <= numberOfPages; i++)
				sbOptions.AppendFormat("<option value=\"{0}\">{0}</option>", i);

			StringBuilder sbSelect = new StringBuilder();

			// The onchange attribute passes the select element and the SelectField number, which
			// PrintView_SelectChanged reads back as its two parameters.
			sbSelect.Append("<select id=\"print_view_jeppsen_page_range_from\" onchange=\"printView_SelectChanged(this, " + (int)SelectField.FromPage + ");\">");
			sbSelect.Append(sbOptions);
			sbSelect.AppendFormat("</select>");
			CallJS("printView_SetSelectById", "print_view_jeppsen_page_range_from", sbSelect.ToString(), JeppesenReportConfiguration.FromPage);

			sbSelect = new StringBuilder();
			sbSelect.Append("<select id=\"print_view_jeppsen_page_range_to\" onchange=\"printView_SelectChanged(this, " + (int)SelectField.ToPage + ");\">");
			sbSelect.Append(sbOptions);
			sbSelect.AppendFormat("</select>");
			CallJS("printView_SetSelectById", "print_view_jeppsen_page_range_to", sbSelect.ToString(), JeppesenReportConfiguration.ToPage);
		}

		private void InitCheckFields()
		{
			CallJS("printView_SetCheckboxById", "print_view_jeppsen_reverse_order", JeppesenReportConfiguration.PrintPagesInReverseOrder.ToString().ToLowerInvariant());
			CallJS("printView_SetCheckboxById", "print_view_jeppsen_comments", JeppesenReportConfiguration.PrintComments.ToString().ToLowerInvariant());
		}

		/// <summary>
		/// Sends the page a small JSON object holding the report-time visibility flag and the two
		/// variant enums as integers. The page's init function then renders those controls.
		/// </summary>
		private void InitReportTime()
		{
			var sb = new StringBuilder()
				.AppendLine("{")
				.AppendLine("\"isReportTimeVisible\": " + (JeppesenReportConfiguration.IsReportTimeVisible ? "true" : "false") + ",")
				.AppendLine($"\"reportTimeVariant\": {(int)JeppesenReportConfiguration.ReportTimeVariant},")
				.AppendLine($"\"catClassTimeVariant\": {(int)JeppesenReportConfiguration.CatClassTimeVariant} ")
				.AppendLine("}");
			CallJS("printView_InitReportTime", sb.ToString());
		}

		/// <summary>
		/// Stores the report-time variant chosen on the page (parameter 0, which must be an integer
		/// string or Convert throws). It then swaps the field-settings entry whose name
		/// GetFieldNameForFAACATSource gives for SourceForFAACAT with a new FLIGHTTIME/DURATION
		/// entry under that same name. The variant is saved even when no matching entry exists; in
		/// that case the method returns before touching FieldSettings.
		/// </summary>
		public void PrintView_ReportTimeChanged()
		{
			var reportTimeVariantFieldName = JeppesenReportConfiguration.GetFieldNameForFAACATSource(JeppesenReportConfiguration.SourceForFAACAT);
			var reportTimeVariantDisplayFieldConfiguration = JeppesenReportConfiguration.FieldSettings.Where(fs => fs.FieldName == reportTimeVariantFieldName).FirstOrDefault();
			JeppesenReportConfiguration.ReportTimeVariant = (JeppesenReportConfiguration.ReportTime)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			if (reportTimeVariantDisplayFieldConfiguration == null) return;
			var reportTimeVariantIndex = JeppesenReportConfiguration.FieldSettings.IndexOf(reportTimeVariantDisplayFieldConfiguration);
			if (reportTimeVariantIndex == -1) return;
			var fieldName = JeppesenReportConfiguration.GetFieldNameForFAACATSource(JeppesenReportConfiguration.SourceForFAACAT);
			// The entry is replaced in place at the same index, so field order in the report is
			// kept.
			JeppesenReportConfiguration.FieldSettings[reportTimeVariantIndex] = new DisplayFieldConfiguration("FLIGHTTIME", fieldName, string.Empty, "DURATION", true);
		}

		/// <summary>
		/// Swaps the category-and-class column between its Glider and Turbine forms when the page
		/// changes the variant.
		/// </summary>
		public void PrintView_CatClassTimeChanged()
		{
			// This name comes from the variant before the update below, so the lookup finds the
			// entry for the outgoing choice. Switching to Turbine, for example, finds the Glider
			// field entry.
			var fieldName = JeppesenReportConfiguration.CatClassTimeVariant == JeppesenReportConfiguration.CatClassTime.GliderTime ? "Glider" : "Turbine";
			var faacatFieldConfiguration = JeppesenReportConfiguration.FieldSettings.Where(fs => fs.FieldName == Setting.GetFAACATField(fieldName)).FirstOrDefault();
			// The new variant from parameter 0 is stored before the early returns, so it is saved
			// even if the old entry is missing.
			JeppesenReportConfiguration.CatClassTimeVariant = (JeppesenReportConfiguration.CatClassTime)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			if (faacatFieldConfiguration == null) return;
			var faacatFieldIndex = JeppesenReportConfiguration.FieldSettings.IndexOf(faacatFieldConfiguration);
			if (faacatFieldIndex == -1) return;
			// This time the name follows the new variant. The old entry's slot receives a
			// FLIGHTTIME entry for that field, captioned "AIRCRAFT CATEGORY AND CLASS" and
			// labelled with the upper-cased name, such as GLIDER.
			var faacatClientFieldName = JeppesenReportConfiguration.CatClassTimeVariant == JeppesenReportConfiguration.CatClassTime.GliderTime ? "Glider" : "Turbine";
			JeppesenReportConfiguration.FieldSettings[faacatFieldIndex] = new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAACATField(faacatClientFieldName), "AIRCRAFT CATEGORY AND CLASS", faacatClientFieldName.ToUpperInvariant(), true);
		}

		/// <summary>
		/// Widens the Jeppesen range to the span that Flight.GetLogDateRange returns. It then
		/// refreshes the date pickers and the page count, which depends on the range.
		/// </summary>
		public void PrintView_AllDatesClicked()
		{
			var dateRange = Flight.GetLogDateRange();
			JeppesenReportConfiguration.StartDate = dateRange.MinDate;
			JeppesenReportConfiguration.EndDate = dateRange.MaxDate;
			InitDateRange();
			InitPageRange();
		}

		/// <summary>
		/// Copies the standard report's dates into the Jeppesen range. Reading
		/// StandardReportConfiguration here loads it first if it has not been loaded yet.
		/// </summary>
		public void PrintView_DatesLikeStdClicked()
		{
			JeppesenReportConfiguration.StartDate = StandardReportConfiguration.StartDate;
			JeppesenReportConfiguration.EndDate = StandardReportConfiguration.EndDate;
			InitDateRange();
			InitPageRange();
		}

		/// <summary>
		/// Handles both page selects. Parameter 0 is the SelectField number and parameter 1 the
		/// chosen page text.
		/// </summary>
		public void PrintView_SelectChanged()
		{
			var fieldType = (SelectField)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			var inputText = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			var value = 0;
			// Unparsable text is stored as page 0. InitPageRange then pulls it back into range, so
			// From becomes 1 and To becomes the last page.
			if (!int.TryParse(inputText, out value))
				value = 0;
			switch (fieldType)
			{
				case SelectField.FromPage:
					JeppesenReportConfiguration.FromPage = value;
					break;
				case SelectField.ToPage:
					JeppesenReportConfiguration.ToPage = value;
					break;
			}
			// Always re-runs the page range so the To page is raised when the user picks a From
			// page after it.
			InitPageRange();
		}

		/// <summary>
		/// Parameter 0 picks the checkbox by its CheckField number. Parameter 1 counts as checked
		/// only when it reads "true" after lowering and trimming; anything else stores false.
		/// </summary>
		public void PrintView_CheckChanged()
		{
			var fieldType = (CheckField)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			var value = CurrentWebForm.ParametersHolderArray[1].ToString().ToLowerInvariant().Trim() == "true";
			switch (fieldType)
			{
				case CheckField.PrintPageInReverseOrder:
					JeppesenReportConfiguration.PrintPagesInReverseOrder = value;
					break;
				case CheckField.PrintComments:
					JeppesenReportConfiguration.PrintComments = value;
					break;
			}
		}

		/// <summary>
		/// Sets Jeppesen rows per page from parameter 0 and recounts pages.
		/// </summary>
		public void PrintView_JeppesenNumberOfRowsChanged()
		{
			var recordsPerPage = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out recordsPerPage))
				recordsPerPage = 0;

			// Zero, negative or unparsable input keeps the previous rows-per-page value. The page
			// range is still rebuilt, which also resets the widgets to the stored values.
			if (recordsPerPage > 0)
				JeppesenReportConfiguration.RecordsPerPage = recordsPerPage;
			InitPageRange();
		}

		public void PrintView_JeppesenViewReport()
		{
			ShowActivityIndicator("Please wait ...");
			// Settings are stored before rendering, so the saved configuration matches the PDF
			// that opens. The indicator is turned off before the file is opened with the desktop's
			// default handler.
			ThreadPool.QueueUserWorkItem(v =>
			{
				JeppesenReportConfiguration.Store();
				string path = string.Empty;
				// The report is regenerated from the stored configuration and handed to the
				// renderer with the user's Personal folder as the output location. RenderReport
				// returns the path that is then opened.
				var reportGenerator = new JeppesenReportRenderer(Environment.GetFolderPath(Environment.SpecialFolder.Personal), JeppesenReportConfiguration, JeppesenReportGenerator.GenerateReport(JeppesenReportConfiguration));
				path = reportGenerator.RenderReport();
				DisableActivityIndicator();
				AppDelegate.Instance.OpenUrlInSystemBrowser(path);
			});
		}
		#endregion

		//=============================== STANDARD REPORT===============================
		#region Standard Rport

		private DateRange[] mStandardDateRanges;
		/// <summary>
		/// Quick-pick ranges, indexed by the number the page sends to
		/// PrintView_StandardDateQuickButtonClicked. In order they are 28, 30 and 60 days ending
		/// today, the last 3 and 6 months, and the whole log.
		/// </summary>
		private DateRange[] StandardDateRanges
		{
			get
			{
				// Built once on first use and cached for the life of the view, so "today" stays
				// the date of that first access.
				if (mStandardDateRanges == null)
				{
					var today = DataManager.TodayAsUnspecifiedKind();
					// Each range includes both ends. AddDays(-27) therefore spans 28 days, and
					// AddMonths(-3).AddDays(+1) ends today and starts the day after the same date
					// three months back.
					mStandardDateRanges = new[]
					{
						new DateRange(today.AddDays(-27), today),
						new DateRange(today.AddDays(-29), today),
						new DateRange(today.AddDays(-59), today),
						new DateRange(today.AddMonths(-3).AddDays(+1), today),
						new DateRange(today.AddMonths(-6).AddDays(+1), today),
						Flight.GetLogDateRange()
					};
				}
				return mStandardDateRanges;
			}
		}

		/// <summary>
		/// Pushes every standard-tab setting to the page. The report type goes first because the
		/// group-by and duty-warning steps branch on it.
		/// </summary>
		public void PrintView_StandardTabClicked()
		{
			InitStandardReportType();
			InitGroupReportBy();
			InitStandardDateRange();
			InitPilotInfo();
			InitAircraftFlown();
			InitGeneralSettings();
			InitFieldsToDisplay();
			InitDutyWarningMessage();
		}

		private void InitStandardReportType()
		{
			CallJS("printView_InitStandardReportType", (int)StandardReportConfiguration.ReportType);
		}

		/// <summary>
		/// Parameter 0 is cast to the report type, and unparsable input falls back to 0. The
		/// group-by controls and duty warning are then redrawn, since both depend on the type.
		/// </summary>
		public void PrintView_StandardReportTypeChanged()
		{
			var reportTypeValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out reportTypeValue))
				reportTypeValue = 0;

			StandardReportConfiguration.ReportType = (StandardReportConfiguration.TypeVariant)reportTypeValue;
			InitGroupReportBy();
			InitDutyWarningMessage();
		}

		/// <summary>
		/// By-date reports send a single group-by value. By-aircraft reports send three checkbox
		/// states, indexed 0 to 2, which match the cases in
		/// PrintView_StandardAircraftGroupByChanged. Other types send nothing.
		/// </summary>
		private void InitGroupReportBy()
		{
			switch (StandardReportConfiguration.ReportType)
			{
				case StandardReportConfiguration.TypeVariant.ByDate:
					CallJS("printView_InitDateGroupBy", (int)StandardReportConfiguration.GroupBy);
					break;
				case StandardReportConfiguration.TypeVariant.ByAircraft:
					CallJS("printView_InitAircraftGroupBy", "0", StandardReportConfiguration.GroupByAircraftGroup.ToString().ToLowerInvariant());
					CallJS("printView_InitAircraftGroupBy", "1", StandardReportConfiguration.GroupByAircraftType.ToString().ToLowerInvariant());
					CallJS("printView_InitAircraftGroupBy", "2", StandardReportConfiguration.GroupByAircraftRegistration.ToString().ToLowerInvariant());
					break;
			}
		}

		public void PrintView_StandardDateGroupByChanged()
		{
			var groupByValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out groupByValue))
				groupByValue = 0;

			StandardReportConfiguration.GroupBy = (StandardReportConfiguration.GroupByVariant)groupByValue;
		}

		/// <summary>
		/// Opens the aircraft group manager as an 800 by 440 modal on the current form.
		/// </summary>
		public void PrintView_ShowAircraftGroupingView()
		{
			var aircraftGroupingView = new AircraftGroupingView(CurrentWebForm, true);
			aircraftGroupingView.ShowModal("Aircraft Group Manager", 800, 440);
		}

		/// <summary>
		/// Parameter 0 picks the grouping level (0 group, 1 type, 2 registration) and parameter 1
		/// its checked state. An unparsable index falls back to 0, and any other index changes
		/// nothing.
		/// </summary>
		public void PrintView_StandardAircraftGroupByChanged()
		{
			var indexValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out indexValue))
				indexValue = 0;

			var value = CurrentWebForm.ParametersHolderArray[1].ToString().ToLowerInvariant().Trim() == "true";
			switch (indexValue)
			{
				case 0:
					StandardReportConfiguration.GroupByAircraftGroup = value;
					break;
				case 1:
					StandardReportConfiguration.GroupByAircraftType = value;
					break;
				case 2:
					StandardReportConfiguration.GroupByAircraftRegistration = value;
					break;
			}
		}

		/// <summary>
		/// Sends both standard dates, with zero-based months, and the display-date-range flag.
		/// </summary>
		private void InitStandardDateRange()
		{
			CallJS("printView_SetDateById", "standard_report_from_datepicker", StandardReportConfiguration.StartDate.Year, StandardReportConfiguration.StartDate.Month - 1, StandardReportConfiguration.StartDate.Day);
			CallJS("printView_SetDateById", "standard_report_to_datepicker", StandardReportConfiguration.EndDate.Year, StandardReportConfiguration.EndDate.Month - 1, StandardReportConfiguration.EndDate.Day);
			CallJS("printView_InitStandardDisplayDateRange", StandardReportConfiguration.DisplayDateRange.ToString().ToLowerInvariant());
		}

		public void PrintView_StandardDisplayDateRangeChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			StandardReportConfiguration.DisplayDateRange = value;
		}

		/// <summary>
		/// Parameter 0 indexes StandardDateRanges and must parse as an integer, or Convert throws.
		/// The chosen range's ends become the standard dates, and the pickers are refreshed.
		/// </summary>
		public void PrintView_StandardDateQuickButtonClicked()
		{
			var dateFieldIndex = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			StandardReportConfiguration.StartDate = StandardDateRanges[dateFieldIndex].MinDate;
			StandardReportConfiguration.EndDate = StandardDateRanges[dateFieldIndex].MaxDate;
			InitStandardDateRange();
		}

		private void InitPilotInfo()
		{
			CallJS("printView_InitStandardDisplayPilotInfo", StandardReportConfiguration.DisplayPilotInfo.ToString().ToLowerInvariant());
			CallJS("printView_InitStandardPilotInfo", StandardReportConfiguration.PilotInfo);
			CallJS("printView_InitStandardBoldName", StandardReportConfiguration.PilotInfoNameInBold.ToString().ToLowerInvariant());
			CallJS("printView_InitStandardFontSize", StandardReportConfiguration.PilotInfoFontSize);
		}

		/// <summary>
		/// Shows the duty warning only when the report is by aircraft, the DUTYDURATION field is
		/// selected and the warning text is non-empty. It reruns whenever the type or field
		/// selection changes.
		/// </summary>
		private void InitDutyWarningMessage()
		{
			var show = StandardReportConfiguration.ReportType == StandardReportConfiguration.TypeVariant.ByAircraft && StandardReportConfiguration.FieldSettings.Any(x => x.FieldName == "DUTYDURATION" && x.Selected) && Dallatix.Core.Ralrevia.RalreviaHelper.TextConstants.DUTY_TIMES_SUMMARY_WARNING != string.Empty;
			CallJS("printView_InitDutyWarningMessage", show.ToString().ToLowerInvariant());
		}

		public void PrintView_StandardDisplayPilotInfoChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			StandardReportConfiguration.DisplayPilotInfo = value;
		}

		public void PrintView_StandardBoldNameChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			StandardReportConfiguration.PilotInfoNameInBold = value;
		}

		public void PrintView_StandardFontSizeChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			StandardReportConfiguration.PilotInfoFontSize = value;
		}

		private void InitAircraftFlown()
		{
			CallJS("printView_InitStandardDisplayAircraftTypes", StandardReportConfiguration.DisplayAircraftTypes.ToString().ToLowerInvariant());
			CallJS("printView_InitStandardDisplayAircraftRegistrations", StandardReportConfiguration.DisplayAircraftRegistrations.ToString().ToLowerInvariant());
		}

		/// <summary>
		/// Turning aircraft types off also turns registrations off, because registrations are only
		/// shown together with types.
		/// </summary>
		public void PrintView_StandardDisplayAircraftTypesChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			StandardReportConfiguration.DisplayAircraftTypes = value;
			if (!value)
				StandardReportConfiguration.DisplayAircraftRegistrations = false;
		}

		/// <summary>
		/// Turning registrations on forces aircraft types on, the reverse of the rule in the
		/// handler above.
		/// </summary>
		public void PrintView_StandardDisplayAircraftRegistrationsChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			StandardReportConfiguration.DisplayAircraftRegistrations = value;
			if (value)
				StandardReportConfiguration.DisplayAircraftTypes = true;
		}
		
		private void InitGeneralSettings()
		{
			CallJS("printView_InitStandardDisplayZeroField", StandardReportConfiguration.DisplayZeroField.ToString().ToLowerInvariant());
			CallJS("printView_InitStandardDisplaySummaryAtTop", StandardReportConfiguration.DisplayGrandTotals.ToString().ToLowerInvariant());
			CallJS("printView_InitStandardDisplayGenerationDate", StandardReportConfiguration.DisplayGenerationDate.ToString().ToLowerInvariant());
			CallJS("printView_InitStandardDayOfWeek", (int)StandardReportConfiguration.WeekStart);
		}

		public void PrintView_StandardDisplayZeroFieldChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			StandardReportConfiguration.DisplayZeroField = value;
		}

		public void PrintView_StandardDisplaySummaryAtTopChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			StandardReportConfiguration.DisplayGrandTotals = value;
		}

		public void PrintView_StandardDisplayGenerationDateChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			StandardReportConfiguration.DisplayGenerationDate = value;
		}

		public void PrintView_StandardStartOfWeekChanged()
		{
			var weekStartValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out weekStartValue))
				weekStartValue = 0;
			StandardReportConfiguration.WeekStart = (DayOfWeek)weekStartValue;
		}

		/// <summary>
		/// Builds one checkbox row per standard field. The row index goes into the element id and
		/// into the onclick call, so PrintView_FieldToDisplayChanged can find the same entry by
		/// position.
		/// </summary>
		private void InitFieldsToDisplay()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < StandardReportConfiguration.FieldSettings.Count; i++)
			{
				var field = StandardReportConfiguration.FieldSettings[i];
				sb.AppendFormat("<tr><td><input id=\"standard_fields_to_display_{0}\" type=\"checkbox\" onclick=\"printView_FieldToDisplayChanged('{0}', $(this).prop('checked'));\" {1}>&nbsp;<label for=\"standard_fields_to_display_{0}\">{2}</label></td></tr>", 
					i, 
					field.Selected ? "checked" : "", 
					field.FormattedNameLong);
			}
			CallJS("printView_InitFileldsToDisplay", sb.ToString());
		}

		public void PrintView_FieldToDisplayChanged()
		{
			// int.Parse throws on a non-numeric index. A numeric index outside the list is
			// ignored, but the duty warning is still re-evaluated.
			var index = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			var selectedState = CurrentWebForm.ParametersHolderArray[1].ToString().ToLowerInvariant().Trim() == "true";
			if (index >= 0 && index < StandardReportConfiguration.FieldSettings.Count)
			{
				StandardReportConfiguration.FieldSettings[index].Selected = selectedState;
			}
			InitDutyWarningMessage();
		}

		/// <summary>
		/// Sets every field to the state in parameter 0. The checkbox table is rebuilt so the page
		/// matches, and the duty warning is re-checked.
		/// </summary>
		public void PrintView_SelectFieldsToDisplay()
		{
			var selectedState = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			foreach (var field in StandardReportConfiguration.FieldSettings)
				field.Selected = selectedState;
			InitFieldsToDisplay();
			InitDutyWarningMessage();
		}

		/// <summary>
		/// Nothing is queued unless validation passes; validation itself shows the message
		/// explaining why.
		/// </summary>
		public void PrintView_StandardViewReport()
		{
			if (ValidateStandartReportSettings())
			{
				ShowActivityIndicator("Please wait ...");
				ThreadPool.QueueUserWorkItem(v =>
				{
					StandardReportConfiguration.Store();
					// The standard report is rendered to a file first. PdfGenerator then builds
					// the PDF from that file with a fixed 595 by 841 page size and 20 on every
					// margin, and writes it into the Personal folder.
					string filepath = new StandardReport(StandardReportConfiguration, RenderFormatVariant.PDF).RenderReport();
					var pdfConfig = new PdfGenerateConfig();
					pdfConfig.PageSize = new RSize(595, 841);
					pdfConfig.SetMargins(20);

					var path = string.Empty;
					path = PdfGenerator.GeneratePdf(Environment.GetFolderPath(Environment.SpecialFolder.Personal), filepath, pdfConfig);
					DisableActivityIndicator();
					AppDelegate.Instance.OpenUrlInSystemBrowser(path);
				});
			}
		}

		/// <summary>
		/// Rejects a report with no field selected and, for by-aircraft reports, one with no
		/// grouping level chosen. It shows a message for the first failed check only.
		/// </summary>
		private bool ValidateStandartReportSettings()
		{
			var fieldSettings = StandardReportConfiguration.FieldSettings;
			var fieldSelected = fieldSettings.Any(x => x.Selected);
			if (!fieldSelected)
			{
				ShowMessage("Dallatix", "Please select at least one field");
				return false;

			}
			if (StandardReportConfiguration.ReportType == StandardReportConfiguration.TypeVariant.ByAircraft && !StandardReportConfiguration.GroupByAircraftGroup && !StandardReportConfiguration.GroupByAircraftType && !StandardReportConfiguration.GroupByAircraftRegistration)
			{
				ShowMessage("Dallatix", "Please select at least one level of report grouping");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shows the duty-times warning text in an 800 by 200 modal. ProcessRequest calls it for
		/// the DUTY_SUMMARY_WARNING action.
		/// </summary>
		private void ShowDutySummaryWarning()
		{
			var helpView = new HelpView(CurrentWebForm, true);
			helpView.HelpText = Dallatix.Core.Ralrevia.RalreviaHelper.TextConstants.DUTY_TIMES_SUMMARY_WARNING;
			helpView.ShowModalSuccessTitle("Standard Reports", 800, 200);
		}

		#endregion

		//=============================== COMMON FOR STANDARD ===============================
		#region Common For Standard Report
		public void PrintView_DateChanged()
		{
			// Parameter 0 is the DateField number and parameter 1 the picker text. When DateHelper
			// cannot turn the text into a date, no configuration is changed.
			var dateField = (DateField)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			var date = DateHelper.DateTimeFromDatePicker(CurrentWebForm.ParametersHolderArray[1].ToString().Trim());
			if (date != null)
			{
				switch (dateField)
				{
					// Only the Jeppesen dates trigger a page-range rebuild, because only that tab
					// shows a page count derived from the report.
					case DateField.JeppesenFromDate:
						JeppesenReportConfiguration.StartDate = date.Value;
						InitPageRange();
						break;
					case DateField.JeppesenToDate:
						JeppesenReportConfiguration.EndDate = date.Value;
						InitPageRange();
						break;
					case DateField.StandardFromDate:
						StandardReportConfiguration.StartDate = date.Value;
						break;
					case DateField.StandartToDate:
						StandardReportConfiguration.EndDate = date.Value;
						break;
				}
			}
		}
		#endregion

		//=============================== LOGBOOK VIEW REPORT ===============================
		#region Logbook View Report
		public void PrintView_LogbookViewTabClicked()
		{
			// Pushes each logbook-view setting to the page in turn. None of these steps depends on
			// another, unlike the Jeppesen tab.
			InitLogbookViewGeneralSettings();
			InitLogbookViewPageRangeSettings();
			InitLogbookViewFieldsToDisplay();
			InitLogbookViewLogoSettings();
			InitLogbookViewTotalsCalculationSettings();
			InitLogbookViewNumberRowsPerPage();
			InitLogbookViewMargins();
			InitLogbookViewPageFormat();
			InitLogbookViewFontSize();
			InitLogbookViewComments();
			InitLogbookViewRowHeight();
			InitLogbookViewWidthCellPadding();
		}

		private void InitLogbookViewGeneralSettings()
		{
			CallJS("printView_InitLogbookGeneratedOn", LogbookReportConfiguration.ShowGeneratedOn.ToString().ToLowerInvariant());
			CallJS("printView_InitLogbookPilotsSignaturePanel", LogbookReportConfiguration.ShowSignCertify.ToString().ToLowerInvariant());
			CallJS("printView_InitLogbookSignCertifyCaption1", LogbookReportConfiguration.SignCertifyCaption1);
			CallJS("printView_InitLogbookSignCertifyCaption2", LogbookReportConfiguration.SignCertifyCaption2);
			CallJS("printView_InitAddressSetting", (int)LogbookReportConfiguration.ShowAddressContactConfig);
		}

		private void InitLogbookViewPageRangeSettings()
		{
			CallJS("printView_InitPageRangeSettings", (int)LogbookReportConfiguration.ReportPageRangeSetting);
		}

		private void InitLogbookViewFieldsToDisplay()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < LogbookReportConfiguration.FieldSettings.Count; i++)
			{
				var field = LogbookReportConfiguration.FieldSettings[i];
				sb.AppendFormat("<tr><td><input id=\"logbook_view_fields_to_display_{0}\" type=\"checkbox\" onclick=\"printView_LogbookViewFieldToDisplayChanged('{0}', $(this).prop('checked'));\" {1}>&nbsp;<label for=\"logbook_view_fields_to_display_{0}\">{2}</label></td></tr>",
					i,
					field.Selected ? "checked" : "",
					field.FormattedNameLong);
			}
			CallJS("printView_InitLogbookViewFieldsToDisplay", sb.ToString());
		}

		private void InitLogbookViewLogoSettings()
		{
			CallJS("printView_InitLogbookViewLogoSettings", (int)LogbookReportConfiguration.ReportLogoSetting);
		}

		private void InitLogbookViewTotalsCalculationSettings()
		{
			CallJS("printView_InitLogbookViewTotalsCalculationSettings", (int)LogbookReportConfiguration.ReportTotalsSetting);
		}

		private void InitLogbookViewNumberRowsPerPage()
		{
			CallJS("printView_InitLogbookViewNumberRowsPerPage", LogbookReportConfiguration.RecordsPerPage);
		}

		/// <summary>
		/// Margins, row height and cell padding go out with one decimal and invariant culture, so
		/// 12.34 is sent as "12.3" whatever the system locale is. The change handlers parse with
		/// the same culture.
		/// </summary>
		private void InitLogbookViewMargins()
		{
			var marginLeft = LogbookReportConfiguration.MarginLeft.ToString("F1", CultureInfo.InvariantCulture);
			var marginRight = LogbookReportConfiguration.MarginRight.ToString("F1", CultureInfo.InvariantCulture);
			var marginTop = LogbookReportConfiguration.MarginTop.ToString("F1", CultureInfo.InvariantCulture);
			var marginBottom = LogbookReportConfiguration.MarginBottom.ToString("F1", CultureInfo.InvariantCulture);
			CallJS("printView_InitLogbookViewMargins", marginLeft, marginRight, marginTop, marginBottom);
		}

		private void InitLogbookViewPageFormat()
		{
			CallJS("printView_InitLogbookViewPageFormat", (int)LogbookReportConfiguration.ReportPageFormat);
			CallJS("printView_InitLogbookViewPageOrientation", (int)LogbookReportConfiguration.ReportPageOrientation);
		}

		private void InitLogbookViewFontSize()
		{
			CallJS("printView_InitLogbookViewFontSize", LogbookReportConfiguration.FontSize);
		}

		private void InitLogbookViewRowHeight()
		{
			var row_height = LogbookReportConfiguration.RowHeight.ToString("F1", CultureInfo.InvariantCulture);
			CallJS("printView_InitLogbookViewRowHeight", row_height);
		}

		/// <summary>
		/// Builds one checkbox row per comment setting, using the same index scheme as the field
		/// list. Each click calls PrintView_LogbookViewCommentsToDisplayChanged with its row index.
		/// </summary>
		private void InitLogbookViewComments()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < LogbookReportConfiguration.CommentsSettings.Count; i++)
			{
				var field = LogbookReportConfiguration.CommentsSettings[i];
				sb.AppendFormat("<tr><td><input id=\"logbook_view_columns_to_display_{0}\" type=\"checkbox\" onclick=\"printView_LogbookViewCommentsToDisplayChanged('{0}', $(this).prop('checked'));\" {1}>&nbsp;<label for=\"logbook_view_comments_to_display_{0}\">{2}</label></td></tr>",
					i,
					field.Selected ? "checked" : "",
					field.FormattedNameLong);
			}
			CallJS("printView_InitLogbookViewCommentsToDisplay", sb.ToString());
		}

		private void InitLogbookViewWidthCellPadding()
		{
			var cell_padding = LogbookReportConfiguration.CellPadding.ToString("F1", CultureInfo.InvariantCulture);
			CallJS("printView_InitLogbookViewWidthCellpadding", cell_padding);
		}

		/// <summary>
		/// A logbook report needs at least one selected field; otherwise a message is shown and
		/// false is returned.
		/// </summary>
		private bool ValidateLogbookViewReportSettings()
		{
			var fieldSettings = LogbookReportConfiguration.FieldSettings;
			var fieldSelected = fieldSettings.Any(x => x.Selected);
			if (!fieldSelected)
			{
				ShowMessage("Dallatix", "Please select at least one field");
				return false;
			}
			return true;
		}

		public void PrintView_LogbookViewReport()
		{
			if (ValidateLogbookViewReportSettings())
			{
				ShowActivityIndicator("Please wait ...");
				ThreadPool.QueueUserWorkItem(v =>
				{
					LogbookReportConfiguration.Store();
					string path = string.Empty;
					// The report data is generated with the logbook filter's current node, so the
					// output follows the active filter as well as this configuration.
					var reportGenerator = new LogbookReportRenderer(
						Environment.GetFolderPath(Environment.SpecialFolder.Personal), 
						LogbookReportConfiguration, 
						LogbookReportGenerator.GenerateReport(LogbookReportConfiguration, LogbookFilter.Instance.FilterNode));
					path = reportGenerator.RenderReport();
					DisableActivityIndicator();
					AppDelegate.Instance.OpenUrlInSystemBrowser(path);
				});
			}
		}

		public void PrintView_LogbookGeneratedOnChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			LogbookReportConfiguration.ShowGeneratedOn = value;
		}

		public void PrintView_LogbookPilotsSignaturePanelChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			LogbookReportConfiguration.ShowSignCertify = value;
		}

		public void PrintView_AddressSettingsChanged()
		{
			var indexValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out indexValue))
				indexValue = 0;
			LogbookReportConfiguration.ShowAddressContactConfig = (LogbookReportConfiguration.AddressSetting)indexValue;
		}

		public void PrintView_PageRangeSettingsChanged()
		{
			var indexValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out indexValue))
				indexValue = 0;
			LogbookReportConfiguration.ReportPageRangeSetting = (LogbookReportConfiguration.PageRangeSetting)indexValue;
		}

		public void PrintView_LogbookViewFieldToDisplayChanged()
		{
			// Same index rule as the standard field handler: a non-numeric index throws and an
			// out-of-range index is ignored. There is no follow-up refresh here.
			var index = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			var selectedState = CurrentWebForm.ParametersHolderArray[1].ToString().ToLowerInvariant().Trim() == "true";
			if (index >= 0 && index < LogbookReportConfiguration.FieldSettings.Count)
			{
				LogbookReportConfiguration.FieldSettings[index].Selected = selectedState;
			}
		}

		/// <summary>
		/// Applies one checked state to every logbook field and rebuilds the table so the page
		/// reflects it.
		/// </summary>
		public void PrintView_LogbookViewSelectFieldsToDisplay()
		{
			var selectedState = CurrentWebForm.ParametersHolderArray[0].ToString().ToLowerInvariant().Trim() == "true";
			foreach (var field in LogbookReportConfiguration.FieldSettings)
				field.Selected = selectedState;
			InitLogbookViewFieldsToDisplay();
		}

		public void PrintView_LogbookViewLogoChanged()
		{
			var indexValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out indexValue))
				indexValue = 0;
			LogbookReportConfiguration.ReportLogoSetting = (LogbookReportConfiguration.LogoSetting)indexValue;
		}

		public void PrintView_LogbookViewTotalsCalculationSettingsChanged()
		{
			var indexValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out indexValue))
				indexValue = 0;
			LogbookReportConfiguration.ReportTotalsSetting = (LogbookReportConfiguration.TotalsSetting)indexValue;
		}

		public void PrintView_LogbookViewNumberOfRowsChanged()
		{
			var recordsPerPage = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out recordsPerPage))
				recordsPerPage = 0;
			// Only a zero or unparsable value is ignored. Any other integer replaces the logbook
			// rows per page.
			if (recordsPerPage != 0)
				LogbookReportConfiguration.RecordsPerPage = recordsPerPage;
		}

		/// <summary>
		/// Parameter 0 picks the margin (0 left, 1 right, 2 top, 3 bottom) and parameter 1 carries
		/// the value in invariant format.
		/// </summary>
		public void PrintView_LogbookMarginChanged()
		{
			var fieldType = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out fieldType))
				fieldType = 0;

			double value;
			if (!double.TryParse(CurrentWebForm.ParametersHolderArray[1].ToString().Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
				value = 0;

			// A zero or unparsable value leaves every margin unchanged, and an index outside 0 to
			// 3 matches no case.
			if (value != 0)
			{
				switch (fieldType)
				{
					case 0:
						LogbookReportConfiguration.MarginLeft = value;
						break;
					case 1:
						LogbookReportConfiguration.MarginRight = value;
						break;
					case 2:
						LogbookReportConfiguration.MarginTop = value;
						break;
					case 3:
						LogbookReportConfiguration.MarginBottom = value;
						break;
				}
			}
		}

		public void PrintView_LogbookViewPageFormatChanged()
		{
			var indexValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out indexValue))
				indexValue = 0;
			LogbookReportConfiguration.ReportPageFormat = (LogbookReportConfiguration.PageFormat)indexValue;
		}

		public void PrintView_LogbookViewPageOrientationChanged()
		{
			var indexValue = 0;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out indexValue))
				indexValue = 0;
			LogbookReportConfiguration.ReportPageOrientation = (LogbookReportConfiguration.PageOrientation)indexValue;
		}

		public void PrintView_LogbookViewFontFizeChanged()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			LogbookReportConfiguration.FontSize = value;
		}

		public void PrintView_LogbookViewCommentsToDisplayChanged()
		{
			var index = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			var selectedState = CurrentWebForm.ParametersHolderArray[1].ToString().ToLowerInvariant().Trim() == "true";
			if (index >= 0 && index < LogbookReportConfiguration.CommentsSettings.Count)
			{
				LogbookReportConfiguration.CommentsSettings[index].Selected = selectedState;
			}
		}

		/// <summary>
		/// Row height and cell padding follow the margin rule: parse invariantly, and skip the
		/// update when the result is zero.
		/// </summary>
		public void PrintView_LogbookViewRowHeightChanged()
		{
			double rowHeight;
			if (!double.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out rowHeight))
				rowHeight = 0;
			if (rowHeight != 0)
				LogbookReportConfiguration.RowHeight = rowHeight;
		}

		public void PrintView_LogbookViewCellPaddingChanged()
		{
			double cellPadding;
			if (!double.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out cellPadding))
				cellPadding = 0;
			if (cellPadding != 0)
				LogbookReportConfiguration.CellPadding = cellPadding;
		}

		public void PrintView_LogbookViewCaption1Changed()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			LogbookReportConfiguration.SignCertifyCaption1 = value;
		}

		public void PrintView_LogbookViewCaption2Changed()
		{
			var value = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			LogbookReportConfiguration.SignCertifyCaption2 = value;
		}

		#endregion


		#region Load Report Config

		/// <summary>
		/// Reloads all three configurations on a pool thread. In-memory edits are replaced by
		/// whatever Load returns, since configurations are only stored when a report is viewed.
		/// </summary>
		public void PrintView_Method1Clicked()
		{
			ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(v =>
			{
				mStandardReportConfiguration = new StandardReportConfiguration();
				mStandardReportConfiguration.Load(true);
				mLogbookReportConfiguration = new LogbookReportConfiguration();
				mLogbookReportConfiguration.Load();
				mJeppesenReportConfiguration = new JeppesenReportConfiguration();
				mJeppesenReportConfiguration.Load();
				DisableActivityIndicator();
			});
		}

		#endregion
		/// <summary>
		/// Closes this dialog before handing off to the other printing path through
		/// ApplicationHelper.
		/// </summary>
		public void PrintView_Method2Clicked()
		{
			CloseModal(true);
			ApplicationHelper.OpenUrl_Printing("", true);
		}

		public void PrintView_Close()
		{
			CloseModal(true);
		}

		/// <summary>
		/// Dispatches requests arriving as a key/value map. An empty map is ignored; a non-empty
		/// one must contain "ACTION", or the indexer throws. Unknown actions do nothing.
		/// </summary>
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count > 0)
			{
				string action = pActionType["ACTION"];
				switch (action)
				{
					case "PRINTMETHOD2":
						{
							PrintView_Method2Clicked();
							break;
						}
					case "DUTY_SUMMARY_WARNING":
						{
							ShowDutySummaryWarning();
							break;
						}
				}
			}
		}
	}
}
