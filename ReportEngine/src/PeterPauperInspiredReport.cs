/*
 * Lays out a flight logbook as a paginated PDF table with grouped section headers, striped data
 * rows and three totals rows on every page. GeneratePages drives the work in a fixed order.
 * CalculateColumnsOnPage measures every column and packs the columns into horizontal sheets.
 * CalculateMinHeaderRowHeight stores the header row heights in fields. CalculateRowsOnPage
 * measures rows in scratch tables to split them into vertical pages and appends the totals. Each
 * row page is then rendered once per column sheet by GenerateSinglePage, which relies on index i
 * of a row's Values belonging to column i of the configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ReportEngine.Helpers;
using Vici.Core;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    /// <summary>
    /// Report variant with a tinted page background, logbook-style grouped column headers and
    /// per-page totals. The constructor subscribes to the document's page creation, so every page
    /// the flow document adds afterwards gets the background.
    /// </summary>
    public class PeterPauperInspiredReport : FlowReport
    {
        private readonly PeterPauperInspiredReportOptions reportOptions;
        private readonly PeterPauperInspiredReportData reportData;

        /// <summary>
        /// Columns and rows are copied to arrays because every later step addresses them by
        /// position. Column i here matches value i in each row's Values and entry i of the prior
        /// totals.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        /// <summary>
        /// Data rows in input order; CalculateRowsOnPage walks them in this order, so page breaks,
        /// date breaks and running totals all follow it.
        /// </summary>
        private readonly LogbookRowConfiguration[] allRows;
        
        /// <summary>
        /// Recomputed at the start of every GenerateSinglePage call from the contact option and the
        /// logo, so it only holds a meaningful value within that call.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Set by GeneratePages before any table is built and read by AddReportTableHeader as
        /// minimum heights, so header rows in the scratch tables used for measuring match those in
        /// the rendered sheets.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;

        /// <summary>
        /// The light brush fills every page; the darker one stripes data rows at even positions in
        /// GenerateSinglePage.
        /// </summary>
        private PdfBrush backgroundBrush;
        private PdfBrush darkBackgroundBrush;

        public PeterPauperInspiredReport(PeterPauperInspiredReportOptions reportOptions, PeterPauperInspiredReportData reportData) : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            this.allColumns = reportData.Columns.ToArray();
            this.allRows = reportData.Rows.ToArray();

            this.backgroundBrush = new PdfBrush(new PdfRgbColor(210,234,212));
            this.darkBackgroundBrush = new PdfBrush(new PdfRgbColor(200, 222, 199));
            
            // Attaching the handler here means each page the flow document creates is painted with
            // the background rectangle as it is created.
            this.Document.PageCreated += Document_PageCreated;
        }

        /// <summary>
        /// Kept upper case because most checks upper-case the configured field name before
        /// comparing against these values.
        /// </summary>
        readonly string remarksFieldName = "ETCTEXT";
        readonly string departureFieldName = "DEPARTUREAIRPORT";
        readonly string arrivalFieldName = "ARRIVALAIRPORT";

        /// <summary>
        /// Fills the whole page, from the origin to the configured page size converted to points,
        /// with the light background brush.
        /// </summary>
        private void Document_PageCreated(object sender, PdfFlowPageCreatedEventArgs e)
        {
            Size size = reportOptions.PageSize;
            e.Page.Graphics.DrawRectangle(backgroundBrush, 0, 0, size.Width.DtpPoints, size.Height.DtpPoints);
        }

        /// <summary>
        /// The three calculations must run in this order: header heights need the final column
        /// widths, and row measuring builds header rows whose minimum heights come from the fields
        /// set by the second call.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = CalculateColumnsOnPage();
            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);
            Dictionary<int, List<RenderRow>> rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

            List<FlowPage> resultPages = new List<FlowPage>();
            // Flips after every sheet across all row pages rather than per row page, so
            // consecutive sheets in output order alternate parity, which GetPageMargin then uses
            // to choose their margins.
            bool isOddPage = false;

            foreach (KeyValuePair<int, List<RenderRow>> rowsOnPage in rowsOnPageMap)
            {
                // Despite its name this counts columns: it is the offset into each row's values
                // where the current column sheet starts, and it resets for every row page.
                int skipRows = 0;
                int takeRows = 0;

                List<FlowPage> sheets = new List<FlowPage>();

                foreach (KeyValuePair<int, IEnumerable<RenderColumn>> columnsOnPage in columnsOnPageMap)
                {
                    LogbookViewPageDescriptor viewDescriptor = new LogbookViewPageDescriptor { PageNumber = rowsOnPage.Key };
                    // Example: with sheets of 12 and 9 columns, the first sheet takes values 0 to
                    // 11 and the second skips 12 and takes the next 9.
                    takeRows = columnsOnPage.Value.Count();
                    viewDescriptor.Columns = columnsOnPage.Value.ToArray();
                    // Each sheet gets new RenderRow objects whose Values are a deferred Skip/Take
                    // over the original values, so every sheet reads from the same row data
                    // without copying it.
                    viewDescriptor.Rows = rowsOnPage.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows)
                    });

                    // PageIndex is the column sheet; GenerateSinglePage draws the contact header,
                    // the totals captions and the pilot signature cell only when it is 0.
                    viewDescriptor.PageIndex = columnsOnPage.Key;
                    viewDescriptor.IsOddPage = isOddPage;

                    FlowPage sheet = this.GenerateSinglePage(viewDescriptor);
                    sheets.Add(sheet);

                    skipRows += takeRows;
                    isOddPage = !isOddPage;
                }

                // Output order is every column sheet of row page 0, then every sheet of row page
                // 1, and so on.
                resultPages.AddRange(sheets);
            }
            
            return resultPages;
        }

        /// <summary>
        /// Builds one sheet: an optional header, then a table of this sheet's columns holding the
        /// data rows and the three totals rows appended by CalculateRowsOnPage. The header height
        /// is worked out first so that sheets without header content can still reserve the same
        /// space at the top.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            FlowPage result = new FlowPage { PageDescriptor = pageDescriptor };
            
            // The header height is the measured height of the contact text chosen by the option,
            // in the regular font; the multiline measure is used for setup contact info. Any other
            // option gives 0.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = reportData.ContactName.MeasureString(regularFont).Height;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
                    break;
                default:
                    pageHeaderHeight = 0;
                    break;
            }

            if (IsLogoAvailable())
            {
                // Example: contact text 20 points high, a 40-point logo and a 6-point bottom
                // margin give 46. Without a logo the bottom margin is not added to the height.
                pageHeaderHeight = Math.Max(pageHeaderHeight, this.logoHeight) + this.headerBottomMargin;
            }

            // A height of 0 means neither contact text nor logo, and the sheet gets no header
            // object at all.
            if (pageHeaderHeight != 0)
            {
                PdfFlowDocumentHeader header = new PdfFlowDocumentHeader();

                // Only the first column sheet shows the contact details; the other sheets get an
                // empty header whose top margin grows by the same height, so their tables start at
                // the same vertical position as on the first sheet.
                if (pageDescriptor.PageIndex == 0)
                {
                    Margin margin = reportOptions.GetPageMargin(result.PageDescriptor.IsOddPage);

                    header.TopMargin = margin.Top.DtpPoints;

                    string contactInfoHeader;
                    switch (reportOptions.Contact)
                    {
                        case Contact.Name:
                            contactInfoHeader = reportData.ContactName;
                            break;
                        case Contact.FromSetup:
                            contactInfoHeader = reportData.ContactInfo;
                            break;
                        default:
                            contactInfoHeader = string.Empty;
                            break;
                    }

                    // Without a logo the contact text is a single formatted text block in the
                    // regular font; with one, a two-cell table places the logo first at logoHeight
                    // and the centred multiline contact text beside it.
                    PdfImage logoImage = this.GetLogoImage();

                    if (logoImage == null)
                    {
                        PdfFormattedContent formattedContent = new PdfFormattedContent(contactInfoHeader);
                        (formattedContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;

                        PdfFlowTextContent flowTextInfoContent = new PdfFlowTextContent(formattedContent);
                        flowTextInfoContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);
                        
                        header.Content.Add(flowTextInfoContent);
                    }
                    else
                    {
                        PdfFlowTableContent flowTableInfoContent = new PdfFlowTableContent(2);
                        flowTableInfoContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);
                        var row = flowTableInfoContent.Rows.AddRowWithCells(logoImage, contactInfoHeader);
                        ((row.Cells[0] as PdfFlowTableImageCell)).ImageHeight = this.logoHeight;
                        (row.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                        (row.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
                        row.Cells[1].HorizontalAlign = PdfGraphicAlign.Center;
                        
                        header.Content.Add(flowTableInfoContent);
                    }
                }
                else
                {
                    Margin margin = reportOptions.GetPageMargin(result.PageDescriptor.IsOddPage);

                    header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
                }

                result.Header = header;
            }

            // Widths come from CalculateColumnsOnPage and are set as absolute points, so the table
            // is as wide as the sum of its columns rather than stretched to the page.
            RenderColumn[] columns = pageDescriptor.Columns.ToArray();
            PdfFlowTableContent reportTable = CreateReportTable(columns.Count());
            AddReportTableHeader(reportTable, columns);

            for (int i = 0; i < reportTable.Columns.Count; i++)
            {
                PdfFlowTableColumn columnInfo = reportTable.Columns[i];
                columnInfo.VerticalAlign = PdfGraphicAlign.Center;
                columnInfo.HorizontalAlign = PdfGraphicAlign.Center;
                columnInfo.Width = columns.ElementAt(i).Width;
                columnInfo.WidthIsRelativeToTable = false;
            }

            // merge paired flights 
            int indexDepartureColumn = this.GetColumnIndex(columns, departureFieldName);
            int indexArrivalColumn = this.GetColumnIndex(columns, arrivalFieldName);

            // Merging needs both airport columns on this sheet at positions above 0.
            // onlyPairedColumns is true when neither is present and selects the smaller value
            // offsets below; a sheet without them therefore drops one value less from its totals
            // rows.
            bool mergePairedFlights = indexDepartureColumn > 0 && indexArrivalColumn > 0;
            
            // no paired columns
            bool onlyPairedColumns = indexDepartureColumn < 0 && indexArrivalColumn < 0;


            // Rows arrive as data rows followed by the three totals rows, each carrying the height
            // measured during pagination; data rows at even positions (0, 2, 4 and so on) get the
            // darker brush after their cells are styled.
            var rows = pageDescriptor.Rows.ToArray();
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                RenderRow row = rows[rowIndex];

                // Values were already sliced to this sheet, so they pair position by position with
                // the sheet's columns.
                string[] values = GetFormattedCells(row.Values, columns);

                // Both counts stay 0 except for totals rows on the first sheet, where the leading
                // non-total columns are folded into the signature cell and the caption cell.
                int skipRowsCount = 0;
                int expandColumnsCount = 0;
                int departureIndex = 0;

                // if we display paired column, but not show total cell - display only "ETC Endorsement" value
                departureIndex = onlyPairedColumns ? 0 : 1;

                // totals of current page
                if (row.Type == RowType.TotalsThisPage)
                {
                    // The page-totals row keeps one value more than the two rows below it, because
                    // its first cell also becomes the signature cell that spans all three totals
                    // rows.
                    departureIndex = onlyPairedColumns ? 1 : 2;
                }

                // set header on the first page
                if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    // we don't need caption on totals if we mark cells as "paired"
                    skipRowsCount = columns.TakeWhile(c => c.Configuration.FieldName != departureFieldName && c.Configuration.HasTotals == false).Count();
                    // Example: with DATE, aircraft type, ident, FROM and TO all without totals and
                    // DURATION the first column with totals, skipRowsCount is 3 because it stops
                    // at FROM, and expandColumnsCount is 5.
                    expandColumnsCount = columns.TakeWhile(c => c.Configuration.HasTotals == false).Count();
                    // Continuing the example, the page-totals row skips 3 values and starts at
                    // FROM, while the other totals rows skip 4 and start at TO; the first kept
                    // cells then stand in for the spanned signature and caption columns.
                    values = values.Skip(expandColumnsCount - departureIndex).ToArray();                    
                }

                // MinHeight is the height measured while paginating, so rendering cannot make the
                // row shorter than the space reserved for it on the page.
                PdfFlowTableRow reportRow = reportTable.Rows.AddRowWithCells(values);
                reportRow.MinHeight = row.Height;

                // add custom decoration
                for (int index = 0; index < reportRow.Cells.Count; index++)
                {
                    PdfFlowTableCell cell = reportRow.Cells[index];

                    PdfFlowTableStringCell stringCell = (PdfFlowTableStringCell)cell;
                    FieldConfiguration currentColumnConfig = columns[index].Configuration;

                    // Remarks text is left-aligned; every other column keeps the centred alignment
                    // set on the table columns above.
                    if (currentColumnConfig.FieldName.ToUpperInvariant() == remarksFieldName)
                    {
                        cell.HorizontalAlign = PdfGraphicAlign.Left;
                    }

                    // Remarks cells of flights with a stored signature become composite cells
                    // built from the image path and the formatted text, matching what
                    // AddRowWithCells built when the row height was measured.
                    if (currentColumnConfig.FieldName == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        string signaturePath = reportData.SignaturesContainer[row.FlightId];                        
                        PdfFlowTableCompositeCell signatureCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signaturePath, stringCell.Content);
                        reportRow.Cells[index] = signatureCell;
                    }

                    // mark totals cell
                    if (this.IsTotalsRow(row.Type))
                    {
                        // Maps a cell back to its column. On the first sheet totals rows dropped
                        // expandColumnsCount minus departureIndex leading values, so that offset
                        // is added back. Example: page totals with offset 3 map cell 2 to column
                        // 5.
                        int currentColumnIndex = expandColumnsCount == 0 ? index : index + expandColumnsCount - departureIndex;

                        // Range guard for the mapped index; totals cells inside it get a full
                        // black border in the configured border width.
                        if (currentColumnIndex >= 0 && currentColumnIndex < columns.Length)
                        {
                            RenderColumn currentColumn = columns[currentColumnIndex];

                            cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));

                            // Only the first cell of the page-totals row on the first sheet
                            // becomes the signature cell. It spans 3 rows, covering all totals
                            // rows, and skipRowsCount columns, which is why the two rows below
                            // start with fewer values. Its content is added only when
                            // PilotsSignature is set; otherwise it stays an empty block.
                            if (skipRowsCount >= 1 && pageDescriptor.PageIndex == 0 && index == 0 && currentColumn.Configuration.HasTotals == false && row.Type == RowType.TotalsThisPage)
                            {
                                PdfFlowTableCompositeCell pilotsSignatureCell = new PdfFlowTableCompositeCell
                                {
                                    RowSpan = 3,
                                    ColSpan = (uint)skipRowsCount,
                                    VerticalAlign = PdfGraphicAlign.Center
                                };

                                if (reportOptions.PilotsSignature)
                                    pilotsSignatureCell.Content.Add(this.GetPilotSignatureContent());

                                reportRow.Cells[index] = pilotsSignatureCell;
                            }

                            if (mergePairedFlights)
                            {
                                // The caption cell is the one right after the signature cell in
                                // the page-totals row and the first cell in the other totals rows.
                                // Spanning two columns, it covers FROM and TO and shows the row's
                                // caption instead of a totals value.
                                if ((row.Type == RowType.TotalsThisPage && index == 1) || (row.Type != RowType.TotalsThisPage && index == 0))
                                {
                                    if (pageDescriptor.PageIndex == 0)
                                    {
                                        cell.ColSpan = 2;
                                        stringCell.Content = GetTotalsCaption(row.Type);
                                        stringCell.HorizontalAlign = PdfGraphicAlign.Left;
                                        stringCell.Font = regularFont;
                                    }
                                }
                            }
                        }
                    }
                }

                // colorize cell
                if (rowIndex % 2 == 0)
                {
                    // check if is data type
                    if (row.Type == RowType.Data)
                        reportRow.Background = darkBackgroundBrush;
                }
                
            }
            result.Content.Add(reportTable);

            return result;
        }

        /// <summary>
        /// Calculate caption row and section row height
        /// </summary>
        /// <param name="columnsOnPageMap"></param>
        /// caption height, section height
        /// <returns></returns>
        private (double, double) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // calculate section/caption row header height
            double margintTop = this.reportOptions.HeaderInnerMargin.Top.DtpPoints + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            // Text width in each header cell is the column width minus the left and right header
            // margins; the vertical margins and the border allowance are added to the tallest text
            // afterwards.
            double marginLeftRight = this.reportOptions.HeaderInnerMargin.Left.DtpPoints + this.reportOptions.HeaderInnerMargin.Right.DtpPoints;
            double borders = this.reportOptions.BorderWidth.DtpPoints * 3; // borders by 3 tmes in header rows, real size will be calculated on rendering second time
            
            double captionRowHeight = 0;

            // Caption height is the maximum over the columns of all sheets together, so every
            // sheet's caption row gets the same minimum height.
            foreach (RenderColumn column in columnsOnPageMap.Select(c => c.Value).SelectMany(c => c))
            {
                FieldConfiguration fieldConfiguration = column.Configuration;

                double fillWidth = column.Width - marginLeftRight;
                double captionHeight = fieldConfiguration.Caption.GetStringHeight(this.regularFont, fillWidth);

                if (captionRowHeight < captionHeight)
                    captionRowHeight = captionHeight;
            }

            captionRowHeight += margintTop + borders;

            double sectionRowHeight = 0;

            // Section widths are summed per sheet, since a section split across two sheets only
            // has the width of its own part on each of them.
            foreach (KeyValuePair<int, IEnumerable<RenderColumn>> onPage in columnsOnPageMap)
            {
                Dictionary<string, double> onPageSections = new Dictionary<string, double>();
                foreach (RenderColumn column in onPage.Value)
                {
                    string section = column.Configuration.Section;
                    if (string.IsNullOrWhiteSpace(section)) continue;

                    if (onPageSections.ContainsKey(section))
                        onPageSections[section] += column.Width;
                    else
                        onPageSections.Add(section, column.Width);
                }

                // Example: a section with columns of 40 and 50 points on one sheet is measured in
                // 90 points minus the horizontal header margins.
                foreach (KeyValuePair<string, double> onPageSection in onPageSections)
                {
                    double textMaxWidth = onPageSection.Value - marginLeftRight;
                    double stringHeight = onPageSection.Key.GetStringHeight(this.regularFont, textMaxWidth);
                    if (sectionRowHeight < stringHeight)
                        sectionRowHeight = stringHeight;
                }
            }

            // A layout with no sections still gets the margins and border allowance as its section
            // row height.
            sectionRowHeight += margintTop + borders;

            return (captionRowHeight, sectionRowHeight);
        }

        /// <summary>
        /// Computes each column's width in points and packs the columns left to right into sheets
        /// that fit the available width. The returned keys are sheet indexes starting at 0.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // The minimum is applied inside the row loop, so with no rows a column is only as wide
            // as its longest caption word plus margins.
            int minColumnWidth = reportOptions.FontSize * 2;

            List<RenderColumn> columns = new List<RenderColumn>();
            for (int i = 0; i < allColumns.Length; i++)
            {
                FieldConfiguration fieldConfiguration = allColumns[i];

                // Starts from the longest caption word in bold, so captions may wrap between words
                // but no single word has to break.
                double maxColumnWidth = GetTextMaxWidth(fieldConfiguration.Caption);
                // Prior totals are summed with all row values, so the width also fits the final
                // to-date total shown in the last totals row, not just the data.
                double totalColumnSum = fieldConfiguration.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i)) : 0;

                foreach (LogbookRowConfiguration rowConfiguration in allRows)
                {
                    var rowValues = rowConfiguration.Values.ToArray();

                    string displayedContent = GetFormattedCellContent(rowValues[i], fieldConfiguration);

                    // Each cell is measured as it will be displayed, using the same formatting
                    // routine as rendering.
                    double stringMaxWidth = displayedContent.MeasureString(regularFont).Width;

                    if (maxColumnWidth < stringMaxWidth)
                        maxColumnWidth = stringMaxWidth;

                    if (maxColumnWidth < minColumnWidth)
                        maxColumnWidth = minColumnWidth;

                    if (fieldConfiguration.HasTotals)
                        totalColumnSum += Convert.ToDouble(rowValues[i]);
                }

                // Totals can be bigger than it's content margin
                if (totalColumnSum != 0)
                {
                    // Example: single-flight values of 1.5 stay narrow, but a to-date total
                    // formatted as 1234.5 may be wider and then sets the column width.
                    double totalStringMaxWidth = GetFormattedCellContent(totalColumnSum, fieldConfiguration).MeasureString(regularFont).Width;
                    if (maxColumnWidth < totalStringMaxWidth)
                        maxColumnWidth = totalStringMaxWidth;
                }

                // calculate inner margin of column
                double columnFillWidth = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
                // The wider of the data-cell and header-cell horizontal margins is added, so both
                // the values and the caption have room in the same column.
                double headerCellFillWidth = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;

                // add borders and inner margin
                maxColumnWidth += Math.Max(columnFillWidth, headerCellFillWidth);

                // fix "remarks" column width
                if (fieldConfiguration.FieldName.ToUpperInvariant() == remarksFieldName)
                {
                    // The remarks column ignores all measurements and gets 250 points; the section
                    // widening below can still add to it.
                    maxColumnWidth = 250;
                }

                columns.Add(new RenderColumn { Width = maxColumnWidth, Configuration = fieldConfiguration });
            }

            // calculate column width for section headers
            Dictionary<string, double> sectionNames = new Dictionary<string, double>();

            // Sums the widths of all columns of each section across the whole report, before the
            // columns are split into sheets.
            foreach (RenderColumn column in columns)
            {
                string section = column.Configuration.Section;

                if (string.IsNullOrWhiteSpace(section)) continue;
                if (sectionNames.ContainsKey(section))
                    sectionNames[section] += column.Width;
                else
                    sectionNames.Add(section, column.Width);
            }

            // widen columns for section width
            foreach (RenderColumn column in columns)
            {
                FieldConfiguration config = column.Configuration; 
                double sectionTextMaxWidth = GetTextMaxWidth(config.Section);

                string section = config.Section;
                if (string.IsNullOrWhiteSpace(section)) continue;
                // This runs once per column of a section. After the first pass widens the columns,
                // the section sum is updated, so the other columns of that section are not widened
                // again.
                if (sectionTextMaxWidth > sectionNames[section])
                {
                    var expandableColumns = columns.Where(c => c.Configuration.Section.ToUpperInvariant() == config.Section.ToUpperInvariant());
                    // Example: a section whose longest word needs 60 points over two columns
                    // totalling 45 gives each column 7.5 more points, and the stored sum becomes
                    // 60.
                    double log = (sectionTextMaxWidth - sectionNames[section]) / expandableColumns.Count();

                    foreach (RenderColumn expandableColumn in expandableColumns)
                    {
                        expandableColumn.Width += log;
                    }
                    sectionNames[section] = sectionTextMaxWidth;
                }
            }

            List<RenderColumn> columnsOnPage = new List<RenderColumn>();
            Dictionary<int, IEnumerable<RenderColumn>> result = new Dictionary<int, IEnumerable<RenderColumn>>();

            int pageIndex = 0;
            double currentWidth = 0;
            // Greedy packing: columns are added while the running width stays strictly below the
            // available width; the first column that reaches it starts the next sheet, and the
            // running width restarts from that column's width.
            double availableWidth = GetAvailableWidth();

            for (int i = 0; i < columns.Count; i++)
            {
                RenderColumn currentColumn = columns[i];

                currentWidth += currentColumn.Width;

                if (currentWidth < availableWidth)
                {
                    columnsOnPage.Add(currentColumn);
                }
                else
                {
                    // A column wider than the page still forms a sheet of its own, because it is
                    // put into a fresh list without being tested again.
                    result[pageIndex] = columnsOnPage;

                    columnsOnPage = new List<RenderColumn>() { currentColumn };
                    currentWidth = currentColumn.Width;
                    pageIndex++;
                }
            }

            // The last, possibly partial, sheet is stored after the loop.
            result[pageIndex] = columnsOnPage.ToArray();
            return result;
        }

        /// <summary>
        /// Splits data rows into vertical pages by measuring them in scratch tables of all columns,
        /// then appends page, previous and to-date totals rows to every page. Returned keys are
        /// page indexes starting at 0.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            List<RenderRow> rowsOnPage = new List<RenderRow>();
            Dictionary<int, List<RenderRow>> rowsOnPageMap = new Dictionary<int, List<RenderRow>>();

            int pageIndex = 0;

            // This local list of render columns hides the field of the same name; the field,
            // reached through this.allColumns, holds the configurations and has the same count.
            List<RenderColumn> allColumns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            // The first scratch table only measures the two header rows, whose minimum heights
            // come from the fields set earlier in GeneratePages.
            PdfFlowTableContent reportTable = this.CreateReportTable(this.allColumns.Count());
            AddReportTableHeader(reportTable, allColumns);

            double availableHeight = GetAvailableHeight();
            double headerHeight = reportTable.GetContentHeight(Int32.MaxValue);
            availableHeight -= headerHeight;
            reportTable = CreateReportTable(this.allColumns.Count());


            // A row of short index strings gives the height of a one-line row, which is also used
            // as the height of every totals row.
            reportTable.Rows.AddRowWithCells(this.allColumns.Select((x, index) => index.ToString()).ToArray());
            double footerHeight = reportTable.GetContentHeight(Int32.MaxValue);
            availableHeight -= footerHeight * 4; // four totals + table footer

            // Main table to be rendered. If we split rows to many pages, this value will be used for calculations.
            reportTable = CreateReportTable(this.allColumns.Count());
            SetColumnsWidth(reportTable, allColumns);

            // Height of the empty table, used as the baseline; each row's height is the growth of
            // the table after adding it.
            double previousHeight = reportTable.GetContentHeight(Int32.MaxValue, zeroHeight: true);

            DateTime? previousFlightDate = null;
            // -1 when no FLIGHTDATE column exists, which disables date-driven page breaks
            // entirely.
            int dateIndex = GetColumnIndex(allColumns, "FLIGHTDATE");

            for (int rowIndex = 0; rowIndex < this.allRows.Count(); rowIndex++)
            {
                LogbookRowConfiguration row = this.allRows[rowIndex];
                
                AddRowWithCells(reportTable, row, allColumns);
                double currentHeight = reportTable.GetContentHeight(Int32.MaxValue, zeroHeight: true);
                // A row taller than the whole page is recorded with the available height as its
                // height.
                double rowHeight = Math.Min(currentHeight - previousHeight, availableHeight);
                previousHeight = currentHeight;

                // The test uses the scratch table's total height, which accumulates every row
                // placed on the current page so far.
                bool fits = currentHeight < availableHeight;

                // should a data row be put to the next page because the date was changed?
                if (dateIndex >= 0 && previousFlightDate.HasValue)
                {
                    // Runs only when the previous row had a date. Example: with EveryMonth a March
                    // flight following a February flight forces a new page even when it would fit;
                    // with EveryYear only a year change does.
                    DateTime currentFlightDate = row.Values[dateIndex].Convert<DateTime>();

                    switch (reportOptions.StartNewPage)
                    {
                        case StartNewPage.EveryMonth:
                            if (currentFlightDate.Year != previousFlightDate.Value.Year || currentFlightDate.Month != previousFlightDate.Value.Month)
                            {
                                fits = false;
                            }
                            break;
                        case StartNewPage.EveryYear:
                            if (currentFlightDate.Year != previousFlightDate.Value.Year)
                            {
                                fits = false;
                            }
                            break;
                        default:
                            break;
                    }
                }


                // The RenderRow keeps the original Values, so GeneratePages can later slice them
                // per sheet using positions over all columns.
                RenderRow r = new RenderRow() {
                    Height = rowHeight,
                    Type = RowType.Data,
                    FlightId = row.FlightId,
                    DutyPeriodId = row.DutyPeriodId,
                    Values = row.Values
                };

                if (fits)
                {
                    rowsOnPage.Add(r);
                }
                else
                {
                    // A row that does not fit closes the current page and opens the next one with
                    // itself.
                    rowsOnPageMap[pageIndex] = rowsOnPage;
                    rowsOnPage = new List<RenderRow>() { r };
                    pageIndex++;

                    // Cause we have new page, new table and should recalculate it once again,
                    reportTable = CreateReportTable(this.allColumns.Count());
                    SetColumnsWidth(reportTable, allColumns);
                    AddRowWithCells(reportTable, row, allColumns);
                    // The new scratch table holds only this row, so its height counts toward the
                    // new page, and it becomes the baseline for the next row's growth.
                    previousHeight = reportTable.GetContentHeight(Int32.MaxValue, zeroHeight: true);
                }

                // save the date in the current row for comparison with next row's date
                if (dateIndex >= 0)
                {
                    // A null date clears the comparison, so the row after it never forces a date
                    // break.
                    object d = row.Values[dateIndex];
                    previousFlightDate = d == null ? (DateTime?) null : d.Convert<DateTime?>();
                }
            }

            // The last page is stored even when empty, so with no rows at all page 0 still exists
            // and later receives only its totals rows.
            rowsOnPageMap[pageIndex] = rowsOnPage;

            // calculate totals
            object[] priorTotals = this.reportData.PriorTotals.ToArray();
            object[] currentTotals = new object[this.allColumns.Count()];

            // priorTotals holds the to-date values before the current page; previousTotals,
            // despite its name, is the running to-date total including the rows summed so far.
            object[] previousTotals = this.reportData.PriorTotals.ToArray();

            foreach (KeyValuePair<int, List<RenderRow>> pageRows in rowsOnPageMap)
            {
                // Page totals restart for every page; only data rows are summed, because a page's
                // totals rows are appended after its rows are processed.
                currentTotals = new object[this.allColumns.Count()];

                foreach (RenderRow row in pageRows.Value)
                {
                    for (int i = 0; i < row.Values.Count(); i++)
                    {
                        FieldConfiguration columnConfig = this.allColumns.ElementAt(i);
                        object rowValue = row.Values.ElementAt(i);

                        switch (columnConfig.FieldType)
                        {
                            case ("POSINTEGER"):
                                // Flight numbers are positive integers but are not summed;
                                // continue moves on to the next column.
                                if (columnConfig.FieldName == "FLIGHTNUMBER") continue;

                                // For this type page totals are added as doubles and the running
                                // total as integers.
                                currentTotals[i] = CalculateTotal(currentTotals[i], Convert.ToDouble(rowValue));
                                previousTotals[i] = CalculateTotal(previousTotals[i], Convert.ToInt32(rowValue));
                                break;
                            case ("FLIGHTTIME"):
                            case ("MONEY"):
                                currentTotals[i] = CalculateTotal(currentTotals[i], Convert.ToDouble(rowValue));
                                previousTotals[i] = CalculateTotal(previousTotals[i], Convert.ToDouble(rowValue));
                                break;
                            // FLIGHTDISTANCE adds as double, any other distance field as integer;
                            // types without a case are not summed.
                            case ("DISTANCE"):
                                // Distance summary
                                if (columnConfig.FieldName == "FLIGHTDISTANCE")
                                {
                                    currentTotals[i] = CalculateTotal(currentTotals[i], Convert.ToDouble(rowValue));
                                    previousTotals[i] = CalculateTotal(previousTotals[i], Convert.ToDouble(rowValue));
                                }
                                else
                                {
                                    currentTotals[i] = CalculateTotal(currentTotals[i], Convert.ToInt32(rowValue));
                                    previousTotals[i] = CalculateTotal(previousTotals[i], Convert.ToInt32(rowValue));
                                }
                                break;
                            default:
                                break;
                        }
                    }

                }

                // Example: a prior total of 10.0 with page values 1.5 and 2.0 gives rows of 3.5,
                // 10.0 and 13.5, and the next page's previous total is 13.5. ToArray snapshots
                // each array, since previousTotals keeps changing on later pages.
                pageRows.Value.Add(new RenderRow { Height = footerHeight, Type = RowType.TotalsThisPage, Values = currentTotals.ToArray() });
                pageRows.Value.Add(new RenderRow { Height = footerHeight, Type = RowType.TotalsPriorThisPage, Values = priorTotals.ToArray() });
                pageRows.Value.Add(new RenderRow { Height = footerHeight, Type = RowType.TotalsIncludingThisPage, Values = previousTotals.ToArray() });
                priorTotals = previousTotals.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Get pilot signature container and its content on totals page
        /// </summary>
        /// <returns></returns>
        private PdfFlowContent GetPilotSignatureContent()
        {
            // An image is used only when a signature path is configured; otherwise the two
            // captions are returned as plain text with 4-point margins.
            bool useImage = !string.IsNullOrWhiteSpace(this.reportOptions.SignaturePath);

            // Pilot's signature is outside of total cell, bacause totals height is customisible (values can be biger than signature)
            PdfFormattedContent formattedContent = new PdfFormattedContent();

            PdfFormattedParagraph paragrah = new PdfFormattedParagraph();
            paragrah.LeftIndentation = 4;
            paragrah.HorizontalAlign = PdfStringHorizontalAlign.Left;
            paragrah.Blocks.Add(new PdfFormattedTextBlock(this.reportOptions.PilotsSignatureCaption1, regularFont));

            formattedContent.Paragraphs.Add(paragrah);

            // The second caption paragraph is pushed down by 1.5 times the font size, leaving a
            // blank band to sign in.
            paragrah = new PdfFormattedParagraph();
            paragrah.LeftIndentation = 4;
            paragrah.HorizontalAlign = PdfStringHorizontalAlign.Left;
            // make larger margin to draw signature 
            paragrah.SpacingBefore = this.reportOptions.FontSize * 1.5;
            paragrah.Blocks.Add(new PdfFormattedTextBlock(this.reportOptions.PilotsSignatureCaption2, regularFont));

            formattedContent.Paragraphs.Add(paragrah);

            if (useImage)
            {
                PdfFlowTableContent flowTableContent = new PdfFlowTableContent(2);

                flowTableContent.Columns[0].Width = 0;
                flowTableContent.Columns[0].WidthIsRelativeToTable = true;

                // The second column is fixed at the configured signature width and holds the
                // image.
                flowTableContent.Columns[1].Width = this.reportOptions.SignatureSize.Width.DtpPoints;
                flowTableContent.Columns[1].WidthIsRelativeToTable = false;

                var row = flowTableContent.Rows.Add();
                PdfFlowTableCompositeCell pilotSignatureCell = new PdfFlowTableCompositeCell();

                pilotSignatureCell.Content.Add(new PdfFlowTextContent(formattedContent));
                pilotSignatureCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);

                row.Cells.Add(pilotSignatureCell);

                // Measured with only the caption cell, so the image is never taller than the
                // captions nor than the configured signature height.
                double pilotCellHeight = flowTableContent.GetContentHeight(Int32.MaxValue);

                // Stream  keeps image content to prevent destructing image.
                // It will be shown immediatly after drawing the table, so use File.ReadAllBytes to release the file
                var image = this.GetSignatureImage(this.reportOptions.SignaturePath);

                PdfFlowTableImageCell signatureContainerCell = new PdfFlowTableImageCell(image)
                {
                    ImageHeight = Math.Min(pilotCellHeight, this.reportOptions.SignatureSize.Height.DtpPoints),
                    ImageWidth = this.reportOptions.SignatureSize.Width.DtpPoints,
                    InnerMargins = new PdfFlowContentMargins(2),
                    HorizontalAlign = PdfGraphicAlign.Left,
                    VerticalAlign = PdfGraphicAlign.Bottom
                };

                row.Cells.Add(signatureContainerCell);

                return flowTableContent;
            }

            PdfFlowTextContent textSignatureContent = new PdfFlowTextContent(formattedContent);
            textSignatureContent.InnerMargins = new PdfFlowContentMargins(4);

            return textSignatureContent;
        }


        /// <summary>
        /// Creates Report Table
        /// </summary>
        /// <param name="columnsCount"></param>
        /// <returns></returns>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            // Every table, for measuring or rendering, is created here, so measured and rendered
            // rows share the border, minimum row height and default cell style.
            PdfFlowTableContent reportTable = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };

            // String cells made from plain values inherit this default: regular font, cell inner
            // margins, multiline text, and long words that are not force-wrapped.
            PdfFlowTableStringCell columnTableDefaultCaptionCell = reportTable.DefaultCell as PdfFlowTableStringCell;
            columnTableDefaultCaptionCell.Font = regularFont;
            columnTableDefaultCaptionCell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            columnTableDefaultCaptionCell.Multiline = true;
            columnTableDefaultCaptionCell.ForceLongWordsWrap = false;

            return reportTable;
        }

        /// <summary>
        /// Adds header to PFD report table
        /// </summary>
        /// <param name="table"></param>
        /// <param name="columns"></param>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            // Two header rows: section titles above captions. Example: FROM and TO under the same
            // section give one section cell spanning 2 columns and two caption cells below it.
            PdfFlowTableRow headerSectionRow = table.HeaderRows.Add();
            PdfFlowTableRow headerCaptionRow = table.HeaderRows.Add();
            PdfFlowTableStringCell groupedSection = null;
            string groupedSectionTitle = null;

            foreach (var column in columns)
            {
                FieldConfiguration config = column.Configuration;

                if (String.IsNullOrEmpty(config.Section))
                {
                    // A column without a section gets one cell spanning both header rows and
                    // nothing in the caption row; the remarks caption is bold.
                    PdfFlowTableStringCell cell = new PdfFlowTableStringCell(column.Configuration.Caption)
                    {
                        RowSpan = 2,
                        Font = config.FieldName == remarksFieldName ? boldFont : regularFont
                    };
                    headerSectionRow.Cells.Add(cell);
                    // Resetting the group means a section interrupted by a column without section
                    // starts a new section cell.
                    groupedSection = null;
                }
                else
                {
                    if (groupedSection != null)
                    {
                        // Adjacent columns join the current section cell when their titles match
                        // ignoring case.
                        if (groupedSectionTitle.ToUpperInvariant() == config.Section.ToUpperInvariant())
                        {
                            groupedSection.ColSpan++;
                        }
                        else
                        {
                            groupedSectionTitle = config.Section;
                            groupedSection = new PdfFlowTableStringCell(column.Configuration.Section)
                            {
                                Font = boldFont
                            };

                            headerSectionRow.Cells.Add(groupedSection);
                        }
                    }
                    else
                    {
                        groupedSectionTitle = config.Section;
                        groupedSection = new PdfFlowTableStringCell(column.Configuration.Section)
                        {
                            Font = boldFont
                        };

                        headerSectionRow.Cells.Add(groupedSection);
                    }

                    PdfFlowTableStringCell headerCell = new PdfFlowTableStringCell(column.Configuration.Caption)
                    {
                        Font = regularFont
                    };

                    headerCaptionRow.Cells.Add(headerCell);
                }
            }

            // Minimum heights from CalculateMinHeaderRowHeight keep the header rows the same
            // height on every sheet.
            headerSectionRow.MinHeight = sectionHeight;
            headerCaptionRow.MinHeight = captionHeight;

            // set config
            this.StyleReportTableHeaderRow(headerSectionRow);
            this.StyleReportTableHeaderRow(headerCaptionRow);
        }

        /// <summary>
        /// Header cells get the header margins and are centred both ways; string cells are set to
        /// black, multiline text without forced wrapping of long words.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            // Set the appereance of the header
            foreach (PdfFlowTableCell cell in headerRow.Cells)
            {
                PdfFlowTableStringCell captionCell = cell as PdfFlowTableStringCell;
                if (captionCell != null)
                {
                    captionCell.Color = new PdfBrush(PdfRgbColor.Black);
                    captionCell.Multiline = true;
                    captionCell.ForceLongWordsWrap = false;
                }
                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.VerticalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
            
        }

        /// <summary>
        /// Adds row to PFD report table
        /// </summary>
        /// <param name="table"></param>
        /// <param name="row"></param>
        /// <param name="columns"></param>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            // Mirrors the data-row handling of GenerateSinglePage, so measured heights include
            // signature images in remarks cells.
            var values = GetFormattedCells(row.Values, columns);

            PdfFlowTableRow reportRow = table.Rows.AddRowWithCells(values);
            for (int i = 0; i < reportRow.Cells.Count; i++)
            {
                PdfFlowTableStringCell stringCell = reportRow.Cells[i] as PdfFlowTableStringCell;
                if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    string signaturePath = reportData.SignaturesContainer[row.FlightId];
                    PdfFlowTableCompositeCell signatureCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signaturePath, stringCell.Content);
                    reportRow.Cells[i] = signatureCell;
                }
            }
        }

        /// <summary>
        /// Splits on plain spaces only and measures in bold; on equal length the later word wins.
        /// Text joined by other space characters counts as a single word.
        /// </summary>
        private double GetTextMaxWidth(string text)
        {
            var longestWordByLetterCount = text.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current);
            return longestWordByLetterCount.MeasureString(boldFont).Width;
        }

        /// <summary>
        /// Returns index of the column. Column is defined by the fieldName. FieldName is case-insensitive.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            RenderColumn searchedColumn = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);
            // The match ignores case; the result is -1 when no column matches.
            return columns.ToList().IndexOf(searchedColumn);
        }

        /// <summary>
        /// Pairs values with columns by position, giving one string per value, so the columns must
        /// have at least as many entries as there are values.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            List<string> cellsContentOnPage = new List<string>();

            for (int rowContentIndex = 0; rowContentIndex < rowValues.Count(); rowContentIndex++)
            {
                object rowContentValue = rowValues.ElementAt(rowContentIndex);
                FieldConfiguration fieldConfiguration = columns.ElementAt(rowContentIndex).Configuration;

                string formattedCellContent = GetFormattedCellContent(rowContentValue, fieldConfiguration);

                cellsContentOnPage.Add(formattedCellContent);
            }

            return cellsContentOnPage.ToArray();
        }

        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string cellContent = string.Empty;
            // A null value displays as empty text whatever the field type.
            if (value == null)
                return cellContent;

            switch (fieldConfiguration.FieldType)
            {
                case ("DATE"):
                    cellContent = DateHelper.FormatDateForDisplay(value.Convert<DateTime?>(), this.reportOptions.DateFormat);
                    break;
                case ("POSINTEGER"):
                    // Flight numbers are shown as given, not through the integer formatter.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        cellContent = Convert.ToString(value);
                        break;
                    }

                    cellContent = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    break;
                case ("FLIGHTTIME"):
                    cellContent = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    break;
                case ("MONEY"):
                    cellContent = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                case ("DISTANCE"):
                    // Distance cell
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        cellContent = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, this.reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        cellContent = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }
                    break;
                case ("TIMEOFDAY"):
                    // The value must be a string here; the direct cast throws for any other type.
                    cellContent = TimeOfDayHelper.GetTimeOfDayValue((string)value, this.reportOptions.UtcFormat, this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;
                case ("BOOL"):
                    // Booleans show a check mark when true and nothing when false.
                    cellContent = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    // Types without a case, such as ACTYPE, AIRPORT or the placeholder FIELDTYPE,
                    // show their plain string form.
                    cellContent = Convert.ToString(value);
                    break;
            }

            return cellContent;
        }

        /// <summary>
        /// Captions written into the merged first totals cell on the first sheet; other row types
        /// give empty text.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "PAGE TOTALS";
                case RowType.TotalsPriorThisPage:
                    return "PREVIOUS TOTALS";
                case RowType.TotalsIncludingThisPage:
                    return "TOTALS TO DATE";
                default:
                    return string.Empty;
            }
        }

        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;
        }

        /// <summary>
        /// Default column set in display order; columns of one section sit next to each other so
        /// AddReportTableHeader can group them. Captions and sections joined with U+2000 instead of
        /// plain spaces count as a single word in GetTextMaxWidth, so the whole phrase sets the
        /// column's minimum width.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>
            {
                new FieldConfiguration { Caption = "DATE", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration { Caption = "AIRCRAFT\u2000TYPE", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration { Caption = "AIRCRAFT IDENT", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration { Section = "ROUTE\u2000OF\u2000FLIGHT", Caption = "FROM", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Section = "ROUTE\u2000OF\u2000FLIGHT", Caption = "TO", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration { Caption = "DURATION OF FLIGHT", FieldName = "DURATION", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "PILOT IN COMMAND (INCL.SOLO)", FieldName = "PICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "SECOND IN COMMAND", FieldName = "SICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "FLIGHT TRAINING RCV'D", FieldName = "DUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "SIMULATOR, FTD, or ATD", FieldName = "SIMULATORTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "TYPE OF PILOT EXPERIENCE OR TRAINING", Caption = "CROSS COUNTRY", FieldName = "CROSSCOUNTRY", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CONDITION OF FLIGHT", Caption = "DAY/NIGHT", FieldName = "NIGHTTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CONDITION OF FLIGHT", Caption = "ACTUAL INSTRUMENT", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "CONDITION OF FLIGHT", Caption = "SIMULATED INSTRUMENT", FieldName = "SIMINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "LANDINGS" , Caption = "DAY", FieldName = "DAYLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "LANDINGS", Caption = "NIGHT", FieldName = "NIGHTLANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration { Section = "AIRCRAFT CATEGORY & CLASS", Caption = "SINGLE-ENGINE LAND", FieldName = "FAACAT___A", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "AIRCRAFT CATEGORY & CLASS", Caption = "MULTI-ENGINE LAND", FieldName = "FAACAT___B", FieldType = "FLIGHTTIME" },
                new FieldConfiguration { Section = "AIRCRAFT CATEGORY & CLASS", Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration { Caption = "NOTES & ENDORSEMENTS", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },
            };
        }
    }
}
