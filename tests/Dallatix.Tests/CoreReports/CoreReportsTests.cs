/*
 * Exercises the core's report generators and renderers on the shared logbook of the "Core logbook"
 * collection. Each test makes its own aircraft and flights through the CoreJobsTests helpers and
 * runs a generator or renderer. It then reads the written PDF back as text through PdfText, or
 * searches the HTML, to find values in rows. Several tests follow the page's order of calls: load
 * stored settings, read the option descriptors, apply options from JSON, store them, then
 * generate, expecting an empty string back. Tests that change a shared filter or stored settings
 * undo it in a finally block, and one helper builds flights with a tall remark so that a row moves
 * to the next page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Reports;
using Dallatix.Core.Totals;
using Dallatix.Tests.Core;
using Dallatix.Tests.ReportEngine;
using ReportEngine;
using Xunit;

namespace Dallatix.Tests.CoreReports
{
	/// <summary>The core's report generators and report settings on a logbook made from the schema.</summary>
	[Collection("Core logbook")]
	public class CoreReportsTests
	{
		/// <summary>
		/// The fixture is taken only so the collection's logbook is in place; the class keeps no
		/// reference to it.
		/// </summary>
		public CoreReportsTests(CoreLogbookFixture pFixture) { }

		[Fact]
		public async Task SimpleLogbookGenerator_WritesTheLogbooksFlightsToPdf()
		{
			Aircraft aircraft = CoreJobsTests.NewAircraft("N512RP", "C182T");
			// The flights last 90 and 135 minutes, which the report must show as 1:30 and 2:15.
			CoreJobsTests.NewFlight(new DateTime(2024, 5, 1), aircraft, 1, 2, 90, "10:00", "11:30");
			CoreJobsTests.NewFlight(new DateTime(2024, 5, 2), aircraft, 2, 1, 135, "09:00", "11:15");

			// As ReportOptionsView does: load, offer the options, take the page's choices back, store, generate.
			var generator = new SimpleLogbookReportGenerator();
			await generator.LoadReportSettingsAsync();
			// Each variant is a tuple: Item3 marks a field chosen by default and Item1 is its id,
			// so SelectedFields below takes the default fields.
			var fields = (MultiSelectOptionDescriptor)generator.GetOptionsDescriptors().First(d => d.Name == "Fields");
			// Feeds the loaded options back through their own JSON, unchanged, as the page would.
			generator.UpdateReportOptionsFromJson(generator.ReportOptions.ToJson());
			var options = new SimpleLogbookGeneratorOptions
			{
				ReportPath = PdfText.NewPath("core-simple"),
				SelectedFields = new HashSet<int>(fields.Variants.Where(v => v.Item3).Select(v => v.Item1)),
			};
			await generator.StoreReportSettingsAsync(options);
			// An empty string is the expected result of a generation without error.
			Assert.Equal(string.Empty, await generator.GenerateAsync(options));

			// Pages are joined and split into lines so a row can be found anywhere in the PDF.
			string text = string.Join("\n", PdfText.Pages(options.ReportPath));
			// Flight times are minutes; dates dd/MM/yy as the logbook prefers.
			Assert.Contains(text.Split('\n'), line => line.Contains("01/05/24") && line.Contains("N512RP") && line.Contains("1:30"));
			Assert.Contains(text.Split('\n'), line => line.Contains("02/05/24") && line.Contains("N512RP") && line.Contains("2:15"));
		}

		[Fact]
		public async Task AirlineAppsReadyGenerator_TotalsPerAircraftType_PicWithoutInstructorTime()
		{
			// The flight lasts 330 minutes, that is 5:30.
			Flight flight = CoreJobsTests.NewFlight(new DateTime(2024, 5, 1), CoreJobsTests.NewAircraft("N738AA", "B738"), 1, 2, 330, "10:00", "15:30");
			// Configuration elements are initialized first; GetFAATPFField then maps each label to
			// its LOG column, and those columns are set directly by SQL.
			Setting.InitConfigurationElements();
			Vici.CoolStorage.CSDatabase.ExecuteNonQuery("UPDATE LOG SET " + Setting.GetFAATPFField("PIC") + "=330, " + Setting.GetFAATPFField("as Flight Instructor") + "=100 WHERE XID=" + flight.ID);

			var generator = new AirlineAppsReadyReportGenerator();
			await generator.LoadReportSettingsAsync();
			generator.UpdateReportOptionsFromJson(generator.ReportOptions.ToJson());
			var options = new AirlineAppsReadyGeneratorOptions { ReportPath = PdfText.NewPath("core-airline") };
			await generator.StoreReportSettingsAsync(options);
			Assert.Equal(string.Empty, await generator.GenerateAsync(options));

			// Rounded down to hours: PIC 330 - 100 instructor minutes = 3, instructor 1, PIC + instructor 5,
			// SIC, dual, other and engineer 0, total 5, last flown 05/2024 (exactly 01/05/2024).
			string text = string.Join("\n", PdfText.Pages(options.ReportPath));
			// The first text line holding the type is its totals row; runs of whitespace are
			// collapsed so the columns compare as one string.
			string row = System.Text.RegularExpressions.Regex.Replace(text.Split('\n').First(l => l.Contains("B738")).Trim(), @"\s+", " ");
			Assert.Equal("B738 3 1 5 0 0 0 0 5 05/2024", row);
			// The exact last-flown date also appears somewhere in the text.
			Assert.Contains("01/05/2024", text);
		}

		[Fact]
		public async Task PeterPauperGenerator_DefaultFields_DayNightColumnShowsNightTime()
		{
			// The flight lasts 120 minutes; NIGHTTIME is then set to 45 through a parameter
			// collection holding the id.
			Flight flight = CoreJobsTests.NewFlight(new DateTime(2024, 7, 3), CoreJobsTests.NewAircraft("N45PP", "PA28"), 1, 2, 120, "20:00", "22:00");
			var parameters = new Vici.CoolStorage.CSParameterCollection();
			parameters.Add("@Id", flight.ID);
			Vici.CoolStorage.CSDatabase.ExecuteNonQuery("UPDATE LOG SET NIGHTTIME=45 WHERE XID=@Id", parameters);

			var generator = new PeterPauperReportGenerator();
			await generator.LoadReportSettingsAsync();
			var fields = (MultiSelectOptionDescriptor)generator.GetOptionsDescriptors().First(d => d.Name == "Fields");
			// Settings are loaded but, unlike the other generators, not applied from JSON or
			// stored before generating; no comments are selected.
			var options = new PeterPauperGeneratorOptions
			{
				ReportPath = PdfText.NewPath("core-peterpauper"),
				SelectedFields = new HashSet<int>(fields.Variants.Where(v => v.Item3).Select(v => v.Item1)),
				SelectedComments = new HashSet<int>(),
			};
			Assert.Equal(string.Empty, await generator.GenerateAsync(options));

			// The night time, not the actual instrument time, fills the DAY/NIGHT column.
			string row = string.Join("\n", PdfText.Pages(options.ReportPath)).Split('\n').First(l => l.Contains("N45PP"));
			// The 45 night minutes appear as 0:45 on the flight's row.
			Assert.Contains("0:45", row);
		}

		[Fact]
		public async Task ReportQueries_AnApproachCountWithAFlag_StillListTheFlights()
		{
			Aircraft aircraft = CoreJobsTests.NewAircraft("N301AP", "PA44");
			CoreJobsTests.NewFlight(new DateTime(2024, 6, 1), aircraft, 1, 2, 60, "10:00", "11:00");
			// The filter names the new aircraft's id, so it matches its one flight.
			FilterNode filter = new FilterExpressionParser("AIRCRAFTID=" + aircraft.ID).FilterNode;
			// Named as Flight.GetNbApproachesDisplayFieldConfigurations names an approach type with a flag.
			var fields = new List<DisplayFieldConfiguration>
			{
				new DisplayFieldConfiguration("DATE", "FLIGHTDATE", string.Empty, "Date", true),
				new DisplayFieldConfiguration("POSINTEGER", "NB_IAP_OF_TYPE_7_WITH_FLAG_X", "Approaches", "ILS", true),
			};

			// The rows are keyed by field name; with no approaches logged the flag-named count
			// reads 0 and the flight is still listed.
			var rows = await new SimpleLogbookReportGenerator().GetReportDataAsync(filter, fields);
			Assert.Equal(0, Convert.ToInt32(Assert.Single(rows)["NB_IAP_OF_TYPE_7_WITH_FLAG_X"]));

			// The logbook report builds its rows under "ReportLines" and must give the same single
			// row and count.
			var lines = LogbookReportGenerator.GenerateReport(new LogbookReportConfiguration { FieldSettings = fields }, filter)["ReportLines"];
			Assert.Equal(0, Convert.ToInt32(Assert.Single(lines)["NB_IAP_OF_TYPE_7_WITH_FLAG_X"]));
		}

		[Fact]
		public async Task TotalsGenerator_NoDateRangeChosen_WritesTheReport()
		{
			// Fields by dates with no date range chosen: the totals calculation has nothing to show.
			TotalsSettings.SaveSelectedDateRangeCodes(new HashSet<string>());
			// The finally block removes the Settings rows whose name starts with "DTR_", so the
			// empty date range choice does not carry over to later tests.
			try
			{
				var generator = new TotalsReportGenerator();
				await generator.LoadReportSettingsAsync();
				// No columns or rows are selected; the variant asks for fields by dates over total
				// flight time.
				var options = new TotalsGeneratorOptions
				{
					ReportPath = PdfText.NewPath("core-totals"),
					SelectedColumns = new HashSet<int>(),
					SelectedRows = new HashSet<int>(),
					TotalsVariantConfiguration = new TotalsVariantConfiguration("FIELDS", "DATES", "TOTALFLIGHTTIME", "TOTALS"),
				};
				Assert.Equal(string.Empty, await generator.GenerateAsync(options));
				// Beyond returning no error, a file must exist at the report path.
				Assert.True(System.IO.File.Exists(options.ReportPath));
			}
			finally
			{
				Vici.CoolStorage.CSDatabase.ExecuteNonQuery("DELETE FROM Settings WHERE Setting LIKE 'DTR_%'");
			}
		}

		[Fact]
		public void StandardReport_ByAircraftWithoutGrouping_ShowsTheGrandTotal()
		{
			// A 95-minute flight on 4 March 2019, a day that is both start and end date, so the
			// range covers that day; its total shows as 1:35.
			CoreJobsTests.NewFlight(new DateTime(2019, 3, 4), CoreJobsTests.NewAircraft("N19SR", "SR22"), 1, 2, 95, "10:00", "11:35");
			var configuration = new StandardReportConfiguration
			{
				ReportType = StandardReportConfiguration.TypeVariant.ByAircraft,
				GroupByAircraftType = false,
				StartDate = new DateTime(2019, 3, 4),
				EndDate = new DateTime(2019, 3, 4),
				DisplayPilotInfo = false,
			};
			// Total flight time is the only field shown.
			configuration.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", "TOTALFLIGHTTIME", string.Empty, "Total Flight Time", true));

			// Rendered as HTML, so the total can be searched in the returned text.
			string report = new StandardReport(configuration, RenderFormatVariant.Html).RenderReport();
			Assert.Contains("1:35", report);
		}

		/// <summary>Flights of 1, 2, 3 and 4 hours at 3 a page; the second has 60 remark lines, so page 1 holds only the first.</summary>
		private static int TallRowFlights(string pRegistration, int pYear, out Aircraft pAircraft)
		{
			// Makes four flights on days 1 to 4 of March with 60, 120, 180 and 240 minutes, the
			// Select index i giving the day.
			Aircraft aircraft = pAircraft = CoreJobsTests.NewAircraft(pRegistration, "C152");
			var flights = new[] { 60, 120, 180, 240 }.Select((m, i) => CoreJobsTests.NewFlight(new DateTime(pYear, 3, 1 + i), aircraft, 1, 2, m, "10:00", "11:00")).ToList();
			// A remark of the first user-editable type is attached to the second flight; its 60
			// lines make that row taller than the room left on page 1.
			EtcText text = EtcText.New();
			text.Flight = flights[1];
			text.TypeId = EtcText.UserEditableTypeList[0].TypeId;
			text.Value = string.Join("\n", Enumerable.Range(1, 60).Select(i => "line " + i));
			text.Save();
			// The remark type id is returned so the caller can choose it as the comment column.
			return text.TypeId;
		}

		[Fact]
		public void LogbookRenderer_TallRowMovesToNextPage_PageTotalsCoverTheDrawnRows()
		{
			// The shared logbook filter is narrowed to this aircraft; Reset in the finally block
			// puts it back.
			int type = TallRowFlights("N77TL", 2023, out Aircraft aircraft);
			LogbookFilter.Instance.Parse("AIRCRAFTID=" + aircraft.ID);
			try
			{
				var configuration = new LogbookReportConfiguration { RecordsPerPage = 3 };
				configuration.FieldSettings = new List<DisplayFieldConfiguration>
				{
					new DisplayFieldConfiguration("DATE", "FLIGHTDATE", string.Empty, "Date", true),
					new DisplayFieldConfiguration("FLIGHTTIME", "TOTALFLIGHTTIME", string.Empty, "Total", true),
					new DisplayFieldConfiguration("ETCTEXT", "ETCTEXT", string.Empty, "Remarks", true),
				};
				// The comment setting names the remark type by its id as text.
				configuration.CommentsSettings = new List<DisplayFieldConfiguration> { new DisplayFieldConfiguration("X", type.ToString(), string.Empty, "X", true) };
				// The renderer writes into the temp folder from the generated rows, and the
				// returned path is read back page by page.
				var pages = PdfText.Pages(new LogbookReportRenderer(System.IO.Path.GetTempPath(), configuration,
					LogbookReportGenerator.GenerateReport(configuration, LogbookFilter.Instance.FilterNode)).RenderReport());

				// Page 1 totals only the 1:00 flight drawn there; page 3 holds the third and
				// fourth flights, 3:00 + 4:00 = 7:00, and brings forward 1:00 + 2:00 = 3:00 from
				// pages 1 and 2.
				Assert.Contains(pages[0].Split('\n'), l => l.Contains("Page Total") && l.Contains("1:00"));
				Assert.Contains(pages[2].Split('\n'), l => l.Contains("Page Total") && l.Contains("7:00"));
				Assert.Contains(pages[2].Split('\n'), l => l.Contains("Brought") && l.Contains("3:00"));
			}
			finally { LogbookFilter.Instance.Reset(); }
		}

		[Fact]
		public void JeppesenRenderer_TallRowMovesToNextPage_PageTotalsCoverTheDrawnRows()
		{
			// The returned type is not needed here; PrintComments makes this renderer draw the
			// remarks.
			TallRowFlights("N78TL", 2022, out _);
			var configuration = new JeppesenReportConfiguration();
			// Stored settings are loaded first, then overridden: 3 records a page, pages 1 to 10,
			// and dates 1 to 4 March 2022 covering the helper's four flights.
			configuration.Load();
			configuration.PrintComments = true;
			configuration.RecordsPerPage = 3;
			configuration.FromPage = 1;
			configuration.ToPage = 10;
			configuration.StartDate = new DateTime(2022, 3, 1);
			configuration.EndDate = new DateTime(2022, 3, 4);
			var pages = PdfText.Pages(new JeppesenReportRenderer(System.IO.Path.GetTempPath(), configuration, JeppesenReportGenerator.GenerateReport(configuration)).RenderReport());

			// As with the other renderer, the first page total is only the 1:00 flight.
			Assert.Contains(pages[0].Split('\n'), l => l.Contains("TOTALS THIS PAGE") && l.Contains("1:00"));
		}

		[Fact]
		public void RecentReports_NewestFirst_OnceEachByName_AtMostTen_AndRemovable()
		{
			// Twelve reports R0 to R11 are saved in order, so R11 is the newest.
			for (int i = 0; i < 12; i++)
				ReportSetting.SaveRecentReport(new ReportTreeItem { Name = "R" + i, Type = "REPORT", Generator = "G" + i });
			// Saving R5 again moves it to the front without adding a second entry.
			ReportSetting.SaveRecentReport(new ReportTreeItem { Name = "R5", Type = "REPORT", Generator = "G5" });
			ReportSetting.RemoveRecentReport("R11");

			// Traced: after twelve saves ten are kept, R11 down to R2; R5 goes first, giving R5,
			// R11, R10 down to R6, then R4 to R2; removing R11 leaves these nine.
			var recent = ReportSetting.GetRecentReports().ToList();
			Assert.Equal(new[] { "R5", "R10", "R9", "R8", "R7", "R6", "R4", "R3", "R2" }, recent.Select(r => r.Name));
			// The entry keeps the generator from its latest save.
			Assert.Equal("G5", recent[0].Generator);
		}
	}
}
