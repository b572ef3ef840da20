using System.Linq;
using Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;
using Xfinium.Pdf.Graphics;

namespace Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Utilities
{
	/// <summary>
	/// Converts between the layout engine's value types and Xfinium's.
	/// </summary>
	internal static class Utils
	{
		public static RSize Convert(PdfSize pSize) => new RSize(pSize.Width, pSize.Height);

		public static PdfPoint[] Convert(RPoint[] pPoints) => pPoints.Select(p => new PdfPoint(p.X, p.Y)).ToArray();

		/// <summary>
		/// The alpha channel is dropped; PDF colours here are opaque.
		/// </summary>
		public static PdfRgbColor Convert(RColor pColor) => new PdfRgbColor(pColor.R, pColor.G, pColor.B);
	}
}
