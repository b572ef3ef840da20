/*
 * Lays out a pilot logbook as a paged PDF table. Rows are split into vertical row sets and columns
 * into horizontal column slices, so each row set produces one page per column slice. GeneratePages
 * sets the order of work: it sizes and packs the columns by measured content width, then computes
 * shared header row heights, then packs the rows by measured height and appends the per-page
 * totals rows, and finally builds each page. Each row's Values and the report's PriorTotals are
 * read by the same index as allColumns, and each column slice takes its part of the values with
 * Skip and Take. The pilot's signature is drawn through the document's PageCompleted event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnitsNet.Serialization.JsonNet;
using Vici.Core;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;
using Xfinium.Pdf.Resources;
using ReportEngine.Helpers;

namespace ReportEngine
{
    /// <summary>
    /// Builds the logbook pages in memory as FlowPage objects; column widths, row heights and
    /// totals are all computed from the full data before any page is built.
    /// </summary>
    public class SimpleLogbookReport : FlowReport
    {
        /// <summary>
        /// Compared with a column's FieldName after ToUpperInvariant, so the match ignores case;
        /// the matching column's width is capped at 150 points in CalculateColumnsOnPage.
        /// </summary>
        private readonly string viaFieldName = "VIA";

        private SimpleLogbookReportOptions reportOptions;

        /// <summary>
        /// Snapshots of the report data; each row's Values and reportData.PriorTotals are read by
        /// the same index i as allColumns.
        /// </summary>
        protected readonly FieldConfiguration[] allColumns;
        protected readonly LogbookRowConfiguration[] allRows;

        private SimpleLogbookReportData reportData;

        /// <summary>
        /// Set on each GenerateSinglePage call from the contact text and logo; column slices after
        /// the first add it to their header's top margin so their tables start level with the first
        /// slice's table.
        /// </summary>
        protected double pageHeaderHeight;

        /// <summary>
        /// Uniform minimum heights for the caption and section header rows, set once in
        /// GeneratePages before any header is built so every page's header has the same height.
        /// </summary>
        protected double captionHeight;
        protected double sectionHeight;
        
        protected int indexNumber;

        public SimpleLogbookReport(SimpleLogbookReportOptions reportOptions, SimpleLogbookReportData reportData) : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            this.allColumns = reportData.Columns.ToArray();
            this.allRows = reportData.Rows.ToArray();

            // The handler draws on each completed page, which is why GetAvailableHeight reserves
            // room for the signature panel.
            this.Document.PageCompleted += Document_PageCompleted;
        }

        /// <summary>
        /// Draws the signature panel only when the option is on; the space it needs was already
        /// taken off in GetAvailableHeight.
        /// </summary>
        private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
        {
            if(this.reportOptions.PilotsSignature)
            {
                this.DrawPilotsSignature(e.Page);
            }
        }

        protected override double GetAvailableHeight()
        {
            var availableHeight = base.GetAvailableHeight();

            var innerMargin = this.reportOptions.HeaderInnerMargin;
            var captionHeight = this.allColumns.First().Caption.MeasureString(this.boldFont).Height + innerMargin.Top.DtpPoints + innerMargin.Bottom.DtpPoints;

            availableHeight -= captionHeight;

            if (this.reportOptions.PilotsSignature)
            {
                availableHeight -= this.GetSignaturePanelHeight();
            }

            return availableHeight;
        }

        /// <summary>
        /// Combines the two layouts: the outer loop walks row sets in page order and the inner loop
        /// walks column slices. A logbook too wide for one sheet therefore yields consecutive pages
        /// that show the same rows with different columns.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            var columnsOnPageMap = CalculateColumnsOnPage();

            // Must run before CalculateRowsOnPage, because that method builds a measuring header
            // whose section and caption row heights come from these two fields.
            var headerRowsHeights = CalculateMinHeaderRowHeight(columnsOnPageMap);
            this.captionHeight = headerRowsHeights.MinCaptionRowHeight;
            this.sectionHeight = headerRowsHeights.MinSectionRowHeight;

            var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

            var result = new List<FlowPage>();

            // Flips after every emitted page, across row sets too, so odd and even margins
            // alternate through the whole document; the first page gets false.
            bool isOdd = false;

            foreach (var rowsOnPage in rowsOnPageMap)
            {
                // skipRows is the index of the current slice's first column inside each row's
                // Values; despite the names, both counters count columns, not rows.
                int skipRows = 0;
                int takeRows = 0;

                var pagesForRowsSet = new List<FlowPage>();
                foreach (var columnsOnPage in columnsOnPageMap)
                {
                    // PageNumber is the row set's key and is shared by all column slices of that
                    // set, while PageIndex below is the column slice's key.
                    var pageDescriptor = new LogbookViewPageDescriptor() { PageNumber = rowsOnPage.Key };
                    takeRows = columnsOnPage.Value.Count();

                    pageDescriptor.Columns = columnsOnPage.Value.ToArray();
                    // Deferred query: skipRows and takeRows are read when it is enumerated, so
                    // GenerateSinglePage must materialize it before the counters advance, and it
                    // does so with ToArray. Example: slices of 7 and 6 columns give Values slices
                    // Skip(0).Take(7) and Skip(7).Take(6).
                    pageDescriptor.Rows = rowsOnPage.Value.Select(r => new RenderRow()
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows)
                    });
                    pageDescriptor.PageIndex = columnsOnPage.Key;
                    pageDescriptor.IsOddPage = isOdd;

                    var page = this.GenerateSinglePage(pageDescriptor);

                    pagesForRowsSet.Add(page);

                    skipRows += takeRows;
                    isOdd = !isOdd;
                }

                result.AddRange(pagesForRowsSet);
            }

            return result;
        }

        /// <summary>
        /// Shared table template for the rendered pages and for the scratch tables that measure
        /// heights in CalculateRowsOnPage, so measured and rendered rows use the same border,
        /// minimum row height, font and margins.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };
            
            // The cast assumes the default cell is a string cell. Long words are not
            // force-wrapped, which is why CalculateColumnsOnPage widens each column to its widest
            // value and its longest caption word.
            var defaultCell = table.DefaultCell as PdfFlowTableStringCell;

            defaultCell.Font = this.regularFont;
            defaultCell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            defaultCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Builds one page: an optional header with the contact text and logo, then a single table
        /// whose header rows hold the brought-forward totals, the sections and the captions,
        /// followed by the data rows and the per-page totals rows.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var page = new FlowPage() { PageDescriptor = pageDescriptor };
            string setupInfo;
            // Contact.Name measures one line and Contact.FromSetup measures the multiline contact
            // block; any other value leaves the header text empty with zero height.
            switch (this.reportOptions.Contact)
            {
                case Contact.Name:
                    {
                        pageHeaderHeight = this.reportData.ContactName.MeasureString(this.regularFont).Height;
                        setupInfo = reportData.ContactName;
                    }
                    break;
                case Contact.FromSetup:
                    {
                        pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(this.regularFont).Height;
                        setupInfo = reportData.ContactInfo;
                    }
                    break;
                default:
                    {
                        pageHeaderHeight = 0;
                        setupInfo = string.Empty;
                    }
                    break;
            }

            // With a logo, the header is as tall as the taller of the text and the logo, plus the
            // bottom margin that the header content also uses as its outer margin. Example: text
            // 24, logo 40, margin 6 gives 46.
            if (this.IsLogoAvailable())
            {
                pageHeaderHeight = Math.Max(pageHeaderHeight, this.logoHeight) + headerBottomMargin;
            }

            // No contact text and no logo means no header at all, so the table starts at the
            // normal page margin.
            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();

                // Only the first column slice of a row set shows the contact block. Later slices
                // get an empty header whose top margin is the page margin plus the header height,
                // which keeps the tables vertically aligned across slices.
                if (pageDescriptor.PageIndex == 0)
                {
                    var pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    // The top margin is taken for the page's odd or even side.
                    header.TopMargin = pageMargin.Top.DtpPoints;

                    var logoImage = GetLogoImage();
                    if (logoImage == null)
                    {
                        // Without a logo the contact text is one formatted paragraph, and its
                        // first text block is given the regular font.
                        var textContent = new PdfFormattedContent(setupInfo);
                        (textContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = this.regularFont;

                        var textFlowContent = new PdfFlowTextContent(textContent);
                        textFlowContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        header.Content.Add(textFlowContent);
                    }
                    else
                    {
                        // With a logo, a two-column table puts the image in the first cell at
                        // logoHeight and the contact text, right-aligned, in the second.
                        var table = new PdfFlowTableContent(2);
                        table.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        var headerRow = table.Rows.AddRowWithCells(logoImage, setupInfo);

                        var imageCell = (PdfFlowTableImageCell)headerRow.Cells[0];
                        imageCell.ImageHeight = this.logoHeight;

                        var textFlowCell = (PdfFlowTableStringCell)headerRow.Cells[1];
                        textFlowCell.Multiline = true;
                        textFlowCell.Font = this.regularFont;
                        textFlowCell.HorizontalAlign = PdfGraphicAlign.Far;
                        
                        header.Content.Add(table);
                    }
                }
                else
                {
                    var pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargin.Top.DtpPoints + this.pageHeaderHeight;
                }

                page.Header = header;
            }



            // Materializing the rows here fixes the deferred column slices built in GeneratePages.
            var columns = pageDescriptor.Columns.ToArray();
            var rows = pageDescriptor.Rows.ToArray();

            var table1 = CreateReportTable(columns.Count());

            // Each row set from CalculateRowsOnPage carries exactly one TotalsPriorThisPage row,
            // so FirstOrDefault finds it; its values go into the table header rather than into the
            // body.
            var valuesForwarded =  rows
                .Where(r => r.Type == RowType.TotalsPriorThisPage)
                .FirstOrDefault()
                .Values;

            var formattedForwardedCellsValues = GetFormattedCells(valuesForwarded, columns);

            // Passing the column slice index lets the first slice merge its leading columns
            // without totals into one caption cell.
            AddReportTableHeader(table1, columns, formattedForwardedCellsValues, pageDescriptor.PageIndex);

            //Set Column Widths
            for (int i = 0; i < table1.Columns.Count(); ++i)
            {
                var flowColumn = table1.Columns[i];
                var renderColumn = columns.ElementAt(i);

                flowColumn.VerticalAlign = PdfGraphicAlign.Center;
                flowColumn.HorizontalAlign = PdfGraphicAlign.Center;
                flowColumn.Width = renderColumn.Width;
                // Widths come from CalculateColumnsOnPage in points, not as fractions of the
                // table, so each column keeps the width it was measured at.
                flowColumn.WidthIsRelativeToTable = false;
            }

            //add odd row background
            PdfBrush odd = new PdfBrush(new PdfRgbColor(255, 255, 255));

            // Rows arrive in the order CalculateRowsOnPage built them: data rows first, then the
            // totals rows. The brush is applied to data rows at even positions in this list, so
            // shading alternates starting with the first row.
            for (int i = 0; i < rows.Length; ++i)
            {
                var renderRow = rows[i];

                // The brought-forward totals are already in the header's first row, so they are
                // not repeated in the body.
                if (renderRow.Type == RowType.TotalsPriorThisPage)
                {
                    continue;
                }

                var formattedCellsValues = GetFormattedCells(renderRow.Values, columns);
                int totalsIndent = 0;

                // On the first column slice, totals rows replace the leading columns without
                // totals by one caption cell. Example: with 6 such columns, totalsIndent is 6,
                // Skip(5) drops five values, and cell 0 (the sixth value) later becomes the
                // caption spanning 6 columns. With totalsIndent 0, Skip(-1) keeps every value and
                // no caption is added.
                if(IsTotalsRow(renderRow.Type) && pageDescriptor.PageIndex == 0)
                {
                    totalsIndent = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    formattedCellsValues = formattedCellsValues.Skip(totalsIndent - 1).ToArray();
                }

                // MinHeight is the height measured in CalculateRowsOnPage, so the rendered row is
                // at least as tall as the space the pagination set aside for it.
                var flowTableRow = table1.Rows.AddRowWithCells(formattedCellsValues);

                flowTableRow.MinHeight = renderRow.Height;

                for (int cellIndex = 0; cellIndex < flowTableRow.Cells.Count; ++cellIndex)
                {
                    var flowCell = flowTableRow.Cells[cellIndex];
                    var flowStringCell = flowCell as PdfFlowTableStringCell;
                    var columnName = columns[cellIndex].Configuration.FieldName.ToUpperInvariant();

                    if (IsTotalsRow(renderRow.Type))
                    {
                        // Maps a cell back to its column: after the Skip above, cell k stands for
                        // column k + totalsIndent - 1, so cell 0 is column 5 when totalsIndent is
                        // 6.
                        var actualColumnIndex = totalsIndent == 0 ? cellIndex : cellIndex + totalsIndent - 1;
                        var renderColumn = columns[actualColumnIndex];

                        // Totals cells get a full border of their own, since these rows sit below
                        // the data.
                        flowCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                        // Only cell 0 of a first-slice totals row whose column lacks totals
                        // becomes the caption. Its value is replaced, it spans the indent, and
                        // only its right border stays, so the label reads as text beside the
                        // totals.
                        if (pageDescriptor.PageIndex == 0 && cellIndex == 0 && !renderColumn.Configuration.HasTotals)
                        {
                            flowCell.ColSpan = (uint)totalsIndent;
                            flowStringCell.Content = GetTotalsCaption(renderRow.Type);
                            flowStringCell.HorizontalAlign = PdfGraphicAlign.Far;

                            flowStringCell.Font = this.boldFont;

                            flowCell.Borders.Bottom = null;
                            flowCell.Borders.Top = null;
                            flowCell.Borders.Left = null;
                        }
                    }
                }

                if (i % 2 == 0 && renderRow.Type == RowType.Data)
                {
                    flowTableRow.Background = odd;
                }
            }

            page.Content.Add(table1);

            return page;
        }

        /// <summary>
        /// Adds three header rows in order: brought-forward totals, sections, captions. A column
        /// with a section takes one cell in each of them; a column without one gets a caption cell
        /// in the sections row that spans both lower rows. The default pageIndex -1 turns off the
        /// merged caption, so every column gets a forwarded cell, which the measuring table in
        /// CalculateRowsOnPage relies on.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns, IEnumerable<string> formattedForwardTotals = null, int pageIndex = -1)
        {
            if (formattedForwardTotals == null)
            {
                // Without forwarded values, empty strings keep ElementAt(i) valid for every
                // column.
                formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty);
            }

            var totalsForwardedRow = table.HeaderRows.Add();
            var sectionsRow = table.HeaderRows.Add();
            var captionsRow = table.HeaderRows.Add();

            // At -1, i >= totalsIndent holds for every column, so no forwarded cell is dropped
            // unless the first slice merges them below.
            var totalsIndent = -1;
           
            if (pageIndex == 0)
            {
                // Counts the leading columns without totals. Their positions in the forwarded row
                // are covered by one borderless caption cell, so no value cells are added for them
                // further down.
                totalsIndent = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                if (totalsIndent > 0)
                {
                    var totalsForwardCell = new PdfFlowTableStringCell()
                    {
                        Font = this.boldFont
                    };

                    // Pen width 0, with all four sides then removed, leaves the caption without
                    // borders, unlike the value cells beside it.
                    totalsForwardCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0));

                    totalsForwardCell.Content = GetTotalsCaption(RowType.TotalsPriorThisPage);
                    totalsForwardCell.HorizontalAlign = PdfGraphicAlign.Far;
                    totalsForwardCell.ColSpan = (uint)totalsIndent;
                    totalsForwardCell.InnerMargins = new PdfFlowContentMargins(0, 4, 0, 0);

                    totalsForwardCell.Borders.Left = null;
                    totalsForwardCell.Borders.Right = null;
                    totalsForwardCell.Borders.Top = null;
                    totalsForwardCell.Borders.Bottom = null;

                    totalsForwardedRow.Cells.Add(totalsForwardCell);
                }
            }

            PdfFlowTableStringCell currentSectionCell = null;

            for (int i = 0; i < columns.Count(); ++i)
            {
                var column = columns.ElementAt(i);
                var formattedValueCell = new PdfFlowTableStringCell()
                {
                    Font = this.regularFont
                };

                // Value cells are bordered and show the forwarded total only for columns with
                // totals; the others stay empty but keep the grid.
                formattedValueCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));

                var formattedValue = formattedValueCell;
                if (column.Configuration.HasTotals)
                {
                    formattedValue.Content = formattedForwardTotals.ElementAt(i);
                }

                if (string.IsNullOrWhiteSpace(column.Configuration.Section))
                {
                    // RowSpan 2 lets the caption fill both the sections row and the captions row,
                    // which is why nothing is added to captionsRow for this column.
                    sectionsRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption)
                    {
                        RowSpan = 2,
                        Font = this.boldFont
                    });

                    if (i >= totalsIndent)
                    {
                        totalsForwardedRow.Cells.Add(formattedValue);
                    }
                    // Clearing the current section makes a name that reappears after a column
                    // without a section start a new merged cell instead of extending the earlier
                    // one.
                    currentSectionCell = null;
                }
                else
                {
                    // Adjacent columns with the same section name widen one section cell through
                    // ColSpan. Example: From, Via and To under "Route of Flight" give one cell
                    // with ColSpan 3; a different name starts a new cell.
                    if (currentSectionCell != null)
                    {
                        if (currentSectionCell.Content == column.Configuration.Section)
                        {
                            currentSectionCell.ColSpan += 1;
                        }
                        else
                        {
                            currentSectionCell = new PdfFlowTableStringCell(column.Configuration.Section)
                            {
                                Font = this.boldFont
                            };

                            sectionsRow.Cells.Add(currentSectionCell);
                        }
                    }
                    else
                    {
                        currentSectionCell = new PdfFlowTableStringCell(column.Configuration.Section)
                        {
                            Font = this.boldFont
                        };

                        sectionsRow.Cells.Add(currentSectionCell);
                    }

                    var currentCaptionCell = new PdfFlowTableStringCell(column.Configuration.Caption)
                    {
                        Font = this.regularFont
                    };

                    captionsRow.Cells.Add(currentCaptionCell);

                    if (i >= totalsIndent)
                    {
                        totalsForwardedRow.Cells.Add(formattedValue);
                    }
                }
            }

            // sectionHeight and captionHeight must be set before this runs, so every header gets
            // the uniform heights from CalculateMinHeaderRowHeight.
            totalsForwardedRow.MinHeight = this.reportOptions.MinRowHeight.DtpPoints;
            sectionsRow.MinHeight = sectionHeight;
            captionsRow.MinHeight = captionHeight;

            // Only the section and caption rows are styled; the forwarded totals row keeps the
            // settings given to each of its cells.
            StyleReportTableHeaderRow(sectionsRow);
            StyleReportTableHeaderRow(captionsRow);
        }

        /// <summary>
        /// Casts every cell to a string cell; every cell the header adds is a string cell.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var item in headerRow.Cells)
            {
                var cell = item as PdfFlowTableStringCell;
                cell.Color = new PdfBrush(PdfRgbColor.Black);
                cell.Multiline = true;
                cell.ForceLongWordsWrap = false;
                item.HorizontalAlign = PdfGraphicAlign.Center;
                item.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Returns the tallest wrapped caption and the tallest wrapped section over all column
        /// slices, each plus the header's vertical inner margins and three border widths. Taking
        /// the maximum over every slice keeps header heights identical on all pages.
        /// </summary>
        private (double MinCaptionRowHeight, double MinSectionRowHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var innerMarginHeight = this.reportOptions.HeaderInnerMargin.Top.DtpPoints + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var innerMarginWidth = this.reportOptions.HeaderInnerMargin.Left.DtpPoints + this.reportOptions.HeaderInnerMargin.Right.DtpPoints;

            // Example: a BorderWidth of 0.5 pt adds 1.5 pt to each result.
            var tableBordersTotalHeight = this.reportOptions.BorderWidth.DtpPoints * 3;

            double minCaptionRowHeight = 0;

            // Max caption
            foreach (var columnOnPage in columnsOnPageMap.SelectMany(c => c.Value))
            {
                // Captions wrap within the column's width minus the header's left and right inner
                // margins, and are measured in the bold font.
                var currentAvailableWidth = columnOnPage.Width - innerMarginWidth;

                var captionHeight = PdfTextEngine.GetStringHeight(columnOnPage.Configuration.Caption, this.boldFont, currentAvailableWidth);

                if (minCaptionRowHeight < captionHeight)
                {
                    minCaptionRowHeight = captionHeight;
                }
            }

            minCaptionRowHeight += innerMarginHeight + tableBordersTotalHeight;

            double minSectionRowHeight = 0;

            foreach (var columnsOnPage in columnsOnPageMap)
            {
                // Within one slice, a section's width is the sum of its columns' widths, so a
                // section split across slices is measured against the narrower part on each.
                // Columns with the same section name on one slice are summed even when they are
                // not adjacent.
                var sectionWidths = new Dictionary<string, double>();

                foreach (var column in columnsOnPage.Value)
                {
                    string section = column.Configuration.Section;

                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (sectionWidths.ContainsKey(section))
                        {
                            sectionWidths[section] += column.Width;
                        }
                        else
                        {
                            sectionWidths.Add(section, column.Width);
                        }
                    }
                }

                foreach (var section in sectionWidths)
                {
                    var currentAvailableWidth = section.Value - innerMarginWidth;
                    var sectionHeight = PdfTextEngine.GetStringHeight(section.Key, this.boldFont, currentAvailableWidth);

                    if (minSectionRowHeight < sectionHeight)
                    {
                        minSectionRowHeight = sectionHeight;
                    }
                }

            }

            minSectionRowHeight += innerMarginHeight + tableBordersTotalHeight;

            return (minCaptionRowHeight, minSectionRowHeight);
        }

        /// <summary>
        /// Greedy horizontal packing. Each column's width is measured, and columns join the current
        /// slice while the running width stays strictly below the available width; the first column
        /// that reaches or passes it starts a new slice. Example: with 700 available and widths
        /// 120, 300, 250, 80, the sums 120, 420 and 670 fit and 750 does not, so slice 0 holds
        /// three columns and slice 1 starts with the fourth.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            var columnsOnPage = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();

            int pageIndex = 0;

            double currentWidth = 0;
            var pageAvailableWidth = GetAvailableWidth();

            for (int i = 0; i < this.allColumns.Length; ++i)
            {
                var column = this.allColumns[i];
                string columnName = column.FieldName.ToUpperInvariant();

                // Starts from the widest single caption word, since captions can wrap at spaces
                // but not inside words.
                double curWidth = GetCaptionMaxWidth(column);

                // For totals columns the grand total (prior total plus every row's value) can be
                // wider than any single value, so it is accumulated and measured as well.
                double totalOfTotals = column.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i)) : 0;

                foreach (var row in allRows)
                {
                    var values = row.Values.ToArray();

                    // Widest formatted value over all rows, measured on one line in the regular
                    // font; each row must hold a value for every column.
                    double valueWidth = GetFormattedCellContent(values[i], column).MeasureString(this.regularFont).Width;

                    if (curWidth < valueWidth)
                    {
                        curWidth = valueWidth;
                    }

                    if(column.HasTotals)
                    {
                        totalOfTotals += Convert.ToDouble(values[i]);
                    }
                }

                if(totalOfTotals != 0)
                {
                    var totalValueWidth = GetFormattedCellContent(totalOfTotals, column).MeasureString(this.regularFont).Width;
                    if (curWidth < totalValueWidth)
                    {
                        curWidth = totalValueWidth;
                    }
                }

                var cellWidth = this.reportOptions.CellInnerMargin.Right.DtpPoints + this.reportOptions.CellInnerMargin.Left.DtpPoints;
                var headerCellWidth = this.reportOptions.HeaderInnerMargin.Right.DtpPoints + this.reportOptions.HeaderInnerMargin.Left.DtpPoints;

                // Adds the larger of the body and header horizontal inner margins, so the content
                // fits inside both kinds of cell.
                curWidth += Math.Max(cellWidth, headerCellWidth);

                if (columnName == viaFieldName)
                {
                    // The VIA column is capped at 150 points, so long route text has to wrap
                    // within it instead of widening the slice.
                    curWidth = Math.Min(curWidth, 150);
                }

                currentWidth += curWidth;

                if (currentWidth < pageAvailableWidth)
                {
                    columnsOnPage.Add(new RenderColumn() { Width = curWidth, Configuration = column });
                }
                else
                {
                    // The full slice is stored as a copy. The overflowing column becomes the first
                    // column of the next slice, and the running width restarts at its width.
                    columnsOnPageMap[pageIndex] = new List<RenderColumn>(columnsOnPage);
                    columnsOnPage = new List<RenderColumn>() { new RenderColumn() { Width = curWidth, Configuration = column } };
                    currentWidth = curWidth;

                    pageIndex++;
                }
            }

            // The last, partly filled slice is always stored, so the keys run from 0 to pageIndex
            // without gaps.
            columnsOnPageMap[pageIndex] = columnsOnPage.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Picks the caption word with the most characters (on a tie the later word wins) and
        /// returns its width in the bold font; character count, not measured width, selects the
        /// word.
        /// </summary>
        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            var captionWordsOrdered = column.Caption.Split(' ')
                .Aggregate("", (max, current) => max.Length > current.Length ? max : current);

            var result = captionWordsOrdered.MeasureString(this.boldFont).Width;

            return result;
        }

        /// <summary>
        /// Vertical packing. Each row is measured as it will render with all columns, pages fill
        /// until the table height reaches the budget, and then three totals rows are appended to
        /// each page, with the running totals carried from page to page. The returned keys are
        /// row-set page numbers starting at 0.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var rowsOnPage = new List<RenderRow>();
            var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();

            int pageIndex = 0;

            // Despite its name, this list holds every column slice flattened into the full column
            // list, so each row is measured with all columns at their packed widths and its height
            // covers its tallest cell in any slice.
            List<RenderColumn> columnsOnFirstPage = columnsOnPageMap
                .SelectMany(c => c.Value)
                .ToList();

            PdfFlowTableContent tableContent = CreateReportTable(allColumns.Count());

            // Built with null totals and page index -1, so every column gets a forwarded cell; the
            // full height of all three header rows is taken off the budget.
            AddReportTableHeader(tableContent, columnsOnFirstPage, null, -1);

            double availableHeight = GetAvailableHeight();

            var captionHeight = tableContent.GetContentHeight(int.MaxValue);
            availableHeight -= captionHeight;

            tableContent = CreateReportTable(allColumns.Count());

            // A row of short placeholder strings ("0", "1", and so on) measures one single-line
            // row; three such heights are reserved for the totals rows appended to each page.
            var totalsForwardRow = tableContent.Rows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray());

            var totalsForwardHeight = tableContent.GetContentHeight(int.MaxValue);
            availableHeight -= (totalsForwardHeight * 3);

            tableContent = CreateReportTable(allColumns.Count());

            this.SetColumnsWidth(tableContent, columnsOnFirstPage);

            // Baseline height of the table before any row is added; each row's height is how much
            // the content height grows when the row is added.
            double currentRowContentHeight = tableContent.GetContentHeight(int.MaxValue, true);

            for (int r = 0; r < allRows.Count(); ++r)
            {
                var row = this.allRows[r];

                this.AddRowWithCells(tableContent, row, columnsOnFirstPage);

                double newRowContentHeight = tableContent.GetContentHeight(int.MaxValue, true);
                // The row's height is capped at the budget, so a row taller than a page is given
                // no more than the page can hold.
                double newRowHeight = Math.Min(newRowContentHeight - currentRowContentHeight, availableHeight);

                currentRowContentHeight = newRowContentHeight;

                // Compares the whole table so far, not just the new row, with the budget; the
                // strict less-than sends an exact fit to the next page.
                bool fitCheck = newRowContentHeight < availableHeight;

                var renderRow = new RenderRow()
                {
                    Height = newRowHeight,
                    Type = RowType.Data,
                    DutyPeriodId = row.DutyPeriodId,
                    FlightId = row.FlightId,
                    Values = row.Values,
                };

                if (fitCheck)
                {
                    rowsOnPage.Add(renderRow);
                }
                else
                {
                    // On overflow the current list closes the page, and a fresh measuring table
                    // holding only this row sets the new page's baseline; the row keeps the Height
                    // measured on the previous table.
                    rowsOnPageMap[pageIndex] = rowsOnPage;
                    rowsOnPage = new List<RenderRow>() { renderRow };

                    pageIndex++;

                    tableContent = CreateReportTable(allColumns.Count());
                    this.SetColumnsWidth(tableContent, columnsOnFirstPage);

                    this.AddRowWithCells(tableContent, row, columnsOnFirstPage);

                    currentRowContentHeight = tableContent.GetContentHeight(int.MaxValue, true);
                }
            }

            // The last page is always stored, even when its list is empty; with no rows at all,
            // page 0 holds only its totals rows.
            rowsOnPageMap[pageIndex] = rowsOnPage;

            // Brought-forward and running totals both start from the report's prior totals; the
            // running array keeps accumulating across pages while the page array is reset for each
            // page.
            var totalThisPage = new object[allColumns.Count()];
            var totalPriorThisPage = this.reportData.PriorTotals.ToArray();
            var totalIncludingThisPage = this.reportData.PriorTotals.ToArray();

            foreach (var page in rowsOnPageMap)
            {
                totalThisPage = new object[allColumns.Count()];

                foreach (var row in page.Value)
                {
                    for (int i = 0; i < row.Values.Count(); ++i)
                    {
                        var column = allColumns.ElementAt(i);
                        var value = row.Values.ElementAt(i);

                        switch (column.FieldType)
                        {
                            case nameof(Database.FieldType.POSINTEGER):
                                if (column.FieldName != "FLIGHTNUMBER")
                                {
                                    totalThisPage[i] = CalculateTotal(totalThisPage[i], Convert.ToDouble(value));
                                    totalIncludingThisPage[i] = CalculateTotal(totalIncludingThisPage[i], Convert.ToInt32(value));
                                }
                                break;
                            case nameof(Database.FieldType.FLIGHTTIME):
                                totalThisPage[i] = CalculateTotal(totalThisPage[i], Convert.ToDouble(value));
                                totalIncludingThisPage[i] = CalculateTotal(totalIncludingThisPage[i], Convert.ToDouble(value));
                                break;
                            case nameof(Database.FieldType.MONEY):
                                totalThisPage[i] = CalculateTotal(totalThisPage[i], Convert.ToDouble(value));
                                totalIncludingThisPage[i] = CalculateTotal(totalIncludingThisPage[i], Convert.ToDouble(value));
                                break;
                            case nameof(Database.FieldType.DISTANCE):
                                if (column.FieldName == "FLIGHTDISTANCE")
                                {
                                    totalThisPage[i] = CalculateTotal(totalThisPage[i], Convert.ToDouble(value));
                                    totalIncludingThisPage[i] = CalculateTotal(totalIncludingThisPage[i], Convert.ToDouble(value));
                                }
                                else
                                {
                                    // Distances other than FLIGHTDISTANCE are totalled as
                                    // integers.
                                    totalThisPage[i] = CalculateTotal(totalThisPage[i], Convert.ToInt32(value));
                                    totalIncludingThisPage[i] = CalculateTotal(totalIncludingThisPage[i], Convert.ToInt32(value));
                                }
                                break;
                        }
                    }
                }

                // Three totals rows are appended per page, in the order this page, brought
                // forward, including this page, all with the single-line height reserved earlier.
                // Values are copied with ToArray, so later accumulation does not change a page's
                // rows.
                page.Value.Add(new RenderRow()
                {
                    Height = totalsForwardHeight,
                    Type = RowType.TotalsThisPage,
                    Values = totalThisPage.ToArray()
                });

                page.Value.Add(new RenderRow()
                {
                    Height = totalsForwardHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = totalPriorThisPage.ToArray()
                });

                page.Value.Add(new RenderRow()
                {
                    Height = totalsForwardHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = totalIncludingThisPage.ToArray()
                });

                // The next page brings forward this page's grand total. Example: prior 10.0 hours
                // and rows of 2.0 and 1.5 give 3.5 for this page and 13.5 including it; the next
                // page then brings forward 13.5.
                totalPriorThisPage = totalIncludingThisPage.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Adds a row to a measuring table, formatted exactly as it will render, so the measured
        /// height matches the page.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            string[] formattedCells = GetFormattedCells(row.Values, columns);
            table.Rows.AddRowWithCells(formattedCells);
        }

        /// <summary>
        /// Pairs values and columns by index and formats each one; columns must have at least as
        /// many entries as rowValues, and the result holds one string per value.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            List<string> formattedCells = new List<string>();

            for (int i = 0; i < rowValues.Count(); ++i)
            {
                object cellValue = rowValues.ElementAt(i);
                RenderColumn column = columns.ElementAt(i);
                FieldConfiguration fieldConfiguration = column.Configuration;
                string formattedCellContent = GetFormattedCellContent(cellValue, fieldConfiguration);
                formattedCells.Add(formattedCellContent);
            }

            return formattedCells.ToArray();
        }

        /// <summary>
        /// Formats a value by its field type; a null value gives an empty string whatever the type.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            var result = string.Empty;

            if (value == null)
            {
                return result;
            }

            switch (fieldConfiguration.FieldType)
            {
                case nameof(Database.FieldType.DATE):
                    {
                        // Vici.Core's ObjectConverter turns the raw value into a nullable
                        // DateTime, and DateHelper then formats it with the report's date format.
                        var dateValue = value == null ? (DateTime?)null : Vici.Core.ObjectConverter.Convert<DateTime?>(value);
                        result = DateHelper.FormatDateForDisplay(dateValue, this.reportOptions.DateFormat);
                    }
                    break;
                case nameof(Database.FieldType.POSINTEGER):
                    // Flight numbers are shown as they are and other positive integers go through
                    // the number formatter, just as CalculateRowsOnPage leaves FLIGHTNUMBER out of
                    // the totals.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        result = Convert.ToString(value);
                    }
                    else
                    {
                        result = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    }
                    break;
                case nameof(Database.FieldType.FLIGHTTIME):
                    result = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    break;
                case nameof(Database.FieldType.MONEY):
                    result = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                case nameof(Database.FieldType.DISTANCE):
                    // FLIGHTDISTANCE is a double shown in the configured units; other distances
                    // are integers.
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        result = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, this.reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        result = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }
                    break;
                case nameof(Database.FieldType.TIMEOFDAY):
                    // The cast requires TIMEOFDAY values to be strings; any other non-null type
                    // throws InvalidCastException.
                    result = TimeOfDayHelper.GetTimeOfDayValue((string)value, this.reportOptions.UtcFormat, this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;
                default:
                    result = Convert.ToString(value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Labels for the merged caption cells of the totals rows; any other row type gets an empty
        /// string.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "Totals This Page:";
                case RowType.TotalsPriorThisPage:
                    return "Totals Brought Forward:";
                case RowType.TotalsIncludingThisPage:
                    return "Grand Totals Including This Page:";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Picks out the three totals rows, which get full cell borders and, on the first column
        /// slice, a merged caption.
        /// </summary>
        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage 
                || type == RowType.TotalsIncludingThisPage
                || type == RowType.TotalsPriorThisPage;
        }

        /// <summary>
        /// Default column set in display order. Columns that share a Section are adjacent, so the
        /// header merges each group into one cell, and the VIA field matches viaFieldName, so its
        /// width is capped. Day and Night each group a T-O and Lnd pair.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>
            {
                new FieldConfiguration{ Caption="Date", FieldName="FLIGHTDATE", FieldType=nameof(Database.FieldType.DATE) },
                new FieldConfiguration{ Section="Aircraft", Caption="Type", FieldName="ACTYPE", FieldType=nameof(Database.FieldType.ACTYPE) },
                new FieldConfiguration{ Section="Aircraft", Caption="Reg.", FieldName="ACREG", FieldType=nameof(Database.FieldType.ACREGISTRATION) },

                new FieldConfiguration{ Section="Route of Flight", Caption="From", FieldName="DEPARTUREAIRPORT", FieldType=nameof(Database.FieldType.AIRPORT) },
                new FieldConfiguration{ Section="Route of Flight", Caption="Via", FieldName="VIA", FieldType=nameof(Database.FieldType.VIA) },
                new FieldConfiguration{ Section="Route of Flight", Caption="To", FieldName="ARRIVALAIRPORT", FieldType=nameof(Database.FieldType.AIRPORT) },

                new FieldConfiguration{ Caption="Duration of Flight", FieldName="DURATION", FieldType=nameof(Database.FieldType.FLIGHTTIME) },

                new FieldConfiguration{ Section="Category/ Class/etc", Caption="ASEL", FieldName="FAACAT___A", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
                new FieldConfiguration{ Section="Category/ Class/etc", Caption="AMEL", FieldName="FAACAT___B", FieldType=nameof(Database.FieldType.FLIGHTTIME) },

                new FieldConfiguration{ Section="Type of Piloting Time", Caption="PIC", FieldName="PICTIME", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
                new FieldConfiguration{ Section="Type of Piloting Time", Caption="SIC", FieldName="SICTIME", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
                new FieldConfiguration{ Section="Type of Piloting Time", Caption="Cross Country", FieldName="CROSSCOUNTRY", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
                new FieldConfiguration{ Section="Type of Piloting Time", Caption="Dual Received", FieldName="DUALTIME", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
                new FieldConfiguration{ Section="Type of Piloting Time", Caption="Solo", FieldName="FAATPF___G", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
                new FieldConfiguration{ Section="Type of Piloting Time", Caption="Part 121", FieldName="FAATPF___L", FieldType=nameof(Database.FieldType.FLIGHTTIME) },

                new FieldConfiguration{ Section="Day", Caption="T-O", FieldName="DAYTAKEOFFS", FieldType=nameof(Database.FieldType.POSINTEGER) },
                new FieldConfiguration{ Section="Day", Caption="Lnd", FieldName="DAYLANDINGS", FieldType=nameof(Database.FieldType.POSINTEGER) },
                new FieldConfiguration{ Section="Night", Caption="T-O", FieldName="NIGHTTAKEOFFS", FieldType=nameof(Database.FieldType.POSINTEGER) },
                new FieldConfiguration{ Section="Night", Caption="Lnd", FieldName="NIGHTLANDINGS", FieldType=nameof(Database.FieldType.POSINTEGER) },
                new FieldConfiguration{ Section="APC", Caption="P", FieldName="NUMPINSTRUMENTAPPROACHES", FieldType=nameof(Database.FieldType.POSINTEGER) },
                new FieldConfiguration{ Section="APC", Caption="NP", FieldName="NUMNPINSTRUMENTAPPROACHES", FieldType=nameof(Database.FieldType.POSINTEGER) },
                new FieldConfiguration{ Section="APC", Caption="V", FieldName="NUMVISUALAPPROACHES", FieldType=nameof(Database.FieldType.POSINTEGER) },

                new FieldConfiguration{ Section="Conditions of Flight", Caption="Night", FieldName="NIGHTTIME", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
                new FieldConfiguration{ Section="Conditions of Flight", Caption="Actual Instrument", FieldName="ACTUALINSTRUMENT", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
                new FieldConfiguration{ Section="Conditions of Flight", Caption="Simulated Instrument", FieldName="SIMINSTRUMENT", FieldType=nameof(Database.FieldType.FLIGHTTIME) },

                new FieldConfiguration{ Caption="Flight Simulator", FieldName="SIMULATORTIME", FieldType=nameof(Database.FieldType.FLIGHTTIME) },
            };
        }
    }
}
