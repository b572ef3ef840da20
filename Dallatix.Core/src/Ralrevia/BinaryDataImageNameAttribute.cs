using System;

namespace Dallatix.Core.Ralrevia
{
	/// <summary>
	/// An attribute used on Ralrevia BinaryData special columns that describes
	/// how they should be converted into images.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class BinaryDataImageNameAttribute : Attribute
	{
		private readonly string mImageName;

		public BinaryDataImageNameAttribute(string pImageName)
		{
			// A null name becomes empty and surrounding whitespace is dropped, so ImageName is
			// never null.
			mImageName = (pImageName ?? string.Empty).Trim();
		}

		/// <summary>
		/// Gets the name of the image.
		/// </summary>
		public string ImageName
		{
			get
			{
				return mImageName;
			}
		}
	}
}
