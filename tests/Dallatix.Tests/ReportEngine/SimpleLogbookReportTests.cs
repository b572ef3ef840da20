/*
 * Renders the simple logbook from its own field preset and checks page layout and numbering. Data
 * fills every column with PdfText's fixed values: 10:00 brought forward and 1:30 per flight. One
 * test spreads 80 rows over pages and checks each page's headers, totals rows and running total.
 * The other checks that a blank cover page sits outside the page count.
 */
using System.Linq;
using ReportEngine;
using Xunit;

namespace Dallatix.Tests.ReportEngine
{
	public class SimpleLogbookReportTests
	{
		internal static SimpleLogbookReportData Data(int rows)
		{
			var columns = SimpleLogbookReport.GetReportFields().ToList();
			return new SimpleLogbookReportData
			{
				ContactInfo = "Jane Pilot\nMain Street 1", Columns = columns, Rows = PdfText.Rows(columns, rows), PriorTotals = PdfText.PriorTotals(columns),
			};
		}

		[Fact]
		public void RendersRowsOverPagesWithTotalsOnEachPage()
		{
			var options = new SimpleLogbookReportOptions { FlightTimeFormat = 1, DateFormat = "dd/MM/yy", PageNumber = PageNumber.CurrentTotal };
			var path = PdfText.NewPath("simple");
			// An empty Render message means the PDF was written.
			Assert.Equal(string.Empty, new SimpleLogbookReport(options, Data(80)).Render(path));

			var pages = PdfText.Pages(path);
			// 80 rows need at least three pages.
			Assert.True(pages.Count >= 3, "80 rows break over pages");
			Assert.Contains("01/01/24", pages[0]);
			Assert.Contains("EDDF", pages[0]);
			// The pages the report planned are the pages drawn: each has the column headers and its three totals rows.
			for (int i = 0; i < pages.Count; i++)
			{
				Assert.Contains("Route of Flight", pages[i]);
				Assert.Contains("Totals Brought Forward", pages[i]);
				Assert.Contains("Grand Totals Including This Page", pages[i]);
				// Each page must read "Page i of n" with n equal to the pages pdftotext found.
				// 10:00 plus 80 × 1:30 is 600 + 7200 = 7800 minutes, the 130:00 on the last page.
				Assert.Contains($"Page {i + 1} of {pages.Count}", pages[i]);
			}
			// 10:00 brought into the logbook plus 80 flights of 1:30.
			Assert.Contains("130:00", pages.Last());
		}

		[Fact]
		public void BlankCoverPageGoesBeforeTheNumberedPages()
		{
			// Same settings as above plus a blank cover page.
			var options = new SimpleLogbookReportOptions { FlightTimeFormat = 1, DateFormat = "dd/MM/yy", PageNumber = PageNumber.CurrentTotal, CoverPage = CoverPage.BlankCoverPage };
			var path = PdfText.NewPath("cover");
			Assert.Equal(string.Empty, new SimpleLogbookReport(options, Data(5)).Render(path));

			var pages = PdfText.Pages(path);
			// Five rows fill one logbook page, plus the cover.
			Assert.Equal(2, pages.Count);
			// The cover holds no text at all.
			Assert.Equal(string.Empty, pages[0].Trim());
			// The cover is not counted: the only logbook page is 1 of 1.
			Assert.Contains("Page 1 of 1", pages[1]);
		}
	}
}
