// Stand-in for the commercial Xfinium.Pdf library (not served): fonts as PDFsharp 6.2.4 XFonts. PDFsharp needs a
// font resolver on Linux: standard faces resolve to Liberation (Debian fonts-liberation), TrueType streams to
// themselves, anything else to DejaVu Sans (fonts-dejavu-core). Characters a font lacks are drawn in DejaVu Sans or,
// for CJK, Droid Sans Fallback (fonts-droid-fallback) when those have them.
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Xfinium.Pdf.Graphics
{
	public enum PdfStandardFontFace
	{
		Helvetica, HelveticaBold, HelveticaItalic, CourierBold
	}

	public abstract class PdfFont
	{
		private XFont font;
		private double size;

		static PdfFont()
		{
			FontResolver.Install();
		}

		protected PdfFont(double size)
		{
			this.size = size;
		}

		internal static PdfFont Default => new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);

		public double Size { get => size; set { size = value; font = null; fallbacks = null; } }

		internal abstract string Family { get; }
		internal virtual bool IsBold => false;
		internal virtual bool IsItalic => false;
		internal virtual bool IsUnderline => false;

		protected void Reset() { font = null; fallbacks = null; }

		internal XFont XFont
		{
			get
			{
				if (font == null)
				{
					var style = (IsBold ? XFontStyleEx.Bold : 0) | (IsItalic ? XFontStyleEx.Italic : 0) | (IsUnderline ? XFontStyleEx.Underline : 0);
					font = new XFont(Family, size, style, new XPdfFontOptions(PdfFontEncoding.Unicode));
				}
				return font;
			}
		}

		internal double LineHeight => XFont.GetHeight();

		private static readonly string[] fallbackFamilies = { "DejaVu Sans", "Droid Sans Fallback" };
		/// <summary>CJK radical supplement forms (no NFKC mapping) and the ideographs they look like.</summary>
		private static readonly Dictionary<char, char> radicals = new Dictionary<char, char> { { '\u2ED3', '\u957F' }, { '\u2EDA', '\u9875' }, { '\u2EDC', '\u98DE' } };
		private PdfFont[] fallbacks;

		/// <summary>The text cut into runs, each in the first of this font and its fallbacks that has its characters.</summary>
		internal List<KeyValuePair<string, PdfFont>> Runs(string text)
		{
			var runs = new List<KeyValuePair<string, PdfFont>>();
			if (string.IsNullOrEmpty(text))
				return runs;
			if (fallbacks == null)
				fallbacks = fallbackFamilies.Select(f => (PdfFont)new PdfFallbackFont(f, this)).ToArray();
			var start = 0;
			PdfFont current = null;
			var chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				var c = chars[i];
				var font = char.IsWhiteSpace(c) && current != null ? current
					: FontResolver.Covers(this, c) ? this : fallbacks.FirstOrDefault(f => FontResolver.Covers(f, c));
				// A compatibility character no font has (e.g. a Kangxi radical) is drawn as the character it stands for.
				var plain = font == null ? (radicals.TryGetValue(c, out var ideograph) ? ideograph.ToString() : c.ToString().Normalize(System.Text.NormalizationForm.FormKC)) : null;
				if (plain?.Length == 1)
				{
					font = FontResolver.Covers(this, plain[0]) ? this : fallbacks.FirstOrDefault(f => FontResolver.Covers(f, plain[0]));
					if (font != null)
						chars[i] = plain[0];
				}
				font = font ?? this;
				if (current != null && font != current)
				{
					runs.Add(new KeyValuePair<string, PdfFont>(new string(chars, start, i - start), current));
					start = i;
				}
				current = font;
			}
			runs.Add(new KeyValuePair<string, PdfFont>(new string(chars, start, chars.Length - start), current));
			return runs;
		}
	}

	/// <summary>A fallback family in the size and style of the font it stands in for.</summary>
	internal class PdfFallbackFont : PdfFont
	{
		private readonly string family;
		private readonly PdfFont font;

		public PdfFallbackFont(string family, PdfFont font) : base(font.Size)
		{
			this.family = family;
			this.font = font;
		}

		internal override string Family => family;
		internal override bool IsBold => font.IsBold;
		internal override bool IsItalic => font.IsItalic;
		internal override bool IsUnderline => font.IsUnderline;
	}

	public class PdfStandardFont : PdfFont
	{
		private readonly PdfStandardFontFace face;
		private bool bold, italic, underline;

		public PdfStandardFont(PdfStandardFontFace face, double size) : base(size)
		{
			this.face = face;
			var name = face.ToString();
			bold = name.Contains("Bold");
			italic = name.Contains("Italic");
		}

		public bool Bold { get => bold; set { bold = value; Reset(); } }
		public bool Italic { get => italic; set { italic = value; Reset(); } }
		public bool Underline { get => underline; set { underline = value; Reset(); } }

		internal override string Family => face == PdfStandardFontFace.CourierBold ? "Courier" : "Helvetica";
		internal override bool IsBold => bold;
		internal override bool IsItalic => italic;
		internal override bool IsUnderline => underline;
	}

	/// <summary>A TrueType font read from a stream; the face is used as it is (bold or italic files stay so).</summary>
	public class PdfUnicodeTrueTypeFont : PdfFont
	{
		private readonly string family;

		public PdfUnicodeTrueTypeFont(Stream stream, double size, bool embed) : base(size)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				family = FontResolver.Register(memory.ToArray());
			}
		}

		internal override string Family => family;
	}

	internal class FontResolver : IFontResolver
	{
		private static readonly object sync = new object();
		private static readonly Dictionary<string, byte[]> faces = new Dictionary<string, byte[]>();
		private static readonly string[] folders =
		{
			Environment.GetEnvironmentVariable("XFINIUM_FONTS_DIR") ?? string.Empty,
			"/usr/share/fonts/truetype/liberation", "/usr/share/fonts/truetype/liberation2", "/usr/share/fonts/truetype/dejavu",
			"/usr/share/fonts/truetype/droid",
		};

		internal static void Install()
		{
			lock (sync)
				if (GlobalFontSettings.FontResolver == null)
					GlobalFontSettings.FontResolver = new FontResolver();
		}

		/// <summary>Keeps the font file under a family name made from its content, so the same file is read once.</summary>
		internal static string Register(byte[] data)
		{
			var name = "TT" + data.Length + "_" + BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(data)).Replace("-", "");
			lock (sync)
				faces[name] = data;
			return name;
		}

		public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
		{
			lock (sync)
				if (faces.ContainsKey(familyName))
					return new FontResolverInfo(familyName);

			var family = familyName.ToLowerInvariant();
			string file;
			if (family.Contains("droid"))
				file = "DroidSansFallbackFull";
			else if (family.Contains("dejavu"))
				file = "DejaVuSans";
			else if (family.Contains("courier") || family.Contains("mono"))
				file = "LiberationMono";
			else if (family.Contains("times") || family.Contains("serif") && !family.Contains("sans"))
				file = "LiberationSerif";
			else if (family.Contains("helvetica") || family.Contains("arial") || family.Contains("liberation") || family.Contains("sans"))
				file = "LiberationSans";
			else
				file = "DejaVuSans";

			var style = bold && italic ? "BoldItalic" : bold ? "Bold" : italic ? "Italic" : "Regular";
			if (file == "DejaVuSans")
				style = bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : "";
			else if (file.StartsWith("Droid"))
				style = "";
			else
				style = "-" + style;
			// A style without its own file (fonts-dejavu-core has no oblique) is simulated from the regular face.
			if (Find(file + style) == null)
				return new FontResolverInfo(file + (file == "DejaVuSans" || file.StartsWith("Droid") ? "" : "-Regular"), bold, italic);
			return new FontResolverInfo(file + style);
		}

		private static string Find(string faceName)
		{
			foreach (var folder in folders)
			{
				var path = Path.Combine(folder, faceName + ".ttf");
				if (folder.Length > 0 && File.Exists(path))
					return path;
			}
			return null;
		}

		private static readonly Dictionary<string, BitArray> coverage = new Dictionary<string, BitArray>();

		/// <summary>True when the font's file maps the character to a glyph (read from its cmap table).</summary>
		internal static bool Covers(PdfFont font, char c)
		{
			var key = font.Family + (font.IsBold ? "|b" : "|") + (font.IsItalic ? "i" : "");
			BitArray map;
			lock (sync)
				if (!coverage.TryGetValue(key, out map))
				{
					var face = GlobalFontSettings.FontResolver.ResolveTypeface(font.Family, font.IsBold, font.IsItalic).FaceName;
					faces.TryGetValue(face, out var data);
					var path = data == null ? Find(face) : null;
					coverage[key] = map = ReadCmap(data ?? (path != null ? File.ReadAllBytes(path) : null));
				}
			return map[c];
		}

		/// <summary>The characters (U+0000 to U+FFFF) a TrueType font has glyphs for, from a format 4 or 12 cmap subtable.</summary>
		private static BitArray ReadCmap(byte[] font)
		{
			var map = new BitArray(0x10000);
			if (font == null)
				return map;
			int U16(int o) => font[o] << 8 | font[o + 1];
			long U32(int o) => (long)U16(o) << 16 | (uint)U16(o + 2);
			int cmap = -1;
			for (int i = 0, n = U16(4); i < n; i++)
				if (font[12 + 16 * i] == 'c' && font[13 + 16 * i] == 'm' && font[14 + 16 * i] == 'a' && font[15 + 16 * i] == 'p')
					cmap = (int)U32(12 + 16 * i + 8);
			if (cmap < 0)
				return map;
			int table = -1;
			for (int i = 0, n = U16(cmap + 2); i < n; i++)
			{
				int platform = U16(cmap + 4 + 8 * i), encoding = U16(cmap + 6 + 8 * i), offset = cmap + (int)U32(cmap + 8 + 8 * i);
				if (platform == 3 && encoding == 10 && U16(offset) == 12 || table < 0 && (platform == 3 && encoding == 1 || platform == 0) && U16(offset) == 4)
					table = offset;
			}
			if (table < 0)
				return map;
			if (U16(table) == 12)
			{
				for (long g = 0, n = U32(table + 12); g < n; g++)
				{
					int o = table + 16 + (int)g * 12;
					long first = U32(o), last = Math.Min(U32(o + 4), 0xFFFF);
					for (long c = first; c <= last; c++)
						map[(int)c] = U32(o + 8) + (c - first) != 0;
				}
				return map;
			}
			int segments = U16(table + 6) / 2, ends = table + 14, starts = ends + 2 * segments + 2, deltas = starts + 2 * segments, ranges = deltas + 2 * segments;
			for (int i = 0; i < segments; i++)
			{
				int end = U16(ends + 2 * i), start = U16(starts + 2 * i), delta = U16(deltas + 2 * i), range = U16(ranges + 2 * i);
				for (int c = start; c <= end && c < 0xFFFF; c++)
				{
					int glyph = range == 0 ? (c + delta) & 0xFFFF : U16(ranges + 2 * i + range + 2 * (c - start));
					map[c] = glyph != 0;
				}
			}
			return map;
		}

		public byte[] GetFont(string faceName)
		{
			lock (sync)
				if (faces.TryGetValue(faceName, out var data))
					return data;
			var path = Find(faceName);
			if (path != null)
				return File.ReadAllBytes(path);
			throw new FileNotFoundException("Font file not found (install fonts-liberation and fonts-dejavu-core)", faceName + ".ttf");
		}
	}
}
