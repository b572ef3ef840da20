namespace Dallatix.Core.DataModels
{
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using Vici.CoolStorage;
    
    /// <summary>
    /// The data class for CfiSoloEndorsement records.
    /// </summary>
    [MapTo("CFISOLOENDORSEMENT")]
    public class CfiSoloEndorsement : CSObject<CfiSoloEndorsement, int>, IActionLoggable
    {
        /// <summary>
        /// Ensures this object is in the dictionary with its global ID as the key.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // The global id check comes before any recursion, so a record already listed is
            // skipped with its links; this stops repeat work and endless loops when linked records
            // point back to each other.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // The record is added before its links are visited, so a cycle that leads back
                // here finds the key and returns.
                pObjectListDictionary[GLOBALID] = (IActionLoggable)this;
                // Each link is optional; a null link adds nothing, and the record itself is still
                // listed.
                if (STUDENTNAME != null)
                {
                    STUDENTNAME.EnsureListedIn(pObjectListDictionary);
                }
                if (TYPEOFSOLO != null)
                {
                    TYPEOFSOLO.EnsureListedIn(pObjectListDictionary);
                }
                if (SCANPHOTO != null)
                {
                    SCANPHOTO.EnsureListedIn(pObjectListDictionary);
                }
            }
        }
        
        /// <summary>
        /// Appends this object as a DATAITEM to the given DATALIST element.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            // The element order below fixes the field order inside DATAITEM; readers that match by
            // position need the same order.
            XmlElement tDataItem = pDocument.CreateElement("DATAITEM");
            // The WHAT attribute carries the table name from MapTo, so a reader can pick the
            // record type.
            tDataItem.SetAttribute("WHAT", "CFISOLOENDORSEMENT");
            // Local ids are written only when asked for; without them the item is known only by
            // its global id.
            if (pWithLocalIDs)
            {
                XmlElement tLocalId = pDocument.CreateElement("XID");
                tLocalId.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
                tDataItem.AppendChild(tLocalId);
            }
            
            XmlElement tGlobalId = pDocument.CreateElement("GLOBALID_OF_XID");
            tGlobalId.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
            tDataItem.AppendChild(tGlobalId);
            
            XmlElement tTHEDATE = pDocument.CreateElement("THEDATE");
            tTHEDATE.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(THEDATE)));
            tDataItem.AppendChild(tTHEDATE);
            
            XmlElement tSTUDENTNAME = pDocument.CreateElement("STUDENTNAME");
            // Linked lookups are written through the same pWithLocalIDs flag, so a link is written
            // with the same kind of id as the record.
            tSTUDENTNAME.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(STUDENTNAME, pWithLocalIDs)));
            tDataItem.AppendChild(tSTUDENTNAME);
            
            XmlElement tTYPEOFSOLO = pDocument.CreateElement("TYPEOFSOLO");
            tTYPEOFSOLO.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TYPEOFSOLO, pWithLocalIDs)));
            tDataItem.AppendChild(tTYPEOFSOLO);
            
            XmlElement tEXPIRATIONDATE = pDocument.CreateElement("EXPIRATIONDATE");
            tEXPIRATIONDATE.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(EXPIRATIONDATE)));
            tDataItem.AppendChild(tEXPIRATIONDATE);
            
            XmlElement tMEMO = pDocument.CreateElement("MEMO");
            tMEMO.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(MEMO)));
            tDataItem.AppendChild(tMEMO);
            
            XmlElement tSCANPHOTO = pDocument.CreateElement("SCANPHOTO");
            // The photo is written only as a link here; pBlobList is not used in this method.
            tSCANPHOTO.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(SCANPHOTO, pWithLocalIDs)));
            tDataItem.AppendChild(tSCANPHOTO);
            
            pObjectListElement.AppendChild(tDataItem);
        }
        
		/// <summary>
		/// Simple get-only access to the ID field
		/// </summary>
		[MapTo("XID")]
		[Identity]
		public int ID
		{
			// The identity column is set by the database, so there is no setter.
			get {return (int)GetField("ID");}
		}
		
		/// <summary>
		/// Access to the GLOBALID field, which should hold a globally unique id
		/// </summary>
		[MapTo("GLOBALID_OF_XID")]
		[NullValue("")]
		public string GLOBALID
		{
			// With NullValue(""), an empty string and a database null are the same value here.
			get {return (string)GetField("GLOBALID");}
			set {SetField("GLOBALID", value);}
		}
		
		/// <summary>
		/// Access to the THEDATE field
		/// </summary>
		[MapTo("THEDATE")]
		public DateTime? THEDATE
		{
			get {return (DateTime?)GetField("THEDATE");}
			set {SetField("THEDATE", value);}
		}
		
		/// <summary>
		/// Access to the STUDENTNAME field
		/// </summary>
		[ManyToOne(LocalKey = "STUDENTNAME", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup STUDENTNAME
		{
			get {return (TextLookup)GetField("STUDENTNAME");}
			set {SetField("STUDENTNAME", value);}
		}
		
		/// <summary>
		/// Access to the TYPEOFSOLO field
		/// </summary>
		[ManyToOne(LocalKey = "TYPEOFSOLO", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup TYPEOFSOLO
		{
			get {return (TextLookup)GetField("TYPEOFSOLO");}
			set {SetField("TYPEOFSOLO", value);}
		}
		
		/// <summary>
		/// Access to the EXPIRATIONDATE field
		/// </summary>
		[MapTo("EXPIRATIONDATE")]
		public DateTime? EXPIRATIONDATE
		{
			get {return (DateTime?)GetField("EXPIRATIONDATE");}
			set {SetField("EXPIRATIONDATE", value);}
		}
		
		/// <summary>
		/// Access to the MEMO field
		/// </summary>
		[MapTo("MEMO")]
		[NullValue("")]
		public string MEMO
		{
			get {return (string)GetField("MEMO");}
			set {SetField("MEMO", value);}
		}
		
		/// <summary>
		/// Access to the SCANPHOTO field
		/// </summary>
		[ManyToOne(LocalKey = "SCANPHOTO", ForeignKey = "ID")]
		public EtcPhoto SCANPHOTO
		{
			get {return (EtcPhoto)GetField("SCANPHOTO");}
			set {SetField("SCANPHOTO", value);}
		}
		
        /// <summary>
        /// Populates the fields of this record with its defaults.  Use this when creating a new record.
        /// </summary>
        public CfiSoloEndorsement PopulateDefaultValues()
        {
            // Links and dates start null; MEMO starts empty because of its NullValue, not null.
            THEDATE = null;
            STUDENTNAME = null;
            TYPEOFSOLO = null;
            EXPIRATIONDATE = null;
            MEMO = "";
            SCANPHOTO = null;
            return this;
        }
    }
}
