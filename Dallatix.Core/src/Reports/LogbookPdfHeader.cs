/*
 * Lays out the selected display fields as header cells from left to right and wraps to a new sheet
 * index whenever a column would cross the right margin. Each cell keeps its sheet, position, size,
 * caption and section. GetX, GetPage and GetWidth look up that layout for the renderer. Draw
 * paints the cells onto a list of pages indexed by sheet, so the caller must pass PageCount pages,
 * one for each sheet index used.
 */
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Dallatix.Core.Reports
{
    public class LogbookPdfHeader
    {
        private ReportConfiguration mConfiguration;
        private ReportAssistant mReportAssistant;
        List<PdfHeaderCell> mCellList;
        private double mCurrentY;
        private int mPage;

        public int PageCount
        {
            get
            {
                // Sheets are numbered from 0, so the count is the last sheet index plus one.
                return mPage + 1;
            }
        }

        public LogbookPdfHeader(ReportConfiguration pConfiguration, ReportAssistant pReportAssistant, double pCurrentY)
        {
            mConfiguration = pConfiguration;
            mReportAssistant = pReportAssistant;
            mCurrentY = pCurrentY;
            
           
            mCellList = new List<PdfHeaderCell>();
                        List<Logbook.DisplayFieldConfiguration> fieldSettings = mConfiguration.FieldSettings;
            mPage = 0;
            double aX = mConfiguration.MarginLeftInPixels;
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                Logbook.DisplayFieldConfiguration field = mConfiguration.FieldSettings[i];
                // Unselected fields get no cell and take no width.
                if (field.Selected)
                {
                    double aY = mCurrentY;
                    double aHeight = mConfiguration.RowHeaderHeight;
                    double aWidth = mReportAssistant.GetCellWidth(field.FieldName);
                    // Example: page width 800, right margin 20, x 700 and width 100 give 820 >
                    // 800, so the cell starts the next sheet at the left margin.
                    if (aX + aWidth + mConfiguration.MarginRightInPixels > mConfiguration.PageWidth)
                    {
                        mPage++;
                        aX = mConfiguration.MarginLeftInPixels;
                    }

                    // A field with a section is moved down and shortened by the section band
                    // height, leaving room for the shared section title above it.
                    if (field.Section != string.Empty)
                    {
                        aY = mCurrentY + mConfiguration.RowHeaderSectionHeight;
                        aHeight = aHeight - mConfiguration.RowHeaderSectionHeight;
                    }
                    mCellList.Add(new PdfHeaderCell(mPage, field.Caption, field.Section, field.FieldName, aX, aY, aWidth, aHeight));


                    aX = aX + aWidth;
                }

            }
        }

        /// <summary>
        /// Returns the left edge of the first cell with this field name, or 0 when no cell has it.
        /// </summary>
        public double GetX(string pFieldName)
        {
            double x = 0;

            PdfHeaderCell cell = mCellList.Where(delegate (PdfHeaderCell headerCell) { return headerCell.FieldName == pFieldName; }).FirstOrDefault();
            if (cell != null)
            {
                x = cell.X;

            }
            return x;
        }

        
        /// <summary>
        /// Returns the sheet of the first matching cell, or 0 when no cell has it.
        /// </summary>
        public int GetPage(string pFieldName)
        {
            int page = 0;

            PdfHeaderCell cell = mCellList.Where(delegate (PdfHeaderCell x) { return x.FieldName == pFieldName; }).FirstOrDefault();
            if (cell != null)
            {
                page = cell.Page;

            }
            return page;

        }

        /// <summary>
        /// Returns the right edge of the sheet's last cell minus the left margin, or 0 when the
        /// sheet has no cells.
        /// </summary>
        public double GetWidth(int pPage)
        {
            
            double width = 0;
            
            PdfHeaderCell cell = mCellList.Where(delegate (PdfHeaderCell x) { return x.Page == pPage; }).LastOrDefault();
            if (cell != null)
            {
                width = cell.X + cell.Width - mConfiguration.MarginLeftInPixels;

            }


            return width;
        }

        public void Draw(List<PdfPage> pPages)
        {
            PdfStringAppearanceOptions sao = new PdfStringAppearanceOptions();
            sao.Brush = new PdfBrush(PdfRgbColor.Black);
            
            PdfStringLayoutOptions slo = new PdfStringLayoutOptions();
            slo.VerticalAlign = PdfStringVerticalAlign.Middle;
            slo.HorizontalAlign = PdfStringHorizontalAlign.Center;

            foreach (PdfHeaderCell cell in mCellList)
            {
                PdfGraphics g = pPages[cell.Page].Graphics;
                if (cell.Section != string.Empty)
                {
                    sao.Font = mReportAssistant.SectionFont;
                    PdfHeaderCell[] cells = mCellList.Where(delegate (PdfHeaderCell x) { return x.Section == cell.Section && x.Page==cell.Page; }).ToArray();
                    double totalWidth = 0;
                    
                    double minX = cells.Length > 0 ? cells[0].X : 0;
                    double minY = cell.Y - mConfiguration.RowHeaderSectionHeight;
                    // Only the first cell of a section on a sheet draws the section band, sized to
                    // the summed widths of that section's cells on the sheet.
                    if (cell.X == minX)
                    {
                        foreach (PdfHeaderCell aCell in cells)
                        {
                            totalWidth = totalWidth + aCell.Width;
                        }
                        g.DrawRectangle(mReportAssistant.Pen, mReportAssistant.HeaderBrush, minX, minY, totalWidth, mConfiguration.RowHeaderSectionHeight);

                        slo.X = minX + 3;
                        slo.Y = minY + mConfiguration.RowHeaderSectionHeight / 2;
                        slo.Width = totalWidth - 6;

                        g.DrawString(cell.Section, sao, slo);

                    }



                }
                // The font is reset here because the section branch above may have switched it.
                sao.Font = mReportAssistant.CurrentFont;
                if (cell.Section == string.Empty)
                {
                    // Cells without a section are filled with HeaderBrush; cells in a section are
                    // only outlined.
                    g.DrawRectangle(mReportAssistant.Pen, mReportAssistant.HeaderBrush, cell.X, cell.Y, cell.Width, cell.Height);
                }
                else
                {
                    g.DrawRectangle(mReportAssistant.Pen, cell.X, cell.Y, cell.Width, cell.Height);
                }
                // Captions are inset 3 pixels from each side and centred vertically.
                slo.X = cell.X + 3;
                slo.Y = cell.Y + cell.Height / 2;
                slo.Width = cell.Width - 6;
                g.DrawString(cell.Caption, sao, slo);
            }




        }
    }

  
}
