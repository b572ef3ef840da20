/*
 * Writes log text to a daily file in a Log folder under the application's startup path without
 * blocking callers. WriteLog only enqueues text under a lock. A background thread-pool loop,
 * started by the static constructor, drains the queue about every 100 ms into a buffer. It then
 * appends the buffer to a file named by the current yyyyMMdd date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DallaTix.App_Code
{
    class LogHelper
    {
        /// <summary>
        /// Shared between WriteLog callers and the background loop; every access locks on this
        /// queue.
        /// </summary>
        private static readonly Queue<string> logQueue = new Queue<string>();
        private static StringBuilder sb = new StringBuilder();

        static LogHelper()
        {
            ThreadPool.QueueUserWorkItem(s =>
            {
                while (true)
                {
                    try
                    {
                        lock (logQueue)
                        {
                            while (logQueue.Count > 0)
                            {
                                // Text is appended exactly as given, so callers must supply their
                                // own line breaks.
                                sb.Append(logQueue.Dequeue());
                            }
                        }
                        if (sb.Length > 0)
                        {
                            string logPathFolder = string.Format("{0}\\{1}", Application.StartupPath, "Log");
                            if (!Directory.Exists(logPathFolder))
                            {
                                Directory.CreateDirectory(logPathFolder);
                            }
                            string logfile = Path.Combine(logPathFolder, string.Format("{0}.log", DateTime.Now.ToString("yyyyMMdd")));
                            if (!File.Exists(logfile))
                            {
                                var fs = File.Create(logfile);
                                fs.Close();
                            }
                            using (StreamWriter sw = File.AppendText(logfile))
                            {
                                sw.Write(sb.ToString());
                                sw.Close();
                            }
                            // The buffer is cleared only after a successful write; if the write
                            // throws, its content stays and is retried on the next pass.
                            sb.Clear();
                        }
                        Thread.Sleep(100);
                    }
                    catch (Exception)
                    {
                        // Any failure is swallowed, and the loop keeps running after the same
                        // pause.
                        Thread.Sleep(100);
                    }
                }
            });
        }

        public static void WriteLog(string text)
        {
            lock (logQueue)
            {
                logQueue.Enqueue(text);
            }
        }
    }
}
