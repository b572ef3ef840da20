/*
 * Builds a paginated logbook PDF table: columns that do not fit the page width are split into
 * column groups, and rows that do not fit the height are split into row pages. GeneratePages first
 * sizes every column from its caption, its cell values and its running total, and cuts the columns
 * into width groups. It then measures the header rows and walks the rows through a scratch table
 * to cut them into row pages, appending three totals rows to each. Finally it emits one page per
 * row page and column group, holding the row page's values sliced to that group's columns.
 * captionHeight and sectionHeight are shared state that must be set before CalculateRowsOnPage,
 * whose header measurement reads them; when the signature option is on, its panel height is
 * deducted before pagination and the panel is drawn as each page completes.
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
    public class CalvotixInspiredMiniReport : FlowReport
    {
        private readonly CalvotixInspiredMiniReportOptions reportOptions;
        private readonly CalvotixInspiredMiniReportData reportData;
        /// <summary>
        /// Snapshots taken once in the constructor; index i in allColumns matches index i in every
        /// row's Values and in PriorTotals throughout the width, row and totals calculations.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        private readonly LogbookRowConfiguration[] allRows;
        /// <summary>
        /// Recomputed on every GenerateSinglePage call from the contact option and the logo.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Minimum heights of the caption and section header rows, set in GeneratePages by
        /// CalculateMinHeaderRowHeight and read by AddReportTableHeader for every table header
        /// built afterwards.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;
        /// <summary>
        /// Light gray fill shared by all pages for the even-indexed cells of data rows.
        /// </summary>
        private PdfBrush backgroundDarkBrush;

        public CalvotixInspiredMiniReport(CalvotixInspiredMiniReportOptions reportOptions, CalvotixInspiredMiniReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            this.allColumns = this.reportData.Columns.ToArray();
            this.allRows = this.reportData.Rows.ToArray();
            this.backgroundDarkBrush = new PdfBrush(new PdfRgbColor(230, 230, 230));
            // The handler runs for every completed page, so the signature option is checked per
            // page inside it.
            this.Document.PageCompleted += this.Document_PageCompleted;
        }

        private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
        {
            // Drawn on the finished page only when the option is set; GetAvailableHeight deducts
            // the matching panel height, so row pagination leaves room for it.
            if (this.reportOptions.PilotsSignature)
                this.DrawPilotsSignature(e.Page);
        }

        /// <summary>
        /// CalculateRowsOnPage starts from this height, so the signature panel is deducted before
        /// any rows are assigned to pages.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            double height = base.GetAvailableHeight();
            if (this.reportOptions.PilotsSignature)
                height -= this.GetSignaturePanelHeight();
            return height;
        }

        /// <summary>
        /// Produces pages in row-page order and, within each row page, in column-group order; two
        /// row pages and three column groups give six pages.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // Calculate columns for the page
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = this.CalculateColumnsOnPage();
            (this.captionHeight, this.sectionHeight) = this.CalculateMinHeaderRowHeight(columnsOnPageMap);

            // Must follow the header height calculation, because it measures a table header that
            // uses captionHeight and sectionHeight.
            Dictionary<int, List<RenderRow>> rowsOnPageMap = this.CalculateRowsOnPage(columnsOnPageMap);

            //Создаём страницы с отчётом
            List<FlowPage> pages = new List<FlowPage>();

            // Flipped for every emitted page rather than per row page, so odd and even margins
            // alternate across the whole output.
            bool isOddPage = false;

            foreach (KeyValuePair<int, List<RenderRow>> rowsForPage in rowsOnPageMap) 
            {
                // skipRows counts the values already taken by earlier column groups and takeRows
                // the size of the current group; both count columns, not rows.
                int skipRows = 0; //Колонок на страницу может быть много, но места по ширине мало, потому на странице может быть несколько таблиц
                int takeRows = 0;
                List<FlowPage> parts = new List<FlowPage>(); //Страниц может быть много

                //Проходимся по каждой колновке и заполняем информацию соотвествующую этой колонке
                foreach (KeyValuePair<int, IEnumerable<RenderColumn>> columnsForPageWithIndex in columnsOnPageMap)
                {
                    LogbookViewPageDescriptor pageDescriptor = new LogbookViewPageDescriptor
                    {
                        PageNumber = rowsForPage.Key
                    };

                    // Example: groups of 8 and 5 columns give Skip(0).Take(8), then
                    // Skip(8).Take(5), of each row's values, and this includes the totals rows.
                    takeRows = columnsForPageWithIndex.Value.Count();
                    pageDescriptor.Columns = columnsForPageWithIndex.Value.ToArray();
                                        
                    // Select is deferred and the lambda reads skipRows when enumerated;
                    // GenerateSinglePage materializes Rows with ToArray before skipRows advances
                    // below, which keeps each slice on its own group.
                    pageDescriptor.Rows = rowsForPage.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows)
                    });
                    // PageIndex 0 marks the first column group; only that page gets the contact or
                    // logo header content and the captioned, merged totals cells.
                    pageDescriptor.PageIndex = columnsForPageWithIndex.Key;
                    pageDescriptor.IsOddPage = isOddPage;
                    var page = this.GenerateSinglePage(pageDescriptor);
                    parts.Add(page);

                    skipRows += takeRows;
                    isOddPage = !isOddPage;
                }

                pages.AddRange(parts);
            }
            return pages;
        }

        /// <summary>
        /// Renders one column group of one row page into a FlowPage: an optional header, then a
        /// table whose header, column widths, row heights and totals styling come from the
        /// descriptor.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            FlowPage page = new FlowPage()
            {
                PageDescriptor = pageDescriptor
            };

            //Заголовок
            string logbookHeader;
            // The header height depends on which contact text is shown: one measured line for the
            // name, a multiline measurement for the setup text, or 0 for anything else.
            switch (this.reportOptions.Contact)
            {
                case Contact.Name:
                    this.pageHeaderHeight = PdfTextEngine.MeasureString(this.reportData.ContactName, regularFont).Height;
                    logbookHeader = this.reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    this.pageHeaderHeight = this.reportData.ContactInfo.MeasureMultiline(regularFont, 0).Height;
                    logbookHeader = this.reportData.ContactInfo;
                    break;
                default:
                    this.pageHeaderHeight = 0;
                    logbookHeader = string.Empty;
                    break;
            }

            // A logo raises the height to at least logoHeight and adds the bottom margin; with no
            // contact text and no logo the height stays 0 and no header is attached.
            if (this.IsLogoAvailable())
                this.pageHeaderHeight = Math.Max(this.pageHeaderHeight, this.logoHeight) + this.headerBottomMargin;

            if (this.pageHeaderHeight != 0)
            {
                PdfFlowDocumentHeader header = new PdfFlowDocumentHeader();

                if (pageDescriptor.PageIndex == 0)
                {
                    var margin = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints;
                    PdfImage logoImage = this.GetLogoImage();
                    // Without a logo image the header is just the contact text in the regular
                    // font, followed by the bottom margin.
                    if (logoImage == null)
                    {
                        PdfFormattedContent content = new PdfFormattedContent(logbookHeader);
                        ((content.Paragraphs.First().Blocks.First()) as PdfFormattedTextBlock).Font = this.regularFont;

                        var headerTextContentCell = new PdfFlowTextContent(content);

                        headerTextContentCell.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);
                        header.Content.Add(headerTextContentCell);
                    }
                    else
                    {
                        // With a logo, a single two-cell row holds the image at logoHeight in the
                        // first cell and the multiline contact text, aligned to the far side, in
                        // the second.
                        PdfFlowTableContent headerTableContent = new PdfFlowTableContent(2)
                        {
                            OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin)
                        };
                        var row = headerTableContent.Rows.AddRowWithCells(logoImage, logbookHeader);
                        (row.Cells[0] as PdfFlowTableImageCell).ImageHeight = this.logoHeight;
                        (row.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                        (row.Cells[1] as PdfFlowTableStringCell).Font = this.regularFont;
                        (row.Cells[1].HorizontalAlign) = PdfGraphicAlign.Far;
                        header.Content.Add(headerTableContent);
                    }
                }
                else
                {
                    // Later column groups get an empty header whose top margin includes
                    // pageHeaderHeight, reserving the space the first group's contact block takes.
                    var margin = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints + this.pageHeaderHeight;
                }
                page.Header = header;
            }

            RenderColumn[] columns = pageDescriptor.Columns.ToArray();
            //Заполняем таблицу
            PdfFlowTableContent reportTable = this.CreateReportTable(columns.Count());
            this.AddReportTableHeader(reportTable, columns);

            // Widths are absolute points taken from CalculateColumnsOnPage, not fractions of the
            // table width, so each group page reuses sizes measured over all rows.
            for (int j = 0; j < reportTable.Columns.Count(); j++)
            {
                PdfFlowTableColumn column = reportTable.Columns[j];

                //Форматируем данные
                column.VerticalAlign = PdfGraphicAlign.Center;
                column.HorizontalAlign = PdfGraphicAlign.Center;
                column.Width = columns.ElementAt(j).Width;
                column.WidthIsRelativeToTable = false;
            }

            RenderRow[] datas = pageDescriptor.Rows.ToArray();

            foreach (var rowData in datas)
            {
                int columnsToSkip = 0;
                // Cells pair with columns by position, so a row's sliced values must line up with
                // this group's columns.
                string[] rowFormattedData = this.GetFormattedCells(rowData.Values, columns);

                // On the first column group, the leading columns without totals merge into one
                // caption cell. Example: if the first five columns have no totals, columnsToSkip
                // is 5, the first four cells are dropped and the remaining first cell spans five
                // columns. When the first column has totals, columnsToSkip is 0 and Skip(-1)
                // removes nothing.
                if (IsTotalsRow(rowData.Type) && pageDescriptor.PageIndex == 0)
                {
                    columnsToSkip = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    rowFormattedData = rowFormattedData.Skip(columnsToSkip - 1).ToArray();
                }

                PdfFlowTableRow row = reportTable.Rows.AddRowWithCells(rowFormattedData);
                // The height comes from a measurement over all columns together, so a row keeps
                // the same height on every column group page.
                row.MinHeight = rowData.Height;
              
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    PdfFlowTableCell cell = row.Cells[j];
                    PdfFlowTableStringCell stringCell = (PdfFlowTableStringCell)cell;

                    //Заполняем данные
                    if (!this.IsTotalsRow(rowData.Type))
                    {
                        // Data rows are striped by column, with even-indexed cells shaded; totals
                        // rows stay unshaded and get black borders instead.
                        if (j % 2 == 0) cell.Background = this.backgroundDarkBrush;
                    }

                    if (this.IsTotalsRow(rowData.Type))
                    {
                        // Maps the cell back to its column past the dropped cells: with
                        // columnsToSkip 5, cell 0 maps to column 4, the last column without
                        // totals, and cell 1 maps to column 5.
                        int columnsToSkipIndex = columnsToSkip == 0 ? j : j + columnsToSkip - 1;
                        RenderColumn currentColumn = columns[columnsToSkipIndex];
                        cell.Borders = new PdfFlowContentBorders(new PdfPen(new PdfRgbColor(0, 0, 0), this.reportOptions.BorderWidth.DtpPoints));

                        if (pageDescriptor.PageIndex == 0)
                        {
                            // Only the merged leading cell gets the caption; if the first column
                            // has totals, no cell is captioned.
                            if (j == 0 && !currentColumn.Configuration.HasTotals)
                            {
                                cell.ColSpan = (uint)columnsToSkip;
                                stringCell.Content = this.GetTotalsCaption(rowData.Type);
                                ((PdfFlowTableCell)stringCell).HorizontalAlign = PdfGraphicAlign.Near;
                                stringCell.Font = this.regularFont;
                            }
                        }
                    }
                }
            }
            
            page.Content.Add(reportTable);

            return page;
        }

        /// <summary>
        /// Each header row height is the tallest wrapped text plus the vertical inner margins and
        /// three border widths. Captions are measured within their own column width, and section
        /// names within the summed width of their columns in each column group.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            //Расчет высоты шапки таблицы
            double tableHeaderVerticalInnerMargins = this.reportOptions.HeaderInnerMargin.Top.DtpPoints + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            double tableHeaderHorizontalInnerMargins = this.reportOptions.HeaderInnerMargin.Left.DtpPoints + this.reportOptions.HeaderInnerMargin.Right.DtpPoints;
            double tableHeaderBordersWidth = this.reportOptions.BorderWidth.DtpPoints * 3;

            double maxCaptionHeight = 0;
            // Captions from every column group are measured, so one caption height serves all
            // pages.
            foreach (RenderColumn renderColumn in columnsOnPageMap.SelectMany(c => c.Value))
            {
                FieldConfiguration field = renderColumn.Configuration;
                double headerColumnWidth = renderColumn.Width - tableHeaderHorizontalInnerMargins;
                double stringHeight = PdfTextEngine.GetStringHeight(field.Caption, this.regularFont, headerColumnWidth);
                //Находим самый высокий заголовок для таблицы
                if (maxCaptionHeight < stringHeight)
                    maxCaptionHeight = stringHeight;
            }
            maxCaptionHeight += tableHeaderVerticalInnerMargins + tableHeaderBordersWidth;

            double maxSectionNameHeight = 0;

            // Section widths are summed per column group, so a section split across groups is
            // measured only with the columns it has on each group.
            foreach (KeyValuePair<int, IEnumerable<RenderColumn>> sectionsForPageMap in columnsOnPageMap)
            {
                Dictionary<string, double> sectionNameToWidth = new Dictionary<string, double>();

                foreach (RenderColumn renderColumn in sectionsForPageMap.Value)
                {
                    string sectionName = renderColumn.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(sectionName))
                    {
                        if (sectionNameToWidth.ContainsKey(sectionName))
                            sectionNameToWidth[sectionName] += renderColumn.Width;
                        else
                            sectionNameToWidth.Add(sectionName, renderColumn.Width);
                    }
                }
                
                foreach (KeyValuePair<string, double> sectionWidth in sectionNameToWidth)
                {
                    double sectionTextAreaWidth = sectionWidth.Value - tableHeaderHorizontalInnerMargins;
                    double stringHeight = PdfTextEngine.GetStringHeight(sectionWidth.Key, this.regularFont, sectionTextAreaWidth);
                    if (maxSectionNameHeight < stringHeight)
                        maxSectionNameHeight = stringHeight;
                }
            }

            maxSectionNameHeight += tableHeaderVerticalInnerMargins + tableHeaderBordersWidth;

            return (maxCaptionHeight, maxSectionNameHeight);
        }

        /// <summary>
        /// Sizes every column and splits the columns into width groups keyed 0, 1, 2 and so on, in
        /// column order.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            //Задаём минимальный размер колонки
            int minimalCellWidth = this.reportOptions.FontSize * 2;

            //Расчитываем размеры колонок по длинного слова
            List<RenderColumn> allColumns = new List<RenderColumn>();
            for (int i = 0; i < this.allColumns.Length; i++)
            {
                FieldConfiguration field = this.allColumns[i];

                // The width starts from the longest word of the caption, because cells do not
                // force-wrap long words.
                double columnWidth = this.GetTextMaxWidth(field.Caption);
                // PriorTotals is indexed like allColumns; columns without totals start at 0 and
                // stay 0, so the total measurement below is skipped for them.
                double totalValue = field.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i)) : 0;

                foreach (LogbookRowConfiguration logbookRow in this.allRows)
                {
                    object[] rowValues = logbookRow.Values.ToArray();
                    // Each cell is measured as its formatted text on one line in the regular font,
                    // and the width grows to the widest value seen.
                    double contentLength = PdfTextEngine.MeasureString(this.GetFormattedCellContent(rowValues[i], field), this.regularFont).Width;

                    if (columnWidth < contentLength)
                        columnWidth = contentLength;

                    if (columnWidth < minimalCellWidth)
                        columnWidth = minimalCellWidth;

                    // Only columns flagged HasTotals are summed here, so their width also fits the
                    // total-to-date figure, which is usually the widest number. The sum starts
                    // from PriorTotals, as that figure does.
                    if (field.HasTotals)
                        totalValue += Convert.ToDouble(rowValues[i]);
                }

                // A zero total is not measured, so only non-zero running totals can widen the
                // column.
                if (totalValue != 0)
                {
                    double totalValueLength = PdfTextEngine.MeasureString(this.GetFormattedCellContent(totalValue, field), this.regularFont).Width;
                    if (columnWidth < totalValueLength)
                        columnWidth = totalValueLength;
                }

                // Padding uses the larger of the body and header horizontal margins, so both cells
                // and captions fit in the same column width.
                double reportCellHorizontalInnerMargins = Math.Max(this.reportOptions.CellInnerMargin.Right.DtpPoints + this.reportOptions.CellInnerMargin.Left.DtpPoints,
                    this.reportOptions.HeaderInnerMargin.Right.DtpPoints + this.reportOptions.HeaderInnerMargin.Left.DtpPoints);
                columnWidth += reportCellHorizontalInnerMargins;
                allColumns.Add(new RenderColumn { Width = columnWidth, Configuration = field });
            }

            // Sums the width of all columns for each section name, to compare against the section
            // title.
            Dictionary<string, double> sectionNameToWidth = new Dictionary<string, double>();
            
            foreach (RenderColumn renderColumn in allColumns)
            {
                string sectionName = renderColumn.Configuration.Section;
                if (!string.IsNullOrWhiteSpace(sectionName))
                {
                    if (sectionNameToWidth.ContainsKey(sectionName))
                        sectionNameToWidth[sectionName] += renderColumn.Width;
                    else
                        sectionNameToWidth.Add(sectionName, renderColumn.Width);
                }
            }

            //Расширяем ширину столбцов, если текст шапки больше столбца
            foreach (RenderColumn renderColumn in allColumns)
            {
                FieldConfiguration field = renderColumn.Configuration;
                double sectionNameLength = this.GetTextMaxWidth(field.Section);
                string fieldSectionName = field.Section;
                // When the longest word of a section name is wider than its columns together, the
                // shortfall is split evenly. Example: the section's columns total 100 points and
                // the word measures 130; three columns share the gap, so each grows by 10.
                if (!string.IsNullOrWhiteSpace(fieldSectionName) && sectionNameLength > sectionNameToWidth[fieldSectionName])
                {
                    IEnumerable<RenderColumn> columnsWithSameSection = allColumns.Where(c => c.Configuration.Section.ToUpperInvariant() == field.Section.ToUpperInvariant());
                    double neededWidth = (sectionNameLength - sectionNameToWidth[fieldSectionName]) / columnsWithSameSection.Count();
                    foreach (RenderColumn columnWithSameSection in columnsWithSameSection)
                    {
                        columnWithSameSection.Width += neededWidth;
                    }
                    // Recording the new width stops later columns of the same section from
                    // widening again.
                    sectionNameToWidth[fieldSectionName] = sectionNameLength;
                }
            }

            List<RenderColumn> columnsForPage = new List<RenderColumn>();
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();

            //Определяем, какие колонки попадут на страницу
            int currentPageIndex = 0;
            // Columns are added while the running width stays below the available width, and the
            // column that reaches it starts the next group. Example: with 500 available and widths
            // 200, 200 and 150, the groups are [200, 200] and [150].
            double summaryWidth = 0;
            double availableWidth = this.GetAvailableWidth();

            for (int i = 0; i < allColumns.Count; i++)
            {
                RenderColumn column = allColumns[i];
                summaryWidth += column.Width;
                if (summaryWidth < availableWidth)
                {
                    columnsForPage.Add(column);
                }
                else
                {
                    columnsOnPageMap[currentPageIndex] = columnsForPage;
                    columnsForPage = new List<RenderColumn> { column };
                    summaryWidth = column.Width;
                    currentPageIndex++;
                }
            }
            // The last open group is stored after the loop; a column wider than the page still
            // sits alone in its own group.
            columnsOnPageMap[currentPageIndex] = columnsForPage.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Splits the data rows into row pages by adding them one at a time to a scratch table of
        /// all columns, then appends the three totals rows to each page and carries the totals
        /// forward.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            List<RenderRow> pageRows = new List<RenderRow>();
            Dictionary<int, List<RenderRow>> rowsOnPageMap = new Dictionary<int, List<RenderRow>>();
            int pageNumber = 0;
            List<RenderColumn> allPagesColumns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            //Создаём временную таблицу для расчёта хедера
            PdfFlowTableContent reportTable = this.CreateReportTable(this.allColumns.Count());
            this.AddReportTableHeader(reportTable, allPagesColumns);

            //Расchитываем высоту хедера, чтобы уточнить высоту страницы и общее количество страниц   
            double availableHeight = this.GetAvailableHeight();
            // The header is measured with all columns in one table, using the caption and section
            // heights set earlier.
            double headerHeight = reportTable.GetContentHeight(int.MaxValue);
            availableHeight -= headerHeight;

            //Расчитываем высоту строк с учётом всего печатаемого содержимого
            //Строка с заголовками
            reportTable = this.CreateReportTable(this.allColumns.Count());
            var rows = reportTable.Rows;
            // A row of short digits gives the height of a one-line row, which is reserved three
            // times for the totals rows that end every page.
            string[] headerRow = Enumerable.Range(0, this.allColumns.Count()).Select(x => x.ToString()).ToArray();
            rows.AddRowWithCells(headerRow);
            double columnHeaderRowHeight = reportTable.GetContentHeight(int.MaxValue);
            availableHeight -= columnHeaderRowHeight * 3;

            //Строка с данными
            double realRowHeight = 0;
            reportTable = this.CreateReportTable(this.allColumns.Count());
            this.SetColumnsWidth(reportTable, allPagesColumns);
            // Height of the table with widths but no rows: the base from which each added row's
            // own height is taken as a difference.
            realRowHeight = reportTable.GetContentHeight(int.MaxValue, true);

            DateTime? previousDateTime = null;
            // Returns -1 when there is no FLIGHTDATE column, which turns off date-based page
            // breaks.
            int dateColumnIndex = this.GetColumnIndex(allPagesColumns, "FLIGHTDATE");
            for (int i = 0; i < this.allRows.Count(); i++)
            {
                LogbookRowConfiguration currentRow = this.allRows[i];
                this.AddRowWithCells(reportTable, currentRow, allPagesColumns);
                // Cumulative height after adding this row; the difference from the previous height
                // is this row's own height, capped at the page height.
                double currentContentHeight = reportTable.GetContentHeight(int.MaxValue, true);
                double rowHeightDifference = currentContentHeight - realRowHeight;
                double rheight = Math.Min(rowHeightDifference, availableHeight);

                realRowHeight = currentContentHeight;
                // A row stays on the page while the cumulative height is below the remaining
                // height.
                bool isOnThisPage = currentContentHeight < availableHeight;
                // Date breaks start from the second row, since the first has no previous date.
                // EveryMonth compares year and month, EveryYear only the year, and other settings
                // force no break.
                if (dateColumnIndex >= 0 && previousDateTime != null)
                {
                    DateTime currentDateTime = ObjectConverter.Convert<DateTime>(currentRow.Values[dateColumnIndex]);
                    switch (this.reportOptions.StartNewPage)
                    {
                        case StartNewPage.EveryMonth:
                            if (currentDateTime.Year != previousDateTime.Value.Year || currentDateTime.Month != previousDateTime.Value.Month)
                                isOnThisPage = false;
                            break;
                        case StartNewPage.EveryYear:
                            if (currentDateTime.Year != previousDateTime.Value.Year)
                                isOnThisPage = false;
                            break;
                    }
                }
                RenderRow rowData = new RenderRow
                {
                    Height = rheight,
                    Type = RowType.Data,
                    FlightId = currentRow.FlightId,
                    DutyPeriodId = currentRow.DutyPeriodId,
                    Values = currentRow.Values
                };
                if (isOnThisPage)
                {
                    pageRows.Add(rowData);
                }
                else
                {
                    // On a break the row opens the next page, and the scratch table restarts with
                    // only this row, so the cumulative height counts from it.
                    rowsOnPageMap[pageNumber] = pageRows;
                    pageRows = new List<RenderRow> { rowData };

                    //Т.к высота строки может меняться, пересчитываем высоту предыдущей строки заного. Если она изменится, то рассчитываем сумму на эту строку еще раз                         
                    pageNumber++;
                    reportTable = this.CreateReportTable(this.allColumns.Count());
                    this.SetColumnsWidth(reportTable, allPagesColumns);
                    this.AddRowWithCells(reportTable, currentRow, allPagesColumns);
                    realRowHeight = reportTable.GetContentHeight(int.MaxValue, true);
                }

                // The previous date is updated for every row, whether or not it started a page.
                if (dateColumnIndex >= 0)
                {
                    previousDateTime = ObjectConverter.Convert<DateTime?>(currentRow.Values[dateColumnIndex]);
                }
            }

            // The last page is stored after the loop, even when it holds no rows.
            rowsOnPageMap[pageNumber] = pageRows;

            //Расчитываем итоги
            object[] priorTotalsValues = this.reportData.PriorTotals.ToArray();
            object[] totalThisPageValues = new object[this.allColumns.Count()];
            object[] totalIncludingThisPageValues = this.reportData.PriorTotals.ToArray();

            foreach (var rowsForPage in rowsOnPageMap)
            {
                totalThisPageValues = new object[this.allColumns.Count()];

                foreach (RenderRow row in rowsForPage.Value)
                {
                    for (int i = 0; i < row.Values.Count(); i++)
                    {
                        FieldConfiguration field = this.allColumns.ElementAt(i);
                        object value = row.Values.ElementAt(i);

                        // Only numeric field types are summed; flight numbers and all other types
                        // leave their totals cell null, which formats as empty text.
                        switch (field.FieldType)
                        {
                            case "POSINTEGER":
                                if (field.FieldName == "FLIGHTNUMBER")
                                    continue;
                                totalThisPageValues[i] = this.CalculateTotal(totalThisPageValues[i], Convert.ToDouble(value));
                                totalIncludingThisPageValues[i] = this.CalculateTotal(totalIncludingThisPageValues[i], Convert.ToInt32(value));
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                totalThisPageValues[i] = this.CalculateTotal(totalThisPageValues[i], Convert.ToDouble(value));
                                totalIncludingThisPageValues[i] = this.CalculateTotal(totalIncludingThisPageValues[i], Convert.ToDouble(value));
                                break;
                            case "DISTANCE":
                                // FLIGHTDISTANCE is summed as a double and other distance fields
                                // as Int32, matching how GetFormattedCellContent formats them.
                                if (field.FieldName == "FLIGHTDISTANCE")
                                {
                                    totalThisPageValues[i] = this.CalculateTotal(totalThisPageValues[i], Convert.ToDouble(value));
                                    totalIncludingThisPageValues[i] = this.CalculateTotal(totalIncludingThisPageValues[i], Convert.ToDouble(value));
                                    break;
                                }
                                totalThisPageValues[i] = this.CalculateTotal(totalThisPageValues[i], Convert.ToInt32(value));
                                totalIncludingThisPageValues[i] = this.CalculateTotal(totalIncludingThisPageValues[i], Convert.ToInt32(value));
                                break;
                        }
                    }
                }

                //Итоги за страницу
                rowsForPage.Value.Add(new RenderRow
                {
                    Height = columnHeaderRowHeight,
                    Type = RowType.TotalsThisPage,
                    Values = totalThisPageValues.ToArray()
                });

                //Продолжить с предыдущих страниц 
                rowsForPage.Value.Add(new RenderRow
                {
                    Height = columnHeaderRowHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = priorTotalsValues.ToArray()
                });

                //Итоги с учётом этой страницы
                rowsForPage.Value.Add(new RenderRow
                {
                    Height = columnHeaderRowHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = totalIncludingThisPageValues.ToArray()
                });

                // Copied so that the next page's forward row is a snapshot; the ToArray on every
                // added Values likewise keeps later accumulation from changing rows already added.
                priorTotalsValues = totalIncludingThisPageValues.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Builds an empty table with the report's border, minimum row height and default cell
        /// style; long words are not force-wrapped, which is why widths were sized to the longest
        /// word.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            PdfFlowTableContent table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(new PdfRgbColor(0, 0, 0), this.reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = this.reportOptions.MinRowHeight.DtpPoints
            };

            PdfFlowTableStringCell defaultCell = table.DefaultCell as PdfFlowTableStringCell;
            defaultCell.Font = this.regularFont;
            defaultCell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            defaultCell.ForceLongWordsWrap = false;

            return table;
        }

        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            // Two header rows: section names above and captions below.
            PdfFlowTableRow headerRow = table.HeaderRows.Add();
            PdfFlowTableRow headerRowCaption = table.HeaderRows.Add();

            PdfFlowTableStringCell currentSectionCell = null;
            string currentSectionName = null;

            foreach (RenderColumn column in columns)
            {
                FieldConfiguration col = column.Configuration;

                // A column without a section gets one bold caption cell spanning both header rows,
                // and the section run is broken, so a later column with the same section name
                // starts a new section cell.
                if (string.IsNullOrEmpty(col.Section))
                {
                    PdfFlowTableStringCell captionOnlyCell = new PdfFlowTableStringCell(column.Configuration.Caption)
                    {
                        RowSpan = 2,
                        Font = this.boldFont
                    };
                    headerRow.Cells.Add(captionOnlyCell);
                    currentSectionCell = null;
                    continue;
                }

                //Sections
                if (currentSectionCell != null)
                {
                    // Consecutive columns with the same section, compared case-insensitively,
                    // widen one section cell through ColSpan instead of adding a cell.
                    if (currentSectionName.ToUpperInvariant() == col.Section.ToUpperInvariant())
                    {
                        currentSectionCell.ColSpan++;
                    }
                    else
                    {
                        currentSectionName = col.Section;
                        currentSectionCell = new PdfFlowTableStringCell(column.Configuration.Section)
                        {
                            Font = this.boldFont
                        };
                        headerRow.Cells.Add(currentSectionCell);
                    }
                }
                else
                {
                    currentSectionName = col.Section;
                    currentSectionCell = new PdfFlowTableStringCell(column.Configuration.Section)
                    {
                        Font = this.boldFont
                    };
                    headerRow.Cells.Add(currentSectionCell);
                }

                //Captions
                PdfFlowTableStringCell caption = new PdfFlowTableStringCell(column.Configuration.Caption)
                {
                    Font = this.regularFont
                };
                headerRowCaption.Cells.Add(caption);
            }

            // Minimum heights come from CalculateMinHeaderRowHeight, so headers match across the
            // column group pages.
            headerRow.MinHeight = this.sectionHeight;
            headerRowCaption.MinHeight = this.captionHeight;
            this.StyleReportTableHeaderRow(headerRow);
            this.StyleReportTableHeaderRow(headerRowCaption);
        }

        /// <summary>
        /// Applies the shared header style: black multiline text without forced word wrap, centered
        /// both ways, with the header inner margins.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (PdfFlowTableCell headerCell in headerRow.Cells)
            {
                if (headerCell is PdfFlowTableStringCell headerStringCell)
                {
                    headerStringCell.Color = new PdfBrush(new PdfRgbColor(0, 0, 0));
                    headerStringCell.Multiline = true;
                    headerStringCell.ForceLongWordsWrap = false;
                }
                headerCell.HorizontalAlign = PdfGraphicAlign.Center;
                headerCell.VerticalAlign = PdfGraphicAlign.Center;
                headerCell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Formats a source row and appends it to one of the scratch measuring tables used by
        /// CalculateRowsOnPage.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            string[] rowData = this.GetFormattedCells(row.Values, columns);
            table.Rows.AddRowWithCells(rowData);
        }

        /// <summary>
        /// Returns the bold width of the longest space-separated word, keeping the later word when
        /// lengths are equal; that width is the narrowest that fits the text without breaking a
        /// word.
        /// </summary>
        private double GetTextMaxWidth(string text)
        {
            string longestWord = text.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current);
            //Шрифт заголовка жирным, поэтому измеряем boldFontом
            return PdfTextEngine.MeasureString(longestWord, this.boldFont).Width;
        }

        /// <summary>
        /// Case-insensitive lookup by field name that returns -1 when no column has the name.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();

            RenderColumn searchedRenderColumn = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);

            return columns.ToList().IndexOf(searchedRenderColumn); ;
        }

        //Формат значений в соотвествии с настройками и преобразования в строку
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            // The cell count equals the value count, so columns must have at least as many entries
            // as the row has values.
            var formattedCellContentList = new List<string>();
            for (int i = 0; i < rowValues.Count(); i++)
            {
                object value = rowValues.ElementAt(i);
                FieldConfiguration field = columns.ElementAt(i).Configuration;

                string formattedCellContent = this.GetFormattedCellContent(value, field);

                formattedCellContentList.Add(formattedCellContent);
            }

            return formattedCellContentList.ToArray();
        }

        /// <summary>
        /// Converts one value to display text by field type: null gives an empty string, and
        /// unknown types fall back to Convert.ToString.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string result = string.Empty;

            if (value == null)
                return result;

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    DateTime? valueAsDate = ObjectConverter.Convert<DateTime?>(value);
                    result = DateHelper.FormatDateForDisplay(valueAsDate, this.reportOptions.DateFormat);
                    break;
                case "POSINTEGER":
                    // Flight numbers are printed as they are, while other positive integers go
                    // through the helper's formatting.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                        result = Convert.ToString(value);
                    else
                        result = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    break;
                case "FLIGHTTIME":
                    result = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    result = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                case "DISTANCE":
                    // Only FLIGHTDISTANCE uses the configured units and a double value; other
                    // distances are formatted as whole numbers.
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        result = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, this.reportOptions.FlightDistanceUnits);
                        break;
                    }
                    else
                        result = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    break;
                case "TIMEOFDAY":
                    // TIMEOFDAY values are cast to string, so they must arrive as strings.
                    result = TimeOfDayHelper.GetTimeOfDayValue((string)value,
                        this.reportOptions.UtcFormat,
                        this.reportOptions.MinuteGranularity,
                        this.reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    // True shows a check mark and false an empty cell.
                    result = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    result = Convert.ToString(value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Caption for the merged leading cell of each totals row; types that are not totals give
        /// an empty string.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "Total This Page";
                case RowType.TotalsPriorThisPage:
                    return "Amount Forward";
                case RowType.TotalsIncludingThisPage:
                    return "Total To Date";
            }

            return string.Empty;
        }

        private bool IsTotalsRow(RowType type)
        {
            return (type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage);
        }

        /// <summary>
        /// Static list of 20 field definitions in display order, none of which sets Section or
        /// HasTotals; HEADER1 and HEADER2 use field type FIELDTYPE, which GetFormattedCellContent
        /// formats through its default branch.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration() { Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration() { Caption = "AC", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration() { Caption = "\"N\" #", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration() { Caption = "From", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration() { Caption = "To", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration() { Caption = "TT", FieldName = "DURATION", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "ASEL", FieldName = "FAACAT___A", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "AMEL", FieldName = "FAACAT___B", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "Lndgs", FieldName = "LANDINGS", FieldType = "POSINTEGER" },
                new FieldConfiguration() { Caption = "Night", FieldName = "NIGHTTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "Actual", FieldName = "ACTUALINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "Appr.", FieldName = "NUMINSTRUMENTAPPROACHES", FieldType = "POSINTEGER" },
                new FieldConfiguration() { Caption = "Sim Inst.", FieldName = "SIMINSTRUMENT", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "Simulator", FieldName = "SIMULATORTYPE", FieldType = "SIMULATORTYPE" },
                new FieldConfiguration() { Caption = "PIC", FieldName = "PICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "SIC", FieldName = "SICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "Dual", FieldName = "DUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "Instructor", FieldName = "INSTRUCTORTIME", FieldType = "FLIGHTTIME" },
            };
        }
    }
}
