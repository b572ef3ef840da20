// Stand-in for the HTML-Renderer value types (colour, rectangle, point, size) the Xfinium adapters
// use; the library is not served on NuGet. Only the members the adapters and HtmlContainer call.
namespace Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities
{
	/// <summary>
	/// Four byte channels, with equality comparing all of A, R, G and B.
	/// </summary>
	public struct RColor
	{
		public static readonly RColor White = FromArgb(255, 255, 255, 255);
		public static readonly RColor Black = FromArgb(255, 0, 0, 0);

		public byte A { get; private set; }
		public byte R { get; private set; }
		public byte G { get; private set; }
		public byte B { get; private set; }

		public static RColor FromArgb(int pA, int pR, int pG, int pB)
		{
			// The byte casts keep only the low eight bits, so 256 becomes 0 and 300 becomes 44.
			return new RColor { A = (byte)pA, R = (byte)pR, G = (byte)pG, B = (byte)pB };
		}

		public static bool operator ==(RColor pLeft, RColor pRight) => pLeft.A == pRight.A && pLeft.R == pRight.R && pLeft.G == pRight.G && pLeft.B == pRight.B;
		public static bool operator !=(RColor pLeft, RColor pRight) => !(pLeft == pRight);
		public override bool Equals(object pObject) => pObject is RColor color && this == color;
		/// <summary>
		/// Packs the channels into one int with A in the top byte, so equal colours hash equally;
		/// White packs to 0xFFFFFFFF, which is -1.
		/// </summary>
		public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
	}

	/// <summary>
	/// Position and size are set only through the constructor and cannot change afterwards.
	/// </summary>
	public struct RRect
	{
		public RRect(double pX, double pY, double pWidth, double pHeight)
		{
			X = pX;
			Y = pY;
			Width = pWidth;
			Height = pHeight;
		}

		public double X { get; }
		public double Y { get; }
		public double Width { get; }
		public double Height { get; }
	}

	public struct RPoint
	{
		public RPoint(double pX, double pY)
		{
			X = pX;
			Y = pY;
		}

		public double X { get; }
		public double Y { get; }
	}

	public struct RSize
	{
		public RSize(double pWidth, double pHeight)
		{
			Width = pWidth;
			Height = pHeight;
		}

		public double Width { get; }
		public double Height { get; }
	}
}
