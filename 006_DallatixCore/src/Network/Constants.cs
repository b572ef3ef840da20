/*
 * Host names and root URLs for two web services. Each root URL is its host over http with a
 * trailing slash.
 */
namespace Dallatix.Core.Network
{
    public static class Constants
    {
        #region Public Fields (4)

        public const string DALLATIXWEB_HOST = "www.logbook-sync.example";

        public const string PILOTNAV_HOST = "www.route-planner.example";

        public const string DALLATIXWEB_ROOT_URL = @"http://www.logbook-sync.example/";

        public const string PILOTNAV_ROOT_URL = @"http://www.route-planner.example/";

        #endregion Public Fields
    }
}
