/*
 * Maps one row of the CFITESTSIGNOFFS table to an object through the CoolStorage ORM and lets that
 * row take part in an export built from IActionLoggable objects. EnsureListedIn gathers this
 * record and every non-null record it links to into one dictionary keyed by GLOBALID.
 * AppendAsChildToXmlElement then writes only this record's own columns as one XML element. Linked
 * records go into that element only as the string DataManager.ToXmlString returns, so it is the
 * dictionary that brings them into the set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using NodaTime;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Each property's MapTo or ManyToOne attribute names the column it reads and writes, while
    /// GetField and SetField take the property name, which is why GLOBALID is fetched as "GLOBALID"
    /// though its column is GLOBALID_OF_XID.
    /// </summary>
    [MapTo("CFITESTSIGNOFFS")]
    public class CfiTestSignoff : CSObject<CfiTestSignoff, int>, IActionLoggable
    {
        public CfiTestSignoff() { }

        /// <summary>
        /// Adds this record under its GLOBALID unless that key is already present, then recurses
        /// into each non-null linked record. Checking the key first stops the walk from revisiting
        /// a record reached twice or through a cycle, and leaves any object already stored under
        /// that key in place. GLOBALID must be non-null, since Dictionary throws on a null key.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // Stored before the recursion, so a path that leads back to this record ends at
                // the key check above.
                pObjectListDictionary[GLOBALID] = this;

                if (STUDENTNAME != null) { STUDENTNAME.EnsureListedIn(pObjectListDictionary); }
                if (TYPEOFTEST != null) { TYPEOFTEST.EnsureListedIn(pObjectListDictionary); }
                if (TESTRESULT != null) { TESTRESULT.EnsureListedIn(pObjectListDictionary); }
                if (RETESTRESULT != null) { RETESTRESULT.EnsureListedIn(pObjectListDictionary); }
                if (SCANPHOTO != null) { SCANPHOTO.EnsureListedIn(pObjectListDictionary); }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            // One DATAITEM per record, and the WHAT attribute carries the table name. pDocument
            // must be the document that created pObjectListElement, because XmlNode.AppendChild
            // rejects nodes made by another document.
            XmlElement recordSet = pDocument.CreateElement("DATAITEM");
            recordSet.SetAttribute("WHAT", "CFITESTSIGNOFFS");
    
            XmlElement attributeElement = pDocument.CreateElement("GLOBALID_OF_XID");
            // Child element names follow the column names rather than the property names, and each
            // value is placed in a CDATA section.
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("THEDATE");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(THEDATE)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("STUDENTNAME");
            // The cast selects the IActionLoggable overload of ToXmlString for the linked record,
            // and the same cast is used for each ManyToOne property below.
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)STUDENTNAME)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("TYPEOFTEST");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)TYPEOFTEST)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("TESTRESULT");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)TESTRESULT)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("RETESTDATE");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(RETESTDATE)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("RETESTRESULT");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)RETESTRESULT)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("TESTNOTES");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(TESTNOTES)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("SCANPHOTO");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)SCANPHOTO)));
            recordSet.AppendChild(attributeElement);
            
            pObjectListElement.AppendChild(recordSet);
        }

        /// <summary>
        /// Read-only because the Identity attribute marks XID as generated by the database. It is
        /// not written to the XML.
        /// </summary>
        [MapTo("XID"), Identity]
        public int ID { get { return (int)GetField("ID"); } }
        /// <summary>
        /// NullValue("") gives the value the property takes when the column is null, so readers get
        /// an empty string instead of null.
        /// </summary>
        [MapTo("GLOBALID_OF_XID"), NullValue("")]
        public String GLOBALID { get { return (String)GetField("GLOBALID"); } set { SetField("GLOBALID", value); } }
        [MapTo("THEDATE")]
        public DateTime? THEDATE { get { return (DateTime?)GetField("THEDATE"); } set { SetField("THEDATE", value); } }
        /// <summary>
        /// LocalKey is the column in this table and ForeignKey the column it matches in TextLookup.
        /// Four properties here join to TextLookup this way.
        /// </summary>
        [ManyToOne (LocalKey = "STUDENTNAME", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup STUDENTNAME { get { return (TextLookup)GetField("STUDENTNAME"); } set { SetField("STUDENTNAME", value); } }
        [ManyToOne (LocalKey = "TYPEOFTEST", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup TYPEOFTEST { get { return (TextLookup)GetField("TYPEOFTEST"); } set { SetField("TYPEOFTEST", value); } }
        [ManyToOne (LocalKey = "TESTRESULT", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup TESTRESULT { get { return (TextLookup)GetField("TESTRESULT"); } set { SetField("TESTRESULT", value); } }
        [MapTo("RETESTDATE")]
        public DateTime? RETESTDATE { get { return (DateTime?)GetField("RETESTDATE"); } set { SetField("RETESTDATE", value); } }
        [ManyToOne (LocalKey = "RETESTRESULT", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup RETESTRESULT { get { return (TextLookup)GetField("RETESTRESULT"); } set { SetField("RETESTRESULT", value); } }
        [MapTo("TESTNOTES"), NullValue("")]
        public String TESTNOTES { get { return (String)GetField("TESTNOTES"); } set { SetField("TESTNOTES", value); } }
        /// <summary>
        /// Unlike the lookups, the photo is joined on its ID column.
        /// </summary>
        [ManyToOne (LocalKey = "SCANPHOTO", ForeignKey = "ID")]
        public EtcPhoto SCANPHOTO { get { return (EtcPhoto)GetField("SCANPHOTO"); } set { SetField("SCANPHOTO", value); } }
        
        /// <summary>
        /// Clears every settable field except GLOBALID, with TESTNOTES set to the empty string to
        /// match its NullValue. It returns the same instance so the call can be chained.
        /// </summary>
        public CfiTestSignoff PopulateDefaultValues()
        {
            THEDATE = null ;
            STUDENTNAME = null ;
            TYPEOFTEST = null ;
            TESTRESULT = null ;
            RETESTDATE = null ;
            RETESTRESULT = null ;
            TESTNOTES = "" ;
            SCANPHOTO = null ;
            return this;
        }
    }
}
