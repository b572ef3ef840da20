/*
 * Maps rows of the LOGPHOTOS table to objects through Vici CoolStorage, with an optional
 * many-to-one link to a Flight via XID. The members follow the same pattern as LogDocument.
 * EnsureListedIn adds the photo and its Flight to a dictionary keyed by GLOBALID.
 * AppendAsChildToXmlElement then writes the photo as a DATAITEM element whose child names match
 * the mapped columns, with PHOTOFILENAME in place of FILEPATH.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core.DataModels
{
    [MapTo("LOGPHOTOS")]
    public class LogPhoto : CSObject<LogPhoto, Int32>, IActionLoggable
    {
        #region Primitives
        /// <summary>
        /// Identity column filled by the database, so only a getter is exposed.
        /// </summary>
        [MapTo("ID")]
        [Identity]
        public Int32 ID //Primary Key, Identity
        {
            get { return (int)GetField("ID"); }
        }

        /// <summary>
        /// GetField/SetField use the property name "GLOBALID", not the column name GLOBALID_OF_ID.
        /// </summary>
        [MapTo("GLOBALID_OF_ID")]
        [NullValue("")]
        public string GLOBALID //REPORT/GLOBALID = GLOBALID_OF_ID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        [MapTo("UNIQUENAME")]
        [NullValue("")]
        public string UniqueName {
            get { return (string)GetField("UniqueName"); }
            set { SetField("UniqueName", value); }
        }

        [MapTo("PHOTOFILENAME")]
        [NullValue("")]
        public string FileName {
            get { return (string)GetField("FileName"); }
            set { SetField("FileName", value); }
        }

        [MapTo("DESCRIPTION")]
        [NullValue("")]
        public string Description {
            get { return (string)GetField("Description"); }
            set { SetField("Description", value); }
        }

        [MapTo("USAGETAG")]
        [NullValue("")]
        public string UsageTag {
            get { return (string)GetField("UsageTag"); }
            set { SetField("UsageTag", value); }
        }

        #endregion Primitives

        #region References
        /// <summary>
        /// Links to Flight by matching XID on both tables, and it is null when no flight is
        /// attached.
        /// </summary>
        [ManyToOne(LocalKey = "XID", ForeignKey = "XID")]
        public Flight Flight
        {
            get { return (Flight)GetField("Flight"); }
            set { SetField("Flight", value); }
        }
        #endregion References

        /// <summary>
        /// Blanks the text fields and detaches the flight but keeps GLOBALID. It returns this so
        /// the call can follow construction directly.
        /// </summary>
        public LogPhoto PopulateDefaultValues()
        {
            Flight = null;
            UniqueName = "";
            FileName = "";
            Description = "";
            UsageTag = "";
            return this;
        }

        /// <summary>
        /// Only the four text fields move across. ID, GLOBALID and the target's Flight are kept.
        /// </summary>
        public static void CopyDataExceptFlight(LogPhoto fromLogPhoto, LogPhoto toLogPhoto)
        {
            toLogPhoto.UniqueName = fromLogPhoto.UniqueName;
            toLogPhoto.FileName = fromLogPhoto.FileName;
            toLogPhoto.Description = fromLogPhoto.Description;
            toLogPhoto.UsageTag = fromLogPhoto.UsageTag;
        }

        #region interface IActionLoggable

        /// <summary>
        /// A GLOBALID already in the dictionary ends the call, which prevents duplicates and
        /// repeated walks through the same flight. The flight is visited only after the photo
        /// itself is added.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                pObjectListDictionary[GLOBALID] = this;
                if (this.Flight != null)
                {
                    this.Flight.EnsureListedIn(pObjectListDictionary);
                }
            }

        }

        /// <summary>
        /// Appends one DATAITEM tagged WHAT="LOGPHOTOS" to pObjectListElement, with each value
        /// converted by DataManager.ToXmlString before wrapping.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement logPhotoElement = pDocument.CreateElement("DATAITEM");
            logPhotoElement.SetAttribute("WHAT", "LOGPHOTOS");

            // Local IDs are optional, while GLOBALID_OF_ID below is written every time.
            if (pWithLocalIDs)
            {
                XmlElement localID = pDocument.CreateElement("ID");
                localID.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
                logPhotoElement.AppendChild(localID);
            }

            XmlElement globalID = pDocument.CreateElement("GLOBALID_OF_ID");
            globalID.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
            logPhotoElement.AppendChild(globalID);

            // The linked flight is written under XID in the same ID mode that pWithLocalIDs
            // selects.
            XmlElement foreignKey = pDocument.CreateElement("XID");
            foreignKey.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Flight, pWithLocalIDs)));
            logPhotoElement.AppendChild(foreignKey);

            XmlElement uniqueName = pDocument.CreateElement("UNIQUENAME");
            uniqueName.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(UniqueName)));
            logPhotoElement.AppendChild(uniqueName);

            // FileName is written under its mapped column name PHOTOFILENAME.
            XmlElement photoFileName = pDocument.CreateElement("PHOTOFILENAME");
            photoFileName.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(FileName)));
            logPhotoElement.AppendChild(photoFileName);

            XmlElement description = pDocument.CreateElement("DESCRIPTION");
            description.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Description)));
            logPhotoElement.AppendChild(description);

            XmlElement usageTag = pDocument.CreateElement("USAGETAG");
            usageTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(UsageTag)));
            logPhotoElement.AppendChild(usageTag);

            pObjectListElement.AppendChild(logPhotoElement);
        }

        #endregion interface IActionLoggable
    }
}
