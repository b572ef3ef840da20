// Plain stand-in for the HTML-to-PDF layer of HTML-Renderer (PdfGenerator, PdfGenerateConfig and the
// HtmlContainer layout engine), which is not served on NuGet. It lays out no CSS: it draws the text
// of the HTML line by line through the Xfinium adapters, which is what the legacy Standard report needs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Dallatix.Core.Reports.HtmlRenderer.Adapters;
using Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;
using Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap.Adapters;
using Xfinium.Pdf;

namespace Dallatix.Core.Reports.HtmlRenderer.XfiniumWrap
{
	public class PdfGenerateConfig
	{
		public RSize PageSize { get; set; } = new RSize(595, 842);
		public double MarginLeft { get; set; }
		public double MarginTop { get; set; }
		public double MarginRight { get; set; }
		public double MarginBottom { get; set; }

		public void SetMargins(int pValue)
		{
			MarginLeft = MarginTop = MarginRight = MarginBottom = pValue;
		}
	}

	public static class PdfGenerator
	{
		/// <summary>
		/// Renders the HTML onto pages of the configured size and saves them as
		/// "report-yyyyMMddHHmmss.pdf" in pFolder; returns the file's path.
		/// </summary>
		public static string GeneratePdf(string pFolder, string pHtml, PdfGenerateConfig pConfig)
		{
			HtmlContainer container = new HtmlContainer(new PdfFixedDocument(), pConfig);
			container.Render(pHtml);
			string path = Path.Combine(pFolder, string.Format("report-{0:yyyyMMddHHmmss}.pdf", DateTime.Now));
			using (FileStream stream = File.Create(path))
				container.Document.Save(stream);
			return path;
		}
	}

	/// <summary>
	/// Draws the text of an HTML page from top to bottom: each block (table row, br, div, p, hr, …)
	/// starts a line, and a br on an empty line leaves a blank one; the cells of a row sit side by side, at their width='n%' or sharing what is
	/// left; align='right' cells are right-aligned; a cell holding b/strong/th text is bold; hr
	/// draws a rule. Head, title and style content are skipped. A line that does not fit goes to a
	/// new page.
	/// </summary>
	public class HtmlContainer
	{
		private const double FontSize = 9d;
		private static readonly Regex TokenRegex = new Regex(@"<(/?)(\w+)([^>]*)>|[^<]+", RegexOptions.Compiled);
		private static readonly Regex WidthRegex = new Regex(@"width\s*=\s*['""]?([\d.]+)%", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		private static readonly Regex AlignRightRegex = new Regex(@"align\s*=\s*['""]?right", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		private static readonly HashSet<string> LineTags = new HashSet<string> { "br", "tr", "table", "div", "p", "hr", "h1", "h2", "h3", "h4", "li" };
		private readonly PdfGenerateConfig mConfig;

		private class Cell
		{
			public string Text = string.Empty;
			public bool Bold;
			public bool AlignRight;
			public double? WidthPercent;
		}

		public HtmlContainer(PdfFixedDocument pDocument, PdfGenerateConfig pConfig)
		{
			Document = pDocument;
			mConfig = pConfig;
		}

		public PdfFixedDocument Document { get; }

		public void Render(string pHtml)
		{
			PdfPage page = Document.Pages.Add();
			page.Width = mConfig.PageSize.Width;
			page.Height = mConfig.PageSize.Height;
			RAdapter adapter = XfiniumAdapter.Instance;
			RFont regular = adapter.GetFont("Helvetica", FontSize, RFontStyle.Regular);
			RFont bold = adapter.GetFont("Helvetica", FontSize, RFontStyle.Bold);
			double width = page.Width - mConfig.MarginLeft - mConfig.MarginRight;
			double y = mConfig.MarginTop;

			using (GraphicsAdapter graphics = new GraphicsAdapter(page.Graphics, this))
			{
				double lineHeight = graphics.MeasureString("Xg", regular).Height * 1.4;
				foreach (var line in SplitLines(pHtml))
				{
					bool addPage = y + lineHeight > page.Height - mConfig.MarginBottom;
					if (addPage)
						y = mConfig.MarginTop;
					if (line.Item2)
					{
						graphics.DrawString(string.Empty, regular, RColor.Black, new RPoint(mConfig.MarginLeft, y), new RSize(0, 0), false, addPage);
						RPen pen = adapter.GetPen(RColor.Black);
						pen.Width = 0.5;
						graphics.DrawLine(pen, mConfig.MarginLeft, y + lineHeight / 2, mConfig.MarginLeft + width, y + lineHeight / 2);
					}
					double fixedPercent = line.Item1.Sum(c => c.WidthPercent ?? 0d);
					int freeCells = line.Item1.Count(c => c.WidthPercent == null);
					double x = mConfig.MarginLeft;
					foreach (Cell cell in line.Item1)
					{
						double cellWidth = cell.WidthPercent.HasValue ? width * cell.WidthPercent.Value / 100d : width * Math.Max(0d, 100d - fixedPercent) / 100d / freeCells;
						RFont font = cell.Bold ? bold : regular;
						RSize size = graphics.MeasureString(cell.Text, font);
						double textX = cell.AlignRight ? x + cellWidth - size.Width - 2d : x;
						graphics.DrawString(cell.Text, font, RColor.Black, new RPoint(textX, y), size, false, addPage);
						addPage = false;
						x += cellWidth;
					}
					y += lineHeight;
				}
			}
		}

		/// <summary>
		/// Splits the HTML into lines of cells; Item2 marks a line that holds a rule (hr).
		/// </summary>
		private static IEnumerable<Tuple<List<Cell>, bool>> SplitLines(string pHtml)
		{
			List<Cell> cells = new List<Cell>();
			Cell cell = null;
			bool rule = false;
			int boldDepth = 0;
			string skipUntil = null;

			foreach (Match token in TokenRegex.Matches(pHtml ?? string.Empty))
			{
				string tag = token.Groups[2].Value.ToLowerInvariant();
				bool closing = token.Groups[1].Value == "/";
				if (skipUntil != null)
				{
					if (closing && tag == skipUntil)
						skipUntil = null;
					continue;
				}
				if (tag == "head" || tag == "title" || tag == "style" || tag == "script")
				{
					if (!closing)
						skipUntil = tag;
				}
				else if (tag == "b" || tag == "strong" || tag == "th" || (tag.Length == 2 && tag[0] == 'h' && char.IsDigit(tag[1])))
				{
					boldDepth += closing ? -1 : 1;
				}
				if (LineTags.Contains(tag))
				{
					if (cells.Any(c => c.Text.Length > 0) || rule || tag == "br")
						yield return Tuple.Create(cells, rule);
					cells = new List<Cell>();
					cell = null;
					rule = tag == "hr";
				}
				if ((tag == "td" || tag == "th") && !closing)
				{
					string attributes = token.Groups[3].Value;
					Match width = WidthRegex.Match(attributes);
					cell = new Cell { AlignRight = AlignRightRegex.IsMatch(attributes), WidthPercent = width.Success ? double.Parse(width.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : (double?)null };
					cells.Add(cell);
				}
				else if ((tag == "td" || tag == "th") && closing)
				{
					cell = null;
				}
				if (tag.Length == 0)
				{
					string text = Regex.Replace(WebUtility.HtmlDecode(token.Value), @"\s+", " ");
					if (text.Trim().Length == 0)
						continue;
					if (cell == null)
					{
						cell = new Cell();
						cells.Add(cell);
					}
					cell.Text = (cell.Text + text).TrimStart();
					cell.Bold |= boldDepth > 0;
				}
			}
			if (cells.Any(c => c.Text.Length > 0) || rule)
				yield return Tuple.Create(cells, rule);
		}
	}
}
