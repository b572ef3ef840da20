// Stand-in for the commercial Xfinium.Pdf library (not served): text measuring and line breaking over PDFsharp 6.2.4.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;

namespace Xfinium.Pdf.Graphics.Text
{
	public static class PdfTextEngine
	{
		private static readonly object sync = new object();
		private static XGraphics measure;
		private static readonly Regex words = new Regex(@"\S+\s*|\s+");

		internal static double Width(string text, PdfFont font)
		{
			if (string.IsNullOrEmpty(text)) return 0;
			lock (sync)
			{
				if (measure == null)
					measure = XGraphics.CreateMeasureContext(new XSize(100000, 100000), XGraphicsUnit.Point, XPageDirection.Downwards);
				return font.Runs(text).Sum(run => measure.MeasureString(run.Key, run.Value.XFont).Width);
			}
		}

		/// <summary>Width of the widest line and the height of all lines of the text.</summary>
		public static PdfSize MeasureString(string text, PdfFont font)
		{
			var lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
			double width = 0;
			foreach (var line in lines)
				width = Math.Max(width, Width(line, font));
			return new PdfSize(width, lines.Length * font.LineHeight);
		}

		/// <summary>Height of the text wrapped at spaces into the given width.</summary>
		public static double GetStringHeight(string text, PdfFont font, double width)
		{
			return BreakLines(text, font, width, false).Count * font.LineHeight;
		}

		/// <summary>Splits text at line breaks, then wraps words into width; a word wider than width stays whole
		/// unless breakLongWords.</summary>
		internal static List<string> BreakLines(string text, PdfFont font, double width, bool breakLongWords)
		{
			var result = new List<string>();
			foreach (var paragraph in (text ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
			{
				var line = string.Empty;
				foreach (Match match in words.Matches(paragraph))
				{
					var word = match.Value;
					if (line.Length > 0 && Width(line + word.TrimEnd(), font) > width)
					{
						result.Add(line.TrimEnd());
						line = string.Empty;
						if (word.Trim().Length == 0) continue;
					}
					while (breakLongWords && line.Length == 0 && word.Length > 1 && Width(word.TrimEnd(), font) > width)
					{
						int n = word.Length - 1;
						while (n > 1 && Width(word.Substring(0, n), font) > width) n--;
						result.Add(word.Substring(0, n));
						word = word.Substring(n);
					}
					line += word;
				}
				result.Add(line.TrimEnd());
			}
			return result;
		}
	}
}
