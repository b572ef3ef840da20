namespace Dallatix.Core.Network
{
	/// <summary>
	/// A class which can check whether this computer has access to a given host.
	/// </summary>
	public abstract class Reachability
	{
		/// <summary>
		/// Determines whether the given host address is reachable.
		/// </summary>
		/// <param name="pHost">The host address.</param>
		/// <returns>
		///   <c>true</c> if the given host address can be reached; otherwise, <c>false</c>.
		/// </returns>
		public abstract bool IsHostReachable(string pHost);
	}
}
