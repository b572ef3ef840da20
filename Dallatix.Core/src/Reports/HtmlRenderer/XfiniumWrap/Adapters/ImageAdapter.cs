/*
 * Wraps a PdfImage as the renderer's image type, so layout can read its size and GraphicsAdapter
 * can unwrap it to draw. Width and Height are read directly from the PDF image.
 */
using Dallatix.Core.Reports.HtmlRenderer.Adapters;
using Xfinium.Pdf.Graphics;
using Dallatix.Core.Reports.HtmlRenderer.Core.Utils;

namespace Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Adapters
{
	public class ImageAdapter : RImage
	{
		private readonly PdfImage mImage;

		public ImageAdapter(PdfImage pImage)
		{
			mImage = pImage;
		}

		public PdfImage Image
		{
			get
			{
				return mImage;
			}
		}

		public override double Width
		{
			get
			{
				return mImage.Width;
			}
		}

		public override double Height
		{
			get
			{
				return mImage.Height;
			}
		}

		public override void Dispose()
		{
		}
	}
}
