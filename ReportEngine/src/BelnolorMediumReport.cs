/*
 * Builds a paginated, logbook-style PDF report from tabular flight rows using the Xfinium
 * flow-document API. Column widths are measured first from captions, formatted values and totals,
 * and the columns are then packed left to right into groups that each fit the page width. Header
 * row heights are derived from those groups. Rows are split into vertical pages by measuring how
 * much a table grows as each row is added, with optional breaks when the month or year changes,
 * and four totals rows are appended to every page. GeneratePages crosses every row page with every
 * column group, and GenerateSinglePage renders each pairing as one page with a header, a three-row
 * table heading, data rows and styled totals rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.Core;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;
using Xfinium.Pdf.Graphics.FormattedContent;
using ReportEngine.Helpers;
using UnitsNet;

namespace ReportEngine
{
    /// <summary>
    /// Report renderer for the logbook layout. GeneratePages is the entry point. The caption and
    /// section heights must be computed before any call to AddReportTableHeader, because that
    /// method reads them from fields.
    /// </summary>
    public class BelnolorMediumReport : FlowReport
    {
        /// <summary>
        /// Kept typed as the derived options type so that logbook-specific settings such as
        /// signatures, contact mode and page breaks can be read directly.
        /// </summary>
        private readonly BelnolorMediumReportOptions reportOptions;
        /// <summary>
        /// Typed report data. Besides columns and rows, it supplies the prior totals, the contact
        /// text and the per-flight signatures.
        /// </summary>
        private readonly BelnolorReportData reportData;

        /// <summary>
        /// Column definitions in report order. Index i here must line up with index i of every
        /// row's Values and of PriorTotals, because widths and totals are computed by position.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// All source rows, in the order they are laid out across pages.
        /// </summary>
        private readonly LogbookRowConfiguration[] allRows;

        /// <summary>
        /// Field name of the remarks column. That column gets a fixed width, left alignment and
        /// flight signatures, and on totals rows it carries the totals captions.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";

        /// <summary>
        /// Recomputed for every page in GenerateSinglePage from the contact text and the logo. It
        /// is non-zero whenever a header has to be drawn.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Set once in GeneratePages and used as the minimum height of the caption header row.
        /// </summary>
        private double captionHeight;
        /// <summary>
        /// Set once in GeneratePages and used as the minimum height of the section header row.
        /// </summary>
        private double sectionHeight;

        /// <summary>
        /// Backing cache for FlightTimeFieldNames, created on first access.
        /// </summary>
        private static HashSet<string> flightTimeFieldNames;

        /// <summary>
        /// Hands the options and data to the base report and keeps array copies of the columns and
        /// rows for repeated indexed access.
        /// </summary>
        public BelnolorMediumReport(
            BelnolorMediumReportOptions reportOptions,
            BelnolorReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            // Materialised once so that the positional indexing in the width and totals passes
            // does not re-enumerate the source.
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();
        }

        /// <summary>
        /// The call order matters. Column groups come first, then header heights (which
        /// AddReportTableHeader reads), then row pagination, which itself builds headers. Output
        /// pages are ordered by row page and then by column group: two row pages and three groups
        /// give R0G0, R0G1, R0G2, R1G0, R1G1, R1G2.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            var columnsOnPageMap = CalculateColumnsOnPage();

            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);

            // Keys are vertical page numbers. Each list ends with the four totals rows that
            // CalculateRowsOnPage appends.
            var rowsOnPage = CalculateRowsOnPage(columnsOnPageMap);

            var result = new List<FlowPage>();

            // Flips after every generated page and is never reset, so its parity follows the
            // overall page sequence rather than the row page.
            var isOddPage = false;

            foreach (var pageRows in rowsOnPage)
            {
                // skipRows is the offset into each row's Values for the current column group, and
                // takeRows is that group's column count. For groups of 12 and 18 columns, the
                // first page takes values 0–11 and the second skips 12 and takes 18. Both are
                // reset for each row page.
                var skipRows = 0;
                var takeRows = 0;

                var pagesMap = new List<FlowPage>();

                foreach (var rowsColumns in columnsOnPageMap)
                {
                    // PageNumber identifies the vertical row page, while PageIndex (set below)
                    // identifies the column group. PageIndex 0 is the group that gets the
                    // contact/logo header and the merged totals label cells.
                    var pageDescriptor = new LogbookViewPageDescriptor
                    {
                        PageNumber = pageRows.Key,
                    };

                    takeRows = rowsColumns.Value.Count();

                    pageDescriptor.Columns = rowsColumns.Value.ToArray();

                    // This is a deferred query that captures skipRows and takeRows. It yields the
                    // intended slice only while those variables are unchanged, which holds because
                    // GenerateSinglePage materialises Rows before they are advanced.
                    pageDescriptor.Rows = pageRows.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows),
                        Data = r.Data,
                    });

                    pageDescriptor.PageIndex = rowsColumns.Key;
                    pageDescriptor.IsOddPage = isOddPage;

                    // Each page is built independently, but the per-page pageHeaderHeight field is
                    // overwritten on each call.
                    var page = GenerateSinglePage(pageDescriptor);

                    pagesMap.Add(page);

                    skipRows += takeRows;
                    isOddPage = !isOddPage;
                }

                result.AddRange(pagesMap);
            }

            return result;
        }

        /// <summary>
        /// Renders one page for one row page and one column group. It builds the header (contact
        /// and logo only on group 0), a table with a three-row heading and absolute column widths,
        /// then the data and totals rows. Totals rows are specially merged and styled, and the date
        /// column caption can be replaced with the year.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var page = new FlowPage
            {
                PageDescriptor = pageDescriptor
            };
            string headerContact;

            // The contact mode decides both the header text and its measured height. Name is
            // measured as a single line, setup info as multiline text, and any other mode gives no
            // text and a height of 0.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = Xfinium.Pdf.Graphics.Text.PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    headerContact = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = StringExtensions.MeasureMultiline(reportData.ContactInfo, regularFont, 0).Height;
                    headerContact = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    headerContact = string.Empty;
                    break;

            }

            // With a logo, the header must be as tall as the taller of the text and the logo, plus
            // the bottom spacing. For example, text 10 and logo 30 with a margin of 5 give 35.
            if (IsLogoAvailable())
            {
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            // A height of 0 means no contact and no logo, so the page gets no header object at
            // all.
            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();

                // Only the first column group's page shows the contact/logo content. Pages of the
                // other groups get an empty header whose top margin adds pageHeaderHeight,
                // reserving the same vertical space.
                if (pageDescriptor.PageIndex == 0)
                {
                    var pageMargins = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargins.Top.DtpPoints;

                    // The returned image is the logo. When it is null, the header falls back to
                    // plain contact text.
                    var pilotNameImage = GetLogoImage();

                    if (pilotNameImage is null)
                    {
                        var formattedContent = new PdfFormattedContent(headerContact);
                        // Assumes that content built from a string has at least one paragraph
                        // whose first block is a text block, so that the font can be set on it.
                        var formattedTextBlock = formattedContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock;
                        formattedTextBlock.Font = this.regularFont;
                        var documentTextContent = new PdfFlowTextContent(formattedContent);
                        documentTextContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        header.Content.Add(documentTextContent);
                    }
                    else
                    {
                        // Two-cell row: the logo on the left at logoHeight, and the multiline
                        // contact text aligned to the far side.
                        var imageContent = new PdfFlowTableContent(2);
                        imageContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        var imageCellRow = imageContent.Rows.AddRowWithCells(
                            pilotNameImage,
                            headerContact);
                        (imageCellRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
                        (imageCellRow.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                        (imageCellRow.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
                        imageCellRow.Cells[1].HorizontalAlign = PdfGraphicAlign.Far;
                        header.Content.Add(imageContent);
                    }
                }
                else
                {
                    var pageMargins = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargins.Top.DtpPoints + pageHeaderHeight;
                }

                page.Header = header;
            }

            // Materialised once because columns are indexed per cell below.
            var columns = pageDescriptor.Columns.ToArray();

            var table = CreateReportTable(columns.Count());
            // Adds the section, subsection and caption header rows for this group's columns.
            AddReportTableHeader(table, columns);

            // Column widths are absolute points taken from CalculateColumnsOnPage, so the table
            // width equals the sum of the group's column widths.
            for (int i = 0; i < table.Columns.Count(); i++)
            {
                var column = table.Columns[i];

                column.VerticalAlign = PdfGraphicAlign.Center;
                column.HorizontalAlign = PdfGraphicAlign.Center;
                column.Width = columns.ElementAt(i).Width;
                column.WidthIsRelativeToTable = false;
            }

            // Returns -1 when this group has no date column.
            var dateColumnIndex = GetColumnIndex(columns, "FLIGHTDATE");
            DateTime? lastInsertedDate = null;

            foreach (var row in pageDescriptor.Rows.ToArray())
            {
                // The year is captured only from the first row, and only when the date column is
                // this page's first column, so the index -1 (absent) is excluded. That year is
                // written into the date caption after the loop.
                if(dateColumnIndex == 0 && !lastInsertedDate.HasValue)
                {
                    lastInsertedDate = row.Values.ElementAt(dateColumnIndex).Convert<DateTime?>();
                }

                // Produces one formatted string per value in this group's slice, matched to
                // columns by position.
                var rowCells = GetFormattedCells(row.Values, columns);

                // shiftColumnsIndex is the count of leading columns before the first one that is
                // either the remarks column or has totals, which is the span of the merged label
                // cell. startColumnCell is the count of leading columns without totals.
                // columnsCountDiff is how many of those leading cells a totals row keeps.
                var shiftColumnsIndex = 0;
                var startColumnCell = 0;
                var columnsCountDiff = 1;

                // The this-page and grand-total rows keep one extra leading cell, which becomes
                // the merged label cell.
                if (row.Type == RowType.TotalsThisPage || row.Type == RowType.TotalsIncludingThisPage)
                {
                    columnsCountDiff = 2;
                }

                // On the first group, leading cells of totals rows are dropped so that one merged
                // cell can stand in for them. Suppose columns 0–7 have no totals and column 7 is
                // remarks: shiftColumnsIndex is 7 and startColumnCell is 8. The this-page row
                // skips 6 cells, keeping columns 6 and 7 onward, while the carried-forward row
                // skips 7 and starts at remarks.
                if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    shiftColumnsIndex =
                        columns
                            .TakeWhile(c => c.Configuration.FieldName != remarksFieldName && !c.Configuration.HasTotals)
                            .Count();

                    startColumnCell =
                        columns
                            .TakeWhile(c => !c.Configuration.HasTotals)
                            .Count();

                    rowCells = rowCells.Skip(startColumnCell - columnsCountDiff).ToArray();
                }

                // The string array is passed on as the row's cell contents.
                var rowObject = rowCells;

                var tableRow = table.Rows.AddRowWithCells(rowObject);
                // Reuses the height measured during pagination, so the rendered rows match the
                // space that was reserved.
                tableRow.MinHeight = row.Height;

                // Running number for the labels on the index row. It restarts at 1 for every row.
                var totalIndex = 1;

                for(int i = 0; i < tableRow.Cells.Count; i++)
                {
                    var cell = tableRow.Cells[i];
                    // Every cell created from the string array is a string cell. A cell may be
                    // swapped for a composite cell below, but the string cell reference is taken
                    // first.
                    var stringCell = (PdfFlowTableStringCell)cell;

                    var fieldConfiguration = columns[i].Configuration;

                    // The remarks text reads left-aligned, while all other columns stay centred.
                    if(fieldConfiguration.FieldName.ToUpperInvariant() == remarksFieldName)
                    {
                        cell.HorizontalAlign = PdfGraphicAlign.Near;
                    }

                    // For a flight with a stored signature, the remarks cell is replaced by a
                    // composite cell that combines the signature image with the remarks text.
                    if(fieldConfiguration.FieldName == remarksFieldName
                        && reportOptions.DisplayFlightSignature
                        && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        var flightSignature = reportData.SignaturesContainer[row.FlightId];

                        var compositeCell = GetSignatureRemarksCell(
                            reportOptions.FlightSignatureSize,
                            reportOptions.CellInnerMargin,
                            flightSignature,
                            stringCell.Content);

                        tableRow.Cells[i] = compositeCell;
                    }

                    // Totals rows get borders, merged label cells, captions and index numbers.
                    // Because their leading cells were dropped on group 0, the cell index has to
                    // be mapped back to a column.
                    if (IsTotalsRow(row.Type))
                    {
                        // Maps the cell position back to its column. With startColumnCell 8 and
                        // columnsCountDiff 2, cell 0 maps to column 6 and cell 1 to column 7. On
                        // other groups nothing was skipped, so the mapping is the identity.
                        var totalCellIndex = startColumnCell == 0 ? i: i + startColumnCell - columnsCountDiff;

                        // Guards the mapped index before it is used to read columns.
                        if(totalCellIndex >= 0 && totalCellIndex < columns.Length)
                        {
                            var column = columns[totalCellIndex];

                            // Every totals cell gets a full black border at the configured width.
                            cell.Borders = new PdfFlowContentBorders(
                                new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                            // The first cell of the this-page row becomes a composite cell
                            // spanning shiftColumnsIndex columns and two rows. It covers the
                            // carried-forward row below, which is why that row keeps one cell
                            // fewer. When enabled, it holds the pilot signature block.
                            if(shiftColumnsIndex >= 1 && pageDescriptor.PageIndex == 0 && i == 0 
                                && !column.Configuration.HasTotals && row.Type == RowType.TotalsThisPage)
                            {
                                var compositeCell = new PdfFlowTableCompositeCell()
                                {
                                    RowSpan = 2,
                                    ColSpan = (uint)shiftColumnsIndex,
                                    VerticalAlign = PdfGraphicAlign.Near,
                                };

                                if (reportOptions.PilotsSignature)
                                {
                                    compositeCell.Content.Add(GetPilotSignatureContent());
                                }

                                tableRow.Cells[i] = compositeCell;
                            }

                            // The first cell of the grand-total row spans the same leading columns
                            // and shows the cumulative flight time. Data holds the sum of the
                            // cumulative flight-time totals, which is set in CalculateRowsOnPage.
                            if (shiftColumnsIndex >= 1 && pageDescriptor.PageIndex == 0 && i == 0 
                                && !column.Configuration.HasTotals && row.Type == RowType.TotalsIncludingThisPage)
                            {
                                stringCell.ColSpan = (uint)shiftColumnsIndex;
                                stringCell.HorizontalAlign = PdfGraphicAlign.Near;
                                var flightTimeInDecimalFormat = Convert.ToDouble(row.Data);

                                stringCell.Content =
                                    "GRAND TOTAL HOURS: " +
                                    FlightTimeHelper.ToFormattedString(
                                        flightTimeInDecimalFormat,
                                        reportOptions.FlightTimeFormat);
                            }

                            // The remarks column holds the caption of each totals row,
                            // right-aligned and in bold. The index row's caption is empty.
                            if (column.Configuration.FieldName == remarksFieldName)
                            {
                                stringCell.Content = GetTotalsCaption(row.Type);
                                stringCell.HorizontalAlign = PdfGraphicAlign.Far;
                                stringCell.Font = boldFont;
                            }

                            // The index row gets a new border object whose four sides are then
                            // cleared, so the row draws without cell borders.
                            if (row.Type == RowType.TotalsIndex)
                            {
                                cell.Borders = new PdfFlowContentBorders(
                                    new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                                cell.Borders.Top = null;
                                cell.Borders.Bottom = null;
                                cell.Borders.Left = null;
                                cell.Borders.Right = null;
                            }

                            // Flight-time columns on the index row are numbered left to right.
                            // With all ten flight-time fields on one page, they read (1) to (10).
                            if (FlightTimeFieldNames.Contains(column.Configuration.FieldName) && row.Type == RowType.TotalsIndex)
                            {
                                stringCell.Content = $"({totalIndex++})";
                            }
                        }
                    }
                } 
            }

            // lastInsertedDate is set only when the date column is at index 0. Unsectioned
            // captions sit in the first header row with a row span of 3, so cell 0 of that row is
            // the date caption, which receives the year.
            if (lastInsertedDate.HasValue)
            {
                (table.HeaderRows[0].Cells[dateColumnIndex] as PdfFlowTableStringCell).Content =
                    $"Year\n{lastInsertedDate.Value.Year}\n_____\nMonth Day";
            }

            page.Content.Add(table);
            return page;
        }

        (double, double) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // Computes two minimum header row heights. The caption row height is the tallest
            // wrapped caption of any sectioned column, since unsectioned captions live in the
            // section row. The section row height is the tallest section title, measured at the
            // width its columns share within each group. Both heights add the vertical header
            // margins and three border widths.
            var topMargin = reportOptions.HeaderInnerMargin.Top.DtpPoints;
            var bottomMargin = reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var verticalMargins = topMargin + bottomMargin;

            var leftMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints;
            var rightMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints;
            var horizontalMargins = leftMargin + rightMargin;

            // Three border widths are added to each row height.
            var borderWidth = reportOptions.BorderWidth.DtpPoints * 3.0;

            var captionRowHeight = 0.0;

            foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                var fieldConfiguration = column.Configuration;

                if (!string.IsNullOrWhiteSpace(fieldConfiguration.Section) )
                {
                    // Captions wrap inside the column minus the left and right header margins. For
                    // example, a 40-point column with margins of 2 and 2 wraps at 36.
                    var width = column.Width - horizontalMargins;
                    var height = PdfTextEngine.GetStringHeight(fieldConfiguration.Caption, regularFont, width);

                    if (captionRowHeight < height)
                    {
                        captionRowHeight = height;
                    }
                }
            }

            captionRowHeight += verticalMargins + borderWidth;

            var sectionRowHeight = 0.0;

            // Section widths are summed per column group. A section split across two groups is
            // therefore measured at the narrower width of each part.
            foreach (var m in columnsOnPageMap)
            {
                var groupedSectionWidthMap = new Dictionary<string, double>();

                foreach (var column in m.Value)
                {
                    var section = column.Configuration.Section;

                    if (!string.IsNullOrWhiteSpace(section) )
                    {
                        if( groupedSectionWidthMap.ContainsKey(section))
                        {
                            groupedSectionWidthMap[section] += column.Width;
                        }
                        else
                        {
                            groupedSectionWidthMap.Add(section, column.Width);
                        }
                    }
                }

                foreach (var key in groupedSectionWidthMap)
                {
                    // For example, two 30-point columns in one section with horizontal margins of
                    // 4 measure the section title at 56 points.
                    var width = key.Value - horizontalMargins;
                    var height = PdfTextEngine.GetStringHeight(key.Key, regularFont, width);

                    if (sectionRowHeight < height)
                    {
                        sectionRowHeight = height;
                    }
                }
            }

            sectionRowHeight += verticalMargins + borderWidth;

            return (captionRowHeight, sectionRowHeight);
        }

        /// <summary>
        /// Works out each column's width, then packs the columns left to right into page-width
        /// groups. The width is the largest of four values: the widest caption word in bold, each
        /// formatted value, the formatted total, and twice the font size. The larger horizontal
        /// margin is added, and the remarks column is fixed before being stretched to fill the
        /// first group.
        /// </summary>
        Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // Minimum content width in points. For example, a font size of 8 gives 16.
            var fontSize = reportOptions.FontSize * 2;

            // This local list shadows the field; this.allColumns is the source definition array.
            var allColumns = new List<RenderColumn>();

            for (int i = 0; i < this.allColumns.Length; i++)
            {
                var column = this.allColumns[i];

                var width = GetTextMaxWidth(column.Caption);
                // Totals start from the prior total at the same index, so that the width also fits
                // the final cumulative figure.
                var totalValue = column.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i)) : 0.0;

                foreach (var row in this.allRows)
                {
                    var rowDataArray = row.Values.ToArray();
                    var cellBoldWidth = PdfTextEngine.MeasureString(
                        GetFormattedCellContent(rowDataArray[i], column),
                        regularFont).Width;

                    if (width < cellBoldWidth)
                    {
                        width = cellBoldWidth;
                    }

                    // This check runs inside the row loop, so with zero rows a column keeps just
                    // its caption width.
                    if (width < fontSize)
                    {
                        width = fontSize;
                    }

                    if (column.HasTotals)
                    {
                        totalValue += Convert.ToDouble(rowDataArray[i]);
                    }
                }

                // A zero total is never measured.
                if (totalValue != 0)
                {
                    var totalValueWidth = PdfTextEngine.MeasureString(
                        GetFormattedCellContent(totalValue, column),
                        regularFont).Width;

                    if (width < totalValueWidth)
                    {
                        width = totalValueWidth;
                    }
                }

                var cellLeftRightMargins =
                    reportOptions.CellInnerMargin.Right.DtpPoints +
                    reportOptions.CellInnerMargin.Left.DtpPoints;

                var headerLeftRightMargins =
                    reportOptions.HeaderInnerMargin.Right.DtpPoints +
                    reportOptions.HeaderInnerMargin.Left.DtpPoints;

                // For example, cell margins of 2+2 and header margins of 3+3 add 6 points to the
                // width.
                width += Math.Max(cellLeftRightMargins, headerLeftRightMargins);

                // The remarks column ignores its measured width and starts at 200 points. It may
                // widen again during packing.
                if (column.FieldName.ToUpperInvariant() == remarksFieldName)
                {
                    width = 200;
                }

                allColumns.Add(new RenderColumn
                {
                    Width = width,
                    Configuration = column
                });
            }

            // Total width of each section across all columns, used to check that the section title
            // fits.
            var groupedSectionWidthMap = new Dictionary<string, double>();

            foreach (var column in allColumns)
            {
                var section = column.Configuration.Section;

                if (!string.IsNullOrWhiteSpace(section))
                {
                    if (groupedSectionWidthMap.ContainsKey(section))
                    {
                        groupedSectionWidthMap[section] += column.Width;
                    }
                    else
                    {
                        groupedSectionWidthMap.Add(section, column.Width);
                    }
                }
            }

            foreach (var column in allColumns)
            {
                var fieldConfiguration = column.Configuration;

                var width = GetTextMaxWidth(fieldConfiguration.Section);
                var section = fieldConfiguration.Section;

                // If the longest word of a section title is wider than its columns combined, the
                // shortfall is spread evenly. For example, a 50-point word over four columns
                // summing to 40 adds 2.5 to each.
                if (!string.IsNullOrWhiteSpace(section) && width > groupedSectionWidthMap[section])
                {
                    // Matches the section case-insensitively, unlike the map key, which is
                    // compared exactly.
                    var columns = allColumns.Where(c => c.Configuration.Section.ToUpperInvariant() == fieldConfiguration.Section.ToUpperInvariant());

                    var mod = (width - groupedSectionWidthMap[section]) / columns.Count();

                    foreach (var c in columns)
                    {
                        c.Width += mod;
                    }
                    // Updating the map to the title width stops the later columns of the same
                    // section from widening them again.
                    groupedSectionWidthMap[section] = width;
                }
            }

            var columnsOnPage = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();

            var pageCounter = 0;
            var currentWidth = 0.0;
            var maxWidth = GetAvailableWidth();

            // The combined width of the two landing columns is kept free when the remarks column
            // is stretched.
            var sourcePdfTotalsWidth = allColumns
                .Where(c => c.Configuration.FieldName == "DTOLNDSUM" || c.Configuration.FieldName == "NTOLNDSUM")
                .Sum(c => c.Width);

            for (int i = 0; i < allColumns.Count; i++)
            {
                var column = allColumns[i];

                if (column.Configuration.FieldName == remarksFieldName)
                {
                    // The remarks column takes whatever width is left after the columns before it
                    // and the landing columns, but never less than its own width, and is floored
                    // to whole points. For example, maxWidth 700, 300 used and 40 for landings
                    // gives 360.
                    column.Width = Math.Floor( Math.Max( column.Width, maxWidth - currentWidth - sourcePdfTotalsWidth));
                }

                currentWidth += column.Width;

                // The check is strict: a column that brings the running width to maxWidth or
                // beyond closes the current group and starts the next one.
                if (currentWidth < maxWidth)
                {
                    columnsOnPage.Add(column);
                }
                else
                {
                    // If the very first column alone reaches maxWidth, group 0 is stored empty.
                    columnsOnPageMap[pageCounter] = columnsOnPage;

                    columnsOnPage = new List<RenderColumn>() { column };
                    currentWidth = column.Width;
                    pageCounter++;
                }
            }

            // The last open group is always stored, so the map has at least one entry even with no
            // columns.
            columnsOnPageMap[pageCounter] = columnsOnPage.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Splits rows into vertical pages. It subtracts the header height and five single-line row
        /// heights from the available height, then adds rows one at a time to a measuring table and
        /// records each row's growth as its height. A new page starts on overflow or on a
        /// configured month/year change. Afterwards it appends this-page, carried-forward,
        /// grand-total and index rows to every page.
        /// </summary>
        Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var rows = new List<RenderRow>();
            var rowsOnPage = new Dictionary<int, List<RenderRow>>();

            var pageCounter = 0;
            var allColumns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            // The header is measured with every group's columns in one table, so the reserved
            // height covers the tallest heading of any group.
            var table = CreateReportTable(this.allColumns.Count());
            AddReportTableHeader(table, allColumns);

            var availableRowsHeight = GetAvailableHeight();
            var currentContentHeight = table.GetContentHeight(int.MaxValue);
            availableRowsHeight -= currentContentHeight;

            table = CreateReportTable(this.allColumns.Count());
            // A probe row of short number strings gives the height of a single-line row, which is
            // used for every totals row.
            table.Rows.AddRowWithCells(
                Enumerable.Range(0, this.allColumns.Count()).Select(x => x.ToString()).ToArray());

            var totalsPriorThisPageRowHeight = table.GetContentHeight(int.MaxValue);
            // Five single-line row heights are reserved below the data rows.
            availableRowsHeight -= totalsPriorThisPageRowHeight * 5;

            table = CreateReportTable(this.allColumns.Count());
            SetColumnsWidth(table, allColumns);
            // Baseline height of an empty table with the final column widths, so that the first
            // row's growth can be measured.
            var tableSize = table.GetContentHeight(int.MaxValue, true);
            DateTime? minDateDiff = null;
            var dateColumnIndex = GetColumnIndex(allColumns, "FLIGHTDATE");

            for (int i = 0; i < allRows.Count(); i++)
            {
                var row = allRows[i];

                AddRowWithCells(table, row, allColumns);
                var height = table.GetContentHeight(int.MaxValue, true);

                // The row height is the growth the row caused, capped at the available height. For
                // example, growth from 120 to 138 gives 18.
                var rowHeight = Math.Min(height - tableSize, availableRowsHeight);
                tableSize = height;

                // Compares the whole measuring table, meaning every row on the current page so
                // far, against the available height.
                var isRowFitOnPage = (height < availableRowsHeight);

                // minDateDiff holds the previous row's date. The page-break check runs only when
                // such a date exists.
                if(dateColumnIndex >= 0 && minDateDiff.HasValue)
                {
                    var currentDate = row.Values[dateColumnIndex].Convert<DateTime>();

                    switch (reportOptions.StartNewPage)
                    {
                        case StartNewPage.EveryMonth:
                            if (currentDate.Year != minDateDiff.Value.Year || currentDate.Month != minDateDiff.Value.Month)
                            {
                                // A calendar change forces the row onto a new page even though it
                                // would fit.
                                isRowFitOnPage = false;
                            }
                            break;
                        case StartNewPage.EveryYear:
                            if (currentDate.Year != minDateDiff.Value.Year)
                            {
                                isRowFitOnPage = false;
                            }
                            break;
                        default:
                            break;
                    }
                }

                var renderRow = new RenderRow
                {
                    Height = rowHeight,
                    Type = RowType.Data,
                    FlightId = row.FlightId,
                    DutyPeriodId = row.DutyPeriodId,
                    Values = row.Values,
                };

                if (isRowFitOnPage)
                {
                    rows.Add(renderRow);
                }
                else
                {
                    // Closes the current page. A fresh measuring table is seeded with the row
                    // being moved, so its height counts toward the new page.
                    rowsOnPage[pageCounter] = rows;

                    rows = new List<RenderRow>()
                    {
                        renderRow
                    };

                    pageCounter++;

                    table = CreateReportTable(this.allColumns.Count());
                    SetColumnsWidth(table, allColumns);
                    AddRowWithCells(table, row, allColumns);
                    tableSize = table.GetContentHeight(int.MaxValue, true);
                }

                if (dateColumnIndex >= 0)
                {
                    // Updated after every row. A null date clears it, so the next row skips the
                    // calendar check.
                    minDateDiff = row.Values[dateColumnIndex].Convert<DateTime?>();
                }
            }

            // The final page is always stored, so with zero rows page 0 holds only totals rows.
            rowsOnPage[pageCounter] = rows;

            // The carried-forward values for the first page are the prior totals. Each later page
            // carries the previous page's cumulative totals.
            var sourcePdfTotals = this.reportData.PriorTotals.ToArray();

            var totals = new object[this.allColumns.Count()];
            // Running cumulative totals that are never reset between pages, unlike totals, which
            // is rebuilt for each page.
            var totalsDouble = this.reportData.PriorTotals.ToArray();

            foreach (var rowContainer in rowsOnPage)
            {
                totals = new object[this.allColumns.Count()];

                foreach (var row in rowContainer.Value)
                {
                    for (int i = 0; i < row.Values.Count(); i++)
                    {
                        var fieldConfiguration = this.allColumns.ElementAt(i);
                        var value = row.Values.ElementAt(i);

                        // Only numeric field types are summed; flight numbers are skipped. Flight
                        // distance is summed as a double, other distances as integers, and any
                        // other type leaves its total null.
                        switch (fieldConfiguration.FieldType)
                        {
                            case "POSINTEGER":
                                if (fieldConfiguration.FieldName != "FLIGHTNUMBER")
                                {
                                    totals[i] = CalculateTotal(totals[i], Convert.ToDouble(value));
                                    totalsDouble[i] = CalculateTotal(totalsDouble[i], Convert.ToInt32(value));
                                }

                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                totals[i] = CalculateTotal(totals[i], Convert.ToDouble(value));
                                totalsDouble[i] = CalculateTotal(totalsDouble[i], Convert.ToDouble(value));
                                break;
                            case "DISTANCE":
                                if(fieldConfiguration.FieldName =="FLIGHTDISTANCE")
                                {
                                    totals[i] = CalculateTotal(totals[i], Convert.ToDouble(value));
                                    totalsDouble[i] = CalculateTotal(totalsDouble[i], Convert.ToDouble(value));
                                }
                                else
                                {
                                    totals[i] = CalculateTotal(totals[i], Convert.ToInt32(value));
                                    totalsDouble[i] = CalculateTotal(totalsDouble[i], Convert.ToInt32(value));
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

                // The cumulative values of the flight-time fields are summed into one number,
                // which becomes the grand-total row's Data and the "GRAND TOTAL HOURS" figure.
                var cumulativeTotalTimeDouble = 0.0;

                for (int i = 0; i < this.allColumns.Count(); i++)
                {
                    var fieldConfiguration = this.allColumns.ElementAt(i);

                    if (FlightTimeFieldNames.Contains(fieldConfiguration.FieldName))
                    {
                        cumulativeTotalTimeDouble += Convert.ToDouble(totalsDouble[i]);
                    }
                }

                // The order of the four rows must stay fixed. GenerateSinglePage gives the
                // this-page label cell a row span of 2 so that it covers the carried-forward row
                // directly below.
                rowContainer.Value.Add(new RenderRow
                {
                    Height = totalsPriorThisPageRowHeight,
                    Type = RowType.TotalsThisPage,
                    Values = totals.ToArray(),
                });

                rowContainer.Value.Add(new RenderRow
                {
                    Height = totalsPriorThisPageRowHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = sourcePdfTotals.ToArray(),
                });

                rowContainer.Value.Add(new RenderRow
                {
                    Height = totalsPriorThisPageRowHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = totalsDouble.ToArray(),
                    Data = cumulativeTotalTimeDouble
                });

                // The index row has only null values, which format as empty strings. Its labels
                // are filled in by GenerateSinglePage.
                rowContainer.Value.Add(new RenderRow
                {
                    Height = totalsPriorThisPageRowHeight,
                    Type = RowType.TotalsIndex,
                    Values = new object[this.allColumns.Count()],
                });

                // For example, prior 100 and 5 on page 1 show this page 5, carried 100, grand 105.
                // Page 2 then carries 105.
                sourcePdfTotals = totalsDouble.ToArray();
            }

            return rowsOnPage;
        }

        /// <summary>
        /// Builds the pilot signature block: two caption paragraphs, the second spaced by one font
        /// size. With a signature path set, they go into a two-column table with the signature
        /// image in a fixed-width right column. Without one, the text is returned alone.
        /// </summary>
        PdfFlowContent GetPilotSignatureContent()
        {
            var hasSignatureImage = !string.IsNullOrWhiteSpace(reportOptions.SignaturePath);

            var signatureContent = new PdfFormattedContent();

            var paragraph = new PdfFormattedParagraph();
            paragraph.LeftIndentation = 4;
            paragraph.HorizontalAlign = PdfStringHorizontalAlign.Left;
            paragraph.Blocks.Add(
                new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption1, regularFont));
            signatureContent.Paragraphs.Add(paragraph);

            paragraph = new PdfFormattedParagraph();
            paragraph.LeftIndentation = 4;
            paragraph.HorizontalAlign = PdfStringHorizontalAlign.Left;
            paragraph.SpacingBefore = reportOptions.FontSize;
            paragraph.Blocks.Add(
                new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption2, regularFont));
            signatureContent.Paragraphs.Add(paragraph);

            if (hasSignatureImage)
            {
                var table = new PdfFlowTableContent(2);
                // The first column is relative to the table, while the second is fixed at the
                // configured signature width.
                table.Columns[0].Width = 0;
                table.Columns[0].WidthIsRelativeToTable = true;

                table.Columns[1].Width = reportOptions.SignatureSize.Width.DtpPoints;
                table.Columns[1].WidthIsRelativeToTable = false;

                var tableRow = table.Rows.Add();

                var textContent = new PdfFlowTextContent(signatureContent);
                var textCell = new PdfFlowTableCompositeCell();
                textCell.Content.Add(textContent);
                textCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
                tableRow.Cells.Add(textCell);

                // Measured before the image cell is added, so it reflects the caption text alone.
                var contentHeight = table.GetContentHeight(int.MaxValue);

                var imageCell = new PdfFlowTableImageCell(GetSignatureImage(reportOptions.SignaturePath));
                // The image is capped at the text height, so it never makes the block taller than
                // its captions. For example, text 24 and a configured height of 40 give 24.
                imageCell.ImageHeight = Math.Min(contentHeight, reportOptions.SignatureSize.Height.DtpPoints);
                imageCell.ImageWidth = reportOptions.SignatureSize.Width.DtpPoints;
                imageCell.InnerMargins = new PdfFlowContentMargins(2);
                imageCell.HorizontalAlign = PdfGraphicAlign.Near;
                imageCell.VerticalAlign = PdfGraphicAlign.Far;
                tableRow.Cells.Add(imageCell);

                return table;
            }
            else
            {
                var textContent = new PdfFlowTextContent(signatureContent);
                textContent.InnerMargins = new PdfFlowContentMargins(4);
                return textContent;
            }
        }

        /// <summary>
        /// Creates an empty table for the given column count, with a black border, the configured
        /// minimum row height and default cells that wrap text without breaking long words.
        /// </summary>
        PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };

            // The default cell is assumed to be a string cell, so it can carry font and wrap
            // settings.
            var defaultCell = table.DefaultCell as PdfFlowTableStringCell;

            defaultCell.Font = regularFont;
            defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            defaultCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Adds three header rows. The section row holds unsectioned captions spanning three rows,
        /// plus one cell per section that grows across its columns. The subsection row holds one
        /// cell per section and subsection pair. The caption row holds the captions of sectioned
        /// columns. For example, the landings section gives one cell spanning two columns and two
        /// rows, with "D" and "N" beneath.
        /// </summary>
        void AddReportTableHeader(
            PdfFlowTableContent table,
            IEnumerable<RenderColumn> columns)
        {
            var groupsMap = new HashSet<string>();

            PdfFlowTableStringCell sectionCell = null;
            var sectionRow = table.HeaderRows.Add();

            foreach (var renderColumn in columns)
            {
                var fieldConfiguration = renderColumn.Configuration;
                if (string.IsNullOrWhiteSpace(fieldConfiguration.Section))
                {
                    sectionRow.Cells.Add(
                        new PdfFlowTableStringCell(fieldConfiguration.Caption)
                        {
                            RowSpan = 3
                        });
                }

                else if (groupsMap.Contains(fieldConfiguration.Section))
                {
                    // This extends the most recently created section cell, so columns of one
                    // section must be adjacent for the merge to be correct.
                    sectionCell.ColSpan++;
                }
                else
                {
                    sectionCell = new PdfFlowTableStringCell(fieldConfiguration.Section);
                    sectionRow.Cells.Add(sectionCell);

                    if (string.IsNullOrWhiteSpace(fieldConfiguration.SubSection))
                    {
                        // A section without subsections spans both the section and subsection
                        // rows.
                        sectionCell.RowSpan = 2;
                    }

                    groupsMap.Add(fieldConfiguration.Section);
                }
            }

            groupsMap = new HashSet<string>();
            var subsectionRow = table.HeaderRows.Add();

            foreach (var renderColumn in columns)
            {
                var fieldConfiguration = renderColumn.Configuration;

                if (!string.IsNullOrWhiteSpace(fieldConfiguration.SubSection))
                {
                    // The key joins section and subsection, so the same subsection name under
                    // different sections starts a new cell.
                    if (groupsMap.Contains(fieldConfiguration.Section + fieldConfiguration.SubSection))
                    {
                        sectionCell.ColSpan++;
                    }
                    else
                    {
                        sectionCell = new PdfFlowTableStringCell(fieldConfiguration.SubSection);
                        subsectionRow.Cells.Add(sectionCell);
                        groupsMap.Add(fieldConfiguration.Section + fieldConfiguration.SubSection);
                    }
                }
            }

            var captionRow = table.HeaderRows.Add();
            foreach (var renderColumn in columns)
            {
                var fieldConfiguration = renderColumn.Configuration;

                if (!string.IsNullOrWhiteSpace(fieldConfiguration.Section))
                {
                    var captionCell = new PdfFlowTableStringCell(fieldConfiguration.Caption);
                    captionRow.Cells.Add(captionCell);
                }
            }

            sectionRow.MinHeight = sectionHeight;
            captionRow.MinHeight = captionHeight;

            // The subsection row is sized for one line: the font size plus the top and bottom
            // header margins.
            var subsectionRowHeight = reportOptions.FontSize +
                reportOptions.HeaderInnerMargin.Top.DtpPoints +
                reportOptions.HeaderInnerMargin.Bottom.DtpPoints;

            subsectionRow.MinHeight = (subsectionRowHeight);

            StyleReportTableHeaderRow(sectionRow);
            StyleReportTableHeaderRow(subsectionRow);
            StyleReportTableHeaderRow(captionRow);
        }

        /// <summary>
        /// Gives header cells black regular text that wraps without breaking words, centres them,
        /// and applies the header inner margins.
        /// </summary>
        void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var cell in headerRow.Cells)
            {
                var stringCell = cell as PdfFlowTableStringCell;
                if (stringCell != null)
                {
                    stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                    stringCell.Multiline = true;
                    stringCell.ForceLongWordsWrap = false;
                    stringCell.Font = regularFont;
                }

                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.VerticalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Adds one source row to a measuring table, with flight signatures substituted into the
        /// remarks cell, so that the measured row height includes the signature image.
        /// </summary>
        void AddRowWithCells(
            PdfFlowTableContent table,
            LogbookRowConfiguration row,
            List<RenderColumn> columns)
        {
            var cells = GetFormattedCells(row.Values, columns);

            var tableRow = table.Rows.AddRowWithCells(cells);

            for (int i = 0; i < tableRow.Cells.Count; i++)
            {
                var stringCell = tableRow.Cells[i] as PdfFlowTableStringCell;

                if(columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName 
                    && reportOptions.DisplayFlightSignature
                    && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var flightSignature = reportData.SignaturesContainer[row.FlightId];

                    var compositeCell = GetSignatureRemarksCell(
                        reportOptions.FlightSignatureSize,
                        reportOptions.CellInnerMargin,
                        flightSignature,
                        stringCell.Content);

                    tableRow.Cells[i] = compositeCell;
                }
            }
        }

        /// <summary>
        /// Returns the bold width of the longest space-separated word, because captions wrap at
        /// spaces and never break words. On a tie, the later word wins. For example, "Aircraft
        /// Regist. Marks" measures "Aircraft".
        /// </summary>
        double GetTextMaxWidth(string text)
        {
            var maxWord = text
                .Split(' ')
                .Aggregate(
                    "",
                    (max, current) => max.Length > current.Length ? max : current);

            return PdfTextEngine.MeasureString(maxWord, boldFont).Width;
        }

        /// <summary>
        /// Finds a column by field name, ignoring case. It returns -1 when no column matches.
        /// </summary>
        int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();

            var column = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);
            return columns.ToList().IndexOf(column);
        }

        /// <summary>
        /// Formats values against columns by position. The number of values drives the loop, so
        /// there must be at least as many columns as values.
        /// </summary>
        string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var cells = new List<string>();

            for (int i = 0; i < rowValues.Count(); i++)
            {
                var rowValue = rowValues.ElementAt(i);
                var fieldConfiguration = columns.ElementAt(i).Configuration;

                var content = GetFormattedCellContent(rowValue, fieldConfiguration);

                cells.Add(content);
            }

            return cells.ToArray();
        }

        /// <summary>
        /// Formats one value by field type. Null gives an empty string, dates use day/month, flight
        /// times and distances follow the report options, true booleans show a check mark, and
        /// unknown types use plain string conversion.
        /// </summary>
        string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            var content = string.Empty;

            if (value == null)
            {
                return content;
            }

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    content = DateHelper.FormatDateForDisplay(value.Convert<DateTime?>(), "dd/MM");
                    break;
                case "POSINTEGER":
                    // Flight numbers are shown as raw text rather than through the integer
                    // formatter.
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
                    content = FlightTimeHelper.ToFormattedString(
                        Convert.ToDouble(value),
                        reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    content = MoneyHelper.ToFormattedString(
                        Convert.ToDouble(value));
                    break;
                case "DISTANCE":
                    if(fieldConfiguration.FieldName=="FLIGHTDISTANCE")
                    {
                        content = DistanceHelper.ToFormattedString(
                            Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        content = DistanceHelper.ToFormattedString(
                            Convert.ToInt32(value), false);
                    }
                    break;
                // The value is expected to be a string; a direct cast is used.
                case "TIMEOFDAY":
                    content = TimeOfDayHelper.GetTimeOfDayValue(
                        (String)value,
                        reportOptions.UtcFormat,
                        reportOptions.MinuteGranularity,
                        reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    content = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    content = Convert.ToString(value);
                    break;
            }
            return content;
        }

        /// <summary>
        /// Caption shown in the remarks column of each totals row. The index row and data rows get
        /// an empty string.
        /// </summary>
        string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "TOTALS THIS PAGE ➔";
                case RowType.TotalsPriorThisPage:
                    return "TOTALS CARRIED FORWARD ➔";
                case RowType.TotalsIncludingThisPage:
                    return "GRAND TOTAL COLUMNS 1 - 10 ➨";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// True for all four appended totals row types, including the index row.
        /// </summary>
        bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage || type == RowType.TotalsIndex;
        }

        /// <summary>
        /// Defines the logbook field list: its order, sections, subsections and captions. Fields of
        /// one section, and of one subsection within it, are listed next to each other, which is
        /// what AddReportTableHeader's span merging relies on.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>
            {
                new FieldConfiguration
                {
                    // Captions containing newlines stack their letters vertically, which keeps
                    // those columns narrow.
                    Caption = "DATE",
                    FieldName = "FLIGHTDATE",
                    FieldType = "DATE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft Type",
                    FieldName = "ACTYPE",
                    FieldType = "ACTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft Regist. Marks",
                    FieldName = "ACREG",
                    FieldType = "ACREGISTRATION"
                },
                new FieldConfiguration
                {
                    Caption = "PILOT IN COMMAND",
                    FieldName = "NAMEOFPIC",
                    FieldType = "PERSON"
                },
                new FieldConfiguration
                {
                    Caption = "CO-PILOT STUDENT OR PASSENGER",
                    FieldName = "NAMEOFSIC",
                    FieldType = "PERSON"
                },
                new FieldConfiguration
                {
                    Caption = "F\nR\nO\nM",
                    FieldName = "DEPARTUREAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Caption = "T\nO",
                    FieldName = "ARRIVALAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Caption = "FLIGHT INFO",
                    FieldName = "ETCTEXT",
                    FieldType = "ETCTEXT"
                },
                new FieldConfiguration
                {
                    Section = "T-off + LNDG",
                    Caption = "D",
                    FieldName = "DTOLNDSUM",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Section = "T-off + LNDG",
                    Caption = "N",
                    FieldName = "NTOLNDSUM",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Section = "SINGLE ENGINE AIRCRAFT",
                    SubSection = "DAY",
                    Caption = "DL",
                    FieldName = "DSEDUALTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "SINGLE ENGINE AIRCRAFT",
                    SubSection = "DAY",
                    Caption = "PIC",
                    FieldName = "DSEPICTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "SINGLE ENGINE AIRCRAFT",
                    SubSection = "NIGHT",
                    Caption = "DL",
                    FieldName = "NSEDUALTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "SINGLE ENGINE AIRCRAFT",
                    SubSection = "NIGHT",
                    Caption = "PIC",
                    FieldName = "NSEPICTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "MULTI-ENGINE AIRCRAFT",
                    SubSection = "DAY",
                    Caption = "DL",
                    FieldName = "DMEDUALTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "MULTI-ENGINE AIRCRAFT",
                    SubSection = "DAY",
                    Caption = "PIC",
                    FieldName = "DMEPICTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "MULTI-ENGINE AIRCRAFT",
                    SubSection = "DAY",
                    Caption = "CO-P",
                    FieldName = "DMESICTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "MULTI-ENGINE AIRCRAFT",
                    SubSection = "NIGHT",
                    Caption = "DL",
                    FieldName = "NMEDUALTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "MULTI-ENGINE AIRCRAFT",
                    SubSection = "NIGHT",
                    Caption = "PIC",
                    FieldName = "NMEPICTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "MULTI-ENGINE AIRCRAFT",
                    SubSection = "NIGHT",
                    Caption = "CO-P",
                    FieldName = "NMESICTIME",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "CROSS COUNTRY",
                    SubSection = "DAY",
                    Caption = "DL",
                    FieldName = "CROSSCOUNTRYDDUAL",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "CROSS COUNTRY",
                    SubSection = "DAY",
                    Caption = "PIC",
                    FieldName = "CROSSCOUNTRYDPIC",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "CROSS COUNTRY",
                    SubSection = "NIGHT",
                    Caption = "DL",
                    FieldName = "CROSSCOUNTRYNDUAL",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "CROSS COUNTRY",
                    SubSection = "NIGHT",
                    Caption = "PIC",
                    FieldName = "CROSSCOUNTRYNPIC",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "INSTRUMENT",
                    Caption = "SIM",
                    FieldName = "SIMINSTRUMENT",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "INSTRUMENT",
                    Caption = "HEADER1",
                    FieldName = "FIELDNAME1",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "INSTRUMENT",
                    Caption = "ACTUAL IFR",
                    FieldName = "ACTUALINSTRUMENT",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Section = "INSTRUMENT",
                    Caption = "#\u2000OF APPR",
                    FieldName = "NUMINSTRUMENTAPPROACHES",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Caption = "HEADER2",
                    FieldName = "FIELDNAME2",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "HEADER3",
                    FieldName = "FIELDNAME3",
                    FieldType = "FIELDTYPE"
                },
            };
        }

        /// <summary>
        /// The ten flight-time fields used to number the index row and to sum the grand-total
        /// hours. The set is created lazily on first access and then reused.
        /// </summary>
        static HashSet<string> FlightTimeFieldNames =>
            flightTimeFieldNames ?? (flightTimeFieldNames = new HashSet<string>()
            {
                "DSEDUALTIME",
                "DSEPICTIME",
                "NSEDUALTIME",
                "NSEPICTIME",
                "DMEDUALTIME",
                "DMEPICTIME",
                "DMESICTIME",
                "NMEDUALTIME",
                "NMEPICTIME",
                "NMESICTIME",
            });
    }
}
