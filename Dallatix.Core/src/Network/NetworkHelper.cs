using System;
using System.Linq;
using System.Security.Cryptography;

using CommonLibrary.Logging;

namespace Dallatix.Core.Network
{
	/// <summary>
	/// A static container class for networking related operations (shared across platforms)
	/// </summary>
	public static class NetworkHelper
	{
		/// <summary>
		/// Gets a string representing the given web service absolute page path
		/// </summary>
		/// <param name="pAbsolutePath">The slash seperated path of the page</param>
		/// <returns>e.g. the web service root followed by default.aspx</returns>
		public static string BuildDallatixWebUrl(string pAbsolutePath)
		{
			return BuildDallatixWebUrl(pAbsolutePath, false, false);
		}
		/// <summary>
		/// Gets a string representing the given web service absolute page path
		/// </summary>
		/// <param name="pAbsolutePath">The slash seperated path of the page</param>
		/// <param name="pWithPassThroughAuthentication">pass through authentication directly to the target page (related to seperate cookie scoping and embedded mobile helps)</param>
		/// <returns>e.g. the web service root followed by default.aspx</returns>
		public static string BuildDallatixWebUrl(string pAbsolutePath, bool pWithPassThroughAuthentication)
		{
			return BuildDallatixWebUrl(pAbsolutePath, pWithPassThroughAuthentication, false);
		}
		/// <summary>
		/// Gets a string representing the given web service absolute page path
		/// </summary>
		/// <param name="pAbsolutePath">The slash seperated path of the page</param>
		/// <param name="pWithPassThroughAuthentication">pass through authentication directly to the target page (related to seperate cookie scoping and embedded mobile helps)</param>
		/// <param name="pSuppressNavigation">suppresses the navigation from rendering on the embedded service page (it's likely that the embedded mobile client has its own top/left navigation)</param>
		/// <returns>e.g. the web service root followed by default.aspx</returns>
		public static string BuildDallatixWebUrl(string pAbsolutePath, bool pWithPassThroughAuthentication, bool pSuppressNavigation)
		{
			// Null becomes empty, so a null path yields the bare service root.
			pAbsolutePath = (pAbsolutePath ?? "").Trim();
			// Strips every leading slash, trimming after each one, so " / /logbook.aspx" becomes
			// "logbook.aspx" and the root is never doubled.
			while(pAbsolutePath.StartsWith("/"))
			{
				// A lone "/" empties the path; the loop then ends because "" does not start with
				// "/".
				if(pAbsolutePath.Length == 1)
				{
					pAbsolutePath = "";
				}
				else
				{
					pAbsolutePath = pAbsolutePath.Substring(1).Trim();
				}
			}
			// This direct link is built first because pass-through wraps it as the encoded target.
			var vLink = String.Format("{0}{1}", "https://www.logbookweb.example/", pAbsolutePath);
			if(pWithPassThroughAuthentication)
			{
				// Pass-through uses the user id here, whereas the gateway builders use the
				// authentication token.
				var vApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
				// The direct link travels encoded in t, so its own query cannot collide with uid,
				// suppressnavigation or fcssn on the login page.
				vLink = String.Format("{0}PassThroughWithLogin.aspx?uid={1}&t={2}{3}&fcssn=yes",
					"https://www.logbookweb.example/",
					MXMEncoder.Encode(vApplicationData.UserId.ToString()),
					MXMEncoder.Encode(vLink),
					pSuppressNavigation ? "&suppressnavigation=yes" : "");
			}

			// The logged link can include the encoded user id when pass-through is on.
			DLogger.WriteLog("link is:{0}", vLink);
			return vLink;
		}
		/// <summary>
		/// Gets a string representing the given public site absolute page path (the public site is the basic web presence - the campaign/free site without any login stuff, etc.)
		/// </summary>
		/// <param name="pAbsolutePath">The slash seperated path of the page</param>
		/// <returns>e.g. the public site root followed by index.html</returns>
		public static string BuildPilotNavUrl(string pAbsolutePath)
		{
			return BuildPilotNavUrl(pAbsolutePath, false);
		}
		/// <summary>
		/// Gets a string representing the given public site absolute page path (the public site is the basic web presence - the campaign/free site without any login stuff, etc.)
		/// </summary>
		/// <param name="pAbsolutePath">The slash seperated path of the page</param>
		/// <param name="pWithPassThroughAuthentication">pass through authentication directly to the target page (related to seperate cookie scoping and embedded mobile helps)</param>
		/// <returns>e.g. the public site root followed by index.html</returns>
		/// <remarks>the pass through authentication is a NO-OP at this point because there is no login to the public site - keeping this sig for future-proofing the API</remarks>
		public static string BuildPilotNavUrl(string pAbsolutePath, bool pWithPassThroughAuthentication)
		{
			// Same path normalisation as BuildDallatixWebUrl: null or "/" gives the public site
			// root.
			pAbsolutePath = (pAbsolutePath ?? "").Trim();
			while(pAbsolutePath.StartsWith("/"))
			{
				if(pAbsolutePath.Length == 1)
				{
					pAbsolutePath = "";
				}
				else
				{
					pAbsolutePath = pAbsolutePath.Substring(1).Trim();
				}
			}
			// The pass-through flag is ignored here, so both overloads return the same link.
			return String.Format("{0}{1}", "http://www.flightportal.example/", pAbsolutePath);
		}
	}
}
