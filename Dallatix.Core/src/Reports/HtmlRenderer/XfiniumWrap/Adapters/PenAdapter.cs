/*
 * Wraps a PdfPen as the renderer's pen. Width reads and writes the PDF pen's width directly, and
 * dash styles are turned into PDF dash patterns.
 */
using Xfinium.Pdf.Graphics;
using Dallatix.Core.Reports.HtmlRenderer.Adapters;
using Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;

namespace Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Adapters
{
	internal class PenAdapter : RPen
	{
		private readonly PdfPen mPen;

		public PenAdapter(PdfPen pPen)
		{
			mPen = pPen;
		}

		public PdfPen Pen
		{
			get
			{
				return mPen;
			}
		}

		public override double Width
		{
			get
			{
				return mPen.Width;
			}
			set
			{
				mPen.Width = value;
			}
		}

		public override RDashStyle DashStyle 
		{
			set
			{
				switch (value)
				{
					case RDashStyle.Solid:
						// No dash pattern gives a continuous line.
						mPen.DashPattern = null;
						break;
					case RDashStyle.Dash:
						// A 4-on, 4-off pattern is applied only to pens thinner than 2; at width 2
						// or more the existing pattern is left unchanged.
						if (Width < 2d)
						{
							mPen.DashPattern = new[] { 4d, 4d };
						}
						break;
					default:
						// default also is Solid
						mPen.DashPattern = new[] { 1d, 1d };
						break;
				}
			} 
		}
	}
}
