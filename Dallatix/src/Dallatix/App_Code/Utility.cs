/*
 * Static helpers for the WinForms client. They read the server IP from AppConfig, map WMI class
 * names to display labels, show message boxes and test strings against regular expressions. They
 * also open a URL through a logging endpoint in a browser. Redirect depends on shared state in
 * Main: the Session, the browsers list used by GetChromePath, and InvalidKey, which runs after
 * each launch attempt.
 */
namespace DallaTix.App_Code
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.ServiceProcess;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Windows.Forms;
    using DallaTix.Properties;
    using App_Code;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 存放工具类
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// 获取服务器的IP
        /// </summary>
        /// <returns>The server ip.</returns>
        public static string GetServerIp()
        {
            return AppConfig.Instance.ServerIp;
        }

        /// <summary>
        /// The lookup table is rebuilt on every call and covers only three WMI classes; any other
        /// key, for example "Win32_BIOS", is returned unchanged, and matching is case-sensitive.
        /// </summary>
        public static string GetNameByKey(string key)
        {
            Dictionary<string, string> name = new Dictionary<string, string>();
            name.Add("Win32_Processor", "CPU号");
            name.Add("Win32_DiskDrive", "硬盘序列号");
            name.Add("Win32_BaseBoard", "主板型号");
            if (name.ContainsKey(key)) return name[key];
            return key;
        }

        /// <summary>
        /// 显示错误提示.
        /// </summary>
        /// <param name="message">Message.</param>
        public static DialogResult ShowError(string message)
        {
            return MessageBox.Show(message, Resources.Utility_ShowError_ErrorTip,
                                              MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }


        /// <summary>
        /// 显示信息提示.
        /// </summary>
        /// <param name="message">Message.</param>
        public static DialogResult ShowInfo(string message)
        {
            return MessageBox.Show(message, Resources.Utility_ShowInfo_InfiTip,
                                              MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }


        /// <summary>
        /// 显示询问提示
        /// </summary>
        /// <param name="message">Message.</param>
        public static DialogResult ShowQuestion(string message,string capition="")
        {
            // A null or empty caption falls back to the resource caption; the box offers only Yes
            // and No.
            return MessageBox.Show(message,string.IsNullOrEmpty(capition)?Resources.Utility_ShowQuestion_QuestionTip: capition,
                                              MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }


        /// <summary>
        /// 判断字符串是否满足正则表达式
        /// </summary>
        /// <returns><c>true</c>, if match was ised, <c>false</c> otherwise.</returns>
        /// <param name="input">Input.</param>
        /// <param name="pattern">Pattern.</param>
        public static bool IsMatch(string input, string pattern)
        {
            // Matching ignores case by default; a null input or pattern makes Regex.IsMatch throw
            // ArgumentNullException.
            return IsMatch(input, pattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 判断字符串是否满足正则表达式
        /// </summary>
        /// <returns><c>true</c>, if match wa sused, <c>false</c> otherwise.</returns>
        /// <param name="input">Input.</param>
        /// <param name="pattern">Pattern.</param>
        /// <param name="options">Options.</param>
        public static bool IsMatch(string input, string pattern, RegexOptions options)
        {
            return Regex.IsMatch(input, pattern, options);
        }

        public static void Redirect(string url)
        {
            var chromePath = GetChromePath();
            // The target URL and session are URL-encoded as query parameters, so a space becomes
            // "+"; LogPath is joined with '?' directly, so it must not carry its own query string.
            var logUrl = SystemConfig.LogPath + "?session=" + HttpUtility.UrlEncode(Main.Session) + "&url=" + HttpUtility.UrlEncode(url);
            // Launch failures are swallowed, so InvalidKey below still runs even when no browser
            // opens.
            try
            {
                if (string.IsNullOrEmpty(chromePath))
                {
                    // With no Chrome path, the URL alone is handed to the shell, which opens it
                    // with the default handler.
                    Process.Start(logUrl);
                }
                else
                {
                    Process.Start( chromePath, logUrl);
                }
            }
            catch
            { 
            }

            Main.InvalidKey();
        }

        /// <summary>
        /// Every entry is checked, so the last browser whose lower-cased path contains "chrome.exe"
        /// wins; the result is empty when the list is null or nothing matches.
        /// </summary>
        private static string GetChromePath()
        {
            string chromePath = string.Empty;
            if (Main.browsers != null)
            {
                var count = Main.browsers.Count;
                for (var i = 0; i < count; i++)
                {
                    if (Main.browsers[i].path.ToLower().IndexOf("chrome.exe", StringComparison.Ordinal) != -1)
                    {
                        chromePath = Main.browsers[i].path;
                    }
                }
            }
            return chromePath;

        }
    }
}
