/*
 * Builds a multi-page PDF flow report with five tables and a closing footnote. GeneratePages draws
 * them in a fixed order, adding titles and tables to currentPage. The vacantHeight field tracks
 * the space still free on that page, so each following table either fits below or starts a new
 * page through AddNewPage. AddNewPage files the previous page, flips the odd-page flag and
 * attaches a contact/logo header. Only the aircraft experience table is split row by row across
 * pages; the others are placed whole. With the pilots' signature option on, the usable height
 * shrinks by the signature panel, which is drawn as each page completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    public class AirlineAppsReadyReport : FlowReport
    {
        #region Fields

        private readonly TableReportOptions reportOptions;
        private readonly AirlineAppsReadyReportData reportData;
        /// <summary>
        /// Pages already finished, in order; the page being filled lives in currentPage and is only
        /// appended here by AddNewPage or at the end of GeneratePages.
        /// </summary>
        private List<FlowPage> allPages;

        /// <summary>
        /// The page that draw methods currently add content to; null until the first AddNewPage
        /// call.
        /// </summary>
        private FlowPage currentPage;
        /// <summary>
        /// Number handed to the next page created, starting at 0 and incremented after each use.
        /// </summary>
        private int pageNumber;

        /// <summary>
        /// The height of the page header, including logo if available.
        /// </summary>
        private double pageHeaderHeight;
        /// <summary>
        /// The height of the table title, including both text height and margin.
        /// </summary>
        private readonly double tableTitleHeight;
        /// <summary>
        /// The value of the top margin for table title text.
        /// </summary>
        private readonly double tableTitleMargin;
        /// <summary>
        /// Grey text/background used for zero values under the lighter option and for the PIC +
        /// Instructor and exact last-flown columns.
        /// </summary>
        private readonly PdfBrush zeroCellBrush;
        private readonly PdfBrush uselessCellBrush;
        /// <summary>
        /// Very light fill applied to every second body row (row indexes 0, 2, 4 ...).
        /// </summary>
        private readonly PdfBrush alternativeRowBrush;
        /// <summary>
        /// Both available sizes are computed once in the constructor and reused for every
        /// measurement, so later option changes do not affect them.
        /// </summary>
        private readonly double availableWidth;
        private readonly double availableHeight;
        /// <summary>
        /// Height still free on currentPage after the tables placed so far; each draw step compares
        /// its measured height against this and then subtracts or resets it.
        /// </summary>
        private double vacantHeight;

        /// <summary>
        /// Odd-page flag for the next page to be created; starts false, so page 0 gets false, page
        /// 1 true, page 2 false, and so on.
        /// </summary>
        private bool isOddPage;

        #endregion Fields

        #region Public constructors

        public AirlineAppsReadyReport(TableReportOptions reportOptions,
            AirlineAppsReadyReportData reportData)
            : base(reportOptions, reportData)
        {
            // The fields are assigned before GetAvailableHeight is called below, because the
            // override reads reportOptions to decide whether to reserve signature space.
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            pageNumber = 0;

            tableTitleMargin = 10;
            // Title height is the font size plus the title margin, e.g. a font size of 8 gives 18
            // points reserved above each table.
            tableTitleHeight = reportOptions.FontSize + tableTitleMargin;
            zeroCellBrush = new PdfBrush(new PdfRgbColor(126, 126, 126));
            uselessCellBrush = new PdfBrush(new PdfRgbColor(238, 238, 238));
            alternativeRowBrush = new PdfBrush(new PdfRgbColor(250, 250, 250));

            // Width and height come from the page setup minus margins; the height override also
            // removes the signature panel when that option is set.
            availableWidth = GetAvailableWidth();
            availableHeight = GetAvailableHeight();

            // Draw signatures.
            Document.PageCompleted += Document_PageCompleted;
        }

        #endregion Public constructors

        #region Handlers

        /// <summary>
        /// Runs once per completed page and draws the signature panel there only when the option is
        /// on; the space it needs was already removed from availableHeight.
        /// </summary>
        private void Document_PageCompleted(object sender,
            PdfFlowPageEventArgs e)
        {
            if (reportOptions.PilotsSignature)
                DrawPilotsSignature(e.Page);
        }

        /// <summary>
        /// Reserving the panel height here keeps table-fitting checks from placing rows where the
        /// signature will be drawn.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            double height = base.GetAvailableHeight();
            if (reportOptions.PilotsSignature)
                height -= GetSignaturePanelHeight();
            return height;
        }

        #endregion Handlers

        #region Overrides

        /// <summary>
        /// Order matters: the aircraft table must come first, because it creates the first page and
        /// sets vacantHeight that the later tables consume.
        /// </summary>
        internal override IEnumerable<FlowPage> GeneratePages()
        {
            allPages = new List<FlowPage>();

            DrawAircraftExperienceTable();
            DrawMilitarySortiesTable();

            DrawFlightTimeByFlightConditionsTable();

            DrawFlightTimeBySimulatorTable();

            DrawInstrumentApproachesTable();

            DrawFootnote();

            // AddNewPage only files the previous page, so the last page in progress has to be
            // appended here or it would be lost.
            allPages.Add(currentPage);
            return allPages;
        }

        #endregion Overrides

        #region Methods

        /// <summary>
        /// Builds the header for currentPage, so it must run after currentPage is assigned. The
        /// header text follows the contact option: a single name line, multi-line contact info from
        /// setup, or nothing.
        /// </summary>
        private void AddHeader()
        {
            string headerContent = string.Empty;

            switch (reportOptions.Contact)
            {
                case Contact.Name:
                    // Header height is measured only to decide whether a header is needed at all;
                    // zero means no contact text and no logo.
                    pageHeaderHeight = PdfTextEngine.MeasureString(
                        reportData.ContactName, regularFont).Height;
                    headerContent = reportData.ContactName;
                    break;
                case Contact.FromSetup:
                    pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(
                        regularFont, 0).Height;
                    headerContent = reportData.ContactInfo;
                    break;
                default:
                    pageHeaderHeight = 0;
                    headerContent = string.Empty;
                    break;
            }

            if (IsLogoAvailable())
                pageHeaderHeight = System.Math.Max(pageHeaderHeight, logoHeight) + 2;

            if (pageHeaderHeight != 0)
            {
                var header = new PdfFlowDocumentHeader();

                // Margins differ for odd and even pages, so the header's top margin follows the
                // page's own odd flag.
                Margin margin = reportOptions.GetPageMargin(
                    currentPage.PageDescriptor.IsOddPage);

                header.TopMargin = margin.Top.DtpPoints;

                PdfImage image = GetLogoImage();
                if (image == null)
                {
                    // Without a logo image the header is plain text in the regular font, taken
                    // from the first block of the formatted content.
                    var content = new PdfFormattedContent(headerContent);
                    var block = content.Paragraphs.First().Blocks.First()
                        as PdfFormattedTextBlock;
                    block.Font = regularFont;
                    var textContent = new PdfFlowTextContent(content);

                    header.Content.Add(textContent);
                }
                else
                {
                    // With a logo the header is a two-column row: the logo at logoHeight in the
                    // first cell and the wrapped contact text, aligned far, in the second.
                    var table = new PdfFlowTableContent(2);
                    PdfFlowTableRow row = table.Rows.AddRowWithCells(image, headerContent);
                    (row.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
                    (row.Cells[1] as PdfFlowTableStringCell).Multiline = true;
                    (row.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
                    (row.Cells[1]).HorizontalAlign =
                        PdfGraphicAlign.Far;

                    header.Content.Add(table);
                }

                currentPage.Header = header;
            }
        }

        /// <summary>
        /// Creates an empty table whose header row shows the given column names. Body rows inherit
        /// the default cell settings: regular font, configured inner margins and wrapping without
        /// breaking long words.
        /// </summary>
        private PdfFlowTableContent CreateTable(string[] columns)
        {
            var table = new PdfFlowTableContent(columns.Length)
            {
                Border = new PdfPen(new PdfRgbColor(229, 229, 229),
                    reportOptions.BorderWidth.DtpPoints),
                MinRowHeight = reportOptions.MinRowHeight.DtpPoints
            };
            var cell = table.DefaultCell as PdfFlowTableStringCell;
            cell.Font = regularFont;
            cell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
            cell.Multiline = true;
            cell.ForceLongWordsWrap = false;

            // The header row gets white bold centred text on a black background, with its own
            // inner margins.
            PdfFlowTableRow headerRow =
                table.HeaderRows.AddRowWithCells(columns);
            foreach (var headerCell in headerRow.Cells)
            {
                var stringCell = headerCell as PdfFlowTableStringCell;
                stringCell.Color =
                    new PdfBrush(PdfRgbColor.White);
                stringCell.Font = boldFont;
                stringCell.Multiline = true;
                stringCell.ForceLongWordsWrap = false;
                headerCell.HorizontalAlign = PdfGraphicAlign.Center;
                headerCell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
            }
            headerRow.Background = new PdfBrush(PdfRgbColor.Black);

            // Every column defaults to vertical centring and far horizontal alignment; callers
            // override single columns, e.g. the aircraft type and category columns are set to
            // near.
            for (int i = 0; i < table.Columns.Count(); i++)
            {
                var column = table.Columns[i];
                column.VerticalAlign = PdfGraphicAlign.Center;
                column.HorizontalAlign = PdfGraphicAlign.Far;
            }

            return table;
        }

        /// <summary>
        /// Starts the report on a fresh page. vacantHeight is derived only from the last table
        /// piece, because any earlier pieces sit on pages already filled.
        /// </summary>
        private void DrawAircraftExperienceTable()
        {
            AddNewPage();

            var tableTitle = GetTableTitle("Aircraft Experience");
            currentPage.Content.Add(tableTitle);

            PdfFlowTableContent table = PopulateAircraftExperienceTable();
            currentPage.Content.Add(table);

            double height = GetTableHeight(table);

            vacantHeight = availableHeight - height;
        }

        /// <summary>
        /// Fills the aircraft table and splits it across pages when it outgrows the page. The
        /// pieces that fill a page are added to their pages here. The returned table is the piece
        /// for the current page, which the caller adds.
        /// </summary>
        private PdfFlowTableContent PopulateAircraftExperienceTable()
        {
            var table = CreateTable(reportData.AircraftTypeColumns.ToArray());
            SetupAircraftExperienceTable(table);

            // With no data rows, one row of empty strings, one per column, is added so the table
            // still shows its header.
            if (reportData.AircraftTypeRows.Count() <= 0)
            {
                int column = reportData.AircraftTypeColumns.Count();
                var emptyRow = Enumerable.Repeat(string.Empty, column)
                    .Select(x => x)
                    .ToArray();
                table.Rows.AddRowWithCells(emptyRow);
                return table;
            }

            // Indexes are looked up once, since every split piece is built with the same columns;
            // -1 means the column is absent and its styling is skipped.
            int typeIndex = GetIndexForHeaderCell(table, "Aircraft Type");
            int picIndex = GetIndexForHeaderCell(table, "PIC + Instructor Time");
            int lastFlownIndex = GetIndexForHeaderCell(table, "Exact Date Last Flown");

            for (int i = 0; i < reportData.AircraftTypeRows.Count(); i++)
            {
                var list = reportData.AircraftTypeRows.ElementAt(i);
                PdfFlowTableRow row = table.Rows.AddRowWithCells(list.ToArray());

                if (typeIndex != -1)
                    (row.Cells[typeIndex] as PdfFlowTableStringCell).Font = boldFont;

                if (picIndex != -1)
                    (row.Cells[picIndex] as PdfFlowTableStringCell).Color = zeroCellBrush;

                if (lastFlownIndex != -1)
                    (row.Cells[lastFlownIndex] as PdfFlowTableStringCell).Color = zeroCellBrush;

                foreach (var cell in row.Cells)
                {
                    var stringCell = cell as PdfFlowTableStringCell;

                    // Cells that parse as a number equal to zero (e.g. "0" or "0.0") get the
                    // lighter colour when that option is set, and their text is replaced by
                    // GetZeroValue. Non-numeric text is left alone.
                    if (double.TryParse(stringCell.Content, out double result) && result == 0)
                    {
                        if (reportOptions.ZeroValues == ZeroValues.NormalLighter)
                            stringCell.Color = zeroCellBrush;

                        stringCell.Content = GetZeroValue(stringCell.Content);
                    }
                }

                // i counts data rows across the whole list, so the shading pattern continues
                // unbroken from one split piece to the next.
                if (i % 2 == 0)
                    row.Background = alternativeRowBrush;

                // The whole table is measured against a full page rather than vacantHeight,
                // because this table always starts on a fresh page. The title height is added
                // because each piece carries its own title.
                if (table.GetContentHeight(availableWidth, true) + tableTitleHeight > availableHeight)
                {
                    // delete last row, add this table to current page
                    table.Rows.Remove(row);
                    currentPage.Content.Add(table);

                    // create new table
                    AddNewPage();
                    var title = GetTableTitle("Aircraft Experience");
                    currentPage.Content.Add(title);

                    table = CreateTable(reportData.AircraftTypeColumns.ToArray());
                    SetupAircraftExperienceTable(table);

                    // add last row to new table
                    table.Rows.Add(row);
                }
            }

            return table;
        }

        /// <summary>
        /// Applies per-column layout by header text rather than position, so missing columns are
        /// simply skipped. Fixed widths are set only in portrait; in landscape the library's widths
        /// stay.
        /// </summary>
        private void SetupAircraftExperienceTable(PdfFlowTableContent table)
        {
            //-------------------------------
            #region Type

            int index = GetIndexForHeaderCell(table, "Aircraft Type");
            // The type column is left (near) aligned and given width 0 with the relative flag,
            // unlike the fixed-width numeric columns.
            if (index != -1)
            {
                table.Columns[index].Width = 0;
                table.Columns[index].WidthIsRelativeToTable = true;
                table.Columns[index].HorizontalAlign = PdfGraphicAlign.Near;
            }

            #endregion Type
            //-------------------------------
            #region PIC

            index = GetIndexForHeaderCell(table, "PIC Time*");
            if (index != -1 && reportOptions.PageOrientation == Orientation.Portrait)
            {
                table.Columns[index].Width = 30;
                table.Columns[index].WidthIsRelativeToTable = false;
            }

            #endregion PIC
            //-------------------------------
            #region Instructor

            index = GetIndexForHeaderCell(table, "Instructor Time");
            if (index != -1 && reportOptions.PageOrientation == Orientation.Portrait)
            {
                table.Columns[index].Width = 55;
                table.Columns[index].WidthIsRelativeToTable = false;
            }

            #endregion Instructor
            //-------------------------------
            #region PIC + Instructor

            index = GetIndexForHeaderCell(table, "PIC + Instructor Time");
            if (index != -1)
            {
                if (reportOptions.PageOrientation == Orientation.Portrait)
                {
                    table.Columns[index].Width = 55;
                    table.Columns[index].WidthIsRelativeToTable = false;
                }
                // The header of this column is greyed in every orientation; its body cells are
                // greyed in PopulateAircraftExperienceTable.
                table.HeaderRows[0].Cells[index].Background = zeroCellBrush;
            }

            #endregion PIC + Instructor
            //-------------------------------
            #region SIC

            index = GetIndexForHeaderCell(table, "SIC Time");
            if (index != -1 && reportOptions.PageOrientation == Orientation.Portrait)
            {
                table.Columns[index].Width = 30;
                table.Columns[index].WidthIsRelativeToTable = false;
            }

            #endregion SIC
            //-------------------------------
            #region Dual

            index = GetIndexForHeaderCell(table, "Dual / Student Time");
            if (index != -1 && reportOptions.PageOrientation == Orientation.Portrait)
            {
                table.Columns[index].Width = 50;
                table.Columns[index].WidthIsRelativeToTable = false;
            }
            
            #endregion Dual 
            //-------------------------------
            #region Other

            index = GetIndexForHeaderCell(table, "Other Time");
            if (index != -1 && reportOptions.PageOrientation == Orientation.Portrait)
            {
                table.Columns[index].Width = 40;
                table.Columns[index].WidthIsRelativeToTable = false;
            }

            #endregion Other
            //-------------------------------
            #region Flight Engineer

            index = GetIndexForHeaderCell(table, "Flight Engineer Time");
            if (index != -1 && reportOptions.PageOrientation == Orientation.Portrait)
            {
                table.Columns[index].Width = 55;
                table.Columns[index].WidthIsRelativeToTable = false;
            }

            #endregion Flight Engineer
            //-------------------------------
            #region Total

            index = GetIndexForHeaderCell(table, "Total Time");
            if (index != -1 && reportOptions.PageOrientation == Orientation.Portrait)
            {
                table.Columns[index].Width = 35;
                table.Columns[index].WidthIsRelativeToTable = false;
            }

            #endregion Total
            //-------------------------------
            #region Last Flown

            index = GetIndexForHeaderCell(table, "Date Last Flown");
            if (index != -1 && reportOptions.PageOrientation == Orientation.Portrait)
            {
                table.Columns[index].Width = 50;
                table.Columns[index].WidthIsRelativeToTable = false;
            }

            #endregion Last Flown
            //-------------------------------
            #region Exact Last Flown

            index = GetIndexForHeaderCell(table, "Exact Date Last Flown");
            if (index != -1)
            {
                if (reportOptions.PageOrientation == Orientation.Portrait)
                {
                    table.Columns[index].Width = 45;
                    table.Columns[index].WidthIsRelativeToTable = false;
                }
                table.HeaderRows[0].Cells[index].Background = zeroCellBrush;
            }

            #endregion Exact Last Flown
            //-------------------------------
        }

        /// <summary>
        /// Locates the header cell with the specified content and returns its index.
        /// This method exists because using hard-coded numbers for this purpose
        /// can be dangerous.
        /// </summary>
        /// <param name="table">
        /// The table to search the header cell in.
        /// </param>
        /// <param name="cellContent">
        /// The (case-insensitive) content of the target header cell.
        /// </param>
        /// <returns>
        /// When the specified cell is found, returns its index in the header row.
        /// Otherwise, returns -1.
        /// </returns>
        private int GetIndexForHeaderCell(PdfFlowTableContent table,
            string cellContent)
        {
            // Both sides are upper-cased with the invariant culture, so "pic time*" and "PIC
            // Time*" match regardless of the current culture.
            cellContent = cellContent.ToUpperInvariant();
            PdfFlowTableCell cell = table.HeaderRows[0].Cells
                .FirstOrDefault(c =>
                    (c as PdfFlowTableStringCell).Content.ToUpperInvariant() == cellContent);
            if (cell is null)
                return -1;
            // When several header cells share the text, the first one's index is returned.
            return table.HeaderRows[0].Cells.IndexOf(cell);
        }

        /// <summary>
        /// Besides the shared drawing, the "PIC + Instructor" column gets a grey header and grey
        /// text in every body row, overriding any zero-value colour set earlier.
        /// </summary>
        private void DrawMilitarySortiesTable()
        {
            var table = DrawTable("Military Sorties", reportData.MilitaryColumns,
                reportData.MilitaryRows);

            int index = GetIndexForHeaderCell(table, "PIC + Instructor");
            if (index != -1)
            {
                table.HeaderRows[0].Cells[index].Background = zeroCellBrush;
                foreach (PdfFlowTableRow row in table.Rows)
                {
                    (row.Cells[index] as PdfFlowTableStringCell).Color = zeroCellBrush;
                }
            }
        }

        private void DrawFlightTimeByFlightConditionsTable()
        {
            var table = DrawTable("Flight Time by Flight Conditions",
                reportData.FlightConditionsColumns, reportData.FlightConditionsRows);

            // The category column is left aligned and its body cells use the bold font, so row
            // labels stand apart from the numbers.
            int index = GetIndexForHeaderCell(table, "Category");
            if (index != -1)
            {
                table.Columns[index].HorizontalAlign = PdfGraphicAlign.Near;
                foreach (PdfFlowTableRow row in table.Rows)
                {
                    (row.Cells[index] as PdfFlowTableStringCell).Font = boldFont;
                }
            }
        }

        private void DrawFlightTimeBySimulatorTable()
        {
            var table = DrawTable("Flight Time by Simulator", 
                reportData.SimulatorColumns,
                reportData.SimulatorRows);

            // Same greying of the "PIC + Instructor" column as in the military sorties table.
            int index = GetIndexForHeaderCell(table, "PIC + Instructor");
            if (index != -1)
            {
                table.HeaderRows[0].Cells[index].Background = zeroCellBrush;
                foreach (PdfFlowTableRow row in table.Rows)
                {
                    (row.Cells[index] as PdfFlowTableStringCell).Color = zeroCellBrush;
                }
            }
        }

        private void DrawInstrumentApproachesTable()
        {
            DrawTable("Instrument Approaches", 
                reportData.ApproachesColumns, reportData.ApproachesRows);
        }

        /// <summary>
        /// Builds a complete table with the same zero handling and row shading as the aircraft
        /// table, but without any page splitting.
        /// </summary>
        private PdfFlowTableContent PopulateTable(
            IEnumerable<string> columns, IEnumerable<IEnumerable<string>> rows)
        {
            var table = CreateTable(columns.ToArray());

            for (int i = 0; i < rows.Count(); i++)
            {
                var list = rows.ElementAt(i);
                PdfFlowTableRow row = table.Rows.AddRowWithCells(list.ToArray());

                foreach (var cell in row.Cells)
                {
                    var stringCell = cell as PdfFlowTableStringCell;

                    // double.TryParse uses the current culture, so whether a value such as "0,0"
                    // counts as zero depends on it.
                    if (double.TryParse(stringCell.Content, out double result) && result == 0)
                    {
                        if (reportOptions.ZeroValues == ZeroValues.NormalLighter)
                            stringCell.Color = zeroCellBrush;

                        stringCell.Content = GetZeroValue(stringCell.Content);
                    }
                }

                if (i % 2 == 0)
                    row.Background = alternativeRowBrush;
            }

            return table;
        }

        /// <summary>
        /// Returns a bold title block whose margin is the tableTitleMargin already counted in
        /// tableTitleHeight, keeping the measured and drawn heights in line.
        /// </summary>
        private PdfFlowTextContent GetTableTitle(string titleText)
        {
            var title = new PdfFormattedContent(titleText);
            var textTitle = title
                .Paragraphs.First()
                .Blocks.First() as PdfFormattedTextBlock;
            textTitle.Font = boldFont;
            var content = new PdfFlowTextContent(title);
            content.OuterMargins = new PdfFlowContentMargins(0, 0, tableTitleMargin, 0);

            return content;
        }

        /// <summary>
        /// Places a title and whole table either below the previous content or on a new page. The
        /// height compared includes the title, e.g. vacantHeight 120 and table 150 force a new
        /// page, leaving 700 − 150 = 550 when availableHeight is 700.
        /// </summary>
        private PdfFlowTableContent DrawTable(string title,
            IEnumerable<string> columns, IEnumerable<IEnumerable<string>> rows)
        {
            var titleText = GetTableTitle(title);
            PdfFlowTableContent table = PopulateTable(columns, rows);
            double height = GetTableHeight(table);

            if (height > vacantHeight)
            {
                // After a page break the new page's space is reset to a full page, less the
                // table's own height, so the next element measures against what is left.
                vacantHeight = availableHeight - height;
                AddNewPage();
            }
            else
                vacantHeight -= height;

            // Title and table are added after any page break, so they land together on the page
            // chosen above.
            currentPage.Content.Add(titleText);
            currentPage.Content.Add(table);

            return table;
        }

        private void DrawFootnote()
        {
            const string footnote = @"*This PIC column DOES NOT INCLUDE your instructor time. AirlineApps instructions state that you should not include instructor time in PIC time. Hence, this column will not necessarily match PIC in your logbook.";
            const double topMargin = 20;

            var content = new PdfFormattedContent(footnote);
            var block = content.Paragraphs.First().Blocks.First()
                as PdfFormattedTextBlock;
            block.Font = regularFont;
            var textContent = new PdfFlowTextContent(content);
            textContent.OuterMargins = new PdfFlowContentMargins(
                0, 0, topMargin, 0);

            // The height is measured as one string and the top margin of 20 is added, so the check
            // reserves the gap above the footnote as well.
            double textHeight = PdfTextEngine.MeasureString(footnote, regularFont).Height;
            textHeight += topMargin;

            if (textHeight > vacantHeight)
            {
                // After a break the footnote starts a fresh page, and vacantHeight is reset to the
                // full available height.
                vacantHeight = availableHeight;
                AddNewPage();
            }
            else
                vacantHeight -= textHeight;

            currentPage.Content.Add(textContent);
        }

        /// <summary>
        /// Files the current page before replacing it. Because the last page is never filed here,
        /// GeneratePages appends it at the end.
        /// </summary>
        private void AddNewPage()
        {
            if (currentPage != null)
                allPages.Add(currentPage);

            currentPage = new FlowPage
            {
                PageDescriptor = new PageDescriptor
                {
                    PageNumber = pageNumber++,
                    IsOddPage = isOddPage
                }
            };
            isOddPage = !isOddPage;

            // The header is attached last because AddHeader reads the new page's odd flag to
            // choose margins.
            AddHeader();
        }

        /// <summary>
        /// Measures the table at the report's usable width and adds the title height, since every
        /// table is placed together with its title.
        /// </summary>
        private double GetTableHeight(PdfFlowTableContent table)
        {
            return table.GetContentHeight(availableWidth, true) + tableTitleHeight;
        }

        #endregion Methods

    }
}
