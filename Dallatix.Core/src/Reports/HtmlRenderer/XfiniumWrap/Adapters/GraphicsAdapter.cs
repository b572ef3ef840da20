/*
 * Draws HTML renderer output onto an Xfinium PdfGraphics. Each draw call unwraps the renderer's
 * pen, brush, font, image or path by casting it to the Xfinium-backed adapter type, then forwards
 * it to the current PdfGraphics. That PdfGraphics can change partway through a render: when
 * DrawString is asked to add a page, it is replaced by the new page's graphics, and every later
 * call draws there. Objects that were not created by XfiniumAdapter or GraphicsPathAdapter fail at
 * these casts.
 */
using Dallatix.Core.Reports.HtmlRenderer.Adapters;
using Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;
using Dallatix.Core.Reports.HtmlRenderer.Core.Utils;
using Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Utilities;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;
using System.Linq;
using System;

namespace Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Adapters
{
	public class GraphicsAdapter : RGraphics
	{
		/// <summary>
		/// Target of every draw call; it is reassigned to the new page's graphics when DrawString
		/// adds a page.
		/// </summary>
		private PdfGraphics mG;
        /// <summary>
        /// Provides the document that new pages are added to; it is read only when DrawString is
        /// asked to add a page.
        /// </summary>
        private HtmlContainer mHtmlContainer;
        private readonly bool mReleaseGraphics;

		/// <summary>
		/// The base clip runs from the origin to double.MaxValue on both axes, so nothing is
		/// clipped before PushClip is called. Only pG is checked for null; a null container fails
		/// only when a page is added.
		/// </summary>
		public GraphicsAdapter( PdfGraphics pG, HtmlContainer pHtmlContainer, 
			bool pReleaseGraphics = false
			)
            : base(XfiniumAdapter.Instance, new RRect(0d, 0d, double.MaxValue, double.MaxValue)
			)
		{
			ArgChecker.AssertArgNotNull(pG, "g");
			mG = pG;
            mHtmlContainer = pHtmlContainer;
            mReleaseGraphics = pReleaseGraphics;
		}

		public override void PopClip()
		{
			_clipStack.Pop();
		}

		public override void PushClip(RRect rect)
		{
			// Only the base class's clip stack changes; no clip is set on the PDF graphics here.
			_clipStack.Push(rect);
		}

		public override void PushClipExclude(RRect pRect)
		{
		}

        public override RSize MeasureString(string pStr, RFont pFont)
		{
			var fontAdapter = (FontAdapter)pFont;			
			PdfFont pdfFont = fontAdapter.Font;
			PdfSize size = PdfTextEngine.MeasureString(pStr, pdfFont);
			// A negative height means the font's metrics are not set yet. They become height 10
			// and round((10 - 1.88) + 1) = round(9.12) = 9.
			if (pFont.Height < 0)
			{
				int intHeight = 10;
				double dblDescent = 1.88;
				fontAdapter.SetMetrics(intHeight, (int)Math.Round((intHeight - dblDescent) + 1d));
			}
			return Utils.Convert(size);
		}

		public override void MeasureString(string pStr, RFont pFont, double pMaxWidth, out int pCharFit, out double pCharFitWidth)
		{
			// Width-limited measuring is not available, so callers that need a character-fit count
			// get NotSupportedException.
			throw new NotSupportedException();
		}

		public override void DrawString(String pStr, RFont pFont, RColor pColor, RPoint pPoint, RSize pSize,
			bool pRtl, bool pAddPage)
		{
			// The brush comes from the adapter's solid-brush lookup for pColor, so the colour
			// rules of CreateSolidBrush apply to text.
			var brushAdapter = (BrushAdapter)_adapter.GetSolidBrush(pColor);
			var pdfBrush = brushAdapter.Brush;
			if (pAddPage)
			{
				// The new page takes the first page's size, so the document must already hold a
				// page. The old graphics is compressed and closed before mG is replaced, and all
				// later drawing lands on the new page.
				var newPdfPage = mHtmlContainer.Document.Pages.Add();

                // set same width/height as first page
                newPdfPage.Height = mHtmlContainer.Document.Pages.FirstOrDefault().Height;
                newPdfPage.Width = mHtmlContainer.Document.Pages.FirstOrDefault().Width;

                // close previous graphics
                mG.CompressAndClose();

                mG = newPdfPage.Graphics;
			}
			mG.DrawString(pStr, ((FontAdapter)pFont).Font, pdfBrush, pPoint.X, pPoint.Y);
		}

		public override RGraphicsPath GetGraphicsPath()
		{
			return new GraphicsPathAdapter();
		}

		public override void Dispose()
		{
		}

		public override void DrawLine(RPen pPen, double pX1, double pY1, double pX2, double pY2)
		{
			mG.DrawLine(((PenAdapter)pPen).Pen, pX1, pY1, pX2, pY2);
		}

		public override void DrawRectangle(RPen pPen, double pX, double pY, double pWidth, double pHeight)
		{
			mG.DrawRectangle(((PenAdapter)pPen).Pen, pX, pY, pWidth, pHeight);
		}

		public override void DrawRectangle(RBrush pBrush, double pX, double pY, double pWidth, double pHeight)
		{
			PdfBrush pdfBrush = ((BrushAdapter)pBrush).Brush;
			mG.DrawRectangle(pdfBrush, pX, pY, pWidth, pHeight);
		}

		public override void DrawImage(RImage pImage, RRect pDestRect, RRect pSrcRect)
		{
			mG.DrawImage(((ImageAdapter)pImage).Image, pDestRect.X, pDestRect.Y, pDestRect.Width, pDestRect.Height);
		}

		public override void DrawImage(RImage pImage, RRect pDestRect)
		{
			mG.DrawImage(((ImageAdapter)pImage).Image, pDestRect.X, pDestRect.Y, pDestRect.Width, pDestRect.Height);
		}

		public override void DrawPath(RPen pPen, RGraphicsPath pPath)
		{
			mG.DrawPath(((PenAdapter)pPen).Pen, ((GraphicsPathAdapter)pPath).GraphicsPath);
		}

		public override void DrawPath(RBrush pBrush, RGraphicsPath pPath)
		{
			mG.DrawPath(((BrushAdapter)pBrush).Brush, ((GraphicsPathAdapter)pPath).GraphicsPath);
		}

		public override void DrawPolygon(RBrush pBrush, RPoint[] pPoints)
		{
			// Null or empty point arrays draw nothing. Otherwise the points form a new path that
			// is filled with the brush and never stroked.
			if(pPoints == null)
				return;

			var count = pPoints.Length;
			if(count == 0)
				return;

			// get Path
			var pdfPath = new GraphicsPathAdapter().GraphicsPath;
			pdfPath.AddPolygon(Utils.Convert(pPoints));

			mG.DrawPath(((BrushAdapter)pBrush).Brush, pdfPath);
		}
	}
}
