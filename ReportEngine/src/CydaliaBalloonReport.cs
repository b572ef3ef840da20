/*
 * Lays out a balloon or airship pilot logbook as a flow PDF in which wide tables are split across
 * several facing pages. Column widths come first, from the measured text of the captions and the
 * formatted values. Columns are then grouped into horizontal slices that fit the page width, and
 * rows are grouped into vertical pages by measuring how much a scratch table grows as each row is
 * added. Each vertical page gets totals rows for the page and the running total, plus a grand
 * total row. Finally a page is built for every pair of row page and column slice. The header
 * heights and the index counter are kept in fields that the measuring and rendering steps share,
 * so those steps must run in a set order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportEngine.Helpers;
using UnitsNet;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.FlowDocument;
using Vici.Core;

namespace ReportEngine
{
	/// <summary>
	/// Report built on FlowReport. Its constructor keeps the options and data, GeneratePages
	/// returns the finished pages, and GetReportFields supplies the default column list.
	/// </summary>
	public class CydaliaBalloonReport : FlowReport
	{
		/// <summary>
		/// Drives margins, fonts, border widths, signature display and value formatting throughout
		/// the layout and rendering steps.
		/// </summary>
		private readonly CydaliaBalloonReportOptions reportOptions;
		/// <summary>
		/// Source of the columns, rows, prior totals, signatures and contact text that the layout
		/// reads.
		/// </summary>
		private readonly CydaliaPilotReportData reportData;
		/// <summary>
		/// Column definitions in display order; index i here matches index i in every row's Values.
		/// </summary>
		private readonly FieldConfiguration[] allColumns;
		/// <summary>
		/// Data rows in report order; paging keeps this order and only cuts it into consecutive
		/// groups.
		/// </summary>
		private readonly LogbookRowConfiguration[] allRows;
		/// <summary>
		/// Set again at the start of every GenerateSinglePage call, so it only holds the value for
		/// the page being built.
		/// </summary>
		private double pageHeaderHeight;
		/// <summary>
		/// Minimum height of the caption header row, computed once in GeneratePages before any
		/// header is added.
		/// </summary>
		private double captionHeight;
		/// <summary>
		/// Minimum height of the section header row, computed alongside captionHeight and read by
		/// AddReportTableHeader.
		/// </summary>
		private double sectionHeight;
		/// <summary>
		/// Running "(n)" counter for the index header row. GeneratePages resets it to 1 for each
		/// row page, so numbering carries on across the column slices of that page.
		/// </summary>
		private int headerIndexNumber;

		/// <summary>
		/// Upper-case field name of the remarks column, which gets a fixed width, left alignment, a
		/// flight signature and the brought or carried forward labels.
		/// </summary>
		private readonly string remarksFieldName = "ETCTEXT";

		/// <summary>
		/// Column and row sequences are copied to arrays once, so later index-based access does not
		/// enumerate them again.
		/// </summary>
		public CydaliaBalloonReport(CydaliaBalloonReportOptions reportOptions, CydaliaPilotReportData reportData) : base(reportOptions, reportData)
		{
			this.reportOptions = reportOptions;
			this.reportData = reportData;

			allColumns = reportData.Columns.ToArray();
			allRows = reportData.Rows.ToArray();

			// The handler runs as each flow page is finished, which lets the pilot signature be
			// drawn on top of whatever content the page received.
			Document.PageCompleted += Document_PageCompleted;
		}

		/// <summary>
		/// Draws the pilot signature panel on every completed page, but only while the
		/// PilotsSignature option is on.
		/// </summary>
		private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
		{
			if (reportOptions.PilotsSignature)
				DrawPilotsSignature(e.Page);
		}

		/// <summary>
		/// Shrinks the base content height so the rows never run into the space kept at the foot of
		/// the page.
		/// </summary>
		protected override double GetAvailableHeight()
		{
			var height = base.GetAvailableHeight();

			var margin = reportOptions.HeaderInnerMargin;
			// Reserves one line of text, measured on the first column's caption, plus the header
			// top and bottom inner margins. This throws if the report has no columns.
			var signatureHeight = PdfTextEngine.MeasureString(allColumns.First().Caption, regularFont).Height + margin.Top.DtpPoints + margin.Bottom.DtpPoints;
			height -= signatureHeight;

			// The signature panel is reserved only when it will actually be drawn, matching the
			// check in Document_PageCompleted.
			if (reportOptions.PilotsSignature)
				height -= GetSignaturePanelHeight();

			return height;
		}
		/// <summary>
		/// Pages are emitted row page by row page, and within each one column slice by column
		/// slice. With two slices the output runs rows 1 left, rows 1 right, rows 2 left, and so
		/// on.
		/// </summary>
		internal override IEnumerable<FlowPage> GeneratePages()
		{
			// This order is needed: the header heights must be set before CalculateRowsOnPage
			// measures a header, because AddReportTableHeader reads captionHeight and
			// sectionHeight from the fields.
			var columnsOnPageMap = CalculateColumnsOnPage();

			(captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);
			var rowsOnPageMap = CalculateRowsOnPage(columnsOnPageMap); //key is page index, each row has height

			var pages = new List<FlowPage>();
			bool isOddPage = false;
			foreach (var rowsOnPage in rowsOnPageMap)
			{
				// Although named for rows, skipRows and takeRows slice each row's Values by
				// column. With slices of 9 and 6 columns, the first page takes Skip(0).Take(9) and
				// the second takes Skip(9).Take(6).
				int skipRows = 0;
				int takeRows = 0;
				// Reset per row page so that the "(n)" indices on facing slices of the same rows
				// form one sequence starting at 1.
				headerIndexNumber = 1;

				var pagesOnSide = new List<FlowPage>();
				foreach (var columnsOnPage in columnsOnPageMap)
				{
					var pageDescriptor = new LogbookViewPageDescriptor
					{
						PageNumber = rowsOnPage.Key,
					};

					// The slice's column count sets how many values each row contributes to this
					// page.
					takeRows = columnsOnPage.Value.Count();
					pageDescriptor.Columns = columnsOnPage.Value.ToArray();
					// The projection is lazy, but skipRows and takeRows are captured variables
					// that change after this loop step. The values stay right only because
					// GenerateSinglePage materialises Rows with ToArray before the next step
					// changes them.
					pageDescriptor.Rows = rowsOnPage.Value.Select(r => new RenderRow
					{
						Height = r.Height,
						Type = r.Type,
						FlightId = r.FlightId,
						Values = r.Values.Skip(skipRows).Take(takeRows),
						Data = r.Data
					});
					pageDescriptor.PageIndex = columnsOnPage.Key;
					// Flipped after every generated page across all row pages, so the odd and even
					// margins alternate through the whole document order.
					pageDescriptor.IsOddPage = isOddPage;

					var page = GenerateSinglePage(pageDescriptor);
					pagesOnSide.Add(page);

					// Advances the value offset past this slice's columns for the next slice of
					// the same rows.
					skipRows += takeRows;
					isOddPage = !isOddPage;
				}

				pages.AddRange(pagesOnSide);
			}
			return pages;
		}

		/// <summary>
		/// Builds one page: an optional header with contact text or logo, then a table of three
		/// totals header rows, the section, subsection and caption rows, the data rows and the
		/// totals rows. Only the first column slice (PageIndex 0) carries the visible header text
		/// and the grand total wording.
		/// </summary>
		private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
		{
			var page = new FlowPage();
			page.PageDescriptor = pageDescriptor;

			string headerText;
			// Contact selects the header source. A single name is measured as one line, the setup
			// text is measured across multiple lines, and any other value gives no text header.
			switch (reportOptions.Contact)
			{
				case Contact.Name:
					pageHeaderHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
					headerText = reportData.ContactName;
					break;
				case Contact.FromSetup:
					pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
					headerText = reportData.ContactInfo;
					break;
				default:
					pageHeaderHeight = 0;
					headerText = string.Empty;
					break;
			}
			// With a logo, the header is as tall as the larger of the text and the logo, plus the
			// bottom margin. Without a logo, no bottom margin is added here.
			if (IsLogoAvailable())
				pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;

			// A zero height means neither text nor logo, so the page keeps the default header from
			// FlowPage.
			if (pageHeaderHeight != 0)
			{
				var header = new PdfFlowDocumentHeader();
				//first page has header row with "from" info
				if (pageDescriptor.PageIndex == 0)
				{
					// The margin depends on the odd/even flag, so facing pages can use mirrored
					// margins.
					var margin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = margin.Top.DtpPoints;

					var logoImage = GetLogoImage();
					if (logoImage == null)
					{
						var formatedContent = new PdfFormattedContent(headerText);
						(formatedContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont; ;

						var organizationProfileContent = new PdfFlowTextContent(formatedContent);
						organizationProfileContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

						header.Content.Add(organizationProfileContent);
					}
					else
					{
						//header with table cell image
						var contentTable = new PdfFlowTableContent(2);
						contentTable.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

						var headerRow = contentTable.Rows.AddRowWithCells(logoImage, headerText);
						(headerRow.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
						(headerRow.Cells[1] as PdfFlowTableStringCell).Multiline = true;
						(headerRow.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
						headerRow.Cells[1].HorizontalAlign = PdfGraphicAlign.Far;

						header.Content.Add(contentTable);
					}
				}
				else //for pages other than first , just add empty header, so the content could go bellow page header
				{
					// Later slices get only extra top margin equal to pageHeaderHeight, so their
					// tables start at the same height as the first slice's table and the rows line
					// up across facing pages.
					var margin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
				}

				page.Header = header;
			}

			var columns = pageDescriptor.Columns.ToArray();
			var table = CreateReportTable(columns.Count());

			var rows = pageDescriptor.Rows.ToArray();
			// CalculateRowsOnPage adds one TotalsPriorThisPage row to every row page, so
			// FirstOrDefault finds it here. Formatting it as totals turns flight times into
			// "hours|minutes" strings for the header rows to split.
			var totalsPriorThisPage = rows.Where(r => r.Type == RowType.TotalsPriorThisPage).FirstOrDefault().Values;
			var formattedForwardTotals = GetFormattedCells(totalsPriorThisPage, columns, true);

			// Passing the page index lets the first slice merge its leading columns that carry no
			// totals into blank spanning cells.
			AddReportTableHeader(table, columns, formattedForwardTotals, pageDescriptor.PageIndex);

			//adjust columns width
			for(int i = 0; i < table.Columns.Count(); i++)
			{
				// Widths are absolute points from CalculateColumnsOnPage, so every page of a slice
				// uses the same widths that were measured during paging.
				var tableColumn = table.Columns[i];
				tableColumn.VerticalAlign = PdfGraphicAlign.Center;
				tableColumn.HorizontalAlign = PdfGraphicAlign.Center;
				tableColumn.Width = columns.ElementAt(i).Width;
				tableColumn.WidthIsRelativeToTable = false;
			}
			//fill the rows
			for (int i = 0; i < rows.Length; i++)
			{
				// Row types here are Data plus the five totals types appended by
				// CalculateRowsOnPage; the two prior-page kinds are skipped below.
				var row = rows[i];

				//totals prior this page will be added on page header
				if (row.Type == RowType.TotalsPriorThisPage || row.Type == RowType.TotalsPicusPriorThisPage)
					continue;

				var formattedRowCells = GetFormattedCells(row.Values, columns, IsTotalsRow(row.Type));

				// Stays 0 unless first-slice totals handling below sets it. It is then used to map
				// a cell index back to its column.
				int zeroColumnsCount = 0;
				//for each totals row and each of its columns
				if (IsTotalsRow(row.Type))
				{
					// The grand row has no values, so a single empty cell is made and later
					// widened to span the whole table.
					if (row.Type == RowType.TotalsGrand)
					{
						formattedRowCells = new string[] { string.Empty };
					}
					else if (pageDescriptor.PageIndex == 0)
					{
						// On the first slice the leading columns with no totals are folded into
						// one cell. If the first 9 columns have no totals, zeroColumnsCount is 9
						// and Skip(8) keeps the 9th column's cell as the one that will span all 9.
						var allFormattedCells = GetFormattedCells(row.Values, columns, true);
						zeroColumnsCount = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
						formattedRowCells = allFormattedCells
										.Skip(zeroColumnsCount - 1)
										.ToArray();
					}
				}
				// Cells are added in the order of formattedRowCells, so after the Skip above the
				// cell index j no longer equals the column index on the first slice.
				var pdfRow = table.Rows.AddRowWithCells(formattedRowCells);
				pdfRow.MinHeight = row.Height;
				// Each cell is adjusted in turn: remarks alignment, then the signature swap, then
				// totals borders, splitting and spans.
				for (int j = 0; j < pdfRow.Cells.Count; j++)
				{
					var tableCell = pdfRow.Cells[j];
					var cell = (PdfFlowTableStringCell)tableCell;
					// Every cell added by AddRowWithCells is a string cell, so this cast holds
					// before any swap is made.
					var columnConfiguration = columns[j].Configuration;

					//remarks contains multi-line text
					if (columnConfiguration.FieldName.ToUpperInvariant() == remarksFieldName)
					{
						tableCell.HorizontalAlign = PdfGraphicAlign.Near;
                    }

					//replace remarks cell with composite cell containing remarks content and signature
					if (columnConfiguration.FieldName == remarksFieldName &&
						reportOptions.DisplayFlightSignature &&
						reportData.SignaturesContainer.ContainsKey(row.FlightId))
					{
						var signatureImageContent = reportData.SignaturesContainer[row.FlightId];

						// The composite cell holds the remarks text together with the flight's
						// signature image at the configured size and margins.
						var compositeCell = GetSignatureRemarksCell(
							reportOptions.FlightSignatureSize,
							reportOptions.CellInnerMargin,
							signatureImageContent, cell.Content);

						pdfRow.Cells[j] = compositeCell;
                    }
					

					//adjust appropriate borders if row is totals row
					if (IsTotalsRow(row.Type))
					{
						// Maps the cell back to its column. With zeroColumnsCount 9, cell 0 maps
						// to column 8 and cell 1 to column 9.
						int columnOffset = zeroColumnsCount == 0 ? j : j + zeroColumnsCount - 1;
						var column = columns[columnOffset];

						// Totals cells get their own full border, because some are later stripped
						// for spanning cells.
						tableCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

						// Only flight-time totals contain "|" (hours|minutes). The "including" row
						// shows the hours half and the second totals row shows the minutes half,
						// so two rows render one value.
						if (cell.Content.Contains("|"))
						{
							var totals = cell.Content.Split('|');

							switch (row.Type)
							{
								case RowType.TotalsIncludingThisPage:
									cell.Content = totals.Length > 1 ? totals[0] : string.Empty;
									break;
								case RowType.TotalsPicusIncludingThisPage:
									cell.Content = totals.Length > 1 ? totals[1] : string.Empty;
									break;
							}
						}

						//grand total spans all columns
						if (j == 0 && row.Type == RowType.TotalsGrand)
						{
							// A cast to uint is needed because ColSpan is unsigned. The span
							// covers all of this slice's columns, and the borders are removed so
							// the grand line reads as plain text.
							tableCell.ColSpan = (uint)columns.Length;

							tableCell.Borders.Top = null;
							tableCell.Borders.Left = null;
							tableCell.Borders.Right = null;
							tableCell.Borders.Bottom = null;

							if (pageDescriptor.PageIndex == 0) //first page of the set
							{
								//prepare grand total text
								var totalMinutes = Convert.ToDouble(row.Data);
								// Data holds the sum of every running total for this row page. A
								// zero sum is written as "0" and "00" instead of being passed to
								// the helpers.
								string hours, minutes;
								if (totalMinutes == 0)
								{
									hours = "0";
									minutes = "00";
								}
								else
								{
									hours = FlightTimeHelper.ToHoursString(totalMinutes);
									minutes = FlightTimeHelper.ToMinutesString(totalMinutes);
								}

								cell.Content = $"Grand Total, excluding Passenger Flying {hours} hours {minutes} minutes/decimals";
							}
						}
						//on first page of the set, first cell spans the columns without totals
						else if (pageDescriptor.PageIndex == 0 && j == 0 && !column.Configuration.HasTotals)
						{
							// Turns the first cell into a borderless cell spanning the columns
							// with no totals, matching the blank spanning cells in the header.
							tableCell.ColSpan = (uint)zeroColumnsCount;
							tableCell.Borders.Top = null;
							tableCell.Borders.Left = null;
							tableCell.Borders.Right = null;
							tableCell.Borders.Bottom = null;
						}

						// The carried-forward label takes the remarks cell of the first totals row
						// and, through RowSpan 2, also covers the second totals row below it.
						if (column.Configuration.FieldName == remarksFieldName && row.Type == RowType.TotalsIncludingThisPage)
						{
							//"smart" cells from here
							//remarks totals indicate carried forward
							//remarks cell goes for total text header for forward total: "Hrs.            Totals \n Mins./Dec.     Carried Forward",
							//since there is already remarks cell which contains formatted totals (from row cells) we replace it with this smart cell
							var remarksHeaderCell = new PdfFlowTableStringCell
							{
								RowSpan = 2,
								VerticalAlign = PdfGraphicAlign.Near,
								Multiline = true,
								Font = regularFont,
								HorizontalAlign = PdfGraphicAlign.Near,
								InnerMargins = new PdfFlowContentMargins(12, 0, 4, 0),
								Content = "Hrs.                    Totals\n\nMins./Dec.         Carried Forward"
							};

							//replace remarks cell
							pdfRow.Cells[j] = remarksHeaderCell;
						}
					}
				}
			}

			page.Content.Add(table);
			return page;
		}

		/// <summary>
		/// Caption height is the tallest wrapped caption over all columns of every slice. Section
		/// height is the tallest wrapped section title, where a section's width is the sum of its
		/// columns within one slice. Both then get the header inner margins and three border widths
		/// added.
		/// </summary>
		private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			// Despite the name, this is just the sum of the header cell's top and bottom inner
			// margins, added once to each height.
			var currentPageVerticalMargin = reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
			var currentPageHorizontalMargin = reportOptions.HeaderInnerMargin.Left.DtpPoints + reportOptions.HeaderInnerMargin.Right.DtpPoints;
			// Three border widths are added to each height to leave room for the borders around
			// and between the header cells.
			var borderWidth = reportOptions.BorderWidth.DtpPoints * 3;

			double captionHeight = 0, sectionHeight = 0;

			foreach(var column in columnsOnPageMap.SelectMany(c => c.Value))
			{
				var configuration = column.Configuration;

				//caption height header
				var captionWidth = column.Width - currentPageHorizontalMargin;
				var height = PdfTextEngine.GetStringHeight(configuration.Caption, regularFont, captionWidth);
				if (captionHeight < height)
					captionHeight = height;
			}
			// Each caption wraps inside its column width minus the header side margins.
			captionHeight += currentPageVerticalMargin + borderWidth;

			foreach(var columnsOnPage in columnsOnPageMap)
			{
				// Section widths are summed separately per slice, because a section split across
				// two slices is drawn as two narrower header cells.
				var sectionTextWidthMap = new Dictionary<string, double>();
				foreach(var column in columnsOnPage.Value)
				{
					var section = column.Configuration.Section;
					if (string.IsNullOrWhiteSpace(section))
						continue;

					if (sectionTextWidthMap.ContainsKey(section)) 
					{
						sectionTextWidthMap[section] += column.Width;
					}
					else
					{
						sectionTextWidthMap.Add(section, column.Width);
					}
				}

				foreach(var section in sectionTextWidthMap)
				{
					var sectionTextWidht = section.Value - currentPageHorizontalMargin;
					var height = PdfTextEngine.GetStringHeight(section.Key, regularFont, sectionTextWidht);
					if (sectionHeight < height)
						sectionHeight = height;
				}
			}

			// With no sections at all, sectionHeight is only the margins plus the borders.
			sectionHeight += currentPageVerticalMargin + borderWidth;

			return (captionHeight, sectionHeight);
		}

		/// <summary>
		/// Works out a width for each column, widens sections whose title would not fit, then packs
		/// columns left to right into slices that fit the available page width. It returns a map
		/// from slice index to that slice's columns.
		/// </summary>
		private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
		{
			// The minimum data column width scales with the font size. With a font size of 9, no
			// column narrower than 18 points gets past the row loop.
			var fieldMinWidth = reportOptions.FontSize * 2;
			
			var allColumnItems = new List<RenderColumn>();

			//try to fit all columns on one page
			//get header layout
			for (int i = 0; i < allColumns.Length; i++)
			{
				// The starting width is the widest single word of the caption, because the header
				// wraps at spaces but never inside a word.
				var column = allColumns[i];

				//on header columns are written one - line horizontal and in inner margin
				var columnWidth = GetTextMaxWidth(column.Caption);
				
				//data rows
				double currentTotals = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(i)) : 0;
				// Every row's formatted value is measured on one line, so data cells never wrap.
				// The minimum width is applied inside this loop, so with no rows the caption width
				// stands.
				foreach (var row in allRows)
				{
					var rowValues = row.Values.ToArray();
					var cellValue = rowValues[i];

					//for rows we try to fit it without wrapping, other way, if it is smaller, just stretch column to min field width
					var requiredWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(cellValue, column), regularFont).Width;
					if (columnWidth < requiredWidth)
						columnWidth = requiredWidth;

					// Short values such as check marks still get at least the minimum width.
					if (columnWidth < fieldMinWidth)
						columnWidth = fieldMinWidth;

					//count totals
					if(column.HasTotals)
						currentTotals += Convert.ToDouble(rowValues[i]);
				}

				// The total is measured with the normal, non-totals formatting of the column.
				if(currentTotals != 0)
				{
					//adjust totals row
					var totalsRequiredWidth = PdfTextEngine.MeasureString(GetFormattedCellContent(currentTotals, column), regularFont).Width;
					if (columnWidth < totalsRequiredWidth)
						columnWidth = totalsRequiredWidth;
				}

				//also respect inner margins
				var currentPageVerticalMargin = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
				var currentPageHorizontalMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
				columnWidth += Math.Max(currentPageVerticalMargin, currentPageHorizontalMargin);

				// Remarks are multi-line text, so their measured width is replaced by a fixed 250
				// points and the text wraps instead.
				if(column.FieldName.ToUpperInvariant() == remarksFieldName)
				{
					columnWidth = 250d;
                }

				allColumnItems.Add(new RenderColumn { Width = columnWidth, Configuration = column });
			}

			//update column total widths
			//each created section (width/ regular data) should have width of its name, rest of section members shoud be proportionaly adjusted
			var sectionMap = new Dictionary<string, double>();
			// Sums member widths per section name, giving the width each section header cell would
			// get if all columns shared one page.
			foreach (var c in allColumnItems)
			{
				var section = c.Configuration.Section;
				if (string.IsNullOrWhiteSpace(section))
					continue;

				if (sectionMap.ContainsKey(section))
				{
					sectionMap[section] += c.Width;
				}
				else
				{
					sectionMap.Add(section, c.Width);
				}
			}

			foreach (var column in allColumnItems)
			{
				var configuration = column.Configuration;
				var sectionTextWidth = GetTextMaxWidth(configuration.Section);
				var section = configuration.Section;
				if (string.IsNullOrWhiteSpace(section))
					continue;

				var sectionWidth = sectionMap[section];
				// If the widest word of the section title is wider than the members together, the
				// gap is shared equally. A 60-point title over two 20-point columns adds 10 to
				// each, and the map is set to 60 so later members do not widen again.
				if (sectionTextWidth > sectionWidth)
				{
                    var sectionMembers = allColumnItems.Where(c => c.Configuration.Section.ToUpperInvariant() == configuration.Section.ToUpperInvariant());
					var adjustMarginBy = (sectionTextWidth - sectionMap[section]) / sectionMembers.Count();

					foreach(var sectionMember in sectionMembers)
					{
						sectionMember.Width += adjustMarginBy;
					}
					sectionMap[section] = sectionTextWidth;
				}
			}

			var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
			var columnsOnPage = new List<RenderColumn>();
			var totalProccessedWidth = 0D;
			var pageIndex = 0;

			// Columns are packed greedily and in order, so a section can still be split between
			// slices.
			var availableWidth = GetAvailableWidth();
			for (int i = 0; i < allColumnItems.Count; i++)
			{
				var column = allColumnItems[i];

				totalProccessedWidth += column.Width;

				// The comparison is strict, so a column that makes the running width exactly equal
				// to the available width starts a new slice. With 500 available and widths 200,
				// 200, 150, slice 0 gets two columns and slice 1 starts with the 150.
				if (totalProccessedWidth < availableWidth)
				{
					columnsOnPage.Add(column);
				}
				else
				{
					columnsOnPageMap[pageIndex] = columnsOnPage;
					columnsOnPage = new List<RenderColumn>{ column };
					totalProccessedWidth = column.Width;
					pageIndex++;
				}

			}
			// Closes the last open slice, so the map always has at least one entry.
			columnsOnPageMap[pageIndex] = columnsOnPage.ToArray();

			return columnsOnPageMap;
		}
		/// <summary>
		/// Splits the rows into pages by real measured height and then appends the totals rows for
		/// each page. Running totals start from the prior totals and carry over from page to page.
		/// </summary>
		private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			var rowsOnPageAll = new Dictionary<int, List<RenderRow>>();
			var currentPageIndex = 0;
			var currentPageItems = new List<RenderRow>();

			var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();
			// Heights are measured on one table with every column of every slice, not one slice at
			// a time.
			var table = CreateReportTable(allColumns.Count());
			AddReportTableHeader(table, columns);
			var availableHeight = GetAvailableHeight();

			// Relies on captionHeight and sectionHeight having been set already, since
			// AddReportTableHeader uses them as minimum row heights.
			var headerHeight = table.GetContentHeight(int.MaxValue);
			availableHeight -= headerHeight;
			//second render pass, for measuring rows
			table = CreateReportTable(allColumns.Count());
			var tableRows = table.Rows;
			// A row of digit strings gives the height of one plain single-line row. That height is
			// used for the totals rows and, four times over, as a reserve.
			tableRows.AddRowWithCells(Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray()); //height of this is check sum element which we have to substract from available height
			var sectionHeaderHeight = table.GetContentHeight(int.MaxValue);
			availableHeight -= (sectionHeaderHeight * 4); //by experience, some other row heights which are not calculable (signature t.e.)
														  //third pass, with real values, for each page (not caching previous height, since they are the same)
			table = CreateReportTable(allColumns.Count());
			// Widths must match the final layout, or wrapped remarks would measure differently
			// from how they render.
			SetColumnsWidth(table, columns);
			var previousTableContentHeight = table.GetContentHeight(int.MaxValue, true);
			//iterating rows and figuring out how many do fit on one or more pages
			for (int i = 0; i < allRows.Count(); i++)
			{
				var row = allRows[i];
				AddRowWithCells(table, row, columns);

				// The growth of the table's content height after adding a row is that row's real
				// height, wrapping included.
				var currentTableContentHeight = table.GetContentHeight(int.MaxValue, true);
				var currentRowFactualHeight = currentTableContentHeight - previousTableContentHeight;

				// Capped so a single row taller than the page is recorded as one page's height.
				var currentRowCalculatedHeight = Math.Min(currentRowFactualHeight, availableHeight);
				previousTableContentHeight = currentTableContentHeight;

				//if it fits on page, just add it, othervise we need new page
				var fitOnPage = currentTableContentHeight < availableHeight;
				// The fit test uses the height of everything on the scratch table so far. With 400
				// available and rows of 150, rows 1 and 2 fit (300) and row 3 (450) starts a new
				// page.
				var renderRow = new RenderRow
				{
					Height = currentRowCalculatedHeight,
					Type = RowType.Data,
					FlightId = row.FlightId,
					DutyPeriodId = row.DutyPeriodId,
					Values = row.Values
				};

				if (fitOnPage)
				{
					currentPageItems.Add(renderRow);
				}
				else
				{
					// When a row does not fit, the current page is closed and the scratch table is
					// rebuilt holding only the overflowing row, so measuring restarts from that
					// row.
					rowsOnPageAll[currentPageIndex] = currentPageItems;

					currentPageIndex++;
					currentPageItems = new List<RenderRow>() { renderRow };

					table = CreateReportTable(allColumns.Count());
					SetColumnsWidth(table, columns);
					AddRowWithCells(table, row, columns);

					previousTableContentHeight = table.GetContentHeight(int.MaxValue, true);
				}
			}
			rowsOnPageAll[currentPageIndex] = currentPageItems;

			//forward totals
			var totalsPriorThisPage = reportData.PriorTotals.ToArray();
			var runningTotals = reportData.PriorTotals.ToArray();
			foreach (var pageRows in rowsOnPageAll)
			{
				for (int j = 0; j < pageRows.Value.Count; j++)
				{
					var row = pageRows.Value[j];

					for (int i = 0; i < row.Values.Count(); i++)
					{
						var columnConfiguration = allColumns.ElementAt(i);
						var rowValue = row.Values.ElementAt(i);

						// Only the listed field types are summed. FLIGHTNUMBER is skipped even
						// though it is POSINTEGER, and any other type keeps its prior value
						// unchanged.
						switch (columnConfiguration.FieldType)
						{
							case "POSINTEGER":
								if (columnConfiguration.FieldName == "FLIGHTNUMBER")
									continue;

								runningTotals[i] = CalculateTotal(runningTotals[i], Convert.ToInt32(rowValue));
								break;
							case "FLIGHTTIME":
							case "MONEY":
								runningTotals[i] = CalculateTotal(runningTotals[i], Convert.ToDouble(rowValue));
								break;
							case "DISTANCE":
								if (columnConfiguration.FieldName == "FLIGHTDISTANCE")
								{
									runningTotals[i] = CalculateTotal(runningTotals[i], Convert.ToDouble(rowValue));
								}
								else
								{
									runningTotals[i] = CalculateTotal(runningTotals[i], Convert.ToInt32(rowValue));
								}
								break;
						}
					}
				}

				// Every row page ends with five rows in this order: two running-total rows (hours
				// and minutes), two prior-page rows and the grand row. ToArray takes a snapshot
				// because runningTotals keeps changing on later pages.
				pageRows.Value.Add(new RenderRow { Height = sectionHeaderHeight, Type = RowType.TotalsIncludingThisPage, Values = runningTotals.ToArray() });
				pageRows.Value.Add(new RenderRow { Height = sectionHeaderHeight, Type = RowType.TotalsPicusIncludingThisPage, Values = runningTotals.ToArray() });
				pageRows.Value.Add(new RenderRow { Height = sectionHeaderHeight, Type = RowType.TotalsPriorThisPage, Values = totalsPriorThisPage.ToArray() });
				pageRows.Value.Add(new RenderRow { Height = sectionHeaderHeight, Type = RowType.TotalsPicusPriorThisPage, Values = totalsPriorThisPage.ToArray() });

				// Every running total is converted to double and added up, whatever the column
				// type; this sum becomes the grand row's Data.
				var totalMinutes = runningTotals.Sum(x => Convert.ToDouble(x));
				pageRows.Value.Add(new RenderRow
				{
					Height = sectionHeaderHeight,
					Type = RowType.TotalsGrand,
					Values = new object[0],
					Data = totalMinutes
				});

				// The running totals after this page become the brought-forward totals of the next
				// one.
				totalsPriorThisPage = runningTotals.ToArray();
			}

			return rowsOnPageAll;
		}
		/// <summary>
		/// Makes a table with the report's border and minimum row height, and sets its default
		/// string cell to the regular font, cell margins, multi-line text and no forced breaking of
		/// long words.
		/// </summary>
		private Xfinium.Pdf.FlowDocument.PdfFlowTableContent CreateReportTable(int columnsCount)
		{
			var table = new Xfinium.Pdf.FlowDocument.PdfFlowTableContent(columnsCount)
			{
				Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
				MinRowHeight = reportOptions.MinRowHeight.DtpPoints,
			};

			// The cast assumes the library's default cell is a string cell; otherwise this would
			// throw on the next line.
			var stringCell = table.DefaultCell as PdfFlowTableStringCell;
			stringCell.Font = regularFont;
			stringCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
			stringCell.Multiline = true;
			stringCell.ForceLongWordsWrap = false;

			return table;
		}
		/// <summary>
		/// Adds six header rows in order: index numbers, brought-forward hours, brought-forward
		/// minutes, sections, subsections and captions. The measuring pass calls this without
		/// totals or a page index, which gives blank totals and no merging of leading columns.
		/// </summary>
		private void AddReportTableHeader(Xfinium.Pdf.FlowDocument.PdfFlowTableContent table, IEnumerable<RenderColumn> columns, IEnumerable<string> formattedForwardTotals = null, int pageIndex = -1)
		{
			// Blank strings give the same number of cells as with real totals, so the measured
			// header height matches the final layout.
			if (formattedForwardTotals == null)
				formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty);

			// Rows are created first and filled later, because cells for all three totals rows are
			// added in the same caption loop further down.
			var indexNumbersHeaderRow = table.HeaderRows.Add();
			var forwardTotalsHeaderRow = table.HeaderRows.Add();
			var forwardTotalsMinutesHeaderRow = table.HeaderRows.Add();

			var sectionCell = default(PdfFlowTableStringCell);
			var textCell = default(PdfFlowTableStringCell);
			// -1 makes every later "i >= zeroColumnsCount" check true, so no column is skipped
			// unless the first-slice merge below applies.
			var zeroColumnsCount = -1;
			if (pageIndex == 0)
			{
				zeroColumnsCount = columns.TakeWhile(c => !c.Configuration.HasTotals).Count();
				if (zeroColumnsCount > 0)
				{
					//arbitrary text
					sectionCell = new PdfFlowTableStringCell { Font = regularFont };
					sectionCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0));
					sectionCell.HorizontalAlign = PdfGraphicAlign.Far;
					sectionCell.ColSpan = (uint)zeroColumnsCount;
					sectionCell.InnerMargins = new PdfFlowContentMargins(0, 12, 0, 0);
					sectionCell.Multiline = true;

					// textCell and sectionCell point to the same cell, so clearing borders through
					// textCell clears them on the cell just added.
					textCell = sectionCell;
					textCell.Borders.Left = null;
					textCell.Borders.Right = null;
					textCell.Borders.Top = null;
					textCell.Borders.Bottom = null;
					forwardTotalsHeaderRow.Cells.Add(textCell);

					//totals
					sectionCell = new PdfFlowTableStringCell { Font = regularFont };
					sectionCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0));
					sectionCell.HorizontalAlign = PdfGraphicAlign.Far;
					sectionCell.ColSpan = (uint)zeroColumnsCount;
					sectionCell.InnerMargins = new PdfFlowContentMargins(0, 12, 0, 0);
					sectionCell.Multiline = true;

					textCell = sectionCell;
					textCell.Borders.Left = null;
					textCell.Borders.Right = null;
					textCell.Borders.Top = null;
					textCell.Borders.Bottom = null;
					forwardTotalsMinutesHeaderRow.Cells.Add(textCell);

					//index numbers
					sectionCell = new PdfFlowTableStringCell { Font = regularFont };
					sectionCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0));
					sectionCell.HorizontalAlign = PdfGraphicAlign.Far;
					sectionCell.ColSpan = (uint)zeroColumnsCount;
					sectionCell.InnerMargins = new PdfFlowContentMargins(0, 4, 0, 0);
					sectionCell.Multiline = true;

					textCell = sectionCell;
					textCell.Borders.Left = null;
					textCell.Borders.Right = null;
					textCell.Borders.Top = null;
					textCell.Borders.Bottom = null;
					indexNumbersHeaderRow.Cells.Add(textCell);
				}
			}

			//get all sections
			var processedSections = new HashSet<string>();
			// Resetting textCell stops a section cell from the earlier rows being mistaken for a
			// cell to merge into.
			textCell = null;
			var sectionHeaderRow = table.HeaderRows.Add();
			var row = sectionHeaderRow;
			for (int i = 0; i < columns.Count(); i++)
			{
				var columnConfiguration = columns.ElementAt(i).Configuration;
				// A column with no section puts its caption straight into the section row and
				// spans down, so it needs no subsection or caption cell. Clearing textCell keeps
				// the sections on either side from merging across it.
				if (string.IsNullOrWhiteSpace(columnConfiguration.Section))
				{
					row.Cells.Add(new PdfFlowTableStringCell(columnConfiguration.Caption) { RowSpan = 4, Font = regularFont });
					textCell = null;
					continue;
				}

				// Only consecutive columns with the same section merge: ColSpan grows instead of a
				// new cell being added.
				if (textCell?.Content == columnConfiguration.Section)
				{
					textCell.ColSpan++;
					continue;
				}

				textCell = new PdfFlowTableStringCell(columnConfiguration.Section) { Font = regularFont };
				row.Cells.Add(textCell);

				// With no subsection, the section cell also covers the subsection row below it.
				if (string.IsNullOrWhiteSpace(columnConfiguration.SubSection))
				{
					textCell.RowSpan = 2;
				}

				processedSections.Add(columnConfiguration.Section);
			}

			//get all sub sections
			processedSections = new HashSet<string>();
			// Subsections merge by the key section plus subsection, and the ColSpan increase goes
			// to the last subsection cell made.
			var subSectionHeaderRow = table.HeaderRows.Add();
			row = subSectionHeaderRow;
			foreach (var column in columns)
			{
				var fieldConfiguration = column.Configuration;
				if (string.IsNullOrWhiteSpace(fieldConfiguration.SubSection))
					continue;

				if (processedSections.Contains(fieldConfiguration.Section + fieldConfiguration.SubSection))
				{
					textCell.ColSpan++;
					continue;
				}

				textCell = new PdfFlowTableStringCell(fieldConfiguration.SubSection)
				{
					Font = regularFont,

				};
				row.Cells.Add(textCell);
				processedSections.Add(fieldConfiguration.Section + fieldConfiguration.SubSection);
			}

			//get all captions
			var fieldNameRow = table.HeaderRows.Add();
			// This loop builds the cells for the two brought-forward rows, the index row and the
			// caption row for every column.
			textCell = null;
			for (int i = 0; i < columns.Count(); i++)
			{
				var column = columns.ElementAt(i);
				var fieldConfiguration = column.Configuration;
				var cell = new PdfFlowTableStringCell
				{
					Font = regularFont,
                    Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
                };
                //forward totals hours
                if (column.Configuration.HasTotals)
				{
					// The forward totals are "hours|minutes" strings; other totals columns contain
					// no "|" and get blank cells.
					var totals = formattedForwardTotals.ElementAt(i).Split('|');
					cell.Content = totals.Length > 1 ? totals[0] : string.Empty;
				}
				else if (remarksFieldName == column.Configuration.FieldName)
				{
					cell.RowSpan = 2u;
					cell.Multiline = true;
					cell.HorizontalAlign = PdfGraphicAlign.Near;
					cell.InnerMargins = new PdfFlowContentMargins(12, 0, 0, 0);
					cell.Content = "Hrs.                    Totals\n\nMins./Dec.         Brought Forward";
				}

				// On the first slice, columns covered by the merged spanning cell add no cell of
				// their own.
				if (i >= zeroColumnsCount)
				{
					forwardTotalsHeaderRow.Cells.Add(cell);
				}

				cell = new PdfFlowTableStringCell
				{
					Font = regularFont,
					Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
				};
				//forward totals minutes
				if (column.Configuration.HasTotals)
				{
					var totals = formattedForwardTotals.ElementAt(i).Split('|');
					cell.Content = totals.Length > 1 ? totals[1] : string.Empty;
				}
				if (i >= zeroColumnsCount)
				{
					forwardTotalsMinutesHeaderRow.Cells.Add(cell);
				}

				textCell = new PdfFlowTableStringCell
				{
					Font = regularFont,
					Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
				};
                textCell.Borders.Left = null;
                textCell.Borders.Right = null;
                textCell.Borders.Top = null;
                textCell.Borders.Bottom = null;

				// Remarks gets no index cell, and only totals columns are numbered. The counter is
				// a field, so numbering carries across the slices of a row page.
				if (i >= zeroColumnsCount && column.Configuration.FieldName != remarksFieldName)
				{
					textCell.Content = column.Configuration.HasTotals ? $"({headerIndexNumber++})" : string.Empty;
					indexNumbersHeaderRow.Cells.Add(textCell);
				}

				// Sectioned columns put their caption in the caption row; unsectioned columns
				// already show theirs in the spanning cell above.
				if (!string.IsNullOrWhiteSpace(fieldConfiguration.Section))
				{
					textCell = new PdfFlowTableStringCell(fieldConfiguration.Caption) { Font = regularFont };
					fieldNameRow.Cells.Add(textCell);
				}
			}

			// The totals rows use the table minimum, while section and caption rows use the
			// measured heights so every slice has header rows of equal height.
			indexNumbersHeaderRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;
			forwardTotalsHeaderRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;
			forwardTotalsMinutesHeaderRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;

			sectionHeaderRow.MinHeight = sectionHeight;
			fieldNameRow.MinHeight = captionHeight;
			// The subsection row is sized for one line of text: the font size plus the header top
			// and bottom margins.
			var textHeight = reportOptions.FontSize + reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
			subSectionHeaderRow.MinHeight = textHeight;

            StyleReportTableHeaderRow(sectionHeaderRow);
            StyleReportTableHeaderRow(subSectionHeaderRow);			
			StyleReportTableHeaderRow(fieldNameRow);
		}
		/// <summary>
		/// Centres each header cell both ways, applies the header inner margins, and for string
		/// cells sets black text and wrapping at word breaks only.
		/// </summary>
		private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
		{
			foreach (var cell in headerRow.Cells)
			{
				var stringCell = cell as PdfFlowTableStringCell;
				if (stringCell != null)
				{
					stringCell.Color = new PdfBrush(PdfRgbColor.Black);
					stringCell.Multiline = true;
					stringCell.ForceLongWordsWrap = false;
				}
				cell.HorizontalAlign = PdfGraphicAlign.Center;
				cell.VerticalAlign = PdfGraphicAlign.Center;
				cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
			}
		}
		/// <summary>
		/// Used only for measuring. It adds a row the same way GenerateSinglePage does, including
		/// the signature cell, so measured heights include signature images.
		/// </summary>
		private void AddRowWithCells(Xfinium.Pdf.FlowDocument.PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
		{
			var formattedCells = GetFormattedCells(row.Values, columns);
			var rowTable = table.Rows.AddRowWithCells(formattedCells);

			for (int i = 0; i < rowTable.Cells.Count; i++)
			{
				var rowCell = rowTable.Cells[i] as PdfFlowTableStringCell;

				//replace remarks cell with composite cell
				if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName &&
					reportOptions.DisplayFlightSignature &&
					reportData.SignaturesContainer.ContainsKey(row.FlightId))
				{
					var signatureImageContent = reportData.SignaturesContainer[row.FlightId];
					var compositeCell = GetSignatureRemarksCell(
						reportOptions.FlightSignatureSize,
						reportOptions.CellInnerMargin, 
						signatureImageContent, rowCell.Content);

					rowTable.Cells[i] = compositeCell;
				}
			}
		}

		/// <summary>
		/// The longest space-separated word is the narrowest width the text can wrap to. On equal
		/// lengths the later word wins, which does not change the width.
		/// </summary>
		private double GetTextMaxWidth(string text)
		{
			var splittedText = text.Split(new char[] { ' ' });
			var maxWord = splittedText.Aggregate("", (max, current) => max.Length > current.Length ? max : current);

			return PdfTextEngine.MeasureString(maxWord, regularFont).Width;
		}

		/// <summary>
		/// Pairs values and columns by position. The count follows the values, so an empty grand
		/// row gives an empty array and there must be at least as many columns as values.
		/// </summary>
		private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns, bool isTotalValue = false)
		{
			var cells = new List<string>();
			for (int i = 0; i < rowValues.Count(); i++)
			{
				var cellValue = rowValues.ElementAt(i);
				var fieldConfiguration = columns.ElementAt(i).Configuration;

				var content = GetFormattedCellContent(cellValue, fieldConfiguration, isTotalValue);

				cells.Add(content);
			}
			return cells.ToArray();
		}
		/// <summary>
		/// Turns one raw value into display text by the column's FieldType. Null always gives an
		/// empty string.
		/// </summary>
		private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration, bool isTotalValue = false)
		{
			string cellValue = string.Empty;
			if (value == null)
				return cellValue;

			switch (fieldConfiguration.FieldType)
			{
				case "DATE":
					var date = value == null ? default(DateTime?) : ObjectConverter.Convert<DateTime?>(value);
					cellValue = DateHelper.FormatDateForDisplay(date, "dd/MM/yy");

					break;
				case "POSINTEGER":
					if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
					{
						cellValue = Convert.ToString(value); //belongs to posinteger group, but shows as not posinteger
					}
					else
					{
						cellValue = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
					}
					break;
				case "FLIGHTTIME":
					// Totals are formatted as "hours|minutes" so that header and totals rows can
					// put each half in a separate row. Normal cells use the configured flight time
					// format.
					if (isTotalValue)
					{
						cellValue = $"{FlightTimeHelper.ToHoursString(Convert.ToDouble(value))}|{FlightTimeHelper.ToMinutesString(Convert.ToDouble(value))}";
					}
					else
					{
						cellValue = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
					}
					break;
				case "MONEY":
					cellValue = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
					break;
				case "DISTANCE":
					if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
					{
						cellValue = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
					}
					else
					{
						cellValue = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
					}
					break;
				case "TIMEOFDAY":
					// The value is cast straight to string, so a time of day must already arrive
					// as text.
					cellValue = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
					break;
				case "BOOL":
					// True shows a check mark and false shows nothing.
					cellValue = Convert.ToBoolean(value) ? "✓" : string.Empty;
					break;
				default:
					cellValue = Convert.ToString(value);
					break;
			}
			return cellValue;
		}
		/// <summary>
		/// True for the five generated totals row types and false for data rows.
		/// </summary>
		private bool IsTotalsRow(RowType type)
		{
			return type == RowType.TotalsPicusPriorThisPage ||
				type == RowType.TotalsPicusIncludingThisPage ||
				type == RowType.TotalsIncludingThisPage ||
				type == RowType.TotalsPriorThisPage ||
				type == RowType.TotalsGrand;
		}

		/// <summary>
		/// Static default columns in display order. Adjacent columns with the same Section share
		/// one header cell, FieldType selects the formatting in GetFormattedCellContent, and
		/// ETCTEXT matches remarksFieldName. Types without a case there, such as AIRPORT, use plain
		/// ToString.
		/// </summary>
		public static IEnumerable<FieldConfiguration> GetReportFields()
		{
			return new List<FieldConfiguration>
			{
                new FieldConfiguration
                {
                    Caption = "Date",
                    FieldName = "FLIGHTDATE",
                    FieldType = "DATE",
                },
                new FieldConfiguration
                {
                    Section = "Balloon/Airship",
                    Caption = "Type",
                    FieldName = "ACTYPE",
                    FieldType = "ACTYPE",
                },
                new FieldConfiguration
                {
                    Section = "Balloon/Airship",
                    Caption = "Reg.",
                    FieldName = "ACREG",
                    FieldType = "ACREGISTRATION",
                },
                new FieldConfiguration
                {
                    Caption = "Captain",
                    FieldName = "NAMEOFPIC",
                    FieldType = "PERSON",
                },
                new FieldConfiguration
                {
                    Caption = "Holder's Operating Capacity",
                    FieldName = "HOLDERSOPERATINGCAPACITY",
                    FieldType = "HOPCAPACITY",
                },
                new FieldConfiguration
                {
                    Section = "Journey",
                    Caption = "From",
                    FieldName = "DEPARTUREAIRPORT",
                    FieldType = "AIRPORT",
                },
                new FieldConfiguration
                {
                    Section = "Journey",
                    Caption = "Depart. (GMT)",
                    FieldName = "DEPARTURETIME",
                    FieldType = "TIMEOFDAY",
                },
                new FieldConfiguration
                {
                    Section = "Journey",
                    Caption = "To",
                    FieldName = "ARRIVALAIRPORT",
                    FieldType = "AIRPORT",
                },
                new FieldConfiguration
                {
                    Section = "Journey",
                    Caption = "Arrival (GMT)",
                    FieldName = "ARRIVALTIME",
                    FieldType = "TIMEOFDAY",
                },
                new FieldConfiguration
                {
                    Caption = "In Command",
                    FieldName = "PICTIME",
                    FieldType = "FLIGHTTIME",
                },
                new FieldConfiguration
                {
                    Caption = "Dual or P.2",
                    FieldName = "DUALTIME",
                    FieldType = "FLIGHTTIME",
                },
                new FieldConfiguration
                {
                    Caption = "HEADER1",
                    FieldName = "FIELDNAME1",
                    FieldType = "FIELDTYPE",
                },
                new FieldConfiguration
                {
                    Caption = "HEADER2",
                    FieldName = "FIELDNAME2",
                    FieldType = "FIELDTYPE",
                },
                new FieldConfiguration
                {
                    Caption = "HEADER3",
                    FieldName = "FIELDNAME3",
                    FieldType = "FIELDTYPE",
                },
                new FieldConfiguration
                {
                    Caption = "Remarks including Exercise Nos. and Instructor's Signature.",
                    FieldName = "ETCTEXT",
                    FieldType = "ETCTEXT",
                },
			};
		}
	}
}
