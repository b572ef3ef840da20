using System.Collections.Generic;

namespace AutoUpdater
{
    /// <summary>
    /// The update's information (AutoUpdateXML.xml): files are paths relative to the program's folder.
    /// </summary>
    public class AutoUpdateInfo
    {
        public string NewVersion { get; set; }

        public string UpdateTime { get; set; }

        public string UpdateContent { get; set; }

        public string ExcuteFileName { get; set; }

        public List<string> FileList { get; set; }
    }
}
