/*
 * Lays out a pilot logbook as a PDF flow report whose table can be wider and taller than one page.
 * GeneratePages first groups the configured columns into horizontal slices by measured width and
 * derives the caption and section header-row heights. It then splits the data rows into vertical
 * pages by measuring them in an off-page table, and appends carried-forward, running and index
 * totals rows to each page. Each vertical page is rendered once per column slice, with row values
 * sliced to match, under a five-row grouped header, and the totals are drawn with spanning cells.
 * The header heights and the counters indexNumber and totalIndexNumber are instance state shared
 * by these calls, so the order of the calculations in GeneratePages matters.
 */
using ReportEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.Core;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
	public class SouthAfricanCAAReport : FlowReport
	{
		private readonly SouthAfricanCAAReportOptions reportOptions;
		private readonly SouthAfricanCAAReportData reportData;
		/// <summary>
		/// Snapshot of reportData.Columns in display order; each row's Values and
		/// reportData.PriorTotals are read by the same index, so all three must stay parallel.
		/// </summary>
		private readonly FieldConfiguration[] allColumns;
		/// <summary>
		/// Source rows, walked by CalculateColumnsOnPage to size columns and by CalculateRowsOnPage
		/// for vertical pagination and totals.
		/// </summary>
		private readonly LogbookRowConfiguration[] allRows;

		/// <summary>
		/// Set for each page by GenerateSinglePage from the contact text and logo; continuation
		/// column slices add it to their top margin so their tables start level with the first
		/// slice.
		/// </summary>
		private double pageHeaderHeight;

		/// <summary>
		/// Minimum heights of the caption and section header rows, set in GeneratePages before any
		/// header is built, because AddReportTableHeader reads them.
		/// </summary>
		private double captionHeight;
		private double sectionHeight;

		/// <summary>
		/// Next number for the index header row; AddReportTableHeader advances it once per column
		/// and GeneratePages resets it to 1 for each vertical page, so numbering runs on across
		/// column slices.
		/// </summary>
		private int indexNumber;
		/// <summary>
		/// Next label for the totals index row; it starts at 8 for each vertical page and advances
		/// once per cell of that row.
		/// </summary>
		private int totalIndexNumber;

		/// <summary>
		/// Compared with upper-cased field names to pick out the remarks and location columns.
		/// </summary>
		private readonly string remarksFieldName = "ETCTEXT";
		private readonly string locationFieldName = "LOCATION";

		public SouthAfricanCAAReport(SouthAfricanCAAReportOptions reportOptions, SouthAfricanCAAReportData reportData) : base(reportOptions, reportData)
		{
			this.reportOptions = reportOptions;
			this.reportData = reportData;

			// Materialised so that fieldId and row positions can index them directly.
			allColumns = reportData.Columns.ToArray();
			allRows = reportData.Rows.ToArray();

			// The handler runs as each flow page finishes and draws the signature panel that
			// GetAvailableHeight leaves room for.
			Document.PageCompleted += Document_PageCompleted;
		}

		private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
		{
			// Must match the same option test in GetAvailableHeight, which reserves
			// GetSignaturePanelHeight for this panel.
			if (reportOptions.PilotsSignature)
			{
				DrawPilotsSignature(e.Page);
			}
		}

		/// <summary>
		/// Height left for the table body: the base height minus one line of the first column's
		/// caption in the bold font with its header margins, and minus the signature panel when
		/// that option is on. Needs at least one column, since First throws on an empty array.
		/// </summary>
		protected override double GetAvailableHeight()
		{
			var availableHeight = base.GetAvailableHeight();

			var marginFromSetup = reportOptions.HeaderInnerMargin;
			var firstColumnCaptionHeight = allColumns.First().Caption.MeasureString(boldFont).Height + marginFromSetup.Top.DtpPoints + marginFromSetup.Bottom.DtpPoints;
			availableHeight -= firstColumnCaptionHeight;

			if (reportOptions.PilotsSignature)
			{
				availableHeight -= GetSignaturePanelHeight();
			}

			return availableHeight;
		}

		/// <summary>
		/// Emits pages row slice first: for each vertical page, one page per column slice, so 3 row
		/// pages and 2 column slices give the order r0c0, r0c1, r1c0, r1c1, r2c0, r2c1.
		/// </summary>
		internal override IEnumerable<FlowPage> GeneratePages()
		{
			var columnsOnPageMap = CalculateColumnsOnPage();
			(captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);
			var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

			var pages = new List<FlowPage>();
			// Toggles on every emitted page across the whole document; GenerateSinglePage uses it
			// to choose odd or even page margins.
			var isOddPage = false;

			foreach (var rowsPerPage in rowsOnPageMap)
			{
				// Despite their names, skipRows and takeRows slice columns: they hold the offset
				// and the count of the values that belong to the current column slice.
				var skipRows = 0;
				var takeRows = 0;
				// Resetting here also discards the increments made while CalculateRowsOnPage
				// measured its header.
				indexNumber = 1;
				totalIndexNumber = 8;

				var pagesRegion = new List<FlowPage>();

				foreach (var columnsPerPage in columnsOnPageMap)
				{
					var pageDescriptor = new LogbookViewPageDescriptor
					{
						PageNumber = rowsPerPage.Key,
					};

					// With slices of 10 and 12 columns, the first page takes values 0 to 9 and the
					// second skips 10 values and takes 12.
					takeRows = columnsPerPage.Value.Count();

					pageDescriptor.Columns = columnsPerPage.Value.ToArray();
					// Select is deferred, so Skip and Take read skipRows and takeRows when
					// GenerateSinglePage materialises the rows, which happens before they are
					// advanced below.
					pageDescriptor.Rows = rowsPerPage.Value.Select(r => new RenderRow
					{
						Height = r.Height,
						Type = r.Type,
						FlightId = r.FlightId,
						Values = r.Values.Skip(skipRows).Take(takeRows),
						Data = r.Data,
					});
					pageDescriptor.PageIndex = columnsPerPage.Key;

					pageDescriptor.IsOddPage = isOddPage;

					var singlePage = GenerateSinglePage(pageDescriptor);

					pagesRegion.Add(singlePage);

					skipRows += takeRows;
					isOddPage = !isOddPage;
				}

				pages.AddRange(pagesRegion);
			}

			return pages;
		}

		/// <summary>
		/// Builds one flow page: an optional header, then a table whose header rows carry the
		/// forward totals and whose body holds the slice's data rows followed by the running-total
		/// and index rows.
		/// </summary>
		private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
		{
			var page = new FlowPage
			{
				PageDescriptor = pageDescriptor,
			};

			string contactInfoText;
			// Header height follows the contact option: one measured line for the name, a measured
			// multiline block for the setup text, or nothing.
			if (reportOptions.Contact == Contact.Name)
			{
				pageHeaderHeight = reportData.ContactName.MeasureString(regularFont).Height;
				contactInfoText = reportData.ContactName;
			}
			else if (reportOptions.Contact == Contact.FromSetup)
			{
				pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
				contactInfoText = reportData.ContactInfo;
			}
			else
			{
				pageHeaderHeight = 0;
				contactInfoText = string.Empty;
			}

			if (IsLogoAvailable())
			{
				// With a logo, the header is as tall as the taller of logo and text plus the
				// bottom margin; e.g. text 24, logo 40 and margin 6 give 46.
				pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
			}

			// A zero height means there is neither contact text nor a logo, so the page gets no
			// header at all.
			if (pageHeaderHeight != 0)
			{
				var header = new PdfFlowDocumentHeader();
				// Only the first column slice of a spread shows the contact text and logo.
				if (pageDescriptor.PageIndex == 0)
				{
					var marginFromSetup = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = marginFromSetup.Top.DtpPoints;
					var logoImage = GetLogoImage();

					if (logoImage == null)
					{
						// Only the first block of the first paragraph is given the regular font.
						var formattedContent = new PdfFormattedContent(contactInfoText);
						(formattedContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;
						var headerContent = new PdfFlowTextContent(formattedContent);
						headerContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
						header.Content.Add(headerContent);
					}
					else
					{
						// Two-cell table with the logo at logoHeight on the left and the contact
						// text, multiline and right-aligned, on the right.
						var pdfFlowTableContent = new PdfFlowTableContent(2);
						pdfFlowTableContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

						var rowWithCells = pdfFlowTableContent.Rows.AddRowWithCells(new object[]
						{
							logoImage, contactInfoText
						});

						(rowWithCells.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
						(rowWithCells.Cells[1] as PdfFlowTableStringCell).Multiline = true;
						(rowWithCells.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
						rowWithCells.Cells[1].HorizontalAlign = PdfGraphicAlign.Far;

						header.Content.Add(pdfFlowTableContent);
					}
				}
				else
				{
					// Continuation slices draw no header content but push the top margin down by
					// pageHeaderHeight, which keeps their tables level with the first slice.
					var marginFromSetup = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = marginFromSetup.Top.DtpPoints + pageHeaderHeight;
				}

				page.Header = header;
			}

			var columns = pageDescriptor.Columns.ToArray();
			var rows = pageDescriptor.Rows.ToArray();

			var reportTable = CreateReportTable(pageDescriptor.Columns.Count());

			// Every vertical page carries exactly one TotalsPriorThisPage row from
			// CalculateRowsOnPage; its values go into the fifth header row as totals brought
			// forward, not into the body.
			var formattedForwardTotals = rows.Where(r => r.Type == RowType.TotalsPriorThisPage).FirstOrDefault().Values;
			var formattedForwardTotalsCells = GetFormattedCells(formattedForwardTotals, pageDescriptor.Columns);

			AddReportTableHeader(reportTable, pageDescriptor.Columns, formattedForwardTotalsCells, pageDescriptor.PageIndex);

			// Widths come from CalculateColumnsOnPage in points, so they are marked absolute
			// rather than relative to the table.
			for (var columnIndex = 0; columnIndex < reportTable.Columns.Count; columnIndex++)
			{
				var tableColumn = reportTable.Columns[columnIndex];
				tableColumn.VerticalAlign = PdfGraphicAlign.Center;
				tableColumn.HorizontalAlign = PdfGraphicAlign.Center;
				tableColumn.Width = pageDescriptor.Columns.ElementAt(columnIndex).Width;
				tableColumn.WidthIsRelativeToTable = false;
			}

			for (var rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				var row = rows[rowIndex];

				// Already shown in the header's fifth row.
				if (row.Type == RowType.TotalsPriorThisPage)
				{
					continue;
				}

				var formattedCells = GetFormattedCells(row.Values, pageDescriptor.Columns).ToArray();

				// On the first slice the running-total row drops four values because its first
				// cell spans four columns and its second spans two; with 33 columns, 29 cells fill
				// 4 + 2 + 27 = 33.
				if (row.Type == RowType.TotalsIncludingThisPage && pageDescriptor.PageIndex == 0)
				{
					formattedCells = formattedCells.Skip(4).ToArray();
				}

				var tableRow = reportTable.Rows.AddRowWithCells(formattedCells);
				tableRow.MinHeight = row.Height;

				for (var cellIndex = 0; cellIndex < tableRow.Cells.Count; cellIndex++)
				{
					var cell = tableRow.Cells[cellIndex];
					var columnConfig = columns[cellIndex].Configuration;

					// Remarks text is left-aligned; the columns themselves were centred above.
					if (columnConfig.FieldName.ToUpperInvariant() == remarksFieldName)
					{
						cell.HorizontalAlign = PdfGraphicAlign.Near;
					}

					// With flight signatures on, the remarks cell of a flight that has a stored
					// signature is replaced by the cell GetSignatureRemarksCell builds from the
					// signature and the remarks text; the local cell still refers to the replaced
					// string cell for the checks that follow.
					if (columnConfig.FieldName == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
					{
						var remarksCell = (PdfFlowTableStringCell)cell;

						var signature = reportData.SignaturesContainer[row.FlightId];
						var signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin,
																						   signature, remarksCell.Content);
						tableRow.Cells[cellIndex] = signatureRemarksCell;
					}

					if (IsTotalsRow(row.Type))
					{
						// First slice only: the running-total row becomes the duration caption
						// over four columns, the grand duration over two columns and a Totals
						// label, each spanning two rows so they also cover the index row below.
						if (pageDescriptor.PageIndex == 0 && row.Type == RowType.TotalsIncludingThisPage)
						{
							var totalsIncludingThisPageCell =
								cell as PdfFlowTableStringCell;

							if (cellIndex == 0)
							{
								totalsIncludingThisPageCell.Content = reportOptions.DurationCaption;
								totalsIncludingThisPageCell.HorizontalAlign = PdfGraphicAlign.Center;
								totalsIncludingThisPageCell.Font = regularFont;
								totalsIncludingThisPageCell.RowSpan = 2;
								totalsIncludingThisPageCell.ColSpan = 4;
							}
							else if (cellIndex == 1)
							{
								totalsIncludingThisPageCell.RowSpan = 2;
								totalsIncludingThisPageCell.ColSpan = 2;
								// Data holds the grand flight-time total summed in
								// CalculateRowsOnPage, formatted like any other flight time.
								var totalDurationValue = Convert.ToDouble(row.Data);
								totalsIncludingThisPageCell.Content = FlightTimeHelper.ToFormattedString(totalDurationValue, reportOptions.FlightTimeFormat);
							}
							else if (cellIndex == 2)
							{
								totalsIncludingThisPageCell.RowSpan = 2;
								totalsIncludingThisPageCell.Content = "Totals";
							}
						}

						// Index row cells show an (n) label instead of their values.
						if (row.Type == RowType.TotalsIndex)
						{
							var totalsIndexCell =
								cell as PdfFlowTableStringCell;
							totalsIndexCell.HorizontalAlign = PdfGraphicAlign.Center;

							// Labels start at 8 on the first slice, and later slices subtract 7
							// from the running counter. With 20 cells on the first slice the
							// counter reaches 28, so the next slice starts at (21), the same
							// number its index header row starts with, since indexNumber has
							// reached 21.
							if (pageDescriptor.PageIndex == 0)
							{
								totalsIndexCell.Content = string.Format("({0})", totalIndexNumber);
							}
							else
							{
								totalsIndexCell.Content = string.Format("({0})", totalIndexNumber - 7);
							}

							totalIndexNumber++;
						}
					}
				}
			}

			page.Content.Add(reportTable);

			return page;
		}

		/// <summary>
		/// True for the three totals row types that CalculateRowsOnPage appends, and also for
		/// TotalsThisPage.
		/// </summary>
		private bool IsTotalsRow(RowType type)
		{
			return type == RowType.TotalsThisPage ||
				   type == RowType.TotalsIncludingThisPage ||
				   type == RowType.TotalsPriorThisPage ||
				   type == RowType.TotalsIndex;
		}

		/// <summary>
		/// Creates an empty table with the report border and minimum row height. Its default cell
		/// sets the font, the margins and wrapping only at spaces for every cell added later. It
		/// serves both rendered pages and off-page measurement, so the two agree on sizes.
		/// </summary>
		private PdfFlowTableContent CreateReportTable(int columnsCount)
		{
			var result = new PdfFlowTableContent(columnsCount)
			{
				Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
				MinRowHeight = reportOptions.MinRowHeight.DtpPoints
			};

			var cell = result.DefaultCell as PdfFlowTableStringCell;
			cell.Font = regularFont;
			cell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
			cell.Multiline = true;
			cell.ForceLongWordsWrap = false;

			return result;
		}

		/// <summary>
		/// Returns the caption row height and then the section row height. The first is the tallest
		/// wrapped caption among sectioned columns, never less than one font line plus the vertical
		/// header margins. The second is the tallest section name wrapped into the combined width
		/// of that section's columns on a slice. Both then add the vertical header margins and
		/// three border widths.
		/// </summary>
		private (double, double) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			var headerInnerMargin = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;

			var tableBordersMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;

			// E.g. font size 8, header margins of 2 and 2, border 0.5 and short captions give 8 +
			// 4 = 12, then 12 + 4 + 1.5 = 17.5.
			var borderMargin = reportOptions.BorderWidth.DtpPoints * 3;

			var captionBase = reportOptions.FontSize + headerInnerMargin;
			foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
			{
				var section = column.Configuration.Section;
				if (string.IsNullOrWhiteSpace(section))
				{
					continue;
				}

				var availableWidth = column.Width - tableBordersMargin;
				var height = column.Configuration.Caption.GetStringHeight(regularFont, availableWidth);

				if (captionBase < height)
				{
					captionBase = height;
				}
			}

			captionBase += headerInnerMargin + borderMargin;

			var secondaryCaptionBase = 0.0;

			// Section widths are summed per slice, because a section that is split across slices
			// is drawn as a separate, narrower cell on each.
			foreach (var pair in columnsOnPageMap)
			{
				var captionsOnPage = new Dictionary<string, double>();
				foreach (var column in pair.Value)
				{
					var section = column.Configuration.Section;
					if (string.IsNullOrWhiteSpace(section))
					{
						continue;
					}

					if (captionsOnPage.ContainsKey(section))
					{
						captionsOnPage[section] += column.Width;
					}
					else
					{
						captionsOnPage.Add(section, column.Width);
					}
				}

				foreach (var key in captionsOnPage)
				{
					var availableWidth = key.Value - tableBordersMargin;
					var height = key.Key.GetStringHeight(regularFont, availableWidth);

					if (secondaryCaptionBase < height)
					{
						secondaryCaptionBase = height;
					}
				}
			}

			secondaryCaptionBase += headerInnerMargin + borderMargin;

			return (captionBase, secondaryCaptionBase);
		}

		/// <summary>
		/// Sizes each column to its widest content and packs the columns greedily into slices that
		/// fit the page width, keyed 0, 1, 2 and so on in order.
		/// </summary>
		private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
		{
			var currentPageColumns = new List<RenderColumn>();
			var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
			var pageIndex = 0;

			var currentMaxWidth = default(double);
			var availableWidth = GetAvailableWidth();

			for (int fieldId = 0; fieldId < allColumns.Length; fieldId++)
			{
				var columnConfiguration = allColumns[fieldId];

				// Starts from the longest caption word, so the caption can wrap at spaces without
				// breaking a word.
				var maxColumnWidth = GetCaptionMaxWidth(columnConfiguration);
				// For totals columns, the prior total plus every row gives the final running
				// total, whose formatted width is measured too.
				var totalForColumn = columnConfiguration.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(fieldId)) : 0.0;

				foreach (var row in allRows)
				{
					var rowValues = row.Values.ToArray();

					// Assumes every row's Values is parallel to allColumns.
					var formattedValue = GetFormattedCellContent(rowValues[fieldId], columnConfiguration);
					var currentValueWidth = formattedValue.MeasureString(regularFont).Width;

					if (maxColumnWidth < currentValueWidth)
					{
						maxColumnWidth = currentValueWidth;
					}

					if (columnConfiguration.HasTotals)
					{
						totalForColumn += Convert.ToDouble(rowValues[fieldId]);
					}
				}

				if (totalForColumn != 0)
				{
					var formattedTotal = GetFormattedCellContent(totalForColumn, columnConfiguration);
					var currentTotalWidth = formattedTotal.MeasureString(regularFont).Width;

					if (maxColumnWidth < currentTotalWidth)
					{
						maxColumnWidth = currentTotalWidth;
					}
				}

				var cellBordersMargin = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
				var captionBordersMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
				// Adds whichever horizontal padding is larger, cell or header, because one width
				// serves both.
				var tableBordersMargin = Math.Max(cellBordersMargin, captionBordersMargin);
				maxColumnWidth += tableBordersMargin;

				var specificFieldName = columnConfiguration.FieldName.ToUpperInvariant();
				// Remarks always gets 200 points whatever its content, and location is capped at
				// 150; longer text wraps in the multiline cells.
				if (specificFieldName == remarksFieldName)
				{
					maxColumnWidth = 200;
				}

				if (specificFieldName == locationFieldName)
				{
					maxColumnWidth = Math.Min(maxColumnWidth, 150);
				}

				currentMaxWidth += maxColumnWidth;

				// Strict comparison: a column that would end exactly at the available width moves
				// to the next slice. E.g. with 500 available and widths 200, 250 and 100, 200 and
				// 450 fit, 550 does not, so slice 1 starts with the 100-point column and a running
				// width of 100.
				if (currentMaxWidth < availableWidth)
				{
					currentPageColumns.Add(new RenderColumn
					{
						Width = maxColumnWidth,
						Configuration = columnConfiguration,
					});
					continue;
				}
				else
				{
					columnsOnPageMap[pageIndex] = currentPageColumns;
					currentPageColumns = new List<RenderColumn>
					{
						new RenderColumn
						{
							Width = maxColumnWidth,
							Configuration = columnConfiguration
						}
					};

					currentMaxWidth = maxColumnWidth;
					pageIndex++;
				}
			}

			columnsOnPageMap[pageIndex] = currentPageColumns.ToArray();

			return columnsOnPageMap;
		}

		/// <summary>
		/// Width in the bold font of the caption's longest word, splitting on ordinary spaces only;
		/// on equal length the later word wins. Captions joined with U+2000, as in the P in C
		/// columns, therefore count as one word.
		/// </summary>
		private double GetCaptionMaxWidth(FieldConfiguration column)
		{
			var content = column.Caption
				.Split(' ')
				.Aggregate("", (max, current) => max.Length > current.Length ? max : current)
				.MeasureString(boldFont);

			return content.Width;
		}

		/// <summary>
		/// Splits the rows into vertical pages by adding them one by one to an off-page table of
		/// all columns and measuring its height, then appends three totals rows to each page.
		/// </summary>
		private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			var currentPageRows = new List<RenderRow>();
			var rowsOnPageMap = new Dictionary<int, List<RenderRow>>();
			var pageIndex = 0;

			var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

			// Measures the full header over all columns; the call also advances indexNumber, which
			// GeneratePages resets afterwards.
			var fakeTable = CreateReportTable(allColumns.Count());
			AddReportTableHeader(fakeTable, columns);

			var availableCellHeight = GetAvailableHeight();

			var tableHeaderHeight = fakeTable.GetContentHeight(int.MaxValue);
			availableCellHeight -= tableHeaderHeight;

			fakeTable = CreateReportTable(allColumns.Count());
			// One row of short digit strings gives a single-line row height, and four such heights
			// are reserved for the totals rows.
			fakeTable.Rows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select((x) => x.ToString()).ToArray());
			var firstRowHeight = fakeTable.GetContentHeight(int.MaxValue);
			availableCellHeight -= firstRowHeight * 4;

			fakeTable = CreateReportTable(allColumns.Count());
			// The measuring table needs the real column widths so that wrapped rows measure at
			// their rendered height.
			SetColumnsWidth(fakeTable, columns);
			var lastTableHeightMeasure = fakeTable.GetContentHeight(int.MaxValue, true);

			DateTime? lastFlightDate = null;
			var dateColumnIndex = GetColumnIndex(columns, "FLIGHTDATE");

			for (var rowIndex = 0; rowIndex < allRows.Length; rowIndex++)
			{
				var row = allRows[rowIndex];
				AddRowWithCells(fakeTable, row, columns);
				var rowHeight = fakeTable.GetContentHeight(int.MaxValue, true);

				// A row's height is how much the measured table grew, capped at the available
				// space so that one oversized row never claims more than a page.
				var calculatedHeight = Math.Min(rowHeight - lastTableHeightMeasure, availableCellHeight);
				lastTableHeightMeasure = rowHeight;

				// E.g. with 400 points available and cumulative heights of 390 then 410, the
				// second row does not fit and opens a new page.
				var isFitInPage = rowHeight < availableCellHeight;

				// Date breaks apply only when there is a FLIGHTDATE column and a known previous
				// date; the first row, and a row after an empty date, never force a break.
				if (dateColumnIndex >= 0 && lastFlightDate != null)
				{
					var dateCellValue = Vici.Core.ObjectConverter.Convert<DateTime>(row.Values[dateColumnIndex]);

					switch (reportOptions.StartNewPage)
					{
						case StartNewPage.EveryMonth:
							if (dateCellValue.Year != lastFlightDate.Value.Year ||
								dateCellValue.Month != lastFlightDate.Value.Month)
							{
								isFitInPage = false;
							}
							break;
						case StartNewPage.EveryYear:
							if (dateCellValue.Year != lastFlightDate.Value.Year)
							{
								isFitInPage = false;
							}
							break;
					}
				}

				var newRow = new RenderRow()
				{
					Height = calculatedHeight,
					Type = RowType.Data,
					FlightId = row.FlightId,
					DutyPeriodId = row.DutyPeriodId,
					Values = row.Values,
					Data = row.Data,
				};

				if (isFitInPage)
				{
					currentPageRows.Add(newRow);
				}
				else
				{
					// The overflowing row opens the next page, and the measuring table restarts
					// with just that row as the new baseline; it is not checked again, so a row
					// taller than the page still gets a page of its own.
					rowsOnPageMap[pageIndex] = currentPageRows;
					currentPageRows = new List<RenderRow>
					{
						newRow
					};

					pageIndex++;

					fakeTable = CreateReportTable(allColumns.Count());
					SetColumnsWidth(fakeTable, columns);
					AddRowWithCells(fakeTable, row, columns);
					lastTableHeightMeasure = fakeTable.GetContentHeight(int.MaxValue, true);
				}

				if (dateColumnIndex >= 0)
				{
					var dateValue = row.Values[dateColumnIndex];
					// A null date stays null, which turns the break check off for the next row.
					lastFlightDate = dateValue == null ? (DateTime?)null : Vici.Core.ObjectConverter.Convert<DateTime?>(dateValue);
				}
			}

			rowsOnPageMap[pageIndex] = currentPageRows;
			// Running totals start from PriorTotals, page totals restart empty for each page, and
			// the totals brought in to each page start as a second copy of PriorTotals; the grand
			// flight-time total starts from PriorTotalsData, or 0 when that is null.
			var currentLocationTotals = reportData.PriorTotals.ToArray();
			var currentEmptyTotal = new object[allColumns.Count()];
			var currentTotalsBeforeThisPage = reportData.PriorTotals.ToArray();
			var currentGrandTotal = Convert.ToDouble(reportData.PriorTotalsData ?? 0.0);

			foreach (var pageRows in rowsOnPageMap)
			{
				currentEmptyTotal = new object[allColumns.Count()];
				foreach (var row in pageRows.Value)
				{
					currentGrandTotal += Convert.ToDouble(row.Data);

					for (int valueIndex = 0; valueIndex < row.Values.Count(); valueIndex++)
					{
						var fieldConfiguration = allColumns.ElementAt(valueIndex);
						var rowValue = row.Values.ElementAt(valueIndex);

						// Only these field types are accumulated, each through CalculateTotal;
						// other columns keep their prior value in the running totals and stay null
						// in the page totals.
						switch (fieldConfiguration.FieldType)
						{
							case "POSINTEGER":
								// Here continue moves on to the next value, so flight numbers are
								// never totalled.
								if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
								{
									continue;
								}

								currentEmptyTotal[valueIndex] = CalculateTotal(currentEmptyTotal[valueIndex], Convert.ToDouble(rowValue));
								// Positive integers go into the running totals as Int32 but into
								// the page totals as double.
								currentLocationTotals[valueIndex] = CalculateTotal(currentLocationTotals[valueIndex], Convert.ToInt32(rowValue));
								break;

							case "FLIGHTTIME":
							case "MONEY":
								currentEmptyTotal[valueIndex] = CalculateTotal(currentEmptyTotal[valueIndex], Convert.ToDouble(rowValue));
								currentLocationTotals[valueIndex] = CalculateTotal(currentLocationTotals[valueIndex], Convert.ToDouble(rowValue));
								break;
							case "DISTANCE":
								if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
								{
									currentEmptyTotal[valueIndex] = CalculateTotal(currentEmptyTotal[valueIndex], Convert.ToDouble(rowValue));
									currentLocationTotals[valueIndex] = CalculateTotal(currentLocationTotals[valueIndex], Convert.ToDouble(rowValue));
								}
								else
								{
									currentEmptyTotal[valueIndex] = CalculateTotal(currentEmptyTotal[valueIndex], Convert.ToInt32(rowValue));
									currentLocationTotals[valueIndex] = CalculateTotal(currentLocationTotals[valueIndex], Convert.ToInt32(rowValue));
								}
								break;
						}
					}
				}

				// Appended in this order after the page's data rows; GenerateSinglePage moves the
				// first into the header, renders the second as the running-total row and relabels
				// the cells of the third with index numbers.
				pageRows.Value.Add(new RenderRow
				{
					Height = firstRowHeight,
					Type = RowType.TotalsPriorThisPage,
					Values = currentTotalsBeforeThisPage.ToArray(),
				});

				pageRows.Value.Add(new RenderRow
				{
					Height = firstRowHeight,
					Type = RowType.TotalsIncludingThisPage,
					Values = currentLocationTotals.ToArray(),
					Data = currentGrandTotal,
				});

				pageRows.Value.Add(new RenderRow
				{
					Height = firstRowHeight,
					Type = RowType.TotalsIndex,
					Values = currentEmptyTotal.ToArray(),
				});

				// A copy, so the next page's carried-forward row keeps this page's closing totals
				// while currentLocationTotals keeps changing.
				currentTotalsBeforeThisPage = currentLocationTotals.ToArray();
			}

			return rowsOnPageMap;
		}

		/// <summary>
		/// Adds a data row to a measuring table the same way GenerateSinglePage renders it,
		/// signature cell in remarks included, so measured heights account for signatures.
		/// </summary>
		private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
		{
			var formattedCells = GetFormattedCells(row.Values, columns).ToArray();
			var tableRow = table.Rows.AddRowWithCells(formattedCells);

			for (var cellIndex = 0; cellIndex < tableRow.Cells.Count; cellIndex++)
			{
				var cell = tableRow.Cells[cellIndex] as PdfFlowTableStringCell;

				if (columns[cellIndex].Configuration.FieldName.ToUpperInvariant() == remarksFieldName &&
					reportOptions.DisplayFlightSignature &&
					reportData.SignaturesContainer.ContainsKey(row.FlightId))
				{
					var signature = reportData.SignaturesContainer[row.FlightId];
					var signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin,
																					   signature, cell.Content);
					tableRow.Cells[cellIndex] = signatureRemarksCell;
				}
			}
		}

		/// <summary>
		/// Case-insensitive match on the field name; when nothing matches, FirstOrDefault gives
		/// null and IndexOf returns -1, which turns date-based page breaks off.
		/// </summary>
		private int GetColumnIndex(IEnumerable<RenderColumn> columns, string fieldName)
		{
			fieldName = fieldName.ToUpperInvariant();
			var column = columns.FirstOrDefault(c => c.Configuration.FieldName.ToUpperInvariant() == fieldName);
			return columns.ToList().IndexOf(column);
		}

		/// <summary>
		/// Formats each value against the column at the same position; the value count drives the
		/// loop, so there must be at least as many columns as values.
		/// </summary>
		private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
		{
			var result = new List<string>();
			for (int columnIndex = 0; columnIndex < rowValues.Count(); columnIndex++)
			{
				var rowValue = rowValues.ElementAt(columnIndex);
				var fieldConfiguration = columns.ElementAt(columnIndex).Configuration;
				var formattedValue = GetFormattedCellContent(rowValue, fieldConfiguration);
				result.Add(formattedValue);
			}

			return result.ToArray();
		}

		/// <summary>
		/// Builds five header rows: index numbers, section or standalone captions, subsections,
		/// sectioned captions, and totals brought forward. A null formattedForwardTotals means
		/// blank totals, and pageIndex -1, as used by the measuring table, adds neither the label
		/// nor the leading total cells.
		/// </summary>
		private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns, IEnumerable<string> formattedForwardTotals = null, int pageIndex = -1)
		{
			if (formattedForwardTotals == null)
			{
				formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty);
			}

			var uniqueSections = new HashSet<string>();
			PdfFlowTableStringCell lastCell = null;

			//first row
			var indexHeaderRow = table.HeaderRows.Add();
			foreach (var column in columns)
			{
				// indexNumber is instance state, so the numbering continues across calls.
				indexHeaderRow.Cells.Add(new PdfFlowTableStringCell(string.Format("({0})", indexNumber++)) { Font = regularFont });
			}

			//second row
			var mainHeaderRow = table.HeaderRows.Add();
			foreach (var column in columns)
			{
				var columnConfig = column.Configuration;
				if (string.IsNullOrWhiteSpace(columnConfig.Section))
				{
					// Standalone captions before the first section span rows two to five; after a
					// section they span only rows two to four, leaving a fifth-row cell for their
					// forward total.
					var rowSpan = uniqueSections.Any() ? 3u : 4u;
					mainHeaderRow.Cells.Add(new PdfFlowTableStringCell(columnConfig.Caption)
					{
						RowSpan = rowSpan,
					});
				}
				else
				{
					// Columns of one section must be adjacent, because a repeated section widens
					// the last section cell created.
					if (uniqueSections.Contains(columnConfig.Section))
					{
						lastCell.ColSpan = lastCell.ColSpan + 1;
						continue;
					}

					lastCell = new PdfFlowTableStringCell(columnConfig.Section);
					mainHeaderRow.Cells.Add(lastCell);

					if (string.IsNullOrWhiteSpace(columnConfig.SubSection))
					{
						// Without a subsection, the section cell also covers the third row.
						lastCell.RowSpan = 2;
					}

					uniqueSections.Add(columnConfig.Section);
				}
			}

			uniqueSections = new HashSet<string>();

			//third row
			var subSectionHeaderRow = table.HeaderRows.Add();
			foreach (var column in columns)
			{
				var columnConfig = column.Configuration;
				if (string.IsNullOrWhiteSpace(columnConfig.SubSection))
				{
					continue;
				}

				// Subsections are keyed together with their section, so DAY under two different
				// sections gives two cells.
				if (uniqueSections.Contains(columnConfig.Section +
											columnConfig.SubSection))
				{
					lastCell.ColSpan = lastCell.ColSpan + 1;
					continue;
				}

				lastCell = new PdfFlowTableStringCell(columnConfig.SubSection);
				subSectionHeaderRow.Cells.Add(lastCell);

				uniqueSections.Add(columnConfig.Section + columnConfig.SubSection);
			}

			//fourth row
			var captionHeaderRow = table.HeaderRows.Add();
			foreach (var column in columns)
			{
				var columnConfig = column.Configuration;
				// Standalone columns already show their caption in row two.
				if (string.IsNullOrWhiteSpace(columnConfig.Section))
				{
					continue;
				}

				var captionCell = new PdfFlowTableStringCell(columnConfig.Caption);
				captionHeaderRow.Cells.Add(captionCell);
			}

			//fifth row
			var strengthHeaderRow = table.HeaderRows.Add();

			int lastSectionIndex = 0;
			// Counts the leading standalone columns plus one. With five such columns it is 6: on
			// the first slice the label spans two columns and total cells are added only from
			// columnIndex 7 onward.
			var totalBroughtForwardIndex = columns.TakeWhile(c => string.IsNullOrWhiteSpace(c.Configuration.Section)).Count() + 1;

			for (int columnIndex = 0; columnIndex < columns.Count(); columnIndex++)
			{
				var column = columns.ElementAt(columnIndex);
				// On continuation slices every column gets a cell, showing the forward total where
				// the column has totals.
				if (lastSectionIndex > 1 || pageIndex > 0)
				{
					var captionCell = new PdfFlowTableStringCell { Font = regularFont };
					if (column.Configuration.HasTotals)
					{
						captionCell.Content = formattedForwardTotals.ElementAt(columnIndex);
					}

					if (pageIndex > 0 || columnIndex > totalBroughtForwardIndex)
					{
						strengthHeaderRow.Cells.Add(captionCell);
					}
					continue;
				}

				if (lastSectionIndex == 0 && pageIndex == 0)
				{
					lastSectionIndex++;
					var totalsBroughtForwardCell = new PdfFlowTableStringCell("Totals brought forward")
					{
						Font = regularFont,
						ColSpan = 2
					};
					strengthHeaderRow.Cells.Add(totalsBroughtForwardCell);
					continue;
				}

				lastSectionIndex++;
			}

			//Set rows height
			mainHeaderRow.MinHeight = sectionHeight;
			captionHeaderRow.MinHeight = captionHeight;
			// The index, subsection and totals rows get one font line plus vertical header
			// margins, while the section and caption rows take the computed sectionHeight and
			// captionHeight.
			var commonRowHeight = reportOptions.FontSize + reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
			subSectionHeaderRow.MinHeight = commonRowHeight;
			indexHeaderRow.MinHeight = commonRowHeight;
			strengthHeaderRow.MinHeight = commonRowHeight;

			StyleReportTableHeaderRow(mainHeaderRow);
			StyleReportTableHeaderRow(subSectionHeaderRow);
			StyleReportTableHeaderRow(captionHeaderRow);
			StyleReportTableHeaderRow(indexHeaderRow);
			StyleReportTableHeaderRow(strengthHeaderRow);
		}

		/// <summary>
		/// Applies HeaderInnerMargin to every header cell, matching the margins that
		/// CalculateMinHeaderRowHeight and CalculateColumnsOnPage allow for.
		/// </summary>
		private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
		{
			foreach (var cell in headerRow.Cells)
			{
				var stringCell = cell as PdfFlowTableStringCell;
				// Style string cells in the header.
				if (stringCell != null)
				{
					// Draw header text in black.
					stringCell.Color = new PdfBrush(PdfRgbColor.Black);

					// Draw header text in regular font.
					stringCell.Font = regularFont;

					// Allow multiline text in header columns.
					stringCell.Multiline = true;

					// Disable forced wrap for long words in header.
					stringCell.ForceLongWordsWrap = false;
				}

				// Align header column text horizontally to center.
				cell.HorizontalAlign = PdfGraphicAlign.Center;

				// Set inner margins.
				cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
			}
		}

		/// <summary>
		/// Turns a raw value into display text by field type, and null always yields an empty
		/// string. TIMEOFDAY values are cast directly to string, so they must already be strings.
		/// Unlisted types, such as ETCTEXT, fall back to Convert.ToString.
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
						var dateTimeValue = value == null ? (DateTime?)null : ObjectConverter.Convert<DateTime?>(value);
						// Dates use a fixed day/month/year pattern.
						result = DateHelper.FormatDateForDisplay(dateTimeValue, "dd/MM/yyyy");
					}
					break;
				case "FLIGHTTIME":
					{
						var doubleValue = Convert.ToDouble(value);
						result = FlightTimeHelper.ToFormattedString(doubleValue, reportOptions.FlightTimeFormat);
					}
					break;
				case "TIMEOFDAY":
					{
						var stringValue = (string)value;
						result = TimeOfDayHelper.GetTimeOfDayValue(stringValue, reportOptions.UtcFormat,
							reportOptions.MinuteGranularity, reportOptions.HideTimeType);
					}
					break;
				case "BOOL":
					{
						// True shows a check mark, and false leaves the cell empty.
						result = Convert.ToBoolean(value) ? "✓" : string.Empty;
					}
					break;
				default:
					{
						result = Convert.ToString(value);
					}
					break;
			}

			return result;
		}

		/// <summary>
		/// Default column set in display order: five standalone columns first, then sectioned
		/// groups with one standalone column among them, and remarks last. Adjacent entries that
		/// share Section and SubSection merge into one header cell, and FLIGHTDATE, LOCATION and
		/// ETCTEXT are the field names the layout code looks for.
		/// </summary>
		public static IEnumerable<FieldConfiguration> GetReportFields()
		{
			return new List<FieldConfiguration>
			{
				new FieldConfiguration { Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
				new FieldConfiguration { Caption = "Type", FieldName = "ACTYPE", FieldType = "ACTYPE" },
				new FieldConfiguration { Caption = "Registration", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
				new FieldConfiguration { Caption = "Pilot or Pilot in Command", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
				new FieldConfiguration { Caption = "Details of Flight", FieldName = "LOCATION", FieldType = "TEXT" },

				new FieldConfiguration { Section = "SUPERHEADER1", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "SUPERHEADER1", Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "SUPERHEADER1", Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "SUPERHEADER1", Caption = "HEADER4", FieldName = "FIELDNAME4", FieldType = "FIELDTYPE" },

				new FieldConfiguration { Section = "SUPERHEADER2", Caption = "HEADER5", FieldName = "FIELDNAME5", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "SUPERHEADER2", Caption = "HEADER6", FieldName = "FIELDNAME6", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "SUPERHEADER2", Caption = "HEADER7", FieldName = "FIELDNAME7", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Caption = "HEADER8", FieldName = "FIELDNAME8", FieldType = "FIELDTYPE" },

				new FieldConfiguration { Section = "Single engine aircraft", SubSection = "DAY", Caption = "Dual", FieldName = "DSEDUALTIME", FieldType = "FLIGHTTIME" },
				new FieldConfiguration { Section = "Single engine aircraft", SubSection = "DAY", Caption = "P\u2000in\u2000C", FieldName = "DSEPICTIME", FieldType = "FLIGHTTIME" },
				new FieldConfiguration { Section = "Single engine aircraft", SubSection = "DAY", Caption = "HEADER9", FieldName = "FIELDNAME9", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "Single engine aircraft", SubSection = "DAY", Caption = "Co-pilot", FieldName = "DSESICTIME", FieldType = "FLIGHTTIME" },

				new FieldConfiguration { Section = "Single engine aircraft", SubSection = "NIGHT", Caption = "Dual", FieldName = "NSEDUALTIME", FieldType = "FLIGHTTIME" },
				new FieldConfiguration { Section = "Single engine aircraft", SubSection = "NIGHT", Caption = "P\u2000in\u2000C", FieldName = "NSEPICTIME", FieldType = "FLIGHTTIME" },
				new FieldConfiguration { Section = "Single engine aircraft", SubSection = "NIGHT", Caption = "HEADER10", FieldName = "FIELDNAME10", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "Single engine aircraft", SubSection = "NIGHT", Caption = "Co-pilot", FieldName = "NSESICTIME", FieldType = "FLIGHTTIME" },

				new FieldConfiguration { Section = "Multi engine aircraft", SubSection = "DAY", Caption = "Dual", FieldName = "DMEDUALTIME", FieldType = "FLIGHTTIME" },
				new FieldConfiguration { Section = "Multi engine aircraft", SubSection = "DAY", Caption = "P\u2000in\u2000C", FieldName = "DMEPICTIME", FieldType = "FLIGHTTIME" },
				new FieldConfiguration { Section = "Multi engine aircraft", SubSection = "DAY", Caption = "HEADER11", FieldName = "FIELDNAME11", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "Multi engine aircraft", SubSection = "DAY", Caption = "Co-pilot", FieldName = "DMESICTIME", FieldType = "FLIGHTTIME" },

				new FieldConfiguration { Section = "Multi engine aircraft", SubSection = "NIGHT", Caption = "Dual", FieldName = "NMEDUALTIME", FieldType = "FLIGHTTIME" },
				new FieldConfiguration { Section = "Multi engine aircraft", SubSection = "NIGHT", Caption = "P\u2000in\u2000C", FieldName = "NMEPICTIME", FieldType = "FLIGHTTIME" },
				new FieldConfiguration { Section = "Multi engine aircraft", SubSection = "NIGHT", Caption = "HEADER12", FieldName = "FIELDNAME12", FieldType = "FIELDTYPE" },
				new FieldConfiguration { Section = "Multi engine aircraft", SubSection = "NIGHT", Caption = "Co-pilot", FieldName = "NMESICTIME", FieldType = "FLIGHTTIME" },

				new FieldConfiguration { Section = "Take-offs Landings", Caption = "Day", FieldName = "DTOLNDSUM", FieldType = "POSINTEGER" },
				new FieldConfiguration { Section = "Take-offs Landings", Caption = "Night", FieldName = "NTOLNDSUM", FieldType = "POSINTEGER" },

				new FieldConfiguration { Caption = "Remarks", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },
			};
		}
	}
}
