/*
 * Lays out a logbook as a PDF table that is split across pages both sideways, by column width, and
 * downwards, by row height. GeneratePages first packs the columns into groups that fit the page
 * width. It then derives the two header row heights from those groups, and then packs the rows
 * into groups that fit the page height, appending three running-total rows to each group. Each row
 * group is rendered once per column group, and each render gets the matching slice of every row's
 * values, so rows appear at the same height on the pages that share them. Cell text comes from
 * GetFormattedCellContent in both the measuring pass and the rendering pass, so measured sizes
 * match what is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet.Serialization.JsonNet;
using Vici.Core;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

using ReportEngine.Helpers;

namespace ReportEngine
{
    /// <summary>
    /// Report whose pages are built by GeneratePages; the height fields below are filled during
    /// that call and read by the rendering helpers that follow it.
    /// </summary>
    public class FarFCLReport : FlowReport
    {

        /// <summary>
        /// Supplies margins, border width, value formats, the contact mode and signature settings
        /// for both measuring and rendering.
        /// </summary>
        private readonly FarFCLReportOptions reportOptions;
        /// <summary>
        /// Supplies columns, rows, prior totals, contact text and the lookup of signatures by
        /// flight id.
        /// </summary>
        private readonly FarFCLReportData reportData;
        /// <summary>
        /// Column configurations in report order; a column's position here is also the index into
        /// each row's Values and into PriorTotals.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// Each row's Values is read by the same index as allColumns, so both must have the same
        /// order and length.
        /// </summary>
        private readonly LogbookRowConfiguration[] allRows;

        /// <summary>
        /// Copies the column and row sequences into arrays once, so the measuring loops can index
        /// them by position.
        /// </summary>
        public FarFCLReport(FarFCLReportOptions reportOptions, FarFCLReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            this.allColumns = reportData.Columns.ToArray();
            this.allRows = reportData.Rows.ToArray();
        }

        /// <summary>
        /// Height reserved above the table for contact text and logo; it is recomputed at the start
        /// of each GenerateSinglePage call and sets the header top margin there.
        /// </summary>
        private double pageHeaderHeight = 0;
        /// <summary>
        /// Minimum heights of the caption row and the section row, set by GeneratePages before rows
        /// are measured, because AddReportTableHeader applies them both to the measuring table and
        /// to every rendered page.
        /// </summary>
        private double captionHeight = 0;
        private double sectionHeight = 0;

        /// <summary>
        /// Calls must run in this order: header heights need the column groups, and row packing
        /// measures a header that uses those heights. The result lists all column pages of row
        /// group 0 first, then all column pages of row group 1, and so on.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            var columnsOnPageMap = this.CalculateColumnsOnPage();
            (this.captionHeight, this.sectionHeight) = this.CalculateMinHeaderRowHeight(columnsOnPageMap);
            var rowsOnPageMap = this.CalculateRowsOnPage(columnsOnPageMap);
            var pages = new List<FlowPage>();

            // Flips after every generated page and is not reset per row group, so the first page
            // is even and parity alternates across the whole document; it selects the page margins
            // through GetPageMargin.
            var pageIsOdd = false;
            foreach (KeyValuePair<int, List<RenderRow>> rowGroup in rowsOnPageMap)
            {
                // Reset for each row group, so value slicing starts again at the first column;
                // with column groups of 10 and 8 columns, the first page takes values 0–9 and the
                // second skips 10 and takes 8.
                var skipRows = 0;
                var takeRows = 0;

                var renderPages = new List<FlowPage>();
                foreach (KeyValuePair<int, IEnumerable<RenderColumn>> columnGroup in columnsOnPageMap)
                {
                    var pageDescriptor = new LogbookViewPageDescriptor
                    {
                        PageNumber = rowGroup.Key
                    };

                    // The number of columns in this group, which is how many values each row
                    // contributes to this page.
                    takeRows = columnGroup.Value.Count();

                    pageDescriptor.Columns = columnGroup.Value.ToArray();
                    // The projection is lazy, and the Skip and Take counts are read when
                    // GenerateSinglePage enumerates Rows. The page must therefore be generated
                    // before skipRows is advanced below.
                    pageDescriptor.Rows = rowGroup.Value
                        .Select(r => new RenderRow()
                        {
                            Height = r.Height,
                            Type = r.Type,
                            FlightId = r.FlightId,
                            Values = r.Values
                                .Skip(skipRows)
                                .Take(takeRows)
                        });

                    // PageIndex is the column group's position; GenerateSinglePage draws header
                    // content and totals captions only when it is 0. PageNumber above is the row
                    // group.
                    pageDescriptor.PageIndex = columnGroup.Key;
                    pageDescriptor.IsOddPage = pageIsOdd;

                    var page = this.GenerateSinglePage(pageDescriptor);
                    renderPages.Add(page);

                    skipRows += takeRows;
                    pageIsOdd = !pageIsOdd;
                }
                pages.AddRange(renderPages);
            }

            return pages;
        }

        /// <summary>
        /// Field name of the remarks column; column alignment compares it directly, while the other
        /// checks upper-case the field name first, so this value must stay upper case.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";

        /// <summary>
        /// Builds an empty table with the report's border pen and minimum row height. String cells
        /// inherit the regular font, the cell margins and wrapping that never breaks inside a word,
        /// which is why GetCaptionMaxWidth sizes captions by their longest word.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = this.reportOptions.MinRowHeight.DtpPoints
            };

            // The table's default cell is treated as a string cell, so these text settings become
            // the defaults for rows added as plain strings.
            var defaultStringCell = (PdfFlowTableStringCell)table.DefaultCell;

            defaultStringCell.Font = this.regularFont;
            defaultStringCell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultStringCell.Multiline = true;
            defaultStringCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Renders one physical page: the optional header area, then a table holding this page's
        /// columns, the two header rows, the data rows and the three totals rows.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var page = new FlowPage
            {
                PageDescriptor = pageDescriptor
            };

            string contactInfo;
            // Name measures the contact name as a single line, FromSetup measures the contact info
            // as multiline text, and any other mode gives no text and zero header height.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    {
                        var headerContent = PdfTextEngine.MeasureString(reportData.ContactName, this.regularFont);
                        this.pageHeaderHeight = headerContent.Height;
                        contactInfo = reportData.ContactName;
                        break;
                    }
                case Contact.FromSetup:
                    {
                        var headerContent = reportData.ContactInfo.MeasureMultiline(this.regularFont);
                        this.pageHeaderHeight = headerContent.Height;
                        contactInfo = reportData.ContactInfo;
                        break;
                    }
                default:
                    {
                        pageHeaderHeight = 0;
                        contactInfo = string.Empty;
                        break;
                    }
            }

            // With a logo, the header becomes the taller of text and logo plus the bottom margin;
            // for example, text 12, logo 30 and margin 6 give 36.
            if (this.IsLogoAvailable())
            {
                pageHeaderHeight = Math.Max(pageHeaderHeight, this.logoHeight) + this.headerBottomMargin;
            }

            // A zero height attaches no header to the page at all.
            if (pageHeaderHeight != 0)
            {
                var flowDocumentHeader = new PdfFlowDocumentHeader();

                // Header for the first page
                if (pageDescriptor.PageIndex == 0)
                {
                    // Only the first column page of a row group gets the contact text and logo;
                    // its top margin depends on whether the page is odd or even.
                    var reportMargins = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    flowDocumentHeader.TopMargin = reportMargins.Top.DtpPoints;
                    var image = this.GetLogoImage();
                    // Without a logo image, the contact text is added as a single text block in
                    // the regular font.
                    if (image == null)
                    {
                        var text = new PdfFormattedContent(contactInfo);
                        ((PdfFormattedTextBlock)text.Paragraphs.First().Blocks.First()).Font = this.regularFont;

                        var content = new PdfFlowTextContent(text);
                        content.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);
                        flowDocumentHeader.Content.Add(content);
                    }
                    else
                    {
                        // With a logo, a two-cell table places the logo scaled to logoHeight on
                        // the left and the contact text right-aligned (Far) on the right.
                        var headerTable = new PdfFlowTableContent(2);
                        headerTable.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);
                        PdfFlowTableRow headerRow = headerTable.Rows.AddRowWithCells(image, contactInfo);
                        ((PdfFlowTableImageCell)headerRow.Cells[0]).ImageHeight = this.logoHeight;
                        var textHeaderCell = (PdfFlowTableStringCell)headerRow.Cells[1];
                        textHeaderCell.Multiline = true;
                        textHeaderCell.Font = regularFont;
                        textHeaderCell.HorizontalAlign = PdfGraphicAlign.Far;
                        flowDocumentHeader.Content.Add(headerTable);
                    }
                }
                // for other pages set only the height of the header
                else
                {
                    // Other column pages get no header content, but their top margin grows by
                    // pageHeaderHeight, so their tables start at the same height as on the first
                    // column page.
                    var reportMargins = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    flowDocumentHeader.TopMargin = reportMargins.Top.DtpPoints + this.pageHeaderHeight;
                }
                page.Header = flowDocumentHeader;
            }

            var columns = pageDescriptor.Columns.ToArray();

            PdfFlowTableContent table = this.CreateReportTable(columns.Count());
            this.AddReportTableHeader(table, columns);

            // Each column takes the absolute width computed in CalculateColumnsOnPage, so the
            // drawn table matches the widths that packing assumed; remarks are left-aligned and
            // all other columns are centred.
            for (int i = 0; i < table.Columns.Count(); i++)
            {
                var tableColumn = table.Columns[i];
                var currentColumn = columns.ElementAt(i);
                tableColumn.VerticalAlign = PdfGraphicAlign.Center;

                if (currentColumn.Configuration.FieldName == this.remarksFieldName)
                {
                    tableColumn.HorizontalAlign = PdfGraphicAlign.Near;
                }
                else
                {
                    tableColumn.HorizontalAlign = PdfGraphicAlign.Center;
                }

                tableColumn.Width = currentColumn.Width;
                tableColumn.WidthIsRelativeToTable = false;
            }

            // Rows are enumerated here, which is when the value slices built in GeneratePages are
            // evaluated.
            foreach (var row in pageDescriptor.Rows.ToArray())
            {
                var formattedCells = this.GetFormattedCells(row.Values, columns);
                var skipOffset = 0;
                // On the first column page, the leading columns that have no totals are merged
                // into one caption cell in totals rows. With the default fields, Date through To
                // are 5 such columns, so skipOffset is 5.
                if (this.IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    skipOffset = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    // Drops all but the last of the leading cells, and that remaining cell
                    // receives ColSpan skipOffset below. When skipOffset is 0, Skip(-1) removes
                    // nothing.
                    formattedCells = formattedCells.Skip(skipOffset - 1).ToArray();
                }
                // An empty string was formatted for each null total, so non-summed columns show
                // blank cells.
                var tableRow = table.Rows.AddRowWithCells(formattedCells);

                // Uses the height measured in CalculateRowsOnPage as the minimum, so each column
                // page of the same row group draws the row at the same height.
                tableRow.MinHeight = row.Height;
                for (int i = 0; i < tableRow.Cells.Count; i++)
                {
                    var cell = tableRow.Cells[i];
                    var stringCell = cell as PdfFlowTableStringCell;

                    // When flight signatures are enabled and this flight has one, the remarks text
                    // cell is replaced by a signature cell; AddRowWithCells does the same swap, so
                    // the measured height matches.
                    if (columns[i].Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName
                        && this.reportOptions.DisplayFlightSignature
                        && this.reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        var signature = this.reportData.SignaturesContainer[row.FlightId];
                        var signatureRemarksCell = this.GetSignatureRemarksCell(this.reportOptions.FlightSignatureSize, this.reportOptions.CellInnerMargin, signature, stringCell.Content);
                        tableRow.Cells[i] = signatureRemarksCell;
                    }

                    if (this.IsTotalsRow(row.Type))
                    {
                        // Maps a cell position back to its column after cells were dropped: with
                        // skipOffset 5, cell 0 maps to column 4 and cell 1 to column 5. On other
                        // column pages skipOffset is 0, so the index is unchanged.
                        var originalIndex = skipOffset == 0 ? i : i + skipOffset - 1;
                        var column = columns[originalIndex];
                        cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));
                        // The caption cell spans the merged columns and shows the right-aligned
                        // bold caption, keeping only its right border so it sits as a label next
                        // to the first total.
                        if (pageDescriptor.PageIndex == 0 && i == 0 && (!column.Configuration.HasTotals))
                        {
                            cell.ColSpan = (uint)skipOffset;
                            stringCell.Content = this.GetTotalsCaption(row.Type);
                            stringCell.HorizontalAlign = PdfGraphicAlign.Far;
                            stringCell.Font = boldFont;
                            cell.Borders.Bottom = null;
                            cell.Borders.Top = null;
                            cell.Borders.Left = null;
                        }
                        else
                        {
                            // Any other column without totals loses all its borders in totals rows
                            // and stays blank.
                            if (!column.Configuration.HasTotals)
                            {
                                cell.Borders.Bottom = null;
                                cell.Borders.Top = null;
                                cell.Borders.Left = null;
                                cell.Borders.Right = null;
                            }
                        }
                        // In the page-total row, the remarks column becomes a composite cell
                        // spanning the three totals rows, with only a top border and an optional
                        // pilot signature block.
                        if (column.Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName && row.Type == RowType.TotalsThisPage)
                        {
                            var totalsRemarksCell = new PdfFlowTableCompositeCell
                            {
                                RowSpan = 3,
                                VerticalAlign = PdfGraphicAlign.Near
                            };
                            totalsRemarksCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));
                            totalsRemarksCell.Borders.Left = null;
                            totalsRemarksCell.Borders.Right = null;
                            totalsRemarksCell.Borders.Bottom = null;
                            if (this.reportOptions.PilotsSignature)
                            {
                                totalsRemarksCell.Content.Add(this.GetPilotSignatureContent());
                            }

                            tableRow.Cells[i] = totalsRemarksCell;
                        }
                    }
                }
            }

            page.Content.Add(table);

            return page;
        }

        /// <summary>
        /// Caption for each totals row type; any other type gives an empty caption.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            return type switch
            {
                RowType.TotalsThisPage => "Page Total",
                RowType.TotalsPriorThisPage => "AMT Forwarded",
                RowType.TotalsIncludingThisPage => "Total to date",
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Builds two header rows. A column without a section gets one caption cell spanning both
        /// rows. Adjacent columns with the same section share one first-row cell whose ColSpan
        /// grows, and each of their captions sits below it: From and To produce one "Route of
        /// Flight" cell with ColSpan 2 over "From" and "To".
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            var firstHeaderRow = table.HeaderRows.Add();
            var secondHeaderRow = table.HeaderRows.Add();
            PdfFlowTableStringCell sectionCell = null;

            foreach (var column in columns)
            {
                if (string.IsNullOrWhiteSpace(column.Configuration.Section))
                {
                    var filedHeader = new PdfFlowTableStringCell(column.Configuration.Caption);
                    filedHeader.RowSpan = 2;
                    filedHeader.Font = this.boldFont;
                    firstHeaderRow.Cells.Add(filedHeader);
                    // Resetting here means that a section resumed after a column without a section
                    // starts a new cell instead of extending the earlier one.
                    sectionCell = null;
                }
                else
                {
                    if (sectionCell != null)
                    {
                        // Merging compares only with the previous section cell, so only adjacent
                        // columns merge.
                        if (sectionCell.Content == column.Configuration.Section)
                        {
                            sectionCell.ColSpan += 1;
                        }
                        else
                        {
                            sectionCell = new PdfFlowTableStringCell(column.Configuration.Section);
                            sectionCell.Font = this.boldFont;

                            firstHeaderRow.Cells.Add(sectionCell);
                        }
                    }
                    else
                    {
                        sectionCell = new PdfFlowTableStringCell(column.Configuration.Section);
                        sectionCell.Font = this.boldFont;

                        firstHeaderRow.Cells.Add(sectionCell);
                    }

                    secondHeaderRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption)
                    {
                        Font = this.regularFont
                    });
                }


            }

            // The first row holds the section cells and the second row holds the captions, so each
            // row gets its own measured minimum.
            firstHeaderRow.MinHeight = this.sectionHeight;
            secondHeaderRow.MinHeight = this.captionHeight;

            this.StyleReportTableHeaderRow(firstHeaderRow);
            this.StyleReportTableHeaderRow(secondHeaderRow);
        }

        /// <summary>
        /// Every header cell is created as a string cell by AddReportTableHeader, and the cast
        /// relies on this.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var headerCell in headerRow.Cells)
            {
                var stringCell = headerCell as PdfFlowTableStringCell;
                stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                stringCell.Multiline = true;
                stringCell.ForceLongWordsWrap = false;
                headerCell.HorizontalAlign = PdfGraphicAlign.Center;
                headerCell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Measures each caption in bold at its column width minus the horizontal header margins
        /// and keeps the tallest, then adds the vertical header margins and three border widths. A
        /// border of 0.5 points adds 1.5. Sections are measured in the same way against their
        /// summed width.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var topMargin = this.reportOptions.HeaderInnerMargin.Top.DtpPoints;
            var bottomMargin = this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var headerVerticalMargin = topMargin + bottomMargin;
            var headerHorizontalMargin = this.reportOptions.HeaderInnerMargin.Left.DtpPoints
                + this.reportOptions.HeaderInnerMargin.Right.DtpPoints;

            var tableBorderWidth = this.reportOptions.BorderWidth.DtpPoints * 3;
            double minCaptionHeaderHeight = 0;
            // Runs over the columns of every group, so all pages share one caption row height.
            foreach (var captionColumn in columnsOnPageMap.SelectMany(c => c.Value))
            {
                var availableCaptionWidth = captionColumn.Width - headerHorizontalMargin;
                var currentHeaderHeight = PdfTextEngine.GetStringHeight(captionColumn.Configuration.Caption, boldFont, availableCaptionWidth);
                if (minCaptionHeaderHeight < currentHeaderHeight)
                {
                    minCaptionHeaderHeight = currentHeaderHeight;
                }
            }
            minCaptionHeaderHeight += headerVerticalMargin + tableBorderWidth;

            double minSectionHeaderHeight = 0;
            // Section widths are summed by name within each column group, so a section split
            // across two pages is measured at the width of its part on each page.
            foreach (var captionGroup in columnsOnPageMap)
            {
                var sectionWidth = new Dictionary<string, double>();
                foreach (var column in captionGroup.Value)
                {
                    var section = column.Configuration.Section;
                    if (string.IsNullOrWhiteSpace(section))
                    {
                        continue;
                    }
                    if (sectionWidth.ContainsKey(section))
                    {
                        sectionWidth[section] += column.Width;
                    }
                    else
                    {
                        sectionWidth.Add(section, column.Width);
                    }
                }

                foreach (var kvp in sectionWidth)
                {
                    var sectionWidthWithMargins = kvp.Value - headerHorizontalMargin;
                    var currentHeaderHeight = PdfTextEngine.GetStringHeight(kvp.Key, this.boldFont, sectionWidthWithMargins);
                    if (minSectionHeaderHeight < currentHeaderHeight)
                    {
                        minSectionHeaderHeight = currentHeaderHeight;
                    }
                }
            }
            minSectionHeaderHeight += headerVerticalMargin + tableBorderWidth;

            return (minCaptionHeaderHeight, minSectionHeaderHeight);
        }

        /// <summary>
        /// Sizes each column, then packs the columns into page-width groups keyed 0, 1, 2… in
        /// column order.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            var currentPageColumns = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
            var pageIndex = 0;
            var currentPageWidth = 0d;
            var availableWidth = this.GetAvailableWidth();
            for (int i = 0; i < this.allColumns.Length; i++)
            {
                var column = this.allColumns[i];
                var columnName = column.FieldName.ToUpperInvariant();
                var maxColumnWidth = this.GetCaptionMaxWidth(column);
                var totalValue = column.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i)) : 0d;
                foreach (var row in this.allRows)
                {
                    var values = row.Values.ToArray();
                    var formattedContent = this.GetFormattedCellContent(values[i], column);
                    var contentWidth = PdfTextEngine.MeasureString(formattedContent, this.regularFont).Width;
                    if (maxColumnWidth < contentWidth)
                    {
                        maxColumnWidth = contentWidth;
                    }
                    if (column.HasTotals)
                    {
                        totalValue += Convert.ToDouble(values[i]);
                    }
                }
                // A zero total is not measured, since the row values already cover its width.
                if (totalValue != 0)
                {
                    var formattedContent = this.GetFormattedCellContent(totalValue, column);
                    var contentWidth = PdfTextEngine.MeasureString(formattedContent, this.regularFont).Width;
                    if (maxColumnWidth < contentWidth)
                    {
                        maxColumnWidth = contentWidth;
                    }
                }

                var cellMarginRight = this.reportOptions.CellInnerMargin.Right.DtpPoints;
                var cellMarginLeft = this.reportOptions.CellInnerMargin.Left.DtpPoints;
                var cellMarings = cellMarginRight + cellMarginLeft;

                var headerMarginRight = this.reportOptions.HeaderInnerMargin.Right.DtpPoints;
                var headerMarginLeft = this.reportOptions.HeaderInnerMargin.Left.DtpPoints;
                var headerMarings = headerMarginRight + headerMarginLeft;

                // Adds the larger of the cell and header horizontal margins, so both the data
                // cells and the caption fit.
                maxColumnWidth += Math.Max(cellMarings, headerMarings);

                // The remarks column is fixed at 250 points whatever its content.
                if (columnName == this.remarksFieldName)
                {
                    maxColumnWidth = 250;
                }

                // Greedy packing with a strict comparison: with 500 points available and widths
                // 200, 200 and 150, the sums 200 and 400 fit, but 550 does not, so the third
                // column opens a new group.
                currentPageWidth += maxColumnWidth;
                if (currentPageWidth < availableWidth)
                {
                    var renderColumn = new RenderColumn()
                    {
                        Width = maxColumnWidth,
                        Configuration = column
                    };
                    currentPageColumns.Add(renderColumn);
                }
                else
                {
                    // Closes the current group and starts the next one with this column, resetting
                    // the running width to its width.
                    columnsOnPageMap[pageIndex] = currentPageColumns;

                    var renderColumn = new RenderColumn()
                    {
                        Width = maxColumnWidth,
                        Configuration = column
                    };
                    currentPageColumns = new List<RenderColumn>() { renderColumn };
                    currentPageWidth = maxColumnWidth;
                    pageIndex += 1;
                }
            }

            // The last group is stored after the loop, since the loop stores a group only when a
            // column overflows.
            columnsOnPageMap[pageIndex] = currentPageColumns.ToArray();
            return columnsOnPageMap;
        }

        /// <summary>
        /// Width of the longest space-separated word in bold, which is the narrowest the header can
        /// be when words are never split. For "Aircraft make &amp; model" the result is "Aircraft";
        /// on equal lengths the later word wins.
        /// </summary>
        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            var maxCaption = column.Caption.Split(' ')
                .Aggregate("", (max, current) => max.Length > current.Length ? max : current);

            return PdfTextEngine.MeasureString(maxCaption, boldFont).Width;
        }

        /// <summary>
        /// Packs rows into page-height groups by measuring one table that holds every column at its
        /// computed width, then appends the three totals rows to each group.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var currentPageRows = new List<RenderRow>();
            var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();

            var pageIndex = 0;

            // Flattening all groups means a row's measured height is its tallest across all column
            // pages, which keeps the row aligned on each of them.
            var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();
            var headerTable = CreateReportTable(this.allColumns.Count());
            this.AddReportTableHeader(headerTable, columns);

            var availableVerticalSpace = this.GetAvailableHeight();

            var calculatedHeaderContentHeight = headerTable.GetContentHeight(int.MaxValue);

            availableVerticalSpace -= calculatedHeaderContentHeight;

            // Estimates the height of one totals row from a row holding the column indexes as
            // short strings, and reserves space for three such rows on each page.
            var totalsTable = CreateReportTable(this.allColumns.Count());
            totalsTable.Rows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray());


            var calculatedTotalsContentHeight = totalsTable.GetContentHeight(int.MaxValue);

            availableVerticalSpace -= (calculatedTotalsContentHeight * 3);

            var currentTable = CreateReportTable(this.allColumns.Count());

            this.SetColumnsWidth(currentTable, columns);

            // Baseline height before any row is added; each row's height is the growth beyond
            // this.
            var currentTableHeight = currentTable.GetContentHeight(int.MaxValue, true);

            for (int i = 0; i < allRows.Count(); i++)
            {
                var row = this.allRows[i];
                this.AddRowWithCells(currentTable, row, columns);

                var tableHeight = currentTable.GetContentHeight(int.MaxValue, true);
                // A row's height is how much the table grew, capped at the available space, so a
                // row taller than the page is clamped to it.
                var roundedRowHeight = Math.Min(tableHeight - currentTableHeight, availableVerticalSpace);

                currentTableHeight = tableHeight;

                // The row fits while the accumulated table height stays below the available space.
                bool canBeProccesed = tableHeight < availableVerticalSpace;

                var renderRow = new RenderRow()
                {
                    Height = roundedRowHeight,
                    Type = RowType.Data,
                    DutyPeriodId = row.DutyPeriodId,
                    FlightId = row.FlightId,
                    Values = row.Values
                };


                if (canBeProccesed)
                {
                    currentPageRows.Add(renderRow);
                }
                else
                {
                    // Closes the page and starts the next one with this row; the measuring table
                    // is rebuilt holding only this row, so the next baseline already includes it.
                    rowsOnPageMap[pageIndex] = currentPageRows;

                    currentPageRows = new List<RenderRow>() { renderRow };
                    pageIndex += 1;

                    currentTable = CreateReportTable(this.allColumns.Count());
                    this.SetColumnsWidth(currentTable, columns);

                    this.AddRowWithCells(currentTable, row, columns);
                    currentTableHeight = currentTable.GetContentHeight(int.MaxValue, true);
                }
            }
            rowsOnPageMap[pageIndex] = currentPageRows;

            // Running totals: forwarded and to-date start from PriorTotals, and page totals
            // restart for each page. With a prior duration of 100 and page rows of 2 and 3, the
            // page shows 5, forwarded 100 and to date 105, and the next page forwards 105.
            var previousTotals = this.reportData.PriorTotals.ToArray();
            var pageTotals = new object[this.allColumns.Count()];
            var globalTotals = this.reportData.PriorTotals.ToArray();
            foreach (KeyValuePair<int, List<RenderRow>> row in rowsOnPageMap)
            {
                pageTotals = new object[this.allColumns.Count()];
                foreach (var rowValue in row.Value)
                {
                    for (int i = 0; i < rowValue.Values.Count(); i++)
                    {
                        var column = allColumns.ElementAt(i);
                        var currentValue = rowValue.Values.ElementAt(i);
                        // A continue inside the switch moves on to the next value, so only
                        // distance fields other than FLIGHTDISTANCE break out to the integer sum
                        // after the switch. Unlisted types are skipped and stay null. Totals are
                        // combined through CalculateTotal.
                        switch (column.FieldType)
                        {
                            case "POSINTEGER":
                                {
                                    if (column.FieldName == "FLIGHTNUMBER")
                                    {
                                        continue;
                                    }
                                    pageTotals[i] = CalculateTotal(pageTotals[i], Convert.ToDouble(currentValue));
                                    globalTotals[i] = CalculateTotal(globalTotals[i], Convert.ToInt32(currentValue));
                                    continue;
                                }
                            case "FLIGHTTIME":
                            case "MONEY":
                                {
                                    pageTotals[i] = CalculateTotal(pageTotals[i], Convert.ToDouble(currentValue));
                                    globalTotals[i] = CalculateTotal(globalTotals[i], Convert.ToDouble(currentValue));
                                    continue;
                                }
                            case "DISTANCE":
                                {
                                    if (column.FieldName == "FLIGHTDISTANCE")
                                    {
                                        pageTotals[i] = CalculateTotal(pageTotals[i], Convert.ToDouble(currentValue));
                                        globalTotals[i] = CalculateTotal(globalTotals[i], Convert.ToDouble(currentValue));
                                        continue;
                                    }
                                    break;
                                }
                            default:
                                continue;
                        }
                        pageTotals[i] = CalculateTotal(pageTotals[i], Convert.ToInt32(currentValue));
                        globalTotals[i] = CalculateTotal(globalTotals[i], Convert.ToInt32(currentValue));
                    }
                }

                // The three rows are added after the data rows in the order page total, forwarded,
                // to date; the remarks cell with RowSpan 3 in GenerateSinglePage starts on the
                // first of them.
                row.Value.Add(new RenderRow()
                {
                    Height = calculatedTotalsContentHeight,
                    Type = RowType.TotalsThisPage,
                    Values = pageTotals.ToArray()
                });

                row.Value.Add(new RenderRow()
                {
                    Height = calculatedTotalsContentHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = previousTotals.ToArray()
                });

                row.Value.Add(new RenderRow()
                {
                    Height = calculatedTotalsContentHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = globalTotals.ToArray()
                });

                // The to-date totals of this page become the forwarded totals of the next one.
                previousTotals = globalTotals.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Adds a row to the measuring table with the same remarks-to-signature swap that
        /// GenerateSinglePage performs, so measured heights include signatures.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var renderedRow = this.GetFormattedCells(row.Values, columns);
            var reportRow = table.Rows.AddRowWithCells(renderedRow);

            for (int i = 0; i < reportRow.Cells.Count; i++)
            {
                var cell = reportRow.Cells[i];
                var stringCell = cell as PdfFlowTableStringCell;

                if (columns[i].Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName
                    && this.reportOptions.DisplayFlightSignature && this.reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var signature = this.reportData.SignaturesContainer[row.FlightId];
                    var signatureRemarksCell = this.GetSignatureRemarksCell(this.reportOptions.FlightSignatureSize, this.reportOptions.CellInnerMargin, signature, stringCell.Content);
                    reportRow.Cells[i] = signatureRemarksCell;
                }
            }
        }

        /// <summary>
        /// Pairs values with columns by position; the number of cells equals the number of values,
        /// so columns must hold at least as many entries.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var formattedValues = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++)
            {
                var value = rowValues.ElementAt(i);
                var column = columns.ElementAt(i).Configuration;
                var formattedValue = GetFormattedCellContent(value, column);
                formattedValues.Add(formattedValue);
            }
            return formattedValues.ToArray();
        }

        /// <summary>
        /// A null value gives an empty string for every field type, which is how unsummed totals
        /// print as blanks.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            var formattedContent = string.Empty;
            if (value == null)
            {
                return formattedContent;
            }

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    formattedContent = value?.Convert<DateTime?>().FormatDateForDisplay(this.reportOptions.DateFormat);
                    break;
                case "POSINTEGER":
                    {
                        // Flight numbers are printed as they are, without number formatting.
                        if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                        {
                            formattedContent = Convert.ToString(value);
                            break;
                        }
                        formattedContent = Convert.ToInt32(value).ToFormattedString();
                        break;
                    }
                case "FLIGHTTIME":
                    formattedContent = Convert.ToDouble(value).ToFormattedString(this.reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    formattedContent = Convert.ToDouble(value).ToFormattedString();
                    break;
                case "DISTANCE":
                    {
                        // FLIGHTDISTANCE is formatted as a double in the configured units without
                        // a unit label; other distance fields are formatted as integers that hide
                        // zero.
                        if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                        {
                            formattedContent = Convert.ToDouble(value).ToFormattedString(displayUnits: false, this.reportOptions.FlightDistanceUnits);
                            break;
                        }
                        formattedContent = Convert.ToInt32(value).ToFormattedString(showZeroValue: false);
                        break;
                    }
                case "TIMEOFDAY":
                        // The value must be a string; the cast throws for any other type.
                        formattedContent = TimeOfDayHelper.GetTimeOfDayValue((string)value, this.reportOptions.UtcFormat, this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    {
                        // True prints a check mark and false prints nothing.
                        formattedContent = Convert.ToBoolean(value) ? "✓" : string.Empty;
                        break;
                    }
                default:
                    formattedContent = Convert.ToString(value);
                    break;
            }
            return formattedContent;
        }

        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage
                || type == RowType.TotalsIncludingThisPage
                || type == RowType.TotalsPriorThisPage;
        }

        /// <summary>
        /// Builds the pilot signature block: two caption paragraphs, and when a signature path is
        /// set, the signature image beside them.
        /// </summary>
        private PdfFlowContent GetPilotSignatureContent()
        {
            var containsImage = !string.IsNullOrWhiteSpace(this.reportOptions.SignaturePath);

            var text = new PdfFormattedContent();
            var firstParagraph = new PdfFormattedParagraph
            {
                LeftIndentation = 4,
                HorizontalAlign = PdfStringHorizontalAlign.Left
            };
            firstParagraph.Blocks.Add(new PdfFormattedTextBlock(this.reportOptions.PilotsSignatureCaption1, this.regularFont));
            text.Paragraphs.Add(firstParagraph);

            // Places the second caption one and a half font sizes below the first.
            var secondParagraph = new PdfFormattedParagraph
            {
                LeftIndentation = 4,
                HorizontalAlign = PdfStringHorizontalAlign.Left,
                SpacingBefore = this.reportOptions.FontSize * 1.5,
            };
            secondParagraph.Blocks.Add(new PdfFormattedTextBlock(this.reportOptions.PilotsSignatureCaption2, this.regularFont));
            text.Paragraphs.Add(secondParagraph);

            if (containsImage)
            {
                // A two-column table: the text sits in the first column and the image in the
                // second, which has the configured signature width.
                var content = new PdfFlowTableContent(2);
                content.Columns[0].Width = 0;
                content.Columns[0].WidthIsRelativeToTable = true;
                content.Columns[1].Width = this.reportOptions.SignatureSize.Width.DtpPoints;
                content.Columns[1].WidthIsRelativeToTable = false;
                var row = content.Rows.Add();
                var contentCell = new PdfFlowTableCompositeCell();
                contentCell.Content.Add(new PdfFlowTextContent(text));
                contentCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
                row.Cells.Add(contentCell);
                // Measured before the image cell is added, so the image height is capped by the
                // text block's height as well as by the configured height; text 30 high with a
                // configured height of 40 gives 30.
                var maxheight = content.GetContentHeight(int.MaxValue);
                var imageCell = new PdfFlowTableImageCell(GetSignatureImage(this.reportOptions.SignaturePath));
                imageCell.ImageHeight = Math.Min(maxheight, this.reportOptions.SignatureSize.Height.DtpPoints);
                imageCell.ImageWidth = this.reportOptions.SignatureSize.Width.DtpPoints;
                imageCell.InnerMargins = new PdfFlowContentMargins(2);
                imageCell.HorizontalAlign = PdfGraphicAlign.Near;
                imageCell.VerticalAlign = PdfGraphicAlign.Far;
                row.Cells.Add(imageCell);
                return content;
            }
            // Without an image path, the captions are returned as plain text with 4-point margins.
            var textContent = new PdfFlowTextContent(text);
            textContent.InnerMargins = new PdfFlowContentMargins(4);
            return textContent;
        }

        /// <summary>
        /// Default column set in report order. Order matters: adjacent fields with the same Section
        /// share one header cell, and fields without one span both header rows. The ETCTEXT field
        /// matches remarksFieldName, so it gets the fixed 250-point width, left alignment and
        /// signature handling.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>
            {
                new FieldConfiguration {Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration {Caption = "Aircraft make & model", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration {Caption = "Aircraft ident", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration {Section = "Route of Flight", Caption = "From", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration {Section = "Route of Flight", Caption = "To", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration {Caption = "Total Duration of Flight", FieldName = "DURATION", FieldType = "FLIGHTTIME" },
                new FieldConfiguration {Section = "SUPERHEADER1", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER1", Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER1", Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER1", Caption = "HEADER4", FieldName = "FIELDNAME4", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER1", Caption = "HEADER5", FieldName = "FIELDNAME5", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER1", Caption = "HEADER6", FieldName = "FIELDNAME6", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER1", Caption = "HEADER7", FieldName = "FIELDNAME7", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER1", Caption = "HEADER8", FieldName = "FIELDNAME8", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "Landings", Caption = "Day", FieldName = "DAYLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration {Section = "Landings", Caption = "Night", FieldName = "NIGHTLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration {Section = "SUPERHEADER2", Caption = "HEADER9", FieldName = "FIELDNAME9", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER2", Caption = "HEADER10", FieldName = "FIELDNAME10", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER2", Caption = "HEADER11", FieldName = "FIELDNAME11", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "APP", Caption = "No (All)", FieldName = "NUMAPPROACHES", FieldType = "POSINTEGER" },
                new FieldConfiguration {Section = "APP", Caption = "Type (Instr only)", FieldName = "INSTRUMENTAPPROACHTYPES", FieldType = "APPROACHTYPE" },
                new FieldConfiguration {Caption = "HEADER12", FieldName = "FIELDNAME12", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER3", Caption = "HEADER13", FieldName = "FIELDNAME13", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER3", Caption = "HEADER14", FieldName = "FIELDNAME14", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER3", Caption = "HEADER15", FieldName = "FIELDNAME15", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER3", Caption = "HEADER16", FieldName = "FIELDNAME16", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER3", Caption = "HEADER17", FieldName = "FIELDNAME17", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Section = "SUPERHEADER3", Caption = "HEADER18", FieldName = "FIELDNAME18", FieldType = "FIELDTYPE" },
                new FieldConfiguration {Caption = "Remarks and Endorsements", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },
            };
        }
    }
}
