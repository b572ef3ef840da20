/*
 * Lays out flight logbook rows as a paginated PDF table. Column widths come from the measured
 * text, and the columns are then packed into segments that fit the page width. Rows are packed
 * into bands that fit the page height, and each band is emitted once per column segment. Each band
 * ends with a page-total row and a running-total row. Header row heights are stored in fields by
 * GeneratePages before any table header is built, because CalculateRowsOnPage and
 * GenerateSinglePage both read them through AddReportTableHeader.
 */
using ReportEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.Core;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    /// <summary>
    /// Builds its pages in GeneratePages from the column definitions, rows, prior totals and
    /// signature paths carried by the report data.
    /// </summary>
    public class ChinaCAACReport : FlowReport
    {
        /// <summary>
        /// Supplies font size, margins, border width, the contact mode and the signature and
        /// time-format settings read throughout layout and formatting.
        /// </summary>
        private readonly ChinaCAACReportOptions reportOptions;
        /// <summary>
        /// Holds the columns, rows, prior totals, contact text and the flight-id to signature-path
        /// map.
        /// </summary>
        private readonly ChinaCAACReportData reportData;
        /// <summary>
        /// Column definitions in data order. A row value at index i belongs to allColumns[i], and
        /// PriorTotals is indexed the same way.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// Every logbook row in order, copied once so the sizing and pagination passes can index
        /// and loop it repeatedly.
        /// </summary>
        private readonly LogbookRowConfiguration[] allRows;

        /// <summary>
        /// Recomputed at the start of every GenerateSinglePage call from the contact mode and logo.
        /// Zero means the page gets no header at all.
        /// </summary>
        private double pageHeaderHeight = 0;
        /// <summary>
        /// Minimum heights of the two table header rows. AddReportTableHeader gives sectionHeight
        /// to the top row and captionHeight to the row of captions under section titles.
        /// </summary>
        private double captionHeight = 0;
        private double sectionHeight = 0;

        /// <summary>
        /// Fill for every second data row.
        /// </summary>
        private PdfBrush grayBrush;

        /// <summary>
        /// Upper-case field names matched against column configurations. GetColumnIndex upper-cases
        /// both sides, while the remarks checks compare either an upper-cased or an unchanged field
        /// name.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";
        private readonly string arrivalTimeFieldName = "ARRIVALTIME";
        private readonly string airlineNumberFieldName = "AIRLINEFLIGHTNUMBER";

        /// <summary>
        /// The columns and rows are copied into arrays so later passes index them by position
        /// instead of re-enumerating the source sequences.
        /// </summary>
        public ChinaCAACReport(ChinaCAACReportOptions reportOptions, ChinaCAACReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            grayBrush = new PdfBrush(new PdfRgbColor(238, 238, 238));
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();
        }

        /// <summary>
        /// Runs the three layout passes in a fixed order: column segments, then header heights,
        /// then row bands. It then emits one page per band and segment pair, band by band, with
        /// segments left to right. For example, a band whose columns need three segments yields
        /// three consecutive pages with the same rows and different columns.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = CalculateColumnsOnPage();
            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);
            Dictionary<int, List<RenderRow>> rowsOnPage = CalculateRowsOnPage(columnsOnPageMap);

            List<FlowPage> pages = new List<FlowPage>();
            // Flips after every emitted page and is not reset between bands, so odd and even
            // alternate across the whole output. GenerateSinglePage uses it to pick the margin
            // set.
            bool isOddPage = false;

            foreach (KeyValuePair<int, List<RenderRow>> pagesOnRow in rowsOnPage)
            {
                // Despite the names, these slice values by column. skipRows counts the values
                // already shown on earlier segments of this band. For example, segments of 9 and 6
                // columns give Skip(0).Take(9), then Skip(9).Take(6).
                int skipRows = 0;
                int takeRows = 0;
                List<FlowPage> pagesOnRowSegment = new List<FlowPage>();

                foreach (KeyValuePair<int, IEnumerable<RenderColumn>> columnsOnRowSegment in columnsOnPageMap)
                {
                    LogbookViewPageDescriptor logbookDescriptor = new LogbookViewPageDescriptor { PageNumber = pagesOnRow.Key };
                    takeRows = columnsOnRowSegment.Value.Count();
                    logbookDescriptor.Columns = columnsOnRowSegment.Value.ToArray();
                    // The Select is lazy, but GenerateSinglePage turns Rows into an array right
                    // away, so each slice is taken before skipRows advances. Totals rows also hold
                    // one value per column, so they are sliced the same way.
                    logbookDescriptor.Rows = pagesOnRow.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows),
                    });
                    // Segment 0 is the leftmost one, and only it draws the contact and logo, the
                    // totals captions and the pilot signature block.
                    logbookDescriptor.PageIndex = columnsOnRowSegment.Key;
                    logbookDescriptor.IsOddPage = isOddPage;

                    FlowPage page = GenerateSinglePage(logbookDescriptor);
                    pagesOnRowSegment.Add(page);
                    skipRows += takeRows;
                    isOddPage = !isOddPage;
                }

                pages.AddRange(pagesOnRowSegment);
            }

            return pages;
        }

        /// <summary>
        /// Renders one descriptor into a FlowPage: an optional header, then a table with the
        /// descriptor's columns at fixed widths and one table row per RenderRow. Data rows show
        /// formatted values. On the leftmost segment, totals rows are shortened and given a
        /// spanning signature cell and a caption, so their totals still sit under the totalled
        /// columns.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            FlowPage page = new FlowPage { PageDescriptor = pageDescriptor };

            //Header
            string contactText;
            // The contact mode decides both the text shown and the starting header height:
            // single-line for the name, multiline for the setup text, none otherwise.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = Xfinium.Pdf.Graphics.Text.PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    contactText = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
                    contactText = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    contactText = string.Empty;
                    break;
            }
            // The header must be at least as tall as the logo, and the bottom margin is added only
            // in this branch. Example: contact text 12 high, logo 40, margin 6 gives 46.
            if (IsLogoAvailable())
            {
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            // Stays zero only with no contact text and no logo, and then no header object is
            // assigned.
            if (pageHeaderHeight != 0)
            {
                PdfFlowDocumentHeader header = new PdfFlowDocumentHeader();

                // Only the leftmost segment draws header content. The top margin is the page
                // margin for this odd/even side.
                if (pageDescriptor.PageIndex == 0)
                {
                    Margin pageMargins = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargins.Top.DtpPoints;

                    PdfImage logoImage = GetLogoImage();

                    // Without an image the contact text is the only content. With one, a two-cell
                    // row puts the logo at logoHeight on the left and the contact text,
                    // right-aligned and multiline, on the right.
                    if (logoImage == null)
                    {
                        PdfFormattedContent headerContent = new PdfFormattedContent(contactText);
                        (headerContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;
                        PdfFlowTextContent textContent = new PdfFlowTextContent(headerContent);
                        textContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        header.Content.Add(textContent);
                    }
                    else
                    {
                        PdfFlowTableContent tableContent = new PdfFlowTableContent(2);
                        tableContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        PdfFlowTableRow headerRow = tableContent.Rows.AddRowWithCells(logoImage, contactText);
                        (headerRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
                        (headerRow.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                        (headerRow.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
                        headerRow.Cells[1].HorizontalAlign = PdfGraphicAlign.Right;
                        header.Content.Add(tableContent);
                    }
                }
                else
                {
                    // Continuation segments draw nothing in the header but push its top margin
                    // down by pageHeaderHeight. This reserves the same vertical space the drawn
                    // header takes on the leftmost page.
                    Margin pageMargins = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargins.Top.DtpPoints + pageHeaderHeight;
                }
                page.Header = header;
            }

            //Content
            RenderColumn[] columns = pageDescriptor.Columns.ToArray();
            // The table has exactly as many columns as this segment, and table column i
            // corresponds to columns[i].
            var reportTable = CreateReportTable(columns.Count());
            AddReportTableHeader(reportTable, columns);

            // Widths are absolute points from CalculateColumnsOnPage, not fractions of the table
            // width.
            for (int i = 0; i < reportTable.Columns.Count(); i++)
            {
                PdfFlowTableColumn column = reportTable.Columns[i];
                column.VerticalAlign = PdfGraphicAlign.Center;
                column.HorizontalAlign = PdfGraphicAlign.Center;
                column.Width = columns.ElementAt(i).Width;
                column.WidthIsRelativeToTable = false;
            }

            // GetColumnIndex returns -1 when a field is absent. Logbook view needs both fields
            // present and past index 0, while itinerary view needs both absent. A segment holding
            // only one of them is in neither view. With the default field list, ARRIVALTIME sits
            // at 6 and AIRLINEFLIGHTNUMBER at 7.
            int itineraryColumnIndex = GetColumnIndex(columns, arrivalTimeFieldName);
            int airlineNumberColumnIndex = GetColumnIndex(columns, airlineNumberFieldName);
            bool logBookView = itineraryColumnIndex > 0 && airlineNumberColumnIndex > 0;
            bool itineraryView = itineraryColumnIndex < 0 && airlineNumberColumnIndex < 0;

            var rows = pageDescriptor.Rows.ToArray();
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                RenderRow row = rows[rowIndex];
                string[] cellTexts = GetFormattedCells(row.Values, columns);

                // Both stay 0 except for totals rows on the leftmost segment. When they are 0,
                // totals cells map one-to-one onto columns.
                int colSpan = 0;
                int projectedColumns = 0;
                // Number of leading cells a shortened totals row keeps ahead of the first totalled
                // column. These are the slots for the caption and, on the page-total row, the
                // signature block.
                int emptyCellsIndex = itineraryView ? 0 : 1;
                if (row.Type == RowType.TotalsThisPage)
                {
                    emptyCellsIndex = itineraryView ? 1 : 2;
                }
                if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    // Example with the default list, if DAYLANDINGS at index 8 were the first
                    // totalled column: projectedColumns is 8, and colSpan is 6 because counting
                    // stops at ARRIVALTIME. In logbook view the page-total row skips 6 cells: cell
                    // 0 spans columns 0–5, cell 1 spans 6–7, and totals start at column 8. The
                    // running-total row skips 7, and its cell 0 spans 6–7.
                    colSpan = columns.TakeWhile(c => c.Configuration.FieldName != arrivalTimeFieldName && !c.Configuration.HasTotals).Count();
                    projectedColumns = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    cellTexts = cellTexts.Skip(projectedColumns - emptyCellsIndex).ToArray();
                }

                // MinHeight is the height CalculateRowsOnPage measured, so the band fills the page
                // the way pagination assumed.
                PdfFlowTableRow reportRow = reportTable.Rows.AddRowWithCells(cellTexts);
                reportRow.MinHeight = row.Height;

                for (int j = 0; j < reportRow.Cells.Count; j++)
                {
                    PdfFlowTableCell reportCell = reportRow.Cells[j];
                    PdfFlowTableStringCell reportStringCell = reportCell as PdfFlowTableStringCell;
                    // Uses the cell index as the column index, which only lines up for rows that
                    // were not shortened.
                    FieldConfiguration field = columns[j].Configuration;

                    // Remarks text reads left-aligned, while all other cells stay centered from
                    // the column defaults.
                    if (field.FieldName.ToUpperInvariant() == remarksFieldName)
                    {
                        reportCell.HorizontalAlign = PdfGraphicAlign.Left;
                    }

                    // Swaps the remarks cell for a composite of the formatted remarks text plus
                    // the flight's signature image. AddRowWithCells makes the same swap while
                    // measuring, so the measured row height already includes the image.
                    if (field.FieldName == remarksFieldName &&
                        reportOptions.DisplayFlightSignature &&
                        reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        string signaturePath = reportData.SignaturesContainer[row.FlightId];
                        PdfFlowTableCompositeCell signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize,
                            reportOptions.CellInnerMargin, signaturePath, reportStringCell.Content);
                        reportRow.Cells[j] = signatureRemarksCell;
                    }

                    if (IsTotalsRow(row.Type))
                    {
                        // Maps a cell of a shortened row back to its column. In the example above,
                        // cell 2 of the page-total row gives 2 + 8 − 2 = 8. Indices outside the
                        // column range get no totals styling.
                        int columnIndex = projectedColumns == 0 ? j : j + projectedColumns - emptyCellsIndex;
                        if (columnIndex >= 0 && columnIndex < columns.Length)
                        {
                            RenderColumn column = columns[columnIndex];
                            reportCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                            // The signature block is placed once per band: as the first cell of
                            // the page-total row on the leftmost segment, when that cell's column
                            // is not totalled. Its RowSpan of 3 reaches down over the rows below,
                            // which is why the running-total row starts further right.
                            if (colSpan >= 1 && pageDescriptor.PageIndex == 0 && j == 0 &&
                                !column.Configuration.HasTotals &&
                                row.Type == RowType.TotalsThisPage)
                            {
                                PdfFlowTableCompositeCell cell = new PdfFlowTableCompositeCell
                                {
                                    RowSpan = 3,
                                    ColSpan = (uint)colSpan,
                                    VerticalAlign = PdfGraphicAlign.Center
                                };

                                PdfFlowTableCompositeCell compositeCell = cell;
                                // Without PilotsSignature the spanning cell is still inserted,
                                // empty, so the cells after it keep their positions.
                                if (reportOptions.PilotsSignature)
                                {
                                    compositeCell.Content.Add(GetPilotSignatureContent());
                                }
                                reportRow.Cells[j] = compositeCell;
                            }

                            // The caption goes in the first cell after the signature block on the
                            // page-total row, and in cell 0 on other totals rows. It spans the two
                            // kept cells ahead of the totals.
                            if (logBookView)
                            {
                                if ((row.Type == RowType.TotalsThisPage && j == 1) ||
                                    (row.Type != RowType.TotalsThisPage && j == 0))
                                {
                                    if (pageDescriptor.PageIndex == 0)
                                    {
                                        reportCell.ColSpan = 2;
                                        reportStringCell.Content = GetTotalsCaption(row.Type);
                                        reportStringCell.HorizontalAlign = PdfGraphicAlign.Left;
                                        reportStringCell.Font = regularFont;
                                    }
                                }
                            }
                        }
                    }
                }

                // rowIndex also counts totals rows, but they come last in each band, so data rows
                // alternate cleanly. Only odd-indexed data rows are filled.
                if (rowIndex % 2 == 1 && row.Type == RowType.Data)
                {
                    reportRow.Background = grayBrush;
                }
            }

            page.Content.Add(reportTable);
            return page;
        }

        /// <summary>
        /// Finds the header row heights needed so every caption and section title fits. The same
        /// values are then applied on every page. Captions are measured at column width minus the
        /// horizontal header margins. Each result adds the vertical header margins and three border
        /// widths. Example: wrapped text 24 high, margins 3+3, border 0.5 gives 24 + 6 + 1.5 =
        /// 31.5.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            double verticalMargin = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            double horizontalMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;
            double borderWidth = reportOptions.BorderWidth.DtpPoints * 3;

            double maxCaptionRowHeight = 0;
            foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                FieldConfiguration configuration = column.Configuration;
                double textWidth = column.Width - horizontalMargin;
                double height = PdfTextEngine.GetStringHeight(configuration.Caption, regularFont, textWidth);

                if (maxCaptionRowHeight < height)
                {
                    maxCaptionRowHeight = height;
                }
            }
            maxCaptionRowHeight = maxCaptionRowHeight + verticalMargin + borderWidth;

            double maxSectionRowHeight = 0;
            // Section widths are summed per page. A section split across two segments is measured
            // at the narrower width on each page, and the tallest result wins. Section keys here
            // are case-sensitive.
            foreach (var page in columnsOnPageMap)
            {
                Dictionary<string, double> sections = new Dictionary<string, double>();
                foreach (var column in page.Value)
                {
                    string section = column.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (sections.ContainsKey(section))
                        {
                            sections[section] += column.Width;
                        }
                        else
                        {
                            sections.Add(section, column.Width);
                        }
                    }
                }

                foreach (var section in sections)
                {
                    double textWidth = section.Value - horizontalMargin;
                    double height = PdfTextEngine.GetStringHeight(section.Key, regularFont, textWidth);
                    if (maxSectionRowHeight < height)
                    {
                        maxSectionRowHeight = height;
                    }
                }
            }
            maxSectionRowHeight = maxSectionRowHeight + verticalMargin + borderWidth;

            return (maxCaptionRowHeight, maxSectionRowHeight);
        }

        /// <summary>
        /// Sizes every column, widens section groups so their titles fit, then packs columns
        /// greedily into page-width segments keyed 0, 1, 2 and so on. A column is as wide as the
        /// widest of: the longest caption word, every formatted value, and the formatted full
        /// total. The result is at least twice the font size when rows exist, plus the larger of
        /// the cell and header horizontal margins.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // Applied inside the row loop, so with no rows the caption's longest word alone sets
            // the width.
            var minColumnWidth = reportOptions.FontSize * 2;
            List<RenderColumn> columns = new List<RenderColumn>();

            for (int columnIndex = 0; columnIndex < allColumns.Length; columnIndex++)
            {
                FieldConfiguration field = allColumns[columnIndex];
                double width = GetTextMaxWidth(field.Caption);
                // Holds a total value, not a width. It starts at this column's prior total and
                // sums every row, so the longest possible running-total text can be measured.
                double totalWidth = field.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(columnIndex)) : 0;

                foreach (LogbookRowConfiguration row in allRows)
                {
                    object[] values = row.Values.ToArray();
                    double textWidth = Xfinium.Pdf.Graphics.Text.PdfTextEngine.MeasureString(GetFormattedCellContent(values[columnIndex], field), regularFont).Width;

                    if (width < textWidth)
                    {
                        width = textWidth;
                    }

                    if (width < minColumnWidth)
                    {
                        width = minColumnWidth;
                    }

                    if (field.HasTotals)
                    {
                        totalWidth += Convert.ToDouble(values[columnIndex]);
                    }
                }

                // A zero total is never measured, so only captions and values size that column.
                if (totalWidth != 0)
                {
                    double textWidth = PdfTextEngine.MeasureString(
                        GetFormattedCellContent(totalWidth, field), regularFont).Width;
                    if (width < textWidth)
                    {
                        width = textWidth;
                    }
                }

                // Takes whichever margin pair is larger, so both body and header cells fit.
                // Example: cell margins 2+2 and header margins 3+3 add 6.
                double minLeftInnerMargin = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
                double minRightInnerMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
                width = width + Math.Max(minLeftInnerMargin, minRightInnerMargin);

                // Remarks are fixed at 250 points, overriding everything measured and added above.
                if (field.FieldName.ToUpperInvariant() == remarksFieldName)
                {
                    width = 250;
                }

                columns.Add(new RenderColumn { Width = width, Configuration = field });
            }

            // Combined width of each named section across all columns, with case-sensitive keys.
            Dictionary<string, double> sectionsWidth = new Dictionary<string, double>();
            foreach (RenderColumn column in columns)
            {
                string section = column.Configuration.Section;
                if (!string.IsNullOrWhiteSpace(section))
                {
                    if (sectionsWidth.ContainsKey(section))
                    {
                        sectionsWidth[section] += column.Width;
                    }
                    else
                    {
                        sectionsWidth.Add(section, column.Width);
                    }
                }
            }

            // When a section title's longest word is wider than its columns, the shortfall is
            // split evenly among them. Example: a 120-wide word over columns of 40 and 30 adds 25
            // to each, giving 65 + 55 = 120. Recording 120 stops the section's other columns from
            // widening it again.
            foreach (RenderColumn column in columns)
            {
                FieldConfiguration configuration = column.Configuration;
                double textWidth = GetTextMaxWidth(configuration.Section);
                string section = configuration.Section;

                if (!string.IsNullOrWhiteSpace(section) && textWidth > sectionsWidth[section])
                {
                    var columnsInSection = columns.Where(c => c.Configuration.Section.ToUpperInvariant() == configuration.Section.ToUpperInvariant());
                    double difference = (textWidth - sectionsWidth[section]) / columnsInSection.Count();
                    foreach (RenderColumn columnInSection in columnsInSection)
                    {
                        columnInSection.Width += difference;
                    }
                    sectionsWidth[section] = textWidth;
                }
            }

            #region Split Columns on Pages

            // Greedy packing: a column joins the current segment while the running width stays
            // strictly below the available width. Example: with 700 available and widths 300, 300,
            // 200, segment 0 gets the first two and segment 1 starts with 200. If the first column
            // alone reaches the limit, segment 0 is stored empty.
            List<RenderColumn> singlePageColumns = new List<RenderColumn>();
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPaging = new Dictionary<int, IEnumerable<RenderColumn>>();
            int pageIndex = 0;
            double widthContainer = 0;
            double availableWidth = GetAvailableWidth();

            for (int i = 0; i < columns.Count; i++)
            {
                RenderColumn currentColumn = columns[i];
                widthContainer = widthContainer + currentColumn.Width;

                if (widthContainer < availableWidth)
                {
                    singlePageColumns.Add(currentColumn);
                    continue;
                }

                columnsOnPaging[pageIndex] = singlePageColumns;
                singlePageColumns = new List<RenderColumn> { currentColumn };

                widthContainer = currentColumn.Width;

                pageIndex++;
            }

            // Stores the last open segment, which may hold a single column.
            columnsOnPaging[pageIndex] = singlePageColumns.ToArray();

            #endregion

            return columnsOnPaging;
        }

        /// <summary>
        /// Splits rows into bands that fit the page height and appends a page-total row and a
        /// running-total row to each band. Heights come from measuring tables built by
        /// CreateReportTable, so they match the rendered tables: first the header, then one short
        /// row, then the data rows added one at a time.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            List<RenderRow> currentSectionRows = new List<RenderRow>();
            Dictionary<int, List<RenderRow>> pagesWithRows = new Dictionary<int, List<RenderRow>>();
            int pageIndex = 0;

            // All segments' columns go into one measuring table, so a row's height comes from its
            // tallest cell across every segment. Every page of a band then breaks after the same
            // row.
            List<RenderColumn> columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            var dummyTable = CreateReportTable(allColumns.Count());
            AddReportTableHeader(dummyTable, columns);

            double availableHeight = GetAvailableHeight();

            // The header repeats on each page, so its height is taken off the usable height first.
            double headerHeight = dummyTable.GetContentHeight(int.MaxValue);
            availableHeight = availableHeight - headerHeight;

            dummyTable = CreateReportTable(allColumns.Count());
            var tableRows = dummyTable.Rows;
            // A row of short index strings gives the height of a single-line row. Four of them are
            // reserved at the foot of every band, and the same height is used for the totals rows
            // below.
            var stringArray = Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray();
            tableRows.AddRowWithCells(stringArray);

            double emptyRowHeight = dummyTable.GetContentHeight(int.MaxValue);
            availableHeight = availableHeight - (emptyRowHeight * 4);

            dummyTable = CreateReportTable(allColumns.Count());
            SetColumnsWidth(dummyTable, columns);

            var contentHeight = dummyTable.GetContentHeight(int.MaxValue, true);

            int flightDateColumnIndex = GetColumnIndex(columns, "FLIGHTDATE");
            // A row's height is how much the measuring table grows when it is added, capped at the
            // usable height so a very tall row never claims more than one page. Example: usable
            // 500, content 480, and a row adding 30 gives 510, which is not below 500, so a new
            // band starts.
            for (int rowIndex = 0; rowIndex < allRows.Count(); rowIndex++)
            {
                LogbookRowConfiguration rowConfiguration = allRows[rowIndex];
                AddRowWithCells(dummyTable, rowConfiguration, columns);

                double newContentHeight = dummyTable.GetContentHeight(int.MaxValue, true);
                double dataRowHeight = Math.Min(newContentHeight - contentHeight, availableHeight);
                contentHeight = newContentHeight;
                bool fitToPage = newContentHeight < availableHeight;

                RenderRow dataRow = new RenderRow
                {
                    Height = dataRowHeight,
                    Type = RowType.Data,
                    FlightId = rowConfiguration.FlightId,
                    DutyPeriodId = rowConfiguration.DutyPeriodId,
                    Values = rowConfiguration.Values
                };

                if (fitToPage)
                {
                    currentSectionRows.Add(dataRow);
                }
                else
                {
                    // Closes the current band and starts the next with the row that did not fit.
                    // The measuring table is rebuilt holding only that row, so the next row's
                    // growth is measured from it.
                    pagesWithRows[pageIndex] = currentSectionRows;

                    currentSectionRows = new List<RenderRow> { dataRow };
                    pageIndex++;

                    dummyTable = CreateReportTable(allColumns.Count());
                    SetColumnsWidth(dummyTable, columns);
                    AddRowWithCells(dummyTable, rowConfiguration, columns);
                    contentHeight = dummyTable.GetContentHeight(int.MaxValue, true);
                }

                if (flightDateColumnIndex >= 0)
                {
                    rowConfiguration.Values[flightDateColumnIndex].Convert<DateTime?>();
                }
            }

            // Stores the last band. With no rows at all, band 0 is an empty list that still
            // receives totals rows.
            pagesWithRows[pageIndex] = currentSectionRows;

            //Logbook totals
            object[] totalsAggregator = new object[allColumns.Count()];

            //Itinerary totals
            object[] fullTotals = this.reportData.PriorTotals.ToArray();

            // Values are combined with CalculateTotal only for numeric field types. Other types
            // keep null, which GetFormattedCellContent shows as empty text.
            foreach (var pageRows in pagesWithRows)
            {
                totalsAggregator = new object[allColumns.Count()];

                foreach (RenderRow pageRow in pageRows.Value)
                {
                    for (int i = 0; i < pageRow.Values.Count(); i++)
                    {
                        var field = allColumns.ElementAt(i);
                        var value = pageRow.Values.ElementAt(i);

                        switch (field.FieldType)
                        {
                            // Flight numbers are identifiers, not counts, so they are left out.
                            // Page totals receive doubles, while running totals receive ints.
                            case "POSINTEGER":
                                if (field.FieldName != "FLIGHTNUMBER")
                                {
                                    totalsAggregator[i] = CalculateTotal(totalsAggregator[i], Convert.ToDouble(value));
                                    fullTotals[i] = CalculateTotal(fullTotals[i], Convert.ToInt32(value));
                                }
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                totalsAggregator[i] = CalculateTotal(totalsAggregator[i], Convert.ToDouble(value));
                                fullTotals[i] = CalculateTotal(fullTotals[i], Convert.ToDouble(value));
                                break;
                            // Flight distance is combined as a double, and other distance fields
                            // as ints.
                            case "DISTANCE":
                                if (field.FieldName == "FLIGHTDISTANCE")
                                {
                                    totalsAggregator[i] = CalculateTotal(totalsAggregator[i], Convert.ToDouble(value));
                                    fullTotals[i] = CalculateTotal(fullTotals[i], Convert.ToDouble(value));
                                    break;
                                }
                                totalsAggregator[i] = CalculateTotal(totalsAggregator[i], Convert.ToInt32(value));
                                fullTotals[i] = CalculateTotal(fullTotals[i], Convert.ToInt32(value));
                                break;
                        }
                    }
                }

                // ToArray snapshots both arrays, so later bands changing fullTotals do not alter
                // rows already added. Both totals rows use the single-line height reserved
                // earlier.
                pageRows.Value.Add(new RenderRow { Height = emptyRowHeight, Type = RowType.TotalsThisPage, Values = totalsAggregator.ToArray() });
                pageRows.Value.Add(new RenderRow { Height = emptyRowHeight, Type = RowType.TotalsIncludingThisPage, Values = fullTotals.ToArray() });
            }

            return pagesWithRows;
        }

        /// <summary>
        /// Builds the pilot signature block: two left-indented caption paragraphs, the second set
        /// 1.5 font sizes below the first. With a SignaturePath it returns a two-column table: the
        /// text on the left, and the signature image in a column as wide as SignatureSize.Width.
        /// </summary>
        private PdfFlowContent GetPilotSignatureContent()
        {
            bool signaturePathIsFilled = !string.IsNullOrWhiteSpace(reportOptions.SignaturePath);

            PdfFormattedContent content = new PdfFormattedContent();
            PdfFormattedParagraph paragraph = new PdfFormattedParagraph();

            paragraph.LeftIndentation = 4;
            paragraph.HorizontalAlign = PdfStringHorizontalAlign.Left;
            paragraph.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption1, regularFont));
            content.Paragraphs.Add(paragraph);

            paragraph = new PdfFormattedParagraph();
            paragraph.LeftIndentation = 4;
            paragraph.HorizontalAlign = PdfStringHorizontalAlign.Left;
            paragraph.SpacingBefore = reportOptions.FontSize * 1.5;
            paragraph.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption2, regularFont));
            content.Paragraphs.Add(paragraph);

            if (signaturePathIsFilled)
            {
                PdfFlowTableContent table = new PdfFlowTableContent(2);
                table.Columns[0].Width = 0;
                table.Columns[0].WidthIsRelativeToTable = true;
                table.Columns[1].Width = reportOptions.SignatureSize.Width.DtpPoints;
                table.Columns[1].WidthIsRelativeToTable = false;

                var headerRow = table.Rows.Add();
                PdfFlowTableCompositeCell compositeCell = new PdfFlowTableCompositeCell();
                compositeCell.Content.Add(new PdfFlowTextContent(content));
                compositeCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
                headerRow.Cells.Add(compositeCell);

                // Measured while the table holds only the text cell. The image height is then
                // capped at that height. Example: text 30 high and a configured signature 50 high
                // gives 30.
                double contentHeight = table.GetContentHeight(int.MaxValue);

                var tableImageCell = new PdfFlowTableImageCell(GetSignatureImage(reportOptions.SignaturePath));
                tableImageCell.ImageHeight = Math.Min(contentHeight, reportOptions.SignatureSize.Height.DtpPoints);
                tableImageCell.ImageWidth = reportOptions.SignatureSize.Width.DtpPoints;
                tableImageCell.InnerMargins = new PdfFlowContentMargins(2);
                tableImageCell.HorizontalAlign = PdfGraphicAlign.Left;
                tableImageCell.VerticalAlign = PdfGraphicAlign.Bottom;
                headerRow.Cells.Add(tableImageCell);

                return table;
            }
            else
            {
                // Without a signature path, the captions alone are returned with 4-point margins
                // all round.
                PdfFlowTextContent result = new PdfFlowTextContent(content);
                result.InnerMargins = new PdfFlowContentMargins(4);

                return result;
            }
        }

        /// <summary>
        /// Used for both the page tables and the measuring tables, so measured heights match
        /// rendered ones. Long words are not force-wrapped, which is why column widths start from
        /// the longest caption word.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            PdfFlowTableContent table = new PdfFlowTableContent(columnsCount);
            table.Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints);
            table.MinRowHeight = reportOptions.MinRowHeight.DtpPoints;

            var defaultCell = table.DefaultCell as PdfFlowTableStringCell;
            defaultCell.Font = regularFont;
            defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            defaultCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Adds two header rows. The top row gets one cell per run of consecutive columns sharing a
        /// section (compared case-insensitively), plus each unsectioned caption spanning both rows.
        /// The second row gets the captions of sectioned columns. With the default list, the top
        /// row holds 9 cells and the second row holds 9 captions.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            var captionsRow = table.HeaderRows.Add();
            var sectionsRow = table.HeaderRows.Add();

            PdfFlowTableStringCell sectionCell = null;
            string lastSection = null;

            foreach (RenderColumn field in columns)
            {
                FieldConfiguration fieldConfiguration = field.Configuration;

                if (string.IsNullOrEmpty(fieldConfiguration.Section))
                {
                    var captionsCell = new PdfFlowTableStringCell(field.Configuration.Caption);
                    captionsCell.RowSpan = 2;
                    captionsCell.Font = regularFont;

                    captionsRow.Cells.Add(captionsCell);
                    // An unsectioned column ends the current run, so the same section appearing
                    // again later starts a new cell.
                    sectionCell = null;
                }
                else
                {
                    if (sectionCell != null)
                    {
                        if (lastSection.ToUpperInvariant() == fieldConfiguration.Section.ToUpperInvariant())
                        {
                            // Widens the current section cell by one column for each further
                            // column in the same section.
                            sectionCell.ColSpan += 1;
                        }
                        else
                        {
                            lastSection = fieldConfiguration.Section;

                            sectionCell = new PdfFlowTableStringCell(field.Configuration.Section);
                            sectionCell.Font = regularFont;

                            captionsRow.Cells.Add(sectionCell);
                        }
                    }
                    else
                    {
                        lastSection = fieldConfiguration.Section;

                        sectionCell = new PdfFlowTableStringCell(field.Configuration.Section);
                        sectionCell.Font = regularFont;

                        captionsRow.Cells.Add(sectionCell);
                    }

                    var captionCell = new PdfFlowTableStringCell(field.Configuration.Caption);
                    captionCell.Font = regularFont;

                    sectionsRow.Cells.Add(captionCell);
                }
            }

            // The top row holds the section titles, so it takes sectionHeight. The second holds
            // the captions under them, so it takes captionHeight.
            captionsRow.MinHeight = sectionHeight;
            sectionsRow.MinHeight = captionHeight;

            StyleReportTableHeaderRow(captionsRow);
            StyleReportTableHeaderRow(sectionsRow);
        }

        /// <summary>
        /// Header cells get black multiline text without forced word breaks, centered both ways,
        /// with the header inner margins.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (PdfFlowTableCell cell in headerRow.Cells)
            {
                if (cell is PdfFlowTableStringCell stringCell)
                {
                    stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                    stringCell.Multiline = true;
                    stringCell.ForceLongWordsWrap = false;
                }
                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.VerticalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Adds a row to a measuring table with the same remarks-plus-signature swap
        /// GenerateSinglePage makes, so pagination accounts for signature images.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            string[] cells = GetFormattedCells(row.Values, columns);
            var tableRow = table.Rows.AddRowWithCells(cells);

            for (int i = 0; i < tableRow.Cells.Count; i++)
            {
                if (tableRow.Cells[i] is PdfFlowTableStringCell cell)
                {
                    if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName &&
                        reportOptions.DisplayFlightSignature &&
                        reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        string signaturePath = reportData.SignaturesContainer[row.FlightId];
                        PdfFlowTableCompositeCell signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize,
                            reportOptions.CellInnerMargin, signaturePath, cell.Content);
                        tableRow.Cells[i] = signatureRemarksCell;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the word with the most characters, split on ordinary spaces only; ties go to the
        /// later word. It then measures that word in the regular font. Example: "Records of Flight
        /// Leg" measures "Records".
        /// </summary>
        private double GetTextMaxWidth(string text)
        {
            return Xfinium.Pdf.Graphics.Text.PdfTextEngine.MeasureString(text.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current), regularFont).Width;
        }

        /// <summary>
        /// Case-insensitive lookup. It returns -1 when no column has the field name.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            var resultColumn = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);
            return columns.ToList().IndexOf(resultColumn);
        }

        /// <summary>
        /// Pairs values and columns by position, so columns must have at least as many entries as
        /// there are values.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            List<string> texts = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++)
            {
                object value = rowValues.ElementAt(i);
                FieldConfiguration currentColumnConfiguration = columns.ElementAt(i).Configuration;
                string text = GetFormattedCellContent(value, currentColumnConfiguration);
                texts.Add(text);
            }

            return texts.ToArray();
        }

        /// <summary>
        /// Formats a value for its field type. A null value becomes empty text before any
        /// conversion is tried.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string formattedText = string.Empty;
            if (value == null)
            {
                return formattedText;
            }

            switch (fieldConfiguration.FieldType)
            {
                // Dates appear as year.month.day.
                case "DATE":
                    DateTime? date = value == null ? (DateTime?)null : value.Convert<DateTime?>();
                    formattedText = date.FormatDateForDisplay("yyyy.MM.dd");
                    break;
                case "POSINTEGER":
                    // Flight numbers are shown as stored, with no number formatting.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        formattedText = value.ToString();
                        break;
                    }
                    formattedText = Convert.ToInt32(value).ToFormattedString();
                    break;
                case "FLIGHTTIME":
                    formattedText = Convert.ToDouble(value).ToFormattedString(reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    formattedText = Convert.ToDouble(value).ToFormattedString();
                    break;
                case "DISTANCE":
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        formattedText = Convert.ToDouble(value).ToFormattedString(false, reportOptions.FlightDistanceUnits);
                        break;
                    }
                    formattedText = Convert.ToInt32(value).ToFormattedString(false);
                    break;
                case "TIMEOFDAY":
                    // Time-of-day values must already be strings. The UTC format, minute
                    // granularity and hide-time-type options control the output.
                    formattedText = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity,
                        reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    // True becomes a check mark, and false becomes empty text.
                    formattedText = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    formattedText = value.ToString();
                    break;
            }

            return formattedText;
        }

        /// <summary>
        /// Captions for the totals rows. Any other row type gets empty text.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "本⻚总计 Page Total";
                case RowType.TotalsPriorThisPage:
                    return "PREVIOUS TOTALS";
                case RowType.TotalsIncludingThisPage:
                    return "累计 Total";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Covers all three totals types. CalculateRowsOnPage creates only the page-total and
        /// running-total rows.
        /// </summary>
        private bool IsTotalsRow(RowType type)
        {
            return
                type == RowType.TotalsThisPage ||
                type == RowType.TotalsIncludingThisPage ||
                type == RowType.TotalsPriorThisPage;
        }

        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>
            {
                new FieldConfiguration { Caption = "1. ⽇期 Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration { Caption = "2. 航空器 型号 Type of A/C", FieldName = "ACTYPE", FieldType="ACTYPE" },
                new FieldConfiguration { Caption = "3. 航空器 登记号 Reg.", FieldName = "ACREG", FieldType="ACREGISTRATION" },
                new FieldConfiguration { Section = "4. 航段记录 Records of Flight Leg",
                    Caption = "\u2000出发站\u2000 From", FieldName = "DEPARTUREAIRPORT", FieldType="AIRPORT" },
                new FieldConfiguration { Section = "4. 航段记录 Records of Flight Leg",
                    Caption = "\u2000到达站\u2000 To", FieldName = "ARRIVALAIRPORT", FieldType="AIRPORT" },
                new FieldConfiguration { Section = "4. 航段记录 Records of Flight Leg",
                    Caption = "\u2000滑出时刻\u2000 DEP.", FieldName = "DEPARTURETIME", FieldType="TIMEOFDAY" },
                new FieldConfiguration { Section = "4. 航段记录 Records of Flight Leg",
                    Caption = "\u2000滑⼊时刻\u2000 ARR.", FieldName = "ARRIVALTIME", FieldType="TIMEOFDAY" },
                new FieldConfiguration { Caption = "5. 航班号 Flight Number", FieldName = "AIRLINEFLIGHTNUMBER", FieldType="STEXT10" },
                new FieldConfiguration { Section = "6. 着陆次数 Landings", Caption = "昼间 Day", FieldName = "DAYLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "6. 着陆次数 Landings", Caption = "夜间 Night", FieldName = "NIGHTLANDINGS", FieldType="POSINTEGER" },
                new FieldConfiguration { Section = "7. 驾驶员⻜⾏经历时间 Flight Time", Caption = "机⻓ PIC", FieldName = "PICTIME", FieldType="FLIGHTTIME" },
                new FieldConfiguration { Section = "7. 驾驶员⻜⾏经历时间 Flight Time", Caption = "副驾驶 F/O", FieldName = "SICTIME", FieldType="FLIGHTTIME" },
                new FieldConfiguration { Section = "7. 驾驶员⻜⾏经历时间 Flight Time", Caption = "夜间 Night", FieldName = "NIGHTTIME", FieldType="FLIGHTTIME" },
                new FieldConfiguration { Caption = "8. 机⻓/教员签字 PIC or Instructor's Signature", FieldName = "NAMEOFPIC", FieldType="PERSON" },
                new FieldConfiguration { Caption = "9. 备注 Remarks", FieldName = "ETCTEXT", FieldType="ETCTEXT" }
            };
        }
    }
}
