// Stand-in for the HTML-Renderer argument check the Xfinium adapters call; the library is not served
// on NuGet.
using System;

namespace Dallatix.Core.Reports.HtmlRenderer.Core.Utils
{
	public static class ArgChecker
	{
		public static void AssertArgNotNull(object pArg, string pArgName)
		{
			if (pArg == null)
				throw new ArgumentNullException(pArgName);
		}
	}
}
