/*
 * Lays out a pilot logbook as a grid of PDF flow pages. The fields are split into column groups
 * that fit the page width, and the flight rows into row groups that fit the page height.
 * GeneratePages first sizes the columns from captions, values and running totals, then stores the
 * header heights in shared fields, then fills row groups by measuring a scratch table, and finally
 * emits one page for each pair of row group and column group. Each row group carries trailing
 * totals rows built from reportData.PriorTotals plus that group's values. GenerateSinglePage shows
 * the prior totals in the table header as brought forward and the cumulative totals below the data
 * as carried forward, and flight-time totals appear as hours and minutes on two stacked rows by
 * splitting an 'hours|minutes' string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportEngine.Helpers;
using UnitsNet;
using UnitsNet.Units;
using Vici.Core;
using Vici.Core.Utilities;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace ReportEngine
{
	public class CydaliaPilotReport : FlowReport
	{
		private readonly CydaliaPilotReportOptions reportOptions;
		private readonly CydaliaPilotReportData reportData;
		/// <summary>
		/// Position c in allColumns is the column for position c of every row's Values, and later
		/// code indexes both arrays by that shared position.
		/// </summary>
		private readonly FieldConfiguration [] allColumns;
		private readonly LogbookRowConfiguration [] allRows;
		/// <summary>
		/// Height reserved above the table for the contact text or logo. GenerateSinglePage
		/// recomputes it for each page and uses it to push the top margin of later column groups
		/// down by the same amount.
		/// </summary>
		private double pageHeaderHeight;
		/// <summary>
		/// Minimum heights of the caption row and the section row of the table header.
		/// GeneratePages sets them before any header is built, and AddReportTableHeader reads them.
		/// </summary>
		private double captionHeight;
		private double sectionHeight;
		/// <summary>
		/// Running number printed as '(n)' under each totals column in the header.
		/// AddReportTableHeader increments it and GeneratePages resets it to 1 for each row group,
		/// so the numbering continues across the column groups of one row group.
		/// </summary>
		private int headerIndexNumber;

		/// <summary>
		/// Background for header cells whose text is exactly 'Night'.
		/// </summary>
		private readonly PdfBrush grayBrush = new PdfBrush(new PdfRgbColor(230, 230, 230));

		/// <summary>
		/// Field name of the remarks column, which gets a fixed width, left alignment and possibly
		/// a flight signature.
		/// </summary>
		private readonly string remarksFieldName = "ETCTEXT";

		/// <summary>
		/// Trailing fields without totals. In the this-page totals row, the first of these found on
		/// a page is replaced by the carried-forward label, which spans three columns.
		/// </summary>
		private HashSet<string> lastFieldsWithoutTotals = new HashSet<string> 
		{ 
			"DTOLND", 
			"NTOLND",
			"ETCTEXT",
		};


		/// <summary>
		/// Columns and rows are read into arrays once, so the layout passes can index them by
		/// position.
		/// </summary>
		public CydaliaPilotReport(CydaliaPilotReportOptions reportOptions, CydaliaPilotReportData reportData) : base(reportOptions, reportData)
		{
			this.reportOptions = reportOptions;
			this.reportData = reportData;
			allColumns = reportData.Columns.ToArray();
			allRows = reportData.Rows.ToArray();

			// The signature panel is drawn on each completed page, and GetAvailableHeight
			// subtracts its height so that table rows are laid out above it.
			Document.PageCompleted += Document_PageCompleted;
		}


		private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
		{
			if (reportOptions.PilotsSignature)
			{
				DrawPilotsSignature(e.Page);
			}
		}


		protected override double GetAvailableHeight()
		{
			// Starts from the base page height and removes room for one header line and, when
			// enabled, the pilot signature panel.
			var availableHeight = base.GetAvailableHeight();

			var innerMargin = reportOptions.HeaderInnerMargin;
			// One header line is the first column's caption measured in bold without wrapping,
			// plus the header's top and bottom inner margins; a 9 pt text height with 2 pt margins
			// gives 13 pt. First() throws when there are no columns.
			var rowHeight = allColumns.First().Caption.MeasureTextNoWrap(boldFont).Height + innerMargin.Top.DtpPoints + innerMargin.Bottom.DtpPoints;
			availableHeight -= rowHeight;


			// The signature panel height is only reserved when the same option that draws the
			// panel in Document_PageCompleted is set.
			if (reportOptions.PilotsSignature)
			{
				availableHeight -= GetSignaturePanelHeight();
			}

			return availableHeight;
		}


		/// <summary>
		/// Pages are emitted with row groups outer and column groups inner. With two row groups and
		/// three column groups the order is rows0/cols0, rows0/cols1, rows0/cols2, rows1/cols0, and
		/// so on.
		/// </summary>
		internal override IEnumerable<FlowPage> GeneratePages()
		{
			var columnsOnPageMap = CalculateColumnsOnPage();

			(captionHeight, sectionHeight) = CalculateMinHeaderRowHeight(columnsOnPageMap);
			// The header heights must be stored before this call, because CalculateRowsOnPage
			// builds a header through AddReportTableHeader, which reads captionHeight and
			// sectionHeight.
			var rowMap = CalculateRowsOnPage(columnsOnPageMap);
			var pages = new List<FlowPage>();
			// Parity flips on every emitted page across all row groups, not per group, and is
			// passed to GetPageMargin for the header's top margin.
			var isOddPage = false;

			foreach (var row in rowMap)
			{
				// skipRows and takeRows count column positions. They slice each row's Values to
				// the current column group, so groups of 10, 8 and 4 columns get slices 0–9, 10–17
				// and 18–21.
				int skipRows = 0;
				int takeRows = 0;
				// Reset here because CalculateRowsOnPage and the previous row group have already
				// advanced the counter.
				headerIndexNumber = 1;

				var rowPages = new List<FlowPage>();
				foreach (var column in columnsOnPageMap)
				{
					var pageDescriptor = new LogbookViewPageDescriptor
					{
						PageNumber = row.Key
					};

					takeRows = column.Value.Count();
					pageDescriptor.Columns = column.Value.ToArray();
					
					// This projection is deferred and reads skipRows when it is enumerated.
					// GenerateSinglePage enumerates it before skipRows advances, so each page gets
					// its own slice. Grand total rows have empty Values and slice to nothing.
					pageDescriptor.Rows = row.Value.Select(r => new RenderRow
					{
						Height = r.Height,
						Type = r.Type,
						FlightId = r.FlightId,
						Values = r.Values.Skip(skipRows).Take(takeRows),
						Data = r.Data
					});

					pageDescriptor.PageIndex = column.Key;
					pageDescriptor.IsOddPage = isOddPage;

					var page = GenerateSinglePage(pageDescriptor);

					rowPages.Add(page);
					skipRows += takeRows;
					// The parity toggles here, once per page, so consecutive column groups
					// alternate.
					isOddPage = !isOddPage;
				}
				pages.AddRange(rowPages);
			}

			return pages;
		}


		/// <summary>
		/// Builds one flow page: an optional contact or logo header, then a table whose header
		/// shows the brought-forward totals and whose body holds the data rows, the carried-forward
		/// rows and the grand total row.
		/// </summary>
		private FlowPage GenerateSinglePage(LogbookViewPageDescriptor pageDescriptor)
		{
			var page = new FlowPage
			{
				PageDescriptor = pageDescriptor,
			};

			string reportHeaderText;
			// Contact.Name measures a single unwrapped line and Contact.FromSetup measures
			// multiline text. Any other value leaves no header text and a zero height.
			switch (reportOptions.Contact)
			{
				case Contact.Name:
					pageHeaderHeight = reportData.ContactName.MeasureTextNoWrap(regularFont).Height;
					reportHeaderText = reportData.ContactName;
					break;
				case Contact.FromSetup:
					pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
					reportHeaderText = reportData.ContactInfo;
					break;
				default:
					pageHeaderHeight = 0;
					reportHeaderText = string.Empty;
					break;
			}

			if (IsLogoAvailable())
			{
				// With a logo, the header is as tall as the taller of the text and the logo, plus
				// the bottom spacing.
				pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
			}

			// A zero height means there is no contact text and no logo, so the page gets no
			// header.
			if (pageHeaderHeight != 0)
			{
				var header = new PdfFlowDocumentHeader();
				// Only the first column group shows the header content. The other groups get an
				// empty header whose top margin includes pageHeaderHeight, so their tables start
				// at about the same vertical position.
				if (pageDescriptor.PageIndex == 0)
				{
					var pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = pageMargin.Top.DtpPoints;

					// Without a logo, the header is the text alone in the regular font. With a
					// logo, a two-cell table holds the logo at logoHeight in the first cell and
					// the multiline text, right aligned, in the second.
					var logoImage = GetLogoImage();

					if (logoImage == null)
					{
						var formattedHeaderText = new PdfFormattedContent(reportHeaderText);
						(formattedHeaderText.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;
						var headerContent = new PdfFlowTextContent(formattedHeaderText);
						headerContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);
						header.Content.Add(headerContent);
					}
					else
					{
						var textContent = new PdfFlowTableContent(2);
						textContent.OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin);

						var row = textContent.Rows.AddRowWithCells(logoImage, reportHeaderText);
						(row.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;

						(row.Cells[1] as PdfFlowTableStringCell).Multiline = true;
						(row.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
						row.Cells[1].HorizontalAlign = PdfGraphicAlign.Right;

						header.Content.Add(textContent);
					}
				}
				else
				{
					var pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = pageMargin.Top.DtpPoints + pageHeaderHeight;
				}

				page.Header = header;
			}

			var rows = pageDescriptor.Rows.ToArray();
			var table = CreateReportTable(pageDescriptor.Columns.Count());
			var columnsArray = pageDescriptor.Columns.ToArray();
			// The brought-forward values come from the TotalsPriorThisPage row that
			// CalculateRowsOnPage appends to every row group, so that row must be present. They
			// are formatted as totals, which turns flight times into 'hours|minutes' for the two
			// header rows.
			var forwardTotals = pageDescriptor.Rows.Where(r => r.Type == RowType.TotalsPriorThisPage).FirstOrDefault().Values;
			var formattedForwardTotals = GetFormattedCells(forwardTotals, columnsArray, true);
			AddReportTableHeader(table, columnsArray, formattedForwardTotals, pageDescriptor.PageIndex);

			// Widths are absolute points taken from the measured RenderColumn widths, so the table
			// matches the split made by CalculateColumnsOnPage.
			for (var c = 0; c < table.Columns.Count; c++)
			{
				var column = table.Columns[c];
				column.VerticalAlign = PdfGraphicAlign.Center;
				column.HorizontalAlign = PdfGraphicAlign.Center;
				column.Width = columnsArray.ElementAt(c).Width;
				column.WidthIsRelativeToTable = false;
			}

			// The two prior-totals row types are skipped in the body because the header already
			// shows their values as brought forward.
			for (var r = 0; r < rows.Length; r++)
			{
				var row = rows[r];

				/// TOTALS values calculated in the logbook actual page.
				if (row.Type != RowType.TotalsPriorThisPage && row.Type != RowType.TotalsPicusPriorThisPage)
				{
					var formattedRowValues = GetFormattedCells(row.Values, columnsArray);
					int totalsStart = 0;
					// Totals rows are reformatted with total formatting. The grand total becomes a
					// single empty cell, which is filled below on the first column group. The
					// other totals rows drop all but the last leading column without totals, so
					// that one cell can span the label area: with totalsStart 3, values [a, b, c,
					// t1, t2] become [c, t1, t2].
					if (IsTotalsRow(row.Type))
					{
						if (row.Type == RowType.TotalsGrand)
						{
							formattedRowValues = new[] { string.Empty };
						}
						else
						{
							var withTranspost = GetFormattedCells(row.Values, columnsArray, true);
							// Counts the leading columns before the first column that has totals.
							totalsStart = columnsArray.TakeWhile(c => c.Configuration.HasTotals == false).Count();
							formattedRowValues = withTranspost.Skip(totalsStart - 1).ToArray();
						}
					}

					var newRow = table.Rows.AddRowWithCells(formattedRowValues);
					
					// The height measured in CalculateRowsOnPage is applied as a minimum, so the
					// rendered rows are at least as tall as planned.
					newRow.MinHeight = row.Height;
					
					var alreadyInserted = false;

					for (var c = 0; c < newRow.Cells.Count; c++)
					{
						var rowCell = newRow.Cells[c];
						var rowStringCell = rowCell as PdfFlowTableStringCell;
						var columnConfiguration = columnsArray[c].Configuration;

						// Remarks text is left aligned. All other cells keep the column's centre
						// alignment.
						if (columnConfiguration.FieldName.ToUpperInvariant() == remarksFieldName)
						{
							rowCell.HorizontalAlign = PdfGraphicAlign.Left;
						}

						// When flight signatures are shown and this flight has one, the remarks
						// cell is replaced by a signature cell that also carries the original
						// remarks text. rowCell still refers to the replaced cell afterwards.
						if (columnConfiguration.FieldName == remarksFieldName 
							&& reportOptions.DisplayFlightSignature
							&& reportData.SignaturesContainer.ContainsKey(row.FlightId))
						{
							var signatureContent = reportData.SignaturesContainer[row.FlightId];
							var flightRowCell = GetSignatureRemarksCell(
								reportOptions.FlightSignatureSize, 
								reportOptions.CellInnerMargin,
								signatureContent, 
								rowStringCell.Content);
							newRow.Cells[c] = flightRowCell;
						}

						if (IsTotalsRow(row.Type))
						{
							// Cells of a trimmed totals row are shifted, so virtualIndex maps cell
							// c back to its column. With totalsStart 3, cell 0 is column 2 and
							// cell 1 is column 3. When totalsStart is 0 nothing was dropped and
							// the index stays the same.
							int virtualIndex = totalsStart == 0 ? c : c + totalsStart - 1;
							var fieldConfiguration = columnsArray[virtualIndex];
							rowCell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));

							// A '|' marks an 'hours|minutes' total. The this-page row keeps the
							// hours part and the Picus row below keeps the minutes part, which
							// gives the two stacked lines under the label.
							if (rowStringCell.Content.Contains("|"))
							{
								var period = rowStringCell.Content.Split('|');

								switch (row.Type)
								{
									case RowType.TotalsIncludingThisPage:
										rowStringCell.Content = period.Length > 1 ? period[0] : String.Empty;
										break;

									case RowType.TotalsPicusIncludingThisPage:
										rowStringCell.Content = period.Length > 1 ? period[1] : String.Empty;
										break;
								}
							}

							// The grand total cell spans every column of the page and has no
							// borders. Only the first column group prints the sentence; the other
							// groups leave the cell blank.
							if (c == 0 && row.Type == RowType.TotalsGrand)
							{
								rowCell.ColSpan = (uint)columnsArray.Length;
								rowCell.Borders.Top = null;
								rowCell.Borders.Left = null;
								rowCell.Borders.Right = null;
								rowCell.Borders.Bottom = null;

								if (pageDescriptor.PageIndex == 0)
								{
									// row.Data holds the sum of all running totals from
									// CalculateRowsOnPage. Zero is printed as 0 hours 00 minutes
									// instead of being passed to the helpers.
									var timesAsDouble = Convert.ToDouble(row.Data);
									string hours;
									string minutes;
									if (timesAsDouble == 0)
									{
										hours = "0";
										minutes = "00";
									}
									else
									{
										hours = FlightTimeHelper.ToHoursString(timesAsDouble);
										minutes = FlightTimeHelper.ToMinutesString(timesAsDouble);
									}

									rowStringCell.Content = $"Grand Total, excluding Passenger Flying {hours} hours {minutes} minutes/decimals";
								}
							}
							else if (pageDescriptor.PageIndex == 0 && c == 0 && !fieldConfiguration.Configuration.HasTotals)
							{
								// On the first column group, the leading cell of a totals row
								// spans the totalsStart columns without totals and drops its
								// borders, which leaves the label area open.
								rowCell.ColSpan = (uint)totalsStart;
								rowCell.Borders.Top = null;
								rowCell.Borders.Left = null;
								rowCell.Borders.Right = null;
								rowCell.Borders.Bottom = null;
							}

							if (alreadyInserted == false
								&& lastFieldsWithoutTotals.Contains(fieldConfiguration.Configuration.FieldName) 
								&& row.Type == RowType.TotalsIncludingThisPage)
							{
								// The first trailing no-totals field in the this-page row is
								// covered by a label that spans three columns and two rows, this
								// row and the Picus row below. alreadyInserted limits this to one
								// label per row.
								var headerInteruptionCell = new PdfFlowTableStringCell
								{
									RowSpan = 2,
									ColSpan = 3,
									VerticalAlign = PdfGraphicAlign.Top,
									Multiline = true,
									Font = regularFont,
									Content = "Hrs.                    Totals\n\nMins./Dec.         Carried Forward",
									HorizontalAlign = PdfGraphicAlign.Left,
									InnerMargins = new PdfFlowContentMargins(12, 0, 4, 0)
								};
								newRow.Cells[c] = headerInteruptionCell;
								alreadyInserted = true;
							}

							
							
						}
					}
				}
			}

			page.Content.Add(table);
			return page;
		}


		/// <summary>
		/// Measures two minimum header heights. The caption row uses the tallest caption wrapped to
		/// its own column width, and the section row uses the tallest section label wrapped to the
		/// combined width of its columns.
		/// </summary>
		private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			var innerMargin = reportOptions.HeaderInnerMargin;
			var rowMarginHeight = innerMargin.Top.DtpPoints + innerMargin.Bottom.DtpPoints;
			var horizontalMarginWidth = innerMargin.Left.DtpPoints + innerMargin.Right.DtpPoints;
			// Three border widths are added to each height. With 2 pt top and bottom margins and a
			// 0.5 pt border, a 20 pt caption gives 20 + 4 + 1.5 = 25.5 pt.
			var borderHeight = reportOptions.BorderWidth.DtpPoints * 3;

			double rowHeight = 0;
			foreach (var cell in columnsOnPageMap.SelectMany(c => c.Value))
			{
				var cfg = cell.Configuration;
				var cellTextMaxWidth = cell.Width - horizontalMarginWidth;
				var cellHeight = cfg.Caption.GetMultilineStringHeight(regularFont, cellTextMaxWidth);
				if (rowHeight < cellHeight)
				{
					rowHeight = cellHeight;
				}
			}
			rowHeight += rowMarginHeight + borderHeight;


			var headerRowHeight = 0d;
			// Sections are summed per column group and by name, so a section split across two
			// groups is measured against the width it has in each group.
			foreach (var column in columnsOnPageMap)
			{
				var sections = new Dictionary<string, double>();

				foreach (var cell in column.Value)
				{
					var section = cell.Configuration.Section;
					if (!string.IsNullOrWhiteSpace(section))
					{
						if (sections.ContainsKey(section))
						{
							sections[section] += cell.Width;
						}
						else
						{
							sections.Add(section, cell.Width);
						}
					}
				}

				foreach (var section in sections)
				{
					var cellTextMaxWidth = section.Value - horizontalMarginWidth;
					var cellHeight = section.Key.GetMultilineStringHeight(regularFont, cellTextMaxWidth);
					if (headerRowHeight < cellHeight)
					{
						headerRowHeight = cellHeight;
					}
				}
			}
			headerRowHeight += rowMarginHeight + borderHeight;

			return (rowHeight, headerRowHeight);
		}


		/// <summary>
		/// Sizes every column, widens sections whose label would not fit, then packs the columns
		/// left to right into groups that fit the available width. Returns a map from column group
		/// index to that group's columns.
		/// </summary>
		private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
		{
			// Floor for the column width: twice the font size, in points.
			var minimumColumnWidthWithTimeOfDayDisplay = reportOptions.FontSize * 2;
			
			var columns = new List<RenderColumn>();
			for (var c = 0; c < allColumns.Length; c++)
			{
				var column = allColumns[c];
				// Starts from the widest caption word, because captions may wrap between words.
				var maxColumnWidth = GetTextMaxWidth(column.Caption);
				// For totals columns, the running total starts from the prior total at the same
				// position, so the widest total can also be measured.
				double columnTotals = column.HasTotals ? Convert.ToDouble(reportData.PriorTotals.ElementAt(c)) : 0;

				foreach (var row in allRows)
				{
					var rowCellValues = row.Values.ToArray();
					var rowCellFormattedText = GetFormattedCellContent(rowCellValues[c], column);
					var cellContentWidth = rowCellFormattedText.MeasureTextNoWrap(regularFont).Width;
					if (maxColumnWidth < cellContentWidth)
					{
						maxColumnWidth = cellContentWidth;
					}
					// The floor is applied inside the row loop, so it only takes effect when there
					// is at least one row.
					if (maxColumnWidth < minimumColumnWidthWithTimeOfDayDisplay)
					{
						maxColumnWidth = minimumColumnWidthWithTimeOfDayDisplay;
					}
					if (column.HasTotals)
					{
						columnTotals += Convert.ToDouble(rowCellValues[c]);
					}
				}

				// The summed total is formatted as a plain value, not as an 'hours|minutes' pair,
				// and it can widen the column.
				if (columnTotals != 0)
				{
					string cellFormattedText = GetFormattedCellContent(columnTotals, column);
					var cellContentWidth = cellFormattedText.MeasureTextNoWrap(regularFont).Width;
					if (maxColumnWidth < cellContentWidth)
					{
						maxColumnWidth = cellContentWidth;
					}
				}
				// The larger of the body and header horizontal margins is added, so both kinds of
				// cell fit.
				var columnMargin = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
				var headerMargin = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
				var horMargin = Math.Max(columnMargin, headerMargin);
				maxColumnWidth += horMargin;
				
				// The remarks column is set to a fixed 250 points after the margin is added,
				// replacing any measured width.
				if (column.FieldName.ToUpperInvariant() == remarksFieldName)
				{
					maxColumnWidth = 250;
				}

				columns.Add(new RenderColumn
				{
					Width = maxColumnWidth,
					Configuration = column,
				});
			}

			// Total width per section name across all columns.
			var sections = new Dictionary<string, double>();

			foreach (var column in columns)
			{
				var section = column.Configuration.Section;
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


			foreach (var column in columns)
			{
				var cf = column.Configuration;
				var sectionTextWidth = GetTextMaxWidth(cf.Section);
				string section = cf.Section;

				if (!string.IsNullOrWhiteSpace(section))
				{
					// If the widest word of a section label is wider than all its columns
					// together, the shortfall is shared equally. A 60 pt label over columns of 20
					// and 25 pt adds 7.5 pt to each, giving 27.5 and 32.5. The column match
					// ignores case.
					if (sectionTextWidth > sections[section])
					{
						/// Get all available cells for current section
						var cells = columns.Where(c => c.Configuration.Section.ToUpperInvariant() == cf.Section.ToUpperInvariant()).ToArray();
						var delta = (sectionTextWidth - sections[section]) / cells.Count();
						foreach (var cell in cells)
						{
							cell.Width += delta;
						}
						sections[section] = sectionTextWidth;
					}
				}
			}

			/// Split columns on page
			var columnsOnPage = new List<RenderColumn>();
			var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();

			int pageIndex = 0;
			double columnsOnPageWidth = 0;
			double availablePageWidth = GetAvailableWidth();

			for (var i = 0; i < columns.Count; i++)
			{
				var column = columns[i];
				columnsOnPageWidth += column.Width;
				// A column joins the current group while the running width stays strictly below
				// the available width; otherwise the group is closed and this column starts the
				// next one. With 500 pt available and widths 200, 200 and 150, the third column
				// brings the total to 550 and starts group 1. A first column that alone reaches
				// the width leaves group 0 empty.
				if (columnsOnPageWidth < availablePageWidth)
				{
					columnsOnPage.Add(column);
				}
				else
				{
					columnsOnPageMap[pageIndex] = columnsOnPage;
					columnsOnPage = new List<RenderColumn>
					{
						column
					};
					columnsOnPageWidth = column.Width;
					pageIndex++;
				}
			}
			// The last open group is stored after the loop. Earlier groups are stored as Lists and
			// this one as an array.
			columnsOnPageMap[pageIndex] = columnsOnPage.ToArray();


			return columnsOnPageMap;
		}


		/// <summary>
		/// Splits the data rows into row groups by measuring a scratch table laid out with every
		/// column, then appends five totals rows to each group.
		/// </summary>
		private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			var pageRows = new List<RenderRow>();
			var pageRowsMap = new Dictionary<int, List<RenderRow>>();
			var pageIndex = 0;
			var flatColumnsArray = columnsOnPageMap.SelectMany(c => c.Value).ToList();

			/// Split rows on pages
			var table = CreateReportTable(allColumns.Count());
			// The header is built with pageIndex -1, which adds the brought-forward cells for
			// every column but not the licence and medical cells. It also advances
			// headerIndexNumber.
			AddReportTableHeader(table, flatColumnsArray);
			var availableHeight = GetAvailableHeight();

			var heightBeforeRows = table.GetContentHeight(int.MaxValue);
			availableHeight -= heightBeforeRows;

			table = CreateReportTable(allColumns.Count());
			// A single row of short text cells gives the height used for each totals row, and four
			// of these heights are kept free below the data.
			var forwardTotalsRow = table.Rows;
			var formattedTotalsArray = Enumerable.Range(0, allColumns.Count()).Select(x => x.ToString()).ToArray();
			forwardTotalsRow.AddRowWithCells(formattedTotalsArray);
			var forwardTotalsHeight = table.GetContentHeight(int.MaxValue);

			availableHeight -= forwardTotalsHeight * 4;

			table = CreateReportTable(allColumns.Count());
			SetColumnsWidth(table, flatColumnsArray);
			// heightSinceNewPage starts at the height of the empty scratch table, so the first
			// row's height is the growth that row causes.
			float heightSinceNewPage = (float)table.GetContentHeight(int.MaxValue, true);

			for (var r = 0; r < allRows.Count(); r++)
			{
				var row = allRows[r];

				AddRowWithCells(table, row, flatColumnsArray);

				var rowHeight = table.GetContentHeight(int.MaxValue, true);

				// Each row's height is the growth of the cumulative table, capped at the available
				// height. If the table grows from 100 to 118 pt, the row gets 18 pt.
				var nextRowHeight = Math.Min(rowHeight - heightSinceNewPage , availableHeight);

				heightSinceNewPage = (float)rowHeight;
				// The test uses the cumulative height, so a row fits only while everything since
				// the group began stays below availableHeight.
				var rowFitsOnPage = rowHeight < availableHeight;

				var renderRow = new RenderRow
				{
					Height = nextRowHeight,
					Type = RowType.Data,
					FlightId = row.FlightId,
					DutyPeriodId = row.DutyPeriodId,
					Values = row.Values
				};

				if (rowFitsOnPage)
				{
					pageRows.Add(renderRow);
				}
				else
				{
					// A row that does not fit closes the current group and opens the next one. The
					// scratch table is rebuilt with only this row, so measuring restarts from it.
					// If the first row does not fit, group 0 stays empty.
					pageRowsMap[pageIndex] = pageRows;
					pageRows = new List<RenderRow>
					{
						renderRow
					};
					pageIndex++;
					// Re-init the row height check.
					table = CreateReportTable(allColumns.Count());
					SetColumnsWidth(table, flatColumnsArray);
					AddRowWithCells(table, row, flatColumnsArray);
					heightSinceNewPage = (float)table.GetContentHeight(int.MaxValue, measureMinRowHeight: true);
				}
			}
			// The last group is stored even when it is empty, so there is at least one row group.
			pageRowsMap[pageIndex] = pageRows;

			/// Add page totals (brought over, this page, carry forward, brought forward)
			var computedTotals = reportData.PriorTotals.ToArray();

			// computedTotals is the running total across groups, and priorTotals is its value
			// before the current group. Both start from reportData.PriorTotals.
			var priorTotals = reportData.PriorTotals.ToArray();
			foreach (var page in pageRowsMap)
			{
				foreach (var row in page.Value)
				{
					for (var c = 0; c < row.Values.Count(); c++)
					{
						var column = allColumns.ElementAt(c);
						var value = row.Values.ElementAt(c);

						// Only numeric field types are accumulated, each converted to its stored
						// type. FLIGHTNUMBER and all other types keep whatever value they had in
						// PriorTotals.
						switch (column.FieldType)
						{
							case "POSINTEGER" when column.FieldName != "FLIGHTNUMBER":
								computedTotals[c] = CalculateTotal(computedTotals[c], Convert.ToInt32(value));
								continue;

							case "FLIGHTTIME":
							case "MONEY":
								computedTotals[c] = CalculateTotal(computedTotals[c], Convert.ToDouble(value));
								continue;

							case "DISTANCE" when column.FieldName == "FLIGHTDISTANCE":
								computedTotals[c] = CalculateTotal(computedTotals[c], Convert.ToDouble(value));
								continue;

							case "DISTANCE":
								computedTotals[c] = CalculateTotal(computedTotals[c], Convert.ToInt32(value));
								continue;
						}
					}
				}

				// Each totals row gets its own copy of the array, because computedTotals keeps
				// changing for later groups.
				page.Value.Add(new RenderRow
				{
					Height = forwardTotalsHeight,
					Type = RowType.TotalsIncludingThisPage,
					Values = computedTotals.ToArray()
				});

				page.Value.Add(new RenderRow
				{
					Height = forwardTotalsHeight,
					Type = RowType.TotalsPicusIncludingThisPage,
					Values = computedTotals.ToArray()
				});

				// The two prior rows are not rendered as body rows. GenerateSinglePage reads them
				// for the brought-forward cells in the table header.
				page.Value.Add(new RenderRow
				{
					Height = forwardTotalsHeight,
					Type = RowType.TotalsPriorThisPage,
					Values = priorTotals.ToArray()
				});

				page.Value.Add(new RenderRow
				{
					Height = forwardTotalsHeight,
					Type = RowType.TotalsPicusPriorThisPage,
					Values = priorTotals.ToArray(),
				});

				// The grand total adds every running total as a double, whatever its column type.
				var grandTotal = computedTotals.Sum(x => Convert.ToDouble(x));

				page.Value.Add(new RenderRow
				{
					Height = forwardTotalsHeight,
					Type = RowType.TotalsGrand,
					Values = Array.Empty<object>(),
					Data = grandTotal
				});

				// The running totals of this group become the brought-forward values of the next
				// group.
				priorTotals = computedTotals.ToArray();
			}

			return pageRowsMap;
		}


		/// <summary>
		/// Builds the pilot signature panel from two caption paragraphs. When SignaturePath is set,
		/// the captions go into a two-cell table with the signature image beside them.
		/// </summary>
		private PdfFlowContent GetPilotSignatureContent()
		{
			var isImageSignature = !string.IsNullOrWhiteSpace(reportOptions.SignaturePath);
			var textFormattedContent = new PdfFormattedContent();
			var paragraph = new PdfFormattedParagraph();
			paragraph.LeftIndentation = 4;
			paragraph.HorizontalAlign = PdfStringHorizontalAlign.Left;
			paragraph.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption1, regularFont));
			textFormattedContent.Paragraphs.Add(paragraph);
			
			paragraph = new PdfFormattedParagraph();
			paragraph.LeftIndentation = 4;
			paragraph.HorizontalAlign = PdfStringHorizontalAlign.Left;
			// The second caption is pushed down by 1.5 times the font size.
			paragraph.SpacingBefore = reportOptions.FontSize * 1.5;
			paragraph.Blocks.Add(new PdfFormattedTextBlock(reportOptions.PilotsSignatureCaption2, regularFont));
			textFormattedContent.Paragraphs.Add(paragraph);

			if (isImageSignature)
			{
				var wrapperContent = new PdfFlowTableContent(2);
				wrapperContent.Columns[0].Width = 0;
				wrapperContent.Columns[0].WidthIsRelativeToTable = true;

				wrapperContent.Columns[1].Width = reportOptions.SignatureSize.Width.DtpPoints;
				wrapperContent.Columns[1].WidthIsRelativeToTable = false;

				var newRow = wrapperContent.Rows.Add();
				var textCell = new PdfFlowTableCompositeCell();
				textCell.Content.Add(new PdfFlowTextContent(textFormattedContent));
				textCell.InnerMargins = new PdfFlowContentMargins(0, 0, 4, 4);
				newRow.Cells.Add(textCell);

				// The table is measured while it holds only the text cell, and the image is capped
				// at that height, so the image height does not exceed the height of the captions.
				double signaturePanelHeight = wrapperContent.GetContentHeight(int.MaxValue);
				var image = GetSignatureImage(reportOptions.SignaturePath);
				var imageCell = new PdfFlowTableImageCell(image);
				imageCell.ImageHeight = Math.Min(signaturePanelHeight, reportOptions.SignatureSize.Height.DtpPoints);
				imageCell.ImageWidth = reportOptions.SignatureSize.Width.DtpPoints;
				imageCell.InnerMargins = new PdfFlowContentMargins(2);
				imageCell.HorizontalAlign = PdfGraphicAlign.Left;
				imageCell.VerticalAlign = PdfGraphicAlign.Bottom;
				newRow.Cells.Add(imageCell);

				return wrapperContent;
			}
			else
			{
				// Without an image path, the captions are returned alone with 4 pt inner margins.
				var textContent = new PdfFlowTextContent(textFormattedContent);
				textContent.InnerMargins = new PdfFlowContentMargins(4);
				return textContent;
			}
		}


		/// <summary>
		/// Every table built here shares the border, the minimum row height and the default text
		/// cell settings, so the scratch tables used for measuring match the rendered ones.
		/// </summary>
		private PdfFlowTableContent CreateReportTable(int columnsCount)
		{
			var result = new PdfFlowTableContent(columnsCount)
			{
				Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
				MinRowHeight = reportOptions.MinRowHeight.DtpPoints
			};

			// The cast requires the default cell to be a text cell. Long words are not forced to
			// wrap, which is why columns are sized to their widest word.
			var defaultCell = (result.DefaultCell as PdfFlowTableStringCell);
			defaultCell.Font = regularFont;
			defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
			defaultCell.Multiline = true;
			defaultCell.ForceLongWordsWrap = false;
			return result;
		}


		/// <summary>
		/// Adds six header rows in this order: brought-forward hours, brought-forward minutes,
		/// index numbers, then the section, sub-section and caption rows. A null
		/// formattedForwardTotals fills the brought-forward cells with empty strings.
		/// </summary>
		private void AddReportTableHeader(PdfFlowTableContent table, IEnumerable<RenderColumn> columns, IEnumerable<string> formattedForwardTotals = null, int pageIndex = -1)
		{
			if (formattedForwardTotals == null)
			{
				formattedForwardTotals = Enumerable.Range(0, columns.Count()).Select(x => string.Empty);
			}

			var firstHeaderRow = table.HeaderRows.Add();
			var secondHeaderRow = table.HeaderRows.Add();
			var thirdHeaderRow = table.HeaderRows.Add();

			var timeOfDaySectionStart = -1;
			
			/// Time of day (determines sections only, except for first page, where bottom are section fields)
			if (pageIndex == 0)
			{
				// On the first column group, the leading columns without totals are covered in the
				// first three rows by borderless cells for licence and medical expiry. On other
				// groups timeOfDaySectionStart stays -1, and every column adds cells to those
				// rows.
				timeOfDaySectionStart = columns.TakeWhile(c => c.Configuration.HasTotals == false).Count();
				if (timeOfDaySectionStart > 0)
				{
					var licensesCell = new PdfFlowTableStringCell()
					{
						Font = regularFont,
						Content = "Class/Type Expires __________________",
						Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0)),
						HorizontalAlign = PdfGraphicAlign.Right,
						ColSpan = (uint)timeOfDaySectionStart,
						InnerMargins = new PdfFlowContentMargins(0, 12, 0, 0),
						Multiline = true
					};
					licensesCell.Borders.Left = null;
					licensesCell.Borders.Right = null;
					licensesCell.Borders.Top = null;
					licensesCell.Borders.Bottom = null;
					firstHeaderRow.Cells.Add(licensesCell);

					var medicalCell = new PdfFlowTableStringCell()
					{
						Font = regularFont,
						Content = "Medical Expires __________________",
						Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0)),
						HorizontalAlign = PdfGraphicAlign.Right,
						ColSpan = (uint)timeOfDaySectionStart,
						InnerMargins = new PdfFlowContentMargins(0, 12, 0, 0),
						Multiline = true
					};
					medicalCell.Borders.Left = null;
					medicalCell.Borders.Right = null;
					medicalCell.Borders.Top = null;
					medicalCell.Borders.Bottom = null;
					secondHeaderRow.Cells.Add(medicalCell);

					// A blank cell in the index row, so that row also spans the leading columns.
					var hiddenCell = new PdfFlowTableStringCell()
					{
						Font = regularFont,
						Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, 0)),
						HorizontalAlign = PdfGraphicAlign.Right,
						ColSpan = (uint)timeOfDaySectionStart,
						InnerMargins = new PdfFlowContentMargins(0, 4, 0, 0),
						Multiline = true
					};
					hiddenCell.Borders.Left = null;
					hiddenCell.Borders.Right = null;
					hiddenCell.Borders.Top = null;
					hiddenCell.Borders.Bottom = null;
					thirdHeaderRow.Cells.Add(hiddenCell);
				}
			}

			HashSet<string> addedCells = new HashSet<string>();
			PdfFlowTableStringCell currentSectionCell = null;

			var firstRow = table.HeaderRows.Add();

			// Sections
			for (var c = 0; c < columns.Count(); c++)
			{
				var fieldConfiguration = columns.ElementAt(c).Configuration;

				if (string.IsNullOrWhiteSpace(fieldConfiguration.Section))
				{
					// Three rows are spanned: section, subsection and captions.
					const int rowSpan = 3;

					// A column without a section gets its caption here, spanning the section,
					// sub-section and caption rows.
					firstRow.Cells.Add(new PdfFlowTableStringCell(fieldConfiguration.Caption)
					{
						RowSpan = rowSpan,
						Font = boldFont
					});
					currentSectionCell = null;
				}
				else
				{
					// Only consecutive columns share a section cell. In the field list, the 'Day'
					// time columns form one cell, while the later 'Day' take-off column starts a
					// new one because other columns lie between them.
					if (currentSectionCell?.Content == fieldConfiguration.Section)
					{
						var cell = currentSectionCell;
						cell.ColSpan += 1;
					}
					else
					{
						currentSectionCell = new PdfFlowTableStringCell(fieldConfiguration.Section)
						{
							Font = boldFont
						};
						firstRow.Cells.Add(currentSectionCell);

						// With no sub-section, the section cell also covers the sub-section row.
						if (string.IsNullOrWhiteSpace(fieldConfiguration.SubSection))
						{
							currentSectionCell.RowSpan = 2;
						}
						addedCells.Add(fieldConfiguration.Section);
					}
				}
			}


			/// Sub Sections
			addedCells = new HashSet<string>();
			var secondRow = table.HeaderRows.Add();

			foreach (var column in columns)
			{
				var fieldConfiguration = column.Configuration;
				if (!string.IsNullOrWhiteSpace(fieldConfiguration.SubSection))
				{
					// Sub-section cells are keyed by section plus sub-section. A repeated key
					// widens the most recently created sub-section cell, which requires columns
					// with the same key to be adjacent. 'Day' plus 'Single-Engine' over two
					// columns gives one cell spanning two.
					if (addedCells.Contains(fieldConfiguration.Section + fieldConfiguration.SubSection))
					{
						var cell = currentSectionCell;
						cell.ColSpan += 1;
					}
					else
					{
						currentSectionCell = new PdfFlowTableStringCell(fieldConfiguration.SubSection)
						{
							Font = regularFont
						};
						secondRow.Cells.Add(currentSectionCell);
						addedCells.Add(fieldConfiguration.Section + fieldConfiguration.SubSection);
					}
				}
			}

			var fourthHeaderRow = table.HeaderRows.Add();
			currentSectionCell = null;

			// Columns still covered by the previous three-column label.
			var labelColumnsLeft = 0;

			/// Field Names and Previous Page Totals
			for (var c = 0; c < columns.Count(); c++)
			{
				var cf = columns.ElementAt(c);
				var fieldConfiguration = cf.Configuration;

				var columnCell = new PdfFlowTableStringCell
				{
					Font = regularFont,
					Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
				};
								
				// Totals columns show the brought-forward hours. Other columns get the
				// brought-forward label, which spans three columns and both the hours and minutes
				// rows.
				if (cf.Configuration.HasTotals)
				{
					var fields = formattedForwardTotals.ElementAt(c).Split('|');
					columnCell.Content = fields.Length > 1 ? fields[0] : string.Empty;
				}
				else
				{
					columnCell.RowSpan = 2;
					columnCell.ColSpan = 3;
					columnCell.Multiline = true;
					columnCell.HorizontalAlign = PdfGraphicAlign.Left;

					columnCell.InnerMargins = new PdfFlowContentMargins(12, 0, 0, 0);

					columnCell.Content = "Hrs.                    Totals\n\nMins./Dec.         Brought Forward";
				}

				// After a label is placed, the next two non-totals columns are skipped because the
				// label's span already covers them, and a totals column resets the count. Columns
				// before timeOfDaySectionStart are covered by the licence cell.
				if (c >= timeOfDaySectionStart && !cf.Configuration.HasTotals && labelColumnsLeft > 0)
				{
					labelColumnsLeft--;
				}
				else if (c >= timeOfDaySectionStart)
				{
					firstHeaderRow.Cells.Add(columnCell);
					labelColumnsLeft = cf.Configuration.HasTotals ? 0 : (int)columnCell.ColSpan - 1;
				}

				var timeCell = new PdfFlowTableStringCell
				{
					Font = regularFont,
					Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
				};

				// Minutes go into the second row only for totals columns; for the other columns,
				// label cells span that row.
				if (cf.Configuration.HasTotals)
				{
					var fields = formattedForwardTotals.ElementAt(c).Split('|');
					timeCell.Content = fields.Length > 1 ? fields[1] : string.Empty;

					if (c >= timeOfDaySectionStart)
					{
						secondHeaderRow.Cells.Add(timeCell);
					}
				}
				var indexCell = new PdfFlowTableStringCell
				{
					Font = boldFont,
					Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints))
				};
				// Remove all borders
				indexCell.Borders.Left = null;
				indexCell.Borders.Right = null;
				indexCell.Borders.Top = null;
				indexCell.Borders.Bottom = null;

				// Index cells number each totals column from headerIndexNumber. Non-totals columns
				// get an empty cell, and the remarks column gets none.
				if (c >= timeOfDaySectionStart && cf.Configuration.FieldName != remarksFieldName)
				{
					indexCell.Content = cf.Configuration.HasTotals ? $"({headerIndexNumber++})" : string.Empty;
					thirdHeaderRow.Cells.Add(indexCell);
				}

				// Only columns with a section add a caption cell here; the rest are covered by the
				// three-row caption cells above.
				if (!string.IsNullOrWhiteSpace(fieldConfiguration.Section))
				{
					currentSectionCell = new PdfFlowTableStringCell(fieldConfiguration.Caption)
					{
						Font = regularFont
					};
					fourthHeaderRow.Cells.Add(currentSectionCell);
				}
			}

			// The brought-forward rows use MinRowHeight, the section and caption rows use the
			// heights from CalculateMinHeaderRowHeight, and the sub-section row uses one font-size
			// line plus the header margins.
			firstHeaderRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;
			secondHeaderRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;
			thirdHeaderRow.MinHeight = reportOptions.MinRowHeight.DtpPoints;

			firstRow.MinHeight = sectionHeight;
			fourthHeaderRow.MinHeight = captionHeight;

			var fieldsRowHeight = reportOptions.FontSize + reportOptions.HeaderInnerMargin.Top.DtpPoints + reportOptions.HeaderInnerMargin.Bottom.DtpPoints;

			secondRow.MinHeight = fieldsRowHeight;

			// Only these three rows are restyled, so the brought-forward rows keep their own
			// borders, margins and alignment.
			StyleReportTableHeaderRow(firstRow);
			StyleReportTableHeaderRow(secondRow);
			StyleReportTableHeaderRow(fourthHeaderRow);
		}


		/// <summary>
		/// Centres every cell and applies the header inner margins over any margins set earlier.
		/// For text cells it also sets black text, wrapping only between words, and a gray
		/// background when the text is exactly 'Night'.
		/// </summary>
		private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
		{
			foreach (var cell in headerRow.Cells)
			{
				if (cell is PdfFlowTableStringCell stringCell)
				{
					if (stringCell.Content == "Night")
					{
						stringCell.Background = grayBrush;
					}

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
		/// Adds a data row to a scratch table the same way GenerateSinglePage renders it, including
		/// the signature swap in the remarks cell, so the measured heights include signatures.
		/// </summary>
		private void AddRowWithCells(PdfFlowTableContent table, LogbookRowConfiguration row, List<RenderColumn> columns)
		{
			var cellValues = GetFormattedCells(row.Values, columns);
			var newRow = table.Rows.AddRowWithCells(cellValues);

			for (var i = 0; i < newRow.Cells.Count; i++)
			{
				var rowCell = newRow.Cells[i];
				var rowStringCell = rowCell as PdfFlowTableStringCell;
				if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName
					&& reportOptions.DisplayFlightSignature
					&& reportData.SignaturesContainer.ContainsKey(row.FlightId))
				{
					var signatureContent = reportData.SignaturesContainer[row.FlightId];
					var flightRowCell = GetSignatureRemarksCell(
						reportOptions.FlightSignatureSize,
						reportOptions.CellInnerMargin,
						signatureContent, 
						rowStringCell.Content);

					newRow.Cells[i] = flightRowCell;
				}
			}
		}


		private double GetTextMaxWidth(string text)
		{
			var maxLine = text.Split(' ').Aggregate("", (max, current) => max.Length > current.Length ? max : current);
			var size = maxLine.MeasureTextNoWrap(boldFont);

			return size.Width;
		}


		/// <summary>
		/// Formats values by position against the matching column. The number of values sets the
		/// length, so there must be at least as many columns as values.
		/// </summary>
		private string[] GetFormattedCells(IEnumerable<object> rowValues, IEnumerable<RenderColumn> columns, bool isTotalValue = false)
		{
			var rowValuesArray = rowValues.ToList();
			var columnsArray = columns.ToList();
			var columnCellText = new List<string>();
			for (var c = 0; c < rowValuesArray.Count; c++)
			{
				var cellValue = rowValuesArray[c];
				var cellConfiguration = columnsArray[c].Configuration;
				var formattedText = GetFormattedCellContent(cellValue, cellConfiguration, isTotalValue);
				columnCellText.Add(formattedText);
			}
			return columnCellText.ToArray();
		}


		/// <summary>
		/// Turns one value into display text according to its field type; null gives an empty
		/// string. With isTotalValue set, flight times become 'hours|minutes', which the callers
		/// split into two lines.
		/// </summary>
		private string GetFormattedCellContent(object value, FieldConfiguration fieldConfiguration, bool isTotalValue = false)
		{
			var columnCellText = string.Empty;

			if (value == null)
			{
				return columnCellText;
			}

			switch (fieldConfiguration.FieldType)
			{
				case "DATE":
					// Dates are converted through a nullable DateTime and shown as dd/MM/yy.
					columnCellText = DateHelper.FormatDateForDisplay(value?.Convert<DateTime?>(), "dd/MM/yy");
					break;

				// Flight numbers are shown as stored; other positive integers go through the
				// integer formatter.
				case "POSINTEGER":
					if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
					{
						columnCellText = value.ToString();
					}
					else
					{
						columnCellText = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
					}
					break;

				case "FLIGHTTIME":
					if (isTotalValue)
					{
						columnCellText = FlightTimeHelper.ToHoursString(Convert.ToDouble(value)) + "|" + FlightTimeHelper.ToMinutesString(Convert.ToDouble(value));
					}
					else
					{
						columnCellText = FlightTimeHelper.ToFormattedString(Convert.ToDouble(value), reportOptions.FlightTimeFormat);
					}
					break;

				case "MONEY":
					columnCellText = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
					break;

				// Only FLIGHTDISTANCE keeps fractional values and uses the configured units. Other
				// distances pass through Convert.ToInt32, which rounds them to whole numbers.
				case "DISTANCE":
					if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
					{
						columnCellText = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
					}
					else
					{
						columnCellText = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
					}
					break;

				case "TIMEOFDAY":
					// The value must be a string; the cast throws for any other type.
					columnCellText = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
					break;

				case "TEXT":
					columnCellText = Convert.ToString(value);
					// For the take-off and landing fields, a run of dashes between line breaks is
					// replaced with ' | ', so the value stays on one line.
					if(fieldConfiguration.FieldName == "DTOLND" || fieldConfiguration.FieldName == "NTOLND")
					{
						columnCellText = columnCellText.Replace("\n————\n", " | ");
					}
					break;

				case "BOOL":
					// True shows a check mark and false is blank.
					columnCellText = Convert.ToBoolean(value) ? "✓" : string.Empty;
					break;

				default:
					columnCellText = Convert.ToString(value);
					break;
			}
			return columnCellText;
		}


		private bool IsTotalsRow(RowType type)
		{
			// True only for the five totals row types; data rows return false.
			return type == RowType.TotalsPicusPriorThisPage
				|| type == RowType.TotalsPicusIncludingThisPage
				|| type == RowType.TotalsIncludingThisPage
				|| type == RowType.TotalsPriorThisPage
				|| type == RowType.TotalsGrand;
		}


		public static IEnumerable<FieldConfiguration> GetReportFields()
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
					Section = "Aircraft",
					Caption = "Type",
					FieldName = "ACTYPE",
					FieldType = "ACTYPE"
				},
				new FieldConfiguration
				{
					Section = "Aircraft",
					Caption = "Reg.",
					FieldName = "ACREG",
					FieldType = "ACREGISTRATION"
				},
				new FieldConfiguration
				{
					Caption = "Captain",
					FieldName = "NAMEOFPIC",
					FieldType = "PERSON"
				},
				new FieldConfiguration
				{
					Caption = "Holder's Operating Capacity",
					FieldName = "HOLDERSOPERATINGCAPACITY",
					FieldType = "HOPCAPACITY"
				},
				new FieldConfiguration
				{
					Section = "Journey\u2000or\u2000Nature\u2000of\u2000Flight",
					Caption = "From",
					FieldName = "DEPARTUREAIRPORT",
					FieldType = "AIRPORT"
				},
				new FieldConfiguration
				{
					Section = "Journey\u2000or\u2000Nature\u2000of\u2000Flight",
					Caption = "To",
					FieldName = "ARRIVALAIRPORT",
					FieldType = "AIRPORT"
				},
				new FieldConfiguration
				{
					Caption = "Depart. (GMT)",
					FieldName = "DEPARTURETIME",
					FieldType = "TIMEOFDAY"
				},
				new FieldConfiguration
				{
					Caption = "Arrival (GMT)",
					FieldName = "ARRIVALTIME",
					FieldType = "TIMEOFDAY"
				},
				new FieldConfiguration
				{
					Section = "Day",
					SubSection = "Single-Engine",
					Caption = "In Command",
					FieldName = "DSEPICTIME",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Section = "Day",
					SubSection = "Single-Engine",
					Caption = "Dual or P.2",
					FieldName = "DSEDUALSICTIME",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Section = "Day",
					SubSection = "Multi-Engine",
					Caption = "In Command",
					FieldName = "DMEPICTIME",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Section = "Day",
					SubSection = "Multi-Engine",
					Caption = "Dual or P.2",
					FieldName = "DMEDUALSICTIME",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Section = "Night",
					SubSection = "Single-Engine",
					Caption = "In Command",
					FieldName = "NSEPICTIME",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Section = "Night",
					SubSection = "Single-Engine",
					Caption = "Dual or P.2",
					FieldName = "NSEDUALSICTIME",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Section = "Night",
					SubSection = "Multi-Engine",
					Caption = "In Command",
					FieldName = "NMEPICTIME",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Section = "Night",
					SubSection = "Multi-Engine",
					Caption = "Dual or P.2",
					FieldName = "NMEDUALSICTIME",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Caption = "Instrument Flying",
					FieldName = "ACTUALINSTRUMENT",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Caption = "Simulated Instrument Flying",
					FieldName = "SIMINSTRUMENT",
					FieldType = "FLIGHTTIME"
				},
				new FieldConfiguration
				{
					Section = "Day",
					Caption = "T-O\u2000LDG",
					FieldName = "DTOLND",
					FieldType = "TEXT"
				},
				new FieldConfiguration
				{
					Section = "Night",
					Caption = "T-O\u2000LDG",
					FieldName = "NTOLND",
					FieldType = "TEXT"
				},
				new FieldConfiguration
				{
					Caption = "Remarks",
					FieldName = "ETCTEXT",
					FieldType = "ETCTEXT"
				}
			};
		}
	}
}
