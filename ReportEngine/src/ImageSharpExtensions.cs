/*
 * Crops near-white borders from signature images before they go into the PDF. A pixel counts as
 * white when its weighted brightness is 130 or more. CropWhiteSpace scans whole rows and columns
 * inward from each edge and crops the image in place, returning the same instance.
 */
using System;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace ReportEngine
{
	internal static class ImageSharpExtensions
	{
		public static SixLabors.ImageSharp.Image<Rgba32> CropWhiteSpace(this SixLabors.ImageSharp.Image<Rgba32> image)
		{
			var width = image.Width;
			var height = image.Height;

			Func<int, bool> allWhiteRow = row =>
			{
				for (int i = 0; i < width; ++i)
					if (image[i, row].GetBrightness() < 130)
						return false;
				return true;
			};

			Func<int, bool> allWhiteColumn = col =>
			{
				for (int i = 0; i < height; ++i)
					if (image[col, i].GetBrightness() < 130)
						return false;
				return true;
			};

			// Each scan records the last all-white line it passed. An edge whose first line has
			// ink leaves 0, which is replaced below by the full width or height.
			int topmost = 0;
			for (int row = 0; row < height; ++row)
			{ if (allWhiteRow(row)) { } else break;
				topmost = row;
			}

			int bottommost = 0;
			for (int row = height - 1; row >= 0; --row) {
				if (allWhiteRow(row)) { } else  break;
				bottommost = row;
			}

			int leftmost = 0, rightmost = 0;
			for (int col = 0; col < width; ++col) { 
				if (allWhiteColumn(col)) { } else break;
				leftmost = col;
			}

			for (int col = width - 1; col >= 0; --col) { 
				if (allWhiteColumn(col)) { } else break;
			rightmost = col;
			}

			if (rightmost == 0) rightmost = width; // As reached left
			if (bottommost == 0) bottommost = height; // As reached top.

			var croppedWidth = rightmost - leftmost;
			var croppedHeight = bottommost - topmost;

			if (croppedWidth == 0) // No border on left or right
			{
				leftmost = 0;
				croppedWidth = width;
			}

			if (croppedHeight == 0) // No border on top or bottom
			{
				topmost = 0;
				croppedHeight = height;
			}

			// Any crop failure is swallowed, and the image is returned as it stands.
			try
			{
				var cropRectangle = new SixLabors.ImageSharp.Rectangle(leftmost, topmost, croppedWidth, croppedHeight);
				image.Mutate(x => x.Crop(cropRectangle));
				return image;
			}
			catch
			{
				return image;
			}
		}

		/// <summary>
		/// Weighted brightness from 0 to 255: white gives 255, and mid-grey 128 gives 128, just
		/// under the 130 threshold.
		/// </summary>
		public static int GetBrightness(this Rgba32 pixel)
		{
			return (int)Math.Sqrt(
			  pixel.R * pixel.R * .241 +
			  pixel.G * pixel.G * .691 +
			  pixel.B * pixel.B * .068);
		}
	}
}
