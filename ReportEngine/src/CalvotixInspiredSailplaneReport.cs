/*
 * Builds a sailplane pilot logbook as a paged PDF flow report, splitting the logbook table both
 * across its width and down its length. GeneratePages first packs columns into width-limited
 * groups, then derives the two header row heights, then measures every row in a full-width scratch
 * table to cut the rows into height-limited groups, each ending with forward and to-date totals
 * rows. Each row group is then rendered once per column group, with every row's values sliced to
 * that group's columns, so one logbook spread covers several physical pages. The header heights
 * live in fields that AddReportTableHeader reads, so they must be set before any table header is
 * built. When the option is set, the pilot signature is drawn on each completed page through the
 * document's PageCompleted event.
 */
using ReportEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Vici.Core;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    /// <summary>
    /// Lays the logbook out as a table with absolute column widths and a two-row header; fonts,
    /// logo sizes, margins, column-width setting and signature drawing come from FlowReport.
    /// </summary>
    public class CalvotixInspiredSailplaneReport : FlowReport
    {
        /// <summary>
        /// Kept typed so the report can read options such as PilotsSignature, Contact, the margins
        /// and the formatting settings, and data such as contact text and prior totals.
        /// </summary>
        private CalvotixInspiredSailplaneReportOptions reportOptions;
        private CalvotixInspiredPilotReportData reportData;
        /// <summary>
        /// Snapshots taken once in the constructor; the index-based lookups (values[i],
        /// PriorTotals.ElementAt(i), allColumns.ElementAt(i)) assume row values and prior totals
        /// line up by position with this column order.
        /// </summary>
        protected readonly FieldConfiguration[] allColumns;
        protected readonly LogbookRowConfiguration[] allRows;
        /// <summary>
        /// Height of the contact/logo header. Every GenerateSinglePage call recomputes it, and the
        /// later column groups of a spread use it to push their table down by the same amount.
        /// </summary>
        protected double pageHeaderHeight;
        /// <summary>
        /// Minimum heights of the lower caption row and the upper section row. GeneratePages sets
        /// them before any header is built, and AddReportTableHeader reads them.
        /// </summary>
        protected double captionHeight;
        protected double sectionHeight;
        protected int indexNumber = 0;

        /// <summary>
        /// The dark brush with white text marks the TYPE OF PILOTING TIME section; the gray brush
        /// fills both header rows.
        /// </summary>
        private PdfBrush darkBrush;
        private PdfBrush grayBrush;
        private PdfBrush whiteBrush;

#pragma warning disable S1450 // Remove this field because it is used in only one method and can be turned into a local variable
        /// <summary>
        /// Compared with upper-cased field names: the remarks column gets a fixed width of 350 and
        /// left-aligned cells, and the location column is capped at 150.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";
        private readonly string locationFieldName = "LOCATION";
#pragma warning restore S1450 // Remove this field because it is used in only one method and can be turned into a local variable

        /// <summary>
        /// Converts the column and row sequences to arrays up front, so the layout passes index
        /// fixed arrays.
        /// </summary>
        public CalvotixInspiredSailplaneReport(CalvotixInspiredSailplaneReportOptions reportOptions, CalvotixInspiredPilotReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;
            this.allColumns = this.reportData.Columns.ToArray();
            this.allRows = this.reportData.Rows.ToArray();

            darkBrush = new PdfBrush(new PdfRgbColor(79, 74, 73));
            grayBrush = new PdfBrush(new PdfRgbColor(215, 215, 215));
            whiteBrush = new PdfBrush(PdfRgbColor.White);

            // Signature drawing hangs off the page-completed event rather than the page content,
            // which is why GetAvailableHeight reserves the panel height separately.
            this.Document.PageCompleted += Document_PageCompleted;
        }

        /// <summary>
        /// Draws the signature only when the option is set; GetAvailableHeight has already kept
        /// room for its panel.
        /// </summary>
        private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
        {
            if (this.reportOptions.PilotsSignature)
            {
                DrawPilotsSignature(e.Page);
            }
        }

        /// <summary>
        /// Takes the base body height and subtracts one header row, sized from the first column's
        /// caption measured in bold as a single line plus the header's top and bottom inner
        /// margins. It then subtracts the signature panel when that is enabled. Example: base 500,
        /// caption height 10, margins 2 and 2 and a panel of 40 leave 500 - 14 - 40 = 446. First()
        /// throws if there are no columns.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            var availableHeight = base.GetAvailableHeight();
            var headerMargin = this.reportOptions.HeaderInnerMargin;

            var header = this.allColumns.First();

            var headerSize = PdfTextEngine.MeasureString(header.Caption, this.boldFont);
            var headerHeight = headerSize.Height + headerMargin.Top.DtpPoints
                + headerMargin.Bottom.DtpPoints;

            availableHeight -= headerHeight;

            if (this.reportOptions.PilotsSignature)
            {
                availableHeight -= this.GetSignaturePanelHeight();
            }

            return availableHeight;
        }

        /// <summary>
        /// Генерирует страницы отчета без заполнения полей страниц нижнего колонтитула.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // расчет ширины столбцов
            var columnsOnPageMap = this.CalculateColumnsOnPage();

            // расчет высоты верхних строк заголовка таблицы
            var minHeaderRowHeight = this.CalculateMinHeaderRowHeight(columnsOnPageMap);
            // Stored in fields because AddReportTableHeader, called from both CalculateRowsOnPage
            // and GenerateSinglePage, uses them as the header rows' minimum heights. Splitting the
            // rows before this point would measure headers built with zero minimums.
            this.captionHeight = minHeaderRowHeight.captionRowHeight;
            this.sectionHeight = minHeaderRowHeight.sectionRowHeight;

            // расчет строк таблицы
            var rowsTable = CalculateRowsOnPage(columnsOnPageMap);

            var pages = new List<FlowPage>();
            var isOddPage = false;

            // rowsTable maps a vertical group number to its rows, the data rows followed by two
            // totals rows. Each group is emitted once per column group, so the output runs row
            // group 0 across all column groups, then row group 1, and so on.
            foreach (var rows in rowsTable)
            {
                // skipRows and takeRows count columns: they slide a window over each row's Values
                // so a page receives only its own column group's values. Example: groups of 11 and
                // 6 columns give Skip(0).Take(11) and then Skip(11).Take(6).
                var skipRows = 0;
                var takeRows = 0;
                var pagesWithinRow = new List<FlowPage>();

                foreach (var column in columnsOnPageMap)
                {
                    var pageDescriptor = new LogbookViewPageDescriptor { PageNumber = rows.Key };
                    takeRows = column.Value.Count();
                    pageDescriptor.Columns = column.Value.ToArray();
                    // Rows is a deferred query whose lambda reads skipRows and takeRows when it is
                    // enumerated. GenerateSinglePage turns it into an array before skipRows
                    // advances, and that fixes each page's slice.
                    pageDescriptor.Rows = rows.Value
                        .Select(r => new RenderRow
                        {
                            Height = r.Height,
                            Type = r.Type,
                            FlightId = r.FlightId,
                            Values = r.Values.Skip(skipRows).Take(takeRows)
                        });
                    pageDescriptor.PageIndex = column.Key;
                    // isOddPage flips on every emitted page, across row groups too, so odd and
                    // even margins follow physical page order; the first page gets false.
                    pageDescriptor.IsOddPage = isOddPage;

                    var page = this.GenerateSinglePage(pageDescriptor);
                    pagesWithinRow.Add(page);
                    skipRows += takeRows;
                    isOddPage = !isOddPage;
                }

                pages.AddRange(pagesWithinRow);
            }

            return pages;
        }

        /// <summary>
        /// Every table, whether a scratch table or a rendered one, is built here so border width,
        /// minimum row height, font, inner margins and wrapping match. CalculateRowsOnPage relies
        /// on this to measure heights that the rendered pages reproduce. Text wraps only between
        /// words because long words are not forced to break.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount);
            table.Border = new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints);

            table.MinRowHeight = this.reportOptions.MinRowHeight.DtpPoints;

            // Assumes the table's default cell is a string cell; these settings become the
            // defaults for cells added as strings.
            var defaultStringCell = table.DefaultCell as PdfFlowTableStringCell;
            defaultStringCell.Font = this.regularFont;
            defaultStringCell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultStringCell.Multiline = true;
            defaultStringCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Builds one physical page: an optional contact/logo header, then a table with the
        /// descriptor's columns at fixed widths and its rows at their pre-measured minimum heights.
        /// On the first column group, the leading cells of each totals row are collapsed into a
        /// caption.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var page = new FlowPage() { PageDescriptor = pageDescriptor };
            string companyInfo;

            // Header height depends on the contact mode: the measured height of the name for Name,
            // the multiline measure of the setup contact text for FromSetup, and zero with no text
            // otherwise.
            switch (this.reportOptions.Contact)
            {
                case Contact.Name:
                    {
                        var contactName = reportData.ContactName;
                        pageHeaderHeight = PdfTextEngine.MeasureString(contactName, this.regularFont).Height;
                        companyInfo = reportData.ContactName;
                        break;
                    }

                case Contact.FromSetup:
                    {
                        var pageHeaderSize = reportData.ContactInfo.MeasureMultiline(regularFont);
                        pageHeaderHeight = pageHeaderSize.Height;
                        companyInfo = reportData.ContactInfo;
                        break;
                    }

                default:
                    pageHeaderHeight = 0;
                    companyInfo = String.Empty;
                    break;
            }

            if (IsLogoAvailable())
            {
                // With a logo, the header is as tall as the taller of text and logo, plus the
                // bottom gap; e.g. text 24, logo 40 and gap 6 give 46.
                pageHeaderHeight = Math.Max(pageHeaderHeight, this.logoHeight) + this.headerBottomMargin;
            }

            // Zero means there is neither contact text nor logo, so the page gets no header at
            // all.
            if (pageHeaderHeight != 0)
            {
                PdfFlowDocumentHeader header = new PdfFlowDocumentHeader();

                // Only the first column group of a spread shows the contact block. The others get
                // an empty header whose top margin includes pageHeaderHeight, so their tables
                // start level with the first page's table.
                if (pageDescriptor.PageIndex == 0)
                {
                    // The top margin follows the odd or even page margin from the options.
                    var margin = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints;

                    var logoImage = this.GetLogoImage();

                    // Without a logo image, the contact text stands alone in the regular font with
                    // the header bottom gap below it.
                    if (logoImage == null)
                    {
                        var content = new PdfFormattedContent(companyInfo);
                        (content.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = this.regularFont;
                        var contentHeaderTextContent = new PdfFlowTextContent(content);
                        contentHeaderTextContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);
                        header.Content.Add(contentHeaderTextContent);
                    }
                    else
                    {
                        // With a logo, a two-cell table puts the image on the left at logoHeight
                        // and the contact text on the right, right-aligned and wrapping.
                        var headerTable = new PdfFlowTableContent(2);
                        headerTable.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);
                        var headerTableRow = headerTable.Rows.AddRowWithCells(logoImage, companyInfo);
                        (headerTableRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = this.logoHeight;
                        var headerTextompanyInfoCell = (PdfFlowTableStringCell)headerTableRow.Cells[1];
                        headerTextompanyInfoCell.Multiline = true;
                        headerTextompanyInfoCell.Font = this.regularFont;
                        headerTextompanyInfoCell.HorizontalAlign = PdfGraphicAlign.Right;
                        header.Content.Add(headerTable);
                    }
                }
                else
                {
                    var margin = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints + this.pageHeaderHeight;
                }

                page.Header = header;
            }


            // определяем колонки
            var columns = pageDescriptor.Columns.ToArray();

            // определяем строки
            var rows = pageDescriptor.Rows.ToArray();

            // создаем таблицу страницы
            var table = CreateReportTable(columns.Count());

            // строим заголовок таблицы
            this.AddReportTableHeader(table, columns);

            // получаем размеры колонок
            for (var i = 0; i < table.Columns.Count(); ++i)
            {
                var reportGroupColumn = table.Columns[i];
                var renderColumn = columns.ElementAt(i);
                reportGroupColumn.VerticalAlign = PdfGraphicAlign.Center;
                reportGroupColumn.HorizontalAlign = PdfGraphicAlign.Center;
                // Widths are absolute values from CalculateColumnsOnPage, not fractions of the
                // table, so the table is as wide as the sum of its group's widths.
                reportGroupColumn.Width = renderColumn.Width;
                reportGroupColumn.WidthIsRelativeToTable = false;
            }

            // The fill goes on even-indexed rows that are data rows; i counts every row on the
            // page, totals rows included.
            PdfBrush zebraBackground = new PdfBrush(new PdfRgbColor(255, 255, 255));

            // строим таблицу
            for (var i = 0; i < rows.Length; ++i)
            {
                var currentRow = rows[i];
                var cells = GetFormattedCells(currentRow.Values, columns);

                int curColumn = 0;
                // On the first column group, a totals row keeps only the cells from the one just
                // before the first totals column onward. That cell later becomes a caption
                // spanning all the leading non-totals columns. Example: if the first three columns
                // lack totals, curColumn is 3, Skip(2) drops two cells, and the remaining first
                // cell spans three columns. If no column has totals, one cell spans the whole row.
                // If the first column has totals, curColumn is 0 and nothing is dropped.
                if (IsTotalsRow(currentRow.Type) && pageDescriptor.PageIndex == 0)
                {
                    // найдем колонку в которой есть тоталс, все остальные - схлопнем
                    curColumn = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    cells = cells.Skip(curColumn - 1).ToArray();
                }

                var row = table.Rows.AddRowWithCells(cells);

                // Heights come from CalculateRowsOnPage, which measures rows across all columns,
                // so a row has the same height on every column group of a spread.
                row.MinHeight = currentRow.Height;

                for (var cellIndex = 0; cellIndex < row.Cells.Count; ++cellIndex)
                {
                    var cell = row.Cells[cellIndex];
                    var stringCell = cell as PdfFlowTableStringCell;

                    // Remarks text is left-aligned, overriding the centred alignment set on the
                    // columns above.
                    if (columns[cellIndex].Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName)
                    {
                        cell.HorizontalAlign = PdfGraphicAlign.Left;
                    }

                    if (IsTotalsRow(currentRow.Type))
                    {
                        // colIdx maps a cell back to its column after the Skip: with curColumn 3,
                        // cell 0 is column 2 and cell 1 is column 3. Where nothing was skipped,
                        // curColumn stays 0 and the cell index is used as it is.
                        var colIdx = curColumn == 0 ? cellIndex : cellIndex + curColumn - 1;
                        var col = columns[colIdx];
                        // Every totals cell gets a full black border at the table border width.
                        cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));

                        // The caption replaces the value of the last leading non-totals column. It
                        // is bold and right-aligned, and it loses its top, bottom and left
                        // borders, so only its right edge frames it against the totals values.
                        if (pageDescriptor.PageIndex == 0 && cellIndex == 0 && !col.Configuration.HasTotals)
                        {
                            cell.ColSpan = (uint)curColumn;
                            stringCell.Content = GetTotalsCaption(currentRow.Type);
                            stringCell.HorizontalAlign = PdfGraphicAlign.Right;
                            stringCell.Font = this.boldFont;
                            cell.Borders.Bottom = null;
                            cell.Borders.Top = null;
                            cell.Borders.Left = null;
                        }
                    }
                }
                // zebra
                if (i % 2 == 0)
                {
                    if (currentRow.Type == RowType.Data)
                    {
                        row.Background = zebraBackground;
                    }
                }
            }


            page.Content.Add(table);

            return page;
        }

        /// <summary>
        /// Builds two header rows. A column without a section gets a bold caption cell spanning
        /// both rows. A sectioned column puts its caption in the lower row and shares a bold
        /// section cell in the upper row. It widens the current section cell by one column when its
        /// section text equals that cell's, and starts a new cell otherwise. Example: LAUNCH METHOD
        /// on three consecutive columns yields one upper cell over three lower captions.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            PdfFlowTableRow topRow = table.HeaderRows.Add();
            PdfFlowTableRow braveheartRow = table.HeaderRows.Add();
            topRow.Background = grayBrush;
            braveheartRow.Background = grayBrush;
            PdfFlowTableStringCell topCurrentCell = null;
            for (var i = 0; i < columns.Count(); ++i)
            {
                var column = columns.ElementAt(i);
                if (string.IsNullOrWhiteSpace(column.Configuration.Section))
                {
                    topRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption) { RowSpan = 2, Font = this.boldFont, Color = new PdfBrush(PdfRgbColor.Black) });
                }
                else
                {
                    if (topCurrentCell != null)
                    {
                        if (topCurrentCell.Content == column.Configuration.Section)
                        {
                            topCurrentCell.ColSpan++;
                        }
                        else
                        {
                            topCurrentCell = new PdfFlowTableStringCell(column.Configuration.Section) { Font = this.boldFont, Color = new PdfBrush(PdfRgbColor.Black) };
                            topRow.Cells.Add(topCurrentCell);
                        }
                        // This styling runs only in this branch, that is, when a section cell
                        // already exists on the page, and it matches the exact section text.
                        if (topCurrentCell.Content == "TYPE OF PILOTING TIME")
                        {
                            topCurrentCell.Background = darkBrush;
                            topCurrentCell.Color = whiteBrush;
                        }
                    }
                    else
                    {
                        topCurrentCell = new PdfFlowTableStringCell(column.Configuration.Section) { Font = this.boldFont };
                        topRow.Cells.Add(topCurrentCell);
                    }

                    braveheartRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption) { Font = this.regularFont, Color = new PdfBrush(PdfRgbColor.Black) });
                }
            }

            // Minimums come from CalculateMinHeaderRowHeight, so the header rows are equally tall
            // on every column group even where a group's own captions are shorter.
            topRow.MinHeight = this.sectionHeight;
            braveheartRow.MinHeight = this.captionHeight;

            this.StyleReportTableHeaderRow(topRow);
            this.StyleReportTableHeaderRow(braveheartRow);
        }

        /// <summary>
        /// Casts every cell to a string cell, as AddReportTableHeader creates them. Header text
        /// wraps between words and is centred inside the header inner margins.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var cell in headerRow.Cells)
            {
                var stringCell = cell as PdfFlowTableStringCell;
                stringCell.Multiline = true;
                stringCell.ForceLongWordsWrap = false;
                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Returns one caption height and one section height, shared by all column groups.
        /// bottomHeight holds the header's left plus right margins and is taken off each width
        /// before the text is wrapped. Each result then adds the top plus bottom margins and three
        /// border widths. Example: margins of 2 on every side, a border of 0.5 and a tallest
        /// wrapped caption of 20 give 20 + 4 + 1.5 = 25.5.
        /// </summary>
        private (double captionRowHeight, double sectionRowHeight) CalculateMinHeaderRowHeight(
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // высота верхней строки заголовока
            var topHeight = this.reportOptions.HeaderInnerMargin.Top.DtpPoints
                + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;

            // высота строки подзаголовка
            var bottomHeight = this.reportOptions.HeaderInnerMargin.Left.DtpPoints
                + this.reportOptions.HeaderInnerMargin.Right.DtpPoints;

            var borders = this.reportOptions.BorderWidth.DtpPoints * 3;

            double rowHeight = 0;

            // наибольшая высота строки подзаголовка на странице
            foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                // Captions of every column are measured, including unsectioned ones that span both
                // header rows.
                var maxWidth = column.Width - bottomHeight;
                var currentHeight = PdfTextEngine.GetStringHeight(column.Configuration.Caption, this.boldFont, maxWidth);

                if (rowHeight < currentHeight)
                {
                    rowHeight = currentHeight;
                }
            }

            rowHeight += topHeight + borders;

            var fullHeight = 0d;

            // наибольшая высота верхней строки
            foreach (var column in columnsOnPageMap)
            {
                // Section widths are summed per column group, because a section split across
                // groups is only as wide on a page as its columns there; the tallest wrapped
                // section text across all groups wins.
                var headers = new Dictionary<string, double>();

                foreach (var currentColumn in column.Value)
                {
                    var currentSection = currentColumn.Configuration.Section;

                    if (string.IsNullOrWhiteSpace(currentSection))
                    {
                        continue;
                    }

                    if (headers.ContainsKey(currentSection))
                    {
                        headers[currentSection] += currentColumn.Width;
                    }
                    else
                    {
                        headers.Add(currentSection, currentColumn.Width);
                    }
                }

                foreach (var header in headers)
                {
                    var maxWidth = header.Value - bottomHeight;
                    var currentHeight = PdfTextEngine.GetStringHeight(header.Key, this.boldFont, maxWidth);

                    if (fullHeight < currentHeight)
                    {
                        fullHeight = currentHeight;
                    }
                }
            }

            fullHeight += topHeight + borders;

            return (rowHeight, fullHeight);
        }

        /// <summary>
        /// Packs columns left to right into groups whose summed width stays strictly below
        /// GetAvailableWidth; the group number becomes the page's PageIndex. A column whose
        /// addition reaches or passes the limit closes the current group and starts the next one.
        /// Example: an available width of 500 and widths 200, 250, 100 give group 0 = 200 + 250
        /// (450) and group 1 = 100. If the first column alone is at least the available width,
        /// group 0 is empty.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            List<RenderColumn> currentPageWidths = new List<RenderColumn>();
            Dictionary<int, IEnumerable<RenderColumn>> result = new Dictionary<int, IEnumerable<RenderColumn>>();
            int pageCount = 0;
            double currentWidth = 0;
            var width = this.GetAvailableWidth();

            // в цикле от первой до последней колонки без добавления её в лист
            // вычисляем её максимальную ширину (с содержимым).
            // проверяем не выходит ли текущая ширина + ширина колонки за границу страницы
            // если да то добавляем текущие колонки на страницу, добавляем в лист эту колонку и обнуляем размер
            // если нет то добавляем в лист и добавляем размер колонки
            for (int i = 0; i < this.allColumns.Length; i++)
            {
                var field = this.allColumns[i];
                var index = field.FieldName.ToUpperInvariant();
                var maxWidth = GetCaptionMaxWidth(field);
                // A totals column must also fit its total: the prior total plus the sum of all row
                // values, formatted as a cell. Prior totals are read by column position.
                double totalValue = field.HasTotals ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i)) : 0;

                foreach (var currentRow in this.allRows)
                {
                    var values = currentRow.Values.ToArray();
                    var valueString = this.GetFormattedCellContent(values[i], field);
                    var valueWidth = PdfTextEngine.MeasureString(valueString, this.regularFont).Width;

                    if (maxWidth < valueWidth)
                    {
                        maxWidth = valueWidth;
                    }
                    if (field.HasTotals)
                    {
                        totalValue += Convert.ToDouble(values[i]);
                    }
                }

                if (totalValue != 0)
                {
                    var valueWidth = PdfTextEngine.MeasureString(this.GetFormattedCellContent(totalValue, field), this.regularFont).Width;
                    if (maxWidth < valueWidth)
                    {
                        maxWidth = valueWidth;
                    }
                }

                // к ширине добавим паддинги из настроек
                var cellWidth = this.reportOptions.CellInnerMargin.Right.DtpPoints
                    + this.reportOptions.CellInnerMargin.Left.DtpPoints;
                var headerWidth = this.reportOptions.HeaderInnerMargin.Right.DtpPoints
                    + this.reportOptions.HeaderInnerMargin.Left.DtpPoints;
                // The larger of the cell and header horizontal margins is added, so body values
                // and header captions both fit the same width.
                maxWidth += Math.Max(cellWidth, headerWidth);

                // hardcode для поля REMARKS (широкая колонка)
                if (index == this.remarksFieldName)
                {
                    // The fixed width replaces the measured one, whatever the remarks text is.
                    maxWidth = 350;
                }

                if (index == this.locationFieldName)
                {
                    // скуем колонку ЛОКАЦИЯ, т.к. даже если ее длина текста будет больше макс. ширины,
                    // то это обработает PdfFlowTableStringCell
                    maxWidth = Math.Min(maxWidth, 150);
                }

                currentWidth += maxWidth;

                if (currentWidth < width)
                {
                    currentPageWidths.Add(new RenderColumn() { Width = maxWidth, Configuration = field });
                }
                else
                {
                    result[pageCount] = currentPageWidths;
                    currentPageWidths = new List<RenderColumn>() { new RenderColumn() { Width = maxWidth, Configuration = field } };
                    currentWidth = maxWidth;
                    pageCount++;
                }
            }

            // The last group is stored even when it holds a single column.
            result[pageCount] = currentPageWidths.ToArray();

            return result;
        }

        /// <summary>
        /// Measures only the longest space-separated word in bold, because header captions may wrap
        /// between words but not inside one. Of two equally long words the later one is kept.
        /// Example: PILOT IN COMMAND measures COMMAND.
        /// </summary>
        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            return PdfTextEngine.MeasureString(column.Caption
                .Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current), this.boldFont).Width;
        }

        /// <summary>
        /// Splits the data rows into vertical groups by appending them one by one to a scratch
        /// table that holds every column at its computed width, and watching the table's height.
        /// Each group then gets two totals rows: the amount carried forward from before the group
        /// and the total to date after it. The returned rows carry values for all columns;
        /// GeneratePages slices them per column group.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            List<RenderRow> currentPageHeights = new List<RenderRow>();
            Dictionary<int, List<RenderRow>> result = new Dictionary<int, List<RenderRow>>();
            int pageCount = 0;
            // All column groups are flattened so that measurement sees every column at once; a
            // row's height is that of its tallest cell across the whole logbook width.
            List<RenderColumn> renderColumns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            // пустая таблица, в которую будем добавлять строки для определения доступной высоты
            var table = CreateReportTable(this.allColumns.Count());
            // The header is built over all columns and its height is taken off the body height
            // once per page.
            AddReportTableHeader(table, renderColumns);

            // доступная высота
            var availableHeight = this.GetAvailableHeight();
            // высота которую займут заголовки таблицы на странице
            var headerHeight = table.GetContentHeight(int.MaxValue);
            // пересчитаем доступную высоту с учетом заголовков
            availableHeight -= headerHeight;

            // пустая таблица, в которую будем добавлять строки для определения доступной высоты (строки с общей суммой)
            table = CreateReportTable(this.allColumns.Count());
            // пример строки (не обязательно корректные данные)
            var headerRow = table.Rows.AddRowWithCells(Enumerable.Range(0, this.allColumns.Count()).Select(x => x.ToString()).ToArray());
            // The sample row has short digit strings, one per column, so its height stands for a
            // one-line totals row; room for two such rows is kept on each page.
            var totalRowHeight = table.GetContentHeight(int.MaxValue);
            // пересчитаем доступную высоту с учетом 2х строк (общая сумма)
            availableHeight -= totalRowHeight * (2);

            // расчет высоты строк таблицы
            table = CreateReportTable(this.allColumns.Count());
            // установим ширину колонок, чтобы корректно считалась высота
            SetColumnsWidth(table, renderColumns);
            // A row's height is the growth of the table's measured height when that row is added.
            var tableHeightBeforeAppendRow = table.GetContentHeight(int.MaxValue, true);

            for (var i = 0; i < this.allRows.Count(); ++i)
            {
                var currentRow = this.allRows.ElementAt(i);

                AddRowWithCells(table, currentRow, renderColumns);

                var tableHeightAfterAppendRow = table.GetContentHeight(int.MaxValue, true);

                // расчитаем высоту строки
                // если мы дошли до последней страницы, то у строки должна быть максимально возможная высота
                var currentHeight = Math.Min(tableHeightAfterAppendRow - tableHeightBeforeAppendRow, availableHeight);
                tableHeightBeforeAppendRow = tableHeightAfterAppendRow;

                // A row fits when the cumulative table height, this row included, stays below the
                // body height left after the header and totals rows.
                var enough = tableHeightAfterAppendRow < availableHeight;

                RenderRow render = new RenderRow()
                {
                    Height = currentHeight,
                    Type = RowType.Data,
                    DutyPeriodId = currentRow.DutyPeriodId,
                    FlightId = currentRow.FlightId,
                    Values = currentRow.Values
                };

                // An overflowing row opens the next group and a fresh scratch table holding only
                // that row; that table's height becomes the new baseline. Example: a body of 400
                // and rows totalling 390, then a 20-high row: 410 is not below 400, so that row
                // starts the next group. If the very first row overflows, group 0 stays empty.
                if (enough)
                {
                    currentPageHeights.Add(render);
                }
                else
                {
                    result[pageCount] = currentPageHeights;
                    currentPageHeights = new List<RenderRow>() { render };
                    pageCount++;
                    table = CreateReportTable(this.allColumns.Count());
                    SetColumnsWidth(table, renderColumns);
                    AddRowWithCells(table, currentRow, renderColumns);

                    tableHeightBeforeAppendRow = table.GetContentHeight(int.MaxValue, true);
                }
            }

            // Stored even when empty, so with no rows there is still one group, which receives the
            // two totals rows.
            result[pageCount] = currentPageHeights;

            // расчет тоталсов
            // начинаем строить с последней страницы
            var rowWhithTotals = this.reportData.PriorTotals.ToArray();
            var pageTotals = new object[this.allColumns.Count()];

            // но нам нужен тоталс в обратном порядке на страницах, поэтому сразу посчитаем все тоталсы - это не занимает много времени.
            var totalsAllPages = this.reportData.PriorTotals.ToArray();

            // Each group's totals build on those of the groups visited before it; pageTotals
            // starts fresh for each group.
            foreach (var page in result)
            {
                pageTotals = new object[this.allColumns.Count()];
                foreach (var row in page.Value)
                {
                    for (var i = 0; i < row.Values.Count(); ++i)
                    {
                        // посчитать тоталс для текущей колонки
                        var column = this.allColumns.ElementAt(i);
                        var value = row.Values.ElementAt(i);

                        // Only numeric types are folded in with CalculateTotal: positive integers
                        // other than FLIGHTNUMBER, flight times, money, and distances
                        // (FLIGHTDISTANCE as a double, other distances as an int). Every other
                        // column keeps whatever total it already had.
                        switch (column.FieldType)
                        {
                            case "POSINTEGER":
                                // для номера полета тоталсы не считаем
                                if (column.FieldName == "FLIGHTNUMBER")
                                {
                                    break;
                                }
                                else
                                {
                                    pageTotals[i] = CalculateTotal(pageTotals[i], Convert.ToDouble(value));
                                    totalsAllPages[i] = CalculateTotal(totalsAllPages[i], Convert.ToInt32(value));
                                    break;
                                }
                            case "FLIGHTTIME":
                            case "MONEY":
                                pageTotals[i] = CalculateTotal(pageTotals[i], Convert.ToDouble(value));
                                totalsAllPages[i] = CalculateTotal(totalsAllPages[i], Convert.ToDouble(value));
                                break;
                            case "DISTANCE":
                                if (column.FieldName == "FLIGHTDISTANCE")
                                {
                                    pageTotals[i] = CalculateTotal(pageTotals[i], Convert.ToDouble(value));
                                    totalsAllPages[i] = CalculateTotal(totalsAllPages[i], Convert.ToDouble(value));
                                }
                                else
                                {
                                    pageTotals[i] = CalculateTotal(pageTotals[i], Convert.ToInt32(value));
                                    totalsAllPages[i] = CalculateTotal(totalsAllPages[i], Convert.ToInt32(value));
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Both totals rows take copies made with ToArray, so they keep their values while
                // totalsAllPages goes on accumulating for later groups; the to-date copy becomes
                // the next group's forward row.
                var priorTotalsRow = new RenderRow()
                {
                    Height = totalRowHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = rowWhithTotals.ToArray()
                };

                var includingTotalsRow = new RenderRow()
                {
                    Height = totalRowHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = totalsAllPages.ToArray()
                };

                page.Value.Add(priorTotalsRow);
                page.Value.Add(includingTotalsRow);

                rowWhithTotals = totalsAllPages.ToArray();
            }

            return result;
        }

        /// <summary>
        /// Formats a logbook row with the flattened column list and appends it to a scratch table,
        /// so heights are measured on the same text the pages render.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var cells = GetFormattedCells(row.Values, columns);
            table.Rows.AddRowWithCells(cells);
        }

        /// <summary>
        /// Pairs values with columns by position. The loop runs over the values, so there must be
        /// at least as many columns; in GenerateSinglePage both are the same column group's slice.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var cells = new List<string>();

            for (var i = 0; i < rowValues.Count(); ++i)
            {
                var value = rowValues.ElementAt(i);
                var fieldConfiguration = columns.ElementAt(i).Configuration;
                var formattedValue = GetFormattedCellContent(value, fieldConfiguration);
                cells.Add(formattedValue);
            }

            return cells.ToArray();
        }

        /// <summary>
        /// Null gives an empty string for every field type. Other values are formatted by type
        /// using the report's options, and unknown types fall back to Convert.ToString.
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
                    {
                        // Converted with the Vici Core Convert extension to a nullable DateTime,
                        // then formatted with the report's date format.
                        var dateObject = value != null ? value.Convert<DateTime?>() : null;
                        result = DateHelper.FormatDateForDisplay(dateObject, this.reportOptions.DateFormat);
                        break;
                    }

                case "POSINTEGER":
                    // FLIGHTNUMBER is printed as it is and other positive integers go through
                    // PosIntegerHelper; the same field name also keeps flight numbers out of the
                    // totals.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        result = Convert.ToString(value);
                    }
                    else
                    {
                        result = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    }
                    break;

                case "FLIGHTTIME":
                    result = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    break;

                case "MONEY":
                    result = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;

                case "DISTANCE":
                    // Only FLIGHTDISTANCE uses a double and the configured distance units; other
                    // distances are converted to int.
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        result = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false,
                            this.reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        result = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }
                    break;
                case "TIMEOFDAY":
                    // TIMEOFDAY values must be strings, since the cast throws for any other type.
                    result = TimeOfDayHelper.GetTimeOfDayValue((string)value, this.reportOptions.UtcFormat,
                        this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;

                case "BOOL":
                    // True shows a check mark; false leaves the cell empty.
                    result = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;

                default:
                    result = Convert.ToString(value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps a totals row type to the caption shown in its collapsed first cell; any other type
        /// gives an empty caption.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "Totals This Page:";
                case RowType.TotalsPriorThisPage:
                    return "Amt. Forward";
                case RowType.TotalsIncludingThisPage:
                    return "Total to Date";
                default:
                    return String.Empty;
            }
        }

        private bool IsTotalsRow(RowType type)
        {
            return (type == RowType.TotalsThisPage
                || type == RowType.TotalsIncludingThisPage
                || type == RowType.TotalsPriorThisPage);
        }

        /// <summary>
        /// Declares 17 field definitions in column order. Consecutive entries with the same Section
        /// share one upper header cell when they land in the same column group: LAUNCH METHOD over
        /// three columns, ALTITUDE over two and TYPE OF PILOTING TIME over five. The LOCATION and
        /// ETCTEXT names match the width rules, and the TYPE OF PILOTING TIME text matches the dark
        /// header styling. None of these entries sets HasTotals.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration(){ Caption = "DATE", FieldName =  "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration(){ Caption = "HEADER1", FieldName =  "FIELDNAME1", FieldType = "FIELDTYPE" },
                new FieldConfiguration(){ Caption = "TYPE OF GLIDER", FieldName =  "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration(){ Caption = "HEADER2", FieldName =  "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration(){ Section = "LAUNCH METHOD", Caption = "HEADER3", FieldName =  "FIELDNAME3", FieldType = "FIELDTYPE" },
                new FieldConfiguration(){ Section = "LAUNCH METHOD", Caption = "HEADER4", FieldName =  "FIELDNAME4", FieldType = "FIELDTYPE" },
                new FieldConfiguration(){ Section = "LAUNCH METHOD", Caption = "HEADER5", FieldName =  "FIELDNAME5", FieldType = "FIELDTYPE" },
                new FieldConfiguration(){ Section = "ALTITUDE", Caption = "HEADER6", FieldName =  "FIELDNAME6", FieldType = "FIELDTYPE" },
                new FieldConfiguration(){ Section = "ALTITUDE", Caption = "HEADER7", FieldName =  "FIELDNAME7", FieldType = "FIELDTYPE" },
                new FieldConfiguration(){ Caption = "LOCATION", FieldName =  "LOCATION", FieldType = "TEXT" },
                new FieldConfiguration(){ Caption = "HEADER8", FieldName =  "FIELDNAME8", FieldType = "FIELDTYPE" },
                new FieldConfiguration(){ Section = "TYPE OF PILOTING TIME", Caption = "FLIGHT TRAINING RECEIVED", FieldName =  "DUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration(){ Section = "TYPE OF PILOTING TIME", Caption = "SOLO", FieldName =  "SOLOTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration(){ Section = "TYPE OF PILOTING TIME", Caption = "PILOT IN COMMAND", FieldName =  "PICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration(){ Section = "TYPE OF PILOTING TIME", Caption = "INSTRUCTION GIVEN", FieldName =  "INSTRUCTORTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration(){ Section = "TYPE OF PILOTING TIME", Caption = "TOTAL", FieldName =  "DURATION", FieldType = "FLIGHTTIME" },
                new FieldConfiguration(){ Caption = "REMARKS", FieldName =  "ETCTEXT", FieldType = "ETCTEXT" }
            };
        }
    }
}
