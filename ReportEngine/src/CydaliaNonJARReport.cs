/*
 * Lays out a pilot logbook as a PDF flow document whose table may be wider than one page.
 * GeneratePages first splits the columns into width-limited groups, then measures the header row
 * heights, then splits the data rows into height-limited pages and appends totals rows to each
 * page. Each row page is emitted once per column group, so one logical page becomes several
 * physical pages that share row heights and alternate odd and even margins. The header heights,
 * the per-page header height and the carried-forward totals are kept in instance fields, so
 * CalculateMinHeaderRowHeight must run before any header table is built.
 */
namespace ReportEngine
{
    using ReportEngine.Helpers;
    using Vici.Core;
    using Xfinium.Pdf;
    using Xfinium.Pdf.FlowDocument;
    using Xfinium.Pdf.Graphics;
    using Xfinium.Pdf.Graphics.FormattedContent;
    using Xfinium.Pdf.Graphics.Text;
    using Xfinium.Pdf.Resources;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Logbook report with flight-time sections, route columns, totals rows and optional flight and
    /// pilot signatures; columns and rows come from the report data and are laid out by
    /// GeneratePages.
    /// </summary>
    public class CydaliaNonJARReport : FlowReport
    {
        private readonly CydaliaNonJARReportOptions reportOptions;
        private readonly CydaliaPilotReportData reportData;
        /// <summary>
        /// Column configurations in report order; an index into this array is also an index into
        /// each row's Values and into PriorTotals.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// Logbook rows copied once at construction; each one is measured and assigned to a row
        /// page in CalculateRowsOnPage.
        /// </summary>
        private readonly LogbookRowConfiguration[] allRows;

        /// <summary>
        /// Field name of the remarks column. That column gets a fixed width, left alignment and,
        /// when enabled, a flight signature.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";
        /// <summary>
        /// Height of the contact and logo header, recomputed for every page in GenerateSinglePage;
        /// pages after the first column group keep this much space blank at the top.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Minimum heights of the caption and section header rows, set by GeneratePages before any
        /// header table is built and read by AddReportTableHeader; they are zero until then.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;
        /// <summary>
        /// Number of columns whose field name is in FirstPageFieldNames; on the first column group
        /// the caption cell of a totals row spans this many columns.
        /// </summary>
        private int firstPageFieldsCount;

        // Page Number with totals to carry forward
        private Dictionary<int, double> carriedForwardTotals;

        /// <summary>
        /// Subscribes to PageCompleted here, so the pilot's signature is drawn on each page as the
        /// flow document finishes it.
        /// </summary>
        public CydaliaNonJARReport(CydaliaNonJARReportOptions reportOptions, CydaliaPilotReportData reportData) : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            this.carriedForwardTotals = new Dictionary<int, double>();
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();
            // Counts exact-case matches of the field names only.
            this.firstPageFieldsCount = this.allColumns.Where(c => FirstPageFieldNames.Contains(c.FieldName)).Count();
            this.Document.PageCompleted += this.Document_PageCompleted;
        }

        private static HashSet<string> flightTimeFieldNames;
        /// <summary>
        /// Flight-time fields: they are summed in the totals rows, numbered (1), (2) and so on in
        /// the fourth header row, and given a three-row caption when they have no section. The set
        /// is built on first access and shared by all instances.
        /// </summary>
        private static HashSet<string> FlightTimeFieldNames => flightTimeFieldNames ?? (flightTimeFieldNames = new HashSet<string>()
        {
            "DSEDUALTIME", "DSEPICTIME", "NSEDUALTIME", "NSEPICTIME",
            "DMEDUALTIME", "DMEPICTIME", "DMESICTIME", "DMEPICUSTIME",
            "NMEDUALTIME", "NMEPICTIME", "NMESICTIME", "NMEPICUSTIME",
            "SIMINSTRUMENT", "ACTUALINSTRUMENT", "ANYOTHERFLYING",
            "INSTRUCTORTIME" // Not printed
        });

        private static HashSet<string> routeFieldNames;

        /// <summary>
        /// Route fields share one minimum width so that the route columns come out even on the
        /// page.
        /// </summary>
        private static HashSet<string> RouteFieldNames => routeFieldNames ?? (routeFieldNames = new HashSet<string>() {
            "DEPARTUREAIRPORT",
            "ARRIVALAIRPORT",
            "DEPARTURETIME",
            "ARRIVALTIME"
        });

        private static HashSet<string> firstPageFieldNames;
        /// <summary>
        /// Leading descriptive fields covered by the caption cell of a totals row on the first
        /// column group.
        /// </summary>
        private static HashSet<string> FirstPageFieldNames => firstPageFieldNames ?? (firstPageFieldNames = new HashSet<string>
        {
            "FLIGHTDATE", "ACTYPE", "ACREG", "NBENGINES", "NAMEOFPIC", "NAMEOFSIC", "DEPARTUREAIRPORT",
            "ARRIVALAIRPORT", "DEPARTURETIME", "ARRIVALTIME"
        });

        /// <summary>
        /// Runs for each completed flow page; the height of the signature panel it draws is
        /// reserved in GetAvailableHeight.
        /// </summary>
        private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
        {
            if (this.reportOptions.PilotsSignature)
            {
                this.DrawPilotsSignature(e.Page);
            }
        }

        /// <summary>
        /// Returns the height left for the table: the base height minus one header line and, when
        /// pilot signatures are on, minus the signature panel height.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            var height = base.GetAvailableHeight();
            var margin = this.reportOptions.HeaderInnerMargin;
            // One header line is the first column's caption measured in the bold font plus the
            // header's top and bottom margins; First() throws when there are no columns.
            var firstPageExtraHeaderHeight = this.allColumns.First().Caption.MeasureString(this.boldFont).Height + margin.Top.DtpPoints + margin.Bottom.DtpPoints;

            height -= firstPageExtraHeaderHeight;

            if (this.reportOptions.PilotsSignature)
            {
                height -= this.GetSignaturePanelHeight();
            }

            return height;
        }

        /// <summary>
        /// Emits pages in row-page order, and within each row page in column-group order, so the
        /// parts of one logical page sit next to each other in the output.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            var pageColumnsMap = this.CalculateColumnsOnPage();
            (this.captionHeight, this.sectionHeight) = this.CalculateMinHeaderRowHeight(pageColumnsMap);
            // Row pagination measures rows across all columns at their computed widths and
            // subtracts the full header, so it needs the column groups and the header heights
            // first.
            var pageRowsMap = this.CalculateRowsOnPage(pageColumnsMap);
            var flowPages = new List<FlowPage>();
            var isOddPage = false;

            foreach (var rowSet in pageRowsMap)
            {
                // prevColSum and colSum select the slice of each row's values for one column
                // group. Example: groups of 9 and 15 columns give the first page values 0 to 8
                // (Skip 0, Take 9) and the second values 9 to 23 (Skip 9, Take 15).
                var prevColSum = 0;
                var colSum = 0;

                var pages = new List<FlowPage>();
                // Get the Page groups of column descriptions in order.
                foreach (var pageColumnMap in pageColumnsMap)
                {
                    // The row-page key becomes PageNumber, while the column-group key becomes
                    // PageIndex; header content and the totals caption layout depend on PageIndex
                    // being 0.
                    var pageDescriptor = new LogbookViewPageDescriptor() { PageNumber = rowSet.Key };
                    colSum = pageColumnMap.Value.Count();
                    pageDescriptor.Columns = pageColumnMap.Value.ToArray();

                    // Only add the rows for the current columns.
                    pageDescriptor.Rows = rowSet.Value.Select(r => new RenderRow()
                        {
                            Height = r.Height,
                            Type = r.Type,
                            FlightId = r.FlightId,
                            Values = r.Values.Skip(prevColSum).Take(colSum)
                        }
                    );

                    pageDescriptor.PageIndex = pageColumnMap.Key;
                    // isOddPage flips after every physical page, across row pages too, and later
                    // selects which page margin applies.
                    pageDescriptor.IsOddPage = isOddPage;

                    var page = GenerateSinglePage(pageDescriptor);
                    pages.Add(page);

                    prevColSum += colSum;
                    isOddPage = !isOddPage;
                }

                flowPages.AddRange(pages);
            }

            return flowPages;
        }

        /// <summary>
        /// Builds one physical page: an optional contact or logo header, then a table holding this
        /// column group's header and rows. Row heights come from the descriptor rather than being
        /// measured again, so rows line up across the pages of a split logical page.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var document = new FlowPage() { PageDescriptor = pageDescriptor };
            var contactInfo = string.Empty;
            // The header height depends on the contact option: one line for the name, the
            // multi-line height of the setup contact info, otherwise zero.
            switch (this.reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = reportData.ContactName.MeasureString(regularFont).Height;
                    contactInfo = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
                    contactInfo = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    contactInfo = string.Empty;
                    break;
            }

            // With a logo the header is at least the logo height, plus the bottom gap below it.
            if (this.IsLogoAvailable())
            {
                this.pageHeaderHeight = Math.Max(this.pageHeaderHeight, this.logoHeight) + this.headerBottomMargin;
            }

            // When there is no contact text and no logo, the page gets no header at all.
            if (this.pageHeaderHeight != 0)
            {
                // Pilots + Address Header + Signature?
                var flowDocumentHeader = new PdfFlowDocumentHeader();

                // Page Zero contact goes here.
                if (pageDescriptor.PageIndex == 0)
                {
                    // The first column group's header starts at the top margin for this odd or
                    // even page side.
                    var pageMargin = this.reportOptions.GetPageMargin(document.PageDescriptor.IsOddPage);
                    flowDocumentHeader.TopMargin = pageMargin.Top.DtpPoints;

                    var logoImage = this.GetLogoImage();

                    // Without a logo the contact text becomes one text block in the regular font;
                    // with a logo, a two-cell row holds the image at logoHeight and the contact
                    // text right-aligned beside it.
                    if (logoImage == null)
                    {
                        var content = new PdfFormattedContent(contactInfo);
                        ((PdfFormattedBlock)content.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = this.regularFont;
                        var headerTextContent = new PdfFlowTextContent(content);
                        headerTextContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);
                        flowDocumentHeader.Content.Add(headerTextContent);
                    }
                    else
                    {
                        var headerTableContent = new PdfFlowTableContent(2);
                        headerTableContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);

                        var flowTableRow = headerTableContent.Rows.AddRowWithCells(logoImage, contactInfo);
                        (flowTableRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = this.logoHeight;
                        (flowTableRow.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                        (flowTableRow.Cells[1] as PdfFlowTableStringCell).Font = this.regularFont;
                        (flowTableRow.Cells[1]).HorizontalAlign = PdfGraphicAlign.Far;

                        flowDocumentHeader.Content.Add(headerTableContent);
                    }
                }
                else
                {
                    // Other column groups get an empty header whose top margin includes the header
                    // height, so their tables start at the same height as the first group's table.
                    var pageMargin = this.reportOptions.GetPageMargin(document.PageDescriptor.IsOddPage);
                    flowDocumentHeader.TopMargin = pageMargin.Top.DtpPoints + this.pageHeaderHeight;
                }

                document.Header = flowDocumentHeader;
            }

            // Regular part of the Report.
            var columnsForPage = pageDescriptor.Columns.ToArray();
            var table = this.CreateReportTable(columnsForPage.Count());
            // Combined header is only required when we have the whole schema on one page
            this.AddReportTableHeader(table, columnsForPage);

            // Set Widths
            for (int i = 0; i < table.Columns.Count(); i++)
            {
                var tableColumn = table.Columns[i];
                tableColumn.VerticalAlign = PdfGraphicAlign.Center;
                tableColumn.HorizontalAlign = PdfGraphicAlign.Center;

                // Widths are absolute points from CalculateColumnsOnPage, not fractions of the
                // table width.
                tableColumn.Width = columnsForPage.ElementAt(i).Width;
                tableColumn.WidthIsRelativeToTable = false;
            }

            // Get the Year of the first entry.
            int index = GetColumnIndex(columnsForPage, "FLIGHTDATE");
            // firstEntryDate comes from the first row whose FLIGHTDATE value is not null; the
            // check repeats until such a row is found. A negative index, when this column group
            // has no date column, skips it.
            DateTime? firstEntryDate = new DateTime?();

            foreach (var row in pageDescriptor.Rows.ToArray())
            {
                if (index >= 0 && !firstEntryDate.HasValue)
                {
                    var dateValue = row.Values.ElementAt(index);
                    firstEntryDate = dateValue != null ? ObjectConverter.Convert<DateTime?>(dateValue) : null;
                }

                // The values were already sliced to this column group, so they pair one to one
                // with columnsForPage.
                var cells = GetFormattedCells(row.Values, columnsForPage).ToArray();

                // Check for Page 0 Total values and keep them on the first line.
                if (this.IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    // On the first column group a totals row keeps only two cells; the first one
                    // is widened below to span the leading descriptive columns and carries the
                    // caption.
                    cells = cells.Take(2).ToArray();
                }

                // Create new Table Row.
                var tableRow = table.Rows.AddRowWithCells(cells);
                // MinHeight uses the height measured across all columns in CalculateRowsOnPage,
                // keeping this row as tall as its counterpart on the other column groups.
                tableRow.MinHeight = row.Height;

                // tidx numbers the flight-time cells of a TotalsIndex row from 1 within this page,
                // matching the (n) labels AddReportTableHeader puts in the fourth header row.
                int tidx = 1;

                for (int i = 0; i < tableRow.Cells.Count; i++)
                {
                    var cell = tableRow.Cells[i];
                    var field = columnsForPage[i].Configuration;
                    var fieldName = field.FieldName.ToUpperInvariant();

                    // The upper-cased name is compared, so the remarks column is left-aligned
                    // whatever the case of its field name.
                    if (fieldName == remarksFieldName)
                    {
                        cell.HorizontalAlign = PdfGraphicAlign.Near;
                    }

                    // Style the Remarks Field
                    if (field.FieldName == remarksFieldName && this.reportOptions.DisplayFlightSignature && this.reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        // A remarks cell of a flight with a stored signature is replaced by a
                        // composite cell that holds the signature image and the remarks text.
                        var remarksCell = cell as PdfFlowTableStringCell;
                        var signature = this.reportData.SignaturesContainer[row.FlightId];
                        var compositeCell = GetSignatureRemarksCell(
                            this.reportOptions.FlightSignatureSize, this.reportOptions.CellInnerMargin,
                            signature, remarksCell.Content);
                        
                        tableRow.Cells[i] = compositeCell;
                    }

                    // Style the Totals row cells.
                    if (this.IsTotalsRow(row.Type))
                    {
                        // Totals cells get full borders; on the first column group those borders
                        // are then removed and the first cell spans firstPageFieldsCount columns
                        // with a right-aligned caption. In a TotalsIndex row each flight-time cell
                        // shows its (n) label instead of its value.
                        cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));

                        if (pageDescriptor.PageIndex == 0)
                        {
                            tableRow.Cells[0].ColSpan = (uint)this.firstPageFieldsCount;
                            var firstCell = (tableRow.Cells[0]) as PdfFlowTableStringCell;
                            firstCell.Content = GetTotalsCaption(row.Type);
                            firstCell.HorizontalAlign = PdfGraphicAlign.Far;
                            firstCell.Font = this.regularFont;

                            cell.Borders.Left = null;
                            cell.Borders.Right = null;
                            cell.Borders.Bottom = null;
                            cell.Borders.Top = null;
                        }

                        // Indexes have different text
                        if (FlightTimeFieldNames.Contains(fieldName) && row.Type == RowType.TotalsIndex)
                        {
                            ((cell) as PdfFlowTableStringCell).Content = $"({tidx++})";
                        }
                    }
                }
            }

            // Finally, appy the Year to the second header row
            if (firstEntryDate.HasValue)
            {
                (table.HeaderRows[0].Cells[index] as PdfFlowTableStringCell).Content = $"Year\n\n{firstEntryDate.Value.Year}";
            }

            // Before this, the first header row's cell at the date column's index is rewritten to
            // "Year", a blank line and the year of the first dated entry; that index names the
            // right cell only while every column before the date column has its own cell in that
            // row.
            document.Content.Add(table);
            return document;
        }

        /// <summary>
        /// Caption for the first cell of a totals row; TotalsThisPage and TotalsIndex get an empty
        /// caption.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsPriorThisPage:
                    return "Totals brought forward";
                case RowType.TotalsIncludingThisPage:
                    return "Totals to be carried forward";
            }

            return string.Empty;
        }

        /// <summary>
        /// All four totals row types get bordered cells and, on the first column group, the
        /// spanning caption layout.
        /// </summary>
        private bool IsTotalsRow(RowType type) => type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage || type == RowType.TotalsIndex;

        /// <summary>
        /// Creates an empty table with the given column count, the configured border and minimum
        /// row height, and a default cell that wraps text at word boundaries without breaking long
        /// words.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = this.reportOptions.MinRowHeight.DtpPoints
            };

            var defaultCell = table.DefaultCell as PdfFlowTableStringCell;
            defaultCell.Font = this.regularFont;
            defaultCell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            defaultCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Measures minimum heights for the section row and the caption row over all column groups.
        /// The caption height is the larger of one font line plus vertical header margins and the
        /// wrapped height of any sectioned flight-time caption; vertical margins and three border
        /// widths are then added. Example: font 8, margins 2 and 2, border 0.5, tallest wrapped
        /// caption 18 gives 18 + 4 + 1.5 = 23.5.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var margin = this.reportOptions.HeaderInnerMargin;
            var verticalMarginSum = margin.Top.DtpPoints + margin.Bottom.DtpPoints;
            var horizontalMarginSum = margin.Left.DtpPoints + margin.Right.DtpPoints;
            var sumBorders = this.reportOptions.BorderWidth.DtpPoints * 3;
            double captionHeight = this.reportOptions.FontSize + verticalMarginSum;

            // Caption columns that can wrap - The Air Types and Registrations etc.
            foreach (var col in columnsOnPageMap.SelectMany(c => c.Value))
            {
                // Only sectioned flight-time captions are wrapped at the column's inner width; the
                // other captions span several header rows instead.
                if (FlightTimeFieldNames.Contains(col.Configuration.FieldName) && !string.IsNullOrWhiteSpace(col.Configuration.Section))
                {
                    var cellInnerWidth = (col.Width - horizontalMarginSum);
                    double captionHeigthIfWrapped = col.Configuration.Caption.GetStringHeight(regularFont, cellInnerWidth);
                    if (captionHeight < captionHeigthIfWrapped)
                    {
                        captionHeight = captionHeigthIfWrapped;
                    }
                }
            }

            captionHeight += verticalMarginSum + sumBorders;

            // Load Section captions into a dictionary per page and find the max heights
            double sectionHeight = 0d;
            foreach (var column in columnsOnPageMap)
            {
                // Section widths are summed per column group, so a section split across two groups
                // is measured at each group's part of its width. Example: four columns of 30
                // points under one section on the same group give a 120-point span.
                var sections = new Dictionary<string, double>();
                foreach (var col in column.Value)
                {
                    var section = col.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (sections.ContainsKey(section))
                        {
                            sections[section] += col.Width;
                        }
                        else
                        {
                            sections.Add(section, col.Width);
                        }
                    }
                }

                foreach (var section in sections)
                {
                    var cellInnerWidth = section.Value - horizontalMarginSum;
                    double sectionHeigtIfWrapped = section.Key.GetStringHeight(regularFont, cellInnerWidth);
                    if (sectionHeight < sectionHeigtIfWrapped)
                    {
                        sectionHeight = sectionHeigtIfWrapped;
                    }
                }
            }

            // With no sections on any group, sectionHeight is just the vertical margins and three
            // border widths.
            sectionHeight += verticalMarginSum + sumBorders;

            return (captionHeight, sectionHeight);
        }

        /// <summary>
        /// Group columns on pages, so the sum of their with will not exceed page width.
        /// </summary>
        /// <returns>Columns grouped in pages</returns>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // Walks the columns left to right, sizing each one and starting a new group when the
            // running width reaches the available page width.
            List<RenderColumn> pageColumns = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
            var pageIndex = 0;
            var pageColumnsWidth = 0d;
            var pageWidth = this.GetAvailableWidth();
            var routeColumnsTotal = this.allColumns.Where(c => RouteFieldNames.Contains(c.FieldName)).Count();
            double? routeColumnWidth = null;

            for (int i = 0; i < allColumns.Length; i++)
            {
                var column = allColumns[i];

                // A column's width is the widest of its longest caption word, every formatted row
                // value and the formatted column total, plus the larger of the cell and header
                // horizontal margins.
                var captionWidth = GetCaptionMaxWidth(column);
                var columnMaxWidth = 0d;

                double cellValuesTotal = column.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i)) : 0d;

                foreach (var row in allRows)
                {
                    var rowValues = row.Values.ToArray();
                    var width = GetFormattedCellContent(rowValues[i], column).MeasureString(regularFont).Width;

                    if (captionWidth < width)
                    {
                        captionWidth = width;
                    }

                    if (column.HasTotals)
                    {
                        cellValuesTotal += Convert.ToDouble(rowValues[i]);
                    }
                }

                // A zero total is not measured; the row values and the caption already cover that
                // case.
                if (cellValuesTotal != 0d)
                {
                    var valueWidth = GetFormattedCellContent(cellValuesTotal, column)
                        .MeasureString(regularFont).Width;

                    if (captionWidth < valueWidth)
                    {
                        captionWidth = valueWidth;
                    }
                }

                var cellWidth = reportOptions.CellInnerMargin.Right.DtpPoints
                    + reportOptions.CellInnerMargin.Left.DtpPoints;

                var headerWidth = reportOptions.HeaderInnerMargin.Right.DtpPoints
                        + reportOptions.HeaderInnerMargin.Left.DtpPoints;

                captionWidth += Math.Max(cellWidth, headerWidth);

                // The remarks column ignores its measured width: 120 points, plus the flight
                // signature width when signatures are shown.
                if (column.FieldName.ToUpperInvariant() == remarksFieldName)
                {
                    captionWidth = this.reportOptions.DisplayFlightSignature ? this.reportOptions.FlightSignatureSize.Width.DtpPoints + 120 : 120;
                }

                // Make route columns even
                if (RouteFieldNames.Contains(column.FieldName))
                {
                   // The shared route width is computed once, at the first route column: the width
                   // left on the current group, split evenly over all route columns and floored.
                   // Example: page 700, 300 used, 4 route columns gives 100; a route column
                   // measuring 80 becomes 100 and one measuring 130 stays 130.
                   if (!routeColumnWidth.HasValue)
                   {
                       routeColumnWidth = Math.Floor((pageWidth - pageColumnsWidth) / routeColumnsTotal);
                   }

                   captionWidth = Math.Max(captionWidth, routeColumnWidth.Value);
                }

                pageColumnsWidth += captionWidth;

                // A column that makes the running sum reach or exceed the page width opens a new
                // group and starts its sum, so a group can hold a single column wider than the
                // page.
                if (pageColumnsWidth < pageWidth)
                {
                    pageColumns.Add(new RenderColumn() { Width = captionWidth, Configuration = column });
                }
                else
                {
                    columnsOnPageMap[pageIndex] = pageColumns;
                    pageColumns = new List<RenderColumn>() { new RenderColumn() { Width = captionWidth, Configuration = column } };
                    pageColumnsWidth = captionWidth;

                    pageIndex++;
                }
            }

            // The last open group is stored after the loop.
            columnsOnPageMap[pageIndex] = pageColumns.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Builds a centered two-paragraph text block: a label and, two font sizes below it, the
        /// given minutes split into hours and minutes by ToHoursString and ToMinutesString, with 6
        /// points of inner margin.
        /// </summary>
        private PdfFlowContent GetCarriedForwardHoursContent(double minutes)
        {
            var content = new PdfFormattedContent();
            var paragraph = new PdfFormattedParagraph();
            paragraph.HorizontalAlign = PdfStringHorizontalAlign.Center;

            paragraph.Blocks.Add(new PdfFormattedTextBlock("Flying Hours to be Carried Forward", regularFont));
            content.Paragraphs.Add(paragraph);

            paragraph = new PdfFormattedParagraph();
            paragraph.HorizontalAlign = PdfStringHorizontalAlign.Center;
            paragraph.SpacingBefore = reportOptions.FontSize * 2;
            paragraph.Blocks.Add(new PdfFormattedTextBlock(minutes.ToHoursString() + " Hrs.     " + minutes.ToMinutesString() + " Mins.", regularFont));

            content.Paragraphs.Add(paragraph);

            var flowContent = new PdfFlowTextContent(content);
            flowContent.InnerMargins = new PdfFlowContentMargins(6);
            return flowContent;
        }

        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            // Make the column wide enough for captions which do not split
            return column.Caption
                .Split(' ')
                .Aggregate("", (max, current) => max.Length > current.Length ? max : current)
                .MeasureString(boldFont).Width;
        }

        /// <summary>
        /// Splits the rows into pages by height, using a scratch table with all columns at their
        /// computed widths, then appends three totals rows to each page. Pages are keyed from 0 in
        /// creation order.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            List<RenderRow> pageRows = new List<RenderRow>();
            var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();
            var pageIndex = 0;
            List<RenderColumn> columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();
            // The full four-row header is measured once and subtracted, since every page repeats
            // it.
            var headerTable = this.CreateReportTable(this.allColumns.Count());
            this.AddReportTableHeader(headerTable, columns);
            var availableHeight = this.GetAvailableHeight();
            var headerHeight = headerTable.GetContentHeight(int.MaxValue);
            availableHeight -= headerHeight;

            // Get Table cells not container available height + 4 Total rows
            var table = this.CreateReportTable(this.allColumns.Count());
            // A one-line dummy row gives the height of a single-line row; room for four of them is
            // kept free for the totals rows.
            table.Rows.AddRowWithCells(this.allColumns.Select((_, x) => x.ToString()).ToArray());
            var cellDummyHeight = table.GetContentHeight(int.MaxValue);
            availableHeight -= cellDummyHeight * 4;


            table = this.CreateReportTable(this.allColumns.Count());
            this.SetColumnsWidth(table, columns);
            // tableHeight tracks the scratch table's height, so each row's own height is the
            // change after adding it.
            var tableHeight = table.GetContentHeight(int.MaxValue, true);
            var firstEntryDateColumnIndex = GetColumnIndex(columns, "FLIGHTDATE");
            DateTime? firstEntryDate = new DateTime?();

            for (int index = 0; index < allRows.Length; index++)
            {
                var currentRow = allRows[index];
                this.AddRowWithCells(table, currentRow, columns);
                var newTableHeight = table.GetContentHeight(int.MaxValue, true);
                // A row's height is that change, capped at the whole available height.
                var rowHeight = Math.Min(newTableHeight - tableHeight, availableHeight);
                tableHeight = newTableHeight;

                // A row fits when the table including it stays strictly below the available
                // height.
                bool fits = newTableHeight < availableHeight;

                // It does not fit on the page - add it to the next page
                if (firstEntryDateColumnIndex >= 0 && firstEntryDate.HasValue)
                {
                    // firstEntryDate holds the previous row's date here, so with StartNewPage a
                    // change of month, or of year, from the previous row forces a new page even
                    // when the row fits; other options leave fits untouched.
                    var current = ObjectConverter.Convert<DateTime>(currentRow.Values[firstEntryDateColumnIndex]);
                    switch (this.reportOptions.StartNewPage)
                    {
                        case StartNewPage.EveryMonth:
                            if (current.Year != firstEntryDate.Value.Year || current.Month != firstEntryDate.Value.Month)
                            {
                                fits = false;
                            }
                            break;
                        case StartNewPage.EveryYear:
                            if (current.Year != firstEntryDate.Value.Year)
                            {
                                fits = false;
                            }
                            break;
                    }

                }

                // Table is full, create a new one
                var renderRow = new RenderRow()
                {
                    Height = rowHeight,
                    Type = RowType.Data,
                    FlightId = currentRow.FlightId,
                    DutyPeriodId = currentRow.DutyPeriodId,
                    Values = currentRow.Values
                };

                // On a break the current page is stored and the scratch table restarts holding
                // only this row, so the next height is measured from that row.
                if (fits)
                {
                    pageRows.Add(renderRow);
                }
                else
                {
                    rowsOnPageMap[pageIndex] = pageRows;
                    pageRows = new List<RenderRow>() { renderRow };
                    pageIndex++;
                    table = this.CreateReportTable(this.allColumns.Count());
                    this.SetColumnsWidth(table, columns);
                    this.AddRowWithCells(table, currentRow, columns);
                    tableHeight = table.GetContentHeight(int.MaxValue, true);
                }

                // Save the first Entry date to the Year column
                if (firstEntryDateColumnIndex >= 0)
                {
                    // Updated on every row, so a null date leaves the next row without a date
                    // comparison.
                    var dateValue = currentRow.Values[firstEntryDateColumnIndex];
                    firstEntryDate = dateValue != null ? ObjectConverter.Convert<DateTime?>(dateValue) : null;
                }
            }

            rowsOnPageMap[pageIndex] = pageRows;

            // Addapt total results.
            var totalsRowLabels = this.reportData.PriorTotals.ToArray();
            // totalsRowLabels holds the values brought forward to a page, currentTotals the
            // running totals including it, and grandTotals that page alone. Only flight-time
            // columns accumulate; other entries keep their PriorTotals value or stay null.
            // Example: prior DSEDUALTIME 120 and page rows of 30 and 45 give a page sum of 75,
            // carried forward 195, and 195 brought forward on the next page.
            var grandTotals = new object[this.allColumns.Count()];
            var currentTotals = this.reportData.PriorTotals.ToArray();

            foreach (var rows in rowsOnPageMap)
            {
                // grandTotals is reset for each page, while currentTotals keeps growing across
                // pages.
                grandTotals = new object[this.allColumns.Count()];
                foreach (var row in rows.Value)
                {
                    for (int i = 0; i < row.Values.Count(); i++)
                    {
                        var column = this.allColumns.ElementAt(i);
                        var value = row.Values.ElementAt(i);

                        if (FlightTimeFieldNames.Contains(column.FieldName))
                        {
                            grandTotals[i] = this.CalculateTotal(grandTotals[i], Convert.ToDouble(value));
                            currentTotals[i] = this.CalculateTotal(currentTotals[i], Convert.ToDouble(value));
                        }
                    }
                }

                // The carried-forward figure is the sum of every running total, converted to
                // double with nulls as 0, stored under the row-page key.
                var carriedForwardMinutes = currentTotals.Sum(x => Convert.ToDouble(x));
                this.carriedForwardTotals[rows.Key] = carriedForwardMinutes;

                // Add Totals - But Index's
                rows.Value.Add(new RenderRow() { Height = cellDummyHeight, Type = RowType.TotalsPriorThisPage, Values = totalsRowLabels.ToArray() });
                // Each page ends with brought forward, carried forward and the index row, all at
                // the one-line dummy height; the index row's flight-time values are replaced by
                // (n) labels when the page is drawn.
                rows.Value.Add(new RenderRow() { Height = cellDummyHeight, Type = RowType.TotalsIncludingThisPage, Values = currentTotals.ToArray() });
                rows.Value.Add(new RenderRow() { Height = cellDummyHeight, Type = RowType.TotalsIndex, Values = grandTotals.ToArray() });

                // Copied, so the next page's brought-forward row does not change while
                // currentTotals keeps accumulating.
                totalsRowLabels = currentTotals.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Adds one formatted row to the scratch table, swapping a signed flight's remarks cell for
        /// the composite cell as GenerateSinglePage does, so measured heights include the
        /// signature.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var cells = GetFormattedCells(row.Values, columns).ToArray();
            var tableRow = table.Rows.AddRowWithCells(cells);

            // Style the Remarks Field
            for (int i = 0; i < tableRow.Cells.Count; i++)
            {
                var cell = tableRow.Cells[i] as PdfFlowTableStringCell;

                if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && this.reportOptions.DisplayFlightSignature && this.reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var signature = this.reportData.SignaturesContainer[row.FlightId];
                    var compositeCell = GetSignatureRemarksCell(
                        this.reportOptions.FlightSignatureSize, this.reportOptions.CellInnerMargin,
                        signature, cell.Content);

                    tableRow.Cells[i] = compositeCell;
                }
            }
        }

        /// <summary>
        /// Case-insensitive lookup of a field's position in the given column sequence; callers
        /// treat a negative result as no such column.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            var column = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);

            return columns.ToList().IndexOf(column);
        }

        /// <summary>
        /// Formats each value with the column at the same position; the number of values drives the
        /// loop, so the columns must have at least as many entries.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var result = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++)
            {
                var value = rowValues.ElementAt(i);

                var fieldConfiguration = columns.ElementAt(i).Configuration;
                var cellContent = GetFormattedCellContent(value, fieldConfiguration);
                result.Add(cellContent);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Builds four header rows in which every column fills exactly four rows. An unsectioned
        /// column gets one caption cell spanning four rows, or three for flight-time columns, which
        /// then take an index cell. A sectioned column gets a section cell, spanning two rows
        /// without a subsection, then a subsection cell, then a caption spanning two rows unless it
        /// is flight-time, then an index cell.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            HashSet<string> sections = new HashSet<string>();
            PdfFlowTableStringCell sectionCell = null;

            // Add first row main captions, need two rows if some cells will be two rows high
            var subHeaderRow = table.HeaderRows.Add();
            // Columns of one section must be adjacent: sectionCell is the last section cell
            // created, and each later column of an already seen section widens that cell.
            foreach (var columnData in columns)
            {
                var column = columnData.Configuration;
                if (string.IsNullOrWhiteSpace(column.Section))
                {
                    int rowSpan = FlightTimeFieldNames.Contains(column.FieldName) ? 3 : 4;
                    subHeaderRow.Cells.Add(new PdfFlowTableStringCell(column.Caption) { RowSpan = (uint)rowSpan });
                }
                else
                {
                    if (sections.Contains(column.Section))
                    {
                        sectionCell.ColSpan += 1;
                    }
                    else
                    {
                        sectionCell = new PdfFlowTableStringCell(column.Section);
                        subHeaderRow.Cells.Add(sectionCell);
                        if (string.IsNullOrWhiteSpace(column.SubSection))
                        {
                            sectionCell.RowSpan = 2;
                        }

                        sections.Add(column.Section);
                    }
                }
            }

            sections = new HashSet<string>();
            var subSectionRow = table.HeaderRows.Add();

            // Add second row sub sections - excluding single cells
            foreach (var columnData in columns)
            {
                var column = columnData.Configuration;

                if (!string.IsNullOrWhiteSpace(column.SubSection))
                {
                    // Subsections are keyed by section plus subsection, so "Day" under two
                    // different sections gives two separate cells.
                    if (sections.Contains(column.Section + column.SubSection))
                    {
                        sectionCell.ColSpan += 1;
                    }
                    else
                    {
                        sectionCell = new PdfFlowTableStringCell(column.SubSection);
                        subSectionRow.Cells.Add(sectionCell);
                        sections.Add(column.Section + column.SubSection);
                    }
                }
            }

            var columnCaptionRow = table.HeaderRows.Add();

            // Add third row captions - Again excluding upso cells
            foreach (var columnData in columns)
            {
                var column = columnData.Configuration;

                if (!string.IsNullOrWhiteSpace(column.Section))
                {
                    var cell = new PdfFlowTableStringCell(column.Caption);
                    if (!FlightTimeFieldNames.Contains(column.FieldName))
                    {
                        // Non-flight-time sectioned captions also cover the fourth row, since they
                        // get no index cell.
                        cell.RowSpan = 2;
                    }

                    columnCaptionRow.Cells.Add(cell);
                }
            }

            var columnIndexRow = table.HeaderRows.Add();

            // Add fourth row indexes - Again excluding upso cells
            int tidx = 1;
            // Index labels count the flight-time columns of this table from (1), left to right.
            foreach (var columnData in columns)
            {
                var column = columnData.Configuration;

                if (FlightTimeFieldNames.Contains(column.FieldName))
                {
                    columnIndexRow.Cells.Add((new PdfFlowTableStringCell($"({tidx++})")));
                }
            }

            // The section and caption rows use the measured minimum heights; the subsection and
            // index rows are one font line plus vertical header margins.
            subHeaderRow.MinHeight = this.sectionHeight;
            columnCaptionRow.MinHeight = this.captionHeight;
            var rowHeight = reportOptions.FontSize + this.reportOptions.HeaderInnerMargin.Top.DtpPoints + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            subSectionRow.MinHeight = rowHeight;
            columnIndexRow.MinHeight = rowHeight;

            this.StyleReportTableHeaderRow(subHeaderRow);
            this.StyleReportTableHeaderRow(subSectionRow);
            this.StyleReportTableHeaderRow(columnCaptionRow);
            this.StyleReportTableHeaderRow(columnIndexRow);
        }

        /// <summary>
        /// Gives every header cell centered alignment and header margins; string cells also get
        /// black regular text that wraps at word boundaries.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (PdfFlowTableCell cell in headerRow.Cells)
            {
                if (cell is PdfFlowTableStringCell cellStr)
                {
                    cellStr.Color = new PdfBrush(PdfRgbColor.Black);
                    cellStr.Font = this.regularFont;
                    cellStr.Multiline = true;
                    cellStr.ForceLongWordsWrap = false;
                }

                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Turns a raw value into cell text by field type; null always gives an empty string. DATE
        /// shows day and month, FLIGHTTIME uses the configured flight time format, TIMEOFDAY
        /// expects a string and applies the UTC, granularity and time-type options, BOOL gives a
        /// check mark when true, and other types use Convert.ToString.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string result = string.Empty;

            if (value == null)
            {
                return result;
            }

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    result = (value != null ? ObjectConverter.Convert<DateTime?>(value) : null).FormatDateForDisplay("dd/MM");
                    break;
                case "FLIGHTTIME":
                    result = Convert.ToDouble(value).ToFormattedString(this.reportOptions.FlightTimeFormat);
                    break;
                case "TIMEOFDAY":
                    result = ((string)value).GetTimeOfDayValue(this.reportOptions.UtcFormat, this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    result = (Convert.ToBoolean(value)) ? "✓" : string.Empty;
                    break;
                default:
                    result = Convert.ToString(value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Default field list for this layout. Its order is the column order: same-section columns
        /// are adjacent as AddReportTableHeader needs, and the flight-time field names match
        /// FlightTimeFieldNames. Nine of these fields are in FirstPageFieldNames, so with this list
        /// the totals caption spans nine columns.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration() { Section = "Year", Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration() { Section = "Aircraft", Caption = "Type", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration() { Section = "Aircraft", Caption = "Reg'n", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration() { Caption = "Pilot in Command", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
                new FieldConfiguration() { Caption = "Co-Pilot or Student", FieldName = "NAMEOFSIC", FieldType = "PERSON" },
                new FieldConfiguration() { Section = "Details of Flight", Caption = "From", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration() { Section = "Details of Flight", Caption = "To", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration() { Section = "Details of Flight", Caption = "Departure", FieldName = "DEPARTURETIME", FieldType = "TIMEOFDAY" },
                new FieldConfiguration() { Section = "Details of Flight", Caption = "Arrival", FieldName = "ARRIVALTIME", FieldType = "TIMEOFDAY" },

                // Single Engine column
                new FieldConfiguration() { Section = "Single-engined Aircraft", SubSection = "Day", Caption = "Dual", FieldName = "DSEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Single-engined Aircraft", SubSection = "Day", Caption = "P.in\u2000C.", FieldName = "DSEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Single-engined Aircraft", SubSection = "Night", Caption = "Dual", FieldName = "NSEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Single-engined Aircraft", SubSection = "Night", Caption = "P.in\u2000C.", FieldName = "NSEPICTIME", FieldType = "FLIGHTTIME" },

                // Two Pilot/Crew column
                new FieldConfiguration() { Section = "Multi-engined Aircraft", SubSection = "Day", Caption = "Dual", FieldName = "DMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Multi-engined Aircraft", SubSection = "Day", Caption = "P.in\u2000C.", FieldName = "DMEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Multi-engined Aircraft", SubSection = "Day", Caption = "Co-pilot", FieldName = "DMESICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Multi-engined Aircraft", SubSection = "Day", Caption = "PI(US)", FieldName = "DMEPICUSTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Multi-engined Aircraft", SubSection = "Night", Caption = "Dual", FieldName = "NMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Multi-engined Aircraft", SubSection = "Night", Caption = "P.in\u2000C.", FieldName = "NMEPICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Multi-engined Aircraft", SubSection = "Night", Caption = "Co-pilot", FieldName = "NMESICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "Multi-engined Aircraft", SubSection = "Night", Caption = "PI(US)", FieldName = "NMEPICUSTIME", FieldType = "FLIGHTTIME" },

                // Others
                new FieldConfiguration() { Caption = "Instrument Flight", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "F/NAV F/ENG RTO Other Flying", FieldName = "ANYOTHERFLYING", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "Remarks", FieldName = "ETCTEXT", FieldType = "ETCTEXT" }
        };
        }
    }
}
