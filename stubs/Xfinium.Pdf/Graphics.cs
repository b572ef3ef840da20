// Stand-in for the commercial Xfinium.Pdf library (not served): graphics, colours, pens, brushes, images and
// paths, recorded per page and drawn with PDFsharp 6.2.4 when the document is saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using Xfinium.Pdf.Graphics.Text;

namespace Xfinium.Pdf.Graphics
{
	public class PdfGraphics
	{
		private readonly List<Action<XGraphics>> operations = new List<Action<XGraphics>>();

		internal void Play(XGraphics g)
		{
			foreach (var operation in operations)
				operation(g);
		}

		/// <summary>Draws text with its top left corner at (x, y); line breaks start new lines.</summary>
		public void DrawString(string text, PdfFont font, PdfBrush brush, double x, double y)
		{
			var lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
			var lineHeight = font.LineHeight;
			for (int i = 0; i < lines.Length; i++)
				DrawLine(lines[i], font, brush, x, y + i * lineHeight);
		}

		/// <summary>Draws text anchored at the layout point: horizontally by HorizontalAlign (within Width when
		/// Width is set, wrapping the text), vertically by VerticalAlign.</summary>
		public void DrawString(string text, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout)
		{
			var font = appearance.Font ?? PdfFont.Default;
			var brush = appearance.Brush ?? new PdfBrush();
			var lines = layout.Width > 0 ? PdfTextEngine.BreakLines(text, font, layout.Width, false) : PdfTextEngine.BreakLines(text, font, double.MaxValue, false);
			var lineHeight = font.LineHeight;
			var height = lines.Count * lineHeight;
			var top = layout.Y;
			if (layout.VerticalAlign == PdfStringVerticalAlign.Middle) top -= height / 2;
			foreach (var line in lines)
			{
				var width = PdfTextEngine.MeasureString(line, font).Width;
				double x = layout.X;
				if (layout.Width > 0)
				{
					if (layout.HorizontalAlign == PdfStringHorizontalAlign.Center) x += (layout.Width - width) / 2;
					else if (layout.HorizontalAlign == PdfStringHorizontalAlign.Right) x += layout.Width - width;
				}
				else if (layout.HorizontalAlign == PdfStringHorizontalAlign.Center) x -= width / 2;
				else if (layout.HorizontalAlign == PdfStringHorizontalAlign.Right) x -= width;
				DrawLine(line, font, brush, x, top);
				top += lineHeight;
			}
		}

		private void DrawLine(string line, PdfFont font, PdfBrush brush, double x, double y)
		{
			foreach (var run in font.Runs(line))
			{
				var (text, runFont, left) = (run.Key, run.Value, x);
				operations.Add(g => g.DrawString(text, runFont.XFont, brush.XBrush, left, y, XStringFormats.TopLeft));
				x += PdfTextEngine.Width(text, runFont);
			}
		}

		public void DrawRectangle(PdfBrush brush, double x, double y, double width, double height)
		{
			operations.Add(g => g.DrawRectangle(brush.XBrush, x, y, width, height));
		}

		public void DrawRectangle(PdfPen pen, double x, double y, double width, double height)
		{
			operations.Add(g => g.DrawRectangle(pen.XPen, x, y, width, height));
		}

		public void DrawRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
		{
			operations.Add(g => g.DrawRectangle(pen?.XPen, brush?.XBrush, x, y, width, height));
		}

		public void DrawLine(PdfPen pen, double x1, double y1, double x2, double y2)
		{
			operations.Add(g => g.DrawLine(pen.XPen, x1, y1, x2, y2));
		}

		public void DrawImage(PdfImage image, double x, double y, double width, double height)
		{
			operations.Add(g => g.DrawImage(image.XImage, x, y, width, height));
		}

		public void DrawPath(PdfPen pen, PdfPath path)
		{
			operations.Add(g => g.DrawPath(pen.XPen, path.ToXPath()));
		}

		public void DrawPath(PdfBrush brush, PdfPath path)
		{
			operations.Add(g => g.DrawPath(brush.XBrush, path.ToXPath()));
		}

		/// <summary>Nothing to flush: operations are played when the document is saved.</summary>
		public void CompressAndClose()
		{
		}
	}

	public class PdfPageGraphics : PdfGraphics
	{
	}

	public class PdfColor
	{
		internal byte R { get; }
		internal byte G { get; }
		internal byte B { get; }

		protected PdfColor(byte r, byte g, byte b)
		{
			R = r; G = g; B = b;
		}

		internal XColor XColor => XColor.FromArgb(R, G, B);
	}

	public class PdfRgbColor : PdfColor
	{
		public PdfRgbColor(byte r, byte g, byte b) : base(r, g, b)
		{
		}

		public static PdfRgbColor Black => new PdfRgbColor(0, 0, 0);
		public static PdfRgbColor White => new PdfRgbColor(255, 255, 255);
		public static PdfRgbColor LightGray => new PdfRgbColor(211, 211, 211);
	}

	public class PdfBrush
	{
		public PdfBrush() : this(PdfRgbColor.Black)
		{
		}

		public PdfBrush(PdfColor color)
		{
			Color = color;
		}

		internal PdfColor Color { get; }

		internal XBrush XBrush => new XSolidBrush(Color.XColor);
	}

	public class PdfPen
	{
		public PdfPen(PdfColor color, double width)
		{
			Color = color;
			Width = width;
		}

		internal PdfColor Color { get; }
		public double Width { get; set; }
		/// <summary>Dash and gap lengths in points.</summary>
		public double[] DashPattern { get; set; }

		internal XPen XPen
		{
			get
			{
				var pen = new XPen(Color.XColor, Width);
				if (DashPattern != null && DashPattern.Length > 0 && Width > 0)
					pen.DashPattern = DashPattern.Select(d => d / Width).ToArray();
				return pen;
			}
		}
	}

	public struct PdfPoint
	{
		public PdfPoint(double x, double y)
		{
			X = x; Y = y;
		}

		public double X { get; set; }
		public double Y { get; set; }
	}

	public struct PdfSize
	{
		public PdfSize(double width, double height)
		{
			Width = width; Height = height;
		}

		public double Width { get; set; }
		public double Height { get; set; }
	}

	/// <summary>A path of straight segments: StartSubpath begins a figure, AddLineTo continues from the last point, AddPolygon closes a figure.</summary>
	public class PdfPath
	{
		private readonly List<XPoint[]> polygons = new List<XPoint[]>();
		private readonly List<List<XPoint>> subpaths = new List<List<XPoint>>();

		public void StartSubpath(double x, double y)
		{
			subpaths.Add(new List<XPoint> { new XPoint(x, y) });
		}

		public void AddLineTo(double x, double y)
		{
			if (subpaths.Count == 0)
				subpaths.Add(new List<XPoint>());
			subpaths[subpaths.Count - 1].Add(new XPoint(x, y));
		}

		public void AddPolygon(PdfPoint[] points)
		{
			polygons.Add(points.Select(p => new XPoint(p.X, p.Y)).ToArray());
		}

		internal XGraphicsPath ToXPath()
		{
			var path = new XGraphicsPath();
			foreach (var lines in subpaths.Where(l => l.Count > 1))
			{
				path.StartFigure();
				path.AddLines(lines.ToArray());
			}
			foreach (var polygon in polygons)
				path.AddPolygon(polygon);
			return path;
		}
	}

	public abstract class PdfImage
	{
		private readonly byte[] data;
		private XImage image;

		protected PdfImage(byte[] data)
		{
			this.data = data;
			Width = XImage.PixelWidth;
			Height = XImage.PixelHeight;
		}

		protected static byte[] Read(Stream stream)
		{
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		/// <summary>Size in pixels.</summary>
		public double Width { get; }
		public double Height { get; }

		internal XImage XImage => image ?? (image = XImage.FromStream(new MemoryStream(data)));
	}

	public class PdfPngImage : PdfImage
	{
		public PdfPngImage(Stream stream) : base(Read(stream))
		{
		}

		public PdfPngImage(string path) : base(File.ReadAllBytes(path))
		{
		}
	}

	public class PdfJpegImage : PdfImage
	{
		public PdfJpegImage(Stream stream) : base(Read(stream))
		{
		}
	}

	/// <summary>TIFF is converted to PNG with SixLabors.ImageSharp 2.1.13, since PDFsharp reads no TIFF.</summary>
	public class PdfTiffImage : PdfImage
	{
		public PdfTiffImage(Stream stream) : base(ToPng(stream))
		{
		}

		private static byte[] ToPng(Stream stream)
		{
			using (var tiff = SixLabors.ImageSharp.Image.Load(stream))
			using (var png = new MemoryStream())
			{
				SixLabors.ImageSharp.ImageExtensions.SaveAsPng(tiff, png);
				return png.ToArray();
			}
		}
	}

	public class PdfStringAppearanceOptions
	{
		public PdfBrush Brush { get; set; }
		public PdfFont Font { get; set; }
	}

	public class PdfStringLayoutOptions
	{
		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public PdfStringHorizontalAlign HorizontalAlign { get; set; }
		public PdfStringVerticalAlign VerticalAlign { get; set; }
	}

	public enum PdfStringHorizontalAlign { Left, Center, Right }

	public enum PdfStringVerticalAlign { Top, Middle }

	/// <summary>Near, Left, Top and Start align to the start; Center and Middle centre; Far, Right, Bottom and End
	/// align to the end.</summary>
	public enum PdfGraphicAlign { Near, Center, Far, Left, Right, Top, Middle, Bottom, Start, End }
}
