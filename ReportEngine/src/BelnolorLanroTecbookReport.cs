/*
 * Lays out a pilot logbook as PDF flow pages, splitting the columns into side-by-side slices by
 * measured width and the rows into pages by measured height. GeneratePages runs the steps in a
 * fixed order. CalculateColumnsOnPage packs columns into slices. CalculateMinHeaderRowHeight sets
 * the captionHeight and sectionHeight fields that AddReportTableHeader later reads.
 * CalculateRowsOnPage measures rows against the full header and appends three totals rows to each
 * row page. GenerateSinglePage then renders each row page once per column slice, with
 * brought-forward totals in the table header and page and carried-forward totals below the data,
 * and all cell text goes through GetFormattedCellContent, whose month format depends on the
 * prevYear field left by the month value it formatted before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;
using ReportEngine.Helpers;
using Vici.Core;

namespace ReportEngine
{
    /// <summary>
    /// Builds on FlowReport, which supplies regularFont and boldFont, the logo and signature
    /// helpers, GetAvailableWidth, SetColumnsWidth and CalculateTotal. Every column-indexed array
    /// used here (allColumns, each row's Values, PriorTotals) is read by position, so index i means
    /// the same field in all of them.
    /// </summary>
    public class BelnolorLanroTecbookReport : FlowReport
    {

        #region Values

        /// <summary>
        /// Supplies the layout measures (margins, border width, minimum row height, font size), the
        /// contact and signature switches, and the formatting choices read throughout the class.
        /// </summary>
        protected readonly BelnolorPilotReportOptions reportOptions;
        /// <summary>
        /// Supplies Columns, Rows, PriorTotals, the contact text and the per-flight signature map
        /// looked up by FlightId.
        /// </summary>
        protected readonly BelnolorReportData reportData;
        /// <summary>
        /// Snapshot of reportData.Columns taken once in the constructor; its order defines column
        /// positions for widths, values and totals everywhere below.
        /// </summary>
        protected readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// Snapshot of reportData.Rows. CalculateColumnsOnPage reads it to size columns, and
        /// CalculateRowsOnPage reads it to split rows into pages.
        /// </summary>
        protected readonly LogbookRowConfiguration[] allRows;
        /// <summary>
        /// Recomputed by every GenerateSinglePage call from the contact setting and the logo; zero
        /// means the page gets no header at all.
        /// </summary>
        protected double pageHeaderHeight;
        /// <summary>
        /// Minimum height of the caption header row. GeneratePages sets it from
        /// CalculateMinHeaderRowHeight before any table header is built, and AddReportTableHeader
        /// reads it, so building a header earlier would use zero.
        /// </summary>
        protected double captionHeight;
        /// <summary>
        /// Minimum height of the section header row, set and read alongside captionHeight.
        /// </summary>
        protected double sectionHeight;
        protected int indexNumber;

        /// <summary>
        /// Dark fill for highlighted caption and totals cells and for the grand total label, used
        /// with whiteBrush text.
        /// </summary>
        private PdfBrush darkBrush;
        private PdfBrush whiteBrush;
        /// <summary>
        /// Light fill for alternate data rows and for most brought-forward totals cells.
        /// </summary>
        private PdfBrush grayBrush;

        /// <summary>
        /// Compared as-is in some places and against upper-cased field names in others, so it has
        /// to stay upper case to match in both.
        /// </summary>
        protected readonly string remarksFieldName = "ETCTEXT";
        /// <summary>
        /// Read only when filling the brought-forward totals row. The caption header row consults
        /// reportOptions.DarkCaptionFieldNames instead, so the two sets decide shading
        /// independently.
        /// </summary>
        private HashSet<string> DarkCaptionFieldNames = new HashSet<string>() { "FLIGHTMONTH", "FLIGHTDAY", "ACTYPE", "ACREG", "NAMEOFPIC", "NAMEOFSIC", "DEPARTUREAIRPORT", "ARRIVALAIRPORT", "VIA" };
        /// <summary>
        /// Cells of this column are switched to single-line in GenerateSinglePage so the time text
        /// is not wrapped.
        /// </summary>
        protected readonly string departureArrivalTimeFieldName = "DEPARTUREARRIVALTIME";

        /// <summary>
        /// Year of the last month value formatted by this instance. It starts at 0, so the first
        /// month formatted always gets the year suffix.
        /// </summary>
        private int prevYear;
        /// <summary>
        /// Year of the month value being formatted, copied into prevYear once the text is built.
        /// </summary>
        private int currYear;

        /// <summary>
        /// Backing store for FlightTimeFieldNames, filled on first access and shared by all
        /// instances.
        /// </summary>
        private static HashSet<string> flightTimeFieldNames;

        #endregion


        #region Constructors

        /// <summary>
        /// Stores the typed options and data, creates the three brushes, and freezes the column and
        /// row lists into arrays so later indexing is stable.
        /// </summary>
        public BelnolorLanroTecbookReport(BelnolorPilotReportOptions reportOptions, BelnolorReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            darkBrush = new PdfBrush(new PdfRgbColor(79, 74, 73));
            whiteBrush = new PdfBrush(PdfRgbColor.White);
            grayBrush = new PdfBrush(new PdfRgbColor(215, 215, 215));

            // ToArray reads each enumeration once; every later method indexes these arrays rather
            // than re-enumerating reportData.
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();
        }

        #endregion


        #region Overriden Members

        /// <summary>
        /// Takes the base available height and subtracts one caption line: the first column's
        /// caption measured in the bold font plus the header's top and bottom inner margins. For
        /// example, 500 pt less a 10 pt caption and 2 + 2 pt margins leaves 486 pt. allColumns must
        /// not be empty, since First throws on an empty sequence.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            double baseHeight = base.GetAvailableHeight();

            Margin margin = reportOptions.HeaderInnerMargin;
            // This local shadows the captionHeight field, which stays unchanged here.
            double captionHeight = PdfTextEngine.MeasureString(allColumns.First().Caption, boldFont).Height + margin.Top.DtpPoints + margin.Bottom.DtpPoints;

            return (baseHeight - captionHeight);
        }

        /// <summary>
        /// Produces the final pages ordered row page by row page, with each row page expanded into
        /// one page per column slice. The three Calculate calls must run in this order, because the
        /// row split measures a header whose minimum heights come from the second call.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            var columnsOnPageMap = CalculateColumnsOnPage();

            var pageHeights = CalculateMinHeaderRowHeight(columnsOnPageMap);
            captionHeight = pageHeights.Item1;
            sectionHeight = pageHeights.Item2;

            var pageRowsMap = CalculateRowsOnPage(columnsOnPageMap);

            var pages = new List<FlowPage>();
            // Flips after every generated page, across row pages too, so the first page is not odd
            // and the parity alternates. With two column slices the pages go even, odd, even, odd;
            // GenerateSinglePage passes this to GetPageMargin.
            var isOdd = false;
            foreach (var item in pageRowsMap)
            {
                // Despite the names, skipRows and takeRows count column values. Each slice takes
                // as many values from every row as it has columns, starting after those of earlier
                // slices: slices of 10 and 12 columns read values 0–9, then 10–21.
                int skipRows = 0;
                int takeRows = 0;
                var tempPages = new List<FlowPage>();
                foreach (var item2 in columnsOnPageMap)
                {
                    var descriptor = new LogbookViewPageDescriptor()
                    {
                        PageNumber = item.Key,
                    };

                    takeRows = item2.Value.Count();
                    descriptor.Columns = item2.Value.ToArray();
                    // The projection is deferred. GenerateSinglePage runs it with ToArray before
                    // skipRows advances below, so each slice sees its own offset. Totals rows are
                    // sliced the same way because their Values arrays also span all columns.
                    descriptor.Rows = from r in item.Value
                                      select new RenderRow()
                                      {
                                          Height = r.Height,
                                          Type = r.Type,
                                          FlightId = r.FlightId,
                                          Values = r.Values.Skip(skipRows).Take(takeRows),
                                          Data = r.Data,
                                      };
                    // PageIndex is the slice number; only slice 0 gets the contact block, the
                    // totals label block and the trimmed totals rows.
                    descriptor.PageIndex = item2.Key;
                    descriptor.IsOddPage = isOdd;

                    var page = GenerateSinglePage(descriptor);
                    tempPages.Add(page);
                    skipRows = skipRows + takeRows;

                    isOdd = !isOdd;
                }

                pages.AddRange(tempPages);
            }

            return pages;
        }

        /// <summary>
        /// Creates an empty table with the given column count, the configured border and minimum
        /// row height, and a default string cell that rows added as text inherit: regular font,
        /// cell inner margins, multiline, no forced wrapping of long words. The cast assumes the
        /// default cell is a string cell.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints,
            };

            var stringCell = table.DefaultCell as PdfFlowTableStringCell;
            stringCell.Font = regularFont;
            stringCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            stringCell.Multiline = true;
            stringCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Builds one FlowPage for a row page and column slice. It adds an optional header with
        /// contact text and logo, then a table whose header shows brought-forward totals and whose
        /// body holds the data rows followed by the page and carried-forward totals.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var page = new FlowPage()
            {
                PageDescriptor = pageDescriptor
            };

            string contactInfo;
            // The contact setting decides both the header text and its height: one measured line
            // for Name, a multiline measurement for FromSetup, and nothing otherwise.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    contactInfo = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = StringExtensions.MeasureMultiline(reportData.ContactInfo, regularFont).Height;
                    contactInfo = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    contactInfo = string.Empty;
                    break;
            }
            // With a logo, the header is as tall as the taller of text and logo, plus the bottom
            // margin; text of 24 pt and a 40 pt logo with a 6 pt margin give 46 pt. Without a logo
            // the margin is not added here.
            if (IsLogoAvailable())
            {
                pageHeaderHeight = Math.Max(pageHeaderHeight, this.logoHeight) + headerBottomMargin;
            }
            // A height of zero, meaning no contact text and no logo, leaves the page without a
            // header.
            if (pageHeaderHeight != 0)
            {
                PdfFlowDocumentHeader header = new PdfFlowDocumentHeader();

                // Only the first column slice shows the contact block. Later slices get an empty
                // header whose top margin grows by pageHeaderHeight instead, so their content is
                // pushed down by that amount too.
                if (pageDescriptor.PageIndex == 0)
                {
                    Margin pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargin.Top.DtpPoints;

                    // A null image means contact text only; otherwise the logo and the
                    // right-aligned contact text share a two-column table.
                    PdfImage logoImage = GetLogoImage();
                    if (logoImage == null)
                    {
                        //Contact info only
                        PdfFormattedContent headerContent = new PdfFormattedContent(contactInfo);
                        (headerContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;

                        // The text is wrapped as flow content so it can carry the bottom margin
                        // that separates it from the table.
                        PdfFlowTextContent contactTextContent = new PdfFlowTextContent(headerContent);
                        contactTextContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

                        header.Content.Add(contactTextContent);
                    }
                    else
                    {
                        //Logo image and Contact info
                        PdfFlowTableContent contactTable = new PdfFlowTableContent(2);
                        contactTable.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

                        // The logo cell is forced to the configured logo height, and the contact
                        // cell is made multiline so longer contact text can span several lines.
                        var row = contactTable.Rows.AddRowWithCells(logoImage, contactInfo);
                        ((PdfFlowTableImageCell)row.Cells[0]).ImageHeight = this.logoHeight;
                        var infoCell = (PdfFlowTableStringCell)row.Cells[1];
                        infoCell.Multiline = true;
                        infoCell.Font = regularFont;
                        infoCell.HorizontalAlign = PdfGraphicAlign.Right;

                        header.Content.Add(contactTable);
                    }
                }
                else
                {
                    Margin pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargin.Top.DtpPoints + this.pageHeaderHeight;
                }

                page.Header = header;
            }


            // Rows is materialised here, which runs the deferred slice projection from
            // GeneratePages.
            var columns = pageDescriptor.Columns.ToArray();
            var rows = pageDescriptor.Rows.ToArray();
            var reportTable = CreateReportTable(columns.Count());

            //Format cells of ForwardTotals
            var forwardTotalsData = rows.Where(r => r.Type == RowType.TotalsPriorThisPage).FirstOrDefault().Values;
            var formatteForwardTotals = GetFormattedCells(forwardTotalsData, columns);

            // The header is built from this slice's columns only, so each slice repeats the
            // section and caption headings of its own columns.
            AddReportTableHeader(reportTable, columns, formatteForwardTotals, pageDescriptor.PageIndex);

            //Setup Column Width
            for (int colIndex = 0; colIndex < reportTable.Columns.Count; colIndex++)
            {
                var col = reportTable.Columns[colIndex];
                var cInfo = columns.ElementAt(colIndex);
                col.VerticalAlign = PdfGraphicAlign.Middle;
                // The remarks column is left-aligned; every other column is centred.
                if (cInfo.Configuration.FieldName == this.remarksFieldName)
                {
                    col.HorizontalAlign = PdfGraphicAlign.Left;
                }
                else
                {
                    col.HorizontalAlign = PdfGraphicAlign.Center;
                }
                // Widths come from CalculateColumnsOnPage and are absolute points, which keeps
                // each column the same width on every row page.
                col.Width = cInfo.Width;
                col.WidthIsRelativeToTable = false;
            }

            // This is -1 when the slice has no FLIGHTMONTH column, which turns off the year lookup
            // below.
            var yearColumnIndex = GetColumnIndex(columns, "FLIGHTMONTH");
            DateTime? yearActivated = null;

            for (var rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                RenderRow row = rows[rowIndex];
                // The year comes from the first row on the page whose month value is not null,
                // checked before totals rows are skipped; later rows do not change it.
                if (yearColumnIndex >= 0 && !yearActivated.HasValue)
                {
                    var yearValue = row.Values.ElementAt(yearColumnIndex);
                    yearActivated = yearValue == null ? null : ObjectConverter.Convert<DateTime?>(yearValue);
                }

                // Brought-forward totals are already in the header, so this row adds nothing to
                // the body.
                if (row.Type == RowType.TotalsPriorThisPage)
                {
                    continue;
                }

                // Totals rows are formatted by position through each column's type too, so a time
                // total prints like a time value.
                string[] formattedRow = GetFormattedCells(row.Values, columns);
                var totalsshift = 0;
                // On the first slice, the page-totals row keeps one extra leading cell, which
                // becomes the label block spanning the non-totals columns.
                if (row.Type == RowType.TotalsThisPage)
                {
                    totalsshift = 1;
                }

                var totalsColStart = 0;
                // On the first slice, the leading columns without totals are dropped from totals
                // rows. With 10 such columns out of 40, the page-totals row skips 9 values and
                // keeps 31 cells, the first spanning the 10 columns. The carried-forward row skips
                // 10 values and keeps 30 cells for columns 10–39, and the label block, spanning
                // two rows, covers its first 10 columns. Other slices keep full rows.
                if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    totalsColStart = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    formattedRow = formattedRow
                        .Skip(totalsColStart - totalsshift)
                        .ToArray();
                }

                // MinHeight is the row's height measured across all columns, so the same row has
                // the same height on every slice and rows line up across pages.
                var pfHdrRow = reportTable.Rows.AddRowWithCells(formattedRow);
                pfHdrRow.MinHeight = row.Height;

                for (var cellIndex = 0; cellIndex < pfHdrRow.Cells.Count; cellIndex++)
                {
                    var cell = pfHdrRow.Cells[cellIndex];
                    var stringCell = cell as PdfFlowTableStringCell;
                    

                    // Field names are upper-cased before comparison, and each cell is paired with
                    // the column at the same position.
                    var fieldName = columns[cellIndex].Configuration.FieldName.ToUpperInvariant();

                    if (fieldName == departureArrivalTimeFieldName)
                    {
                        stringCell.ForceLongWordsWrap = false;
                        stringCell.Multiline = false;
                    }

                    // When flight signatures are on and the flight has a stored signature path,
                    // the remarks text cell is replaced by a cell that combines that signature
                    // image with the cell's text, sized by FlightSignatureSize. AddRowWithCells
                    // makes the same swap while measuring, so the heights agree.
                    if (fieldName == remarksFieldName && reportOptions.DisplayFlightSignature)
                    {
                        if (reportData.SignaturesContainer.ContainsKey(row.FlightId))
                        {
                            var signaturePath = reportData.SignaturesContainer[row.FlightId];
                            var faultICell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize
                                , reportOptions.CellInnerMargin, signaturePath, stringCell.Content);

                            pfHdrRow.Cells[cellIndex] = faultICell;
                        }
                    }

                    // For totals rows, the cell position is mapped back to its column: unchanged
                    // when no columns were dropped, otherwise shifted by the dropped count less
                    // the extra kept cell. With 10 dropped columns, page-totals cell 1 and
                    // carried-forward cell 0 both map to column 10. Positions outside the slice
                    // are ignored.
                    if (IsTotalsRow(row.Type))
                    {
                        var currentColumnIndex = totalsColStart == 0 ? cellIndex : (cellIndex + totalsColStart) - totalsshift;
                        if (currentColumnIndex >= 0 && currentColumnIndex < columns.Length)
                        {
                            var currentColumn = columns[currentColumnIndex];

                            // Totals cells get an explicit border pen of the configured width on
                            // every side.
                            cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));
                            // Only cell 0 of the page-totals row on the first slice is replaced by
                            // the label block, and only when it sits over a column without totals.
                            // RowSpan 2 lets the block also cover the leading cells of the
                            // carried-forward row that follows.
                            if (pageDescriptor.PageIndex == 0 && cellIndex == 0 && !currentColumn.Configuration.HasTotals && row.Type == RowType.TotalsThisPage)
                            {
                                //Add cell content
                                var pfHdrButtonCountCell = new PdfFlowTableCompositeCell()
                                {
                                    RowSpan = 2,
                                    ColSpan = (uint)totalsColStart,
                                    VerticalAlign = PdfGraphicAlign.Top
                                };
                                // row.Data holds the grand total of the carried-forward flight
                                // times computed in CalculateRowsOnPage.
                                pfHdrButtonCountCell.Content.Add(GetTotalsCellContent(Convert.ToDouble(row.Data)));
                                pfHdrRow.Cells[cellIndex] = pfHdrButtonCountCell;
                            }
                        }
                    }
                }

                // Stripes alternate data rows within the page. rowIndex restarts at 0 on each
                // page, so the first data row is never shaded.
                if (rowIndex % 2 != 0 && row.Type == RowType.Data)
                {
                    pfHdrRow.Background = grayBrush;
                }
            }

            // Writes the year into the first header row at the month column's position. That row
            // holds one cell per section or unsectioned column, so the cell index equals the
            // column index only while no earlier heading spans several columns; with FLIGHTMONTH
            // first, this is the YEAR section cell.
            if (yearActivated.HasValue)
            {
                PdfFlowTableStringCell yearCell = reportTable.HeaderRows[0].Cells[yearColumnIndex] as PdfFlowTableStringCell;
                yearCell.Content = string.Format("YEAR\n\n{0}", yearActivated.Value.Year);
            }

            page.Content.Add(reportTable);

            return page;
        }

        /// <summary>
        /// Builds the label block for the first slice's totals rows: a fixed 250 pt signature
        /// column, a middle column with relative width 0, and a fixed 200 pt caption column. The
        /// first row holds the signature area spanning both rows, the dark GRAND TOTAL label and
        /// the page-totals caption. The second row adds only the hours and minutes of grandTotals
        /// and the carried-forward caption, because the signature cell already fills its first
        /// column.
        /// </summary>
        private PdfFlowTableContent GetTotalsCellContent(double grandTotals)
        {
            PdfFlowTableContent totalsCellTable = new PdfFlowTableContent(3)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
            };
            totalsCellTable.Columns[0].Width = 250;
            totalsCellTable.Columns[0].WidthIsRelativeToTable = false;

            totalsCellTable.Columns[1].Width = 0;
            totalsCellTable.Columns[1].WidthIsRelativeToTable = true;

            totalsCellTable.Columns[2].Width = 200;
            totalsCellTable.Columns[2].WidthIsRelativeToTable = false;


            PdfFlowTableRow newRow = totalsCellTable.Rows.Add();
            var signatureCell = new PdfFlowTableCompositeCell()
            {
                RowSpan = 2,
            };
            signatureCell.Content.Add(GetPilotSignatureContent());
            newRow.Cells.Add(signatureCell);

            var tempCell = new PdfFlowTableStringCell();
            tempCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            tempCell.Font = regularFont;
            tempCell.Color = whiteBrush;
            tempCell.Background = darkBrush;
            tempCell.VerticalAlign = PdfGraphicAlign.Middle;
            tempCell.Content = "GRAND TOTAL (COLUMNS 1 - 12)";
            newRow.Cells.Add(tempCell);

            tempCell = new PdfFlowTableStringCell();
            tempCell.Font = regularFont;
            tempCell.VerticalAlign = PdfGraphicAlign.Middle;
            tempCell.HorizontalAlign = PdfGraphicAlign.Right;
            tempCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            tempCell.Content = GetTotalsCaption(RowType.TotalsThisPage);
            newRow.Cells.Add(tempCell);



            newRow = totalsCellTable.Rows.Add();
            tempCell = new PdfFlowTableStringCell();
            tempCell.Font = regularFont;
            tempCell.VerticalAlign = PdfGraphicAlign.Middle;
            tempCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            // FlightTimeHelper splits grandTotals into hours and minutes. The figure is summed
            // from carried-forward totals, so it grows from page to page as a running total.
            tempCell.Content = "HOURS " + FlightTimeHelper.ToHoursString(grandTotals) + " MINS " + FlightTimeHelper.ToMinutesString(grandTotals);
            newRow.Cells.Add(tempCell);

            tempCell = new PdfFlowTableStringCell();
            tempCell.Font = regularFont;
            tempCell.VerticalAlign = PdfGraphicAlign.Middle;
            tempCell.HorizontalAlign = PdfGraphicAlign.Right;
            tempCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            tempCell.Content = GetTotalsCaption(RowType.TotalsIncludingThisPage);
            newRow.Cells.Add(tempCell);

            return totalsCellTable;
        }

        /// <summary>
        /// Builds the pilot signature area from two caption paragraphs indented 4 pt, the second
        /// spaced by the font size. Without a signature path it returns the text alone with 4 pt
        /// inner margins; with one, it returns a two-column table of text and signature image.
        /// </summary>
        private PdfFlowContent GetPilotSignatureContent()
        {
            bool hasSignature = !String.IsNullOrWhiteSpace(reportOptions.SignaturePath);
            PdfFormattedContent signatureText = new PdfFormattedContent();
            PdfFormattedParagraph caption1Paragraph = new PdfFormattedParagraph() { LeftIndentation = 4, HorizontalAlign = PdfStringHorizontalAlign.Left };
            caption1Paragraph.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption1, regularFont));
            signatureText.Paragraphs.Add(caption1Paragraph);

            PdfFormattedParagraph caption2Paragraph = new PdfFormattedParagraph() { LeftIndentation = 4, HorizontalAlign = PdfStringHorizontalAlign.Left, SpacingBefore = reportOptions.FontSize };
            caption2Paragraph.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption2, regularFont));
            signatureText.Paragraphs.Add(caption2Paragraph);

            if (hasSignature)
            {
                PdfFlowTableContent signatures = new PdfFlowTableContent(2);

                signatures.Columns[0].Width = 0;
                signatures.Columns[0].WidthIsRelativeToTable = true;

                signatures.Columns[1].Width = reportOptions.SignatureSize.Width.DtpPoints;
                signatures.Columns[1].WidthIsRelativeToTable = false;

                PdfFlowTableRow row = signatures.Rows.Add();

                PdfFlowTableCompositeCell textCell = new PdfFlowTableCompositeCell();
                textCell.Content.Add(new PdfFlowTextContent(signatureText));
                textCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
                row.Cells.Add(textCell);

                // This is measured after only the text cell is added, so it is the text's height.
                // The image is limited to that height or the configured signature height,
                // whichever is smaller: text of 30 pt and a configured 40 pt give 30 pt.
                double textHeight = signatures.GetContentHeight(int.MaxValue);
                PdfFlowTableImageCell signatureCell = new PdfFlowTableImageCell(GetSignatureImage(reportOptions.SignaturePath));
                signatureCell.ImageHeight = Math.Min(textHeight, reportOptions.SignatureSize.Height.DtpPoints);
                signatureCell.ImageWidth = reportOptions.SignatureSize.Width.DtpPoints;
                signatureCell.InnerMargins = new PdfFlowContentMargins(2);
                signatureCell.HorizontalAlign = PdfGraphicAlign.Left;
                signatureCell.VerticalAlign = PdfGraphicAlign.Bottom;
                row.Cells.Add(signatureCell);

                return signatures;
            }
            else
            {
                PdfFlowTextContent signatures = new PdfFlowTextContent(signatureText);
                signatures.InnerMargins = new PdfFlowContentMargins(4);
                return signatures;
            }
        }

        /// <summary>
        /// Finds a column case-insensitively by upper-casing both sides, and the first match wins.
        /// When nothing matches, FirstOrDefault yields null and IndexOf returns -1, which callers
        /// treat as absent.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            var column = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);
            return columns.ToList().IndexOf(column);
        }

        /// <summary>
        /// Adds four header rows: section headings, subsection headings, column captions and
        /// brought-forward totals. Columns without a section get one caption cell spanning the
        /// first three rows and are skipped in the later heading rows. Adjacent columns that share
        /// a section or subsection merge into one cell by raising its ColSpan. Merging always
        /// extends the last cell created, so columns of one section must sit next to each other.
        /// Called without totals, as when CalculateRowsOnPage measures the header, the totals row
        /// shows empty cells.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns
            , IEnumerable<string> formattedForwardTotals = null, int pageIndex = -1)
        {
            if (formattedForwardTotals == null)
            {
                // Defaults to one empty string per column, so the totals row can be indexed the
                // same way.
                formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty);
            }

            HashSet<string> sections = new HashSet<string>();
            PdfFlowTableStringCell currentSectionHeaderCell = null;
            PdfFlowTableRow sectionHeaderRow = table.HeaderRows.Add();

            foreach (var renderColumn in columns)
            {
                var column = renderColumn.Configuration;
                if (string.IsNullOrWhiteSpace(column.Section))
                {
                    sectionHeaderRow.Cells.Add(new PdfFlowTableStringCell(column.Caption) { RowSpan = 3 });
                    continue;
                }

                if (sections.Contains(column.Section))
                {
                    currentSectionHeaderCell.ColSpan = currentSectionHeaderCell.ColSpan + 1;
                }
                else
                {
                    currentSectionHeaderCell = new PdfFlowTableStringCell(column.Section);
                    sectionHeaderRow.Cells.Add(currentSectionHeaderCell);
                    // A section without subsections spans the subsection row too, so the second
                    // loop adds nothing for it.
                    if (string.IsNullOrWhiteSpace(column.SubSection))
                    {
                        currentSectionHeaderCell.RowSpan = 2;
                    }
                    sections.Add(column.Section);
                }
            }


            sections = new HashSet<string>();
            PdfFlowTableRow subsectionHeaderRow = table.HeaderRows.Add();

            foreach (var renderColumn in columns)
            {
                var column = renderColumn.Configuration;

                if (string.IsNullOrWhiteSpace(column.SubSection))
                {
                    continue;
                }

                // Subsections are keyed by section plus subsection, so DAY under SINGLE ENGINE and
                // DAY under MULTI-ENGINE become separate cells.
                if (sections.Contains(column.Section + column.SubSection))
                {
                    currentSectionHeaderCell.ColSpan = currentSectionHeaderCell.ColSpan + 1;
                }
                else
                {
                    currentSectionHeaderCell = new PdfFlowTableStringCell(column.SubSection);
                    subsectionHeaderRow.Cells.Add(currentSectionHeaderCell);
                    sections.Add(column.Section + column.SubSection);
                }
            }

            PdfFlowTableRow captionHeaderRow = table.HeaderRows.Add();
            foreach (var renderColumn in columns)
            {
                var column = renderColumn.Configuration;
                if (string.IsNullOrWhiteSpace(column.Section))
                {
                    continue;
                }

                var cell = new PdfFlowTableStringCell(column.Caption);
                if (reportOptions.DarkCaptionFieldNames.Contains(column.FieldName))
                {
                    cell.Background = darkBrush;
                    cell.Color = whiteBrush;
                }
                captionHeaderRow.Cells.Add(cell);
            }

            PdfFlowTableRow totalsHeaderRow = table.HeaderRows.Add();
            // Adds one cell per column in column order, so formattedForwardTotals needs at least
            // one entry per column; entries for columns without totals are not shown.
            for (int index = 0; index < columns.Count(); index++)
            {
                var column = columns.ElementAt(index);

                var cell = new PdfFlowTableStringCell
                {
                    Font = regularFont,
                    Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints)),
                    HorizontalAlign = PdfGraphicAlign.Center,
                };

                // Totals columns show the formatted brought-forward value, the remarks column
                // shows the brought-forward caption right-aligned, and the rest stay empty.
                if (column.Configuration.HasTotals)
                {
                    cell.Content = formattedForwardTotals.ElementAt(index);
                }
                else if (column.Configuration.FieldName == this.remarksFieldName)
                {
                    cell.HorizontalAlign = PdfGraphicAlign.Right;
                    cell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
                    cell.Content = GetTotalsCaption(RowType.TotalsPriorThisPage);
                }

                // Fields in DarkCaptionFieldNames get the dark fill, the remarks cell stays
                // unfilled, and all others are gray.
                if (DarkCaptionFieldNames.Contains(column.Configuration.FieldName))
                {
                    cell.Background = darkBrush;
                }
                else if (column.Configuration.FieldName != this.remarksFieldName)
                {
                    cell.Background = grayBrush;
                }

                totalsHeaderRow.Cells.Add(cell);
            }

            totalsHeaderRow.MinHeight = this.reportOptions.MinRowHeight.DtpPoints;

            // Section and caption rows take the minimums measured in CalculateMinHeaderRowHeight
            // across all slices, so header heights match on every page. The subsection row gets
            // one font-size line plus the vertical header margins: 8 + 2 + 2 = 12 pt.
            sectionHeaderRow.MinHeight = this.sectionHeight;
            captionHeaderRow.MinHeight = this.captionHeight;

            double totalsHeight = this.reportOptions.FontSize
                + this.reportOptions.HeaderInnerMargin.Top.DtpPoints
                + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;

            subsectionHeaderRow.MinHeight = totalsHeight;

            // The totals row is not passed through the heading styling, so it keeps the font,
            // borders and alignment set above.
            this.StyleReportTableHeaderRow(sectionHeaderRow);
            this.StyleReportTableHeaderRow(subsectionHeaderRow);
            this.StyleReportTableHeaderRow(captionHeaderRow);
        }

        /// <summary>
        /// Applies common formatting to every cell in a heading row. The foreach casts each cell to
        /// a string cell, which holds for the three heading rows because AddReportTableHeader adds
        /// only string cells to them.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (PdfFlowTableStringCell headerSectionCell in headerRow.Cells)
            {
                headerSectionCell.Multiline = true;
                headerSectionCell.ForceLongWordsWrap = false;
                headerSectionCell.Font = this.regularFont;
                headerSectionCell.HorizontalAlign = PdfGraphicAlign.Center;
                headerSectionCell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        ///  Add and Measure Header
        /// </summary>
        /// <param name="columnsOnPageMap"></param>
        /// <returns></returns>
        private (double, double) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // Vertical header margins, added once to each measured height.
            var padding = this.reportOptions.HeaderInnerMargin.Top.DtpPoints
                + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;

            // Horizontal header margins, subtracted from a width to get the room the text can wrap
            // in.
            var margin = this.reportOptions.HeaderInnerMargin.Left.DtpPoints
                + this.reportOptions.HeaderInnerMargin.Right.DtpPoints;

            // Three border widths are added to both results.
            var border = this.reportOptions.BorderWidth.DtpPoints * 3;
            var minCaptionHeight = 0.0;

            // The caption height is the tallest caption across all slices, measured in bold and
            // wrapped to its column's width less the horizontal margins. A 40 pt column with 2 + 2
            // pt margins wraps its caption in 36 pt.
            foreach (var col in columnsOnPageMap.SelectMany(c => c.Value))
            {
                var maxWidth = col.Width - margin;
                var restHeight = PdfTextEngine.GetStringHeight(col.Configuration.Caption, boldFont, maxWidth);
                if (minCaptionHeight < restHeight)
                {
                    minCaptionHeight = restHeight;
                }
            }

            minCaptionHeight += padding + border;

            var sectionMinHeight = 0.0;
            // A section's width is the sum of its columns' widths within one slice, so a section
            // split across two slices is measured separately on each. The tallest section title
            // across all slices sets the section row height. For example, SINGLE ENGINE over six
            // 30 pt columns wraps in 180 − 4 = 176 pt.
            foreach (var pgData in columnsOnPageMap)
            {
                var sections = new Dictionary<string, double>();
                foreach (var sc in pgData.Value)
                {
                    var item = sc.Configuration;
                    var section = item.Section;
                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (sections.ContainsKey(section))
                        {
                            sections[section] = sections[section] + sc.Width;
                        }
                        else
                        {
                            sections.Add(section, sc.Width);
                        }
                    }
                }

                foreach (var se in sections)
                {
                    var maxWidth = se.Value - margin;
                    var restHeight = PdfTextEngine.GetStringHeight(se.Key, boldFont, maxWidth);
                    if (sectionMinHeight < restHeight)
                    {
                        sectionMinHeight = restHeight;
                    }
                }
            }

            sectionMinHeight += padding + border;

            // Returned as (caption height, section height), which GeneratePages stores in the
            // matching fields.
            return (minCaptionHeight, sectionMinHeight);
        }


        /// <summary>
        ///  Pivot columns per pate
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // Packs columns into slices greedily, in order. Each column's width is the widest of
            // three measurements: the longest caption word in bold, every row's formatted value,
            // and, for totals columns, the formatted sum of the prior total and all row values.
            // Horizontal padding is then added. Slice numbers start at 0 and are consecutive.
            var columns = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
            var currentPage = 0;
            var restWidth = 0.0;
            var availableWidth = this.GetAvailableWidth();

            for (int index = 0; index < this.allColumns.Length; index++)
            {
                var column = this.allColumns[index];
                var fieldName = column.FieldName.ToUpperInvariant();
                var columnWidth = this.GetCaptionMaxWidth(column);
                double totalsWidth = column.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(index)) : 0;

                foreach (var row in this.allRows)
                {
                    var values = row.Values.ToArray();
                    // Formatting goes through GetFormattedCellContent, which also advances
                    // prevYear for month columns.
                    string value = this.GetFormattedCellContent(values[index], column);

                    var cellWidth = PdfTextEngine.MeasureString(value, regularFont).Width;
                    if (columnWidth < cellWidth)
                    {
                        columnWidth = cellWidth;
                    }

                    if (column.HasTotals)
                    {
                        totalsWidth = totalsWidth + Convert.ToDouble(values[index]);
                    }                    
                }

                // Only a non-zero sum is formatted and measured; a column whose prior total and
                // values add up to 0 keeps the width found so far.
                if (totalsWidth != 0)
                {
                    var cellWidth = PdfTextEngine.MeasureString(this.GetFormattedCellContent(totalsWidth, column), regularFont).Width;
                    if (columnWidth < cellWidth)
                    {
                        columnWidth = cellWidth;
                    }
                }

                var paddingWidth = this.reportOptions.CellInnerMargin.Right.DtpPoints + this.reportOptions.CellInnerMargin.Left.DtpPoints;
                var margin = this.reportOptions.HeaderInnerMargin.Right.DtpPoints + this.reportOptions.HeaderInnerMargin.Left.DtpPoints;
                // The padding is the larger of the cell and header horizontal margins. Cell
                // margins of 2 + 2 and header margins of 3 + 3 add 6 pt.
                columnWidth = columnWidth + Math.Max(paddingWidth, margin);
                
                // VIA and remarks columns get fixed widths of 50 and 200 pt, overriding everything
                // measured above.
                if (fieldName == "VIA")
                {
                    columnWidth = 50;
                }

                if (fieldName == this.remarksFieldName)
                {
                    columnWidth = 200;
                }

                // A column joins the current slice while the running width stays below the
                // available width; otherwise the slice is closed and a new one starts with this
                // column. With 700 pt available and 650 pt used, a 60 pt column brings the total
                // to 710 pt and opens a new slice holding 60 pt. If the first column alone reaches
                // the width, slice 0 is left empty.
                restWidth += columnWidth;
                if (restWidth < availableWidth)
                {
                    columns.Add(new RenderColumn()
                    {
                        Width = columnWidth,
                        Configuration = column,
                    });
                }
                else
                {
                    columnsOnPageMap[currentPage] = columns;
                    columns = new List<RenderColumn>() {
                        new RenderColumn()
                        {
                            Width = columnWidth,
                            Configuration = column,
                        }
                    };
                    restWidth = columnWidth;
                    currentPage++;
                    continue;
                }
            }

            // The last open slice is stored after the loop, so the map always has at least one
            // entry, which is empty when allColumns is.
            columnsOnPageMap[currentPage] = columns.ToArray();

            return columnsOnPageMap;
        }
        
        /// <summary>
        /// Returns the bold width of the longest space-separated word in the caption, the narrowest
        /// the caption can wrap to; for "CO-PILOT STUDENT/PASS." that word is "STUDENT/PASS.". On
        /// equal lengths the later word wins. Only ordinary spaces split words, so captions padded
        /// with U+2000 characters measure as one word including that padding.
        /// </summary>
        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            var maxWord = column.Caption.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current);
            var colWidth = PdfTextEngine.MeasureString(maxWord, boldFont).Width;
            return colWidth;
        }


        /// <summary>
        /// Splits all rows into pages by measured height and appends the totals rows to each page.
        /// Heights are measured on tables holding every column at its slice width, so each row gets
        /// one height for all slices. The usable height is the available height minus the full
        /// header and three dummy rows reserved for totals.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var pageRows = new List<RenderRow>();
            var pageRowsMap = new Dictionary<int, List<RenderRow>>();
            var currentPage = 0;
            var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            var initTable = this.CreateReportTable(this.allColumns.Count());
            // The header is measured without totals, since its height is taken before any totals
            // exist; captionHeight and sectionHeight must already be set.
            this.AddReportTableHeader(initTable, columns);
            
            var availHeight = this.GetAvailableHeight();
            var headerContentHeight = initTable.GetContentHeight(int.MaxValue);

            availHeight = availHeight - headerContentHeight;

            initTable = this.CreateReportTable(this.allColumns.Count());
            var initRows = initTable.Rows;
            // The dummy row holds each column's index as text ("0", "1", …), giving one line per
            // cell. Its height is reserved three times and reused as the height of each totals
            // row.
            initRows.AddRowWithCells(this.allColumns.Select((x, i) => i.ToString()).ToArray());
            var dummyRowHeight = initTable.GetContentHeight(int.MaxValue);
            availHeight = availHeight - (dummyRowHeight * 3);

            var dataTable = this.CreateReportTable(this.allColumns.Count());
            this.SetColumnsWidth(dataTable, columns);
            var prevHeight = dataTable.GetContentHeight(int.MaxValue, true);

            // Each row is added to a running table, and its height is the growth in table height,
            // capped at the usable height. isEndOfPage is true while the table stays below the
            // usable height, which keeps the row on the page. Otherwise the page is closed, and
            // the row that crossed the limit opens the next page on a fresh table, keeping the
            // height already measured.
            for (int i = 0; i < this.allRows.Count(); i++)
            {
                var row = this.allRows[i];
                this.AddRowWithCells(dataTable, row, columns);
                var newHeight = dataTable.GetContentHeight(int.MaxValue, true);
                var rowHeight = Math.Min(newHeight - prevHeight, availHeight);
                prevHeight = newHeight;
                var isEndOfPage = newHeight < availHeight;

                var item = new RenderRow()
                {
                    Height = rowHeight,
                    Type = RowType.Data,
                    DutyPeriodId = row.DutyPeriodId,
                    FlightId = row.FlightId,
                    Values = row.Values
                };

                if (isEndOfPage)
                {
                    pageRows.Add(item);
                }
                else
                {
                    pageRowsMap[currentPage] = pageRows;
                    pageRows = new List<RenderRow>
                        {
                            item
                        };

                    currentPage++;

                    dataTable = this.CreateReportTable(this.allColumns.Count());
                    this.SetColumnsWidth(dataTable, columns);
                    this.AddRowWithCells(dataTable, row, columns);
                    prevHeight = dataTable.GetContentHeight(int.MaxValue, true);
                }
            }

            // The last page is stored even when empty, so an empty row list still gives one page
            // of totals.
            pageRowsMap[currentPage] = pageRows;

            // forwardTotals is what each page brings forward, totalsIncludingThisPage accumulates
            // over all pages from PriorTotals, and totalsThisPage restarts at all nulls for each
            // page. Example: with a prior 100 h, page 1 adding 5 h and page 2 adding 3 h, page 1
            // shows 5, 100, 105 and page 2 shows 3, 105, 108.
            var forwardTotals = this.reportData.PriorTotals.ToArray();
            var totalsThisPage = new object[this.allColumns.Count()];
            var totalsIncludingThisPage = this.reportData.PriorTotals.ToArray();

            foreach (var pageItem in pageRowsMap)
            {
                totalsThisPage = new object[this.allColumns.Count()];
                foreach (var item in pageItem.Value)
                {
                    for (int index = 0; index < item.Values.Count(); index++)
                    {
                        var col = this.allColumns.ElementAt(index);
                        var value = item.Values.ElementAt(index);
                        // Only FLIGHTTIME, MONEY, DISTANCE and POSINTEGER fields are totalled;
                        // other fields and FLIGHTNUMBER stay untouched, which leaves null in the
                        // page totals. Time, money and FLIGHTDISTANCE values are summed as double,
                        // and other distances as Int32. For POSINTEGER the page total is summed as
                        // double and the running total as Int32. Each continue moves on to the
                        // next column.
                        switch (col.FieldType)
                        {
                            case "FLIGHTTIME":
                            case "MONEY":
                                totalsThisPage[index] = this.CalculateTotal(totalsThisPage[index], Convert.ToDouble(value));
                                totalsIncludingThisPage[index] = this.CalculateTotal(totalsIncludingThisPage[index], Convert.ToDouble(value));
                                break;
                            case "DISTANCE":
                                if (col.FieldName == "FLIGHTDISTANCE")
                                {
                                    totalsThisPage[index] = this.CalculateTotal(totalsThisPage[index], Convert.ToDouble(value));
                                    totalsIncludingThisPage[index] = this.CalculateTotal(totalsIncludingThisPage[index], Convert.ToDouble(value));
                                }
                                else
                                {
                                    totalsThisPage[index] = this.CalculateTotal(totalsThisPage[index], Convert.ToInt32(value));
                                    totalsIncludingThisPage[index] = this.CalculateTotal(totalsIncludingThisPage[index], Convert.ToInt32(value));
                                }
                                break;
                            case "POSINTEGER":
                                if (col.FieldName == "FLIGHTNUMBER")
                                {
                                    continue;
                                }
                                totalsThisPage[index] = this.CalculateTotal(totalsThisPage[index], Convert.ToDouble(value));
                                totalsIncludingThisPage[index] = this.CalculateTotal(totalsIncludingThisPage[index], Convert.ToInt32(value));
                                break;
                            default:
                                continue;
                        }
                    }
                }

                // The grand total sums the carried-forward values of the twelve
                // FlightTimeFieldNames columns, with null entries counting as 0, and goes into the
                // page-totals row's Data for the label block.
                double grandTotals = 0;
                
                for (int index = 0; index < this.allColumns.Count(); index++)
                {
                    var col = this.allColumns.ElementAt(index);
                    var isFlightField = FlightTimeFieldNames.Contains(col.FieldName);

                    if (isFlightField)
                    {
                        grandTotals = grandTotals + Convert.ToDouble(totalsIncludingThisPage[index]);
                    }
                }

                // Rows are appended as page totals, brought forward, carried forward.
                // GenerateSinglePage moves the middle one into the header, leaving page totals
                // directly above carried forward as the two-row label block expects. ToArray
                // snapshots each array so later pages' additions do not change this page's rows.
                pageItem.Value.Add(new RenderRow()
                {
                    Height = dummyRowHeight,
                    Type = RowType.TotalsThisPage,
                    Values = totalsThisPage.ToArray(),
                    Data = grandTotals,
                });

                pageItem.Value.Add(new RenderRow()
                {
                    Height = dummyRowHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = forwardTotals.ToArray(),
                });

                pageItem.Value.Add(new RenderRow()
                {
                    Height = dummyRowHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = totalsIncludingThisPage.ToArray(),
                });

                // The carried-forward values become the next page's brought-forward values.
                forwardTotals = totalsIncludingThisPage.ToArray();
            }
            return pageRowsMap;
        }

        /// <summary>
        /// Adds one row of formatted values to a measuring table and swaps the remarks cell for a
        /// signature cell under the same conditions as GenerateSinglePage, so measured heights
        /// include the signature.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var stringCells = GetFormattedCells(row.Values, columns);
            var pfRow = table.Rows.AddRowWithCells(stringCells);

            for (int index = 0; index < pfRow.Cells.Count; index++)
            {
                var rCell = pfRow.Cells[index];
                var sCell = rCell as PdfFlowTableStringCell;

                if (columns[index].Configuration.FieldName.ToUpperInvariant() == remarksFieldName
                    && reportOptions.DisplayFlightSignature)
                {
                    if (reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        var signaturePath = reportData.SignaturesContainer[row.FlightId];
                        var signICell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize
                            , reportOptions.CellInnerMargin, signaturePath, sCell.Content);

                        pfRow.Cells[index] = signICell;
                    }
                }
            }
        }

        /// <summary>
        /// Pairs values with columns by position and formats each. The result has one string per
        /// value, so columns must have at least as many entries as rowValues.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            List<string> stringCells = new List<string>();
            for (int index = 0; index < rowValues.Count(); index++)
            {
                var value = rowValues.ElementAt(index);
                var fieldConfig = columns.ElementAt(index).Configuration;
                var cellValue = GetFormattedCellContent(value, fieldConfig);
                stringCells.Add(cellValue);
            }
            return stringCells.ToArray();
        }

        /// <summary>
        /// Turns a raw value into cell text by field type; null gives an empty string, and types
        /// with no case use Convert.ToString.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string item = string.Empty;
            if (value == null)
            {
                return item;
            }

            switch (fieldConfiguration.FieldType)
            {
                // A month value shows the year only when it differs from the year of the previous
                // month formatted by this instance: Jan 2023, Feb 2023 and Jan 2024 get MM/YY, MM
                // and MM/YY. Measuring and rendering both format months, so the choice depends on
                // every earlier call, not only on the previous row of the page.
                case "FLIGHTMONTH":
                    DateTime? flightDate = ObjectConverter.Convert<DateTime?>(value);
                    currYear = flightDate.Value.Year;
                    var format = prevYear == currYear ? "MM" : "MM/YY";
                    item = DateHelper.FormatDateForDisplay(flightDate, format);
                    prevYear = currYear;
                    break;
                case "FLIGHTDAY":
                    DateTime? flightDay = ObjectConverter.Convert<DateTime?>(value);
                    item = DateHelper.FormatDateForDisplay(flightDay, "dd");
                    break;
                // Flight numbers are printed as given; other positive integers are converted to
                // Int32 and go through PosIntegerHelper.
                case "POSINTEGER":
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        item = Convert.ToString(value);
                    }
                    else
                    {
                        item = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    }
                    break;
                case "FLIGHTTIME":
                    item = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    item = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                // FLIGHTDISTANCE is formatted as a double with the configured units; other
                // distances are formatted as Int32 with no units argument.
                case "DISTANCE":
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        item = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        item = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }
                    break;
                // The value is cast to string, so it must arrive as a string; the UTC format,
                // minute granularity and time-type hiding come from the options.
                case "TIMEOFDAY":
                    item = TimeOfDayHelper.GetTimeOfDayValue((string)value
                        , reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
                    break;
                // Hyphens are removed and the space-separated stops are put on separate lines:
                // "ABC - DEF GHI" becomes "ABC", "DEF" and "GHI" joined by newlines.
                case "VIA":
                    item = Convert.ToString(value);
                    var cities = item.Replace("-", string.Empty)
                        .Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    item = string.Join("\n", cities);
                    break;
                // True prints a check mark; false prints nothing.
                case "BOOL":
                    item = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    item = Convert.ToString(value);
                    break;
            }

            return item;
        }

        /// <summary>
        /// Returns the arrow caption for a totals row type; any other type gives an empty string.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsPriorThisPage:
                    return ("TOTALS BROUGHT FORWARD ➨");
                case RowType.TotalsIncludingThisPage:
                    return ("TOTALS CARRIED FORWARD ➨");
                case RowType.TotalsThisPage:
                    return ("TOTALS THIS PAGE ➨");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// True for any of the three totals row types; data rows give false.
        /// </summary>
        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;
        }

        #endregion


        #region Public Members

        /// <summary>
        /// Field catalogue for this layout. Section and SubSection drive the merged header cells,
        /// so entries that share a section are kept adjacent. Entries typed FIELDTYPE match no case
        /// in GetFormattedCellContent and are printed with Convert.ToString. Captions padded with
        /// U+2000 characters widen their columns through GetCaptionMaxWidth.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration { Section = "YEAR", Caption = "MONTH", FieldName = "FLIGHTMONTH", FieldType = "FLIGHTMONTH" },
                new FieldConfiguration { Section = "YEAR", Caption = "DATE", FieldName = "FLIGHTDAY", FieldType = "FLIGHTDAY" },

                new FieldConfiguration { Section = "AIRCRAFT", Caption = "TYPE", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration { Section = "AIRCRAFT", Caption = "REG.", FieldName = "ACREG", FieldType = "ACREGISTRATION" },

                new FieldConfiguration { Caption = "PILOT IN COMMAND", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
                new FieldConfiguration { Caption = "CO-PILOT STUDENT/PASS.", FieldName = "NAMEOFSIC", FieldType = "PERSON" },

                new FieldConfiguration { Section = "FLIGHT ROUTE", Caption = "Place of Depart.", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "FLIGHT ROUTE", Caption = "Place of Arrival", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "FLIGHT ROUTE", Caption = "Interm. TO's & Lndg.", FieldName = "VIA", FieldType = "VIA" },

                new FieldConfiguration { Caption = "EXERCISES / REMARKS", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },

                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "DAY", Caption = "Dual 1", FieldName = "DSEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "DAY", Caption = "PIC 2", FieldName = "DSEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "DAY", Caption = "Co-Pilot 3", FieldName = "DSESICTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "NIGHT", Caption = "Dual 4", FieldName = "NSEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "NIGHT", Caption = "PIC 5", FieldName = "NSEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "NIGHT", Caption = "Co-Pilot 6", FieldName = "NSESICTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "DAY", Caption = "Dual 7", FieldName = "DMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "DAY", Caption = "PIC 8", FieldName = "DMEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "DAY", Caption = "Co-Pilot 9", FieldName = "DMESICTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "NIGHT", Caption = "Dual 10", FieldName = "NMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "NIGHT", Caption = "PIC 11", FieldName = "NMEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "NIGHT", Caption = "Co-Pilot 12", FieldName = "NMESICTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "DAY", Caption = "Dual", FieldName = "CROSSCOUNTRYDDUAL", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "DAY", Caption = "PIC", FieldName = "CROSSCOUNTRYDPIC", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "DAY", Caption = "Co-Pilot", FieldName = "CROSSCOUNTRYDSIC", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "NIGHT", Caption = "Dual", FieldName = "CROSSCOUNTRYNDUAL", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "NIGHT", Caption = "PIC", FieldName = "CROSSCOUNTRYNPIC", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "NIGHT", Caption = "Co-Pilot", FieldName = "CROSSCOUNTRYNSIC", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "INSTRUMENT", Caption = "Act.", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "INSTRUMENT", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },

                new FieldConfiguration { Section = "INSTRUMENT", Caption = "Sim.", FieldName = "SIMINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "INSTRUMENT", Caption = "#\u2000of Appr", FieldName = "NUMINSTRUMENTAPPROACHES", FieldType = "POSINTEGER" },

                new FieldConfiguration { Section = "#\u2000TAKE-OFFS", Caption = "\u2000Day\u2000", FieldName = "DAYTAKEOFFS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "#\u2000TAKE-OFFS", Caption = "\u2000Night\u2000", FieldName = "NIGHTTAKEOFFS", FieldType = "POSINTEGER" },

                new FieldConfiguration { Section = "#\u2000LANDINGS", Caption = "\u2000Day\u2000", FieldName = "DAYLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "#\u2000LANDINGS", Caption = "\u2000Night\u2000", FieldName = "NIGHTLANDINGS", FieldType = "POSINTEGER" },

                new FieldConfiguration { Section = "INSTRUC.", Caption = "\u2000\u2000\u2000\u2000\u2000\u2000\u2000\u2000\u2000\u2000", FieldName = "INSTRUCTORTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
            };
        }

        /// <summary>
        /// Contains the same entries in the same order as GetReportFields, followed by HEADER4 to
        /// HEADER8 on FIELDNAME4 to FIELDNAME8.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFieldsPro()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration { Section = "YEAR", Caption = "MONTH", FieldName = "FLIGHTMONTH", FieldType = "FLIGHTMONTH" },
                new FieldConfiguration { Section = "YEAR", Caption = "DATE", FieldName = "FLIGHTDAY", FieldType = "FLIGHTDAY" },

                new FieldConfiguration { Section = "AIRCRAFT", Caption = "TYPE", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration { Section = "AIRCRAFT", Caption = "REG.", FieldName = "ACREG", FieldType = "ACREGISTRATION" },

                new FieldConfiguration { Caption = "PILOT IN COMMAND", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
                new FieldConfiguration { Caption = "CO-PILOT STUDENT/PASS.", FieldName = "NAMEOFSIC", FieldType = "PERSON" },

                new FieldConfiguration { Section = "FLIGHT ROUTE", Caption = "Place of Depart.", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "FLIGHT ROUTE", Caption = "Place of Arrival", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "FLIGHT ROUTE", Caption = "Interm. TO's & Lndg.", FieldName = "VIA", FieldType = "VIA" },

                new FieldConfiguration { Caption = "EXERCISES / REMARKS", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },

                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "DAY", Caption = "Dual 1", FieldName = "DSEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "DAY", Caption = "PIC 2", FieldName = "DSEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "DAY", Caption = "Co-Pilot 3", FieldName = "DSESICTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "NIGHT", Caption = "Dual 4", FieldName = "NSEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "NIGHT", Caption = "PIC 5", FieldName = "NSEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "SINGLE ENGINE", SubSection = "NIGHT", Caption = "Co-Pilot 6", FieldName = "NSESICTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "DAY", Caption = "Dual 7", FieldName = "DMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "DAY", Caption = "PIC 8", FieldName = "DMEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "DAY", Caption = "Co-Pilot 9", FieldName = "DMESICTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "NIGHT", Caption = "Dual 10", FieldName = "NMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "NIGHT", Caption = "PIC 11", FieldName = "NMEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "MULTI-ENGINE", SubSection = "NIGHT", Caption = "Co-Pilot 12", FieldName = "NMESICTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "DAY", Caption = "Dual", FieldName = "CROSSCOUNTRYDDUAL", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "DAY", Caption = "PIC", FieldName = "CROSSCOUNTRYDPIC", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "DAY", Caption = "Co-Pilot", FieldName = "CROSSCOUNTRYDSIC", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "NIGHT", Caption = "Dual", FieldName = "CROSSCOUNTRYNDUAL", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "NIGHT", Caption = "PIC", FieldName = "CROSSCOUNTRYNPIC", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CROSS COUNTRY", SubSection = "NIGHT", Caption = "Co-Pilot", FieldName = "CROSSCOUNTRYNSIC", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Section = "INSTRUMENT", Caption = "Act.", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "INSTRUMENT", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },

                new FieldConfiguration { Section = "INSTRUMENT", Caption = "Sim.", FieldName = "SIMINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "INSTRUMENT", Caption = "#\u2000of Appr", FieldName = "NUMINSTRUMENTAPPROACHES", FieldType = "POSINTEGER" },

                new FieldConfiguration { Section = "#\u2000TAKE-OFFS", Caption = "\u2000Day\u2000", FieldName = "DAYTAKEOFFS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "#\u2000TAKE-OFFS", Caption = "\u2000Night\u2000", FieldName = "NIGHTTAKEOFFS", FieldType = "POSINTEGER" },

                new FieldConfiguration { Section = "#\u2000LANDINGS", Caption = "\u2000Day\u2000", FieldName = "DAYLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "#\u2000LANDINGS", Caption = "\u2000Night\u2000", FieldName = "NIGHTLANDINGS", FieldType = "POSINTEGER" },

                new FieldConfiguration { Section = "INSTRUC.", Caption = "\u2000\u2000\u2000\u2000\u2000\u2000\u2000\u2000\u2000\u2000", FieldName = "INSTRUCTORTIME", FieldType = "FLIGHTTIME" },

                new FieldConfiguration { Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Caption = "HEADER4", FieldName = "FIELDNAME4", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Caption = "HEADER5", FieldName = "FIELDNAME5", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Caption = "HEADER6", FieldName = "FIELDNAME6", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Caption = "HEADER7", FieldName = "FIELDNAME7", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Caption = "HEADER8", FieldName = "FIELDNAME8", FieldType = "FIELDTYPE" },
            };
        }
        
        #endregion

        #region Static Properties

        /// <summary>
        /// Names the twelve day and night, single- and multi-engine dual, PIC and co-pilot time
        /// fields, whose captions are numbered 1 to 12. CalculateRowsOnPage sums their
        /// carried-forward totals for the GRAND TOTAL (COLUMNS 1 - 12) figure. The set is created
        /// on first access and reused afterwards.
        /// </summary>
        private static HashSet<string> FlightTimeFieldNames
        {
            get
            {
                if (flightTimeFieldNames == null)
                {
                    flightTimeFieldNames = new HashSet<string>()
                    {
                        "DSEDUALTIME",
                        "DSEPICTIME",
                        "DSESICTIME",

                        "NSEDUALTIME",
                        "NSEPICTIME",
                        "NSESICTIME",

                        "DMEDUALTIME",
                        "DMEPICTIME",
                        "DMESICTIME",

                        "NMEDUALTIME",
                        "NMEPICTIME",
                        "NMESICTIME",
                    };
                }

                return flightTimeFieldNames;
            }
        }

        #endregion
    }
}
