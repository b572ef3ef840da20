/*
 * Lays out a totals table as PDF flow pages and splits it in both directions when it does not fit.
 * The constructor copies the column names and rows into arrays. GeneratePages measures each
 * column's widest text to group columns into horizontal slices, and each row's height to group
 * rows into vertical groups. It then builds one page per pair of row group and column slice,
 * finishing all column slices of one row group before moving on to the next. Each page gets a
 * contact and logo header, shown in full only on the first column slice, and a bordered table; the
 * pilot's signature is drawn as each page completes when that option is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
	internal class TotalsPageDescriptor : PageDescriptor
	{
		/// <summary>
		/// Pairs of width and name for this page's column slice; the width is the widest measured
		/// text plus horizontal margin, in points.
		/// </summary>
		public IEnumerable<(double width, string name)> Columns { get; set; }

		/// <summary>
		/// Each row has already been cut down to the same columns as Columns, in the same order.
		/// </summary>
		public IEnumerable<IEnumerable<string>> Rows { get; set; }
	}

	public class TotalsReport : FlowReport
	{
		private readonly TotalsReportOptions reportOptions;
		private readonly TotalsReportData reportData;
		private readonly string[] columns;
		private readonly string[][] rows;
		private double pageHeaderHeight;

		public TotalsReport(TotalsReportOptions reportOptions, TotalsReportData reportData)
			: base(reportOptions, reportData)
		{
			this.reportOptions = reportOptions;
			this.reportData = reportData;
			// Copied once so that the layout passes can index by position; every row needs at
			// least as many cells as there are columns, because the width pass reads row[i] for
			// each column.
			columns = reportData.Columns.ToArray();
			rows = reportData.Rows.Select(r => r.ToArray()).ToArray();
			// The signature is drawn on each completed page rather than added as flow content,
			// which is why GetAvailableHeight sets aside its height.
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
			var available = base.GetAvailableHeight();

			var margins = reportOptions.HeaderInnerMargin;
			// Reserves room for the header row: the bold height of the first column name plus the
			// header's top and bottom margins; this needs at least one column name.
			var cellHeight = PdfTextEngine.MeasureString(columns.First(), boldFont).Height +
							 margins.Top.DtpPoints +
							 margins.Bottom.DtpPoints;

			available -= cellHeight;

			if (reportOptions.PilotsSignature)
			{
				// Subtracted so that the row budget leaves room for the panel drawn in
				// Document_PageCompleted.
				available -= GetSignaturePanelHeight();
			}

			return available;
		}

		internal override IEnumerable<FlowPage> GeneratePages()
		{
			var availableColumns = CalculateColumnsOnPage();
			var availableRows = CalculateRowsOnPage();
			var result = new List<FlowPage>();
			// Toggles on every generated page across all row groups, so odd and even margins
			// follow the final page order rather than the row group.
			var isOddPage = false;
			foreach (var availableRow in availableRows)
			{
				// Advances by each slice's column count to cut every row into that slice's cells;
				// for example, with slices of 3 and 2 columns, the second page skips 3 cells and
				// takes 2.
				var skipRows = 0;
				var takeRows = 0;
				var pagesByRows = new List<FlowPage>();
				foreach (var availableColumn in availableColumns)
				{
					// PageNumber is the row group index and PageIndex is the column slice index;
					// PageIndex 0 holds the first column and gets the full header.
					var pageDescriptor = new TotalsPageDescriptor { PageNumber = availableRow.Key };
					takeRows = availableColumn.Value.Count();
					pageDescriptor.Columns = availableColumn.Value.ToArray();

					pageDescriptor.Rows = availableRow.Value.Select(r => r.Skip(skipRows).Take(takeRows).ToArray()).ToArray();
					pageDescriptor.PageIndex = availableColumn.Key;
					pageDescriptor.IsOddPage = isOddPage;
					var page = GenerateSinglePage(pageDescriptor);
					pagesByRows.Add(page);
					skipRows += takeRows;
					isOddPage = !isOddPage;
				}
				result.AddRange(pagesByRows);
			}
			return result;
		}

		private Dictionary<int, IEnumerable<(double width, string name)>> CalculateColumnsOnPage()
		{
			var columnPageInfo = new List<(double, string)>();
			var availableColumns = new Dictionary<int, IEnumerable<(double width, string name)>>();
			var currentPageIndex = 0;

			var currentPageWidth = 0.0;

			var availableWidth = GetAvailableWidth();
			for (int i = 0; i < columns.Length; i++)
			{

				var column = columns[i];
				var maxWidth = PdfTextEngine.MeasureString(column, boldFont).Width;
				foreach (var row in rows)
				{
					// The first column is measured in bold because GenerateSinglePage draws it
					// bold on the first slice.
					var font = i == 0 ? boldFont : regularFont;
					var newWidth = PdfTextEngine.MeasureString(row[i], font).Width;
					if (maxWidth < newWidth)
					{
						maxWidth = newWidth;
					}
				}
				var cellInnerMarginThreshold = reportOptions.CellInnerMargin.Right.DtpPoints + reportOptions.CellInnerMargin.Left.DtpPoints;
				var headerInnerMarginThreshold = reportOptions.HeaderInnerMargin.Right.DtpPoints + reportOptions.HeaderInnerMargin.Left.DtpPoints;
				// Adds the larger of the cell and header horizontal margins so the width fits both
				// kinds of cell; for example, cell margins of 2+2 and header margins of 3+3 add 6
				// points.
				maxWidth += Math.Max(cellInnerMarginThreshold, headerInnerMarginThreshold);
				currentPageWidth += maxWidth;
				// Uses strict less-than, so a column that brings the running width exactly to the
				// limit starts a new slice, and its own width becomes the new running total.
				if (currentPageWidth < availableWidth)
				{
					columnPageInfo.Add((maxWidth, column));
				}
				else
				{
					//start to create new page
					availableColumns[currentPageIndex] = columnPageInfo;
					columnPageInfo = new List<(double, string)>
					{
						(maxWidth, column)
					};
					currentPageWidth = maxWidth;
					currentPageIndex++;
				}
			}
			// The last slice is stored after the loop; keys run from 0 upward in column order.
			availableColumns[currentPageIndex] = columnPageInfo.ToArray();
			return availableColumns;
		}

		private Dictionary<int, IEnumerable<IEnumerable<string>>> CalculateRowsOnPage()
		{
			var rowPageInfo = new List<IEnumerable<string>>();
			var availableRows = new Dictionary<int, IEnumerable<IEnumerable<string>>>();
			var currentPageIndex = 0;

			var currentPageHeight = 0.0;

			var availableHeight = GetAvailableHeight();
			foreach (var row in rows)
			{
				var margins = reportOptions.CellInnerMargin;
				// Only the first cell is measured, in bold, plus the vertical cell margins and
				// both borders, then raised to MinRowHeight; for example, text of 9 points with
				// margins of 2+2 and a 0.5 border gives 14, which becomes 15 when the minimum is
				// 15.
				var cellHeight = PdfTextEngine.MeasureString(row.First(), boldFont).Height +
							margins.Top.DtpPoints +
							margins.Bottom.DtpPoints +
							(reportOptions.BorderWidth.DtpPoints * 2.0);
				cellHeight = cellHeight < reportOptions.MinRowHeight.DtpPoints ? reportOptions.MinRowHeight.DtpPoints : cellHeight;

				currentPageHeight += cellHeight;
				// Same strict-less-than rule as for columns: the row that crosses the limit opens
				// the next group, with its height as the new running total.
				if (currentPageHeight < availableHeight)
				{
					rowPageInfo.Add(row);
				}
				else
				{
					//start to create new page
					availableRows[currentPageIndex] = rowPageInfo;
					rowPageInfo = new List<IEnumerable<string>> { row };
					currentPageHeight = cellHeight;
					currentPageIndex++;
				}

			}
			availableRows[currentPageIndex] = rowPageInfo;
			return availableRows;
		}

		private FlowPage GenerateSinglePage(TotalsPageDescriptor pageDescriptor)
		{
			var page = new FlowPage { PageDescriptor = pageDescriptor };

			//HEADER
			string contactInfoForHeader;
			// The header height depends on the contact text shown: one measured line for Name, a
			// multiline measurement for FromSetup, and zero otherwise.
			switch (reportOptions.Contact)
			{
				case Contact.Name:
					pageHeaderHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
					contactInfoForHeader = reportData.ContactName;
					break;
				case Contact.FromSetup:
					pageHeaderHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
					contactInfoForHeader = reportData.ContactInfo;
					break;
				default:
					contactInfoForHeader = string.Empty;
					pageHeaderHeight = 0.0;
					break;
			}

			if (IsLogoAvailable())
			{
				// With a logo, the header is at least the logo's height, plus 2 points of spacing.
				pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + 2.0;
			}

			// No header is attached when there is no contact text height and no logo.
			if (pageHeaderHeight != 0.0)
			{
				var header = new PdfFlowDocumentHeader();
				// Only the first column slice shows the logo and contact content; other slices get
				// an empty header whose top margin also includes pageHeaderHeight, so their tables
				// start lower by the same header height.
				if (pageDescriptor.PageIndex == 0)
				{
					var pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = pageMargin.Top.DtpPoints;
					var logoImage = GetLogoImage();
					// With a logo, a two-cell table puts the image on the left at logoHeight and
					// the contact text aligned right; without a logo, the contact text is set
					// alone in the regular font.
					if (logoImage != null)
					{
						var companyHeaderTable = new PdfFlowTableContent(2);
						var companyHeaderRow = companyHeaderTable.Rows.AddRowWithCells(logoImage, contactInfoForHeader);
						((PdfFlowTableImageCell)companyHeaderRow.Cells[0]).ImageHeight = logoHeight;

						var contactpaneCell = (PdfFlowTableStringCell)companyHeaderRow.Cells[1];
						contactpaneCell.Multiline = true;
						contactpaneCell.Font = regularFont;
						companyHeaderRow.Cells[1].HorizontalAlign = PdfGraphicAlign.Far;

						header.Content.Add(companyHeaderTable);
					}
					else
					{
						var formattedContent = new PdfFormattedContent(contactInfoForHeader);
						(formattedContent.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;
						var logoLessHeader = new PdfFlowTextContent(formattedContent);
						header.Content.Add(logoLessHeader);
					}
				}
				else
				{
					var pageMargin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = pageMargin.Top.DtpPoints + pageHeaderHeight;
				}
				page.Header = header;
			}

			//CONTENT
			var pageColumns = pageDescriptor.Columns;

			var mainTable = new PdfFlowTableContent(pageColumns.Count())
			{
				Border = new PdfPen(new PdfRgbColor(229, 229, 229), reportOptions.BorderWidth.DtpPoints),
				MinRowHeight = reportOptions.MinRowHeight.DtpPoints
			};
			var defaultCell = (PdfFlowTableStringCell)mainTable.DefaultCell;
			defaultCell.Font = regularFont;
			defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();

			var columns = pageColumns.Select(c => c.name).ToArray();
			// Header cells hold only the column names, drawn in white bold on a black background
			// with the header margins.
			var headerRow = mainTable.HeaderRows.AddRowWithCells(columns);

			foreach (var cell in headerRow.Cells)
			{
				var headerCell = (PdfFlowTableStringCell)cell;
				headerCell.Color = new PdfBrush(PdfRgbColor.White);
				headerCell.Font = boldFont;
				cell.HorizontalAlign = PdfGraphicAlign.Center;
				cell.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
			}

			headerRow.Background = new PdfBrush(PdfRgbColor.Black);

			var currentPageIndex = pageDescriptor.PageIndex;
			var columnCount = mainTable.Columns.Count();
			for (var i = 0; i < columnCount; i++)
			{
				var column = mainTable.Columns[i];
				column.VerticalAlign = PdfGraphicAlign.Center;
				// Only the first column of the first slice, which holds the row labels, is
				// left-aligned; every other column is right-aligned, and widths are the absolute
				// point values measured for the slice.
				column.HorizontalAlign = (i == 0 && currentPageIndex == 0) ? PdfGraphicAlign.Near : PdfGraphicAlign.Far;
				column.Width = pageColumns.ElementAt(i).width;
				column.WidthIsRelativeToTable = false;
			}

			var zeroColorCell = new PdfBrush(new PdfRgbColor(126, 126, 126));
			var borderColorCell = new PdfBrush(new PdfRgbColor(238, 238, 238));
			var alterRowColor = new PdfBrush(new PdfRgbColor(250, 250, 250));

			var pageRows = pageDescriptor.Rows.ToArray();
			for (var i = 0; i < pageRows.Length; i++)
			{
				var row = pageRows[i];
				var mainTableRow = mainTable.Rows.AddRowWithCells(row.ToArray());
				// The label cell is bold only on the first slice, which matches the bold
				// measurement used for column 0.
				if (currentPageIndex == 0)
				{
					(mainTableRow.Cells.First() as PdfFlowTableStringCell).Font = boldFont;
				}
				for (var j = 0; j < mainTableRow.Cells.Count; j++)
				{
					var cell = mainTableRow.Cells[j];
					var stringCell = (PdfFlowTableStringCell)cell;
					// A "-" cell is shaded and centered; a cell that parses to zero goes through
					// GetZeroValue and is also greyed when ZeroValues is NormalLighter.
					if (stringCell.Content == "-")
					{
						cell.Background = borderColorCell;
						cell.HorizontalAlign = PdfGraphicAlign.Center;
					}
					else if (double.TryParse(stringCell.Content, out double parsedDouble) && parsedDouble == 0.0)
					{
						if (reportOptions.ZeroValues == ZeroValues.NormalLighter)
						{
							stringCell.Color = zeroColorCell;
						}
						stringCell.Content = GetZeroValue(stringCell.Content);
					}

					var rowSetting = reportOptions.RowSetting.ToUpperInvariant();
					// When logos are on and rows are airlines, the first cell's upper-cased text
					// is looked up in AirlineCompanyLogosContainer; with its default comparer,
					// only upper-case keys can match, and a non-blank path that loads an image
					// replaces the text cell with an image of MinRowHeight height.
					if (reportOptions.DisplayCompanyLogo && j == 0)
					{
						if (rowSetting == "AIRLINES" || rowSetting == "AIRCRAFTAIRLINES")
						{
							var airlineName = stringCell.Content.ToUpperInvariant();
							if (reportData.AirlineCompanyLogosContainer.ContainsKey(airlineName))
							{
								var imagePath = reportData.AirlineCompanyLogosContainer[airlineName];
								if (!string.IsNullOrWhiteSpace(imagePath))
								{
									var image = GetPdfImage(imagePath);
									if (image != null)
									{
										var imageCell = new PdfFlowTableImageCell(image)
										{
											ImageHeight = reportOptions.MinRowHeight.DtpPoints,
											InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins()
										};
										mainTableRow.Cells[j] = imageCell;
									}
								}
							}
						}
					}
				}

				// Rows at even index (the first, third, and so on) get the light alternate
				// background, and the count restarts on each page.
				if (i % 2 == 0)
				{
					mainTableRow.Background = alterRowColor;
				}
			}

			page.Content.Add(mainTable);
			return page;
		}
	}
}
