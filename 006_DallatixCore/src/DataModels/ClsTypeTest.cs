/*
 * Maps one row of the CLSTYPETEST table through CoolStorage and exposes it to the same
 * gather-then-serialize export as CfiTestSignoff. EnsureListedIn adds this record and its one
 * linked TextLookup to a dictionary keyed by GLOBALID. AppendAsChildToXmlElement writes its five
 * columns as a DATAITEM element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using NodaTime;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    [MapTo("CLSTYPETEST")]
    public class ClsTypeTest : CSObject<ClsTypeTest, int>, IActionLoggable
    {
        public ClsTypeTest() { }

        /// <summary>
        /// Skips the whole step when GLOBALID is already a key, which stops repeat visits. GLOBALID
        /// must be non-null because Dictionary rejects null keys.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // Added before following CLSTYPE, so a path back to this record ends at the key
                // check.
                pObjectListDictionary[GLOBALID] = this;

                if (CLSTYPE != null) { CLSTYPE.EnsureListedIn(pObjectListDictionary); }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            // The identity column XID is not written, so GLOBALID_OF_XID is the only key in the
            // element.
            XmlElement recordSet = pDocument.CreateElement("DATAITEM");
            recordSet.SetAttribute("WHAT", "CLSTYPETEST");
    
            XmlElement attributeElement = pDocument.CreateElement("GLOBALID_OF_XID");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("THEDATE");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(THEDATE)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("CLSTYPETYPE");
            // The int is passed directly, without the IActionLoggable cast used for CLSTYPE below.
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(CLSTYPETYPE)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("CLSTYPE");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)CLSTYPE)));
            recordSet.AppendChild(attributeElement);
            
            attributeElement = pDocument.CreateElement("CLSTYPENOTES");
            attributeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(CLSTYPENOTES)));
            recordSet.AppendChild(attributeElement);
            
            pObjectListElement.AppendChild(recordSet);
        }

        [MapTo("XID"), Identity]
        public int ID { get { return (int)GetField("ID"); } }
        [MapTo("GLOBALID_OF_XID"), NullValue("")]
        public String GLOBALID { get { return (String)GetField("GLOBALID"); } set { SetField("GLOBALID", value); } }
        [MapTo("THEDATE")]
        public DateTime? THEDATE { get { return (DateTime?)GetField("THEDATE"); } set { SetField("THEDATE", value); } }
        /// <summary>
        /// NullValue(0) makes a null column read as 0, which is also the value
        /// PopulateDefaultValues sets.
        /// </summary>
        [MapTo("CLSTYPETYPE"), NullValue(0)]
        public int CLSTYPETYPE { get { return (int)GetField("CLSTYPETYPE"); } set { SetField("CLSTYPETYPE", value); } }
        [ManyToOne (LocalKey = "CLSTYPE", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup CLSTYPE { get { return (TextLookup)GetField("CLSTYPE"); } set { SetField("CLSTYPE", value); } }
        [MapTo("CLSTYPENOTES"), NullValue("")]
        public String CLSTYPENOTES { get { return (String)GetField("CLSTYPENOTES"); } set { SetField("CLSTYPENOTES", value); } }
        
        /// <summary>
        /// Resets the four data fields and leaves GLOBALID and the identity untouched. It returns
        /// the same instance so the call can be chained.
        /// </summary>
        public ClsTypeTest PopulateDefaultValues()
        {
            THEDATE = null ;
            CLSTYPETYPE = 0 ;
            CLSTYPE = null ;
            CLSTYPENOTES = "" ;
            return this;
        }
    }
}
