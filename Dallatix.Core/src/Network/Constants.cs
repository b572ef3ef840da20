/*
 * Compile-time host names and root URLs for two web services, plus a scheme name. Each root URL is
 * its host with a scheme prefix and a trailing slash.
 */
using System.Net.Http;
using Vici.Core;
using static Dallatix.Core.DataModels.Setting;


namespace Dallatix.Core.Network
{
    public static class Constants
    {

        public const string DALLATIXWEB_HOST = "www.flightrecords.example";
        public const string PILOTNAV_HOST = "www.navportal.example";

        public const string DALLATIXWEB_ROOT_URL = "https://www.flightrecords.example/";
        public const string PILOTNAV_ROOT_URL = "http://www.navportal.example/";

        public const string SchemeName = "dswebapp";
    }
}
