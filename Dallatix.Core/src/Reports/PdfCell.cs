using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Dallatix.Core.Reports
{
	/// <summary>
	/// Provide a unified way to manage each element of a report
	/// </summary>
	public abstract class PdfCell
	{
        protected string mFieldName;
        public string FieldName { get { return this.mFieldName; } }

		protected int mPage;
		protected double mX;
		protected double mY;
		protected double mHeight;
		protected double mWidth;

		public int Page { get { return this.mPage; } }
		public double X { get { return this.mX; } }
		public double Y { get { return this.mY; } }
		public double Height { get { return this.mHeight; } }
		public double Width { get { return this.mWidth; } }
    }
}
