/*
 * One planned page: its descriptor, the header and footer installed when it is created, and its
 * flow content in order.
 */
using System.Collections.Generic;
using Xfinium.Pdf.FlowDocument;

namespace ReportEngine
{
	internal class FlowPage
	{
		public PageDescriptor PageDescriptor { get; set; }

		public PdfFlowDocumentHeader Header { get; set; }

		public PdfFlowDocumentFooter Footer { get; set; }

		public List<PdfFlowContent> Content { get; set; }

		public FlowPage()
		{
			Content = new List<PdfFlowContent>();
		}
	}
}
