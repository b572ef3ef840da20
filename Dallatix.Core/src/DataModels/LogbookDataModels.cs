/*
 * Defines four logbook record types stored through Vici.CoolStorage, each mapped to the table
 * named in its MapTo attribute, keyed by an identity XID column and carrying a string GLOBALID.
 * Reference fields resolve to TextLookup rows through ManyToOne joins on TEXTLOOKUPID, and the
 * other fields hold dates or strings directly. Each type implements IActionLoggable in two steps.
 * EnsureListedIn gathers the record and the TextLookup objects it references into one dictionary
 * keyed by global ID, and AppendAsChildToXmlElement writes the record as a DATAITEM element whose
 * WHAT attribute names its table. PopulateDefaultValues clears the data fields and returns the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Record in UKGLIDINGCERT. SORTONME and CERTNO point at TextLookup rows, while CERTDATE and
    /// CERTLOCTASK are stored in the row itself.
    /// </summary>
    [MapTo("UKGLIDINGCERT")]
    public class UKGlidingCert : CSObject<UKGlidingCert, Int32>, IActionLoggable
    {
        /// <summary>
        /// Adds this record under its GLOBALID, then asks each non-null TextLookup reference to
        /// list itself. The ContainsKey test comes first, so a record already in the dictionary is
        /// neither replaced nor walked again. This means a lookup shared by many records is visited
        /// through the first one only. A null reference is skipped and adds nothing.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (pObjectListDictionary.ContainsKey(GLOBALID) == false)
            {
                pObjectListDictionary[GLOBALID] = this;

                if (SORTONME != null) { SORTONME.EnsureListedIn(pObjectListDictionary); }
                if (CERTNO != null) { CERTNO.EnsureListedIn(pObjectListDictionary); }
            }
        }

        /// <summary>
        /// Creates one DATAITEM element and appends it last to pObjectListElement, so records
        /// appear in the order of the calls. The children follow in fixed order: XID (only when
        /// pWithLocalIDs is true), GLOBALID_OF_XID, then SORTONME, CERTDATE, CERTNO and
        /// CERTLOCTASK, which gives five or six children. Every value passes through
        /// DataManager.ToXmlString and is then wrapped by DataManager.CreateTextNodeOrCDataSection.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement thisObjectElement = pDocument.CreateElement("DATAITEM");

            thisObjectElement.SetAttribute("WHAT", "UKGLIDINGCERT");

            // The local XID is written only on request, so without the flag the element identifies
            // the record by GLOBALID_OF_XID alone.
            if (pWithLocalIDs == true)
            {
                XmlElement localIdElement = pDocument.CreateElement("XID");
                localIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
                thisObjectElement.AppendChild(localIdElement);
            }

            XmlElement globalIdElement = pDocument.CreateElement("GLOBALID_OF_XID");
            globalIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
            thisObjectElement.AppendChild(globalIdElement);

            // SORTONME is a TextLookup here, so pWithLocalIDs is passed on to ToXmlString, just as
            // it is for CERTNO below.
            XmlElement sortonmeElement = pDocument.CreateElement("SORTONME");
            sortonmeElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SORTONME, pWithLocalIDs)));
            thisObjectElement.AppendChild(sortonmeElement);

            XmlElement certdateElement = pDocument.CreateElement("CERTDATE");
            certdateElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.CERTDATE)));
            thisObjectElement.AppendChild(certdateElement);

            XmlElement certnoElement = pDocument.CreateElement("CERTNO");
            certnoElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.CERTNO, pWithLocalIDs)));
            thisObjectElement.AppendChild(certnoElement);

            XmlElement certloctaskElement = pDocument.CreateElement("CERTLOCTASK");
            certloctaskElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.CERTLOCTASK)));
            thisObjectElement.AppendChild(certloctaskElement);

            pObjectListElement.AppendChild(thisObjectElement);
        }

        // Service:
        [MapTo("XID")]
        [Identity]
        public Int32 ID
        {
            // The property is marked [Identity] and has no setter, so its value comes from the
            // store and code never assigns it.
            get { return (Int32)GetField("ID"); }
        }

        [MapTo("GLOBALID_OF_XID")]
        [NullValue("")]
        public String GLOBALID
        {
            // EnsureListedIn uses this as the dictionary key. [NullValue("")] makes the empty
            // string the value that stands for a database null.
            get { return (String)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        [ManyToOne(LocalKey = "SORTONME", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SORTONME
        {
            // Resolved through the ManyToOne join from the SORTONME column to TEXTLOOKUPID. A null
            // value means no link, which EnsureListedIn checks before recursing.
            get { return (TextLookup)GetField("SORTONME"); }
            set { SetField("SORTONME", value); }
        }

        [MapTo("CERTDATE")]
        public DateTime? CERTDATE
        {
            // Nullable, so an unrecorded date stays null rather than taking a default date.
            get { return (DateTime?)GetField("CERTDATE"); }
            set { SetField("CERTDATE", value); }
        }

        [ManyToOne(LocalKey = "CERTNO", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup CERTNO
        {
            get { return (TextLookup)GetField("CERTNO"); }
            set { SetField("CERTNO", value); }
        }

        [MapTo("CERTLOCTASK")]
        [NullValue("")]
        public String CERTLOCTASK
        {
            // Per its NullValue attribute, an empty string rather than null marks an unset value.
            get { return (String)GetField("CERTLOCTASK"); }
            set { SetField("CERTLOCTASK", value); }
        }

        /// <summary>
        /// Resets the four data fields to null references, a null date and an empty string. ID and
        /// GLOBALID are left as they are, and the same instance is returned so the call can be
        /// chained after creating the object.
        /// </summary>
        public UKGlidingCert PopulateDefaultValues()
        {
            SORTONME = (TextLookup)null;
            CERTDATE = default(DateTime?);
            CERTNO = (TextLookup)null;
            CERTLOCTASK = (String)"";

            return this;
        }
    }

    /// <summary>
    /// Record in UKGLIDINGOTHER. It follows the UKGlidingCert pattern with GLIDDATE and INSTRUCTOR
    /// in place of CERTDATE and CERTLOCTASK, and SORTONME and CERTNO again point at TextLookup
    /// rows.
    /// </summary>
    [MapTo("UKGLIDINGOTHER")]
    public class UKGlidingOther : CSObject<UKGlidingOther, Int32>, IActionLoggable
    {
        /// <summary>
        /// A record whose GLOBALID is already listed is left alone, and its SORTONME and CERTNO are
        /// not walked again; otherwise each non-null reference is listed after the record itself.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (pObjectListDictionary.ContainsKey(GLOBALID) == false)
            {
                pObjectListDictionary[GLOBALID] = this;

                if (SORTONME != null) { SORTONME.EnsureListedIn(pObjectListDictionary); }
                if (CERTNO != null) { CERTNO.EnsureListedIn(pObjectListDictionary); }
            }
        }

        /// <summary>
        /// Writes XID only when pWithLocalIDs is true, then GLOBALID_OF_XID, SORTONME, GLIDDATE,
        /// CERTNO and INSTRUCTOR in that order, and appends the result to pObjectListElement.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement thisObjectElement = pDocument.CreateElement("DATAITEM");

            // The WHAT value matches this class's table name and is what tells record types apart
            // in the shared list element.
            thisObjectElement.SetAttribute("WHAT", "UKGLIDINGOTHER");

            if (pWithLocalIDs == true)
            {
                XmlElement localIdElement = pDocument.CreateElement("XID");
                localIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
                thisObjectElement.AppendChild(localIdElement);
            }

            XmlElement globalIdElement = pDocument.CreateElement("GLOBALID_OF_XID");
            globalIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
            thisObjectElement.AppendChild(globalIdElement);

            XmlElement sortonmeElement = pDocument.CreateElement("SORTONME");
            sortonmeElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SORTONME, pWithLocalIDs)));
            thisObjectElement.AppendChild(sortonmeElement);

            // A plain nullable date, so ToXmlString gets no ID flag.
            XmlElement gliddateElement = pDocument.CreateElement("GLIDDATE");
            gliddateElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLIDDATE)));
            thisObjectElement.AppendChild(gliddateElement);

            XmlElement certnoElement = pDocument.CreateElement("CERTNO");
            certnoElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.CERTNO, pWithLocalIDs)));
            thisObjectElement.AppendChild(certnoElement);

            // Stored as a string; the NullValue attribute makes an empty string mean unset.
            XmlElement instructorElement = pDocument.CreateElement("INSTRUCTOR");
            instructorElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.INSTRUCTOR)));
            thisObjectElement.AppendChild(instructorElement);

            pObjectListElement.AppendChild(thisObjectElement);
        }

        // Service:
        [MapTo("XID")]
        [Identity]
        public Int32 ID
        {
            // Same identity rule as the other records: the store assigns it, and there is no
            // setter.
            get { return (Int32)GetField("ID"); }
        }

        [MapTo("GLOBALID_OF_XID")]
        [NullValue("")]
        public String GLOBALID
        {
            // Serves as the dictionary key in EnsureListedIn and as the GLOBALID_OF_XID element
            // value.
            get { return (String)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        [ManyToOne(LocalKey = "SORTONME", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SORTONME
        {
            get { return (TextLookup)GetField("SORTONME"); }
            set { SetField("SORTONME", value); }
        }

        [MapTo("GLIDDATE")]
        public DateTime? GLIDDATE
        {
            // Left null when no date is recorded.
            get { return (DateTime?)GetField("GLIDDATE"); }
            set { SetField("GLIDDATE", value); }
        }

        [ManyToOne(LocalKey = "CERTNO", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup CERTNO
        {
            get { return (TextLookup)GetField("CERTNO"); }
            set { SetField("CERTNO", value); }
        }

        [MapTo("INSTRUCTOR")]
        [NullValue("")]
        public String INSTRUCTOR
        {
            get { return (String)GetField("INSTRUCTOR"); }
            set { SetField("INSTRUCTOR", value); }
        }


        /// <summary>
        /// Clears SORTONME and CERTNO to null, GLIDDATE to null and INSTRUCTOR to an empty string,
        /// then returns this for chaining. ID and GLOBALID are not touched.
        /// </summary>
        public UKGlidingOther PopulateDefaultValues()
        {
            SORTONME = (TextLookup)null;
            GLIDDATE = default(DateTime?);
            CERTNO = (TextLookup)null;
            INSTRUCTOR = (String)"";

            return this;
        }
    }

    /// <summary>
    /// Record in UKGLIDINGPROGRESS, holding eight TextLookup references (SORTONME, DEMOINIT, A1 to
    /// A5, SATINIT) and two dates (DEMODATE, SATDATE).
    /// </summary>
    [MapTo("UKGLIDINGPROGRESS")]
    public class UKGlidingProgress : CSObject<UKGlidingProgress, Int32>, IActionLoggable
    {
        /// <summary>
        /// After adding itself, the record lists each of its eight references that is not null, in
        /// declaration order. If DEMOINIT and SATINIT point to the same lookup, the second call
        /// finds its key already present and adds nothing.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (pObjectListDictionary.ContainsKey(GLOBALID) == false)
            {
                pObjectListDictionary[GLOBALID] = this;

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

        /// <summary>
        /// Child order is XID (optional), GLOBALID_OF_XID, SORTONME, DEMODATE, DEMOINIT, A1 to A5,
        /// SATDATE, SATINIT, which gives 11 children, or 12 with pWithLocalIDs true. Each reference
        /// field passes pWithLocalIDs on to ToXmlString, while the two dates do not.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement thisObjectElement = pDocument.CreateElement("DATAITEM");

            thisObjectElement.SetAttribute("WHAT", "UKGLIDINGPROGRESS");

            // XID is included only when local IDs are requested.
            if (pWithLocalIDs == true)
            {
                XmlElement localIdElement = pDocument.CreateElement("XID");
                localIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
                thisObjectElement.AppendChild(localIdElement);
            }

            XmlElement globalIdElement = pDocument.CreateElement("GLOBALID_OF_XID");
            globalIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
            thisObjectElement.AppendChild(globalIdElement);

            XmlElement sortonmeElement = pDocument.CreateElement("SORTONME");
            sortonmeElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SORTONME, pWithLocalIDs)));
            thisObjectElement.AppendChild(sortonmeElement);

            // DEMODATE sits between SORTONME and DEMOINIT, in the same place as its property.
            XmlElement demodateElement = pDocument.CreateElement("DEMODATE");
            demodateElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DEMODATE)));
            thisObjectElement.AppendChild(demodateElement);

            XmlElement demoinitElement = pDocument.CreateElement("DEMOINIT");
            demoinitElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DEMOINIT, pWithLocalIDs)));
            thisObjectElement.AppendChild(demoinitElement);

            // A1 to A5 are written one after another in numeric order, each as its own element.
            XmlElement a1Element = pDocument.CreateElement("A1");
            a1Element.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.A1, pWithLocalIDs)));
            thisObjectElement.AppendChild(a1Element);

            XmlElement a2Element = pDocument.CreateElement("A2");
            a2Element.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.A2, pWithLocalIDs)));
            thisObjectElement.AppendChild(a2Element);

            XmlElement a3Element = pDocument.CreateElement("A3");
            a3Element.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.A3, pWithLocalIDs)));
            thisObjectElement.AppendChild(a3Element);

            XmlElement a4Element = pDocument.CreateElement("A4");
            a4Element.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.A4, pWithLocalIDs)));
            thisObjectElement.AppendChild(a4Element);

            XmlElement a5Element = pDocument.CreateElement("A5");
            a5Element.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.A5, pWithLocalIDs)));
            thisObjectElement.AppendChild(a5Element);

            // SATDATE is a nullable date, so no ID flag is passed.
            XmlElement satdateElement = pDocument.CreateElement("SATDATE");
            satdateElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SATDATE)));
            thisObjectElement.AppendChild(satdateElement);

            XmlElement satinitElement = pDocument.CreateElement("SATINIT");
            satinitElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SATINIT, pWithLocalIDs)));
            thisObjectElement.AppendChild(satinitElement);

            pObjectListElement.AppendChild(thisObjectElement);
        }

        // Service:
        [MapTo("XID")]
        [Identity]
        public Int32 ID
        {
            // The value comes from the store under the [Identity] mapping, and no setter exists.
            get { return (Int32)GetField("ID"); }
        }

        [MapTo("GLOBALID_OF_XID")]
        [NullValue("")]
        public String GLOBALID
        {
            // Shared key used when this record is collected into the object list.
            get { return (String)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        [ManyToOne(LocalKey = "SORTONME", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SORTONME
        {
            // Resolved through the SORTONME column to TEXTLOOKUPID and null when unset.
            get { return (TextLookup)GetField("SORTONME"); }
            set { SetField("SORTONME", value); }
        }

        [MapTo("DEMODATE")]
        public DateTime? DEMODATE
        {
            // Left null until a date is entered.
            get { return (DateTime?)GetField("DEMODATE"); }
            set { SetField("DEMODATE", value); }
        }

        [ManyToOne(LocalKey = "DEMOINIT", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup DEMOINIT
        {
            // Joined on the DEMOINIT column; a null value is skipped by EnsureListedIn.
            get { return (TextLookup)GetField("DEMOINIT"); }
            set { SetField("DEMOINIT", value); }
        }

        [ManyToOne(LocalKey = "A1", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A1
        {
            // Joined on column A1 to TEXTLOOKUPID, and A2 to A5 below follow the same pattern.
            get { return (TextLookup)GetField("A1"); }
            set { SetField("A1", value); }
        }

        [ManyToOne(LocalKey = "A2", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A2
        {
            get { return (TextLookup)GetField("A2"); }
            set { SetField("A2", value); }
        }

        [ManyToOne(LocalKey = "A3", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A3
        {
            get { return (TextLookup)GetField("A3"); }
            set { SetField("A3", value); }
        }

        [ManyToOne(LocalKey = "A4", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A4
        {
            get { return (TextLookup)GetField("A4"); }
            set { SetField("A4", value); }
        }

        [ManyToOne(LocalKey = "A5", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup A5
        {
            get { return (TextLookup)GetField("A5"); }
            set { SetField("A5", value); }
        }

        [MapTo("SATDATE")]
        public DateTime? SATDATE
        {
            // Nullable date, written without the ID flag.
            get { return (DateTime?)GetField("SATDATE"); }
            set { SetField("SATDATE", value); }
        }

        [ManyToOne(LocalKey = "SATINIT", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SATINIT
        {
            // Last reference in the record, walked last by EnsureListedIn and written last by
            // AppendAsChildToXmlElement.
            get { return (TextLookup)GetField("SATINIT"); }
            set { SetField("SATINIT", value); }
        }

        /// <summary>
        /// Clears all ten data fields: eight references and two dates become null. ID and GLOBALID
        /// are left unchanged, and the instance is returned for chaining.
        /// </summary>
        public UKGlidingProgress PopulateDefaultValues()
        {
            SORTONME = (TextLookup)null;
            DEMODATE = default(DateTime?);
            DEMOINIT = (TextLookup)null;
            A1 = (TextLookup)null;
            A2 = (TextLookup)null;
            A3 = (TextLookup)null;
            A4 = (TextLookup)null;
            A5 = (TextLookup)null;
            SATDATE = default(DateTime?);
            SATINIT = (TextLookup)null;

            return this;
        }
    }

    /// <summary>
    /// Record in UKLICENCE. Unlike the three gliding records, its SORTONME is a nullable date
    /// rather than a TextLookup; LICENCENUMBER is its only reference.
    /// </summary>
    [MapTo("UKLICENCE")]
    public class UKLicence : CSObject<UKLicence, Int32>, IActionLoggable
    {
        /// <summary>
        /// Only LICENCENUMBER is walked, because SORTONME here is a date and has no EnsureListedIn
        /// of its own.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (pObjectListDictionary.ContainsKey(GLOBALID) == false)
            {
                pObjectListDictionary[GLOBALID] = this;

                if (LICENCENUMBER != null) { LICENCENUMBER.EnsureListedIn(pObjectListDictionary); }
            }
        }

        /// <summary>
        /// Writes XID when asked, then GLOBALID_OF_XID, SORTONME, THEDATE, LICENCENUMBER and
        /// TYPELICORRATING, which gives five or six children under one DATAITEM element.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement thisObjectElement = pDocument.CreateElement("DATAITEM");

            thisObjectElement.SetAttribute("WHAT", "UKLICENCE");

            if (pWithLocalIDs == true)
            {
                XmlElement localIdElement = pDocument.CreateElement("XID");
                localIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
                thisObjectElement.AppendChild(localIdElement);
            }

            XmlElement globalIdElement = pDocument.CreateElement("GLOBALID_OF_XID");
            globalIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
            thisObjectElement.AppendChild(globalIdElement);

            // SORTONME is a date in this class, so it uses the single-argument ToXmlString call,
            // unlike in the other three records.
            XmlElement sortonmeElement = pDocument.CreateElement("SORTONME");
            sortonmeElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SORTONME)));
            thisObjectElement.AppendChild(sortonmeElement);

            XmlElement thedateElement = pDocument.CreateElement("THEDATE");
            thedateElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.THEDATE)));
            thisObjectElement.AppendChild(thedateElement);

            XmlElement licencenumberElement = pDocument.CreateElement("LICENCENUMBER");
            // LICENCENUMBER is the one reference field here, so only it receives pWithLocalIDs.
            licencenumberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.LICENCENUMBER, pWithLocalIDs)));
            thisObjectElement.AppendChild(licencenumberElement);

            XmlElement typelicorratingElement = pDocument.CreateElement("TYPELICORRATING");
            typelicorratingElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.TYPELICORRATING)));
            thisObjectElement.AppendChild(typelicorratingElement);

            pObjectListElement.AppendChild(thisObjectElement);
        }

        // Service:
        [MapTo("XID")]
        [Identity]
        public Int32 ID
        {
            // The store assigns this identity value, and it cannot be set from code.
            get { return (Int32)GetField("ID"); }
        }

        [MapTo("GLOBALID_OF_XID")]
        [NullValue("")]
        public String GLOBALID
        {
            // Used as the key that keeps this record from being listed twice.
            get { return (String)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        /// <summary>
        /// Typed as DateTime? in this class, so code copied from the gliding records must not treat
        /// SORTONME as a TextLookup here.
        /// </summary>
        [MapTo("SORTONME")]
        public DateTime? SORTONME
        {
            get { return (DateTime?)GetField("SORTONME"); }
            set { SetField("SORTONME", value); }
        }

        [MapTo("THEDATE")]
        public DateTime? THEDATE
        {
            // Null when no date is recorded.
            get { return (DateTime?)GetField("THEDATE"); }
            set { SetField("THEDATE", value); }
        }

        [ManyToOne(LocalKey = "LICENCENUMBER", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup LICENCENUMBER
        {
            // Joined on the LICENCENUMBER column to TEXTLOOKUPID.
            get { return (TextLookup)GetField("LICENCENUMBER"); }
            set { SetField("LICENCENUMBER", value); }
        }

        [MapTo("TYPELICORRATING")]
        [NullValue("")]
        public String TYPELICORRATING
        {
            // An empty string marks an unset value, per its NullValue attribute.
            get { return (String)GetField("TYPELICORRATING"); }
            set { SetField("TYPELICORRATING", value); }
        }

        /// <summary>
        /// Sets both dates and LICENCENUMBER to null and TYPELICORRATING to an empty string, keeps
        /// ID and GLOBALID, and returns this for chaining.
        /// </summary>
        public UKLicence PopulateDefaultValues()
        {
            SORTONME = default(DateTime?);
            THEDATE = default(DateTime?);
            LICENCENUMBER = (TextLookup)null;
            TYPELICORRATING = (String)"";

            return this;
        }
    }
}
