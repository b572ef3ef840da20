// Stand-in for the commercial Xfinium.Pdf library (not served): only the members this repository calls.
// Pages keep a list of drawing operations that are played onto PDFsharp 6.2.4 pages when the document is saved.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using Xfinium.Pdf.Graphics;

namespace Xfinium.Pdf
{
	public abstract class PdfDocument
	{
		public abstract void Save(Stream stream);

		/// <summary>Creates or overwrites the file.</summary>
		public void Save(string path)
		{
			using (var stream = File.Create(path))
				Save(stream);
		}
	}

	public class PdfFixedDocument : PdfDocument
	{
		public PdfPageCollection Pages { get; } = new PdfPageCollection();

		/// <summary>Inserts the pages of the PDF file in stream (from page firstPage on) at position index.</summary>
		public void InsertFile(int index, int firstPage, Stream stream)
		{
			var bytes = new MemoryStream();
			stream.Position = 0;
			stream.CopyTo(bytes);
			bytes.Position = 0;
			var source = PdfReader.Open(bytes, PdfDocumentOpenMode.Import);
			for (int i = firstPage; i < source.PageCount; i++)
			{
				var imported = source.Pages[i];
				var page = new PdfPage { Imported = imported, Width = imported.Width.Point, Height = imported.Height.Point };
				Pages.Insert(index++, page);
			}
		}

		public override void Save(Stream stream)
		{
			var document = new PdfSharp.Pdf.PdfDocument();
			foreach (var page in Pages)
			{
				PdfSharp.Pdf.PdfPage target;
				if (page.Imported != null)
					target = document.AddPage(page.Imported);
				else
				{
					target = document.AddPage();
					target.Width = XUnit.FromPoint(page.Width);
					target.Height = XUnit.FromPoint(page.Height);
				}
				if (page.HasGraphics)
					using (var g = XGraphics.FromPdfPage(target))
						page.Graphics.Play(g);
			}
			document.Save(stream, false);
		}
	}

	public class PdfPage
	{
		private PdfPageGraphics graphics;

		internal PdfSharp.Pdf.PdfPage Imported { get; set; }

		internal bool HasGraphics => graphics != null;

		/// <summary>Letter size unless set.</summary>
		public double Width { get; set; } = 612;

		public double Height { get; set; } = 792;

		public PdfPageGraphics Graphics => graphics ?? (graphics = new PdfPageGraphics());
	}

	public class PdfPageCollection : List<PdfPage>
	{
		public PdfPage Add()
		{
			var page = new PdfPage();
			Add(page);
			return page;
		}
	}
}
