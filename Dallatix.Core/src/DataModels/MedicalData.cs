/*
 * Maps one medical-certificate record to the MEDICALDATA table through Vici.CoolStorage and writes
 * it out as XML. Each property reads and writes through GetField/SetField, keyed by the property
 * name, while MapTo names the column. The ManyToOne PARENTID link lets records form parent chains.
 * EnsureListedIn gathers a record and its ancestors into a dictionary keyed by GLOBALID, and
 * AppendAsChildToXmlElement writes one such record as a DATAITEM element whose children reuse the
 * column names. PopulateDefaultValues resets the data fields to the empty values that the
 * NullValue attributes declare.
 */
using System;
using System.Collections.Generic;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    #region CLASS: MedicalData

    [MapTo("MEDICALDATA")]
    public partial class MedicalData : CSObject<MedicalData, int>, IActionLoggable
    {

        /// <summary>
        /// Adds this record, then its parent chain, to the dictionary keyed by GLOBALID, so an
        /// export built from the dictionary also includes every record reached through PARENTID.
        /// The walk stops at the first record whose GLOBALID is already a key. That also ends the
        /// recursion if a chain loops back on itself: A, then B, then A again stops at the second
        /// A. If two distinct records share one GLOBALID, only the first one reached is kept.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                pObjectListDictionary[GLOBALID] = this;
                // A null PARENTID marks the root and ends the walk.
                if (this.PARENTID != null)
                {
                    this.PARENTID.EnsureListedIn(pObjectListDictionary);
                }
            }
        }

        /// <summary>
        /// Builds one DATAITEM element for this record and appends it to pObjectListElement.
        /// pDocument must be the document that owns pObjectListElement, because XmlDocument refuses
        /// to append nodes created by a different document. Child element names follow the MapTo
        /// column names rather than the property names, so BasedOn is written as BASEDONID and
        /// ExpirationDate as DATEEXPIRED. Every value passes through DataManager.ToXmlString and
        /// then DataManager.CreateTextNodeOrCDataSection.
        /// </summary>
        public void AppendAsChildToXmlElement(System.Xml.XmlDocument pDocument, System.Xml.XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            System.Xml.XmlElement lChildElement, lDataItemElement;
            lDataItemElement = pDocument.CreateElement("DATAITEM");
            lDataItemElement.SetAttribute("WHAT", "MEDICALDATA");
            // The local XID is written only when pWithLocalIDs is set. GLOBALID_OF_XID is written
            // in every case, so without local IDs the global ID is the only identifier in the
            // element.
            if (pWithLocalIDs)
            {
                lChildElement = pDocument.CreateElement("XID");
                lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
                lDataItemElement.AppendChild(lChildElement);
            }
            lChildElement = pDocument.CreateElement("GLOBALID_OF_XID");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
            lDataItemElement.AppendChild(lChildElement);
            // Unlike the scalar fields, the parent goes through a ToXmlString overload that also
            // receives pWithLocalIDs, so how a parent reference is rendered is decided in that
            // overload, not here.
            lChildElement = pDocument.CreateElement("PARENTID");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.PARENTID, pWithLocalIDs)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DATERECEIVED");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DateReceived)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DOCNUMBER");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DocNumber)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DOCTYPE");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DocType)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DOCCLASS");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DocClass)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("ISSTUDENT");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IsStudent)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("BASEDONID");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BasedOn)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DATEEXPIRED");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ExpirationDate)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DATEEXPIRED2");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ExpirationDate2)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DATEEXPIRED3");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ExpirationDate3)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("CUSTOMTYPE");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.CustomType)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DOCTORNAME");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DoctorName)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("DOCTORCERTIFICATE");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DoctorCertificate)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("HEIGHT");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Height)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("WEIGHT");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Weight)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("HAIR");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Hair)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("EYES");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Eyes)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("LIMITATIONS");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Limitations)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("NOTES");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Notes)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("ISDATEEXPIREDSETBYUSER");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IsDateExpiredSetByUser)));
            lDataItemElement.AppendChild(lChildElement);
            lChildElement = pDocument.CreateElement("EXAMINATIONDATE");
            lChildElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ExaminationDate)));
            lDataItemElement.AppendChild(lChildElement);
            // The element is attached only after all of its children are built, so if a conversion
            // throws partway through, pObjectListElement never holds a half-filled DATAITEM.
            pObjectListElement.AppendChild(lDataItemElement);
        }

        #region FIELDS

        /// <summary>
        /// Identity marks XID as assigned by the database on insert, which is why ID has no setter.
        /// Throughout this class, GetField and SetField keys are property names such as ID and
        /// DateReceived, not the column names given in MapTo.
        /// </summary>
        [MapTo("XID"), Identity]
        public int ID
        {
            get
            {
                return (int)GetField("ID");
            }
        }

        /// <summary>
        /// GLOBALID is the key that EnsureListedIn uses and the value of the GLOBALID_OF_XID
        /// element. PopulateDefaultValues leaves it untouched, so resetting a record keeps its
        /// identity.
        /// </summary>
        [MapTo("GLOBALID_OF_XID"), NullValue("")]
        public string GLOBALID
        {
            get
            {
                return (string)GetField("GLOBALID");
            }
            set
            {
                SetField("GLOBALID", value);
            }
        }

        /// <summary>
        /// Links the PARENTID column to the XID of another MedicalData row and exposes the loaded
        /// parent object rather than its key. EnsureListedIn relies on this to recurse into the
        /// parent.
        /// </summary>
        [ManyToOne(LocalKey = "PARENTID", ForeignKey = "XID")]
        public MedicalData PARENTID
        {
            get
            {
                return (MedicalData)GetField("PARENTID");
            }
            set
            {
                SetField("PARENTID", value);
            }
        }

        [MapTo("DATERECEIVED")]
        public DateTime? DateReceived
        {
            get
            {
                return (DateTime?)GetField("DateReceived");
            }
            set
            {
                SetField("DateReceived", value);
            }
        }

        [MapTo("DOCNUMBER"), NullValue("")]
        public string DocNumber
        {
            get
            {
                return (string)GetField("DocNumber");
            }
            set
            {
                SetField("DocNumber", value);
            }
        }

        /// <summary>
        /// Holds a DocTypeVariant value cast to int. The NullValue default of 0 is
        /// DocTypeVariant.None, so an unset record is neither Custom nor a known authority.
        /// </summary>
        [MapTo("DOCTYPE"), NullValue(0)]
        public int DocType
        {
            get
            {
                return (int)GetField("DocType");
            }
            set
            {
                SetField("DocType", value);
            }
        }

        /// <summary>
        /// Holds the class number within the chosen DocType. The event calculation tests 1 to 4,
        /// plus 1001 and 1002 for FAA; 0 is the NullValue default and matches none of these.
        /// </summary>
        [MapTo("DOCCLASS"), NullValue(0)]
        public int DocClass
        {
            get
            {
                return (int)GetField("DocClass");
            }
            set
            {
                SetField("DocClass", value);
            }
        }

        [MapTo("ISSTUDENT"), NullValue(false)]
        public bool IsStudent
        {
            get
            {
                return (bool)GetField("IsStudent");
            }
            set
            {
                SetField("IsStudent", value);
            }
        }

        /// <summary>
        /// Holds the ID of a rule from GetCanadaExpirationRuleVariants and is read only when
        /// DocType is TC. The default 0 matches none of the rule IDs 1 to 18, so no TC expiration
        /// event is produced until this is set.
        /// </summary>
        [MapTo("BASEDONID"), NullValue(0)]
        public int BasedOn
        {
            get
            {
                return (int)GetField("BasedOn");
            }
            set
            {
                SetField("BasedOn", value);
            }
        }

        /// <summary>
        /// For Custom documents this is the only input to the expiration event. For other types,
        /// the instance CalculateEvents overwrites it with the computed main expiration date, or
        /// with null when none is found. ExpirationDate2 and ExpirationDate3 are stored and
        /// exported but are not inputs to the event calculation.
        /// </summary>
        [MapTo("DATEEXPIRED")]
        public DateTime? ExpirationDate
        {
            get
            {
                return (DateTime?)GetField("ExpirationDate");
            }
            set
            {
                SetField("ExpirationDate", value);
            }
        }

        [MapTo("DATEEXPIRED2")]
        public DateTime? ExpirationDate2
        {
            get
            {
                return (DateTime?)GetField("ExpirationDate2");
            }
            set
            {
                SetField("ExpirationDate2", value);
            }
        }

        [MapTo("DATEEXPIRED3")]
        public DateTime? ExpirationDate3
        {
            get
            {
                return (DateTime?)GetField("ExpirationDate3");
            }
            set
            {
                SetField("ExpirationDate3", value);
            }
        }

        [MapTo("CUSTOMTYPE"), NullValue("")]
        public string CustomType
        {
            get
            {
                return (string)GetField("CustomType");
            }
            set
            {
                SetField("CustomType", value);
            }
        }

        [MapTo("DOCTORNAME"), NullValue("")]
        public string DoctorName
        {
            get
            {
                return (string)GetField("DoctorName");
            }
            set
            {
                SetField("DoctorName", value);
            }
        }

        [MapTo("DOCTORCERTIFICATE"), NullValue("")]
        public string DoctorCertificate
        {
            get
            {
                return (string)GetField("DoctorCertificate");
            }
            set
            {
                SetField("DoctorCertificate", value);
            }
        }

        [MapTo("HEIGHT"), NullValue("")]
        public string Height
        {
            get
            {
                return (string)GetField("Height");
            }
            set
            {
                SetField("Height", value);
            }
        }

        [MapTo("WEIGHT"), NullValue("")]
        public string Weight
        {
            get
            {
                return (string)GetField("Weight");
            }
            set
            {
                SetField("Weight", value);
            }
        }

        [MapTo("HAIR"), NullValue("")]
        public string Hair
        {
            get
            {
                return (string)GetField("Hair");
            }
            set
            {
                SetField("Hair", value);
            }
        }

        [MapTo("EYES"), NullValue("")]
        public string Eyes
        {
            get
            {
                return (string)GetField("Eyes");
            }
            set
            {
                SetField("Eyes", value);
            }
        }

        [MapTo("LIMITATIONS"), NullValue("")]
        public string Limitations
        {
            get
            {
                return (string)GetField("Limitations");
            }
            set
            {
                SetField("Limitations", value);
            }
        }

        [MapTo("NOTES"), NullValue("")]
        public string Notes
        {
            get
            {
                return (string)GetField("Notes");
            }
            set
            {
                SetField("Notes", value);
            }
        }

        /// <summary>
        /// When this is true and ExpirationDate has a value, the EASA, TC and CASA calculations use
        /// ExpirationDate as the expiration instead of deriving it. The FAA and Custom paths do not
        /// consult this flag.
        /// </summary>
        [MapTo("ISDATEEXPIREDSETBYUSER"), NullValue(false)]
        public bool IsDateExpiredSetByUser
        {
            get
            {
                return (bool)GetField("IsDateExpiredSetByUser");
            }
            set
            {
                SetField("IsDateExpiredSetByUser", value);
            }
        }

        [MapTo("EXAMINATIONDATE")]
        public DateTime? ExaminationDate
        {
            get
            {
                return (DateTime?)GetField("ExaminationDate");
            }
            set
            {
                SetField("ExaminationDate", value);
            }
        }

        #endregion FIELDS

        #region COLLECTIONS

        /// <summary>
        /// Loads MedicalScan rows whose XID column equals this record's XID. The list is read-only
        /// here, and AppendAsChildToXmlElement does not write it.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<MedicalScan> MedicalScans
        {
            get
            {
                return (CSList<MedicalScan>)GetField("MedicalScans");
            }
        }

        #endregion COLLECTIONS

        #region METHODS

        /// <summary>
        /// Resets every data field to the value its NullValue attribute declares, with null for the
        /// dates, and returns this so the call can be chained. ID, GLOBALID and MedicalScans are
        /// left as they are. A new field needs a property above, a line here and an element in
        /// AppendAsChildToXmlElement for the three to stay in step.
        /// </summary>
        public MedicalData PopulateDefaultValues()
        {
            this.PARENTID = null;
            this.DateReceived = null;
            this.DocNumber = "";
            this.DocType = 0;
            this.DocClass = 0;
            this.IsStudent = false;
            this.BasedOn = 0;
            this.ExpirationDate = null;
            this.ExpirationDate2 = null;
            this.ExpirationDate3 = null;
            this.CustomType = "";
            this.DoctorName = "";
            this.DoctorCertificate = "";
            this.Height = "";
            this.Weight = "";
            this.Hair = "";
            this.Eyes = "";
            this.Limitations = "";
            this.Notes = "";
            this.IsDateExpiredSetByUser = false;
            this.ExaminationDate = null;
            return this;
        }

        #endregion METHODS
    }

    #endregion CLASS: MedicalData
}
