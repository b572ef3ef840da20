/*
 * Lays out a paginated logbook PDF whose columns are split into horizontal slices by measured
 * width and whose rows are split into vertical pages by measured height. GeneratePages drives it
 * in a fixed order. CalculateColumnsOnPage sizes and groups the columns.
 * CalculateMinHeaderRowHeight then fills the captionHeight and sectionHeight fields, which
 * AddReportTableHeader reads. CalculateRowsOnPage, which itself builds a header, measures the rows
 * and appends three totals rows to each vertical page. GenerateSinglePage finally renders each
 * pairing of a vertical page and a horizontal slice as one FlowPage. Row values always stay
 * parallel to allColumns by index until GeneratePages cuts them into slices.
 */
using ReportEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;
using Vici.Core;

namespace ReportEngine
{
    /// <summary>
    /// Report whose output pages are the cross product of vertical pages (row groups) and
    /// horizontal slices (column groups), emitted slice by slice within each row group.
    /// </summary>
    public class HammondInspiredReport : FlowReport
    {
        /// <summary>
        /// Kept alongside the base-class copy so the report-specific option properties can be
        /// reached without casting.
        /// </summary>
        protected readonly HammondInspiredReportOptions reportOptions;
        protected readonly HammondInspiredReportData reportData;
        /// <summary>
        /// Snapshot of the configured columns. Each row's Values and reportData.PriorTotals are
        /// indexed in the same order.
        /// </summary>
        protected readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// Snapshot of all data rows. It is read once to size columns and again to split rows into
        /// pages.
        /// </summary>
        protected readonly LogbookRowConfiguration[] allRows;

        /// <summary>
        /// Recomputed in each GenerateSinglePage call from the contact option and logo. It is
        /// shared state, so its value only holds for the page currently being built.
        /// </summary>
        protected double pageHeaderHeight;
        /// <summary>
        /// Set by GeneratePages from CalculateMinHeaderRowHeight. It must be set before
        /// AddReportTableHeader runs, because that method uses it as the bottom header row's
        /// minimum height.
        /// </summary>
        protected double captionHeight;
        protected double sectionHeight;
        protected int indexNumber;

        /// <summary>
        /// Compared against upper-cased field names to find the remarks column. That column gets
        /// left alignment, a fixed width and optional signature images.
        /// </summary>
        protected readonly string remarksFieldName = "ETCTEXT";
        protected readonly string departureArrivalTimeFieldName = "DEPARTUREARRIVALTIME";
        /// <summary>
        /// Background for alternating data rows. It is created once and shared by every page.
        /// </summary>
        private PdfBrush grayBrush;

        public HammondInspiredReport(HammondInspiredReportOptions reportOptions, HammondInspiredReportData reportData) : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            grayBrush = new PdfBrush(new PdfRgbColor(215, 215, 215));
            // Materialised once so that index lookups such as allColumns[i] and ElementAt stay
            // cheap and consistent across the sizing passes.
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();
        }

        protected override double GetAvailableHeight()
        {
            var availableHeight = base.GetAvailableHeight();
            var margin = reportOptions.HeaderInnerMargin;
            // Reserves room for a footer line: the height of the first column's caption in bold
            // plus the header's top and bottom inner margins. This requires at least one column,
            // since First() throws on an empty sequence.
            var reportFooterHeight = PdfTextEngine.MeasureString(allColumns.First().Caption, boldFont).Height + margin.Top.DtpPoints + margin.Bottom.DtpPoints;
            return availableHeight - reportFooterHeight;
        }

        /// <summary>
        /// Builds the final page list. Each vertical page of rows is rendered once for every
        /// horizontal column slice, so with 2 row pages and 3 column slices this yields 6 FlowPages
        /// in the order rows0/slice0..2, then rows1/slice0..2.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // Column grouping comes first because both the header heights and the row measurements
            // depend on the computed column widths.
            var columnsOnPageMap = CalculateColumnsOnPage();
            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);

            // Rows are measured against all columns at once. Every slice of a vertical page
            // therefore reuses the same row heights, which keeps rows aligned when the slices are
            // placed side by side.
            var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

            // Create pages with header, columns, and rows
            var pages = new List<FlowPage>();
            // The flag flips after every emitted page and is never reset per row group, so
            // odd/even margins alternate across the whole output sequence.
            bool isOddPage = false;
            foreach (var rows in rowsOnPageMap)
            {
                // Despite its name, this counts row values already consumed by earlier slices, so
                // each slice takes the next contiguous block of values. For example, slices of 7
                // and 5 columns take values 0-6, then 7-11.
                int skipRows = 0;
                int takeRows = 0;
                var verticalAccumulatedPages = new List<FlowPage>();
                foreach (var columns in columnsOnPageMap)
                {
                    // PageNumber is the vertical page key, and PageIndex is the horizontal slice
                    // key. GenerateSinglePage uses PageIndex 0 to decide where the page header
                    // content and the totals signature block go.
                    var pageDescriptor = new LogbookViewPageDescriptor { PageNumber = rows.Key };

                    takeRows = columns.Value.Count();
                    pageDescriptor.Columns = columns.Value.ToArray();
                    // This is a lazy projection. Values are re-sliced when enumerated, and the
                    // totals rows appended by CalculateRowsOnPage are cut the same way because
                    // their Values also span all columns.
                    pageDescriptor.Rows = rows.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows),
                        Data = r.Data
                    });
                    pageDescriptor.PageIndex = columns.Key;
                    pageDescriptor.IsOddPage = isOddPage;

                    var page = GenerateSinglePage(pageDescriptor);
                    verticalAccumulatedPages.Add(page);
                    skipRows += takeRows;
                    isOddPage = !isOddPage;

                }
                pages.AddRange(verticalAccumulatedPages);
            }
            return pages;
        }

        /// <summary>
        /// Creates an empty table with the report's border pen, minimum row height and default
        /// string-cell style. It is used both for rendering and for the scratch tables in
        /// CalculateRowsOnPage, so measurements match the final layout. The default cell is assumed
        /// to be a string cell.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };
            var cell = table.DefaultCell as PdfFlowTableStringCell;
            cell.Font = regularFont;
            cell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            cell.Multiline = true;
            // Long words are not force-wrapped. Column widths are already sized from the widest
            // caption word and widest value, so whole words fit.
            cell.ForceLongWordsWrap = false;
            return table;
        }

        // For Flow Reporting
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            // Renders one slice of one vertical page. It builds the page header, sets column
            // widths and alignment, then adds each row with its measured height. Totals rows get
            // borders and, on the first slice, a composite signature/grand-total block. Finally,
            // the year is written into the month column's header cell.
            var page = new FlowPage();
            page.PageDescriptor = pageDescriptor;

            string pilotInfo;
            // The header height depends on what pilot text is shown. A single measured line for
            // the name, multiline measurement for setup contact info, and no header at all
            // otherwise.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    pilotInfo = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
                    pilotInfo = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    pilotInfo = string.Empty;
                    break;
            }

            if (IsLogoAvailable())
            {
                // With a logo, the header is at least the logo's height, and the bottom margin is
                // added. For example, text 12pt, logo 30pt and margin 6pt give 36pt.
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            // A zero height means neither contact text nor a logo is shown, so the page gets no
            // header.
            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();
                // Only the first horizontal slice shows the header content. Later slices get an
                // empty header with an equal extra top margin, so their tables start at the same
                // vertical position.
                if (pageDescriptor.PageIndex == 0)
                {
                    var margin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints;

                    var logoImage = GetLogoImage();
                    // Without a logo, the pilot text is a single formatted block. Its first text
                    // block is re-fonted because the formatted content is built from a plain
                    // string.
                    if (logoImage == null)
                    {
                        var formattedContent = new PdfFormattedContent(pilotInfo);
                        (formattedContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;
                        var infoContent = new PdfFlowTextContent(formattedContent);
                        infoContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        header.Content.Add(infoContent);
                    }
                    else // If logo is available, header will consists from logo and pilot info placed in 2 cells
                    {
                        var infoTable = new PdfFlowTableContent(2);
                        infoTable.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        // Logo on the left and pilot text on the right, in one row of a two-column
                        // table. The image height is forced to the logo height used in
                        // pageHeaderHeight.
                        var headerRow = infoTable.Rows.AddRowWithCells(logoImage, pilotInfo);
                        (headerRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;

                        var infoTextCell = (PdfFlowTableStringCell)headerRow.Cells[1];
                        infoTextCell.Multiline = true;
                        infoTextCell.Font = regularFont;
                        infoTextCell.HorizontalAlign = PdfGraphicAlign.Far;
                        header.Content.Add(infoTable);
                    }
                }
                else
                {
                    var margin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    // The top margin is pushed down by the header height that slice 0 spends on
                    // content, keeping table tops level across slices.
                    header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
                }
                page.Header = header;
            }

            var columns = pageDescriptor.Columns.ToArray();
            var rows = pageDescriptor.Rows.ToArray();

            var table = CreateReportTable(columns.Count());
            AddReportTableHeader(table, columns, pageDescriptor.PageIndex);
            // Widths are absolute and come from CalculateColumnsOnPage. Remarks text is
            // left-aligned, and all other columns are centred.
            for (var i = 0; i < table.Columns.Count(); i++)
            {
                var tableColumn = table.Columns[i];
                var column = columns.ElementAt(i);
                tableColumn.VerticalAlign = PdfGraphicAlign.Center;
                if (column.Configuration.FieldName == remarksFieldName)
                    tableColumn.HorizontalAlign = PdfGraphicAlign.Near;
                else
                    tableColumn.HorizontalAlign = PdfGraphicAlign.Center;
                tableColumn.Width = column.Width;
                tableColumn.WidthIsRelativeToTable = false;
            }

            // Fill table with table rows
            var monthColumnIndex = GetColumnIndex(columns, "FLIGHTMONTH");
            DateTime? yearOnPage = null;
            // Rows are added in order with their measured heights, so this page reproduces the
            // layout measured in CalculateRowsOnPage.
            for (var rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                var renderRow = rows[rowIndex];
                // The year comes from the first row whose month value converts to a date. The
                // check is skipped when the slice has no FLIGHTMONTH column, because
                // GetColumnIndex then returns -1.
                if (monthColumnIndex >= 0 && !yearOnPage.HasValue)
                {
                    yearOnPage = renderRow.Values.ElementAt(monthColumnIndex).Convert<DateTime?>();
                }

                var cells = GetFormattedCells(renderRow.Values, columns);
                // This offset is 1 only for the page-totals row. That row keeps one extra leading
                // cell to host the composite block spanning the non-totals columns; the next two
                // totals rows fall under its RowSpan of 3 and drop that cell.
                var totalsRowIndex = 0;
                if (renderRow.Type == RowType.TotalsThisPage)
                    totalsRowIndex = 1;
                var totalsStartColumnIndex = 0;
                // On the first slice, the leading columns without totals are collapsed. For
                // example, with 7 such columns, page totals skip 6 cells and keep 1 for the
                // composite, while brought-forward and to-date rows skip all 7.
                if (IsTotalsRow(renderRow.Type) && pageDescriptor.PageIndex == 0)
                {
                    totalsStartColumnIndex = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    cells = cells.Skip(totalsStartColumnIndex - totalsRowIndex).ToArray();
                }

                // The row's minimum height is the height measured with all columns, so a slice
                // with short values still matches its neighbouring slices.
                var row = table.Rows.AddRowWithCells(cells);
                row.MinHeight = renderRow.Height;
                for (var i = 0; i < row.Cells.Count; i++)
                {
                    var currentCell = row.Cells[i];
                    var stringCell = currentCell as PdfFlowTableStringCell;

                    var columnName = columns[i].Configuration.FieldName.ToUpperInvariant();
                    // Departure/arrival times are kept on one line rather than wrapped.
                    if (columnName == departureArrivalTimeFieldName)
                    {
                        stringCell.ForceLongWordsWrap = false;
                        stringCell.Multiline = false;
                    }

                    // When flight signatures are enabled and this flight has one, the plain
                    // remarks cell is replaced by a cell combining the signature image and the
                    // remarks text. The same replacement is made while measuring in
                    // AddRowWithCells.
                    if (columnName == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(renderRow.FlightId))
                    {
                        var signatureFilePath = reportData.SignaturesContainer[renderRow.FlightId];
                        var signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signatureFilePath, stringCell.Content);
                        row.Cells[i] = signatureRemarksCell;
                    }

                    if (IsTotalsRow(renderRow.Type))
                    {
                        // Maps the cell position back to a column after skipped cells. With 7
                        // leading non-totals columns, the page-totals cell 0 maps to column 6, and
                        // a brought-forward cell 0 maps to column 7.
                        var columnIndex = totalsStartColumnIndex == 0 ? i : i + totalsStartColumnIndex - totalsRowIndex;
                        if (columnIndex >= 0 && columnIndex < columns.Length)
                        {
                            var column = columns[columnIndex];
                            currentCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));
                            // Only the page-totals row on slice 0, at its first cell over a
                            // non-totals column, gets the block. It covers the skipped leading
                            // columns and all three totals rows.
                            if (pageDescriptor.PageIndex == 0 && i == 0 && !column.Configuration.HasTotals && renderRow.Type == RowType.TotalsThisPage)
                            {
                                var compositeCell = new PdfFlowTableCompositeCell
                                {
                                    RowSpan = 3,
                                    ColSpan = (uint)totalsStartColumnIndex,
                                    VerticalAlign = PdfGraphicAlign.Near
                                };

                                // The row's Data holds the grand total of flight-time columns
                                // computed in CalculateRowsOnPage.
                                compositeCell.Content.Add(GetTotalsCellContent(Convert.ToDouble(renderRow.Data)));
                                row.Cells[i] = compositeCell;
                            }
                        }
                    }
                }

                // Zebra striping uses the row's position within this page. Totals rows are never
                // shaded.
                if (rowIndex % 2 == 0 && renderRow.Type == RowType.Data)
                {
                    row.Background = grayBrush;
                }
            }

            // The top header cell at the month column's index is replaced with the year. This
            // lines up only while every earlier column adds exactly one top-row cell, as the first
            // column of GetReportFields does.
            if (yearOnPage.HasValue)
                (table.HeaderRows[0].Cells[monthColumnIndex] as PdfFlowTableStringCell).Content = $"YEAR\n\n{yearOnPage.Value.Year}";

            page.Content.Add(table);
            return page;
        }

        /// <summary>
        /// Builds the block placed over the non-totals columns of the three totals rows. It
        /// contains a pilot-signature area and a grand-total caption, each spanning three rows,
        /// plus one right-aligned label per totals row. The grand total is split into hours and
        /// minutes by FlightTimeHelper.
        /// </summary>
        private PdfFlowTableContent GetTotalsCellContent(double grandTotals)
        {
            var totalsTable = new PdfFlowTableContent(3)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };

            // The first column has relative width 0, the second relative width 15, and the third a
            // fixed 180 points for the totals labels.
            totalsTable.Columns[0].Width = 0;
            totalsTable.Columns[0].WidthIsRelativeToTable = true;
            totalsTable.Columns[1].Width = 15;
            totalsTable.Columns[1].WidthIsRelativeToTable = true;
            totalsTable.Columns[2].Width = 180;
            totalsTable.Columns[2].WidthIsRelativeToTable = false;

            // The first row carries both RowSpan-3 cells plus the page-totals label. The second
            // and third rows therefore each add only a label, which falls into the third column.
            var firstRow = totalsTable.Rows.Add();
            var signatureCell = new PdfFlowTableCompositeCell
            {
                RowSpan = 3
            };
            signatureCell.Content.Add(GetPilotSignatureContent());
            firstRow.Cells.Add(signatureCell);

            // The caption refers to columns (1) to (10), the numbered captions of the single- and
            // multi-engine time columns in GetReportFields.
            var captionCell = new PdfFlowTableStringCell();
            captionCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            captionCell.Font = regularFont;
            captionCell.RowSpan = 3;
            captionCell.VerticalAlign = PdfGraphicAlign.Near;
            captionCell.HorizontalAlign = PdfGraphicAlign.Center;
            captionCell.Multiline = true;
            captionCell.Content = $"GRAND TOTAL\n(Columns (1) to (10)\n\n{FlightTimeHelper.ToHoursString(grandTotals)} HRS. {FlightTimeHelper.ToMinutesString(grandTotals)}";
            firstRow.Cells.Add(captionCell);

            captionCell = new PdfFlowTableStringCell();
            captionCell.Font = regularFont;
            captionCell.VerticalAlign = PdfGraphicAlign.Center;
            captionCell.HorizontalAlign = PdfGraphicAlign.Far;
            captionCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            captionCell.Content = GetTotalsCaption(RowType.TotalsThisPage);
            firstRow.Cells.Add(captionCell);

            // Brought-forward label, the second of the three totals rows.
            var secondRow = totalsTable.Rows.Add();
            captionCell = new PdfFlowTableStringCell();
            captionCell.Font = regularFont;
            captionCell.VerticalAlign = PdfGraphicAlign.Center;
            captionCell.HorizontalAlign = PdfGraphicAlign.Far;
            captionCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            captionCell.Content = GetTotalsCaption(RowType.TotalsPriorThisPage);
            secondRow.Cells.Add(captionCell);

            // To-date label, the third totals row.
            var thirdRow = totalsTable.Rows.Add();
            captionCell = new PdfFlowTableStringCell();
            captionCell.Font = regularFont;
            captionCell.VerticalAlign = PdfGraphicAlign.Center;
            captionCell.HorizontalAlign = PdfGraphicAlign.Far;
            captionCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            captionCell.Content = GetTotalsCaption(RowType.TotalsIncludingThisPage);
            thirdRow.Cells.Add(captionCell);

            return totalsTable;
        }

        /// <summary>
        /// Returns the pilot-signature area: two caption lines, the second spaced down by one font
        /// size. When a signature image path is set, the text sits in a two-column table beside the
        /// image. Otherwise the text alone is returned with a 4-point inner margin.
        /// </summary>
        private PdfFlowContent GetPilotSignatureContent()
        {
            // A blank or whitespace-only path means no signature image is drawn.
            var includeSignatureImage = !string.IsNullOrWhiteSpace(reportOptions.SignaturePath);
            var textFormattedContent = new PdfFormattedContent();
            var signatureTextLine1 = new PdfFormattedParagraph
            {
                LeftIndentation = 4,
                HorizontalAlign = PdfStringHorizontalAlign.Left
            };
            signatureTextLine1.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption1, regularFont));
            textFormattedContent.Paragraphs.Add(signatureTextLine1);

            var signatureTextLine2 = new PdfFormattedParagraph
            {
                LeftIndentation = 4,
                HorizontalAlign = PdfStringHorizontalAlign.Left,
                SpacingBefore = reportOptions.FontSize
            };
            signatureTextLine2.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption2, regularFont));
            textFormattedContent.Paragraphs.Add(signatureTextLine2);

            if (includeSignatureImage)
            {
                var contentTable = new PdfFlowTableContent(2);
                contentTable.Columns[0].Width = 0;
                contentTable.Columns[0].WidthIsRelativeToTable = true;
                // The image column has a fixed width equal to the configured signature width. The
                // text column has relative width 0.
                contentTable.Columns[1].Width = reportOptions.SignatureSize.Width.DtpPoints;
                contentTable.Columns[1].WidthIsRelativeToTable = false;

                var row = contentTable.Rows.Add();
                var textCell = new PdfFlowTableCompositeCell();
                textCell.Content.Add(new PdfFlowTextContent(textFormattedContent));
                textCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
                row.Cells.Add(textCell);

                // Measured before the image cell is added, so the height reflects the caption text
                // alone.
                var contentHeight = contentTable.GetContentHeight(int.MaxValue);
                var signatureCell = new PdfFlowTableImageCell(GetSignatureImage(reportOptions.SignaturePath));
                // The image is capped at the text height, so it never makes the block taller than
                // its captions. For example, text 30pt and a configured 50pt give 30pt.
                signatureCell.ImageHeight = Math.Min(contentHeight, reportOptions.SignatureSize.Height.DtpPoints);
                signatureCell.ImageWidth = reportOptions.SignatureSize.Width.DtpPoints;
                signatureCell.InnerMargins = new PdfFlowContentMargins(2);
                signatureCell.HorizontalAlign = PdfGraphicAlign.Near;
                signatureCell.VerticalAlign = PdfGraphicAlign.Far;
                row.Cells.Add(signatureCell);

                return contentTable;
            }

            var pilotSignatureTextContent = new PdfFlowTextContent(textFormattedContent);
            pilotSignatureTextContent.InnerMargins = new PdfFlowContentMargins(4);
            return pilotSignatureTextContent;
        }

        /// <summary>
        /// Case-insensitive lookup of a column by field name. When nothing matches, FirstOrDefault
        /// gives null and IndexOf returns -1, which callers test for.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            var column = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);
            return columns.ToList().IndexOf(column);
        }

        /// <summary>
        /// Adds three header rows. Columns without a Section get one caption cell spanning all
        /// three rows. Sectioned columns share a section cell in the top row, an optional
        /// subsection cell in the middle row and their own caption in the bottom row. Cells widen
        /// by one ColSpan per further column, so columns of one section must be adjacent.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns, int pageIndex = -1)
        {
            // Tracks sections already opened. sectionCell always points at the most recently
            // opened one, which is the cell widened for following columns.
            var sections = new HashSet<string>();
            PdfFlowTableStringCell sectionCell = null;
            var topRow = table.HeaderRows.Add();
            foreach (var renderColumn in columns)
            {
                var column = renderColumn.Configuration;
                // Example: PILOT IN COMMAND has no section and becomes a single cell of RowSpan 3.
                if (string.IsNullOrWhiteSpace(column.Section))
                {
                    topRow.Cells.Add(new PdfFlowTableStringCell(column.Caption) { RowSpan = 3 });
                }
                else if (sections.Contains(column.Section))
                {
                    // For example, the YEAR section over MONTH and DATE becomes one top cell with
                    // ColSpan 2.
                    sectionCell.ColSpan += 1;
                }
                else
                {
                    sectionCell = new PdfFlowTableStringCell(column.Section);
                    topRow.Cells.Add(sectionCell);
                    // A section without subsections spans the top and middle rows, leaving the
                    // middle row empty under it.
                    if (string.IsNullOrWhiteSpace(column.SubSection))
                    {
                        sectionCell.RowSpan = 2;
                    }
                    sections.Add(column.Section);
                }
            }

            // Subsections are keyed by section plus subsection, so DAY under two different
            // sections yields two separate cells.
            sections = new HashSet<string>();
            var middleRow = table.HeaderRows.Add();
            foreach (var renderColumn in columns)
            {
                var column = renderColumn.Configuration;
                if (!string.IsNullOrWhiteSpace(column.SubSection))
                {
                    // For example, SINGLE ENGINE AIRCRAFT has DAY over two columns and NIGHT over
                    // two, giving two middle cells of ColSpan 2.
                    if (sections.Contains(column.Section + column.SubSection))
                    {
                        sectionCell.ColSpan += 1;
                    }
                    else
                    {
                        sectionCell = new PdfFlowTableStringCell(column.SubSection);
                        middleRow.Cells.Add(sectionCell);
                        sections.Add(column.Section + column.SubSection);
                    }
                }
            }

            var bottomRow = table.HeaderRows.Add();
            foreach (var renderColumn in columns)
            {
                var column = renderColumn.Configuration;
                // Unsectioned columns are skipped here because their top-row cell already spans
                // down to this row.
                if (!string.IsNullOrWhiteSpace(column.Section))
                {
                    var captionCell = new PdfFlowTableStringCell(column.Caption);
                    bottomRow.Cells.Add(captionCell);
                }
            }

            // Minimum heights come from CalculateMinHeaderRowHeight. The middle row only needs one
            // line of font size plus vertical header margins.
            topRow.MinHeight = sectionHeight;
            bottomRow.MinHeight = captionHeight;
            double middleCellMinHeight = reportOptions.FontSize + reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            middleRow.MinHeight = middleCellMinHeight;

            StyleReportTableHeaderRow(topRow);
            StyleReportTableHeaderRow(middleRow);
            StyleReportTableHeaderRow(bottomRow);
        }

        /// <summary>
        /// Applies the shared header style. Every header cell is created as a string cell, so the
        /// cast holds.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var cell in headerRow.Cells)
            {
                var stringCell = cell as PdfFlowTableStringCell;
                stringCell.Multiline = true;
                stringCell.ForceLongWordsWrap = false;
                stringCell.Font = regularFont;
                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Finds the tallest wrapped caption over all columns and the tallest wrapped section label
        /// over each slice. Each is padded by the vertical header margins and three border widths.
        /// Every slice then uses the same header row heights.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            double captionTopMargin = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            double captionLeftMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;
            // Three border widths of padding, presumably covering the three stacked header rows.
            double borderWidth = reportOptions.BorderWidth.DtpPoints * 3;

            double captionMinHeight = 0;
            // Each caption wraps within its column width minus the horizontal header margins.
            foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                double columnWidth = column.Width - captionLeftMargin;
                double captionHeight = PdfTextEngine.GetStringHeight(column.Configuration.Caption, boldFont, columnWidth);
                if (captionMinHeight < captionHeight)
                {
                    captionMinHeight = captionHeight;
                }
            }

            captionMinHeight += captionTopMargin + borderWidth;

            // Section labels are measured per slice, because a section split across slices is
            // narrower on each slice than in full.
            double sectionMinHeight = 0;
            foreach (var columns in columnsOnPageMap)
            {
                // Sums the widths of a section's columns on this slice. For example, columns of 40
                // and 50 points give a 90-point label width before margins.
                var sectionAccumulatedWidths = new Dictionary<string, double>();
                foreach (var column in columns.Value)
                {
                    var section = column.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (sectionAccumulatedWidths.ContainsKey(section))
                            sectionAccumulatedWidths[section] += column.Width;
                        else
                            sectionAccumulatedWidths.Add(section, column.Width);
                    }
                }

                foreach (var section in sectionAccumulatedWidths)
                {
                    double totalWidth = section.Value - captionLeftMargin;
                    double sectionHeight = PdfTextEngine.GetStringHeight(section.Key, boldFont, totalWidth);
                    if (sectionMinHeight < sectionHeight)
                    {
                        sectionMinHeight = sectionHeight;
                    }
                }
            }

            sectionMinHeight += captionTopMargin + borderWidth;

            return (captionMinHeight, sectionMinHeight);
        }

        /// <summary>
        /// Sizes every column and packs them greedily into horizontal slices. Each column's width
        /// is the widest of its longest caption word, any formatted value and its totals value,
        /// plus margins. A new slice starts when the running width reaches the available page
        /// width.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            List<RenderColumn> columnsMap = new List<RenderColumn>();
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
            int horizontalPage = 0;
            double accumulatedWidth = 0;
            var availableWidth = GetAvailableWidth();

            // Index i addresses the column, each row's Values, and PriorTotals in parallel.
            for(int i = 0; i < allColumns.Length; i++)
            {
                var column = allColumns[i];
                string columnName = column.FieldName.ToUpperInvariant();
                // The starting width is the longest single caption word in bold. Captions wrap at
                // spaces, but no word is broken.
                double columnWidth = GetCaptionMaxWidth(column);

                // For totals columns, this adds up the prior total and every row's value, to
                // measure the largest totals figure that could be printed.
                double fieldTotals = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0;
                foreach (var row in allRows)
                {
                    var rowValues = row.Values.ToArray();
                    var cellContent = GetFormattedCellContent(rowValues[i], column);

                    double cellRequiredWidth = PdfTextEngine.MeasureString(cellContent, regularFont).Width;
                    if (columnWidth < cellRequiredWidth)
                        columnWidth = cellRequiredWidth;

                    if (column.HasTotals)
                    {
                        fieldTotals += Convert.ToDouble(rowValues[i]);
                    }
                }

                // Only a non-zero accumulated total is measured as a candidate width.
                if (fieldTotals != 0)
                {
                    var cellContent = GetFormattedCellContent(fieldTotals, column);
                    double cellRequiredWidth = PdfTextEngine.MeasureString(cellContent, regularFont).Width;
                    if (columnWidth < cellRequiredWidth)
                        columnWidth = cellRequiredWidth;
                }

                // The larger of the cell and header horizontal margins is added, so both values
                // and captions fit inside the padding.
                var columnMargin = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
                var captionMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
                columnWidth += Math.Max(columnMargin, captionMargin);

                // The remarks column is fixed at 180 points whatever its content. Its text wraps
                // instead.
                if (columnName == remarksFieldName)
                    columnWidth = 180;

                accumulatedWidth += columnWidth;
                // Greedy packing. For example, with 700 points available and widths 300, 250 and
                // 200, the first two fit (550), while the third would reach 750 and opens slice 1
                // with a running width of 200.
                if (accumulatedWidth < availableWidth)
                {
                    columnsMap.Add(new RenderColumn { Width = columnWidth, Configuration = column });
                }
                else
                {
                    columnsOnPageMap[horizontalPage] = columnsMap;
                    columnsMap = new List<RenderColumn> { new RenderColumn { Width = columnWidth, Configuration = column } };
                    accumulatedWidth = columnWidth;
                    horizontalPage++;
                }
            }
            // The last, still-open group is stored as the final slice.
            columnsOnPageMap[horizontalPage] = columnsMap.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Measures the longest space-separated word of the caption in bold. On a tie, the
        /// Aggregate keeps the later word.
        /// </summary>
        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            string maxWord = column.Caption.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current);
            return PdfTextEngine.MeasureString(maxWord, boldFont).Width;
        }

        /// <summary>
        /// Splits rows into vertical pages by measuring them in a full-width scratch table. Room is
        /// reserved for the header and three totals rows. Each row's measured height is recorded,
        /// and three totals rows are then appended to every page: page totals, brought forward and
        /// to date.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            List<RenderRow> rowsOnPageMap = new List<RenderRow>();
            Dictionary<int, List<RenderRow>> rowsOnPageMaps = new Dictionary<int, List<RenderRow>>();

            int verticalPage = 0;
            // Flattening the slices restores the full column order with their computed widths,
            // matching the width used for every measurement.
            var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();
            var table = CreateReportTable(allColumns.Count());
            AddReportTableHeader(table, columns, -1);
            double availableHeight = GetAvailableHeight();
            var tableHeight = table.GetContentHeight(int.MaxValue);
            availableHeight -= tableHeight;

            // check if totals row not exceed max rows on page
            table = CreateReportTable(allColumns.Count());
            // One row of short index-number strings stands in for a single-line totals row. Three
            // times its height is reserved.
            table.Rows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select((x) => x.ToString()).ToArray());
            var totalsRowHeight = table.GetContentHeight(int.MaxValue);
            availableHeight -= totalsRowHeight * 3;

            table = CreateReportTable(allColumns.Count());
            SetColumnsWidth(table, columns);
            // Rows-height validation is requested so measurements follow the minimum row height,
            // as rendering does.
            double currentHeight = table.GetContentHeight(int.MaxValue, validateRowsHeight: true);

            for (var i = 0; i < allRows.Count(); i++)
            {
                var row = allRows[i];
                AddRowWithCells(table, row, columns);

                var newHeight = table.GetContentHeight(int.MaxValue, validateRowsHeight: true);
                // A row's height is its growth of the table height, capped at the page's available
                // height so a single oversized row cannot exceed a page.
                var requiredHeight = Math.Min(newHeight - currentHeight, availableHeight);
                currentHeight = newHeight;
                // A break happens once the table with this row reaches the available height. The
                // row then opens the next page instead of joining the current one.
                var isPageBreakRequired = newHeight >= availableHeight;
                var renderRow = new RenderRow
                {
                    Height = requiredHeight,
                    Type = RowType.Data,
                    DutyPeriodId = row.DutyPeriodId,
                    FlightId = row.FlightId,
                    Values = row.Values
                };
                if (!isPageBreakRequired)
                {
                    rowsOnPageMap.Add(renderRow);
                }
                else
                {
                    rowsOnPageMaps[verticalPage] = rowsOnPageMap;
                    rowsOnPageMap = new List<RenderRow> { renderRow };
                    verticalPage += 1;
                    table = CreateReportTable(allColumns.Count());
                    SetColumnsWidth(table, columns);
                    AddRowWithCells(table, row, columns);
                    // The new scratch table holds only the row that opened the page, so the next
                    // growth is measured from there.
                    currentHeight = table.GetContentHeight(int.MaxValue, validateRowsHeight: true);
                }
            }
            rowsOnPageMaps[verticalPage] = rowsOnPageMap;

            // Add Totals Row
            var totalsTotal = reportData.PriorTotals.ToArray();
            // totalsTotal starts as the prior totals and becomes the brought-forward row of each
            // page. priorTotals accumulates a running total across pages.
            var fieldTotals = new object[allColumns.Count()];
            var priorTotals = reportData.PriorTotals.ToArray();
            foreach (var rowMapPair in rowsOnPageMaps)
            {
                // Page totals restart for every vertical page. Columns of untotalled types stay
                // null and later format as empty strings.
                fieldTotals = new object[allColumns.Count()];
                foreach (var row in rowMapPair.Value)
                {
                    for (int fieldIndex = 0; fieldIndex < row.Values.Count(); fieldIndex++)
                    {
                        var field = allColumns.ElementAt(fieldIndex);
                        var value = row.Values.ElementAt(fieldIndex);
                        // Only numeric types are totalled. The flight number is excluded even
                        // though it is a POSINTEGER.
                        switch (field.FieldType)
                        {
                            case "POSINTEGER":
                                if (field.FieldName != "FLIGHTNUMBER")
                                {
                                    fieldTotals[fieldIndex] = CalculateTotal(fieldTotals[fieldIndex], Convert.ToDouble(value));
                                    priorTotals[fieldIndex] = CalculateTotal(priorTotals[fieldIndex], Convert.ToInt32(value));
                                }
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                fieldTotals[fieldIndex] = CalculateTotal(fieldTotals[fieldIndex], Convert.ToDouble(value));
                                priorTotals[fieldIndex] = CalculateTotal(priorTotals[fieldIndex], Convert.ToDouble(value));
                                break;
                            case "DISTANCE":
                                if (field.FieldName == "FLIGHTDISTANCE")
                                {
                                    fieldTotals[fieldIndex] = CalculateTotal(fieldTotals[fieldIndex], Convert.ToDouble(value));
                                    priorTotals[fieldIndex] = CalculateTotal(priorTotals[fieldIndex], Convert.ToDouble(value));
                                }
                                else
                                {
                                    fieldTotals[fieldIndex] = CalculateTotal(fieldTotals[fieldIndex], Convert.ToInt32(value));
                                    priorTotals[fieldIndex] = CalculateTotal(priorTotals[fieldIndex], Convert.ToInt32(value));
                                }
                                break;
                        }
                    }
                }
                // rows is the same list stored in the dictionary, so appending here adds the
                // totals rows to the page itself.
                var rows = rowMapPair.Value;
                double grandTotals = 0.0;
                // The grand total sums the running totals of the flight-time columns listed in
                // FlightTimeFieldNames that appear in the report.
                for (var i = 0; i < allColumns.Count(); i++)
                {
                    var column = allColumns.ElementAt(i);
                    if(FlightTimeFieldNames.Contains(column.FieldName))
                    {
                        grandTotals += Convert.ToDouble(priorTotals[i]);
                    }
                }
                // Example for one flight-time column: prior 10.0, and this page's rows 1.5 and
                // 2.0. The rows built here are page 3.5, brought forward 10.0 and to date 13.5,
                // and the next page brings 13.5 forward.
                rows.Add(new RenderRow
                {
                    Height = totalsRowHeight,
                    Type = RowType.TotalsThisPage,
                    Values = fieldTotals.ToArray(),
                    Data = grandTotals
                });
                rows.Add(new RenderRow
                {
                    Height = totalsRowHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = totalsTotal.ToArray()
                });
                rows.Add(new RenderRow
                {
                    Height = totalsRowHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = priorTotals.ToArray()
                });
                // A copy is taken so later accumulation into priorTotals does not change this
                // page's to-date row.
                totalsTotal = priorTotals.ToArray();
            }
            return rowsOnPageMaps;
        }

        /// <summary>
        /// Adds one data row to a scratch table the same way GenerateSinglePage renders it,
        /// signature replacement included, so measured heights match rendered ones.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var cells = GetFormattedCells(row.Values, columns);
            var rowCells = table.Rows.AddRowWithCells(cells);
            for (var i = 0; i < rowCells.Cells.Count(); i++)
            {
                var cell = rowCells.Cells[i] as PdfFlowTableStringCell;
                if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var signatureFilePath = reportData.SignaturesContainer[row.FlightId];
                    var signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signatureFilePath, cell.Content);
                    rowCells.Cells[i] = signatureRemarksCell;
                }
            }
        }

        /// <summary>
        /// Formats each value with the column at the same position. The value count drives the
        /// loop, so columns must have at least as many entries.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var cells = new List<string>();
            for (var i = 0; i < rowValues.Count(); i++)
            {
                var value = rowValues.ElementAt(i);
                var field = columns.ElementAt(i).Configuration;
                var cell = GetFormattedCellContent(value, field);
                cells.Add(cell);
            }
            return cells.ToArray();
        }

        /// <summary>
        /// Converts one raw value to display text according to the column's field type. A null
        /// value always yields an empty string, and unknown types use plain ToString.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string caption = string.Empty;
            if (value == null)
            {
                return caption;
            }
            switch (fieldConfiguration.FieldType)
            {
                // Only the month part of the date is shown. The year goes into the header cell
                // instead.
                case "FLIGHTMONTH":
                    caption = DateHelper.FormatDateForDisplay(value.Convert<DateTime?>(), "MM");
                    break;

                case "FLIGHTDAY":
                    caption = DateHelper.FormatDateForDisplay(value.Convert<DateTime?>(), "dd");
                    break;

                case "POSINTEGER":
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        caption = Convert.ToString(value);
                    }
                    else
                    {
                        caption = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    }
                    break;

                case "FLIGHTTIME":
                    caption = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
                    break;

                case "MONEY":
                    caption = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;

                // Flight distance uses the configured distance units. Other distance fields are
                // formatted as integers.
                case "DISTANCE":
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        caption = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        caption = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }
                    break;

                // The raw value must be a string here, since it is cast directly.
                case "TIMEOFDAY":
                    caption = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
                    break;

                case "VIA":
                    caption = Convert.ToString(value);
                    // Hyphens are removed and each space-separated stop goes on its own line. For
                    // example, "X - Y Z" becomes X, Y and Z on three lines.
                    var viaNodes = caption.Replace("-", string.Empty).Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    caption = string.Join("\n", viaNodes);
                    break;

                // True shows a check mark, and false shows nothing.
                case "BOOL":
                    caption = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;

                default:
                    caption = Convert.ToString(value);
                    break;
            }
            return caption;
        }

        /// <summary>
        /// Label for the right-hand column of the totals block. Non-totals row types get an empty
        /// string.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsPriorThisPage:
                    return "TOTALS BROUGHT FORWARD ➨";

                case RowType.TotalsIncludingThisPage:
                    return "TOTALS TO DATE ➨";

                case RowType.TotalsThisPage:
                    return "PAGE TOTALS ➨";
            }

            return string.Empty;
        }

        /// <summary>
        /// True for the three row types appended per page by CalculateRowsOnPage.
        /// </summary>
        private bool IsTotalsRow(RowType type) => type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;

        /// <summary>
        /// Default column set. Columns that share a Section, and a SubSection within it, are listed
        /// next to each other, as AddReportTableHeader requires for correct spans.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields() => new List<FieldConfiguration>
        {
            new FieldConfiguration{ Section = "YEAR", Caption = "MONTH", FieldName = "FLIGHTMONTH", FieldType = "FLIGHTMONTH" },
            new FieldConfiguration{ Section = "YEAR", Caption = "DATE", FieldName = "FLIGHTDAY", FieldType = "FLIGHTDAY" },
            new FieldConfiguration{ Section = "AIRCRAFT", Caption = "MAKE/MODEL", FieldName = "ACTYPE", FieldType = "ACTYPE" },
            new FieldConfiguration{ Section = "AIRCRAFT", Caption = "REGISTRATION", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
            new FieldConfiguration{ Caption = "PILOT IN COMMAND", FieldName = "NAMEOFPIC", FieldType = "PERSON"},
            new FieldConfiguration{ Caption = "CO-PILOT STUDENT OR PASSENGER", FieldName = "NAMEOFSIC", FieldType = "PERSON"},
            new FieldConfiguration{ Caption = "REMARKS, PROCEDURES, MANEUVERS, EXERCISES, ROUTES, MISSION OR OTHER", FieldName = "ETCTEXT", FieldType = "ETCTEXT"},
            new FieldConfiguration{ Section = "SINGLE ENGINE AIRCRAFT", SubSection = "DAY", Caption = "DUAL (1)", FieldName = "DSEDUALTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "SINGLE ENGINE AIRCRAFT", SubSection = "DAY", Caption = "P.I.C. (2)", FieldName = "DSEPICTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "SINGLE ENGINE AIRCRAFT", SubSection = "NIGHT", Caption = "DUAL (3)", FieldName = "NSEDUALTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "SINGLE ENGINE AIRCRAFT", SubSection = "NIGHT", Caption = "P.I.C. (4)", FieldName = "NSEPICTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "MULTIENGINE AIRCRAFT", SubSection = "DAY", Caption = "DUAL (5)", FieldName = "DMEDUALTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "MULTIENGINE AIRCRAFT", SubSection = "DAY", Caption = "P.I.C. (6)", FieldName = "DMEPICTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "MULTIENGINE AIRCRAFT", SubSection = "DAY", Caption = "CO-PILOT (7)", FieldName = "DMESICTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "MULTIENGINE AIRCRAFT", SubSection = "NIGHT", Caption = "DUAL (8)", FieldName = "NMEDUALTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "MULTIENGINE AIRCRAFT", SubSection = "NIGHT", Caption = "P.I.C. (9)", FieldName = "NMEPICTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "MULTIENGINE AIRCRAFT", SubSection = "NIGHT", Caption = "CO-PILOT (10)", FieldName = "NMESICTIME", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "CROSS COUNTRY", SubSection = "DAY", Caption = "DUAL", FieldName = "CROSSCOUNTRYDDUAL", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "CROSS COUNTRY", SubSection = "DAY", Caption = "P.I.C.", FieldName = "CROSSCOUNTRYDPIC", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "CROSS COUNTRY", SubSection = "NIGHT", Caption = "DUAL", FieldName = "CROSSCOUNTRYNDUAL", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "CROSS COUNTRY", SubSection = "NIGHT", Caption = "P.I.C.", FieldName = "CROSSCOUNTRYNPIC", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "TAKE-OFFS & LANDINGS", Caption = "DAY", FieldName = "DTOLNDSUM", FieldType = "POSINTEGER" },
            new FieldConfiguration{ Section = "TAKE-OFFS & LANDINGS", Caption = "NIGHT", FieldName = "NTOLNDSUM", FieldType = "POSINTEGER" },
            new FieldConfiguration{ Section = "INSTRUMENT", Caption = "ACTUAL", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "INSTRUMENT", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE"},
            new FieldConfiguration{ Section = "INSTRUMENT", Caption = "SIM", FieldName = "SIMINSTRUMENT", FieldType = "FLIGHTTIME" },
            new FieldConfiguration{ Section = "INSTRUMENT", Caption = "#\u2000IFR Approaches", FieldName = "NUMINSTRUMENTAPPROACHES", FieldType = "POSINTEGER" },
            new FieldConfiguration{ Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE"},
            new FieldConfiguration{ Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE"}
        };

        static HashSet<string> flightTimeFieldNames;

        /// <summary>
        /// Created on first access and reused afterwards. Membership decides which columns feed the
        /// grand total shown in the totals block.
        /// </summary>
        private static HashSet<string> FlightTimeFieldNames
        {
            get
            {
                if (flightTimeFieldNames == null)
                {
                    flightTimeFieldNames = new HashSet<string>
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
                        "NMESICTIME"
                    };
                }
                return flightTimeFieldNames;
            }
        }
    }
}
