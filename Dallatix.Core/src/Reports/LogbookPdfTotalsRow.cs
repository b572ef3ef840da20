/*
 * Builds and draws one labelled row of logbook totals across the sheets that make up one logbook
 * page. The constructor turns each selected display field that has a total into a positioned cell.
 * It takes the cell's sheet index and X from the header, its width from the report assistant and
 * its text from the totals collection. Draw then outlines and fills those cells and writes the row
 * title once, left of the first cell. The caller supplies the row's Y and the X where the title
 * starts, and must pass Draw a page list matching the header's layout, since cell page numbers
 * index into it.
 */
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;

using Flight = Dallatix.Core.DataModels.Flight;

namespace Dallatix.Core.Reports
{
	public class LogbookPdfTotalsRow 
	{
		private List<PdfRowCell> mCellList;
		private ReportConfiguration mConfiguration;
		private LogbookPdfHeader mLogbookPdfHeader;
        private Flight.TotalsCollection mTotalsCollection;
		private string mTitle;
		private ReportAssistant mReportAssistant;
		private double mCurrentY;
		private double mCurrentX;

        public LogbookPdfTotalsRow(ReportConfiguration pConfiguration, LogbookPdfHeader pLogbookPdfHeader, Flight.TotalsCollection pTotalsCollection, string pTitle
			,ReportAssistant pReportAssistant,	double pCurrentY, double pCurrentX)
		{
			mConfiguration = pConfiguration;
			mLogbookPdfHeader = pLogbookPdfHeader;
			mTotalsCollection = pTotalsCollection;
			mTitle = pTitle;
			mReportAssistant = pReportAssistant;
			mCurrentY = pCurrentY;
			mCurrentX = pCurrentX;

			mCellList = new List<PdfRowCell>();

			List<DisplayFieldConfiguration> lFieldSettingsCollection = mConfiguration.FieldSettings;
			// Only fields flagged HasTotal are kept. A selected field with no matching total gets
			// no cell, so no rectangle is drawn for that column in this row.
			List<LogFieldConfiguration> lTotalFieldsCollection = mTotalsCollection.TotalFields.Where(x => x.HasTotal == true).ToList();
			// Cells are added in FieldSettings order, so the first cell in the list comes from the
			// first matching field, and Draw uses that cell to place the row title.
			for (int i = 0; i < lFieldSettingsCollection.Count; i++)
			{
				var lDisplayFieldConfig = mConfiguration.FieldSettings[i];
				if (lDisplayFieldConfig.Selected && lTotalFieldsCollection.Any(x => x.FieldName == lDisplayFieldConfig.FieldName))
				{
					// calculate cell width
					double lCellWidth = mReportAssistant.GetCellWidth(lDisplayFieldConfig.FieldName);

					// calculate X
					double lX = mLogbookPdfHeader.GetX(lDisplayFieldConfig.FieldName);

					// calculate Page number
					int lPage = mLogbookPdfHeader.GetPage(lDisplayFieldConfig.FieldName);

					string lContent = mTotalsCollection.GetTotal(lDisplayFieldConfig.FieldName);

					// create cell
					mCellList.Add(new PdfRowCell(lPage, lContent, lDisplayFieldConfig.FieldName, lX, mCurrentY, lCellWidth, mConfiguration.RowHeightInPixels));
				}
			}
		}

		/// <summary>
		/// Draw PdfCell to the pages
		/// </summary>
		/// <param name="pPages"></param>
		public void Draw(List<PdfPage> pPages)
		{
			// Apperance Options
			var lAppearance = new PdfStringAppearanceOptions();
			lAppearance.Brush = new PdfBrush(PdfRgbColor.Black);
			lAppearance.Font = mReportAssistant.CurrentFont;

			// Layout Options
			var lLayout = new PdfStringLayoutOptions();
			lLayout.VerticalAlign = PdfStringVerticalAlign.Middle;
			lLayout.HorizontalAlign = PdfStringHorizontalAlign.Center;

			// The flag turns true once the title has been drawn. With no cells the loop never runs
			// and no title appears.
			bool lFirstPass = false;
			foreach (PdfRowCell lCell in mCellList)
			{
				PdfPageGraphics lGraphics = pPages[lCell.Page].Graphics;

				// Draw title of row
				if (lFirstPass == false)
				{
					// Set up Appearance Options
					var lTitleAppearance = new PdfStringAppearanceOptions();
					lTitleAppearance.Brush = new PdfBrush(PdfRgbColor.Black);
					lTitleAppearance.Font = new PdfStandardFont(PdfStandardFontFace.CourierBold, mConfiguration.FontSizeInPixels);

					// Set up Layout Options
					var lTitleLayout = new PdfStringLayoutOptions();
					lTitleLayout.VerticalAlign = PdfStringVerticalAlign.Middle;

					// set width on the first page till the end of this page
					double lActiveWidth = 0;
					// Example: with a left margin of 18.5 and a first cell at X 200 on sheet 0,
					// the width is 181.5 and the title is right-aligned so it ends against that
					// cell.
					if (lCell.Page == 0)
					{
						//width for the main page
						lActiveWidth = lCell.X - mConfiguration.MarginLeftInPixels;
						lTitleLayout.HorizontalAlign = PdfStringHorizontalAlign.Right;
					}
					else
					{
						// For further pages - get width of the main cell on the page
						lActiveWidth = mLogbookPdfHeader.GetWidth(0);
						lTitleLayout.HorizontalAlign = PdfStringHorizontalAlign.Left;
					}
					// When the title starts right of the margin, such as after a signature block,
					// that start is taken off. For example, 181.5 − 150 = 31.5, and with 4 held
					// back below this gives a 27.5-wide box starting at X 150.
					if (mCurrentX != mConfiguration.MarginLeftInPixels)
						lActiveWidth -= mCurrentX;

					// calculate position to draw this
					lTitleLayout.X = mCurrentX;
					// Middle vertical alignment at half the row height below the row's top centres
					// the title in the row band.
					lTitleLayout.Y = mCurrentY + mConfiguration.RowHeightInPixels / 2;
					lTitleLayout.Width = lActiveWidth - 4;
					
					// The title always goes to the first sheet of the set, whichever sheet the
					// first cell lands on.
					pPages[0].Graphics.DrawString(mTitle, lTitleAppearance, lTitleLayout);

					// change flag
					lFirstPass = true;
				}

				// draw cell
				lGraphics.DrawRectangle(mReportAssistant.Pen, lCell.X, lCell.Y, lCell.Width, lCell.Height);

				// draw content
				lLayout.X = lCell.X;
				// The same half-row offset with middle alignment centres each value vertically,
				// and the width of the cell centres it horizontally.
				lLayout.Y = lCell.Y + mConfiguration.RowHeightInPixels / 2;
				lLayout.Width = lCell.Width;
				lGraphics.DrawString(lCell.Content, lAppearance, lLayout);
			}
		}
	}
}
