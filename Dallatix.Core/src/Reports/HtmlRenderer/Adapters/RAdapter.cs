// Stand-in for the HTML-Renderer adapter base classes that the Xfinium adapters (XfiniumWrap/Adapters)
// derive from; the library is not served on NuGet. Only the members the adapters override and
// HtmlContainer calls.
using System;
using System.Collections.Generic;
using Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;
using Dallatix.Core.Reports.HtmlRenderer.Core.Utils;

namespace Dallatix.Core.Reports.HtmlRenderer.Adapters
{
	/// <summary>
	/// Creates the platform's fonts, pens, brushes and images; a mapped font family is replaced by
	/// its target before the font is created.
	/// </summary>
	public abstract class RAdapter
	{
		private readonly Dictionary<string, string> mFontFamilyMappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void AddFontFamilyMapping(string pFromFamily, string pToFamily)
		{
			mFontFamilyMappings[pFromFamily] = pToFamily;
		}

		public RFont GetFont(string pFamily, double pSize, RFontStyle pStyle)
		{
			return CreateFontInt(mFontFamilyMappings.TryGetValue(pFamily, out string mapped) ? mapped : pFamily, pSize, pStyle);
		}

		public RPen GetPen(RColor pColor) => CreatePen(pColor);

		public RBrush GetSolidBrush(RColor pColor) => CreateSolidBrush(pColor);

		protected abstract RColor GetColorInt(string pColorName);
		protected abstract RPen CreatePen(RColor pColor);
		protected abstract RBrush CreateSolidBrush(RColor pColor);
		protected abstract RBrush CreateLinearGradientBrush(RRect pRect, RColor pColor1, RColor pColor2, double pAngle);
		protected abstract RImage ConvertImageInt(object pImage);
		protected abstract RFont CreateFontInt(string pFamily, double pSize, RFontStyle pStyle);
		protected abstract RFont CreateFontInt(RFontFamily pFamily, double pSize, RFontStyle pStyle);
	}

	/// <summary>
	/// Drawing surface; the clip stack starts with the initial clip rectangle.
	/// </summary>
	public abstract class RGraphics : IDisposable
	{
		protected readonly RAdapter _adapter;
		protected readonly Stack<RRect> _clipStack = new Stack<RRect>();

		protected RGraphics(RAdapter pAdapter, RRect pInitialClip)
		{
			ArgChecker.AssertArgNotNull(pAdapter, "adapter");
			_adapter = pAdapter;
			_clipStack.Push(pInitialClip);
		}

		public abstract void PopClip();
		public abstract void PushClip(RRect pRect);
		public abstract void PushClipExclude(RRect pRect);
		public abstract RSize MeasureString(string pStr, RFont pFont);
		public abstract void MeasureString(string pStr, RFont pFont, double pMaxWidth, out int pCharFit, out double pCharFitWidth);
		/// <summary>
		/// pAddPage asks the surface to continue on a fresh page before drawing.
		/// </summary>
		public abstract void DrawString(string pStr, RFont pFont, RColor pColor, RPoint pPoint, RSize pSize, bool pRtl, bool pAddPage);
		public abstract RGraphicsPath GetGraphicsPath();
		public abstract void Dispose();
		public abstract void DrawLine(RPen pPen, double pX1, double pY1, double pX2, double pY2);
		public abstract void DrawRectangle(RPen pPen, double pX, double pY, double pWidth, double pHeight);
		public abstract void DrawRectangle(RBrush pBrush, double pX, double pY, double pWidth, double pHeight);
		public abstract void DrawImage(RImage pImage, RRect pDestRect, RRect pSrcRect);
		public abstract void DrawImage(RImage pImage, RRect pDestRect);
		public abstract void DrawPath(RPen pPen, RGraphicsPath pPath);
		public abstract void DrawPath(RBrush pBrush, RGraphicsPath pPath);
		public abstract void DrawPolygon(RBrush pBrush, RPoint[] pPoints);
	}

	public abstract class RGraphicsPath : IDisposable
	{
		public enum Corner
		{
			TopLeft,
			TopRight,
			BottomLeft,
			BottomRight
		}

		public abstract void Start(double pX, double pY);
		public abstract void LineTo(double pX, double pY);
		public abstract void Dispose();
	}

	public abstract class RImage : IDisposable
	{
		public abstract double Width { get; }
		public abstract double Height { get; }
		public abstract void Dispose();
	}

	public abstract class RPen
	{
		public abstract double Width { get; set; }
		public abstract RDashStyle DashStyle { set; }
	}

	public abstract class RBrush
	{
	}

	/// <summary>
	/// Height is negative until the platform font has set its metrics.
	/// </summary>
	public abstract class RFont
	{
		public abstract double Height { get; }
	}

	public abstract class RFontFamily
	{
	}
}
