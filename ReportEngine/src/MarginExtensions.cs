/*
 * Converts a unit-bearing Margin to flow-content margins in points, passed as left, right, top,
 * bottom.
 */
using Xfinium.Pdf.FlowDocument;

namespace ReportEngine
{
	internal static class MarginExtensions
	{
		public static PdfFlowContentMargins ToFlowContentMargins(this Margin margin)
		{
			return new PdfFlowContentMargins(margin.Left.DtpPoints, margin.Right.DtpPoints, margin.Top.DtpPoints, margin.Bottom.DtpPoints);
		}
	}
}
