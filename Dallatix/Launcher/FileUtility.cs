using System;
using System.IO;
using System.Text;

namespace DallaTix
{
    /// <summary>
    /// Whole-file text reads and writes in UTF-8.
    /// </summary>
    public static class FileUtility
    {
        public static string ReadFile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        public static bool WriteFile(string path, string content)
        {
            try
            {
                File.WriteAllText(path, content, Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                DallaTix.Log.LogUtility.LogError(ex.Message, ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Contents of AppServiceConfig.xml; the code reads no member of it.
    /// </summary>
    public class AppServiceConfig
    {
    }

    /// <summary>
    /// The "ServerIp" setting (host[:port], appSettings of DallaTix.exe.config). When it is set, the auth, log-in
    /// and update addresses go to that host instead of the one configured; when it is empty nothing changes.
    /// </summary>
    public static class ServerAddress
    {
        public static string Apply(string url)
        {
            string server = DallaTix.App_Code.Utility.GetServerIp();
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(url))
            {
                return url;
            }
            UriBuilder builder = new UriBuilder(url);
            Uri target = new Uri("http://" + server);
            builder.Host = target.Host;
            builder.Port = target.Port;
            return builder.Uri.ToString();
        }
    }
}

namespace OrderImages.Utility
{
    /// <summary>
    /// Reads appSettings of the program's .config file; a missing key gives null.
    /// </summary>
    public static class ConfigUtility
    {
        public static string ReadConfig(string key)
        {
            return System.Configuration.ConfigurationManager.AppSettings[key];
        }
    }
}
