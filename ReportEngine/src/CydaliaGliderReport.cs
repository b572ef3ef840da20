/*
 * Builds a glider logbook as a paged PDF flow document. It sizes every column from its caption,
 * values and totals, packs the columns into horizontal page slices and the rows into vertical page
 * chunks, then renders one table page for each pair of row chunk and column slice. GeneratePages
 * sets the order: CalculateColumnsOnPage, then CalculateMinHeaderRowHeight (which fills the
 * captionHeight and sectionHeight fields that AddReportTableHeader reads), then
 * CalculateRowsOnPage (which appends running totals rows to each chunk), then GenerateSinglePage.
 * Row values are object sequences matched by position to the columns, and GetFormattedCellContent
 * turns each one into text according to its field type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportEngine.Helpers;
using UnitsNet;
using Vici.Core;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.FlowDocument.Actions;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
	/// <summary>
	/// Apart from the constructor, the only public entry is the static GetReportFields. Pages are
	/// produced through the GeneratePages override.
	/// </summary>
	public class CydaliaGliderReport : FlowReport
	{
		readonly CydaliaGliderReportOptions reportOptions;
		readonly CydaliaPilotReportData reportData;
		/// <summary>
		/// Snapshot of the column configurations. The code indexes a row's Values and
		/// reportData.PriorTotals by the same position as this array, so all three must stay
		/// aligned.
		/// </summary>
		readonly FieldConfiguration[] allColumns;
		readonly LogbookRowConfiguration[] allRows;
		/// <summary>
		/// Recomputed on every GenerateSinglePage call from the contact mode and logo, and used
		/// only within that call.
		/// </summary>
		double pageHeaderHeight;
		/// <summary>
		/// Set once in GeneratePages before any header is built, and used as the minimum height of
		/// the caption header row on every page.
		/// </summary>
		double captionHeight;
		/// <summary>
		/// Minimum height of the section header row. It follows the same life cycle as
		/// captionHeight.
		/// </summary>
		double sectionHeight;
		/// <summary>
		/// Compared against FieldName to find the remarks column. Some checks upper-case the field
		/// name first and some compare it exactly.
		/// </summary>
		readonly string remarksFieldName = "ETCTEXT";

		/// <summary>
		/// Copies Columns and Rows into arrays so the repeated indexed passes in the layout methods
		/// see a fixed order.
		/// </summary>
		public CydaliaGliderReport(CydaliaGliderReportOptions reportOptions, CydaliaPilotReportData reportData) : base(reportOptions, reportData)
		{
			this.reportOptions = reportOptions;
			this.reportData = reportData;
			this.allColumns = reportData.Columns.ToArray();
			this.allRows = reportData.Rows.ToArray();

			// Signatures are drawn as a finishing step on each page, independent of the table
			// flow.
			Document.PageCompleted += Document_PageCompleted;
		}

		/// <summary>
		/// Runs once for each page the flow document completes, and adds the pilot signature panel
		/// only when that option is on.
		/// </summary>
		void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
		{
			if (reportOptions.PilotsSignature)
				DrawPilotsSignature(e.Page);
		}

		/// <summary>
		/// Reduces the base height by one header line and, when signatures are shown, by the
		/// signature panel. The header line is the first column's caption measured on a single line
		/// plus the top and bottom header margins. Example: base 500, caption 10, margins 2 and 2
		/// gives 486; a 40 point signature panel then leaves 446. First() throws when there are no
		/// columns.
		/// </summary>
		protected override double GetAvailableHeight()
		{
			var availableHeight = base.GetAvailableHeight();
			var headerMargin = reportOptions.HeaderInnerMargin;
			var headerHeight = PdfTextEngine.MeasureString(allColumns.First().Caption, regularFont).Height + headerMargin.Top.DtpPoints + headerMargin.Bottom.DtpPoints;
			availableHeight -= headerHeight;

			if (reportOptions.PilotsSignature)
				availableHeight -= GetSignaturePanelHeight();

			return availableHeight;
		}

		internal override IEnumerable<FlowPage> GeneratePages()
		{
			// Columns must be split first, because both the header heights and the row measuring
			// depend on the column widths.
			var columnsOnPageMap = CalculateColumnsOnPage();
			var columnsHeaderHeight = CalculateMinHeaderRowHeight(columnsOnPageMap);
			captionHeight = columnsHeaderHeight.captionHeight;
			sectionHeight = columnsHeaderHeight.sectionHeight;

			// Each chunk already ends with its two totals rows when it comes back from this call.
			var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap);

			var result = new List<FlowPage>();
			// odd is toggled after every generated page across all row chunks, so parity
			// alternates over the whole output. Two column slices and two row chunks give false,
			// true, false, true.
			var odd = false;
			foreach (var rowsOnPage in rowsOnPageMap)
			{
				// skipRows and takeRows are offsets into each row's Values. They reset for every
				// row chunk, so column slice k gets the values after all columns of earlier
				// slices. Example: slices of 5 and 4 columns take values 0–4, then skip 5 and take
				// 4.
				var skipRows = 0;
				var takeRows = 0;

				var singlePages = new List<FlowPage>();
				foreach (var columnsOnPage in columnsOnPageMap)
				{
					var logbookViewPageDescriptor = new LogbookViewPageDescriptor()
					{
						PageNumber = rowsOnPage.Key
					};

					takeRows = columnsOnPage.Value.Count();
					logbookViewPageDescriptor.Columns = columnsOnPage.Value.ToArray();
					// The Select is lazy and its lambda reads skipRows and takeRows when it runs.
					// GenerateSinglePage materialises Rows before skipRows advances; enumerating
					// Rows again after that point would use the later offsets.
					logbookViewPageDescriptor.Rows = rowsOnPage.Value.Select(r => new RenderRow()
					{
						Height = r.Height,
						Type = r.Type,
						FlightId = r.FlightId,
						Values = r.Values.Skip(skipRows).Take(takeRows),
						Data = r.Data
					});
					// Slice index 0 is the leftmost slice. Only that slice gets the logo and
					// contact header content and the carried-forward label on the totals row.
					logbookViewPageDescriptor.PageIndex = columnsOnPage.Key;
					logbookViewPageDescriptor.IsOddPage = odd;

					// Each page copies Height, Type, FlightId and Data from the chunk's rows but
					// not DutyPeriodId.
					var singlePage = GenerateSinglePage(logbookViewPageDescriptor);
					singlePages.Add(singlePage);
					skipRows += takeRows;
					odd = !odd;
				}

				result.AddRange(singlePages);
			}

			return result;
		}

		FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
		{
			var result = new FlowPage
			{
				PageDescriptor = pageDescriptor
			};

			string contactFormattedText;
			// The contact mode decides both the text shown and the height it takes. Other modes
			// show no contact.
			switch (reportOptions.Contact)
			{
				case Contact.Name:
					pageHeaderHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
					contactFormattedText = reportData.ContactName;
					break;
				case Contact.FromSetup:
					pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont, 0).Height;
					contactFormattedText = reportData.ContactInfo;
					break;
				default:
					pageHeaderHeight = 0;
					contactFormattedText = string.Empty;
					break;
			}

			// The logo and contact share one line, so the taller of the two counts, plus the
			// bottom margin. Example: contact 24, logo 30, margin 6 gives 36. Without a logo, no
			// margin is added.
			if (IsLogoAvailable())
				pageHeaderHeight = System.Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;

			// With no contact and no logo, the page gets no header at all.
			if (pageHeaderHeight != 0)
			{
				var header = new PdfFlowDocumentHeader();

				// On other slices the header stays empty, but its top margin grows by
				// pageHeaderHeight so their tables start at the same height as on slice 0.
				if (pageDescriptor.PageIndex == 0)
				{
					var margin = reportOptions.GetPageMargin(result.PageDescriptor.IsOddPage);
					header.TopMargin = margin.Top.DtpPoints;

					// Without a logo, the contact text is placed alone in formatted content, with
					// the regular font set on its first text block.
					var image = GetLogoImage();
					if (image == null)
					{
						var formattedContent = new PdfFormattedContent(contactFormattedText);
						(formattedContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;

						var contactContent = new PdfFlowTextContent(formattedContent)
						{
							OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin)
						};
						header.Content.Add(contactContent);
					}
					else
					{
						// With a logo, a two-cell table holds the logo at logoHeight on the left
						// and the multiline contact text aligned to the far side.
						var logoHeaderContent = new PdfFlowTableContent(2);
						logoHeaderContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

						var headerRow = logoHeaderContent.Rows.AddRowWithCells(image, contactFormattedText);
						(headerRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
						(headerRow.Cells[1] as PdfFlowTableStringCell).Multiline = true;
						(headerRow.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
						headerRow.Cells[1].HorizontalAlign = PdfGraphicAlign.Far;

						header.Content.Add(logoHeaderContent);
					}
				}
				else
				{
					var margin = reportOptions.GetPageMargin(result.PageDescriptor.IsOddPage);
					header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
				}

				result.Header = header;
			}

			// The table gets one column per column of this slice.
			var columns = pageDescriptor.Columns.ToArray();

			var reportTable = CreateReportTable(columns.Count());

			var allRows = pageDescriptor.Rows.ToArray();

			// Every chunk carries a TotalsPriorThisPage row, added by CalculateRowsOnPage. Its
			// values are not drawn as a body row but fill the "." subsection cells in the header
			// as brought-forward figures.
			var toBeReforwardedTotals = allRows.Where(r => r.Type == RowType.TotalsPriorThisPage).FirstOrDefault().Values;

			var formattedForwardTotals = GetFormattedCells(toBeReforwardedTotals, columns);

			AddReportTableHeader(reportTable, columns, formattedForwardTotals, pageDescriptor.PageIndex);

			// Widths are absolute points taken from the measured RenderColumn widths, not
			// proportions of the table.
			for (int i = 0; i < reportTable.Columns.Count(); i++)
			{
				var col = reportTable.Columns[i];
				col.VerticalAlign = PdfGraphicAlign.Center;
				col.HorizontalAlign = PdfGraphicAlign.Center;
				col.Width = columns.ElementAt(i).Width;
				col.WidthIsRelativeToTable = false;
			}

			// Rows are drawn in chunk order: data rows, then the TotalsIncludingThisPage row. The
			// prior-totals row is skipped here because the header already shows it.
			for (var j = 0; j < allRows.Length; j++)
			{
				RenderRow row = allRows[j];

				if (row.Type == RowType.TotalsPriorThisPage)
					continue;

				var formattedCells = GetFormattedCells(row.Values, columns);

				// On slice 0 a totals row keeps only one cell before the first totals column. That
				// cell later spans all the leading columns as a label. Example: first totals
				// column at index 9 gives totalsStart 9, Skip(8) keeps cells 8 onward, and cell 0
				// spans 9 columns. On other slices totalsStart stays 0 and the cells match the
				// columns one for one.
				var totalsStart = 0;
				if (IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
				{
					var totalsRoot = GetFormattedCells(row.Values, columns);
					totalsStart = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
					formattedCells = totalsRoot.Skip(totalsStart - 1).ToArray(); // TotalsStart is index-1. Allows the dark line to be previous row and not this row
				}

				var tableRow = reportTable.Rows.AddRowWithCells(formattedCells);
				// The height measured in CalculateRowsOnPage is used as a minimum, so a row can
				// still grow.
				tableRow.MinHeight = row.Height;

				for (var i = 0; i < tableRow.Cells.Count; i++)
				{
					var cell = tableRow.Cells[i];
					var stringCell = (PdfFlowTableStringCell)cell;
					var fieldConfiguration = columns[i].Configuration;

					// Only the remarks column is aligned left; all others keep the centre
					// alignment set on the table columns.
					if (fieldConfiguration.FieldName.ToUpperInvariant() == remarksFieldName)
						cell.HorizontalAlign = PdfGraphicAlign.Near;

					// A flight with a stored signature gets its remarks cell replaced by a cell
					// holding the signature image and the remark text. The substitution matches
					// the one in AddRowWithCells, so the rendered height matches the measured one.
					if (fieldConfiguration.FieldName == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
					{
						var signatureImageBase64 = reportData.SignaturesContainer[row.FlightId];
						var signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signatureImageBase64, stringCell.Content);
						tableRow.Cells[i] = signatureRemarksCell;
					}

					if (IsTotalsRow(row.Type))
					{
						// Maps a cell index back to its column when leading cells were dropped.
						// Example: totalsStart 9 and i 1 give column 9.
						var columnIndex = totalsStart == 0 ? i : i + totalsStart - 1; //TotalsStart is index-1
						var realColumn = columns[columnIndex];
						cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

						// The first cell of a slice-0 totals row becomes a borderless, bold,
						// far-aligned label spanning the leading non-total columns.
						if (pageDescriptor.PageIndex == 0 && i == 0 && !realColumn.Configuration.HasTotals)
						{
							cell.ColSpan = (uint)totalsStart;
							cell.Borders.Top = null;
							cell.Borders.Left = null;
							cell.Borders.Right = null;
							cell.Borders.Bottom = null;
							stringCell = (PdfFlowTableStringCell)cell;
							stringCell.Content = "Flight Time Breakdowns carried forward";
							stringCell.HorizontalAlign = PdfGraphicAlign.Far;
							stringCell.Font = boldFont;
						}

						// The remarks column holds no total, so its cell in a totals row is left
						// without borders.
						if (realColumn.Configuration.FieldName == remarksFieldName)
						{
							cell.Borders.Top = null;
							cell.Borders.Left = null;
							cell.Borders.Right = null;
							cell.Borders.Bottom = null;
						}
					}
				}
			}

			result.Content.Add(reportTable);

			return result;
		}

		(double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			// Uses the tallest caption across the columns of all slices, so every page shares one
			// header height. Each caption is wrapped to its column width minus the horizontal
			// header padding, then the vertical padding and three border widths are added.
			// Example: tallest caption 20, margins 2 and 2, border 0.5 gives 20 + 4 + 1.5 = 25.5.
			var headerMargins = reportOptions.HeaderInnerMargin;
			var yPadding = headerMargins.Top.DtpPoints + headerMargins.Bottom.DtpPoints;
			var xPadding = headerMargins.Left.DtpPoints + headerMargins.Right.DtpPoints;
			var borderWidth = reportOptions.BorderWidth.DtpPoints * 3; // header has three rows that need borders

			var captionHeight = 0d; // Headings
			foreach (var column in columnsOnPageMap.SelectMany(c => c.Value))
			{
				var field = column.Configuration;
				var columnWidth = column.Width - xPadding;
				var fieldHeight = PdfTextEngine.GetStringHeight(field.Caption, regularFont, columnWidth);

				if (captionHeight < fieldHeight)
					captionHeight = fieldHeight;
			}
			captionHeight += yPadding + borderWidth; // add padding to the tallest and edges to row

			// Section widths are summed within each slice. A section split across two slices is
			// measured against the narrower part on each slice, which can make its label wrap and
			// raise the height.
			var sectionHeight = 0d; // Section
			foreach (var columnsKvp in columnsOnPageMap)
			{
				var sectionWidths = new Dictionary<string, double>();
				foreach (var column in columnsKvp.Value)
				{
					var section = column.Configuration.Section;
					if (!string.IsNullOrWhiteSpace(section))
					{
						if (sectionWidths.ContainsKey(section))
							sectionWidths[section] += column.Width; // add column width to its sections width
						else
							sectionWidths.Add(section, column.Width);
					}
				}

				foreach (var section in sectionWidths)
				{
					var width = section.Value - xPadding;
					var fieldHeight = PdfTextEngine.GetStringHeight(section.Key, regularFont, width);

					if (sectionHeight < fieldHeight)
						sectionHeight = fieldHeight;
				}
			}

			sectionHeight += yPadding + borderWidth; // add padding to the tallest and edges to row

			return (captionHeight, sectionHeight);
		}

		Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
		{
			// The lower bound on a column width scales with the font: an 8 point font gives 16
			// points. It is applied only inside the row loop, so with no rows the width comes from
			// the caption and totals alone.
			var minWidth = reportOptions.FontSize * 2;

			var totalColumns = new List<RenderColumn>();
			for (var i = 0; i < allColumns.Length; i++)
			{
				var column = allColumns[i];
				// Starts from the widest single word of the caption in bold, so captions may wrap
				// between words but never inside a word.
				var columnWidth = GetTextMaxWidth(column.Caption);
				// For total columns, the prior total plus every row value is summed so the width
				// also fits the largest forwarded total.
				var sumTotal = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0d;

				foreach (var row in allRows)
				{
					var rowValues = row.Values.ToArray();
					var maxWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(rowValues[i], column), regularFont).Width;
					if (columnWidth < maxWidth)
						columnWidth = maxWidth;

					if (columnWidth < minWidth)
						columnWidth = minWidth;

					if (column.HasTotals)
						sumTotal += Convert.ToDouble(rowValues[i]);
				}

				// A zero sum is not measured, because it needs no extra width.
				if (sumTotal != 0)
				{
					var sumWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(sumTotal, column), regularFont).Width;
					if (columnWidth < sumWidth)
						columnWidth = sumWidth;
				}

				var cellsMargin = reportOptions.CellInnerMargin;
				var cellsXPadding = cellsMargin.Right.DtpPoints + cellsMargin.Left.DtpPoints;
				var headerMargins = reportOptions.HeaderInnerMargin;
				var headerXPadding = headerMargins.Right.DtpPoints + headerMargins.Left.DtpPoints;
				// Columns use whichever horizontal padding is larger, cell or header. Example:
				// cell 2 + 2 = 4 and header 3 + 3 = 6 gives 6.
				var cellPadding = System.Math.Max(cellsXPadding, headerXPadding);

				columnWidth += cellPadding;

				// The remarks column gets a fixed 250 points, replacing both the measured width
				// and the padding.
				if (column.FieldName.ToUpperInvariant() == remarksFieldName)
					columnWidth = 250; //Default width of remakrs column

				totalColumns.Add(new RenderColumn()
				{
					Width = columnWidth,
					Configuration = column
				});
			}

			// Sums the column widths of each section across all columns to compare them with the
			// section label.
			var sectionWidths = new Dictionary<string, double>();
			foreach (var column in totalColumns)
			{
				var section = column.Configuration.Section;
				if (!string.IsNullOrWhiteSpace(section))
				{
					if (sectionWidths.ContainsKey(section))
						sectionWidths[section] += column.Width; // add column width to its sections width
					else
						sectionWidths.Add(section, column.Width);
				}
			}

			// If a section label's widest word is wider than its columns together, the shortfall
			// is shared evenly. Example: two 30 point columns under an 80 point label each gain
			// 10, for 80 in total. Columns are matched to a section case-insensitively.
			foreach (var column in totalColumns)
			{
				var field = column.Configuration;
				var sectionWidth = GetTextMaxWidth(field.Section);
				var section = field.Section;
				if (!string.IsNullOrWhiteSpace(section) && sectionWidth > sectionWidths[section])
				{
					var columnsInSection = totalColumns.Where(c => c.Configuration.Section.ToUpperInvariant() == field.Section.ToUpperInvariant());
					var addForEach = (sectionWidth - sectionWidths[section]) / columnsInSection.Count();
					foreach (var col in columnsInSection)
					{
						col.Width = col.Width + addForEach;
					}
					sectionWidths[section] = sectionWidth;
				}
			}

			// Greedy packing: a column joins the current slice while the running width stays
			// strictly below the available width; otherwise it starts the next slice. Example:
			// widths 200, 200 and 150 with 500 available give slices {200, 200} and {150}. A first
			// column wider than the page leaves slice 0 empty.
			var columnsOnPageMap = new List<RenderColumn>();
			var columnsOnPage = new Dictionary<int, IEnumerable<RenderColumn>>();
			var pageIndex = 0;
			double currentWidthOnPage = 0;
			var availableWidth = GetAvailableWidth();
			for (var i = 0; i < totalColumns.Count; i++)
			{
				var column = totalColumns[i];
				currentWidthOnPage += column.Width;

				if (currentWidthOnPage < availableWidth)
				{
					columnsOnPageMap.Add(column);
				}
				else
				{
					columnsOnPage[pageIndex] = columnsOnPageMap;
					columnsOnPageMap = new List<RenderColumn> { column };
					currentWidthOnPage = column.Width;
					pageIndex++;
				}
			}

			// The last slice is stored after the loop, so the map always has at least one entry.
			columnsOnPage[pageIndex] = columnsOnPageMap.ToArray();
			return columnsOnPage;
		}

		Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			var rowsOnPage = new List<RenderRow>();
			var totalRowsOnPage = new Dictionary<int, List<RenderRow>>();
			var pageIndex = 0;

			// Measuring uses all columns in one table, ignoring the slices, so one row height
			// serves every slice.
			var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();
			var templateTable = CreateReportTable(allColumns.Count());
			AddReportTableHeader(templateTable, columns);
			// This budget, after the header and reserve are taken off, is used for every chunk,
			// not just the first.
			var freeSpaceOnFirstPage = GetAvailableHeight();
			var templateTableHeight = templateTable.GetContentHeight(int.MaxValue);
			freeSpaceOnFirstPage -= templateTableHeight;

			templateTable = CreateReportTable(allColumns.Count());
			// The template row holds digit strings, so its height is one plain line. That height
			// is also given later to both totals rows.
			var templateRow = templateTable.Rows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray()); //add a row so theres no height issue
			var templateRowHeight = templateTable.GetContentHeight(int.MaxValue);
			freeSpaceOnFirstPage -= (templateRowHeight * 2); //even with minheight theres an issue when there is not a whole row available

			// An empty table with the real widths gives the baseline that each added row is
			// measured against.
			templateTable = CreateReportTable(allColumns.Count());
			SetColumnsWidth(templateTable, columns);
			var templateRowsHeight = templateTable.GetContentHeight(int.MaxValue, true);

			for (var i = 0; i < allRows.Count(); i++)
			{
				var row = allRows[i];
				// A row's height is the growth of the cumulative table height after adding it,
				// capped at the page budget.
				AddRowWithCells(templateTable, row, columns);
				var templateRowsHeightWithTarget = templateTable.GetContentHeight(int.MaxValue, true);
				var actualRowHeight = System.Math.Min(templateRowsHeightWithTarget - templateRowsHeight, freeSpaceOnFirstPage);
				templateRowsHeight = templateRowsHeightWithTarget;

				// The fit check compares the cumulative height of this chunk with the budget, so a
				// row that would reach the budget starts a new chunk.
				var rowFitOnCurrentPage = templateRowsHeightWithTarget < freeSpaceOnFirstPage;

				var mappingRow = new RenderRow()
				{
					Height = actualRowHeight,
					Type = RowType.Data,
					FlightId = row.FlightId,
					DutyPeriodId = row.DutyPeriodId,
					Values = row.Values
				};

				if (rowFitOnCurrentPage)
				{
					rowsOnPage.Add(mappingRow);
				}
				else
				{
					totalRowsOnPage[pageIndex] = rowsOnPage;
					rowsOnPage = new List<RenderRow> { mappingRow };
					pageIndex++;

					// The new chunk's template table holds only the overflowing row, so cumulative
					// height restarts from that row.
					templateTable = CreateReportTable(allColumns.Count());
					SetColumnsWidth(templateTable, columns);
					AddRowWithCells(templateTable, row, columns);
					templateRowsHeight = templateTable.GetContentHeight(int.MaxValue, true);
				}
			}

			totalRowsOnPage[pageIndex] = rowsOnPage;
			// Running totals start from the prior totals. The reforwarded array holds the totals
			// as they stood before the current chunk.
			var toBeReforwardedTotals = reportData.PriorTotals.ToArray();
			var forwardedTotals = reportData.PriorTotals.ToArray();

			foreach (var rowsOnPageKvp in totalRowsOnPage)
			{
				foreach (var row in rowsOnPageKvp.Value)
				{
					// Values are added into the running totals by field type: FLIGHTNUMBER is not
					// totalled, FLIGHTDISTANCE is added as a double, other distances as integers,
					// and types not listed are left unchanged.
					for (var i = 0; i < row.Values.Count(); i++)
					{
						var column = allColumns.ElementAt(i);
						var value = row.Values.ElementAt(i);

						switch (column.FieldType)
						{
							case "POSINTEGER":
								if (column.FieldName != "FLIGHTNUMBER")
								{
									forwardedTotals[i] = CalculateTotal(forwardedTotals[i], Convert.ToInt32(value));
									break;
								}
								break;
							case "FLIGHTTIME":
							case "FLIGHTHOUR":
							case "FLIGHTMINUTE":
							case "MONEY":
								forwardedTotals[i] = CalculateTotal(forwardedTotals[i], Convert.ToDouble(value));
								break;
							case "DISTANCE":
								if (column.FieldName == "FLIGHTDISTANCE")
								{
									forwardedTotals[i] = CalculateTotal(forwardedTotals[i], Convert.ToDouble(value));
									break;
								}
								forwardedTotals[i] = CalculateTotal(forwardedTotals[i], Convert.ToInt32(value));
								break;
							default:
								break;
						}
					}
				}

				// Totals after this chunk's rows. Example: prior PIC 10 and rows of 1 and 2 give
				// 13 here and 10 in the next row; the next chunk's prior row then shows 13.
				rowsOnPageKvp.Value.Add(new RenderRow()
				{
					Height = templateRowHeight,
					Type = RowType.TotalsIncludingThisPage,
					Values = forwardedTotals.ToArray()
				});

				rowsOnPageKvp.Value.Add(new RenderRow()
				{
					Height = templateRowHeight,
					Type = RowType.TotalsPriorThisPage,
					Values = toBeReforwardedTotals.ToArray()
				});

				// Copied so that the values stored for this chunk do not change as forwardedTotals
				// keeps being updated.
				toBeReforwardedTotals = forwardedTotals.ToArray();
			}

			return totalRowsOnPage;
		}

		/// <summary>
		/// Every table, measuring or rendered, is built here, so border, minimum row height and
		/// default cell settings stay identical in both.
		/// </summary>
		PdfFlowTableContent CreateReportTable(int columnsCount)
		{
			PdfFlowTableContent reportTable = new PdfFlowTableContent(columnsCount);
			reportTable.Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints);
			reportTable.MinRowHeight = reportOptions.MinRowHeight.DtpPoints;
			var defaultCell = reportTable.DefaultCell as PdfFlowTableStringCell;
			defaultCell.Font = regularFont;
			defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
			defaultCell.Multiline = true;
			defaultCell.ForceLongWordsWrap = false;
			return reportTable;
		}

		void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns, IEnumerable<string> formattedForwardTotals = null, int pageIndex = -1)
		{
			// Without forward totals, the "." subsection cells become empty, which is how the
			// measuring header is built.
			if (formattedForwardTotals == null)
				formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty);
			var encounteredSections = new HashSet<string>();
			PdfFlowTableStringCell lastCell = null;

			// The header has three rows: sections, subsections and captions. A column without a
			// section gets one caption cell spanning four rows.
			var sectionRow = table.HeaderRows.Add();
			for (int i = 0; i < columns.Count(); i++)
			{
				FieldConfiguration field = columns.ElementAt(i).Configuration;
				if (string.IsNullOrWhiteSpace(field.Section))
				{
					var rowSpan = 4;
					var cell = new PdfFlowTableStringCell(field.Caption)
					{
						RowSpan = (uint)rowSpan,
						Font = regularFont,
						Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
					};
					PdfFlowTableStringCell cellSection = cell;
					sectionRow.Cells.Add(cellSection);

					if (cellSection.Content == "\u200C")
					{
						cellSection.Borders.Top = null;
						cellSection.Borders.Bottom = null;
						cellSection.Borders.Left = null;
						cellSection.Borders.Right = null;
					}
					lastCell = null;
				}
				else
				{
					// Only adjacent columns of the same section merge. lastCell is reset after a
					// sectionless column, so a section that recurs later gets a new cell.
					if (lastCell?.Content == field.Section)
					{
						lastCell.ColSpan++;
					}
					else
					{
						PdfFlowTableStringCell cell = lastCell = new PdfFlowTableStringCell(field.Section)
						{
							Font = boldFont,
							Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
						};
						sectionRow.Cells.Add(lastCell);

						if (lastCell.Content == "\u200C")
						{
							lastCell.Borders.Top = null;
							lastCell.Borders.Bottom = null;
							lastCell.Borders.Left = null;
							lastCell.Borders.Right = null;
						}

						// A section with no subsection spans two rows, filling the subsection row
						// beneath it.
						if (string.IsNullOrWhiteSpace(field.SubSection))
							lastCell.RowSpan = 2;

						encounteredSections.Add(field.Section);
					}
				}
			}

			// Only the "Flight Time Breakdowns brought forward" label is recorded, so it is the
			// only subsection that merges across columns. Every other subsection, including each
			// ".", gets its own cell.
			encounteredSections = new HashSet<string>();
			var subSectionRow = table.HeaderRows.Add();
			for (int i = 0; i < columns.Count(); i++)
			{
				FieldConfiguration field = columns.ElementAt(i).Configuration;
				if (!string.IsNullOrWhiteSpace(field.SubSection))
				{
					if (encounteredSections.Contains(field.Section + field.SubSection))
					{
						lastCell.ColSpan++;
					}
					else
					{
						PdfFlowTableStringCell cell = lastCell = new PdfFlowTableStringCell(field.SubSection)
						{
							Font = regularFont,
							Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
						};
						subSectionRow.Cells.Add(lastCell);

						if (lastCell.Content == "\u200C")
						{
							lastCell.Borders.Top = null;
							lastCell.Borders.Bottom = null;
							lastCell.Borders.Left = null;
							lastCell.Borders.Right = null;
						}

						if (lastCell.Content == "Flight Time Breakdowns brought forward")
						{
							lastCell.HorizontalAlign = PdfGraphicAlign.Far;
							lastCell.Borders.Top = null;
							lastCell.Borders.Bottom = null;
							lastCell.Borders.Left = null;
							lastCell.Borders.Right = null;
							lastCell.Font = boldFont;
							encounteredSections.Add(field.Section + field.SubSection);
						}

						// A "." subsection is replaced by the formatted brought-forward total for
						// that column position.
						if (lastCell.Content == ".")
							lastCell.Content = formattedForwardTotals.ElementAt(i);
					}
				}
			}

			// Only sectioned columns add a caption cell here, because sectionless columns are
			// already covered by their four-row cell.
			var columnRow = table.HeaderRows.Add();
			lastCell = null;
			for (int i = 0; i < columns.Count(); i++)
			{
				FieldConfiguration field = columns.ElementAt(i).Configuration;
				if (!string.IsNullOrWhiteSpace(field.Section))
				{
					lastCell = new PdfFlowTableStringCell(field.Caption)
					{
						Font = boldFont
					};
					columnRow.Cells.Add(lastCell);
				}
			}

			sectionRow.MinHeight = sectionHeight;
			columnRow.MinHeight = captionHeight;
			// The subsection row is one font size tall plus the vertical header margins. Example:
			// 8 + 2 + 2 = 12.
			var subSectionHeight = reportOptions.FontSize + reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
			subSectionRow.MinHeight = subSectionHeight;

			StyleReportTableHeaderRow(sectionRow);
			StyleReportTableHeaderRow(subSectionRow);
			StyleReportTableHeaderRow(columnRow);
		}

		/// <summary>
		/// Applies the same header styling to every cell. Non-text cells get only the vertical
		/// alignment and margins.
		/// </summary>
		void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
		{
			foreach (PdfFlowTableCell cell in headerRow.Cells)
			{
				var tcell = cell as PdfFlowTableStringCell;
				if (tcell != null)
				{
					tcell.Color = new PdfBrush(PdfRgbColor.Black);
					tcell.Multiline = true;
					tcell.ForceLongWordsWrap = false;
				}
				cell.VerticalAlign = PdfGraphicAlign.Center;
				cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
			}
		}

		/// <summary>
		/// Used only for measuring. It adds a formatted row and swaps in the signature cell just as
		/// GenerateSinglePage does, so measured heights include signature images.
		/// </summary>
		void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
		{
			var cells = GetFormattedCells(row.Values, columns);
			var tableRow = table.Rows.AddRowWithCells(cells);

			for (var i = 0; i < tableRow.Cells.Count; i++)
			{
				var cell = tableRow.Cells[i];
				var stringCell = cell as PdfFlowTableStringCell; //signature image cell has no cell as PdfFlowTableStringCell property

				if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName && reportOptions.DisplayFlightSignature && reportData.SignaturesContainer.ContainsKey(row.FlightId))
				{
					var signatureImageBase64 = reportData.SignaturesContainer[row.FlightId];
					var signatureRemarksCell = GetSignatureRemarksCell(reportOptions.FlightSignatureSize, reportOptions.CellInnerMargin, signatureImageBase64, stringCell.Content);
					tableRow.Cells[i] = signatureRemarksCell;
				}
			}
		}

		double GetTextMaxWidth(string text)
		{
			var longestWord = text.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current);
			var result = PdfTextEngine.MeasureString(longestWord, boldFont).Width;

			return result;
		}

		string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns)
		{
			var formattedCells = new List<string>();
			// Pairs each value with the column at the same position, so columns must be at least
			// as many as values.
			for (var i = 0; i < rowValues.Count(); i++)
			{
				var value = rowValues.ElementAt(i);
				var column = columns.ElementAt(i).Configuration;
				var formattedCell = GetFormattedCellContent(value, column);

				formattedCells.Add(formattedCell);
			}

			return formattedCells.ToArray();
		}

		string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration)
		{
			var formattedCell = string.Empty;

			// A null value shows as an empty cell for every field type.
			if (value == null)
				return formattedCell;

			switch (fieldConfiguration.FieldType)
			{
				case "DATE":
					formattedCell = DateHelper.FormatDateForDisplay(ObjectConverter.Convert<DateTime?>(value), "dd/MM/yy");
					break;
				case "POSINTEGER":
					// Flight numbers are shown as plain text rather than through the positive
					// integer formatting.
					if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
					{
						formattedCell = Convert.ToString(value);
						break;
					}
					formattedCell = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
					break;
				case "FLIGHTTIME":
					formattedCell = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
					break;
				case "FLIGHTHOUR":
					formattedCell = FlightTimeHelper.ToHoursString(Convert.ToDouble(value));
					break;
				case "FLIGHTMINUTE":
					formattedCell = FlightTimeHelper.ToMinutesString(Convert.ToDouble(value));
					break;
				case "MONEY":
					formattedCell = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
					break;
				case "DISTANCE":
					if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
					{
						formattedCell = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
						break;
					}
					formattedCell = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
					break;
				case "TIMEOFDAY":
					formattedCell = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
					break;
				case "BOOL":
					// True shows a check mark; false shows nothing.
					formattedCell = Convert.ToBoolean(value) ? "✓" : string.Empty;
					break;
				// Unknown field types fall back to the value's plain string form.
				default:
					formattedCell = Convert.ToString(value);
					break;
			}

			return formattedCell;
		}

		bool IsTotalsRow(RowType type) => type == RowType.TotalsIncludingThisPage || type == RowType.TotalsPriorThisPage;

		/// <summary>
		/// Fixed column layout for this report. The first nine columns share the marker section and
		/// one "brought forward" subsection label. The PIC and Under Instruction pairs use "."
		/// subsections so they show forwarded totals, and each pair reads one field as both Hrs and
		/// Mins.
		/// </summary>
		public static IEnumerable<FieldConfiguration> GetReportFields()
		{
			return new List<FieldConfiguration>()
			{
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "HEADER1", FieldName = "FIELDNAME1", FieldType = "FIELDTYPE" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "Date", FieldName = "FLIGHTDATE", FieldType = "DATE" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "Glider/Aircraft\u2000Type", FieldName = "ACTYPE", FieldType = "ACTYPE" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "Registration", FieldName = "ACREG", FieldType = "ACREGISTRATION" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "Take-Off\u2000Location", FieldName = "DEPARTUREAIRPORT", FieldType = "AIRPORT" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "Landing\u2000Location", FieldName = "ARRIVALAIRPORT", FieldType = "AIRPORT" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "HEADER2", FieldName = "FIELDNAME2", FieldType = "FIELDTYPE" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "Crew Capacity", FieldName = "HOLDERSOPERATINGCAPACITY", FieldType = "HOPCAPACITY" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "Flight Time Breakdowns brought forward", Caption = "PIC Name", FieldName = "NAMEOFPIC", FieldType = "PERSON" },
				new FieldConfiguration() { Section = "PIC", SubSection = ".", Caption = "Hrs", FieldName = "PICTIME", FieldType = "FLIGHTHOUR" },
				new FieldConfiguration() { Section = "PIC", SubSection = ".", Caption = "Mins", FieldName = "PICTIME", FieldType = "FLIGHTMINUTE" },
				new FieldConfiguration() { Section = "Under Instruction", SubSection = ".", Caption = "Hrs", FieldName = "INSTRUCTORTIME", FieldType = "FLIGHTHOUR" },
				new FieldConfiguration() { Section = "Under Instruction", SubSection = ".", Caption = "Mins", FieldName = "INSTRUCTORTIME", FieldType = "FLIGHTMINUTE" },
				new FieldConfiguration() { Section = "\u200C", Caption = "HEADER3", FieldName = "FIELDNAME3", FieldType = "FIELDTYPE" },
				new FieldConfiguration() { Section = "\u200C", SubSection = "\u200C", Caption = "REMARKS", FieldName = "ETCTEXT", FieldType = "ETCTEXT" },
			};
		}
	}
}
