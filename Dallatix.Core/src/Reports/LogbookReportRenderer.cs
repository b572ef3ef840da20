/*
 * Renders the report lines as a PDF file and returns its path. Each pass of the main loop lays out
 * one logbook page as a set of sheets, one per header page. On each pass it draws the logo, name,
 * contact block, generation date and column header. It then draws as many record rows as fit, an
 * optional signature block, three totals rows and a page-number footer. A shared offset marks the
 * next record not yet drawn, so each pass resumes where the last stopped. After the loop ends, the
 * document is saved under a timestamped name in the given directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;
using Dallatix.Core.Reports;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Utilities;

using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;

namespace Dallatix.Core.Reports
{
	public class LogbookReportRenderer : ReportRenderer
	{
		private LogbookReportConfiguration mConfiguration;
		private PdfFixedDocument mDocument;
		/// <summary>
		/// One inner list per logbook page. Each inner list holds that page's sheets, indexed by
		/// the page numbers the header assigns to columns.
		/// </summary>
		private List<List<PdfPage>> mPageMatrix;
		private ReportAssistant mReportAssistant;
		private string mDirectory;

		/// <summary>
		/// The data set must hold a "ReportLines" list, because the report assistant and every row
		/// are built from it.
		/// </summary>
		public LogbookReportRenderer(string pDirectory, LogbookReportConfiguration pConfiguration, Dictionary<string, CSGenericRecordList> pDataSet)
		{
			mDirectory = pDirectory;
			mConfiguration = pConfiguration;
			mDataSet = pDataSet;
			mDocument = new PdfFixedDocument();
			mReportAssistant = new ReportAssistant(mDataSet["ReportLines"], mConfiguration);
			mPageMatrix = new List<List<PdfPage>>();
		}

		public string RenderReport()
		{
			// These appearance and layout objects are reused for every text item below, so each
			// draw first sets the fields it depends on.
			PdfStringAppearanceOptions lAppearance = new PdfStringAppearanceOptions();
			lAppearance.Brush = new PdfBrush(PdfRgbColor.Black);
			lAppearance.Font = mReportAssistant.CurrentFont;
			PdfStringLayoutOptions lLayout = new PdfStringLayoutOptions();
			lLayout.VerticalAlign = PdfStringVerticalAlign.Middle;
			lLayout.HorizontalAlign = PdfStringHorizontalAlign.Left;

			// Determine number of records per page
			int lRecordsPerPage = this.GetNumberOfRecordsPerPage();

			int lCurrentRecordSetCount = mDataSet["ReportLines"].Count;

			// Logo
			int lLogoWidth = 180;
			int lLogoHeight = 61;
			PdfImage lLogo = null;
			if (RalreviaHelper.Images.DALLATIX_PRINTING_LOGO != "") lLogo = new PdfPngImage(RalreviaHelper.Images.DALLATIX_PRINTING_LOGO);
			// Without a logo image, or with logos turned off, the logo band shrinks to room for
			// the contact block (50) and the date line (10). For example, showing both gives 60.
			if (lLogo == null || mConfiguration.ReportLogoSetting == LogbookReportConfiguration.LogoSetting.None)
			{
				lLogoHeight = 0;
				if (mConfiguration.ShowAddressContactConfig != LogbookReportConfiguration.AddressSetting.None) lLogoHeight += 50;
				if (mConfiguration.ShowGeneratedOn) lLogoHeight += 10;
			}

			// The column header starts 10 below the logo band. With the default 18.5 top margin
			// and a 61-high logo, that is 89.5.
			double lHeaderY = mConfiguration.MarginTopInPixels + lLogoHeight + 10;

			LogbookPdfHeader lPdfHeader = new LogbookPdfHeader(mConfiguration, mReportAssistant, lHeaderY);
			int lLogbookPageCount = 0;
			int lOffset = 0;
			// This is a do-while loop, so an empty record set still yields one page with its
			// header and totals. After that first pass, lOffset and the count are both 0.
			do
			{
				// Each logbook page gets PageCount sheets, so columns the header placed on later
				// pages have a sheet to go to.
				mPageMatrix.Add(new List<PdfPage>());
				for (int i = 0; i < lPdfHeader.PageCount; i++)
				{
					PdfPage lPdfPage = mDocument.Pages.Add();
					lPdfPage.Width = mConfiguration.PageWidth;
					lPdfPage.Height = mConfiguration.PageHeight;
					mPageMatrix[lLogbookPageCount].Add(lPdfPage);
				}

				// Render logo
				if (!string.IsNullOrEmpty(RalreviaHelper.Images.DALLATIX_PRINTING_LOGO) && lLogo != null && mConfiguration.ReportLogoSetting == LogbookReportConfiguration.LogoSetting.Default)
				{
					mPageMatrix[lLogbookPageCount][0].Graphics.DrawImage(lLogo, mConfiguration.MarginLeftInPixels, mConfiguration.MarginTopInPixels, lLogoWidth, lLogoHeight);
				}

				// Print out name at the right top corner
				ApplicationData lAccountRecord = ApplicationData.Instance;
                // The name is measured first so that its right edge sits exactly at the right
                // margin of the last sheet.
                string lName = (lAccountRecord.FirstName + " " + lAccountRecord.LastName).Trim();
				lAppearance.Brush = new PdfBrush(PdfRgbColor.Black);
				lAppearance.Font = new PdfStandardFont(PdfStandardFontFace.CourierBold, mConfiguration.FontSizeInPixels);
				double lWidth = PdfTextEngine.MeasureString(lName, lAppearance.Font).Width;
				lLayout.HorizontalAlign = PdfStringHorizontalAlign.Left;
				lLayout.X = mConfiguration.PageWidth - mConfiguration.MarginRightInPixels - lWidth;
				lLayout.Y = mConfiguration.MarginTopInPixels;
				lLayout.Width = lWidth;
				mPageMatrix[lLogbookPageCount].Last().Graphics.DrawString(lName, lAppearance, lLayout);

				// Print out pilot contact address
				switch (mConfiguration.ShowAddressContactConfig)
				{
					case LogbookReportConfiguration.AddressSetting.Default:
					case LogbookReportConfiguration.AddressSetting.Custom:
						// Width runs from the right margin up to the left edge of the name just
						// drawn, then the block is right-aligned to the right margin; Default and
						// Custom are drawn the same way here.
						lWidth = lLayout.X - mConfiguration.MarginRightInPixels;
						lLayout.X = mConfiguration.PageWidth - mConfiguration.MarginRightInPixels - lWidth;
						lLayout.Y = mConfiguration.MarginTopInPixels + mConfiguration.FontSizeInPixels + 10;
						lLayout.Width = lWidth;
						lLayout.HorizontalAlign = PdfStringHorizontalAlign.Right;
						lAppearance.Font = mReportAssistant.CurrentFont;
						lAppearance.Brush = new PdfBrush(PdfRgbColor.Black);
						mPageMatrix[lLogbookPageCount].Last().Graphics.DrawString(mConfiguration.PilotInfo, lAppearance, lLayout);
						break;
				}

				// Print current date
				if (mConfiguration.ShowGeneratedOn)
				{
					string lDate = string.Format("Report Generated on {0}", System.DateTime.Now.ToString("MM-dd-yyyy"));
					lWidth = PdfTextEngine.MeasureString(lDate, mReportAssistant.CurrentFont).Width;
					lLayout.X = mConfiguration.PageWidth - mConfiguration.MarginRightInPixels - lWidth;
					// The date sits at the bottom of the logo band, which is why the band keeps 10
					// for it when there is no logo.
					lLayout.Y = lLogoHeight + mConfiguration.MarginTopInPixels;
					lLayout.Width = lWidth;
					lLayout.HorizontalAlign = PdfStringHorizontalAlign.Right;
					lAppearance.Font = mReportAssistant.CurrentFont;
					lAppearance.Brush = new PdfBrush(PdfRgbColor.Black);
					mPageMatrix[lLogbookPageCount].Last().Graphics.DrawString(lDate, lAppearance, lLayout);
				}

				// Draw page header
				lPdfHeader.Draw(mPageMatrix[lLogbookPageCount]);

				// Get number of records for this current page
				int lStart = lOffset;
				int lEnd = 0;
				if (lStart + lRecordsPerPage < lCurrentRecordSetCount) lEnd = lStart + lRecordsPerPage;
				else lEnd = lCurrentRecordSetCount;

				// Add other rows for each record
				double lYPadding = mConfiguration.RowHeightInPixels * 3;
				double lCurrentY = lHeaderY + mConfiguration.RowHeaderHeight;
				double lActiveRowHeight = 0;
				for (int i = lStart; i < lEnd; i++)
				{
					// Y advances by the previous row's height before each row is built, so each
					// row starts where the last one ended.
					lCurrentY += lActiveRowHeight;
					LogbookPdfRow lRow = new LogbookPdfRow(mConfiguration, mDataSet["ReportLines"][i], mReportAssistant, lCurrentY);
					double lBottomY = lCurrentY + lRow.RowHeight + lYPadding;
					double lPageHeightForReportBody = mConfiguration.PageHeight - mConfiguration.MarginBottomInPixels;
					// A row that would cross into the bottom margin is left for the next page,
					// unless it is the first row of this page; lOffset is not advanced, so that record starts the next page.
					if (lBottomY < lPageHeightForReportBody || i == lStart)
					{
						lRow.Draw(mPageMatrix[lLogbookPageCount]);
						lActiveRowHeight = lRow.RowHeight;
					}
					else
					{
						lActiveRowHeight = 0;
						break;
					}
					// Only drawn records are counted. After a break, lOffset points at the first
					// record not drawn, which starts the next pass.
					lOffset++;
				}

				//DrawSignatureBlock
				if (mConfiguration.ShowSignCertify)
				{
					// The two captions go 20 and 40 below the last drawn row, on the first sheet
					// only.
					double captionSize1 = PdfTextEngine.MeasureString(mConfiguration.SignCertifyCaption1, mReportAssistant.CurrentFont).Width;

					lAppearance.Font = mReportAssistant.CurrentFont;
					lAppearance.Brush = new PdfBrush(PdfRgbColor.Black);

					lLayout.X = mConfiguration.MarginLeftInPixels;
					lLayout.Y = lCurrentY + lActiveRowHeight + 20;
					lLayout.Width = captionSize1;
					lLayout.HorizontalAlign = PdfStringHorizontalAlign.Left;

					mPageMatrix[lLogbookPageCount][0].Graphics.DrawString(mConfiguration.SignCertifyCaption1, lAppearance, lLayout);

					double captionSize2 = PdfTextEngine.MeasureString(mConfiguration.SignCertifyCaption2, mReportAssistant.CurrentFont).Width;
					lLayout.Y = lCurrentY + lActiveRowHeight + 40;
					lLayout.Width = captionSize2;

					mPageMatrix[lLogbookPageCount][0].Graphics.DrawString(mConfiguration.SignCertifyCaption2, lAppearance, lLayout);
				}
				// lCurrentY now marks the bottom of the last drawn row. After a break,
				// lActiveRowHeight is 0 because the start of the row that did not fit already
				// marks that spot.
				lCurrentY += lActiveRowHeight;

				bool showAllFlightsBeforeAndAfterFilter;
				// Default is handled the same as IncludeAllPreviousFlights. OnlyFilteredFlights
				// and any other value pass false.
				switch (mConfiguration.ReportTotalsSetting)
				{
                    case LogbookReportConfiguration.TotalsSetting.Default:
                    case LogbookReportConfiguration.TotalsSetting.IncludeAllPreviousFlights:
                        showAllFlightsBeforeAndAfterFilter = true;
                        break;
                    case LogbookReportConfiguration.TotalsSetting.OnlyFilteredFlights:
                        showAllFlightsBeforeAndAfterFilter = false;
                        break;
                    default:
                        showAllFlightsBeforeAndAfterFilter = false;
                        break;
                }

                // Totals titles start right of the wider signature caption plus 8, so they do not
                // run into the captions drawn beside them. Without a signature block they start at
                // the left margin.
                var withSign = 0.0;
                if (mConfiguration.ShowSignCertify)
                {
                    var withSign1 = PdfTextEngine.MeasureString(mConfiguration.SignCertifyCaption1, mReportAssistant.CurrentFont).Width;
                    var withSign2 = PdfTextEngine.MeasureString(mConfiguration.SignCertifyCaption2, mReportAssistant.CurrentFont).Width;

                    withSign = mConfiguration.MarginLeftInPixels + (withSign1 > withSign2 ? withSign1 : withSign2) + 8;
                }
                else
                {
                    withSign = mConfiguration.MarginLeftInPixels;
                }


                // The count passed is the number of records drawn on this page. It falls back to
                // lRecordsPerPage only when nothing was drawn, which happens with an empty record
                // set. The three results are used below as index 1 for the page total, 0 for
                // totals brought forward and 2 for total to date.
                var totalsGroup = Flight.GetTotals(lLogbookPageCount, LogbookFilter.Instance.FilterNode,
                                 showAllFlightsBeforeAndAfterFilter, lOffset > lStart ? lOffset - lStart : lRecordsPerPage, lStart);

				LogbookPdfTotalsRow lRow1 = new LogbookPdfTotalsRow(mConfiguration, lPdfHeader, totalsGroup[1],
								"Page Total", mReportAssistant, lCurrentY, withSign);
				lRow1.Draw(mPageMatrix[lLogbookPageCount]);
				// Each totals row sits one row height below the one before it.
				lCurrentY += mConfiguration.RowHeightInPixels;

				LogbookPdfTotalsRow lRow2 = new LogbookPdfTotalsRow(mConfiguration, lPdfHeader, totalsGroup[0], 
								"Totals Brought Forward", mReportAssistant, lCurrentY, withSign);
				lRow2.Draw(mPageMatrix[lLogbookPageCount]);
				lCurrentY += mConfiguration.RowHeightInPixels;

				LogbookPdfTotalsRow lRow3 = new LogbookPdfTotalsRow(mConfiguration, lPdfHeader, totalsGroup[2], 
								"Total to date", mReportAssistant, lCurrentY, withSign);
				lRow3.Draw(mPageMatrix[lLogbookPageCount]);


				// Add "Page Range" footer
				lAppearance.Brush = new PdfBrush(PdfRgbColor.White);
				double lFooterHeight = 18;
				double lFooterWidth = 150;
				double lFooterPosX = mConfiguration.PageWidth - lFooterWidth;
				double lFooterPosY = mConfiguration.PageHeight - lFooterHeight;
				lLayout.X = lFooterPosX + 10;
				lLayout.Y = lFooterPosY + lFooterHeight / 2;
				lLayout.HorizontalAlign = PdfStringHorizontalAlign.Left;
				// ShowOnlyPageNumber labels only the last sheet of the set.
				// ShowPageNumberWithLetter labels every sheet, adding the assistant's letter for
				// the sheet's index. Any other setting draws no footer.
				switch (mConfiguration.ReportPageRangeSetting)
				{
					case LogbookReportConfiguration.PageRangeSetting.ShowOnlyPageNumber:
						string lText = string.Format("Page {0}", lLogbookPageCount + 1);
						mPageMatrix[lLogbookPageCount].Last().Graphics.DrawRectangle(new PdfBrush(PdfRgbColor.Black), lFooterPosX, lFooterPosY, lFooterWidth, lFooterHeight);
						mPageMatrix[lLogbookPageCount].Last().Graphics.DrawString(lText, lAppearance, lLayout);
						break;
					case LogbookReportConfiguration.PageRangeSetting.ShowPageNumberWithLetter:
						for (int i = 0; i < mPageMatrix[lLogbookPageCount].Count; i++)
						{
							lText = string.Format("Page {0}{1}", lLogbookPageCount + 1, mReportAssistant.GetPageLetter(i));
							mPageMatrix[lLogbookPageCount][i].Graphics.DrawRectangle(new PdfBrush(PdfRgbColor.Black), lFooterPosX, lFooterPosY, lFooterWidth, lFooterHeight);
							mPageMatrix[lLogbookPageCount][i].Graphics.DrawString(lText, lAppearance, lLayout);
						}
						break;
				}

				lLogbookPageCount++;
			} while (lOffset != lCurrentRecordSetCount);

			// The file name carries the time to the second, and the full saved path is returned to
			// the caller.
			string lFileName = string.Format("report-{0}.pdf", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
			string lPath = System.IO.Path.Combine(mDirectory, lFileName);

			// Save Document
			mDocument.Save(lPath);

			return lPath;
		}

		#region " Private Methods "

		/// <summary>
		/// Calculate a number of can fit into one page based on settings
		/// </summary>
		private int GetNumberOfRecordsPerPage()
		{
			// Returns 15 when RecordsPerPage is 0 or 1. Otherwise it returns the configured value
			// capped by the table entry for the current orientation, page format and font size.
			// Example: keys 0, 0, "0" give 19, so a setting of 25 becomes 19 while 12 stays 12.
			int lRecordsPerPage;

			// The keys are the orientation and page format enum values cast to int, followed by
			// the normalised font size string.
			Dallatix.Core.Utilities.MultikeyDictionary<int, int, string, int> lStandard = new Dallatix.Core.Utilities.MultikeyDictionary<int, int, string, int>
			{
				// Portrait, Letter, 10, 0
				{0, 0, "0", 19}, {0, 0, "+1", 18}, {0, 0, "+2", 17}, {0, 0, "+3", 17}, {0, 0, "+4", 16},
																 {0, 0, "-1", 20}, {0, 0, "-2", 21}, {0, 0, "-3", 21}, {0, 0, "-4", 21},
                                                                 
				// Landscape, Letter, 10, 0
				{1, 0, "0", 31}, {1, 0, "+1", 30}, {1, 0, "+2", 29}, {1, 0, "+3", 27}, {1, 0, "+4", 26}, 
																 {1, 0, "-1", 33}, {1, 0, "-2", 34}, {1, 0, "-3", 34}, {1, 0, "-4", 34}, 
                                                                 
				// Portrait, Legal, 10, 0
				{0, 1, "0", 20}, {0, 1, "+1", 19}, {0, 1, "+2", 18}, {0, 1, "+3", 17}, {0, 1, "+4", 17}, 
																 {0, 1, "-1", 21}, {0, 1, "-2", 22}, {0, 1, "-3", 22}, {0, 1, "-4", 22}, 
                                                                 
				// Landscape, Legal, 10, 0
				{1, 1, "0", 29}, {1, 1, "+1", 28}, {1, 1, "+2", 26}, {1, 1, "+3", 25}, {1, 1, "+4", 24},
																 {1, 1, "-1", 30}, {1, 1, "-2", 31}, {1, 1, "-3", 31}, {1, 1, "-4", 31},
                                                                 
				// Portrait, A3, 10, 0
				{0, 2, "0", 20}, {0, 2, "+1", 19}, {0, 2, "+2", 18}, {0, 2, "+3", 17}, {0, 2, "+4", 17}, 
																 {0, 2, "-1", 21}, {0, 2, "-2", 22}, {0, 2, "-3", 22}, {0, 2, "-4", 22},
                                                                 
				// Landscape, A3, 10, 0
				{1, 2, "0", 40}, {1, 2, "+1", 38}, {1, 2, "+2", 36}, {1, 2, "+3", 35}, {1, 2, "+4", 33}, 
																 {1, 2, "-1", 42}, {1, 2, "-2", 43}, {1, 2, "-3", 43}, {1, 2, "-4", 43}, 
                                                                 
				// Portrait, A4, 10, 0
				{0, 3, "0", 29}, {0, 3, "+1", 28}, {0, 3, "+2", 26}, {0, 3, "+3", 25}, {0, 3, "+4", 24}, 
																 {0, 3, "-1", 30}, {0, 3, "-2", 31}, {0, 3, "-3", 31}, {0, 3, "-4", 31}, 
                                                                 
				// Landscape, A4, 10, 0
				{1, 3, "0", 45}, {1, 3, "+1", 45}, {1, 3, "+2", 45}, {1, 3, "+3", 44}, {1, 3, "+4", 42}, 
																 {1, 3, "-1", 45}, {1, 3, "-2", 45}, {1, 3, "-3", 45}, {1, 3, "-4", 45}, 
                                                                 
				// Portrait, A5, 10, 0
				{0, 4, "0", 45}, {0, 4, "+1", 45}, {0, 4, "+2", 45}, {0, 4, "+3", 44}, {0, 4, "+4", 42}, 
																 {0, 4, "-1", 45}, {0, 4, "-2", 45}, {0, 4, "-3", 45}, {0, 4, "-4", 45}, 
                                                                 
				// Landscape, A5, 10, 0
				{1, 4, "0", 45}, {1, 4, "+1", 45}, {1, 4, "+2", 45}, {1, 4, "+3", 45}, {1, 4, "+4", 45}, 
																 {1, 4, "-1", 45}, {1, 4, "-2", 45}, {1, 4, "-3", 45}, {1, 4, "-4", 45}, 
                                                                 
				// Portrait, B5, 10, 0
				{0, 5, "0", 45}, {0, 5, "+1", 45}, {0, 5, "+2", 45}, {0, 5, "+3", 44}, {0, 5, "+4", 42}, 
																 {0, 5, "-1", 45}, {0, 5, "-2", 45}, {0, 5, "-3", 45}, {0, 5, "-4", 45}, 
                                                                 
				// Landscape, B5, 10, 0
				{1, 5, "0", 45}, {1, 5, "+1", 45}, {1, 5, "+2", 45}, {1, 5, "+3", 45}, {1, 5, "+4", 45}, 
																 {1, 5, "-1", 45}, {1, 5, "-2", 45}, {1, 5, "-3", 45}, {1, 5, "-4", 45}
			};

			if (mConfiguration.RecordsPerPage == 0 || mConfiguration.RecordsPerPage == 1)
			{
				lRecordsPerPage = 15;
			} 
            else
			{
				int lMax = lStandard[(int) mConfiguration.ReportPageOrientation, (int) mConfiguration.ReportPageFormat, mConfiguration.FontSize];
				if (mConfiguration.RecordsPerPage > lMax) lRecordsPerPage = lMax;
				else lRecordsPerPage = mConfiguration.RecordsPerPage;
			}
			return lRecordsPerPage;
		}

		#endregion
	}
}
