/*
 * Lays out a pilot logbook as a PDF flow report made of fixed tabular pages. GeneratePages first
 * splits the columns into width-limited groups. It then fixes the caption and section header
 * heights from those groups. Next it splits the data rows into height-limited pages and appends
 * three totals rows to each, so the header heights must be set before any rows are measured. Each
 * row page is then rendered once per column group by GenerateSinglePage, which adds the
 * contact/logo header, three header rows, the data rows and the totals rows with their spanned
 * caption and remarks cells. The fields captionHeight, sectionHeight and indexNumber carry state
 * between these steps.
 */
using ReportEngine.Helpers;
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
    public class AeroClubSwitzerlandReport : FlowReport
    {
        private readonly AeroClubSwitzerlandReportOptions reportOptions;
        private readonly AeroClubSwitzerlandReportData reportData;

        /// <summary>
        /// Array snapshots of the configured columns and rows. Position i in allColumns matches
        /// position i in every row's Values and in PriorTotals, and the width and totals
        /// calculations index all three with the same i.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        private readonly LogbookRowConfiguration[] allRows;

        /// <summary>
        /// Recomputed by every GenerateSinglePage call from the contact text and logo, so it only
        /// describes the page currently being built.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Set once in GeneratePages and read by AddReportTableHeader as the minimum heights of the
        /// caption and section header rows. The header measured in CalculateRowsOnPage and the
        /// headers drawn on every page therefore share the same heights.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;
        /// <summary>
        /// Compared against upper-cased field names in most checks, so it has to stay upper case.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";
        /// <summary>
        /// Running number written into the index header row. AddReportTableHeader advances it once
        /// per index cell, and GeneratePages resets it to 1 for each row page, so numbering
        /// continues across the column groups of one row page.
        /// </summary>
        private int indexNumber;

        public AeroClubSwitzerlandReport(AeroClubSwitzerlandReportOptions reportOptions,
                                         AeroClubSwitzerlandReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();
        }

        #region Generate pages

        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // Column widths come first because both header heights and row heights depend on them.
            var columnsOnPageMap = CalculateColumnsOnPage();
            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);
            // Needs captionHeight and sectionHeight already set, because it measures a header
            // built by AddReportTableHeader.
            var rowsOnPage = CalculateRowsOnPage(columnsOnPageMap);

            var result = new List<FlowPage>();
            // Toggles after every rendered page and is not reset between row pages. With 2 column
            // groups and 3 row pages, the six pages get IsOddPage false, true, false, true, false,
            // true.
            var oddSheet = false;
            foreach (var keyValuePair in rowsOnPage)
            {
                // Despite their names, skipRows and takeRows count values in a row, not rows:
                // skipRows is the offset of the current column group into each row's Values, and
                // takeRows is that group's column count.
                var skipRows = 0; var takeRows = 0;
                indexNumber = 1;
                var pages = new List<FlowPage>();
                foreach (var columns in columnsOnPageMap)
                {
                    var pageDescriptor = new LogbookViewPageDescriptor
                    {
                        PageNumber = keyValuePair.Key,
                    };
                    takeRows = columns.Value.Count();
                    pageDescriptor.Columns = columns.Value.ToArray();
                    // The projection is lazy and reads skipRows and takeRows when it is
                    // enumerated, so it yields this group's slice only while those variables keep
                    // their current values. GenerateSinglePage materializes the rows before
                    // skipRows advances. Example: groups of 9 and 6 columns take values 0–8 and
                    // then 9–14.
                    pageDescriptor.Rows = keyValuePair.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows)
                    });

                    // The group key becomes the page index; 0 is the leftmost group, the only one
                    // that shows header content and totals captions.
                    pageDescriptor.PageIndex = columns.Key;
                    pageDescriptor.IsOddPage = oddSheet;

                    var page = GenerateSinglePage(pageDescriptor);
                    pages.Add(page);
                    skipRows += takeRows;
                    oddSheet = !oddSheet;
                }
                result.AddRange(pages);
            }

            return result;
        }

        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var page = new FlowPage
            {
                PageDescriptor = pageDescriptor
            };

            string headerContact;
            // Picks the header text and its measured height: a single-line name, multiline contact
            // info from setup, or nothing.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    headerContact = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
                    headerContact = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    headerContact = string.Empty;
                    break;
            }

            // With a logo, the header is as tall as the taller of text and logo, plus the bottom
            // margin below it.
            if (IsLogoAvailable())
            {
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            // With no contact text and no logo the height stays 0 and the page gets no header at
            // all.
            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();
                // Only the leftmost column group draws the contact and logo.
                if (pageDescriptor.PageIndex == 0)
                {
                    var margin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage        );
                    header.TopMargin = margin.Top.DtpPoints;
                    var image = GetLogoImage();
                    if (image == null)
                    {
                        // Without a logo image the contact is plain formatted text; the font is
                        // set on its first paragraph's first block.
                        var text = new PdfFormattedContent(headerContact);
                        ((PdfFormattedTextBlock)((PdfFormattedParagraph)text.Paragraphs.First()).Blocks.First()).Font = regularFont;
                        var content = new PdfFlowTextContent(text)
                        {
                            OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin)
                        };
                        header.Content.Add(content);
                    }
                    else
                    {
                        // With a logo, a two-column table puts the image on the left and the
                        // multiline contact right-aligned in the second cell.
                        var headerTable = new PdfFlowTableContent(2)
                        {
                            OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin),
                        };
                        
                        var headerRow = headerTable.Rows.AddRowWithCells(image, headerContact);
                        ((PdfFlowTableImageCell)headerRow.Cells[0]).ImageHeight = logoHeight;
                        ((PdfFlowTableStringCell)headerRow.Cells[1]).Multiline = true;
                        ((PdfFlowTableStringCell)headerRow.Cells[1]).Font = regularFont;
                        headerRow.Cells[1].HorizontalAlign = PdfGraphicAlign.Far;
                        header.Content.Add(headerTable);
                    }
                }
                else
                {
                    // Other column groups get an empty header whose top margin also covers
                    // pageHeaderHeight, so their tables start at the same height as the leftmost
                    // page's table.
                    var margin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
                }
                page.Header = header;
            }

            var columns = pageDescriptor.Columns.ToArray();
            var reportTable = CreateReportTable(columns.Count());
            AddReportTableHeader(reportTable, columns);

            // Columns get absolute widths taken from the measured RenderColumn widths, matching
            // the widths used when rows were measured.
            for (int i = 0; i < reportTable.Columns.Count(); i++)
            {
                var tableColumns = reportTable.Columns[i];
                tableColumns.VerticalAlign = PdfGraphicAlign.Center;
                tableColumns.HorizontalAlign = PdfGraphicAlign.Center;
                tableColumns.Width = columns.ElementAt(i).Width;
                tableColumns.WidthIsRelativeToTable = false;
            }

            // GetColumnIndex returns -1 when the date column is not in this group, which turns off
            // the year lookup below.
            var flightDateIndex = GetColumnIndex(columns, "FLIGHTDATE");
            DateTime? firstFlytYearDate = null;

            foreach (var row in pageDescriptor.Rows.ToArray())
            {
                // Keeps converting rows until one yields a non-null date. Data rows come before
                // the totals rows, so the year normally comes from the first flight on the page.
                if (flightDateIndex >= 0 && firstFlytYearDate == null)
                {
                    firstFlytYearDate = ObjectConverter.Convert<DateTime?>(row.Values.ElementAt(flightDateIndex));
                }

                var formattedCells = GetFormattedCells(row.Values, columns);

                var skipZeroCount = 0;
                // On the leftmost group, totals rows start with a caption cell spanning every
                // leading column that has no totals. With 7 such columns, skipZeroCount is 7 and 6
                // formatted cells are dropped, so the remaining first cell can span all 7. When
                // skipZeroCount is 0, Skip(-1) drops nothing.
                if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    skipZeroCount = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    formattedCells = formattedCells.Skip(skipZeroCount - 1).ToArray();
                }

                // The remarks cell of the first totals row spans the two totals rows below it, so
                // those rows leave out their own remarks cell.
                var remarksCellIndex = -1;
                if (row.Type == RowType.TotalsPriorThisPage || row.Type == RowType.TotalsIncludingThisPage)
                {
                    // Shifts the remarks column index left by the cells dropped above. If the
                    // remarks column is not in this group, the result is negative and no cell is
                    // removed.
                    remarksCellIndex = GetColumnIndex(columns, remarksFieldName) - Math.Max(skipZeroCount - 1, 0);
                    formattedCells = formattedCells.Where((c, k) => k != remarksCellIndex).ToArray();
                }

                var tableRow = reportTable.Rows.AddRowWithCells(formattedCells);
                // Data rows get the height measured in CalculateRowsOnPage, and totals rows get
                // the sample row height reserved there.
                tableRow.MinHeight = row.Height;
                for (int i = 0; i < tableRow.Cells.Count; i++)
                {
                    var cell = tableRow.Cells[i];
                    var tableCell = (PdfFlowTableStringCell)cell;
                    var fieldConfiguration = columns[i].Configuration;

                    // Remarks text reads left-aligned, while every other column stays centered.
                    if(fieldConfiguration.FieldName.ToUpperInvariant() == remarksFieldName)
                    {
                        cell.HorizontalAlign = PdfGraphicAlign.Near;
                    }

                    // When flight signatures are shown and this flight has one, the remarks cell
                    // becomes a composite cell holding the signature and the remarks text.
                    if (fieldConfiguration.FieldName == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        var signature = reportData.SignaturesContainer[row.FlightId];
                        var compositeCell = GetSignatureRemarksCell(
                            reportOptions.FlightSignatureSize, 
                            reportOptions.CellInnerMargin, 
                            signature,
                            tableCell.Content);
                        tableRow.Cells[i] = compositeCell;
                    }

                    if (IsTotalsRow(row.Type))
                    {
                        // Maps the cell index back to a column index by adding the cells dropped
                        // before the caption and one more after the removed remarks cell. Example:
                        // with skipZeroCount 7, cell 0 maps to column 6 and cell 1 to column 7.
                        var j = (skipZeroCount == 0 ? i : i + skipZeroCount - 1) + (remarksCellIndex >= 0 && i >= remarksCellIndex ? 1 : 0);
                        var column = columns[j];
                        // Each totals cell gets its own black border of the configured width.
                        cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));
                        // The first cell of a leftmost totals row, when its column has no totals,
                        // becomes the bold left-aligned caption spanning the leading columns.
                        if (pageDescriptor.PageIndex == 0 && i == 0 && !column.Configuration.HasTotals)
                        {
                            cell.ColSpan = (uint)skipZeroCount;
                            tableCell.Content = GetTotalsCaption(row.Type);
                            tableCell.HorizontalAlign = PdfGraphicAlign.Near;
                            tableCell.Font = boldFont;
                        }

                        // In the first totals row, the remarks cell spans all three totals rows
                        // and optionally holds the pilot signature block; this is why the next two
                        // rows drop their remarks cell.
                        if (column.Configuration.FieldName.ToUpperInvariant() == remarksFieldName && row.Type == RowType.TotalsThisPage)
                        {
                            var totalsCells = new PdfFlowTableCompositeCell
                            {
                                RowSpan = 3,
                                VerticalAlign = PdfGraphicAlign.Near
                            }; 
                            if (reportOptions.PilotsSignature)
                            {
                                totalsCells.Content.Add(this.GetPilotSignatureContent());
                            }

                            tableRow.Cells[i] = totalsCells;
                        }
                    }
                }
            }

            // Header row 1 is the section row, where columns without a section carry their caption
            // spanning two rows. The date caption there shows the year of the page's first flight.
            if (firstFlytYearDate.HasValue)
            {
                ((PdfFlowTableStringCell)((PdfFlowTableRow)reportTable.HeaderRows[1]).Cells[flightDateIndex]).Content = $"Date\n{firstFlytYearDate.Value.Year}\n\ndd|mm";
            }
            page.Content.Add(reportTable);

            return page;
        }

        private (double, double) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // Inner header margins are removed from the width available for wrapping and added
            // back to the height.
            var verticalMargin = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var horizontalMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;
            // Three border widths are added to each measured header height.
            var border = reportOptions.BorderWidth.DtpPoints * 3;
            double maxCaptionHeaderHeight = 0;
            // Measured over the columns of every group, so all pages share one caption row height
            // that fits the tallest wrapped caption.
            foreach (var c in columnsOnPageMap.SelectMany((c) => c.Value))
            {
                var fieldConfiguration = c.Configuration;
                var width = c.Width - horizontalMargin;
                var height = PdfTextEngine.GetStringHeight(fieldConfiguration.Caption, regularFont, width);
                if (maxCaptionHeaderHeight < height)
                {
                    maxCaptionHeaderHeight = height;
                }
            }
            maxCaptionHeaderHeight += verticalMargin + border;

            double maxSectionHeaderHeight = 0;
            // Section widths are summed per group, so a section split across two groups is
            // measured only with the columns it has on each page.
            foreach (var columnsEnumerator in columnsOnPageMap)
            {
                var keyValue = new Dictionary<string, double>();
                foreach (var column in columnsEnumerator.Value)
                {
                    var section = column.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (keyValue.ContainsKey(section))
                        {
                            keyValue[section] += column.Width;
                        }
                        else
                        {
                            keyValue.Add(section, column.Width);
                        }
                    }
                }
            
                foreach (var columnSection in keyValue)
                {
                    var width = columnSection.Value - horizontalMargin;
                    var height = PdfTextEngine.GetStringHeight(columnSection.Key, regularFont, width);
                    if (maxSectionHeaderHeight < height)
                    {
                        maxSectionHeaderHeight = height;
                    }
                }
            }
            // The tallest section label over all groups plus margins and borders becomes the
            // shared section row height.
            maxSectionHeaderHeight += verticalMargin + border;

            return (maxCaptionHeaderHeight, maxSectionHeaderHeight);
        }

        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // Minimum column width of twice the font size; with FontSize 8 that is 16 points.
            var spliter = reportOptions.FontSize * 2;

            var columns = new List<RenderColumn>();
            for (int i = 0; i < allColumns.Length; i++)
            {
                var column = allColumns[i];
                // Starts from the width of the caption's longest word in bold, so no word of a
                // caption must be broken.
                double maxWidth = GetTextMaxWidth(column.Caption);
                // Totals start from the prior totals so the width also fits the largest cumulative
                // total this column can show.
                double totals = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0;
                foreach (var row in allRows)
                {
                    var values = row.Values.ToArray();
                    var currentWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(values[i], column), regularFont).Width;
                    if (maxWidth < currentWidth)
                    {
                        maxWidth = currentWidth;
                    }

                    // This floor is applied inside the row loop, so with no rows a column keeps
                    // only its caption and total width.
                    if (maxWidth < spliter)
                    {
                        maxWidth = spliter;
                    }

                    if (column.HasTotals)
                    {
                        totals += Convert.ToDouble(values[i]); ;
                    }
                }

                // Widens the column if the formatted grand total is wider than every single value.
                if (totals != 0)
                {
                    var width = PdfTextEngine.MeasureString(GetFormattedCellContent(totals, column), regularFont).Width;
                    if (maxWidth < width)
                    {
                        maxWidth = width;
                    }
                }

                // Adds inner margin + padding
                var cellInnerRightMargin = reportOptions.CellInnerMargin.Right.DtpPoints;
                var cellInnerLeftMargin = reportOptions.CellInnerMargin.Left.DtpPoints;
                var headerColumnInnerRightMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints;
                var headerColumnInnerLeftMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints;
                // Adds the larger of the cell and header horizontal inner margins, so both data
                // and header text fit.
                maxWidth = maxWidth + Math.Max(cellInnerRightMargin + cellInnerLeftMargin, headerColumnInnerRightMargin + headerColumnInnerLeftMargin);


                // Uses a fixed width for the remarks field
                if (column.FieldName.ToUpperInvariant() == remarksFieldName)
                {
                    // The remarks column always gets 250 points, whatever its content.
                    maxWidth = 250;
                }

                columns.Add(new RenderColumn
                {
                    Width = maxWidth,
                    Configuration = column
                });
            }

            // Sums the widths of all columns in each named section.
            var uniqueSection = new Dictionary<string, double>();
            foreach (var column in columns)
            {
                var section = column.Configuration.Section;
                if (!string.IsNullOrWhiteSpace(section))
                {
                    if (uniqueSection.ContainsKey(section))
                    {
                        uniqueSection[section] += column.Width;
                    }
                    else
                    {
                        uniqueSection.Add(section, column.Width);
                    }
                }
            }

            foreach (var column in columns)
            {
                var configuration = column.Configuration;
                var sectionWidth = GetTextMaxWidth(configuration.Section);
                var section = configuration.Section;
                // When a section label's longest word is wider than its columns together, the gap
                // is spread evenly. Example: label 120, columns 60 and 40, so each gets 10 more.
                if (!string.IsNullOrWhiteSpace(section) && sectionWidth > uniqueSection[section])
                {                    
                    var columnsSectionEquals = columns.Where(c => c.Configuration.Section.ToUpperInvariant() == configuration.Section.ToUpperInvariant());
                    var diff = (sectionWidth - uniqueSection[section]) / columnsSectionEquals.Count();
                    foreach (var c in columnsSectionEquals)
                    {
                        c.Width = c.Width + diff;
                    }
                    // Records the new section width so later columns of the same section do not
                    // widen it again.
                    uniqueSection[section] = sectionWidth;
                }
            }

            var columnsOnPage = new List<RenderColumn>();
            var map = new Dictionary<int, IEnumerable<RenderColumn>>();

            // Columns are packed greedily into groups from left to right, each group no wider than
            // the available page width.
            var currentPage = 0; var tempWidth = 0.0; var availableWidth = GetAvailableWidth();
            for (int i = 0; i < columns.Count; i++)
            {
                var column = columns[i];
                tempWidth += column.Width;
                // Strict comparison: a column is added only while the running width stays below
                // the available width. Example: with 500 available and widths 200, 200, 150, the
                // third column starts group 1. A single column as wide as the page still gets a
                // group of its own.
                if (tempWidth < availableWidth)
                {
                    columnsOnPage.Add(column);
                }
                else
                {
                    map[currentPage] = columnsOnPage;

                    columnsOnPage = new List<RenderColumn>
                    {
                        column
                    };
                    tempWidth = column.Width;
                    currentPage++;
                }
            }

            // Stores the last, still open group.
            map[currentPage] = (IEnumerable<RenderColumn>)columnsOnPage.ToArray();
            return map;
        }

        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var dataRowsOnPage = new List<RenderRow>();

            var rowsOnPage = new Dictionary<int, List<RenderRow>>();
            var key = 0;
            var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();
            // A scratch table with every column's header is built only to measure the header
            // height to subtract from the page.
            var reportTable = CreateReportTable(allColumns.Count());
            AddReportTableHeader(reportTable, columns);
            var availableHeight = GetAvailableHeight();

            var headerHeight = reportTable.GetContentHeight(int.MaxValue);

            availableHeight -= headerHeight;

            reportTable = CreateReportTable(allColumns.Count());
            var tableFirstRow = reportTable.Rows;
            
            // A sample row of one- and two-digit strings gives the height of a single-line row.
            var cells = new string[allColumns.Count()];
            for (int i = 0; i < allColumns.Count(); i++)
            {
                cells[i] = i.ToString();
            }
            tableFirstRow.AddRowWithCells(cells);
            var firstRowHeight = reportTable.GetContentHeight(int.MaxValue);
            // Four sample row heights are reserved: room for the three totals rows added to every
            // page plus one more row.
            availableHeight -= (firstRowHeight + firstRowHeight + firstRowHeight + firstRowHeight);
            reportTable = CreateReportTable(allColumns.Count());
            SetColumnsWidth(reportTable, columns);
            // Baseline height of the empty scratch table with the real column widths.
            var previousTotalHeight = reportTable.GetContentHeight(int.MaxValue, true);
            DateTime? year = null;

            var flightDateIndex = GetColumnIndex(columns, "FLIGHTDATE");

            for (int i = 0; i < allRows.Count(); i++)
            {
                var row = allRows[i];
                AddRowWithCells(reportTable, row, columns);

                var totalHeight = reportTable.GetContentHeight(int.MaxValue, true);
                // A row's height is how much it grows the scratch table, capped at the page's
                // available height.
                var h = Math.Min(totalHeight - previousTotalHeight, availableHeight);
                previousTotalHeight = totalHeight;

                // Despite its name, createNewPage is true when the row still fits and the current
                // page continues. It is false when a new page must begin.
                var createNewPage = totalHeight < availableHeight;
                // Compares each row's date with the previous row's date. With EveryMonth or
                // EveryYear, a change of month or year forces a new page even if the row fits.
                if (flightDateIndex >= 0 && year.HasValue)
                {
                    var flightDate = ObjectConverter.Convert<DateTime>(row.Values[flightDateIndex]);
                    var startNewPage = reportOptions.StartNewPage;
                    switch (startNewPage)
                    {
                        case StartNewPage.EveryMonth:
                            if (flightDate.Year != year.Value.Year || flightDate.Month != year.Value.Month)
                            {
                                createNewPage = false;
                            }
                            break;
                        case StartNewPage.EveryYear:
                            if (flightDate.Year != year.Value.Year)
                            {
                                createNewPage = false;
                            }
                            break;
                    }
                }

                var renderRow = new RenderRow
                {
                    Height = h,
                    Type = RowType.Data,
                    FlightId = row.FlightId,
                    DutyPeriodId = row.DutyPeriodId,
                    Values = row.Values
                };

                if (createNewPage)
                {
                    dataRowsOnPage.Add(renderRow);
                }
                else
                {
                    // Closes the current page and starts a new one with this row. The scratch
                    // table is rebuilt with only this row so the next measurement starts from it.
                    rowsOnPage[key] = dataRowsOnPage;
                    dataRowsOnPage = new List<RenderRow>
                    {
                        renderRow
                    };

                    key++;
                    reportTable = CreateReportTable(allColumns.Count());
                    SetColumnsWidth(reportTable, columns);
                    AddRowWithCells(reportTable, row, columns);
                    previousTotalHeight = reportTable.GetContentHeight(int.MaxValue, true);
                }

                // Holds the current row's date for the next row's comparison.
                if (flightDateIndex >= 0)
                {
                    year = ObjectConverter.Convert<DateTime?>(row.Values[flightDateIndex]);
                }
            }

            // Stores the last page; with no rows at all this is an empty page, which still gets
            // totals rows below.
            rowsOnPage[key] = dataRowsOnPage;

            // priorTotals is the running total before the current page. grandTotals accumulates
            // from the prior totals across pages in the order pages were created.
            var priorTotals = reportData.PriorTotals.ToArray();
            var totals = new object[allColumns.Count()];
            var grandTotals = reportData.PriorTotals.ToArray();

            foreach (var keyValue in rowsOnPage)
            {
                // Page totals start from nulls, so columns of a type not summed below stay null
                // and print as empty cells.
                totals = new object[allColumns.Count()];
                foreach (var row in keyValue.Value)
                {
                    for (int i = 0; i < row.Values.Count(); i++)
                    {
                        var column = allColumns.ElementAt(i);
                        switch (column.FieldType)
                        {
                            // Counts are summed except the flight number, and FLIGHTDISTANCE is
                            // summed as a double, other distances as integers. Flight times and
                            // money are summed as doubles.
                            case "POSINTEGER":
                                if (column.FieldName == "FLIGHTNUMBER")
                                {
                                    break;
                                }

                                totals[i] = this.CalculateTotal(totals[i], Convert.ToDouble(row.Values.ElementAt(i)));
                                grandTotals[i] = this.CalculateTotal(grandTotals[i], Convert.ToInt32(row.Values.ElementAt(i)));
                                break;
                            case "DISTANCE":
                                if (column.FieldName == "FLIGHTDISTANCE")
                                {
                                    totals[i] = this.CalculateTotal(totals[i], Convert.ToDouble(row.Values.ElementAt(i)));
                                    grandTotals[i] = this.CalculateTotal(grandTotals[i], Convert.ToDouble(row.Values.ElementAt(i)));
                                    break;
                                }

                                totals[i] = this.CalculateTotal(totals[i], Convert.ToInt32(row.Values.ElementAt(i)));
                                grandTotals[i] = this.CalculateTotal(grandTotals[i], Convert.ToInt32(row.Values.ElementAt(i)));
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                totals[i] = this.CalculateTotal(totals[i], Convert.ToDouble(row.Values.ElementAt(i)));
                                grandTotals[i] = this.CalculateTotal(grandTotals[i], Convert.ToDouble(row.Values.ElementAt(i))); break;
                        }
                    }
                }

                // Three totals rows use the sample row height, matching the space reserved per
                // page.
                keyValue.Value.Add(new RenderRow
                {
                    Height = firstRowHeight,
                    Type = RowType.TotalsThisPage,
                    Values = totals.ToArray()
                });

                keyValue.Value.Add(new RenderRow
                {
                    Height = firstRowHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = priorTotals.ToArray()
                });

                keyValue.Value.Add(new RenderRow
                {
                    Height = firstRowHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = grandTotals.ToArray()
                });

                // Example: prior 10 h, page 0 sums 3 h and shows 3, 10 and 13; page 1 then sums 2
                // h and shows 2, 13 and 15.
                priorTotals = grandTotals.ToArray();
            }
            
            return rowsOnPage;
        }

        #endregion

        #region Pages layout

        private PdfFlowContent GetPilotSignatureContent()
        {
            // Without a signature image path the block is only the two caption lines.
            var blankSignature = string.IsNullOrWhiteSpace(reportOptions.SignaturePath);

            // Two caption lines; the second has 1.5 times the font size of spacing above it,
            // leaving room to sign.
            var formattedContent = new PdfFormattedContent
            {
                Paragraphs =
                {
                    new PdfFormattedParagraph
                    {
                        LeftIndentation = 4,
                        HorizontalAlign = PdfStringHorizontalAlign.Left,
                        Blocks = { new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption1, regularFont) }
                    },
                    new PdfFormattedParagraph
                    {
                        LeftIndentation = 4,
                        HorizontalAlign = PdfStringHorizontalAlign.Left,
                        Blocks = { new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption2, regularFont) },
                        SpacingBefore = reportOptions.FontSize * 1.5                        
                    }
                }
            };

            if (blankSignature)
            {
                return new PdfFlowTextContent(formattedContent)
                {
                    InnerMargins = new PdfFlowContentMargins(4)
                };
            }

            // With an image, the captions take the first column and the signature image the
            // second, fixed to the configured signature width.
            var table = new PdfFlowTableContent(2);
            table.Columns[0].Width = 0;
            table.Columns[0].WidthIsRelativeToTable = true;
            table.Columns[1].Width = reportOptions.SignatureSize.Width.DtpPoints;
            table.Columns[1].WidthIsRelativeToTable = false;
            var tableRow = table.Rows.Add();

            var innerCompositeCell = new PdfFlowTableCompositeCell();
            innerCompositeCell.Content.Add(new PdfFlowTextContent(formattedContent));
            innerCompositeCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
            tableRow.Cells.Add(innerCompositeCell);

            // Measured before the image is added, so the image height is limited by the caption
            // text height as well as by the configured signature height.
            var contentHeight = table.GetContentHeight(int.MaxValue);
            var imageCell = new PdfFlowTableImageCell(this.GetSignatureImage(reportOptions.SignaturePath))
            {
                ImageHeight = Math.Min(contentHeight, reportOptions.SignatureSize.Height.DtpPoints),
                ImageWidth = reportOptions.SignatureSize.Width.DtpPoints,
                InnerMargins = new PdfFlowContentMargins(2),
                HorizontalAlign = PdfGraphicAlign.Near,
                VerticalAlign = PdfGraphicAlign.Far
            };
            
            tableRow.Cells.Add(imageCell);
            return table;
        }

        /// <summary>
        /// Creates a bordered table whose default cells use the regular font and cell inner
        /// margins, and wrap only at word breaks.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var reportTable = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints,
            };

            var defaultCell = reportTable.DefaultCell as PdfFlowTableStringCell;
            defaultCell.Font = regularFont;
            defaultCell.InnerMargins = MarginExtensions.ToFlowContentMargins(reportOptions.CellInnerMargin);
            defaultCell.Multiline = true;
            defaultCell.ForceLongWordsWrap = false;
            return reportTable;
        }

        /// <summary>
        /// Builds three header rows: index numbers, sections and captions. Index numbers continue
        /// from indexNumber. With the default fields: Date is 1, Departure (Place, Time) is 2
        /// spanning two columns, Arrival 3, Aircraft 4, and so on up to Remarks at 10.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            var indexRow = table.HeaderRows.Add();
            var sectionRow = table.HeaderRows.Add();
            var captionRow = table.HeaderRows.Add();

            PdfFlowTableStringCell indexCell = null;
            PdfFlowTableStringCell sectionCell = null;
            string section = null;
            foreach (var column in columns)
            {
                var fieldConfiguration = column.Configuration;
                if (string.IsNullOrEmpty(fieldConfiguration.Section))
                {
                    // A column without a section puts its caption in the section row spanning two
                    // rows, so it has no cell in the caption row.
                    var inner = new PdfFlowTableStringCell(column.Configuration.Caption) { RowSpan = 2 };
                    sectionRow.Cells.Add(inner);

                    indexCell = new PdfFlowTableStringCell($"{indexNumber}");
                    indexRow.Cells.Add(indexCell);

                    ++indexNumber;
                    // Clears the open section, so the same section name after a column without a
                    // section starts a new section cell.
                    sectionCell = null;
                }
                else
                {
                    // Consecutive columns with the same section name, ignoring case, widen the
                    // open section and index cells. A different name opens new cells.
                    if (sectionCell != null)
                    {
                        if (section.ToUpperInvariant() == fieldConfiguration.Section.ToUpperInvariant())
                        {
                            // Adds span to section cell
                            sectionCell.ColSpan++;

                            // Adds span to index cell
                            indexCell.ColSpan++;
                        }
                        else
                        {
                            section = fieldConfiguration.Section;
                            sectionCell = new PdfFlowTableStringCell(column.Configuration.Section);
                            sectionRow.Cells.Add(sectionCell);
                            indexCell = new PdfFlowTableStringCell($"{indexNumber++}");
                            indexRow.Cells.Add(indexCell);
                        }
                    }
                    else
                    {
                        section = fieldConfiguration.Section;
                        sectionCell = new PdfFlowTableStringCell(column.Configuration.Section);
                        sectionRow.Cells.Add(sectionCell);
                        indexCell = new PdfFlowTableStringCell($"{indexNumber++}");
                        indexRow.Cells.Add(indexCell);
                    }

                    var innter = new PdfFlowTableStringCell(column.Configuration.Caption);
                    captionRow.Cells.Add(innter);
                }
            }


            // Only the section and caption rows get the shared minimum heights and header styling;
            // the index row keeps the table defaults.
            sectionRow.MinHeight = sectionHeight;
            captionRow.MinHeight = captionHeight;

            StyleReportTableHeaderRow(sectionRow);
            StyleReportTableHeaderRow(captionRow);
        }

        /// <summary>
        /// Styles a header row with black regular, multiline text, centered cells and the header
        /// inner margins.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var cell in headerRow.Cells)
            {
                if (cell is PdfFlowTableStringCell stringCell)
                {
                    stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                    stringCell.Font = regularFont;
                    stringCell.Multiline = true;
                    stringCell.ForceLongWordsWrap = false;
                }

                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.VerticalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = MarginExtensions.ToFlowContentMargins(reportOptions.HeaderInnerMargin);
            }
        }

        /// <summary>
        /// Builds the same cells as a rendered data row, including the signature composite cell, so
        /// heights measured in CalculateRowsOnPage match the heights drawn later.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var cells = GetFormattedCells(row.Values, columns);
            var tableRow = table.Rows.AddRowWithCells(cells);
            for (int i = 0; i < tableRow.Cells.Count; i++)
            {
                var cell = tableRow.Cells[i];
                var tableCell = cell as PdfFlowTableStringCell;

                if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var signature = reportData.SignaturesContainer[row.FlightId];
                    var compositeCell = GetSignatureRemarksCell(
                        reportOptions.FlightSignatureSize,
                        reportOptions.CellInnerMargin,
                        signature,
                        tableCell.Content);
                    tableRow.Cells[i] = compositeCell;
                }
            }
        }
        #endregion

        #region Helper

        /// <summary>
        /// Returns the bold width of the longest space-separated word, the narrowest width at which
        /// the text wraps without breaking a word.
        /// </summary>
        private double GetTextMaxWidth(string text)
        {
            var maxWord = text.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current);
            return PdfTextEngine.MeasureString(maxWord, boldFont).Width;
        }

        /// <summary>
        /// Case-insensitive lookup; returns -1 when no column has the field name.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            var column = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);
            var index = columns.ToList().IndexOf(column);
            return index;
        }

        /// <summary>
        /// Pairs values with columns by position; the number of cells follows the number of values.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            List<string> result = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++)
            {
                var rowValue = rowValues.ElementAt(i);
                var fieldConfiguration = columns.ElementAt(i).Configuration;
                var formattedCellContent = this.GetFormattedCellContent(rowValue, fieldConfiguration);
                result.Add(formattedCellContent);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Null values give an empty cell. Otherwise the field type chooses the formatter, and
        /// unknown types fall back to Convert.ToString.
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
                case "DATE":
                    var date = value == null ? null : ObjectConverter.Convert<DateTime?>(value);
                    result = DateHelper.FormatDateForDisplay(date, "dd | MM");
                    break;
                case "POSINTEGER":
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
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        result = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                        break;
                    }

                    result = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    break;
                case "TIMEOFDAY":
                    // Time-of-day values must already be strings, since the value is cast
                    // directly.
                    result = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
                    break;
                default:
                    result = Convert.ToString(value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Caption text for each of the three totals rows; any other row type gets an empty string.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "TOTAL THIS PAGE";
                case RowType.TotalsPriorThisPage:
                    return "TOTAL FROM PREVIOUS PAGE";
                case RowType.TotalsIncludingThisPage:
                    return "TOTAL TIME";
            }

            return string.Empty;
        }

        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;
        }

        /// <summary>
        /// Default column layout for this report. Columns sharing a Section name are grouped under
        /// one section header, and ETCTEXT matches the remarks field name used throughout the
        /// layout.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>
            {
                new FieldConfiguration { Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration { Section = "Departure", Caption = "Place", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "Departure", Caption = "Time", FieldName = "DEPARTURETIME", FieldType = "TIMEOFDAY" },
                new FieldConfiguration { Section = "Arrival", Caption = "Place", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "Arrival", Caption = "Time", FieldName = "ARRIVALTIME", FieldType = "TIMEOFDAY" },
                new FieldConfiguration { Section = "Aircraft", Caption = "Registration", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration { Section = "Aircraft", Caption = "Make, Model, Variant", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration { Section = "Pilot function time", Caption = "Single/PIC", FieldName = "PICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Pilot function time", Caption = "Dual", FieldName = "DUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Caption = "Total time of flight", FieldName = "DURATION", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Landings", Caption = "Day", FieldName = "DAYLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "Landings", Caption = "Night", FieldName = "NIGHTLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "Operational Condition Time", Caption = "Night", FieldName = "NIGHTTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Caption = "PIC/Flight Instructor", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
                new FieldConfiguration { Caption = "Remarks and endorsements", FieldName = "ETCTEXT", FieldType = "ETCTEXT" }
            };
        }
        #endregion
    }
}
