/*
 * Lays out a career summary report as a flow document of one page. The page gets an optional
 * header with contact details and a logo, then a line stating the report's date range.
 * GeneratePages creates the page and calls AddHeader and AddDateRange, which both write into the
 * shared currentPage field. pageNumber starts at 0 and grows with each page created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    public class CareerSummaryReport : FlowReport
    {
        private readonly CareerSummaryReportOptions reportOptions;
        private readonly CareerSummaryReportData reportData;
        /// <summary>
        /// Height of the header: the taller of the contact text and the logo plus 2, or 0 when
        /// there is neither.
        /// </summary>
        private double pageHeaderHeight;

        /// <summary>
        /// Next page number to hand out; it is not reset between GeneratePages calls, so a second
        /// call starts at 1.
        /// </summary>
        private int pageNumber;
        private List<FlowPage> allPages;
        /// <summary>
        /// Page being filled, which AddHeader and AddDateRange both write into, so it must be set
        /// before either runs.
        /// </summary>
        private FlowPage currentPage;

        public CareerSummaryReport(CareerSummaryReportOptions reportOptions, CareerSummaryReportData reportData) : base(reportOptions, reportData)
        {
            this.reportData = reportData;
            this.reportOptions = reportOptions;

            pageNumber = 0;
        }

        internal override IEnumerable<FlowPage> GeneratePages()
        {
            allPages = new List<FlowPage>();

            // create first page
            currentPage = new FlowPage()
            {
                PageDescriptor = new PageDescriptor()
                {
                    PageNumber = pageNumber++,
                }
            };

            // The header is added first; it sets pageHeaderHeight and takes its margins from the
            // page's odd or even flag.
            AddHeader();
            AddDateRange();

            // add to list
            allPages.Add(currentPage);

            return allPages;
        }

        private void AddHeader()
        {
            // define page header layout
            string ContactInfo = string.Empty;
            // Picks the header text and measures it: a single-line measure for the name, a
            // multiline measure for the setup text because it can span lines; any other choice
            // gives no text and a height of 0.
            switch (this.reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = PdfTextEngine.MeasureString(this.reportData.ContactName, regularFont).Height;
                    ContactInfo = this.reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = StringExtensions.MeasureMultiline(this.reportData.ContactInfo, regularFont).Height;
                    ContactInfo = this.reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    ContactInfo = string.Empty;
                    break;
            }
            if (IsLogoAvailable())
            {
                // Example: contact text 12 high and a logo 30 high give a header height of 30 + 2
                // = 32.
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + 2   /* to make logo be away from other texts*/;
            }

            // A height of zero skips the header, leaving currentPage.Header unset.
            if (pageHeaderHeight != 0)
            {
                PdfFlowDocumentHeader header = new PdfFlowDocumentHeader();

                // set top and bottom header's margins
                Margin headerMargins = reportOptions.GetPageMargin(currentPage.PageDescriptor.IsOddPage);
                // Only the top margin is taken, chosen by whether the page is odd.
                header.TopMargin = headerMargins.Top.DtpPoints;

                var logoImage = GetLogoImage();
                // Without a logo image, the contact text becomes a single text block in the
                // regular font.
                if (logoImage == null)
                {
                    // create name formatted text block
                    PdfFormattedContent headerContent = new PdfFormattedContent(ContactInfo);
                    (headerContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;
                    PdfFlowTextContent headerTextContent = new PdfFlowTextContent(headerContent);
                    header.Content.Add(headerTextContent);
                }
                else
                {
                    // logo on first column, contact info on second
                    PdfFlowTableContent headerTableContent = new PdfFlowTableContent(2);
                    // Cell 0 holds the logo scaled to logoHeight; cell 1 holds the contact text,
                    // multiline and aligned to the far side.
                    PdfFlowTableRow row1 = headerTableContent.Rows.AddRowWithCells(logoImage, ContactInfo);
                    (row1.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
                    (row1.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                    (row1.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
                    row1.Cells[1].HorizontalAlign = Xfinium.Pdf.Graphics.PdfGraphicAlign.Far;
                    header.Content.Add(headerTableContent);
                }

                // add to page
                currentPage.Header = header;
            }
        }

        private void AddDateRange()
        {
            // create formatted text block
            PdfFormattedContent headerContent = new PdfFormattedContent();
            // The label is bold while the dates that follow use the regular font.
            PdfFormattedTextBlock formattedTextBlock1 = new PdfFormattedTextBlock("Date range: ");
            formattedTextBlock1.Font = boldFont;
            PdfFormattedParagraph paragraph = new PdfFormattedParagraph();
            paragraph.Blocks.Add(formattedTextBlock1);
            // Dates use the full month name, a two-digit day and a four-digit year, formatted with
            // the current culture.
            paragraph.Blocks.Add(new PdfFormattedTextBlock(
                $"from {reportOptions.DateRange.From.ToString("MMMM dd, yyyy")} to {reportOptions.DateRange.To.ToString("MMMM dd, yyyy")}",
                regularFont));
            // add to paragraph
            headerContent.Paragraphs.Add(paragraph);

            // attach formatted text to flow text content
            PdfFlowTextContent headerTextContent = new PdfFlowTextContent(headerContent);

            // add to document page
            currentPage.Content.Add(headerTextContent);
        }
    }
}
