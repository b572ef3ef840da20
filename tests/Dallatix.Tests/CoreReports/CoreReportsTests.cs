using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dallatix.Core.DataModels;
using Dallatix.Core.Reports;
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
		public CoreReportsTests(CoreLogbookFixture pFixture) { }

		[Fact]
		public async Task SimpleLogbookGenerator_WritesTheLogbooksFlightsToPdf()
		{
			Aircraft aircraft = CoreJobsTests.NewAircraft("N512RP", "C182T");
			CoreJobsTests.NewFlight(new DateTime(2024, 5, 1), aircraft, 1, 2, 90, "10:00", "11:30");
			CoreJobsTests.NewFlight(new DateTime(2024, 5, 2), aircraft, 2, 1, 135, "09:00", "11:15");

			// As ReportOptionsView does: load, offer the options, take the page's choices back, store, generate.
			var generator = new SimpleLogbookReportGenerator();
			await generator.LoadReportSettingsAsync();
			var fields = (MultiSelectOptionDescriptor)generator.GetOptionsDescriptors().First(d => d.Name == "Fields");
			generator.UpdateReportOptionsFromJson(generator.ReportOptions.ToJson());
			var options = new SimpleLogbookGeneratorOptions
			{
				ReportPath = PdfText.NewPath("core-simple"),
				SelectedFields = new HashSet<int>(fields.Variants.Where(v => v.Item3).Select(v => v.Item1)),
			};
			await generator.StoreReportSettingsAsync(options);
			Assert.Equal(string.Empty, await generator.GenerateAsync(options));

			string text = string.Join("\n", PdfText.Pages(options.ReportPath));
			// Flight times are minutes; dates dd/MM/yy as the logbook prefers.
			Assert.Contains(text.Split('\n'), line => line.Contains("01/05/24") && line.Contains("N512RP") && line.Contains("1:30"));
			Assert.Contains(text.Split('\n'), line => line.Contains("02/05/24") && line.Contains("N512RP") && line.Contains("2:15"));
		}

		[Fact]
		public async Task AirlineAppsReadyGenerator_TotalsPerAircraftType_PicWithoutInstructorTime()
		{
			Flight flight = CoreJobsTests.NewFlight(new DateTime(2024, 5, 1), CoreJobsTests.NewAircraft("N738AA", "B738"), 1, 2, 330, "10:00", "15:30");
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
			string row = System.Text.RegularExpressions.Regex.Replace(text.Split('\n').First(l => l.Contains("B738")).Trim(), @"\s+", " ");
			Assert.Equal("B738 3 1 5 0 0 0 0 5 05/2024", row);
			Assert.Contains("01/05/2024", text);
		}

		[Fact]
		public void RecentReports_NewestFirst_OnceEachByName_AtMostTen_AndRemovable()
		{
			for (int i = 0; i < 12; i++)
				ReportSetting.SaveRecentReport(new ReportTreeItem { Name = "R" + i, Type = "REPORT", Generator = "G" + i });
			ReportSetting.SaveRecentReport(new ReportTreeItem { Name = "R5", Type = "REPORT", Generator = "G5" });
			ReportSetting.RemoveRecentReport("R11");

			var recent = ReportSetting.GetRecentReports().ToList();
			Assert.Equal(new[] { "R5", "R10", "R9", "R8", "R7", "R6", "R4", "R3", "R2" }, recent.Select(r => r.Name));
			Assert.Equal("G5", recent[0].Generator);
		}
	}
}
