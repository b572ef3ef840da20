/*
 * Wraps an XmlDocument loaded either from a file through the path constructor or from text through
 * CreateXmlElement, and keeps its root element so that XPath queries run relative to it.
 * InsertNode writes to the file at once, while SetNodeValue changes only memory until Save is
 * called. Both loaders set XmlResolver to null, so no external DTDs or entities are fetched. The
 * parameterless constructor leaves xmlDoc and root null, so CreateXmlElement must run before any
 * query.
 */
namespace DallaTix.App_Code
{
    using System;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// xml操作类
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// XMLDoc.
        /// </summary>
        public XmlDocument xmlDoc { get; set; }

        /// <summary>
        /// The root.
        /// </summary>
        private XmlElement root = null;
        /// <summary>
        /// The file that Save and InsertNode write to; it stays empty when the document came from
        /// text.
        /// </summary>
        private string filePath = string.Empty;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="xmlFilePath">Xml file path.</param>
        public XmlHelper(string xmlFilePath)
        {
            this.filePath = xmlFilePath;
            this.CreateXMLElement();
        }

        public XmlHelper()
        {
            
        }

        /// <summary>
        /// 根据XPATH获取
        /// </summary>
        /// <returns>The node.</returns>
        /// <param name="xPath">X path.</param>
        public XmlNode GetNode(string xPath)
        {
            // The XPath is evaluated against the root element and gives null on no match; a null
            // root, such as after loading a missing file, throws here.
            return root.SelectSingleNode(xPath);
        }


        /// <summary>
        /// 根据xPath获取节点值
        /// </summary>
        /// <returns>The node value.</returns>
        /// <param name="xPath">X path.</param>
        public string GetNodeValue(string xPath)
        {
            // Any failure, including a malformed XPath or a null root, gives an empty string, just
            // as a missing node does, so callers cannot tell the two apart.
            try
            {
                var xn = root.SelectSingleNode(xPath);
                return xn == null ? string.Empty : xn.InnerText;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// 插入节点.
        /// </summary>
        /// <param name="parentNodeName">Parent node name.</param>
        /// <param name="elementName">Element name.</param>
        /// <param name="value">Value.</param>
        public void InsertNode(string parentNodeName, string elementName, string value)
        {
            XmlElement element = this.xmlDoc.CreateElement(elementName);
            if (element == null)
            {
                return;
            }
            element.InnerText = value;
            // The parent is found by XPath relative to root, so "Settings" means a child element
            // of the root; if nothing matches, AppendChild on null throws before anything is
            // saved.
            var parentNode = this.GetNode(parentNodeName);
            parentNode.AppendChild(element);
            this.xmlDoc.Save(this.filePath);
        }


        /// <summary>
        /// 设置节点值.
        /// </summary>
        /// <param name="xPath">X path.</param>
        /// <param name="value">Value.</param>
        public void SetNodeValue(string xPath, string value)
        {
            var xn = root.SelectSingleNode(xPath);
            // A path that matches nothing is ignored silently.
            if (xn != null)
            {
                xn.InnerText = value;
            }
        }


        /// <summary>
        /// 保存.
        /// </summary>
        public void Save()
        {
            this.xmlDoc.Save(this.filePath);
        }


        public void CreateXmlElement(string xmlText)
        {
            if (string.IsNullOrEmpty(xmlText))
            {
                return;
            }
            this.xmlDoc = new XmlDocument();
            this.xmlDoc.XmlResolver = null;
            // Text that is not well-formed makes LoadXml throw, and the new empty document has
            // already replaced the old one.
            this.xmlDoc.LoadXml(xmlText);
            this.root = xmlDoc.DocumentElement;
        }

        #region CreateXMLElement().

        private void CreateXMLElement()
        {
            this.xmlDoc = new XmlDocument();
            this.xmlDoc.XmlResolver = null;
            // A missing file leaves the document empty and root null, with no error raised.
            if (File.Exists(this.filePath))
            {
                this.xmlDoc.Load(this.filePath);
            }
            this.root = this.xmlDoc.DocumentElement;
        }

        #endregion
    }
}
