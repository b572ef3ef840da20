/*
 * Lays logbook rows out as a paged PDF table. Columns that do not fit the page width are split
 * into horizontal slices, and rows are split into pages by height, row count and optional month or
 * year breaks. GeneratePages first groups the columns into width-limited slices and sizes the two
 * header rows from them. It then groups the rows into pages and adds three totals rows to each
 * page. Finally it renders each row page once per column slice through GenerateSinglePage. The
 * fields captionHeight, sectionHeight, pageHeaderHeight and processedDutyPeriods carry state
 * between these steps, so the steps must run in that order within one GeneratePages call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;
using UnitsNet.Units;
using Vici.Core;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;
using ReportEngine.Helpers;

namespace ReportEngine
{
    public class LogbookViewReport : FlowReport
    {
        private readonly LogbookViewReportOptions reportOptions;
        private readonly LogbookViewReportData reportData;
        /// <summary>
        /// Snapshots of the configured columns and rows; each row's Values and the report's
        /// PriorTotals are read by the same position i as allColumns[i] throughout the layout code.
        /// </summary>
        private readonly FieldConfiguration[] allColumns;
        private readonly LogbookRowConfiguration[] allRows;

        /// <summary>
        /// Recomputed by every GenerateSinglePage call from the contact mode and logo, then used
        /// for that page's header top margin.
        /// </summary>
        private double pageHeaderHeight;
        private double captionHeight;
        private double sectionHeight;
        /// <summary>
        /// Duty period ids already rendered; created fresh in GeneratePages and kept across all
        /// pages and column slices of that run, so later rows of a period can be told apart from
        /// the first.
        /// </summary>
        private HashSet<int> processedDutyPeriods;

        /// <summary>
        /// These names are compared with field names passed through ToUpperInvariant, so they must
        /// stay upper case to match.
        /// </summary>
        private readonly string remarksFieldName = "ETCTEXT";
        private readonly string airlineFieldName = "AIRLINE";
        private readonly string dutyDurationFieldName = "DUTYDURATION";
        private readonly string dutyStartFieldName = "DUTYTIMESTART";
        private readonly string dutyFinishFieldName = "DUTYTIMEFINISH";

        public LogbookViewReport(LogbookViewReportOptions reportOptions, LogbookViewReportData reportData) : base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            // Copied to arrays once so the layout passes below can index columns and rows by
            // position without re-enumerating the source.
            allColumns = reportData.Columns.ToArray();
            allRows = reportData.Rows.ToArray();

            // The signature panel is drawn after each page completes, outside the table flow;
            // GetAvailableHeight reserves its height so the table does not run into it.
            Document.PageCompleted += Document_PageCompleted;
        }

        #region Overridable Methods

        private void Document_PageCompleted(object sender, Xfinium.Pdf.FlowDocument.PdfFlowPageEventArgs e)
        {
            // Only when PilotsSignature is set; the same flag decides whether GetAvailableHeight
            // subtracts the panel height.
            if (reportOptions.PilotsSignature)
            {
                DrawPilotsSignature(e.Page);
            }
        }

        protected override double GetAvailableHeight()
        {
            // Starts from the base height and removes the space the table cannot use for data
            // rows.
            var height = base.GetAvailableHeight();

            var margin = reportOptions.HeaderInnerMargin;
            // Reserves one line of bold caption text plus the header's top and bottom inner
            // margins. First throws when there are no columns, so the report needs at least one.
            var h = PdfTextEngine.MeasureString(allColumns.First().Caption, boldFont).Height + margin.Top.DtpPoints + margin.Bottom.DtpPoints;
            height -= h;

            if (reportOptions.PilotsSignature)
            {
                // Keeps the body clear of the panel drawn in Document_PageCompleted.
                height -= GetSignaturePanelHeight();
            }

            return height;
        }

        internal override IEnumerable<FlowPage> GeneratePages()
        {
            // Columns are split first because header heights and row heights both depend on the
            // column widths chosen here.
            var columnsOnPageMap = CalculateColumnsOnPage();

            (captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);

            // Needs captionHeight and sectionHeight already set, because it builds a measuring
            // header through AddReportTableHeader.
            var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

            var pages = new List<FlowPage>();
            // Reset per run, so duty marks from an earlier generation never carry over.
            processedDutyPeriods = new HashSet<int>();

            // Alternates on every emitted page across all row pages and slices, starting with
            // false for the very first page, so margins can be mirrored.
            var lastIsOddPage = false;

            // Each row page is emitted once per column slice, slice by slice. Example: 2 row pages
            // and 3 slices give 6 pages, ordered row page 0 slices 0, 1, 2, then row page 1 slices
            // 0, 1, 2.
            foreach (var rowsOnPage in rowsOnPageMap)
            {
                // skipRows counts the values already taken by earlier slices of this row page, and
                // takeRows is the width of the current slice; both restart at 0 for every row
                // page.
                var skipRows = 0;
                var takeRows = 0;

                var flowPages = new List<FlowPage>();

                foreach (var columnsOnPage in columnsOnPageMap)
                {
                    var pageDescriptor = new LogbookViewPageDescriptor { PageNumber = rowsOnPage.Key };

                    // CALC
                    takeRows = columnsOnPage.Value.Count();

                    // The Select below is deferred and reads skipRows and takeRows when
                    // enumerated. GenerateSinglePage materializes Rows before skipRows advances,
                    // so each slice gets its own values. Enumerating Rows later would give offsets
                    // from a later slice. Example: slices of 4 and 3 columns give values 0–3, then
                    // 4–6.
                    pageDescriptor.Columns = columnsOnPage.Value.ToArray();
                    pageDescriptor.Rows = rowsOnPage.Value.Select(r => { 
                        return new RenderRow {
                            Height = r.Height,
                            Type = r.Type,
                            DutyPeriodId = r.DutyPeriodId,
                            FlightId = r.FlightId,
                            Values = r.Values.Skip(skipRows).Take(takeRows) 
                        }; 
                    });

                    // PageIndex is the column slice index; only slice 0 gets header content and
                    // the merged totals caption.
                    pageDescriptor.PageIndex = columnsOnPage.Key;                    

                    pageDescriptor.IsOddPage = lastIsOddPage;

                    var page = GenerateSinglePage(pageDescriptor);
                    flowPages.Add(page);
                    skipRows += takeRows;
                    lastIsOddPage = !lastIsOddPage;
                }

                pages.AddRange(flowPages);
            }

            return pages;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds an empty table with the report's border, minimum row height and default
        /// string-cell styling. Both the measuring tables and the rendered tables use it, so their
        /// heights match.
        /// </summary>
        private PdfFlowTableContent CreateReportTable(int columnsCount)
        {
            var reportTable = new PdfFlowTableContent(columnsCount)
            {
                Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints,
            };

            var cell = (PdfFlowTableStringCell)reportTable.DefaultCell;
            cell.Font = regularFont;
            cell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            cell.Multiline = true;
            // Text wraps at spaces only; column widths are at least the widest caption word and
            // cell string, so words need not be broken.
            cell.ForceLongWordsWrap = false;

            return reportTable;
        }

        /// <summary>
        /// Renders one row page for one column slice: a page header, the two-row table header, then
        /// each row with zero formatting, duty marks, airline logos, signatures and totals styling.
        /// </summary>
        private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
        {
            var flowPage = new FlowPage { PageDescriptor = pageDescriptor };

            // HEADER

            string contactText;

            // pageHeaderHeight is set from the contact text measured in the regular font, single
            // line for a name and multiline for the setup text. It is 0 when no contact is shown.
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

            if (IsLogoAvailable())
            {
                // With a logo the header is at least the logo height, and then the header bottom
                // margin is added.
                pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
            }

            // No header is attached at all when there is neither contact text nor a logo.
            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();

                // Only the first column slice of a row page shows the contact text and logo.
                if (pageDescriptor.PageIndex == 0)
                {
                    var margin = reportOptions.GetPageMargin(flowPage.PageDescriptor.IsOddPage);

                    header.TopMargin = margin.Top.DtpPoints;
                    var logoImage = GetLogoImage();

                    // Without a logo image the contact text is added alone as a formatted text
                    // block; otherwise a two-cell table puts the logo on the left and the text
                    // aligned far.
                    if (logoImage == null)
                    {
                        var formattedContent = new PdfFormattedContent(contactText);
                        var formattedTextBlock = (PdfFormattedTextBlock)(formattedContent.Paragraphs.First().Blocks.First());
                        formattedTextBlock.Font = regularFont;

                        var text = new PdfFlowTextContent(formattedContent);
                        text.OuterMargins = new PdfFlowContentMargins(0d, 0d, 0d, headerBottomMargin);
                        header.Content.Add(text);
                    }
                    else
                    {
                        var tableHeader = new PdfFlowTableContent(2);
                        tableHeader.OuterMargins = new PdfFlowContentMargins(0d, 0d, 0d, headerBottomMargin);

                        var headerRow = tableHeader.Rows.AddRowWithCells(logoImage, contactText);
                        ((PdfFlowTableImageCell)headerRow.Cells[0]).ImageHeight = logoHeight;
                        var remarksHeaderCell = (PdfFlowTableStringCell)headerRow.Cells[1];
                        remarksHeaderCell.Multiline = true;
                        remarksHeaderCell.Font = regularFont;
                        remarksHeaderCell.HorizontalAlign = PdfGraphicAlign.Far;

                        header.Content.Add(tableHeader);
                    }
                }
                else
                {
                    // Later slices get an empty header whose top margin includes pageHeaderHeight,
                    // so their tables start at the same height as slice 0.
                    var margin = reportOptions.GetPageMargin(flowPage.PageDescriptor.IsOddPage);
                    header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
                }

                flowPage.Header = header;
            }

            // BODY

            var columns = pageDescriptor.Columns.ToArray();

            // The table has exactly the slice's columns, so cell indices k below line up with
            // columns[k].
            var table = CreateReportTable(columns.Count());
            AddReportTableHeader(table, columns);

            // Formatting            
            var remarksColumnIndex = GetColumnIndex(columns, remarksFieldName);
            var isFirstPageOfRow = pageDescriptor.PageIndex == 0;

            // The remarks column is left-aligned and every other column is centered; widths are
            // the absolute point widths from CalculateColumnsOnPage.
            for (var j = 0; j < table.Columns.Count(); j++)
            {
                var column = table.Columns[j];

                column.VerticalAlign = PdfGraphicAlign.Center;

                if (remarksColumnIndex != -1 && j == remarksColumnIndex)
                {
                    column.HorizontalAlign = PdfGraphicAlign.Near;
                }
                else
                {
                    column.HorizontalAlign = PdfGraphicAlign.Center;
                }

                column.Width = columns.ElementAt(j).Width;
                column.WidthIsRelativeToTable = false;
            }

            var grayBrush = new PdfBrush(new PdfRgbColor(126, 126, 126));
            var lightGrayBrush = new PdfBrush(new PdfRgbColor(255, 255, 255));

            // Indices are -1 for duty columns absent from this slice.
            var durationColumnIndex = GetColumnIndex(columns, dutyDurationFieldName);
            var startColumnIndex = GetColumnIndex(columns, dutyStartFieldName);
            var finishColumnIndex = GetColumnIndex(columns, dutyFinishFieldName);
            var dutyColumnIndices = new HashSet<int> { durationColumnIndex, startColumnIndex, finishColumnIndex };

            // If all three duty columns are missing, the set collapses to just {-1} and is
            // emptied. Then the duty-period tracking at the end of each row does not run for this
            // slice. A leftover -1 next to real indices is harmless, because k is never negative.
            if (dutyColumnIndices.Count == 1 && dutyColumnIndices.Contains(-1))
            {
                dutyColumnIndices = new HashSet<int>();
            }

            // Rendering
            var pageRows = pageDescriptor.Rows.ToArray();

            for (var i = 0; i < pageRows.Length; i++)
            {
                var row = pageRows[i];

                var formattedCells = GetFormattedCells(row.Values, columns);

                var colSpan = 0;

                // Apply totals
                if (IsTotalsRow(row.Type) && isFirstPageOfRow)
                {
                    // colSpan is the number of leading columns without totals. Skipping colSpan-1
                    // formatted cells leaves one cell to span them and hold the caption. Example:
                    // Date, From, To, Time(totals) give colSpan 3 and cells [To, Time], with the
                    // first cell later spanning 3 columns.
                    colSpan = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                    formattedCells = formattedCells.Skip(colSpan - 1).ToArray();
                }

                var tableRow = table.Rows.AddRowWithCells(formattedCells);
                // Uses the height measured in CalculateRowsOnPage; totals rows use the measured
                // totals-row height.
                tableRow.MinHeight = row.Height;

                for (var k = 0; k < tableRow.Cells.Count; k++)
                {
                    var cell = tableRow.Cells[k];
                    var stringCell = cell as PdfFlowTableStringCell;

                    // Format if Zero
                    if (double.TryParse(stringCell.Content, out double value))
                    {
                        if (value == 0)
                        {
                            if (reportOptions.ZeroValues == ZeroValues.NormalLighter)
                            {
                                stringCell.Color = grayBrush;
                            }

                            stringCell.Content = GetZeroValue(stringCell.Content);
                        }
                    }

                    // Apply duty dots
                    if (row.Type == RowType.Data && dutyColumnIndices.Contains(k) && reportOptions.UseSmartDutyTimeCalculation)
                    {
                        // The first data row of a duty period keeps its values, because its id is
                        // added only after the row is processed. Later rows of the same period
                        // show "^". Id 0 is never marked.
                        if (processedDutyPeriods.Contains(row.DutyPeriodId) && row.DutyPeriodId != 0)
                        {
                            stringCell.Content = "^";
                        }
                    }

                    var columnFieldName = columns[k].Configuration.FieldName.ToUpperInvariant();

                    // Insert Airline company logos
                    if (columnFieldName == airlineFieldName && reportOptions.DisplayCompanyLogo)
                    {
                        // The cell text is upper-cased to look up the logo. With no entry, a blank
                        // path or an image that fails to load, continue leaves the text and skips
                        // the signature and totals handling for that cell.
                        var airlineCompanyName = stringCell.Content.ToUpperInvariant();

                        if (!reportData.AirlineCompanyLogosContainer.ContainsKey(airlineCompanyName))
                        {
                            continue;
                        }

                        var logoPath = reportData.AirlineCompanyLogosContainer[airlineCompanyName];

                        if (string.IsNullOrWhiteSpace(logoPath))
                        {
                            continue;
                        }

                        var logo = GetPdfImage(logoPath);

                        if (logo == null)
                        {
                            continue;
                        }

                        var imageCell = new PdfFlowTableImageCell(logo);
                        // Logo height equals the minimum row height; CalculateColumnsOnPage
                        // reserved four times that as the column width.
                        imageCell.ImageHeight = reportOptions.MinRowHeight.DtpPoints;
                        imageCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
                        tableRow.Cells[k] = imageCell;
                    }

                    // A flight with a stored signature gets a composite cell that combines the
                    // signature image and the remarks text, as AddRowWithCells did during
                    // measuring.
                    if (columnFieldName == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        var signatureFilePath = reportData.SignaturesContainer[row.FlightId];

                        var compositeCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signatureFilePath, stringCell.Content);
                        tableRow.Cells[k] = compositeCell;
                    }

                    // Format totals
                    if (IsTotalsRow(row.Type))
                    {
                        // On slice 0 of a totals row, the cells were shifted by colSpan-1, so k is
                        // mapped back to its column. Example: colSpan 3 and k 1 give column 3.
                        var columnIndex = colSpan == 0 ? k : k + colSpan - 1;

                        var column = columns[columnIndex];

                        cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

                        // The first cell on slice 0 spans the non-totals columns and shows the
                        // caption, with its left, top and bottom borders removed.
                        if (pageDescriptor.PageIndex == 0 && k == 0 && !column.Configuration.HasTotals)
                        {
                            cell.ColSpan = (uint)colSpan;
                            stringCell.Content = GetTotalsCaption(row.Type);
                            stringCell.HorizontalAlign = PdfGraphicAlign.Far;
                            stringCell.Font = boldFont;
                            cell.Borders.Bottom = null;
                            cell.Borders.Top = null;
                            cell.Borders.Left = null;
                        }
                        else if (!column.Configuration.HasTotals)
                        {
                            cell.Borders.Bottom = null;
                            cell.Borders.Top = null;
                            cell.Borders.Left = null;
                            cell.Borders.Right = null;
                        }
                    }
                }

                // Data rows at even positions in this page's row list get lightGrayBrush as
                // background.
                if (i % 2 == 0 && row.Type == RowType.Data)
                {
                    tableRow.Background = lightGrayBrush;
                }

                // Add duty periods to HashSet
                if (dutyColumnIndices.Any())
                {
                    if (!processedDutyPeriods.Contains(row.DutyPeriodId))
                    {
                        processedDutyPeriods.Add(row.DutyPeriodId);
                    }
                }
            }

            flowPage.Content.Add(table);

            return flowPage;
        }

        /// <summary>
        /// Maps each of the three totals row types to its caption; any other type yields an empty
        /// string.
        /// </summary>
        private string GetTotalsCaption(RowType type)
        {
            switch (type)
            {
                case RowType.TotalsThisPage:
                    return "Page Total";
                case RowType.TotalsPriorThisPage:
                    return "Totals Brought Forward";
                case RowType.TotalsIncludingThisPage:
                    return "Total to date";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds two header rows. A column without a section gets its caption in the section row
        /// spanning both rows. Neighbouring columns with the same section share one widened section
        /// cell, and their captions go in the second row. Example: A (no section), B and C (section
        /// X), D (section Y) give section row A, X spanning 2, Y, and caption row B, C, D.
        /// </summary>
        private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
        {
            var sectionRow = table.HeaderRows.Add();
            var captionRow = table.HeaderRows.Add();

            PdfFlowTableStringCell lastSectionCell = null;

            foreach (var column in columns)
            {
                if (string.IsNullOrWhiteSpace(column.Configuration.Section))
                {
                    sectionRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption) { RowSpan = 2 });
                    lastSectionCell = null;
                }
                else
                {
                    if (lastSectionCell != null)
                    {
                        // Only adjacent columns merge; a section name that appears again after a
                        // different one starts a new cell.
                        if (lastSectionCell.Content == column.Configuration.Section)
                        {
                            lastSectionCell.ColSpan++;
                        }
                        else
                        {
                            lastSectionCell = new PdfFlowTableStringCell(column.Configuration.Section);
                            sectionRow.Cells.Add(lastSectionCell);
                        }
                    }
                    else
                    {
                        lastSectionCell = new PdfFlowTableStringCell(column.Configuration.Section);
                        sectionRow.Cells.Add(lastSectionCell);
                    }

                    captionRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption));
                }
            }

            // Minimum heights come from CalculateMinHeaderRowHeight, so every page has the same
            // header height.
            sectionRow.MinHeight = sectionHeight;
            captionRow.MinHeight = captionHeight;

            StyleReportTableHeaderRow(sectionRow);
            StyleReportTableHeaderRow(captionRow);
        }

        /// <summary>
        /// Applies bold black centered text, the header inner margins and a gray background to
        /// every cell of one header row.
        /// </summary>
        private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
        {
            foreach (var cell in headerRow.Cells)
            {
                var stringCell = cell as PdfFlowTableStringCell;

                stringCell.Color = new PdfBrush(PdfRgbColor.Black);
                stringCell.Font = boldFont;
                stringCell.Multiline = true;
                stringCell.ForceLongWordsWrap = false;
                cell.HorizontalAlign = PdfGraphicAlign.Center;
                cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }

            headerRow.Background = new PdfBrush(new PdfRgbColor(229, 229, 229));
        }

        /// <summary>
        /// Caption height is the tallest caption of any column on any slice, wrapped to its column
        /// width minus the horizontal header margins. Section height is the tallest section name
        /// wrapped to the summed width of its columns within one slice. Both then add the vertical
        /// margins and three border widths.
        /// </summary>
        private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            double captionHeight;
            double sectionHeight;

            var topMargin = reportOptions.HeaderInnerMargin.Top.DtpPoints;
            var bottomMargin = reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
            var verticalMargin = topMargin + bottomMargin;

            var leftMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints;
            var rightMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints;
            var horizontalMargin = leftMargin + rightMargin;

            // Three border widths are added to each header row height.
            var borderWidth = reportOptions.BorderWidth.DtpPoints * 3;

            // CAPTION HEIGHT
            captionHeight = 0;
            var columns = columnsOnPageMap.SelectMany(c => c.Value);

            foreach (var column in columns)
            {
                var availableWidth = column.Width - horizontalMargin;
                var h = PdfTextEngine.GetStringHeight(column.Configuration.Caption, boldFont, availableWidth);

                if (captionHeight < h)
                {
                    captionHeight = h;
                }
            }

            captionHeight += verticalMargin + borderWidth;

            sectionHeight = 0;

            foreach (var columnsOnPage in columnsOnPageMap)
            {
                var sections = new Dictionary<string, double>();

                foreach (var column in columnsOnPage.Value)
                {
                    var section = column.Configuration.Section;

                    if (string.IsNullOrWhiteSpace(section))
                    {
                        continue;
                    }

                    // Widths of columns sharing a section name are summed per slice, even when
                    // they are not adjacent.
                    if (sections.ContainsKey(section))
                    {
                        sections[section] += column.Width;
                    }
                    else
                    {
                        sections.Add(section, column.Width);
                    }
                }

                foreach (var section in sections)
                {
                    var availableWidth = section.Value - horizontalMargin;
                    var height = PdfTextEngine.GetStringHeight(section.Key, boldFont, availableWidth);

                    if (sectionHeight < height)
                    {
                        sectionHeight = height;
                    }
                }
            }

            sectionHeight += verticalMargin + borderWidth;

            return (captionHeight, sectionHeight);
        }

        /// <summary>
        /// Assigns columns to slices greedily, in order. Each width is the largest of the longest
        /// caption word, every formatted cell, the formatted running total (logo cells count as 4 ×
        /// MinRowHeight), plus the larger of the cell and header horizontal margins. Example:
        /// available 500 and widths 200, 250, 100 give slice 0 = [200, 250] and slice 1 = [100].
        /// </summary>
        private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
        {
            var columnsOnPage = new List<RenderColumn>();
            var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();

            var page = 0;
            double columnsWidthSum = 0;
            var availableWidth = GetAvailableWidth();

            for (var i = 0; i < allColumns.Length; i++)
            {
                var column = allColumns[i];
                var columnFieldName = column.FieldName.ToUpperInvariant();

                var width = GetCaptionMaxWidth(column);
                // The running total for a totals column starts from its prior total, so the final
                // figure is the largest "Total to date" the column can show.
                var totalsWidth = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0d;

                foreach (var row in allRows)
                {
                    var values = row.Values.ToArray();
                    var formattedCellValue = GetFormattedCellContent(values[i], column);

                    double rowCellWidth;

                    if (reportOptions.DisplayCompanyLogo && columnFieldName == airlineFieldName && IsAirlineCompanyLogoAvailable(formattedCellValue))
                    {
                        rowCellWidth = (reportOptions.MinRowHeight.DtpPoints) * 4;
                    }
                    else
                    {
                        rowCellWidth = PdfTextEngine.MeasureString(formattedCellValue, regularFont).Width;
                    }

                    if (width < rowCellWidth)
                    {
                        width = rowCellWidth;
                    }

                    if (column.HasTotals)
                    {
                        totalsWidth += Convert.ToDouble(values[i]);
                    }
                }

                if (totalsWidth != 0)
                {
                    var totalsFormattedString = GetFormattedCellContent(totalsWidth, column);
                    var totalsCellWidth = PdfTextEngine.MeasureString(totalsFormattedString, regularFont).Width;

                    if (width < totalsCellWidth)
                    {
                        width = totalsCellWidth;
                    }
                }

                var widthMarginRight = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
                var widthMarginLeft = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
                width += Math.Max(widthMarginRight, widthMarginLeft);

                if (columnFieldName == remarksFieldName)
                {
                    // The remarks column is fixed at 300 points whatever its content.
                    width = 300;
                }

                columnsWidthSum += width;

                // A column goes onto the current slice only while the running sum stays strictly
                // below the available width. Otherwise it opens the next slice with the sum reset
                // to its own width.
                if (columnsWidthSum < availableWidth)
                {
                    columnsOnPage.Add(new RenderColumn { Width = width, Configuration = column });
                }
                else
                {
                    columnsOnPageMap[page] = columnsOnPage;
                    columnsOnPage = new List<RenderColumn> { new RenderColumn { Width = width, Configuration = column } };
                    columnsWidthSum = width;
                    page += 1;
                }
            }

            columnsOnPageMap[page] = columnsOnPage.ToArray();

            return columnsOnPageMap;
        }

        private double GetCaptionMaxWidth(FieldConfiguration column)
        {
            // Measures the longest space-separated word of the caption in bold; on equal length
            // the later word wins. Example: "Total Flight Time" gives "Flight".
            return PdfTextEngine.MeasureString(column.Caption.Split(' ').Aggregate(string.Empty, (max, current) => max.Length > current.Length ? max : current), boldFont).Width;
        }

        /// <summary>
        /// Splits rows into pages by measured height, and adds the Page Total, Totals Brought
        /// Forward and Total to date rows to each page's list.
        /// </summary>
        private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
        {
            var rowsOnPage = new List<RenderRow>();
            var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();

            var page = 0;

            // Add headers to measure 
            var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

            var table = CreateReportTable(allColumns.Count());
            // The header is measured once over all columns; its height is taken out of the space
            // left for data rows.
            AddReportTableHeader(table, columns);

            var availableHeight = GetAvailableHeight();
            var headersHeight = table.GetContentHeight(int.MaxValue);

            availableHeight -= headersHeight;

            // Add pager headers to measure available height
            table = CreateReportTable(allColumns.Count());
            // A row of short numeric strings gives the height of one totals row, and three of them
            // are reserved on every page.
            table.Rows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select((x) => { return x.ToString(); }).ToArray());

            var pagerHeight = table.GetContentHeight(int.MaxValue);

            availableHeight -= pagerHeight * 3;

            // Add valid table header configuration
            table = CreateReportTable(allColumns.Count());
            SetColumnsWidth(table, columns);

            var currentContentHeight = table.GetContentHeight(int.MaxValue, true);

            DateTime? lastFlightDate = null;
            var flightDateColumnIndex = GetColumnIndex(columns, "FLIGHTDATE");

            for (var i = 0; i < allRows.Length; i++)
            {
                var row = allRows[i];

                // Each row is added to a running measuring table, and its height is the growth in
                // content height, capped at the available height.
                AddRowWithCells(table, row, columns);
                var newContentHeight = table.GetContentHeight(int.MaxValue, true);
                var contentHeight = Math.Min(newContentHeight - currentContentHeight, availableHeight);
                currentContentHeight = newContentHeight;

                // The row that makes the content reach the available height, or that would exceed
                // RowsPerPage, starts the next page.
                var newPage = newContentHeight >= availableHeight || rowsOnPage.Count >= reportOptions.RowsPerPage;

                // New page per Month/Year check
                if (flightDateColumnIndex >= 0 && lastFlightDate != null)
                {
                    var currentFlightDate = row.Values[flightDateColumnIndex].Convert<DateTime>();

                    switch (reportOptions.StartNewPage)
                    {
                        case StartNewPage.EveryMonth:

                            if (currentFlightDate.Year != lastFlightDate.Value.Year || currentFlightDate.Month != lastFlightDate.Value.Month)
                            {
                                newPage = true;
                            }

                            break;
                        case StartNewPage.EveryYear:

                            if (currentFlightDate.Year != lastFlightDate.Value.Year)
                            {
                                newPage = true;
                            }

                            break;
                        default:
                            break;
                    }
                }

                var renderRow = new RenderRow
                {
                    Height = contentHeight,
                    Type = RowType.Data,
                    DutyPeriodId = row.DutyPeriodId,
                    FlightId = row.FlightId,
                    Values = row.Values
                };

                if (!newPage)
                {
                    rowsOnPage.Add(renderRow);
                }
                else
                {
                    rowsOnPageMap[page] = rowsOnPage;
                    rowsOnPage = new List<RenderRow> { renderRow };
                    page += 1;

                    // A new measuring table starts with the moved row, so the next page's height
                    // counts that row.
                    table = CreateReportTable(allColumns.Count());
                    SetColumnsWidth(table, columns);
                    AddRowWithCells(table, row, columns);
                    currentContentHeight = table.GetContentHeight(int.MaxValue, true);
                }

                // Set new FlightDate 
                if (flightDateColumnIndex >= 0)
                {
                    lastFlightDate = row.Values[flightDateColumnIndex].Convert<DateTime?>();
                }
            }

            rowsOnPageMap[page] = rowsOnPage;

            // prior holds the brought-forward values, total holds this page's sums, and lastPage
            // accumulates from PriorTotals across pages. Example: prior 10 and page sums 5 then 3
            // give 10, 5, 15, then 15, 3, 18.
            var prior = reportData.PriorTotals.ToArray();
            var total = new object[allColumns.Count()];
            var lastPage = reportData.PriorTotals.ToArray();

            foreach (var rows in rowsOnPageMap)
            {
                total = new object[allColumns.Count()];

                foreach (var row in rows.Value)
                {
                    for (var i = 0; i < row.Values.Count(); i++)
                    {
                        var field = allColumns.ElementAt(i);
                        var value = row.Values.ElementAt(i);

                        // Only numeric field types are totalled through CalculateTotal, and flight
                        // numbers are excluded. Other fields stay null in the totals rows.
                        switch (field.FieldType)
                        {
                            case "POSINTEGER":

                                if (field.FieldName != "FLIGHTNUMBER")
                                {
                                    total[i] = CalculateTotal(total[i], Convert.ToDouble(value));
                                    lastPage[i] = CalculateTotal(lastPage[i], Convert.ToInt32(value));
                                }

                                break;
                            case "FLIGHTTIME":
                            case "MONEY":

                                total[i] = CalculateTotal(total[i], Convert.ToDouble(value));
                                lastPage[i] = CalculateTotal(lastPage[i], Convert.ToDouble(value));

                                break;
                            case "DISTANCE":

                                if (field.FieldName == "FLIGHTDISTANCE")
                                {
                                    total[i] = CalculateTotal(total[i], Convert.ToDouble(value));
                                    lastPage[i] = CalculateTotal(lastPage[i], Convert.ToDouble(value));
                                }
                                else
                                {
                                    total[i] = CalculateTotal(total[i], Convert.ToInt32(value));
                                    lastPage[i] = CalculateTotal(lastPage[i], Convert.ToInt32(value));
                                }

                                break;
                            default:
                                // This continue moves to the next value in the for loop, not past
                                // the switch.
                                continue;
                        }
                    }
                }

                // The totals rows are appended to the same lists stored in rowsOnPageMap, so the
                // returned map includes them.
                rows.Value.Add(new RenderRow { Height = pagerHeight, Type = RowType.TotalsThisPage, Values = total.ToArray() });
                rows.Value.Add(new RenderRow { Height = pagerHeight, Type = RowType.TotalsPriorThisPage, Values = prior.ToArray() });
                rows.Value.Add(new RenderRow { Height = pagerHeight, Type = RowType.TotalsIncludingThisPage, Values = lastPage.ToArray() });

                // The next page brings forward this page's running total.
                prior = lastPage.ToArray();
            }

            return rowsOnPageMap;
        }

        /// <summary>
        /// Adds one row to a measuring table with the same signature composite cells that rendering
        /// uses, so measured heights match the output.
        /// </summary>
        private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
        {
            var formattedCells = GetFormattedCells(row.Values, columns);
            var tableRow = table.Rows.AddRowWithCells(formattedCells);

            for (var k = 0; k < tableRow.Cells.Count; k++)
            {
                var stringCell = tableRow.Cells[k] as PdfFlowTableStringCell;

                if (columns[k].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && reportOptions.DisplayFlightSignature)
                {
                    if (!reportData.SignaturesContainer.ContainsKey(row.FlightId))
                    {
                        continue;
                    }

                    var signatureFilePath = reportData.SignaturesContainer[row.FlightId];

                    var compositeCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signatureFilePath, stringCell.Content);
                    tableRow.Cells[k] = compositeCell;
                }
            }
        }

        /// <summary>
        /// Pairs values with columns by position, and the number of values drives the loop. The
        /// columns must therefore be in allColumns order and at least as many as the values.
        /// </summary>
        private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
        {
            var formattedCells = new List<string>();

            for (var j = 0; j < rowValues.Count(); j++)
            {
                var value = rowValues.ElementAt(j);
                var field = columns.ElementAt(j).Configuration;
                var cell = GetFormattedCellContent(value, field);
                formattedCells.Add(cell);
            }

            return formattedCells.ToArray();
        }

        /// <summary>
        /// Compares field names case-insensitively through upper-casing. The callers treat a result
        /// of -1 as no matching column.
        /// </summary>
        private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
        {
            fieldName = fieldName.ToUpperInvariant();
            var column = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);

            return columns.ToList().IndexOf(column);
        }

        /// <summary>
        /// A null value yields an empty string. Category fields are always formatted as flight
        /// time; otherwise the field type picks a helper, BOOL gives a check mark or empty, and
        /// unknown types use Convert.ToString.
        /// </summary>
        private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
        {
            var formattedCell = string.Empty;

            if (value == null)
            {
                return formattedCell;
            }

            if (fieldConfiguration.IsCategoryField)
            {
                formattedCell = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
            }
            else
            {
                switch (fieldConfiguration.FieldType)
                {
                    case "DATE":
                        var dateValue = value.Convert<DateTime?>();
                        formattedCell = DateHelper.FormatDateForDisplay(dateValue, reportOptions.DateFormat);
                        break;
                    case "POSINTEGER":

                        if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
                        {
                            formattedCell = Convert.ToString(value);
                        }
                        else
                        {
                            formattedCell = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
                        }

                        break;
                    case "FLIGHTTIME":
                        formattedCell = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
                        break;
                    case "MONEY":
                        formattedCell = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
                        break;
                    case "DISTANCE":

                        if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
                        {
                            formattedCell = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
                        }
                        else
                        {
                            formattedCell = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
                        }

                        break;
                    case "BOOL":
                        formattedCell = Convert.ToBoolean(value) ? "✓" : string.Empty;
                        break;
                    default:
                        formattedCell = Convert.ToString(value);
                        break;
                }
            }

            return formattedCell;
        }

        /// <summary>
        /// True for any of the three totals row types appended by CalculateRowsOnPage.
        /// </summary>
        private bool IsTotalsRow(RowType type)
        {
            return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;
        }

        /// <summary>
        /// Checks only that a non-blank logo path exists for the upper-cased name; whether the
        /// image loads is checked at render time.
        /// </summary>
        private bool IsAirlineCompanyLogoAvailable(string airlineCompanyName)
        {
            airlineCompanyName = airlineCompanyName.ToUpperInvariant();

            if (!reportData.AirlineCompanyLogosContainer.ContainsKey(airlineCompanyName))
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(reportData.AirlineCompanyLogosContainer[airlineCompanyName]);
        }

        #endregion
    }
}
