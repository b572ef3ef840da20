/*
 * Maps one PUBLISHEDAIRCRAFT row to a read-write CoolStorage object describing a published
 * aircraft record. Each scalar property reads and writes through GetField and SetField, keyed by
 * its own property name. NullValue attributes set what a NULL column reads as. Three many-to-one
 * properties link the row to its source, type and operator records through foreign-key columns.
 */
using System;

using Vici.CoolStorage;

using Dallatix.Core.DataModels.Auxiliary;

namespace Dallatix.Core.DataModels.MasterAircraftDatabase
{
    /// <summary>
    /// The second MapTo argument binds the table to the data context named MASTER_AIRCRAFT instead
    /// of the default one.
    /// </summary>
    [MapTo("PUBLISHEDAIRCRAFT", "MASTER_AIRCRAFT")]
    public class PublishedAircraft : CSObject<PublishedAircraft, Int32>
    {
        /// <summary>
        /// A NULL key reads as 0; the public setter lets callers assign the key directly.
        /// </summary>
        [MapTo("ID"), NullValue(0)]
        public Int32 ID
        {
            // The string passed to GetField and SetField is the property name, not the column
            // name, so renaming a property means changing its string as well.
            get { return (Int32)GetField("ID"); }
            set { SetField("ID", value); }
        }

        /// <summary>
        /// Matches this row's PUBLISHEDAIRCRAFTSOURCEID to the ID of a PublishedAircraftSource.
        /// Getting the property yields that object, and setting it changes which source the row
        /// refers to.
        /// </summary>
        [ManyToOne(LocalKey = "PUBLISHEDAIRCRAFTSOURCEID", ForeignKey = "ID")]
        public PublishedAircraftSource PublishedAircraftSource
        {
            get { return (PublishedAircraftSource)GetField("PublishedAircraftSource"); }
            set { SetField("PublishedAircraftSource", value); }
        }

        /// <summary>
        /// Same pattern through the PUBLISHEDAIRCRAFTTYPEID column.
        /// </summary>
        [ManyToOne(LocalKey = "PUBLISHEDAIRCRAFTTYPEID", ForeignKey = "ID")]
        public PublishedAircraftType PublishedAircraftType
        {
            get { return (PublishedAircraftType)GetField("PublishedAircraftType"); }
            set { SetField("PublishedAircraftType", value); }
        }

        /// <summary>
        /// Same pattern through the PUBLISHEDOPERATORID column.
        /// </summary>
        [ManyToOne(LocalKey = "PUBLISHEDOPERATORID", ForeignKey = "ID")]
        public PublishedOperator PublishedOperator
        {
            get { return (PublishedOperator)GetField("PublishedOperator"); }
            set { SetField("PublishedOperator", value); }
        }

        /// <summary>
        /// String columns use NullValue(""), so a NULL reads as an empty string.
        /// </summary>
        [MapTo("AIRCRAFTREGISTRATION"), NullValue("")]
        public String AircraftRegistration
        {
            get { return (String)GetField("AircraftRegistration"); }
            set { SetField("AircraftRegistration", value); }
        }

        [MapTo("AIRCRAFTSERIALNUMBER"), NullValue("")]
        public String AircraftSerialNumber
        {
            get { return (String)GetField("AircraftSerialNumber"); }
            set { SetField("AircraftSerialNumber", value); }
        }

        /// <summary>
        /// Integer codes read 0 for NULL, so a stored 0 and a missing code look the same to
        /// callers.
        /// </summary>
        [MapTo("AIRCRAFTTYPECODE"), NullValue(0)]
        public Int32 AircraftTypeCode
        {
            get { return (Int32)GetField("AircraftTypeCode"); }
            set { SetField("AircraftTypeCode", value); }
        }

        [MapTo("AIRCRAFTCATEGORYCODE"), NullValue(0)]
        public Int32 AircraftCategoryCode
        {
            get { return (Int32)GetField("AircraftCategoryCode"); }
            set { SetField("AircraftCategoryCode", value); }
        }

        /// <summary>
        /// Stored next to AircraftCategoryCode; nothing here derives either one from the other.
        /// </summary>
        [MapTo("AIRCRAFTCATEGORYTEXT"), NullValue("")]
        public String AircraftCategoryText
        {
            get { return (String)GetField("AircraftCategoryText"); }
            set { SetField("AircraftCategoryText", value); }
        }

        [MapTo("BUILDERCERTIFICATIONCODE"), NullValue(0)]
        public Int32 BuilderCertificationCode
        {
            get { return (Int32)GetField("BuilderCertificationCode"); }
            set { SetField("BuilderCertificationCode", value); }
        }

        /// <summary>
        /// Engine and seat counts also read 0 when NULL.
        /// </summary>
        [MapTo("NUMBEROFENGINES"), NullValue(0)]
        public Int32 NumberOfEngines
        {
            get { return (Int32)GetField("NumberOfEngines"); }
            set { SetField("NumberOfEngines", value); }
        }

        [MapTo("NUMBEROFSEATS"), NullValue(0)]
        public Int32 NumberOfSeats
        {
            get { return (Int32)GetField("NumberOfSeats"); }
            set { SetField("NumberOfSeats", value); }
        }

        [MapTo("WEIGHTCLASS"), NullValue("")]
        public String WeightClass
        {
            get { return (String)GetField("WeightClass"); }
            set { SetField("WeightClass", value); }
        }

        [MapTo("MTOWKGS"), NullValue(0)]
        public Int32 MTOWKGS
        {
            get { return (Int32)GetField("MTOWKGS"); }
            set { SetField("MTOWKGS", value); }
        }

        [MapTo("CRUISINGSPEED"), NullValue(0)]
        public Int32 CruisingSpeed
        {
            get { return (Int32)GetField("CruisingSpeed"); }
            set { SetField("CruisingSpeed", value); }
        }

        /// <summary>
        /// The combined engine text is kept next to separate manufacturer and model columns; none
        /// of the three is built from the others here.
        /// </summary>
        [MapTo("ENGINEMANUFACTURERANDMODEL"), NullValue("")]
        public String EngineManufacturerAndModel
        {
            get { return (String)GetField("EngineManufacturerAndModel"); }
            set { SetField("EngineManufacturerAndModel", value); }
        }

        [MapTo("ENGINEMANUFACTURERNAME"), NullValue("")]
        public String EngineManufacturerName
        {
            get { return (String)GetField("EngineManufacturerName"); }
            set { SetField("EngineManufacturerName", value); }
        }

        [MapTo("ENGINEMODELNAME"), NullValue("")]
        public String EngineModelName
        {
            get { return (String)GetField("EngineModelName"); }
            set { SetField("EngineModelName", value); }
        }

        [MapTo("ENGINETYPECODE"), NullValue(0)]
        public Int32 EngineTypeCode
        {
            get { return (Int32)GetField("EngineTypeCode"); }
            set { SetField("EngineTypeCode", value); }
        }

        /// <summary>
        /// Horsepower and thrust are separate integer columns, each 0 when NULL.
        /// </summary>
        [MapTo("ENGINEHORSEPOWER"), NullValue(0)]
        public Int32 EngineHorsePower
        {
            get { return (Int32)GetField("EngineHorsePower"); }
            set { SetField("EngineHorsePower", value); }
        }

        [MapTo("ENGINEPOUNDSOFTHRUST"), NullValue(0)]
        public Int32 EnginePoundsOfThrust
        {
            get { return (Int32)GetField("EnginePoundsOfThrust"); }
            set { SetField("EnginePoundsOfThrust", value); }
        }

        /// <summary>
        /// A NULL year reads as 0.
        /// </summary>
        [MapTo("YEARMANUFACTURED"), NullValue(0)]
        public Int32 YearManufactured
        {
            get { return (Int32)GetField("YearManufactured"); }
            set { SetField("YearManufactured", value); }
        }

        [MapTo("REGISTRANTTYPECODE"), NullValue(0)]
        public Int32 RegistrantTypeCode
        {
            get { return (Int32)GetField("RegistrantTypeCode"); }
            set { SetField("RegistrantTypeCode", value); }
        }

        /// <summary>
        /// The registrant's address is held both as one combined string and as separate street,
        /// city, state, zip, region and mail county and country columns. Setting one form does not
        /// update the other.
        /// </summary>
        [MapTo("REGISTRANTNAME"), NullValue("")]
        public String RegistrantName
        {
            get { return (String)GetField("RegistrantName"); }
            set { SetField("RegistrantName", value); }
        }

        [MapTo("REGISTRANTCOMPLETEADDRESS"), NullValue("")]
        public String RegistrantCompleteAddress
        {
            get { return (String)GetField("RegistrantCompleteAddress"); }
            set { SetField("RegistrantCompleteAddress", value); }
        }

        [MapTo("REGISTRANTSTREET1"), NullValue("")]
        public String RegistrantStreet1
        {
            get { return (String)GetField("RegistrantStreet1"); }
            set { SetField("RegistrantStreet1", value); }
        }

        [MapTo("REGISTRANTSTREET2"), NullValue("")]
        public String RegistrantStreet2
        {
            get { return (String)GetField("RegistrantStreet2"); }
            set { SetField("RegistrantStreet2", value); }
        }

        [MapTo("REGISTRANTCITY"), NullValue("")]
        public String RegistrantCity
        {
            get { return (String)GetField("RegistrantCity"); }
            set { SetField("RegistrantCity", value); }
        }

        [MapTo("REGISTRANTSTATE"), NullValue("")]
        public String RegistrantState
        {
            get { return (String)GetField("RegistrantState"); }
            set { SetField("RegistrantState", value); }
        }

        [MapTo("REGISTRANTZIP"), NullValue("")]
        public String RegistrantZip
        {
            get { return (String)GetField("RegistrantZip"); }
            set { SetField("RegistrantZip", value); }
        }

        [MapTo("REGISTRANTREGION"), NullValue("")]
        public String RegistrantRegion
        {
            get { return (String)GetField("RegistrantRegion"); }
            set { SetField("RegistrantRegion", value); }
        }

        [MapTo("REGISTRANTCOUNTYMAIL"), NullValue("")]
        public String RegistrantCountyMail
        {
            get { return (String)GetField("RegistrantCountyMail"); }
            set { SetField("RegistrantCountyMail", value); }
        }

        [MapTo("REGISTRANTCOUNTRYMAIL"), NullValue("")]
        public String RegistrantCountryMail
        {
            get { return (String)GetField("RegistrantCountryMail"); }
            set { SetField("RegistrantCountryMail", value); }
        }

        /// <summary>
        /// Date columns have no NullValue and use DateTime?, so a NULL reads as null rather than a
        /// default date.
        /// </summary>
        [MapTo("LASTACTIVITYDATE")]
        public DateTime? LastActivityDate
        {
            get { return (DateTime?)GetField("LastActivityDate"); }
            set { SetField("LastActivityDate", value); }
        }

        [MapTo("CERTIFICATEISSUEDATE")]
        public DateTime? CertificateIssueDate
        {
            get { return (DateTime?)GetField("CertificateIssueDate"); }
            set { SetField("CertificateIssueDate", value); }
        }

        [MapTo("CERTIFICATIONREQUESTEDANDUSES"), NullValue("")]
        public String CertificationRequestedAndUses
        {
            get { return (String)GetField("CertificationRequestedAndUses"); }
            set { SetField("CertificationRequestedAndUses", value); }
        }

        [MapTo("STATUSCODE"), NullValue("")]
        public String StatusCode
        {
            get { return (String)GetField("StatusCode"); }
            set { SetField("StatusCode", value); }
        }

        /// <summary>
        /// ModesCodeOct and ModesCodeHex are separate columns; neither is computed from the other
        /// here.
        /// </summary>
        [MapTo("MODESCODEOCT"), NullValue("")]
        public String ModesCodeOct
        {
            get { return (String)GetField("ModesCodeOct"); }
            set { SetField("ModesCodeOct", value); }
        }

        /// <summary>
        /// A NULL reads as false, which looks the same as a stored false.
        /// </summary>
        [MapTo("FRACTIONALOWNERSHIP"), NullValue(false)]
        public Boolean FractionalOwnerShip
        {
            get { return (Boolean)GetField("FractionalOwnerShip"); }
            set { SetField("FractionalOwnerShip", value); }
        }

        [MapTo("AIRWORTHINESSDATE")]
        public DateTime? AirWorthinessDate
        {
            get { return (DateTime?)GetField("AirWorthinessDate"); }
            set { SetField("AirWorthinessDate", value); }
        }

        /// <summary>
        /// Five separate columns rather than a collection; each reads "" when NULL.
        /// </summary>
        [MapTo("OTHERNAME1"), NullValue("")]
        public String Othername1
        {
            get { return (String)GetField("Othername1"); }
            set { SetField("Othername1", value); }
        }

        [MapTo("OTHERNAME2"), NullValue("")]
        public String Othername2
        {
            get { return (String)GetField("Othername2"); }
            set { SetField("Othername2", value); }
        }

        [MapTo("OTHERNAME3"), NullValue("")]
        public String Othername3
        {
            get { return (String)GetField("Othername3"); }
            set { SetField("Othername3", value); }
        }

        [MapTo("OTHERNAME4"), NullValue("")]
        public String Othername4
        {
            get { return (String)GetField("Othername4"); }
            set { SetField("Othername4", value); }
        }

        [MapTo("OTHERNAME5"), NullValue("")]
        public String Othername5
        {
            get { return (String)GetField("Othername5"); }
            set { SetField("Othername5", value); }
        }

        [MapTo("EXPIRATIONDATE")]
        public DateTime? ExpirationDate
        {
            get { return (DateTime?)GetField("ExpirationDate"); }
            set { SetField("ExpirationDate", value); }
        }

        [MapTo("UNIQUEIDENTIFICATIONNUMBER"), NullValue("")]
        public String UniqueIdentificationNumber
        {
            get { return (String)GetField("UniqueIdentificationNumber"); }
            set { SetField("UniqueIdentificationNumber", value); }
        }

        [MapTo("KITMANUFACTURERNAME"), NullValue("")]
        public String KitManufacturerName
        {
            get { return (String)GetField("KitManufacturerName"); }
            set { SetField("KitManufacturerName", value); }
        }

        /// <summary>
        /// The property name KitModelMame is also the key string, so both must stay identical.
        /// </summary>
        [MapTo("KITMODELNAME"), NullValue("")]
        public String KitModelMame
        {
            get { return (String)GetField("KitModelMame"); }
            set { SetField("KitModelMame", value); }
        }

        [MapTo("MODESCODEHEX"), NullValue("")]
        public String ModesCodeHex
        {
            get { return (String)GetField("ModesCodeHex"); }
            set { SetField("ModesCodeHex", value); }
        }

        [MapTo("AIRCRAFTMODELICAOCODE"), NullValue("")]
        public String AircraftModelICAOCode
        {
            get { return (String)GetField("AircraftModelICAOCode"); }
            set { SetField("AircraftModelICAOCode", value); }
        }

        /// <summary>
        /// The column is UPDATEDAT while the field key is UpdateDate; only the MapTo attribute
        /// links them.
        /// </summary>
        [MapTo("UPDATEDAT")]
        public DateTime? UpdateDate
        {
            get { return (DateTime?)GetField("UpdateDate"); }
            set { SetField("UpdateDate", value); }
        }
    }
}
