/*
 * Maps rows of the MILESTONESCANS table to objects through the CoolStorage ORM. Each object holds
 * a scan name, a file name, the raw image bytes and a blob identifier, and may be tied to one
 * Milestone. EnsureListedIn gathers the scan and its milestone into a shared dictionary keyed by
 * global ID. AppendAsChildToXmlElement then writes the scan as a DATAITEM element, keeping the
 * image bytes out of the XML and recording them in the blob list instead. GetBinaryDataFileName
 * writes the stored image to a file in the user files folder and returns that path.
 */
namespace Dallatix.Core.DataModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using Vici.CoolStorage;

    [MapTo("MILESTONESCANS")]
    public class MilestoneScan : CSObject<MilestoneScan, int>, IActionLoggable
    {
        #region IActionLoggable Members

        /// <summary>
        /// Lists this scan under its GLOBALID and then its milestone, so the dictionary ends up
        /// holding everything reachable from the starting object. GLOBALID must not be null,
        /// because Dictionary rejects null keys.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // The presence check ends the walk at any object already listed. This keeps duplicates
            // out and stops recursion if related objects point back at each other.
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;

                // Casting to object turns this into a plain reference check that bypasses any
                // overloaded == on the entity type.
                if ((object)this.MILESTONEID != null) this.MILESTONEID.EnsureListedIn(pObjectListDictionary);
            }
        }

        /// <summary>
        /// Adds one DATAITEM element for this scan under pObjectListElement. Its WHAT attribute
        /// names the table, and each child element is named after a mapped column.
        /// </summary>
        public void AppendAsChildToXmlElement(
            XmlDocument pDocument,
            XmlElement pObjectListElement,
            bool pWithLocalIDs,
            List<(string, string, string)> pBlobList)
        {
            XmlElement newDataItem = pDocument.CreateElement("DATAITEM");
            newDataItem.SetAttribute("WHAT", "MILESTONESCANS");
            XmlElement newChild;

            // The local integer ID is written only when requested, while GLOBALID_OF_ID is written
            // in every case.
            if (pWithLocalIDs)
            {
                newChild = pDocument.CreateElement("ID");
                newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
                newDataItem.AppendChild(newChild);
            }

            // GLOBALID is not nullable
            newChild = pDocument.CreateElement("GLOBALID_OF_ID");
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
            newDataItem.AppendChild(newChild);

            // MILESTONEID is nullable
            newChild = pDocument.CreateElement("MILESTONEID");
            // The milestone reference is rendered with the same pWithLocalIDs choice as this
            // object's own key.
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.MILESTONEID, pWithLocalIDs)));
            newDataItem.AppendChild(newChild);

            // SCANNAME is not nullable
            newChild = pDocument.CreateElement("SCANNAME");
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ScanName)));
            newDataItem.AppendChild(newChild);

            // FILENAME is not nullable
            newChild = pDocument.CreateElement("FILENAME");
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FileName)));
            newDataItem.AppendChild(newChild);

            // BLOBID_OF_SCANIMAGE is not nullable
            newChild = pDocument.CreateElement("BLOBID_OF_SCANIMAGE");
            // The SCANIMAGE bytes never go into the XML; only this identifier does.
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BlobIdOfScanImage)));
            newDataItem.AppendChild(newChild);

            pObjectListElement.AppendChild(newDataItem);
            // The tuple names the table, the column holding the bytes and this row's global ID,
            // which is what a reader needs to pair the image with this item. One entry is added
            // per call.
            pBlobList.Add(("MILESTONESCANS", "SCANIMAGE", this.GLOBALID));
        }

        #endregion

        #region Properties

        // Identity
        [MapTo("ID")]
        [Identity]
        public int ID => (int)this.GetField("ID");

        // All business classes should have this property so that objects can be identified globally across servers, not just within one server.
        [MapTo("GLOBALID_OF_ID")]
        [NullValue("")]
        public string GLOBALID
        {
            get => (string)this.GetField("GLOBALID");
            set => this.SetField("GLOBALID", value);
        }

        [ManyToOne(
            LocalKey = "MILESTONEID",
            ForeignKey = "MILESTONEID")]
        public Milestone MILESTONEID
        {
            get => (Milestone)this.GetField("MILESTONEID");
            set => this.SetField("MILESTONEID", value);
        }

        [MapTo("SCANNAME")]
        [NullValue("")]
        public string ScanName
        {
            get => (string)this.GetField("ScanName");
            set => this.SetField("ScanName", value);
        }

        [MapTo("FILENAME")]
        [NullValue("")]
        public string FileName
        {
            get => (string)this.GetField("FileName");
            set => this.SetField("FileName", value);
        }

        [MapTo("SCANIMAGE")]
        public byte[] ScanImage
        {
            get => (byte[])this.GetField("ScanImage");
            set => this.SetField("ScanImage", value);
        }

        [MapTo("BLOBID_OF_SCANIMAGE")]
        [NullValue("")]
        public string BlobIdOfScanImage
        {
            get => (string)this.GetField("BlobIdOfScanImage");
            set => this.SetField("BlobIdOfScanImage", value);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Resets the editable columns to empty strings or null and returns this, so the call can
        /// be chained after creation. ID and GLOBALID are left as they are.
        /// </summary>
        public MilestoneScan PopulateDefaultValues()
        {
            this.MILESTONEID = null;
            this.ScanName = "";
            this.FileName = "";
            this.ScanImage = null;
            this.BlobIdOfScanImage = "";

            return this;
        }

        /// <summary>
        /// Ensures that all of our "document" files are created on disk,
        /// and returns the file path of the main one.
        /// Or returns an empty string if this is not possible.
        /// </summary>
        /// <returns></returns>
        public string GetBinaryDataFileName()
        {
            string retVal = string.Empty;
            // A null FileName is treated like an empty one, and surrounding spaces are dropped.
            string baseOfFileName = (this.FileName ?? string.Empty).Trim();

            try
            {
                if (baseOfFileName != string.Empty)
                {
                    // Keeps only the last path segment; for example, "scans/page1.png" becomes
                    // "page1.png".
                    baseOfFileName = Path.GetFileName(baseOfFileName);
                }
            }
            catch (Exception)
            {
                // A name that Path rejects counts as no name, which leads to the empty result
                // below.
                baseOfFileName = string.Empty;
            }

            // Nothing is written unless there is both a usable name and image bytes; otherwise the
            // empty string is returned.
            if (baseOfFileName != string.Empty
                && this.ScanImage != null)
            {
                // ApplicationData is resolved from the TinyIoC container, so it must be registered
                // before this runs.
                ApplicationData pApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
                retVal = pApplicationData.GetFullPathInUserFilesFolder(baseOfFileName);
                try
                {
                    // WriteAllBytes replaces any existing file of that name, so each call rewrites
                    // the file with the current bytes.
                    File.WriteAllBytes(retVal, this.ScanImage);
                    pApplicationData.SpecialTreatmentForFileCreatedInDataFolder(retVal);
                }
                catch (Exception)
                {
                    // Any failure in the write or the follow-up step returns the empty string,
                    // even though a path was already computed.
                    retVal = string.Empty;
                }
            }

            return retVal;
        }

        #endregion
    }
}
