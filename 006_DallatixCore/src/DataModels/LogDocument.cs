/*
 * Stores a file attached to a flight as a row of the LOGDOCUMENTS table and classifies such files
 * by extension. Mapped properties read and write columns through GetField and SetField, with the
 * flight linked through XID. For action logging, EnsureListedIn adds the document and then its
 * flight to a dictionary keyed by GLOBALID, and AppendAsChildToXmlElement writes the document as a
 * DATAITEM element whose children are named after the columns. GetFileTypeVariantByFileName maps
 * one name to a FileTypeVariants value, and ParseNbByFileTypes counts a set of paths per value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using System.Xml;
using System.IO;

namespace Dallatix.Core.DataModels
{
    [MapTo("LOGDOCUMENTS")]
    public class LogDocument : CSObject<LogDocument, int>, IActionLoggable
    {
        /// <summary>
        /// http://www.iana.org/assignments/media-types/media-types.xhtml
        /// </summary>
        public enum FileTypeVariants
        {
            /// <summary>
            /// Any extension the classifier does not list ends up as Other.
            /// </summary>
            Other = 0,
            Image,
            PDF,
            WordDocument
        };


        #region implements IActionLoggable
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // A document already listed is skipped, and with it its flight, so repeated calls add
            // each object once.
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
            // Child names follow the table columns, so the file name is written under FILEPATH and
            // the flight under XID; the item joins the list element only after all children are
            // added.
            var lDataItemElem = pDocument.CreateElement("DATAITEM");
            lDataItemElem.SetAttribute("WHAT", "LOGDOCUMENTS");

            var lElem = pDocument.CreateElement("GLOBALID_OF_ID");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            lDataItemElem.AppendChild(lElem);

            lElem = pDocument.CreateElement("XID");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Flight)));
            lDataItemElem.AppendChild(lElem);

            lElem = pDocument.CreateElement("UNIQUENAME");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(UniqueName)));
            lDataItemElem.AppendChild(lElem);

            lElem = pDocument.CreateElement("FILEPATH");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(FileName)));
            lDataItemElem.AppendChild(lElem);

            lElem = pDocument.CreateElement("DESCRIPTION");
            lElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Description)));
            lDataItemElem.AppendChild(lElem);

            pObjectListElement.AppendChild(lDataItemElem);
        }
        #endregion implements IActionLoggable

        #region mapped properties
        [Identity]
        [MapTo("ID")]
        public int ID
        {
            // Identity column with a getter only; the value comes from the stored row.
            get { return (int)base.GetField("ID"); }
        }

        /// <summary>
        /// The property GLOBALID lives in the GLOBALID_OF_ID column, while GetField and SetField
        /// use the property name; it is also the key used by EnsureListedIn.
        /// </summary>
        [NullValue("")]
        [MapTo("GLOBALID_OF_ID")]
        public string GLOBALID
        {
            get { return (string)base.GetField("GLOBALID"); }
            set { base.SetField("GLOBALID", value); }
        }

        /// <summary>
        /// Joins this row's XID to the flight with the same XID.
        /// </summary>
        [ManyToOne(LocalKey = "XID", ForeignKey = "XID")]
        public Flight Flight
        {
            get { return ((Flight)base.GetField("Flight")); }
            set { base.SetField("Flight", value); }
        }

        [NullValue("")]
        [MapTo("UNIQUENAME")]
        public string UniqueName
        {
            get { return (string)base.GetField("UniqueName"); }
            set { base.SetField("UniqueName", value); }
        }

        [NullValue("")]
        [MapTo("FILEPATH")]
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
        /// GLOBALID are left as they are.
        /// </summary>
        public LogDocument PopulateDefaultValues()
        {
            this.Flight = null;
            this.UniqueName = "";
            this.FileName = "";
            this.Description = "";

            return this;
        }

        /// <summary>
        /// Return the File Types variant of the step by filename.
        /// </summary>
        /// <param name="pFileName">Original File Name</param>
        /// <returns></returns>
        public static LogDocument.FileTypeVariants GetFileTypeVariantByFileName(string pFileName)
        {
            // Other stays the answer for null, blank, extension-less or unlisted names.
            var tr = LogDocument.FileTypeVariants.Other;
            var ext = string.Empty;
            if (string.IsNullOrWhiteSpace(pFileName) == false)
            {
                // The extension is trimmed, stripped of its dot and lower-cased, so "Scan.JPEG"
                // gives "jpeg" and thus Image.
                ext = Path.GetExtension(pFileName).Trim().TrimStart(new[] { '.' }).ToLowerInvariant();
            }


            switch (ext)
            {
                case "jpg":
                case "jpeg":
                case "gif":
                case "bmp":
                case "png":
                case "tif":
                case "tiff":
                    tr = LogDocument.FileTypeVariants.Image;
                    break;

                case "doc":
                case "docx":
                case "rtf":
                    tr = LogDocument.FileTypeVariants.WordDocument;
                    break;

                case "pdf":
                    tr = LogDocument.FileTypeVariants.PDF;
                    break;
            }

            return tr;
        }


        public static Dictionary<FileTypeVariants, int> ParseNbByFileTypes(string[] pFilePaths)
        {
            // Each path is classified, then counted per variant; only variants that occur become
            // keys, so "a.pdf", "b.PNG" and "c.png" give PDF 1 and Image 2.
            return pFilePaths.Select(x => LogDocument.GetFileTypeVariantByFileName(x))
                .GroupBy(
                    ft => ft,
                    ft => ft,
                    (ft, fts) => new
                        {
                            FT = ft,
                            NbByFileType = fts.Count()
                        }
                )
                .ToDictionary(
                    x => x.FT, x => x.NbByFileType
                );
        }

        /// <summary>
        /// Copies only the three text fields; the target's ID, GLOBALID and Flight keep their
        /// values.
        /// </summary>
        public static void CopyDataExceptFlight(LogDocument fromLogDocument, LogDocument toLogDocument)
        {
            toLogDocument.UniqueName = fromLogDocument.UniqueName;
            toLogDocument.FileName = fromLogDocument.FileName;
            toLogDocument.Description = fromLogDocument.Description;
        }
        #endregion public methods
    }
}
