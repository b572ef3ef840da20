using Dallatix.Core.Utilities;

namespace Dallatix
{
	/// <summary>
	/// The core's string helpers (Dallatix.Core.Utilities.StringsHelper) in the extension form the
	/// program calls them in.
	/// </summary>
	internal static class WebStringExtensions
	{
		public static string JsonEscapeString(this string pOriginal) => StringsHelper.JsonEscapeString(pOriginal);

		public static bool IsValidXml(this string pXmlString) => StringsHelper.IsValidXml(pXmlString);
	}
}
