/*
 * Lays out a logbook as a PDF flow document in which each printed page holds a table of flights
 * with section and caption headers and carried-forward totals. GeneratePages first splits the
 * columns into groups that fit the page width. It then derives header row heights shared by every
 * page, and splits the rows into groups that fit the page height, appending two totals rows to
 * each group. Each row group is rendered once per column group by GenerateSinglePage, which slices
 * each row's values down to that group's columns. The header-height fields must be set before rows
 * are split, because row splitting measures a header built from them.
 */
using ReportEngine.Thirdparty;
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.Core;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;
using Xfinium.Pdf.FlowDocument;
using ReportEngine.Helpers;

namespace ReportEngine;

/// <summary>
/// Report whose pages are produced by GeneratePages and completed by the base flow document; the
/// signature panel is drawn from the PageCompleted handler rather than as flowed content.
/// </summary>
public class FranceULMReport : FlowReport
{
    private readonly FranceULMReportOptions reportOptions;
    private readonly FranceULMReportData reportData;

    /// <summary>
    /// Column index i lines up with index i of every row's Values and of reportData.PriorTotals;
    /// the layout and totals code relies on that alignment throughout.
    /// </summary>
    private readonly FieldConfiguration[] allColumns;
    private readonly LogbookRowConfiguration[] allRows;

    /// <summary>
    /// Recomputed for each page in GenerateSinglePage from the contact text height and the logo
    /// height.
    /// </summary>
    private double pageHeaderHeight;
    /// <summary>
    /// Minimum heights of the caption and section header rows, set once in GeneratePages and
    /// applied to every page so header rows keep the same height across column groups.
    /// </summary>
    private double captionHeight;
    private double sectionHeight;
    /// <summary>
    /// Background for the right-aligned totals caption cells, in both the header's forward-totals
    /// row and the body totals row.
    /// </summary>
    private PdfBrush grayBrush;
    /// <summary>
    /// Matched against FieldName, in most checks after ToUpperInvariant, to choose left alignment,
    /// the fixed 250-point width and the signature cell.
    /// </summary>
    private readonly string remarksFieldName = "ETCTEXT";
    /// <summary>
    /// Matched to give this column left-aligned cells, a width capped at 100 points and the
    /// three-line departure/arrival format.
    /// </summary>
    private readonly string departureArrivalFieldName = "DEPARTUREARRIVALAIRPORT";

    public FranceULMReport(FranceULMReportOptions reportOptions, FranceULMReportData reportData) : base(reportOptions, reportData)
    {
        this.reportOptions = reportOptions;
        this.reportData = reportData;

        // ToArray snapshots the sequences so later indexed access by column and row position does
        // not re-enumerate the sources.
        this.allColumns = reportData.Columns.ToArray();
        this.allRows = reportData.Rows.ToArray();

        this.grayBrush = new PdfBrush(new PdfRgbColor(215, 215, 215));
        // Subscribed once per report instance, so the handler runs for every page the flow
        // document completes.
        Document.PageCompleted += Document_PageCompleted;
    }

    /// <summary>
    /// Draws the pilot's signature panel on the finished page when the option is on;
    /// GetAvailableHeight reserves that panel's height so table content leaves room for it.
    /// </summary>
    private void Document_PageCompleted(object? sender, PdfFlowPageEventArgs e)
    {
        if (reportOptions.PilotsSignature)
        {
            DrawPilotsSignature(e.Page);
        }
    }

    /// <summary>
    /// Returns the largest area where additional content can be drawn on the page
    /// </summary>
    protected override double GetAvailableHeight()
    {
        // Subtracts one bold text line plus the header inner top and bottom margins, measured with
        // the first column's caption. First() throws InvalidOperationException when there are no
        // columns, so at least one column is required.
        double availableHeight = base.GetAvailableHeight();

        Margin margin = reportOptions.HeaderInnerMargin;
        double reportHeaderHeight = PdfTextEngine.MeasureString(allColumns.First().Caption, boldFont).Height
            + margin.Top.DtpPoints
            + margin.Bottom.DtpPoints;

        availableHeight -= reportHeaderHeight;

        if (reportOptions.PilotsSignature)
        {
            availableHeight -= GetSignaturePanelHeight();
        }

        return availableHeight;
    }

    internal override IEnumerable<FlowPage> GeneratePages()
    {
        // Column split must come first: header heights are measured against the per-page column
        // widths, and row splitting uses both.
        Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = CalculateColumnsOnPage();
        ValueTuple<double, double> headerHeights = CalculateMinHeaderRowHeight(columnsOnPageMap);
        // These fields must be assigned before CalculateRowsOnPage, which builds and measures a
        // header through AddReportTableHeader.
        captionHeight = headerHeights.Item1;
        sectionHeight = headerHeights.Item2;
        Dictionary<int, List<RenderRow>> rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

        List<FlowPage> pages = new();
        bool isOddPage = false;
        // Outer loop over row groups, inner loop over column groups, so all column slices of one
        // row group come out before the next row group starts.
        foreach (KeyValuePair<int, List<RenderRow>> rowsOnPageKvp in rowsOnPageMap)
        {
            // Despite the names, these count column values: skipRows is how many leading values
            // belong to earlier column groups, and takeRows is how many belong to this one.
            int skipRows = 0;
            int takeRows = 0;

            List<FlowPage> sectionPages = new();
            foreach (KeyValuePair<int, IEnumerable<RenderColumn>> columnsOnPageKvp in columnsOnPageMap)
            {
                LogbookViewPageDescriptor pageDescriptor = new()
                {
                    PageNumber = rowsOnPageKvp.Key
                };

                // Example: column groups of 5 and 4 columns give Values.Skip(0).Take(5) on the
                // first page and Skip(5).Take(4) on the second.
                takeRows = columnsOnPageKvp.Value.Count();
                pageDescriptor.Columns = columnsOnPageKvp.Value.ToArray();
                // The Select is deferred and reads skipRows and takeRows when enumerated;
                // GenerateSinglePage materializes it before skipRows advances, which keeps each
                // page's slice correct.
                pageDescriptor.Rows = rowsOnPageKvp.Value
                    .Select(r => new RenderRow()
                    {
                        Height = r.Height,
                        Type = r.Type,
                        FlightId = r.FlightId,
                        Values = r.Values.Skip(skipRows).Take(takeRows),
                        Data = r.Data,
                    });
                pageDescriptor.PageIndex = columnsOnPageKvp.Key;
                // Toggles across every generated page, not per row group, so page margins
                // alternate over the whole document.
                pageDescriptor.IsOddPage = isOddPage;

                FlowPage page = GenerateSinglePage(pageDescriptor);
                sectionPages.Add(page);

                skipRows += takeRows;

                isOddPage = !isOddPage;
            }

            pages.AddRange(sectionPages);
        }

        return pages;
    }

    private PdfFlowTableContent CreateReportTable(int columnsCount)
    {
        // Base table used both for measuring and for rendering, so measured heights match rendered
        // ones: black border at the configured width and a minimum row height.
        PdfFlowTableContent result = new(columnsCount)
        {
            Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
            MinRowHeight = reportOptions.MinRowHeight.DtpPoints
        };

        // The default cell is assumed to be a string cell; its settings are inherited by every
        // cell added through AddRowWithCells.
        var defaultCell = result.DefaultCell as PdfFlowTableStringCell;
        defaultCell!.Font = regularFont;
        defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();

        defaultCell.Multiline = true;
        // Words are not broken mid-word, which is why column widths are sized to at least the
        // widest formatted value and the longest caption word.
        defaultCell.ForceLongWordsWrap = false;

        return result;
    }

    private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
    {
        FlowPage page = new()
        {
            PageDescriptor = pageDescriptor,
        };

        (string text, double height) contactDescriptor = reportOptions.Contact switch
        {
            Contact.Name => (reportData.ContactName, PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height),
            Contact.FromSetup => (reportData.ContactInfo, reportData.ContactInfo.MeasureMultiline(regularFont).Height),
            _ => (string.Empty, 0)
        };
        // Contact height depends on the option: Name measures a single line, FromSetup measures
        // multiline text, and any other value gives no contact block and a height of 0.
        pageHeaderHeight = contactDescriptor.height;

        if (IsLogoAvailable())
        {
            // With a logo, the header is as tall as the taller of logo and contact text, plus the
            // bottom gap.
            pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
        }

        // A zero height means no contact and no logo, so the page gets no header at all.
        if (pageHeaderHeight != 0)
        {
            var documentHeader = new PdfFlowDocumentHeader();

            // Only the first column group of each row group shows the logo and contact;
            // continuation pages reserve the same space below.
            if (pageDescriptor.PageIndex == 0)
            {
                // The document header's top margin is taken from the odd/even page margin so the
                // header follows the alternating layout.
                Margin pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                documentHeader.TopMargin = pageMargin.Top.DtpPoints;

                var logo = GetLogoImage();
                // Without a logo, the contact text is placed alone, with headerBottomMargin below
                // it.
                if (logo == null)
                {
                    var formattedContactInfo = new PdfFormattedContent(contactDescriptor.text);
                    //HACK to specify the correct font as it is not set properly in the library
                    (formattedContactInfo.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock)!.Font = regularFont;

                    var contactInfoContent = new PdfFlowTextContent(formattedContactInfo)
                    {
                        OuterMargins = new PdfFlowContentMargins(0d, 0d, 0d, headerBottomMargin)
                    };

                    documentHeader.Content.Add(contactInfoContent);
                }
                else
                {
                    // With a logo, a two-column table puts the logo at logoHeight on the left and
                    // the right-aligned multiline contact text on the right.
                    PdfFlowTableContent headerTable = new(2);
                    headerTable.OuterMargins = new PdfFlowContentMargins(0d, 0d, 0d, headerBottomMargin);

                    var headerRow = headerTable.Rows.AddRowWithCells(logo, contactDescriptor.text);
                    var logoCell = (PdfFlowTableImageCell)headerRow.Cells[0];
                    logoCell.ImageHeight = logoHeight;

                    var contactInfoCell = (PdfFlowTableStringCell)headerRow.Cells[1];
                    contactInfoCell.Multiline = true;
                    contactInfoCell.Font = regularFont;
                    contactInfoCell.HorizontalAlign = PdfGraphicAlign.Right;

                    documentHeader.Content.Add(headerTable);
                }
            }
            else
            {
                Margin pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
                // Empty header whose top margin adds pageHeaderHeight, so the table starts at the
                // same height as on the page that shows the contact block.
                documentHeader.TopMargin = pageMargin.Top.DtpPoints + pageHeaderHeight;
            }

            page.Header = documentHeader;
        }

        // Materializing here runs the deferred slice from GeneratePages while skipRows still holds
        // this page's offset.
        RenderColumn[] renderColumns = pageDescriptor.Columns.ToArray();
        RenderRow[] renderRows = pageDescriptor.Rows.ToArray();

        PdfFlowTableContent table = CreateReportTable(renderColumns.Count());

        // The prior-totals row is pulled out of the body and shown in the third header row
        // instead. Every row group built by CalculateRowsOnPage carries one, which .Values depends
        // on.
        IEnumerable<object> forwardTotalsFormattedValues = renderRows
            .Where(r => r.Type == RowType.TotalsPriorThisPage)
            .FirstOrDefault()
            .Values;

        string[] formattedForwardTotals = GetFormattedCells(forwardTotalsFormattedValues, renderColumns);

        AddReportTableHeader(table, renderColumns, formattedForwardTotals, pageDescriptor.PageIndex);

        // Applies the computed point widths as absolute widths and aligns columns: the remarks
        // column left, all others centered, and all vertically centered.
        for (int i = 0; i < table.Columns.Count; i++)
        {
            var pdfColumn = table.Columns[i];
            var bmiColumn = renderColumns.ElementAt(i);
            pdfColumn.VerticalAlign = PdfGraphicAlign.Center;
            if (bmiColumn.Configuration.FieldName == remarksFieldName)
            {
                pdfColumn.HorizontalAlign = PdfGraphicAlign.Left;
            }
            else
            {
                pdfColumn.HorizontalAlign = PdfGraphicAlign.Center;
            }

            pdfColumn.Width = bmiColumn.Width;
            pdfColumn.WidthIsRelativeToTable = false;

        }

        for (int i = 0; i < renderRows.Length; i++)
        {
            RenderRow bmiRow = renderRows[i];

            if (bmiRow.Type == RowType.TotalsPriorThisPage)
            {
                // Already rendered in the header's forward-totals row.
                continue;
            }

            string[] formattedValues = GetFormattedCells(bmiRow.Values, renderColumns);

            int sumColumnsCount = 0;
            // On the first column group, the leading columns without totals are merged into one
            // caption cell. Example: 4 such columns gives Skip(3), so the first cell becomes the
            // caption spanning 4 columns and cell j reads from column j+3. With none, Skip(-1)
            // skips nothing.
            if (IsTotalsRow(bmiRow.Type) && pageDescriptor.PageIndex == 0)
            {
                sumColumnsCount = renderColumns.TakeWhile(c => !c.Configuration.HasTotals).Count();
                formattedValues = formattedValues.Skip(sumColumnsCount - 1).ToArray();
            }

            var pdfRow = table.Rows.AddRowWithCells(formattedValues);
            // The height measured in CalculateRowsOnPage is the minimum, so rows keep matching
            // heights across column groups.
            pdfRow.MinHeight = bmiRow.Height;

            for (int j = 0; j < pdfRow.Cells.Count; j++)
            {
                var cell = pdfRow.Cells[j];
                var stringCell = cell as PdfFlowTableStringCell;

                string caption = renderColumns[j].Configuration.FieldName.ToUpperInvariant();
                if (caption == departureArrivalFieldName)
                {
                    cell.HorizontalAlign = PdfGraphicAlign.Left;
                }

                // Replaces the remarks cell with a composite of the flight's stored signature and
                // the existing text when flight signatures are shown and one exists for this
                // flight.
                if (caption == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(bmiRow.FlightId))
                {
                    string signature = reportData.SignaturesContainer[bmiRow.FlightId];
                    var compositeCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signature, stringCell.Content);
                    pdfRow.Cells[j] = compositeCell;
                }

                if (IsTotalsRow(bmiRow.Type))
                {
                    // Maps the visible cell back to its column, undoing the offset introduced by
                    // the merged caption cell.
                    int sourceCellIndex = sumColumnsCount == 0 ? j : j + sumColumnsCount - 1;
                    var bmiCell = renderColumns[sourceCellIndex];

                    cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));
                    // Only the first cell of the first column group, over a column without totals,
                    // becomes the bold, gray, right-aligned totals caption.
                    if (pageDescriptor.PageIndex == 0 && j == 0 && !bmiCell.Configuration.HasTotals)
                    {
                        cell.ColSpan = (uint)sumColumnsCount;
                        stringCell!.Content = GetTotalsCaption(bmiRow.Type);
                        stringCell.HorizontalAlign = PdfGraphicAlign.Right;
                        stringCell.Font = boldFont;
                        stringCell.Background = grayBrush;
                    }

                }
            }
        }

        page.Content.Add(table);

        return page;
    }

    /// <summary>
    /// Builds three header rows. pageIndex 0 adds a forward-totals caption spanning the leading
    /// columns without totals; the default of -1 (used when measuring) adds no caption and gives
    /// every column a totals cell.
    /// </summary>
    private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns, IEnumerable<string> formattedForwardTotals = null, int pageIndex = -1)
    {
        if (formattedForwardTotals == null)
        {
            // With no totals supplied, every column gets an empty string so ElementAt(i) below
            // always finds a value.
            formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty); ;
        }
        //add 3 rows to the report's header, first one for grouping columns into 'sections', the second one for actual column names and the third one for forward totals
        var headerRow = table.HeaderRows.Add();
        var captionRow = table.HeaderRows.Add();
        var totalsRow = table.HeaderRows.Add();

        int priorColumnsSum = -1;
        if (pageIndex == 0)
        {
            // Counts leading columns until the first column with totals; this matches the span
            // used for the body totals caption in GenerateSinglePage.
            priorColumnsSum = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
            if (priorColumnsSum > 0)
            {
                var forwardHeaderCell = new PdfFlowTableStringCell
                {
                    Font = boldFont
                };
                forwardHeaderCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));
                forwardHeaderCell.Content = GetTotalsCaption(RowType.TotalsPriorThisPage);
                forwardHeaderCell.HorizontalAlign = PdfGraphicAlign.Right;
                forwardHeaderCell.ColSpan = (uint)priorColumnsSum;
                forwardHeaderCell.InnerMargins = new PdfFlowContentMargins(0, 4, 0, 0);
                forwardHeaderCell.Background = grayBrush;

                totalsRow.Cells.Add(forwardHeaderCell);
            }
        }

        // Tracks the section cell of the immediately preceding column so adjacent columns in the
        // same section share one widened cell.
        PdfFlowTableStringCell lastSectionHeader = null;
        for (int i = 0; i < columns.Count(); i++)
        {
            RenderColumn column = columns.ElementAt(i);
            var totalsCell = new PdfFlowTableStringCell
            {
                Font = regularFont
            };

            totalsCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));
            totalsCell.HorizontalAlign = PdfGraphicAlign.Center;

            if (string.IsNullOrWhiteSpace(column.Configuration.Section))
            {
                // A column without a section shows its caption across the section and caption rows
                // via RowSpan 2; resetting lastSectionHeader makes a later column of the same
                // section start a new cell.
                headerRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption) { RowSpan = 2, Font = boldFont });
                lastSectionHeader = null;
            }
            else
            {
                if (lastSectionHeader != null)
                {
                    if (lastSectionHeader.Content == column.Configuration.Section)
                    {
                        // Same section as the previous column: the existing cell widens by one
                        // column and no caption-row cell is added to headerRow.
                        lastSectionHeader.ColSpan += 1;
                    }
                    else
                    {
                        lastSectionHeader = new PdfFlowTableStringCell(column.Configuration.Section) { Font = boldFont };
                        headerRow.Cells.Add(lastSectionHeader);
                    }
                }
                else
                {
                    lastSectionHeader = new PdfFlowTableStringCell(column.Configuration.Section) { Font = boldFont };
                    headerRow.Cells.Add(lastSectionHeader);
                }

                captionRow.Cells.Add(new PdfFlowTableStringCell(column.Configuration.Caption) { Font = regularFont });
            }

            // Columns already covered by the spanning caption cell get no totals cell; with -1 or
            // 0 every column gets one. Only columns with totals show a value; the rest stay empty
            // but bordered.
            if (i >= priorColumnsSum)
            {
                if (column.Configuration.HasTotals)
                {
                    totalsCell.Content = formattedForwardTotals.ElementAt(i);
                }
                totalsRow.Cells.Add(totalsCell);
            }
        }
        totalsRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;

        //set up minimum header row heights
        headerRow.MinHeight = sectionHeight;
        captionRow.MinHeight = captionHeight;

        // Only the section and caption rows get header styling; the totals row keeps its per-cell
        // settings.
        StyleReportTableHeaderRow(headerRow);
        StyleReportTableHeaderRow(captionRow);
    }

    /// <summary>
    /// Casts each cell with the null-forgiving operator, so every cell in the row is assumed to be
    /// a string cell, which the cells built in AddReportTableHeader are.
    /// </summary>
    private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
    {
        foreach (var cell in headerRow.Cells)
        {
            var stringCell = cell as PdfFlowTableStringCell;
            stringCell!.Color = new PdfBrush(PdfRgbColor.Black);
            stringCell.Multiline = true;
            stringCell.ForceLongWordsWrap = false;
            cell.HorizontalAlign = PdfGraphicAlign.Center;
            cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
        }
    }

    /// <summary>
    /// Calculates header row heigth for column captions and section names depending on corresponding maximum cell widths 
    /// </summary>
    /// <returns>two heights for the header rows</returns>
    private ValueTuple<double, double> CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
    {
        double captionBoxVerticalMargins = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
        double captionBoxHorizontalMargins = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;
        // Three border widths are added to both row heights.
        double again = reportOptions.BorderWidth.DtpPoints * 3; //this is used to avoid vertical tearing of header borders

        double captionRowHeight = 0;
        // Caption height is the tallest wrapped bold caption over all columns on all pages, each
        // wrapped within its column width minus the header's horizontal margins.
        foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
        {
            double captionMaxWidth = column.Width - captionBoxHorizontalMargins;
            double captionHeight = PdfTextEngine.GetStringHeight(column.Configuration.Caption, boldFont, captionMaxWidth);
            if (captionRowHeight < captionHeight)
            {
                captionRowHeight = captionHeight;
            }
        }
        captionRowHeight += captionBoxVerticalMargins + again;

        double sectionRowHeight = 0;
        // Section widths are summed per page, since a section split across column groups is
        // narrower on each page; the tallest wrapped section name across all pages wins.
        foreach (var columnsOnPage in columnsOnPageMap)
        {
            Dictionary<string, double> sections = new();
            foreach (var column in columnsOnPage.Value)
            {
                string section = column.Configuration.Section;
                if (!string.IsNullOrWhiteSpace(section))
                {
                    if (sections.ContainsKey(section))
                    {
                        sections[section] += column.Width;
                    }
                    else
                    {
                        sections.Add(section, column.Width);
                    }
                }
            }

            foreach (var section in sections)
            {
                double sectionMaxWidth = section.Value - captionBoxHorizontalMargins;
                double sectionHeight = PdfTextEngine.GetStringHeight(section.Key, boldFont, sectionMaxWidth);
                if (sectionRowHeight < sectionHeight)
                {
                    sectionRowHeight = sectionHeight;
                }
            }
        }
        // With no sections at all, the row height is just the margins plus the border allowance.
        sectionRowHeight += captionBoxVerticalMargins + again;

        return (captionRowHeight, sectionRowHeight);
    }

    /// <summary>
    /// Calculates a distribution of logbook view columns on pages (for the case when all columns does not fit the single page) 
    /// </summary>
    /// <returns>Distribution of Logbook view columns on pages</returns>
    private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
    {
        /* distribution of logbook view columns on pages (for the case when all columns does not fit the single page) 
         * is calculated in several steps.
         * 1) Calculate a maximum cell width of a column based on the widest value of cells in this column.
         * 2) Having the maximum cell widths count how many columns fit single page.
         * 3) Return page-wise distribution of logbook view columns */

        List<RenderColumn> onPageColumns = new();
        // Key is the zero-based column group; value is the columns with their computed point
        // widths, in original order.
        Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = new();

        double availableWidth = GetAvailableWidth();
        int pageIndex = 0;
        double totalWidth = 0;
        for (int i = 0; i < allColumns.Length; i++)
        {
            FieldConfiguration column = allColumns[i];
            string fieldName = column.FieldName.ToUpperInvariant();

            // Starting width is the longest caption word in bold, so captions only need to wrap
            // between words.
            double captionMaxWidth = GetCaptionMaxWidth(column);
            double totalsWidth = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0;
            foreach (LogbookRowConfiguration row in allRows)
            {
                var values = row.Values.ToArray();
                double stringWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(values[i], column), regularFont).Width;
                if (captionMaxWidth < stringWidth)
                {
                    captionMaxWidth = stringWidth;
                }

                if (column.HasTotals)
                {
                    totalsWidth += Convert.ToDouble(values[i]);
                }
            }

            // A zero sum is skipped, leaving the width to the caption and cell values.
            if (totalsWidth != 0)
            {
                double totalStringWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(totalsWidth, column), regularFont).Width;
                if (captionMaxWidth < totalStringWidth)
                {
                    captionMaxWidth = totalStringWidth;
                }
            }

            double captionHorizontalMargins = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
            double sectionHorizontalMargins = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
            // Adds the larger of the cell and header inner horizontal margins so both body and
            // header text fit.
            captionMaxWidth += Math.Max(captionHorizontalMargins, sectionHorizontalMargins);

            // The remarks column always gets 250 points regardless of content; departure/arrival
            // is capped at 100 points and its text wraps within that.
            if (fieldName == this.remarksFieldName)
            {
                captionMaxWidth = 250;
            }

            if (fieldName == departureArrivalFieldName)
            {
                captionMaxWidth = Math.Min(captionMaxWidth, 100);
            }

            totalWidth += captionMaxWidth;

            // Greedy packing. Example: available 500 and widths 200, 200, 150 give totals 200 and
            // 400, which fit, then 550, which does not, so page 0 holds two columns and page 1
            // starts with the 150-point column.
            if (totalWidth < availableWidth)
            {
                onPageColumns.Add(new()
                {
                    Width = captionMaxWidth,
                    Configuration = column
                });
            }
            else
            {
                columnsOnPageMap[pageIndex] = onPageColumns;
                onPageColumns = new() { new()
                {
                    Width = captionMaxWidth,
                    Configuration = column
                } };
                // The column that overflowed opens the next page, so the running width restarts
                // from its own width.
                totalWidth = captionMaxWidth;

                pageIndex++;
            }
        }

        // Closes the last group, which is never empty once at least one column exists.
        columnsOnPageMap[pageIndex] = onPageColumns.ToArray();

        return columnsOnPageMap;
    }

    private double GetCaptionMaxWidth(FieldConfiguration column)
    {
        // Aggregate keeps the longer word and, on equal length, the later one; Aggregate throws on
        // an empty sequence, but Split always returns at least one element.
        string longestWord = column.Caption.Split(' ').Aggregate((max, current) => max.Length > current.Length ? max : current);
        return PdfTextEngine.MeasureString(longestWord, boldFont).Width;
    }

    /// <summary>
    /// Divides all the rows in the current view on pages taking into account page height and rows height and places forward/balance totals at the end of page when needed
    /// </summary>
    private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
    {
        List<RenderRow> onPageRows = new();
        Dictionary<int, List<RenderRow>> rowsOnPageMap = new();

        int pageIndex = 0;

        // Row heights are measured with every column side by side at its computed width, so a
        // row's height is its tallest cell across all column groups and row breaks are identical
        // on every column slice.
        List<RenderColumn> columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

        var table = CreateReportTable(allColumns.Count());
        // Header is measured with the default pageIndex, so no forward-totals caption span is
        // added.
        AddReportTableHeader(table, columns);

        double availableHeight = GetAvailableHeight();

        double headerHeight = table.GetContentHeight(int.MaxValue);
        availableHeight -= headerHeight;

        table = CreateReportTable(allColumns.Count());

        // A row of short numeric strings ("0", "1", …) measures one single-line row, used as the
        // height of each totals row.
        table.Rows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray());
        double forwardRowHeight = table.GetContentHeight(int.MaxValue);
        // Both totals rows appended to each page are reserved up front.
        availableHeight -= forwardRowHeight * 2 /*include both previous and forward total rows*/;

        table = CreateReportTable(allColumns.Count());
        SetColumnsWidth(table, columns);

        // Baseline height of the empty table; each row's height is the increase after adding it.
        double totalHeight = table.GetContentHeight(int.MaxValue, true);

        for (int i = 0; i < allRows.Count(); i++)
        {
            LogbookRowConfiguration row = allRows[i];

            AddRowWithCells(table, row, columns);
            double newTotalHeight = table.GetContentHeight(int.MaxValue, true);
            // Capping at availableHeight keeps a row taller than a page from exceeding the page's
            // body height.
            double rowHeight = Math.Min(newTotalHeight - totalHeight, availableHeight);

            totalHeight = newTotalHeight;

            // Compares the cumulative table height, not the single row, with the space left after
            // header and totals.
            bool rowFits = newTotalHeight < availableHeight;

            var renderRow = new RenderRow()
            {
                Height = rowHeight,
                Type = RowType.Data,
                DutyPeriodId = row.DutyPeriodId,
                FlightId = row.FlightId,
                Values = row.Values,
            };
            if (rowFits)
            {
                onPageRows.Add(renderRow);
            }
            else
            {
                // The row that did not fit opens the next page, and a fresh measuring table starts
                // from that row so later rows are measured against the new page.
                rowsOnPageMap[pageIndex] = onPageRows;
                onPageRows = new()
                {
                    renderRow
                };

                pageIndex++;
                table = CreateReportTable(allColumns.Count());
                SetColumnsWidth(table, columns);

                AddRowWithCells(table, row, columns);
                totalHeight = table.GetContentHeight(int.MaxValue, true);
            }
        }

        rowsOnPageMap[pageIndex] = onPageRows;

        // Starts from the carried-in totals, so the first page's prior-totals row shows
        // PriorTotals.
        var previousOnPageTotals = reportData.PriorTotals.ToArray();
        var onPageFlightTotals = new object[allColumns.Count()];

        var balanceTotals = reportData.PriorTotals.ToArray();
        foreach (var pageRows in rowsOnPageMap)
        {
            // Page-only totals are reset for each page while balanceTotals keeps accumulating
            // across pages.
            onPageFlightTotals = new object[allColumns.Count()];
            foreach (var row in pageRows.Value)
            {
                for (int i = 0; i < row.Values.Count(); i++)
                {
                    var column = allColumns.ElementAt(i);
                    var value = row.Values.ElementAt(i);
                    // Only POSINTEGER, FLIGHTTIME, MONEY and DISTANCE are accumulated; any other
                    // type keeps the value copied from PriorTotals.
                    switch (column.FieldType)
                    {
                        case "POSINTEGER":
                            if (column.FieldName == "FLIGHTNUMBER")
                            {
                                // continue skips to the next column, so flight numbers are never
                                // totaled.
                                continue;
                            }

                            onPageFlightTotals[i] = CalculateTotal(onPageFlightTotals[i], Convert.ToDouble(value));
                            balanceTotals[i] = CalculateTotal(balanceTotals[i], Convert.ToInt32(value));
                            break;
                        case "FLIGHTTIME":
                        case "MONEY":
                            onPageFlightTotals[i] = CalculateTotal(onPageFlightTotals[i], Convert.ToDouble(value));
                            balanceTotals[i] = CalculateTotal(balanceTotals[i], Convert.ToDouble(value));
                            break;
                        case "DISTANCE":
                            if (column.FieldName == "FLIGHTDISTANCE")
                            {
                                onPageFlightTotals[i] = CalculateTotal(onPageFlightTotals[i], Convert.ToDouble(value));
                                balanceTotals[i] = CalculateTotal(balanceTotals[i], Convert.ToDouble(value));
                                break;
                            }

                            onPageFlightTotals[i] = CalculateTotal(onPageFlightTotals[i], Convert.ToInt32(value));
                            balanceTotals[i] = CalculateTotal(balanceTotals[i], Convert.ToInt32(value));
                            break;
                    }
                }
            }

            // Prior-totals row for this page; header rendering moves it out of the body.
            pageRows.Value.Add(new RenderRow()
            {
                Height = forwardRowHeight,
                Type = RowType.TotalsPriorThisPage,
                Values = previousOnPageTotals.ToArray()
            });

            // ToArray snapshots the running totals so later pages' accumulation does not change
            // this row.
            pageRows.Value.Add(new RenderRow()
            {
                Height = forwardRowHeight,
                Type = RowType.TotalsIncludingThisPage,
                Values = balanceTotals.ToArray()
            });

            // The next page's prior-totals row carries this page's running balance.
            previousOnPageTotals = balanceTotals.ToArray();
        }

        return rowsOnPageMap;
    }

    /// <summary>
    /// Builds a measuring row the same way GenerateSinglePage renders one, including the signature
    /// swap, so measured heights match rendered heights.
    /// </summary>
    private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
    {
        string[] formattedValues = GetFormattedCells(row.Values, columns);
        var pdfRow = table.Rows.AddRowWithCells(formattedValues);

        for (int i = 0; i < pdfRow.Cells.Count; i++)
        {
            var cell = pdfRow.Cells[i];
            var stringCell = cell as PdfFlowTableStringCell;
            string caption = columns[i].Configuration.FieldName.ToUpperInvariant();

            if (caption == this.remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
            {
                string signature = reportData.SignaturesContainer[row.FlightId];
                var compositeCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signature, stringCell.Content);
                pdfRow.Cells[i] = compositeCell;
            }
        }
    }

    /// <summary>
    /// Pairs value i with column i; the counts of values and columns must agree, which the per-page
    /// slicing in GeneratePages keeps for rendered rows.
    /// </summary>
    private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
    {
        var result = new List<string>();
        for (int i = 0; i < rowValues.Count(); i++)
        {
            object value = rowValues.ElementAt(i);
            FieldConfiguration configuration = columns.ElementAt(i).Configuration;

            string formattedValue = GetFormattedCellContent(value, configuration);
            result.Add(formattedValue);
        }

        return result.ToArray();
    }

    private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
    {
        string result = string.Empty;

        // Null values of any type render as empty cells.
        if (value == null)
        {
            return result;
        }

        switch (fieldConfiguration.FieldType)
        {
            case "DATE":
                // Converts through Vici.Core's ObjectConverter to a nullable date and formats it
                // with the configured date format.
                DateTime? date = value is not null ? Vici.Core.ObjectConverter.Convert<DateTime?>(value) : null;
                result = DateHelper.FormatDateForDisplay(date, reportOptions.DateFormat);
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
                    result = DistanceHelper.ToFormattedString(Convert.ToDouble(value), displayUnits: false, distanceUnits: reportOptions.FlightDistanceUnits);
                    break;
                }
                result = DistanceHelper.ToFormattedString(Convert.ToInt32(value), showZeroValue: false);
                break;
            case "TIMEOFDAY":
                // Direct cast: a non-string value here throws InvalidCastException.
                result = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
                break;
            case "TEXT":
                if (fieldConfiguration.FieldName == "DEPARTUREARRIVALAIRPORT")
                {
                    result = Convert.ToString(value);
                    // Splits on any '>' character and drops empty parts, so "ABC>>XYZ" gives "D:
                    // ABC", a rule line and "A: XYZ"; a missing part is left empty.
                    var parts = result.Split(">>".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    var departure = parts.Length > 0 ? parts[0] : string.Empty;
                    var arrival = parts.Length > 1 ? parts[1] : string.Empty;
                    result = $"D: {departure}\n——————————\nA: {arrival}";
                    break;
                }
                result = Convert.ToString(value);
                break;
            case "BOOL":
                // True shows a check mark; false shows nothing.
                result = Convert.ToBoolean(value) ? "✓" : string.Empty;
                break;
            default:
                result = Convert.ToString(value);
                break;
        }

        return result;
    }

    /// <summary>
    /// Fixed captions for the two totals rows this report builds; any other row type gets an empty
    /// caption.
    /// </summary>
    private string GetTotalsCaption(RowType type)
    {
        switch (type)
        {
            case RowType.TotalsPriorThisPage:
                return "Reports des totaux de la page précédente:"; ;
            case RowType.TotalsIncludingThisPage:
                return "Totaux (avec reports et à reporter page sulvante)";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// TotalsThisPage also counts, although CalculateRowsOnPage only appends the other two types.
    /// </summary>
    private bool IsTotalsRow(RowType type)
    {
        return type == RowType.TotalsThisPage || type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;
    }

    /// <summary>
    /// Default column set for this report. Adjacent entries with the same Section share one merged
    /// section cell; entries without a Section show their caption across both header rows.
    /// FieldType values not matched in GetFormattedCellContent render with Convert.ToString.
    /// </summary>
    public static IEnumerable<ReportEngine.FieldConfiguration> GetReportFields()
    {
        List<ReportEngine.FieldConfiguration> result = new()
        {
            new() {Caption = "DATE", FieldName = "FLIGHTDATE", FieldType = "DATE"},
            new() {Section = "AÉRONEF", Caption = "Type", FieldName = "ACTYPE", FieldType = "ACTYPE"},
            new() {Section = "AÉRONEF", Caption = "Identification", FieldName = "ACREG", FieldType = "ACREGISTRATION"},
            new() {Section = "TERRAINS", Caption = "Départ | Arrivée", FieldName = "DEPARTUREARRIVALAIRPORT", FieldType = "TEXT"},
            new() {Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE"},
            new() {Section = "SUPERHEADER1", Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE"},
            new() {Section = "SUPERHEADER1", Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE"},
            new() {Section = "SUPERHEADER1", Caption = "HEADER4", FieldName = "FIELDNAME4", FieldType = "FIELDTYPE"},
            new() {Section = "SUPERHEADER2", Caption = "HEADER5", FieldName = "FIELDNAME5", FieldType = "FIELDTYPE"},
            new() {Section = "SUPERHEADER2", Caption = "HEADER6", FieldName = "FIELDNAME6", FieldType = "FIELDTYPE"},
            new() {Section = "SUPERHEADER2", Caption = "HEADER7", FieldName = "FIELDNAME7", FieldType = "FIELDTYPE"},
            new() {Caption = "COMMENTAIRES ET SIGNATURES", FieldName = "ETCTEXT", FieldType = "ETCTEXT"},
        };

        return result;
    }
}
