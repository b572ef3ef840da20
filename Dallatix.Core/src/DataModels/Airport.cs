/*
 * Maps the MYAIRPORTS table through CoolStorage to an Airport object whose columns are properties,
 * and adds XML export, display-name building, text parsing of coordinates, flight statistics,
 * deletion checks and a light ListEntry row type for lists and searches. A static constructor
 * hooks the saving event so that each dirty Airport gets a fresh LASTTOUCHED stamp, which the
 * ByLastUsed search ordering later reads. FindOrCreateForMasterAirportId copies a MasterAirport
 * record into a new local Airport when no local row links to it yet. Statistics and deletion
 * checks query Flight, Approach and Person lists filtered by this airport's ID. ListEntry runs raw
 * SQL over a fixed column list and rebuilds its display names from Setting.AIRPORTDISPLAYORDER on
 * every read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Xml;

using CommonLibrary;
using Vici.CoolStorage;
using Dallatix.Core.DataModels.MasterDatabase;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// CoolStorage entity for one row of MYAIRPORTS with an int key. It implements IActionLoggable,
    /// so it can be registered by global ID and written into an XML object list.
    /// </summary>
    [MapTo("MYAIRPORTS")]
    public class Airport : CSObject<Airport, int>, IActionLoggable
    {
        #region AppendAsChildToXmlElement
        /// <summary>
        /// Registers this airport in a shared map keyed by GLOBALID, so each global ID appears
        /// there once. When the key is already present, the existing entry is kept and this
        /// instance is not added.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                pObjectListDictionary[GLOBALID] = this;
            }
        }

        /// <summary>
        /// Appends one DATAITEM element marked WHAT="MYAIRPORTS" to pObjectListElement, with one
        /// child for each column, named exactly after the MapTo column names so the export mirrors
        /// the table layout. Each value goes through DataManager.ToXmlString and then
        /// CreateTextNodeOrCDataSection, so each child holds a single text or CDATA node. The
        /// element is built in full before it is attached.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement myElement;
            XmlElement innerelement;

            myElement = pDocument.CreateElement("DATAITEM");
            myElement.SetAttribute("WHAT", "MYAIRPORTS");

            // The local integer key is written only when asked for. GLOBALID is written in every
            // case, so an export without local IDs still identifies the airport by its global ID.
            if (pWithLocalIDs)
            {
                innerelement = pDocument.CreateElement("AIRPORTID");
                innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
                myElement.AppendChild(innerelement);
            }

            innerelement = pDocument.CreateElement("GLOBALID_OF_AIRPORTID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("COUNTRYID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Country)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("FAAAIRPORTID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(FaaCode)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("ICAOAIRPORTID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IcaoCode)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("IATAAIRPORTID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IataCode)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("CITY");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(City)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("COUNTY");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(County)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("STATE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(State)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("STATELONG");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(StateLong)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("AIRPORT");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Name)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("LATITUDE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Latitude)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("LONGITUDE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Longitude)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("ALTITUDE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Altitude)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("VARIATION");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(VARIATION)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("RUNWAY");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(RUNWAY)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("RUNWAYLENGTH");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(RUNWAYLENGTH)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("USWXSTATION");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(USWXSTATION)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("ATIS");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ATIS)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("GROUND");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GROUND)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("TOWER");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TOWER)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("DELIVERY");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DELIVERY)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("APPROACH");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(APPROACH)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("DEPARTURE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DEPARTURE)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("COURSE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(COURSE)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("TYPE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TYPE)));
            myElement.AppendChild(innerelement);

            // Exports the int link to the master database record. 0 is what the property reads
            // when the column is NULL, meaning the airport has no master link.
            innerelement = pDocument.CreateElement("MASTER_AIRPORT_ID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(MasterAirport)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("CACHEINDEX");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(CACHEINDEX)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("CONSCHECK");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(CONSCHECK)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("DONTAUTOUPDATE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DontAutoUpdate)));
            myElement.AppendChild(innerelement);

            // Carries the stamp that the saving handler in the static constructor writes, so a
            // reader of the export gets the time of the last dirty save.
            innerelement = pDocument.CreateElement("LASTTOUCHED");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(LASTTOUCHED)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("TZID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TZId)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("DAFIF");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DAFIF)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("OLDFAA");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(OLDFAA)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("OLDICAO");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(OLDICAO)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("OTHERCODE1");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(OTHERCODE1)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("OTHERCODE2");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(OTHERCODE2)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("OPERATINGSTATUSID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(OperatingStatus)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("FACILITYTYPEID");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(FacilityType)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("NOTES");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Notes)));
            myElement.AppendChild(innerelement);

            innerelement = pDocument.CreateElement("FAVORITE");
            innerelement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Favorite)));
            myElement.AppendChild(innerelement);

            // The children are created by pDocument, so pObjectListElement must belong to that
            // same XmlDocument for AppendChild to accept the new element.
            pObjectListElement.AppendChild(myElement);
        }
        #endregion

        #region Fields
        /// <summary>
        /// Identity marks the key as generated by the database, which is why there is no setter.
        /// The Runways relation, the flight statistics and the ListEntry queries all match on this
        /// value.
        /// </summary>
        [MapTo("AIRPORTID")]
        [Identity]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        /// <summary>
        /// Key used by EnsureListedIn and written in every XML export. As with the other
        /// NullValue("") strings, a NULL column reads as an empty string rather than null.
        /// </summary>
        [MapTo("GLOBALID_OF_AIRPORTID")]
        [NullValue("")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        /// <summary>
        /// NullValue(0) makes a NULL column read as 0. PopulateDefaultValues assigns the same 0
        /// explicitly.
        /// </summary>
        [MapTo("COUNTRYID")]
        [NullValue(0)]
        public int Country
        {
            get { return (int)GetField("Country"); }
            set { SetField("Country", value); }
        }

        [MapTo("FAAAIRPORTID")]
        [NullValue("")]
        public string FaaCode
        {
            get { return (string)GetField("FaaCode"); }
            set { SetField("FaaCode", value); }
        }

        [MapTo("ICAOAIRPORTID")]
        [NullValue("")]
        public string IcaoCode
        {
            get { return (string)GetField("IcaoCode"); }
            set { SetField("IcaoCode", value); }
        }

        [MapTo("IATAAIRPORTID")]
        [NullValue("")]
        public string IataCode
        {
            get { return (string)GetField("IataCode"); }
            set { SetField("IataCode", value); }
        }

        [MapTo("CITY")]
        [NullValue("")]
        public string City
        {
            get { return (string)GetField("City"); }
            set { SetField("City", value); }
        }

        [MapTo("COUNTY")]
        [NullValue("")]
        public string County
        {
            get { return (string)GetField("County"); }
            set { SetField("County", value); }
        }

        [MapTo("STATE")]
        [NullValue("")]
        public string State
        {
            get { return (string)GetField("State"); }
            set { SetField("State", value); }
        }

        [MapTo("STATELONG")]
        [NullValue("")]
        public string StateLong
        {
            get { return (string)GetField("StateLong"); }
            set { SetField("StateLong", value); }
        }

        [MapTo("AIRPORT")]
        [NullValue("")]
        public string Name
        {
            get { return (string)GetField("Name"); }
            set { SetField("Name", value); }
        }

        /// <summary>
        /// A value of 0 doubles as "not set". LatitudeString returns an empty string for it, and
        /// HasValidCoordinates treats 0 as missing.
        /// </summary>
        [MapTo("LATITUDE")]
        [NullValue(0d)]
        public double Latitude
        {
            get { return (double)GetField("Latitude"); }
            set { SetField("Latitude", value); }
        }

        [MapTo("LONGITUDE")]
        [NullValue(0d)]
        public double Longitude
        {
            get { return (double)GetField("Longitude"); }
            set { SetField("Longitude", value); }
        }

        [MapTo("ALTITUDE")]
        [NullValue(0d)]
        public double Altitude
        {
            get { return (double)GetField("Altitude"); }
            set { SetField("Altitude", value); }
        }

        [MapTo("VARIATION")]
        [NullValue("")]
        public string VARIATION
        {
            get { return (string)GetField("VARIATION"); }
            set { SetField("VARIATION", value); }
        }

        [MapTo("RUNWAY")]
        [NullValue("")]
        public string RUNWAY
        {
            get { return (string)GetField("RUNWAY"); }
            set { SetField("RUNWAY", value); }
        }

        /// <summary>
        /// Runway data is kept as text, not as numbers, so these columns are copied and exported as
        /// strings without any unit handling.
        /// </summary>
        [MapTo("RUNWAYLENGTH")]
        [NullValue("")]
        public string RUNWAYLENGTH
        {
            get { return (string)GetField("RUNWAYLENGTH"); }
            set { SetField("RUNWAYLENGTH", value); }
        }

        [MapTo("USWXSTATION")]
        [NullValue(false)]
        public bool USWXSTATION
        {
            get { return (bool)GetField("USWXSTATION"); }
            set { SetField("USWXSTATION", value); }
        }

        [MapTo("ATIS")]
        [NullValue(0d)]
        public double ATIS
        {
            get { return (double)GetField("ATIS"); }
            set { SetField("ATIS", value); }
        }

        [MapTo("GROUND")]
        [NullValue(0d)]
        public double GROUND
        {
            get { return (double)GetField("GROUND"); }
            set { SetField("GROUND", value); }
        }

        [MapTo("TOWER")]
        [NullValue(0d)]
        public double TOWER
        {
            get { return (double)GetField("TOWER"); }
            set { SetField("TOWER", value); }
        }

        [MapTo("DELIVERY")]
        [NullValue(0d)]
        public double DELIVERY
        {
            get { return (double)GetField("DELIVERY"); }
            set { SetField("DELIVERY", value); }
        }

        [MapTo("APPROACH")]
        [NullValue(0d)]
        public double APPROACH
        {
            get { return (double)GetField("APPROACH"); }
            set { SetField("APPROACH", value); }
        }

        [MapTo("DEPARTURE")]
        [NullValue(0d)]
        public double DEPARTURE
        {
            get { return (double)GetField("DEPARTURE"); }
            set { SetField("DEPARTURE", value); }
        }

        [MapTo("COURSE")]
        [NullValue(0d)]
        public double COURSE
        {
            get { return (double)GetField("COURSE"); }
            set { SetField("COURSE", value); }
        }

        [MapTo("TYPE")]
        [NullValue("")]
        public string TYPE
        {
            get { return (string)GetField("TYPE"); }
            set { SetField("TYPE", value); }
        }

        /// <summary>
        /// Id of the linked record in MasterDatabase.MasterAirport. FindOrCreateForMasterAirportId
        /// searches on it, and ListEntry.GetByMasterAirportId filters on its column
        /// MASTER_AIRPORT_ID.
        /// </summary>
        [MapTo("MASTER_AIRPORT_ID")]
        [NullValue(0)]
        public int MasterAirport
        {
            get { return (int)GetField("MasterAirport"); }
            set { SetField("MasterAirport", value); }
        }

        [MapTo("CACHEINDEX")]
        [NullValue(0)]
        public int CACHEINDEX
        {
            get { return (int)GetField("CACHEINDEX"); }
            set { SetField("CACHEINDEX", value); }
        }

        [MapTo("CONSCHECK")]
        [NullValue(false)]
        public bool CONSCHECK
        {
            get { return (bool)GetField("CONSCHECK"); }
            set { SetField("CONSCHECK", value); }
        }

        [MapTo("DONTAUTOUPDATE")]
        [NullValue(false)]
        public bool DontAutoUpdate
        {
            get { return (bool)GetField("DontAutoUpdate"); }
            set { SetField("DontAutoUpdate", value); }
        }

        /// <summary>
        /// Unlike the other columns it has no NullValue, so a NULL column stays null. The saving
        /// handler sets it on every dirty save, and Search sorts on it for ByLastUsed.
        /// </summary>
        [MapTo("LASTTOUCHED")]
        public DateTime? LASTTOUCHED
        {
            get { return (DateTime?)GetField("LASTTOUCHED"); }
            set { SetField("LASTTOUCHED", value); }
        }

        [MapTo("TZID")]
        [NullValue(0)]
        public int TZId
        {
            get { return (int)GetField("TZId"); }
            set { SetField("TZId", value); }
        }

        [MapTo("DAFIF")]
        [NullValue("")]
        public string DAFIF
        {
            get { return (string)GetField("DAFIF"); }
            set { SetField("DAFIF", value); }
        }

        [MapTo("OLDFAA")]
        [NullValue("")]
        public string OLDFAA
        {
            get { return (string)GetField("OLDFAA"); }
            set { SetField("OLDFAA", value); }
        }

        [MapTo("OLDICAO")]
        [NullValue("")]
        public string OLDICAO
        {
            get { return (string)GetField("OLDICAO"); }
            set { SetField("OLDICAO", value); }
        }

        [MapTo("OTHERCODE1")]
        [NullValue("")]
        public string OTHERCODE1
        {
            get { return (string)GetField("OTHERCODE1"); }
            set { SetField("OTHERCODE1", value); }
        }

        [MapTo("OTHERCODE2")]
        [NullValue("")]
        public string OTHERCODE2
        {
            get { return (string)GetField("OTHERCODE2"); }
            set { SetField("OTHERCODE2", value); }
        }

        [MapTo("OPERATINGSTATUSID")]
        [NullValue(0)]
        public int OperatingStatus
        {
            get { return (int)GetField("OperatingStatus"); }
            set { SetField("OperatingStatus", value); }
        }

        [MapTo("FACILITYTYPEID")]
        [NullValue(0)]
        public int FacilityType
        {
            get { return (int)GetField("FacilityType"); }
            set { SetField("FacilityType", value); }
        }

        [MapTo("NOTES")]
        [NullValue("")]
        public string Notes
        {
            get { return (string)GetField("Notes"); }
            set { SetField("Notes", value); }
        }

        [MapTo("FAVORITE")]
        [NullValue(false)]
        public bool Favorite
        {
            // Favorite is what ListEntry.Search sorts on first (descending) when favorites are
            // requested first.
            get { return (bool)GetField("Favorite"); }
            set { SetField("Favorite", value); }
        }
        #endregion Fields

        #region Traits
        /// <summary>
        /// Loads the Runway rows whose AIRPORTID equals this airport's AIRPORTID.
        /// DeleteAirportWithId deletes them before it deletes the airport.
        /// </summary>
        [OneToMany(LocalKey = "AIRPORTID", ForeignKey = "AIRPORTID")]
        public CSList<Runway> Runways
        {
            get { return (CSList<Runway>)GetField("Runways"); }
        }
        #endregion Traits

        /// <summary>
        /// Sets each writable column except GLOBALID to the value its NullValue attribute gives for
        /// NULL, and sets LASTTOUCHED to null. It returns this so the call can be chained after
        /// New().
        /// </summary>
        public Airport PopulateDefaultValues()
        {
            Country = 0;
            FaaCode = "";
            IcaoCode = "";
            IataCode = "";
            City = "";
            County = "";
            State = "";
            StateLong = "";
            Name = "";
            Latitude = 0d;
            Longitude = 0d;
            Altitude = 0d;
            VARIATION = "";
            RUNWAY = "";
            RUNWAYLENGTH = "";
            USWXSTATION = false;
            ATIS = 0d;
            GROUND = 0d;
            TOWER = 0d;
            DELIVERY = 0d;
            APPROACH = 0d;
            DEPARTURE = 0d;
            COURSE = 0d;
            TYPE = "";
            MasterAirport = 0;
            CACHEINDEX = 0;
            CONSCHECK = false;
            DontAutoUpdate = false;
            LASTTOUCHED = null;
            TZId = 0;
            DAFIF = "";
            OLDFAA = "";
            OLDICAO = "";
            OTHERCODE1 = "";
            OTHERCODE2 = "";
            OperatingStatus = 0;
            FacilityType = 0;
            Notes = "";
            Favorite = false;

            return this;
        }

        /// <summary>
        /// A static constructor runs once for the type, before its first use, so the handler is
        /// attached a single time. AnyObjectSaving is raised for each Airport being saved. Only
        /// dirty objects get a new stamp, so saving an unchanged airport leaves LASTTOUCHED as it
        /// was.
        /// </summary>
        static Airport()
        {
            AnyObjectSaving += (sender, e) =>
            {
                if (sender.IsDirty)
                {
                    sender.LASTTOUCHED = DataManager.UtcNowAsUnspecifiedKind();
                    // The log reads the value back through the property, so EMPTY! shows if the
                    // property still reads null after the assignment.
                    CommonLibrary.Logging.DLogger.WriteLog("Airport.LASTTOUCHED: {0}", sender.LASTTOUCHED.HasValue ? sender.LASTTOUCHED.Value.ToString("yyyy-MM-dd HH:mm:ss") : "EMPTY!");
                }
            };
        }

        /// <summary>
        /// Returns the first local airport linked to pMasterAirportId. If there is none, it builds
        /// one from the master record, and it returns null when neither exists. The new object
        /// comes from Airport.New() and is not saved here, so nothing is written until the caller
        /// saves it. Two calls before a save therefore build two separate objects. County,
        /// StateLong, Notes, Favorite, CACHEINDEX, CONSCHECK and DontAutoUpdate are not copied and
        /// keep whatever New() gives them.
        /// </summary>
        public static Airport FindOrCreateForMasterAirportId(int pMasterAirportId)
        {
            // A null result here is what sends control into the copy branch below.
            Airport myairport = Airport.ReadFirst("MasterAirport=@MasterAirport", "@MasterAirport", pMasterAirportId);

            if (myairport == null)
            {
                MasterAirport mymasterairport = MasterDatabase.MasterAirport.ReadSafe(pMasterAirportId);

                if (mymasterairport != null)
                {
                    myairport = Airport.New();
                    // Setting the link first means the later ReadFirst lookups find this row once
                    // the caller has saved it.
                    myairport.MasterAirport = pMasterAirportId;

                    myairport.IcaoCode = mymasterairport.IcaoCode;
                    myairport.IataCode = mymasterairport.IataCode;
                    myairport.FaaCode = mymasterairport.FaaCode;
                    myairport.Name = mymasterairport.Name;
                    myairport.City = mymasterairport.City;
                    myairport.State = mymasterairport.State;
                    myairport.Country = mymasterairport.Country;
                    myairport.Latitude = mymasterairport.Latitude;
                    myairport.Longitude = mymasterairport.Longitude;
                    myairport.Altitude = mymasterairport.Altitude;
                    myairport.VARIATION = mymasterairport.VARIATION;
                    myairport.RUNWAY = mymasterairport.RUNWAY;
                    myairport.RUNWAYLENGTH = mymasterairport.RUNWAYLENGTH;
                    myairport.USWXSTATION = mymasterairport.USWXSTATION;
                    myairport.ATIS = mymasterairport.ATIS;
                    myairport.GROUND = mymasterairport.GROUND;
                    myairport.TOWER = mymasterairport.TOWER;
                    myairport.DELIVERY = mymasterairport.DELIVERY;
                    myairport.APPROACH = mymasterairport.APPROACH;
                    myairport.DEPARTURE = mymasterairport.DEPARTURE;
                    myairport.COURSE = mymasterairport.COURSE;
                    myairport.TYPE = mymasterairport.TYPE;
                    myairport.TZId = mymasterairport.TZId;
                    myairport.DAFIF = mymasterairport.DAFIF;
                    myairport.OLDFAA = mymasterairport.OLDFAA;
                    myairport.OLDICAO = mymasterairport.OLDICAO;
                    myairport.OTHERCODE1 = mymasterairport.OTHERCODE1;
                    myairport.OTHERCODE2 = mymasterairport.OTHERCODE2;
                    myairport.OperatingStatus = mymasterairport.OperatingStatus;
                    myairport.FacilityType = mymasterairport.FacilityType;

                }
            }
            return myairport;
        }

        #region Display Names
        /// <summary>
        /// Backing fields for the three display names. CalculateDisplayNames rewrites all three on
        /// each read of any of them, so they always follow the current codes and setting and are
        /// never cached between reads.
        /// </summary>
        private string mDisplayNameLong;
        private string mDisplayNameShort;
        private string mDisplayNameCompressed;
        public string DisplayNameLong
        {
            get
            {
                CalculateDisplayNames();
                return mDisplayNameLong;
            }
        }
        public string DisplayNameShort
        {
            get
            {
                CalculateDisplayNames();
                return mDisplayNameShort;
            }
        }
        public string DisplayNameCompressed
        {
            get
            {
                CalculateDisplayNames();
                return mDisplayNameCompressed;
            }
        }
        
        private string mFormattedLocation;
        public string FormattedLocation
        {
            get
            {
                // The comma appears only when both parts are non-empty. City "Denver" and State
                // "CO" give "Denver, CO", an empty City gives "CO", and an empty State gives
                // "Denver". The field is overwritten on every read.
                mFormattedLocation = string.Format("{0}{1}{2}", City, (City != string.Empty && State != string.Empty ? ", " : string.Empty), State);
                return mFormattedLocation;
            }
        }
        
        private void CalculateDisplayNames()
        {
            mDisplayNameLong = string.Empty;
            mDisplayNameShort = string.Empty;
            mDisplayNameCompressed = string.Empty;
            // mUsed holds the picks in setting order, with codes uppercased and the name as
            // stored. mWASassigned runs in step with it, true for codes and false for the name, so
            // the suffix passes below compare codes only and never blank the name. The two lists
            // must always be appended together so their indexes match.
            List<string> mUsed = new List<string>();
            List<bool> mWASassigned = new List<bool>();
            char[] RawSetting = Setting.AIRPORTDISPLAYORDER.ToCharArray();
            string theCode = string.Empty;
            for (int i = 0; i < RawSetting.Length; i++)
            {
                switch (RawSetting[i])
                {
                    case 'C':
                        theCode = IcaoCode.Trim();
                        if (theCode != string.Empty)
                        {
                            mUsed.Add(theCode.ToUpperInvariant());
                            mWASassigned.Add(true);
                        }
                        break;
                    case 'I':
                        theCode = IataCode.Trim();
                        if (theCode != string.Empty)
                        {
                            mUsed.Add(theCode.ToUpperInvariant());
                            mWASassigned.Add(true);
                        }
                        break;
                    case 'F':
                        theCode = FaaCode.Trim();
                        if (theCode != string.Empty)
                        {
                            mUsed.Add(theCode.ToUpperInvariant());
                            mWASassigned.Add(true);
                        }
                        break;
                    case 'N':
                        theCode = Name.Trim();
                        if (theCode != string.Empty)
                        {
                            mUsed.Add(theCode);
                            mWASassigned.Add(false);
                        }
                        break;
                    default:
                        theCode = string.Empty;
                        break;
                }
                // Long and Short take the trimmed value without uppercasing, so a stored "kjfk"
                // shows in lowercase there while Compressed shows KJFK. A repeated setting
                // character repeats the pick in Long.
                if (theCode != string.Empty)
                {
                    mDisplayNameLong += (mDisplayNameLong == string.Empty ? string.Empty : " ") + theCode;
                    if (mDisplayNameShort == string.Empty)
                    {
                        mDisplayNameShort = theCode;
                    }
                }
            }
            //remove any sub exact code (foreward)
            for (int a = 0; a < mUsed.Count - 1; a++)
            {
                // Forward pass: each remaining code blanks every later code that it ends with.
                // With order "CIN", ICAO "KJFK", IATA "JFK" and Name "John F Kennedy", "KJFK" ends
                // with "JFK", so the IATA entry is blanked. A string also ends with itself, so a
                // repeated code keeps only its first occurrence. Entries already blanked are
                // skipped.
                if (mWASassigned[a])
                {
                    if (mUsed[a] != string.Empty)
                    {
                        for (int b = a + 1; b < mUsed.Count; b++)
                        {
                            if (mWASassigned[b])
                            {
                                if (mUsed[b] != string.Empty)
                                {
                                    if (mUsed[a].EndsWith(mUsed[b]))
                                    {
                                        mUsed[b] = string.Empty;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //remove any sub exact code (reverse)
            for (int a = mUsed.Count - 1; a > 0; a--)
            {
                // Reverse pass: each remaining code blanks every earlier code that it ends with,
                // which catches the order the forward pass cannot. With order "IC" and the same
                // codes, the forward pass keeps both, and here "KJFK" blanks the earlier "JFK".
                // The loop stops above index 0 because nothing precedes it.
                if (mWASassigned[a])
                {
                    if (mUsed[a] != string.Empty)
                    {
                        for (int b = a - 1; b >= 0; b--)
                        {
                            if (mWASassigned[b])
                            {
                                if (mUsed[b] != string.Empty)
                                {
                                    if (mUsed[a].EndsWith(mUsed[b]))
                                    {
                                        mUsed[b] = string.Empty;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The blanked entries are dropped and the rest joined. In the "CIN" example Compressed
            // becomes "KJFK John F Kennedy", while Long is "KJFK JFK John F Kennedy" and Short is
            // "KJFK". If no setting character yields a value, all three names are empty.
            mUsed.RemoveAll(s => s == string.Empty);
            mDisplayNameCompressed = string.Join(" ", mUsed.ToArray()).Trim();
        }
        #endregion Display Names

        /// <summary>
        /// Text form for editing. The getter returns an empty string for 0 and otherwise four
        /// decimals in invariant culture, so 12.34567 becomes "12.3457". The setter trims the
        /// input, turns every comma into a dot so "48,3538" parses as 48.3538, and resets to 0 on
        /// empty input. Text that does not parse, or a value outside -90..90, leaves Latitude
        /// unchanged and raises no error.
        /// </summary>
        public string LatitudeString
        {
            get
            {
                string theNumber = string.Empty;
                if (Latitude != 0d)
                {
                    theNumber = Latitude.ToString("F4", System.Globalization.CultureInfo.InvariantCulture);
                }
                return theNumber;
            }
            set
            {
                double theNumber = 0d;
                value = value.Trim().Replace(',', '.');
                if (value == string.Empty)
                {
                    Latitude = 0d;
                    return;
                }
                if (double.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out theNumber))
                {
                    if (theNumber >= -90 && theNumber <= 90)
                    {
                        Latitude = theNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as LatitudeString, with an accepted range of -180..180. "-0,5" stores -0.5,
        /// while "181" is ignored and the old value stays.
        /// </summary>
        public string LongitudeString
        {
            get
            {
                string theNumber = string.Empty;
                if (Longitude != 0d)
                {
                    theNumber = Longitude.ToString("F4", System.Globalization.CultureInfo.InvariantCulture);
                }
                return theNumber;
            }
            set
            {
                double theNumber = 0d;
                value = value.Trim().Replace(',', '.');
                if (value == string.Empty)
                {
                    Longitude = 0d;
                    return;
                }
                if (double.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out theNumber))
                {
                    if (theNumber >= -180 && theNumber <= 180)
                    {
                        Longitude = theNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Whole-number text: F0 rounds, so 13.6 reads as "14". The setter accepts -1500..30000
        /// inclusive and ignores "30001". Because every comma becomes a dot, "1,500.5" turns into
        /// "1.500.5", fails to parse, and the value stays as it was.
        /// </summary>
        public string AltitudeString
        {
            get
            {
                string theNumber = string.Empty;
                if (Altitude != 0d)
                {
                    theNumber = Altitude.ToString("F0", System.Globalization.CultureInfo.InvariantCulture);
                }
                return theNumber;
            }
            set
            {
                double theNumber = 0d;
                value = value.Trim().Replace(',', '.');
                if (value == string.Empty)
                {
                    Altitude = 0d;
                    return;
                }
                if (double.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out theNumber))
                {
                    if (theNumber >= -1500 && theNumber <= 30000)
                    {
                        Altitude = theNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Latest FLIGHTDATE among flights that depart from, arrive at, or pass via this airport.
        /// The "-" suffix sorts descending, so element 0 is the newest. Returns null when no flight
        /// matches. Each read runs a new database query.
        /// </summary>
        public DateTime? LastVisit
        {
            get
            {
                DateTime? value = null;
                CSList<Flight> mySearch = Flight.List().FilteredBy("DEPARTUREAIRPORT.ID=@AirportId OR ARRIVALAIRPORT.ID=@AirportId OR has(RouteViaItems where Airport.ID=@AirportId) ", "@AirportId", ID);
                mySearch = mySearch.OrderedBy("FLIGHTDATE-");
                if (mySearch.CountFast > 0)
                {
                    value = (mySearch[0]).FLIGHTDATE;
                }
                return value;
            }
        }
        /// <summary>
        /// Same filter as LastVisit, sorted ascending, so element 0 holds the earliest date.
        /// </summary>
        public DateTime? FirstVisit
        {
            get
            {
                DateTime? value = null;
                CSList<Flight> mySearch = Flight.List().FilteredBy("DEPARTUREAIRPORT.ID=@AirportId OR ARRIVALAIRPORT.ID=@AirportId OR has(RouteViaItems where Airport.ID=@AirportId) ", "@AirportId", ID);
                mySearch = mySearch.OrderedBy("FLIGHTDATE");
                if (mySearch.CountFast > 0)
                {
                    value = (mySearch[0]).FLIGHTDATE;
                }
                return value;
            }
        }
        /// <summary>
        /// Sum of three separate counts, not a count of distinct flights. A flight that departs
        /// from and returns to this airport counts 2, and one that also lists it as a via point
        /// counts once more. Each read runs three queries.
        /// </summary>
        public int NumberOfVisits
        {
            get
            {
                int value = 0;
                CSList<Flight> mySearch = Flight.List().FilteredBy("DEPARTUREAIRPORT.ID=@AirportId", "@AirportId", ID);
                value += mySearch.CountFast;
                mySearch = Flight.List().FilteredBy("ARRIVALAIRPORT.ID=@AirportId", "@AirportId", ID);
                value += mySearch.CountFast;
                mySearch = Flight.List().FilteredBy("has(RouteViaItems where Airport.ID=@AirportId)", "@AirportId", ID);
                value += mySearch.CountFast;
                return value;
            }
        }
        /// <summary>
        /// Departures plus flights that pass via this airport. A via point counts as both a
        /// departure and an arrival, so NumberOfDepartures plus NumberOfArrivals exceeds
        /// NumberOfVisits whenever there are via flights.
        /// </summary>
        public int NumberOfDepartures
        {
            get
            {
                int value = 0;
                CSList<Flight> mySearch = Flight.List().FilteredBy("DEPARTUREAIRPORT.ID=@AirportId", "@AirportId", ID);
                value += mySearch.CountFast;
                mySearch = Flight.List().FilteredBy("has(RouteViaItems where Airport.ID=@AirportId)", "@AirportId", ID);
                value += mySearch.CountFast;
                return value;
            }
        }
        /// <summary>
        /// Arrivals plus flights that pass via this airport, mirroring NumberOfDepartures.
        /// </summary>
        public int NumberOfArrivals
        {
            get
            {
                int value = 0;
                CSList<Flight> mySearch = Flight.List().FilteredBy("ARRIVALAIRPORT.ID=@AirportId", "@AirportId", ID);
                value += mySearch.CountFast;
                mySearch = Flight.List().FilteredBy("has(RouteViaItems where Airport.ID=@AirportId)", "@AirportId", ID);
                value += mySearch.CountFast;
                return value;
            }
        }
        /// <summary>
        /// Plain departure count, without the via additions that NumberOfDepartures includes.
        /// </summary>
        public int FromInLogbook
        {
            get
            {
                CSList<Flight> mySearch = Flight.List().FilteredBy("DEPARTUREAIRPORT.ID=@AirportId", "@AirportId", ID);
                return mySearch.CountFast;
            }
        }
        public int ToInLogbook
        {
            get
            {
                CSList<Flight> mySearch = Flight.List().FilteredBy("ARRIVALAIRPORT.ID=@AirportId", "@AirportId", ID);
                return mySearch.CountFast;
            }
        }
        /// <summary>
        /// Counts flights whose route items reference this airport. These are the same flights that
        /// NumberOfDepartures and NumberOfArrivals each add.
        /// </summary>
        public int ViaInLogbook
        {
            get
            {
                CSList<Flight> mySearch = Flight.List().FilteredBy("has(RouteViaItems where Airport.ID=@AirportId)", "@AirportId", ID);
                return mySearch.CountFast;
            }
        }

        /// <summary>
        /// Returns the reason from CanDelete and deletes only when that reason is empty. Runways
        /// are removed first so no runway row is left pointing at the removed airport, then the
        /// airport itself is deleted. An empty return means the deletion ran, and a non-empty one
        /// means nothing was changed.
        /// </summary>
        public static string DeleteAirportWithId(int pAirportId)
        {
            string myReason = CanDelete(pAirportId);
            if (string.IsNullOrEmpty(myReason))
            {
                var myAirport = ReadSafe(pAirportId);
                var myRunways = myAirport.Runways;
                if (myRunways != null)
                {
                    myRunways.DeleteAll();
                }

                myAirport.Delete();
            }

            return myReason;
        }

        /// <summary>
        /// The reason returned for each ID is discarded. Airports that CanDelete blocks are skipped
        /// silently while the others are still deleted.
        /// </summary>
        public static void DeleteAirportsByIdArray(int[] pIdArray)
        {
            foreach (int myId in pIdArray)
            {
                DeleteAirportWithId(myId);
            }
        }

        /// <summary>
        /// Counts approaches, flights (departure, arrival or via) and people whose home airport
        /// this is, and builds a sentence from the kinds found. Returns an empty string when none
        /// are found, which is the value DeleteAirportWithId tests for. No data is changed.
        /// </summary>
        public static string CanDelete(int pAirportId)
        {
            string myReason = string.Empty;
            List<string> myRelated = new List<string>();
            if (Approach.List().FilteredBy("Airport.ID=@AirportId", "@AirportId", pAirportId).CountFast > 0)
            {
                myRelated.Add("approaches");
            }
            if (Flight.List().FilteredBy("DEPARTUREAIRPORT.ID=@AirportId OR ARRIVALAIRPORT.ID=@AirportId OR has(RouteViaItems where Airport.ID=@AirportId) ", "@AirportId", pAirportId).CountFast > 0)
            {
                myRelated.Add("flights");
            }
            if (Person.List().FilteredBy("HomeAirport.ID=@AirportId", "@AirportId", pAirportId).CountFast > 0)
            {
                myRelated.Add("people");
            }
            if (myRelated.Count > 0)
            {
                myReason = "this airport is associated with ";
                // The first item is added as is, the last after " and ", and any in between after
                // ", ". All three kinds give "this airport is associated with approaches, flights
                // and people". Approaches and people give "...approaches and people", and flights
                // alone give "...flights".
                for (int i = 0; i < myRelated.Count; i++)
                {
                    if (i == 0)
                    {
                        myReason += myRelated[i];
                    }
                    else if (i == myRelated.Count - 1)
                    {
                        myReason += " and " + myRelated[i];
                    }
                    else
                    {
                        myReason += ", " + myRelated[i];
                    }
                }
            }
            return myReason;
        }

        #region Static
        public static void SetLastTouched(int pId)
        {
            // Wraps the single ID in a list and passes it to the collection overload.
            SetLastTouched(new List<int> { pId });
        }

        public static void SetLastTouched(IEnumerable<int> pIds)
        {
            // Passes the table name with the IDs to DataManager.SetLastTouched. This method loads
            // no Airport objects itself.
            DataManager.SetLastTouched("MYAIRPORTS", pIds);
        }

        /// <summary>
        /// Collects the IDs of airports used by at least one flight in LOG. These are the via
        /// airports whose ROUTEVIA rows belong to a LOG flight (matched on XID), plus every
        /// departure and every arrival airport. UNION already drops duplicate rows, and the HashSet
        /// keeps each ID once.
        /// </summary>
        public static HashSet<int> GetAirportsWithFlights()
        {
            var myAirports = new HashSet<int>();
            CSGenericRecordList myRecords = CSDatabase.RunQuery("SELECT MYAIRPORTS.AIRPORTID FROM MYAIRPORTS INNER JOIN ROUTEVIA ON MYAIRPORTS.AIRPORTID=ROUTEVIA.AIRPORTID WHERE ROUTEVIA.XID IN (SELECT XID FROM LOG) UNION SELECT DEPARTUREAIRPORT as AIRPORTID  FROM LOG UNION\tSELECT ARRIVALAIRPORT as AIRPORTID FROM LOG");
            foreach (var myRecord in myRecords)
            {
                var theAirportId = Convert.ToInt32(myRecord["AIRPORTID"]);
                myAirports.Add(theAirportId);
            }
            return myAirports;
        }
        #endregion Static

        public bool HasValidCoordinates
        {
            get
            {
                // True when either coordinate is non-zero, so latitude 0 with longitude 32.5
                // counts as valid. An airport at exactly 0,0 counts as having no coordinates.
                return Latitude != 0d || Longitude != 0d;
            }
        }

        #region ListEntry
        /// <summary>
        /// Drives the ORDER BY in ListEntry.Search. The code, location and name values sort
        /// case-insensitively on that column, then on the backup columns. ByLastUsed puts the
        /// newest LASTTOUCHED first. Alphabetically has no case of its own and takes
        /// Setting.AirportOrderByRawSql through the default branch.
        /// </summary>
        public enum OrderVariation
        {
            ByLastUsed,
            Alphabetically,
            ByICAOCode,
            ByIATACode,
            ByFAACode,
            ByLocation,
            ByAirportName,
            /// <summary>Most recently visited (latest flight from or to the airport) first.</summary>
            CountrySoloFirstSortByPreviousVisitTime
        }

        /// <summary>
        /// The sort setting (Setting.DefaultSortVariation["AIRPORT"]): the same values as
        /// OrderVariation, plus CountrySoloFirstSortByIsVisited, which searches by previous visit time.
        /// </summary>
        public enum SortVariation
        {
            /// <summary>
            /// The first seven members match OrderVariation in name and position, so their integer
            /// values 0 to 6 coincide. Value 7 has a different name in each enum.
            /// </summary>
            ByLastUsed,
            Alphabetically,
            ByICAOCode,
            ByIATACode,
            ByFAACode,
            ByLocation,
            ByAirportName,
            CountrySoloFirstSortByIsVisited
        }

        public enum Action
        {
            NoAction,
            Delete
        }

        /// <summary>
        /// Plain row built from baseSqlQuery, used for lists and search results without loading
        /// full Airport objects. Its public fields carry the same names as the selected columns.
        /// The display-name logic repeats Airport's but tolerates null fields, since the values
        /// come straight from query rows.
        /// </summary>
        public class ListEntry
        {
            #region Constants
            /// <summary>
            /// Column list shared by every query below, which append WHERE, JOIN and ORDER BY text
            /// directly after it. It must therefore end at FROM MYAIRPORTS with no trailing clause.
            /// A new ListEntry field also needs its column added here.
            /// </summary>
            private const string baseSqlQuery = "SELECT MYAIRPORTS.AIRPORTID, MYAIRPORTS.COUNTRYID, MYAIRPORTS.ICAOAIRPORTID, MYAIRPORTS.IATAAIRPORTID, MYAIRPORTS.FAAAIRPORTID, MYAIRPORTS.AIRPORT, MYAIRPORTS.CITY, MYAIRPORTS.STATE, MYAIRPORTS.TZID, MYAIRPORTS.LATITUDE, MYAIRPORTS.LONGITUDE, MYAIRPORTS.FAVORITE FROM MYAIRPORTS";
            #endregion

            #region Fields
            public int AIRPORTID;

            public int COUNTRYID;

            public string ICAOAIRPORTID;

            public string IATAAIRPORTID;

            public string FAAAIRPORTID;

            public string AIRPORT;

            public string CITY;

            public string STATE;

            public int TZID;

            public double LATITUDE;

            public double LONGITUDE;

            public bool FAVORITE;
            #endregion fields

            #region Traiis
            #region Display Names
            private string mDisplayNameLong;
            private string mDisplayNameShort;
            private string mDisplayNameCompressed;
            public string DisplayNameLong
            {
                get
                {
                    CalculateDisplayNames();
                    return mDisplayNameLong;
                }
            }
            public string DisplayNameShort
            {
                get
                {
                    CalculateDisplayNames();
                    return mDisplayNameShort;
                }
            }
            public string DisplayNameCompressed
            {
                get
                {
                    CalculateDisplayNames();
                    return mDisplayNameCompressed;
                }
            }

            private IReadOnlyList<string> mAirportCodes;
            public IReadOnlyList<string> AirportCodes
            {
                get
                {
                    // Built once on the first read and reused afterwards, so later changes to the
                    // code fields do not show here. The order is ICAO, IATA, FAA, each trimmed and
                    // uppercased, with null or empty codes skipped and a code equal to one already
                    // listed left out. ICAO "egll", IATA "LHR" and FAA "" give EGLL and LHR. ICAO
                    // "KDEN", IATA "DEN" and FAA "den" give KDEN and DEN. Unlike Compressed, no
                    // suffix removal is done.
                    if (mAirportCodes == null)
                    {
                        var myStringList = new List<string>();
                        var myIcao = ICAOAIRPORTID?.Trim();
                        var myIata = IATAAIRPORTID?.Trim();
                        var myFaa = FAAAIRPORTID?.Trim();
                        if (!string.IsNullOrEmpty(myIcao))
                        {
                            myStringList.Add(myIcao.ToUpperInvariant());
                        }
                        if (!string.IsNullOrEmpty(myIata) && !myStringList.Contains(myIata.ToUpperInvariant()))
                        {
                            myStringList.Add(myIata.ToUpperInvariant());
                        }
                        if (!string.IsNullOrEmpty(myFaa) && !myStringList.Contains(myFaa.ToUpperInvariant()))
                        {
                            myStringList.Add(myFaa.ToUpperInvariant());
                        }
                        mAirportCodes = myStringList.AsReadOnly();
                    }
                    return mAirportCodes;
                }
            }

            private string mFormattedLocation;
            public string FormattedLocation
            {
                get
                {
                    // Same comma rule as Airport.FormattedLocation, applied to the raw CITY and
                    // STATE fields.
                    mFormattedLocation = string.Format("{0}{1}{2}", CITY, (CITY != string.Empty && STATE != string.Empty ? ", " : string.Empty), STATE);
                    return mFormattedLocation;
                }
            }

            /// <summary>
            /// Same algorithm as Airport.CalculateDisplayNames, except each field is read with ?.
            /// and ?? so a null column gives an empty pick rather than an exception, and an
            /// exact-duplicate pass runs before the suffix passes.
            /// </summary>
            private void CalculateDisplayNames()
            {
                mDisplayNameLong = string.Empty;
                mDisplayNameShort = string.Empty;
                mDisplayNameCompressed = string.Empty;
                List<string> mUsed = new List<string>();
                List<bool> mWASassigned = new List<bool>();
                char[] RawSetting = Setting.AIRPORTDISPLAYORDER.ToCharArray();
                string theCode = string.Empty;
                for (int i = 0; i < RawSetting.Length; i++)
                {
                    switch (RawSetting[i])
                    {
                        case 'C':
                            theCode = ICAOAIRPORTID?.Trim() ?? string.Empty;
                            if (theCode != string.Empty)
                            {
                                mUsed.Add(theCode.ToUpperInvariant());
                                mWASassigned.Add(true);
                            }
                            break;
                        case 'I':
                            theCode = IATAAIRPORTID?.Trim() ?? string.Empty;
                            if (theCode != string.Empty)
                            {
                                mUsed.Add(theCode.ToUpperInvariant());
                                mWASassigned.Add(true);
                            }
                            break;
                        case 'F':
                            theCode = FAAAIRPORTID?.Trim() ?? string.Empty;
                            if (theCode != string.Empty)
                            {
                                mUsed.Add(theCode.ToUpperInvariant());
                                mWASassigned.Add(true);
                            }
                            break;
                        case 'N':
                            theCode = AIRPORT?.Trim() ?? string.Empty;
                            if (theCode != string.Empty)
                            {
                                mUsed.Add(theCode);
                                mWASassigned.Add(false);
                            }
                            break;
                        default:
                            theCode = string.Empty;
                            break;
                    }
                    if (theCode != string.Empty)
                    {
                        mDisplayNameLong += (mDisplayNameLong == string.Empty ? string.Empty : " ") + theCode;
                        if (mDisplayNameShort == string.Empty)
                        {
                            mDisplayNameShort = theCode;
                        }
                    }
                }
                //remove any exact duplicate
                for (int a = 0; a < mUsed.Count; a++)
                {
                    // Blanks each later code equal to an earlier one. With order "CF" and both
                    // ICAO and FAA set to "KDEN", the FAA entry is blanked. The name entry is
                    // never compared.
                    if (mWASassigned[a])
                    {
                        for (int b = a + 1; b < mUsed.Count; b++)
                        {
                            if (mWASassigned[b])
                            {
                                if (mUsed[a] == mUsed[b])
                                {
                                    mUsed[b] = string.Empty;
                                }
                            }
                        }
                    }
                }
                //remove any sub exact code (foreward)
                for (int a = 0; a < mUsed.Count - 1; a++)
                {
                    // Forward suffix pass, as in Airport: a code blanks any later code it ends
                    // with, so "KJFK" before "JFK" keeps only "KJFK".
                    if (mWASassigned[a])
                    {
                        if (mUsed[a] != string.Empty)
                        {
                            for (int b = a + 1; b < mUsed.Count; b++)
                            {
                                if (mWASassigned[b])
                                {
                                    if (mUsed[b] != string.Empty)
                                    {
                                        if (mUsed[a].EndsWith(mUsed[b]))
                                        {
                                            mUsed[b] = string.Empty;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                //remove any sub exact code (reverse)
                for (int a = mUsed.Count - 1; a > 0; a--)
                {
                    // Reverse suffix pass: a code blanks any earlier code it ends with, so "JFK"
                    // before "KJFK" also ends with only "KJFK".
                    if (mWASassigned[a])
                    {
                        if (mUsed[a] != string.Empty)
                        {
                            for (int b = a - 1; b >= 0; b--)
                            {
                                if (mWASassigned[b])
                                {
                                    if (mUsed[b] != string.Empty)
                                    {
                                        if (mUsed[a].EndsWith(mUsed[b]))
                                        {
                                            mUsed[b] = string.Empty;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Blanks are dropped and the rest joined with spaces to form Compressed. Long and
                // Short were already set in the first loop.
                mUsed.RemoveAll(s => s == string.Empty);
                mDisplayNameCompressed = string.Join(" ", mUsed.ToArray()).Trim();
            }
            #endregion Display Names
            #endregion Traits

            #region Static
            public static Airport.ListEntry GetById(int pId)
            {
                // Filters the shared column list by primary key, with the ID passed as a bound
                // parameter.
                return CSDatabase.RunSingleQuery<ListEntry>(baseSqlQuery + " WHERE MYAIRPORTS.AIRPORTID=@Id", "@Id", pId);
            }

            public static Airport.ListEntry[] Search(string pSearchString)
            {
                // Shorthand for Alphabetically with favorites first. Alphabetically reaches the
                // default branch of the switch and so uses Setting.AirportOrderByRawSql after
                // FAVORITE.
                return Search(pSearchString, Airport.OrderVariation.Alphabetically, true);
            }

            /// <summary>
            /// Builds one SQL statement from the base column list, an optional substring filter and
            /// an ORDER BY, then runs it with a single bound parameter.
            /// </summary>
            public static Airport.ListEntry[] Search(string pSearchString, Airport.OrderVariation pOrderVariation, bool isFavoriteFirst)
            {
                if (pSearchString != string.Empty)
                {
                    // Wrapping the text in % makes LIKE match it anywhere, so "lhr" becomes
                    // "%lhr%". An empty string leaves out the WHERE clause entirely and returns
                    // every airport.
                    pSearchString = $"%{pSearchString}%";
                }

                #region Build query
                string sqlquery = baseSqlQuery;

                // The pattern is tested against ICAO, IATA, FAA, airport name and city, and any
                // one match is enough.
                sqlquery += (pSearchString == string.Empty ? string.Empty : " WHERE MYAIRPORTS.ICAOAIRPORTID LIKE @SearchString OR MYAIRPORTS.IATAAIRPORTID LIKE @SearchString OR MYAIRPORTS.FAAAIRPORTID LIKE @SearchString OR MYAIRPORTS.AIRPORT LIKE @SearchString OR MYAIRPORTS.CITY LIKE @SearchString");
                // Starts with a comma so it can follow any primary sort column as a chain of
                // tie-breakers. COLLATE NOCASE makes each comparison case-insensitive.
                const string backupOrder = ", MYAIRPORTS.AIRPORT COLLATE NOCASE, MYAIRPORTS.ICAOAIRPORTID COLLATE NOCASE, MYAIRPORTS.IATAAIRPORTID COLLATE NOCASE, MYAIRPORTS.FAAAIRPORTID COLLATE NOCASE, MYAIRPORTS.CITY COLLATE NOCASE";

                // FAVORITE DESC puts favorites first, and its trailing comma lets the switch
                // append the next key. Each case text starts with a space, so with favorites and
                // ByICAOCode the clause reads "ORDER BY MYAIRPORTS.FAVORITE DESC,
                // MYAIRPORTS.ICAOAIRPORTID COLLATE NOCASE, MYAIRPORTS.AIRPORT COLLATE NOCASE, …".
                sqlquery += (isFavoriteFirst ? " ORDER BY MYAIRPORTS.FAVORITE DESC," : " ORDER BY");
                switch (pOrderVariation)
                {
                    case Airport.OrderVariation.ByLastUsed:
                        // Most recently saved airports first, then the configured order from
                        // settings as the tie-breaker.
                        sqlquery += " MYAIRPORTS.LASTTOUCHED DESC, " + Setting.AirportOrderByRawSql;
                        break;
                    case Airport.OrderVariation.ByICAOCode:
                        sqlquery += " MYAIRPORTS.ICAOAIRPORTID COLLATE NOCASE" + backupOrder;
                        break;
                    case Airport.OrderVariation.ByIATACode:
                        sqlquery += " MYAIRPORTS.IATAAIRPORTID COLLATE NOCASE" + backupOrder;
                        break;
                    case Airport.OrderVariation.ByFAACode:
                        sqlquery += " MYAIRPORTS.FAAAIRPORTID COLLATE NOCASE" + backupOrder;
                        break;
                    case Airport.OrderVariation.ByLocation:
                        sqlquery += " MYAIRPORTS.CITY COLLATE NOCASE" + backupOrder;
                        break;
                    case Airport.OrderVariation.ByAirportName:
                        sqlquery += " MYAIRPORTS.AIRPORT COLLATE NOCASE" + backupOrder;
                        break;
                    case Airport.OrderVariation.CountrySoloFirstSortByPreviousVisitTime:
                        // A correlated subquery picks each airport's latest LOG.FLIGHTDATE as
                        // departure or arrival. Via points are not considered here, unlike in
                        // LastVisit. Airports with no such flight get NULL from MAX.
                        sqlquery += " (SELECT MAX(LOG.FLIGHTDATE) FROM LOG WHERE LOG.DEPARTUREAIRPORT = MYAIRPORTS.AIRPORTID OR LOG.ARRIVALAIRPORT = MYAIRPORTS.AIRPORTID) DESC" + backupOrder;
                        break;
                    default:
                        // Taken by Alphabetically and by any value without its own case.
                        sqlquery += " " + Setting.AirportOrderByRawSql;
                        break;
                }
                #endregion

                // The @SearchString parameter is passed even when no WHERE clause uses it.
                return CSDatabase.RunQuery<ListEntry>(sqlquery, "@SearchString", pSearchString);
            }

            public static Airport.ListEntry[] Search(double latitude, double longitude, int mDistanceInMeters)
            {
                // Appends the condition that GreatCircle.GetNearestPointsWhereQuery builds for the
                // point and the radius in meters. No ORDER BY is added here.
                return CSDatabase.RunQuery<ListEntry>(baseSqlQuery + Dallatix.Core.Earth.GreatCircle.GetNearestPointsWhereQuery(new Dallatix.Core.Earth.WayPoint(latitude, longitude), mDistanceInMeters));
            }

            public static Airport.ListEntry[] GetList(int[] pIds)
            {
                // A null or empty array returns an empty result without touching the database.
                if (pIds == null || pIds.Length == 0)
                {
                    return new ListEntry[0];
                }
                else
                {
                    // The IDs are ints, so the IN list is built from their decimal strings, with
                    // Distinct removing repeats: 3, 7, 3 gives "IN (3,7)". Rows come back in the
                    // configured settings order rather than input order, and IDs with no row are
                    // simply absent.
                    return CSDatabase.RunQuery<ListEntry>(baseSqlQuery + " WHERE MYAIRPORTS.AIRPORTID IN (" + string.Join(",", pIds.Select(id => id.ToString()).Distinct().ToArray()) + ") ORDER BY " + Setting.AirportOrderByRawSql);
                }
            }

            public static Airport.ListEntry[] RouteViaForFlightId(int pFlightId)
            {
                // Joins ROUTEVIA for one flight and sorts by ORDINAL, so the via airports come
                // back in route order. An airport listed twice on the route appears twice.
                return CSDatabase.RunQuery<ListEntry>(baseSqlQuery + " INNER JOIN ROUTEVIA ON MYAIRPORTS.AIRPORTID=ROUTEVIA.AIRPORTID WHERE ROUTEVIA.XID=@Id ORDER BY ROUTEVIA.ORDINAL", "@Id", pFlightId);
            }

            public static Airport.ListEntry GetByMasterAirportId(int pMasterAirportId)
            {
                // Read-only lookup on the master link. Unlike FindOrCreateForMasterAirportId, it
                // never creates a row.
                return CSDatabase.RunSingleQuery<ListEntry>(baseSqlQuery + " WHERE MYAIRPORTS.MASTER_AIRPORT_ID=@MasterAirportId", "@MasterAirportId", pMasterAirportId);
            }
            #endregion Static
        }
        #endregion ListEntry
    }
}
