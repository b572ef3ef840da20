/*
 * Stores a photo attached to a flight as a row of the LOGPHOTOS table, with the flight linked
 * through XID. Mapped properties read and write columns through GetField and SetField. For action
 * logging, EnsureListedIn adds the photo and then its flight to a dictionary keyed by GLOBALID,
 * and AppendAsChildToXmlElement writes the photo as a DATAITEM element whose children are named
 * after the columns.
 */
using System.Collections.Generic;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{
    [MapTo("LOGPHOTOS")]
    public class LogPhoto : CSObject<LogPhoto, int>, IActionLoggable
    {
        #region implements IActionLoggable
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // A photo already listed is skipped, and with it its flight, so each object is added
            // once.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                pObjectListDictionary[GLOBALID] = this;
                if (this.Flight != null)
                {
                    this.Flight.EnsureListedIn(pObjectListDictionary);
                }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            // Child names follow the table columns, so the file name is written under
            // PHOTOFILENAME and the flight under XID; the item joins the list element last.
            var lDataItemElem = pDocument.CreateElement("DATAITEM");
            lDataItemElem.SetAttribute("WHAT", "LOGPHOTOS");

            var lElem = pDocument.CreateElement("GLOBALID_OF_ID");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            lDataItemElem.AppendChild(lElem);

            lElem = pDocument.CreateElement("XID");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Flight)));
            lDataItemElem.AppendChild(lElem);

            lElem = pDocument.CreateElement("UNIQUENAME");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(UniqueName)));
            lDataItemElem.AppendChild(lElem);

            lElem = pDocument.CreateElement("PHOTOFILENAME");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(FileName)));
            lDataItemElem.AppendChild(lElem);

            lElem = pDocument.CreateElement("DESCRIPTION");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Description)));
            lDataItemElem.AppendChild(lElem);

            pObjectListElement.AppendChild(lDataItemElem);
        }
        #endregion implements IActionLoggable

        #region mapped properties
        [MapTo("ID")]
        [Identity]
        public int ID
        {
            get { return (int)base.GetField("ID"); }
        }

        [NullValue("")]
        [MapTo("GLOBALID_OF_ID")]
        public string GLOBALID
        {
            // Kept in the GLOBALID_OF_ID column and used as the dictionary key in EnsureListedIn.
            get { return (string)base.GetField("GLOBALID"); }
            set { base.SetField("GLOBALID", value); }
        }

        [ManyToOne(LocalKey = "XID", ForeignKey = "XID")]
        public Flight Flight
        {
            // Joins this row's XID to the flight with the same XID.
            get { return ((Flight)base.GetField("Flight")); }
            set { base.SetField("Flight", value); }
        }

        [MapTo("UNIQUENAME")]
        [NullValue("")]
        public string UniqueName
        {
            get { return (string)base.GetField("UniqueName"); }
            set { base.SetField("UniqueName", value); }
        }

        /// <summary>
        /// The property FileName is stored in the PHOTOFILENAME column.
        /// </summary>
        [MapTo("PHOTOFILENAME")]
        [NullValue("")]
        public string FileName
        {
            get { return (string)base.GetField("FileName"); }
            set { base.SetField("FileName", value); }
        }

        [NullValue("")]
        [MapTo("DESCRIPTION")]
        public string Description
        {
            get { return (string)base.GetField("Description"); }
            set { base.SetField("Description", value); }
        }
        #endregion mapped properties

        #region public methods
        /// <summary>
        /// Clears the flight and the text fields and returns the same instance for chaining; ID and
        /// GLOBALID are untouched.
        /// </summary>
        public LogPhoto PopulateDefaultValues()
        {
            this.Flight = null;
            this.UniqueName = "";
            this.FileName = "";
            this.Description = "";

            return this;
        }

        /// <summary>
        /// Copies only the three text fields; the target's ID, GLOBALID and Flight keep their
        /// values.
        /// </summary>
        public static void CopyDataExceptFlight(LogPhoto fromLogPhoto, LogPhoto toLogPhoto)
        {
            toLogPhoto.UniqueName = fromLogPhoto.UniqueName;
            toLogPhoto.FileName = fromLogPhoto.FileName;
            toLogPhoto.Description = fromLogPhoto.Description;
        }
        #endregion public methods
    }
}
