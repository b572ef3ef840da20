/*
 * Renders a logbook as paged PDF flow content, with French headings and captions above English
 * ones. GeneratePages first sizes every column and packs the columns into horizontal groups that
 * fit the page width. It then derives minimum heights for the two header rows and splits the data
 * rows into vertical pages by measuring a scratch table, appending six totals rows to each page.
 * For every vertical page it emits one FlowPage per column group, slicing each row's values to
 * that group. captionHeight and sectionHeight must be set before CalculateRowsOnPage runs, because
 * AddReportTableHeader reads them, and indexNumber is a counter shared across header builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ReportEngine.Helpers;
using UnitsNet;
using Vici.Core;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
	public class FranceDGACNewReport : FlowReport
	{
		private readonly FranceDGACNewReportOptions reportOptions;
		private readonly FranceDGACNewReportData reportData;

		/// <summary>
		/// Each row's Values are read by position against these columns, so a row needs one value
		/// per column in this order.
		/// </summary>
		private readonly FieldConfigurationTranslated[] allColumns;
		private readonly LogbookRowConfiguration[] allRows;

		/// <summary>
		/// Recomputed by every GenerateSinglePage call from the contact option and the logo; zero
		/// means no page header is attached.
		/// </summary>
		private double pageHeaderHeight;

		/// <summary>
		/// Minimum heights of the caption and section header rows. GeneratePages stores them before
		/// rows are paged because AddReportTableHeader reads both while measuring and while
		/// drawing.
		/// </summary>
		private double captionHeight;
		private double sectionHeight;
		/// <summary>
		/// Running number written into the header index cells. It is reset to 1 for each vertical
		/// page and advanced by AddReportTableHeader, so numbering continues across the column
		/// groups of that page.
		/// </summary>
		private int indexNumber;

		/// <summary>
		/// Compared against upper-cased field names and types in most places; the remarks column
		/// also gets a fixed width and can host flight signatures.
		/// </summary>
		private readonly string remarksFieldName = "ETCTEXT";
		/// <summary>
		/// seFieldName and meFieldName pick out the two columns whose hour values are summed into
		/// the combined SE + ME totals rows.
		/// </summary>
		private readonly string seFieldName = "SINGLEPILOTSETIME";
		private readonly string meFieldName = "SINGLEPILOTMETIME";
		private readonly string nameOfPICFieldName = "NAMEOFPIC";
		private readonly string flightHoursTypeName = "FLIGHTHOUR";
		private readonly string flightMinutesTypeName = "FLIGHTMINUTE";

		public FranceDGACNewReport(
			FranceDGACNewReportOptions reportOptions,
			FranceDGACNewReportData reportData)
			: base(
				reportOptions,
				reportData)
		{
			this.reportOptions = reportOptions;
			this.reportData = reportData;

			this.allColumns = reportData.Columns.ToArray();
			this.allRows = reportData.Rows.ToArray();
		}

		/// <summary>
		/// Each vertical page of rows is repeated once per column group, so 3 row pages and 2
		/// column groups yield 6 pages, ordered row page by row page.
		/// </summary>
		internal override IEnumerable<FlowPage> GeneratePages()
		{
			// Column grouping must come first, because both header heights and row paging are
			// measured with these widths.
			Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap = CalculateColumnsOnPage();

			(double captionHeight, double sectionHeight) = this.CalculateMinHeaderRowHeight(columnsOnPageMap);

			// Stored before CalculateRowsOnPage, which builds a header through
			// AddReportTableHeader and so needs these heights already set.
			this.captionHeight = captionHeight;
			this.sectionHeight = sectionHeight;

			Dictionary<int, List<RenderRow>> rowsOnPage = this.CalculateRowsOnPage(columnsOnPageMap);

			var pages = new List<FlowPage>();

			// Toggled after every emitted page rather than per row page, so odd and even margins
			// alternate through the whole output.
			var isOddPage = false;

			foreach (var rowsPage in rowsOnPage)
			{
				// skipRows is the offset into each row's Values for the current column group and
				// grows by the group's column count. For example, groups of 12 and 9 columns read
				// values 0–11 and then 12–20.
				int skipRows = 0;
				int takeRows = 0;
				// Reset for each row page so the header numbering restarts at 1 on that page's
				// first column group.
				indexNumber = 1;
				var pagesPart = new List<FlowPage>();

				foreach (var columnsPage in columnsOnPageMap)
				{
					var pageDescriptor = new LogbookViewPageDescriptor
					{
						PageNumber = rowsPage.Key
					};

					takeRows = columnsPage.Value.Count();

					pageDescriptor.Columns = columnsPage.Value.ToArray();

					// The projection is lazy, but GenerateSinglePage enumerates Rows at once,
					// while skipRows and takeRows still hold this group's slice.
					pageDescriptor.Rows = rowsPage.Value
						.Select(r =>
						{
							return new RenderRow
							{
								Height = r.Height,
								Type = r.Type,
								FlightId = r.FlightId,
								Values = r.Values.Skip(skipRows).Take(takeRows)
							};
						});

					// PageIndex 0 marks the first column group. Only that group gets the contact
					// header content, the totals caption cells and the SE + ME label.
					pageDescriptor.PageIndex = columnsPage.Key;

					pageDescriptor.IsOddPage = isOddPage;

					var page = this.GenerateSinglePage(pageDescriptor);

					pagesPart.Add(page);

					skipRows += takeRows;

					isOddPage = !isOddPage;
				}
				pages.AddRange(pagesPart);
			}

			return pages;
		}

		/// <summary>
		/// Builds one page: a header sized from the contact option and the logo, then a fixed-width
		/// table. The table's three header rows come from AddReportTableHeader, followed by data
		/// rows and totals rows with their own spans, borders, alignment and signature cells.
		/// </summary>
		private FlowPage GenerateSinglePage(
			LogbookViewPageDescriptor pageDescriptor)
		{
			var page = new FlowPage
			{
				PageDescriptor = pageDescriptor
			};
			string contactInfo;

			// The header height is measured from the same text that is later placed in it. A
			// Contact value other than Name or FromSetup gives no text and a height of 0.
			switch (reportOptions.Contact)
			{
				case Contact.Name:
					pageHeaderHeight = PdfTextEngine
						.MeasureString(reportData.ContactName, regularFont).Height;
					contactInfo = reportData.ContactName;
					break;

				case Contact.FromSetup:
					pageHeaderHeight = reportData.ContactInfo
						.MeasureMultiline(regularFont).Height;
					contactInfo = reportData.ContactInfo;
					break;

				default:
					pageHeaderHeight = 0;
					contactInfo = String.Empty;
					break;
			}

			if (IsLogoAvailable())
			{
				// With a logo, the header is as tall as the taller of the text and the logo, plus
				// the bottom margin. For example, text 24pt, logo 40pt and margin 6 give 46pt.
				pageHeaderHeight = Math.Max(pageHeaderHeight, logoHeight) + headerBottomMargin;
			}

			if (pageHeaderHeight != 0)
			{
				var header = new PdfFlowDocumentHeader();

				// Only the first column group shows the contact and the logo. Later groups get an
				// empty header whose top margin is enlarged by pageHeaderHeight, so their tables
				// start at the same height as the first group's.
				if (pageDescriptor.PageIndex == 0)
				{
					var margin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = margin.Top.DtpPoints;

					var logoImage = GetLogoImage();

					if (logoImage == null)
					{
						var formattedPageHeader = new PdfFormattedContent(contactInfo);
						(formattedPageHeader.Paragraphs.First().Blocks.First() as PdfFormattedTextBlock).Font = regularFont;
						var pageHeader = new PdfFlowTextContent(formattedPageHeader)
						{
							OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin)
						};

						header.Content.Add(pageHeader);
					}
					else
					{
						// With a logo, a two-cell row places the image at logoHeight on the left
						// and the multiline contact text aligned right.
						var pageHeader = new PdfFlowTableContent(2)
						{
							OuterMargins = new PdfFlowContentMargins(0, 0, 0, headerBottomMargin)
						};

						var row = pageHeader.Rows.AddRowWithCells(logoImage, contactInfo);

						(row.Cells[0] as PdfFlowTableImageCell).ImageHeight = logoHeight;
						(row.Cells[1] as PdfFlowTableStringCell).Multiline = true;
						(row.Cells[1] as PdfFlowTableStringCell).Font = regularFont;
						row.Cells[1].HorizontalAlign = PdfGraphicAlign.Right;

						header.Content.Add(pageHeader);
					}
				}
				else
				{
					var margin = reportOptions.GetPageMargin(page.PageDescriptor.IsOddPage);
					header.TopMargin = margin.Top.DtpPoints + pageHeaderHeight;
				}

				page.Header = header;
			}

			var columns = pageDescriptor.Columns.ToArray();
			var table = this.CreateReportTable(columns.Count());

			AddReportTableHeader(table, columns);

			// Widths are absolute points from CalculateColumnsOnPage, so the drawn cells keep the
			// widths used when the rows were paged.
			for (int i = 0; i < table.Columns.Count(); i++)
			{
				PdfFlowTableColumn column = table.Columns[i];

				column.VerticalAlign = PdfGraphicAlign.Center;
				column.HorizontalAlign = PdfGraphicAlign.Center;
				column.Width = columns.ElementAt(i).Width;
				column.WidthIsRelativeToTable = false;
			}

			foreach (var row in pageDescriptor.Rows.ToArray())
			{
				var formattedCells = this.GetFormattedCells(
					row.Values, columns);
				int skippedTotalCells = 0;
				// On the first column group, a totals row drops the leading columns that have no
				// totals, except for one cell that is later replaced by a caption spanning them.
				// For example, 7 such columns give skippedTotalCells 7 and 6 skipped cells; with
				// 0, Skip(-1) skips nothing.
				if (this.IsTotalsRow(row.Type) && pageDescriptor.PageIndex == 0)
				{
					skippedTotalCells = columns.TakeWhile(c => c.Configuration.HasTotals == false).Count();
					formattedCells = formattedCells.Skip(skippedTotalCells - 1).ToArray();
				}

				// MinHeight carries the height measured in CalculateRowsOnPage, so the drawn row
				// is at least as tall as the paging assumed.
				var tableRow = table.Rows.AddRowWithCells(formattedCells);
				tableRow.MinHeight = row.Height;

				for (int i = 0; i < tableRow.Cells.Count; i++)
				{
					var cell = tableRow.Cells[i];
					var configuration = columns[i].Configuration;

					#region remarks
					if (configuration.FieldName.ToUpperInvariant() == remarksFieldName)
					{
						cell.HorizontalAlign = PdfGraphicAlign.Left;
					}
					#endregion

					#region flighthour and flightminute
					if (configuration.FieldType.ToUpperInvariant() == flightHoursTypeName)
					{
						cell.HorizontalAlign = PdfGraphicAlign.Right;
					}
					if (configuration.FieldType.ToUpperInvariant() == flightMinutesTypeName)
					{
						cell.HorizontalAlign = PdfGraphicAlign.Left;
					}
					#endregion

					// If a row's FlightId has a stored signature, its remarks cell is replaced by
					// a composite of the signature and the original remarks text. AddRowWithCells
					// does the same while measuring, so the heights agree.
					if (configuration.FieldName == remarksFieldName && reportOptions.DisplayFlightSignature
						 && reportData.SignaturesContainer.ContainsKey(row.FlightId))
					{
						var remarksCell = (PdfFlowTableStringCell)cell;
						var signature = reportData.SignaturesContainer[row.FlightId];

						var compositeCell = GetSignatureRemarksCell(
							reportOptions.FlightSignatureSize,
							reportOptions.CellInnerMargin,
							signature,
							remarksCell.Content);

						tableRow.Cells[i] = compositeCell;
					}

					if (IsTotalsRow(row.Type))
					{
						//to fix relative column index due no totals cell
						int columnIndex = skippedTotalCells == 0 ? i : i + skippedTotalCells - 1;
						var column = columns[columnIndex];
						var fieldName = column.Configuration.FieldName.ToUpperInvariant();
						var fieldType = column.Configuration.FieldType.ToUpperInvariant();

						#region border for totals cell
						// Every totals cell gets its own full border at BorderWidth.
						cell.Borders = new PdfFlowContentBorders(new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints));
						#endregion
						// In CalculateRowsOnPage each of these three labelled totals rows is
						// followed by a plain Totals row that holds only the combined SE + ME
						// value.
						var isTotalModeByPage = row.Type == RowType.TotalsThisPage
							|| row.Type == RowType.TotalsIncludingThisPage
							|| row.Type == RowType.TotalsPriorThisPage;

						//add TOTAL OF THIS PAGE or TOTAL, etc. string for first totals cell
						if (isTotalModeByPage
							&& pageDescriptor.PageIndex == 0
							&& i == 0
							&& !column.Configuration.HasTotals)
						{
							// The caption spans both rows of the pair and all skippedTotalCells
							// leading columns.
							var totalsHeaderCell = new PdfFlowTableCompositeCell
							{
								RowSpan = 2,
								ColSpan = (uint)skippedTotalCells,
								VerticalAlign = PdfGraphicAlign.Center,
							};
							totalsHeaderCell.Content.Add(this.GetTotalsCaptionContent(row.Type));
							tableRow.Cells[i] = totalsHeaderCell;
						}

						//vertical merge for dateless cells
						if (false == column.Configuration.HasTotals
							&& isTotalModeByPage)
						{
							// Columns without totals span both rows of the pair.
							cell.RowSpan = 2;

							// The pilot-in-command cell drops its top border. It also drops its
							// bottom border, except in the TotalsIncludingThisPage pair, which is
							// the last one.
							if (column.Configuration.FieldName == nameOfPICFieldName)
							{
								if (row.Type == RowType.TotalsIncludingThisPage)
								{
									cell.Borders.Top = null;
								}
								else
								{
									cell.Borders.Bottom = null;
									cell.Borders.Top = null;
								}
							}
						}

						//vertical merge for totals cell
						if (isTotalModeByPage
							&& fieldName != seFieldName
							&& fieldName != meFieldName
							&& column.Configuration.HasTotals)
						{
							cell.RowSpan = 2;
						}

						//text alignment, flighthour and flightminute
						if (fieldType == flightHoursTypeName)
						{
							cell.HorizontalAlign = PdfGraphicAlign.Right;
						}
						else if (fieldType == flightMinutesTypeName)
						{
							cell.HorizontalAlign = PdfGraphicAlign.Left;
						}
						else
						{
							cell.HorizontalAlign = PdfGraphicAlign.Center;
						}

						//signature for "totals this page" row
						if (fieldName.ToUpperInvariant() == remarksFieldName
							&& row.Type == RowType.TotalsThisPage)
						{
							var signatureCell = new PdfFlowTableCompositeCell()
							{
								RowSpan = 6,
								VerticalAlign = PdfGraphicAlign.Top
							};

							if (reportOptions.PilotsSignature)
							{
								signatureCell.Content.Add(this.GetPilotSignatureContent());
							}

							tableRow.Cells[i] = signatureCell;
						}

						//merge 2 left cells for "totals prior this page" and "totals including this page"
						if (row.Type == RowType.Totals && pageDescriptor.PageIndex == 0 && i == 0)
						{
							cell.ColSpan = 2;
							(cell as PdfFlowTableStringCell).Font = italicFont;
							(cell as PdfFlowTableStringCell).Content = "SE + ME";
						}
					}
				}
			}

			page.Content.Add(table);

			return page;
		}

		/// <summary>
		/// Builds three header rows. captionRow holds the index numbers; sectionRow holds section
		/// titles, or for a sectionless column its caption spanning two rows; blankRow holds the
		/// captions under sectioned columns. Each row's spans must add up to the table's column
		/// count. For example, DEPARTURE Place and Time give one section cell and one index cell of
		/// ColSpan 2, plus two caption cells.
		/// </summary>
		private void AddReportTableHeader(
			PdfFlowTableContent table,
			IEnumerable<RenderColumn> columns)
		{
			var captionRow = table.HeaderRows.Add();
			var sectionRow = table.HeaderRows.Add();
			var blankRow = table.HeaderRows.Add();
			var indexCell = default(PdfFlowTableStringCell);
			var sectionCell = default(PdfFlowTableCompositeCell);
			var currentSection = default(string);

			foreach (var c in columns)
			{
				var fieldConfiguration = (FieldConfigurationTranslated)c.Configuration;
				// Both the section heading and the caption put the French text in regularFont
				// above the English text in italicFont.
				var header = new PdfFormattedContent();

				var sectionBlock = new PdfFormattedParagraph()
				{
					SpacingAfter = Math.Min(reportOptions.FontSize, 10),
					HorizontalAlign = PdfStringHorizontalAlign.Center

				};
				sectionBlock.Blocks.Add(new PdfFormattedTextBlock(fieldConfiguration.SectionTranslated, regularFont));
				header.Paragraphs.Add(sectionBlock);

				var sectionNormalBlock = new PdfFormattedParagraph()
				{
					HorizontalAlign = PdfStringHorizontalAlign.Center
				};
				sectionNormalBlock.Blocks.Add(new PdfFormattedTextBlock(fieldConfiguration.Section, italicFont));
				header.Paragraphs.Add(sectionNormalBlock);

				var captionHeader = new PdfFormattedContent();

				var captionBlock = new PdfFormattedParagraph()
				{
					SpacingAfter = Math.Min(reportOptions.FontSize, 10),
					HorizontalAlign = PdfStringHorizontalAlign.Center

				};
				captionBlock.Blocks.Add(new PdfFormattedTextBlock(fieldConfiguration.CaptionTranslated, regularFont));
				captionHeader.Paragraphs.Add(captionBlock);

				var captionNormalBlock = new PdfFormattedParagraph()
				{
					HorizontalAlign = PdfStringHorizontalAlign.Center
				};
				captionNormalBlock.Blocks.Add(new PdfFormattedTextBlock(fieldConfiguration.Caption, italicFont));
				captionHeader.Paragraphs.Add(captionNormalBlock);

				// A sectionless column fills sectionRow and blankRow through RowSpan 2 and takes
				// its own index number.
				if (string.IsNullOrWhiteSpace(fieldConfiguration.Section))
				{
					var cell = new PdfFlowTableCompositeCell
					{
						RowSpan = 2
					};
					cell.Content.Add(new PdfFlowTextContent(captionHeader));

					indexCell = new PdfFlowTableStringCell($"{indexNumber}");

					if (fieldConfiguration.FieldType.ToUpperInvariant() == flightHoursTypeName)
					{
						cell.ColSpan = 2;
						indexCell.ColSpan = 2;
					}
					else if (fieldConfiguration.FieldType.ToUpperInvariant() == flightMinutesTypeName)
					{
						// A sectionless minutes column is already covered by the ColSpan 2 of the
						// hours cells, so it adds no cell and uses no index number.
						continue;
					}

					sectionRow.Cells.Add(cell);
					captionRow.Cells.Add(indexCell);

					indexNumber ++;
					// Clearing sectionCell makes the next sectioned column open a new section
					// cell, even if its title repeats an earlier one.
					sectionCell = null;
				}
				else
				{
					//Section merge
					var isNewUniqueSection = sectionCell != null && currentSection.ToUpperInvariant() == fieldConfiguration.Section.ToUpperInvariant();
					if (isNewUniqueSection)
					{
						sectionCell.ColSpan++;
						indexCell.ColSpan++;
					}
					else
					{
						currentSection = fieldConfiguration.Section;

						sectionCell = new PdfFlowTableCompositeCell();
						sectionCell.Content.Add(new PdfFlowTextContent(header));
						sectionRow.Cells.Add(sectionCell);

						indexCell = new PdfFlowTableStringCell($"{indexNumber++}");
						captionRow.Cells.Add(indexCell);
					}

					//Caption merge
					var captionSectionCell = new PdfFlowTableCompositeCell();
					captionSectionCell.Content.Add(new PdfFlowTextContent(captionHeader));

					if (fieldConfiguration.FieldType.ToUpperInvariant() == flightHoursTypeName)
					{
						captionSectionCell.ColSpan = 2;
					}

					// Minutes columns inside a section widen the section and index cells above,
					// but get no caption cell, because the hours caption spans two columns.
					if (fieldConfiguration.FieldType.ToUpperInvariant() == flightMinutesTypeName)
					{
						continue;
					}

					blankRow.Cells.Add(captionSectionCell);
				}
			}

			// Min height fix for each header row
			sectionRow.MinHeight = sectionHeight;
			blankRow.MinHeight = captionHeight;

			// captionRow is not styled here and keeps the table's default cell settings.
			this.StyleReportTableHeaderRow(sectionRow);
			this.StyleReportTableHeaderRow(blankRow);
		}

		private void StyleReportTableHeaderRow(PdfFlowTableRow headerRow)
		{
			foreach (var c in headerRow.Cells)
			{
				c.HorizontalAlign = PdfGraphicAlign.Center;
				c.VerticalAlign = PdfGraphicAlign.Center;
				c.InnerMargins = reportOptions.HeaderInnerMargin.ToFlowContentMargins();
			}
		}

		/// <summary>
		/// Returns (captionHeight, sectionHeight). The caption height is the tallest caption over
		/// all columns; the section height is the tallest section title, measured at the summed
		/// width of its columns within one group. Both add the top and bottom header margins and
		/// three border widths. For example, a 30pt caption, margins 2 + 2 and a 0.5 border give
		/// 35.5pt.
		/// </summary>
		private (double captionHeight, double sectionHeight) CalculateMinHeaderRowHeight(
			Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			var headerMarginTop = this.reportOptions.HeaderInnerMargin.Top.DtpPoints;
			var headerMarginBottom = this.reportOptions.HeaderInnerMargin.Bottom.DtpPoints;
			var headerMarginHorizontal = this.reportOptions.HeaderInnerMargin.Left.DtpPoints
				+ this.reportOptions.HeaderInnerMargin.Right.DtpPoints;
			var borderWidthWeight = this.reportOptions.BorderWidth.DtpPoints * 3;

			var columnsHeight = 0d;
			foreach (var c in columnsOnPageMap.SelectMany(c => c.Value))
			{
				var fieldConfiguration = (FieldConfigurationTranslated)c.Configuration;
				// Each caption is measured at the column width minus the left and right header
				// margins, with the French and English text separated by a blank line.
				var captionWidth = c.Width - headerMarginHorizontal;
				var captionHeight = PdfTextEngine.GetStringHeight(
					fieldConfiguration.CaptionTranslated + Environment.NewLine + Environment.NewLine + fieldConfiguration.Caption,
					regularFont,
					captionWidth);

				if (columnsHeight < captionHeight)
				{
					columnsHeight = captionHeight;
				}
			}

			columnsHeight = columnsHeight + headerMarginTop + headerMarginBottom + borderWidthWeight;


			var sectionsHeight = 0d;
			foreach (var pair in columnsOnPageMap)
			{
				// Widths are summed per section within one column group only, because each group
				// is drawn as a separate table.
				var sectionsOnPage = new Dictionary<string, double>();
				foreach (var c in pair.Value)
				{
					var fieldConfiguration = (FieldConfigurationTranslated)c.Configuration;
					// The key combines the French and English titles. Columns with neither title
					// give whitespace only and are skipped.
					var validFieldSection = (fieldConfiguration.SectionTranslated
						+ Environment.NewLine
						+ Environment.NewLine
						+ fieldConfiguration.Section).Trim();

					if (string.IsNullOrWhiteSpace(validFieldSection) == false)
					{
						if (sectionsOnPage.ContainsKey(validFieldSection))
						{
							sectionsOnPage[validFieldSection] += c.Width;
						}
						else
						{
							sectionsOnPage.Add(validFieldSection, c.Width);
						}
					}
				}

				foreach (var item in sectionsOnPage)
				{
					var sectionMaxWidth = item.Value - headerMarginHorizontal;
					var sectionMaxHeight = PdfTextEngine.GetStringHeight(
						item.Key,
						regularFont,
						sectionMaxWidth);

					if (sectionsHeight < sectionMaxHeight)
					{
						sectionsHeight = sectionMaxHeight;
					}
				}
			}
			sectionsHeight = sectionsHeight + headerMarginTop + headerMarginBottom + borderWidthWeight;

			return (columnsHeight, sectionsHeight);
		}

		/// <summary>
		/// Computes each column's width and widens sections whose longest word exceeds their
		/// columns' total. It then packs the columns left to right into groups narrower than the
		/// available width, keyed by group index from 0.
		/// </summary>
		private Dictionary<int, IEnumerable<RenderColumn>> CalculateColumnsOnPage()
		{
			// The floor is two font sizes, e.g. FontSize 8 gives 16pt. It is applied inside the
			// row loop, so with no rows only the caption word width counts.
			double defaultWidth = reportOptions.FontSize * 2;
			var renderColumns = new List<RenderColumn>();

			for (int n = 0; n < allColumns.Length; n++)
			{
				FieldConfigurationTranslated currentColumn = allColumns[n];
				// The width starts at the widest single word of either caption, because cells do
				// not force long words to wrap.
				double columnWidth = GetCaptionMaxWidth(currentColumn);

				foreach (var row in allRows)
				{
					object[] cells = row.Values.ToArray();
					double valueWidth = PdfTextEngine.MeasureString(
						GetFormattedCellContent(cells[n], currentColumn),
						regularFont).Width;

					if (columnWidth < valueWidth)
					{
						columnWidth = valueWidth;
					}

					if (columnWidth < defaultWidth)
					{
						columnWidth = defaultWidth;
					}
				}
				var rightInnerMarginSpacing = this.reportOptions.CellInnerMargin.Right.DtpPoints;
				var leftInnerMarginSpacing = this.reportOptions.CellInnerMargin.Left.DtpPoints;
				var rightHeaderMarginSpacing = this.reportOptions.HeaderInnerMargin.Right.DtpPoints;
				var leftHeaderMarginSpacing = this.reportOptions.HeaderInnerMargin.Left.DtpPoints;
				// Adds whichever horizontal padding is larger, cell or header. For example, a 30pt
				// maximum value with cell margins 2 + 2 and header margins 3 + 3 gives 36pt.
				columnWidth +=
					Math.Max(rightInnerMarginSpacing + leftInnerMarginSpacing,
					rightHeaderMarginSpacing + leftHeaderMarginSpacing);
				// The remarks column is set to 250 whatever its content.
				if (currentColumn.FieldName.ToUpperInvariant() == remarksFieldName)
				{
					columnWidth = 250;
				}
				renderColumns.Add(new RenderColumn { Width = columnWidth, Configuration = currentColumn });
			}

			var sectionsOnPage = new Dictionary<string, double>();
			foreach (var c in renderColumns)
			{
				var fieldConfiguration = (FieldConfigurationTranslated)c.Configuration;
				var validFieldSection = (fieldConfiguration.SectionTranslated
					+ Environment.NewLine
					+ Environment.NewLine
					+ fieldConfiguration.Section).Trim();

				if (string.IsNullOrWhiteSpace(validFieldSection) == false)
				{
					if (sectionsOnPage.ContainsKey(validFieldSection))
					{
						sectionsOnPage[validFieldSection] += c.Width;
					}
					else
					{
						sectionsOnPage.Add(validFieldSection, c.Width);
					}
				}
			}

			// If a section's longest word is wider than its columns together, the gap is shared
			// equally by those columns. For example, a 90pt word over two columns totalling 60pt
			// adds 15pt to each. Storing the new sum stops later columns of the same section from
			// widening it again.
			foreach (var column in renderColumns)
			{
				var configuration = (FieldConfigurationTranslated)column.Configuration;
				var maxSectionWidth = GetSectionMaxWidth(configuration);
				var validSectionTranslated = (configuration.SectionTranslated + Environment.NewLine + Environment.NewLine + configuration.Section).Trim();

				if (string.IsNullOrWhiteSpace(validSectionTranslated) == false
					&& maxSectionWidth > sectionsOnPage[validSectionTranslated])
				{
					// Columns are matched by the English Section alone, case-insensitively, while
					// the sum is keyed by both titles.
					var columnsInSection =
						renderColumns.Where(c => c.Configuration.Section.ToUpperInvariant() == configuration.Section.ToUpperInvariant());
					double delta = maxSectionWidth - sectionsOnPage[validSectionTranslated];
					double widthAppendPart = delta / columnsInSection.Count();

					foreach (var col in columnsInSection)
					{
						col.Width += widthAppendPart;
					}
					sectionsOnPage[validSectionTranslated] = maxSectionWidth;
				}
			}

			var actualColumns = new List<RenderColumn>();
			var columnsOnPageMap = new Dictionary<int, IEnumerable<RenderColumn>>();
			int currentPage = 0;
			double totalWidth = 0;

			double pageAvailableWidth =
				this.GetAvailableWidth();

			// Each hours column counts its own width and the next column's, so an hours/minutes
			// pair is tested against the limit together, and the minutes column adds nothing. This
			// needs every FLIGHTHOUR column to be directly followed by its FLIGHTMINUTE column;
			// FieldType is compared here without upper-casing.
			for (int i = 0; i < renderColumns.Count; i++)
			{
				var column = renderColumns[i];

				if (column.Configuration.FieldType == flightHoursTypeName)
				{
					totalWidth += column.Width;
					var flightMinuteColumn = renderColumns[i + 1];
					totalWidth += flightMinuteColumn.Width;
				}
				else if (column.Configuration.FieldType != flightMinutesTypeName)
				{
					totalWidth += column.Width;
				}

				if (totalWidth < pageAvailableWidth)
				{
					actualColumns.Add(column);
				}
				else
				{
					// A column that reaches the available width closes the current group and opens
					// the next one. A column wider than the page still ends up in a group of its
					// own.
					columnsOnPageMap[currentPage] = actualColumns;
					actualColumns = new List<RenderColumn>() { column };
					// The new page's running width starts with this column. For an hours
					// column the minutes width is included too.
					totalWidth = column.Width;
					if (column.Configuration.FieldType == flightHoursTypeName)
					{
						totalWidth += renderColumns[i + 1].Width;
					}
					currentPage++;
				}
			}

			// The last group is stored after the loop; with no columns it becomes an empty group
			// 0.
			columnsOnPageMap[currentPage] = actualColumns.ToArray();

			return columnsOnPageMap;
		}
		private double GetCaptionMaxWidth(FieldConfigurationTranslated configuration)
		{
			return GetNormalTranslatedMaxWidth(configuration.Caption, configuration.CaptionTranslated);
		}

		private double GetSectionMaxWidth(FieldConfigurationTranslated configuration)
		{
			return GetNormalTranslatedMaxWidth(configuration.Section, configuration.SectionTranslated);
		}
		/// <summary>
		/// Measures the longest space-separated word of either text, choosing by character count
		/// and keeping normal on a tie. From the field list, "Make, model, variant" gives variant
		/// and the French caption gives "Constructeur," with its comma, which is the one measured.
		/// </summary>
		private double GetNormalTranslatedMaxWidth(string normal, string translated)
		{
			string normalWord = normal
				.Split(' ')
				.Aggregate(
					string.Empty,
					(max, current) => max.Length > current.Length ? max : current);
			string translatedWord = translated
				.Split(' ')
				.Aggregate(
					string.Empty,
					(max, current) => max.Length > current.Length ? max : current);

			return PdfTextEngine.MeasureString(
				normalWord.Length < translatedWord.Length ? translatedWord : normalWord,
				regularFont).Width;
		}
		/// <summary>
		/// ForceLongWordsWrap is off, which is why column widths are floored at the widest caption
		/// word. The same settings serve both measuring and drawing, so the two agree.
		/// </summary>
		private PdfFlowTableContent CreateReportTable(int columnsCount)
		{
			var table = new PdfFlowTableContent(columnsCount)
			{
				Border = new PdfPen(PdfRgbColor.Black, reportOptions.BorderWidth.DtpPoints),
				MinRowHeight = reportOptions.MinRowHeight.DtpPoints
			};

			var defaultCell = table.DefaultCell as PdfFlowTableStringCell;
			defaultCell.Font = regularFont;
			defaultCell.InnerMargins = reportOptions.CellInnerMargin.ToFlowContentMargins();
			defaultCell.Multiline = true;
			defaultCell.ForceLongWordsWrap = false;

			return table;
		}
		/// <summary>
		/// Pages rows by height: the header height and seven blank-row heights are subtracted from
		/// the available height, then rows are added one by one to a scratch table until it would
		/// no longer fit. Six totals rows are then appended to each page: this page, prior pages
		/// and cumulative, each followed by a plain Totals row with the combined SE + ME time.
		/// </summary>
		private Dictionary<int, List<RenderRow>> CalculateRowsOnPage(Dictionary<int, IEnumerable<RenderColumn>> columnsOnPageMap)
		{
			var pageRows = new List<RenderRow>();
			var pagesMap = new Dictionary<int, List<RenderRow>>();
			int currentPage = 0;

			// All column groups are flattened, so heights are measured as if the whole table were
			// one page wide.
			var columns = columnsOnPageMap.SelectMany(c => c.Value).ToList();

			var table = CreateReportTable(this.allColumns.Count());
			AddReportTableHeader(table, columns);

			double availableHeight = GetAvailableHeight();

			// Header height for the full column set, measured with the captionHeight and
			// sectionHeight already stored.
			double captionRowHeight = table.GetContentHeight(int.MaxValue);
			availableHeight -= captionRowHeight;

			table = CreateReportTable(this.allColumns.Count());

			var tableRows = table.Rows;
			// A row of short digit strings gives the height of a one-line row; each totals row
			// appended below uses this height.
			var blankRow = tableRows.AddRowWithCells(Enumerable.Range(0, this.allColumns.Count()).Select(x => x.ToString()).ToArray());

			double blankRowHeight = table.GetContentHeight(int.MaxValue);
			// Seven one-line row heights are reserved below the data rows; six totals rows are
			// appended to every page.
			availableHeight -= blankRowHeight * 7;

			table = CreateReportTable(this.allColumns.Count());
			this.SetColumnsWidth(table, columns);

			double contentHeight = table.GetContentHeight(int.MaxValue, true);

			for (int i = 0; i < allRows.Count(); i++)
			{
				var row = allRows[i];

				this.AddRowWithCells(table, row, columns);

				double currentHeight = table.GetContentHeight(int.MaxValue, true);
				// A row's height is how much the measured table grew, capped at the available
				// height, so an oversized row records at most one page height.
				double rowHeight = Math.Min(
					currentHeight - contentHeight,
					availableHeight);

				contentHeight = currentHeight;
				// The comparison is strict, so a row ending exactly at the limit moves to the next
				// page.
				bool isRowFits = currentHeight < availableHeight;

				var pageRow = new RenderRow
				{
					Height = rowHeight,
					Type = RowType.Data,
					FlightId = row.FlightId,
					DutyPeriodId = row.DutyPeriodId,
					Values = row.Values
				};

				//if page is not overflow
				//then add next rows
				if (isRowFits)
				{
					pageRows.Add(pageRow);
					continue;
				}

				//page is overflow
				//then create new page
				pagesMap[currentPage] = pageRows;
				pageRows = new List<RenderRow> { pageRow };
				currentPage++;

				//recreate table and set actual row on it
				table = CreateReportTable(this.allColumns.Count());
				this.SetColumnsWidth(table, columns);

				this.AddRowWithCells(table, row, columns);
				contentHeight = table.GetContentHeight(int.MaxValue, true);
			}

			//add last page rows
			pagesMap[currentPage] = pageRows;

			// Indexes of the SE hours, SE minutes and ME hours columns, matched by field name
			// ignoring case and by exact FieldType; -1 when a column is absent.
			int simIfrTimeIndex = Array.FindIndex(allColumns, c => c.FieldType == flightHoursTypeName && seFieldName.Equals(c.FieldName, StringComparison.InvariantCultureIgnoreCase));
			int simWhoTimeIndex = Array.FindIndex(allColumns, c => c.FieldType == flightMinutesTypeName && seFieldName.Equals(c.FieldName, StringComparison.InvariantCultureIgnoreCase));
			int simTimeIndex = Array.FindIndex(allColumns, c => c.FieldType == flightHoursTypeName && meFieldName.Equals(c.FieldName, StringComparison.InvariantCultureIgnoreCase));

			var priorTotals = reportData.PriorTotals.ToArray();

			// The SE hours slot holds prior SE plus prior ME, with nulls counted as 0, and the SE
			// minutes slot copies it. Other slots stay null and render empty. For example, prior
			// SE 10.0 and ME 5.0 give 15.0.
			var priorPageTotals = new object[allColumns.Count()];
			if (simIfrTimeIndex != -1)
			{
				priorPageTotals[simIfrTimeIndex] = priorTotals[simIfrTimeIndex] ?? 0.0;
				if (simTimeIndex != -1)
				{
					priorPageTotals[simIfrTimeIndex] = (double)priorPageTotals[simIfrTimeIndex] + (double)(priorTotals[simTimeIndex] ?? 0.0);
				}

				if (simWhoTimeIndex != -1)
				{
					priorPageTotals[simWhoTimeIndex] = priorPageTotals[simIfrTimeIndex];
				}
			}


			var totalsValuesRow = new object[allColumns.Count()];
			var totalsByPageValuesRow = new object[allColumns.Count()];

			// totalThisPageRow and totalThisPageByPageRow start from the prior values and keep
			// growing page after page, while the two per-page arrays are reset for each page.
			var totalThisPageRow = priorTotals.ToArray();
			var totalThisPageByPageRow = priorPageTotals.ToArray();
			foreach (var page in pagesMap)
			{
				totalsValuesRow = new object[allColumns.Count()];
				totalsByPageValuesRow = new object[allColumns.Count()];

				foreach (var row in page.Value)
				{
					for (int i = 0; i < row.Values.Count(); i++)
					{
						var column = allColumns.ElementAt(i);
						var value = row.Values.ElementAt(i);

						switch (column.FieldType)
						{
							// Flight numbers are excluded from totals.
							case "POSINTEGER":
								if (column.FieldName == "FLIGHTNUMBER")
									continue;
								totalsValuesRow[i] = this.CalculateTotal(totalsValuesRow[i], Convert.ToDouble(value));
								totalThisPageRow[i] = this.CalculateTotal(totalThisPageRow[i], Convert.ToInt32(value));
								break;

								// flightTime
							case "FLIGHTHOUR":
							// Hours and minutes columns are both summed. Only the SE and ME hours
							// columns feed the combined slot, which is then mirrored into the SE
							// minutes slot; e.g. a row with SE 1.0 and ME 0.5 adds 1.5.
							case "FLIGHTMINUTE":
								var flightTime = Convert.ToDouble(value);
								totalsValuesRow[i] = this.CalculateTotal(totalsValuesRow[i], flightTime);
								totalThisPageRow[i] = this.CalculateTotal(totalThisPageRow[i], flightTime) ;
								
								if (i != simIfrTimeIndex && i != simTimeIndex)
								{
									continue;
								}

								totalsByPageValuesRow[simIfrTimeIndex] = this.CalculateTotal(totalsByPageValuesRow[simIfrTimeIndex], flightTime);
								totalThisPageByPageRow[simIfrTimeIndex] = this.CalculateTotal(totalThisPageByPageRow[simIfrTimeIndex], flightTime);
								
								if (simWhoTimeIndex == -1)
								{
									continue;
								}

								totalsByPageValuesRow[simWhoTimeIndex] = totalsByPageValuesRow[simIfrTimeIndex];
								totalThisPageByPageRow[simWhoTimeIndex] = totalThisPageByPageRow[simIfrTimeIndex];
								break;
							case "MONEY":
								totalsValuesRow[i] = this.CalculateTotal(totalsValuesRow[i], Convert.ToDouble(value));
								totalThisPageRow[i] = this.CalculateTotal(totalThisPageRow[i], Convert.ToDouble(value));
								break;
							case "DISTANCE":
								if (column.FieldName == "FLIGHTDISTANCE")
								{
									totalsValuesRow[i] = this.CalculateTotal(totalsValuesRow[i], Convert.ToDouble(value));
									totalThisPageRow[i] = this.CalculateTotal(totalThisPageRow[i], Convert.ToDouble(value));
								}
								else
								{
									totalsValuesRow[i] = this.CalculateTotal(totalsValuesRow[i], Convert.ToInt32(value));
									totalThisPageRow[i] = this.CalculateTotal(totalThisPageRow[i], Convert.ToInt32(value));
								}
								break;
							// Other types, such as dates, airports and text, are not totalled and
							// stay null.
							default:
								break;
						}
					}
				}

				// Rows are appended in pairs, a labelled row and then a plain Totals row; the
				// ToArray copies freeze this page's values while the running arrays change.
				// Example: SE 2.0 and ME 1.5 after prior SE 10.0 and ME 5.0 give 2.0/1.5 with 3.5,
				// then 10.0/5.0 with 15.0, then 12.0/6.5 with 18.5.
				page.Value.Add(new RenderRow
				{
					Height = blankRowHeight,
					Type = RowType.TotalsThisPage,
					Values = totalsValuesRow.ToArray()
				});
				page.Value.Add(new RenderRow
				{
					Height = blankRowHeight,
					Type = RowType.Totals,
					Values = totalsByPageValuesRow.ToArray()
				});
				page.Value.Add(new RenderRow
				{
					Height = blankRowHeight,
					Type = RowType.TotalsPriorThisPage,
					Values = priorTotals.ToArray()
				});
				page.Value.Add(new RenderRow
				{
					Height = blankRowHeight,
					Type = RowType.Totals,
					Values = priorPageTotals.ToArray()
				});
				page.Value.Add(new RenderRow
				{
					Height = blankRowHeight,
					Type = RowType.TotalsIncludingThisPage,
					Values = totalThisPageRow.ToArray()
				});
				page.Value.Add(new RenderRow
				{
					Height = blankRowHeight,
					Type = RowType.Totals,
					Values = totalThisPageByPageRow.ToArray()
				});

				// The cumulative values become the prior totals of the next page.
				priorTotals = totalThisPageRow.ToArray();
				priorPageTotals = totalThisPageByPageRow.ToArray();
			}


			return pagesMap;
		}

		/// <summary>
		/// Adds a row to a measuring table with the same signature replacement that
		/// GenerateSinglePage applies, so the measured heights include the signature image.
		/// </summary>
		private void AddRowWithCells(
			PdfFlowTableContent table,
			LogbookRowConfiguration row,
			List<RenderColumn> columns)
		{
			var formattedCells = this.GetFormattedCells(
				row.Values, columns);

			var tableRow = table.Rows.AddRowWithCells(formattedCells);

			for (int i = 0; i < tableRow.Cells.Count; i++)
			{
				var cell = tableRow.Cells[i] as PdfFlowTableStringCell;
				if (columns[i].Configuration.FieldName.ToUpperInvariant() == remarksFieldName
					 && reportOptions.DisplayFlightSignature
					 && reportData.SignaturesContainer.ContainsKey(row.FlightId))
				{
					var signature = reportData.SignaturesContainer[row.FlightId];

					var compositeCell = GetSignatureRemarksCell(
						reportOptions.FlightSignatureSize,
						reportOptions.CellInnerMargin,
						signature,
						cell.Content);

					tableRow.Cells[i] = compositeCell;
				}
			}
		}

		/// <summary>
		/// Formats values by position against the matching column, so columns needs at least as
		/// many entries as there are values.
		/// </summary>
		private string[] GetFormattedCells(
			IEnumerable<object> rowValues,
			IEnumerable<RenderColumn> columns)
		{
			var res = new List<string>();

			for (int i = 0; i < rowValues.Count(); i++)
			{
				var val = rowValues.ElementAt(i);
				FieldConfiguration fnc = columns.ElementAt(i).Configuration;

				var preparedCell = GetFormattedCellContent(val, fnc);

				res.Add(preparedCell);
			}

			return res.ToArray();
		}

		/// <summary>
		/// Turns a raw value into cell text by FieldType. Null gives an empty string, dates use
		/// dd/MM/yy, flight numbers are printed as they are, and time values become separate hours
		/// and minutes strings. Only FLIGHTDISTANCE uses the configured distance units, and
		/// anything else goes through Convert.ToString.
		/// </summary>
		private string GetFormattedCellContent(
			object value,
			FieldConfiguration fieldConfiguration)
		{
			string result = string.Empty;

			if (value == null)
			{
				return result;
			}

			switch (fieldConfiguration.FieldType)
			{
				case "DATE":
					{
						var tmpDate = Vici.Core.ObjectConverter.Convert<System.DateTime?>(value);
						result = DateHelper.FormatDateForDisplay(tmpDate, "dd/MM/yy");
					}
					break;
				case "POSINTEGER":
					if (fieldConfiguration.FieldName == "FLIGHTNUMBER")
					{
						result = Convert.ToString(value);
					}
					else
					{
						result = PosIntegerHelper.ToFormattedString(Convert.ToInt32(value));
					}
					break;
				case "FLIGHTHOUR":
					{
						result = FlightTimeHelper.ToHoursString(Convert.ToDouble(value));
					}
					break;
				case "FLIGHTMINUTE":
					{
						result = FlightTimeHelper.ToMinutesString(Convert.ToDouble(value));
					}
					break;
				case "MONEY":
					result = MoneyHelper.ToFormattedString(Convert.ToDouble(value));
					break;
				case "DISTANCE":
					if (fieldConfiguration.FieldName == "FLIGHTDISTANCE")
					{
						result = DistanceHelper.ToFormattedString(Convert.ToDouble(value), false, reportOptions.FlightDistanceUnits);
					}
					else
					{
						result = DistanceHelper.ToFormattedString(Convert.ToInt32(value), false);
					}
					break;
				case "TIMEOFDAY":
					// TIMEOFDAY values must be strings, or the cast throws.
					result = TimeOfDayHelper.GetTimeOfDayValue((string)value, reportOptions.UtcFormat, reportOptions.MinuteGranularity, reportOptions.HideTimeType);
					break;
				default:
					result = Convert.ToString(value);
					break;
			}
			return result;
		}

		/// <summary>
		/// Puts the French title in regularFont above the English title in italicFont. Any type
		/// other than the three labelled totals gives two empty paragraphs.
		/// </summary>
		private PdfFlowTextContent GetTotalsCaptionContent(RowType type)
		{
			var (caption, section) = (type) switch
			{
				RowType.TotalsThisPage => ("TOTAL THIS PAGE", "TOTAL DE LA PAGE"),
				RowType.TotalsPriorThisPage => ("TOTAL FROM PREVIOUS PAGES", "TOTAL DES PAGES PRECEDENTES"),
				RowType.TotalsIncludingThisPage => ("TOTAL TIME", "TOTAL TEMPS"),
				_ => (string.Empty, string.Empty)
			};

			var formattedContent = new PdfFormattedContent();

			var headerBlock = new PdfFormattedParagraph
			{
				HorizontalAlign = PdfStringHorizontalAlign.Center
			};
			headerBlock.Blocks.Add(new PdfFormattedTextBlock(section, regularFont));
			formattedContent.Paragraphs.Add(headerBlock);


			var captionBlock = new PdfFormattedParagraph
			{
				HorizontalAlign = PdfStringHorizontalAlign.Center
			};
			captionBlock.Blocks.Add(new PdfFormattedTextBlock(caption, italicFont));
			formattedContent.Paragraphs.Add(captionBlock);

			var result = new PdfFlowTextContent(formattedContent);

			return result;
		}

		/// <summary>
		/// Covers the three labelled totals rows and the plain Totals rows that carry the combined
		/// SE + ME values.
		/// </summary>
		private bool IsTotalsRow(RowType type)
		{
			return type == RowType.TotalsThisPage ||
				type == RowType.TotalsIncludingThisPage ||
				type == RowType.TotalsPriorThisPage ||
				type == RowType.Totals;
		}

		/// <summary>
		/// Builds the certification text in French and English, with the signature labels aligned
		/// right below it. When SignaturePath is set, it returns a one-column table with that text
		/// in the first row and the image in the second. The image height is capped by the measured
		/// text height, e.g. 48pt of text and a configured 30pt give 30pt.
		/// </summary>
		private PdfFlowContent GetPilotSignatureContent()
		{
			var pilotSignature = new PdfFormattedContent();

			var certifyRUFormattedParagraph = new PdfFormattedParagraph
			{
				HorizontalAlign = PdfStringHorizontalAlign.Left,
				LeftIndentation = 6
			};
			certifyRUFormattedParagraph.Blocks.Add(
				new PdfFormattedTextBlock("Je certifie que les informations de ce carnet sont exactes.", regularFont));
			pilotSignature.Paragraphs.Add(certifyRUFormattedParagraph);

			var certifyENFormattedParagraph = new PdfFormattedParagraph
			{
				HorizontalAlign = PdfStringHorizontalAlign.Left,
				LeftIndentation = 6
			};
			certifyENFormattedParagraph.Blocks.Add(
				new PdfFormattedTextBlock("I certify that the entries in this log are true.", italicFont));
			pilotSignature.Paragraphs.Add(certifyENFormattedParagraph);

			certifyRUFormattedParagraph = new PdfFormattedParagraph
			{
				SpacingBefore = 10,
				HorizontalAlign = PdfStringHorizontalAlign.Right,
				LeftIndentation = reportOptions.FontSize
			};
			certifyRUFormattedParagraph.Blocks.Add(
				new PdfFormattedTextBlock("Signature du pilote", regularFont));
			pilotSignature.Paragraphs.Add(certifyRUFormattedParagraph);

			certifyENFormattedParagraph = new PdfFormattedParagraph
			{
				HorizontalAlign = PdfStringHorizontalAlign.Right,
				LeftIndentation = reportOptions.FontSize
			};
			certifyENFormattedParagraph.Blocks.Add(
				new PdfFormattedTextBlock("Pilot's signature", italicFont));
			pilotSignature.Paragraphs.Add(certifyENFormattedParagraph);

			if (string.IsNullOrWhiteSpace(reportOptions.SignaturePath) == false)
			{
				var sigTable = new PdfFlowTableContent(1);
				var sigterm = sigTable.Rows.Add();

				var cell = new PdfFlowTableCompositeCell();
				cell.Content.Add(new PdfFlowTextContent(pilotSignature));
				cell.InnerMargins = new PdfFlowContentMargins(4);
				sigterm.Cells.Add(cell);

				var signatureHeight = sigTable.GetContentHeight(int.MaxValue);

				var signatureImage = GetSignatureImage(reportOptions.SignaturePath);

				var imageCell =
					(PdfFlowTableImageCell)sigTable.Rows.AddRowWithCells(signatureImage).Cells[0];

				imageCell.ImageHeight = Math.Min(signatureHeight, reportOptions.SignatureSize.Height.DtpPoints);
				imageCell.ImageWidth = reportOptions.SignatureSize.Width.DtpPoints;
				imageCell.InnerMargins = new PdfFlowContentMargins(2);
				imageCell.HorizontalAlign = PdfGraphicAlign.Right;

				return sigTable;
			}
			else
			{
				return new PdfFlowTextContent(pilotSignature)
				{
					InnerMargins = new PdfFlowContentMargins(4)
				};
			}
		}

		/// <summary>
		/// Static column list for this report, in display order. Each FLIGHTHOUR entry is directly
		/// followed by a FLIGHTMINUTE entry with the same FieldName, which column paging and the
		/// header spans rely on. Minutes entries carry no caption because the hours caption spans
		/// both, and entries without a section show their caption across both header rows.
		/// </summary>
		public static IEnumerable<FieldConfigurationTranslated> GetReportFields()
		{
			var configure = new List<FieldConfigurationTranslated>
			{
				new FieldConfigurationTranslated
				{
					SectionTranslated = "DATE",
					Section = "DATE",

					CaptionTranslated = "jj/mm/aa",
					Caption = "dd/mm/yy",

					FieldName = "FLIGHTDATE",
					FieldType = "DATE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "DEPART",
					Section = "DEPARTURE",

					CaptionTranslated = "Lieu",
					Caption = "Place",

					FieldName = "DEPARTUREAIRPORT",
					FieldType = "AIRPORT"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "DEPART",
					Section = "DEPARTURE",

					CaptionTranslated = "Heure",
					Caption = "Time",

					FieldName = "DEPARTURETIME",
					FieldType = "TIMEOFDAY"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "ARRIVEE",
					Section = "ARRIVAL",

					CaptionTranslated = "Lieu",
					Caption = "Place",

					FieldName = "ARRIVALAIRPORT",
					FieldType = "AIRPORT"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "ARRIVEE",
					Section = "ARRIVAL",

					CaptionTranslated = "Heure",
					Caption = "Time",

					FieldName = "ARRIVALTIME",
					FieldType = "TIMEOFDAY"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "AERONEF",
					Section = "AIRCRAFT",

					CaptionTranslated = "Constructeur, modèle, variante",
					Caption = "Make, model, variant",

					FieldName = "ACTYPE",
					FieldType = "ACTYPE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "AERONEF",
					Section = "AIRCRAFT",

					CaptionTranslated = "Immatriculation",
					Caption = "Registration",

					FieldName = "ACREG",
					FieldType = "ACREGISTRATION"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE D'AERONEF MONO-PILOTE",
					Section = "SINGLE PILOT FLIGHT TIME",

					CaptionTranslated = "Monomoteur",
					Caption = "SE",

					FieldName = "SINGLEPILOTSETIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE D'AERONEF MONO-PILOTE",
					Section = "SINGLE PILOT FLIGHT TIME",

					FieldName = "SINGLEPILOTSETIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE D'AERONEF MONO-PILOTE",
					Section = "SINGLE PILOT FLIGHT TIME",

					CaptionTranslated = "Multimoteur",
					Caption = "ME",

					FieldName = "SINGLEPILOTMETIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE D'AERONEF MONO-PILOTE",
					Section = "SINGLE PILOT FLIGHT TIME",

					FieldName = "SINGLEPILOTMETIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					CaptionTranslated = "TEMPS COMME PILOTE D'AERONEF MULTI-PILOTE",
					Caption = "MULTI-PILOT FLIGHT TIME",

					FieldName = "MULTIPILOTTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					FieldName = "MULTIPILOTTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					CaptionTranslated = "DUREE TOTALE DU VOL",
					Caption = "TOTAL TIME OF FLIGHT",

					FieldName = "TOTALFLIGHTTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					FieldName = "TOTALFLIGHTTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					CaptionTranslated = "NOM DU COMMANDANT DE BORD",
					Caption = "NAME OF PILOT-IN-COMMAND",

					FieldName = "NAMEOFPIC",
					FieldType = "PERSON"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "ATTERRISSAGES",
					Section = "LANDINGS",

					CaptionTranslated = "Jour",
					Caption = "Day",

					FieldName = "DAYLANDINGS",
					FieldType = "POSINTEGER"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "ATTERRISSAGES",
					Section = "LANDINGS",

					CaptionTranslated = "Nuit",
					Caption = "Night",

					FieldName = "NIGHTLANDINGS",
					FieldType = "POSINTEGER"
				},

				new FieldConfigurationTranslated
				{
					CaptionTranslated = "IFR",
					Caption = "APCH",

					FieldName = "NUMPINSTRUMENTAPPROACHES",
					FieldType = "POSINTEGER"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS EN CONDITIONS OPERATIONNELLES",
					Section = "OPERATIONAL CONDITION TIME",

					CaptionTranslated = "Nuit",
					Caption = "Night",

					FieldName = "NIGHTTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS EN CONDITIONS OPERATIONNELLES",
					Section = "OPERATIONAL CONDITION TIME",

					FieldName = "NIGHTTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS EN CONDITIONS OPERATIONNELLES",
					Section = "OPERATIONAL CONDITION TIME",

					CaptionTranslated = "IFR",
					Caption = "IFR",

					FieldName = "IFRTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS EN CONDITIONS OPERATIONNELLES",
					Section = "OPERATIONAL CONDITION TIME",

					FieldName = "IFRTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE EN FONCTION",
					Section = "PILOT FUNCTION TIME",

					CaptionTranslated = "Commandant de bord",
					Caption = "Pilot-In-Command",

					FieldName = "PICTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE EN FONCTION",
					Section = "PILOT FUNCTION TIME",

					FieldName = "PICTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE EN FONCTION",
					Section = "PILOT FUNCTION TIME",

					CaptionTranslated = "Copilote",
					Caption = "Co-pilot",

					FieldName = "SICTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE EN FONCTION",
					Section = "PILOT FUNCTION TIME",

					FieldName = "SICTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE EN FONCTION",
					Section = "PILOT FUNCTION TIME",

					CaptionTranslated = "Double Commande",
					Caption = "Dual",

					FieldName = "DUALTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE EN FONCTION",
					Section = "PILOT FUNCTION TIME",

					FieldName = "DUALTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE EN FONCTION",
					Section = "PILOT FUNCTION TIME",

					CaptionTranslated = "Instructeur",
					Caption = "Instructor",

					FieldName = "INSTRUCTORTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "TEMPS COMME PILOTE EN FONCTION",
					Section = "PILOT FUNCTION TIME",

					FieldName = "INSTRUCTORTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "SEANCES SUR ENTRAINEURS SYNTHETIQUES DE VOL",
					Section = "FLIGHT SIMULATION TRAINING DEVICES SESSIONS",

					CaptionTranslated = "Date (jj/mm/aa)",
					Caption = "Date (dd/mm/yy)",

					FieldName = "SIMULATORDATE",
					FieldType = "DATE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "SEANCES SUR ENTRAINEURS SYNTHETIQUES DE VOL",
					Section = "FLIGHT SIMULATION TRAINING DEVICES SESSIONS",

					CaptionTranslated = "Type",
					Caption = "Type",

					FieldName = "SIMULATORTYPE",
					FieldType = "SIMULATORTYPE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "SEANCES SUR ENTRAINEURS SYNTHETIQUES DE VOL",
					Section = "FLIGHT SIMULATION TRAINING DEVICES SESSIONS",

					CaptionTranslated = "Durèe de la session",
					Caption = "Total time of session",

					FieldName = "SIMULATORTIME",
					FieldType = "FLIGHTHOUR"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "SEANCES SUR ENTRAINEURS SYNTHETIQUES DE VOL",
					Section = "FLIGHT SIMULATION TRAINING DEVICES SESSIONS",

					FieldName = "SIMULATORTIME",
					FieldType = "FLIGHTMINUTE"
				},

				new FieldConfigurationTranslated
				{
					SectionTranslated = "REMARQUES ET APPOSITIONS",
					Section = "REMARKS AND ENDORSEMENTS",

					Caption = string.Empty,
					CaptionTranslated = string.Empty,

					FieldName = "ETCTEXT",
					FieldType = "ETCTEXT"
				},
			};

			return configure;
		}
	}
}
