/*
 * Renders a totals table of 70 aircraft-type rows plus a total row and checks that the header
 * repeats on each page. It also checks that zero values print as dashes in the last row.
 */
using System.Linq;
using ReportEngine;
using Xunit;

namespace Dallatix.Tests.ReportEngine
{
	public class TotalsReportTests
	{
		[Fact]
		public void RendersTotalsTableOverPagesWithHeaderRepeated()
		{
			var columns = new[] { "Aircraft Type", "Total Time", "PIC", "SIC", "Night", "IFR", "Landings" };
			// Row i reads "Type i", i:00, i:30, a zero SIC, a dash for Night, 1:15 and i landings.
			var rows = Enumerable.Range(1, 70).Select(i => new[] { "Type " + i, $"{i}:00", $"{i}:30", "0", "-", "1:15", i.ToString() }).ToList();
			rows.Add(new[] { "Total", "2485:00", "2520:00", "0", "-", "87:30", "2485" });
			// ZeroValues.Dash is what turns the "0" SIC cells into dashes.
			var options = new TotalsReportOptions { RowSetting = "AIRCRAFTTYPES", PageNumber = PageNumber.CurrentTotal, ZeroValues = ZeroValues.Dash };
			var path = PdfText.NewPath("totals");
			Assert.Equal(string.Empty, new TotalsReport(options, new TotalsReportData { ContactInfo = "Jane Pilot", Columns = columns, Rows = rows }).Render(path));

			var pages = PdfText.Pages(path);
			// 71 rows in all must break over at least two pages.
			Assert.True(pages.Count >= 2, "71 rows break over pages");
			Assert.All(pages, p => Assert.Contains("Aircraft Type", p));
			// The trailing space keeps "Type 10" to "Type 19" from satisfying the check.
			Assert.Contains("Type 1 ", pages[0]);
			// ZeroValues.Dash shows the zero SIC total as a dash.
			Assert.Matches(@"Total\s+2485:00\s+2520:00\s+-\s+-\s+87:30\s+2485", pages.Last());
		}
	}
}
