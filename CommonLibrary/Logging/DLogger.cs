// The maker's CommonLibrary, written from its callers: the program's diagnostic logger. With file logging
// on, each line is appended to dallatix_system.log in the folder given to Initialize (the file the debug
// reporting tool collects); with a debugger attached it also goes to the debug output unless told to ignore it.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace CommonLibrary.Logging
{
    public static class DLogger
    {
        public const string LogFileName = "dallatix_system.log";

        private static readonly object mLock = new object();
        private static string mLogFilePath;
        private static bool mLogToFile;
        private static bool mIgnoreDebugMode;

        public static void Initialize(string pLogFolder, bool pLogToFile, bool ignoreDebugMode)
        {
            lock (mLock)
            {
                mLogToFile = pLogToFile;
                mIgnoreDebugMode = ignoreDebugMode;
                mLogFilePath = string.IsNullOrEmpty(pLogFolder) ? null : Path.Combine(pLogFolder, LogFileName);
                if (mLogToFile && mLogFilePath != null) Directory.CreateDirectory(pLogFolder);
            }
        }

        public static void WriteLog(string pMessage)
        {
            Write(pMessage);
        }

        public static void WriteLog(string pFormat, params object[] pArgs)
        {
            string message;
            try
            {
                message = pArgs == null || pArgs.Length == 0 ? pFormat : string.Format(CultureInfo.InvariantCulture, pFormat, pArgs);
            }
            catch (FormatException)
            {
                message = pFormat + " | " + string.Join(" | ", pArgs);
            }
            Write(message);
        }

        public static void WriteLog(Exception pException)
        {
            Write(pException == null ? "(null exception)" : pException.ToString());
        }

        private static void Write(string pMessage)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + pMessage;
            lock (mLock)
            {
                if (!mIgnoreDebugMode && Debugger.IsAttached) Debug.WriteLine(line);
                if (!mLogToFile || mLogFilePath == null) return;
                try
                {
                    File.AppendAllText(mLogFilePath, line + Environment.NewLine);
                }
                catch (IOException)
                {
                    // A log line that cannot be written is dropped; logging never breaks the caller.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
