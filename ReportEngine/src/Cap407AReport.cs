/*
 * Lays out logbook records as a paged PDF table with a contact header, column sections, and page
 * and running totals. Columns are first packed into horizontal bands by measured width. Then
 * CalculateMinHeaderRowHeight stores caption and section row heights in the inherited
 * captionHeight and sectionHeight fields. Rows are then split into vertical groups by measured
 * height, and each group gets three totals rows. GeneratePages renders every group once per band
 * through GenerateSinglePage, which reads those heights, so they must be set before any page is
 * built. GetFormattedCellContent feeds both measuring and rendering, so measured widths and
 * heights match the printed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportEngine.Helpers;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;
using Xfinium.Pdf.FlowDocument;

namespace ReportEngine
{
    /// <summary>
    ///     Build report using CAA Form 7000-17 A format
    /// </summary>
    public class Cap407AReport : Cap407Report
    {
        /// <summary>
        /// Passes the options and data unchanged to the base report; the layout work starts in
        /// GeneratePages.
        /// </summary>
        public Cap407AReport(Cap407ReportOptions reportOptions, Cap407ReportData reportData)
            : base(reportOptions, reportData)
        {
        }

        /// <summary>
        ///     Раздел отчета, определяющий коллекцию страниц.
        ///     Отчет проходит три этапа:
        ///     1) Боковой проход. Разделение всех колонок на страницы по объему доступной ширины страницы
        ///     2) Вертикальный проход. Разделение всех строк на каждой выделенной в п.1 вертикальной полосе по объему доступной высоты страницы
        ///     3) Построенние коллекции страниц
        /// </summary>
        /// <returns></returns>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // Сбор колонок страницы
            var columnsOnPageMap = CalculateColumnsOnPage();

            // Вычисление минимальной высоты заголовка
            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);

            // Разделение строк
            var rowsOnPage = CalculateRowsOnPage(columnsOnPageMap);

            // Сборка коллекции страниц отчета
            var pages = new List<FlowPage>();
            // The flag flips after every page built, across all row groups and bands, so the first
            // page is marked even and parity follows output order rather than PageNumber; it
            // chooses which page margin GetPageMargin returns.
            bool printOddPages = false;
            // The outer loop runs over row groups and the inner one over column bands, so each
            // group is emitted as consecutive pages, one per band. Example: 2 groups and 3 bands
            // give 6 pages in the order G0B0, G0B1, G0B2, G1B0, G1B1, G1B2.
            foreach (KeyValuePair<int, List<RenderRow>> rows in rowsOnPage)
            {
                // Despite their names, skipRows and takeRows count columns. Each band takes its
                // own column count of values from every row, starting after the values used by
                // earlier bands. Example: bands of 8, 6 and 4 columns slice values 0–7, 8–13 and
                // 14–17. Both are reset for each row group.
                var skipRows = 0;
                int takeRows = 0;
                var pagesByVerticalPage = new List<FlowPage>();
                foreach (KeyValuePair<int, IEnumerable<RenderColumn>> columns in columnsOnPageMap)
                {
                    // Создание страницы
                    var pageDescriptor = new LogbookViewPageDescriptor
                        {PageNumber = rows.Key };
                    takeRows = columns.Value.Count();
                    pageDescriptor.Columns = columns.Value.ToArray();
                    // Each row is copied with only this band's slice of values. The lambda reads
                    // skipRows and takeRows when it runs, which is when GenerateSinglePage calls
                    // ToArray on Rows, before skipRows is advanced below. Enumerating Rows again
                    // after that point would read the advanced counters.
                    pageDescriptor.Rows = rows.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows)
                    });
                    // PageIndex is the band index. Only band 0 pages draw the contact block and
                    // merge the leading non-total columns into a totals caption.
                    pageDescriptor.PageIndex = columns.Key;
                    pageDescriptor.IsOddPage = printOddPages;
                    var page = GenerateSinglePage(pageDescriptor);
                    pagesByVerticalPage.Add(page);
                    skipRows += takeRows;
                    //change odd/even page
                    printOddPages = !printOddPages;
                }

                pages.AddRange(pagesByVerticalPage);
            }

            return pages;
        }

        /// <summary>
        ///     Создает таблицу
        /// </summary>
        /// <returns></returns>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            // Every body cell inherits DefaultCell's settings: regular font, cell inner margins,
            // and multiline wrapping that never breaks inside a word. That no-break rule is why
            // CalculateColumnsOnPage makes each column at least as wide as the widest caption word
            // and the widest cell text. The cast assumes the library's default cell is a string
            // cell.
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };
            var cell = table.DefaultCell as PdfFlowTableStringCell;
            cell.Font = regularFont;
            cell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            cell.Multiline = true;
            cell.ForceLongWordsWrap = false;
            return table;
        }

        /// <summary>
        ///     Генерация отчета для одной страницы
        /// </summary>
        /// <param name="pageDescriptor"></param>
        /// <returns></returns>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var page = new FlowPage {PageDescriptor = pageDescriptor};

            // формирование заголовка над колонками для первой страницы
            string contactText;
            // pageHeaderHeight is a shared field that is recomputed on every page. It is the
            // single-line height of the name for Contact.Name, the wrapped height of the setup
            // text for Contact.FromSetup, and zero otherwise.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    pageHeaderHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    contactText = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
                    contactText = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    contactText = string.Empty;
                    break;
            }

            // header of table computing
            if (IsLogoAvailable())
            {
                // With a logo, the header is as tall as the taller of the logo and the text, plus
                // headerBottomMargin. Without a logo the margin is not part of pageHeaderHeight,
                // although band 0 still adds it as the text block's bottom margin.
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            // Таблица заголовка
            if (pageHeaderHeight != 0)
            {
                // A header object exists only when there is contact text or a logo; with neither,
                // the table starts at the page's own top margin.
                var header = new PdfFlowDocumentHeader();
                page.Header = header;
                // Band 0 pages draw the contact block. Other bands draw nothing but push the
                // header's top margin down by pageHeaderHeight, so their table starts lower by the
                // height of that block, as it does on band 0.
                if (pageDescriptor.PageIndex == 0)
                {
                    // set top margin for the whole page
                    Margin pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargin.Top.DtpPoints;

                    // A null image means no logo. The header is then one text block; otherwise it
                    // is a two-cell table holding the logo and the contact text.
                    var image = GetLogoImage();
                    if (image == null)
                    {
                        // if no logo create content from text with top/left/right=0 bottom=headerBottomMargin
                        var content = new PdfFormattedContent(contactText);
                        // Only the first block of the first paragraph gets the regular font, which
                        // assumes the contact text produces at least one paragraph with one block.
                        var block = content.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock;
                        block.Font = regularFont;
                        var headerContent = new PdfFlowTextContent(content);
                        headerContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
                        header.Content.Add(headerContent);
                    }
                    else
                    {
                        // or create as table with image and text
                        // with top/left/right=0 bottom=headerBottomMargin
                        var contactTable = new PdfFlowTableContent(2);
                        contactTable.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

                        // AddRowWithCells creates an image cell and then a string cell in argument
                        // order, and the two casts below rely on that order. The image height is
                        // set to logoHeight, the same value used for pageHeaderHeight above.
                        var tableRow = contactTable.Rows.AddRowWithCells(image, contactText);
                        var logoCell = (PdfFlowTableImageCell)tableRow.Cells[0];
                        logoCell.ImageHeight = logoHeight;

                        var contact = (PdfFlowTableStringCell)tableRow.Cells[1];
                        contact.Multiline = true;
                        contact.Font = regularFont;
                        //Text will be wrapped by content borders, otherwise
                        //logo cell margin will be used
                        contact.HorizontalAlign = PdfGraphicAlign.Far;

                        header.Content.Add(contactTable);
                    }
                }
                else
                {
                    // set the top margin for pages except first
                    // for the header height (without header bottom margin)
                    Margin pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    // Other bands push the header down by the measured block height, so their
                    // tables line up with band 0 of the same group.
                    header.TopMargin = pageMargin.Top.DtpPoints + pageHeaderHeight;
                }
            }

            // Calling ToArray on Rows runs the slicing lambda from GeneratePages, fixing this
            // band's values before the counters there move on.
            var columns = pageDescriptor.Columns.ToArray();
            var rows = pageDescriptor.Rows.ToArray();

            var table = CreateReportTable(columns.Count());
            // CalculateRowsOnPage appends exactly one TotalsPriorThisPage row to every group, so
            // FirstOrDefault finds it. Its values go into the header's first row rather than the
            // body, and the row loop below skips it.
            var totalForwardRow = rows.Where(r => r.Type == RowType.TotalsPriorThisPage).FirstOrDefault();
            var totalForwardValues = totalForwardRow.Values;
            var formattedTotalForwardValues = GetFormattedCells(totalForwardValues, columns);

            // The brought-forward values are passed in the same column order, so
            // AddReportTableHeader can pick each one with ElementAt(i).
            AddReportTableHeader(table, columns, formattedTotalForwardValues, pageDescriptor.PageIndex);

            // table.Columns.Count equals the number of band columns because the table was created
            // with that count. Widths are absolute points taken from CalculateColumnsOnPage, not
            // shares of the table width. Remarks are left-aligned and every other column is
            // centred.
            for (var columnIndex = 0; columnIndex < table.Columns.Count; columnIndex++)
            {
                var tableColumn = table.Columns[columnIndex];
                var configurationColumn = columns.ElementAt(columnIndex);
                tableColumn.VerticalAlign = PdfGraphicAlign.Center;

                if (configurationColumn.Configuration.FieldName == remarksFieldName)
                {
                    tableColumn.HorizontalAlign = PdfGraphicAlign.Near;
                }
                else
                {
                    tableColumn.HorizontalAlign = PdfGraphicAlign.Center;
                }

                tableColumn.Width = configurationColumn.Width;
                tableColumn.WidthIsRelativeToTable = false;
            }

            // White fill applied to even-indexed data rows; odd rows keep the table's default
            // background.
            var evenRowBackground = new PdfBrush(new PdfRgbColor(255, 255, 255));
            for (var rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                // Do not show totals that are identical to the totals forwarded above
                var row = rows[rowIndex];
                // The brought-forward totals are already printed in the header row, so printing
                // them again here would duplicate them.
                if (row.Type == RowType.TotalsPriorThisPage)
                {
                    continue;
                }

                var values = GetFormattedCells(row.Values, columns);
                var numSkippedColumns = 0;
                // On band 0 only, totals rows merge the leading columns without totals into one
                // caption cell. Dropping numSkippedColumns−1 values leaves one cell for that
                // caption. Example: 8 leading columns drop 7 values, cell 0 later spans 8 columns,
                // and cell k shows column k+7's value. With no leading columns, Skip(-1) drops
                // nothing.
                if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
                {
                    // we need to put this in the first row, but not the header, of the table as we need both totals and totals forwarded filled in. 
                    numSkippedColumns= columns.TakeWhile(c=> !c.Configuration.HasTotals).Count();
                    values = values.Skip(numSkippedColumns - 1).ToArray();
                }

                // Data rows keep the height measured in CalculateRowsOnPage, so page breaks land
                // where they were planned; totals rows use the single-line height.
                var tableRow = table.Rows.AddRowWithCells(values);
                tableRow.MinHeight = row.Height;

                for (var cellIndex = 0; cellIndex < tableRow.Cells.Count; cellIndex++)
                {
                    var cell = tableRow.Cells[cellIndex];
                    var textCell = cell as PdfFlowTableStringCell;
                    // Departure/arrival time cells stay on one line without wrapping; the
                    // upper-cased name is compared against the field-name constants.
                    var fieldName = columns[cellIndex].Configuration.FieldName.ToUpperInvariant();
                    if (fieldName == departureArrivalTimeFieldName)
                    {
                        textCell.ForceLongWordsWrap = false;
                        textCell.Multiline = false;
                    }

                    // combine remark and signature in one signle cell if required
                    if (fieldName == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        string signature = reportData.SignaturesContainer[row.FlightId];
                        // When signatures are shown and one exists for this flight, the remarks
                        // cell is replaced by a combined cell holding the signature and the
                        // already formatted remark text.
                        var remarksSignatureCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signature, textCell.Content);
                        tableRow.Cells[cellIndex] = remarksSignatureCell;
                    }

                    if (IsTotalsRow(row.Type))
                    {
                        // This maps a cell back to its column, undoing the shift from the skipped
                        // values. Example: with 8 leading columns, cell 0 maps to column 7 (no
                        // totals, so it becomes the caption) and cell 1 maps to column 8. Without
                        // a shift, the index maps directly.
                        var columnIndexOffset = numSkippedColumns == 0? cellIndex : cellIndex + numSkippedColumns - 1;
                        var configurationColumn = columns[columnIndexOffset];
                        // Each totals cell starts with all four borders at the report border
                        // width; the branches below remove some of them.
                        cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                        // there are no totals and total forwards for this page.
                        // so left cell must contain some caption that indicates its row.
                        if (pageDescriptor.PageIndex == 0 && (cellIndex == 0 && !configurationColumn.Configuration.HasTotals))
                        {
                            cell.ColSpan = (uint)numSkippedColumns;
                            textCell.Content = GetTotalsCaption(row.Type);
                            textCell.HorizontalAlign = PdfGraphicAlign.Far;
                            textCell.Font = boldFont;
                            cell.Borders.Bottom = null;
                            cell.Borders.Top = null;
                            cell.Borders.Left = null;
                        }
                        else if (configurationColumn.Configuration.FieldName == remarksFieldName)
                        {
                            // there is a remark cell for this page.
                            // so it can contain only total for this page.
                            // masquarade total textcell as a remark textcell.
                            cell.Borders.Bottom = null;
                            // Clearing all four borders leaves the remarks slot of a totals row
                            // visually empty beside the bordered totals.
                            cell.Borders.Top = null;
                            cell.Borders.Left = null;
                            cell.Borders.Right = null;
                           
                        }
                    }
                }

                // rowIndex also counts totals rows, but those come last, so data rows 0, 2, 4 and
                // so on get the white fill.
                if (rowIndex % 2 == 0 && row.Type == RowType.Data)
                {
                    tableRow.Background = evenRowBackground;
                }
            }

            // добавление таблицы в контейнер страницы
            page.Content.Add(table);

            return page;
        }

        /// <summary>
        /// Builds three header rows: a main row with brought-forward totals, a section row and a
        /// caption row. CalculateRowsOnPage calls this with no totals and pageIndex −1 only to
        /// measure the header's height; GenerateSinglePage passes real values and the band index.
        /// </summary>
        private void AddReportTableHeader(
            PdfFlowTableContent table,
            IEnumerable<RenderColumn> columns,
            IEnumerable<string> formattedForwardTotals = null,
            int pageIndex = -1)
        {
            // One empty string per column keeps ElementAt(i) below in range when no totals are
            // given.
            if (formattedForwardTotals == null)
            {
                formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty);
            }

            var mainRow = table.HeaderRows.Add();
            var sectionRow = table.HeaderRows.Add();
            var subSectionRow = table.HeaderRows.Add();

            // создание лйевой ячейки с заголовком итогов
            var numberOfFinalColumns = -1;
            // numberOfFinalColumns stays −1 except on band 0, so elsewhere `i >=
            // numberOfFinalColumns` holds for every column and each gets its own main cell. On
            // band 0 the leading non-total columns are covered by the caption cell instead.
            // Example: 8 leading columns give a caption with ColSpan 8, and main cells start at
            // column 8.
            if (pageIndex == 0)
            {
                numberOfFinalColumns = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();

                // если найден диапазон колонок итогов, то создаем ячейку с названием
                if (numberOfFinalColumns > 0)
                {
                    // The caption cell has no visible borders, so the label reads as text beside
                    // the totals rather than as a table cell.
                    var totalsCaptionCell = new PdfFlowTableStringCell
                    {
                        Font = boldFont,
                        Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0)),
                        Content = GetTotalsCaption(RowType.TotalsPriorThisPage),
                        HorizontalAlign = PdfGraphicAlign.Far,
                        ColSpan = (uint) numberOfFinalColumns,
                        InnerMargins = new PdfFlowContentMargins(0, 4, 0, 0)
                    };
                    totalsCaptionCell.Borders.Left = null;
                    totalsCaptionCell.Borders.Right = null;
                    totalsCaptionCell.Borders.Top = null;
                    totalsCaptionCell.Borders.Bottom = null;

                    mainRow.Cells.Add(totalsCaptionCell);
                }
            }

            // Holds the most recent section cell so that consecutive columns with the same Section
            // text merge into one cell.
            PdfFlowTableStringCell sectionHeaderCell = null;

            // сборка заголовка таблицы
            for (var i = 0; i < columns.Count(); i++)
            {
                var column = columns.ElementAt(i);

                var mainCell = new PdfFlowTableStringCell
                {
                    Font = regularFont,
                    Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
                };

                // отдельное оформление для колонки примечаний (они могут иметь заметки, которая не должна отображаться
                // в заголовке таблицы. Также границы примечаний выровнены по границам таблицы
                if (column.Configuration.HasTotals)
                {
                    // Columns with totals show their brought-forward value. The remarks column
                    // gets a borderless cell. Other columns get an empty bordered cell.
                    mainCell.Content = formattedForwardTotals.ElementAt(i);
                }
                else if(column.Configuration.FieldName == remarksFieldName)
                {
                    mainCell.Borders.Left = null;
                    mainCell.Borders.Right = null;
                    mainCell.Borders.Top = null;
                    mainCell.Borders.Bottom = null;
                }

                // 1. Определение секционной ячейки. в случае, если колонка не секционирована - формирование выровненой по вертикали ячейки
                if (string.IsNullOrWhiteSpace(column.Configuration.Section))
                {
                    // итоги имеют оформление как обычные заголовки
                    sectionRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption)
                    {
                        Font = boldFont,
                        RowSpan = 2
                    });
                    // The main cell is skipped only for band 0's leading non-total columns, which
                    // the caption cell already spans.
                    if (i >= numberOfFinalColumns)
                    {
                        mainRow.Cells.Add(mainCell);
                    }
                    // Clearing this means that a later column with the same section text as an
                    // earlier one, but separated by an unsectioned column, starts a new section
                    // cell.
                    sectionHeaderCell = null;
                }
                else
                {
                    // объединение ячеек для колонок с одинаковой секцией
                    if (sectionHeaderCell != null)
                    {
                        // The comparison is exact and case-sensitive. Example: the three DAY
                        // FLYING columns produce one section cell with ColSpan 3 above three
                        // caption cells.
                        if (sectionHeaderCell.Content == column.Configuration.Section)
                        {
                            sectionHeaderCell.ColSpan += 1;
                        }
                        else
                        {
                            sectionHeaderCell = new PdfFlowTableStringCell
                            {
                                Content = column.Configuration.Section,
                                Font = boldFont,
                            };
                            sectionRow.Cells.Add(sectionHeaderCell);
                        }
                    }
                    else
                    {
                        sectionHeaderCell = new PdfFlowTableStringCell
                        {
                            Content = column.Configuration.Section,
                            Font = boldFont,
                        };
                        sectionRow.Cells.Add(sectionHeaderCell);
                    }

                    // 2. Создание ячейки с подсекцией
                    var caption = column.Configuration.Caption;
                    // For sectioned columns the caption goes in the third row under the shared
                    // section cell. Unsectioned columns instead use a caption cell spanning both
                    // rows.
                    var secondCell = new PdfFlowTableStringCell(caption)
                    {
                        Font = regularFont
                    };

                    // The from, times and to journey captions lose their left and right borders,
                    // so no vertical lines separate them in the caption row.
                    if (caption.EndsWith("(Depp)") || caption.EndsWith("(Times)") || caption.EndsWith("(Arr)"))
                    {
                        secondCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0));
                        secondCell.Borders.Left = null;
                        secondCell.Borders.Right = null;
                    }

                    subSectionRow.Cells.Add(secondCell);
                    if (i >= numberOfFinalColumns)
                    {
                        mainRow.Cells.Add(mainCell);
                    }
                }
            }

            // Форматирование заголовка
            mainRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;
            // These minimum heights come from CalculateMinHeaderRowHeight via GeneratePages. They
            // must be set before this method runs, including the measuring call in
            // CalculateRowsOnPage. The main row is left out of StyleReportTableHeaderRow.
            sectionRow.MinHeight = sectionHeight;
            subSectionRow.MinHeight = captionHeight;

            StyleReportTableHeaderRow(sectionRow);
            StyleReportTableHeaderRow(subSectionRow);
        }

        /// <summary>
        /// Casts every cell to a string cell; the section and caption rows built above hold only
        /// string cells.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var headerCell in headerRow.Cells)
            {
                var strHeadercell = headerCell as PdfFlowTableStringCell;
                strHeadercell.Color = new PdfBrush(PdfRgbColor.Black);
                strHeadercell.Multiline = true;
                strHeadercell.ForceLongWordsWrap = false;
                headerCell.HorizontalAlign = PdfGraphicAlign.Center;
                headerCell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Finds one height for the caption row and one for the section row that fit the tallest
        /// wrapped text on any band. Each text is measured in bold within its column width minus
        /// the horizontal header margins. Example: a 60-point column with 4-point side margins
        /// wraps its caption in 52 points.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var marginOffset = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var marginWidth = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;
            // Adds room for three border widths on top of the vertical header margins.
            var borderOffset = reportOptions.BorderWidth.DtpPoints * 3;

            var captionMaxHeight = 0d;
            // Scanning columns from every band gives all pages the same caption-row height.
            foreach (RenderColumn c in columnsOnPageMap.SelectMany(c => c.Value))
            {
                var cellWidth = c.Width - marginWidth;
                var captionHeight = PdfTextEngine.GetStringHeight(c.Configuration.Caption, boldFont, cellWidth);
                if (captionMaxHeight < captionHeight)
                {
                    captionMaxHeight = captionHeight;
                }
            }

            captionMaxHeight += marginOffset + borderOffset;

            var sectionMaxHeight = 0d;
            // Within each band, widths of all columns with the same section name are added, even
            // if the columns are not adjacent. Example: three DAY FLYING columns of 40 points wrap
            // that title in 120 points minus the margins.
            foreach (KeyValuePair<int, IEnumerable<RenderColumn>> c in columnsOnPageMap)
            {
                var sections = new Dictionary<string, double>();
                foreach (RenderColumn c1 in c.Value)
                {
                    var section = c1.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (sections.ContainsKey(section))
                        {
                            sections[section] += c1.Width;
                        }
                        else
                        {
                            sections.Add(section, c1.Width);
                        }
                    }
                }

                foreach (KeyValuePair<string, double> s in sections)
                {
                    var cellWidth = s.Value - marginWidth;
                    var sectionHeight = PdfTextEngine.GetStringHeight(s.Key, boldFont, cellWidth);
                    if (sectionMaxHeight < sectionHeight)
                    {
                        sectionMaxHeight = sectionHeight;
                    }
                }
            }

            sectionMaxHeight += marginOffset + borderOffset;

            return (captionMaxHeight, sectionMaxHeight);
        }

        /// <summary>
        ///     Формирует список колонок для каждой страницы документа.
        ///     Колонки распределяются исходя из объема доступной ширины страницы.
        ///     Ширина колонки с заметками может быть сокращена с целью распределения всех колонок на одной вертикальной полосе
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // колонки для текущей страницы
            var localDocumentFieldSet = new List<RenderColumn>();

            // Maps each band index, counted from 0, to the columns it holds, in allColumns order.
            var horizontalPagesMap = new Dictionary<int, IEnumerable<RenderColumn>>();

            // Сначала сформировать список колонок Для одной страницы
            var currentHorizontalPage = 0;
            var localTotalColumnWidth = 0d;
            // Each column's width is added to a running sum that is compared with this capacity.
            var localTotalWidthCapacity = GetAvailableWidth();
            for (var i = 0; i < allColumns.Length; i++)
            {
                // вычисление очередной ширины колонки
                var column = allColumns[i];
                var columnName = column.FieldName.ToUpperInvariant();

                // Starts from the widest caption word, because header text never breaks inside a
                // word.
                var maxWidth = GetCaptionMaxWidth(column);
                // A column with totals starts from its prior total at the same index, which
                // assumes PriorTotals is aligned with allColumns.
                var columnTotal = column.HasTotals ? System.Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0d;

                foreach (LogbookRowConfiguration row in allRows)
                {
                    // определение требуемой ширины таблицы Для размещения всего контента
                    var rowCells = row.Values.ToArray();
                    // Every row's formatted value for this column is measured single-line in the
                    // regular font; rowCells[i] relies on row values being in allColumns order.
                    var cellContentWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(rowCells[i], column), regularFont).Width;
                    if (maxWidth < cellContentWidth)
                    {
                        maxWidth = cellContentWidth;
                    }

                    // вычисление итогов по строкам
                    if (column.HasTotals)
                    {
                        columnTotal += System.Convert.ToDouble(rowCells[i]);
                    }
                }

                // определение требуемой ширины таблицы Для размещения итогов колонки
                if (columnTotal != 0)
                {
                    // The measured total is the prior total plus every row's value, the largest
                    // number that column's totals can show. A zero total is not measured.
                    var totalWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(columnTotal, column), regularFont).Width;
                    if (maxWidth < totalWidth)
                    {
                        maxWidth = totalWidth;
                    }
                }

                // добавление к ширине колонки отступа (максимального отступа между горизонтальным и вертикальным отступом)
                var verticalMargin = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
                var horizontalMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
                // Adds the larger of the body and header horizontal margins, so both the values
                // and the captions fit.
                maxWidth += Math.Max(verticalMargin, horizontalMargin);

                // колонка с заметками сокращается до размера, приемлильмого для записи заметок построчно
                if (columnName == remarksFieldName)
                {
                    // Remarks are fixed at 250 points whatever their content; the text wraps to
                    // fit.
                    maxWidth = 250;
                }

                // добавление колонок в текущую полосу или начало новой полосы
                localTotalColumnWidth += maxWidth;
                // The check is strict less-than against the running sum. Example: with a capacity
                // of 700, columns of 300, 300 and 150 points put the first two in one band (600)
                // and start a new band with the 150-point column, because 750 is not less than
                // 700.
                if (localTotalColumnWidth < localTotalWidthCapacity)
                {
                    localDocumentFieldSet.Add(new RenderColumn {Width = maxWidth, Configuration = column});
                }
                else
                {
                    horizontalPagesMap[currentHorizontalPage] = localDocumentFieldSet;

                    localDocumentFieldSet = new List<RenderColumn>()
                    {
                        new RenderColumn {Width = maxWidth, Configuration = column}
                    };
                    localTotalColumnWidth = maxWidth;
                    currentHorizontalPage++;
                }
            }

            // завершить формирование, добавив не заполненный последний набор колонок
            horizontalPagesMap[currentHorizontalPage] = localDocumentFieldSet.ToArray();
            return horizontalPagesMap;
        }

        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            // Picks the caption word with the most characters, where a tie goes to the later word,
            // and measures it in bold. It splits only on spaces, so "command\n(P1)" counts as one
            // word.
            return PdfTextEngine.MeasureString(column.Caption.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current), boldFont)
                .Width;
        }

        /// <summary>
        ///     Расчитывает горизонтальные страницы, вписывая строковые и горизонтальные отступы в доступное пространство
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // Row groups are filled until the table height reaches this capacity, after the header
            // and three totals rows have been subtracted from it.
            var localRowsCapacity = GetAvailableHeight();

            // строки данных для одной страницы
            var localDocumentRowSet = new List<RenderRow>();

            // Карта вертикальных и горизонтальных страниц документа и их количества
            var horizontalPagesMap = new Dictionary<int, List<RenderRow>>();

            // Сформировать список строк для одной страницы
            var currentHorizontalPage = 0;

            // общее количество колонок. Является константой для всех страниц
            var allFieldNames = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            // 1. Расчитать параметры заголовка
            var headerTable = CreateReportTable(allColumns.Count());
            // The header is measured once with all columns, no totals and pageIndex −1, so it has
            // no caption cell.
            AddReportTableHeader(headerTable,allFieldNames);
            double headerHeight = headerTable.GetContentHeight(int.MaxValue);
            localRowsCapacity -= headerHeight;

            // вычисление высоты пустой таблицы
            var contentTable = CreateReportTable(allColumns.Count());
            var totalRows = contentTable.Rows;

            // A row of short single-digit strings, one per column, gives the height of a one-line
            // row. That height is used for every totals row.
            var emptyDataRowValues =
                Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray();
            totalRows.AddRowWithCells(emptyDataRowValues);

            // 3.2 Вычислить ширину итоговой строки (в случае с текстом должна быть равна высоте итогового заголовка
            var totalEmptyRowHeight = contentTable.GetContentHeight(int.MaxValue);

            // Reserves space for three totals rows of one line each.
            localRowsCapacity -= totalEmptyRowHeight * 3;

            // 4. Расчитать ячейки с минимальной высотой пустой страницы
            contentTable = CreateReportTable(allColumns.Count());
            // The measuring table gets column widths so rows wrap as they will on the page.
            // nowHeight starts at the empty table's height.
            SetColumnsWidth(contentTable, allFieldNames);
            //beginning of first page - top table margin is 0
            var nowHeight = contentTable.GetContentHeight(int.MaxValue, true);

            // вычисление строк данных
            for (var rowIndex = 0; rowIndex < allRows.Count(); rowIndex++)
            {
                var row = allRows[rowIndex];

                AddRowWithCells(contentTable, row, allFieldNames);

                // вычисление высот. Начиная с минимальной высоты. ячейки строки добавляются постепенно
                var newHeight = contentTable.GetContentHeight(int.MaxValue, true);
                // A row's height is how much the table grew when the row was added, capped at the
                // capacity so an oversized row records at most one page.
                var dataRowHeight = Math.Min(newHeight - nowHeight, localRowsCapacity);
                nowHeight = newHeight;

                // A row whose addition reaches the capacity starts the next group instead of
                // joining this one.
                var endsOnCurrentTable = newHeight < localRowsCapacity;

                var dataRow = new RenderRow
                {
                    Height = dataRowHeight,
                    Type = RowType.Data,
                    DutyPeriodId = row.DutyPeriodId,
                    FlightId = row.FlightId,
                    Values = row.Values
                };

                if (endsOnCurrentTable)
                {
                    localDocumentRowSet.Add(dataRow);
                }
                else
                {
                    // The finished group is stored, and a fresh table holding only the moved row
                    // becomes the base for measuring the rows that follow.
                    horizontalPagesMap[currentHorizontalPage] = localDocumentRowSet;
                    localDocumentRowSet = new List<RenderRow>
                    {
                        dataRow
                    };
                    currentHorizontalPage += 1;

                    contentTable = CreateReportTable(allColumns.Count());
                    SetColumnsWidth(contentTable, allFieldNames);
                    AddRowWithCells(contentTable, row, allFieldNames);
                    nowHeight = contentTable.GetContentHeight(int.MaxValue, true);
                }
            }

            // The last group is stored even when it is only partly full.
            horizontalPagesMap[currentHorizontalPage] = localDocumentRowSet;

            // Добавить к сформированным страницам строки со сквозным итогом
            var localTotalValues = reportData.PriorTotals.ToArray();

            // Per-group sums, reset for every group below.
            var localThisPageValues = new object[allColumns.Count()];
            // Running total that starts at the prior totals and is never reset, so it accumulates
            // across groups in the order they are visited.
            var localIncludingThisPageValues = reportData.PriorTotals.ToArray();

            foreach (KeyValuePair<int, List<RenderRow>> pair in horizontalPagesMap)
            {
                localThisPageValues = new object[allColumns.Count()];

                // вычисляем текущий итог согласно всем строкам страницы и добавляем строку в массив строк страницы
                foreach (var dataRow in pair.Value)
                {
                    for (var cellIndex = 0; cellIndex < dataRow.Values.Count(); cellIndex++)
                    {
                        var column = allColumns.ElementAt(cellIndex);
                        var value = dataRow.Values.ElementAt(cellIndex);
                        // Only the listed field types are summed. Other columns keep null in the
                        // this-page array and their prior value in the running array.
                        switch (column.FieldType)
                        {
                            // Flight numbers are positive integers but are not totalled. Other
                            // positive integers are summed as doubles for the page and as ints for
                            // the running total.
                            case "POSINTEGER" when column.FieldName != "FLIGHTNUMBER":
                                localThisPageValues[cellIndex] = CalculateTotal(localThisPageValues[cellIndex], System.Convert.ToDouble(value));
                                localIncludingThisPageValues[cellIndex] = CalculateTotal(localIncludingThisPageValues[cellIndex], System.Convert.ToInt32(value));
                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                localThisPageValues[cellIndex] = CalculateTotal(localThisPageValues[cellIndex], System.Convert.ToDouble(value));
                                localIncludingThisPageValues[cellIndex] = CalculateTotal(localIncludingThisPageValues[cellIndex], System.Convert.ToDouble(value));
                                break;
                            // Flight distance is summed as a double; other distance fields are
                            // summed as ints.
                            case "DISTANCE":
                                if (column.FieldName == "FLIGHTDISTANCE")
                                {
                                    localThisPageValues[cellIndex] = CalculateTotal(localThisPageValues[cellIndex], System.Convert.ToDouble(value));
                                    localIncludingThisPageValues[cellIndex] = CalculateTotal(localIncludingThisPageValues[cellIndex], System.Convert.ToDouble(value));
                                }
                                else
                                {
                                    localThisPageValues[cellIndex] = CalculateTotal(localThisPageValues[cellIndex], System.Convert.ToInt32(value));
                                    localIncludingThisPageValues[cellIndex] = CalculateTotal(localIncludingThisPageValues[cellIndex], System.Convert.ToInt32(value));
                                }
                                break;
                        }
                    }
                }

                // регистрируем строки итоговых значений Для страницы в коллекции данных страницы
                pair.Value.Add(new RenderRow
                {
                    Height = totalEmptyRowHeight,
                    Type = RowType.TotalsThisPage,
                    Values = localThisPageValues.ToArray()
                });
                // The rows are appended in this order: this page, brought forward, total. ToArray
                // takes snapshots, because the running array keeps changing on later groups.
                pair.Value.Add(new RenderRow
                {
                    Height = totalEmptyRowHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = localTotalValues.ToArray()
                });
                pair.Value.Add(new RenderRow
                {
                    Height = totalEmptyRowHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = localIncludingThisPageValues.ToArray()
                });

                // The next group's brought-forward values equal this group's total. Example: prior
                // 10.5 hours, then rows of 1.0 and 2.5 give 3.5 this page and 14.0 in total, and
                // the next group starts from 14.0.
                localTotalValues = localIncludingThisPageValues.ToArray();
            }

            return horizontalPagesMap;
        }

        /// <summary>
        ///     Добавление строки в таблицу с форматированием ячеек со значениями
        /// </summary>
        /// <param name="table"></param>
        /// <param name="row"></param>
        /// <param name="columns"></param>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            // Adds a measuring row the same way GenerateSinglePage fills its rows, including the
            // signature substitution, so measured heights account for signature cells.
            var rowValues = GetFormattedCells(row.Values, columns);

            var tableRow = table.Rows.AddRowWithCells(rowValues);
            for (var cellIndex = 0; cellIndex < tableRow.Cells.Count; cellIndex++)
            {
                var cell = tableRow.Cells[cellIndex];
                var strCell = cell as PdfFlowTableStringCell;
                if (columns[cellIndex].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && reportOptions.DisplayFlightSignature
                    && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    string signature = reportData.SignaturesContainer[row.FlightId];
                    var currentFlightSignatureCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signature, strCell.Content);
                    tableRow.Cells[cellIndex] = currentFlightSignatureCell;
                }
            }
        }

        /// <summary>
        ///     Форматированные значения ячеек
        /// </summary>
        /// <param name="rowValues"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            // Each value is paired with the column at the same index, so columns must hold at
            // least as many entries as the row has values.
            var formattedCells = new List<string>();
            for (var valueIndex = 0; valueIndex < rowValues.Count(); valueIndex++)
            {
                var value = rowValues.ElementAt(valueIndex);
                var configuration = columns.ElementAt(valueIndex).Configuration;
                formattedCells.Add(GetFormattedCellContent(value, configuration));
            }

            return formattedCells.ToArray();
        }

        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            var ret = string.Empty;

            // The departure/arrival time field is checked before the null test, so a missing or
            // blank time prints as "-" rather than an empty cell.
            if (fieldConfiguration.FieldName == departureArrivalTimeFieldName)
            {
                ret = System.Convert.ToString(value);

                // In TimeColumn an empty string should be "-"
                if (string.IsNullOrWhiteSpace(ret))
                {
                    ret = "-";
                }

                return ret;
            }

            // A null value in any other column prints as an empty cell.
            if (value == null)
            {
                return ret;
            }

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    // Dates are converted to a nullable DateTime and shown in "dd/MM/yy" format.
                    ret = Vici.Core.ObjectConverter.Convert<DateTime?>(value).FormatDateForDisplay("dd/MM/yy");
                    break;
                case "POSINTEGER":
                    // Flight numbers print their raw value; other positive integers go through the
                    // integer formatter after conversion to int.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        ret = System.Convert.ToString(value);
                    }
                    else
                    {
                        ret = PosIntegerHelper.ToFormattedString(System.Convert.ToInt32(value));
                    }
                    break;
                case "FLIGHTTIME":
                    // Flight times use the time format chosen in the report options.
                    ret = FlightTimeHelper.ToFormattedString(System.Convert.ToDouble(value), reportOptions.FlightTimeFormat);
                    break;
                case "MONEY":
                    ret = MoneyHelper.ToFormattedString(System.Convert.ToDouble(value));
                    break;
                case "DISTANCE":
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        // Flight distance uses the configured units; other distance fields are
                        // formatted as ints.
                        ret = DistanceHelper.ToFormattedString(System.Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        ret = DistanceHelper.ToFormattedString(System.Convert.ToInt32(value), false);
                    }
                    break;
                case "TIMEOFDAY":
                    // TIMEOFDAY values must be strings; they are formatted using the UTC,
                    // granularity and hide-type options.
                    ret = TimeOfDayHelper.GetTimeOfDayValue((string) value, reportOptions.UtcFormat, reportOptions.MinuteGranularity,
                        reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    // A true value prints a check mark; false prints nothing.
                    ret = System.Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    // Any other field type, including FIELDTYPE, prints its plain string form.
                    ret = System.Convert.ToString(value);
                    break;
            }

            return ret;
        }

        private string GetTotalsCaption(RowType type)
        {
            // Gives the label for each totals row; any other row type gets an empty caption.
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "This page";
                case RowType.TotalsPriorThisPage:
                    return "Totals brought forward";
                case RowType.TotalsIncludingThisPage:
                    return "Total";
                default:
                    return string.Empty;
            }
        }

        private bool IsTotalsRow(RowType type)
        {
            // True for the three row types that CalculateRowsOnPage appends to each group.
            return type == RowType.TotalsThisPage
               || type == RowType.TotalsIncludingThisPage
               || type == RowType.TotalsPriorThisPage;
        }

        public static IEnumerable<FieldConfiguration> GetReportFields()
        {
            // The list order sets column order, and adjacent entries with the same Section share a
            // header cell. Suffixes such as (Depp), (Times) and (Arr) are matched by
            // AddReportTableHeader. The FIELDTYPE entries use default formatting and are not
            // summed.
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration{Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE"},
                new FieldConfiguration{Section = "Aircraft", Caption = "Type", FieldName = "ACTYPE", FieldType = "ACTYPE"},
                new FieldConfiguration{Section = "Aircraft", Caption = "Registration", FieldName = "ACREG", FieldType = "ACREGISTRATION"},

                new FieldConfiguration{Caption = "Commander", FieldName = "NAMEOFPIC", FieldType = "PERSON"},
                new FieldConfiguration{Caption = "Holder's Operating Capacity", FieldName = "HOLDERSOPERATINGCAPACITY", FieldType = "HOPCAPACITY"},
                new FieldConfiguration{Section = "Journey or Nature of Flight", Caption = "From\n\n(Depp)", FieldName = "DEPARTUREAIRPORT",  FieldType = "AIRPORT"},
                new FieldConfiguration{Section = "Journey or Nature of Flight", Caption = "\n\n(Times)", FieldName = "DEPARTUREARRIVALTIME",  FieldType = "TEXT"},
                new FieldConfiguration{Section = "Journey or Nature of Flight", Caption = "To\n\n(Arr)", FieldName = "ARRIVALAIRPORT",  FieldType = "AIRPORT"},
                new FieldConfiguration{Section = "DAY FLYING", Caption = "Pilot-in- command\n(P1)", FieldName = "DPICTIME",  FieldType = "FLIGHTTIME"},
                new FieldConfiguration{Section = "DAY FLYING", Caption = "Co-pilot\n(P2)", FieldName = "DSICTIME",  FieldType = "FLIGHTTIME"},
                new FieldConfiguration{Section = "DAY FLYING", Caption = "Dual", FieldName = "DDUALTIME",  FieldType = "FLIGHTTIME"},
                new FieldConfiguration{Section = "NIGHT FLYING", Caption = "Pilot-in- command\n(P1)", FieldName = "NPICTIME",  FieldType = "FLIGHTTIME"},
                new FieldConfiguration{Section = "NIGHT FLYING", Caption = "Co-pilot\n(P2)", FieldName = "NSICTIME",  FieldType = "FLIGHTTIME"},
                new FieldConfiguration{Section = "NIGHT FLYING", Caption = "Dual", FieldName = "NDUALTIME",  FieldType = "FLIGHTTIME"},

                new FieldConfiguration{Caption = "HEADER1", FieldName = "FIELDNAME1",  FieldType = "FIELDTYPE"},
                new FieldConfiguration{Caption = "HEADER2", FieldName = "FIELDNAME2",  FieldType = "FIELDTYPE"},
                new FieldConfiguration{Caption = "HEADER3", FieldName = "FIELDNAME3",  FieldType = "FIELDTYPE"},

                new FieldConfiguration{Caption = "Remarks/Endorsements/Certificates", FieldName = "ETCTEXT", FieldType = "ETCTEXT"},
            };
        }
    }
}
