/*
 * Reads and updates single settings in SystemConfig.xml in the startup folder: the chosen browser
 * name, a user-centre address, the last login user name and the remember check state. Each method
 * loads the whole file, finds one node by an XPath under the SystemConfig root and, for writers,
 * saves the file back. All methods but GetAutoUpdateHttpUrl catch every exception, show it in a
 * message box and fall back to an empty string or false. GetBrowserPath matches the stored name
 * against the Main.browsers list.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using DallaTix.App_Code;
using System.Xml;

namespace DallaTix
{
    public class ReadConfig
    {
        public static string GetBrowserName()
        {
            try
            {
                string filepath = Path.Combine(Application.StartupPath, "SystemConfig.xml");
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filepath);
                XmlElement root = xDoc.DocumentElement;

                XmlNode node = xDoc.SelectSingleNode("SystemConfig/BrowserName");
                // A missing BrowserName node gives an empty string, the same result as a failed
                // load.
                return node == null ? string.Empty : node.InnerText;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("获取浏览器名称错误：{0}", ex.Message));
                return string.Empty;
            }
        }

        public static void WriteDefaultBrowserNameXml(string browserName)
        {
            try
            {
                // This writer resolves the file against Main.AppStartupPath, while the readers in
                // this class use Application.StartupPath.
                string filepath = Path.Combine(Main.AppStartupPath, "SystemConfig.xml");
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filepath);
                XmlElement root = xDoc.DocumentElement;

                // A BrowserList element directly under the root is removed, and this method does
                // not write it back.
                XmlNode node1 = xDoc.SelectSingleNode("SystemConfig/BrowserList");
                if (node1 != null)
                {
                    root.RemoveChild(node1);
                }

                XmlNode node = xDoc.SelectSingleNode("SystemConfig/BrowserName");
                // On first use the node is created and appended as the root's last child. Later
                // calls update its text in place.
                if (node == null)
                {
                    XmlNode newNode = xDoc.CreateElement("BrowserName");
                    newNode.InnerText = browserName;
                    root.AppendChild(newNode);
                }
                else
                {
                    node.InnerText = browserName;
                }
                xDoc.Save(filepath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public static string GetBrowserPath()
        {
            try
            {
                // Example: browsers A and B with a stored name of B returns B's path. A missing or
                // unmatched stored name returns A's path. A null or empty list gives an empty
                // string.
                if (Main.browsers != null && Main.browsers.Count > 0)
                {
                    // GetBrowserName runs inside the predicate, so the file is read once for each
                    // browser checked. If loading fails, its message box appears for each one
                    // before the first entry is used.
                    Browser defBrowser = Main.browsers.FirstOrDefault<Browser>(P => P.name == GetBrowserName());
                    if (defBrowser != null)
                    {
                        return defBrowser.path;
                    }
                    return Main.browsers[0].path;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("获取浏览器路径错误：{0}", ex.Message));
                return string.Empty;
            }
        }

        public static string GetUserCenterUrl()
        {
            try
            {
                string filepath = Path.Combine(Application.StartupPath, "SystemConfig.xml");
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filepath);
                XmlElement root = xDoc.DocumentElement;

                XmlNode node = xDoc.SelectSingleNode("SystemConfig/UserCenterUrl");
                return node == null ? string.Empty : node.InnerText;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("获取获取用户中心地址错误：{0}", ex.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// 保存上次登录用户名
        /// </summary>
        public static void SaveLoginUserName(string UserName)
        {
            try
            {
                string filepath = Path.Combine(Application.StartupPath, "SystemConfig.xml");
                XmlDocument xDoc = new XmlDocument();
                // 装载
                xDoc.Load(filepath);
                XmlElement root = xDoc.DocumentElement;

                // If the UserName node is absent, node is null and the assignment throws. The
                // catch then shows the message and the file is left unsaved, because this method
                // never creates the node.
                XmlNode node = xDoc.SelectSingleNode("SystemConfig/LastUserLogin/UserName");

                node.InnerText = UserName;

                xDoc.Save(filepath);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 获取上次登录用户名
        /// </summary>
        /// <returns></returns>
        public static string GetLoginUserName() 
        {
            string UserName = string.Empty;
            try
            {
                string filepath = Path.Combine(Application.StartupPath, "SystemConfig.xml");
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filepath);
                XmlElement root = xDoc.DocumentElement;

                XmlNode node = xDoc.SelectSingleNode("SystemConfig/LastUserLogin/UserName");
                // A missing node makes this throw. The catch then shows the message and the empty
                // default is returned.
                return node.InnerText;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return UserName;
        }

        /// <summary>
        /// 获取记住密码check状态
        /// </summary>
        /// <returns></returns>
        public static bool SetRememberCheckBoxChecked()
        {
            bool Checked=false;
            try
            {
                string filepath = Path.Combine(Application.StartupPath, "SystemConfig.xml");
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filepath);
                XmlElement root = xDoc.DocumentElement;

                XmlNode node = xDoc.SelectSingleNode("SystemConfig/RememberUserName");

                // Convert.ToBoolean accepts only true or false in any letter case, with
                // surrounding spaces ignored. Other text throws, and the method returns false
                // after the message box.
                Checked = Convert.ToBoolean(node.InnerText);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return Checked;
        }

        /// <summary>
        /// 保存记住密码checked状态
        /// </summary>
        public static void chkRemember(string Checked)
        {
            try
            {
                string filepath = Path.Combine(Application.StartupPath, "SystemConfig.xml");
                XmlDocument xDoc = new XmlDocument();
                // 装载
                xDoc.Load(filepath);
                XmlElement root = xDoc.DocumentElement;

                XmlNode node = xDoc.SelectSingleNode("SystemConfig/RememberUserName");

                // The text is stored as given, so only values such as True or False read back
                // through SetRememberCheckBoxChecked without an error.
                node.InnerText = Checked;

                xDoc.Save(filepath);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 获取更新地址
        /// </summary>
        /// <returns></returns>
        static string GetAutoUpdateHttpUrl()
        {
            try
            {
                string filepath = Path.Combine(Application.StartupPath, "SystemConfig.xml");

                XmlHelper xmlHelper = new XmlHelper(filepath);
                // The lookup goes through XmlHelper by node name. The catch rethrows with a bare
                // throw, so the caller gets the original exception and stack, not a message box.
                return xmlHelper.GetNodeValue("AutoUpdateHttpUrl");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
