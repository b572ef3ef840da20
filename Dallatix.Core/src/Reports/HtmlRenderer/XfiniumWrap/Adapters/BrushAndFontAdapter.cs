using Dallatix.Core.Reports.HtmlRenderer.Adapters;
using Xfinium.Pdf.Graphics;

namespace Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Adapters
{
	/// <summary>
	/// Wraps a PdfBrush so the layout engine can hand it back for filling.
	/// </summary>
	public class BrushAdapter : RBrush
	{
		public BrushAdapter(PdfBrush pBrush)
		{
			Brush = pBrush;
		}

		public PdfBrush Brush { get; }
	}

	/// <summary>
	/// Wraps a PdfFont; its height stays -1 until SetMetrics stores one.
	/// </summary>
	public class FontAdapter : RFont
	{
		private double mHeight = -1;

		public FontAdapter(PdfFont pFont)
		{
			Font = pFont;
		}

		public PdfFont Font { get; }

		public override double Height => mHeight;

		/// <summary>
		/// Only the height is kept; nothing here draws underlines.
		/// </summary>
		public void SetMetrics(int pHeight, int pUnderlineOffset)
		{
			mHeight = pHeight;
		}
	}
}
