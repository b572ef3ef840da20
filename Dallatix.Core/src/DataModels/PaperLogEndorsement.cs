/*
 * Maps rows of the PAPERLOGENDORSEMENTS table through the CoolStorage ORM. Each row holds an
 * endorsement text, an optional TextLookup in SORTONME and an optional EtcPhoto in SCANPHOTO.
 * EnsureListedIn gathers the object and both related objects into a dictionary keyed by global ID.
 * AppendAsChildToXmlElement writes the object as one DATAITEM element whose children are named
 * after the mapped columns.
 */
namespace Dallatix.Core.DataModels
{
    using System.Collections.Generic;
    using System.Xml;
    using Vici.CoolStorage;

    [MapTo("PAPERLOGENDORSEMENTS")]
    public class PaperLogEndorsement : CSObject<PaperLogEndorsement, int>, IActionLoggable
    {
        #region IActionLoggable Members

        /// <summary>
        /// Adds this endorsement under its GLOBALID, then walks into SORTONME and SCANPHOTO. An
        /// object already in the dictionary ends the walk, so shared or circular references are
        /// visited once. GLOBALID must not be null, because Dictionary rejects null keys.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;

                // Casting to object compares references directly and bypasses any == overload on
                // the related types.
                if ((object)this.SORTONME != null) this.SORTONME.EnsureListedIn(pObjectListDictionary);
                if ((object)this.SCANPHOTO != null) this.SCANPHOTO.EnsureListedIn(pObjectListDictionary);
            }
        }

        /// <summary>
        /// pBlobList is accepted to match the interface but left untouched, since no byte-array
        /// column is mapped here.
        /// </summary>
        public void AppendAsChildToXmlElement(
            XmlDocument pDocument,
            XmlElement pObjectListElement,
            bool pWithLocalIDs,
            List<(string, string, string)> pBlobList)
        {
            XmlElement newDataItem = pDocument.CreateElement("DATAITEM");
            newDataItem.SetAttribute("WHAT", "PAPERLOGENDORSEMENTS");
            XmlElement newChild;

            // The key column is XID, so the element names XID and GLOBALID_OF_XID match the mapped
            // columns. XID is written only when local IDs are requested.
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
            // Both related objects are rendered with the same pWithLocalIDs choice as this item's
            // own key.
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SORTONME, pWithLocalIDs)));
            newDataItem.AppendChild(newChild);

            // ENDORSEMENT is not nullable
            newChild = pDocument.CreateElement("ENDORSEMENT");
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ENDORSEMENT)));
            newDataItem.AppendChild(newChild);

            // SCANPHOTO is nullable
            newChild = pDocument.CreateElement("SCANPHOTO");
            newChild.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SCANPHOTO, pWithLocalIDs)));
            newDataItem.AppendChild(newChild);

            // The finished item is attached only after all of its children are in place.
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
        /// Joins the local SORTONME column to TEXTLOOKUPID on the TextLookup side.
        /// </summary>
        [ManyToOne(
            LocalKey = "SORTONME",
            ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SORTONME
        {
            get => (TextLookup)this.GetField("SORTONME");
            set => this.SetField("SORTONME", value);
        }

        [MapTo("ENDORSEMENT")]
        [NullValue("")]
        public string ENDORSEMENT
        {
            get => (string)this.GetField("ENDORSEMENT");
            set => this.SetField("ENDORSEMENT", value);
        }

        /// <summary>
        /// Joins the local SCANPHOTO column to the ID key of EtcPhoto.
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
        /// Clears the text and both links, then returns this for chaining. ID and GLOBALID are not
        /// touched.
        /// </summary>
        public PaperLogEndorsement PopulateDefaultValues()
        {
            this.SORTONME = null;
            this.ENDORSEMENT = "";
            this.SCANPHOTO = null;

            return this;
        }

        #endregion
    }
}
