/*
 * Holds one cell of a data or totals row: its sheet index, position, size, field name and text,
 * all fixed at construction.
 */
using System;

namespace Dallatix.Core.Reports
{
	internal class PdfRowCell : PdfCell
	{
        private string mContent;
        public String Content { get { return this.mContent; } }

        public PdfRowCell(int pPage, string pContent, string pFieldName, double pX, double pY, double pWidth, double pHeight)
		{
			mPage = pPage;
            mContent = pContent;
            mFieldName = pFieldName;
            mX = pX;
            mY = pY;
			mWidth = pWidth;
			mHeight = pHeight;
		}
	}
}
