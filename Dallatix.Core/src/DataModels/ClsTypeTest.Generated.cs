namespace Dallatix.Core.DataModels
{
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using Vici.CoolStorage;
    
    /// <summary>
    /// The data class for ClsTypeTest records.
    /// </summary>
    [MapTo("CLSTYPETEST")]
    public class ClsTypeTest : CSObject<ClsTypeTest, int>, IActionLoggable
    {
        /// <summary>
        /// Ensures this object is in the dictionary with its global ID as the key.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // Only the single CLSTYPE link is followed; the key check first stops repeat visits
            // and cycles.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // Listed before CLSTYPE is visited, so a link back to this record ends at the key
                // check.
                pObjectListDictionary[GLOBALID] = (IActionLoggable)this;
                if (CLSTYPE != null)
                {
                    CLSTYPE.EnsureListedIn(pObjectListDictionary);
                }
            }
        }
        
        /// <summary>
        /// Appends this object as a DATAITEM to the given DATALIST element.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement tDataItem = pDocument.CreateElement("DATAITEM");
            // WHAT carries the mapped table name, CLSTYPETEST.
            tDataItem.SetAttribute("WHAT", "CLSTYPETEST");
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
            
            // CLSTYPETYPE is a plain integer column written as a number, not a link, so it takes
            // no id flag.
            XmlElement tCLSTYPETYPE = pDocument.CreateElement("CLSTYPETYPE");
            tCLSTYPETYPE.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(CLSTYPETYPE)));
            tDataItem.AppendChild(tCLSTYPETYPE);
            
            XmlElement tCLSTYPE = pDocument.CreateElement("CLSTYPE");
            // CLSTYPE is a lookup link and follows pWithLocalIDs like the record's own id.
            tCLSTYPE.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(CLSTYPE, pWithLocalIDs)));
            tDataItem.AppendChild(tCLSTYPE);
            
            XmlElement tCLSTYPENOTES = pDocument.CreateElement("CLSTYPENOTES");
            tCLSTYPENOTES.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(CLSTYPENOTES)));
            tDataItem.AppendChild(tCLSTYPENOTES);
            
            pObjectListElement.AppendChild(tDataItem);
        }
        
		/// <summary>
		/// Simple get-only access to the ID field
		/// </summary>
		[MapTo("XID")]
		[Identity]
		public int ID
		{
			// Set by the database as the identity column, so read-only here.
			get {return (int)GetField("ID");}
		}
		
		/// <summary>
		/// Access to the GLOBALID field, which should hold a globally unique id
		/// </summary>
		[MapTo("GLOBALID_OF_XID")]
		[NullValue("")]
		public string GLOBALID
		{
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
		/// Access to the CLSTYPETYPE field
		/// </summary>
		[MapTo("CLSTYPETYPE")]
		[NullValue(0)]
		public int CLSTYPETYPE
		{
			// NullValue(0) means a database null reads as 0, and 0 cannot be told apart from null.
			get {return (int)GetField("CLSTYPETYPE");}
			set {SetField("CLSTYPETYPE", value);}
		}
		
		/// <summary>
		/// Access to the CLSTYPE field
		/// </summary>
		[ManyToOne(LocalKey = "CLSTYPE", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup CLSTYPE
		{
			get {return (TextLookup)GetField("CLSTYPE");}
			set {SetField("CLSTYPE", value);}
		}
		
		/// <summary>
		/// Access to the CLSTYPENOTES field
		/// </summary>
		[MapTo("CLSTYPENOTES")]
		[NullValue("")]
		public string CLSTYPENOTES
		{
			get {return (string)GetField("CLSTYPENOTES");}
			set {SetField("CLSTYPENOTES", value);}
		}
		
        /// <summary>
        /// Populates the fields of this record with its defaults.  Use this when creating a new record.
        /// </summary>
        public ClsTypeTest PopulateDefaultValues()
        {
            THEDATE = null;
            // The default of 0 is the same value that stands for null in this column.
            CLSTYPETYPE = 0;
            CLSTYPE = null;
            // Notes start empty, matching their NullValue of "".
            CLSTYPENOTES = "";
            return this;
        }
    }
}
