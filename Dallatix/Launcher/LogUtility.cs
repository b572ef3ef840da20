using System;
using log4net;
using log4net.Config;

namespace DallaTix.Log
{
    /// <summary>
    /// Error log through log4net, configured by the log4net section of DallaTix.exe.config.
    /// </summary>
    public static class LogUtility
    {
        private static readonly ILog log;

        static LogUtility()
        {
            XmlConfigurator.Configure();
            log = LogManager.GetLogger(typeof(LogUtility));
        }

        public static void LogError(string message, Exception ex = null)
        {
            log.Error(message, ex);
        }
    }
}
