/*
 * Maps the MYAIRPORTS table to Airport objects through the CoolStorage object layer, and builds
 * the text, statistics and search results shown for them. Each persisted property reads and writes
 * its column through GetField and SetField, and a static handler stamps LASTTOUCHED before a
 * changed airport is saved. The logbook statistics and the delete check run filtered Flight,
 * Approach and Person queries keyed on the airport ID. The nested ListEntry class loads only the
 * columns a list needs, through raw SQL, and builds display names the same way Airport does from
 * Setting.AIRPORTDISPLAYORDER. Both classes recompute their display names on every read, so the
 * cached fields only hold the result of the last read.
 */
using System.Xml;
using System.Collections.Generic;
using System;
using System.Linq;
using Vici.CoolStorage;
using System.Globalization;
using Dallatix.Core.DataModels.MasterDatabase;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Each [MapTo] on a property names the MYAIRPORTS column it is bound to, and the XML export
    /// below reuses those same column names as element names.
    /// </summary>
    [MapTo("MYAIRPORTS")]
    public class Airport : CSObject<Airport, int>, IActionLoggable
    {
        /// <summary>
        /// Runs once per type, so the handler is attached a single time and applies to every
        /// Airport instance saved through CoolStorage.
        /// </summary>
        static Airport()
        {
            // stamp the last touched time whenever a changed airport is saved
            AnyObjectSaving +=
                delegate(Airport sender, ObjectWriteEventArgs e)
                {
                    // A save with no pending changes leaves LASTTOUCHED alone, so merely re-saving
                    // an unchanged record does not move its timestamp.
                    if (sender.IsDirty)
                    {
                        // UTC is used so the stamp does not depend on the machine's time zone.
                        // Because this runs inside the save, the new value is written with the
                        // rest of the changes.
                        sender.LASTTOUCHED = DateTime.UtcNow;
                    }
                };
        }

        #region IActionLoggable Members

        /// <summary>
        /// Actions that can be applied to Airport objects
        /// </summary>
        public enum Action
        {
            /// <summary>
            /// No action
            /// </summary>
            NoAction = 0,

            /// <summary>
            /// Delete
            /// </summary>
            Delete = 1
        }

        /// <summary>
        /// Ensures the object is eventually listed 
        /// in pObjectListDictionary when this and/or 
        /// any needed objects are created
        /// </summary>
        /// <param name="pObjectListDictionary">
        /// </param>
        public void EnsureListedIn(
            Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // Entries are keyed by GLOBALID, so the first object registered under a given id stays
            // and later ones with the same id are ignored. Only the airport itself is added; its
            // runways are not.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
                pObjectListDictionary[GLOBALID] = this;
        }

        /// <summary>
        /// Appends this object as the xml child of pObejectListElement,
        /// using data in pDocument
        /// </summary>
        /// <param name="pDocument">
        /// An System.Xml.XmlDocument
        /// </param>
        /// <param name="pObjectListElement">
        /// An System.Xml.XmlElement
        /// </param>
        public void AppendAsChildToXmlElement(
            XmlDocument pDocument,
            XmlElement pObjectListElement)
        {
            // create the DATAITEM element:
            XmlElement DataItemElement =
                pDocument.CreateElement("DATAITEM");
            // The WHAT attribute carries the table name, which marks the kind of record that this
            // DATAITEM holds.
            DataItemElement.SetAttribute("WHAT", "MYAIRPORTS");

            // add child element for each property:
            XmlElement PropertyElement;

            // add an element for unique id:
            PropertyElement = pDocument.CreateElement("GLOBALID_OF_AIRPORTID");
            // Every value is wrapped in a CDATA section after conversion by
            // DataManager.ToXmlString, so names containing characters such as '&' or '<' are
            // written as they are.
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(GLOBALID)));
            // The numeric ID is not written; the record is identified in the XML only by its
            // GLOBALID, under the name of its column.
            DataItemElement.AppendChild(PropertyElement);

            // add remaining properties:
            PropertyElement = pDocument.CreateElement("COUNTRYID");
            // Each element name below equals the [MapTo] column of the property it holds, for
            // example Country goes out as COUNTRYID and FaaCode as FAAAIRPORTID. Keep the two in
            // step when a column is renamed.
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(Country)));
            DataItemElement.AppendChild(PropertyElement);

            // The three code fields are written in FAA, ICAO, IATA order, which differs from the
            // order the properties are declared in.
            PropertyElement = pDocument.CreateElement("FAAAIRPORTID");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(FaaCode)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("ICAOAIRPORTID");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(IcaoCode)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("IATAAIRPORTID");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(IataCode)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("CITY");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(City)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("STATE");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(State)));
            DataItemElement.AppendChild(PropertyElement);

            // The airport name is stored in the column AIRPORT, so the element takes that name
            // rather than NAME.
            PropertyElement = pDocument.CreateElement("AIRPORT");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(Name)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("LATITUDE");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(Latitude)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("LONGITUDE");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(Longitude)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("ALTITUDE");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(Altitude)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("VARIATION");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(VARIATION)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("RUNWAY");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(RUNWAY)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("RUNWAYLENGTH");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(RUNWAYLENGTH)));
            DataItemElement.AppendChild(PropertyElement);

            // Booleans, doubles, ints and the nullable LASTTOUCHED all pass through the same
            // DataManager.ToXmlString call, which chooses the text for each type.
            PropertyElement = pDocument.CreateElement("USWXSTATION");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(USWXSTATION)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("ATIS");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(ATIS)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("GROUND");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(GROUND)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("TOWER");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(TOWER)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("DELIVERY");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(DELIVERY)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("APPROACH");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(APPROACH)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("DEPARTURE");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(DEPARTURE)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("COURSE");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(COURSE)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("TYPE");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(TYPE)));
            DataItemElement.AppendChild(PropertyElement);

            // Only the id of the linked master record is exported, not the master record itself.
            PropertyElement = pDocument.CreateElement("MASTER_AIRPORT_ID");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(MasterAirport)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("CACHEINDEX");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(CACHEINDEX)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("CONSCHECK");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(CONSCHECK)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("DONTAUTOUPDATE");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(DontAutoUpdate)));
            DataItemElement.AppendChild(PropertyElement);

            // LASTTOUCHED may be null; the export passes it on as is.
            PropertyElement = pDocument.CreateElement("LASTTOUCHED");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(LASTTOUCHED)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("TZID");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(TZId)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("DAFIF");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(DAFIF)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("OLDFAA");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(OLDFAA)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("OLDICAO");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(OLDICAO)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("OTHERCODE1");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(OTHERCODE1)));
            DataItemElement.AppendChild(PropertyElement);

            PropertyElement = pDocument.CreateElement("OTHERCODE2");
            PropertyElement.AppendChild(
                pDocument.CreateCDataSection(
                DataManager.ToXmlString(OTHERCODE2)));
            // OTHERCODE2 is the last field written; the Runways list is not exported as part of
            // this element.
            DataItemElement.AppendChild(PropertyElement);

            // add data to the object list element:
            pObjectListElement.AppendChild(DataItemElement);
        }
        #endregion

        /// <summary>
        /// The identity column is filled by the database, so the property has no setter and reads
        /// as whatever GetField holds for a new, unsaved object.
        /// </summary>
        [MapTo("AIRPORTID")]
        [Identity]
        public int ID
        {
            // GetField and SetField are keyed by the property name, not the column name; here "ID"
            // stands for the AIRPORTID column.
            get { return (int)GetField("ID"); }
            // IDs are read-only
        }

        /// <summary>
        /// NullValue("") makes an empty string the value that corresponds to a NULL in the column,
        /// so callers see "" instead of null. The same pattern applies to every string property
        /// below.
        /// </summary>
        [MapTo("GLOBALID_OF_AIRPORTID")]
        [NullValue("")]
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
        /// NullValue(0) makes 0 mean "no country", the value PopulateDefaultValues also uses.
        /// </summary>
        [MapTo("COUNTRYID")]
        [NullValue(0)]
        public int Country
        {
            get
            {
                return (int)GetField("Country");
            }
            set
            {
                SetField("Country", value);
            }
        }

        /// <summary>
        /// The key passed to GetField and SetField is "FaaCode", matching the property name, while
        /// the column is FAAAIRPORTID; renaming the property means changing both string keys.
        /// </summary>
        [MapTo("FAAAIRPORTID")]
        [NullValue("")]
        public string FaaCode
        {
            get
            {
                return (string)GetField("FaaCode");
            }
            set
            {
                SetField("FaaCode", value);
            }
        }

        [MapTo("ICAOAIRPORTID")]
        [NullValue("")]
        public string IcaoCode
        {
            get
            {
                return (string)GetField("IcaoCode");
            }
            set
            {
                SetField("IcaoCode", value);
            }
        }

        [MapTo("IATAAIRPORTID")]
        [NullValue("")]
        public string IataCode
        {
            get
            {
                return (string)GetField("IataCode");
            }
            set
            {
                SetField("IataCode", value);
            }
        }

        [MapTo("CITY")]
        [NullValue("")]
        public string City
        {
            get
            {
                return (string)GetField("City");
            }
            set
            {
                SetField("City", value);
            }
        }

        [MapTo("STATE")]
        [NullValue("")]
        public string State
        {
            get
            {
                return (string)GetField("State");
            }
            set
            {
                SetField("State", value);
            }
        }

        [MapTo("AIRPORT")]
        [NullValue("")]
        public string Name
        {
            get
            {
                return (string)GetField("Name");
            }
            set
            {
                SetField("Name", value);
            }
        }

        /// <summary>
        /// Latitude, Longitude and Altitude use 0 as their NULL value, and the string wrappers
        /// further down treat 0 as "not set".
        /// </summary>
        [MapTo("LATITUDE")]
        [NullValue(0d)]
        public double Latitude
        {
            get
            {
                return (double)GetField("Latitude");
            }
            set
            {
                SetField("Latitude", value);
            }
        }

        [MapTo("LONGITUDE")]
        [NullValue(0d)]
        public double Longitude
        {
            get
            {
                return (double)GetField("Longitude");
            }
            set
            {
                SetField("Longitude", value);
            }
        }

        [MapTo("ALTITUDE")]
        [NullValue(0d)]
        public double Altitude
        {
            get
            {
                return (double)GetField("Altitude");
            }
            set
            {
                SetField("Altitude", value);
            }
        }

        /// <summary>
        /// VARIATION, RUNWAY and RUNWAYLENGTH are kept as free text, not numbers, so no parsing or
        /// range check is applied to them.
        /// </summary>
        [MapTo("VARIATION")]
        [NullValue("")]
        public string VARIATION
        {
            get
            {
                return (string)GetField("VARIATION");
            }
            set
            {
                SetField("VARIATION", value);
            }
        }

        [MapTo("RUNWAY")]
        [NullValue("")]
        public string RUNWAY
        {
            get
            {
                return (string)GetField("RUNWAY");
            }
            set
            {
                SetField("RUNWAY", value);
            }
        }

        [MapTo("RUNWAYLENGTH")]
        [NullValue("")]
        public string RUNWAYLENGTH
        {
            get
            {
                return (string)GetField("RUNWAYLENGTH");
            }
            set
            {
                SetField("RUNWAYLENGTH", value);
            }
        }

        /// <summary>
        /// NullValue(false) maps a NULL in this column to false.
        /// </summary>
        [MapTo("USWXSTATION")]
        [NullValue(false)]
        public bool USWXSTATION
        {
            get
            {
                return (bool)GetField("USWXSTATION");
            }
            set
            {
                SetField("USWXSTATION", value);
            }
        }

        /// <summary>
        /// The ATIS through COURSE properties are doubles with 0 as their NULL value.
        /// </summary>
        [MapTo("ATIS")]
        [NullValue(0d)]
        public double ATIS
        {
            get
            {
                return (double)GetField("ATIS");
            }
            set
            {
                SetField("ATIS", value);
            }
        }

        [MapTo("GROUND")]
        [NullValue(0d)]
        public double GROUND
        {
            get
            {
                return (double)GetField("GROUND");
            }
            set
            {
                SetField("GROUND", value);
            }
        }

        [MapTo("TOWER")]
        [NullValue(0d)]
        public double TOWER
        {
            get
            {
                return (double)GetField("TOWER");
            }
            set
            {
                SetField("TOWER", value);
            }
        }

        [MapTo("DELIVERY")]
        [NullValue(0d)]
        public double DELIVERY
        {
            get
            {
                return (double)GetField("DELIVERY");
            }
            set
            {
                SetField("DELIVERY", value);
            }
        }

        [MapTo("APPROACH")]
        [NullValue(0d)]
        public double APPROACH
        {
            get
            {
                return (double)GetField("APPROACH");
            }
            set
            {
                SetField("APPROACH", value);
            }
        }

        [MapTo("DEPARTURE")]
        [NullValue(0d)]
        public double DEPARTURE
        {
            get
            {
                return (double)GetField("DEPARTURE");
            }
            set
            {
                SetField("DEPARTURE", value);
            }
        }

        [MapTo("COURSE")]
        [NullValue(0d)]
        public double COURSE
        {
            get
            {
                return (double)GetField("COURSE");
            }
            set
            {
                SetField("COURSE", value);
            }
        }

        [MapTo("TYPE")]
        [NullValue("")]
        public string TYPE
        {
            get
            {
                return (string)GetField("TYPE");
            }
            set
            {
                SetField("TYPE", value);
            }
        }

        /// <summary>
        /// Holds the id of the record in the master database that this airport was created from, or
        /// 0 when there is none; FindOrCreateForMasterAirportId looks airports up by this value.
        /// </summary>
        [MapTo("MASTER_AIRPORT_ID")]
        [NullValue(0)]
        public int MasterAirport
        {
            get
            {
                return (int)GetField("MasterAirport");
            }
            set
            {
                SetField("MasterAirport", value);
            }
        }

        /// <summary>
        /// CACHEINDEX and CONSCHECK are only read, written, exported and reset in this class; their
        /// meaning is not shown here.
        /// </summary>
        [MapTo("CACHEINDEX")]
        [NullValue(0)]
        public int CACHEINDEX
        {
            get
            {
                return (int)GetField("CACHEINDEX");
            }
            set
            {
                SetField("CACHEINDEX", value);
            }
        }

        [MapTo("CONSCHECK")]
        [NullValue(false)]
        public bool CONSCHECK
        {
            get
            {
                return (bool)GetField("CONSCHECK");
            }
            set
            {
                SetField("CONSCHECK", value);
            }
        }

        [MapTo("DONTAUTOUPDATE")]
        [NullValue(false)]
        public bool DontAutoUpdate
        {
            get
            {
                return (bool)GetField("DontAutoUpdate");
            }
            set
            {
                SetField("DontAutoUpdate", value);
            }
        }

        /// <summary>
        /// Unlike the other properties there is no NullValue, so a NULL column comes back as a null
        /// DateTime?. The static save handler fills it on each save of a changed object.
        /// </summary>
        [MapTo("LASTTOUCHED")]
        public DateTime? LASTTOUCHED
        {
            get
            {
                return (DateTime?)GetField("LASTTOUCHED");
            }
            set
            {
                SetField("LASTTOUCHED", value);
            }
        }

        [MapTo("TZID")]
        [NullValue(0)]
        public int TZId
        {
            get
            {
                return (int)GetField("TZId");
            }
            set
            {
                SetField("TZId", value);
            }
        }

        [MapTo("DAFIF")]
        [NullValue("")]
        public string DAFIF
        {
            get
            {
                return (string)GetField("DAFIF");
            }
            set
            {
                SetField("DAFIF", value);
            }
        }

        [MapTo("OLDFAA")]
        [NullValue("")]
        public string OLDFAA
        {
            get
            {
                return (string)GetField("OLDFAA");
            }
            set
            {
                SetField("OLDFAA", value);
            }
        }

        [MapTo("OLDICAO")]
        [NullValue("")]
        public string OLDICAO
        {
            get
            {
                return (string)GetField("OLDICAO");
            }
            set
            {
                SetField("OLDICAO", value);
            }
        }

        [MapTo("OTHERCODE1")]
        [NullValue("")]
        public string OTHERCODE1
        {
            get
            {
                return (string)GetField("OTHERCODE1");
            }
            set
            {
                SetField("OTHERCODE1", value);
            }
        }

        [MapTo("OTHERCODE2")]
        [NullValue("")]
        public string OTHERCODE2
        {
            get
            {
                return (string)GetField("OTHERCODE2");
            }
            set
            {
                SetField("OTHERCODE2", value);
            }
        }

        /// <summary>
        /// Runway rows whose AIRPORTID equals this airport's AIRPORTID. The list is read-only here;
        /// DeleteAirportWithId uses it to remove the runways before the airport.
        /// </summary>
        [OneToMany(LocalKey = "AIRPORTID", ForeignKey = "AIRPORTID")]
        public CSList<Runway> Runways
        {
            get
            {
                return (CSList<Runway>)GetField("Runways");
            }
        }

        /// <summary>
        /// Resets the defaults for this DataObject
        /// </summary>
        /// <returns>
        /// </returns>
        public Airport PopulateDefaultValues()
        {
            // Each value assigned here is the same as the property's NullValue, so after this call
            // every column maps to NULL or its empty equivalent. ID, GLOBALID and Runways are not
            // touched.
            Country = 0;
            FaaCode = "";
            IcaoCode = "";
            IataCode = "";
            City = "";
            State = "";
            Name = "";
            // The 0F float literals widen to 0.0 as doubles, so the result is the same as the 0d
            // NullValue.
            Latitude = 0F;
            Longitude = 0F;
            Altitude = 0F;
            VARIATION = "";
            RUNWAY = "";
            RUNWAYLENGTH = "";
            USWXSTATION = false;
            ATIS = 0F;
            GROUND = 0F;
            TOWER = 0F;
            DELIVERY = 0F;
            APPROACH = 0F;
            DEPARTURE = 0F;
            COURSE = 0F;
            TYPE = "";
            MasterAirport = 0;
            CACHEINDEX = 0;
            CONSCHECK = false;
            DontAutoUpdate = false;
            // Setting LASTTOUCHED to null lasts only until the next save of a changed object, when
            // the static handler stamps it again.
            LASTTOUCHED = null;
            TZId = 0;
            DAFIF = "";
            OLDFAA = "";
            OLDICAO = "";
            OTHERCODE1 = "";
            OTHERCODE2 = "";

            // Returns the same instance so a call can be chained, for example
            // Airport.New().PopulateDefaultValues().
            return this;
        }

        /// <summary>
        /// Returns the local airport already linked to the given master id, or creates one from the
        /// master record. Returns null when neither exists.
        /// </summary>
        public static Airport FindOrCreateForMasterAirportId(int pMasterAirportId)
        {
            // ReadFirst returns only the first match, so if several local airports share one
            // master id, one of them is returned and the others are ignored.
            Airport result =
                Airport.ReadFirst(
                    "MasterAirport=@MasterAirport",
                    "@MasterAirport",
                    pMasterAirportId);

            // A new airport is built only when no local airport is linked, so edits made to an
            // existing local copy are never overwritten from the master data here.
            if (result == null)
            {
                // ReadSafe is used for the master lookup; a null result means no master record has
                // that id, and the method then returns null.
                MasterAirport masterAirport =
                    MasterDatabase.MasterAirport.ReadSafe(pMasterAirportId);
                if (masterAirport != null)
                {
                    // The new object is only created and filled here; no Save is called in this
                    // method, so the caller decides whether to store it.
                    result = Airport.New();
                    // Storing the master id first links the copy, so a later call with the same id
                    // finds it through the ReadFirst query above once it has been saved.
                    result.MasterAirport = pMasterAirportId;
                    result.IcaoCode = masterAirport.IcaoCode;
                    result.IataCode = masterAirport.IataCode;
                    result.FaaCode = masterAirport.FaaCode;
                    result.Name = masterAirport.Name;
                    result.City = masterAirport.City;
                    result.State = masterAirport.State;
                    result.Country = masterAirport.Country;
                    result.Latitude = masterAirport.Latitude;
                    result.Longitude = masterAirport.Longitude;
                    result.Altitude = masterAirport.Altitude;
                    result.VARIATION = masterAirport.VARIATION;
                    result.RUNWAY = masterAirport.RUNWAY;
                    result.RUNWAYLENGTH = masterAirport.RUNWAYLENGTH;
                    result.USWXSTATION = masterAirport.USWXSTATION;
                    result.ATIS = masterAirport.ATIS;
                    result.GROUND = masterAirport.GROUND;
                    result.TOWER = masterAirport.TOWER;
                    result.DELIVERY = masterAirport.DELIVERY;
                    result.APPROACH = masterAirport.APPROACH;
                    result.DEPARTURE = masterAirport.DEPARTURE;
                    result.COURSE = masterAirport.COURSE;
                    result.TYPE = masterAirport.TYPE;
                    result.TZId = masterAirport.TZId;
                    result.DAFIF = masterAirport.DAFIF;
                    result.OLDFAA = masterAirport.OLDFAA;
                    result.OLDICAO = masterAirport.OLDICAO;
                    result.OTHERCODE1 = masterAirport.OTHERCODE1;
                    // GLOBALID, CACHEINDEX, CONSCHECK, DontAutoUpdate and LASTTOUCHED are not
                    // copied from the master record and keep the values Airport.New() gives them.
                    result.OTHERCODE2 = masterAirport.OTHERCODE2;
                }
            }
            // Either an existing saved airport, a new unsaved one, or null.
            return result;
        }

        #region Helper methods and properties
        #region Display names

        /// <summary>
        /// These fields only hold the last computed values; every read of a display property
        /// recomputes them.
        /// </summary>
        private string mDisplayNameLong;
        private string mDisplayNameShort;
        private string mDisplayNameCompressed;
        private string mFormattedLocation;

        /// <summary>
        /// Long format for a name to display for this airport.
        /// </summary>
        public string DisplayNameLong
        {
            // CalculateDisplayNames runs on every read, so a change to a code, the name or the
            // display order setting shows up at once.
            get
            {
                CalculateDisplayNames();
                return mDisplayNameLong;
            }
        }

        /// <summary>
        /// Short format for a name to display for this airport.
        /// </summary>
        public string DisplayNameShort
        {
            get
            {
                CalculateDisplayNames();
                return mDisplayNameShort;
            }
        }

        /// <summary>
        /// Compressed format for a name to display for this 
        /// airport. Compression is accomplished by removing 
        /// redundant copies of IATA and FAA codes.
        /// </summary>
        public string DisplayNameCompressed
        {
            get
            {
                CalculateDisplayNames();
                return mDisplayNameCompressed;
            }
        }

        /// <summary>
        /// Display name based on city and state
        /// </summary>
        public string FormattedLocation
        {
            get
            {
                // The comma separator appears only when both parts are non-empty; for example City
                // "Springfield" and State "IL" give "Springfield, IL", while an empty City gives
                // just "IL".
                mFormattedLocation =
                    string.Format("{0}{1}{2}",
                    City,
                    (City != string.Empty) &&
                        (State != string.Empty) ? ", " : string.Empty,
                    State);
                return mFormattedLocation;
            }
        }

        /// <summary>
        /// Determines the airport display names based on data stored in
        /// this object and the current settings
        /// </summary>
        private void CalculateDisplayNames()
        {
            // All three results are cleared first because the long name is built by appending, and
            // would otherwise keep text from the previous call.
            mDisplayNameLong = string.Empty;
            mDisplayNameShort = string.Empty;
            mDisplayNameCompressed = string.Empty;

            // The two lists run in parallel: entry k of IsCodeComponent tells whether entry k of
            // NameComponents is one of the three codes (true) or the name (false). Only codes take
            // part in the duplicate removal below.
            List<string> NameComponents = new List<string>();
            List<bool> IsCodeComponent = new List<bool>();

            char[] Formula = Setting.AIRPORTDISPLAYORDER.ToCharArray();
            string Component = string.Empty;
            for (int i = 0; i < Formula.Length; i++)
            {
                switch (Formula[i])
                {
                    case 'C':
                        // Codes are trimmed, and an empty code contributes nothing to any of the
                        // three results.
                        Component = IcaoCode.Trim();
                        if (Component != string.Empty)
                        {
                            // The compressed list stores codes in upper case, while the long and
                            // short names below use the trimmed text in its stored case.
                            NameComponents.Add(Component.ToUpperInvariant());
                            IsCodeComponent.Add(true);
                        }
                        break;
                    case 'I':
                        Component = IataCode.Trim();
                        if (Component != string.Empty)
                        {
                            NameComponents.Add(Component.ToUpperInvariant());
                            IsCodeComponent.Add(true);
                        }
                        break;
                    case 'F':
                        Component = FaaCode.Trim();
                        if (Component != string.Empty)
                        {
                            NameComponents.Add(Component.ToUpperInvariant());
                            IsCodeComponent.Add(true);
                        }
                        break;
                    case 'N':
                        // The name is neither upper-cased nor marked as a code, so it is never
                        // removed as a duplicate of a code.
                        Component = Name.Trim();
                        if (Component != string.Empty)
                        {
                            NameComponents.Add(Component);
                            IsCodeComponent.Add(false);
                        }
                        break;
                    // An unknown character resets Component so that the long-name step below does
                    // not append the previous part a second time.
                    default:
                        Component = string.Empty;
                        break;
                }

                // can't just use HandleNullOrNa here,
                // since we don't know if other elements are 
                // specified
                if (Component != string.Empty)
                {
                    // Parts are joined with a single space. With order "CIFN", ICAO "KABC", IATA
                    // "abc", FAA "ABC" and name "Example Field", the long name is "KABC abc ABC
                    // Example Field".
                    mDisplayNameLong +=
                        (mDisplayNameLong != string.Empty ? " " : string.Empty)
                        + Component;

                    // The short name is the first non-empty part in the display order; in the
                    // example above it is "KABC".
                    if (mDisplayNameShort == string.Empty)
                    {
                        mDisplayNameShort = Component;
                    }
                }
            }

            // eliminate longer of two elements if one
            // ends with the other
            for (int i = 0; i < (NameComponents.Count - 1); i++)
            {
                // Forward pass: a code that the earlier code ends with is blanked out, so the
                // longer, earlier one is kept. In the example, "KABC" ends with "ABC", so both
                // later "ABC" entries are blanked, and two equal codes also match here.
                if (IsCodeComponent[i] && (NameComponents[i] != string.Empty))
                {
                    for (int j = (i + 1); j < NameComponents.Count; j++)
                    {
                        if (IsCodeComponent[j] &&
                            (NameComponents[j] != string.Empty) &&
                            NameComponents[i].EndsWith(NameComponents[j]))
                        {
                            NameComponents[j] = string.Empty;
                        }
                    }
                }
            }

            // Backward pass: handles the case where the longer code comes later. With order "IC",
            // IATA "ABC" and ICAO "KABC", the forward pass removes nothing, but here "KABC" ends
            // with "ABC" and the earlier "ABC" is blanked. The loop stops at i > 0 because index 0
            // has nothing before it.
            for (int i = (NameComponents.Count - 1); i > 0; i--)
            {
                if (IsCodeComponent[i] && (NameComponents[i] != string.Empty))
                {
                    for (int j = (i - 1); j >= 0; j--)
                    {
                        if (IsCodeComponent[j] &&
                            (NameComponents[j] != string.Empty) &&
                            NameComponents[i].EndsWith(NameComponents[j]))
                        {
                            // Entries are only blanked, not removed, so the indexes in both lists
                            // stay aligned while the passes run.
                            NameComponents[j] = string.Empty;
                        }
                    }
                }
            }

            // Removes the blanked entries in one step after both passes, when the parallel flag
            // list is no longer needed.
            NameComponents.RemoveAll(s => s == string.Empty);

            // In the example above the compressed name is "KABC Example Field".
            mDisplayNameCompressed =
                string.Join(" ", NameComponents.ToArray()).Trim();
        }

        #endregion

        // the following methods accept and return strings, 
        // which are helpful for the UI

        #region Methods accepting and returning strings for UI
        /// <summary>
        /// Latitude of this airport, if it has been set. If not,
        /// retuns an empty string.
        /// </summary>
        public string LatitudeString
        {
            // An exact 0 is treated as "not set" and shown as an empty string, so an airport lying
            // exactly on the equator also shows blank.
            get
            {
                string LatitudeText = string.Empty;
                if (Latitude != 0)
                {
                    // F4 with the invariant culture always gives four decimals and a dot, for
                    // example 40.64129 becomes "40.6413".
                    LatitudeText =
                        Latitude.ToString("F4",
                        CultureInfo.InvariantCulture);
                }
                return LatitudeText;
            }
            set
            {
                double d;
                // Commas become dots so "40,5" parses as 40.5 under the invariant culture. A value
                // written with a thousands comma such as "1,234.5" becomes "1.234.5" and fails to
                // parse.
                value = value.Trim().Replace(',', '.');
                // Clearing the text field clears the value, and the getter then shows it as empty
                // again.
                if (value == string.Empty)
                {
                    Latitude = 0;
                }
                else if (
                    double.TryParse(
                        value,
                        NumberStyles.Number,
                        CultureInfo.InvariantCulture,
                        out d))
                {
                    // A value outside -90..90, or text that does not parse, is dropped without any
                    // error and the previous latitude stays.
                    if ((d >= -90) && (d <= 90))
                    {
                        Latitude = d;
                    }
                }
            }
        }
        /// <summary>
        /// Longitude of this airport, if it has been set. If not,
        /// retuns an empty string.
        /// </summary>
        public string LongitudeString
        {
            get
            {
                string LongitudeText = string.Empty;
                if (Longitude != 0)
                {
                    LongitudeText =
                        Longitude.ToString("F4",
                        CultureInfo.InvariantCulture);
                }
                return LongitudeText;
            }
            set
            {
                double d;
                value = value.Trim().Replace(',', '.');
                if (value == string.Empty)
                {
                    Longitude = 0;
                }
                else if (
                    double.TryParse(
                        value,
                        NumberStyles.Number,
                        CultureInfo.InvariantCulture,
                        out d))
                {
                    // The same parsing rules as LatitudeString, with the accepted range widened to
                    // -180..180.
                    if ((d >= -180) && (d <= 180))
                    {
                        Longitude = d;
                    }
                }
            }
        }
        /// <summary>
        /// Altitude of this airport, if it has been set. If not,
        /// retuns an empty string.
        /// </summary>
        public string AltitudeString
        {
            get
            {
                string AltitudeText = string.Empty;
                if (Altitude != 0)
                {
                    // F0 rounds to a whole number, so an altitude of 13.6 is shown as "14" while
                    // the stored double keeps its fraction.
                    AltitudeText =
                        Altitude.ToString("F0",
                        CultureInfo.InvariantCulture);
                }
                return AltitudeText;
            }
            set
            {
                double d;
                value = value.Trim().Replace(',', '.');
                if (value == string.Empty)
                {
                    Altitude = 0;
                }
                else if (
                    double.TryParse(
                        value,
                        NumberStyles.Number,
                        CultureInfo.InvariantCulture,
                        out d))
                {
                    // Accepts -1500 to 30000 inclusive; any other number is ignored and the
                    // previous altitude stays.
                    if ((d >= -1500) && (d <= 30000))
                    {
                        Altitude = d;
                    }
                }
            }
        }

        /// <summary>
        /// Date of last visit to the airport as seen in the logbook.
        /// </summary>
        public DateTime? LastVisit
        {
            // Each read runs a database query. A flight counts once even when this airport appears
            // in several of its roles, because the three conditions are combined with OR in one
            // filter.
            get
            {
                DateTime? result = null;

                // airport may be in any of the following roles:
                // departure airport
                // arrival airport
                // routeVia airport

                // obtain all flights having this airport
                // in one of these roles
                CSList<Flight> flights =
                        Flight.List().FilteredBy(
                        "DEPARTUREAIRPORT.ID=@AirportId OR " +
                        "ARRIVALAIRPORT.ID=@AirportId OR " +
                        "has(RouteViaItems where Airport.ID=@AirportId) ",
                        "@AirportId",
                        ID);

                // get the latest flight date among the subset:
                flights = flights.OrderedBy("FLIGHTDATE-");
                // The trailing "-" in "FLIGHTDATE-" orders newest first, so the first row holds
                // the latest date. With no matching flight the result stays null.
                if (flights.CountFast > 0)
                {
                    result = flights[0].FLIGHTDATE;
                }

                return result;
            }
        }

        /// <summary>
        /// Date of first visit to the airport as seen in the logbook.
        /// </summary>
        public DateTime? FirstVisit
        {
            // The same filter as LastVisit, ordered oldest first, so the first row holds the
            // earliest flight date.
            get
            {
                DateTime? result = null;

                // airport may be in any of the following roles:
                // departure airport
                // arrival airport
                // routeVia airport

                // obtain all flights having this airport
                // in one of these roles
                CSList<Flight> flights =
                        Flight.List().FilteredBy(
                        "DEPARTUREAIRPORT.ID=@AirportId OR " +
                        "ARRIVALAIRPORT.ID=@AirportId OR " +
                        "has(RouteViaItems where Airport.ID=@AirportId) ",
                        "@AirportId",
                        ID);

                // get the earliest flight date among the subset:
                flights = flights.OrderedBy("FLIGHTDATE");
                if (flights.CountFast > 0)
                {
                    result = flights[0].FLIGHTDATE;
                }

                return result;
            }
        }

        /// <summary>
        /// Number of visits to this airport as seen in the logbook.
        /// </summary>
        public int NumberOfVisits
        {
            // Three separate counts are added, so one flight can count more than once: a flight
            // that departs from and arrives at this airport adds 2, and one that also lists it as
            // a route-via point adds 3.
            get
            {
                int result = 0;

                CSList<Flight> flights;

                // airport may be in any of the following roles:
                // departure airport
                flights =
                        Flight.List().FilteredBy(
                        "DEPARTUREAIRPORT.ID=@AirportId",
                        "@AirportId",
                        ID);
                // CountFast returns the number of matching rows from the database without loading
                // the flights.
                result += flights.CountFast;

                // arrival airport
                flights =
                        Flight.List().FilteredBy(
                        "ARRIVALAIRPORT.ID=@AirportId",
                        "@AirportId",
                        ID);
                result += flights.CountFast;

                // routeVia airport
                flights =
                        Flight.List().FilteredBy(
                        "has(RouteViaItems where Airport.ID=@AirportId)",
                        "@AirportId",
                        ID);
                // has() matches a flight once no matter how many of its route-via items name this
                // airport, so repeated via entries on one flight still add 1.
                result += flights.CountFast;

                return result;
            }
        }

        /// <summary>
        /// Number of departures from this airport as seen in the logbook.
        /// </summary>
        public int NumberOfDepartures
        {
            // Route-via use is counted as a departure as well as an arrival (see
            // NumberOfArrivals), so one via flight adds 1 to each.
            get
            {
                int result = 0;

                CSList<Flight> flights;

                // airport may be in any of the following roles:
                // departure airport
                flights =
                        Flight.List().FilteredBy(
                        "DEPARTUREAIRPORT.ID=@AirportId",
                        "@AirportId",
                        ID);
                result += flights.CountFast;

                // routeVia airport
                flights =
                        Flight.List().FilteredBy(
                        "has(RouteViaItems where Airport.ID=@AirportId)",
                        "@AirportId",
                        ID);
                // Same via count that NumberOfVisits and NumberOfArrivals use.
                result += flights.CountFast;

                return result;
            }
        }

        /// <summary>
        /// Number of arrivals to this airport as seen in the logbook.
        /// </summary>
        public int NumberOfArrivals
        {
            // Counts flights arriving here plus flights that pass through it as a route-via point.
            get
            {
                int result = 0;

                CSList<Flight> flights;

                // airport may be in any of the following roles:
                // arrival airport
                flights =
                        Flight.List().FilteredBy(
                        "ARRIVALAIRPORT.ID=@AirportId",
                        "@AirportId",
                        ID);
                result += flights.CountFast;

                // routeVia airport
                flights =
                        Flight.List().FilteredBy(
                        "has(RouteViaItems where Airport.ID=@AirportId)",
                        "@AirportId",
                        ID);
                result += flights.CountFast;

                return result;
            }
        }

        /// <summary>
        /// Only the departure role; unlike NumberOfDepartures, route-via flights are not added.
        /// </summary>
        public int FromInLogbook
        {
            get
            {
                // obtain flights having this airport
                // in the departure airport role
                CSList<Flight> flights =
                        Flight.List().FilteredBy(
                        "DEPARTUREAIRPORT.ID=@AirportId",
                        "@AirportId",
                        ID);

                return flights.CountFast;
            }
        }

        /// <summary>
        /// Only the arrival role, with no route-via flights added.
        /// </summary>
        public int ToInLogbook
        {
            get
            {
                // obtain all flights having this airport
                // in the arrival airport role
                CSList<Flight> flights =
                        Flight.List().FilteredBy(
                        "ARRIVALAIRPORT.ID=@AirportId",
                        "@AirportId",
                        ID);

                return flights.CountFast;
            }
        }

        /// <summary>
        /// Number of flights listing this airport in their route-via items; each flight counts
        /// once.
        /// </summary>
        public int ViaInLogbook
        {
            get
            {
                // obtain all flights having this airport
                // in the route via role
                CSList<Flight> flights =
                        Flight.List().FilteredBy(
                        "has(RouteViaItems where Airport.ID=@AirportId)",
                        "@AirportId",
                        ID);

                return flights.CountFast;
            }
        }

        /// <summary>
        /// Returns an empty string when the airport was deleted, otherwise the reason text from
        /// CanDelete, in which case nothing is deleted.
        /// </summary>
        public static string DeleteAirportWithId(int pAirportId)
        {
            // The usage check runs first so an airport still referred to by approaches, flights or
            // people is never removed.
            string result = Airport.CanDelete(pAirportId);
            if (string.IsNullOrEmpty(result))
            {
                Airport aAirport = Airport.ReadSafe(pAirportId);

                // Runways are deleted before the airport itself so no runway row is left pointing
                // at an AIRPORTID that is gone.
                if (aAirport.Runways != null)
                    aAirport.Runways.DeleteAll();
                aAirport.Delete();
            }
            return result;
        }

        /// <summary>
        /// The reason strings returned for each id are discarded, so airports still in use are
        /// skipped with no report to the caller.
        /// </summary>
        public static void DeleteAirportsByIdArray(int[] pIdArray)
        {
            foreach (int id in pIdArray)
            {
                DeleteAirportWithId(id);
            }
        }

        /// <summary>
        /// Returns an empty string when nothing refers to the airport, or a sentence naming each
        /// kind of record that does, checked in the order approaches, flights, people.
        /// </summary>
        public static string CanDelete(int pAirportId)
        {
            string result = string.Empty;
            List<string> reasons = new List<string>();

            // Only the count is needed, so CountFast avoids loading the matching records.
            CSList<Approach> usedInApproachList =
                Approach.List().FilteredBy("Airport.ID=@AirportId", "@AirportId", pAirportId);

            if (usedInApproachList.CountFast > 0)
            {
                reasons.Add("approaches");
            }

            // Uses the same three-role filter as LastVisit and FirstVisit, so a route-via
            // reference alone also blocks deletion.
            CSList<Flight> usedInFlightList =
                Flight.List().FilteredBy(
                "DEPARTUREAIRPORT.ID=@AirportId OR ARRIVALAIRPORT.ID=@AirportId OR has(RouteViaItems where Airport.ID=@AirportId) ",
                "@AirportId",
                pAirportId);

            if (usedInFlightList.CountFast > 0)
            {
                reasons.Add("flights");
            }

            // A person whose home airport is this one also blocks deletion.
            CSList<Person> usedInPersonList =
                Person.List().FilteredBy("HomeAirport.ID=@AirportId", "@AirportId", pAirportId);

            if (usedInPersonList.CountFast > 0)
            {
                reasons.Add("people");
            }

            // The list is joined as English prose: one reason gives "this airport is associated
            // with flights", two give "approaches and people", and three give "approaches, flights
            // and people".
            if (reasons.Count > 0)
            {
                result = "this airport is associated with ";
                for (int i = 0; i < reasons.Count; i++)
                {
                    if (i == 0)
                    {
                        result += reasons[i];
                    }
                    else if (i == (reasons.Count - 1))
                    {
                        // The last of two or more reasons is joined with " and ", while the ones
                        // before it are joined with ", ".
                        result += (" and " + reasons[i]);
                    }
                    else
                    {
                        result += (", " + reasons[i]);
                    }
                }
            }
            // A caller can test the result with string.IsNullOrEmpty, as DeleteAirportWithId does.
            return result;
        }

        /// <summary>
        /// Variation that codes can be used to produce a list
        /// of Airport.ListEntry objects
        /// </summary>
        public enum OrderVariation
        {
            /// <summary>
            /// order used when populating the Airport search list: 
            /// airports are ordered by last time accessed with the
            /// most recently accessed being first
            /// </summary>
            ByLastUsed = 0,

            /// <summary>
            /// airports are ordered by the configured airport order only
            /// </summary>
            Alphabetically = 1
        }
        #endregion
        #endregion

	/// <summary>
	/// A lightweight row built from raw SQL holding only the columns needed for lists and searches,
	/// without the CoolStorage object that a full Airport needs.
	/// </summary>
	public class ListEntry
	{
		/// <summary>
		/// Every query here starts from this SELECT; a new column has to be added both here and as
		/// a field below, and RouteViaForFlightId carries its own copy of the column list.
		/// </summary>
		const string baseSqlQuery = @"SELECT MYAIRPORTS.AIRPORTID, MYAIRPORTS.COUNTRYID, MYAIRPORTS.ICAOAIRPORTID, MYAIRPORTS.IATAAIRPORTID, MYAIRPORTS.FAAAIRPORTID, MYAIRPORTS.AIRPORT, MYAIRPORTS.CITY, MYAIRPORTS.STATE, MYAIRPORTS.LATITUDE, MYAIRPORTS.LONGITUDE FROM MYAIRPORTS";

		/// <summary>
		/// The public field names equal the selected column names, so each column of a query row
		/// has a field of the same name to fill.
		/// </summary>
		public int AIRPORTID;
		public int COUNTRYID;
		public string ICAOAIRPORTID;
		public string IATAAIRPORTID;
		public string FAAAIRPORTID;
		public string AIRPORT;
		public string CITY;
		public string STATE;
		public double LATITUDE;
		public double LONGITUDE;

		#region Helper methods and properties
		#region Display names

		/// <summary>
		/// These fields hold only the result of the last display-name calculation; each property
		/// read recomputes them.
		/// </summary>
		private string mDisplayNameLong;
		private string mDisplayNameShort;
		private string mDisplayNameCompressed;
		private string mFormattedLocation;

		/// <summary>
		/// Long format for a name to display for this airport.
		/// </summary>
		public string DisplayNameLong
		{
			// Like Airport.DisplayNameLong, this is recomputed from the fields and the current
			// AIRPORTDISPLAYORDER setting on every read.
			get
			{
				CalculateDisplayNames();
				return mDisplayNameLong;
			}
		}

		/// <summary>
		/// Short format for a name to display for this airport.
		/// </summary>
		public string DisplayNameShort
		{
			get
			{
				CalculateDisplayNames();
				return mDisplayNameShort;
			}
		}

		/// <summary>
		/// Compressed format for a name to display for this 
		/// airport. Compression is accomplished by removing 
		/// redundant copies of IATA and FAA codes.
		/// </summary>
		public string DisplayNameCompressed
		{
			get
			{
				CalculateDisplayNames();
				return mDisplayNameCompressed;
			}
		}

		/// <summary>
		/// Display name based on city and state
		/// </summary>
		public string FormattedLocation
		{
			get
			{
				// Same rule as Airport.FormattedLocation: the comma appears only when both city
				// and state are present.
				mFormattedLocation =
					string.Format("{0}{1}{2}",
					CITY,
					(CITY != string.Empty) &&
						(STATE != string.Empty) ? ", " : string.Empty,
					STATE);
				return mFormattedLocation;
			}
		}

		/// <summary>
		/// Determines the airport display names based on data stored in
		/// this object and the current settings
		/// </summary>
		private void CalculateDisplayNames()
		{
			// Follows the same steps as Airport.CalculateDisplayNames, with one more pass that
			// removes equal codes.
			mDisplayNameLong = string.Empty;
			mDisplayNameShort = string.Empty;
			mDisplayNameCompressed = string.Empty;

			List<string> NameComponents = new List<string>();
			List<bool> IsCodeComponent = new List<bool>();

			// Letters C, I, F and N select the ICAO code, IATA code, FAA code and name, in the
			// order they appear in the setting.
			char[] Formula = Setting.AIRPORTDISPLAYORDER.ToCharArray();
			string Component = string.Empty;
			for (int i = 0; i < Formula.Length; i++)
			{
				switch (Formula[i])
				{
					case 'C':
						// These fields come straight from a query row and can be null, so null is
						// turned into an empty string before trimming.
						Component = (ICAOAIRPORTID ?? string.Empty).Trim();
						if (Component != string.Empty)
						{
							NameComponents.Add(Component.ToUpperInvariant());
							IsCodeComponent.Add(true);
						}
						break;
					case 'I':
						Component = (IATAAIRPORTID ?? string.Empty).Trim();
						if (Component != string.Empty)
						{
							NameComponents.Add(Component.ToUpperInvariant());
							IsCodeComponent.Add(true);
						}
						break;
					case 'F':
						Component = (FAAAIRPORTID ?? string.Empty).Trim();
						if (Component != string.Empty)
						{
							NameComponents.Add(Component.ToUpperInvariant());
							IsCodeComponent.Add(true);
						}
						break;
					case 'N':
						Component = (AIRPORT ?? string.Empty).Trim();
						if (Component != string.Empty)
						{
							NameComponents.Add(Component);
							IsCodeComponent.Add(false);
						}
						break;
					default:
						Component = string.Empty;
						break;
				}

				// can't just use HandleNullOrNa here,
				// since we don't know if other elements are 
				// specified
				if (Component != string.Empty)
				{
					mDisplayNameLong +=
						(mDisplayNameLong != string.Empty ? " " : string.Empty)
						+ Component;

					if (mDisplayNameShort == string.Empty)
					{
						mDisplayNameShort = Component;
					}
				}
			}

			// eliminate identical elements
			for (int i = 0; i < NameComponents.Count; i++)
			{
				// Blanks every later code equal to an earlier one; for example with ICAO "KABC",
				// IATA "ABC" and FAA "ABC", the FAA "ABC" is blanked here and the IATA "ABC" stays
				// for the suffix passes.
				if (IsCodeComponent[i])
				{
					for (int j = (i + 1); j < NameComponents.Count; j++)
					{
						// Comparing against an already blanked entry matches only other blanked
						// entries, and blanking those again changes nothing.
						if (IsCodeComponent[j] &&
							(NameComponents[i] == NameComponents[j]))
						{
							NameComponents[j] = string.Empty;
						}
					}
				}
			}

			// eliminate longer of two elements if one
			// ends with the other
			for (int i = 0; i < (NameComponents.Count - 1); i++)
			{
				// Forward suffix pass: a later code that an earlier code ends with is blanked, so
				// the longer code is kept, just as in Airport.
				if (IsCodeComponent[i] && (NameComponents[i] != string.Empty))
				{
					for (int j = (i + 1); j < NameComponents.Count; j++)
					{
						if (IsCodeComponent[j] &&
							(NameComponents[j] != string.Empty) &&
							NameComponents[i].EndsWith(NameComponents[j]))
						{
							NameComponents[j] = string.Empty;
						}
					}
				}
			}

			// Backward suffix pass: an earlier code that a later code ends with is blanked,
			// covering orders where the longer code comes second.
			for (int i = (NameComponents.Count - 1); i > 0; i--)
			{
				if (IsCodeComponent[i] && (NameComponents[i] != string.Empty))
				{
					for (int j = (i - 1); j >= 0; j--)
					{
						if (IsCodeComponent[j] &&
							(NameComponents[j] != string.Empty) &&
							NameComponents[i].EndsWith(NameComponents[j]))
						{
							NameComponents[j] = string.Empty;
						}
					}
				}
			}

			// Blanked entries are removed only after all passes, keeping the two lists aligned
			// until then.
			NameComponents.RemoveAll(s => s == string.Empty);

			mDisplayNameCompressed =
				string.Join(" ", NameComponents.ToArray()).Trim();
		}
		#endregion
		#endregion

		/// <summary>
		/// Loads one row by its AIRPORTID, using a parameter rather than formatting the id into the
		/// SQL text.
		/// </summary>
		public static ListEntry GetById(int pId)
		{
			string sqlQuery = baseSqlQuery + " WHERE MYAIRPORTS.AIRPORTID=@Id";
			ListEntry resultItem =
				CSDatabase.RunSingleQuery<ListEntry>(
				sqlQuery, "@Id", pId);
			return resultItem;
		}

		/// <summary>
		/// Alphabetically here means ordered by the configured airport order only, without the
		/// recent-use ranking.
		/// </summary>
		public static ListEntry[] Search(string pSearchString)
		{
			return Search(pSearchString, Airport.OrderVariation.Alphabetically);
		}

		/// <summary>
		/// Matches airports whose ICAO, IATA or FAA code, name or city starts with the search text;
		/// an empty search returns every airport.
		/// </summary>
		public static ListEntry[] Search(string pSearchString, Airport.OrderVariation pOrderVariation)
		{
			if (pSearchString != string.Empty)
			{
				// Appending % turns the LIKE tests into prefix matches, so "ABC" matches "ABCD"
				// but not "XABC".
				pSearchString = string.Format("{0}%", pSearchString);
			}

			string sqlQuery = baseSqlQuery;

			// The join is added before any WHERE clause is attached, because SQL requires JOIN to
			// come before WHERE.
			switch (pOrderVariation)
			{
				case Airport.OrderVariation.ByLastUsed:
					// LEFT JOIN keeps airports that have no matching CACHE row, so they are still
					// listed, with a NULL ordinal.
					sqlQuery +=
						" LEFT JOIN CACHE ON CACHE.CACHEFIELD='!!!RECENTAIRPORT2' " +
						"AND MYAIRPORTS.AIRPORTID=CACHE.CACHEVALUE";
					break;
				default:
					break;
			}

			// With an empty search no WHERE is added and the single @SearchString parameter goes
			// unused.
			sqlQuery +=
				(pSearchString == string.Empty ? string.Empty :
				" WHERE " +
				"MYAIRPORTS.ICAOAIRPORTID LIKE @SearchString " +
				"OR MYAIRPORTS.IATAAIRPORTID LIKE @SearchString " +
				"OR MYAIRPORTS.FAAAIRPORTID LIKE @SearchString " +
				"OR MYAIRPORTS.AIRPORT LIKE @SearchString " +
				"OR MYAIRPORTS.CITY LIKE @SearchString");

			switch (pOrderVariation)
			{
				case Airport.OrderVariation.ByLastUsed:
					// Rows are ranked by CACHEORDINAL, highest first, and then by the configured
					// order, so airports with equal or no ordinals still come out in a fixed
					// order.
					sqlQuery +=
						" ORDER BY CACHE.CACHEORDINAL DESC, " +
						Setting.AirportOrderByRawSql;
					break;
				default:
					// Setting.AirportOrderByRawSql is inserted as SQL text, so it must hold a
					// valid ORDER BY expression for the MYAIRPORTS columns.
					sqlQuery +=
						" ORDER BY " + Setting.AirportOrderByRawSql;
					break;
			}

			// The same parameter value serves every LIKE test in the WHERE clause.
			ListEntry[] results =
				CSDatabase.RunQuery<ListEntry>(
			sqlQuery, "@SearchString", pSearchString);
			return results;
		}

		/// <summary>
		/// Returns the list rows for the given ids, ordered by the configured airport order rather
		/// than the order of the input array.
		/// </summary>
		public static ListEntry[] GetList(int[] pIds)
		{
			ListEntry[] resultItems;
			// A null or empty array returns an empty array without querying, since an empty IN ()
			// list is not valid SQL.
			if ((pIds == null) || (pIds.Length == 0))
			{
				resultItems = new ListEntry[0];
			}
			else
			{
				// Ids are written into the IN list as integer text with duplicates removed; for
				// example [5, 3, 5] gives "IN (5,3)". Ids with no matching row are left out of the
				// result.
				string sqlQuery =
					baseSqlQuery + " WHERE MYAIRPORTS.AIRPORTID IN (" +
					string.Join(",", (pIds.Select(id => id.ToString())
						.Distinct()).ToArray()) + ") ORDER BY " +
					Setting.AirportOrderByRawSql;

				resultItems =
				CSDatabase.RunQuery<ListEntry>(
				sqlQuery);
			}
			return resultItems;
		}

		/// <summary>
		/// Returns the route-via airports of one flight in their ORDINAL order; an airport listed
		/// twice in the route yields two entries, one per ROUTEVIA row.
		/// </summary>
		public static ListEntry[] RouteViaForFlightId(int pFlightId)
		{
			// The SELECT list must stay in step with baseSqlQuery, because the same ListEntry
			// fields are filled from it.
			string sqlQuery =
				"SELECT MYAIRPORTS.AIRPORTID, MYAIRPORTS.COUNTRYID, MYAIRPORTS.ICAOAIRPORTID, MYAIRPORTS.IATAAIRPORTID, MYAIRPORTS.FAAAIRPORTID, MYAIRPORTS.AIRPORT, MYAIRPORTS.CITY, MYAIRPORTS.STATE, MYAIRPORTS.LATITUDE, MYAIRPORTS.LONGITUDE FROM MYAIRPORTS INNER JOIN ROUTEVIA ON MYAIRPORTS.AIRPORTID=ROUTEVIA.AIRPORTID WHERE ROUTEVIA.XID=@Id ORDER BY ROUTEVIA.ORDINAL";

			ListEntry[] resultItems =
				CSDatabase.RunQuery<ListEntry>(
				sqlQuery,  "@Id", pFlightId);

			return resultItems;
		}

		/// <summary>
		/// Finds the local list row linked to a master airport id, the same link
		/// FindOrCreateForMasterAirportId follows.
		/// </summary>
		public static ListEntry GetByMasterAirportId(int pMasterAirportId)
		{
			// Only one row is returned through RunSingleQuery, even when several local airports
			// share the master id.
			string sqlQuery = baseSqlQuery + " WHERE MYAIRPORTS.MASTER_AIRPORT_ID=@MasterAirportId";
			ListEntry resultItem =
				CSDatabase.RunSingleQuery<ListEntry>(
				sqlQuery, "@MasterAirportId", pMasterAirportId);
			return resultItem;
		}
		}
	}
}
