/*
 * Lays out a pilot logbook as a paged PDF table using Xfinium flow documents. GeneratePages drives
 * the work in a fixed order. First CalculateColumnsOnPage sizes every column and splits the
 * columns into groups that each fit one page width. CalculateMinHeaderRowHeight then fills the
 * shared captionHeight and sectionHeight fields, which every later header build reads.
 * CalculateRowsOnPage measures rows in a test table to split them into vertical pages and appends
 * three totals rows to each page. Finally, GenerateSinglePage renders each pairing of a vertical
 * page and a column group, re-laying the totals rows of the first group under a spanning signature
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportEngine.Helpers;
using UnitsNet.Serialization.JsonNet;
using Vici.Core;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;
using Xfinium.Pdf.Resources;

namespace ReportEngine
{
    /// <summary>
    /// Logbook report whose pages are a grid: each vertical page of rows is printed once per column
    /// group, and consecutive physical pages alternate IsOddPage for margin selection.
    /// </summary>
    public class CalvotixInspiredReport : FlowReport
    {
        private readonly CalvotixInspiredReportOptions reportOptions;
        private readonly CalvotixInspiredPilotReportData reportData;
        /// <summary>
        /// Column definitions, materialized once; each row's Values is positionally parallel to
        /// this array, so index i of a row value always belongs to allColumns[i].
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// Data rows in report order; CalculateRowsOnPage walks them in this order and date-based
        /// page breaks compare each row with the one before it.
        /// </summary>
        private readonly LogbookRowConfiguration[] allRows;
        /// <summary>
        /// Recomputed on every GenerateSinglePage call from the contact setting and logo; non-first
        /// column groups push their top margin down by this amount so their tables start level with
        /// the first group's table.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Minimum heights for the caption header row and the section header row. GeneratePages
        /// assigns both before any header is built; AddReportTableHeader reads them, and before
        /// assignment they are zero.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;
        /// <summary>
        /// Pale page fill, painted only when the options are CalculatePilot options (see
        /// Document_PageCreated).
        /// </summary>
        private PdfBrush backgroundBrush;
        private PdfBrush backgroundDarkBrush;
        /// <summary>
        /// Field names with special handling: the remarks column gets a fixed width, start
        /// alignment and optional signature images, and the airport pair controls how totals
        /// captions are placed.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";
        private readonly string departureFieldName = "DEPARTUREAIRPORT";
        private readonly string arrivalFieldName = "ARRIVALAIRPORT";

        public CalvotixInspiredReport(CalvotixInspiredReportOptions reportOptions, CalvotixInspiredPilotReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            // Materialized once because later code indexes them repeatedly with ElementAt and
            // IndexOf.
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();
            backgroundBrush = new PdfBrush(new PdfRgbColor(235, 246, 212));
            // Shade used for SolidBackgroundFieldNames columns: a darker green that pairs with the
            // page fill for pilot options, light grey otherwise.
            backgroundDarkBrush = reportOptions is CalvotixInspiredPilotReportOptions ? new PdfBrush(new PdfRgbColor(219, 233, 198)) : new PdfBrush(new PdfRgbColor(241, 241, 241));
            // Subscribing here ensures every page the flow document creates passes through
            // Document_PageCreated.
            Document.PageCreated += Document_PageCreated;
        }

        /// <summary>
        /// Paints the whole page, from origin to the PageSize converted to points, with
        /// backgroundBrush, but only for CalculateInspiredPilotReportOptions; other option types
        /// leave the page unpainted.
        /// </summary>
        private void Document_PageCreated(object sender, PdfFlowPageCreatedEventArgs e)
        {
            if (reportOptions is CalvotixInspiredPilotReportOptions)
            {
                Size size = reportOptions.PageSize;
                e.Page.Graphics.DrawRectangle(backgroundBrush, 0, 0, size.Width.DtpPoints, size.Height.DtpPoints);
            }
        }

        /// <summary>
        /// Returns physical pages ordered by vertical page, and within each vertical page by column
        /// group. For example, 2 row pages and 2 column groups give the order (rows0, cols0),
        /// (rows0, cols1), (rows1, cols0), (rows1, cols1).
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // Keys are column-group indexes starting at 0; the first group (key 0) is the one that
            // receives the contact header and the totals layout.
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = CalculateColumnsOnPage();

            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);
            // Must run after the header heights are assigned, because CalculateRowsOnPage builds a
            // measuring header via AddReportTableHeader, which reads captionHeight and
            // sectionHeight.
            Dictionary<int, List<RenderRow>> rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

            var pages = new List<FlowPage>();
            // Toggled once per physical page across the whole report, not reset per vertical page,
            // so the first page is even and pages then alternate.
            bool isOddPage = false;

            foreach (KeyValuePair<int, List<RenderRow>> pageRowsPair in rowsOnPageMap)
            {
                // Despite its name, skipRows counts columns: it is the offset into each row's
                // Values where the current column group starts.
                int skipRows = 0;
                int takeRows = 0;

                var pagesSet = new List<FlowPage>();

                foreach (KeyValuePair<int, IEnumerable<RenderColumn>> pageColumnsPair in columnsOnPageMap)
                {
                    var pageDescriptor = new LogbookViewPageDescriptor { PageNumber = pageRowsPair.Key };

                    // The number of columns in this group, which is also how many values each row
                    // contributes to this page.
                    takeRows = pageColumnsPair.Value.Count();
                    pageDescriptor.Columns = pageColumnsPair.Value.ToArray();
                    // Each row is re-projected so that its Values holds only this group's slice.
                    // The projection is lazy and reads skipRows when enumerated, which happens
                    // inside GenerateSinglePage before skipRows advances. For example, groups of
                    // 10 and 13 columns give the first group values 0 to 9 and the second group
                    // values 10 to 22.
                    pageDescriptor.Rows = pageRowsPair.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows),
                    });
                    // PageIndex is the column-group index; GenerateSinglePage compares it with 0
                    // to decide on the contact header and the totals re-layout.
                    pageDescriptor.PageIndex = pageColumnsPair.Key;
                    pageDescriptor.IsOddPage = isOddPage;

                    // The page is built immediately, which fixes the lazy Values slice before the
                    // offset below changes.
                    FlowPage currentPage = GenerateSinglePage(pageDescriptor);
                    pagesSet.Add(currentPage);

                    skipRows += takeRows;

                    isOddPage = !isOddPage;
                }

                pages.AddRange(pagesSet);
            }

            return pages;
        }

        /// <summary>
        /// Builds one FlowPage: an optional header holding the contact text and logo, then the
        /// report table with its header rows, the data rows and the three totals rows. Cells are
        /// styled by column type, and the date column's header shows the year of the first row on
        /// the page.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var newPage = new FlowPage { PageDescriptor = pageDescriptor };

            string contactText;
            // The header height follows the Contact option: one measured line for the name, a
            // multi-line measure for the setup info, and zero (no header) otherwise.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = Xfinium.Pdf.Graphics.Text.PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    contactText = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = StringExtensions.MeasureMultiline(reportData.ContactInfo, regularFont).Height;
                    contactText = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    contactText = String.Empty;
                    break;
            }

            // With a logo, the header is as tall as the taller of the text and the logo, plus the
            // bottom margin. For example, 12pt text and a 30pt logo with an 8pt margin give 38.
            if (IsLogoAvailable())
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;

            // A zero height means there is neither contact text nor a logo, so the page gets no
            // header at all.
            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();

                if (pageDescriptor.PageIndex == 0)
                {
                    var margin = reportOptions.GetPageMargin(newPage.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints;
                    PdfImage logoImage = GetLogoImage();
                    // A logo can be reported as available yet come back null; the code then falls
                    // back to the text-only header.
                    if (logoImage == null)
                    {
                        var contactParagraph = new PdfFormattedContent(contactText);
                        var contactParagraphTextBlock = contactParagraph.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock;
                        contactParagraphTextBlock.Font = regularFont;

                        var textContent = new PdfFlowTextContent(contactParagraph);
                        textContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        header.Content.Add(textContent);
                    }
                    else
                    {
                        // Two-column header: the logo at its fixed height on the left, the contact
                        // text multi-line and end-aligned on the right.
                        var table = new PdfFlowTableContent(2);
                        table.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        PdfFlowTableRow headerRow1 = table.Rows.AddRowWithCells(logoImage, contactText);
                        ((PdfFlowTableImageCell)headerRow1.Cells[0]).ImageHeight = logoHeight;
                        ((PdfFlowTableStringCell)headerRow1.Cells[1]).Multiline = true;
                        ((PdfFlowTableStringCell)headerRow1.Cells[1]).Font = regularFont;
                        headerRow1.Cells[1].HorizontalAlign = PdfGraphicAlign.End;
                        header.Content.Add(table);
                    }
                }
                else
                {
                    // Other column groups print no header content; enlarging the top margin by
                    // pageHeaderHeight keeps their table aligned vertically with the first
                    // group's.
                    var margin = reportOptions.GetPageMargin(newPage.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
                }

                newPage.Header = header;
            }

            // Column widths are absolute points taken from the precomputed RenderColumn widths,
            // not fractions of the table.
            RenderColumn[] pageColumns = pageDescriptor.Columns.ToArray();
            PdfFlowTableContent reportTable = CreateReportTable(pageColumns.Count());
            AddReportTableHeader(reportTable, pageColumns);

            for (int i = 0; i < reportTable.Columns.Count; i++)
            {
                var column = reportTable.Columns[i];
                column.VerticalAlign = PdfGraphicAlign.Middle;
                column.HorizontalAlign = PdfGraphicAlign.Middle;
                column.Width = pageColumns.ElementAt(i).Width;
                column.WidthIsRelativeToTable = false;
            }

            // Column positions are looked up within this page's columns, so each is -1 when the
            // column sits in another group.
            var dateColumnIndex = GetColumnIndex(pageColumns, "FLIGHTDATE");
            DateTime? date = null;

            var departureColumnIndex = GetColumnIndex(pageColumns, departureFieldName);
            var arrivalColumnIndex = GetColumnIndex(pageColumns, arrivalFieldName);
            // Both airport columns are present and neither is the first column; only then do
            // totals rows get a 2-column caption cell over FROM and TO.
            bool airportsTotalColumnsMatch = departureColumnIndex > 0 && arrivalColumnIndex > 0;
            // Neither airport column is on this page; a page with just one of them counts as
            // neither matching nor non-matching.
            bool airportsTotalColumnsDoNotMatch = departureColumnIndex < 0 && arrivalColumnIndex < 0;

            RenderRow[] rows = pageDescriptor.Rows.ToArray();

            foreach (RenderRow row in rows)
            {
                // Takes the date from the first row that has one, which is a data row because the
                // totals rows come last; it later labels the date header.
                if (dateColumnIndex >= 0 && !date.HasValue)
                    date = Vici.Core.ObjectConverter.Convert<DateTime?>(row.Values.ElementAt(dateColumnIndex));

                var cells = GetFormattedCells(row.Values, pageColumns);

                int totalColumnsCount = 0;
                int totalColumnsCountWithRemarks = 0;
                // On the first group, totals rows drop the leading cells that the spanning
                // signature block (which spans three rows) and the caption cell cover. The offset
                // is how many of those leading cells this row keeps: one for the caption when
                // airports exist, plus one more on the page-total row to host the signature block.
                var totalsColumnIndexOffset = airportsTotalColumnsDoNotMatch ? 0 : 1;

                if (row.Type == RowType.TotalsThisPage)
                    totalsColumnIndexOffset = airportsTotalColumnsDoNotMatch ? 1 : 2;

                // Column groups after the first print totals rows cell-for-cell with no skipping,
                // since the signature and caption only sit under the leading columns.
                if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    // Columns before the first airport or totals column; this is the span of the
                    // signature block. With DATE, ACTYPE, ACREG, FROM, TO, DURATION(totals) it is
                    // 3.
                    totalColumnsCount = pageColumns.TakeWhile(c => c.Configuration.FieldName != departureFieldName && !c.Configuration.HasTotals).Count();
                    totalColumnsCountWithRemarks = pageColumns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    // Worked through for the example above, where 5 columns come before the first
                    // totals column. With airports present, the page-total row skips 5-2=3 cells,
                    // so its cell 0 becomes the 3-wide signature block and cell 1 the FROM/TO
                    // caption. The other two totals rows skip 5-1=4 cells and start under the
                    // rowspan, with cell 0 as their caption.
                    cells = cells.Skip((totalColumnsCountWithRemarks) - totalsColumnIndexOffset).ToArray();
                }

                PdfFlowTableRow reportTableRow = reportTable.Rows.AddRowWithCells(cells);

                // The minimum height is the one measured in CalculateRowsOnPage, so rendered rows
                // match the pagination that was planned.
                reportTableRow.MinHeight = row.Height;

                for (int i = 0; i < reportTableRow.Cells.Count; i++)
                {
                    var cell = reportTableRow.Cells[i];
                    var stringCell = (PdfFlowTableStringCell)cell;
                    var fieldConfiguration = pageColumns[i].Configuration;

                    // The remarks column holds free text, so it is start-aligned instead of
                    // centered.
                    if (fieldConfiguration.FieldName.ToUpperInvariant() == remarksFieldName)
                    {
                        cell.HorizontalAlign = PdfGraphicAlign.Start;
                    }

                    // Flight times on data rows are end-aligned so their digits line up; totals
                    // rows align by their mapped column further down.
                    if ((!IsTotalsRow(row.Type)) && fieldConfiguration.FieldType.ToUpperInvariant() == "FLIGHTTIME")
                    {
                        cell.HorizontalAlign = PdfGraphicAlign.End;
                    }

                    // When flight signatures are enabled and this flight has one, the remarks text
                    // cell is replaced by a composite cell holding the text and the signature
                    // image; AddRowWithCells does the same, so measured heights match.
                    if ((fieldConfiguration.FieldName == remarksFieldName) && reportOptions.DisplayFlightSignature)
                        if (reportData.SignaturesContainer.ContainsKey(row.FlightId))
                        {
                            var signaturePath = reportData.SignaturesContainer[row.FlightId];
                            var signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signaturePath, stringCell.Content);
                            reportTableRow.Cells[i] = signatureRemarksCell;
                        }

                    if ((!IsTotalsRow(row.Type)) && reportOptions.SolidBackgroundFieldNames.Contains(fieldConfiguration.FieldName))
                    {
                        cell.Background = backgroundDarkBrush;
                    }

                    if (IsTotalsRow(row.Type))
                    {
                        // Maps a cell position in a shortened totals row back to its real column.
                        // In the example, cell 1 of the page-total row maps to 1+5-2=4 (TO); when
                        // no cells were skipped, cell i is column i.
                        int totalsColumnIndex = (totalColumnsCountWithRemarks == 0 ? i : i + totalColumnsCountWithRemarks - totalsColumnIndexOffset);

                        // The bounds check guards against mapped indexes that fall outside this
                        // page's columns.
                        if (totalsColumnIndex >= 0 && totalsColumnIndex < pageColumns.Length)
                        {
                            var totalsFieldConfiguration = pageColumns[totalsColumnIndex].Configuration;

                            // Totals cells carry explicit black borders of the configured width.
                            cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                            if (reportOptions.SolidBackgroundFieldNames.Contains(totalsFieldConfiguration.FieldName))
                            {
                                cell.Background = backgroundDarkBrush;
                            }

                            if (totalsFieldConfiguration.FieldType.ToUpperInvariant() == "FLIGHTTIME")
                            {
                                cell.HorizontalAlign = PdfGraphicAlign.End;
                            }

                            // Only the first cell of the page-total row on the first group becomes
                            // the signature block, and only when there are leading columns for it
                            // to span.
                            if (totalColumnsCount >= 1
                                && pageDescriptor.PageIndex == 0
                                && i == 0
                                && !totalsFieldConfiguration.HasTotals
                                && row.Type == RowType.TotalsThisPage)
                            {
                                // RowSpan 3 covers the page-total, previous-total and new-total
                                // rows, so the two later totals rows skipped one fewer cell for
                                // it.
                                var compositeCell = new PdfFlowTableCompositeCell() { RowSpan = 3, ColSpan = (uint)totalColumnsCount, VerticalAlign = PdfGraphicAlign.Start };

                                if (reportOptions.PilotsSignature)
                                {
                                    compositeCell.Content.Add(GetPilotSignatureContent());
                                }

                                reportTableRow.Cells[i] = compositeCell;
                            }

                            // The cell placed over FROM/TO becomes a bold 2-column caption: cell 1
                            // on the page-total row (after the signature block) and cell 0 on the
                            // other two totals rows.
                            if (airportsTotalColumnsMatch)
                            {
                                if ((row.Type == RowType.TotalsThisPage && i == 1) || (row.Type != RowType.TotalsThisPage && i == 0))
                                {
                                    if (pageDescriptor.PageIndex == 0)
                                    {
                                        cell.ColSpan = 2;
                                        stringCell.Content = GetTotalsCaption(row.Type);
                                        stringCell.HorizontalAlign = PdfGraphicAlign.Middle;
                                        stringCell.Font = boldFont;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // HeaderRows[0] is the section row, where an unsectioned column's caption sits with
            // RowSpan 2; the cell index equals the column index only while no sectioned column
            // precedes the date column, as in the built-in field lists where DATE comes first.
            if (date.HasValue)
                ((PdfFlowTableStringCell)reportTable.HeaderRows[0].Cells[dateColumnIndex]).Content = string.Format("{0}\n\nDATE", date.Value.Year);

            newPage.Content.Add(reportTable);

            return newPage;
        }

        /// <summary>
        /// Returns one caption-row height and one section-row height shared by every page, so
        /// header rows look identical across column groups. Each is the tallest wrapped text at its
        /// column's width, plus the vertical header padding and three border widths.
        /// </summary>
        private (double, double) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            double paddings = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            double paddingsWidth = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;
            // Three border widths per row. For example, a 0.5pt border adds 1.5pt; with 4+4
            // padding and a tallest caption of 20pt the row becomes 29.5pt.
            double borders = reportOptions.BorderWidth.DtpPoints * 3;

            // Calculate caption height
            double captionHeight = 0;
            // Captions from every group are considered, not just one page's, so all pages share
            // the tallest caption.
            foreach (RenderColumn column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                FieldConfiguration fieldConfiguration = column.Configuration;

                // Text wraps inside the column width minus the header's horizontal padding, so
                // narrow columns with long captions drive the height.
                double textMaxWidth = column.Width - paddingsWidth;
                double stringHeight = PdfTextEngine.GetStringHeight(fieldConfiguration.Caption, regularFont, textMaxWidth);

                if (captionHeight < stringHeight)
                    captionHeight = stringHeight;
            }
            captionHeight += paddings + borders;

            // Calculate section height
            double sectionHeight = 0;
            // Section widths are summed per column group, because a section split across pages
            // only gets the width of its columns on that page.
            foreach (KeyValuePair<int, IEnumerable<RenderColumn>> pair in columnsOnPageMap)
            {
                // Keys are exact section strings; blank or whitespace sections have no section
                // cell and are ignored.
                var pageSectionsMap = new Dictionary<string, double>();

                foreach (var column in pair.Value)
                {
                    string section = column.Configuration.Section;

                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (pageSectionsMap.ContainsKey(section))
                            pageSectionsMap[section] += column.Width;
                        else
                            pageSectionsMap.Add(section, column.Width);
                    }
                }

                foreach (KeyValuePair<string, double> sectionPair in pageSectionsMap)
                {
                    double textMaxWidth = sectionPair.Value - paddingsWidth;
                    double stringHeight = PdfTextEngine.GetStringHeight(sectionPair.Key, regularFont, textMaxWidth);

                    if (sectionHeight < stringHeight)
                        sectionHeight = stringHeight;
                }
            }
            // Padding and borders are added even when no sections exist, so the section row still
            // has a minimum height.
            sectionHeight += paddings + borders;

            return (captionHeight, sectionHeight);
        }

        /// <summary>
        /// Sizes each column to its widest content, then widens section members so the section
        /// title fits, then packs the columns greedily into page-width groups. Returns group index
        /// to columns, keyed from 0 in column order.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // Floor for a column's width, twice the font size; for example 8pt text gives 16pt. It
            // is only applied inside the row loop, so it has no effect when there are no rows.
            int minColumnWidth = reportOptions.FontSize * 2;

            // Calculate column widths
            var renderColumns = new List<RenderColumn>();
            foreach (FieldConfiguration fieldConfiguration in this.allColumns)
            {
                // Starts from the longest single caption word in bold, because words are never
                // force-wrapped.
                double maxColumnWidth = GetTextMaxWidth(fieldConfiguration.Caption);

                // A totals column must also fit the grand total, so it starts from the prior total
                // at this column's position and adds every row's value below.
                double totalCellWidth = fieldConfiguration.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(this.allColumns.ToList().IndexOf(fieldConfiguration))) : 0;

                foreach (LogbookRowConfiguration row in this.allRows)
                {
                    object[] columnValues = row.Values.ToArray();
                    // Row values are positional, so the column's index in allColumns selects its
                    // value from each row.
                    int columnIndex = this.allColumns.ToList().IndexOf(fieldConfiguration);

                    // Measures the value exactly as it will be printed, using the same formatter
                    // as the cells, on one line.
                    double textMaxWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(columnValues[columnIndex], fieldConfiguration), regularFont).Width;

                    if (maxColumnWidth < textMaxWidth)
                        maxColumnWidth = textMaxWidth;

                    if (maxColumnWidth < minColumnWidth)
                        maxColumnWidth = minColumnWidth;

                    if (fieldConfiguration.HasTotals)
                        totalCellWidth += Convert.ToDouble(columnValues[columnIndex]);
                }

                // A grand total of zero is skipped; otherwise its formatted width can widen the
                // column.
                if (totalCellWidth != 0)
                {
                    double textMaxWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(totalCellWidth, fieldConfiguration), regularFont).Width;

                    if (maxColumnWidth < textMaxWidth)
                        maxColumnWidth = textMaxWidth;
                }

                // Cell and header padding differ, so the larger horizontal pair is added to make
                // both body and header text fit.
                UnitsNet.Length m = reportOptions.CellInnerMargin.Right;
                double cellPaddings = m.DtpPoints;
                m = reportOptions.CellInnerMargin.Left;
                cellPaddings += m.DtpPoints;
                m = reportOptions.HeaderInnerMargin.Right;
                double headerPaddings = m.DtpPoints;
                m = reportOptions.HeaderInnerMargin.Left;
                headerPaddings += m.DtpPoints;
                maxColumnWidth += Math.Max(cellPaddings, headerPaddings);

                // The remarks column ignores its measured width and always gets 250 points.
                if (fieldConfiguration.FieldName.ToUpperInvariant() == remarksFieldName)
                {
                    maxColumnWidth = 250;
                }

                renderColumns.Add(new RenderColumn { Width = maxColumnWidth, Configuration = fieldConfiguration });
            }

            // Sums the widths of each section's columns across the whole report (exact-string
            // keys), to compare with the section title's width.
            var pageSectionsMap = new Dictionary<string, double>();
            foreach (var column in renderColumns)
            {
                string section = column.Configuration.Section;

                if (!string.IsNullOrWhiteSpace(section))
                {
                    if (pageSectionsMap.ContainsKey(section))
                        pageSectionsMap[section] += column.Width;
                    else
                        pageSectionsMap.Add(section, column.Width);
                }
            }

            // When a section's longest title word is wider than its columns combined, the
            // shortfall is split evenly. For example, columns totalling 60pt under an 80pt word
            // each gain 10pt when there are two of them.
            foreach (var renderColumn in renderColumns)
            {
                FieldConfiguration fieldConfiguration = renderColumn.Configuration;
                double textMaxWidth = GetTextMaxWidth(fieldConfiguration.Section);
                string section = fieldConfiguration.Section;

                if (!string.IsNullOrWhiteSpace(section) && textMaxWidth > pageSectionsMap[section])
                {
                    // Section members are matched case-insensitively here, while the width map
                    // keys are exact strings.
                    IEnumerable<RenderColumn> columnsOfSection = renderColumns.Where(c => c.Configuration.Section.ToUpperInvariant() == fieldConfiguration.Section.ToUpperInvariant());
                    double extraWidth = (textMaxWidth - pageSectionsMap[section]) / columnsOfSection.Count();

                    foreach (RenderColumn column in columnsOfSection)
                        column.Width += extraWidth;
                    // Records the widened total so later members of the same section do not widen
                    // it again.
                    pageSectionsMap[section] = textMaxWidth;
                }
            }

            // Calculate columns on page
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();

            int pageCounter = 0;
            List<RenderColumn> currentPageColumns = new List<RenderColumn>();
            double currentColumnWidth = 0;
            // Columns are packed left to right. A column opens a new group once the running width
            // reaches the page width, since the comparison is strictly less-than. For example,
            // with 700pt available, 300, 300 and 200 give groups [300, 300] and [200].
            double pageWidth = GetAvailableWidth();
            for (int i = 0; i < renderColumns.Count; i++)
            {
                RenderColumn column = renderColumns[i];

                currentColumnWidth += column.Width;

                if (currentColumnWidth < pageWidth)
                {
                    currentPageColumns.Add(column);
                    continue;
                }

                // Closes the current group and starts the next with the column that did not fit,
                // resetting the running width to that column alone.
                columnsOnPageMap[pageCounter] = currentPageColumns;
                currentPageColumns = new List<RenderColumn> { column };
                currentColumnWidth = column.Width;
                pageCounter++;
                continue;
            }
            // The last group is stored after the loop, since the loop only closes a group when a
            // later column overflows.
            columnsOnPageMap[pageCounter] = currentPageColumns.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Splits the data rows into vertical pages by adding them one at a time to a measuring
        /// table built with every column. A row starts a new page when the table no longer fits or
        /// when the StartNewPage month/year rule fires. Each page is then given three totals rows
        /// in order: page total, previous totals and new totals.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            List<RenderRow> currentPageRows = new List<RenderRow>();
            var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();
            int pageCounter = 0;

            // Measuring uses every column at once, so one row height stands for that row on every
            // column group.
            var anyPageColumns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            PdfFlowTableContent testTable = CreateReportTable(this.allColumns.Count());
            AddReportTableHeader(testTable, anyPageColumns);

            double documentHeight = GetAvailableHeight();
            // The space left for body rows is the available page height minus the two header rows.
            double headerHeight = testTable.GetContentHeight(int.MaxValue);
            documentHeight -= headerHeight;

            testTable = CreateReportTable(this.allColumns.Count());
            // A throwaway row of short digit strings gives the height of a plain single-line row.
            testTable.Rows.AddRowWithCells(Enumerable.Range(0, this.allColumns.Count()).Select(x => x.ToString()).ToArray());
            double rowHeight = testTable.GetContentHeight(int.MaxValue);
            // Reserves four plain row heights, which covers the three totals rows appended below
            // each page.
            documentHeight -= rowHeight * 4;

            testTable = CreateReportTable(this.allColumns.Count());
            SetColumnsWidth(testTable, anyPageColumns);

            // Baseline height of the empty width-set table; each row's height is taken as the
            // growth over this running total.
            double runningHeight = testTable.GetContentHeight(int.MaxValue, true);

            DateTime? date = null;
            int dateColumnIndex = GetColumnIndex(anyPageColumns, "FLIGHTDATE");

            for (int i = 0; i < this.allRows.Count(); i++)
            {
                var row = this.allRows[i];
                AddRowWithCells(testTable, row, anyPageColumns);

                double newRunningHeight = testTable.GetContentHeight(int.MaxValue, true);
                // The row height is the growth of the table, capped at the body height so one
                // oversized row cannot claim more than a page.
                double newRowHeight = Math.Min(newRunningHeight - runningHeight, documentHeight);
                runningHeight = newRunningHeight;

                // The row fits while the whole table stays under the body height; otherwise it
                // moves to a new page.
                bool autoExpand = newRunningHeight < documentHeight;

                // Date breaks compare this row with the previous row's date, so the first row
                // never breaks on date.
                if (dateColumnIndex >= 0 && date.HasValue)
                {
                    DateTime currentRowDate = Vici.Core.ObjectConverter.Convert<DateTime>(row.Values[dateColumnIndex]);

                    switch (reportOptions.StartNewPage)
                    {
                        // Continuous records add no break of their own; rows then break only on height.
                        case StartNewPage.ContinuousRecords:
                            break;
                        case StartNewPage.EveryMonth:
                            if (!(currentRowDate.Year == date.Value.Year && currentRowDate.Month == date.Value.Month))
                            {
                                autoExpand = false;
                            }
                            break;
                        case StartNewPage.EveryYear:
                            if (!(currentRowDate.Year == date.Value.Year))
                                autoExpand = false;
                            break;
                    }
                }

                RenderRow currentRow = new RenderRow { Height = newRowHeight, Type = RowType.Data, FlightId = row.FlightId, DutyPeriodId = row.DutyPeriodId, Values = row.Values };
                // On a break the current page closes and this row opens the next one. The
                // measuring table is rebuilt with just this row so that the running height
                // restarts for the new page.
                if (autoExpand)
                {
                    currentPageRows.Add(currentRow);
                }
                else
                {
                    rowsOnPageMap[pageCounter] = currentPageRows;
                    currentPageRows = new List<RenderRow> { currentRow };
                    pageCounter++;

                    testTable = CreateReportTable(this.allColumns.Count());
                    SetColumnsWidth(testTable, anyPageColumns);
                    AddRowWithCells(testTable, row, anyPageColumns);
                    runningHeight = testTable.GetContentHeight(int.MaxValue, true);
                }

                // Remembers this row's date for the next comparison; rows without a date column
                // leave date null, which disables date breaks.
                if (dateColumnIndex >= 0)
                {
                    object lastRowDate = row.Values[dateColumnIndex];
                    date = Vici.Core.ObjectConverter.Convert<DateTime?>(lastRowDate);
                }
            }

            rowsOnPageMap[pageCounter] = currentPageRows;

            // pageValues carries the totals from before the current page, starting from
            // PriorTotals. sumsValues keeps a running total across all pages. newValues is reset
            // per page and sums that page only.
            object[] pageValues = this.reportData.PriorTotals.ToArray();
            object[] newValues = new object[this.allColumns.Count()];
            object[] sumsValues = this.reportData.PriorTotals.ToArray();

            foreach (var pageRows in rowsOnPageMap)
            {
                // Types not listed below stay null in every totals array, so their totals cells
                // print empty.
                newValues = new object[this.allColumns.Count()];
                foreach (RenderRow row in pageRows.Value)
                {
                    for (int i = 0; i < row.Values.Count(); i++)
                    {
                        var fieldConfiguration = this.allColumns.ElementAt(i);
                        var fieldValue = row.Values.ElementAt(i);
                        switch (fieldConfiguration.FieldType)
                        {
                            case "POSINTEGER":
                                // `continue` here skips to the next column of the for loop,
                                // leaving flight numbers out of the totals.
                                if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                                    continue;

                                newValues[i] = CalculateTotal(newValues[i], Convert.ToDouble(fieldValue));
                                sumsValues[i] = CalculateTotal(sumsValues[i], Convert.ToInt32(fieldValue));
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                newValues[i] = CalculateTotal(newValues[i], Convert.ToDouble(fieldValue));
                                sumsValues[i] = CalculateTotal(sumsValues[i], Convert.ToDouble(fieldValue));
                                break;
                            // Flight distance is accumulated as double and every other distance as
                            // int, mirroring how GetFormattedCellContent formats them.
                            case "DISTANCE":
                                if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                                {
                                    newValues[i] = CalculateTotal(newValues[i], Convert.ToDouble(fieldValue));
                                    sumsValues[i] = CalculateTotal(sumsValues[i], Convert.ToDouble(fieldValue));
                                    break;
                                }

                                newValues[i] = CalculateTotal(newValues[i], Convert.ToInt32(fieldValue));
                                sumsValues[i] = CalculateTotal(sumsValues[i], Convert.ToInt32(fieldValue));
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Totals rows use the plain single-line height measured earlier, and the arrays
                // are copied so later accumulation cannot change rows already added.
                pageRows.Value.Add(new RenderRow
                {
                    Height = rowHeight,
                    Type = RowType.TotalsThisPage,
                    Values = newValues.ToArray()
                });
                pageRows.Value.Add(new RenderRow
                {
                    Height = rowHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = pageValues.ToArray()
                });
                pageRows.Value.Add(new RenderRow
                {
                    Height = rowHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = sumsValues.ToArray()
                });
                // The next page's previous totals equal this page's new totals. For example, prior
                // 10.0 plus page rows 1.5 and 2.0 gives page total 3.5 and new totals 13.5, and
                // page two then shows previous totals of 13.5.
                pageValues = sumsValues.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Builds the content of the signature block: two caption paragraphs and, when a signature
        /// image path is set, the image beside them in a two-column table.
        /// </summary>
        private PdfFlowContent GetPilotSignatureContent()
        {
            bool displaySignatureImage = !string.IsNullOrWhiteSpace(reportOptions.SignaturePath);

            var pilotSignatureParagraph = new PdfFormattedContent();

            var pilotSignatureParagraph1 = new PdfFormattedParagraph();
            pilotSignatureParagraph1.LeftIndentation = 4;
            pilotSignatureParagraph1.HorizontalAlign = PdfStringHorizontalAlign.Left;
            pilotSignatureParagraph1.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption1, regularFont));
            pilotSignatureParagraph.Paragraphs.Add(pilotSignatureParagraph1);

            var pilotSignatureParagraph2 = new PdfFormattedParagraph();
            pilotSignatureParagraph2.LeftIndentation = 4;
            pilotSignatureParagraph2.HorizontalAlign = PdfStringHorizontalAlign.Left;
            // The second caption sits 1.5 font sizes below the first, leaving room for a
            // handwritten signature.
            pilotSignatureParagraph2.SpacingBefore = reportOptions.FontSize * 1.5;
            pilotSignatureParagraph2.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption2, regularFont));
            pilotSignatureParagraph.Paragraphs.Add(pilotSignatureParagraph2);

            // A blank or whitespace SignaturePath means no image; the captions are then returned
            // alone with 4pt margins.
            if (displaySignatureImage)
            {
                var table = new PdfFlowTableContent(2);

                table.Columns[0].Width = 0;
                table.Columns[0].WidthIsRelativeToTable = true;
                // The image column has a fixed width equal to the configured signature width.
                table.Columns[1].Width = reportOptions.SignatureSize.Width.DtpPoints;
                table.Columns[1].WidthIsRelativeToTable = false;
                PdfFlowTableRow signatureRow = table.Rows.Add();

                var pilotCell = new PdfFlowTableCompositeCell();
                pilotCell.Content.Add(new PdfFlowTextContent(pilotSignatureParagraph));
                pilotCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
                signatureRow.Cells.Add(pilotCell);

                // Get the height needed by the pilot's signature
                double requiredHeight = table.GetContentHeight(int.MaxValue);

                // The text's height is measured before the image cell is added, so the image does
                // not affect the measure. The image is then capped to whichever is smaller: the
                // text's height or the configured height.
                PdfFlowTableImageCell imageCell = new PdfFlowTableImageCell(GetSignatureImage(reportOptions.SignaturePath));
                imageCell.ImageHeight = Math.Min(requiredHeight, reportOptions.SignatureSize.Height.DtpPoints);
                imageCell.ImageWidth = reportOptions.SignatureSize.Width.DtpPoints;
                imageCell.InnerMargins = new PdfFlowContentMargins(2);
                imageCell.HorizontalAlign = PdfGraphicAlign.Start;
                // Start and End alignment place the image at the bottom of its cell, on the same
                // level as the lower caption.
                imageCell.VerticalAlign = PdfGraphicAlign.End;
                signatureRow.Cells.Add(imageCell);

                return table;
            }
            else
            {
                var textContent = new PdfFlowTextContent(pilotSignatureParagraph);
                textContent.InnerMargins = new PdfFlowContentMargins(4);
                return textContent;
            }
        }

        /// <summary>
        /// Creates a table with the report's border pen and minimum row height; its default string
        /// cell sets the font, padding and wrapping for every string cell added later.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount) { Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints), MinRowHeight = reportOptions.MinRowHeight.DtpPoints };

            var cell = table.DefaultCell as PdfFlowTableStringCell;
            cell.Font = regularFont;
            cell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            cell.Multiline = true;
            // Long words are never broken mid-word, which is why column widths are sized from the
            // widest single word.
            cell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Adds the two header rows. A column without a section gets one bold caption cell spanning
        /// both rows. Sectioned columns put their caption in the second row under a bold section
        /// cell in the first row.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            PdfFlowTableRow sectionHeaderRow = table.HeaderRows.Add();
            PdfFlowTableRow headerRow = table.HeaderRows.Add();

            PdfFlowTableStringCell currentSectionCell = null;
            string sectionName = null;

            foreach (RenderColumn column in columns)
            {
                FieldConfiguration configuration = column.Configuration;
                // Null or empty sections count as unsectioned here; a whitespace-only section
                // would get its own section cell.
                if (string.IsNullOrEmpty(configuration.Section))
                {
                    var headerCell = new PdfFlowTableStringCell(column.Configuration.Caption) { Font = boldFont, RowSpan = 2 };
                    sectionHeaderRow.Cells.Add(headerCell);
                    // Resetting the current section cell means a section name that reappears after
                    // an unsectioned column gets a separate cell.
                    currentSectionCell = null;
                }
                else
                {
                    // Adjacent columns with the same section, compared case-insensitively, share
                    // one cell. For example, FROM and TO produce a single ROUTE OF FLIGHT cell
                    // with ColSpan 2.
                    if (currentSectionCell != null)
                    {
                        if (sectionName.ToUpperInvariant() == configuration.Section.ToUpperInvariant())
                        {
                            currentSectionCell.ColSpan++;
                        }
                        else
                        {
                            sectionName = configuration.Section;
                            currentSectionCell = new PdfFlowTableStringCell(column.Configuration.Section) { Font = boldFont };
                            sectionHeaderRow.Cells.Add(currentSectionCell);
                        }
                    }
                    else
                    {
                        sectionName = configuration.Section;
                        currentSectionCell = new PdfFlowTableStringCell(column.Configuration.Section) { Font = boldFont };
                        sectionHeaderRow.Cells.Add(currentSectionCell);
                    }

                    PdfFlowTableStringCell cell = new PdfFlowTableStringCell(column.Configuration.Caption) { Font = regularFont };

                    headerRow.Cells.Add(cell);
                }
            }

            // Both rows use the heights computed up front, so every page and the measuring table
            // get the same header height.
            sectionHeaderRow.MinHeight = this.sectionHeight;
            headerRow.MinHeight = this.captionHeight;

            StyleReportTableHeaderRow(sectionHeaderRow);
            StyleReportTableHeaderRow(headerRow);
        }

        /// <summary>
        /// Applies the header look to every cell: centered both ways with header padding. Only
        /// string cells also get black text, wrapping and no forced word breaks.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (PdfFlowTableCell headerCell in headerRow.Cells)
            {
                var headerStringCell = headerCell as PdfFlowTableStringCell;
                if (headerStringCell != null)
                {
                    headerStringCell.Color = new PdfBrush(PdfRgbColor.Black);
                    headerStringCell.Multiline = true;
                    headerStringCell.ForceLongWordsWrap = false;
                }

                headerCell.HorizontalAlign = PdfGraphicAlign.Middle;
                headerCell.VerticalAlign = PdfGraphicAlign.Middle;
                headerCell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Adds one data row to a measuring table, with the same formatting and signature-cell
        /// replacement that GenerateSinglePage uses, so the measured heights match the rendered
        /// ones.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var cellValues = GetFormattedCells(row.Values, columns);

            PdfFlowTableRow rowInTable = table.Rows.AddRowWithCells(cellValues.ToArray());

            for(int i = 0; i < rowInTable.Cells.Count; i++)
            {
                var cell = rowInTable.Cells[i];
                var stringCell = (PdfFlowTableStringCell)cell;
                var fieldConfiguration = columns[i].Configuration;

                if ((fieldConfiguration.FieldName.ToUpperInvariant() == remarksFieldName) && reportOptions.DisplayFlightSignature)
                    if (reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        var signaturePath = reportData.SignaturesContainer[row.FlightId];
                        var signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signaturePath, stringCell.Content);
                        rowInTable.Cells[i] = signatureRemarksCell;
                    }
            }
        }

        /// <summary>
        /// Width in bold of the longest space-separated word. Ties go to the later word, and text
        /// joined by U+2000 (as in some captions) counts as one word. For example, "AIRCRAFT IDENT"
        /// is measured as "AIRCRAFT".
        /// </summary>
        private double GetTextMaxWidth(string text)
            => PdfTextEngine.MeasureString(text.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current), boldFont).Width;

        /// <summary>
        /// Finds a column by field name, ignoring case. Returns -1 when no column matches, because
        /// IndexOf is then searching for null.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            RenderColumn column = columns.FirstOrDefault(c => (c.Configuration.FieldName.ToUpperInvariant() == fieldName));
            return columns.ToList().IndexOf(column);
        }

        /// <summary>
        /// Formats values paired with columns by position. The value count sets the length, so
        /// columns must have at least as many entries as the row has values.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var rowCells = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++)
            {
                var value = rowValues.ElementAt(i);
                FieldConfiguration fieldConfiguration = columns.ElementAt(i).Configuration;

                var cellValue = GetFormattedCellContent(value, fieldConfiguration);

                rowCells.Add(cellValue);
            }

            return rowCells.ToArray();
        }

        /// <summary>
        /// Turns one raw value into its display string according to the field type; null always
        /// gives an empty string.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            // default string is EMPTY
            string cellValue = string.Empty;
            if (value == null)
                return cellValue;

            // Field types are matched exactly and case-sensitively; any unlisted type falls back
            // to Convert.ToString.
            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    cellValue = DateHelper.FormatDateForDisplay(Vici.Core.ObjectConverter.Convert<DateTime?>(value), this.reportOptions.DateFormat);
                    break;
                case "POSINTEGER":
                    // Flight numbers are printed as raw text, without the positive-integer
                    // formatting.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        cellValue = Convert.ToString(value);
                        break;
                    }

                    cellValue = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    break;
                case "FLIGHTTIME":
                    cellValue = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    cellValue = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                case "DISTANCE":
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        cellValue = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, this.reportOptions.FlightDistanceUnits);
                        break;
                    }

                    cellValue = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    break;
                case "TIMEOFDAY":
                    // Time-of-day values are expected as strings and are formatted using the UTC,
                    // granularity and hide-type options.
                    cellValue = TimeOfDayHelper.GetTimeOfDayValue((string)value, this.reportOptions.UtcFormat, this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    // True prints a check mark and false prints nothing.
                    cellValue = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    cellValue = Convert.ToString(value);
                    break;
            }

            return cellValue;
        }

        /// <summary>
        /// Caption for each of the three totals rows, shown in the 2-column cell over the airport
        /// columns; any other row type gets an empty caption.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "PAGE TOTAL";
                case RowType.TotalsPriorThisPage:
                    return "PREVIOUS TOTALS";
                case RowType.TotalsIncludingThisPage:
                    return "NEW TOTALS";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// True for the three summary rows that CalculateRowsOnPage appends to each page.
        /// </summary>
        private bool IsTotalsRow(RowType type) => type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;

        /// <summary>
        /// Field set for the standard layout. List order is the column order, and row values are
        /// positional. DATE comes first, the remarks column (empty caption) comes last, and U+2000
        /// joins some caption words so width measuring treats them as one word.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields() => new List<FieldConfiguration>
             { new FieldConfiguration{ Caption = "DATE", FieldName = "FLIGHTDATE", FieldType = "DATE" },
             new FieldConfiguration{ Caption = "AIRCRAFT\u2000MAKE & MODEL", FieldName = "ACTYPE", FieldType = "ACTYPE" },
             new FieldConfiguration{ Caption = "AIRCRAFT IDENT", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
             new FieldConfiguration{ Section = "ROUTE\u2000OF\u2000FLIGHT", Caption = "FROM", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
             new FieldConfiguration{ Section = "ROUTE\u2000OF\u2000FLIGHT", Caption = "TO", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
             new FieldConfiguration{ Caption = "DURATION OF FLIGHT", FieldName = "DURATION", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "AIRCRAFT CATEGORY & CLASS", Caption = "AIRPLANE SEL", FieldName = "FAACAT___A", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "AIRCRAFT CATEGORY & CLASS", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "ACTUAL", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "SIMULATED", FieldName = "SIMINSTRUMENT", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "INSTRUMENT APPROACHES", FieldName = "NUMINSTRUMENTAPPROACHES", FieldType = "POSINTEGER" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "HOLDS", FieldName = "HOLDING", FieldType = "BOOL" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "NAV/ TRACK", FieldName = "COURSETRACKING", FieldType = "BOOL" },
             new FieldConfiguration{ Caption = "SIMULATOR OR FTD", FieldName = "SIMULATORTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "LANDINGS", Caption = "DAY", FieldName = "DAYLANDINGS", FieldType = "POSINTEGER" },
             new FieldConfiguration{ Section = "LANDINGS", Caption = "NIGHT", FieldName = "NIGHTLANDINGS", FieldType = "POSINTEGER" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "FLIGHT TRNG REC'D", FieldName = "DUALTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "CROSS COUNTRY", FieldName = "CROSSCOUNTRY", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "NIGHT", FieldName = "NIGHTTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "SOLO", FieldName = "FAATPF___G", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "PILOT IN COMMAND", FieldName = "PICTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Caption = "", FieldName = "ETCTEXT", FieldType = "ETCTEXT" }
             };

        /// <summary>
        /// Same layout as GetReportFields with more columns in the category and experience
        /// sections; the leading columns and the trailing remarks column are unchanged, so the
        /// totals re-layout works the same.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFieldsSenior() => new List<FieldConfiguration>
             { new FieldConfiguration{ Caption = "DATE", FieldName = "FLIGHTDATE", FieldType = "DATE" },
             new FieldConfiguration{ Caption = "AIRCRAFT\u2000MAKE & MODEL", FieldName = "ACTYPE", FieldType = "ACTYPE" },
             new FieldConfiguration{ Caption = "AIRCRAFT IDENT", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
             new FieldConfiguration{ Section = "ROUTE\u2000OF\u2000FLIGHT", Caption = "FROM", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
             new FieldConfiguration{ Section = "ROUTE\u2000OF\u2000FLIGHT", Caption = "TO", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
             new FieldConfiguration{ Caption = "DURATION OF FLIGHT", FieldName = "DURATION", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "AIRCRAFT CATEGORY & CLASS", Caption = "AIRPLANE SEL", FieldName = "FAACAT___A", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "AIRCRAFT CATEGORY & CLASS", Caption = "AIRPLANE MEL", FieldName = "FAACAT___B", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "AIRCRAFT CATEGORY & CLASS", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
             new FieldConfiguration{ Section = "AIRCRAFT CATEGORY & CLASS", Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "ACTUAL", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "SIMULATED", FieldName = "SIMINSTRUMENT", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "INSTRUMENT APPROACHES", FieldName = "NUMINSTRUMENTAPPROACHES", FieldType = "POSINTEGER" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "HOLDS", FieldName = "HOLDING", FieldType = "BOOL" },
             new FieldConfiguration{ Section = "INSTRUMENT", Caption = "NAV/ TRACK", FieldName = "COURSETRACKING", FieldType = "BOOL" },
             new FieldConfiguration{ Caption = "SIMULATOR OR FTD", FieldName = "SIMULATORTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "LANDINGS", Caption = "DAY", FieldName = "DAYLANDINGS", FieldType = "POSINTEGER" },
             new FieldConfiguration{ Section = "LANDINGS", Caption = "NIGHT", FieldName = "NIGHTLANDINGS", FieldType = "POSINTEGER" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "FLIGHT TRNG REC'D", FieldName = "DUALTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "CROSS COUNTRY", FieldName = "CROSSCOUNTRY", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "NIGHT", FieldName = "NIGHTTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "SOLO", FieldName = "FAATPF___G", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "PILOT IN COMMAND", FieldName = "PICTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "SECOND IN COMMAND", FieldName = "SICTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "AS FLIGHT INSTRUCTOR", FieldName = "INSTRUCTORTIME", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "HEADER4", FieldName = "FIELDNAME4", FieldType = "FLIGHTTIME" },
             new FieldConfiguration{ Caption = "", FieldName = "ETCTEXT", FieldType = "ETCTEXT" }
             };
    }
}
