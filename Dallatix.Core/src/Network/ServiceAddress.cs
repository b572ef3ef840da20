using System;

namespace Dallatix.Core.Network
{
	/// <summary>
	/// The setting that points the web-service addresses the code builds at another server (a local stand-in):
	/// the environment variable DALLATIX_SERVICE_URL, e.g. http://127.0.0.1:8766/. When it is set, an address keeps
	/// its path and query and the server's address replaces its scheme and host, and every host counts as reachable
	/// when that server answers. When it is unset, addresses and reachability stay as the code has them.
	/// </summary>
	public static class ServiceAddress
	{
		public const string SETTING_NAME = "DALLATIX_SERVICE_URL";

		/// <summary>The server the setting names, or null.</summary>
		public static Uri Server
		{
			get
			{
				string value = Environment.GetEnvironmentVariable(SETTING_NAME);
				return Uri.TryCreate((value ?? string.Empty).Trim(), UriKind.Absolute, out Uri server) ? server : null;
			}
		}

		/// <summary>pUrl with the server's scheme and host in place of its own, or pUrl when the setting is unset.</summary>
		public static string Resolve(string pUrl)
		{
			Uri server = Server;
			int hostStart = (pUrl ?? string.Empty).IndexOf("://", StringComparison.Ordinal);
			if (server == null || hostStart < 0)
			{
				return pUrl;
			}
			int pathStart = pUrl.IndexOf('/', hostStart + 3);
			return server.GetLeftPart(UriPartial.Authority) + "/" + (pathStart < 0 ? string.Empty : pUrl.Substring(pathStart).TrimStart('/'));
		}
	}
}
