/*
 * Maps one UKGLIDINGOTHER row onto a CoolStorage object: a GLIDDATE date, an INSTRUCTOR string,
 * and SORTONME and CERTNO links to TextLookup. EnsureListedIn adds this record and, recursively,
 * its lookups to a shared dictionary keyed by GLOBALID. AppendAsChildToXmlElement appends the
 * record's values to an XML list as a DATAITEM whose WHAT attribute names the table. Each property
 * stores its value in the base class under the property's own name.
 */
#region using
using System;
using Vici.CoolStorage;
using System.Collections.Generic;
using System.Xml;
#endregion
namespace Dallatix.Core.DataModels {
	[MapTo("UKGLIDINGOTHER")]
    public class UKGlidingOther : CSObject<UKGlidingOther, Int32>, IActionLoggable
    {
		public UKGlidingOther() { }
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // A GLOBALID already present stops the walk at once, which keeps each key listed once
            // and ends any cycle of links.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                pObjectListDictionary[GLOBALID] = this;
                // Null links are skipped, so a record with no SORTONME or CERTNO adds only itself.
                if (SORTONME != null) { SORTONME.EnsureListedIn(pObjectListDictionary); }
			    if (CERTNO != null) { CERTNO.EnsureListedIn(pObjectListDictionary); }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement theDataItem = pDocument.CreateElement("DATAITEM");
            theDataItem.SetAttribute("WHAT", "UKGLIDINGOTHER");

            // Each value goes into a CDATA section, so markup characters in the text from
            // DataManager.ToXmlString are kept as text rather than parsed.
            XmlElement theElement = pDocument.CreateElement("GLOBALID_OF_XID");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("SORTONME");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(SORTONME)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("GLIDDATE");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLIDDATE)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("CERTNO");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(CERTNO)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("INSTRUCTOR");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(INSTRUCTOR)));
            theDataItem.AppendChild(theElement);

            // Appending last means pObjectListElement receives a complete item, holding the five
            // children in the order written above.
            pObjectListElement.AppendChild(theDataItem);
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
		[MapTo("XID"), Identity]
		public System.Int32 ID {
			get { return GetField<System.Int32>("ID"); }
		}
		
        /// <summary>
        /// Gets or sets the GLOBALID.
        /// </summary>
        /// <value>The GLOBALID.</value>
        [NullValue("")]
        [MapTo("GLOBALID_OF_XID")]
		public System.String GLOBALID {
			// NullValue("") lets an empty string stand for a database null in this column.
			get { return GetField<System.String>("GLOBALID"); } 
			set { SetField("GLOBALID", value); }
		}
		
        /// <summary>
        /// Gets or sets the SORTONME.
        /// </summary>
        /// <value>The SORTONME.</value>
        [ManyToOne(LocalKey = "SORTONME", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SORTONME
        {
            get { return GetField<TextLookup>("SORTONME"); }
            set { SetField("SORTONME", value); }
        }

        /// <summary>
        /// Gets or sets the GLIDDATE.
        /// </summary>
        /// <value>The GLIDDATE.</value>
		[MapTo("GLIDDATE")]
		public System.DateTime? GLIDDATE {
			get { return GetField<System.DateTime?>("GLIDDATE"); } 
			set { SetField("GLIDDATE", value); }
		}

        /// <summary>
        /// Gets or sets the CERTNO.
        /// </summary>
        /// <value>The CERTNO.</value>
        [ManyToOne(LocalKey = "CERTNO", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup CERTNO
        {
            // Resolved by matching the CERTNO column against TEXTLOOKUPID in the TextLookup table.
            get { return GetField<TextLookup>("CERTNO"); }
            set { SetField("CERTNO", value); }
        }


        /// <summary>
        /// Gets or sets the INSTRUCTOR.
        /// </summary>
        /// <value>The INSTRUCTOR.</value>
		[MapTo("INSTRUCTOR"), NullValue("")]
		public System.String INSTRUCTOR {
			get { return GetField<System.String>("INSTRUCTOR"); } 
			set { SetField("INSTRUCTOR", value); }
		}
		
        /// <summary>
        /// Populates the default values.
        /// </summary>
        public UKGlidingOther PopulateDefaultValues()
        {
            // Clears every field except ID and GLOBALID: the links and the date to null, and
            // INSTRUCTOR to empty to match its NullValue(""). Returns this for chaining.
            SORTONME = null;
            GLIDDATE = null;
            CERTNO = null;
            INSTRUCTOR = "";
            return this;
        }

    }
}
