/*
 * Lays out rows of flight data as a table spread over PDF flow pages, splitting columns across
 * side-by-side pages when they are too wide and rows across successive pages when they are too
 * tall. GeneratePages sizes and groups the columns, derives the header row heights, then measures
 * rows against all columns together to split them into row pages, each closed by three
 * running-total rows. Each row page is then emitted once per column page, carrying only that
 * page's slice of values, with header content and totals captions on the first column page only.
 * captionHeight, sectionHeight and indexNumber are shared between these steps, so their order
 * matters.
 */
namespace ReportEngine {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Vici.Core;
    using Xfinium.Pdf;
    using Xfinium.Pdf.FlowDocument;
    using Xfinium.Pdf.Graphics;
    using Xfinium.Pdf.Graphics.Text;
    using Xfinium.Pdf.Graphics.FormattedContent;
    using ReportEngine.Helpers;
    using static ReportEngine.EasaFCLReportOptions;
    using System.Collections;
    using System.Linq.Expressions;
    /// <summary>
    /// Reads fonts, logo details and the header bottom margin from base members such as
    /// regularFont, boldFont, logoHeight and headerBottomMargin, but sets none of them.
    /// </summary>
    public class EasaFCLReport : FlowReport {
        private readonly EasaFCLReportOptions reportOptions;
        private readonly EasaFCLReportData reportData;
        /// <summary>
        /// Column definitions in display order. Position i here is assumed to match position i in
        /// every row's Values and in PriorTotals, because the sizing, formatting and totals code
        /// all index by position.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// The source rows are taken once as an array, so the sizing and paging passes iterate the
        /// same snapshot.
        /// </summary>
        private readonly LogbookRowConfiguration[] allRows;
        /// <summary>
        /// Recomputed for every generated page in GenerateSinglePage from the contact setting and
        /// the logo, and read only there.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Minimum heights of the caption header row and the section header row. GeneratePages sets
        /// them before any header is built, since AddReportTableHeader applies them.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;
        /// <summary>
        /// Running header index number. AddReportTableHeader advances it once per unsectioned
        /// column or section group, and GeneratePages resets it to 1 for each row page, so
        /// numbering continues from left to right across that row page's column pages.
        /// </summary>
        private int indexNumber;
        /// <summary>
        /// Field name that marks the remarks column. That column gets a fixed width, left
        /// alignment, flight signatures and the pilot signature span in the totals block.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EasaFCLReport"/> class.
        /// </summary>
        public EasaFCLReport(EasaFCLReportOptions reportOptions, EasaFCLReportData reportData) :base(reportOptions, reportData) {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            // Taken as arrays once here; every later pass indexes them by column position.
            this.allColumns = reportData.Columns.ToArray();
            this.allRows = reportData.Rows.ToArray();
        }
        /// <summary>
        /// Emits pages in row-page-major order: all column pages of the first row page, then all
        /// column pages of the next, and so on. Each page's IsOddPage flag is set by flipping a
        /// single flag for every emitted page, starting with false. The flag does not follow the
        /// row page.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages() {
            // Column widths come first because the header heights and the row heights are both
            // measured at these widths.
            var columnsOnPageMap = this.CalculateColumnsOnPage();
            (this.captionHeight, this.sectionHeight) = this.CalculateMinHeaderRowHeight(columnsOnPageMap);
            // Must run after the header heights above. CalculateRowsOnPage builds a header to
            // measure it, and AddReportTableHeader applies captionHeight and sectionHeight.
            var rowsOnPageMap = this.CalculateRowsOnPage(columnsOnPageMap);
            var pages = new List<FlowPage>();
            var isOddPage = false;
            foreach (var rowsPageMapItem in rowsOnPageMap) {
                // skipRows and takeRows count columns, not rows. They select the slice of each
                // row's Values that belongs to the current column page.
                var skipRows = 0;
                var takeRows = 0;
                // Restarted for each row page, so its column pages number their header groups 1,
                // 2, 3 and onward without gaps. This also undoes the advances made while
                // CalculateRowsOnPage measured the header.
                this.indexNumber = 1;
                var renderRowPages = new List<FlowPage>();
                foreach(var columnsPageMapItem in columnsOnPageMap) {
                    var pageDescriptor = new LogbookViewPageDescriptor {
                        PageNumber = rowsPageMapItem.Key
                    };
                    takeRows = columnsPageMapItem.Value.Count();
                    pageDescriptor.Columns = columnsPageMapItem.Value.ToArray();
                    // Both the Select and the Skip/Take are lazy. GenerateSinglePage materializes
                    // the rows before skipRows is advanced below, so each page reads its own
                    // slice. Example: with column pages of 10 and 8 columns, the first page takes
                    // values 0–9 and the second skips 10 and takes 8.
                    pageDescriptor.Rows = rowsPageMapItem.Value
                        .Select(r => new RenderRow() {
                            Height = r.Height,
                            Type = r.Type,
                            FlightId = r.FlightId,
                            Values = r.Values.Skip(skipRows).Take(takeRows)
                        });
                    pageDescriptor.PageIndex = columnsPageMapItem.Key;
                    // Passed on to GetPageMargin when the header margins are chosen.
                    pageDescriptor.IsOddPage = isOddPage;
                    var renderRowPage = this.GenerateSinglePage(pageDescriptor);
                    renderRowPages.Add(renderRowPage);
                    skipRows += takeRows;
                    isOddPage = !isOddPage;
                }
                pages.AddRange(renderRowPages);
            }
            return pages;
        }

        /// <summary>
        /// Builds one page: an optional header, then a table of the page's columns holding its data
        /// rows and its three totals rows. Only the first column page, PageIndex 0, gets header
        /// content and spanning totals captions. Later column pages get an empty header of the same
        /// height and show every total value in its own cell.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor) {
            var page = new FlowPage {
                PageDescriptor = pageDescriptor
            };
            var contactInfo = string.Empty;
            // The header height comes from the measured contact text. The name is measured as one
            // line, the setup text as multiline, and any other setting gives zero.
            switch (this.reportOptions.Contact) {
                case Contact.Name:
                    this.pageHeaderHeight = PdfTextEngine.MeasureString(this.reportData.ContactName, this.regularFont).Height;
                    contactInfo = this.reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    this.pageHeaderHeight = this.reportData.ContactInfo.MeasureMultiline(this.regularFont).Height;
                    contactInfo = this.reportData.ContactInfo;
                    break;
                default:
                    this.pageHeaderHeight = 0;
                    contactInfo = string.Empty;
                    break;
            }
            // With a logo, the header is as tall as the taller of the text and the logo. Either
            // way, a non-zero header gets headerBottomMargin added. Example: text 24, logo 40 and
            // margin 6 give 46. A logo with no contact text still gives the logo height plus the
            // margin.
            if (this.IsLogoAvailable()) {
                this.pageHeaderHeight = Math.Max(this.pageHeaderHeight, this.logoHeight) + this.headerBottomMargin;
            }
            else if (this.pageHeaderHeight != 0) {
                this.pageHeaderHeight += this.headerBottomMargin;
            }
            // A zero height means there is no contact text and no logo, so the page gets no header
            // at all.
            if (this.pageHeaderHeight != 0) {
                var header = new PdfFlowDocumentHeader();
                if (pageDescriptor.PageIndex == 0) {
                    var margin = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints;
                    var logoImage = this.GetLogoImage();
                    // If no logo image is returned, the contact text is shown on its own, with the
                    // font of its first text block set to regularFont.
                    if (logoImage == null) {
                        var headerFormattedContent = new PdfFormattedContent(contactInfo);
                        (((headerFormattedContent.Paragraphs.First() as PdfFormattedParagraph).Blocks
                            .First() as PdfFormattedTextBlock).Font) = this.regularFont;
                        var content = new PdfFlowTextContent(headerFormattedContent) {
                            OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin)
                        };
                        header.Content.Add(content);
                    } else {
                        // A two-column table puts the logo on the left at logoHeight and the
                        // contact text in the second cell, wrapped and right-aligned.
                        var logoTable = new PdfFlowTableContent(2) {
                            OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin)
                        };
                        var headerTableRow = logoTable.Rows.AddRowWithCells(logoImage, contactInfo);
                        (headerTableRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = this.logoHeight;
                        (headerTableRow.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                        (headerTableRow.Cells[1] as PdfFlowTableStringCell).Font = this.regularFont;
                        (headerTableRow.Cells[1]).HorizontalAlign = PdfGraphicAlign.Far;
                        header.Content.Add(logoTable);
                    }
                }
                else {
                    // Later column pages get an empty header whose top margin is pushed down by
                    // the header height. This reserves the same vertical band the first column
                    // page fills with content.
                    var margin = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints + this.pageHeaderHeight;
                }
                page.Header = header;
            }
            
            var pageColumns = pageDescriptor.Columns.ToArray();
            var pageTable = this.CreateReportTable(pageColumns.Count());
            this.AddReportTableHeader(pageTable, pageColumns);
            // Widths are absolute values from the sizing pass, not fractions of the table width.
            // Column i of the table is tied to page column i, the same order AddReportTableHeader
            // used.
            for (int i = 0; i < pageTable.Columns.Count; i++) {
                var pageTableColumn = pageTable.Columns[i];
                pageTableColumn.VerticalAlign = PdfGraphicAlign.Center;
                pageTableColumn.HorizontalAlign = PdfGraphicAlign.Center;
                pageTableColumn.Width = pageColumns.ElementAt(i).Width;
                pageTableColumn.WidthIsRelativeToTable = false;
            }
            var pageRows = pageDescriptor.Rows.ToArray();
            foreach (var renderRow in pageRows) {
                // Cells are formatted against this page's columns. The values were already cut to
                // those columns in GeneratePages.
                var rowValues = this.GetFormattedCells(renderRow.Values, pageColumns);
                var startColumn = 0;
                // On the first column page, a totals row keeps only one of the leading columns
                // that have no totals, and that cell later carries a caption spanning all of them.
                // Example: three leading non-total columns give startColumn 3. Skip(2) then keeps
                // values from the third column onward, and that first cell gets ColSpan 3.
                if (this.IsTotalsRow(renderRow.Type) && pageDescriptor.PageIndex == 0) {
                    startColumn = pageColumns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    rowValues = rowValues.Skip(startColumn - 1).ToArray();
                }
                var tableRow = pageTable.Rows.AddRowWithCells(rowValues);
                // Sets the height measured in CalculateRowsOnPage over all columns, so the same
                // row is equally tall on every column page.
                tableRow.MinHeight = renderRow.Height;
                // Holds the index of a remarks cell to drop from the second and third totals rows.
                // It is removed only after the loop, so i keeps matching pageColumns while the
                // cells are walked.
                var coveredCellIndex = -1;
                for (int i = 0; i < tableRow.Cells.Count; i++) {
                    var tableRowCell = tableRow.Cells[i];
                    PdfFlowTableStringCell rowStringCell = (PdfFlowTableStringCell)tableRowCell;
                    var columnConfiguration = pageColumns[i].Configuration;
                    // The remarks column is left-aligned; every other cell keeps the centered
                    // alignment set on the table columns.
                    if (columnConfiguration.FieldName.ToUpperInvariant() == this.remarksFieldName) {
                        tableRowCell.HorizontalAlign = PdfGraphicAlign.Near;
                    }
                    // When signatures are shown and one is stored for this flight, the text cell
                    // is replaced by the cell GetSignatureRemarksCell returns for the SVG and the
                    // existing text.
                    if ((columnConfiguration.FieldName == this.remarksFieldName) &&
                        this.reportOptions.DisplayFlightSignature &&
                        this.reportData.SignaturesContainer.ContainsKey(renderRow.FlightId)) {
                            string svg = this.reportData.SignaturesContainer[renderRow.FlightId];
                            var remarksCell = GetSignatureRemarksCell(this.reportOptions.FlightSignatureSize, this.reportOptions.CellInnerMargin, svg, rowStringCell.Content);
                            tableRow.Cells[i] = remarksCell;
                    }
                    // Totals rows get explicit black borders. index maps a cell position back to
                    // pageColumns, undoing the Skip above. Example: with startColumn 3, cell 0 is
                    // page column 2 and cell 1 is page column 3.
                    if (this.IsTotalsRow(renderRow.Type)) {
                        var index = startColumn == 0 ? i : i + startColumn - 1;
                        var pc = pageColumns[index];
                        tableRowCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));
                        // Only the spanning first cell on the first column page becomes the bold,
                        // right-aligned caption. Interior borders are removed so the three
                        // captions read as one block: the last totals row keeps its bottom border,
                        // and the first two lose both their top and bottom borders.
                        if (pageDescriptor.PageIndex == 0 && i == 0 && !pc.Configuration.HasTotals) {
                            tableRowCell.ColSpan = (uint)startColumn;
                            rowStringCell.Content = this.GetTotalsCaption(renderRow.Type);
                            rowStringCell.HorizontalAlign = PdfGraphicAlign.Far;
                            rowStringCell.Font = this.boldFont;
                            if (renderRow.Type == RowType.TotalsIncludingThisPage) {
                                tableRowCell.Borders.Top = null;
                            }
                            else {
                                tableRowCell.Borders.Top = null;
                                tableRowCell.Borders.Bottom = null;
                            }
                        }
                        if (pc.Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName) {
                            // The pilot signature cell is placed on the first totals row and spans
                            // all three, so the signature sits beside the whole totals block. The
                            // two later totals rows leave out their own remarks cells at this
                            // position.
                            if (renderRow.Type == RowType.TotalsThisPage) {
                                // Top-aligned and spanning all three totals rows. It stays empty
                                // when the pilot signature option is off.
                                var pilotSignatureCell = new PdfFlowTableCompositeCell {
                                    RowSpan = 3,
                                    VerticalAlign = PdfGraphicAlign.Near
                                };
                                if (this.reportOptions.PilotsSignature) {
                                    pilotSignatureCell.Content.Add(this.GetPilotSignatureContent());
                                }
                                tableRow.Cells[i] = pilotSignatureCell;
                            }
                            else {
                                coveredCellIndex = i;
                            }
                        }
                    }
                }
                if (coveredCellIndex >= 0) {
                    tableRow.Cells.RemoveAt(coveredCellIndex);
                }
            }
            page.Content.Add(pageTable);
            return page;
        }

        /// <summary>
        /// Returns minimum heights for the caption header row and the section header row. Captions
        /// are measured wrapped to their column width minus the left and right header margins.
        /// Sections are measured against the summed width of their columns on each column page.
        /// Both results then add the top and bottom header margins and three border widths.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap) {
            var topMargin = reportOptions.HeaderInnerMargin.Top.DtpPoints;
            var bottomMargin = reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var leftMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints;
            var rightMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints;
            var borderWidth = reportOptions.BorderWidth.DtpPoints * 3;
            double captionHeight = 0;

            // The tallest caption over every column of every column page sets one height shared by
            // all pages. Example: a column 60 wide with header margins of 2 and 2 wraps its
            // caption within 56.
            foreach (var column in columnsOnPageMap.SelectMany(c => c.Value)) {
                var fieldConfiguration = column.Configuration;
                double maxTextWidth = column.Width - leftMargin - rightMargin;
                var textHeight = PdfTextEngine.GetStringHeight(fieldConfiguration.Caption, regularFont, maxTextWidth);
                if (captionHeight < textHeight) {
                    captionHeight = textHeight;
                }
            }

            captionHeight = captionHeight + topMargin + bottomMargin + borderWidth;
            double sectionHeight = 0;
            foreach (var columnsPageMapItem in columnsOnPageMap) {
                // Widths are grouped per column page and keyed by exact section text. A section
                // split across two column pages is therefore measured against only its part on
                // each page.
                var sections = new Dictionary<string, double>();
                foreach (var columnOnPage in columnsPageMapItem.Value) {
                    var section = columnOnPage.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(section)) {
                        if (sections.ContainsKey(section)) {
                            sections[section] += columnOnPage.Width;
                        }
                        else {
                            sections.Add(section, columnOnPage.Width);
                        }
                    }
                }
                foreach (var section in sections) {
                    double maxTextWidth = section.Value - leftMargin - rightMargin;
                    var textHeight = PdfTextEngine.GetStringHeight(section.Key, regularFont, maxTextWidth);
                    if (sectionHeight < textHeight) {
                        sectionHeight = textHeight;
                    }
                }
            }
            sectionHeight = sectionHeight + topMargin + bottomMargin + borderWidth;
            return (captionHeight, sectionHeight);
        }

        /// <summary>
        /// Sizes each column, then splits the columns in order into groups that fit the available
        /// width; the keys are column page indexes from 0. A width is the largest of the widest
        /// caption word, every formatted value, the formatted grand total and a floor, plus the
        /// larger margin pair. The remarks column is then forced to 250, and narrow sections widen
        /// their columns.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage() {
            // Floor for content width. Example: a font size of 8 keeps every column at 16 or more
            // before margins.
            int magicCellWidth = this.reportOptions.FontSize * 2;
            var columnsWidth = new List<RenderColumn>();
            for (int i = 0; i < this.allColumns.Length; i++) {
                var column = this.allColumns[i];
                double width = this.GetTextMaxWidth(column.Caption);
                double total = column.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i)) : 0;
                foreach (var row in this.allRows) {
                    var values = row.Values.ToArray();
                    double valueWidth = PdfTextEngine.MeasureString(this.GetFormattedCellContent(values[i], column), this.regularFont).Width;
                    if (width < valueWidth) {
                        width = valueWidth;
                    }
                    // The floor is applied inside the row loop, so it only takes effect when there
                    // is at least one row.
                    if (width < magicCellWidth) {
                        width = magicCellWidth;
                    }
                    // The grand total is measured too, so a totals row does not overflow the
                    // column. Like the totals-to-date row, it includes the prior totals, and it is
                    // measured only when non-zero.
                    if (column.HasTotals) {
                        total += Convert.ToDouble(values[i]);
                    }
                }
                if (total != 0) {
                    double totalWidth = PdfTextEngine.MeasureString(this.GetFormattedCellContent(total, column), this.regularFont).Width;
                    if (width < totalWidth) {
                        width = totalWidth;
                    }
                }

                // Adding calculated margins
    
                double leftCellMargin = this.reportOptions.CellInnerMargin.Left.DtpPoints;
                double rightCellMargin = this.reportOptions.CellInnerMargin.Right.DtpPoints;
                double leftHeaderMargin = this.reportOptions.HeaderInnerMargin.Left.DtpPoints;
                double rightHeaderMargin = this.reportOptions.HeaderInnerMargin.Right.DtpPoints;

                double cellMargin = leftCellMargin + rightCellMargin;
                double headerMargin = leftHeaderMargin + rightHeaderMargin;
                // One width serves both data cells and header cells, so the larger of the two
                // margin pairs is added. Example: cell margins of 2 and 2 with header margins of 3
                // and 3 add 6.
                width += Math.Max(cellMargin, headerMargin);
                // The remarks column gets a fixed 250, whatever its content or margins; its
                // multiline cells wrap within that width.
                if (column.FieldName.ToUpperInvariant() == this.remarksFieldName) {
                    width = 250;
                }
                columnsWidth.Add(new RenderColumn {
                    Width = width,
                    Configuration = column
                });
            }
            // Sums column widths per exact section text. Each sum is then compared with the width
            // of the section title's widest word.
            var sections = new Dictionary<string, double>();
            foreach (var column in columnsWidth) {
                var section = column.Configuration.Section;
                if (!string.IsNullOrWhiteSpace(section)) {
                    if (sections.ContainsKey(section)) {
                        sections[section] += column.Width;
                    }
                    else {
                        sections.Add(section, column.Width);
                    }
                }
            }
            // When a section title's widest word is wider than its columns together, the
            // difference is split equally among those columns. Example: a word 90 wide over
            // columns of 30 and 30 adds 15 to each. Storing the new sum keeps later columns of the
            // same section from widening it again.
            foreach (var column in columnsWidth) {
                var fieldConfiguration = column.Configuration;
                double sectionWidth = this.GetTextMaxWidth(fieldConfiguration.Section);
                string section = fieldConfiguration.Section;
                if (!(string.IsNullOrWhiteSpace(section))) {
                    if (sectionWidth > sections[section]) {
                        var sectionColumns = columnsWidth.Where(c => c.Configuration.Section.ToUpperInvariant() == fieldConfiguration.Section.ToUpperInvariant());
                        var additionalWidth = (sectionWidth - sections[section]) / sectionColumns.Count();
                        foreach (var sectionColumn in sectionColumns) {
                            sectionColumn.Width += additionalWidth;
                        }
                        sections[section] = sectionWidth;
                    }
                }
            }
            // Greedy split: columns are added while the running width stays strictly below the
            // available width. The column that reaches or passes it opens the next page. Example:
            // an available width of 500 and widths 200, 200 and 150 give pages [200, 200] and
            // [150].
            var columnsOnPage = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
            var currentPageIndex = 0;
            double pageWidth = 0;
            double availableWidth = this.GetAvailableWidth();
            for (int i = 0; i < columnsWidth.Count; i++) {
                var column = columnsWidth[i];
                pageWidth += column.Width;
                if (pageWidth < availableWidth) {
                    columnsOnPage.Add(column);
                }
                else {
                    columnsOnPageMap[currentPageIndex] = columnsOnPage;
                    columnsOnPage = new List<RenderColumn> { column };
                    pageWidth = column.Width;
                    currentPageIndex++;
                }
            }
            // The last group is stored after the loop, so the final column page is always present.
            columnsOnPageMap[currentPageIndex] = columnsOnPage.ToArray();
            return columnsOnPageMap;
        }

        /// <summary>
        /// Splits the data rows into row pages by height and appends three totals rows to each.
        /// Heights are measured on scratch tables holding every column at once, so one split and
        /// one set of row heights serve all column pages of the same rows.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap) {
            var rowsOfCurrentPage = new List<RenderRow>();
            var rowsOnPage = new Dictionary<int, List<RenderRow>>();
            var currentPageIndex = 0;
            // Flattens the column pages back into one list in their original order.
            var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();
            var table = this.CreateReportTable(this.allColumns.Count());
            // Measures the header built over all columns, and the usable height is reduced by it.
            // Building it also advances indexNumber, which GeneratePages resets later.
            this.AddReportTableHeader(table, columns);
            double availableHeight = this.GetAvailableHeight();
            double headerHeight = table.GetContentHeight(int.MaxValue);
            availableHeight = availableHeight - headerHeight;
            table = this.CreateReportTable(this.allColumns.Count());
            var tableRows = table.Rows;
            // A row of column index numbers measures the height of a single-line row. Four of
            // these lines are reserved, and each totals row appended below is given this height.
            tableRows.AddRowWithCells(Enumerable.Range(0, this.allColumns.Count()).Select((x) => x.ToString()).ToArray());
            double lineHeight = table.GetContentHeight(int.MaxValue);
            availableHeight = availableHeight - (lineHeight * 4);
            table = this.CreateReportTable(this.allColumns.Count());
            this.SetColumnsWidth(table, columns);
            // Baseline height of an empty table at the final column widths. Each row's height is
            // how much the content grows when that row is added.
            double lastPageContentHeight = table.GetContentHeight(int.MaxValue, true);
            for (int i = 0; i < this.allRows.Count(); i++) {
                var row = this.allRows[i];
                this.AddRowWithCells(table, row, columns);
                double contentHeight = table.GetContentHeight(int.MaxValue, true);
                // The row's height is the growth in table height, capped at the usable height.
                // Example: content 120 before the row and 138 after gives a height of 18.
                double renderRowHeight = Math.Min(contentHeight - lastPageContentHeight, availableHeight);
                lastPageContentHeight = contentHeight;
                // A row fits while the table including it stays strictly below the usable height.
                bool shouldAddRow = contentHeight < availableHeight;
                var renderRow = new RenderRow {
                    Height = renderRowHeight,
                    Type = RowType.Data,
                    FlightId = row.FlightId,
                    DutyPeriodId = row.DutyPeriodId,
                    Values = row.Values
                };
                if (shouldAddRow) {
                    rowsOfCurrentPage.Add(renderRow);
                }
                else {
                    // The overflowing row opens the next page. A fresh scratch table holding only
                    // that row becomes the baseline for the rows after it.
                    rowsOnPage[currentPageIndex] = rowsOfCurrentPage;
                    rowsOfCurrentPage = new List<RenderRow> { renderRow };
                    currentPageIndex++;
                    table = this.CreateReportTable(this.allColumns.Count());
                    this.SetColumnsWidth(table, columns);
                    this.AddRowWithCells(table, row, columns);
                    lastPageContentHeight = table.GetContentHeight(int.MaxValue, true);
                }
            }
            // The last page is stored after the loop. With no rows at all, page 0 is an empty list
            // that still receives the three totals rows.
            rowsOnPage[currentPageIndex] = rowsOfCurrentPage;
            // Running totals are seeded with the prior totals. currentPriorTotals holds what came
            // before the current page, and overallTotals holds everything including it.
            var currentPriorTotals = reportData.PriorTotals.ToArray();
            var currentPageTotals = new object[this.allColumns.Count()];
            var overallTotals = reportData.PriorTotals.ToArray();
            foreach (var rowsPageMapItem in rowsOnPage) {
                // Per-page sums start as nulls, and each null is passed to CalculateTotal with the
                // first value of its column.
                currentPageTotals = new object[this.allColumns.Count()];
                foreach (var renderRow in rowsPageMapItem.Value) {
                    for (int i = 0; i < renderRow.Values.Count(); i++) {
                        var column = this.allColumns.ElementAt(i);
                        var columnValue = renderRow.Values.ElementAt(i);
                        // Only POSINTEGER (except flight numbers), FLIGHTTIME, MONEY and DISTANCE
                        // are summed. Any other type leaves its cell null, which
                        // GetFormattedCellContent renders as an empty string.
                        switch (column.FieldType) {
                            case "POSINTEGER":
                                if (column.FieldName != "FLIGHTNUMBER") {
                                    currentPageTotals[i] = this.CalculateTotal(currentPageTotals[i], Convert.ToDouble(columnValue));
                                    overallTotals[i] = this.CalculateTotal(overallTotals[i], Convert.ToInt32(columnValue));
                                }
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                currentPageTotals[i] = this.CalculateTotal(currentPageTotals[i], Convert.ToDouble(columnValue));
                                overallTotals[i] = this.CalculateTotal(overallTotals[i], Convert.ToDouble(columnValue));
                                break;
                            case "DISTANCE":
                                // Flight distance is summed as a double; other distances go
                                // through Convert.ToInt32 first.
                                if (column.FieldName == "FLIGHTDISTANCE") {
                                    currentPageTotals[i] = this.CalculateTotal(currentPageTotals[i], Convert.ToDouble(columnValue));
                                    overallTotals[i] = this.CalculateTotal(overallTotals[i], Convert.ToDouble(columnValue));
                                    break;
                                } else {
                                    currentPageTotals[i] = this.CalculateTotal(currentPageTotals[i], Convert.ToInt32(columnValue));
                                    overallTotals[i] = this.CalculateTotal(overallTotals[i], Convert.ToInt32(columnValue));
                                    break;
                                }
                        }
                    }
                }
                // Each totals row gets its own copy through ToArray, so updating the running
                // arrays for later pages does not change rows already added.
                rowsPageMapItem.Value.Add(new RenderRow {
                    Height = lineHeight,
                    Type = RowType.TotalsThisPage,
                    Values = currentPageTotals.ToArray()
                });
                rowsPageMapItem.Value.Add(new RenderRow {
                    Height = lineHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = currentPriorTotals.ToArray()
                });
                rowsPageMapItem.Value.Add(new RenderRow {
                    Height = lineHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = overallTotals.ToArray()
                });
                // This copy is what the next page's TotalsPriorThisPage row shows, the same values
                // as this page's TotalsIncludingThisPage row.
                currentPriorTotals = overallTotals.ToArray();
            }
            return rowsOnPage;
        }

        /// <summary>
        /// Builds the content for the three-row remarks span of the totals block. It holds two
        /// caption paragraphs from the options, the second spaced 1.5 font sizes below the first,
        /// and, when a signature path is set, the signature image beside them.
        /// </summary>
        private PdfFlowContent GetPilotSignatureContent() {
            bool isSignatureExist = !string.IsNullOrWhiteSpace(this.reportOptions.SignaturePath);
            var formattedContent = new PdfFormattedContent();
            var paragraph = new PdfFormattedParagraph {
                LeftIndentation = 4,
                HorizontalAlign = PdfStringHorizontalAlign.Left
            };
            paragraph.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption1, this.regularFont));
            formattedContent.Paragraphs.Add(paragraph);

            paragraph = new PdfFormattedParagraph {
                LeftIndentation = 4,
                HorizontalAlign = PdfStringHorizontalAlign.Left,
                SpacingBefore = this.reportOptions.FontSize * 1.5
            };
            paragraph.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption2, this.regularFont));
            formattedContent.Paragraphs.Add(paragraph);
            if (isSignatureExist) {
                // A two-column holder puts the text in a column with a relative width and the
                // image in a fixed column as wide as SignatureSize.
                var compositeHolder = new PdfFlowTableContent(2);
                compositeHolder.Columns[0].Width = 0;
                compositeHolder.Columns[0].WidthIsRelativeToTable = true;
                compositeHolder.Columns[1].Width = this.reportOptions.SignatureSize.Width.DtpPoints;
                compositeHolder.Columns[1].WidthIsRelativeToTable = false;
                var compositeHolderRow = compositeHolder.Rows.Add();
                var textCell = new PdfFlowTableCompositeCell();
                textCell.Content.Add(new PdfFlowTextContent(formattedContent));
                textCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
                compositeHolderRow.Cells.Add(textCell);
                // Measured before the image cell is added, so the height reflects the captions
                // alone. The image height is the smaller of that and SignatureSize's height.
                // Example: captions 30 tall and a signature height of 40 give an image 30 tall.
                double contentHeight = compositeHolder.GetContentHeight(int.MaxValue);
                var imageCell = new PdfFlowTableImageCell(this.GetSignatureImage(this.reportOptions.SignaturePath));
                imageCell.ImageHeight = Math.Min(contentHeight, this.reportOptions.SignatureSize.Height.DtpPoints);
                imageCell.ImageWidth = this.reportOptions.SignatureSize.Width.DtpPoints;
                imageCell.InnerMargins = new PdfFlowContentMargins(2);
                imageCell.HorizontalAlign = PdfGraphicAlign.Near;
                imageCell.VerticalAlign = PdfGraphicAlign.Far;
                compositeHolderRow.Cells.Add(imageCell);
                return compositeHolder;
            } else {
                // With no signature path, the captions are returned as text content with inner
                // margins of 4.
                var textContent = new PdfFlowTextContent(formattedContent) {
                    InnerMargins = new PdfFlowContentMargins(4)
                };
                return textContent;
            }
            
        }

        /// <summary>
        /// Creates an empty table with the report's border pen and minimum row height. Its default
        /// string cell gets regularFont, the cell inner margins, and wrapping that does not force
        /// long words apart. Both rendered pages and the scratch tables used for measuring heights
        /// come from here, so the measured heights reflect these settings.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount) {
            var table = new PdfFlowTableContent(columnsCount) {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints,
            };
            var cell = (table.DefaultCell as PdfFlowTableStringCell);
            cell.Font = this.regularFont;
            cell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            cell.Multiline = true;
            cell.ForceLongWordsWrap = false;
            return table;
        }

        /// <summary>
        /// Adds three header rows: index numbers, section titles and captions. An unsectioned
        /// column puts its caption in the section row, spanning two rows, and gets its own index
        /// number. Adjacent columns with the same section, compared case-insensitively, share one
        /// section cell and one index cell whose ColSpan grows. Example: Date, Departure Place and
        /// Departure Time give indexes 1 and 2, with 2 spanning two columns.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns) {
            var indexRow = table.HeaderRows.Add();
            var sectionRow = table.HeaderRows.Add();
            var remarksRow = table.HeaderRows.Add();
            // sectionCell and indexCell point at the group being widened. An unsectioned column
            // clears sectionCell, so the next sectioned column always starts a new group, even
            // with the same title.
            PdfFlowTableStringCell indexCell = null;
            PdfFlowTableStringCell sectionCell = null;
            string currentSection = null;
            foreach (var column in columns) {
                var fieldConfiguration = column.Configuration;
                if (string.IsNullOrEmpty(fieldConfiguration.Section)) {
                    var infoCell = new PdfFlowTableStringCell(column.Configuration.Caption) {
                        RowSpan = 2
                    };
                    sectionRow.Cells.Add(infoCell);

                    indexCell = new PdfFlowTableStringCell($"{this.indexNumber}");
                    indexRow.Cells.Add(indexCell);
                    ++this.indexNumber;
                    sectionCell = null;
                }
                else {
                    if (sectionCell != null) {
                        if (currentSection.ToUpperInvariant() == fieldConfiguration.Section.ToUpperInvariant()) {
                            sectionCell.ColSpan++;
                            indexCell.ColSpan++;
                        } else {
                            currentSection = fieldConfiguration.Section;
                            sectionCell = new PdfFlowTableStringCell(column.Configuration.Section);
                            sectionRow.Cells.Add(sectionCell);
                            indexCell = new PdfFlowTableStringCell($"{this.indexNumber++}");
                            indexRow.Cells.Add(indexCell);
                        }
                    } else {
                        currentSection = fieldConfiguration.Section;
                        sectionCell = new PdfFlowTableStringCell(column.Configuration.Section);
                        sectionRow.Cells.Add(sectionCell);
                        indexCell = new PdfFlowTableStringCell($"{this.indexNumber++}");
                        indexRow.Cells.Add(indexCell);
                    }
                    var fieldCell = new PdfFlowTableStringCell(column.Configuration.Caption);
                    remarksRow.Cells.Add(fieldCell);
                }
            }
            // The index row is left without a minimum height and without the styling below. The
            // section and caption rows use the heights from CalculateMinHeaderRowHeight.
            sectionRow.MinHeight = this.sectionHeight;
            remarksRow.MinHeight = this.captionHeight;
            this.StyleReportTableHeaderRow(sectionRow);
            this.StyleReportTableHeaderRow(remarksRow);
        }

        /// <summary>
        /// Gives string cells black, wrapped text in regularFont. Every cell, string or not, is
        /// centered with the header inner margins.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow) {
            foreach (PdfFlowTableCell headerCell in headerRow.Cells) {
                if (headerCell is PdfFlowTableStringCell stringCell) {
                    stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                    stringCell.Font = this.regularFont;
                    stringCell.Multiline = true;
                    stringCell.ForceLongWordsWrap = false;
                }

                headerCell.HorizontalAlign = PdfGraphicAlign.Center;
                headerCell.VerticalAlign = PdfGraphicAlign.Center;
                headerCell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Adds a data row to a scratch table used for measuring, with the same signature
        /// replacement as on rendered pages. The measured row heights therefore include the
        /// signature cell.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns) {
            var formattedCells = this.GetFormattedCells(row.Values, columns);
            var rowCells = table.Rows.AddRowWithCells(formattedCells);
            for (int i = 0; i < rowCells.Cells.Count; i++) {
                PdfFlowTableStringCell rowStringCell = (PdfFlowTableStringCell)rowCells.Cells[i];
                if (
                    (columns[i].Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName) &&
                    this.reportOptions.DisplayFlightSignature &&
                    this.reportData.SignaturesContainer.ContainsKey(row.FlightId)) {
                    string svg = this.reportData.SignaturesContainer[row.FlightId];
                    var remarksCell = GetSignatureRemarksCell(this.reportOptions.FlightSignatureSize, this.reportOptions.CellInnerMargin, svg, rowStringCell.Content);
                    rowCells.Cells[i] = remarksCell;
                }
            }
        }

        /// <summary>
        /// Measures in the bold font the longest space-separated word, counted by characters, with
        /// ties going to the later word. Example: "Make, model, variant" measures "variant". Line
        /// breaks are not separators, so "Date\n(dd/mm/yy)" is measured as one piece.
        /// </summary>
        private double GetTextMaxWidth(string text) {
            return PdfTextEngine.MeasureString(text
                .Split(' ')
                .Aggregate("", (max, current) => max.Length > current.Length ? max : current), this.boldFont).Width;
        }

        /// <summary>
        /// Pairs values with columns by position, so columns must have at least as many entries as
        /// rowValues.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns) {
            var formattedCells = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++) {
                var rowValue = rowValues.ElementAt(i);
                var fieldConfiguration = columns.ElementAt(i).Configuration;
                string value = this.GetFormattedCellContent(rowValue, fieldConfiguration);
                formattedCells.Add(value);
            }

            return formattedCells.ToArray();
        }

        /// <summary>
        /// Turns one raw value into display text by FieldType. Null becomes an empty string, and
        /// unknown types use Convert.ToString. CalculateColumnsOnPage measures this same text, so
        /// changing a format also changes column widths.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration) {
            string cellContent = string.Empty;
            if (value == null) {
                return cellContent;
            }
            switch (fieldConfiguration.FieldType) {
                case "DATE":
                    DateTime? date = value == null ? default(DateTime?) : ObjectConverter.Convert<DateTime?>(value);
                    // Dates print as day, month and two-digit year separated by slashes.
                    cellContent = DateHelper.FormatDateForDisplay(date, "dd/MM/yy");
                    break;
                case "POSINTEGER":
                    // Flight numbers are printed as they are, not through the positive-integer
                    // formatter, and CalculateRowsOnPage also leaves them out of totals.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER") {
                        cellContent = Convert.ToString(value);
                    }
                    else {
                        cellContent = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    }
                    break;
                case "FLIGHTTIME":
                    cellContent = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    cellContent = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                case "DISTANCE":
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE") {
                        cellContent = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, this.reportOptions.FlightDistanceUnits);
                    } else {
                        cellContent = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }
                    break;
                case "TIMEOFDAY":
                    // The value must be a string; casting any other type here throws.
                    cellContent = TimeOfDayHelper.GetTimeOfDayValue((string)value, this.reportOptions.UtcFormat, this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    // True shows a check mark; false shows nothing.
                    cellContent = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    cellContent = Convert.ToString(value);
                    break;
            }
            return cellContent;
        }

        /// <summary>
        /// Gives the caption for the spanning first cell of each totals row; any other row type
        /// gets an empty string.
        /// </summary>
        private string GetTotalsCaption(RowType type) {
            switch (type) {
                case RowType.TotalsThisPage:
                    return "Total this page";
                case RowType.TotalsPriorThisPage:
                    return "Total from previous page";
                case RowType.TotalsIncludingThisPage:
                    return "Total time";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// True for the three row types that CalculateRowsOnPage appends after each page's data
        /// rows.
        /// </summary>
        private bool IsTotalsRow(RowType type) {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;
        }
        /// <summary>
        /// Returns a fixed column list ending with the ETCTEXT remarks column. Adjacent entries
        /// with the same Section form one header group, and entries without one get their own
        /// header index. Among these types, only DURATION (FLIGHTTIME) and the two POSINTEGER
        /// landing columns are summed into totals. FIELDTYPE and the other types not handled in
        /// GetFormattedCellContent are printed with Convert.ToString.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields13() {
            return new  List<FieldConfiguration>() {
                new FieldConfiguration(){
                    // The line break stays in the caption. GetTextMaxWidth measures the caption as
                    // one piece, while CalculateMinHeaderRowHeight measures its wrapped height.
                    Caption = "Date\n(dd/mm/yy)",
                    FieldName = "FLIGHTDATE",
                    FieldType = "DATE"},
                new FieldConfiguration(){
                    Section = "Departure",
                    Caption = "Place",
                    FieldName = "DEPARTUREAIRPORT",
                    FieldType = "AIRPORT"},
                new FieldConfiguration(){
                    Section = "Departure",
                    Caption = "Time",
                    FieldName = "DEPARTURETIME",
                    FieldType = "TIMEOFDAY"},
                new FieldConfiguration(){
                    Section = "Arrival",
                    Caption = "Place",
                    FieldName = "ARRIVALAIRPORT",
                    FieldType = "AIRPORT"},
                new FieldConfiguration(){
                    Section = "Arrival",
                    Caption = "Time",
                    FieldName = "ARRIVALTIME",
                    FieldType = "TIMEOFDAY"},
                new FieldConfiguration(){
                    Section = "Aircraft",
                    Caption = "Make, model, variant",
                    FieldName = "ACTYPE",
                    FieldType = "ACTYPE"},
                new FieldConfiguration(){
                    Section = "Aircraft",
                    Caption = "Registration",
                    FieldName = "ACREG",
                    FieldType = "ACREGISTRATION"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER1",
                    Caption = "HEADER1",
                    FieldName = "FIELDNAME1",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER1",
                    Caption = "HEADER2",
                    FieldName = "FIELDNAME2",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER1",
                    Caption = "HEADER3",
                    FieldName = "FIELDNAME3",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER1",
                    Caption = "HEADER4",
                    FieldName = "FIELDNAME4",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Caption = "Total Time of Flight",
                    FieldName = "DURATION",
                    FieldType = "FLIGHTTIME"},
                new FieldConfiguration(){
                    Caption = "Name PIC",
                    FieldName = "NAMEOFPIC",
                    FieldType = "PERSON"},
                new FieldConfiguration(){
                    Section = "Landings",
                    Caption = "Day",
                    FieldName = "DAYLANDINGS",
                    FieldType = "POSINTEGER"},
                new FieldConfiguration(){
                    Section = "Landings",
                    Caption = "Night",
                    FieldName = "NIGHTLANDINGS",
                    FieldType = "POSINTEGER"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER2",
                    Caption = "HEADER5",
                    FieldName = "FIELDNAME5",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER2",
                    Caption = "HEADER6",
                    FieldName = "FIELDNAME6",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER3",
                    Caption = "HEADER7",
                    FieldName = "FIELDNAME7",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER3",
                    Caption = "HEADER8",
                    FieldName = "FIELDNAME8",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER3",
                    Caption = "HEADER9",
                    FieldName = "FIELDNAME9",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER3",
                    Caption = "HEADER10",
                    FieldName = "FIELDNAME10",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER4",
                    Caption = "HEADER11",
                    FieldName = "FIELDNAME11",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER4",
                    Caption = "HEADER12",
                    FieldName = "FIELDNAME12",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER4",
                    Caption = "HEADER13",
                    FieldName = "FIELDNAME13",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Caption = "Remarks and Endorsements",
                    FieldName = "ETCTEXT",
                    FieldType = "ETCTEXT"}
            };
        }
        /// <summary>
        /// Same columns as GetReportFields13 plus one extra unsectioned HEADER5 column before the
        /// flight time column, which gets its own header index and a two-row caption cell. The
        /// HEADER and FIELDNAME numbers after it are shifted up by one.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields14() {
            return new  List<FieldConfiguration>() {
                new FieldConfiguration(){
                    Caption = "Date\n(dd/mm/yy)",
                    FieldName = "FLIGHTDATE",
                    FieldType = "DATE"},
                new FieldConfiguration(){
                    Section = "Departure",
                    Caption = "Place",
                    FieldName = "DEPARTUREAIRPORT",
                    FieldType = "AIRPORT"},
                new FieldConfiguration(){
                    Section = "Departure",
                    Caption = "Time",
                    FieldName = "DEPARTURETIME",
                    FieldType = "TIMEOFDAY"},
                new FieldConfiguration(){
                    Section = "Arrival",
                    Caption = "Place",
                    FieldName = "ARRIVALAIRPORT",
                    FieldType = "AIRPORT"},
                new FieldConfiguration(){
                    Section = "Arrival",
                    Caption = "Time",
                    FieldName = "ARRIVALTIME",
                    FieldType = "TIMEOFDAY"},
                new FieldConfiguration(){
                    Section = "Aircraft",
                    Caption = "Make, model, variant",
                    FieldName = "ACTYPE",
                    FieldType = "ACTYPE"},
                new FieldConfiguration(){
                    Section = "Aircraft",
                    Caption = "Registration",
                    FieldName = "ACREG",
                    FieldType = "ACREGISTRATION"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER1",
                    Caption = "HEADER1",
                    FieldName = "FIELDNAME1",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER1",
                    Caption = "HEADER2",
                    FieldName = "FIELDNAME2",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER1",
                    Caption = "HEADER3",
                    FieldName = "FIELDNAME3",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER1",
                    Caption = "HEADER4",
                    FieldName = "FIELDNAME4",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Caption = "HEADER5",
                    FieldName = "FIELDNAME5",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Caption = "Total Time of Flight",
                    FieldName = "DURATION",
                    FieldType = "FLIGHTTIME"},
                new FieldConfiguration(){
                    Caption = "Name PIC",
                    FieldName = "NAMEOFPIC",
                    FieldType = "PERSON"},
                new FieldConfiguration(){
                    Section = "Landings",
                    Caption = "Day",
                    FieldName = "DAYLANDINGS",
                    FieldType = "POSINTEGER"},
                new FieldConfiguration(){
                    Section = "Landings",
                    Caption = "Night",
                    FieldName = "NIGHTLANDINGS",
                    FieldType = "POSINTEGER"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER2",
                    Caption = "HEADER6",
                    FieldName = "FIELDNAME6",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER2",
                    Caption = "HEADER7",
                    FieldName = "FIELDNAME7",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER3",
                    Caption = "HEADER8",
                    FieldName = "FIELDNAME8",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER3",
                    Caption = "HEADER9",
                    FieldName = "FIELDNAME9",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER3",
                    Caption = "HEADER10",
                    FieldName = "FIELDNAME10",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER3",
                    Caption = "HEADER11",
                    FieldName = "FIELDNAME11",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER4",
                    Caption = "HEADER12",
                    FieldName = "FIELDNAME12",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER4",
                    Caption = "HEADER13",
                    FieldName = "FIELDNAME13",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Section = "SUPERHEADER4",
                    Caption = "HEADER14",
                    FieldName = "FIELDNAME14",
                    FieldType = "FIELDTYPE"},
                new FieldConfiguration(){
                    Caption = "Remarks and Endorsements",
                    FieldName = "ETCTEXT",
                    FieldType = "ETCTEXT"}
            };
        }
    }
}
