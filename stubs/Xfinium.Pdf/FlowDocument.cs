// Stand-in for the commercial Xfinium.Pdf library (not served): the flow document. Content (formatted text and
// tables) is laid out top to bottom inside the page margins; a table that does not fit continues on a new page
// with its header rows repeated. The table layout is written here (PDFsharp 6.2.4 has none); it is the same code
// for GetContentHeight and for drawing, so measured heights are the drawn ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace Xfinium.Pdf.FlowDocument
{
	public class PdfFlowContentMargins
	{
		public PdfFlowContentMargins(double all) : this(all, all, all, all)
		{
		}

		public PdfFlowContentMargins(double left, double right, double top, double bottom)
		{
			Left = left; Right = right; Top = top; Bottom = bottom;
		}

		public double Left { get; set; }
		public double Right { get; set; }
		public double Top { get; set; }
		public double Bottom { get; set; }

		internal static readonly PdfFlowContentMargins Zero = new PdfFlowContentMargins(0);
	}

	public class PdfFlowContentBorders
	{
		public PdfFlowContentBorders(PdfPen pen)
		{
			Left = Top = Right = Bottom = pen;
		}

		public PdfPen Left { get; set; }
		public PdfPen Top { get; set; }
		public PdfPen Right { get; set; }
		public PdfPen Bottom { get; set; }
	}

	public abstract class PdfFlowContent
	{
		public PdfFlowContentMargins OuterMargins { get; set; }

		internal PdfFlowContentMargins Outer => OuterMargins ?? PdfFlowContentMargins.Zero;

		/// <summary>Height taken in the given width, outer margins included.</summary>
		internal abstract double Measure(double width);

		/// <summary>Draws the content with its outer margin box at (x, y).</summary>
		internal abstract void Draw(PdfGraphics graphics, double x, double y, double width);

		/// <summary>Places the content at the document's position, starting a new page when it does not fit.</summary>
		internal virtual void Place(PdfFlowDocument document)
		{
			var height = Measure(document.ContentWidth);
			if (!document.Fits(height) && !document.AtTop)
				document.NewPage();
			Draw(document.Graphics, document.ContentLeft, document.Y, document.ContentWidth);
			document.Y += height;
		}
	}

	public class PdfFlowTextContent : PdfFlowContent
	{
		public PdfFlowTextContent(PdfFormattedContent content)
		{
			Content = content;
		}

		public PdfFormattedContent Content { get; set; }
		public PdfFlowContentMargins InnerMargins { get; set; }

		private PdfFlowContentMargins Inner => InnerMargins ?? PdfFlowContentMargins.Zero;

		internal override double Measure(double width)
		{
			Content.Layout(width - Outer.Left - Outer.Right - Inner.Left - Inner.Right, out var height);
			return Outer.Top + Inner.Top + height + Inner.Bottom + Outer.Bottom;
		}

		internal override void Draw(PdfGraphics graphics, double x, double y, double width)
		{
			var runs = Content.Layout(width - Outer.Left - Outer.Right - Inner.Left - Inner.Right, out _);
			foreach (var run in runs)
				graphics.DrawString(run.Text.TrimEnd(), run.Block.FontOrDefault, new PdfBrush(),
					x + Outer.Left + Inner.Left + run.X, y + Outer.Top + Inner.Top + run.Y);
		}
	}

	public class PdfFlowDocumentHeader
	{
		public List<PdfFlowContent> Content { get; } = new List<PdfFlowContent>();
		/// <summary>Distance from the top of the page to the header; page content starts below the header.</summary>
		public double TopMargin { get; set; }
	}

	/// <summary>The repository only hands footers on (none is ever made), so a footer has nothing to draw.</summary>
	public class PdfFlowDocumentFooter
	{
	}

	public class PdfFlowDocumentHeadersFooters
	{
		public PdfFlowDocumentHeader MainHeader { get; set; }
		public PdfFlowDocumentFooter MainFooter { get; set; }
	}

	public class PdfFlowPageDefaults
	{
		public PdfFlowContentMargins Margins { get; } = new PdfFlowContentMargins(36);
		public double Width { get; set; } = 612;
		public double Height { get; set; } = 792;
	}

	public class PdfFlowPageEventArgs : EventArgs
	{
		public PdfFlowPageEventArgs(PdfPage page)
		{
			Page = page;
		}

		public PdfPage Page { get; }
	}

	public class PdfFlowPageCreatedEventArgs : PdfFlowPageEventArgs
	{
		public PdfFlowPageCreatedEventArgs(PdfPage page, PdfFlowPageDefaults pageDefaults) : base(page)
		{
			PageDefaults = pageDefaults;
		}

		public PdfFlowPageDefaults PageDefaults { get; }
	}

	public class PdfFlowDocument : PdfDocument
	{
		private const double Tolerance = 0.01;
		private readonly PdfFixedDocument fixedDocument = new PdfFixedDocument();
		private PdfPage page;
		private bool completed;
		private double top;

		public event EventHandler<PdfFlowPageCreatedEventArgs> PageCreated;
		public event EventHandler<PdfFlowPageEventArgs> PageCompleted;

		public PdfFlowDocumentHeadersFooters HeadersFooters { get; } = new PdfFlowDocumentHeadersFooters();

		internal PdfGraphics Graphics => page.Graphics;
		internal double ContentLeft { get; private set; }
		internal double ContentWidth { get; private set; }
		internal double Y { get; set; }
		internal double Bottom { get; private set; }
		internal bool AtTop => Y <= top + Tolerance;
		internal bool Fits(double height) => Y + height <= Bottom + Tolerance;

		public void AddContent(PdfFlowContent content)
		{
			if (page == null)
				NewPage();
			content.Place(this);
		}

		public void StartNewPage()
		{
			if (page == null)
				NewPage();
			NewPage();
		}

		internal void NewPage()
		{
			Complete();
			var defaults = new PdfFlowPageDefaults();
			page = new PdfPage();
			completed = false;
			fixedDocument.Pages.Add(page);
			PageCreated?.Invoke(this, new PdfFlowPageCreatedEventArgs(page, defaults));
			page.Width = defaults.Width;
			page.Height = defaults.Height;
			var margins = defaults.Margins;
			ContentLeft = margins.Left;
			ContentWidth = page.Width - margins.Left - margins.Right;
			Y = top = margins.Top;
			Bottom = page.Height - margins.Bottom;

			var header = HeadersFooters.MainHeader;
			if (header != null)
			{
				var y = header.TopMargin;
				foreach (var content in header.Content)
				{
					content.Draw(page.Graphics, ContentLeft, y, ContentWidth);
					y += content.Measure(ContentWidth);
				}
				Y = top = Math.Max(top, y);
			}
		}

		private void Complete()
		{
			if (page == null || completed)
				return;
			completed = true;
			PageCompleted?.Invoke(this, new PdfFlowPageEventArgs(page));
		}

		/// <summary>Finishes the current page and gives the pages laid out so far.</summary>
		public PdfFixedDocument GetFixedDocument()
		{
			Complete();
			return fixedDocument;
		}

		public override void Save(Stream stream)
		{
			GetFixedDocument().Save(stream);
		}
	}
}
