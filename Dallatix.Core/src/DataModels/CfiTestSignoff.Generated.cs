/*
 * Maps one CFITESTSIGNOFFS row through Vici.CoolStorage, with plain columns read and written
 * through GetField and SetField and five reference columns resolved to TextLookup or EtcPhoto
 * objects. EnsureListedIn gathers this record and every non-null referenced object into a shared
 * dictionary keyed by global ID. AppendAsChildToXmlElement then writes the record's own fields as
 * one DATAITEM element, passing reference fields through DataManager.ToXmlString.
 * PopulateDefaultValues clears the data fields of a freshly created record and returns it for
 * chaining.
 */
namespace Dallatix.Core.DataModels
{
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using Vici.CoolStorage;
    
    /// <summary>
    /// The data class for CfiTestSignoff records.
    /// </summary>
    [MapTo("CFITESTSIGNOFFS")]
    public class CfiTestSignoff : CSObject<CfiTestSignoff, int>, IActionLoggable
    {
        /// <summary>
        /// Ensures this object is in the dictionary with its global ID as the key.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // Keying on GLOBALID makes the call idempotent: a record already present is skipped
            // along with its references, so repeated calls add nothing. A null GLOBALID makes the
            // Dictionary lookup throw ArgumentNullException.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // The record is stored before its references are visited, so a chain of references
                // leading back here finds the key already present and stops instead of recursing
                // without end.
                pObjectListDictionary[GLOBALID] = (IActionLoggable)this;
                // Unset references are null (PopulateDefaultValues leaves all five that way), and
                // each check skips the recursive call for them.
                if (STUDENTNAME != null)
                {
                    STUDENTNAME.EnsureListedIn(pObjectListDictionary);
                }
                if (TYPEOFTEST != null)
                {
                    TYPEOFTEST.EnsureListedIn(pObjectListDictionary);
                }
                if (TESTRESULT != null)
                {
                    TESTRESULT.EnsureListedIn(pObjectListDictionary);
                }
                if (RETESTRESULT != null)
                {
                    RETESTRESULT.EnsureListedIn(pObjectListDictionary);
                }
                // SCANPHOTO is the only EtcPhoto reference; the other four are TextLookup objects,
                // yet all of them are collected into the same dictionary.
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
            // The WHAT attribute carries the mapped table name, and the finished item is attached
            // to pObjectListElement only as the last step, so the list never holds a half-built
            // item.
            XmlElement tDataItem = pDocument.CreateElement("DATAITEM");
            tDataItem.SetAttribute("WHAT", "CFITESTSIGNOFFS");
            // The local XID is written only on request, while GLOBALID_OF_XID is always written,
            // so every DATAITEM carries the global key.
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
            // Reference fields use the ToXmlString overload that also takes pWithLocalIDs, so the
            // related object's value follows the same local-ID choice as the XID element above.
            tSTUDENTNAME.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(STUDENTNAME, pWithLocalIDs)));
            tDataItem.AppendChild(tSTUDENTNAME);
            
            XmlElement tTYPEOFTEST = pDocument.CreateElement("TYPEOFTEST");
            tTYPEOFTEST.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TYPEOFTEST, pWithLocalIDs)));
            tDataItem.AppendChild(tTYPEOFTEST);
            
            XmlElement tTESTRESULT = pDocument.CreateElement("TESTRESULT");
            tTESTRESULT.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TESTRESULT, pWithLocalIDs)));
            tDataItem.AppendChild(tTESTRESULT);
            
            // Child elements appear in the same order as the properties are declared, with
            // RETESTDATE between TESTRESULT and RETESTRESULT.
            XmlElement tRETESTDATE = pDocument.CreateElement("RETESTDATE");
            tRETESTDATE.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(RETESTDATE)));
            tDataItem.AppendChild(tRETESTDATE);
            
            XmlElement tRETESTRESULT = pDocument.CreateElement("RETESTRESULT");
            tRETESTRESULT.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(RETESTRESULT, pWithLocalIDs)));
            tDataItem.AppendChild(tRETESTRESULT);
            
            XmlElement tTESTNOTES = pDocument.CreateElement("TESTNOTES");
            tTESTNOTES.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TESTNOTES)));
            tDataItem.AppendChild(tTESTNOTES);
            
            XmlElement tSCANPHOTO = pDocument.CreateElement("SCANPHOTO");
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
			// The Identity attribute marks XID as the key assigned by the database, which is why
			// the property has no setter and PopulateDefaultValues never touches it.
			get {return (int)GetField("ID");}
		}
		
		/// <summary>
		/// Access to the GLOBALID field, which should hold a globally unique id
		/// </summary>
		[MapTo("GLOBALID_OF_XID")]
		[NullValue("")]
		public string GLOBALID
		{
			// NullValue("") pairs the empty string with a null column value for this field.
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
			// ManyToOne joins the local STUDENTNAME column to TEXTLOOKUPID, so the getter yields
			// the related TextLookup object rather than the raw key.
			get {return (TextLookup)GetField("STUDENTNAME");}
			set {SetField("STUDENTNAME", value);}
		}
		
		/// <summary>
		/// Access to the TYPEOFTEST field
		/// </summary>
		[ManyToOne(LocalKey = "TYPEOFTEST", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup TYPEOFTEST
		{
			get {return (TextLookup)GetField("TYPEOFTEST");}
			set {SetField("TYPEOFTEST", value);}
		}
		
		/// <summary>
		/// Access to the TESTRESULT field
		/// </summary>
		[ManyToOne(LocalKey = "TESTRESULT", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup TESTRESULT
		{
			get {return (TextLookup)GetField("TESTRESULT");}
			set {SetField("TESTRESULT", value);}
		}
		
		/// <summary>
		/// Access to the RETESTDATE field
		/// </summary>
		[MapTo("RETESTDATE")]
		public DateTime? RETESTDATE
		{
			get {return (DateTime?)GetField("RETESTDATE");}
			set {SetField("RETESTDATE", value);}
		}
		
		/// <summary>
		/// Access to the RETESTRESULT field
		/// </summary>
		[ManyToOne(LocalKey = "RETESTRESULT", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup RETESTRESULT
		{
			get {return (TextLookup)GetField("RETESTRESULT");}
			set {SetField("RETESTRESULT", value);}
		}
		
		/// <summary>
		/// Access to the TESTNOTES field
		/// </summary>
		[MapTo("TESTNOTES")]
		[NullValue("")]
		public string TESTNOTES
		{
			get {return (string)GetField("TESTNOTES");}
			set {SetField("TESTNOTES", value);}
		}
		
		/// <summary>
		/// Access to the SCANPHOTO field
		/// </summary>
		[ManyToOne(LocalKey = "SCANPHOTO", ForeignKey = "ID")]
		public EtcPhoto SCANPHOTO
		{
			// This join targets the ID column of EtcPhoto, unlike the TEXTLOOKUPID join used by
			// the TextLookup references.
			get {return (EtcPhoto)GetField("SCANPHOTO");}
			set {SetField("SCANPHOTO", value);}
		}
		
        /// <summary>
        /// Populates the fields of this record with its defaults.  Use this when creating a new record.
        /// </summary>
        public CfiTestSignoff PopulateDefaultValues()
        {
            // ID and GLOBALID are left as they are, so a global ID must be assigned separately
            // before the record is used with EnsureListedIn.
            THEDATE = null;
            STUDENTNAME = null;
            TYPEOFTEST = null;
            TESTRESULT = null;
            RETESTDATE = null;
            RETESTRESULT = null;
            // TESTNOTES starts as the empty string rather than null, which matches the
            // NullValue("") declared on that property.
            TESTNOTES = "";
            SCANPHOTO = null;
            return this;
        }
    }
}
