/*
 * Builds a PdfPath from the renderer's path calls: Start opens a subpath and LineTo extends it.
 * GraphicsAdapter then reads GraphicsPath to stroke or fill the result.
 */
using System;
using Dallatix.Core.Reports.HtmlRenderer.Adapters;
using Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;
using Xfinium.Pdf.Graphics;

namespace Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Adapters
{
	public class GraphicsPathAdapter : RGraphicsPath
	{
		/// <summary>
		/// Holds the end point of the most recent Start or LineTo call.
		/// </summary>
		private RPoint mLastPoint;
		private readonly PdfPath mGraphicsPath = new PdfPath();

		/// <summary>
		/// the underlying pdf path
		/// </summary>
		public PdfPath GraphicsPath
		{
			get
			{
				return mGraphicsPath;
			}
		}

		/// <summary>
		/// Start records the point and begins a new subpath in the PDF path.
		/// </summary>
		public override void Start(double pX, double pY)
		{
			// Coordinates are narrowed from double to float here, so very large or very fine
			// values lose precision.
			mGraphicsPath.StartSubpath((float) pX, (float) pY);
			mLastPoint = new RPoint(pX,  pY);
		}

		public override void LineTo(double pX, double pY)
		{
			mGraphicsPath.AddLineTo((float) pX,(float) pY);

			mLastPoint = new RPoint(pX, pY);
		}

		public override void Dispose()
		{
		}

		private static int GetStartAngle(Corner pCorner)
		{
			switch (pCorner)
			{
				case Corner.TopLeft:
					return 180;
				case Corner.TopRight:
					return 270;
				case Corner.BottomLeft:
					return 90;
				case Corner.BottomRight:
					return 0;
				default:
					throw new ArgumentOutOfRangeException("corner");
			}
		}
	}
}
