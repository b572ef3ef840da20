/*
 * Reads AppServiceConfig.xml from the application's startup folder and deserializes its XML text
 * into an AppServiceConfig object.
 */
using System.IO;
using System.Windows.Forms;

namespace DallaTix
{
    public class AppServiceConfigUtility
    {
        private const string AppServiceConfig_FileName = "AppServiceConfig.xml";

        public static AppServiceConfig Load()
        {

            string txt = string.Empty;

            string reulst = string.Empty;

            reulst = Path.Combine(Application.StartupPath, AppServiceConfig_FileName);

            AppServiceConfig _AppServiceConfig = new AppServiceConfig();

            txt = FileUtility.ReadFile(reulst);
            object obj = XmlUtil.Deserialize(typeof(AppServiceConfig), txt);
            // The as cast gives null instead of throwing when the deserialized object is not an
            // AppServiceConfig.
            _AppServiceConfig = obj as AppServiceConfig;


            return _AppServiceConfig;
        }




    }
}
