/*
 * Maps rows of the PAPERLOGSCANS table through the CoolStorage ORM. Each row holds a SCANCONTENTS
 * text, an optional TextLookup in SORTONME and an optional EtcPhoto in SCANPHOTO. EnsureListedIn
 * collects the object and its two related objects into a dictionary keyed by global ID.
 * AppendAsChildToXmlElement turns the object into one DATAITEM element whose children are named
 * after the mapped columns.
 */
namespace Dallatix.Core.DataModels
{
    using System.Collections.Generic;
    using System.Xml;
    using Vici.CoolStorage;

    [MapTo("PAPERLOGSCANS")]
    public class PaperLogScan : CSObject<PaperLogScan, int>, IActionLoggable
    {
        #region IActionLoggable Members

        /// <summary>
        /// Lists this scan under its GLOBALID, then follows SORTONME and SCANPHOTO. Each related
        /// object runs the same check, so one already in the dictionary is neither added again nor
        /// walked again. GLOBALID must not be null, because Dictionary rejects null keys.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;

                // The object cast makes each null test a reference comparison, independent of any
                // == overload on the related types.
                if ((object)this.SORTONME != null) this.SORTONME.EnsureListedIn(pObjectListDictionary);
                if ((object)this.SCANPHOTO != null) this.SCANPHOTO.EnsureListedIn(pObjectListDictionary);
            }
        }

        /// <summary>
        /// Leaves pBlobList unchanged, since this class maps no byte-array column.
        /// </summary>
        public void AppendAsChildToXmlElement(
            XmlDocument pDocument,
            XmlElement pObjectListElement,
            bool pWithLocalIDs,
            List<(string, string, string)> pBlobList)
        {
            XmlElement newDataItem = pDocument.CreateElement("DATAITEM");
            newDataItem.SetAttribute("WHAT", "PAPERLOGSCANS");
            XmlElement newChild;

            // Here the key column is XID, and it is emitted only when local IDs are wanted;
            // GLOBALID_OF_XID is written in every case.
            if (pWithLocalIDs)
            {
                newChild = pDocument.CreateElement("XID");
                newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
                newDataItem.AppendChild(newChild);
            }

            // GLOBALID is not nullable
            newChild = pDocument.CreateElement("GLOBALID_OF_XID");
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
            newDataItem.AppendChild(newChild);

            // SORTONME is nullable
            newChild = pDocument.CreateElement("SORTONME");
            // The links use the same pWithLocalIDs choice as this item's own key, so both kinds of
            // identifier stay consistent within one DATAITEM.
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SORTONME, pWithLocalIDs)));
            newDataItem.AppendChild(newChild);

            // SCANCONTENTS is not nullable
            newChild = pDocument.CreateElement("SCANCONTENTS");
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SCANCONTENTS)));
            newDataItem.AppendChild(newChild);

            // SCANPHOTO is nullable
            newChild = pDocument.CreateElement("SCANPHOTO");
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SCANPHOTO, pWithLocalIDs)));
            newDataItem.AppendChild(newChild);

            // The item is attached to the list element only after all four or five children are
            // built.
            pObjectListElement.AppendChild(newDataItem);
        }

        #endregion

        #region Properties

        // Identity
        [MapTo("XID")]
        [Identity]
        public int ID => (int)this.GetField("ID");

        // All business classes should have this property so that objects can be identified globally across servers, not just within one server.
        [MapTo("GLOBALID_OF_XID")]
        [NullValue("")]
        public string GLOBALID
        {
            get => (string)this.GetField("GLOBALID");
            set => this.SetField("GLOBALID", value);
        }

        /// <summary>
        /// The local SORTONME column refers to TEXTLOOKUPID in TextLookup.
        /// </summary>
        [ManyToOne(
            LocalKey = "SORTONME",
            ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SORTONME
        {
            get => (TextLookup)this.GetField("SORTONME");
            set => this.SetField("SORTONME", value);
        }

        [MapTo("SCANCONTENTS")]
        [NullValue("")]
        public string SCANCONTENTS
        {
            get => (string)this.GetField("SCANCONTENTS");
            set => this.SetField("SCANCONTENTS", value);
        }

        /// <summary>
        /// The local SCANPHOTO column refers to the ID key of EtcPhoto.
        /// </summary>
        [ManyToOne(
            LocalKey = "SCANPHOTO",
            ForeignKey = "ID")]
        public EtcPhoto SCANPHOTO
        {
            get => (EtcPhoto)this.GetField("SCANPHOTO");
            set => this.SetField("SCANPHOTO", value);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Sets SCANCONTENTS to an empty string and both links to null, then returns this. The key
        /// and GLOBALID keep their values.
        /// </summary>
        public PaperLogScan PopulateDefaultValues()
        {
            this.SORTONME = null;
            this.SCANCONTENTS = "";
            this.SCANPHOTO = null;

            return this;
        }

        #endregion
    }
}
