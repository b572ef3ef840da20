/*
 * Fetches the update description XML into the client's temp folder, reads the new version from it,
 * and writes the client's update settings back out as XML. GetAutoUpdateXML feeds
 * GetAutoUpdateNewVersion. Both use ClientAppConfig.Instance for the temp path and file name, and
 * ToFile serializes that same instance's AutoUpdateData.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Linq;

namespace DallaTix
{
    /// <summary>
    /// 自动升级的类
    /// </summary>
    public class AutoUpdate
    {
        private const string CLIENTAUTOUPDATE_FILENAME = "ClientAutoUpdate.xml";

        private readonly string UpdateMode = string.Empty;

        /// <summary>
        /// GetAutoUpdateXML compares this mode case-insensitively, and only "HTTP" triggers a
        /// download.
        /// </summary>
        public AutoUpdate(string _UpdateMode)
        {
            UpdateMode = _UpdateMode;
        }               

        public string GetAutoUpdateXML()
        {

            string _Path = string.Empty;

            string txt = string.Empty;

            string ftpPath = string.Empty;

            if (!Directory.Exists(ClientAppConfig.Instance.TempPath))
            {
                Directory.CreateDirectory(ClientAppConfig.Instance.TempPath);
            }


            if (UpdateMode.ToUpper() == "HTTP")
            {
                //HTTP下载XML
                WebClient _HTTP = new WebClient();

                string httpUrl = ClientAppConfig.Instance.AutoUpdateData.HttpAutoUpdateUrl + "/" + ClientAppConfig.Instance.AutoUpdateData.UpdateXmlName;

                ftpPath = Path.Combine(ClientAppConfig.Instance.TempPath, ClientAppConfig.Instance.AutoUpdateData.UpdateXmlName);

                _HTTP.DownloadFile(httpUrl, ftpPath);

            }

            // In every mode the file is read from the same temp path the HTTP branch downloads to,
            // so other modes rely on a file already placed there. A missing file yields an empty
            // string.
            _Path = Path.Combine(ClientAppConfig.Instance.TempPath, ClientAppConfig.Instance.AutoUpdateData.UpdateXmlName);

            if (File.Exists(_Path))
            {
                txt = FileUtility.ReadFile(_Path);
                return txt;
            }

            return string.Empty;
        }       

        public string GetAutoUpdateNewVersion()
        {
            string xml = GetAutoUpdateXML();
            if (string.IsNullOrEmpty(xml))
                return string.Empty;
            XDocument document = new XDocument();
            document = XDocument.Parse(xml);
            // Expects a root AutoUpdateInfo element containing a NewVersion element, and returns
            // that element's text.
            return document.Element("AutoUpdateInfo").Element("NewVersion").Value;
        }

        /// <summary>
        /// 把实体对象写到XML文件
        /// </summary>
        /// <returns></returns>
        public string ToFile()
        {
            string path = string.Empty;
            string xmlstr = string.Empty;
            path = Path.Combine(ClientAppConfig.Instance.TempPath, CLIENTAUTOUPDATE_FILENAME);

            xmlstr =  XmlUtil.Serializer(typeof(ClientAutoUpdateInfo), ClientAppConfig.Instance.AutoUpdateData);

            // Any existing ClientAutoUpdate.xml is deleted before writing. The path is returned
            // only when WriteFile reports success, otherwise an empty string.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            bool result = DallaTix.FileUtility.WriteFile(path, xmlstr);

            if (!result)
                return "";

            return path;
        }        

    }
}
