/*
 * Turns pages planned by a subclass into a saved PDF flow document. Render calls GeneratePages,
 * then DrawPages adds each page's content and starts a new page between pages, then the file is
 * saved; any exception comes back as its message. The page events read shared state. PageCreated
 * applies currentPage's margins, size, header and footer, while PageCompleted stamps page numbers
 * and the generation line from previousPage, falling back to currentPage. An optional cover page
 * is built as a separate fixed document and inserted first. The remaining helpers measure space,
 * load images and format cells for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
	public abstract class FlowReport
	{
		protected readonly PdfUnicodeTrueTypeFont boldFont;
		protected readonly PdfUnicodeTrueTypeFont regularFont;
		protected readonly PdfUnicodeTrueTypeFont italicFont;

		/// <summary>
		/// Set by Render before DrawPages; DrawPageNumbers takes the last entry's PageNumber for
		/// the page total.
		/// </summary>
		private IEnumerable<FlowPage> allPages;
		/// <summary>
		/// currentPage is the page whose content is being added and previousPage the one just
		/// filled; both event handlers read them.
		/// </summary>
		private FlowPage currentPage;
		private FlowPage previousPage;
		private readonly ReportOptions reportOptions;
		private readonly ReportData reportData;

		protected PdfFlowDocument Document { get; private set; }

		/// <summary>
		/// Header space in points reserved for a logo, and the gap added below the header when a
		/// logo is present; see GetAvailableHeight.
		/// </summary>
		protected readonly int logoHeight = 40;
		protected readonly int headerBottomMargin = 2;

		public FlowReport(ReportOptions reportOptions, ReportData reportData)
		{
			this.reportOptions = reportOptions;
			this.reportData = reportData;

			var assembly = Assembly.GetExecutingAssembly();

			// Each face is read from an embedded resource at reportOptions.FontSize, so that
			// setting scales every measurement made with these fonts.
			var boldFontResourceStream = assembly.GetManifestResourceStream("ReportEngine.Fonts.Arial-Unicode-Bold.ttf");
			 boldFont = new PdfUnicodeTrueTypeFont(boldFontResourceStream, reportOptions.FontSize, true);

			var regularFontResourceStream = assembly.GetManifestResourceStream("ReportEngine.Fonts.Arial-Unicode-Regular.ttf");
			 regularFont = new PdfUnicodeTrueTypeFont(regularFontResourceStream, reportOptions.FontSize, true);

			var italicFontResourceStream = assembly.GetManifestResourceStream("ReportEngine.Fonts.Arial-Unicode-Italic.ttf");
			 italicFont = new PdfUnicodeTrueTypeFont(italicFontResourceStream, reportOptions.FontSize, true);

			Document = new PdfFlowDocument();
			// Both handlers depend on currentPage and previousPage, which DrawPages keeps in step
			// with the page breaks.
			Document.PageCreated += Document_PageCreated;
			Document.PageCompleted += Document_PageCompleted;
		}

		private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
		{
			DrawPageNumbers(e.Page);
			DrawGeneratedOn(e.Page);
		}

		private void DrawPageNumbers(PdfPage pdfPage)
		{
			// previousPage is null until the first page break, so the first page falls back to
			// currentPage. PageNumber is zero-based: a descriptor of 0 prints Page 1, and a last
			// page numbered 4 gives a total of 5.
			var pageNumber = (previousPage ?? currentPage).PageDescriptor.PageNumber + 1;
			var pageCount = allPages.Last().PageDescriptor.PageNumber + 1;

			var text = string.Empty;

			// Any other setting leaves the text empty, and nothing is drawn.
			switch (reportOptions.PageNumber)
			{
				case PageNumber.Curent:
					text = $"Page {pageNumber}";
					break;
				case PageNumber.CurrentTotal:
					text = $"Page {pageNumber} of {pageCount}";
					break;
				default:
					text = string.Empty;
					break;
			}

			if (string.IsNullOrEmpty(text))
				return;

			// The badge is a black box with 8 points of padding left and right and 4 above and
			// below, flush with the right page edge, with white text inside.
			var textSize = PdfTextEngine.MeasureString(text, regularFont);
			double fragmentHeight = textSize.Height + 8;
			double fragmentWidth = textSize.Width + 16;
			double x = pdfPage.Width - fragmentWidth;
			double y;
			if (reportOptions.PageNumberPosition == PageNumberPosition.TopRight)
				y = 0;
			else
				y = pdfPage.Height - fragmentHeight;

			pdfPage.Graphics.DrawRectangle(new PdfBrush(PdfRgbColor.Black), x, y, fragmentWidth, fragmentHeight);
			pdfPage.Graphics.DrawString(text, regularFont, new PdfBrush(PdfRgbColor.White), x + 8, y + 4);
		}

		protected void DrawPilotsSignature(PdfPage pdfPage)
		{
			// Both captions are spaced by the first caption's height. Caption 1 sits two heights
			// above the bottom margin and caption 2 one height above it.
			var captionHeight = PdfTextEngine.MeasureString(reportOptions.PilotsSignatureCaption1, regularFont).Height;

			var pageDescriptor = (previousPage ?? currentPage).PageDescriptor;
			var pageMargin = reportOptions.GetPageMargin(pageDescriptor.IsOddPage);

			pdfPage.Graphics.DrawString(reportOptions.PilotsSignatureCaption1, regularFont, new PdfBrush(PdfRgbColor.Black), pageMargin.Left.DtpPoints, pdfPage.Height - pageMargin.Bottom.DtpPoints - captionHeight * 2);
			pdfPage.Graphics.DrawString(reportOptions.PilotsSignatureCaption2, regularFont, new PdfBrush(PdfRgbColor.Black), pageMargin.Left.DtpPoints, pdfPage.Height - pageMargin.Bottom.DtpPoints - captionHeight);

			if (string.IsNullOrWhiteSpace(reportOptions.SignaturePath))
				return;

			var caption1Width = PdfTextEngine.MeasureString(reportOptions.PilotsSignatureCaption1, regularFont).Width;
			var caption2Width = PdfTextEngine.MeasureString(reportOptions.PilotsSignatureCaption2, regularFont).Width;
			// The signature starts 8 points right of the wider caption, and its bottom edge rests
			// on the bottom margin. Example: captions 90 and 120 wide with a 36-point left margin
			// give x = 164.
			var signatureX = Math.Max(caption1Width, caption2Width) + pageMargin.Left.DtpPoints + 8;
			var signatureY = pdfPage.Height - pageMargin.Bottom.DtpPoints - reportOptions.SignatureSize.Height.DtpPoints;

			pdfPage.Graphics.DrawImage(GetSignatureImage(reportOptions.SignaturePath), signatureX, signatureY, reportOptions.SignatureSize.Width.DtpPoints, reportOptions.SignatureSize.Height.DtpPoints);
		}

		private void DrawGeneratedOn(PdfPage pdfPage)
		{
			if (reportOptions.GenerateOn)
			{
				var pageDescriptor = (previousPage ?? currentPage).PageDescriptor;
				var pageMargin = reportOptions.GetPageMargin(pageDescriptor.IsOddPage);
				// Drawn 14 points above the page's bottom edge, at the left margin for this page's
				// parity. The date uses the invariant culture: month name, two-digit day,
				// four-digit year.
				pdfPage.Graphics.DrawString("Generated by Dallatix Pilot Logbook on " + DateTime.Today.ToString("MMMM dd, yyyy", CultureInfo.InvariantCulture), regularFont, new PdfBrush(PdfRgbColor.Black), pageMargin.Left.DtpPoints, pdfPage.Height - 14);
			}
		}

		/// <summary>
		/// Callers must check the returned string rather than catch: empty means success, otherwise
		/// it holds the exception message. GeneratePages must run first because DrawPageNumbers
		/// needs allPages for the total.
		/// </summary>
		public virtual string Render(string documentPath)
		{
			try
			{
				allPages = GeneratePages();
				DrawPages(allPages);

				Document.Save(documentPath);

				return string.Empty;
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		/// <summary>
		/// Runs Render on a thread-pool thread; the result string means the same.
		/// </summary>
		public async Task<string> RenderAsync(string documentPath)
		{
			var result = await Task.Run(() =>
			{
				return Render(documentPath);
			});

			return result;
		}

		private void Document_PageCreated(object sender, PdfFlowPageCreatedEventArgs e)
		{
			// currentPage is already the upcoming page here because DrawPages advances it before
			// StartNewPage, so odd and even pages get their own margins.
			var pageMargin = reportOptions.GetPageMargin(currentPage.PageDescriptor.IsOddPage);

			e.PageDefaults.Margins.Left = pageMargin.Left.DtpPoints;
			e.PageDefaults.Margins.Right = pageMargin.Right.DtpPoints;
			e.PageDefaults.Margins.Top = pageMargin.Top.DtpPoints;
			e.PageDefaults.Margins.Bottom = pageMargin.Bottom.DtpPoints;

			var pageSize = reportOptions.PageSize;
			e.PageDefaults.Height = pageSize.Height.DtpPoints;
			e.PageDefaults.Width = pageSize.Width.DtpPoints;

			// The header and footer are reassigned for each page, so each planned page can carry
			// its own.
			Document.HeadersFooters.MainHeader = currentPage.Header;
			Document.HeadersFooters.MainFooter = currentPage.Footer;
		}

		protected virtual double GetAvailableHeight()
		{
			// Uses PageMargin rather than the odd/even margin from GetPageMargin, then subtracts
			// the header height, in points.
			UnitsNet.Length pageHeight = reportOptions.PageSize.Height - reportOptions.PageMargin.Top - reportOptions.PageMargin.Bottom;
			double availableHeight = pageHeight.DtpPoints;

			double headerHeight = 0.0;

			// The header is one line of contact name, the whole multiline contact block, or
			// nothing.
			switch (reportOptions.Contact)
			{
				case Contact.Name:
					headerHeight = PdfTextEngine.MeasureString(reportData.ContactName, regularFont).Height;
					break;
				case Contact.FromSetup:
					headerHeight = reportData.ContactInfo.MeasureMultiline(regularFont).Height;
					break;
				default:
					headerHeight = 0.0;
					break;
			}

			if (IsLogoAvailable())
			{
				// With a logo the header is at least logoHeight tall, plus the gap: a 12-point
				// contact line becomes max(12, 40) + 2 = 42. Without a logo no gap is added.
				headerHeight = Math.Max(headerHeight, logoHeight) + headerBottomMargin;
			}

			availableHeight -= headerHeight;

			return availableHeight;
		}

		protected double GetSignaturePanelHeight()
		{
			var captionHeight = PdfTextEngine.MeasureString(reportOptions.PilotsSignatureCaption1, regularFont).Height;

			// Two caption lines plus 6 points; a signature image can only make the panel taller.
			// Example: 10-point captions give 26, and a 30-point signature raises that to 30.
			var height = captionHeight * 2 + 6;

			if (string.IsNullOrWhiteSpace(reportOptions.SignaturePath))
				return height;

			return Math.Max(height, reportOptions.SignatureSize.Height.DtpPoints);
		}

		protected virtual double GetAvailableWidth()
		{
			// Like the height, uses PageMargin rather than the odd/even margin.
			UnitsNet.Length pageWidth = reportOptions.PageSize.Width - reportOptions.PageMargin.Left - reportOptions.PageMargin.Right;
			double availableWidth = pageWidth.DtpPoints;

			return availableWidth;
		}

		protected bool IsLogoAvailable()
		{
			return !string.IsNullOrWhiteSpace(reportOptions.LogoPath);
		}

		protected PdfImage GetLogoImage()
		{
			// Returns null when no logo path is set, so callers must handle a missing image.
			if (!IsLogoAvailable())
				return null;

			var pdfImage = GetPdfImage(reportOptions.LogoPath);

			return pdfImage;
		}

		protected PdfImage GetPdfImage(string imageName)
		{
			using (FileStream imageStream = new FileStream(imageName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// The decoder is chosen by extension alone, ignoring case. Only .png, .jpg, .jpeg
				// and .tiff are read; any other extension, such as .tif, yields null, but only
				// after the file is opened, so a missing file still throws.
				string ext = Path.GetExtension(imageName).Trim(new[] { '.' });

				switch (ext.ToUpperInvariant())
				{
					case "PNG":
						return new PdfPngImage(imageStream);
					case "JPG":
					case "JPEG":
						return new PdfJpegImage(imageStream);
					case "TIFF":
						return new PdfTiffImage(imageStream);
					default:
						return null;
				}
			}
		}

		protected PdfImage GetSignatureImage(string imageName)
		{
			// Whatever its source format, the signature is cropped of near-white borders and
			// re-encoded as JPEG in memory. Position is reset so the PDF image reads from the
			// start.
			var image = SixLabors.ImageSharp.Image.Load<Rgba32>(imageName);
			image = image.CropWhiteSpace();
			using (var stream = new MemoryStream())
			{
				image.SaveAsJpeg(stream);
				stream.Position = 0;

				return new PdfJpegImage(stream);
			}
		}

		/// <summary>
		/// Derived reports override this to plan their pages; the base returns none.
		/// </summary>
		internal virtual IEnumerable<FlowPage> GeneratePages()
		{
			var pages = new List<FlowPage>();
	
			return pages;
		}

		private void DrawPages(IEnumerable<FlowPage> pages)
		{
			// Pages are added in order. Between pages the next page becomes current before
			// StartNewPage, so PageCreated sees the new page and PageCompleted sees the one just
			// filled.
			for (int pageIndex = 0; pageIndex < pages.Count(); pageIndex++)
			{
				currentPage = pages.ElementAt(pageIndex);

				foreach (var content in currentPage.Content)
				{
					Document.AddContent(content);
				}

				// On the last page previousPage is also set, so the final page's stamps use its
				// own descriptor.
				if (pageIndex >= pages.Count() - 1)
				{
					previousPage = currentPage;
					break;
				}
				else
				{
					previousPage = currentPage;
					currentPage = pages.ElementAt(pageIndex + 1);
					Document.StartNewPage();
				}
			}

			// Runs after all content is laid out so the cover can be inserted ahead of the report
			// pages.
			AppendCoverPageIfNeeded();
		}

		private void AppendCoverPageIfNeeded()
		{
			// Any other option adds a page of the report's size. Only IncludeCoverPage draws on
			// it, so other values add a blank page.
			if (reportOptions.CoverPage == CoverPage.NoCoverPage)
				return;

			var pdfDocument = new PdfFixedDocument();
			var pdfPage = new PdfPage();

			pdfPage.Height = reportOptions.PageSize.Height.DtpPoints;
			pdfPage.Width = reportOptions.PageSize.Width.DtpPoints;

			if (reportOptions.CoverPage == CoverPage.IncludeCoverPage)
			{
				var font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 50);

				var captionSize = PdfTextEngine.MeasureString(reportData.ContactName, font);

				// The contact name, in 50-point Helvetica, is centred on both axes.
				var x = (pdfPage.Width - captionSize.Width) / 2;
				var y = (pdfPage.Height - captionSize.Height) / 2;

				pdfPage.Graphics.DrawString(reportData.ContactName, font, new PdfBrush(PdfRgbColor.Black), x, y);
				pdfPage.Graphics.DrawString("Report Generated on " + DateTime.Today.ToString("MMMM dd, yyyy", CultureInfo.InvariantCulture), 
					regularFont, new PdfBrush(PdfRgbColor.Black), 20, pdfPage.Height - 30);

				using (FileStream imageStream = new FileStream(reportOptions.CoverPageLogoPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					var image = new PdfPngImage(imageStream);

					var imageOwidth = 60;
					var imageOheight = 180;
					var imageOleft = 20;
					// The PNG logo is drawn 180 points wide and 60 tall, 20 points from the left,
					// with its top 110 points above the bottom edge.
					var imageOtop = pdfPage.Height - imageOwidth - 20 - 30;

					pdfPage.Graphics.DrawImage(image, imageOleft, imageOtop, imageOheight, imageOwidth);
				}
			}

			pdfDocument.Pages.Add(pdfPage);

			using (var ms = new MemoryStream())
			{
				pdfDocument.Save(ms);

				// The one-page document is saved to memory and inserted at index 0, so the cover
				// comes first.
				Document.GetFixedDocument().InsertFile(0, 0, ms);
			}
		}

		/// <summary>
		/// A zero cell becomes empty text or a dash; any other setting keeps the caller's own zero
		/// text.
		/// </summary>
		protected string GetZeroValue(string zeroValue)
		{
			switch (reportOptions.ZeroValues)
			{
				case ZeroValues.DontDisplay:
					return string.Empty;
				case ZeroValues.Dash:
					return "-";
				default:
					return zeroValue;
			}
		}

		/// <summary>
		/// Nests a two-column table, with the signature image in a fixed-width first column and
		/// wrapping remarks beside it. It returns this in a composite cell so it can sit inside
		/// another table's cell.
		/// </summary>
		protected PdfFlowTableCompositeCell GetSignatureRemarksCell(Size signatureSize, Margin cellMargin, string signatureImageName, string remarks)
		{
			//table for signature and remarks
			var signatureTable = new PdfFlowTableContent(2);
			signatureTable.Columns[0].WidthIsRelativeToTable = false;
			signatureTable.Columns[0].Width = signatureSize.Width.DtpPoints;

			var signatureImage = GetSignatureImage(signatureImageName);
			var signatureRow = signatureTable.Rows.AddRowWithCells(signatureImage, remarks);

			var signatureCell = (PdfFlowTableImageCell)signatureRow.Cells[0];
			signatureCell.ImageHeight = signatureSize.Height.DtpPoints;
			signatureCell.InnerMargins = cellMargin.ToFlowContentMargins();

			var remarksCell = (PdfFlowTableStringCell)signatureRow.Cells[1];
			remarksCell.Multiline = true;
			remarksCell.Font = regularFont;

			var cell = new PdfFlowTableCompositeCell();
			cell.Content.Add(signatureTable);

			return cell;
		}

		/// <summary>
		/// Gives each column an absolute width in order; the table needs at least as many columns
		/// as there are RenderColumns.
		/// </summary>
		internal void SetColumnsWidth(PdfFlowTableContent table, IEnumerable<RenderColumn> columns)
		{
			for (int column = 0; column < columns.Count(); column++)
			{
				table.Columns[column].WidthIsRelativeToTable = false;
				table.Columns[column].Width = columns.ElementAt(column).Width;
			}
		}

		/// <summary>
		/// A null running total counts as zero; otherwise the object must be a boxed int, since
		/// unboxing to int? fails for other types. Example: null and 5 give 5.
		/// </summary>
		protected int CalculateTotal(object currentTotal, int fieldValue)
		{
			return ((int?)currentTotal ?? 0) + fieldValue;
		}

		/// <summary>
		/// Same rule for doubles: the running total must be null or a boxed double.
		/// </summary>
		protected double CalculateTotal(object currentTotal, double fieldValue)
		{
			return ((double?)currentTotal ?? 0) + fieldValue;
		}
	}
}
