/*
 * Lays out a logbook table as a grid of PDF flow pages. Columns are packed by width into
 * horizontal slices, and rows are packed by height into vertical pages. Each vertical page is then
 * rendered once per column slice. GeneratePages must call CalculateColumnsOnPage first, then
 * CalculateMinHeaderRowHeight, then CalculateRowsOnPage. The middle call stores the captionHeight
 * and sectionHeight fields that AddReportTableHeader reads, and CalculateRowsOnPage measures a
 * header built from them. CalculateRowsOnPage also appends brought-forward and carried-forward
 * totals rows to every page. GenerateSinglePage shows the first as the table's third header row
 * and the second as a body row.
 */
using Newtonsoft.Json;
using ReportEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;
using Vici.Core;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Text = Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    /// <summary>
    /// Renders the layout using only the shared option, data and font fields. Page geometry comes
    /// from GetAvailableWidth and GetAvailableHeight.
    /// </summary>
    public class Cap407BReport : Cap407Report
    {
        public Cap407BReport(Cap407ReportOptions reportOptions, Cap407ReportData reportData) : base(reportOptions, reportData) { }

        /// <summary>
        /// Output order is row-page major. For 2 row pages and 3 column slices, the pages come out
        /// as (row 0, slice 0), (0, 1), (0, 2), (1, 0) and so on, six in total.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            var columnsOnPageMap = CalculateColumnsOnPage();
            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);

            var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

            var result = new List<FlowPage>();
            // The flag flips after every generated page, not only per row page, so left and right
            // margins alternate across the whole printed sequence.
            var oddPage = false;

            foreach (var rowsOnPage in rowsOnPageMap)
            {
                // Despite their names, these count columns: skipRows is how many values earlier
                // slices of this row page have used, and takeRows is the width of the current
                // slice.
                int skipRows = 0, takeRows = 0;
                var pages = new List<FlowPage>();
                foreach (var columnsOnPage in columnsOnPageMap)
                {
                    var pageDescriptor = new LogbookViewPageDescriptor
                    {
                        PageNumber = rowsOnPage.Key
                    };

                    // With slices of 7 and 9 columns, the first slice takes values 0 to 6 and the
                    // second skips 7 and takes 9.
                    takeRows = columnsOnPage.Value.Count();
                    pageDescriptor.Columns = columnsOnPage.Value.ToArray();

                    // The lambda reads skipRows and takeRows when Rows is enumerated, not when it
                    // is assigned. GenerateSinglePage materializes Rows before the counters
                    // advance below, which keeps each slice's values aligned with its columns.
                    pageDescriptor.Rows = rowsOnPage.Value.Select(r =>
                    {
                        return new RenderRow()
                        {
                            Height = r.Height,
                            Type = r.Type,
                            FlightId = r.FlightId,
                            Values = r.Values.Skip(skipRows).Take(takeRows),
                            Data = r.Data
                        };
                    });

                    // The column-slice index is what GenerateSinglePage checks to decide whether
                    // the page carries the contact/logo header and the spanning "Grand Total"
                    // cell.
                    pageDescriptor.PageIndex = columnsOnPage.Key;
                    pageDescriptor.IsOddPage = oddPage;

                    var page = GenerateSinglePage(pageDescriptor);

                    pages.Add(page);

                    // Runs after GenerateSinglePage has enumerated the rows, so the next slice
                    // starts where this one ended.
                    skipRows += takeRows;
                    oddPage = !oddPage;
                }

                result.AddRange(pages);
            }

            return result;
        }

        /// <summary>
        /// Builds an empty table with the common border, minimum row height and default cell style.
        /// CalculateRowsOnPage uses it only for measuring, and GenerateSinglePage uses it for real
        /// pages, so both measure the same cell layout.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };

            // The default cell is treated as a string cell. Every body cell added later through
            // AddRowWithCells inherits this font, margins and wrapping.
            var defaultCell = table.DefaultCell as PdfFlowTableStringCell;
            defaultCell.Font = regularFont;
            defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            // Long words are kept whole. This is why CalculateColumnsOnPage sizes each column to
            // at least its widest caption word and widest value.
            defaultCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Assembles one flow page. It writes a header area whose height matches on every slice,
        /// then a three-row table header with the brought-forward totals, then the body rows and
        /// the carried-forward totals row, with per-column alignment and fixed widths.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var result = new FlowPage()
            {
                PageDescriptor = pageDescriptor
            };

            string text;
            // The header height is measured here and stored in the shared pageHeaderHeight field.
            // A single-line name is measured with MeasureString, and the contact info with the
            // multiline measurement. Any other option leaves the header empty.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = Text.PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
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

            if (IsLogoAvailable())
            {
                // With text 30 points tall, a 40-point logo and a 6-point bottom margin, the
                // header becomes max(30, 40) + 6 = 46 points.
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            // A zero height means no contact text and no logo, so the page gets no header object
            // at all.
            if (pageHeaderHeight != 0)
            {
                var reportHeader = new PdfFlowDocumentHeader();

                // Only the first column slice shows the contact text and logo. The other slices
                // get an empty header of the same height, so their tables start at the same
                // vertical position.
                if (pageDescriptor.PageIndex == 0)
                {
                    var pageMargin = reportOptions.GetPageMargin(result.PageDescriptor.IsOddPage);
                    reportHeader.TopMargin = pageMargin.Top.DtpPoints;

                    var logo = GetLogoImage();
                    if (logo == null)
                    {
                        var content = new PdfFormattedContent(text);
                        var textBlock = content.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock;
                        textBlock.Font = regularFont;

                        var tableFlowContent = new PdfFlowTextContent(content);
                        tableFlowContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        reportHeader.Content.Add(tableFlowContent);
                    }
                    else
                    {
                        // With a logo, the header is a two-cell table, the logo on the left at
                        // logoHeight and the text on the right. Without one, it is a plain
                        // paragraph in the regular font.
                        var tableFlowContent = new PdfFlowTableContent(2);
                        tableFlowContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        var row = tableFlowContent.Rows.AddRowWithCells(logo, text);
                        (row.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;

                        var stringCell = row.Cells[1] as PdfFlowTableStringCell;
                        stringCell.Multiline = true;
                        stringCell.Font = regularFont;
                        stringCell.HorizontalAlign = PdfGraphicAlign.Right;

                        reportHeader.Content.Add(tableFlowContent);
                    }
                }
                else
                {
                    var pageMargin = reportOptions.GetPageMargin(result.PageDescriptor.IsOddPage);
                    // Adding pageHeaderHeight to the top margin reserves the same space the first
                    // slice spends on its header content.
                    reportHeader.TopMargin = pageMargin.Top.DtpPoints + pageHeaderHeight;
                }

                result.Header = reportHeader;
            }

            var columns = pageDescriptor.Columns.ToArray();
            var rows = pageDescriptor.Rows.ToArray();

            var table = CreateReportTable(columns.Count());

            // CalculateRowsOnPage appends exactly one TotalsPriorThisPage row to every row page,
            // so this lookup finds it and its values feed the header's brought-forward row.
            var previousTotalsRow = rows.Where(r => r.Type == RowType.TotalsPriorThisPage).FirstOrDefault();
            var previousTotalRowValues = previousTotalsRow.Values;

            var formattedCaptions = GetFormattedCells(previousTotalRowValues, columns);

            // The brought-forward totals become the table's third header row rather than a body
            // row.
            AddReportTableHeader(table, columns, formattedCaptions, pageDescriptor.PageIndex);

            // Widths come from CalculateColumnsOnPage in absolute points. The remarks column is
            // left-aligned so wrapped text reads naturally, and every other column is centred.
            for (int i = 0; i < table.Columns.Count(); i++)
            {
                var pdfColumn = table.Columns[i];
                var column = columns.ElementAt(i);

                pdfColumn.VerticalAlign = PdfGraphicAlign.Center;

                if (column.Configuration.FieldName == remarksFieldName)
                {
                    pdfColumn.HorizontalAlign = PdfGraphicAlign.Left;
                }
                else
                {
                    pdfColumn.HorizontalAlign = PdfGraphicAlign.Center;
                }

                pdfColumn.Width = column.Width;
                pdfColumn.WidthIsRelativeToTable = false;
            }

            // Used below to fill alternate data rows.
            var whiteBrush = new PdfBrush((PdfColor)new PdfRgbColor((byte)255, (byte)255, (byte)255));

            for (int i = 0; i < rows.Length; i++)
            {
                var row = rows[i];

                // This row is already rendered in the header, so it is skipped here. Skipping it
                // does not shift the striping, because it sits after the data rows in the list.
                if (row.Type == RowType.TotalsPriorThisPage)
                {
                    continue;
                }

                var formattedRow = GetFormattedCells(row.Values, columns);

                var skippedCellsCount = 0;
                // Only the first slice holds the leading non-totals columns. There, those cells
                // are merged into one "Grand Total" cell.
                if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    //spannig grand total cell on all non totals columns
                    skippedCellsCount = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();

                    // If the first 6 columns have no totals, skippedCellsCount is 6 and 5 cells
                    // are dropped. The first remaining cell then spans all 6 columns. A count of 0
                    // gives Skip(-1), which drops nothing.
                    formattedRow = formattedRow.Skip(skippedCellsCount - 1).ToArray();
                }

                var pdfRow = table.Rows.AddRowWithCells(formattedRow);
                // The height measured in CalculateRowsOnPage becomes the minimum, so rendered rows
                // fill at least the space the pagination reserved.
                pdfRow.MinHeight = row.Height;

                for (var j = 0; j < pdfRow.Cells.Count; j++)
                {
                    var pdfCell = pdfRow.Cells[j];
                    var stringCell = pdfCell as PdfFlowTableStringCell;
                    var columnName = columns[j].Configuration.FieldName.ToUpperInvariant();
                    // Departure/arrival times stay on one line and are not wrapped.
                    if (columnName == departureArrivalTimeFieldName)
                    {
                        stringCell.ForceLongWordsWrap = false;
                        stringCell.Multiline = false;
                    }
                    // Signature lookup is keyed by FlightId, and the remarks text is carried into
                    // the replacement cell. AddRowWithCells applies the same replacement while
                    // measuring, so the measured heights include the image.
                    if (columnName == remarksFieldName
                       && reportOptions.DisplayFlightSignature
                       && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        var signatureImage = reportData.SignaturesContainer[row.FlightId];
                        var cell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signatureImage, stringCell.Content);
                        pdfRow.Cells[j] = cell;
                    }

                    if (IsTotalsRow(row.Type))
                    {
                        // After the merge, cell j maps to column j + skippedCellsCount - 1. With
                        // skippedCellsCount 6, cell 0 maps to column 5 (the last merged column)
                        // and cell 1 maps to column 6.
                        var columnIndex = skippedCellsCount == 0 ? j : j + skippedCellsCount - 1;
                        var column = columns[columnIndex];

                        pdfCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                        // Cell 0 on the first slice maps to a non-totals column whenever cells
                        // were merged. It receives the span and the grand-total text.
                        if (pageDescriptor.PageIndex == 0 && j == 0 && !column.Configuration.HasTotals)
                        {
                            pdfCell.ColSpan = (uint)skippedCellsCount;

                            // row.Data holds the sum of all cumulative FLIGHTTIME totals, computed
                            // in CalculateRowsOnPage. It is formatted in the report's flight-time
                            // format.
                            var hoursContent = FlightTimeHelper.ToFormattedString(Convert.ToDouble(row.Data), reportOptions.FlightTimeFormat);
                            stringCell.Content = $"Grand Total: {hoursContent}\t\t\t\t\t\t{GetTotalsCaption(row.Type)}";
                            stringCell.HorizontalAlign = PdfGraphicAlign.Right;
                            stringCell.Font = regularFont;
                            // Removing the outer borders leaves the merged cell reading as a
                            // free-standing label beside the totals columns.
                            pdfCell.Borders.Bottom = null;
                            pdfCell.Borders.Top = null;
                            pdfCell.Borders.Left = null;
                        }
                        else if (!column.Configuration.HasTotals)
                        {
                            // Non-totals columns on other slices show a centred dash in the totals
                            // row.
                            stringCell.HorizontalAlign = PdfGraphicAlign.Center;
                            stringCell.Content = "-";
                        }
                    }
                }

                // Even-indexed rows of type Data get the white brush. Index 0 is the first data
                // row, because the totals rows are appended after all data rows.
                if (i % 2 == 0 && row.Type == RowType.Data)
                {
                    pdfRow.Background = whiteBrush;
                }
            }

            result.Content.Add(table);

            return result;
        }

        /// <summary>
        /// Adds three header rows: section titles, captions, and a row with brought-forward totals.
        /// A column without a section puts its caption in the section row with RowSpan 2 and adds
        /// nothing to the caption row, so the caption row holds fewer cells than there are columns.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns, IEnumerable<string> formattedForwardTotals = null, int pageIndex = -1)
        {
            if (formattedForwardTotals == null)
            {
                // Without totals (the measuring call in CalculateRowsOnPage), one empty string per
                // column is used, so the third row still has a cell for every column.
                formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty);
            }

            var headerRowSections = table.HeaderRows.Add();
            var headerRowCaptions = table.HeaderRows.Add();
            var totalsHeaderRow = table.HeaderRows.Add();

            PdfFlowTableStringCell section = null;
            for (int i = 0; i < columns.Count(); i++)
            {
                var column = columns.ElementAt(i);
                var totalsHeaderCell = new PdfFlowTableStringCell()
                {
                    Font = regularFont,
                    Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints)),
                    HorizontalAlign = PdfGraphicAlign.Center
                };

                // Only totals columns show a number. The nature-of-flight column carries the
                // "Totals brought forward" label after a dash, and every other column shows "-".
                if (column.Configuration.HasTotals)
                {
                    totalsHeaderCell.Content = formattedForwardTotals.ElementAt(i);
                }
                else if (column.Configuration.FieldName == natureOfFlightFieldName)
                {
                    totalsHeaderCell.Content = $"- {GetTotalsCaption(RowType.TotalsPriorThisPage)}";
                }
                else
                {
                    totalsHeaderCell.Content = "-";
                }

                if (string.IsNullOrWhiteSpace(column.Configuration.Section))
                {
                    headerRowSections.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption) { RowSpan = 2, Font = boldFont });
                    totalsHeaderRow.Cells.Add(totalsHeaderCell);
                    // Resetting here means the same section name appearing again after a
                    // sectionless column starts a new section cell instead of extending the
                    // earlier one.
                    section = null;
                }
                else
                {
                    if (section != null)
                    {
                        // Adjacent columns with identical section text share one cell whose
                        // ColSpan grows by one per column. The three "DAY FLYING" columns, for
                        // example, give one cell spanning 3.
                        if (section.Content == column.Configuration.Section)
                        {
                            section.ColSpan += 1;
                        }
                        else
                        {
                            section = new PdfFlowTableStringCell(column.Configuration.Section) { Font = boldFont };
                            headerRowSections.Cells.Add(section);
                        }
                    }
                    else
                    {
                        section = new PdfFlowTableStringCell(column.Configuration.Section) { Font = boldFont };
                        headerRowSections.Cells.Add(section);
                    }

                    var caption = new PdfFlowTableStringCell(column.Configuration.Caption) { Font = regularFont };
                    headerRowCaptions.Cells.Add(caption);
                    totalsHeaderRow.Cells.Add(totalsHeaderCell);
                }
            }
            // The totals row gets the body's minimum height. The two upper rows use the heights
            // precomputed by CalculateMinHeaderRowHeight, so every slice's header has the same
            // height.
            totalsHeaderRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;

            headerRowSections.MinHeight = sectionHeight;
            headerRowCaptions.MinHeight = captionHeight;

            // Only the section and caption rows are restyled. The totals header cells already have
            // their font, borders and centring from their initializer.
            StyleReportTableHeaderRow(headerRowSections);
            StyleReportTableHeaderRow(headerRowCaptions);
        }

        /// <summary>
        /// Every cell is treated as a string cell. That holds for both rows passed in by
        /// AddReportTableHeader.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var cell in headerRow.Cells)
            {
                var stringCell = cell as PdfFlowTableStringCell;
                stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                stringCell.Multiline = true;
                stringCell.ForceLongWordsWrap = false;
                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Computes one shared height for the caption row and one for the section row across all
        /// slices, so headers line up from page to page. Each text is wrapped to its available
        /// width and measured, the tallest is taken, and the vertical padding plus three border
        /// widths are added.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            double captionHeight;
            double verticalPaddingsTotal = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            double horizontalPaddingsTotal = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;
            // The height budget includes three border widths.
            double borderWidthTotal = reportOptions.BorderWidth.DtpPoints * 3;

            captionHeight = 0;
            foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                // A 60-point column with 4 points of padding on each side gives captions 52 points
                // of width to wrap into.
                var availableCaptionWidth = column.Width - horizontalPaddingsTotal;
                double stringHeight = Text.PdfTextEngine.GetStringHeight(column.Configuration.Caption, boldFont, availableCaptionWidth);

                if (captionHeight < stringHeight)
                {
                    captionHeight = stringHeight;
                }
            }
            captionHeight += verticalPaddingsTotal + borderWidthTotal;

            var sectionHeight = 0d;
            // Sections are measured per slice, because one section's columns can be split across
            // slices and each part is printed separately.
            foreach (var pageColumns in columnsOnPageMap)
            {
                // Widths are summed per section name. With "DAY FLYING" over columns of 40, 40 and
                // 35 points on one slice, its title wraps within 115 points minus padding.
                var columnWidthBySection = new Dictionary<string, double>();
                foreach (var column in pageColumns.Value)
                {
                    var section = column.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (columnWidthBySection.ContainsKey(section))
                        {
                            columnWidthBySection[section] += column.Width;
                        }
                        else
                        {
                            columnWidthBySection.Add(section, column.Width);
                        }
                    }
                }

                foreach (var section in columnWidthBySection)
                {
                    var availableSectionWidth = section.Value - horizontalPaddingsTotal;
                    double stringHeight = Text.PdfTextEngine.GetStringHeight(section.Key, boldFont, availableSectionWidth);
                    if (sectionHeight < stringHeight)
                    {
                        sectionHeight = stringHeight;
                    }
                }
            }
            // A height is returned even if no section exists. In that case it is just padding plus
            // borders.
            sectionHeight += verticalPaddingsTotal + borderWidthTotal;

            return (captionHeight, sectionHeight);
        }

        /// <summary>
        /// Sizes every column to its widest content, then packs the columns into slices that fit
        /// the printable width. The result maps slice index to that slice's columns, in the
        /// original column order.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            var columnsOnPage = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
            int pageIndex = 0;
            double currentPageWidth = 0;
            double availablePageWidth = GetAvailableWidth();

            for (int i = 0; i < allColumns.Length; i++)
            {
                FieldConfiguration column = allColumns[i];
                var fieldName = column.FieldName.ToUpperInvariant();

                // The starting width is the caption's widest word in bold, because captions wrap
                // only at spaces.
                var maxWidth = GetCaptionMaxWidth(column);
                // Totals start from the prior totals, indexed by the same position as allColumns,
                // so the carried-forward figures, not just single-row values, are sized to fit.
                var totals = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0d;

                foreach (var row in allRows)
                {
                    var rowValues = row.Values.ToArray();
                    var cellWidth = Text.PdfTextEngine.MeasureString(GetFormattedCellContent(rowValues[i], column), regularFont).Width;
                    if (maxWidth < cellWidth)
                    {
                        maxWidth = cellWidth;
                    }

                    if (column.HasTotals)
                    {
                        totals += Convert.ToDouble(rowValues[i]);
                    }
                }

                // A zero total is never measured. Its formatted text is assumed to fit within the
                // cell widths already found.
                if (totals != 0)
                {
                    var totalsCellWidth = Text.PdfTextEngine.MeasureString(GetFormattedCellContent(totals, column), regularFont).Width;
                    if (maxWidth < totalsCellWidth)
                    {
                        maxWidth = totalsCellWidth;
                    }
                }

                var cellFullHorizontalPadding = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
                var headerFullHorizontalPadding = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
                // The larger of body and header padding is added, so both captions and values fit
                // the same column.
                maxWidth += Math.Max(cellFullHorizontalPadding, headerFullHorizontalPadding);

                if (fieldName == remarksFieldName)
                {
                    // The remarks column is fixed at 250 points regardless of its content, and its
                    // text wraps inside it.
                    maxWidth = 250;
                }

                currentPageWidth += maxWidth;
                // This is greedy packing. With an available width of 500 and columns of 200, 200
                // and 150, the first two fit (running widths 200 and 400). The third brings the
                // total to 550, so it starts slice 1 with a running width of 150.
                if (currentPageWidth < availablePageWidth)
                {
                    columnsOnPage.Add(new RenderColumn()
                    {
                        Width = maxWidth,
                        Configuration = column
                    });
                }
                else
                {
                    // The finished slice is stored, and the column that did not fit becomes the
                    // first of the next slice. A column wider than the page still gets a slice of
                    // its own.
                    columnsOnPageMap[pageIndex] = columnsOnPage;
                    columnsOnPage = new List<RenderColumn>()
                    {
                        new RenderColumn()
                        {
                            Width = maxWidth,
                            Configuration = column
                        }
                    };
                    currentPageWidth = maxWidth;
                    pageIndex++;
                }
            }

            // The last slice is never closed inside the loop, so it is stored here.
            columnsOnPageMap[pageIndex] = columnsOnPage.ToArray();

            return columnsOnPageMap;
        }

        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            // The longest space-separated word by character count is taken, and on a tie the later
            // word wins. "Holder's Operating Capacity" yields "Operating".
            var largestSubCaption = column.Caption.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current);
            return Text.PdfTextEngine.MeasureString(largestSubCaption, boldFont).Width;
        }

        /// <summary>
        /// Measures each data row in tables laid out like the final pages, and breaks to a new page
        /// when the running height reaches the space left after the header and totals. It then adds
        /// brought-forward and carried-forward totals rows to every page.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var rowsOnPage = new List<RenderRow>();
            var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();
            var pageIndex = 0;
            var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            //heights calculation
            var table = CreateReportTable(allColumns.Count());
            // The header is built with the shared caption and section heights, so
            // CalculateMinHeaderRowHeight must already have run. No forward totals are passed, so
            // the totals header row is empty.
            AddReportTableHeader(table, columns);

            var pageHeight = GetAvailableHeight();

            var headerHeight = table.GetContentHeight(int.MaxValue);
            pageHeight -= headerHeight;

            //forward totals row
            //optimized caption height + forward row height
            table = CreateReportTable(allColumns.Count());

            // One row of short single-line values ("0", "1", ...) gives the height of a totals
            // row. Two such heights are then taken off the page.
            var row = table.Rows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray());
            var totalsHeight = table.GetContentHeight(int.MaxValue);
            pageHeight -= totalsHeight * 2;

            //all rows except forward and totals
            table = CreateReportTable(allColumns.Count());
            // Column widths are set before any rows are added, so wrapped cells get the same
            // height they will have on the real pages.
            SetColumnsWidth(table, columns);

            // This is the baseline height of an empty table. Each row's height is the change in
            // content height after it is added.
            var contentHeight = table.GetContentHeight(int.MaxValue, true);

            for (var i = 0; i < allRows.Count(); i++)
            {
                var row1 = allRows.ElementAt(i);

                AddRowWithCells(table, row1, columns);
                var currentContentHeight = table.GetContentHeight(int.MaxValue, true);
                // Suppose pageHeight is 400 and the rows measure 150 each. The running heights are
                // 150 and 300, which fit. The third row reaches 450, so it starts page 1. A row
                // taller than a page has its stored height capped at pageHeight.
                var rowHeight = Math.Min(currentContentHeight - contentHeight, pageHeight);
                contentHeight = currentContentHeight;
                var isWithinPageHeight = currentContentHeight < pageHeight;

                var rowOnPage = new RenderRow()
                {
                    Height = rowHeight,
                    Type = RowType.Data,
                    DutyPeriodId = row1.DutyPeriodId,
                    FlightId = row1.FlightId,
                    Values = row1.Values
                };

                if (isWithinPageHeight)
                {
                    rowsOnPage.Add(rowOnPage);
                }
                else
                {
                    // A fresh measuring table holding only the overflowing row makes contentHeight
                    // that row's height, so later rows continue the running height from there.
                    rowsOnPageMap[pageIndex] = rowsOnPage;
                    rowsOnPage = new List<RenderRow>()
                    {
                        rowOnPage
                    };

                    pageIndex++;

                    table = CreateReportTable(allColumns.Count());
                    SetColumnsWidth(table, columns);
                    AddRowWithCells(table, row1, columns);
                    contentHeight = table.GetContentHeight(int.MaxValue, true);
                }
            }
            rowsOnPageMap[pageIndex] = rowsOnPage;

            //apply totals (forward, totals by page, totals including page)
            var forwardTotalValues = reportData.PriorTotals.ToArray();
            // currentTotals2 is the running cumulative total. It starts from the prior totals and
            // is never reset, while currentTotals restarts on each page.
            var currentTotals = new object[allColumns.Count()];
            var currentTotals2 = reportData.PriorTotals.ToArray();

            foreach (var rowsOnPage1 in rowsOnPageMap)
            {
                // Values are summed by position, so row values must line up with allColumns.
                currentTotals = new object[allColumns.Count()];

                foreach (var row1 in rowsOnPage1.Value)
                {
                    for (var j = 0; j < row1.Values.Count(); j++)
                    {
                        var column = allColumns.ElementAt(j);
                        var value = row1.Values.ElementAt(j);
                        switch (column.FieldType)
                        {
                            // Flight numbers are integers but are never summed. Columns of any
                            // type not listed keep whatever value they had in the prior totals.
                            case "POSINTEGER":
                                if (column.FieldName != "FLIGHTNUMBER")
                                {
                                    currentTotals[j] = CalculateTotal(currentTotals[j], Convert.ToDouble(value));
                                    currentTotals2[j] = CalculateTotal(currentTotals2[j], Convert.ToInt32(value));
                                }
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                currentTotals[j] = CalculateTotal(currentTotals[j], Convert.ToDouble(value));
                                currentTotals2[j] = CalculateTotal(currentTotals2[j], Convert.ToDouble(value));
                                break;
                            case "DISTANCE":
                                if (column.FieldName == "FLIGHTDISTANCE")
                                {
                                    currentTotals[j] = CalculateTotal(currentTotals[j], Convert.ToDouble(value));
                                    currentTotals2[j] = CalculateTotal(currentTotals2[j], Convert.ToDouble(value));
                                    break;
                                }
                                currentTotals[j] = CalculateTotal(currentTotals[j], Convert.ToInt32(value));
                                currentTotals2[j] = CalculateTotal(currentTotals2[j], Convert.ToInt32(value));
                                break;
                        }
                    }
                }

                // The brought-forward row gets its own copy of the current forward values, so
                // later changes to the arrays do not alter pages already built.
                rowsOnPage1.Value.Add(new RenderRow()
                {
                    Height = totalsHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = forwardTotalValues.ToArray()
                });

                // totalHours adds every cumulative flight time column, so those totals are expected
                // to convert to double, and a null total counts as 0.
                var totalHours = currentTotals2.Where((x, k) => allColumns[k].FieldType == "FLIGHTTIME").Sum(x => Convert.ToDouble(x));

                // Values takes a copy of the cumulative array. Without it, every page would share
                // one array and show the final totals. Data carries the grand flight-time sum used
                // by the "Grand Total" cell.
                rowsOnPage1.Value.Add(new RenderRow()
                {
                    Height = totalsHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = currentTotals2.ToArray(),
                    Data = totalHours
                });

                // Each page's carried-forward totals become the next page's brought-forward
                // totals.
                forwardTotalValues = currentTotals2.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Adds a row to a measuring table the same way GenerateSinglePage builds body rows,
        /// including the signature image in the remarks cell. This keeps the measured height equal
        /// to the rendered height.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var cells = GetFormattedCells(row.Values, columns);
            var pdfRow = table.Rows.AddRowWithCells(cells);
            for (int i = 0; i < pdfRow.Cells.Count; i++)
            {
                var stringCell = pdfRow.Cells[i] as PdfFlowTableStringCell;
                if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName
                    && reportOptions.DisplayFlightSignature
                    && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var signatureImage = reportData.SignaturesContainer[row.FlightId];
                    var cell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signatureImage, stringCell.Content);
                    pdfRow.Cells[i] = cell;
                }
            }
        }

        /// <summary>
        /// Pairs each value with the column at the same position. The value count drives the loop,
        /// so columns must have at least as many entries as there are values.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var result = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++)
            {
                var value = rowValues.ElementAt(i);
                var fieldConfiguration = columns.ElementAt(i).Configuration;

                string content = GetFormattedCellContent(value, fieldConfiguration);

                result.Add(content);
            }

            return result.ToArray();
        }

        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            var result = string.Empty;

            // The nature-of-flight column is checked before the null test, so a null or blank
            // value still renders as a three-line placeholder.
            if (fieldConfiguration.FieldName == natureOfFlightFieldName)
            {
                result = Convert.ToString(value);
                if (string.IsNullOrWhiteSpace(result))
                {
                    result = $"-\n——————————\n-";
                }

                return result;
            }

            // Every other column renders a null value as an empty string.
            if (value == null)
            {
                return result;
            }

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    // Dates are converted through the nullable-DateTime converter and shown as
                    // day/month/two-digit year.
                    result = DateHelper.FormatDateForDisplay(Vici.Core.ObjectConverter.Convert<DateTime?>(value), "dd/MM/yy");
                    break;
                case "POSINTEGER":
                    // Flight numbers are printed as raw text, with no integer formatting.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        result = Convert.ToString(value);
                        break;
                    }
                    result = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    break;
                case "FLIGHTTIME":
                    result = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    result = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                case "DISTANCE":
                    // Only the flight-distance column passes the configured units. Other distance
                    // values are formatted as integers without a unit option.
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        result = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                        break;
                    }
                    result = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    break;
                case "TIMEOFDAY":
                    // This cast requires the value to be a string. Any other type raises
                    // InvalidCastException.
                    result = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    // True shows a check mark, and false shows nothing.
                    result = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    result = Convert.ToString(value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Labels for the two totals rows that get rendered. TotalsThisPage and any other type
        /// return an empty string.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsPriorThisPage: return "Totals brought forward";
                case RowType.TotalsIncludingThisPage: return "Totals carried forward";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Defines the 16 report columns in print order. Adjacent entries with the same Section are
        /// merged into one header cell by AddReportTableHeader: "Aircraft" over 2 columns, and "DAY
        /// FLYING" and "NIGHT FLYING" over 3 each. Field types that match no case in
        /// GetFormattedCellContent are printed with Convert.ToString.
        /// </summary>
        static public IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration() { Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration() { Section = "Aircraft", Caption = "Type", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration() { Section = "Aircraft", Caption = "Registration", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration() { Caption = "Commander", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
                new FieldConfiguration() { Caption = "Holder's Operating Capacity", FieldName = "HOLDERSOPERATINGCAPACITY", FieldType = "HOPCAPACITY" },
                new FieldConfiguration() { Section = "Journey or Nature of Flight", Caption = $"From\t\t\t\t\t\tTo\n\n(Depp)\t(Times)\t(Arr)" , FieldName = "NATUREOFFLIGHT", FieldType = "TEXT" },
                new FieldConfiguration() { Section = "DAY FLYING", Caption = "Pilot-in- command\n(P1)", FieldName = "DPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY FLYING", Caption = "Co-pilot\n(P2)", FieldName = "DSICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY FLYING", Caption = "Dual", FieldName = "DDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT FLYING", Caption = "Pilot-in- command\n(P1)", FieldName = "NPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT FLYING", Caption = "Co-pilot\n(P2)", FieldName = "NSICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT FLYING", Caption = "Dual", FieldName = "NDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "Remarks/Endorsements/Certificates", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },
            };
        }

        /// <summary>
        /// Covers all three totals row types. This decides whether a body row gets full borders,
        /// the merged grand-total cell and the "-" placeholders.
        /// </summary>
        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;
        }
    }
}
