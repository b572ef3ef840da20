using System.Linq;
using System.Net.NetworkInformation;

namespace Dallatix.Core.Network
{
    /// <summary>
    /// Platform-specific reachability check. Subclasses decide how a host is probed.
    /// </summary>
    public abstract class Reachability
    {
        #region Methods (abstract)

        /// <summary>
        /// Determine whether a remote host is pingable (reachable) from the current network location. This method,
        /// however, doesn't tell us if her WAN, LAN, Ethernet, etc is actually reachable.
        /// </summary>
        /// <returns>bool Reachability result of reaching remote host from within the current system. True means reachable.</returns>
        /// <param name="pHost">type: string, Domain name of remote host.</param>
        public abstract bool IsHostReachable(string pHost);

        #endregion

        #region Methods (protected)

        /// <summary>
        /// Protected so that only subclasses can be created.
        /// </summary>
        protected Reachability()
        {
        }

        #endregion
    }
}
