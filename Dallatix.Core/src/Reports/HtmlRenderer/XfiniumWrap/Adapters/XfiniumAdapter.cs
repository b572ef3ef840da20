using System;
using System.Linq;
using System.Text;
using Dallatix.Core.Reports.HtmlRenderer.Adapters;
using Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;
using Xfinium.Pdf.Graphics;
using Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Utilities;

namespace Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Adapters
{
	/// <summary>
	/// Single shared adapter that creates the Xfinium fonts, pens, brushes and images for the
	/// layout engine.
	/// </summary>
	public class XfiniumAdapter : RAdapter
	{
		/// <summary>
		/// the global instance of the adapter
		/// </summary>
		private static readonly XfiniumAdapter mInstance = new XfiniumAdapter();
		
		private XfiniumAdapter()
		{
			// Requests for Helvetica are mapped to Verdana at the family lookup level.
			AddFontFamilyMapping("Helvetica", "Verdana");
		}

		public static XfiniumAdapter Instance
		{
			get
			{
				return mInstance;
			}
		}

		/// <summary>
		/// Convert from color name to color object.<br/>
		/// If the name is not known color return transparent color with min alpha 1 as
		/// place holder for not found color so we will be able to identify them when needed.
		/// </summary>
		/// <param name="pColorName">Color name</param>
		/// <returns>Converted color</returns>
		protected override RColor GetColorInt(string pColorName)
		{
			// Only black and transparent are recognised; every other name becomes an almost
			// transparent colour with alpha 1, so unknown names can be told apart later.
			switch (pColorName.ToLowerInvariant())
			{
				case "black":
					return RColor.Black;

				case "transparent":
					return RColor.FromArgb(0, 0, 0, 0);

				default:
					return RColor.FromArgb(1, 0, 1, 0);
			}
		}

		protected override RPen CreatePen(RColor pColor)
		{
			// Every pen starts 10 wide; callers set Width afterwards.
			var pdfPen=new PdfPen((PdfColor)Utils.Convert(pColor),10);
			return new PenAdapter(pdfPen);
		}

		protected override RBrush CreateSolidBrush(RColor pColor)
		{
			PdfBrush pdfBrush;

			// get the White Transparency

			if (pColor == RColor.White)
			{
				pdfBrush = new PdfBrush(PdfRgbColor.White);
			}
			else if (pColor == RColor.Black)
			{
				pdfBrush = new PdfBrush(PdfRgbColor.Black);
			}
			else  if (pColor.A < 1)
			{
				pdfBrush = new PdfBrush(PdfRgbColor.White);
			}
			else
			{
				pdfBrush = new PdfBrush((PdfColor) Utils.Convert(pColor));	
			}

			var brushAdapter = new BrushAdapter(pdfBrush);
			
			return brushAdapter;
		}

		protected override RBrush CreateLinearGradientBrush(RRect pRect, RColor pColor1, RColor pColor2, double pAngle)
		{
			// Gradients are not drawn; the brush is always plain white whatever the colours or
			// angle.
			return new BrushAdapter(new PdfBrush(PdfRgbColor.White));
		}

		protected override RImage ConvertImageInt(object pImage)
		{
			if(pImage == null)
				return null;

			// Only PdfImage objects are accepted; any other type throws an invalid cast.
			var img = (PdfImage)pImage;

			return new ImageAdapter(img);
		}

		/// <summary>
		/// Create font from given properties.
		/// </summary>
		/// <param name="pFamily">Font family name</param>
		/// <param name="pSize">The size of the font</param>
		/// <param name="pStyle">Font style</param>
		/// <returns>Created font</returns>
		protected override RFont CreateFontInt(string pFamily, double pSize, 
			RFontStyle pStyle)
		{
			// The family is ignored and Helvetica is always used, one point smaller than asked, so
			// size 12 gives 11. Only a single Bold, Italic or Underline style is applied; combined
			// flags match no case and come out plain.
			var pdfFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, pSize-1);

			switch (pStyle)
			{
				case RFontStyle.Bold:
					pdfFont.Bold = true;
					break;
				case RFontStyle.Italic:
					pdfFont.Italic = true;
					break;
				case RFontStyle.Underline:
					pdfFont.Underline = true;
					break;
			}

			var fontAdapter = new FontAdapter(pdfFont);

			return fontAdapter;
		}

		/// <summary>
		/// Create font from given properties.
		/// </summary>
		/// <param name="pFamily">Font family name</param>
		/// <param name="pSize">The size of the font</param>
		/// <param name="pStyle">Font style</param>
		/// <returns>Created font</returns>
		protected override RFont CreateFontInt(RFontFamily pFamily, double pSize,
			RFontStyle pStyle)
		{
			var pdfFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, pSize-1);

			switch (pStyle)
			{
				case RFontStyle.Bold:
					pdfFont.Bold = true;
					break;
				case RFontStyle.Italic:
					pdfFont.Italic = true;
					break;
				case RFontStyle.Underline:
					pdfFont.Underline = true;
					break;
			}

			var fontAdapter = new FontAdapter(pdfFont);

			return fontAdapter;
		}
	}
}
