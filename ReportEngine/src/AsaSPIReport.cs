/*
 * Lays out logbook rows as a PDF table that is split both across columns and down the rows.
 * GeneratePages first packs columns into width-limited column pages. It then measures the header
 * row heights and splits the rows into height-limited row pages, appending three totals rows to
 * each. Each row page is rendered once per column page, and each rendering takes that column
 * page's slice of every row's values. Row heights are measured on one table that holds all
 * columns, so a row keeps one height on every column page. The fields captionHeight and
 * sectionHeight must be set before any header is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ReportEngine.Helpers;

using UnitsNet;

using Vici.Core;

using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    /// <summary>
    /// Works on top of FlowReport: the constructor hooks page completion, GetAvailableHeight
    /// narrows the usable height, and GeneratePages returns the finished FlowPage list.
    /// </summary>
    public class AsaSPIReport : FlowReport
    {
        private readonly AsaSPIReportOptions reportOptions;
        private readonly AsaSPReportData reportData;

        /// <summary>
        /// Arrays taken once in the constructor. The code pairs value i of each row's Values with
        /// allColumns[i], so both must keep the same column order.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        private readonly LogbookRowConfiguration[] allRows;
        /// <summary>
        /// Upper-case field name of the remarks column. That column gets the fixed
        /// RemarksColumnWidth and near alignment, and it can get a flight signature image when that
        /// option is on.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";

        /// <summary>
        /// Recomputed at the start of every GenerateSinglePage call from the contact setting and
        /// the logo, and only read within that call.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// Set once in GeneratePages from CalculateMinHeaderRowHeight. AddReportTableHeader uses
        /// them as minimum row heights, so they must be set before any header is built, including
        /// the measuring header in CalculateRowsOnPage.
        /// </summary>
        private double captionHeight;
        private double sectionHeight;

        /// <summary>
        /// Shared brush for shaded body cells and totals cells of the fields listed in
        /// SolidBackgroundFieldNames.
        /// </summary>
        private PdfBrush grayBackground;

        public AsaSPIReport(AsaSPIReportOptions reportOptions, AsaSPReportData reportData) : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            // Materialised here so the layout passes can index columns and rows by position
            // repeatedly.
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();

            grayBackground = new PdfBrush(new PdfRgbColor(230, 230, 230));

            // Runs after each page is laid out, so the signature panel is drawn on every page when
            // the option is on. GetAvailableHeight reserves the matching space.
            Document.PageCompleted += Document_PageCompleted;
        }

        private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
        {
            if (reportOptions.PilotsSignature)
            {
                DrawPilotsSignature(e.Page);
            }
        }

        /// <summary>
        /// Narrows the base height by a one-line header band and, optionally, the signature panel.
        /// For example, a base of 700 pt, a 10 pt caption line and 2 pt top and bottom margins
        /// leave 686 pt before the signature panel is subtracted.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            var availableHeight = base.GetAvailableHeight();

            var margin = reportOptions.HeaderInnerMargin;
            // One line of the first column's caption in the bold font plus the header's vertical
            // margins. First() throws InvalidOperationException when there are no columns.
            var headerHeight = PdfTextEngine.MeasureString(allColumns.First().Caption, boldFont).Height
                               + margin.Top.DtpPoints
                               + margin.Bottom.DtpPoints;
            availableHeight -= headerHeight;

            if (reportOptions.PilotsSignature)
            {
                availableHeight -= GetSignaturePanelHeight();
            }

            return availableHeight;
        }

        /// <summary>
        /// Runs the three layout passes in a fixed order and then builds the pages. Pages come out
        /// grouped by row page: every column slice of row page 0 first, then every slice of row
        /// page 1, and so on.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // Keyed by column page index, starting at 0, and ordered left to right.
            var columnsOnPageMap = CalculateColumnsOnPage();

            //calculate max header height
            var headerMinHeight = CalculateMinHeaderRowHeight(columnsOnPageMap);
            // Item1 is the caption row height and Item2 is the section row height.
            captionHeight = headerMinHeight.Item1;
            sectionHeight = headerMinHeight.Item2;

            // Keyed by row page index. Each list ends with its three totals rows.
            var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

            var pages = new List<FlowPage>();

            // Flipped after every generated page, column slices included, so odd and even margins
            // alternate through the whole output. The first page gets false.
            var isOddPage = false;
            foreach (var rowsOnPage in rowsOnPageMap)
            {
                // Despite their names, these count columns. They slice every row's values down to
                // the current column page. For example, column pages of 5 and 4 columns give
                // Skip(0).Take(5) and then Skip(5).Take(4).
                var skipRows = 0;
                var takeRows = 0;

                var pagesFromSameRows = new List<FlowPage>();
                foreach (var columnsOnPage in columnsOnPageMap)
                {
                    // PageNumber carries the row page key and PageIndex carries the column page
                    // key.
                    var pageDescriptor = new LogbookViewPageDescriptor { PageNumber = rowsOnPage.Key };

                    takeRows = columnsOnPage.Value.Count();

                    pageDescriptor.Columns = columnsOnPage.Value.ToArray();
                    // The Select is lazy, and its lambda reads skipRows when the rows are
                    // enumerated. GenerateSinglePage enumerates them with ToArray before skipRows
                    // advances below, so each slice gets its own offset.
                    pageDescriptor.Rows = rowsOnPage.Value.Select(r => new RenderRow
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows)
                    });
                    pageDescriptor.PageIndex = columnsOnPage.Key;
                    pageDescriptor.IsOddPage = isOddPage;

                    var page = GenerateSinglePage(pageDescriptor);
                    pagesFromSameRows.Add(page);
                    skipRows += takeRows;
                    isOddPage = !isOddPage;
                }

                pages.AddRange(pagesFromSameRows);
            }

            return pages;
        }

        /// <summary>
        /// Creates an empty table with the given column count. It sets a black border of
        /// BorderWidth and the minimum row height from the options.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var table = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };

            // Body cell defaults: regular font, the cell inner margins, and multiline wrapping
            // that does not split long words.
            var defaultCell = table.DefaultCell as PdfFlowTableStringCell;
            defaultCell.Font = regularFont;
            defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            defaultCell.Multiline = true;
            defaultCell.ForceLongWordsWrap = false;

            return table;
        }

        /// <summary>
        /// Builds one page for a slice of columns and rows. It adds an optional header band, a
        /// table with the two header rows, and the data and totals rows with their widths, heights,
        /// backgrounds and signature cells.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var page = new FlowPage { PageDescriptor = pageDescriptor };

            string contactHeader;
            // Picks the contact text and its height. A single measured line is used for the name,
            // a multiline measurement for the setup info, and nothing otherwise.
            switch (reportOptions.Contact)
            {
                case Contact.Name:
                {
                    pageHeaderHeight
                        = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
                    contactHeader = reportData.ContactName;
                    break;
                }
                case Contact.FromSetup:
                {
                    pageHeaderHeight
                        = reportData.ContactInfo.MeasureMultiline(regularFont, 0).Height;
                    contactHeader = reportData.ContactInfo;
                    break;
                }
                default:
                {
                    pageHeaderHeight = 0;
                    contactHeader = string.Empty;
                    break;
                }
            }

            // With a logo, the band is as tall as the taller of the logo and the text, plus
            // headerBottomMargin.
            if (IsLogoAvailable())
            {
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            // A height of zero means no contact text and no logo, so the page gets no header at
            // all.
            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();

                // Only the first column page shows the logo and the contact text. The other column
                // pages for the same rows keep the space empty.
                if (pageDescriptor.PageIndex == 0)
                {
                    var pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    header.TopMargin = pageMargin.Top.DtpPoints;

                    var logoImage = GetLogoImage();
                    if (logoImage != null)
                    {
                        // Two cells side by side: the logo at logoHeight on the left and the
                        // contact text far-aligned on the right.
                        var flowTable = new PdfFlowTableContent(2)
                        {
                            OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin)
                        };
                        var row = flowTable.Rows.AddRowWithCells(logoImage, contactHeader);
                        var imageCell = (PdfFlowTableImageCell)row.Cells[0];
                        imageCell.ImageHeight = logoHeight;

                        var contactCell = (PdfFlowTableStringCell)row.Cells[1];
                        contactCell.Multiline = true;
                        contactCell.Font = regularFont;
                        contactCell.HorizontalAlign = PdfGraphicAlign.Far;

                        header.Content.Add(flowTable);
                    }
                    else
                    {
                        var formattedContent = new PdfFormattedContent(contactHeader);
                        // Sets the regular font on the first text block of the first paragraph.
                        var formattedText = formattedContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock;
                        formattedText.Font = regularFont;

                        header.Content.Add(new PdfFlowTextContent(formattedContent)
                        {
                            OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin)
                        });
                    }
                }
                else
                {
                    var pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                    // Adding pageHeaderHeight to the top margin pushes the table down to the same
                    // position as on the first column page, so the rows line up across the split.
                    header.TopMargin = pageMargin.Top.DtpPoints + pageHeaderHeight;
                }
                page.Header = header;
            }

            var columns = pageDescriptor.Columns.ToArray();
            
            var table = CreateReportTable(columns.Count());

            // Builds the two header rows for just this page's columns.
            AddReportTableHeader(table, columns);

            var pageNumber = pageDescriptor.PageIndex;

            // Uses the absolute widths measured in CalculateColumnsOnPage. The remarks text is
            // near-aligned and the other columns are centered.
            for (int i = 0; i < table.Columns.Count(); i++)
            {
                var currentColumn = table.Columns[i];
                var renderColumn = columns.ElementAt(i);
                currentColumn.VerticalAlign = PdfGraphicAlign.Center;
                if (renderColumn.Configuration.FieldName == remarksFieldName)
                {
                    currentColumn.HorizontalAlign = PdfGraphicAlign.Near;
                }
                else
                {
                    currentColumn.HorizontalAlign = PdfGraphicAlign.Center;
                }

                currentColumn.Width = renderColumn.Width;
                currentColumn.WidthIsRelativeToTable = false;
            }

            var logbookViewRows = pageDescriptor.Rows.ToArray();

            foreach (var logbookViewRow in logbookViewRows)
            {
                //get cells values
                var renderCellValues = GetFormattedCells(logbookViewRow.Values, columns);
                var addOffset = 0;
                // On the first column page, a totals row merges the leading columns that have no
                // totals into one caption cell. For example, if the first 3 columns lack totals,
                // addOffset is 3 and Skip(2) drops two values. The remaining first cell is then
                // widened to span 3 columns.
                if (IsTotalsRow(logbookViewRow.Type) && pageNumber == 0)
                {
                    addOffset = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    renderCellValues = renderCellValues.Skip(addOffset - 1).ToArray();
                }

                //create report table row with these cells content
                var row = table.Rows.AddRowWithCells(renderCellValues);
                // Applies the height measured over all columns, so the row has the same height on
                // every column page.
                row.MinHeight = logbookViewRow.Height;

                //format cells
                for (var i = 0; i < row.Cells.Count; i++)
                {
                    var cell = row.Cells[i];

                    var stringCell = cell as PdfFlowTableStringCell;

                    var fieldName = columns[i].Configuration.FieldName.ToUpperInvariant();

                    //check remarks signature
                    if (fieldName == remarksFieldName
                         && reportOptions.DisplayFlightSignature
                         && reportData.SignaturesContainer.ContainsKey(logbookViewRow.FlightId))
                    {
                        var signaturePngBase64 = reportData.SignaturesContainer[logbookViewRow.FlightId];
                        var compositeCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signaturePngBase64, stringCell.Content);
                        row.Cells[i] = compositeCell;
                    }

                    // Shades data cells of the listed fields. Totals rows are shaded separately
                    // below, using the offset column.
                    if (!IsTotalsRow(logbookViewRow.Type) && reportOptions.SolidBackgroundFieldNames.Contains(fieldName))
                    {
                        cell.Background = grayBackground;
                    }

                    if (IsTotalsRow(logbookViewRow.Type))
                    {
                        // Maps the cell index back to its column after the skip above. With
                        // addOffset 3, cell 0 maps to column 2 and cell 1 to column 3. With no
                        // offset, cell i maps to column i.
                        var offsetColumnIndex = addOffset == 0 ? i : i + addOffset - 1;
                        var column = columns[offsetColumnIndex];

                        cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));
                        // The merged caption cell spans the leading no-totals columns. It shows
                        // the row's caption in far-aligned bold and keeps only its right border,
                        // so it reads as a label beside the figures.
                        if (pageDescriptor.PageIndex == 0 && i == 0 && !column.Configuration.HasTotals)
                        {
                            cell.ColSpan = (uint)addOffset;
                            stringCell.Content = GetTotalsCaption(logbookViewRow.Type);
                            stringCell.HorizontalAlign = PdfGraphicAlign.Far;
                            stringCell.Font = boldFont;
                            cell.Borders.Bottom = null;
                            cell.Borders.Top = null;
                            cell.Borders.Left = null;
                        }
                        else if (reportOptions.SolidBackgroundFieldNames.Contains(column.Configuration.FieldName))
                        {
                            cell.Background = grayBackground;
                        }
                    }

                }
            }

            page.Content.Add(table);

            return page;
        }

        /// <summary>
        /// Maps each totals row type to the caption shown in its merged first cell. Any other type
        /// gets an empty string.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    {
                        return "Page Total";
                    }
                case RowType.TotalsPriorThisPage:
                    {
                        return "Amount Forward";
                    }
                case RowType.TotalsIncludingThisPage:
                    {
                        return "Total to date";
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// Builds a section row above a caption row. A column with no section gets one bold, shaded
        /// cell spanning both rows. Consecutive columns that share a section get one section cell
        /// widened once per following column, plus their own caption cells. For example, the four
        /// departure and arrival columns give one section cell over From, Time, To and Time.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            var sectionRow = table.HeaderRows.Add();
            var captionRow = table.HeaderRows.Add();

            PdfFlowTableStringCell sectionCell = null;
            var headerCellBackground = new PdfBrush(new PdfRgbColor(230, 230, 230));

            for (var i = 0; i < columns.Count(); i++)
            {
                //create simple cell
                var currentColumn = columns.ElementAt(i);
                if (string.IsNullOrWhiteSpace(currentColumn.Configuration.Section))
                {
                    sectionRow.Cells.Add(new PdfFlowTableStringCell(currentColumn.Configuration.Caption)
                    {
                        RowSpan = 2,
                        Font = boldFont,
                        Background = headerCellBackground,
                    });
                    // Clearing the current section means a section name that reappears after an
                    // unsectioned column starts a new cell instead of extending the earlier one.
                    sectionCell = null;
                }
                else //section logic
                {
                    if (sectionCell != null)
                    {
                        // Only consecutive columns merge, because the comparison is with the last
                        // section cell created.
                        if (sectionCell.Content == currentColumn.Configuration.Section)
                        {
                            //increment colspan
                            sectionCell.ColSpan++;
                        }
                        else
                        {
                            //create new section cell
                            sectionCell = new PdfFlowTableStringCell(currentColumn.Configuration.Section)
                            {
                                Font = boldFont,
                                Background = headerCellBackground,
                            };
                            sectionRow.Cells.Add(sectionCell);
                        }
                    }
                    else
                    {
                        //create first section cell
                        sectionCell = new PdfFlowTableStringCell(currentColumn.Configuration.Section)
                        {
                            Font = boldFont,
                            Background = headerCellBackground,
                        };
                        sectionRow.Cells.Add(sectionCell);
                    }

                    // Sectioned captions use the regular font and are shaded only for fields
                    // listed in SolidBackgroundFieldNames.
                    var captionCell = new PdfFlowTableStringCell(currentColumn.Configuration.Caption)
                    {
                        Font = regularFont,
                    };
                    if (reportOptions.SolidBackgroundFieldNames.Contains(currentColumn.Configuration.FieldName))
                    {
                        captionCell.Background = headerCellBackground;
                    }
                    captionRow.Cells.Add(captionCell);
                }
            }

            // The minimum heights come from CalculateMinHeaderRowHeight. They give the header the
            // same height on every page, whatever the captions on that page are.
            sectionRow.MinHeight = sectionHeight;
            captionRow.MinHeight = captionHeight;

            StyleReportTableHeaderRow(sectionRow);
            StyleReportTableHeaderRow(captionRow);       

        }

        /// <summary>
        /// Gives every header cell black text, multiline wrapping without split words, centered
        /// alignment and the header inner margins.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var headerRowCell in headerRow.Cells)
            {
                var headerStringCell = headerRowCell as PdfFlowTableStringCell;

                headerStringCell.Color = new PdfBrush(PdfRgbColor.Black);
                headerStringCell.Multiline = true;
                headerStringCell.ForceLongWordsWrap = false;

                headerRowCell.HorizontalAlign = PdfGraphicAlign.Center;
                headerRowCell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
        }

        /// <summary>
        /// Finds the tallest caption and the tallest section text at their wrapped widths. The
        /// results let every page's header rows be forced to the same heights.
        /// </summary>
        private ValueTuple<double, double> CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            // The vertical value sums the top and bottom margins, and the horizontal value sums
            // the left and right margins, which shrink the width available to the text.
            var verticalBorderWidth = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var horizontalBorderWidth = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;

            // Allows room for three border lines in each header row height.
            var borderWidth = reportOptions.BorderWidth.DtpPoints * 3;

            double captionMaxHeight = 0;
            // Scans the columns of every column page, so the caption height is the maximum over
            // the whole report.
            foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
            {
                //Calculate caption height
                var width = column.Width - horizontalBorderWidth;
                var height = PdfTextEngine.GetStringHeight(column.Configuration.Caption, boldFont, width);
                if (captionMaxHeight < height)
                {
                    captionMaxHeight = height;
                }
            }
            captionMaxHeight += verticalBorderWidth
                                + borderWidth;

            double sectionMaxHeight = 0;
            // Section widths are summed per column page, because a section split across two pages
            // is drawn as a narrower cell on each page.
            foreach (var columnsOnPage in columnsOnPageMap)
            {
                var columnSectionWidthMap = new Dictionary<string, double>();
                foreach (var column in columnsOnPage.Value)
                {
                    var section = column.Configuration.Section;
                    if (!string.IsNullOrWhiteSpace(section))
                    {
                        if (columnSectionWidthMap.ContainsKey(section))
                        {
                            columnSectionWidthMap[section] += column.Width;
                        }
                        else
                        {
                            columnSectionWidthMap.Add(section, column.Width);
                        }
                    }
                }

                foreach (var columnSectionWidth in columnSectionWidthMap)
                {
                    //Calculate section height
                    var width = columnSectionWidth.Value - horizontalBorderWidth;
                    var height = PdfTextEngine.GetStringHeight(columnSectionWidth.Key, boldFont, width);
                    if (sectionMaxHeight < height)
                    {
                        sectionMaxHeight = height;
                    }
                }
            }
            sectionMaxHeight += verticalBorderWidth
                                + borderWidth;

            // Item1 is the caption height and Item2 is the section height, and GeneratePages reads
            // them in that order.
            return new ValueTuple<double, double>(captionMaxHeight, sectionMaxHeight);
        }

        /// <summary>
        /// Sizes each column to its widest content and then packs columns greedily into pages no
        /// wider than GetAvailableWidth.
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            var columnsOnPage = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();

            var pageIndex = 0;
            double tableWidth = 0;
            var availableWidth = GetAvailableWidth();
            for (var i = 0; i < allColumns.Length; i++)
            {
                var column = allColumns[i];
                var columnHeader = column.FieldName.ToUpperInvariant();

                // Starts from the widest caption word, so a caption can wrap between words without
                // any word being split.
                var columnMaxWitdh = GetCaptionMaxWidth(column);

                // For totals columns, a running total starting at the prior total is built. The
                // width of the final total is measured because the totals rows can show a wider
                // figure than any single cell.
                double total = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0;

                foreach (var row in allRows)
                {
                    var cells = row.Values.ToArray();
                    var cellWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(cells[i], column), regularFont).Width;
                    if (columnMaxWitdh < cellWidth)
                    {
                        columnMaxWitdh = cellWidth;
                    }

                    if (column.HasTotals)
                    {
                        total += Convert.ToDouble(cells[i]);
                    }

                }

                // A total of zero is skipped. This also covers columns without totals, whose total
                // stays 0.
                if (total != 0)
                {
                    var totalWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(total, column), regularFont).Width;
                    if (columnMaxWitdh < totalWidth)
                    {
                        columnMaxWitdh = totalWidth;
                    }
                }

                var innerVerticalMargin = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
                var innerHorizontalMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
                // Adds the larger of the cell padding and the header padding, so both the body
                // text and the caption fit.
                columnMaxWitdh += System.Math.Max(innerVerticalMargin, innerHorizontalMargin);

                if (columnHeader == remarksFieldName)
                {
                    // The remarks column ignores the measured width and always takes the
                    // configured width.
                    columnMaxWitdh = reportOptions.RemarksColumnWidth;
                }

                tableWidth += columnMaxWitdh;

                // Greedy packing. With an available width of 500 and widths of 200, 200 and 150,
                // the running width goes 200, 400, 550. The third column therefore starts page 1,
                // and the running width resets to 150.
                if (tableWidth < availableWidth)
                {
                    columnsOnPage.Add(new RenderColumn { Width = columnMaxWitdh, Configuration = column });
                }
                else
                {
                    columnsOnPageMap[pageIndex] = columnsOnPage;
                    columnsOnPage = new List<RenderColumn> { new RenderColumn { Width = columnMaxWitdh, Configuration = column } };
                    tableWidth = columnMaxWitdh;
                    pageIndex++;
                }
            }

            // Stores the last, still open page.
            columnsOnPageMap[pageIndex] = columnsOnPage.ToArray();

            return columnsOnPageMap;
        }

        /// <summary>
        /// Measures the longest space-separated word of the caption in bold. On a tie, the later
        /// word wins. For "Aircraft ident Mark Reg. No.", "Aircraft" is measured.
        /// </summary>
        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            var wordsArray = column.Caption.Split(' ');
            var longestWord = wordsArray.Aggregate("", (max, current) => max.Length > current.Length ? max : current);
            return PdfTextEngine.MeasureString(longestWord, boldFont).Width;
        }

        /// <summary>
        /// Splits the rows into pages that fit the available height after the header and three
        /// totals rows are reserved. It then appends Page Total, Amount Forward and Total to date
        /// rows to each page.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var rowsOnPage = new List<RenderRow>();
            var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();

            var pageIndex = 0;

            // All columns from all column pages are combined, so each measured row height is the
            // tallest across every slice.
            var currentPageColumns = columnsOnPageMap
                                        .SelectMany(c => c.Value)
                                        .ToList();

            var pdfTable = CreateReportTable(allColumns.Count());

            AddReportTableHeader(pdfTable, currentPageColumns);

            var currentHeight = GetAvailableHeight();
            
            //add header height
            var headerHeight = pdfTable.GetContentHeight(int.MaxValue);
            currentHeight -= headerHeight;

            //calculate max height of totals row
            pdfTable = CreateReportTable(allColumns.Count());
            var rows = pdfTable.Rows;
            // Each cell holds its column index as text, which gives a single-line row. Its height
            // serves as the height of each totals row.
            var dummyData = allColumns.Select((x, index) => index.ToString()).ToArray();
            rows.AddRowWithCells(dummyData);

            var totalsHeight = pdfTable.GetContentHeight(int.MaxValue);
            // Reserves room for the three totals rows added to every page.
            currentHeight -= totalsHeight * 3;

            pdfTable = CreateReportTable(allColumns.Count());
            SetColumnsWidth(pdfTable, currentPageColumns);

            var previousHeight = pdfTable.GetContentHeight(int.MaxValue, true);

            for (var i = 0; i < allRows.Count(); i++)
            {
                var currentRow = allRows[i];

                //add row
                AddRowWithCells(pdfTable, currentRow, currentPageColumns);

                //get total tableHeight
                var totalHeight = pdfTable.GetContentHeight(int.MaxValue, true);
                //get current row height
                var rowHeight = Math.Min(totalHeight - previousHeight, currentHeight);
                previousHeight = totalHeight;

                // The running table height is compared with the space left after the header and
                // totals.
                var isFitPage = totalHeight < currentHeight;

                var currentRendererRow = new RenderRow
                {
                    Height = rowHeight,
                    Type = RowType.Data,
                    DutyPeriodId = currentRow.DutyPeriodId,
                    FlightId = currentRow.FlightId,
                    Values = currentRow.Values
                };

                if (isFitPage)
                {
                    //add row to page
                    rowsOnPage.Add(currentRendererRow);
                }
                else
                {
                    //create new page
                    rowsOnPageMap[pageIndex] = rowsOnPage;
                    rowsOnPage = new List<RenderRow> { currentRendererRow };
                    pageIndex++;

                    //create new table
                    pdfTable = CreateReportTable(allColumns.Count());
                    SetColumnsWidth(pdfTable, currentPageColumns);

                    //add current row
                    AddRowWithCells(pdfTable, currentRow, currentPageColumns);

                    //set height
                    previousHeight = pdfTable.GetContentHeight(int.MaxValue, true);
                }
            }

            rowsOnPageMap[pageIndex] = rowsOnPage;

            //add totals

            //page totals
            var pageTotals = reportData.PriorTotals.ToArray();
            var amountForward = new object[allColumns.Count()];
            var totalsToDate = reportData.PriorTotals.ToArray();
            foreach (var page in rowsOnPageMap)
            {
                // A fresh array for each page holds only that page's sums, which feed the Page
                // Total row.
                amountForward = new object[allColumns.Count()];

                foreach (var row in page.Value)
                {
                    for (var i = 0; i < row.Values.Count(); i++)
                    {
                        var column = allColumns.ElementAt(i);
                        var value = row.Values.ElementAt(i);
                        // Accumulation is chosen by field type alone, without checking HasTotals.
                        // Flight numbers and unlisted types are left out, and the other distance
                        // fields are summed as integers.
                        switch (column.FieldType)
                        {
                            case "POSINTEGER":
                            {
                                if (column.FieldName != "FLIGHTNUMBER")
                                {
                                    amountForward[i] = CalculateTotal(amountForward[i], Convert.ToDouble(value));
                                    totalsToDate[i] = CalculateTotal(totalsToDate[i], Convert.ToInt32(value));
                                }
                                break;
                            }
                            case "FLIGHTTIME":
                            case "MONEY":
                            {
                                amountForward[i] = CalculateTotal(amountForward[i], Convert.ToDouble(value));
                                totalsToDate[i] = CalculateTotal(totalsToDate[i], Convert.ToDouble(value));
                                break;
                            }
                            case "DISTANCE":
                            {
                                if (column.FieldName == "FLIGHTDISTANCE")
                                {
                                    amountForward[i] = CalculateTotal(amountForward[i], Convert.ToDouble(value));
                                    totalsToDate[i] = CalculateTotal(totalsToDate[i], Convert.ToDouble(value));
                                }
                                else
                                {
                                    amountForward[i] = CalculateTotal(amountForward[i], Convert.ToInt32(value));
                                    totalsToDate[i] = CalculateTotal(totalsToDate[i], Convert.ToInt32(value));
                                }
                                break;
                            }
                        }
                    }
                }

                page.Value.Add(new RenderRow
                {
                    Height = totalsHeight,
                    Type = RowType.TotalsThisPage,
                    Values = amountForward.ToArray()
                });

                page.Value.Add(new RenderRow
                {
                    Height = totalsHeight,
                    Type = RowType.TotalsPriorThisPage,
                    Values = pageTotals.ToArray()
                });

                page.Value.Add(new RenderRow
                {
                    Height = totalsHeight,
                    Type = RowType.TotalsIncludingThisPage,
                    Values = totalsToDate.ToArray()
                });

                // The Total to date of this page becomes the Amount Forward of the next page.
                pageTotals = totalsToDate.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Adds a formatted row to a measuring table and applies the same remarks signature
        /// replacement as GenerateSinglePage, so the measured height includes the signature image.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var cellContent = GetFormattedCells(row.Values, columns);
            var flowTableRow = table.Rows.AddRowWithCells(cellContent);
            for (var i = 0; i < flowTableRow.Cells.Count; i++)
            {
                var cell = flowTableRow.Cells[i];

                var stringCell = cell as PdfFlowTableStringCell;

                //check remarks signature
                if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName
                     && reportOptions.DisplayFlightSignature
                     && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                {
                    var signaturePngBase64 = reportData.SignaturesContainer[row.FlightId];
                    var compositeCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signaturePngBase64, stringCell.Content);
                    flowTableRow.Cells[i] = compositeCell;
                }
            }
        }

        /// <summary>
        /// Formats each value with the column at the same position. The value count decides the
        /// length, so columns must have at least as many entries.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var cellContent = new List<string>();
            for (var i = 0; i < rowValues.Count(); i++)
            {
                var cellValue = rowValues.ElementAt(i);
                var cellColumn = columns.ElementAt(i).Configuration;
                var cellContentSingle = GetFormattedCellContent(cellValue, cellColumn);
                cellContent.Add(cellContentSingle);
            }

            return cellContent.ToArray();
        }

        /// <summary>
        /// Turns one raw value into cell text according to its field type. A null value gives an
        /// empty string.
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
                    // Dates are shown as two-digit day, month and year separated by slashes.
                    result = DateHelper.FormatDateForDisplay(value.Convert<DateTime?>(), "dd/MM/yy");
                    break;
                }
                case "POSINTEGER":
                {
                    // Flight numbers keep their raw text. Other positive integers go through the
                    // integer formatter, and Convert.ToInt32 rounds a double such as a measured
                    // total to the nearest integer.
                    if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                    {
                        result = Convert.ToString(value);
                    }
                    else
                    {
                        result = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                    }
                    break;
                }
                case "FLIGHTTIME":
                {
                    result = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
                    break;
                }
                case "MONEY":
                {
                    result = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                    break;
                }
                case "DISTANCE":
                {
                    if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        // Only the flight distance gets the configured units. Other distance
                        // fields are converted to integers and formatted without units.
                        result = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                    }
                    else
                    {
                        result = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                    }
                    break;
                }
                case "TIMEOFDAY":
                {
                    // The value must already be a string, because the cast throws
                    // InvalidCastException otherwise.
                    result = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
                    break;
                }
                case "BOOL":
                {
                    // True shows a check mark and false shows an empty cell.
                    result = Convert.ToBoolean(value) ? "✓" : string.Empty;
                    break;
                }
                default:
                {
                    result = Convert.ToString(value);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// True for the three totals row types, which get borders, offsets and captions instead of
        /// data formatting.
        /// </summary>
        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;
        }

        /// <summary>
        /// Returns a fixed column layout in display order. Entries that share a Section value sit
        /// next to each other, so AddReportTableHeader merges each group under one section cell.
        /// Fields typed FIELDTYPE fall through to plain text formatting. The last entry matches
        /// remarksFieldName, so it gets the fixed remarks width and near alignment.
        /// </summary>
        public static IEnumerable<FieldConfiguration> GetReportFields6I()
        {
            return new List<FieldConfiguration>
            {
                new FieldConfiguration
                {
                    Caption = "Date",
                    FieldName = "FLIGHTDATE",
                    FieldType = "DATE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft make & model",
                    FieldName = "ACTYPE",
                    FieldType = "ACTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Aircraft ident Mark Reg. No.",
                    FieldName = "ACREG",
                    FieldType = "ACREGISTRATION"
                },
                //group
                new FieldConfiguration
                {
                    Section = "Points of Departure & Arrival",
                    Caption = "From",
                    FieldName = "DEPARTUREAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Section = "Points of Departure & Arrival",
                    Caption = "Time",
                    FieldName = "DEPARTURETIME",
                    FieldType = "TIMEOFDAY"
                },
                new FieldConfiguration
                {
                    Section = "Points of Departure & Arrival",
                    Caption = "To",
                    FieldName = "ARRIVALAIRPORT",
                    FieldType = "AIRPORT"
                },
                new FieldConfiguration
                {
                    Section = "Points of Departure & Arrival",
                    Caption = "Time",
                    FieldName = "ARRIVALTIME",
                    FieldType = "TIMEOFDAY"
                },
                new FieldConfiguration
                {
                    Caption = "PIC Name",
                    FieldName = "NAMEOFPIC",
                    FieldType = "PERSON"
                },
                //group
                new FieldConfiguration
                {
                    Section = "Takeoffs",
                    Caption = "Day",
                    FieldName = "DAYTAKEOFFS",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Section = "Takeoffs",
                    Caption = "Night",
                    FieldName = "NIGHTTAKEOFFS",
                    FieldType = "POSINTEGER"
                },
                //group
                new FieldConfiguration
                {
                    Section = "Landings",
                    Caption = "Day",
                    FieldName = "DAYLANDINGS",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Section = "Landings",
                    Caption = "Night",
                    FieldName = "NIGHTLANDINGS",
                    FieldType = "POSINTEGER"
                },
                new FieldConfiguration
                {
                    Caption = "No. INST. APR.",
                    FieldName = "NUMINSTRUMENTAPPROACHES",
                    FieldType = "POSINTEGER"
                },
                //group
                new FieldConfiguration
                {
                    Section = "SUPERHEADER1",
                    Caption = "HEADER1",
                    FieldName = "FIELDNAME1",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER1",
                    Caption = "HEADER2",
                    FieldName = "FIELDNAME2",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER1",
                    Caption = "HEADER3",
                    FieldName = "FIELDNAME3",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER1",
                    Caption = "HEADER4",
                    FieldName = "FIELDNAME4",
                    FieldType = "FIELDTYPE"
                },
                //group
                new FieldConfiguration
                {
                    Section = "SUPERHEADER2",
                    Caption = "HEADER5",
                    FieldName = "FIELDNAME5",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER2",
                    Caption = "HEADER6",
                    FieldName = "FIELDNAME6",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER2",
                    Caption = "HEADER7",
                    FieldName = "FIELDNAME7",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER2",
                    Caption = "HEADER8",
                    FieldName = "FIELDNAME8",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER2",
                    Caption = "HEADER9",
                    FieldName = "FIELDNAME9",
                    FieldType = "FIELDTYPE"
                },
                //group
                new FieldConfiguration
                {
                    Section = "SUPERHEADER3",
                    Caption = "HEADER10",
                    FieldName = "FIELDNAME10",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER3",
                    Caption = "HEADER11",
                    FieldName = "FIELDNAME11",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER3",
                    Caption = "HEADER12",
                    FieldName = "FIELDNAME12",
                    FieldType = "FIELDTYPE"
                },
                //group
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER13",
                    FieldName = "FIELDNAME13",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER14",
                    FieldName = "FIELDNAME14",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER15",
                    FieldName = "FIELDNAME15",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER16",
                    FieldName = "FIELDNAME16",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Section = "SUPERHEADER4",
                    Caption = "HEADER17",
                    FieldName = "FIELDNAME17",
                    FieldType = "FIELDTYPE"
                },
                new FieldConfiguration
                {
                    Caption = "Total Duration of Flight",
                    FieldName = "DURATION",
                    FieldType = "FLIGHTTIME"
                },
                new FieldConfiguration
                {
                    Caption = "Remarks and Endorsements",
                    FieldName = "ETCTEXT",
                    FieldType = "ETCTEXT"
                }
            };
        }
    }
}
