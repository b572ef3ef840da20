/*
 * Maps one UKLICENCE row onto a CoolStorage object with two nullable dates, a TYPELICORRATING
 * string and a LICENCENUMBER link to TextLookup. EnsureListedIn adds this record and its lookup to
 * a dictionary keyed by GLOBALID. AppendAsChildToXmlElement writes the record as a DATAITEM
 * element. SORTONME here is a date column rather than a TextLookup link, which changes what the
 * two methods follow and write.
 */
#region using
using System;
using Vici.CoolStorage;
using System.Collections.Generic;
using System.Xml;
#endregion
namespace Dallatix.Core.DataModels {
	[MapTo("UKLICENCE")]
    public class UKLicence : CSObject<UKLicence, Int32>, IActionLoggable
    {
		public UKLicence() { }
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // Listing stops at once for a GLOBALID already present, so the first record under a
            // key is kept and any loop of links ends.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                pObjectListDictionary[GLOBALID] = this;
                // LICENCENUMBER is the only link followed; SORTONME and THEDATE are dates, and
                // TYPELICORRATING is a string.
                if (LICENCENUMBER != null) { LICENCENUMBER.EnsureListedIn(pObjectListDictionary); }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            // The five children are built in a fixed order, and the item is attached to
            // pObjectListElement only at the end; ID is not written.
            XmlElement theDataItem = pDocument.CreateElement("DATAITEM");
            theDataItem.SetAttribute("WHAT", "UKLICENCE");

            XmlElement theElement = pDocument.CreateElement("GLOBALID_OF_XID");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            theDataItem.AppendChild(theElement);

            // SORTONME is a nullable date in this class, so ToXmlString receives a date rather
            // than a TextLookup for this element.
            theElement = pDocument.CreateElement("SORTONME");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(SORTONME)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("THEDATE");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(THEDATE)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("LICENCENUMBER");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(LICENCENUMBER)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("TYPELICORRATING");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(TYPELICORRATING)));
            theDataItem.AppendChild(theElement);

            pObjectListElement.AppendChild(theDataItem);
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
		[Identity, MapTo("XID")]
		public System.Int32 ID {
			// No setter: the Identity attribute leaves the XID value to the storage layer.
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
		[MapTo("SORTONME")]
		public System.DateTime? SORTONME {
			get { return GetField<System.DateTime?>("SORTONME"); } 
			set { SetField("SORTONME", value); }
		}

        /// <summary>
        /// Gets or sets the THEDATE.
        /// </summary>
        /// <value>The THEDATE.</value>
		[MapTo("THEDATE")]
		public System.DateTime? THEDATE {
			get { return GetField<System.DateTime?>("THEDATE"); } 
			set { SetField("THEDATE", value); }
		}


        /// <summary>
        /// Gets or sets the LICENCENUMBER.
        /// </summary>
        /// <value>The LICENCENUMBER.</value>
        [ManyToOne(LocalKey = "LICENCENUMBER", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup LICENCENUMBER
        {
            // Loaded by matching the LICENCENUMBER column against TEXTLOOKUPID.
            get { return GetField<TextLookup>("LICENCENUMBER"); }
            set { SetField("LICENCENUMBER", value); }
        }

        /// <summary>
        /// Gets or sets the TYPELICORRATING.
        /// </summary>
        /// <value>The TYPELICORRATING.</value>
		[MapTo("TYPELICORRATING"), NullValue("")]
		public System.String TYPELICORRATING {
			// With NullValue(""), an empty string stands for a database null, which is why
			// PopulateDefaultValues uses "" here.
			get { return GetField<System.String>("TYPELICORRATING"); } 
			set { SetField("TYPELICORRATING", value); }
		}
		
        /// <summary>
        /// Populates the default values.
        /// </summary>
        public UKLicence PopulateDefaultValues()
        {
            // Clears both dates and the link to null and the string to empty, leaves ID and
            // GLOBALID alone, and returns this for chaining.
            SORTONME = null;
            THEDATE = null;
            LICENCENUMBER = null;
            TYPELICORRATING = "";
            return this;
        }

    }
}
