using System.Collections.Generic;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Row in REPORTSETTINGS holding one named parameter (PARNAME) and its value (PARVALUE), both
    /// stored as strings.
    /// </summary>
    [MapTo("REPORTSETTINGS")]
    public partial class ReportSetting : CSObject<ReportSetting, int>, IActionLoggable
    {
        public ReportSetting() : base()
        {
        }

        #region IActionLoggable members

        /// <summary>
        /// A setting has no related records, so only this object is listed, once per GLOBALID.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;
            }
        }

        /// <summary>
        /// Writes the local ID (only when pWithLocalIDs), the GLOBALID, the parameter name and the parameter value as CDATA children of one
        /// DATAITEM tagged REPORTSETTINGS.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement dataitemElem, dataitemChildElem;

            // Create the root element for this dataitem.
            dataitemElem = pDocument.CreateElement("DATAITEM");
            dataitemElem.SetAttribute("WHAT", "REPORTSETTINGS");

            // The local ID is written only when the caller asks for local ids.
            if (pWithLocalIDs)
            {
                dataitemChildElem = pDocument.CreateElement("ID");
                dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ID)));
                dataitemElem.AppendChild(dataitemChildElem);
            }

            // Create and append the GLOBALID_OF_ID element.
            dataitemChildElem = pDocument.CreateElement("GLOBALID_OF_ID");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the PARNAME element.
            dataitemChildElem = pDocument.CreateElement("PARNAME");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.PARNAME)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the PARVALUE element.
            dataitemChildElem = pDocument.CreateElement("PARVALUE");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.PARVALUE)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Append the dataitem element.
            pObjectListElement.AppendChild(dataitemElem);
        }

        #endregion

        #region Properties

        [Identity, MapTo("ID")]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        [MapTo("GLOBALID_OF_ID"), NullValue("")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        /// <summary>
        /// NullValue("") maps a database NULL to an empty string, so PARNAME and PARVALUE read as
        /// "" rather than null.
        /// </summary>
        [NullValue(""), MapTo("PARNAME")]
        public string PARNAME
        {
            get { return (string)GetField("PARNAME"); }
            set { SetField("PARNAME", value); }
        }

        [MapTo("PARVALUE"), NullValue("")]
        public string PARVALUE
        {
            get { return (string)GetField("PARVALUE"); }
            set { SetField("PARVALUE", value); }
        }

        #endregion

        /// <summary>
        /// Starts a new setting with an empty name and an empty value instead of nulls; returns
        /// this for chaining.
        /// </summary>
        public ReportSetting PopulateDefaultValues()
        {
            this.PARNAME = "";
            this.PARVALUE = "";
            return this;
        }

    }
}
