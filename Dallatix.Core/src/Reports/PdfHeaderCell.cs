/*
 * Holds one column header cell: its sheet index, position, size, field name, caption and section.
 * All are set once in the constructor and read through properties.
 */
namespace Dallatix.Core.Reports
{
	public class PdfHeaderCell : PdfCell
	{
		private string mCaption;
		private string mSection;

		public string Caption { get { return this.mCaption; } }
		public string Section { get { return this.mSection; } }

		public PdfHeaderCell(int pPage, string pCaption, string pSection, string pFieldName, double pX, double pY, double pWidth, double pHeight)
		{
			mPage = pPage;
			mCaption = pCaption;
			mSection = pSection;
            mFieldName = pFieldName;
            mX = pX;
            mY = pY;
			mWidth = pWidth;
			mHeight = pHeight;
		}
	}
}
