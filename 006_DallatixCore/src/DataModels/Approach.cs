/*
 * A CoolStorage-mapped row of the IAP table that ties a Flight, Airport, ApproachType and Runway
 * to three boolean flags and a comment. EnsureListedIn gathers this object and, recursively, its
 * non-null related objects into a dictionary keyed by GLOBALID. AppendAsChildToXmlElement writes
 * one DATAITEM element for this object, with each column as CDATA text from
 * DataManager.ToXmlString. PNPVis and IVis are read-only values taken from the linked
 * ApproachType, and CopyDataExceptFlight copies one approach's data onto another.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    [MapTo("IAP")]
    public class Approach : CSObject<Approach, Int32>, IActionLoggable
    {
        public const Int32 MAX_ALLOWED_NB_IAP = 99;

        public Approach()
                : base()
        { }

        /// <summary>
        /// An object whose GLOBALID is already a key is neither replaced nor walked again, so two
        /// objects sharing a GLOBALID collapse to whichever was added first.
        /// </summary>
        public void EnsureListedIn(Dictionary<String, IActionLoggable> pObjectListDictionary)
        {

            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                // Adding this object before visiting its relations matters: if a related object
                // leads back here, the key is already present and the recursion stops instead of
                // looping.
                pObjectListDictionary[this.GLOBALID] = this;
                if (this.Flight != null) this.Flight.EnsureListedIn(pObjectListDictionary);
                if (this.Airport != null) this.Airport.EnsureListedIn(pObjectListDictionary);
                if (this.ApproachType != null) this.ApproachType.EnsureListedIn(pObjectListDictionary);
                if (this.Runway != null) this.Runway.EnsureListedIn(pObjectListDictionary);
            }
        }


        /// <summary>
        /// The element names match the column names in the MapTo and ManyToOne attributes below.
        /// Related objects are handed to DataManager.ToXmlString whole, and whatever text it
        /// returns fills XID, AIRPORTID, IAPTYPEID and RWYID.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement rowElement;

            rowElement = pDocument.CreateElement("DATAITEM");
            rowElement.SetAttribute("WHAT", "IAP");

            XmlElement fieldElement;

            fieldElement = pDocument.CreateElement("GLOBALID_OF_IAPID");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("XID");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Flight)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("AIRPORTID");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Airport)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("IAPTYPEID");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ApproachType)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("RWYID");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Runway)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("ISAUTOLAND");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IsAutoland)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("ISMISSEDAPPROACH");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IsMissedApproach)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("ISGOAROUND");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IsGoAround)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("COMMENT");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Comment)));
            rowElement.AppendChild(fieldElement);

            // The row joins the list element only after every field child has been added.
            pObjectListElement.AppendChild(rowElement);
        }

        #region CoolStorage Fields

        /// <summary>
        /// There is no setter; the Identity attribute marks this column as the key the store
        /// assigns.
        /// </summary>
        [MapTo("IAPID")]
        [Identity()]
        public Int32 ID
        {
            get { return (Int32)this.GetField("ID"); }
        }

        /// <summary>
        /// NullValue("") makes a database NULL read back as an empty string rather than null.
        /// </summary>
        [MapTo("GLOBALID_OF_IAPID")]
        [NullValue("")]
        public String GLOBALID
        {
            get { return (String)this.GetField("GLOBALID"); }
            set { this.SetField("GLOBALID", value); }
        }

        /// <summary>
        /// Joins this row's XID column to the XID column of the Flight table; the code treats a
        /// missing link as null.
        /// </summary>
        [ManyToOne(LocalKey="XID", ForeignKey="XID")]
        public Flight Flight 
        { 
            get { return (Flight)this.GetField("Flight"); } 
            set { this.SetField("Flight", value); } 
        }

        [ManyToOne(LocalKey="AIRPORTID", ForeignKey="AIRPORTID")]
        public Airport Airport
        {
            get { return (Airport)this.GetField("Airport"); }
            set { this.SetField("Airport", value); }
        }

        [ManyToOne(LocalKey="IAPTYPEID", ForeignKey="IAPTYPEID")]
        public ApproachType ApproachType
        {
            get { return (ApproachType)this.GetField("ApproachType"); }
            set { this.SetField("ApproachType", value); }
        }

        [ManyToOne(LocalKey="RWYID", ForeignKey="RWYID")]
        public Runway Runway
        {
            get { return (Runway)this.GetField("Runway"); }
            set { this.SetField("Runway", value); }
        }

        /// <summary>
        /// NullValue(false) makes a NULL flag read back as false; the same holds for the two flags
        /// below.
        /// </summary>
        [MapTo("ISAUTOLAND")]
        [NullValue(false)]
        public Boolean IsAutoland
        {
            get { return (Boolean)this.GetField("IsAutoland"); }
            set { this.SetField("IsAutoland", value); }
        }

        [MapTo("ISMISSEDAPPROACH")]
        [NullValue(false)]
        public Boolean IsMissedApproach
        {
            get { return (Boolean)this.GetField("IsMissedApproach"); }
            set { this.SetField("IsMissedApproach", value); }
        }

        [MapTo("ISGOAROUND")]
        [NullValue(false)]
        public Boolean IsGoAround
        {
            get { return (Boolean)this.GetField("IsGoAround"); }
            set { this.SetField("IsGoAround", value); }
        }

        [MapTo("COMMENT")]
        [NullValue("")]
        public String Comment
        {
            get { return (String)this.GetField("Comment"); }
            set { this.SetField("Comment", value); }
        }
        #endregion

        #region ICoreDataModel Methods

        /// <summary>
        /// Clears the relations, flags and comment but leaves GLOBALID and ID untouched, then
        /// returns this so the call can be chained.
        /// </summary>
        public Approach PopulateDefaultValues()
        {
            this.Flight = null;
            this.Airport = null;
            this.ApproachType = null;
            this.Runway = null;
            this.IsAutoland = this.IsMissedApproach = this.IsGoAround = false;
            this.Comment = "";

            return this;
        }

        #endregion ICoreDataModel Methods

        /// <summary>
        /// Passes the linked type's value through unchanged, so an empty value on the type comes
        /// back as "". Without a linked type the result is "V".
        /// </summary>
        public String PNPVis
        {
            get
            {
                string pnpvis = "V";
                if (ApproachType != null)
                {
                    pnpvis = this.ApproachType.PNPVis;
                }
                return pnpvis;
            }
        }

        /// <summary>
        /// Collapses the type's PNPVis to two values: "V" only when it equals "V" exactly, and "I"
        /// for anything else, an empty string included. Without a linked type the result is "V".
        /// </summary>
        public String IVis
        {
            get
            {
                string ivis = "V";
                if (ApproachType != null)
                {
                    ivis = (ApproachType.PNPVis != "V" ? "I" : "V");
                }
                return ivis;
            }
        }

        /// <summary>
        /// Related objects are copied by reference, so both approaches end up pointing at the same
        /// Airport, ApproachType and Runway instances. ID, GLOBALID and Flight on the target stay
        /// as they were, and nothing is saved here.
        /// </summary>
        public static void CopyDataExceptFlight(Approach fromApproach, Approach toApproach)
        {
            toApproach.Airport = fromApproach.Airport;
            toApproach.ApproachType = fromApproach.ApproachType;
            toApproach.Runway = fromApproach.Runway;
            toApproach.IsAutoland = fromApproach.IsAutoland;
            toApproach.IsMissedApproach = fromApproach.IsMissedApproach;
            toApproach.IsGoAround = fromApproach.IsGoAround;
            toApproach.Comment = fromApproach.Comment;

        }
    } // Approach declaration ends
}
