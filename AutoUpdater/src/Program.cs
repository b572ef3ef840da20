using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AutoUpdater
{
    /// <summary>
    /// Started by DallaTix with the path of Temp\ClientAutoUpdate.xml (DallaTix.ClientAutoUpdateInfo). Beside it lies
    /// the update's information that DallaTix downloaded (UpdateXmlName, an AutoUpdateInfo); the dialog then
    /// downloads the listed files from HttpAutoUpdateUrl.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            XElement client = XElement.Load(args[0]);
            string infoPath = Path.Combine(Path.GetDirectoryName(args[0]), (string)client.Element("UpdateXmlName"));
            AutoUpdateInfo info = (AutoUpdateInfo)XmlUtil.Deserialize(typeof(AutoUpdateInfo), File.ReadAllText(infoPath));
            Application.Run(new HttpStartUp((string)client.Element("HttpAutoUpdateUrl"), info));
        }
    }
}
