/*
 * Lays out logbook rows as a paged PDF table. Columns are measured from their captions, formatted
 * cell text and running totals, then packed left to right into column pages that fit the available
 * width. Rows are packed into row pages by adding them one at a time to a scratch table and
 * measuring it. GeneratePages crosses the two splits, so each row page becomes one PDF page per
 * column page, each holding the value slice for its columns and ending with three totals rows
 * whose values carry from one row page to the next. The header heights computed first in
 * GeneratePages are stored in fields that AddReportTableHeader reads, so they must be set before
 * any header is built.
 */
using ReportEngine.Helpers;
using SixLabors.ImageSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;
using Vici.Core;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    /// <summary>
    /// A FlowReport that supplies its own page generation and available height. It uses fonts, the
    /// logo and signature helpers that it inherits without declaring them here.
    /// </summary>
    public class AsaSPReport : FlowReport
    {
        /// <summary>
        /// Options and data in their concrete types. Margins, widths, signature flags, prior totals
        /// and flight signatures are all read from these two.
        /// </summary>
        readonly AsaSPReportOptions reportOptions;
        readonly AsaSPReportData reportData;

        /// <summary>
        /// Arrays taken once in the constructor. Column index i in allColumns matches value index i
        /// in every row's Values, and both the width pass and the totals pass index by that shared
        /// position.
        /// </summary>
        readonly FieldConfiguration[] allColumns;
        readonly LogbookRowConfiguration[] allRows;
        /// <summary>
        /// Recomputed by GenerateSinglePage for every page. On column pages after the first it
        /// becomes extra top margin instead of visible header content.
        /// </summary>
        double pageHeaderHeight;
        /// <summary>
        /// Minimum heights of the field-caption and section header rows, set by GeneratePages from
        /// CalculateMinHeaderRowHeight and read by AddReportTableHeader. They hold 0 until
        /// GeneratePages assigns them.
        /// </summary>
        double captionHeight;
        double sectionHeight;

        /// <summary>
        /// Compared with upper-cased field names, so these constants have to stay upper case.
        /// </summary>
        readonly string remarksFieldName = "ETCTEXT";
        readonly string viaFieldName = "VIA";

        public AsaSPReport(AsaSPReportOptions reportOptions, AsaSPReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            // ToArray copies the sequences once so that later index lookups and repeated passes do
            // not enumerate the source again.
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();

            // The handler runs for every flow page the document completes, after its content is
            // laid out.
            Document.PageCompleted += Document_PageCompleted;
        }

        void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
        {
            // GetAvailableHeight subtracts the signature panel height under the same flag, so the
            // table rows leave room for what is drawn here.
            if (reportOptions.PilotsSignature)
            {
                DrawPilotsSignature(e.Page);
            }
        }

        /// <summary>
        /// Starts from the base height, then removes room for one header caption line and, when
        /// enabled, the signature panel.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            var availableHeight = base.GetAvailableHeight();

            var headerInnerMargin = reportOptions.HeaderInnerMargin;
            // Only the first column's caption is measured, on one line in bold, with the header
            // top and bottom margins added. First throws when there are no columns. For example, a
            // 10pt line with 2pt margins above and below removes 14pt.
            var captionHeight = PdfTextEngine.MeasureString(allColumns.First().Caption, boldFont).Height
                                    + headerInnerMargin.Top.DtpPoints + headerInnerMargin.Bottom.DtpPoints;

            availableHeight -= captionHeight;

            if (reportOptions.PilotsSignature)
            {
                // Keeps table rows clear of the panel that Document_PageCompleted draws on each
                // page.
                availableHeight -= GetSignaturePanelHeight();
            }

            return availableHeight;
        }

        /// <summary>
        /// Produces the final page list by crossing the column split with the row split. All column
        /// slices of one row page are emitted together, before the next row page begins.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // The horizontal split comes first, because header heights and row heights are both
            // measured against the column widths it chooses.
            var columnsOnPageMap = CalculateColumnsOnPage();

            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);

            // Each row page returned here already ends with its three totals rows.
            var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

            var pages = new List<FlowPage>();
            // Flips after every generated PDF page and is never reset per row page, so odd and
            // even margins alternate across the whole document.
            var isOddPage = false;

            foreach (var pageRows in rowsOnPageMap)
            {
                // Despite the name, skipRows counts values, that is columns, already shown in this
                // row page, and it resets for each row page. For example, column pages of 8 and 12
                // columns give the slices Skip(0).Take(8) and then Skip(8).Take(12).
                var skipRows = 0;
                var takeRows = 0;

                var pageGroup = new List<FlowPage>();

                foreach (var pageColumns in columnsOnPageMap)
                {
                    // PageNumber is the row page key, so every column slice of one row page
                    // carries the same number.
                    var pageDescriptor = new LogbookViewPageDescriptor { PageNumber = pageRows.Key };

                    takeRows = pageColumns.Value.Count();

                    pageDescriptor.Columns = pageColumns.Value.ToArray();
                    // The Select is deferred and reads skipRows and takeRows only when Rows is
                    // enumerated. GenerateSinglePage enumerates it before they are advanced below,
                    // and that order keeps each value slice aligned with its columns.
                    pageDescriptor.Rows = pageRows.Value.Select(r =>
                    {
                        return new RenderRow
                        {
                            Height = r.Height,
                            Type = r.Type,
                            FlightId = r.FlightId,
                            Values = r.Values.Skip(skipRows).Take(takeRows)
                        };
                    });

                    // PageIndex is the column page key. Index 0 is the leftmost slice, which is
                    // the one that shows the contact header and the totals caption.
                    pageDescriptor.PageIndex = pageColumns.Key;
                    pageDescriptor.IsOddPage = isOddPage;

                    FlowPage flowPage = GenerateSinglePage(pageDescriptor);

                    pageGroup.Add(flowPage);

                    // Advances past the columns just rendered, so the next column page slices the
                    // next run of values.
                    skipRows += takeRows;
                    isOddPage = !isOddPage;
                }

                // Appended per row page, keeping the column slices of the same rows adjacent in
                // the output.
                pages.AddRange(pageGroup);
            }

            return pages;
        }

        /// <summary>
        /// Builds every table used here, whether for measuring or for drawing. Because of that,
        /// measurement and rendering share the same border, minimum row height and default cell
        /// style.
        /// </summary>
        PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };


            // The default cell is treated as a string cell so that its font, margins and wrapping
            // can be set.
            var defaultCell = (PdfFlowTableStringCell)table.DefaultCell;

            defaultCell.Font = regularFont;
            defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            // Long words are not forced to wrap. CalculateColumnsOnPage widens each column to its
            // longest caption word and its unwrapped cell text, except the remarks and via
            // columns, whose widths come from options.
            defaultCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Builds one PDF page for one row page and column page pair. It adds the contact or logo
        /// header, a table with the two-row header, formatted data cells, signature cells in the
        /// remarks column, and the styled totals rows.
        /// </summary>
        FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var flowPage = new FlowPage
            {
                PageDescriptor = pageDescriptor
            };

            string text;

            // The contact option decides both the header text and its measured height. Name
            // measures a single string, FromSetup measures multi-line text, and any other value
            // gives no text and zero height.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    text = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
                    text = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    text = string.Empty;
                    break;
            }

            // With a logo, the header is as tall as the taller of the text and the logo, plus the
            // bottom margin.
            if (IsLogoAvailable())
            {
                pageHeaderHeight = Math.Max(pageHeaderHeight, this.logoHeight) + headerBottomMargin;
            }

            // A height of 0, meaning no contact text and no logo, leaves the page without a
            // header.
            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();

                // Only the leftmost column page shows the header content.
                if (pageDescriptor.PageIndex == 0)
                {
                    // The top margin depends on whether this PDF page is odd or even, as tracked
                    // in GeneratePages.
                    var margin = reportOptions.GetPageMargin(flowPage.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints;

                    var logo = GetLogoImage();

                    if (logo == null)
                    {
                        // Text-only header. Only the first block of the first paragraph is given
                        // regularFont.
                        var formattedText = new PdfFormattedContent(text);

                        (formattedText.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;

                        var table = new PdfFlowTextContent(formattedText);
                        table.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

                        header.Content.Add(table);
                    }
                    else
                    {
                        // Two-cell table with the logo on the left and the contact text
                        // right-aligned on the right.
                        var table = new PdfFlowTableContent(2);

                        table.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);


                        // The first cell is treated as an image cell and is sized to logoHeight.
                        var headerRow = table.Rows.AddRowWithCells(logo, text);

                        (headerRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;

                        var contactNameCell = (PdfFlowTableStringCell)headerRow.Cells[1];

                        contactNameCell.Multiline = true;
                        contactNameCell.Font = regularFont;
                        contactNameCell.HorizontalAlign = PdfGraphicAlign.Right;

                        header.Content.Add(table);
                    }
                }
                else
                {
                    // Other column pages get an empty header whose top margin includes
                    // pageHeaderHeight. This pushes their table down by the space the header
                    // content takes on the leftmost page.
                    var margin = reportOptions.GetPageMargin(flowPage.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
                }

                flowPage.Header = header;
            }

            // Materialized once so that the column loop and the per-cell lookups below can index
            // an array.
            var columns = pageDescriptor.Columns.ToArray();

            var reportTable = CreateReportTable(columns.Count());
            AddReportTableHeader(reportTable, columns);

            var pageIndex = pageDescriptor.PageIndex;
            // Table column i, columns[i] and value i of each row slice all refer to the same
            // field.
            for (int i = 0; i < reportTable.Columns.Count(); i++)
            {
                var tableColumn = reportTable.Columns[i];
                var pageColumn = columns.ElementAt(i);

                tableColumn.VerticalAlign = PdfGraphicAlign.Center;

                // The remarks column is left-aligned and every other column is centered.
                if (pageColumn.Configuration.FieldName == this.remarksFieldName)
                {
                    tableColumn.HorizontalAlign = PdfGraphicAlign.Left;
                }
                else
                {
                    tableColumn.HorizontalAlign = PdfGraphicAlign.Center;
                }

                // Widths are absolute points from CalculateColumnsOnPage, not fractions of the
                // table width.
                tableColumn.Width = pageColumn.Width;

                tableColumn.WidthIsRelativeToTable = false;
            }

            // The components 255, 255, 255 make this brush white. It is applied below as the
            // background of even-indexed data rows.
            var greyColor = new PdfBrush(new PdfRgbColor(255, 255, 255));
            var rows = pageDescriptor.Rows.ToArray();

            for (int i = 0; i < rows.Length; i++)
            {
                var pageRow = rows[i];

                // Formats this slice's values against this page's columns. Totals rows get the
                // same formatting as data.
                var rowCells = GetFormattedCells(pageRow.Values, columns);

                int emptyStart = 0;

                // On the leftmost column page, totals rows drop leading cells so that one cell can
                // span every column before the first column that has totals.
                if (this.IsTotalsRow(pageRow.Type) && pageIndex == 0)
                {
                    // emptyStart counts the leading columns without totals. For example, if date,
                    // type and ident have none and landings has, emptyStart is 3 and Skip(2)
                    // leaves the ident cell first, which later spans 3 columns. If the first
                    // column has totals, emptyStart is 0, and Skip(-1) keeps every cell.
                    emptyStart = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    rowCells = rowCells.Skip(emptyStart - 1).ToArray();
                }


                var dataRow = reportTable.Rows.AddRowWithCells(rowCells);
                // MinHeight comes from CalculateRowsOnPage, which measured the row with all
                // columns. Every column slice of the same row is therefore at least as tall as the
                // full row needed, so the slices line up across pages.
                dataRow.MinHeight = pageRow.Height;

                for (int j = 0; j < dataRow.Cells.Count; j++)
                {
                    var dataCell = dataRow.Cells[j];

                    var dataCellString = dataCell as PdfFlowTableStringCell;

                    // A remarks cell gets a signature only when the option is on and a signature
                    // is stored under the row's FlightId.
                    if (columns[j].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && 
                        reportOptions.DisplayFlightSignature && 
                        reportData.SignaturesContainer.ContainsKey(pageRow.FlightId))
                    {
                        var signature = reportData.SignaturesContainer[pageRow.FlightId];
                        var compositeCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, 
                            reportOptions.CellInnerMargin, 
                            signature,
                            dataCellString.Content);
                        // The composite cell replaces the string cell in the row, but dataCell and
                        // dataCellString still refer to the original cell.
                        dataRow.Cells[j] = compositeCell;
                    }

                    if (this.IsTotalsRow(pageRow.Type))
                    {
                        // Maps cell j back to its column. After the skip above, cell j stands for
                        // column j + emptyStart - 1. For example, with emptyStart 3, cell 0 is
                        // column 2 and cell 1 is column 3.
                        int columnIndex = emptyStart == 0 ? j : j + emptyStart - 1;
                        var column = columns[columnIndex];

                        // Every totals cell starts with a full border, and the branches below
                        // remove sides from it.
                        dataCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                        // The first cell of a leftmost totals row becomes the caption, spanning
                        // emptyStart columns, right-aligned and bold. Only its right border
                        // remains, so it reads as a label beside the totals.
                        if (pageIndex == 0 && j == 0 && !column.Configuration.HasTotals)
                        {
                            dataCell.ColSpan = (uint)emptyStart;

                            dataCellString.Content = this.GetTotalsCaption(pageRow.Type);
                            dataCellString.HorizontalAlign = PdfGraphicAlign.Right;
                            dataCellString.Font = boldFont;

                            dataCell.Borders.Bottom = null;
                            dataCell.Borders.Top = null;
                            dataCell.Borders.Left = null;
                        }
                        else if (!column.Configuration.HasTotals)
                        {
                            dataCell.Borders.Bottom = null;
                            dataCell.Borders.Top = null;
                            dataCell.Borders.Left = null;
                            dataCell.Borders.Right = null;
                        }
                    }
                }

                // i counts every row, including the totals rows at the end, but only data rows
                // receive the background.
                if (i % 2 == 0 && pageRow.Type == RowType.Data)
                {
                    dataRow.Background = greyColor;
                }
            }

            flowPage.Content.Add(reportTable);

            return flowPage;
        }

        /// <summary>
        /// Labels for the three totals row types, in the order they are appended: this page,
        /// brought forward, and to date. Any other type gives an empty caption.
        /// </summary>
        string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "Page Total";
                case RowType.TotalsPriorThisPage:
                    return "AMT Forwarded";
                case RowType.TotalsIncludingThisPage:
                    return "Total to date";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the two header rows. A column without a section puts its caption in a cell
        /// spanning both rows. A run of adjacent columns sharing a section gets one section cell
        /// above, with each column's caption below it.
        /// </summary>
        void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            var captionRow = table.HeaderRows.Add();
            var fieldNameRow = table.HeaderRows.Add();

            // The section cell most recently added. Only directly adjacent columns with the same
            // section widen it.
            PdfFlowTableStringCell curSection = null;
            foreach (var currentColumn in columns)
            {
                if (string.IsNullOrWhiteSpace(currentColumn.Configuration.Section))
                {
                    // A column without a section also ends any open run, so a later column with
                    // the same section name starts a new cell.
                    captionRow.Cells.Add(new PdfFlowTableStringCell(currentColumn.Configuration.Caption) { RowSpan = 2 });
                    curSection = null;
                }
                else
                {
                    if (curSection != null)
                    {
                        if (curSection.Content == currentColumn.Configuration.Section)
                        {
                            // For example, Day, Night, Actual Instrument and Simulated Instrument
                            // share one section, giving one cell with ColSpan 4 above four caption
                            // cells.
                            curSection.ColSpan++;
                        }
                        else
                        {
                            curSection = new PdfFlowTableStringCell(currentColumn.Configuration.Section);
                            captionRow.Cells.Add(curSection);
                        }
                    }
                    else
                    {
                        curSection = new PdfFlowTableStringCell(currentColumn.Configuration.Section);
                        captionRow.Cells.Add(curSection);
                    }

                    fieldNameRow.Cells.Add(new PdfFlowTableStringCell(currentColumn.Configuration.Caption));
                }
            }

            // These heights are fields that GeneratePages sets, and they are 0 until it runs.
            captionRow.MinHeight = sectionHeight;
            fieldNameRow.MinHeight = captionHeight;

            StyleReportTableHeaderRow(captionRow);
            StyleReportTableHeaderRow(fieldNameRow);
        }

        /// <summary>
        /// Every cell added by AddReportTableHeader is a string cell, so the cast yields a cell
        /// here. Header text is black, regularFont, centered and uses the header margins.
        /// </summary>
        void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var cell in headerRow.Cells)
            {
                var stringCell = cell as PdfFlowTableStringCell;

                stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                stringCell.Font = regularFont;
                stringCell.Multiline = true;
                stringCell.ForceLongWordsWrap = false;

                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // Finds the minimum heights of the caption row and the section row. Each caption and
            // each section text is measured in bold, wrapped to its width less the horizontal
            // header margins. The tallest across all column pages wins, and both heights then gain
            // the vertical margins and three border widths.
            var innerMarginsVerticalSpace = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var innerMarginsHorizontalSpace = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;

            // Three border widths are added to each height. For example, a 0.5pt border adds
            // 1.5pt.
            var borderWidth = reportOptions.BorderWidth.DtpPoints * 3;

            var captionMaxHeight = 0D;

            // Captions from every column page are considered, so all pages share one caption
            // height.
            foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                var columnWidth = column.Width - innerMarginsHorizontalSpace;

                var height = PdfTextEngine.GetStringHeight(column.Configuration.Caption, boldFont, columnWidth);

                if (captionMaxHeight < height)
                {
                    captionMaxHeight = height;
                }
            }

            captionMaxHeight += innerMarginsVerticalSpace + borderWidth;

            var groupMaxHeight = 0D;

            foreach (var column in columnsOnPageMap)
            {
                // Widths are summed per section name within one column page. A section split
                // across two column pages is therefore measured against its part on each page. For
                // example, widths 30, 30 and 40 give a 100pt section less margins.
                var uniqueSectionWidths = new Dictionary<string, double>();

                foreach (var c in column.Value)
                {
                    var section = c.Configuration.Section;

                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (uniqueSectionWidths.ContainsKey(section))
                        {
                            uniqueSectionWidths[section] += c.Width;
                        }
                        else
                        {
                            uniqueSectionWidths.Add(section, c.Width);
                        }
                    }
                }

                foreach (var section in uniqueSectionWidths)
                {
                    var columnWidth = section.Value - innerMarginsHorizontalSpace;

                    var height = PdfTextEngine.GetStringHeight(section.Key, boldFont, columnWidth);

                    if (groupMaxHeight < height)
                    {
                        groupMaxHeight = height;
                    }
                }
            }

            // Without any sections, the result is just the margins plus the borders.
            groupMaxHeight += innerMarginsVerticalSpace + borderWidth;

            return (captionMaxHeight, groupMaxHeight);
        }

        /// <summary>
        /// Chooses a width for every column, then packs columns left to right into pages. The
        /// result maps each page index to its columns, in order.
        /// </summary>
        Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            var columnsOnPage = new List<RenderColumn>();

            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();

            int pageIndex = 0;
            double columnsWidth = 0;
            double availableWidth = GetAvailableWidth();

            for (int i = 0; i < allColumns.Length; i++)
            {
                var column = allColumns[i];

                var columnFieldName = column.FieldName.ToUpperInvariant();

                // The width starts at the caption's widest single word, because captions may wrap
                // at spaces.
                double columnWidth = GetCaptionMaxWidth(column);

                double totalsRowSumValue = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0;

                foreach (var row in allRows)
                {
                    var rowValues = row.Values.ToArray();

                    // Each value is measured on one line in regularFont, using the same formatting
                    // as the rendered cell.
                    var contentRowWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(rowValues[i], column), regularFont).Width;

                    if (columnWidth < contentRowWidth)
                    {
                        columnWidth = contentRowWidth;
                    }

                    if (column.HasTotals)
                    {
                        totalsRowSumValue += Convert.ToDouble(rowValues[i]);
                    }
                }

                // A zero sum skips this measurement.
                if (totalsRowSumValue != 0)
                {
                    var totalsRowWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(totalsRowSumValue, column), regularFont).Width;

                    if (columnWidth < totalsRowWidth)
                    {
                        columnWidth = totalsRowWidth;
                    }
                }

                var contentRightLeft = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
                var headerRightLeft = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;

                // The larger of the cell and header horizontal margins is added, so both the text
                // and the caption fit.
                columnWidth += Math.Max(contentRightLeft, headerRightLeft);

                // The remarks width is fixed by options whatever the content is. The via width is
                // capped by its option but may be narrower.
                if (columnFieldName == remarksFieldName)
                {
                    columnWidth = reportOptions.RemarksColumnWidth;
                }

                if (columnFieldName == viaFieldName)
                {
                    columnWidth = Math.Min(columnWidth, reportOptions.ViaColumnWidth);
                }

                columnsWidth += columnWidth;

                // Greedy packing: a column joins the current page while the running sum stays
                // strictly below the available width; otherwise the page closes and the column
                // opens the next one. For example, with 700 available and widths 300, 250 and 200,
                // page 0 reaches 550, then 750 fails, so page 1 starts with the 200 column.
                if (columnsWidth < availableWidth)
                {
                    columnsOnPage.Add(new RenderColumn { Width = columnWidth, Configuration = column });
                }
                else
                {
                    columnsOnPageMap[pageIndex] = columnsOnPage;

                    columnsOnPage = new List<RenderColumn>
                    {
                        new RenderColumn { Width = columnWidth, Configuration = column }
                    };

                    columnsWidth = columnWidth;

                    pageIndex++;
                }
            }

            // The last open page is stored once the loop ends.
            columnsOnPageMap[pageIndex] = columnsOnPage.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Returns the bold width of the caption's longest space-separated word. Aggregate keeps
        /// the later word on equal length, so "Aircraft make &amp; model" yields "Aircraft".
        /// </summary>
        double GetCaptionMaxWidth(FieldConfiguration column)
        {
            var maxSeparatedWord = column.Caption.Split(' ').Aggregate("",
                (max, current) => max.Length > current.Length ? max : current);

            return PdfTextEngine.MeasureString(maxSeparatedWord, boldFont).Width;
        }

        /// <summary>
        /// Splits rows into pages by adding them to a measuring table, then appends three totals
        /// rows to each page. The whole table height is measured after each row is added.
        /// </summary>
        Dictionary<int, List<RenderRow>> CalculateRowsOnPage(
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var rowsOnPage = new List<RenderRow>();

            var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();

            int pageIndex = 0;

            // Flattening the column pages gives every column in order, so rows are measured at
            // full width with their final column widths.
            var selectedColumns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            // This table exists only to measure the two-row header.
            var table = CreateReportTable(allColumns.Count());


            AddReportTableHeader(table, selectedColumns);
            // The height left for data rows is the available page height less the measured header.
            var availableHeight = GetAvailableHeight();
            var headerHeight = table.GetContentHeight();
            availableHeight -= headerHeight;


            // A row of short strings "0", "1", and so on measures a one-line row. That height is
            // reserved three times for the totals rows and later becomes each totals row's height.
            table = CreateReportTable(allColumns.Count());
            //mock fields names = indexes
            var mockValues = Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray();
            table.Rows.AddRowWithCells(mockValues);


            var dataRowsHeightHeader = table.GetContentHeight();
            availableHeight -= dataRowsHeightHeader * 3;


            // A measuring table with the final column widths and no rows. Its content height is
            // the baseline from which each row's height is taken as a difference.
            table = CreateReportTable(allColumns.Count());
            SetColumnsWidth(table, selectedColumns);
            var rowsContentHeight = table.GetContentHeight(availableHeight: int.MaxValue, isMinRowHeight: true);

            for (int i = 0; i < allRows.Count(); i++)
            {
                var row = allRows[i];

                AddRowWithCells(table, row, selectedColumns);

                var pageHeight = table.GetContentHeight(availableHeight: int.MaxValue, isMinRowHeight: true);

                // A row's height is how much the table grows when it is added, capped at the
                // available height. For example, totals of 120, 250 and 390 over a baseline of 0
                // give row heights 120, 130 and 140.
                var height = Math.Min(pageHeight - rowsContentHeight, availableHeight);

                rowsContentHeight = pageHeight;

                // The comparison is strict, so a table exactly filling the height already counts
                // as not fitting.
                var fitsOnPage = pageHeight < availableHeight;

                var renderRow = new RenderRow
                {
                    Height = height,
                    Type = RowType.Data,
                    DutyPeriodId = row.DutyPeriodId,
                    FlightId = row.FlightId,
                    Values = row.Values
                };

                // For example, with 400 available and cumulative heights 120, 250, 390 and 410,
                // the first three rows stay and the fourth opens page 1.
                if (fitsOnPage)
                {
                    rowsOnPage.Add(renderRow);
                }
                else
                {
                    // The overflowing row opens the next page. A fresh table holding only that row
                    // becomes the new baseline for measuring the rows after it.
                    rowsOnPageMap[pageIndex] = rowsOnPage;

                    rowsOnPage = new List<RenderRow>
                    {
                        renderRow
                    };

                    pageIndex++;

                    table = CreateReportTable(allColumns.Count());
                    SetColumnsWidth(table, selectedColumns);

                    AddRowWithCells(table, row, selectedColumns);

                    rowsContentHeight = table.GetContentHeight(availableHeight: int.MaxValue, isMinRowHeight: true);
                }
            }

            rowsOnPageMap[pageIndex] = rowsOnPage;

            // Brought-forward totals start at PriorTotals. The to-date totals use a separate copy,
            // so the two arrays never share storage.
            var priorThisPageTotals = reportData.PriorTotals.ToArray();
            var thisPageTotals = new object[allColumns.Count()];
            var totalsToDate = reportData.PriorTotals.ToArray();

            // The carry-over follows the order in which the map yields its pages, and that order
            // has to be page-index order. Each page's brought-forward row repeats the previous
            // page's to-date row, and page 0's repeats PriorTotals.
            foreach (var page in rowsOnPageMap)
            {
                // Restarts for every page. Columns that are not summed stay null.
                thisPageTotals = new object[allColumns.Count()];
                foreach (var dataRow in page.Value)
                {
                    for (int i = 0; i < dataRow.Values.Count(); i++)
                    {
                        var column = allColumns.ElementAt(i);
                        var value = dataRow.Values.ElementAt(i);
                        // Only these types are combined through CalculateTotal. Any other type
                        // leaves the this-page slot null and the to-date slot at its prior value.
                        switch (column.FieldType)
                        {
                            // skip flight number
                            case "POSINTEGER":
                                if (column.FieldName != "FLIGHTNUMBER")
                                {
                                    thisPageTotals[i] = CalculateTotal(thisPageTotals[i], Convert.ToDouble(value));
                                    totalsToDate[i] = CalculateTotal(totalsToDate[i], Convert.ToInt32(value));
                                }
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                thisPageTotals[i] = CalculateTotal(thisPageTotals[i], Convert.ToDouble(value));
                                totalsToDate[i] = CalculateTotal(totalsToDate[i], Convert.ToDouble(value));
                                break;
                            case "DISTANCE":
                                // FLIGHTDISTANCE is summed as a double, and every other distance
                                // is summed as an int.
                                if (column.FieldName == "FLIGHTDISTANCE")
                                {
                                    thisPageTotals[i] = CalculateTotal(thisPageTotals[i], Convert.ToDouble(value));
                                    totalsToDate[i] = CalculateTotal(totalsToDate[i], Convert.ToDouble(value));
                                }
                                else
                                {
                                    thisPageTotals[i] = CalculateTotal(thisPageTotals[i], Convert.ToInt32(value));
                                    totalsToDate[i] = CalculateTotal(totalsToDate[i], Convert.ToInt32(value));
                                }
                                break;
                        }
                    }
                }

                // Three one-line totals rows follow the data rows. ToArray gives each row its own
                // snapshot, so later updates to totalsToDate leave rows already added unchanged.
                page.Value.Add(new RenderRow { Height = dataRowsHeightHeader, Type = RowType.TotalsThisPage, Values = thisPageTotals.ToArray() });
                page.Value.Add(new RenderRow { Height = dataRowsHeightHeader, Type = RowType.TotalsPriorThisPage, Values = priorThisPageTotals.ToArray() });
                page.Value.Add(new RenderRow { Height = dataRowsHeightHeader, Type = RowType.TotalsIncludingThisPage, Values = totalsToDate.ToArray() });

                // The next page's brought-forward values are this page's to-date values.
                priorThisPageTotals = totalsToDate.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Adds a row to a measuring table the same way GenerateSinglePage renders one, including
        /// the signature swap in the remarks column. Measured heights therefore include signature
        /// cells.
        /// </summary>
        void AddRowWithCells(
            PdfFlowTableContent table,
            LogbookRowConfiguration row,
            List<RenderColumn> columns)
        {
            var rowCells = GetFormattedCells(row.Values, columns);

            var dataRow = table.Rows.AddRowWithCells(rowCells);

            for (int j = 0; j < dataRow.Cells.Count; j++)
            {
                var dataCell = dataRow.Cells[j];

                var dataCellString = dataCell as PdfFlowTableStringCell;

                if (columns[j].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && 
                    reportOptions.DisplayFlightSignature &&
                    reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var signature = reportData.SignaturesContainer[row.FlightId];
                    var compositeCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize,
                        reportOptions.CellInnerMargin,
                        signature,
                        dataCellString.Content);
                    dataRow.Cells[j] = compositeCell;
                }
            }
        }

        /// <summary>
        /// Pairs value i with column i, which must exist, since ElementAt throws when columns has
        /// fewer entries than rowValues.
        /// </summary>
        string[] GetFormattedCells(
            IEnumerable<object> rowValues, 
            IEnumerable<RenderColumn> columns)
        {
            var rowCells = new List<string>();

            for (int i = 0; i < rowValues.Count(); i++)
            {
                var value = rowValues.ElementAt(i);

                var column = columns.ElementAt(i).Configuration;

                var content = GetFormattedCellContent(value, column);

                rowCells.Add(content);
            }

            return rowCells.ToArray();
        }

        /// <summary>
        /// Turns one value into cell text according to the field type. A null value gives an empty
        /// string before the type is checked at all.
        /// </summary>
        string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string content = string.Empty;

            if (value == null)
            {
                return content;
            }

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    content = DateHelper.FormatDateForDisplay(value.Convert<DateTime?>(),
                        reportOptions.DateFormat);
                    break;
                case "POSINTEGER":
                    // Flight numbers are written as they are, while other positive integers go
                    // through PosIntegerHelper.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        content = Convert.ToString(value);
                    }
                    else
                    {
                        content = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    }
                    break;
                case "FLIGHTTIME":
                    content = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    content = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                case "DISTANCE":
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        // Flight distance uses the configured units, and other distances go
                        // through DistanceHelper as integers.
                        content = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        content = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }
                    break;
                case "TIMEOFDAY":
                    // TIMEOFDAY values are cast to string, so any other runtime type throws
                    // InvalidCastException.
                    content = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    // A true value shows a check mark, and false shows nothing.
                    content = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    // Types without a case, such as ACTYPE, AIRPORT, VIA or ETCTEXT, are written
                    // with Convert.ToString.
                    content = Convert.ToString(value);
                    break;
            }

            return content;
        }

        /// <summary>
        /// True for all three totals row types, which get bordered styling and, on the leftmost
        /// page, the spanning caption.
        /// </summary>
        bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || 
                type == RowType.TotalsIncludingThisPage ||
                type == RowType.TotalsPriorThisPage;
        }

        /// <summary>
        /// Column layout with adjacent section runs: Aircraft category has three columns,
        /// Conditions of Flight has four and Type of Piloting Time has three. Each run becomes one
        /// spanning header cell, while Cross Country between runs has no section and spans both
        /// header rows.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields10()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration
                {
                    // FieldType selects formatting in GetFormattedCellContent and summing in
                    // CalculateRowsOnPage. The field names VIA and ETCTEXT select the capped and
                    // fixed column widths.
                    Caption = "Date",
                    FieldName = "FLIGHTDATE",
                    FieldType = "DATE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft make & model",
                    FieldName = "ACTYPE",
                    FieldType = "ACTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft ident",
                    FieldName = "ACREG",
                    FieldType = "ACREGISTRATION"
                },
                new FieldConfiguration
                {
                    Caption = "From",
                    FieldName = "DEPARTUREAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Caption = "Via",
                    FieldName = "VIA",
                    FieldType = "VIA"
                },
                new FieldConfiguration
                {
                    Caption = "To",
                    FieldName = "ARRIVALAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Caption = "Remarks, Procedures, Maneuvers",
                    FieldName = "ETCTEXT",
                    FieldType = "ETCTEXT"
                },
                new FieldConfiguration
                {
                    Caption = "No. INST. APR.",
                    FieldName = "NUMINSTRUMENTAPPROACHES",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Caption = "No. LDG",
                    FieldName = "NUMLANDINGS",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Section = "Aircraft category",
                    Caption = "HEADER1",
                    FieldName = "FIELDNAME1",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Aircraft category",
                    Caption = "HEADER2",
                    FieldName = "FIELDNAME2",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Aircraft category",
                    Caption = "HEADER3",
                    FieldName = "FIELDNAME3",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Cross Country",
                    FieldName = "CROSSCOUNTRY",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "Conditions of Flight",
                    Caption = "Day",
                    FieldName = "DAYTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "Conditions of Flight",
                    Caption = "Night",
                    FieldName = "NIGHTTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "Conditions of Flight",
                    Caption = "Actual Instrument",
                    FieldName = "ACTUALINSTRUMENT",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "Conditions of Flight",
                    Caption = "Simulated Instrument",
                    FieldName = "SIMINSTRUMENT",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "Type of Piloting Time",
                    Caption = "HEADER4",
                    FieldName = "FIELDNAME4",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Type of Piloting Time",
                    Caption = "HEADER5",
                    FieldName = "FIELDNAME5",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Type of Piloting Time",
                    Caption = "HEADER6",
                    FieldName = "FIELDNAME6",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Total Duration of Flight",
                    FieldName = "DURATION",
                    FieldType = "FLIGHTTIME"
                }
            };
        }

        /// <summary>
        /// Wider layout adding a Flight No. column of type STEXT10, which is formatted with
        /// Convert.ToString. It has section runs SUPERHEADER1 (three columns), SUPERHEADER2
        /// (three), SUPERHEADER3 (five) and SUPERHEADER4 (four), with HEADER7 spanning both header
        /// rows between the second and third runs.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields30()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration
                {
                    // NIGHTTIME, ACTUALINSTRUMENT and SIMINSTRUMENT sit in SUPERHEADER3 alongside
                    // two other columns, so the section cell above them spans five columns.
                    Caption = "Date",
                    FieldName = "FLIGHTDATE",
                    FieldType = "DATE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft make & model",
                    FieldName = "ACTYPE",
                    FieldType = "ACTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft ident",
                    FieldName = "ACREG",
                    FieldType = "ACREGISTRATION"
                },
                new FieldConfiguration
                {
                    Caption = "From",
                    FieldName = "DEPARTUREAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Caption = "Via",
                    FieldName = "VIA",
                    FieldType = "VIA"
                },
                new FieldConfiguration
                {
                    Caption = "To",
                    FieldName = "ARRIVALAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Caption = "Flight No.",
                    FieldName = "AIRLINEFLIGHTNUMBER",
                    FieldType = "STEXT10"
                },
                new FieldConfiguration
                {
                    Caption = "Remarks, Procedures, Maneuvers",
                    FieldName = "ETCTEXT",
                    FieldType = "ETCTEXT"
                },
                new FieldConfiguration
                {
                    Caption = "No. LDG",
                    FieldName = "NUMLANDINGS",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER1",
                    Caption = "HEADER1",
                    FieldName = "FIELDNAME1",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER1",
                    Caption = "HEADER2",
                    FieldName = "FIELDNAME2",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER1",
                    Caption = "HEADER3",
                    FieldName = "FIELDNAME3",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER2",
                    Caption = "HEADER4",
                    FieldName = "FIELDNAME4",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER2",
                    Caption = "HEADER5",
                    FieldName = "FIELDNAME5",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER2",
                    Caption = "HEADER6",
                    FieldName = "FIELDNAME6",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "HEADER7",
                    FieldName = "FIELDNAME7",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER3",
                    Caption = "HEADER8",
                    FieldName = "FIELDNAME8",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER3",
                    Caption = "HEADER9",
                    FieldName = "FIELDNAME9",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER3",
                    Caption = "Night",
                    FieldName = "NIGHTTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER3",
                    Caption = "Actual Instrument",
                    FieldName = "ACTUALINSTRUMENT",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER3",
                    Caption = "Simulated Instrument",
                    FieldName = "SIMINSTRUMENT",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Caption = "Number of Instrument Approaches",
                    FieldName = "NUMINSTRUMENTAPPROACHES",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Caption = "Flight Simulator",
                    FieldName = "SIMULATORTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Caption = "As Flight Instructor",
                    FieldName = "INSTRUCTORTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER10",
                    FieldName = "FIELDNAME10",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER11",
                    FieldName = "FIELDNAME11",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER12",
                    FieldName = "FIELDNAME12",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER13",
                    FieldName = "FIELDNAME13",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Total Duration of Flight",
                    FieldName = "DURATION",
                    FieldType = "FLIGHTTIME"
                }
            };
        }

        /// <summary>
        /// Shorter layout with runs Aircraft category and Class (two columns), Conditions of Flight
        /// (three) and Type of Piloting Time (four). It has fewer columns to pack, so fewer column
        /// pages are needed at a given width.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields30OnePage()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration
                {
                    // The leading columns match GetReportFields10 except that the instrument
                    // approaches column is absent, so landings follows remarks directly.
                    Caption = "Date",
                    FieldName = "FLIGHTDATE",
                    FieldType = "DATE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft make & model",
                    FieldName = "ACTYPE",
                    FieldType = "ACTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft ident",
                    FieldName = "ACREG",
                    FieldType = "ACREGISTRATION"
                },
                new FieldConfiguration
                {
                    Caption = "From",
                    FieldName = "DEPARTUREAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Caption = "Via",
                    FieldName = "VIA",
                    FieldType = "VIA"
                },
                new FieldConfiguration
                {
                    Caption = "To",
                    FieldName = "ARRIVALAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Caption = "Remarks, Procedures, Maneuvers",
                    FieldName = "ETCTEXT",
                    FieldType = "ETCTEXT"
                },
                new FieldConfiguration
                {
                    Caption = "No. LDG",
                    FieldName = "NUMLANDINGS",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Section = "Aircraft category and Class",
                    Caption = "HEADER1",
                    FieldName = "FIELDNAME1",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Aircraft category and Class",
                    Caption = "HEADER2",
                    FieldName = "FIELDNAME2",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Conditions of Flight",
                    Caption = "HEADER3",
                    FieldName = "FIELDNAME3",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Conditions of Flight",
                    Caption = "Night",
                    FieldName = "NIGHTTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "Conditions of Flight",
                    Caption = "Actual Instrument",
                    FieldName = "ACTUALINSTRUMENT",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "Type of Piloting Time",
                    Caption = "HEADER4",
                    FieldName = "FIELDNAME4",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Type of Piloting Time",
                    Caption = "HEADER5",
                    FieldName = "FIELDNAME5",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Type of Piloting Time",
                    Caption = "HEADER6",
                    FieldName = "FIELDNAME6",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "Type of Piloting Time",
                    Caption = "HEADER7",
                    FieldName = "FIELDNAME7",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Total Duration of Flight",
                    FieldName = "DURATION",
                    FieldType = "FLIGHTTIME"
                }
            };
        }
    }
}
