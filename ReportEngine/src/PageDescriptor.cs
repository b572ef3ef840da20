/*
 * Page position data; PageNumber is read as zero-based, and IsOddPage picks the margins.
 */
using Xfinium.Pdf.FlowDocument;

namespace ReportEngine
{
	internal class PageDescriptor
	{
		public int PageIndex { get; set; }

		public int PageNumber { get; set; }

		public bool IsOddPage { get; set; }
	}
}
