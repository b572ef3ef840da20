/*
 * Lays out one logbook record as a row of PDF cells and draws it. The constructor walks the
 * configured fields in order and takes each selected field's width and text from the
 * ReportAssistant. It places cells left to right; a cell that would cross the right margin goes to
 * the next page index at the left margin, keeping the same Y. Draw then paints each cell on the
 * page at that index in the list it is given.
 */
using System;
using System.Collections.Generic;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.Logbook;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Dallatix.Core.Reports
{
	public class LogbookPdfRow
	{
		private List<PdfRowCell> mCellList;
		private ReportConfiguration mConfiguration;
		private CSGenericRecord mRecord;
		private ReportAssistant mReportAssistant;
		private double mCurrentY;
		private double mRowHeight;

		public double RowHeight
		{
			get { return mRowHeight; }
		}

		public LogbookPdfRow(ReportConfiguration pConfiguration, CSGenericRecord pRecord, ReportAssistant pReportAssistant, double pCurrentY)
		{
			mConfiguration = pConfiguration;
			mRecord = pRecord;
			mReportAssistant = pReportAssistant;
			mCurrentY = pCurrentY;
			mCellList = new List<PdfRowCell>();

			//First calculate the cells
			//And the height based on the record
			List<DisplayFieldConfiguration> fields = mConfiguration.FieldSettings;
			// One height, looked up by the record's XID, is shared by every cell in the row.
			mRowHeight = mReportAssistant.GetRowHeight(Convert.ToInt32(pRecord["XID"]));
			double x = mConfiguration.MarginLeftInPixels;
			int currentPage = 0;
			for(int i=0; i<fields.Count; i++)
			{
				DisplayFieldConfiguration field = mConfiguration.FieldSettings[i];
				if ( field.Selected )
				{
					double cellWidth = mReportAssistant.GetCellWidth(field.FieldName);
					// Example: page width 842, right margin 36, x at 700 and a 120-wide cell give
					// 856 > 842, so the cell moves to the next page index.
					if ( x + cellWidth + mConfiguration.MarginRightInPixels > mConfiguration.PageWidth )
					{
						//If here then we are off the end of a page
						//so start at right margin and 'new row'
						currentPage++;
						x = mConfiguration.MarginLeftInPixels;
					}

					string cellContent = mReportAssistant.GetCellContent(field, mRecord);

					mCellList.Add(new PdfRowCell(currentPage, cellContent, field.FieldName, x, mCurrentY, cellWidth, mRowHeight));
					//Prepare for next cell
					x = x + cellWidth;
				}
			}
		}

		public void Draw(List<PdfPage> pPages)
		{
			Draw(pPages, new PdfBrush(PdfRgbColor.White));
		}

		public void Draw(List<PdfPage> pPages, PdfBrush pBackgroundBrush)
		{
			// These option objects are reused for every cell, so X, Y, Width and HorizontalAlign
			// are set again on each pass and the ETCTEXT inset does not carry over to the next
			// cell.
			PdfStringAppearanceOptions cellAppearance = new PdfStringAppearanceOptions();
			cellAppearance.Brush = new PdfBrush(PdfRgbColor.Black);
			cellAppearance.Font = mReportAssistant.CurrentFont;

			PdfStringLayoutOptions cellLayout = new PdfStringLayoutOptions();
			cellLayout.VerticalAlign = PdfStringVerticalAlign.Middle;

			foreach(PdfRowCell cell in mCellList)
			{

				// The list needs an entry for every page index the constructor assigned.
				PdfPage page = pPages[cell.Page];
				PdfPageGraphics graphics = page.Graphics;

				//Draw the background for the cell
				graphics.DrawRectangle(mReportAssistant.Pen, pBackgroundBrush, cell.X, cell.Y, cell.Width, cell.Height);

				//Draw the text
				cellLayout.X = cell.X;
				// With Middle vertical alignment, a Y at half the row height centres the text in
				// the cell.
				cellLayout.Y = cell.Y + mRowHeight / 2;
				cellLayout.Width = cell.Width;

				if ( cell.FieldName == "ETCTEXT")
				{
					cellLayout.X += 5;
					cellLayout.Width -= 5;
					cellLayout.HorizontalAlign = PdfStringHorizontalAlign.Left;
				}
				else
				{
					cellLayout.HorizontalAlign = PdfStringHorizontalAlign.Center;
				}

				graphics.DrawString(cell.Content, cellAppearance, cellLayout);
			}
		}
	}
}
