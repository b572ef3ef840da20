// Stand-in for the commercial Xfinium.Pdf library (not served): formatted text (paragraphs of text blocks in mixed
// fonts), laid out in lines by the flow document.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xfinium.Pdf.Graphics.Text;

namespace Xfinium.Pdf.Graphics.FormattedContent
{
	public class PdfFormattedContent
	{
		public PdfFormattedContent()
		{
		}

		public PdfFormattedContent(string text)
		{
			var paragraph = new PdfFormattedParagraph();
			paragraph.Blocks.Add(new PdfFormattedTextBlock(text));
			Paragraphs.Add(paragraph);
		}

		public List<PdfFormattedParagraph> Paragraphs { get; } = new List<PdfFormattedParagraph>();

		/// <summary>One placed piece of text: offset within the content box, font and text.</summary>
		internal class Run
		{
			public double X, Y;
			public string Text;
			public PdfFormattedTextBlock Block;
		}

		private static readonly Regex words = new Regex(@"\n|[^\S\n]*\S+[^\S\n]*|[^\S\n]+");

		/// <summary>Lays the paragraphs out in width; returns the runs and sets the total height.</summary>
		internal List<Run> Layout(double width, out double height)
		{
			var runs = new List<Run>();
			double y = 0;
			foreach (var paragraph in Paragraphs)
			{
				y += paragraph.SpacingBefore;
				var available = width - paragraph.LeftIndentation;
				var line = new List<Run>();
				double x = 0, lineHeight = 0;
				void EndLine()
				{
					if (lineHeight == 0) lineHeight = PdfFont.Default.LineHeight;
					var shift = paragraph.LeftIndentation;
					if (line.Count > 0)
					{
						var last = line[line.Count - 1];
						var used = last.X + PdfTextEngine.Width(last.Text.TrimEnd(), last.Block.FontOrDefault);
						if (paragraph.HorizontalAlign == PdfStringHorizontalAlign.Center) shift += (available - used) / 2;
						else if (paragraph.HorizontalAlign == PdfStringHorizontalAlign.Right) shift += available - used;
					}
					foreach (var run in line) { run.X += shift; run.Y = y; runs.Add(run); }
					y += lineHeight;
					line.Clear(); x = 0; lineHeight = 0;
				}
				foreach (var block in paragraph.Blocks.OfType<PdfFormattedTextBlock>())
				{
					var font = block.FontOrDefault;
					lineHeight = System.Math.Max(lineHeight, font.LineHeight);
					foreach (Match match in words.Matches((block.Text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n')))
					{
						if (match.Value == "\n") { EndLine(); lineHeight = font.LineHeight; continue; }
						var w = PdfTextEngine.Width(match.Value, font);
						if (x > 0 && x + PdfTextEngine.Width(match.Value.TrimEnd(), font) > available)
						{
							EndLine();
							lineHeight = font.LineHeight;
						}
						if (x == 0 && match.Value.Trim().Length == 0 && line.Count == 0 && runs.Count > 0) continue;
						line.Add(new Run { X = x, Text = match.Value, Block = block });
						x += w;
					}
				}
				EndLine();
				y += paragraph.SpacingAfter;
			}
			height = y;
			return runs;
		}
	}

	public class PdfFormattedParagraph
	{
		public List<PdfFormattedBlock> Blocks { get; } = new List<PdfFormattedBlock>();
		public PdfStringHorizontalAlign HorizontalAlign { get; set; }
		public double LeftIndentation { get; set; }
		public double SpacingBefore { get; set; }
		public double SpacingAfter { get; set; }
	}

	public abstract class PdfFormattedBlock
	{
	}

	public class PdfFormattedTextBlock : PdfFormattedBlock
	{
		public PdfFormattedTextBlock(string text)
		{
			Text = text;
		}

		public PdfFormattedTextBlock(string text, PdfFont font) : this(text)
		{
			Font = font;
		}

		public string Text { get; set; }
		public PdfFont Font { get; set; }

		internal PdfFont FontOrDefault => Font ?? PdfFont.Default;
	}
}
