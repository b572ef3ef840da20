/*
 * Turns logbook rows into a paginated PDF table. The columns are split across side-by-side sheets
 * that each fit the printable width, and the rows are split across pages that each fit the
 * printable height. The constructor adds blank serial-number columns. GeneratePages then runs the
 * layout in a fixed order: column slices by measured widths, minimum header row heights, row
 * pagination with four totals rows appended to each page, and finally one rendered page per pair
 * of row page and column slice. The header heights and the carried-forward minute totals are held
 * in fields between those steps, so each step depends on the one before it.
 */
namespace ReportEngine
{
    using ReportEngine.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Vici.Core;
    using Xfinium.Pdf;
    using Xfinium.Pdf.FlowDocument;
    using Xfinium.Pdf.Graphics;
    using Xfinium.Pdf.Graphics.FormattedContent;
    using Xfinium.Pdf.Graphics.Text;

    /// <summary>
    /// Flow report whose columns come from the report data plus two inserted serial columns. Every
    /// row page is rendered once for each column slice. The serial number is shown at the left edge
    /// and again at the start of the slice that holds the flight-time columns.
    /// </summary>
    public class IndiaDGCAReport : FlowReport
    {
        /// <summary>
        /// Once the constructor has run, this is the position of the inserted SLNO2 column in
        /// allColumns and in every row's value list. int.MinValue means the data has no flight-time
        /// column, so no second serial column exists. Other methods use it to skip that column when
        /// reading PriorTotals and to write the second serial number.
        /// </summary>
        private int firstFlightTimeIndex = int.MinValue;

        private readonly IndiaDGCAReportOptions reportOptions;
        private readonly IndiaDGCAReportData reportData;
        /// <summary>
        /// Report columns in display order, with SLNO at 0 and, when present, SLNO2 right before
        /// the first flight-time column. Positions here match positions in each row's Values list.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// Rows taken from the report data; the constructor inserts blank placeholders into their
        /// value lists so they line up with allColumns.
        /// </summary>
        private readonly LogbookRowConfiguration[] allRows;
        /// <summary>
        /// Compared with upper-cased field names when sizing, aligning and totalling the remarks
        /// column.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";

        /// <summary>
        /// Recomputed for every rendered page from the contact text and logo. The slices after the
        /// first use it to push their empty header down by the same amount.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Minimum heights for the caption and section header rows, filled by GeneratePages before
        /// any header is built. AddReportTableHeader reads them, so a header built before that step
        /// would get zero minimums.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;

        // count of first page fields, used to span the totals caption and the pilot signature cells
        private int firstPageFieldsCount;

        // minutes of flighttime for multi/single engined, instructor time etc fields which should be carried forward to the next page
        private Dictionary<int, double> carriedForwardTotals;

        // names of FlightTime fields (Dsedualtime, DSEPICTIME, ...)
        private static HashSet<string> flightTimeFieldNames;

        // names of From,To,Departure,Arrival fields
        private static HashSet<string> routeFieldNames;

        // names of fields to be displayed in the first page
        private static HashSet<string> firstPageFieldNames;

        /// <summary>
        /// Builds the column and row arrays with two serial columns added. SLNO is inserted at 0
        /// first, so the flight-time search runs over shifted indexes. SLNO2 then lands at the
        /// first flight-time column's shifted position, pushing that column one to the right.
        /// Example with the fields from GetReportFields: FLIGHTDATE moves to 1, DSEDUALTIME is
        /// found at 11, SLNO2 takes 11 and DSEDUALTIME moves to 12.
        /// </summary>
        public IndiaDGCAReport(IndiaDGCAReportOptions reportOptions, IndiaDGCAReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            this.carriedForwardTotals = new Dictionary<int, double>();
            // Copied into a new list so the serial columns can be inserted without changing the
            // reportData.Columns sequence.
            List<FieldConfiguration> allColumnsList = reportData.Columns.ToList();
            allColumnsList.Insert(0, new FieldConfiguration { Caption = "Sl.\nNo.", FieldName = "SLNO" });
            // insert a second serial number column right before the first flight time column
            for (int i = 0; i < allColumnsList.Count; i++)
            {
                // Matching is case-sensitive against the upper-case names; the first match wins
                // and the loop stops.
                if (FlightTimeFieldNames.Contains(allColumnsList[i].FieldName))
                {
                    this.firstFlightTimeIndex = i;
                    break;
                }
            }

            if (this.firstFlightTimeIndex != int.MinValue)
            {
                allColumnsList.Insert(this.firstFlightTimeIndex, new FieldConfiguration { Caption = "Sl.\nNo.", FieldName = "SLNO2" });
            }

            this.allColumns = allColumnsList.ToArray();
            this.allRows = reportData.Rows.ToArray();
            // Each row gets empty strings at the same two positions, in the same order as the
            // column inserts, so value i still belongs to column i. The serial numbers themselves
            // are written later by CalculateRowsOnPage.
            foreach (LogbookRowConfiguration row in this.allRows)
            {
                row.Values.Insert(0, string.Empty);
                if (this.firstFlightTimeIndex != int.MinValue)
                {
                    row.Values.Insert(this.firstFlightTimeIndex, string.Empty);
                }
            }

            // Counts only columns actually present, SLNO included. With the default fields this is
            // 11, which the first slice's totals rows split into a 6-column caption cell and a
            // 5-column signature cell.
            this.firstPageFieldsCount = this.allColumns.Where(c => FirstPageFieldNames.Contains(c.FieldName)).Count();
        }

        /// <summary>
        /// Reduces the base height by one caption block. The first column is always the inserted
        /// SLNO, whose two-line caption is measured in the bold font and padded by the header's top
        /// and bottom inner margins.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            double availableHeight = base.GetAvailableHeight();
            Margin captionMargin = this.reportOptions.HeaderInnerMargin;
            double deductHeight = PdfTextEngine.MeasureString(this.allColumns.First().Caption, this.boldFont).Height + captionMargin.Top.DtpPoints + captionMargin.Bottom.DtpPoints;

            return availableHeight - deductHeight;
        }

        /// <summary>
        /// Runs layout and rendering in order. Rows are paginated against the full column set, so
        /// every slice of a row page shows the same rows. For row page P and slice S, the
        /// descriptor gets PageNumber P and PageIndex S, and each row gets takeRows values starting
        /// at position skipRows. Example: slices of 11 and 15 columns read values 0 to 10 and 11 to
        /// 25.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // this is the layout engine. First phase is horizontal : fill the columns
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = CalculateColumnsOnPage();

            // second phase is vertical (slide over columns and fit the rows, top to bottom)
            (this.captionHeight, this.sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);
            // Must follow the header height step: row pagination builds a measuring header through
            // AddReportTableHeader, which reads captionHeight and sectionHeight.
            Dictionary<int, List<RenderRow>> rowsOnPage = CalculateRowsOnPage(columnsOnPageMap);

            var generatedPages = new List<FlowPage>();

            // Starts false and flips after every emitted page, across slices and row pages alike,
            // so margins alternate page by page in output order.
            bool oddPage = false;

            foreach (var pagerow in rowsOnPage)
            {
                // Despite their names, these count columns. skipRows is the number of values
                // already used by earlier slices of this row page, and takeRows is the size of the
                // current slice.
                int skipRows = 0;
                int takeRows = 0;
                var generatedRows = new List<FlowPage>();
                foreach (var pagecol in columnsOnPageMap)
                {
                    LogbookViewPageDescriptor page = new LogbookViewPageDescriptor { PageNumber = pagerow.Key };

                    takeRows = pagecol.Value.Count();

                    page.Columns = pagecol.Value.ToArray();
                    // The Select is lazy, and its lambda reads skipRows and takeRows only when
                    // enumerated. GenerateSinglePage enumerates the rows before skipRows is
                    // advanced below, which keeps each slice bound to its own values.
                    page.Rows = pagerow.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows),
                    });
                    page.PageIndex = pagecol.Key;

                    page.IsOddPage = oddPage;
                    FlowPage generatedPage = GenerateSinglePage(page);
                    generatedRows.Add(generatedPage);
                    skipRows += takeRows;
                    oddPage = !oddPage;
                }

                generatedPages.AddRange(generatedRows);
            }

            return generatedPages;
        }

        /// <summary>
        /// Renders one slice of one row page: an optional header, the four header rows, the data
        /// rows, and the four totals rows with their merged caption, signature and carried-forward
        /// cells. Totals layout depends on PageIndex. The caption and pilot signature cells appear
        /// only on the first slice, while the carried-forward cell appears on whichever slice holds
        /// the remarks column.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            FlowPage flowPage = new FlowPage { PageDescriptor = pageDescriptor };

            string headerContactText;
            // Picks the header text and its measured height. Any other contact setting gives
            // height 0, which without a logo leaves the page with no header at all.
            switch (this.reportOptions.Contact)
            {
                case Contact.Name:
                    this.pageHeaderHeight = PdfTextEngine.MeasureString(this.reportData.ContactName, this.regularFont).Height;
                    headerContactText = this.reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    this.pageHeaderHeight = this.reportData.ContactInfo.MeasureMultiline(this.regularFont, 0).Height;
                    headerContactText = this.reportData.ContactInfo;
                    break;
                default:
                    this.pageHeaderHeight = 0;
                    headerContactText = string.Empty;
                    break;
            }

            if (IsLogoAvailable())
            {
                // With a logo, the header is as tall as the taller of text and logo, plus the
                // bottom margin that separates it from the table.
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            if (this.pageHeaderHeight != 0)
            {
                PdfFlowDocumentHeader pageHeader = new PdfFlowDocumentHeader();
                // Only the first slice of each row page draws the contact text and logo.
                if (pageDescriptor.PageIndex == 0)
                {
                    Margin pageMargin = this.reportOptions.GetPageMargin(flowPage.PageDescriptor.IsOddPage);
                    pageHeader.TopMargin = pageMargin.Top.DtpPoints;

                    PdfImage image = GetLogoImage();
                    // Without an image the text goes in alone. With one, a two-column table puts
                    // the logo on the left and the multiline text right-aligned beside it.
                    if (image == null)
                    {
                        PdfFormattedContent headerContent = new PdfFormattedContent(headerContactText);
                        (headerContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = this.regularFont;
                        PdfFlowTextContent headerTextFlowContent = new PdfFlowTextContent(headerContent);
                        headerTextFlowContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        pageHeader.Content.Add(headerTextFlowContent);
                    }
                    else
                    {
                        PdfFlowTableContent headerTable = new PdfFlowTableContent(2);
                        headerTable.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

                        PdfFlowTableRow headerRow = headerTable.Rows.AddRowWithCells(image, headerContactText);

                        (headerRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
                        (headerRow.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                        (headerRow.Cells[1] as PdfFlowTableStringCell).Font = this.regularFont;
                        headerRow.Cells[1].HorizontalAlign = PdfGraphicAlign.Far;
                        pageHeader.Content.Add(headerTable);
                    }
                }
                else
                {
                    // Later slices get an empty header whose top margin includes the header
                    // height, so their tables start about where the first slice's table starts.
                    Margin pageMargin = this.reportOptions.GetPageMargin(flowPage.PageDescriptor.IsOddPage);
                    pageHeader.TopMargin = pageMargin.Top.DtpPoints + pageHeaderHeight;
                }

                flowPage.Header = pageHeader;
            }

            RenderColumn[] columns = pageDescriptor.Columns.ToArray();
            PdfFlowTableContent reportTable = CreateReportTable(columns.Count());

            this.AddReportTableHeader(reportTable, columns);

            // Widths are absolute points taken from CalculateColumnsOnPage; every column is
            // centered unless a cell overrides it below.
            for (int i = 0; i < reportTable.Columns.Count(); i++)
            {
                var column = reportTable.Columns[i];
                column.VerticalAlign = PdfGraphicAlign.Center;
                column.HorizontalAlign = PdfGraphicAlign.Center;
                column.Width = columns.ElementAt(i).Width;
                column.WidthIsRelativeToTable = false;
            }

            // A negative index means this slice has no date column, and the year caption is then
            // left alone.
            int flightYearIndex = this.GetColumnIndex(columns, "FLIGHTDATE");
            DateTime? previousRowFlightYear = null;

            foreach (var row in pageDescriptor.Rows.ToArray())
            {
                // Takes the first row on the page whose date is non-null; later rows don't change
                // it.
                if (flightYearIndex >= 0 && !previousRowFlightYear.HasValue)
                {
                    previousRowFlightYear = row.Values.ElementAt(flightYearIndex)?.Convert<DateTime?>();
                }

                var rowCells = GetFormattedCells(row.Values, columns).ToArray();
                // On the first slice the totals rows keep only two cells, which are widened below
                // by ColSpan to cover the slice's columns.
                if (this.IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    rowCells = rowCells.Take(2).ToArray();
                }

                PdfFlowTableRow dataRow = reportTable.Rows.AddRowWithCells(rowCells);
                // Heights come from CalculateRowsOnPage, measured with every column, so a row has
                // the same height on every slice.
                dataRow.MinHeight = row.Height;
                // Numbers the flight-time cells of the TotalsIndex row from (1), matching the
                // labels of the fourth header row, which also restart at 1 on each slice.
                int addCounter = 1;

                for (int i = 0; i < dataRow.Cells.Count; i++)
                {
                    PdfFlowTableCell dataCell = dataRow.Cells[i];
                    FieldConfiguration fieldConfiguration = columns[i].Configuration;
                    string formattedUpperFieldName = fieldConfiguration.FieldName.ToUpperInvariant();
                    if (formattedUpperFieldName == this.remarksFieldName)
                    {
                        dataCell.HorizontalAlign = PdfGraphicAlign.Near;
                    }

                    // Swaps the remarks cell for a composite holding the flight's signature and
                    // its text. AddRowWithCells makes the same swap while measuring, so
                    // measurement and rendering use the same cell.
                    if (fieldConfiguration.FieldName == this.remarksFieldName && this.reportOptions.DisplayFlightSignature && this.reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        PdfFlowTableStringCell remarksCell = (PdfFlowTableStringCell)dataCell;
                        string signatureContent = this.reportData.SignaturesContainer[row.FlightId];
                        PdfFlowTableCompositeCell signatureRemarksCell = GetSignatureRemarksCell(this.reportOptions.FlightSignatureSize, this.reportOptions.CellInnerMargin, signatureContent, remarksCell.Content);
                        dataRow.Cells[i] = signatureRemarksCell;
                    }

                    if (this.IsTotalsRow(row.Type))
                    {
                        // Every cell of every totals row gets black borders of the configured
                        // width.
                        dataCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));
                        if (pageDescriptor.PageIndex == 0)
                        {
                            // The caption cell spans the rounded-up half of the first-page field
                            // count, and on the TotalsThisPage row the signature cell spans the
                            // rounded-down half. With 11 fields that is 6 plus 5, covering all 11
                            // columns.
                            dataRow.Cells[0].ColSpan = (uint)Math.Ceiling((double)this.firstPageFieldsCount / 2);
                            PdfFlowTableStringCell totalCell = dataRow.Cells[0] as PdfFlowTableStringCell;
                            totalCell.Content = this.GetTotalsCaption(row.Type);
                            totalCell.HorizontalAlign = PdfGraphicAlign.Near;
                            totalCell.Font = this.boldFont;

                            if (row.Type == RowType.TotalsThisPage)
                            {
                                // Spans three rows: this row plus the brought-forward and
                                // till-date rows that follow it.
                                PdfFlowTableCompositeCell pilotSignatureCompositeCell = new PdfFlowTableCompositeCell
                                {
                                    RowSpan = 3,
                                    ColSpan = (uint)Math.Floor((double)this.firstPageFieldsCount / 2),
                                    VerticalAlign = PdfGraphicAlign.Near,
                                };

                                if (this.reportOptions.PilotsSignature)
                                {
                                    pilotSignatureCompositeCell.Content.Add(this.GetPilotSignatureContent());
                                }

                                dataRow.Cells[1] = pilotSignatureCompositeCell;
                            }

                            // dataCell is whichever cell the loop is on, so on this two-cell row
                            // both cells lose these three borders.
                            if (row.Type == RowType.TotalsIndex)
                            {
                                dataCell.Borders.Left = null;
                                dataCell.Borders.Right = null;
                                dataCell.Borders.Bottom = null;
                            }
                        }

                        // On the TotalsThisPage row the remarks cell becomes a four-row cell
                        // covering all totals rows. It shows the running minute total stored for
                        // this row page; a page with no stored total shows 0.
                        if (formattedUpperFieldName == this.remarksFieldName)
                        {
                            if (row.Type == RowType.TotalsThisPage)
                            {
                                PdfFlowTableCompositeCell totalCell = new PdfFlowTableCompositeCell
                                {
                                    RowSpan = 4,
                                    VerticalAlign = PdfGraphicAlign.Near,
                                };

                                double minutes = 0;
                                if (this.carriedForwardTotals.ContainsKey(pageDescriptor.PageNumber))
                                {
                                    minutes = this.carriedForwardTotals[pageDescriptor.PageNumber];
                                }

                                totalCell.Content.Add(this.GetCarriedForwardHoursContent(minutes));
                                dataRow.Cells[i] = totalCell;
                            }
                        }

                        // The TotalsIndex row carries page totals as its values, but its
                        // flight-time cells are overwritten with the labels (1), (2) and so on.
                        if (FlightTimeFieldNames.Contains(formattedUpperFieldName))
                        {
                            if (row.Type == RowType.TotalsIndex)
                            {
                                (dataCell as PdfFlowTableStringCell).Content = $"({addCounter++})";
                            }
                        }
                    }
                }
            }

            // Writes the year of the first dated row into the first header row at the date
            // column's position. With the default fields that is the Year section cell, because
            // SLNO before it also takes exactly one cell.
            if (previousRowFlightYear.HasValue)
            {
                (reportTable.HeaderRows[0].Cells[flightYearIndex] as PdfFlowTableStringCell).Content = $"Year\n\n{previousRowFlightYear.Value.Year}";
            }

            flowPage.Content.Add(reportTable);
            return flowPage;
        }

        /// <summary>
        /// Gives the first-slice caption for each totals row; TotalsIndex and data rows get an
        /// empty caption.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "Total in the Page:";
                case RowType.TotalsPriorThisPage:
                    return "Amount Forwarded:";
                case RowType.TotalsIncludingThisPage:
                    return "Total till date:";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// True for the four row types that CalculateRowsOnPage appends to every row page.
        /// </summary>
        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage || type == RowType.TotalsIndex;
        }

        /// <summary>
        /// Creates an empty table with the shared border, minimum row height and default cell
        /// style. It is used both for rendering and for the measuring tables in
        /// CalculateRowsOnPage, so measured and rendered rows use the same font, margins and
        /// wrapping.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            PdfFlowTableContent reportTable = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = this.reportOptions.MinRowHeight.DtpPoints,
            };

            PdfFlowTableStringCell defaultCell = reportTable.DefaultCell as PdfFlowTableStringCell;
            defaultCell.Font = this.regularFont;
            defaultCell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            // Long words are not forced to wrap, which is why CalculateColumnsOnPage sizes each
            // column to its longest caption word and widest value.
            defaultCell.ForceLongWordsWrap = false;
            return reportTable;
        }

        /// <summary>
        /// Finds the tallest wrapped text for two header rows across all slices, so every slice
        /// gets the same header heights. The caption height considers only flight-time columns that
        /// have a section. The section height measures each section name against the summed width
        /// of that section's columns on each slice. Example: a section over four 30-point columns
        /// on one slice is measured at 120 points minus the horizontal header margins.
        /// </summary>
        private (double caption, double section) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            double verticalMargings = this.reportOptions.HeaderInnerMargin.Top.DtpPoints + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            double horizontalMargings = this.reportOptions.HeaderInnerMargin.Left.DtpPoints + this.reportOptions.HeaderInnerMargin.Right.DtpPoints;
            double borderHeight = this.reportOptions.BorderWidth.DtpPoints * 3;
            // The starting value is one font-size line plus margins, so short captions still get
            // at least that height.
            double captionMinHeight = this.reportOptions.FontSize + verticalMargings;
            foreach (RenderColumn column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                if (FlightTimeFieldNames.Contains(column.Configuration.FieldName) && !string.IsNullOrWhiteSpace(column.Configuration.Section))
                {
                    double maxWidth = column.Width - horizontalMargings;
                    double headerHeight = PdfTextEngine.GetStringHeight(column.Configuration.Caption, this.regularFont, maxWidth);
                    if (captionMinHeight < headerHeight)
                    {
                        captionMinHeight = headerHeight;
                    }
                }
            }

            captionMinHeight += verticalMargings + borderHeight;

            double sectionMinHeight = 0;
            // Widths are summed per slice, because a section split across two slices has only part
            // of its width on each.
            foreach (var page in columnsOnPageMap)
            {
                Dictionary<string, double> sectionWidths = new Dictionary<string, double>();
                foreach (var column in page.Value)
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
                    double maxWidth = section.Value - horizontalMargings;
                    double sectionHeight = PdfTextEngine.GetStringHeight(section.Key, this.regularFont, maxWidth);
                    if (sectionMinHeight < sectionHeight)
                    {
                        sectionMinHeight = sectionHeight;
                    }
                }
            }

            sectionMinHeight += verticalMargings + borderHeight;

            return (captionMinHeight, sectionMinHeight);
        }

        /// <summary>
        /// Sizes each column and packs columns left to right into slices that fit the available
        /// width. A column's width is the widest of its longest caption word, every formatted value
        /// and its formatted total, plus the larger pair of side margins. Remarks and route columns
        /// then get special widths. Returns each slice index, numbered from 0, with its columns.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            List<RenderColumn> columns = new List<RenderColumn>();
            Dictionary<int, IEnumerable<RenderColumn>> columnsMap = new Dictionary<int, IEnumerable<RenderColumn>>();
            int pageIndex = 0;
            double totalWidth = 0;
            double availableWidth = this.GetAvailableWidth();

            // The route columns share the width left on the slice when the first of them is
            // reached; routeEqualWidth is computed only once and reused for the rest.
            int routeFieldNamesInTable = this.allColumns.Where(c => RouteFieldNames.Contains(c.FieldName)).Count();
            double? routeEqualWidth = null;
            for (int i = 0; i < this.allColumns.Length; i++)
            {
                FieldConfiguration column = this.allColumns[i];
                // Starts from the caption's longest word. With the default fields, the totals seed
                // for DSEDUALTIME at index 12 comes from PriorTotals[10], its position before the
                // two serial columns were added.
                double columnWidth = this.GetCaptionMaxWidth(column);
                // Prior totals have no entries for the inserted serial columns, so they are read one
                // place, or after SLNO2 two places, to the left.
                double totalCellsWidth = column.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(this.firstFlightTimeIndex != int.MinValue && i > this.firstFlightTimeIndex ? i - 2 : i - 1)) : 0;
                foreach (LogbookRowConfiguration row in this.allRows)
                {
                    object[] rowValues = row.Values.ToArray();
                    // Row values are read by the column's position in allColumns, which the
                    // constructor's padding keeps aligned.
                    double rowWidth = PdfTextEngine.MeasureString(this.GetFormattedCellContent(rowValues[i], column), this.regularFont).Width;
                    if (columnWidth < rowWidth)
                    {
                        columnWidth = rowWidth;
                    }

                    if (column.HasTotals)
                    {
                        // Totals are summed as raw numbers, prior totals included, and only then
                        // formatted. The width therefore covers the largest overall total the
                        // report can print.
                        totalCellsWidth += Convert.ToDouble(rowValues[i]);
                    }
                }

                // A zero sum is not measured; the value-based width stands.
                if (totalCellsWidth != 0)
                {
                    double totalsWidth = PdfTextEngine.MeasureString(this.GetFormattedCellContent(totalCellsWidth, column), this.regularFont).Width;
                    if (columnWidth < totalsWidth)
                    {
                        columnWidth = totalsWidth;
                    }
                }

                double cellMargings = this.reportOptions.CellInnerMargin.Right.DtpPoints + this.reportOptions.CellInnerMargin.Left.DtpPoints;
                double captionMargings = this.reportOptions.HeaderInnerMargin.Right.DtpPoints + this.reportOptions.HeaderInnerMargin.Left.DtpPoints;

                // The larger margin pair is added so the width suits both the data cells and the
                // header cells.
                columnWidth += Math.Max(cellMargings, captionMargings);

                // Allocate width for remarks column to house for signature if signature display is enabled
                if (column.FieldName.ToUpperInvariant() == this.remarksFieldName)
                {
                    // The remarks width ignores measured content: 120 points, plus the flight
                    // signature width when signatures are shown.
                    if (this.reportOptions.DisplayFlightSignature)
                    {
                        columnWidth = this.reportOptions.FlightSignatureSize.Width.DtpPoints + 120;
                    }
                    else
                    {
                        columnWidth = 120;
                    }
                }

                if (RouteFieldNames.Contains(column.FieldName))
                {
                    if (!routeEqualWidth.HasValue)
                    {
                        // Example: an available width of 700, with 300 already used on this slice
                        // and four route columns, gives floor(400 / 4) = 100 each. A column
                        // measured wider keeps its own width.
                        routeEqualWidth = Math.Floor((availableWidth - totalWidth) / routeFieldNamesInTable);
                    }

                    columnWidth = Math.Max(columnWidth, routeEqualWidth.Value);
                }

                totalWidth += columnWidth;
                // True means the column still fits on the current slice; false starts a new one.
                // The comparison is strict, so a column that brings the slice exactly to the
                // available width also starts a new slice.
                bool newPage = totalWidth < availableWidth;

                // SLNO2 always opens a new slice, so the flight-time columns start on a slice
                // headed by the second serial number.
                if (column.FieldName == "SLNO2")
                {
                    newPage = false;
                }

                if (newPage)
                {
                    columns.Add(new RenderColumn { Width = columnWidth, Configuration = column });
                }
                else
                {
                    // The finished slice is stored, and the new slice starts with this column and
                    // its width; the last slice is stored after the loop.
                    columnsMap[pageIndex] = columns;
                    columns = new List<RenderColumn>() { new RenderColumn { Width = columnWidth, Configuration = column } };
                    totalWidth = columnWidth;
                    pageIndex++;
                }
            }

            columnsMap[pageIndex] = columns.ToArray();
            return columnsMap;
        }

        /// <summary>
        /// Builds the certification text with name and signature lines. Without a SignaturePath the
        /// signature line is dotted and the text is returned alone. With one, the signature line
        /// ends open and a two-column table puts the text on the left and the signature image on
        /// the right.
        /// </summary>
        private PdfFlowContent GetPilotSignatureContent()
        {
            bool displayImage = !string.IsNullOrWhiteSpace(this.reportOptions.SignaturePath);
            PdfFormattedContent signatureForm = new PdfFormattedContent();
            PdfFormattedParagraph certificationParagraph = new PdfFormattedParagraph();
            certificationParagraph.HorizontalAlign = PdfStringHorizontalAlign.Center;
            certificationParagraph.Blocks.Add(new PdfFormattedTextBlock("I certify that the entries in this log are true.", this.regularFont));
            signatureForm.Paragraphs.Add(certificationParagraph);

            certificationParagraph = new PdfFormattedParagraph();
            certificationParagraph.HorizontalAlign = PdfStringHorizontalAlign.Center;

            // Two font sizes of space separate the statement from the name and signature line.
            certificationParagraph.SpacingBefore = this.reportOptions.FontSize * 2;
            string paragraphContent = displayImage ? "Pilot's name : ................................................ Pilot's signature : " : "Pilot's name : ................................................ Pilot's signature : ................................................";
            certificationParagraph.Blocks.Add(new PdfFormattedTextBlock(paragraphContent, this.regularFont));
            signatureForm.Paragraphs.Add(certificationParagraph);

            if (displayImage)
            {
                double signatureTextRatio = 1.5;
                PdfFlowTableContent signatureTable = new PdfFlowTableContent(2);
                signatureTable.Columns[0].Width = 0;
                signatureTable.Columns[0].WidthIsRelativeToTable = true;
                // The image column has room for the image plus half its width again; a 100-point
                // signature gets a 150-point column.
                signatureTable.Columns[1].Width = this.reportOptions.SignatureSize.Width.DtpPoints * signatureTextRatio;
                signatureTable.Columns[1].WidthIsRelativeToTable = false;
                PdfFlowTableRow row = signatureTable.Rows.Add();

                PdfFlowTableCompositeCell textCell = new PdfFlowTableCompositeCell();
                textCell.Content.Add(new PdfFlowTextContent(signatureForm));
                textCell.InnerMargins = new PdfFlowContentMargins(4);
                row.Cells.Add(textCell);

                // Measured while the row holds only the text cell, so the height reflects the
                // text. The image is then capped at the smaller of that height and the configured
                // signature height.
                double textHeight = signatureTable.GetContentHeight(int.MaxValue);
                PdfFlowTableImageCell imageCell = new PdfFlowTableImageCell(GetSignatureImage(this.reportOptions.SignaturePath));
                imageCell.ImageHeight = Math.Min(textHeight, this.reportOptions.SignatureSize.Height.DtpPoints);
                imageCell.ImageWidth = this.reportOptions.SignatureSize.Width.DtpPoints;
                imageCell.InnerMargins = new PdfFlowContentMargins(2);
                imageCell.HorizontalAlign = PdfGraphicAlign.Near;
                // The image sits at the bottom-left of its cell, level with the last line of the
                // text beside it.
                imageCell.VerticalAlign = PdfGraphicAlign.Far;
                row.Cells.Add(imageCell);

                return signatureTable;
            }

            PdfFlowTextContent textContent = new PdfFlowTextContent(signatureForm);
            textContent.InnerMargins = new PdfFlowContentMargins(4);
            return textContent;
        }

        /// <summary>
        /// Formats the running minute total for the remarks cell of the TotalsThisPage row. It
        /// shows a caption, two font sizes of space, then the hours and minutes parts produced by
        /// FlightTimeHelper.
        /// </summary>
        private PdfFlowContent GetCarriedForwardHoursContent(double minutes)
        {
            PdfFormattedContent content = new PdfFormattedContent();

            PdfFormattedParagraph paragraph = new PdfFormattedParagraph();
            paragraph.HorizontalAlign = PdfStringHorizontalAlign.Center;
            paragraph.Blocks.Add(new PdfFormattedTextBlock("Flying Hours to be Carried Forward", this.regularFont));
            content.Paragraphs.Add(paragraph);

            paragraph = new PdfFormattedParagraph();
            paragraph.HorizontalAlign = PdfStringHorizontalAlign.Center;
            paragraph.SpacingBefore = this.reportOptions.FontSize * 2;
            paragraph.Blocks.Add(new PdfFormattedTextBlock($"{FlightTimeHelper.ToHoursString(minutes)} Hrs.     {FlightTimeHelper.ToMinutesString(minutes)} Mins.", this.regularFont));
            content.Paragraphs.Add(paragraph);

            PdfFlowTextContent textContent = new PdfFlowTextContent(content);
            textContent.InnerMargins = new PdfFlowContentMargins(6);

            return textContent;
        }

        /// <summary>
        /// Measures only the longest space-separated word in bold, since long words are not wrapped
        /// but the rest of the caption can wrap. Example: "Pilot in Command / Instructor" is
        /// measured as "Instructor". When two words tie in length, the later one is measured.
        /// </summary>
        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            return PdfTextEngine.MeasureString(column.Caption.Split(' ').Aggregate(string.Empty, (max, current) => max.Length > current.Length ? max : current), this.boldFont).Width;
        }

        /// <summary>
        /// Paginates all rows against the full column set and appends four totals rows to each row
        /// page. The available height is reduced by the header height and by four sample-row
        /// heights reserved for the totals. Rows are then added one by one to a measuring table
        /// until its height would reach that limit or a StartNewPage rule breaks. Totals are then
        /// accumulated page by page, filling carriedForwardTotals for GenerateSinglePage.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            List<RenderRow> rows = new List<RenderRow>();
            Dictionary<int, List<RenderRow>> rowsOnPage = new Dictionary<int, List<RenderRow>>();

            int pageIndex = 0;
            // Joins the slices back into one column list, so every slice's columns take part in
            // measuring each row.
            var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            // A table with all columns and the real header gives the header height to subtract.
            PdfFlowTableContent reportTable = CreateReportTable(this.allColumns.Count());
            this.AddReportTableHeader(reportTable, columns);

            double availableHeight = this.GetAvailableHeight();
            double captionHeight = reportTable.GetContentHeight(int.MaxValue);
            availableHeight -= captionHeight;

            reportTable = CreateReportTable(this.allColumns.Count());

            // One row of short digit strings is measured. Four times its height is reserved for
            // the totals rows, and that height becomes each totals row's Height later.
            object[] sampleCells = Enumerable.Range(0, this.allColumns.Count()).Select(x => x.ToString()).ToArray();
            reportTable.Rows.AddRowWithCells(sampleCells);

            double totalFourRowsHeight = reportTable.GetContentHeight(int.MaxValue);
            availableHeight -= (totalFourRowsHeight * 4);

            reportTable = CreateReportTable(this.allColumns.Count());
            this.SetColumnsWidth(reportTable, columns);
            // The empty table's height, with widths set, is the baseline from which each row's own
            // height is taken as a difference.
            double currentPageTableHeight = reportTable.GetContentHeight(int.MaxValue, true);

            DateTime? previousRowFlightYear = null;
            int flightYearIndex = this.GetColumnIndex(columns, "FLIGHTDATE");
            // Serial numbers run across the whole report, not per page.
            int sno = 1;
            for (int i = 0; i < this.allRows.Length; i++)
            {
                var row = this.allRows[i];
                this.AddRowWithCells(reportTable, row, columns);

                // rowHeight is the cumulative table height; the row's own height is the increase
                // over the previous total, capped at the available height. Example: 40 before and
                // 58 after gives 18.
                double rowHeight = reportTable.GetContentHeight(int.MaxValue, true);
                double height = Math.Min(rowHeight - currentPageTableHeight, availableHeight);
                currentPageTableHeight = rowHeight;
                // True while the cumulative height stays below the limit; a row that would reach
                // it starts a new page.
                bool newPage = rowHeight < availableHeight;

                // Date breaks apply only after a previous row with a date. With EveryMonth, a row
                // from another month, or the same month of another year, starts a new page.
                if (flightYearIndex >= 0 && previousRowFlightYear.HasValue)
                {
                    DateTime rowFlightYear = row.Values[flightYearIndex].Convert<DateTime>();
                    switch (this.reportOptions.StartNewPage)
                    {
                        case StartNewPage.ContinuousRecords:
                            break;
                        case StartNewPage.EveryMonth:
                            if (!(rowFlightYear.Year == previousRowFlightYear.Value.Year && rowFlightYear.Month == previousRowFlightYear.Value.Month))
                            {
                                newPage = false;
                            }

                            break;
                        case StartNewPage.EveryYear:
                            if (rowFlightYear.Year != previousRowFlightYear.Value.Year)
                            {
                                newPage = false;
                            }

                            break;
                    }
                }

                // values is the row's own list, so the serial numbers written here also reach the
                // RenderRow. They are written after measuring, so the measured height used the
                // blank placeholders. The third row overall gets "3." in both serial columns,
                // whatever page it lands on.
                var values = row.Values;
                values[0] = string.Format("{0}.", sno);
                if (this.firstFlightTimeIndex != int.MinValue)
                {
                    values[this.firstFlightTimeIndex] = string.Format("{0}.", sno);
                }

                sno++;
                RenderRow renderRow = new RenderRow { Height = height, Type = RowType.Data, FlightId = row.FlightId, DutyPeriodId = row.DutyPeriodId, Values = values };

                if (newPage)
                {
                    rows.Add(renderRow);
                }
                else
                {
                    // The filled page is stored and a new measuring table is started holding only
                    // this row, so the next rows are measured from there.
                    rowsOnPage[pageIndex] = rows;
                    rows = new List<RenderRow>() { renderRow };
                    pageIndex++;

                    reportTable = CreateReportTable(this.allColumns.Count());
                    this.SetColumnsWidth(reportTable, columns);
                    this.AddRowWithCells(reportTable, row, columns);
                    currentPageTableHeight = reportTable.GetContentHeight(int.MaxValue, true);
                }

                // Saved after the page decision, so each row is compared with the row just before
                // it; a null date clears the comparison for the next row.
                if (flightYearIndex >= 0)
                {
                    var valY = row.Values[flightYearIndex];
                    previousRowFlightYear = valY?.Convert<DateTime?>();
                }
            }

            rowsOnPage[pageIndex] = rows;

            // PriorTotals has no entries for the serial columns, so nulls are inserted at the same
            // two positions to align it with allColumns.
            List<object> sum = this.reportData.PriorTotals.ToList();
            sum.Insert(0, null); // empty slno column
            if (this.firstFlightTimeIndex != int.MinValue)
            {
                sum.Insert(this.firstFlightTimeIndex, null); // empty slno2 column
            }

            object[] priorTotal = sum.ToArray(); // carry forward amount
            object[] pageTotal = new object[this.allColumns.Count()]; // sum of column values in a page
            object[] runningTotal = sum.ToArray(); // running total of all rows, before new page it is total carry forward

            foreach (var pag in rowsOnPage)
            {
                // Only flight-time columns are accumulated. Other entries of pageTotal stay null,
                // and other entries of runningTotal keep their prior values.
                pageTotal = new object[this.allColumns.Count()];
                foreach (var row in pag.Value)
                {
                    for (int j = 0; j < row.Values.Count(); j++)
                    {
                        var column = this.allColumns.ElementAt(j);
                        object cell = row.Values.ElementAt(j);
                        if (FlightTimeFieldNames.Contains(column.FieldName))
                        {
                            pageTotal[j] = this.CalculateTotal(pageTotal[j], Convert.ToDouble(cell));
                            runningTotal[j] = this.CalculateTotal(runningTotal[j], Convert.ToDouble(cell));
                        }
                    }
                }

                // Adds every entry of the running total, with null counting as zero. The
                // carried-forward figure is therefore one combined number across all columns,
                // prior totals included.
                double runningTotalInMinutes = runningTotal.Sum(x => Convert.ToDouble(x));
                this.carriedForwardTotals[pag.Key] = runningTotalInMinutes;

                // The four totals rows are appended in render order: this page, brought forward,
                // till date, then the column index row. Each gets copied arrays because
                // runningTotal keeps changing on later pages.
                pag.Value.Add(new RenderRow { Height = totalFourRowsHeight, Type = RowType.TotalsThisPage, Values = pageTotal.ToArray() });
                pag.Value.Add(new RenderRow { Height = totalFourRowsHeight, Type = RowType.TotalsPriorThisPage, Values = priorTotal.ToArray() });
                pag.Value.Add(new RenderRow { Height = totalFourRowsHeight, Type = RowType.TotalsIncludingThisPage, Values = runningTotal.ToArray() });
                pag.Value.Add(new RenderRow { Height = totalFourRowsHeight, Type = RowType.TotalsIndex, Values = pageTotal.ToArray() });
                // The till-date total of this page becomes the brought-forward total of the next.
                priorTotal = runningTotal.ToArray(); // copy
            }

            return rowsOnPage;
        }

        /// <summary>
        /// Adds one data row to a measuring table with the same remarks-cell swap
        /// GenerateSinglePage makes, so a signature image is counted in the measured row height.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var rowCells = this.GetFormattedCells(row.Values, columns);
            var mcRow = table.Rows.AddRowWithCells(rowCells);

            for (int i = 0; i < mcRow.Cells.Count; i++)
            {
                PdfFlowTableStringCell dataCell = mcRow.Cells[i] as PdfFlowTableStringCell;
                if (columns[i].Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName && this.reportOptions.DisplayFlightSignature && this.reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    string signatureContent = this.reportData.SignaturesContainer[row.FlightId];
                    PdfFlowTableCompositeCell signatureRemarksCell = GetSignatureRemarksCell(this.reportOptions.FlightSignatureSize, this.reportOptions.CellInnerMargin, signatureContent, dataCell.Content);
                    mcRow.Cells[i] = signatureRemarksCell;
                }
            }
        }

        /// <summary>
        /// Case-insensitive search for a field's position in the given columns; callers treat a
        /// negative result as not present.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            RenderColumn column = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);
            return columns.ToList().IndexOf(column);
        }

        /// <summary>
        /// Pairs value i with column i and formats it. The columns must have at least as many
        /// entries as there are values, which GenerateSinglePage ensures by slicing each row's
        /// values to the slice's columns.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            List<string> rowCells = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++)
            {
                object cell = rowValues.ElementAt(i);
                FieldConfiguration fieldConfiguration = columns.ElementAt(i).Configuration;
                string rowCellContent = this.GetFormattedCellContent(cell, fieldConfiguration);
                rowCells.Add(rowCellContent);
            }

            return rowCells.ToArray();
        }

        /// <summary>
        /// Builds four header rows: section names, subsections, captions of sectioned columns, and
        /// an (n) label for each flight-time column. A column without a section puts its caption in
        /// row 1, spanning down to row 3 for flight-time columns and to row 4 otherwise. Example:
        /// the Multi-engined section over eight columns gives one row-1 cell spanning 8, with Day
        /// and Night row-2 cells spanning 4 each.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            HashSet<string> addedSections = new HashSet<string>();
            PdfFlowTableStringCell currentTableCell = null;
            PdfFlowTableRow firstHeaderRow = table.HeaderRows.Add();

            foreach (RenderColumn renderColumn in columns)
            {
                FieldConfiguration column = renderColumn.Configuration;
                if (string.IsNullOrWhiteSpace(column.Section))
                {
                    // Flight-time columns stop one row short so their (n) label fits in row 4.
                    int span = FlightTimeFieldNames.Contains(column.FieldName) ? 3 : 4;
                    firstHeaderRow.Cells.Add(new PdfFlowTableStringCell(column.Caption) { RowSpan = (uint)span });
                }
                else if (addedSections.Contains(column.Section))
                {
                    // Columns of one section must be adjacent, because the span grows on the last
                    // section cell created, whatever section that cell belongs to.
                    currentTableCell.ColSpan++;
                }
                else
                {
                    currentTableCell = new PdfFlowTableStringCell(column.Section);
                    firstHeaderRow.Cells.Add(currentTableCell);
                    // A section without a subsection, judged by its first column, spans rows 1 and
                    // 2.
                    if (string.IsNullOrWhiteSpace(column.SubSection))
                    {
                        (currentTableCell as PdfFlowTableCell).RowSpan = 2;
                    }

                    addedSections.Add(column.Section);
                }
            }

            addedSections = new HashSet<string>();
            PdfFlowTableRow secondHeaderRow = table.HeaderRows.Add();

            foreach (RenderColumn renderColumn in columns)
            {
                FieldConfiguration column = renderColumn.Configuration;
                if (!string.IsNullOrWhiteSpace(column.SubSection))
                {
                    // Subsections are keyed by section plus name, so Day under two different
                    // sections stays two cells.
                    if (addedSections.Contains(column.Section + column.SubSection))
                    {
                        currentTableCell.ColSpan++;
                    }
                    else
                    {
                        currentTableCell = new PdfFlowTableStringCell(column.SubSection);
                        secondHeaderRow.Cells.Add(currentTableCell);
                        addedSections.Add(column.Section + column.SubSection);
                    }
                }
            }

            int countFlyTimeCols = columns.Where(c => FlightTimeFieldNames.Contains(c.Configuration.FieldName)).Count();

            PdfFlowTableRow caption = table.HeaderRows.Add();
            foreach (RenderColumn renderColumn in columns)
            {
                FieldConfiguration column = renderColumn.Configuration;
                if (!string.IsNullOrWhiteSpace(column.Section))
                {
                    string cap = column.Caption;
                    // The remarks caption is replaced with text naming the number of flight-time
                    // columns in this table; with 16 of them it reads "Totals of columns 1 of 16".
                    if (column.FieldName == this.remarksFieldName && countFlyTimeCols > 0)
                    {
                        cap = $"Totals of columns 1 of {countFlyTimeCols}";
                    }

                    PdfFlowTableStringCell cell = new PdfFlowTableStringCell(cap);
                    // Non-flight-time captions span rows 3 and 4, since only flight-time columns
                    // have a row-4 label.
                    if (!FlightTimeFieldNames.Contains(column.FieldName))
                    {
                        cell.RowSpan = 2;
                    }

                    caption.Cells.Add(cell);
                }
            }

            PdfFlowTableRow thirdHeaderRow = table.HeaderRows.Add();
            int currentIndex = 1;
            foreach (RenderColumn renderColumn in columns)
            {
                FieldConfiguration column = renderColumn.Configuration;
                if (FlightTimeFieldNames.Contains(column.FieldName))
                {
                    // Labels restart at (1) in every table, matching addCounter in
                    // GenerateSinglePage.
                    thirdHeaderRow.Cells.Add(new PdfFlowTableStringCell($"({currentIndex++})"));
                }
            }

            // These minimums make every slice's header as tall as the tallest section and caption
            // texts measured across all slices.
            firstHeaderRow.MinHeight = this.sectionHeight;
            caption.MinHeight = this.captionHeight;
            double fieldsHeight = this.reportOptions.FontSize
                + this.reportOptions.HeaderInnerMargin.Top.DtpPoints
                + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            secondHeaderRow.MinHeight = fieldsHeight;
            thirdHeaderRow.MinHeight = fieldsHeight;

            this.StyleReportTableHeaderRow(firstHeaderRow);
            this.StyleReportTableHeaderRow(secondHeaderRow);
            this.StyleReportTableHeaderRow(caption);
            this.StyleReportTableHeaderRow(thirdHeaderRow);
        }

        /// <summary>
        /// Applies header color, font, wrapping, centering and margins. Only string cells get the
        /// text settings; other cell kinds get only alignment and margins.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (PdfFlowTableCell headerCell in headerRow.Cells)
            {
                if (headerCell is PdfFlowTableStringCell stringCell)
                {
                    stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                    stringCell.Font = this.regularFont;
                    stringCell.Multiline = true;
                    stringCell.ForceLongWordsWrap = false;
                }

                headerCell.HorizontalAlign = PdfGraphicAlign.Center;
                headerCell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Formats a value by the column's FieldType, and null gives an empty string. Dates show
        /// day and month only, the year being written into the header by GenerateSinglePage. Flight
        /// times use the configured format, time-of-day values are cast to string, and anything
        /// else uses Convert.ToString.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string newValue = string.Empty;

            if (value == null)
            {
                return newValue;
            }

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    DateTime? dateValue = value == null ? null : value.Convert<DateTime?>();
                    newValue = DateHelper.FormatDateForDisplay(dateValue, "dd/MM");
                    break;

                case "FLIGHTTIME":
                    newValue = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    break;

                case "TIMEOFDAY":
                    newValue = TimeOfDayHelper.GetTimeOfDayValue((string)value, this.reportOptions.UtcFormat, this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;

                default:
                    newValue = Convert.ToString(value);
                    break;
            }

            return newValue;
        }

        /// <summary>
        /// Default field set in display order. The order drives the layout: SLNO plus the ten
        /// fields before DSEDUALTIME are exactly the names in FirstPageFieldNames, and SLNO2 will
        /// sit right before DSEDUALTIME. DUTYDURATION has the FLIGHTTIME type but is not in
        /// FlightTimeFieldNames, so it is formatted as a time but left out of page totals and (n)
        /// numbering.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration { Section = "Year", Caption = "Date\n(dd/mm)", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration { Section = "Aircraft", Caption = "Type", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration { Section = "Aircraft", Caption = "Reg'n", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration { Caption = "Engines", FieldName = "NBENGINES", FieldType = "NBENGINES" },
                new FieldConfiguration { Caption = "Pilot in Command / Instructor", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
                new FieldConfiguration { Caption = "Co-Pilot or Student (U/T)", FieldName = "NAMEOFSIC", FieldType = "PERSON" },
                new FieldConfiguration { Section = "Route & details of Flight", Caption = "From", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "Route & details of Flight", Caption = "To", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "Route & details of Flight", Caption = "Departure Time (ATO)", FieldName = "DEPARTURETIME", FieldType = "TIMEOFDAY" },
                new FieldConfiguration { Section = "Route & details of Flight", Caption = "Arrival Time (ATA)", FieldName = "ARRIVALTIME", FieldType = "TIMEOFDAY" },
                new FieldConfiguration { Section = "Single-engined Aircraft", SubSection = "Day", Caption = "Dual", FieldName = "DSEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Single-engined Aircraft", SubSection = "Day", Caption = "PIC", FieldName = "DSEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Single-engined Aircraft", SubSection = "Night", Caption = "Dual", FieldName = "NSEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Single-engined Aircraft", SubSection = "Night", Caption = "PIC", FieldName = "NSEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Multi-engined Aircraft", SubSection = "Day", Caption = "Dual", FieldName = "DMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Multi-engined Aircraft", SubSection = "Day", Caption = "PIC", FieldName = "DMEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Multi-engined Aircraft", SubSection = "Day", Caption = "Co-pilot", FieldName = "DMESICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Multi-engined Aircraft", SubSection = "Day", Caption = "PI (S/F)", FieldName = "DMEPICUSTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Multi-engined Aircraft", SubSection = "Night", Caption = "Dual", FieldName = "NMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Multi-engined Aircraft", SubSection = "Night", Caption = "PIC", FieldName = "NMEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Multi-engined Aircraft", SubSection = "Night", Caption = "Co-pilot", FieldName = "NMESICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Multi-engined Aircraft", SubSection = "Night", Caption = "PI (S/F)", FieldName = "NMEPICUSTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Instrument Flight", Caption = "Simulated", FieldName = "SIMINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Instrument Flight", Caption = "Actual", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Caption = "F/NAV F/ENG RTO Other Flying", FieldName = "ANYOTHERFLYING", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Caption = "Instructional", FieldName = "INSTRUCTORTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Caption = "Duty Time", FieldName = "DUTYDURATION", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "Remarks", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },
            };
        }

        /// <summary>
        /// Created on first access and then shared by all instances. HashSet's default comparer is
        /// case-sensitive, so lookups must use these upper-case names. These 16 fields are summed
        /// into page totals, numbered (n) in the header, and measured for the caption height.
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
                        "NSEDUALTIME",
                        "NSEPICTIME",
                        "DMEDUALTIME",
                        "DMEPICTIME",
                        "DMESICTIME",
                        "DMEPICUSTIME",
                        "NMEDUALTIME",
                        "NMEPICTIME",
                        "NMESICTIME",
                        "NMEPICUSTIME",
                        "SIMINSTRUMENT",
                        "ACTUALINSTRUMENT",
                        "ANYOTHERFLYING",
                        "INSTRUCTORTIME",
                    };
                }

                return flightTimeFieldNames;
            }
        }

        /// <summary>
        /// The four route columns that share the leftover slice width equally in
        /// CalculateColumnsOnPage.
        /// </summary>
        private static HashSet<string> RouteFieldNames
        {
            get
            {
                if (routeFieldNames == null)
                {
                    routeFieldNames = new HashSet<string>
                    {
                        "DEPARTUREAIRPORT",
                        "ARRIVALAIRPORT",
                        "DEPARTURETIME",
                        "ARRIVALTIME",
                    };
                }

                return routeFieldNames;
            }
        }

        /// <summary>
        /// Names counted into firstPageFieldsCount, which sizes the caption and signature cells of
        /// the first slice's totals rows. With the default fields these are exactly the columns
        /// before SLNO2.
        /// </summary>
        private static HashSet<string> FirstPageFieldNames
        {
            get
            {
                if (firstPageFieldNames == null)
                {
                    firstPageFieldNames = new HashSet<string>
                    {
                        "SLNO",
                        "FLIGHTDATE",
                        "ACTYPE",
                        "ACREG",
                        "NBENGINES",
                        "NAMEOFPIC",
                        "NAMEOFSIC",
                        "DEPARTUREAIRPORT",
                        "ARRIVALAIRPORT",
                        "DEPARTURETIME",
                        "ARRIVALTIME",
                    };
                }

                return firstPageFieldNames;
            }
        }
    }
}
