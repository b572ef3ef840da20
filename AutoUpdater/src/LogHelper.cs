/*
 * Appends each message, followed by a long separator line, to AutoUpdater.txt under Log\Aupdater.
 * The folder is created first when absent. Both paths are relative to the current working
 * directory.
 */
using System.IO;

namespace AutoUpdater
{
    public static class LogHelper
    {
        public static void WriteLog(string str)
        {
            string path = "Log\\Aupdater";
            if (!Directory.Exists(path))//如果日志目录不存在，则创建
            {
                Directory.CreateDirectory(path);
            }
            using (StreamWriter streamWriterObj = new StreamWriter(Path.Combine(path, "AutoUpdater.txt"), true))
            {
                streamWriterObj.WriteLine(str);
                streamWriterObj.WriteLine("---------------------------------------------------------------------------------------------------------------------------------------------------------------------------");
                streamWriterObj.Close();
            }
        }
    }
}
