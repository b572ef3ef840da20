/*
 * Maps one UKGLIDINGCERT row onto an object through the CoolStorage base class: a date, a string
 * and two TextLookup links. EnsureListedIn collects this record and its links into a dictionary
 * keyed by GLOBALID. AppendAsChildToXmlElement then writes the record as one DATAITEM element, so
 * a caller can gather a set first and serialise each entry afterwards.
 */
#region using
using System;
using Vici.CoolStorage;
using System.Collections.Generic;
using System.Xml;
#endregion
namespace Dallatix.Core.DataModels {
    [MapTo("UKGLIDINGCERT")]
    public class UKGlidingCert : CSObject<UKGlidingCert, Int32>, IActionLoggable
    {
		public UKGlidingCert() { }  
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // Testing before recursing means a record already present is neither replaced nor
            // walked again. Two records sharing a GLOBALID keep whichever was listed first.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // This record is stored before its links are visited, so a chain of links that
                // leads back here finds it already listed and stops.
                pObjectListDictionary[GLOBALID] = this;
                // Only the two TextLookup links are followed; CERTDATE and CERTLOCTASK are plain
                // values with nothing to list.
                if (SORTONME != null) { SORTONME.EnsureListedIn(pObjectListDictionary); }
			    if (CERTNO != null) { CERTNO.EnsureListedIn(pObjectListDictionary); }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            // The item is attached to pObjectListElement only after all five children are built,
            // in a fixed order. ID is not written, and GLOBALID goes out under its column name
            // GLOBALID_OF_XID.
            XmlElement theDataItem = pDocument.CreateElement("DATAITEM");
            theDataItem.SetAttribute("WHAT", "UKGLIDINGCERT");

            XmlElement theElement = pDocument.CreateElement("GLOBALID_OF_XID");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("SORTONME");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(SORTONME)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("CERTDATE");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(CERTDATE)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("CERTNO");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(CERTNO)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("CERTLOCTASK");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(CERTLOCTASK)));
            theDataItem.AppendChild(theElement);

            pObjectListElement.AppendChild(theDataItem);
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
		[MapTo("XID"), Identity]
		public System.Int32 ID {
			// There is no setter; the Identity attribute leaves the XID value to the storage
			// layer.
			get { return GetField<System.Int32>("ID"); }
		}

        /// <summary>
        /// Gets or sets the GLOBALID.
        /// </summary>
        /// <value>The GLOBALID.</value>
        [MapTo("GLOBALID_OF_XID"), NullValue("")]
		public System.String GLOBALID {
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
            // The SORTONME column holds the key matched against TEXTLOOKUPID to load this
            // TextLookup.
            get { return GetField<TextLookup>("SORTONME"); }
            set { SetField("SORTONME", value); }
        }

        /// <summary>
        /// Gets or sets the CERTDATE.
        /// </summary>
        /// <value>The CERTDATE.</value>
		[MapTo("CERTDATE")]
		public System.DateTime? CERTDATE {
			get { return GetField<System.DateTime?>("CERTDATE"); } 
			set { SetField("CERTDATE", value); }
		}


        /// <summary>
        /// Gets or sets the CERTNO.
        /// </summary>
        /// <value>The CERTNO.</value>
        [ManyToOne(LocalKey = "CERTNO", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup CERTNO
        {
            get { return GetField<TextLookup>("CERTNO"); }
            set { SetField("CERTNO", value); }
        }

        /// <summary>
        /// Gets or sets the CERTLOCTASK.
        /// </summary>
        /// <value>The CERTLOCTASK.</value>
		[MapTo("CERTLOCTASK"), NullValue("")]
		public System.String CERTLOCTASK {
			get { return GetField<System.String>("CERTLOCTASK"); } 
			set { SetField("CERTLOCTASK", value); }
		}
		
        /// <summary>
        /// Populates the default values.
        /// </summary>
        public UKGlidingCert PopulateDefaultValues()
        {
            // Resets the two links and the date to null and CERTLOCTASK to an empty string,
            // leaving ID and GLOBALID as they were. Returning this lets the call be chained.
            SORTONME = null;
            CERTDATE = null;
            CERTNO = null;
            CERTLOCTASK = "";
            return this;
        }

    }
}
