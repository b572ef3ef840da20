/*
 * Holds app-wide settings in one lazily created instance. ServerIp is taken once from
 * ConfigUtility.ReadConfig with key "ServerIp" when the instance is first built, while UserName is
 * left for callers to set.
 */
using OrderImages.Utility;
using System.Windows.Forms;

namespace DallaTix.App_Code
{
    public class AppConfig
    {
        private static AppConfig _instance;
        private static readonly object Lock = new object();

        private AppConfig()
        {
            ServerIp = ConfigUtility.ReadConfig("ServerIp");
        }

        public static AppConfig Instance
        {
            get
            {
                // The instance is checked outside the lock and again inside it, so only one thread
                // constructs it and later reads skip locking.
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new AppConfig();
                        }
                    }
                }

                return _instance;
            }
        }

        public string UserName { get; set; }

        public string ServerIp { get; set; }
    }
}
