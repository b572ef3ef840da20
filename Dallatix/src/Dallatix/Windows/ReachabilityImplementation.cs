using System;
using System.Net.Sockets;

namespace Dallatix.Network
{
	/// <summary>
	/// A host counts as reachable when it accepts a connection on the web ports (HTTPS, then HTTP)
	/// within a few seconds; a name that does not resolve is unreachable.
	/// </summary>
	public class ReachabilityImplementation : Core.Network.Reachability
	{
		private const int TIMEOUT_MILLISECONDS = 3000;

		public override bool IsHostReachable(string pHost)
		{
			Uri server = Core.Network.ServiceAddress.Server;
			return server != null ? Answers(server.Host, server.Port) : Answers(pHost, 443) || Answers(pHost, 80);
		}

		private static bool Answers(string pHost, int pPort)
		{
			try
			{
				using (var client = new TcpClient())
				{
					var connect = client.ConnectAsync(pHost, pPort);
					return connect.Wait(TIMEOUT_MILLISECONDS) && client.Connected;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
