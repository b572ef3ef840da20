/*
 * Maps one row of the ETCPHOTOS table to an object through Vici.CoolStorage. A photo has a unique
 * name, a file name and a description, plus the GLOBALID used for export. EnsureListedIn adds the
 * photo to an export dictionary keyed by GLOBALID, and AppendAsChildToXmlElement writes it as a
 * DATAITEM element whose child elements use the column names. PopulateDefaultValues blanks the
 * three text fields and returns the instance. Properties and columns are named differently here,
 * so GetField and SetField use the property name while the XML uses the column name.
 */
using Vici.CoolStorage;
using System.Xml;
using System.Collections.Generic;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.DataModels
{
    [MapTo("ETCPHOTOS")]
    public partial class EtcPhoto : CSObject<EtcPhoto, int>, IActionLoggable
    {
        public EtcPhoto()
        {
        }

        /// <summary>
        /// A photo references no other objects, so this only adds itself, and it keeps whichever
        /// object was listed first under a given GLOBALID.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement dataItem = pDocument.CreateElement("DATAITEM");
            dataItem.SetAttribute("WHAT", "ETCPHOTOS");

            XmlElement valueElement;

            valueElement = pDocument.CreateElement("GLOBALID_OF_ID");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataItem.AppendChild(valueElement);

            // The element names follow the columns, not the properties: UniqueName is written as
            // UNIQUENAME and FileName as PHOTOFILENAME.
            valueElement = pDocument.CreateElement("UNIQUENAME");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.UniqueName)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("PHOTOFILENAME");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FileName)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("DESCRIPTION");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Description)));
            dataItem.AppendChild(valueElement);

            pObjectListElement.AppendChild(dataItem);
        }

        [Identity]
        [MapTo("ID")]
        public int ID
        {
            get
            {
                return (int)GetField("ID");
            }
        }

        [MapTo("GLOBALID_OF_ID")]
        [NullValue("")]
        public string GLOBALID
        {
            get
            {
                return (string)GetField("GLOBALID");
            }
            set
            {
                SetField("GLOBALID", value);
            }
        }

        [MapTo("UNIQUENAME")]
        [NullValue("")]
        public string UniqueName
        {
            get
            {
                return (string)GetField("UniqueName");
            }
            set
            {
                SetField("UniqueName", value);
            }
        }

        /// <summary>
        /// The property is called FileName, but its column is PHOTOFILENAME, and the field key
        /// passed to GetField and SetField is the property name "FileName".
        /// </summary>
        [MapTo("PHOTOFILENAME")]
        [NullValue("")]
        public string FileName
        {
            get
            {
                return (string)GetField("FileName");
            }
            set
            {
                SetField("FileName", value);
            }
        }

        [NullValue("")]
        [MapTo("DESCRIPTION")]
        public string Description
        {
            get
            {
                return (string)GetField("Description");
            }
            set
            {
                SetField("Description", value);
            }
        }

        /// <summary>
        /// All three text fields become "", which this type treats as NULL, while ID and GLOBALID
        /// are left alone.
        /// </summary>
        public EtcPhoto PopulateDefaultValues()
        {
            UniqueName = "";
            FileName = "";
            Description = "";
            return this;
        }
    }
}
