/*
 * Maps one UKGLIDINGPROGRESS row onto a CoolStorage object with two nullable dates, DEMODATE and
 * SATDATE, and eight links to TextLookup rows: SORTONME, DEMOINIT, A1 to A5 and SATINIT.
 * EnsureListedIn and AppendAsChildToXmlElement form a two-step export. The first gathers this
 * record and every non-null link into a dictionary keyed by GLOBALID. The second writes this
 * record alone as a DATAITEM element with one CDATA child per value. Apart from GLOBALID the
 * record has no string columns, so its defaults are all null.
 */
#region using
using System;
using Vici.CoolStorage;
using System.Collections.Generic;
using System.Xml;
#endregion
namespace Dallatix.Core.DataModels {
	[MapTo("UKGLIDINGPROGRESS")]
    public class UKGlidingProgress : CSObject<UKGlidingProgress, Int32>, IActionLoggable
    {
		public UKGlidingProgress() { }
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // The key check comes first, so a record reached twice, through a duplicate GLOBALID
            // or a loop of links, is listed once and not walked again. The first object listed
            // under a key is the one kept.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // Listing this record before walking its links is what stops a loop: if any link
                // chain returns here, the check above already finds GLOBALID.
                pObjectListDictionary[GLOBALID] = this;
                // Each of the eight links is tested for null on its own, so any mix of filled and
                // empty lookups works, and DEMODATE and SATDATE are not followed. For example, a
                // record with only A1 and SATINIT set adds itself and calls EnsureListedIn on just
                // those two lookups.
                if (SORTONME != null) { SORTONME.EnsureListedIn(pObjectListDictionary); }
			    if (DEMOINIT != null) { DEMOINIT.EnsureListedIn(pObjectListDictionary); }
			    if (A1 != null) { A1.EnsureListedIn(pObjectListDictionary); }
			    if (A2 != null) { A2.EnsureListedIn(pObjectListDictionary); }
			    if (A3 != null) { A3.EnsureListedIn(pObjectListDictionary); }
			    if (A4 != null) { A4.EnsureListedIn(pObjectListDictionary); }
			    if (A5 != null) { A5.EnsureListedIn(pObjectListDictionary); }
			    if (SATINIT != null) { SATINIT.EnsureListedIn(pObjectListDictionary); }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            // Builds the whole item before attaching it: eleven children in a fixed order, from
            // GLOBALID_OF_XID through SATINIT, with ID left out.
            XmlElement theDataItem = pDocument.CreateElement("DATAITEM");
            theDataItem.SetAttribute("WHAT", "UKGLIDINGPROGRESS");

            // GLOBALID is written under its column name, GLOBALID_OF_XID, rather than under its
            // property name.
            XmlElement theElement = pDocument.CreateElement("GLOBALID_OF_XID");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("SORTONME");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(SORTONME)));
            theDataItem.AppendChild(theElement);

            // Nullable dates and TextLookup links are both handed to DataManager.ToXmlString,
            // which decides the text each one becomes.
            theElement = pDocument.CreateElement("DEMODATE");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(DEMODATE)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("DEMOINIT");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(DEMOINIT)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("A1");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(A1)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("A2");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(A2)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("A3");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(A3)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("A4");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(A4)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("A5");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(A5)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("SATDATE");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(SATDATE)));
            theDataItem.AppendChild(theElement);

            theElement = pDocument.CreateElement("SATINIT");
            theElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(SATINIT)));
            theDataItem.AppendChild(theElement);

            // Only now does the finished item join pObjectListElement, after any children it
            // already has.
            pObjectListElement.AppendChild(theDataItem);
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The ID.</value>
		[MapTo("XID"), Identity]
		public System.Int32 ID {
			// Read-only: the Identity attribute leaves the XID value to the storage layer, so the
			// class offers no way to set it.
			get { return GetField<System.Int32>("ID"); }
		}
		
        /// <summary>
        /// Gets or sets the GLOBALID.
        /// </summary>
        /// <value>The GLOBALID.</value>
        [NullValue("")]
        [MapTo("GLOBALID_OF_XID")]
        public System.String GLOBALID
        {
            // NullValue("") lets an empty string stand for a database null in GLOBALID_OF_XID.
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
            // Loaded through the ManyToOne mapping, which matches the SORTONME column against
            // TEXTLOOKUPID. DEMOINIT, A1 to A5 and SATINIT below use the same pattern, each with
            // its own column.
            get { return GetField<TextLookup>("SORTONME"); }
            set { SetField("SORTONME", value); }
        }

        /// <summary>
        /// Gets or sets the DEMODATE.
        /// </summary>
        /// <value>The DEMODATE.</value>
		[MapTo("DEMODATE")]
		public System.DateTime? DEMODATE {
			get { return GetField<System.DateTime?>("DEMODATE"); } 
			set { SetField("DEMODATE", value); }
		}

        /// <summary>
        /// Gets or sets the DEMOINIT.
        /// </summary>
        /// <value>The DEMOINIT.</value>
        [ManyToOne(LocalKey = "DEMOINIT", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup DEMOINIT
        {
            get { return GetField<TextLookup>("DEMOINIT"); }
            set { SetField("DEMOINIT", value); }
        }

        /// <summary>
        /// Gets or sets the A1.
        /// </summary>
        /// <value>The A1.</value>
        [ManyToOne(LocalKey = "A1", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A1
        {
            get { return GetField<TextLookup>("A1"); }
            set { SetField("A1", value); }
        }

        /// <summary>
        /// Gets or sets the A2.
        /// </summary>
        /// <value>The A2.</value>
        [ManyToOne(LocalKey = "A2", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A2
        {
            get { return GetField<TextLookup>("A2"); }
            set { SetField("A2", value); }
        }

        /// <summary>
        /// Gets or sets the A3.
        /// </summary>
        /// <value>The A3.</value>
        [ManyToOne(LocalKey = "A3", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A3
        {
            get { return GetField<TextLookup>("A3"); }
            set { SetField("A3", value); }
        }

        /// <summary>
        /// Gets or sets the A4.
        /// </summary>
        /// <value>The A4.</value>
        [ManyToOne(LocalKey = "A4", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A4
        {
            get { return GetField<TextLookup>("A4"); }
            set { SetField("A4", value); }
        }

        /// <summary>
        /// Gets or sets the A5.
        /// </summary>
        /// <value>The A5.</value>
        [ManyToOne(LocalKey = "A5", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A5
        {
            get { return GetField<TextLookup>("A5"); }
            set { SetField("A5", value); }
        }

        /// <summary>
        /// Gets or sets the SATDATE.
        /// </summary>
        /// <value>The SATDATE.</value>
        [MapTo("SATDATE")]
		public System.DateTime? SATDATE {
			// SATDATE is a nullable date column, so null is a valid value and is what
			// PopulateDefaultValues sets.
			get { return GetField<System.DateTime?>("SATDATE"); } 
			set { SetField("SATDATE", value); }
		}

        /// <summary>
        /// Gets or sets the SATINIT.
        /// </summary>
        /// <value>The SATINIT.</value>
        [ManyToOne(LocalKey = "SATINIT", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SATINIT
        {
            get { return GetField<TextLookup>("SATINIT"); }
            set { SetField("SATINIT", value); }
        }

        /// <summary>
        /// Populates the default values.
        /// </summary>
        public UKGlidingProgress PopulateDefaultValues()
        {
            // Sets all ten data fields to null, leaves ID and GLOBALID unchanged, and returns this
            // so the call can be chained.
            SORTONME = null;
            DEMODATE = null;
            DEMOINIT = null;
            A1 = null;
            A2 = null;
            A3 = null;
            A4 = null;
            A5 = null;
            SATDATE = null;
            SATINIT = null;
            return this;
        }

    }
}
