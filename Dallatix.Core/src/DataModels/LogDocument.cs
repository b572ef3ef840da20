/*
 * Maps rows of the LOGDOCUMENTS table to objects through Vici CoolStorage, with an optional
 * many-to-one link to a Flight via XID. Static helpers sort file names into coarse file-type
 * groups and count how many names fall in each group. The IActionLoggable members first gather a
 * document and its Flight into a dictionary keyed by GLOBALID. They then write the document as a
 * DATAITEM XML element whose child names match the mapped column names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core.DataModels
{
    [MapTo("LOGDOCUMENTS")]
    public class LogDocument : CSObject<LogDocument, Int32>, IActionLoggable
    {
        #region Primitives
        /// <summary>
        /// Identity column set by the database, so the property is read-only here.
        /// </summary>
        [MapTo("ID")]
        [Identity]
        public Int32 ID //Primary Key, Identity
        {
            get { return (int)GetField("ID"); }
        }

        /// <summary>
        /// Property name and column name differ, so GetField/SetField use the property name
        /// "GLOBALID", not GLOBALID_OF_ID.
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

        [MapTo("FILEPATH")]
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
        /// Joins through the XID column on both sides, and it can be null when no flight is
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
        /// Clears the flight link and blanks the text fields but leaves GLOBALID as it is. It
        /// returns the same instance so the call can be chained after creation.
        /// </summary>
        public LogDocument PopulateDefaultValues()
        {
            Flight = null;
            UniqueName = "";
            FileName = "";
            Description = "";
            UsageTag = "";
            return this;
        }

        #region File types
        public enum FileTypeVariants
        {
            Other,
            Image,
            PDF,
            WordDocument,
        }

        /// <summary>
        /// Only the last extension counts, compared without its dot, surrounding spaces or case.
        /// For example "Scan.JPEG" gives "jpeg", which maps to Image. Null, blank or extension-less
        /// names leave the extension empty, which falls to Other.
        /// </summary>
        public static FileTypeVariants GetFileTypeVariantByFileName(string pFileName)
        {
            FileTypeVariants returnedValue = FileTypeVariants.Other;

            string extension = string.Empty;
            if (!string.IsNullOrWhiteSpace(pFileName))
            {
                extension = System.IO.Path.GetExtension(pFileName).Trim().TrimStart('.').ToLowerInvariant();
            }

            switch (extension)
            {
                case "jpg":
                case "gif":
                case "bmp":
                case "png":
                case "tif":
                case "jpeg":
                case "tiff":
                    returnedValue = FileTypeVariants.Image;
                    break;
                case "doc":
                case "rtf":
                case "docx":
                    returnedValue = FileTypeVariants.WordDocument;
                    break;
                case "pdf":
                    returnedValue = FileTypeVariants.PDF;
                    break;
                default:
                    returnedValue = FileTypeVariants.Other;
                    break;
            }
            return returnedValue;
        }

        /// <summary>
        /// Keys exist only for variants that occur. For example ["a.pdf", "b.PNG", "c.png"] gives
        /// {PDF: 1, Image: 2}, with no Other or WordDocument entry.
        /// </summary>
        public static Dictionary<FileTypeVariants, int> ParseNbByFileTypes(string[] pFilePaths)
        {
            return pFilePaths
                .Select(x => GetFileTypeVariantByFileName(x))
                .GroupBy(
                   ft => ft,
                   ft => ft,
                   (ft, fts) => new { FT = ft, NbByFileType = fts.Count() }
                )
                .ToDictionary(x => x.FT, x => x.NbByFileType);

        }
        #endregion File types

        /// <summary>
        /// Copies the four text fields only. ID, GLOBALID and the Flight link on the target stay as
        /// they were.
        /// </summary>
        public static void CopyDataExceptFlight(LogDocument fromLogDocument, LogDocument toLogDocument)
        {
            toLogDocument.UniqueName = fromLogDocument.UniqueName;
            toLogDocument.FileName = fromLogDocument.FileName;
            toLogDocument.Description = fromLogDocument.Description;
            toLogDocument.UsageTag = fromLogDocument.UsageTag;
        }

        #region interface IActionLoggable

        /// <summary>
        /// The ContainsKey check keeps the first entry for a GLOBALID and stops the walk when an
        /// object is reached again. The linked Flight is listed only when this document was newly
        /// added.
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
        /// Builds one DATAITEM tagged WHAT="LOGDOCUMENTS" and appends it to pObjectListElement.
        /// Every value passes through DataManager.ToXmlString and is wrapped by
        /// CreateTextNodeOrCDataSection.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement logDocumentElement = pDocument.CreateElement("DATAITEM");
            logDocumentElement.SetAttribute("WHAT", "LOGDOCUMENTS");

            // The database-local ID is written only on request. GLOBALID_OF_ID is always written,
            // as the identifier that does not depend on one database.
            if (pWithLocalIDs)
            {
                XmlElement localID = pDocument.CreateElement("ID");
                localID.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
                logDocumentElement.AppendChild(localID);
            }

            XmlElement globalID = pDocument.CreateElement("GLOBALID_OF_ID");
            globalID.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
            logDocumentElement.AppendChild(globalID);

            // The flight reference is stored under the XID join column, and pWithLocalIDs is
            // passed on so the flight is written in the same ID mode.
            XmlElement foreignKey = pDocument.CreateElement("XID");
            foreignKey.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Flight, pWithLocalIDs)));
            logDocumentElement.AppendChild(foreignKey);

            XmlElement uniqueName = pDocument.CreateElement("UNIQUENAME");
            uniqueName.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(UniqueName)));
            logDocumentElement.AppendChild(uniqueName);

            // The FileName property is stored under FILEPATH, its mapped column name.
            XmlElement filePath = pDocument.CreateElement("FILEPATH");
            filePath.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(FileName)));
            logDocumentElement.AppendChild(filePath);

            XmlElement description = pDocument.CreateElement("DESCRIPTION");
            description.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Description)));
            logDocumentElement.AppendChild(description);

            XmlElement usageTag = pDocument.CreateElement("USAGETAG");
            usageTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(UsageTag)));
            logDocumentElement.AppendChild(usageTag);

            pObjectListElement.AppendChild(logDocumentElement);
        }


        #endregion interface IActionLoggable
    }
}
