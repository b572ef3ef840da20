// Stand-in for the commercial Xfinium.Pdf library (not served): fonts as PDFsharp 6.2.4 XFonts. PDFsharp needs a
// font resolver on Linux: standard faces resolve to Liberation (Debian fonts-liberation), TrueType streams to
// themselves, anything else to DejaVu Sans (fonts-dejavu-core).
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Xfinium.Pdf.Graphics
{
	public enum PdfStandardFontFace
	{
		Helvetica, HelveticaBold, HelveticaItalic, HelveticaBoldItalic,
		Courier, CourierBold, CourierItalic, CourierBoldItalic,
		TimesRoman, TimesBold, TimesItalic, TimesBoldItalic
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

		public double Size { get => size; set { size = value; font = null; } }

		internal abstract string Family { get; }
		internal virtual bool IsBold => false;
		internal virtual bool IsItalic => false;
		internal virtual bool IsUnderline => false;

		protected void Reset() => font = null;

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

		internal override string Family => face.ToString().StartsWith("Courier") ? "Courier" : face.ToString().StartsWith("Times") ? "Times" : "Helvetica";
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
			if (family.Contains("courier") || family.Contains("mono"))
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
			else
				style = "-" + style;
			return new FontResolverInfo(file + style);
		}

		public byte[] GetFont(string faceName)
		{
			lock (sync)
				if (faces.TryGetValue(faceName, out var data))
					return data;
			foreach (var folder in folders)
			{
				var path = Path.Combine(folder, faceName + ".ttf");
				if (folder.Length > 0 && File.Exists(path))
					return File.ReadAllBytes(path);
			}
			throw new FileNotFoundException("Font file not found (install fonts-liberation and fonts-dejavu-core)", faceName + ".ttf");
		}
	}
}
