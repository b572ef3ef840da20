/*
 * Maps rows of the MEDICALDATA table to a Vici CoolStorage object for medical certificate records,
 * and adds static helpers that work out expiry dates and caption text for those certificates. The
 * stored fields go through CoolStorage's GetField/SetField by property name. PARENTID and
 * ChildMedicalData link records into a parent/child tree. For export, EnsureListedIn first gathers
 * a record and its ancestors into a dictionary keyed by GLOBALID, and AppendAsChildToXmlElement
 * then writes one DATAITEM element per record. GetDateExpired takes the user's age from
 * Setting.DateOfBirth and picks a month count by document type, class and age.
 * GetMedicalEventCaptions gets the age from its caller and builds display strings through
 * GetMedicalClassCaption.
 */
using System;
using System.Xml;
using Vici.CoolStorage;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Dallatix.Core.DataModels {
    /// <summary>
    /// Each instance is one MEDICALDATA row, keyed by the integer XID column; through
    /// IActionLoggable the class can also be gathered and written out by the export code below.
    /// </summary>
    [MapTo("MEDICALDATA")]
    public class MedicalData : CSObject<MedicalData, Int32>, IActionLoggable {
        public MedicalData() { }
        
// The ID of this record.
        [MapTo("XID"), Identity]
        public Int32 ID {
            // Has no setter because the column is marked Identity, so the value is never assigned
            // from this side.
            get { return (Int32)GetField("ID"); }  
        }

// A totally unique identifier.  Used in import and export.
        [MapTo("GLOBALID_OF_XID"), NullValue("")]
        public System.String GLOBALID {
            // This value is the dictionary key in EnsureListedIn and is written as
            // GLOBALID_OF_XID, so exported records are matched by it and not by ID, which
            // AppendAsChildToXmlElement does not write.
            get { return (System.String)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }
        
        /// <summary>
        /// Adds this record under its GLOBALID, then climbs the PARENTID chain so every ancestor is
        /// listed as well; the caller can then write out the whole dictionary.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary) {
            // The walk stops at the first record already present. A shared ancestor is therefore
            // added once, and a parent chain that loops back on itself ends instead of recursing
            // forever.
            if (!pObjectListDictionary.ContainsKey(GLOBALID)) {
                pObjectListDictionary[GLOBALID] = this;
                // Listing the parents keeps an exported child from pointing through PARENTID at a
                // record that is missing from the same export.
                if (PARENTID != null) {
                    PARENTID.EnsureListedIn(pObjectListDictionary);
                }
            }
        }
        
        /// <summary>
        /// Builds one DATAITEM element tagged WHAT="MEDICALDATA", adds one child element per stored
        /// field in a fixed order, and appends the result to pObjectListElement; element names
        /// follow the database column names.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement) {
            XmlElement lReportElement = pDocument.CreateElement("DATAITEM");
            lReportElement.SetAttribute("WHAT", "MEDICALDATA");
            
            XmlElement lDataElement = pDocument.CreateElement("GLOBALID_OF_XID");
            // Each value is converted by DataManager.ToXmlString and wrapped in a CDATA section,
            // so free text such as NOTES keeps markup characters as they are.
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("PARENTID");
            // PARENTID passes the related MedicalData object, not an integer, so
            // DataManager.ToXmlString receives the object itself here.
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.PARENTID)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DATERECEIVED");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DATERECEIVED)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DOCNUMBER");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DOCNUMBER)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DOCTYPE");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DOCTYPE)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DOCCLASS");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DOCCLASS)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("ISSTUDENT");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSTUDENT)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("BASEDONID");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BASEDONID)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DATEEXPIRED");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DATEEXPIRED)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DATEEXPIRED2");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DATEEXPIRED2)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DATEEXPIRED3");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DATEEXPIRED3)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("CUSTOMTYPE");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.CUSTOMTYPE)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DOCTORNAME");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DOCTORNAME)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("DOCTORCERTIFICATE");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DOCTORCERTIFICATE)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("HEIGHT");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HEIGHT)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("WEIGHT");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.WEIGHT)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("HAIR");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HAIR)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("EYES");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.EYES)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("LIMITATIONS");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.LIMITATIONS)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("NOTES");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NOTES)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("ISFROMOLD");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFROMOLD)));
            lReportElement.AppendChild(lDataElement);
            
            lDataElement = pDocument.CreateElement("ISDATEEXPIREDSETBYUSER");
            lDataElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISDATEEXPIREDSETBYUSER)));
            lReportElement.AppendChild(lDataElement);
            
            // The finished DATAITEM is attached only after all of its children are in place, so
            // the target list never holds a half-built item.
            pObjectListElement.AppendChild(lReportElement);
        }

        /// <summary>
        /// Many-to-one link: this row's PARENTID column holds the XID of another MedicalData row;
        /// ChildMedicalData is the reverse side of the same column.
        /// </summary>
        [ManyToOne(LocalKey = "PARENTID", ForeignKey = "XID")]
        public MedicalData PARENTID {
            get { return (MedicalData)GetField("PARENTID"); }
            set { SetField("PARENTID", value); } 
        }

// Date the doc was scanned or manually entered
        [MapTo("DATERECEIVED")]
        public DateTime? DATERECEIVED {
            get { return (DateTime?)GetField("DATERECEIVED"); }
            set { SetField("DATERECEIVED", value); } 
        }

// The doc number or cert number
        [MapTo("DOCNUMBER"), NullValue("")]
        public System.String DOCNUMBER {
            get { return (System.String)GetField("DOCNUMBER"); }
            set { SetField("DOCNUMBER", value); }
        }

// The type of document.
        [MapTo("DOCTYPE"), NullValue(0)]
        public Int32 DOCTYPE {
            get { return (Int32)GetField("DOCTYPE"); }
            set { SetField("DOCTYPE", value); }
        }

// The class of document (1st, 2nd, 3rd class, etc)
        [MapTo("DOCCLASS"), NullValue(0)]
        public Int32 DOCCLASS {
            get { return (Int32)GetField("DOCCLASS"); }
            set { SetField("DOCCLASS", value); }
        }

// True is this is a student certificate.
        [MapTo("ISSTUDENT"), NullValue(false)]
        public System.Boolean ISSTUDENT {
            get { return (System.Boolean)GetField("ISSTUDENT"); }
            set { SetField("ISSTUDENT", value); }
        }

// Stores the 'Based on ________' info for Canadian documents
        [MapTo("BASEDONID"), NullValue(0)]
        public Int32 BASEDONID {
            get { return (Int32)GetField("BASEDONID"); }
            set { SetField("BASEDONID", value); }
        }

// Date the doc expires
        [MapTo("DATEEXPIRED")]
        public DateTime? DATEEXPIRED {
            get { return (DateTime?)GetField("DATEEXPIRED"); }
            set { SetField("DATEEXPIRED", value); } 
        }

// Backup date for doc expires (for student pilots)
        [MapTo("DATEEXPIRED2")]
        public DateTime? DATEEXPIRED2 {
            get { return (DateTime?)GetField("DATEEXPIRED2"); }
            set { SetField("DATEEXPIRED2", value); } 
        }

// Backup date for doc expires (for old FAA Student Certs)
        [MapTo("DATEEXPIRED3")]
        public DateTime? DATEEXPIRED3 {
            get { return (DateTime?)GetField("DATEEXPIRED3"); }
            set { SetField("DATEEXPIRED3", value); } 
        }

// Custom type name
        [MapTo("CUSTOMTYPE"), NullValue("")]
        public System.String CUSTOMTYPE {
            get { return (System.String)GetField("CUSTOMTYPE"); }
            set { SetField("CUSTOMTYPE", value); }
        }

        [MapTo("DOCTORNAME"), NullValue("")]
        public System.String DOCTORNAME {
            get { return (System.String)GetField("DOCTORNAME"); }
            set { SetField("DOCTORNAME", value); }
        }

        [MapTo("DOCTORCERTIFICATE"), NullValue("")]
        public System.String DOCTORCERTIFICATE {
            get { return (System.String)GetField("DOCTORCERTIFICATE"); }
            set { SetField("DOCTORCERTIFICATE", value); }
        }

        [MapTo("HEIGHT"), NullValue("")]
        public System.String HEIGHT {
            get { return (System.String)GetField("HEIGHT"); }
            set { SetField("HEIGHT", value); }
        }

        [MapTo("WEIGHT"), NullValue("")]
        public System.String WEIGHT {
            get { return (System.String)GetField("WEIGHT"); }
            set { SetField("WEIGHT", value); }
        }

        [MapTo("HAIR"), NullValue("")]
        public System.String HAIR {
            get { return (System.String)GetField("HAIR"); }
            set { SetField("HAIR", value); }
        }

        [MapTo("EYES"), NullValue("")]
        public System.String EYES {
            get { return (System.String)GetField("EYES"); }
            set { SetField("EYES", value); }
        }

        [MapTo("LIMITATIONS"), NullValue("")]
        public System.String LIMITATIONS {
            get { return (System.String)GetField("LIMITATIONS"); }
            set { SetField("LIMITATIONS", value); }
        }

// The Notes
        [MapTo("NOTES"), NullValue("")]
        public System.String NOTES {
            get { return (System.String)GetField("NOTES"); }
            set { SetField("NOTES", value); }
        }

// Used in importing old data for Medical Certificate Expires alert... set to true if RECTYPE = MEDCERT to indicate that doc exp is from older version
        [MapTo("ISFROMOLD"), NullValue(false)]
        public System.Boolean ISFROMOLD {
            get { return (System.Boolean)GetField("ISFROMOLD"); }
            set { SetField("ISFROMOLD", value); }
        }

// Determines if the user will be prompted if the DATEEXPIRED is declared during auto cycle
        [MapTo("ISDATEEXPIREDSETBYUSER"), NullValue(false)]
        public System.Boolean ISDATEEXPIREDSETBYUSER {
            get { return (System.Boolean)GetField("ISDATEEXPIREDSETBYUSER"); }
            set { SetField("ISDATEEXPIREDSETBYUSER", value); }
        }

        /// <summary>
        /// All MedicalData rows whose PARENTID equals this record's XID; the loaded list is the
        /// reverse of the PARENTID property.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "PARENTID")]
        public CSList<MedicalData> ChildMedicalData {
            get { return (CSList<MedicalData>)GetField("ChildMedicalData"); }
        }

        /// <summary>
        /// Rows of the override table whose XID column equals this record's XID.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<MedicalOverride> MedicalOverrides {
            get { return (CSList<MedicalOverride>)GetField("MedicalOverrides"); }
        }

        /// <summary>
        /// Rows of the scan table whose XID column equals this record's XID, matched the same way
        /// as MedicalOverrides.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<MedicalScan> MedicalScans {
            get { return (CSList<MedicalScan>)GetField("MedicalScans"); }
        }
        
        /// <summary>
        /// Resets every settable field except GLOBALID to empty, zero, false or null, and returns
        /// the same object so the call can be chained, as in new
        /// MedicalData().PopulateDefaultValues(). GLOBALID is left as it was.
        /// </summary>
        public MedicalData PopulateDefaultValues() {
            this.PARENTID = (MedicalData)null;
            this.DATERECEIVED = (DateTime?)null;
            this.DOCNUMBER = "";
            this.DOCTYPE = 0;
            this.DOCCLASS = 0;
            this.ISSTUDENT = false;
            this.BASEDONID = 0;
            this.DATEEXPIRED = (DateTime?)null;
            this.DATEEXPIRED2 = (DateTime?)null;
            this.DATEEXPIRED3 = (DateTime?)null;
            this.CUSTOMTYPE = "";
            this.DOCTORNAME = "";
            this.DOCTORCERTIFICATE = "";
            this.HEIGHT = "";
            this.WEIGHT = "";
            this.HAIR = "";
            this.EYES = "";
            this.LIMITATIONS = "";
            this.NOTES = "";
            this.ISFROMOLD = false;
            this.ISDATEEXPIREDSETBYUSER = false;
            return this;
        }

        /// <summary>
        /// Numeric codes for the issuing authority. GetMedicalEventCaptions compares them
        /// numerically (&gt;= FAA), so changing the numbers changes which types get the "medical
        /// certificate" wording.
        /// </summary>
        public enum MedicalDocumentType
        {
            /// <summary>
            /// Custom is the only negative code; GetMedicalClassCaption has no case for it and
            /// returns an empty string.
            /// </summary>
            Custom = -1,
            FAA = 1,
            JAA = 2,
            Canadian = 3,
            Australian = 4
        }
        
        /// <summary>
        /// Returns the Canadian validity captions for a given age, where the month count is written
        /// inside the text. GetDateExpired picks one by its position, so the order of entries
        /// decides what a stored index means. From age 40 several periods shorten, for example ATPL
        /// 12 to 6 months and Private Pilot 60 to 24.
        /// </summary>
        public static string [] GetCanadaBasedOnAge(int pAge) {
            return new string[] {
            "ATPL Aeroplane/Helicopter (" + ((pAge >= 40 ? 6 : 12)).ToString() + " mo)", 
            "CPL Aeroplane/Helicopter (" + ((pAge >= 40 ? 6 : 12)).ToString() + " mo)", 
            "Student Pilot Helicopter (60 mo)", 
            "Private Pilot Aeroplane/Helicopter (" + ((pAge >= 40 ? 24 : 60)).ToString() + " mo)", 
            "Student/Private Pilot Glider (60 mo)", 
            "Student Pilot Aeroplane (60 mo)", 
            "Pilot Permit - Recreational (" + ((pAge >= 40 ? 24 : 60)).ToString() + " mo)", 
            "Pilot License - Balloon (" + ((pAge >= 40 ? 24 : 60)).ToString() + " mo)", 
            "Flight Engineer (12 mo)", 
            "Air Traffic Controller (" + ((pAge >= 40 ? 12 : 24)).ToString() + " mo)", 
            "Flight Instructor - Glider (60 mo)", 
            "Flight Instructor - Ultralight Aero. (60 mo)", 
            "Student Pilot - Ultralight Aero (60 mo)", 
            "Pilot Permit - Ultralight Aero (60 mo)"
            };
        }
        /// <summary>
        /// Returns display captions for the expiry events of one certificate, or an empty array
        /// when pDateReceived is null. Captions start with the date in "MMM dd, yyyy" form.
        /// Example: FAA class 1, age 35, received after the cutoff, with pDateExpired set, yields
        /// five entries: the expiry, "becomes Second Class", the 12-month second-class expiry,
        /// "becomes Third Class", and the 60-month third-class expiry.
        /// </summary>
        public static string[] GetMedicalEventCaptions(int pAge, DateTime? pDateReceived, DateTime? pDateExpired, MedicalData.MedicalDocumentType pDocType, int pDocClass, bool pIsStudent, string pCustomType)
        {
            List<string> lEvents = new List<string>();

            if (pDateReceived != null)
            {
                string lDateFormat = "MMM dd, yyyy";
                // Only an FAA third-class certificate held by a student gets the extra
                // student-certificate events.
                bool lIsFAAStudent3rd = pIsStudent && (pDocType == MedicalData.MedicalDocumentType.FAA && pDocClass == 3);
                // An FAA third-class student gets two events under age 40 and three from age 40
                // on; every other case gets one.
                int lNumberEventsToCreate = lIsFAAStudent3rd ? (pAge >= 40 ? 3 : 2) : 1;

                string lClassCaption = string.Empty;
                string lCaption = string.Empty;

                for (int lEventIndex = 1; lEventIndex <= lNumberEventsToCreate; lEventIndex++)
                {
                    // Each pass starts from the passed expiry date; passes 2 and 3 replace it with
                    // their own computed date.
                    DateTime? lEx = pDateExpired;

                    // Second event: the student certificate runs 24 months from age 40 and 60
                    // months under it, counted from the receipt date.
                    if (lEventIndex == 2)
                    {
                        int lMonths = pAge >= 40 ? 24 : 60;
                        DateTime exx = pDateReceived.Value.AddMonths(lMonths);
                        // The date is moved to the last day of its month. For example, receipt on
                        // the 10th of a March plus 24 months gives the 10th of March two years on,
                        // which becomes the 31st.
                        lEx = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                        lCaption = lEx.Value.ToString(lDateFormat) + " Student Pilot Certificate expires";
                    }
                    else if (lEventIndex == 3)
                    {
                        // Third event, reached only from age 40: a fixed 60-month student period
                        // for the glider/balloon/sport caption, rounded to month end.
                        int lMonths = 60;
                        DateTime exx = pDateReceived.Value.AddMonths(lMonths);
                        lEx = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                        lCaption = lEx.Value.ToString(lDateFormat) + " Student Pilot Certificate expires (for glider/ballon/sport pilot operations)";
                    }
                    else if (lEx != null)
                    {
                        // Only the first pass gets here, so the student flag passed down is false.
                        // A null pDateExpired skips this branch and leaves lCaption empty.
                        lClassCaption = GetMedicalClassCaption((MedicalDocumentType)pDocType, pDocClass, lEventIndex > 1);
                        // Every type except Custom gets " medical certificate" inserted before "
                        // expires".
                        lCaption = lEx.Value.ToString(lDateFormat) + " " + lClassCaption + ((int)pDocType >= (int)MedicalData.MedicalDocumentType.FAA ? " medical certificate" : "") + " expires";
                    }

                    // Skips the first event when no expiry date was given, because lCaption is
                    // still empty at that point.
                    if (lCaption != string.Empty)
                        lEvents.Add(lCaption);
                }

                // FAA first- and second-class certificates step down to lower classes over time,
                // so extra step-down and expiry captions follow the main ones.
                if (pDocType == MedicalData.MedicalDocumentType.FAA)
                {
                    if (pDocClass == 1 || pDocClass == 2)
                    {
                        DateTime lNewEx;

                        // Add Expiration->3rd Class Caption
                        if (pDateExpired != null)
                        {
                            // Uses the class caption set in the loop. Class 1 steps down to Second
                            // and class 2 to Third on the main expiry date.
                            lCaption = pDateExpired.Value.ToString(lDateFormat) + " " + lClassCaption + " becomes " + (pDocClass == 1 ? "Second" : "Third") + " Class medical certificate";
                            lEvents.Add(lCaption);
                        }

                        // A first-class certificate is also valid as second class until the end of
                        // the month 12 months after receipt, and then steps down to third class.
                        if (pDocClass == 1)
                        {
                            DateTime exx = pDateReceived.Value.AddMonths(12);
                            lNewEx = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                            lClassCaption = GetMedicalClassCaption(MedicalData.MedicalDocumentType.FAA, 2, false) + " (was 1st)";
                            lCaption = lNewEx.ToString(lDateFormat) + " " + lClassCaption + " medical certificate expires";
                            lEvents.Add(lCaption);
                            lCaption = lNewEx.ToString(lDateFormat) + " " + lClassCaption + " becomes Third Class medical certificate";
                            lEvents.Add(lCaption);
                        }

                        // Add 3rd Class Ex caption
                        DateTime lGraceExRule = new DateTime(2003, 7, 24);
                        // Third-class validity after a step-down: 60 months under age 40 when
                        // received after the cutoff date, 36 months under 40 on or before it, and
                        // 24 months from age 40. Each is rounded to month end, as in
                        // GetDateExpired's FAA class 3 case.
                        if (pAge < 40 && (pDateReceived != null && pDateReceived.Value > lGraceExRule))
                        {
                            DateTime exx = pDateReceived.Value.AddMonths(60);
                            lNewEx = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                        }
                        else if (pAge < 40 && (pDateReceived != null && pDateReceived.Value <= lGraceExRule))
                        {
                            DateTime exx = pDateReceived.Value.AddMonths(36);
                            lNewEx = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                        }
                        else
                        {
                            DateTime exx = pDateReceived.Value.AddMonths(24);
                            lNewEx = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));

                        }

                            // The suffix records the class history: " (was 2nd)" after a
                            // first-class start, and the other wording after a second-class start.
                            lClassCaption = GetMedicalClassCaption(MedicalData.MedicalDocumentType.FAA, 3, false) + (pDocClass == 1 ? " (was 2nd)" : " was 1st then 2nd");
                            lCaption = lNewEx.ToString(lDateFormat) + " " + lClassCaption + " medical certificate expires";
                            lEvents.Add(lCaption);
                    }

                }
            }

            // Captions come out in the order they were added: the loop events, then the FAA
            // step-down lines.
            return lEvents.ToArray();
        }
        /// <summary>
        /// Formats the class for display: FAA as an ordinal word ("Third Class"), JAA in Roman
        /// numerals ("Class III"), Canadian as "Category n", Australian as "Class n". Custom, or
        /// any other value, gives an empty string.
        /// </summary>
        public static string GetMedicalClassCaption(MedicalData.MedicalDocumentType pDocType, int pDocClass, bool pIsStudent) {
            string lRet = string.Empty;
            
            switch (pDocType) {
                case MedicalDocumentType.FAA:
                    lRet = GetStringNumber(pDocClass) + " Class";
                    break;
                case MedicalDocumentType.JAA:
                    lRet = "Class " + GetRomanNumber(pDocClass);
                    break;
                case MedicalDocumentType.Canadian:
                    lRet = "Category " + pDocClass;
                    break;
                case MedicalDocumentType.Australian:
                    lRet = "Class " + pDocClass;
                    break;
            }
            
            return lRet;
        }
        
        /// <summary>
        /// Maps a class number to its English ordinal word, so 1 gives "First" and 3 gives "Third".
        /// </summary>
        private static string GetStringNumber(int pSourceNumber) {
            string lRet = string.Empty;
            
            string[] lStringArray = new string[] {"First", "Second", "Third", "Fourth", "Fifth", "Sixth", "Seventh", "Eighth", "Ninth", "Tenth"};
            
            // Zero and negative numbers fail the lower bound and give "(UNKNOWN)".
            if (pSourceNumber - 1 <= lStringArray.Length && pSourceNumber - 1 >= 0) {
                lRet = lStringArray[pSourceNumber - 1];
            } else {
                lRet = "(UNKNOWN)";
            }
            
            return lRet;
        }
        
        /// <summary>
        /// Maps a class number to a Roman numeral with the same bounds test as GetStringNumber, so
        /// 2 gives "II" and 0 gives "(UNKNOWN)".
        /// </summary>
        private static string GetRomanNumber(int pSourceNumber) {
            string lRet = string.Empty;
            
            string[] lStringArray = new string[] {"I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X"};
            
            if (pSourceNumber - 1 <= lStringArray.Length && pSourceNumber - 1 >= 0) {
                lRet = lStringArray[pSourceNumber - 1];
            } else {
                lRet = "(UNKNOWN)";
            }
            
            return lRet;
        }
        
        /// <summary>
        /// Computes a certificate's expiry date from its receipt date, type, class and, for
        /// Canadian documents, an index into GetCanadaBasedOnAge. It returns null when no rule
        /// applies, for example for Custom, for a class with no case, or for a null receipt date.
        /// </summary>
        public static DateTime? GetDateExpired(DateTime? pDateReceived, MedicalData.MedicalDocumentType pDocType, int pDocClass, int pCanadaBaseOnId) {
            // Age is counted in whole years, one less before this year's birthday. With no
            // DateOfBirth set, the DateTime.MinValue fallback gives an age far above 100, so the
            // range check below returns null.
            DateTime? lRet = null;
            
            // The age comes from the shared static Setting.DateOfBirth and not from a parameter,
            // so the result depends on that setting at call time. Example: a birthday in June,
            // checked in March of the year 44 years after the birth year, gives 44 − 1 = 43.
            DateTime lDOBForAgeCalc = Setting.DateOfBirth != null ? Setting.DateOfBirth.Value : DateTime.MinValue;
            int lAge = DateTime.Today.Year - lDOBForAgeCalc.Year -
                       (DateTime.Today < lDOBForAgeCalc.Date.AddYears(DateTime.Today.Year - lDOBForAgeCalc.Year) ? 1 : 0);
            
            // Ages outside 10 to 100 get no date.
            if (pDateReceived != null && lAge >= 10 && lAge <= 100) {
                switch (pDocType) {
                    case MedicalDocumentType.FAA:
                        switch (pDocClass) {
                            case 1:
                                // FAA first class: 12 months under age 40 when received after its
                                // own cutoff date (a different one from the class 3 cutoff),
                                // otherwise 6 months. Both are rounded to the last day of the
                                // resulting month.
                                DateTime lGraceExRule = new DateTime(2007, 7, 24);
                                if (lAge < 40 && (pDateReceived != null && pDateReceived.Value > lGraceExRule)) {
                                    DateTime exx = pDateReceived.Value.AddMonths(12);
                                    lRet = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                                } else {
                                    DateTime exx = pDateReceived.Value.AddMonths(6);
                                    lRet = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                                }
                                break;
                            
                            case 2:
                                // FAA second class is always 12 months, rounded to month end.
                                DateTime txx = pDateReceived.Value.AddMonths(12);
                                lRet = new DateTime(txx.Year, txx.Month, DateTime.DaysInMonth(txx.Year, txx.Month));
                                break;
                            
                            case 3:
                                // FAA third class: 60 months under 40 when received after the
                                // cutoff, 36 months under 40 on or before it, and 24 months from
                                // 40. This is the same rule GetMedicalEventCaptions applies after
                                // a step-down.
                                DateTime lGraceExRule2 = new DateTime(2003, 7, 24);
                                if (lAge < 40 && (pDateReceived != null && pDateReceived.Value > lGraceExRule2)) {
                                    DateTime exx = pDateReceived.Value.AddMonths(60);
                                    lRet = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                                } else if (lAge < 40 && (pDateReceived != null && pDateReceived.Value <= lGraceExRule2)) {                                  
                                    DateTime exx = pDateReceived.Value.AddMonths(36);
                                    lRet = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                                } else {
                                        {
                                          DateTime exx = pDateReceived.Value.AddMonths(24);
                                          lRet = new DateTime(exx.Year, exx.Month, DateTime.DaysInMonth(exx.Year, exx.Month));
                                      }
                                }
                                break;
                        }
                        break;
                    
                    case MedicalDocumentType.JAA:
                        switch (pDocClass) {
                            case 1:
                                // JAA class 1: 12 months under 40 and 6 months from 40, with no
                                // month-end rounding.
                                int lMonthsToAdd1 = (lAge >= 40 ? 6 : 12);
                                lRet = pDateReceived.Value.AddMonths(lMonthsToAdd1);
                                break;
                            
                            case 2:
                                // JAA class 2: 60 months under 40, 24 months from 40 to 49, and 12
                                // months from 50.
                                int lMonthsToAdd2 = (lAge >= 40 ? (lAge >= 50 ? 12 : 24) : 60);
                                lRet = pDateReceived.Value.AddMonths(lMonthsToAdd2);
                                break;
                        }
                        
                        // JAA dates end the day before the anniversary; for example, receipt on
                        // the 15th plus 12 months gives the 14th. Classes with no case stay null
                        // and skip this.
                        if (lRet != null) {
                            DateTime lRetVal= lRet.Value;
                            lRet = lRetVal.AddDays(-1);
                        }
                        break;
                    
                    case MedicalDocumentType.Canadian:
                        // The list is built for the current age, so the same index gives a shorter
                        // period from age 40.
                        string[] lBasedOnByAgeArray = MedicalData.GetCanadaBasedOnAge(lAge);
                        
                        if (pCanadaBaseOnId >= 0 && pCanadaBaseOnId <= lBasedOnByAgeArray.Length) {
                            // The count starts on the first day of the month after receipt; for
                            // example, receipt on the 20th of November starts on the 1st of
                            // December.
                            DateTime rval = pDateReceived.Value.AddMonths(1);
                            lRet = new DateTime(rval.Year, pDateReceived.Value.AddMonths(1).Month, 1);
                            // Reads the first run of digits in the chosen caption as the month
                            // count. For example, "CPL Aeroplane/Helicopter (6 mo)" gives 6, so
                            // the 1st of December becomes the 1st of June.
                            int lNumberOfMonths = Int32.Parse(Regex.Match(lBasedOnByAgeArray[pCanadaBaseOnId], @"\d+").Value);
                            lRet = lRet.Value.AddMonths(lNumberOfMonths);
                        }
                        
                        break;
                    
                    // Australian dates are the plain receipt date plus months, with no month-end
                    // or one-day adjustment: 12 months for class 1, 48 or 24 (from 40) for class
                    // 2, and 24 for class 3.
                    case MedicalDocumentType.Australian:
                        switch (pDocClass) {
                            case 1:
                                lRet = pDateReceived.Value.AddMonths(12);
                                break;
                            
                            case 2:
                                int lNumberOfMonthsToAdd = (lAge >= 40 ? 24 : 48);
                                lRet = pDateReceived.Value.AddMonths(lNumberOfMonthsToAdd);
                                break;
                            
                            case 3:
                                lRet = pDateReceived.Value.AddMonths(24);
                                break;
                        }
                        break;
                }
            }
            
            return lRet;
        }
        /// <summary>
        /// Returns an empty string after deleting the record. A non-empty string from CanDelete is
        /// passed back unchanged and nothing is deleted.
        /// </summary>
        public static string DeleteMedicalWithId(int pMedicalId)
        {
            string lCanDelete = CanDelete(pMedicalId);

            if (string.IsNullOrEmpty(lCanDelete))
            {
                // The record is loaded by ID only after the check passes, then removed through
                // CoolStorage's Delete.
                MedicalData lMedicalData = ReadSafe(pMedicalId);
                lMedicalData.Delete();
            }

            return lCanDelete;
        }

        /// <summary>
        /// Returns the reason a record may not be deleted, with an empty string meaning it may be;
        /// as written it returns an empty string, so every DeleteMedicalWithId call goes on to
        /// delete.
        /// </summary>
        private static string CanDelete(int pMedicalId)
        {
            return string.Empty;
        }
    }
}
