/*
 * Lays out flight rows as a paginated PDF table using Xfinium flow documents. GeneratePages runs
 * three passes in order: it packs the columns into groups that fit the page width, sizes the
 * section and caption header rows from those groups, and then packs the rows into groups that fit
 * the page height by measuring throwaway tables. Each row group then gets five totals rows
 * carrying running sums from group to group. Every row group is rendered once per column group, so
 * one slice of flights spans several side-by-side pages that share the same row heights.
 * Brought-forward totals go into the table header, while the index, carried-forward and PICUS rows
 * go at the foot. The header heights and the two index counters are instance fields shared between
 * the passes.
 */
namespace ReportEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Vici.Core;
    using ReportEngine.Helpers;
    using Xfinium.Pdf;
    using Xfinium.Pdf.FlowDocument;
    using Xfinium.Pdf.Graphics;
    using Xfinium.Pdf.Graphics.FormattedContent;
    using Xfinium.Pdf.Graphics.Text;
    using UnitsNet;

    /// <summary>
    /// Fonts, logo height, header bottom margin, available width and height, column-width setting,
    /// total accumulation and the signature helpers are not declared here, so they come from
    /// FlowReport.
    /// </summary>
    public class EasaAFEReport : FlowReport
    {
        // EASA AFE Report Constants
        private readonly string remarksFieldName = "ETCTEXT";

        private readonly EasaAFEReportOptions reportOptions;
        private readonly EasaAFEReportData reportData;

        /// <summary>
        /// Snapshots of the data's columns and rows. A position in these arrays lines up with the
        /// value at the same position in each row and in PriorTotals.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        private readonly LogbookRowConfiguration[] allRows;

        /// <summary>
        /// Recomputed for every page in GenerateSinglePage from the contact option and the logo. A
        /// value of 0 means the page gets no header band.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Set once in GeneratePages and read by AddReportTableHeader as the minimum heights of the
        /// caption row and the section row. They must be set before CalculateRowsOnPage measures
        /// the header, or that measurement would use zero heights.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;

        /// <summary>
        /// Running numbers printed in the header index row and in the TotalsIndex row.
        /// GeneratePages resets both to 1 for each row group, so numbering continues across the
        /// column pages of one group. For example, six totals columns on column page 0 take 1–6,
        /// and page 1 continues from 7.
        /// </summary>
        private int headerIndexNumber;
        private int totalIndexNumber;

        /// <summary>
        /// Field name of the rightmost column whose name is in PicusFieldNames. The PICUS totals
        /// rows stop drawing borders on the columns after this one.
        /// </summary>
        private string lastPicusFieldName;

        /// <summary>
        /// Light gray shading for totals cells of columns that hold no total.
        /// </summary>
        private PdfBrush grayBrush;
        /// <summary>
        /// Backing field for PicusFieldNames, filled on first use.
        /// </summary>
        private static HashSet<string> picusFieldNames;

        public EasaAFEReport(EasaAFEReportOptions reportOptions, EasaAFEReportData reportData)
            : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            this.allColumns = reportData.Columns.ToArray();
            this.allRows = reportData.Rows.ToArray();

            // LastOrDefault returns null when no column is a PICUS column, and the
            // null-conditional chain then turns that into string.Empty, so later comparisons need
            // no null check.
            this.lastPicusFieldName = this.allColumns.LastOrDefault(x => PicusFieldNames.Contains(x.FieldName))?.FieldName ?? string.Empty;

            this.grayBrush = new PdfBrush(new PdfRgbColor(230, 230, 230));
        }

        /// <summary>
        /// The three layout passes must run in this order. Row packing measures a header that uses
        /// the caption and section heights, and those heights are measured against the column
        /// groups.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // сначала посчитать форматы
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = this.CalculateColumnsOnPage();

            // теперь считаем каждый заголовок на максимум
            (this.captionHeight, this.sectionHeight) = this.CalculateMinHeaderRowHeight(columnsOnPageMap);

            // на базе выше посчитанного форматирования таблиц, посчитать строки по страницам
            Dictionary<int, List<RenderRow>> rowsOnPageMap = this.CalculateRowsOnPage(columnsOnPageMap);

            // собрать страницы пачками
            List<FlowPage> generatedPages = new List<FlowPage>();
            // Flips after every rendered page across all groups, not per group. With three column
            // groups the groups get false,true,false, then true,false,true. With two column groups
            // every group starts at false.
            bool isOddPagePilot = false;

            foreach (KeyValuePair<int, List<RenderRow>> rowsOnPageMapPair in rowsOnPageMap)
            {
                // These count values, that is columns, not rows. They pick the slice of each row's
                // values that belongs to the current column group.
                int skipRows = 0;
                int takeRows = 0;
                // Reset per row group, so the index numbers restart at 1 for each group of flights
                // and run on across its column pages.
                this.headerIndexNumber = 1;
                this.totalIndexNumber = 1;

                List<FlowPage> pagePack = new List<FlowPage>();

                // generate this flight rows N pages (by columns width)
                foreach (KeyValuePair<int, IEnumerable<RenderColumn>> columnsPagePair in columnsOnPageMap)
                {
                    // PageNumber is the row group key and PageIndex is the column group key.
                    // PageIndex 0 marks the first, leftmost page of a group.
                    var pageDescriptor = new LogbookViewPageDescriptor { PageNumber = rowsOnPageMapPair.Key };

                    takeRows = columnsPagePair.Value.Count();

                    pageDescriptor.Columns = columnsPagePair.Value.ToArray();
                    // Each row is copied with only this column group's values. Skip and Take read
                    // the captured counters when the lambda runs, which happens in the ToArray
                    // inside GenerateSinglePage, before skipRows moves on. For example, groups of
                    // 12 and 15 columns take values 0–11 and then skip 12 and take 15.
                    pageDescriptor.Rows = rowsOnPageMapPair.Value.Select(
                        r =>
                        new RenderRow()
                        {
                            Height = r.Height,
                            Type = r.Type,
                            FlightId = r.FlightId,
                            Values = r.Values.Skip(skipRows).Take(takeRows),
                        });
                    pageDescriptor.PageIndex = columnsPagePair.Key;
                    pageDescriptor.IsOddPage = isOddPagePilot;

                    FlowPage generatedPage = this.GenerateSinglePage(pageDescriptor);

                    pagePack.Add(generatedPage);

                    skipRows += takeRows;

                    isOddPagePilot = !isOddPagePilot;
                }

                generatedPages.AddRange(pagePack);
            }

            return generatedPages;
        }

        /// <summary>
        /// Builds one page in two parts. The first is an optional header band. The second is one
        /// table: its header rows hold the index numbers, the brought-forward totals, the sections,
        /// subsections and captions, and its body holds the data rows followed by three totals
        /// rows.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            FlowPage page = new FlowPage { PageDescriptor = pageDescriptor };

            string pageHeaderFormattedText = string.Empty;

            switch (this.reportOptions.Contact)
            {
                case Contact.Name:
                    // A contact name is measured as a single line. Contact info from setup is
                    // measured as multiline text.
                    this.pageHeaderHeight = PdfTextEngine.MeasureString(this.reportData.ContactName, this.regularFont).Height;
                    pageHeaderFormattedText = this.reportData.ContactName;
                    break;

                case Contact.FromSetup:
                    this.pageHeaderHeight = this.reportData.ContactInfo.MeasureMultiline(this.regularFont).Height;
                    pageHeaderFormattedText = this.reportData.ContactInfo;
                    break;

                case Contact.None:
                default:
                    this.pageHeaderHeight = 0;
                    break;
            }

            // With a logo, the band is as tall as the taller of logo and text, plus the bottom
            // margin. For example, text 24 points high and a logo 40 high with a margin of 6 give
            // 46.
            if (this.IsLogoAvailable() == true)
            {
                // размер ячейки столько занимает, сколько занимает картинка или текст на самой высокой из представленных на странице
                this.pageHeaderHeight = Math.Max(this.pageHeaderHeight, this.logoHeight) + this.headerBottomMargin;
            }

            // заголовок прямо в такой же таблице как и вся остальная верстка добавлять
            if (this.pageHeaderHeight != 0)
            {
                var pageHeaderTable = new PdfFlowDocumentHeader();

                // Only the first column page of a group shows the contact text or logo. The other
                // column pages get an empty header whose top margin is increased by the same
                // height, so their tables start at the same vertical position.
                if (pageDescriptor.PageIndex == 0)
                {
                    var actualMargin = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    pageHeaderTable.TopMargin = actualMargin.Top.DtpPoints;

                    // A null image means no logo, which selects the text-only header.
                    var undallaTixoImage = this.GetLogoImage();

                    if (undallaTixoImage == null)
                    {
                        // Without a logo, the contact text becomes a single formatted paragraph,
                        // and its first block gets the regular font.
                        PdfFormattedContent content = new PdfFormattedContent(pageHeaderFormattedText);
                        (((content.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock)).Font) = this.regularFont;
                        PdfFlowTextContent textHeader = new PdfFlowTextContent(content);
                        textHeader.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);

                        pageHeaderTable.Content.Add(textHeader);
                    }
                    else
                    {
                        // With a logo, a two-column table puts the image on the left and the
                        // multiline contact text on the right, aligned to the far side.
                        PdfFlowTableContent logoAndStringTable = new PdfFlowTableContent(2);
                        logoAndStringTable.OuterMargins = new PdfFlowContentMargins(0, 0, 0, this.headerBottomMargin);

                        PdfFlowTableRow row = logoAndStringTable.Rows.AddRowWithCells(undallaTixoImage, pageHeaderFormattedText);

                        // каждый is обращение к объекту, не стоит эти ямы рыть
                        (((row.Cells)[0] as PdfFlowTableImageCell)).ImageHeight = this.logoHeight;
                        (((row.Cells)[1] as PdfFlowTableStringCell)).Multiline = true;
                        (((row.Cells)[1] as PdfFlowTableStringCell)).Font = this.regularFont;
                        ((row.Cells)[1]).HorizontalAlign = PdfGraphicAlign.Far;

                        pageHeaderTable.Content.Add(logoAndStringTable);
                    }
                }
                else
                {
                    var actualMargin = this.reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    pageHeaderTable.TopMargin = actualMargin.Top.DtpPoints + this.pageHeaderHeight;
                }

                page.Header = pageHeaderTable;
            }

            // основная высота начинается только с содержимого страницы, а не колонтитул (заголовки остаются здесь)
            RenderColumn[] columns = pageDescriptor.Columns.ToArray();
            // The table has exactly as many columns as this column group.
            PdfFlowTableContent table = this.CreateReportTable(columns.Count());
            RenderRow[] pageRows = pageDescriptor.Rows.ToArray();
            // CalculateRowsOnPage appends both prior totals rows to every group, so FirstOrDefault
            // finds them here. Their values go into the table header through AddReportTableHeader
            // instead of the body.
            IEnumerable<object> priorTotalsPicus = pageRows.Where(r => r.Type == RowType.TotalsPicusPriorThisPage).FirstOrDefault().Values;
            string[] formattedPriorPicusTotals = this.GetFormattedCells(priorTotalsPicus, columns);
            IEnumerable<object> priorTotals = pageRows.Where(r => r.Type == RowType.TotalsPriorThisPage).FirstOrDefault().Values;
            string[] formattedPriorTotals = this.GetFormattedCells(priorTotals, columns);
            this.AddReportTableHeader(table, columns, formattedPriorTotals, formattedPriorPicusTotals, pageDescriptor.PageIndex);

            // True on the first column page of a group. That is the only page where the leading
            // columns without totals are merged under a caption.
            var isLastFirstPage = pageDescriptor.PageIndex == 0;

            // Columns get the absolute widths from the column pass. The row heights were measured
            // at these same widths, so the pages of one group line up.
            for (int j = 0; j < table.Columns.Count(); j++)
            {
                var pdfColumn = table.Columns[j];
                pdfColumn.VerticalAlign = PdfGraphicAlign.Center;
                pdfColumn.HorizontalAlign = PdfGraphicAlign.Center;
                pdfColumn.Width = columns.ElementAt(j).Width;
                pdfColumn.WidthIsRelativeToTable = false;
            }

            // Set once the PICUS totals row passes the last PICUS column. From then on, that row's
            // cells lose their borders.
            bool picusMarked = false;

            for (int i = 0; i < pageRows.Length; i++)
            {
                var pageRow = pageRows[i];
                // The two prior totals rows are skipped here because the header already shows them
                // as brought-forward totals.
                if (pageRow.Type != RowType.TotalsPriorThisPage && pageRow.Type != RowType.TotalsPicusPriorThisPage)
                {
                    string[] formattedCells = this.GetFormattedCells(pageRow.Values, columns);

                    // по итогам страницы только позиции cap+caption
                    var emptyCellsCount = 0;
                    // On the first column page, a totals row drops emptyCellsCount − 1 leading
                    // cells so that its first cell can later span those columns. For example, with
                    // 4 leading columns without totals, 3 cells are dropped and the first
                    // remaining cell gets ColSpan 4. With no such columns, Skip(−1) skips nothing.
                    if (this.IsTotalsRow(pageRow.Type) && isLastFirstPage == true)
                    {
                        emptyCellsCount = columns.TakeWhile(c => c.Configuration.HasTotals == false).Count();
                        formattedCells = formattedCells.Skip(emptyCellsCount - 1).ToArray();
                    }

                    var row = table.Rows.AddRowWithCells(formattedCells);
                    // The row's minimum height is the one measured during pagination, so this row
                    // matches the same row on the group's other column pages.
                    row.MinHeight = pageRow.Height;

                    for (int j = 0; j < row.Cells.Count; j++)
                    {
                        var cell = row.Cells[j] ;
                        // Cells made from a string array are string cells, which is why the direct
                        // cast is used.
                        var stringCell = (PdfFlowTableStringCell)cell;
                        // For data rows, j is also the column index. Totals rows with dropped
                        // cells map back to their column through fileConfigurationIndex below.
                        var fieldConfiguration = columns[j].Configuration;

                        if (string.Equals(fieldConfiguration.FieldName.ToUpperInvariant(), this.remarksFieldName))
                        {
                            cell.HorizontalAlign = PdfGraphicAlign.Near;
                        }

                        // подмешать картинку подписи в ячейку замечаний
                        if (fieldConfiguration.FieldName == this.remarksFieldName && this.reportOptions.DisplayFlightSignature && this.reportData.SignaturesContainer.ContainsKey(pageRow.FlightId))
                        {
                            var rawBase64Signature = this.reportData.SignaturesContainer[pageRow.FlightId];

                            var composedCell = this.GetSignatureRemarksCell(
                                this.reportOptions.FlightSignatureSize,
                                this.reportOptions.CellInnerMargin,
                                rawBase64Signature,
                                stringCell.Content);

                            row.Cells[j] = composedCell;
                        }

                        // отрисовать все что должен основной цикл
                        if (this.IsTotalsRow(pageRow.Type))
                        {
                            // Maps a cell back to its column after cells were dropped. With
                            // emptyCellsCount 4, cell 0 maps to column 3, the last merged column,
                            // and cell 1 maps to column 4.
                            var fileConfigurationIndex = emptyCellsCount == 0 ? j : j + emptyCellsCount - 1;
                            var fieldConfigurationColumn = columns[fileConfigurationIndex];

                            // Every totals cell starts fully bordered. The branches below remove
                            // borders, add shading or replace the content.
                            cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));
                            // Only the merged leading cell passes this test, because its mapped
                            // column is the last one without totals. It shows the row's caption
                            // instead of a value and has no borders, so the caption reads as a
                            // label beside the table. For the index row the caption is empty.
                            if (isLastFirstPage == true && j == 0 && fieldConfigurationColumn.Configuration.HasTotals == false)
                            {
                                cell.ColSpan = (uint)emptyCellsCount;

                                stringCell.Content = this.GetTotalsCaption(pageRow.Type);
                                stringCell.HorizontalAlign = PdfGraphicAlign.Far;
                                stringCell.Font = this.regularFont;

                                cell.Borders.Top = null;
                                cell.Borders.Left = null;
                                cell.Borders.Right = null;
                                cell.Borders.Bottom = null;
                            }

                            // The index row gives each totals column the next totalIndexNumber,
                            // matching the header's index row, and leaves other columns empty
                            // without borders. On a first column page, cell 0 is left to the
                            // caption branch above.
                            if (pageRow.Type == RowType.TotalsIndex)
                            {
                                var skipFacticalTotals = j == 0 && isLastFirstPage;

                                if (skipFacticalTotals == false)
                                {
                                    stringCell.Font = this.boldFont;
                                    stringCell.Content = fieldConfigurationColumn.Configuration.HasTotals ? $"{this.totalIndexNumber++}" : string.Empty;

                                    cell.Borders.Top = null;
                                    cell.Borders.Left = null;
                                    cell.Borders.Right = null;
                                    cell.Borders.Bottom = null;
                                }
                            }

                            // In the PICUS row, columns up to and including the last PICUS column
                            // keep their borders, and the non-PICUS ones among them are shaded.
                            // picusMarked is updated after styling, so the last PICUS column still
                            // gets its border. In the custom layouts, the PICUS columns sit at
                            // positions 11, 13, 16 and 18, so cells from 19 onward become
                            // borderless.
                            if (pageRow.Type == RowType.TotalsPicusIncludingThisPage)
                            {
                                var skipFacticalTotals = j == 0 && isLastFirstPage;

                                if (skipFacticalTotals == false)
                                {
                                    if (picusMarked)
                                    {
                                        cell.Borders.Top = null;

                                        cell.Borders.Left = null;
                                        cell.Borders.Right = null;
                                        cell.Borders.Bottom = null;
                                    }
                                    else if (!PicusFieldNames.Contains(fieldConfigurationColumn.Configuration.FieldName))
                                    {
                                        cell.Background = this.grayBrush;
                                    }

                                    // не сравнивать идентификаторы колонок отдельных
                                    if (!picusMarked)
                                    {
                                        picusMarked = fieldConfigurationColumn.Configuration.FieldName == this.lastPicusFieldName;
                                    }
                                }
                            }

                            // The carried-forward row shades columns without totals. Cell 0 is
                            // never shaded, which keeps the merged caption cell on a first column
                            // page plain.
                            if (pageRow.Type == RowType.TotalsIncludingThisPage && j != 0)
                            {
                                if (!fieldConfigurationColumn.Configuration.HasTotals)
                                {
                                    cell.Background = this.grayBrush;
                                }
                            }

                            // In the index row, the remarks cell becomes a composite spanning
                            // three rows: the index, carried-forward and PICUS rows, which are the
                            // three totals rows rendered in the body. It has a top border only and
                            // holds the pilot signature block when that option is on.
                            if (fieldConfigurationColumn.Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName && pageRow.Type == RowType.TotalsIndex)
                            {
                                var compositeCellWithWriters = new PdfFlowTableCompositeCell
                                {
                                    RowSpan = 3,
                                    VerticalAlign = PdfGraphicAlign.Near,
                                };
                                compositeCellWithWriters.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints));
                                compositeCellWithWriters.Borders.Left = null;
                                compositeCellWithWriters.Borders.Right = null;
                                compositeCellWithWriters.Borders.Bottom = null;

                                if (this.reportOptions.PilotsSignature)
                                {
                                    compositeCellWithWriters.Content.Add(this.GetPilotSignatureContent());
                                }

                                row.Cells[j] = compositeCellWithWriters;
                            }
                        }
                    }
                }
            }

            page.Content.Add(table);

            return page;
        }

        /// <summary>
        /// Returns minimum heights for the caption row and for the section row. Each is the tallest
        /// wrapped text over all column groups, plus the header's top and bottom margins and three
        /// border widths.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(
            Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var verticalPadding = this.reportOptions.HeaderInnerMargin.Top.DtpPoints + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var horizontalPadding = this.reportOptions.HeaderInnerMargin.Left.DtpPoints + this.reportOptions.HeaderInnerMargin.Right.DtpPoints;
            var borderPadding = this.reportOptions.BorderWidth.DtpPoints * 3;

            double captionFieldsMaxHeight = 0;
            // Each caption wraps within its column width less the header's left and right margins.
            // For example, a 60-point column with 4-point margins on each side measures its
            // caption at 52 points wide.
            foreach (var column in columnsOnPageMap.Select(c => c.Value).SelectMany(c => c))
            {
                var fieldConfiguration = column.Configuration;

                var captionMeasureWidth = column.Width - horizontalPadding;

                var fieldNameMeasureHeight = PdfTextEngine.GetStringHeight(fieldConfiguration.Caption, this.regularFont, captionMeasureWidth);
                if (captionFieldsMaxHeight < fieldNameMeasureHeight)
                {
                    captionFieldsMaxHeight = fieldNameMeasureHeight;
                }
            }

            captionFieldsMaxHeight += verticalPadding + borderPadding;

            // основным секциям определяем высоты
            // хорошо, считаем высоту каждой их строк по порядку подстраивая по каждому из объектов
            // вычисления должны происходить на странице на страницу, достигая максимумов формально
            // для этого нужно точно посчитать все ячейки с заголовками и всей ширины, чтобы объединяющие ячейки влезли занчением по нужной высоте

            // соберем диапазоны всех секций по
            // columnsOnPageMap
            double sectionCaptionFieldsMaxHeight = 0;
            // Section widths are summed per column group, so a section split across two pages is
            // measured against only the part on each page. That part can be narrower and its title
            // taller.
            foreach (var pageColumns in columnsOnPageMap)
            {
                var columnSectionWidthMap = new Dictionary<string, double>();
                foreach (var tableColumn in pageColumns.Value)
                {
                    var section = tableColumn.Configuration.Section;
                    // Columns with a blank section are left out, because their caption spans all
                    // three header rows instead.
                    if (string.IsNullOrWhiteSpace(section) == false)
                    {
                        if (columnSectionWidthMap.ContainsKey(section))
                        {
                            columnSectionWidthMap[section] += tableColumn.Width;
                        }
                        else
                        {
                            columnSectionWidthMap.Add(section, tableColumn.Width);
                        }
                    }
                }

                foreach (var sectionWidthPair in columnSectionWidthMap)
                {
                    var captionMeasureWidth = sectionWidthPair.Value - horizontalPadding;
                    var sectionNameMeasureHeight = PdfTextEngine.GetStringHeight(sectionWidthPair.Key, this.regularFont, captionMeasureWidth);
                    if (sectionCaptionFieldsMaxHeight < sectionNameMeasureHeight)
                    {
                        sectionCaptionFieldsMaxHeight = sectionNameMeasureHeight;
                    }
                }
            }

            sectionCaptionFieldsMaxHeight += verticalPadding + borderPadding;

            return (captionFieldsMaxHeight, sectionCaptionFieldsMaxHeight);
        }

        // найти формат вывода нужного количества чтобы влезла
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            // минимальная ширина колонки
            double fixedColumnWidth = this.reportOptions.FontSize * 2;

            List<RenderColumn> allPageColumns = new List<RenderColumn>();
            for (int i = 0; i < this.allColumns.Length; i++)
            {
                var configurationColumn = this.allColumns[i];

                // ширина самого длинного слова заголовка
                var columnWidth = this.GetTextMaxWidth(configurationColumn.Caption);

                // This variable holds a sum of values, not a width. For columns with totals other
                // than COMBINEDFLIGHTTIME, whose values are tuples, it starts at the prior total
                // and adds every row value, so the width of the final total can be checked too.
                double summedColumnWidth = configurationColumn.HasTotals && configurationColumn.FieldType != "COMBINEDFLIGHTTIME"
                    ? Convert.ToDouble(this.reportData.PriorTotals.ElementAt(i))
                    : 0;
                foreach (var configurationRows in this.allRows)
                {
                    var rows = configurationRows.Values.ToArray();

                    // rows[i] assumes each row's values line up with allColumns by position. The
                    // value is measured as formatted for display, not as raw text.
                    var guiRowWidth = PdfTextEngine.MeasureString(this.GetFormattedCellContent(rows[i], configurationColumn), this.regularFont).Width;

                    if (columnWidth < guiRowWidth)
                    {
                        columnWidth = guiRowWidth;
                    }

                    if (columnWidth < fixedColumnWidth)
                    {
                        columnWidth = fixedColumnWidth;
                    }

                    if (configurationColumn.HasTotals && configurationColumn.FieldType != "COMBINEDFLIGHTTIME")
                    {
                        // final totals are not short|double based so skip them
                        summedColumnWidth += Convert.ToDouble(rows[i]);
                    }
                }

                // Only a nonzero sum is measured. For example, a prior total of 100 with rows of
                // 1.5 and 2 gives 103.5, which is formatted as the column's type and widens the
                // column if that text is wider.
                if (summedColumnWidth != 0)
                {
                    var guiRowWidth = PdfTextEngine.MeasureString(this.GetFormattedCellContent(summedColumnWidth, configurationColumn), this.regularFont).Width;
                    if (columnWidth < guiRowWidth)
                    {
                        columnWidth = guiRowWidth;
                    }
                }

                // ширина включая внутренние отступы ячейки или заголовка (наибольшие из левых и правых)
                columnWidth += Math.Max(
                    this.reportOptions.CellInnerMargin.Right.DtpPoints + this.reportOptions.CellInnerMargin.Left.DtpPoints,
                    this.reportOptions.HeaderInnerMargin.Right.DtpPoints + this.reportOptions.HeaderInnerMargin.Left.DtpPoints);

                // The remarks column ignores all measurements and is fixed at 250 points, with the
                // padding already included.
                if (configurationColumn.FieldName.ToUpperInvariant() == this.remarksFieldName)
                {
                    columnWidth = 250;
                }

                allPageColumns.Add(new RenderColumn { Width = columnWidth, Configuration = configurationColumn });
            }

            // The map's values are column widths summed per section, used to check section titles
            // below.
            var columnsSectionsHeightMap = new Dictionary<string, double>();
            foreach (var tableColumn in allPageColumns)
            {
                var section = tableColumn.Configuration.Section;
                if (string.IsNullOrWhiteSpace(section) == false)
                {
                    if (columnsSectionsHeightMap.ContainsKey(section))
                    {
                        columnsSectionsHeightMap[section] += tableColumn.Width;
                    }
                    else
                    {
                        columnsSectionsHeightMap.Add(section, tableColumn.Width);
                    }
                }
            }

            // теперь включить расширение ширин колонок по найденым максимумам на секцию
            // имеет смыл пройтись по всем и на каждую которая входит в категорию итоговую высчитать свой размер, и домножить на количество с такой же
            foreach (var tableColumn in allPageColumns)
            {
                var fieldConfiguration = tableColumn.Configuration;
                // A section's widest title word must fit across its columns, so any shortfall is
                // spread evenly over them. For example, a 60-point title word over columns of 20
                // and 25 adds 7.5 to each. The stored sum is then set to the title width, so later
                // columns of the same section no longer fall short and are not widened twice.
                var sectionTitleMeasureWidth = this.GetTextMaxWidth(fieldConfiguration.Section);
                var section = fieldConfiguration.Section;
                if (!string.IsNullOrWhiteSpace(section))
                {
                    if (sectionTitleMeasureWidth > columnsSectionsHeightMap[section])
                    {
                        // увеличение ширины всех колонок секции, чтобы влез заголовок секции
                        var columnsWithEqualSection = allPageColumns.Where(c => c.Configuration.Section.ToUpperInvariant() == fieldConfiguration.Section.ToUpperInvariant());

                        // среднее значение увеличиваемой ширины колонок в рамках одной секции
                        var removeWidth = (sectionTitleMeasureWidth - columnsSectionsHeightMap[section]) / columnsWithEqualSection.Count();
                        foreach (var equalColumn in columnsWithEqualSection)
                        {
                            equalColumn.Width += removeWidth;
                        }
                        columnsSectionsHeightMap[section] = sectionTitleMeasureWidth;
                    }
                }
            }

            // распихать все колонки по страницам исходя из доступной ширины страницы
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
            var columnsOnPageList = new List<RenderColumn>();

            var addedPagesCount = 0;
            double summedPageWidth = 0;
            var pageWidth = this.GetAvailableWidth();
            // Greedy packing: a column joins the current group while the running width stays
            // strictly below the available width. Otherwise the group closes and this column
            // starts the next one. For example, with a width of 500, columns of 200, 200 and 150
            // give the groups [200, 200] and [150].
            for (int i = 0; i < allPageColumns.Count; i++)
            {
                RenderColumn pageColumn = allPageColumns[i];

                summedPageWidth += pageColumn.Width;

                // A column that is wider than the page on its own still closes the current group
                // and starts one of its own.
                if (summedPageWidth < pageWidth)
                {
                    columnsOnPageList.Add(pageColumn);
                    continue;
                }

                columnsOnPageMap[addedPagesCount] = columnsOnPageList;
                columnsOnPageList = new List<RenderColumn>() { pageColumn };
                summedPageWidth = pageColumn.Width;
                addedPagesCount++;
            }

            // The last group is stored after the loop, because only overflow stores groups inside
            // it.
            columnsOnPageMap[addedPagesCount] = columnsOnPageList.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Splits the rows into page-height groups by growing a measuring table one row at a time.
        /// It then adds five totals rows to each group, with running sums carried from one group to
        /// the next.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // на основе найденых вариаций по колонкам могут быть страницы с разным количетвом перелетов. Нужно сразу раскладывать полеты по страницам
            List<RenderRow> rowsPerFlight = new List<RenderRow>();
            Dictionary<int, List<RenderRow>> fullRowsMap = new Dictionary<int, List<RenderRow>>();
            int pageIndex = 0;

            // Heights are measured on one table holding every column at its final width. Each
            // row's measured height is then the one used on every column page of its group.
            List<RenderColumn> pdfPageColumns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            // для определения пределов высоты заключаем страницу в таблицу
            PdfFlowTableContent dummyTable = this.CreateReportTable(this.allColumns.Count());
            // The header is measured with empty totals and with the caption and section heights
            // already set. This call also advances headerIndexNumber, which GeneratePages resets
            // later.
            this.AddReportTableHeader(dummyTable, pdfPageColumns);

            // вычисляем высоту заголовка
            var headerHeight = this.GetAvailableHeight();
            var dummyContentHeight = dummyTable.GetContentHeight(int.MaxValue);

            headerHeight -= dummyContentHeight;

            dummyTable = this.CreateReportTable(this.allColumns.Count());

            // вычисляем высоту строки итогов (внизу страницы четыре такие строки)
            PdfFlowTableRowCollection dummyRows = dummyTable.Rows;
            // A row of single digits, one per column, gives the height of a one-line totals row.
            string[] dummyFootera = Enumerable.Range(0, this.allColumns.Count()).Select(x => x.ToString()).ToArray();
            dummyRows.AddRowWithCells(dummyFootera);

            var footerHeight = dummyTable.GetContentHeight(int.MaxValue);
            headerHeight -= footerHeight * 4;

            // вычисляем высоту строк
            dummyTable = this.CreateReportTable(this.allColumns.Count());
            this.SetColumnsWidth(dummyTable, pdfPageColumns);
            // Baseline height of the empty measuring table with widths set. Each row's height is
            // measured as the growth above this.
            var previousDummyContentHeight = dummyTable.GetContentHeight(int.MaxValue, true);

            // проходим по всем строкам и считаем сколько строк будет помещаться на одной странице
            for (int rowIndex = 0; rowIndex < this.allRows.Count(); rowIndex++)
            {
                // for each full Flight render: measure its height compared by adding its row to the overall table.
                // so they should be collapsed back before rendering one way or another if size would reach page bounds

                // add row (simulate it after height measured)
                LogbookRowConfiguration row = this.allRows[rowIndex];
                // AddRowWithCells also embeds signature images, so their height counts in the
                // measurement.
                this.AddRowWithCells(dummyTable, row, pdfPageColumns);

                // measure row after added
                var dummyContentHigth = dummyTable.GetContentHeight(int.MaxValue, true);

                // row height, limited by the available page height
                var rowHeight = Math.Min(dummyContentHigth - previousDummyContentHeight, headerHeight);

                previousDummyContentHeight = dummyContentHigth;

                // move to next page (and start new full Flight to accumulate rows on this flight)
                bool isTableInSingleFlight = dummyContentHigth < headerHeight;
                var renderRow = new RenderRow { Height = rowHeight, Type = RowType.Data, FlightId = row.FlightId, DutyPeriodId = row.DutyPeriodId, Values = row.Values };

                if (isTableInSingleFlight == true)
                {
                    rowsPerFlight.Add(renderRow);
                    continue;
                }

                // close the finished page and start a new simulation table with this row
                fullRowsMap[pageIndex] = rowsPerFlight;
                rowsPerFlight = new List<RenderRow> { renderRow };
                pageIndex++;

                // The new measuring table starts with the moved row, so the next row's growth is
                // measured on top of it.
                dummyTable = this.CreateReportTable(this.allColumns.Count());
                this.SetColumnsWidth(dummyTable, pdfPageColumns);
                this.AddRowWithCells(dummyTable, row, pdfPageColumns);

                previousDummyContentHeight = dummyTable.GetContentHeight(int.MaxValue, true);
            }

            // handle after final flight
            fullRowsMap[pageIndex] = rowsPerFlight;

            // All-null values make the index row format as empty cells.
            var emptyValues = new object[this.allColumns.Count()];

            // COMBINEDFLIGHTTIME prior totals are tuples: the first array keeps Item1 and the
            // second keeps Item2. Other columns keep the same value in both arrays. A combined
            // column whose value is not a tuple gets null.
            var firstPriorTotals = this.reportData.PriorTotals.Select((x, i) =>
            {
                return this.allColumns[i].FieldType == "COMBINEDFLIGHTTIME" ? (x as Tuple<double, double>)?.Item1 : x;
            }).ToArray();
            var firstPriorCompositeTotals = this.reportData.PriorTotals.Select((x, i) =>
            {
                return this.allColumns[i].FieldType == "COMBINEDFLIGHTTIME" ? (x as Tuple<double, double>)?.Item2 : x;
            }).ToArray();
            // The running sums are mutated in place, so they start as copies of the prior totals.
            var forwardTotals = firstPriorTotals.ToArray();
            var forwardCompositeTotals = firstPriorCompositeTotals.ToArray();
            foreach (var page in fullRowsMap)
            {
                foreach (var row in page.Value)
                {
                    // calculate for this page totals
                    for (int c = 0; c < row.Values.Count(); c++)
                    {
                        var column = this.allColumns.ElementAt(c);
                        var value = row.Values.ElementAt(c);
                        // Only these types are summed, and flight numbers are not. Every other
                        // column keeps its prior value. CalculateTotal gets an int or a double
                        // depending on the type and field.
                        switch (column.FieldType)
                        {
                            case "POSINTEGER":
                                if (column.FieldName != "FLIGHTNUMBER")
                                {
                                    forwardTotals[c] = this.CalculateTotal(forwardTotals[c], Convert.ToInt32(value));
                                }

                                break;
                            case "FLIGHTTIME":
                            case "MONEY":
                                forwardTotals[c] = this.CalculateTotal(forwardTotals[c], Convert.ToDouble(value));

                                break;
                            case "DISTANCE":
                                if (column.FieldName == "FLIGHTDISTANCE")
                                {
                                    forwardTotals[c] = this.CalculateTotal(forwardTotals[c], Convert.ToDouble(value));
                                }
                                else
                                {
                                    forwardTotals[c] = this.CalculateTotal(forwardTotals[c], Convert.ToInt32(value));
                                }

                                break;
                            case "COMBINEDFLIGHTTIME":
                                // A combined value that is not a tuple adds nothing to either sum.
                                var unCombinedForwardTotals = value as Tuple<double, double>;
                                if (unCombinedForwardTotals != null)
                                {
                                    forwardTotals[c] = this.CalculateTotal(forwardTotals[c], Convert.ToDouble(unCombinedForwardTotals.Item1));
                                    forwardCompositeTotals[c] = this.CalculateTotal(forwardCompositeTotals[c], Convert.ToDouble(unCombinedForwardTotals.Item2));
                                }

                                break;
                        }
                    }
                }

                // The five rows follow a fixed order. GenerateSinglePage renders the first three
                // in the body, with the index row's remarks cell spanning them, and moves the last
                // two into the table header. Each row gets its own ToArray copy, so later groups
                // cannot change it.
                page.Value.Add(new RenderRow { Height = footerHeight, Type = RowType.TotalsIndex, Values = emptyValues.ToArray() });
                page.Value.Add(new RenderRow { Height = footerHeight, Type = RowType.TotalsIncludingThisPage, Values = forwardTotals.ToArray() });
                page.Value.Add(new RenderRow { Height = footerHeight, Type = RowType.TotalsPicusIncludingThisPage, Values = forwardCompositeTotals.ToArray() });
                page.Value.Add(new RenderRow { Height = footerHeight, Type = RowType.TotalsPriorThisPage, Values = firstPriorTotals.ToArray() });
                page.Value.Add(new RenderRow { Height = footerHeight, Type = RowType.TotalsPicusPriorThisPage, Values = firstPriorCompositeTotals.ToArray() });

                // The carried-forward sums become the next group's brought-forward values. For
                // example, a prior total of 100 and a group adding 12 show 100 and 112, and the
                // next group starts from 112.
                firstPriorTotals = forwardTotals.ToArray();
                firstPriorCompositeTotals = forwardCompositeTotals.ToArray();
            }

            return fullRowsMap;
        }

        // ЭТИ МЕТОДЫ ВЫЗВАНЫ В ГЕНЕРАТЕ СТРАНИЦЕ И ИСПОЛЬЗУЮТСЯ ТАМ
        private PdfFlowContent GetPilotSignatureContent()
        {
            // Builds the block under the remarks column at the foot of the table: two caption
            // paragraphs, and, when a signature path is set, the signature image to their right.
            var useSignature = string.IsNullOrWhiteSpace(this.reportOptions.SignaturePath) == false;

            var documentContent = new PdfFormattedContent();

            PdfFormattedParagraph paragraph = new PdfFormattedParagraph
            {
                LeftIndentation = 4.0,
                HorizontalAlign = PdfStringHorizontalAlign.Left
            };

            paragraph.Blocks.Add(new PdfFormattedTextBlock(this.reportOptions.PilotsSignatureCaption1, this.regularFont));
            documentContent.Paragraphs.Add(paragraph);

            // The second caption sits 1.5 font sizes below the first, which is 12 points at
            // FontSize 8.
            paragraph = new PdfFormattedParagraph
            {
                LeftIndentation = 4.0,
                HorizontalAlign = PdfStringHorizontalAlign.Left,
                SpacingBefore = this.reportOptions.FontSize * 1.5
            };

            paragraph.Blocks.Add(new PdfFormattedTextBlock(this.reportOptions.PilotsSignatureCaption2, this.regularFont));
            documentContent.Paragraphs.Add(paragraph);

            if (true == useSignature)
            {
                // текст и картинка подписи рядом, в таблице из двух колонок
                PdfFlowTableContent table = new PdfFlowTableContent(2);
                // The image column is fixed at the configured signature width, and the caption
                // column is set as relative to the table.
                table.Columns[0].Width = 0;
                table.Columns[0].WidthIsRelativeToTable = true;
                table.Columns[1].Width = this.reportOptions.SignatureSize.Width.DtpPoints;
                table.Columns[1].WidthIsRelativeToTable = false;

                PdfFlowTableRow row = table.Rows.Add();

                PdfFlowTableCompositeCell captionCell = new PdfFlowTableCompositeCell();
                captionCell.Content.Add(new PdfFlowTextContent(documentContent));
                captionCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);

                row.Cells.Add(captionCell);

                // Measured while the table holds only the caption cell, so the image is no taller
                // than the captions and never taller than the configured height. For example,
                // captions 30 points high with a configured height of 40 give an image 30 high.
                var imageHeight = table.GetContentHeight(int.MaxValue);

                var imageCell = new PdfFlowTableImageCell(this.GetSignatureImage(this.reportOptions.SignaturePath))
                {
                    ImageHeight = Math.Min(imageHeight, this.reportOptions.SignatureSize.Height.DtpPoints),
                    ImageWidth = this.reportOptions.SignatureSize.Width.DtpPoints,
                    InnerMargins = new PdfFlowContentMargins(2),
                    HorizontalAlign = PdfGraphicAlign.Near,
                    VerticalAlign = PdfGraphicAlign.Far,
                };

                row.Cells.Add(imageCell);

                return table;
            }

            // Without a signature image, the captions alone are returned with 4-point inner
            // margins.
            PdfFlowTextContent resultTextContent = new PdfFlowTextContent(documentContent);
            resultTextContent.InnerMargins = new PdfFlowContentMargins(4);

            return resultTextContent;
        }


        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            // Every report table, whether rendered or only measured, comes from here. Measuring
            // and rendering therefore share the same border, minimum row height and default cell
            // style.
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = this.reportOptions.MinRowHeight.DtpPoints,
            };

            var tableDefaultCell = table.DefaultCell as PdfFlowTableStringCell;

            // styles update inside cycle helpers
            tableDefaultCell.Font = this.regularFont;
            tableDefaultCell.InnerMargins = this.reportOptions.CellInnerMargin.ToFlowContentMargins();
            tableDefaultCell.Multiline = true;
            tableDefaultCell.ForceLongWordsWrap = false;

            return table;
        }

        private void AddReportTableHeader(
                PdfFlowTableContent table,
                IEnumerable<RenderColumn> columns,
                IEnumerable<string> formattedForwardTotals = null,
                IEnumerable<string> formattedPicusForwardTotals = null,
                int pageIndex = -1)
        {
            // Totals default to empty strings, which is how CalculateRowsOnPage measures the
            // header.
            if (formattedForwardTotals == null)
            {
                formattedForwardTotals = Enumerable
                    .Range(0, columns.Count())
                    .Select(x => string.Empty);
            }

            if (formattedPicusForwardTotals == null)
            {
                formattedPicusForwardTotals = Enumerable
                    .Range(0, columns.Count())
                    .Select(x => string.Empty);
            }

            // The header row order is: index numbers, brought-forward totals, PICUS
            // brought-forward totals, sections, subsections, captions. The index row must be added
            // first, since HeaderRows[0] below refers to it.
            var pilotsHeaderRow = table.HeaderRows.Add();
            var forwardTotalsRow = table.HeaderRows.Add();
            var picusForwardTotalsRow = table.HeaderRows.Add();

            // итоговый заголовок и ячейки перед ним только если это первая страница
            int firstTotalsCellCount = -1;
            // Only on the first column page are the leading columns without totals merged. The
            // brought-forward and PICUS rows get a right-aligned caption spanning those columns,
            // and the index row gets an empty spanning cell. The loops below skip those columns in
            // the three rows through i >= firstTotalsCellCount. On other pages the count stays −1,
            // so every column is added.
            if (pageIndex == 0)
            {
                firstTotalsCellCount = columns.TakeWhile(c => c.Configuration.HasTotals == false).Count();
                if (firstTotalsCellCount > 0)
                {
                    var sectionTitleCell = new PdfFlowTableStringCell
                    {
                        Font = this.regularFont,
                        Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0)),
                        Content = this.GetTotalsCaption(RowType.TotalsPriorThisPage),
                        HorizontalAlign = PdfGraphicAlign.Far,
                        ColSpan = (uint)firstTotalsCellCount,
                        InnerMargins = new PdfFlowContentMargins(0, 4, 0, 0),
                        Multiline = true,
                    };

                    sectionTitleCell.Borders.Left = null;
                    sectionTitleCell.Borders.Right = null;
                    sectionTitleCell.Borders.Top = null;
                    sectionTitleCell.Borders.Bottom = null;

                    forwardTotalsRow.Cells.Add(sectionTitleCell);

                    var picusSectionTitleCell = new PdfFlowTableStringCell
                    {
                        Font = this.regularFont,
                        Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0)),
                        Content = "PICUS Totals",
                        HorizontalAlign = PdfGraphicAlign.Far,
                        ColSpan = (uint)firstTotalsCellCount,
                        InnerMargins = new PdfFlowContentMargins(0, 4, 0, 0),
                        Multiline = true,
                    };

                    picusSectionTitleCell.Borders.Left = null;
                    picusSectionTitleCell.Borders.Right = null;
                    picusSectionTitleCell.Borders.Top = null;
                    picusSectionTitleCell.Borders.Bottom = null;

                    picusForwardTotalsRow.Cells.Add(picusSectionTitleCell);

                    var emptySectionTitleCell = new PdfFlowTableStringCell
                    {
                        Font = this.regularFont,
                        Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0)),
                        HorizontalAlign = PdfGraphicAlign.Far,
                        ColSpan = (uint)firstTotalsCellCount,
                        InnerMargins = new PdfFlowContentMargins(0, 4, 0, 0),
                        Multiline = true,
                    };

                    emptySectionTitleCell.Borders.Left = null;
                    emptySectionTitleCell.Borders.Right = null;
                    emptySectionTitleCell.Borders.Top = null;
                    emptySectionTitleCell.Borders.Bottom = null;

                    table.HeaderRows[0].Cells.Add(emptySectionTitleCell);
                }
            }

            // собрать и объединить все секции заголовка и отрисовать их
            var addedSections = new HashSet<string>();
            PdfFlowTableStringCell currentTableCell = null;

            var tableHeaderRows = table.HeaderRows.Add();
            // In the section row, a column without a section gets its caption spanning all three
            // rows. Adjacent columns of one section merge by ColSpan. A section without a
            // subsection spans both the section and subsection rows. For example, Aircraft Type
            // and Registration become one Aircraft cell with ColSpan 2.
            for (int i = 0; i < columns.Count(); i++)
            {
                FieldConfiguration configurationColumn = columns.ElementAt(i).Configuration;

                if (string.IsNullOrWhiteSpace(configurationColumn.Section))
                {
                    var size = 3;
                    // A column with no section spans three header rows: the section, subsection and
                    // caption rows.
                    tableHeaderRows.Cells.Add(new PdfFlowTableStringCell(configurationColumn.Caption) { RowSpan = (uint)size });
                    // Resetting here stops a section from merging across a column without a
                    // section that sits between its parts.
                    currentTableCell = null;
                    continue;
                }

                // Only adjacent columns merge. In the custom layouts the columns run DAY, NIGHT,
                // DAY, so DAY gets two separate cells.
                if (currentTableCell?.Content == configurationColumn.Section)
                {
                    currentTableCell.ColSpan++;

                    continue;
                }

                currentTableCell = new PdfFlowTableStringCell(configurationColumn.Section);
                tableHeaderRows.Cells.Add(currentTableCell);

                if (string.IsNullOrWhiteSpace(configurationColumn.SubSection))
                {
                    currentTableCell.RowSpan = 2;
                }

                addedSections.Add(configurationColumn.Section);
            }

            // собрать и объединить все подсекции заголовка и отрисовать их
            addedSections = new HashSet<string>();

            var tableNextHeaderRow = table.HeaderRows.Add();
            foreach (var column in columns)
            {
                FieldConfiguration configurationColumn = column.Configuration;

                // Columns without a subsection add no cell here, because the spans above cover
                // this row. A repeated section-plus-subsection key extends the most recent cell,
                // so the columns of one subsection must be adjacent. For example, DAY with
                // Single-Engine (SE) covers two adjacent columns and gets ColSpan 2.
                if (string.IsNullOrWhiteSpace(configurationColumn.SubSection) == false)
                {
                    if (addedSections.Contains(configurationColumn.Section + configurationColumn.SubSection))
                    {
                        currentTableCell.ColSpan++;

                        continue;
                    }

                    currentTableCell = new PdfFlowTableStringCell(configurationColumn.SubSection);
                    tableNextHeaderRow.Cells.Add(currentTableCell);
                    addedSections.Add(configurationColumn.Section + configurationColumn.SubSection);
                }
            }

            // сбросить отображение текущей ячейки и сохраняем все в одну таблицу и то же данные
            var captionRow = table.HeaderRows.Add();
            currentTableCell = null;

            // Follows the same rule as picusMarked in GenerateSinglePage, so header and foot PICUS
            // rows shade and drop borders on the same columns.
            bool isPicusSectionStarted = false;

            for (int i = 0; i < columns.Count(); i++)
            {
                RenderColumn column = columns.ElementAt(i);
                FieldConfiguration configurationColumn = column.Configuration;

                PdfFlowTableStringCell totalCell = new PdfFlowTableStringCell
                {
                    Font = this.regularFont,
                    Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints)),
                };

                // In the brought-forward cell, totals columns show their value, the remarks column
                // is blank and borderless, and all other columns are shaded.
                if (column.Configuration.HasTotals)
                {
                    totalCell.Content = formattedForwardTotals.ElementAt(i);
                }
                else if (string.Equals(column.Configuration.FieldName, this.remarksFieldName))
                {
                    totalCell.Borders.Left = null;
                    totalCell.Borders.Right = null;
                    totalCell.Borders.Top = null;
                    totalCell.Borders.Bottom = null;
                }
                else
                {
                    totalCell.Background = this.grayBrush;
                }

                // Merged leading columns are already covered by the spanning caption cell, so they
                // add no cell of their own.
                if (i >= firstTotalsCellCount)
                {
                    forwardTotalsRow.Cells.Add(totalCell);
                }

                PdfFlowTableStringCell picusTotalCell = new PdfFlowTableStringCell
                {
                    Font = this.regularFont,
                    Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints)),
                };

                if (column.Configuration.HasTotals)
                {
                    picusTotalCell.Content = formattedPicusForwardTotals.ElementAt(i);
                }
                else if (string.Equals(column.Configuration.FieldName, this.remarksFieldName))
                {
                    picusTotalCell.Borders.Left = null;
                    picusTotalCell.Borders.Right = null;
                    picusTotalCell.Borders.Top = null;
                    picusTotalCell.Borders.Bottom = null;
                }

                // In the PICUS cells, columns after the last PICUS column lose their borders, and
                // non-PICUS columns before it are shaded, except the remarks column.
                if (i >= firstTotalsCellCount)
                {
                    if (isPicusSectionStarted)
                    {
                        picusTotalCell.Borders.Top = null;
                        picusTotalCell.Borders.Left = null;
                        picusTotalCell.Borders.Right = null;
                        picusTotalCell.Borders.Bottom = null;
                    }
                    else if (!PicusFieldNames.Contains(column.Configuration.FieldName)
                        && string.Equals(column.Configuration.FieldName, this.remarksFieldName) == false)
                    {
                        picusTotalCell.Background = this.grayBrush;
                    }

                    // не сравнивать идентификаторы колонок отдельных
                    if (!isPicusSectionStarted)
                    {
                        isPicusSectionStarted = column.Configuration.FieldName == this.lastPicusFieldName;
                    }

                    picusForwardTotalsRow.Cells.Add(picusTotalCell);
                }

                // The index-row cell is bold and borderless and numbers only totals columns. The
                // remarks column gets no cell in this row at all.
                PdfFlowTableStringCell emptyCell = new PdfFlowTableStringCell
                {
                    Font = this.boldFont,
                    Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, this.reportOptions.BorderWidth.DtpPoints)),
                };

                emptyCell.Borders.Left = null;
                emptyCell.Borders.Right = null;
                emptyCell.Borders.Top = null;
                emptyCell.Borders.Bottom = null;

                if (i >= firstTotalsCellCount && column.Configuration.FieldName != this.remarksFieldName)
                {
                    emptyCell.Content = column.Configuration.HasTotals ? $"{this.headerIndexNumber++}" : string.Empty;
                    pilotsHeaderRow.Cells.Add(emptyCell);
                }

                // The caption row holds only sectioned columns. Adjacent equal captions merge,
                // even across sections, so the DAY and NIGHT take-off and landing columns in the
                // custom layouts share one caption cell with ColSpan 2.
                if (!string.IsNullOrWhiteSpace(configurationColumn.Section))
                {
                    var caption = configurationColumn.Caption;
                    if (currentTableCell?.Content == caption)
                    {
                        currentTableCell.ColSpan++;

                        continue;
                    }

                    currentTableCell = new PdfFlowTableStringCell(caption);
                    captionRow.Cells.Add(currentTableCell);
                }
            }

            pilotsHeaderRow.MinHeight = this.reportOptions.MinRowHeight.DtpPoints;
            forwardTotalsRow.MinHeight = this.reportOptions.MinRowHeight.DtpPoints;
            picusForwardTotalsRow.MinHeight = this.reportOptions.MinRowHeight.DtpPoints;

            tableHeaderRows.MinHeight = this.sectionHeight;
            captionRow.MinHeight = this.captionHeight;
            // The subsection row only needs one line. For example, FontSize 8 with 2-point top and
            // bottom margins gives 12.
            var fieldMinHeight = this.reportOptions.FontSize + this.reportOptions.HeaderInnerMargin.Top.DtpPoints + this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            tableNextHeaderRow.MinHeight = fieldMinHeight;

            // Only the section, subsection and caption rows are restyled. The index and totals
            // rows keep the styling set on their cells above.
            this.StyleReportTableHeaderRow(tableHeaderRows);
            this.StyleReportTableHeaderRow(tableNextHeaderRow);
            this.StyleReportTableHeaderRow(captionRow);

        }

        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            // A string cell whose text is exactly NIGHT is drawn white on black, and other string
            // cells get black text. Alignment and header margins are applied to every cell,
            // including cells that are not string cells.
            foreach (var cell in headerRow.Cells)
            {
                var stringCell = cell as PdfFlowTableStringCell;

                if (stringCell != null)
                {
                    if (stringCell.Content == "NIGHT")
                    {
                        stringCell.Color = new PdfBrush(PdfRgbColor.White);
                        stringCell.Background = new PdfBrush(PdfRgbColor.Black);
                    }
                    else
                    {
                        stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                    }

                    stringCell.Font = this.regularFont;
                    stringCell.Multiline = true;
                    stringCell.ForceLongWordsWrap = false;
                }

                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.VerticalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = this.reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }


        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            // Used only by the pagination pass. It mirrors the body-row build in
            // GenerateSinglePage, including signature cells, so the measured heights match the
            // rendered ones.
            string[] formattedCells = this.GetFormattedCells(row.Values, columns);

            var newRow = table.Rows.AddRowWithCells(formattedCells);
            for (int i = 0; i < newRow.Cells.Count; i++)
            {
                var cell = newRow.Cells[i] as PdfFlowTableStringCell;

                // подмешать картинку подписи в ячейку замечаний
                if (columns[i].Configuration.FieldName.ToUpperInvariant() == this.remarksFieldName && this.reportOptions.DisplayFlightSignature && this.reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var rawBase64Signature = this.reportData.SignaturesContainer[row.FlightId];
                    var composedCell = this.GetSignatureRemarksCell(
                        this.reportOptions.FlightSignatureSize,
                        this.reportOptions.CellInnerMargin,
                        rawBase64Signature,
                        cell.Content);

                    newRow.Cells[i] = composedCell;
                }
            }
        }

        private double GetTextMaxWidth(string text)
        {
            // Picks the word with the most characters, not the one that measures widest, and on
            // equal length the later word wins. It is measured in the bold font. For example,
            // "Holder's Operating Capacity" picks "Operating", which has 9 characters.
            var maxWord = text.Split(' ').Aggregate((max, current) => max.Length > current.Length ? max : current);
            var maxWidth = PdfTextEngine.MeasureString(maxWord, this.boldFont).Width;

            return maxWidth;
        }

        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            List<string> formattedValues = new List<string>();

            // The loop runs over the values and pairs each with the column at the same position. A
            // row with fewer values than columns therefore yields fewer cells.
            for (int i = 0; i < rowValues.Count(); i++)
            {
                var value = rowValues.ElementAt(i);
                var fieldConfiguration = columns.ElementAt(i).Configuration;

                string cellContent = this.GetFormattedCellContent(value, fieldConfiguration);

                formattedValues.Add(cellContent);
            }

            return formattedValues.ToArray();
        }

        // ToString with format
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            string formattedValue = string.Empty;

            // A null value gives an empty cell for every field type.
            if (value == null)
            {
                return formattedValue;
            }

            switch (fieldConfiguration.FieldType)
            {
                case "DATE":
                    // Dates are converted through the Vici ObjectConverter into a nullable
                    // DateTime and shown in dd/MM/yy form.
                    var dateValue = value != null ? Vici.Core.ObjectConverter.Convert<DateTime?>(value) : default(DateTime?);
                    formattedValue = DateHelper.FormatDateForDisplay(dateValue, "dd/MM/yy");
                    break;
                case "POSINTEGER":
                    // Flight numbers are shown as given. Other integers go through the integer
                    // formatter.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        formattedValue = Convert.ToString(value);
                    }
                    else
                    {
                        formattedValue = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    }

                    break;
                case "FLIGHTTIME":
                    formattedValue = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    break;
                case "COMBINEDFLIGHTTIME":
                    // A tuple prints both times on separate lines with a dash line between them. A
                    // plain double prints one time. Any other value leaves the cell empty.
                    var isUncombined = value as Tuple<double, double>;
                    if (isUncombined != null)
                    {
                        string firstValue = FlightTimeHelper.ToFormattedString(isUncombined.Item1, this.reportOptions.FlightTimeFormat);
                        string secondValue = FlightTimeHelper.ToFormattedString(isUncombined.Item2, this.reportOptions.FlightTimeFormat);
                        formattedValue = firstValue + "\n————\n" + secondValue;
                    }
                    else if (value is double)
                    {
                        formattedValue = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), this.reportOptions.FlightTimeFormat);
                    }

                    break;
                case "MONEY":
                    formattedValue = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                case "DISTANCE":
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        formattedValue = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, this.reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        formattedValue = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }

                    break;
                case "TIMEOFDAY":
                    // The value is cast to string, so time-of-day values are expected to arrive as
                    // text.
                    formattedValue = TimeOfDayHelper.GetTimeOfDayValue((string)value, this.reportOptions.UtcFormat, this.reportOptions.MinuteGranularity, this.reportOptions.HideTimeType);
                    break;
                case "BOOL":
                    // True shows a check mark, and false shows nothing.
                    formattedValue = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                default:
                    formattedValue = Convert.ToString(value);
                    break;
            }

            return formattedValue;
        }

        private string GetTotalsCaption(RowType type)
        {
            // The index row and the PICUS prior row get no caption.
            switch (type)
            {
                case RowType.TotalsPriorThisPage:
                    return "FLYING TIMES\nTotals Brought Forward";
                case RowType.TotalsIncludingThisPage:
                    return "FLYING TIMES\nTotals Carried Forward";
                case RowType.TotalsPicusIncludingThisPage:
                    return "PICUS Totals";
                default:
                    return string.Empty;
            }
        }

        private bool IsTotalsRow(RowType type)
        {
            // Rows made by CalculateRowsOnPage are either Data or one of these five types.
            return type == RowType.TotalsPicusPriorThisPage
                || type == RowType.TotalsPicusIncludingThisPage
                || type == RowType.TotalsIncludingThisPage
                || type == RowType.TotalsPriorThisPage
                || type == RowType.TotalsIndex;
        }

        private static HashSet<string> PicusFieldNames
        {
            get
            {
                // Built on first use and then shared by all instances. The four names are the
                // combined-time columns in both custom layouts.
                if (EasaAFEReport.picusFieldNames == null)
                {
                    EasaAFEReport.picusFieldNames = new HashSet<string>()
                    {
                        "DSEPICPICUSTIME",
                        "DMEPICPICUSTIME",
                        "NSEPICPICUSTIME",
                        "NMEPICPICUSTIME",
                    };
                }

                return EasaAFEReport.picusFieldNames;
            }
        }

        #region Custom data
        public static IEnumerable<FieldConfiguration> GetReport3CustomFields()
        {
            // A fixed layout of 27 columns with the remarks column last; its field name equals
            // remarksFieldName. Section and SubSection drive the header merging in
            // AddReportTableHeader.
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration() { Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration() { Section = "Aircraft", Caption = "Type", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration() { Section = "Aircraft", Caption = "Registration", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration() { Caption = "Name of PIC", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
                new FieldConfiguration() { Caption = "Holder's Operating Capacity", FieldName = "HOLDERSOPERATINGCAPACITY", FieldType = "HOPCAPACITY" },
                new FieldConfiguration() { Caption = "From", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration() { Caption = "Via", FieldName = "VIA", FieldType = "VIA" },
                new FieldConfiguration() { Caption = "To", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration() { Caption = "Total Flight Time", FieldName = "DURATION", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", Caption = "Take-off                        ——————                     Landing", FieldName = "DTOLND", FieldType = "TEXT" },
                new FieldConfiguration() { Section = "NIGHT", Caption = "Take-off                        ——————                     Landing", FieldName = "NTOLND", FieldType = "TEXT" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Single-Engine (SE)", Caption = "In Command         —————          PICUS", FieldName = "DSEPICPICUSTIME", FieldType = "COMBINEDFLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Single-Engine (SE)", Caption = "DUAL or P2", FieldName = "DSEDUALSICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Multi-Engine (ME)", Caption = "In Command          —————           PICUS", FieldName = "DMEPICPICUSTIME", FieldType = "COMBINEDFLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Multi-Engine (ME)", Caption = "Co-pilot", FieldName = "DMESICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Multi-Engine (ME)", Caption = "Dual", FieldName = "DMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Single-Engine (SE)", Caption = "In Command          —————           PICUS", FieldName = "NSEPICPICUSTIME", FieldType = "COMBINEDFLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Single-Engine (SE)", Caption = "DUAL or P2", FieldName = "NSEDUALSICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Multi-Engine (ME)", Caption = "In Command          —————           PICUS", FieldName = "NMEPICPICUSTIME", FieldType = "COMBINEDFLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Multi-Engine (ME)", Caption = "Co-pilot", FieldName = "NMESICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Multi-Engine (ME)", Caption = "Dual", FieldName = "NMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "SIMULATOR", Caption = "Type", FieldName = "SIMULATORTYPE", FieldType = "SIMULATORTYPE" },
                new FieldConfiguration() { Section = "SIMULATOR", Caption = "Time", FieldName = "SIMULATORTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "Remarks/Endorsements/Certificates", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },
            };
        }

        public static IEnumerable<FieldConfiguration> GetReport5CustomFields()
        {
            // The same 27 positions as the layout above, except that the DUAL or P2 columns in the
            // DAY and NIGHT single-engine subsections are replaced by placeholder fields 1 and 2.
            // This leaves three placeholders before the remarks column.
            return new List<FieldConfiguration>()
            {
                new FieldConfiguration() { Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
                new FieldConfiguration() { Section = "Aircraft", Caption = "Type", FieldName = "ACTYPE", FieldType = "ACTYPE" },
                new FieldConfiguration() { Section = "Aircraft", Caption = "Registration", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
                new FieldConfiguration() { Caption = "Name of PIC", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
                new FieldConfiguration() { Caption = "Holder's Operating Capacity", FieldName = "HOLDERSOPERATINGCAPACITY", FieldType = "HOPCAPACITY" },
                new FieldConfiguration() { Caption = "From", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration() { Caption = "Via", FieldName = "VIA", FieldType = "VIA" },
                new FieldConfiguration() { Caption = "To", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
                new FieldConfiguration() { Caption = "Total Flight Time", FieldName = "DURATION", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", Caption = "Take-off                        ——————                     Landing", FieldName = "DTOLND", FieldType = "TEXT" },
                new FieldConfiguration() { Section = "NIGHT", Caption = "Take-off                        ——————                     Landing", FieldName = "NTOLND", FieldType = "TEXT" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Single-Engine (SE)", Caption = "In Command         —————          PICUS", FieldName = "DSEPICPICUSTIME", FieldType = "COMBINEDFLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Single-Engine (SE)", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Multi-Engine (ME)", Caption = "In Command          —————           PICUS", FieldName = "DMEPICPICUSTIME", FieldType = "COMBINEDFLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Multi-Engine (ME)", Caption = "Co-pilot", FieldName = "DMESICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "DAY", SubSection = "Multi-Engine (ME)", Caption = "Dual", FieldName = "DMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Single-Engine (SE)", Caption = "In Command          —————           PICUS", FieldName = "NSEPICPICUSTIME", FieldType = "COMBINEDFLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Single-Engine (SE)", Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Multi-Engine (ME)", Caption = "In Command          —————           PICUS", FieldName = "NMEPICPICUSTIME", FieldType = "COMBINEDFLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Multi-Engine (ME)", Caption = "Co-pilot", FieldName = "NMESICTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "NIGHT", SubSection = "Multi-Engine (ME)", Caption = "Dual", FieldName = "NMEDUALTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Section = "SIMULATOR", Caption = "Type", FieldName = "SIMULATORTYPE", FieldType = "SIMULATORTYPE" },
                new FieldConfiguration() { Section = "SIMULATOR", Caption = "Time", FieldName = "SIMULATORTIME", FieldType = "FLIGHTTIME" },
                new FieldConfiguration() { Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "HEADER4", FieldName = "FIELDNAME4", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "HEADER5", FieldName = "FIELDNAME5", FieldType = "FIELDTYPE" },
                new FieldConfiguration() { Caption = "Remarks/Endorsements/Certificates", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },
            };
        }
        #endregion
    }
}
