using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	/// <summary>
	/// Represents a single logbook flight object.
	/// </summary>
	public partial class Flight : CSObject<Flight, int>, IActionLoggable
	{

		#region Properties

		/// <summary>
		/// Identity
		/// </summary>
		[MapTo("XID")]
		[Identity]
		public int ID
		{
			// The identity has no setter because the database assigns the value. The cast to int
			// relies on the record having an assigned key.
			get { return (int)GetField("ID"); }
		}

		/// <summary>
		/// Global identification key.
		/// </summary>
		[MapTo("GLOBALID_OF_XID")]
		[NullValue("")]
		public string GLOBALID
		{
			// GetField and SetField take the property name, not the column name from MapTo. This
			// property maps to column GLOBALID_OF_XID but is read under "GLOBALID", so renaming
			// the property means changing both strings here.
			get { return (string)GetField("GLOBALID"); }
			// Because of NullValue(""), an empty string and a database null are treated as the
			// same value. Code reading this back cannot tell "never set" from "set to empty".
			set { SetField("GLOBALID", value); }
		}

		/// <summary>
		/// Flight date
		/// </summary>
		[MapTo("FLIGHTDATE")]
		public DateTime? FLIGHTDATE
		{
			// FLIGHTDATE is the only date field and has no NullValue attribute, so a missing date
			// comes back as null. Callers must check HasValue before using the date.
			get { return (DateTime?)GetField("FLIGHTDATE"); }
			set { SetField("FLIGHTDATE", value); }
		}

		/// <summary>
		/// Time spent in command on Day SE aircraft
		/// </summary>
		[MapTo("DSEINCOMMAND")]
		[NullValue(0d)]
		public double DSEINCOMMAND
		{
			// The cast to a non-nullable double only works because NullValue(0d) stands in for a
			// database null. Removing that attribute from any double or int property here would
			// make the unboxing cast throw on a row with a null column.
			get { return (double)GetField("DSEINCOMMAND"); }
			set { SetField("DSEINCOMMAND", value); }
		}

		/// <summary>
		/// Time spent as PIC on Day SE aircraft
		/// </summary>
		[MapTo("DSEPICUS")]
		[NullValue(0d)]
		public double DSEPICUS
		{
			get { return (double)GetField("DSEPICUS"); }
			set { SetField("DSEPICUS", value); }
		}

		/// <summary>
		/// Time spent as P2 on Day SE aircraft
		/// </summary>
		[MapTo("DSEP2")]
		[NullValue(0d)]
		public double DSEP2
		{
			get { return (double)GetField("DSEP2"); }
			set { SetField("DSEP2", value); }
		}

		/// <summary>
		/// Time in simulator
		/// </summary>
		[MapTo("SIMULATORTIME")]
		[NullValue(0d)]
		public double SIMULATORTIME
		{
			get { return (double)GetField("SIMULATORTIME"); }
			set { SetField("SIMULATORTIME", value); }
		}

		/// <summary>
		/// Instructor flying time
		/// </summary>
		[MapTo("INSTRUCTORFLYING")]
		[NullValue(0d)]
		public double INSTRUCTORFLYING
		{
			get { return (double)GetField("INSTRUCTORFLYING"); }
			set { SetField("INSTRUCTORFLYING", value); }
		}

		/// <summary>
		/// Title: Departure airport
		/// </summary>
		[ManyToOne(LocalKey = "DEPARTUREAIRPORT", ForeignKey = "AIRPORTID")]
		public Airport DEPARTUREAIRPORT
		{
			// The relation is stored in the column named by LocalKey and matched to AIRPORTID on
			// the airport record. The getter returns the related object, not the key value.
			get { return (Airport)GetField("DEPARTUREAIRPORT"); }
			set { SetField("DEPARTUREAIRPORT", value); }
		}

		/// <summary>
		/// Arrival airport
		/// </summary>
		[ManyToOne(LocalKey = "ARRIVALAIRPORT", ForeignKey = "AIRPORTID")]
		public Airport ARRIVALAIRPORT
		{
			// Both airport properties point at the same key column AIRPORTID, so the same Airport
			// may appear on both ends of a flight.
			get { return (Airport)GetField("ARRIVALAIRPORT"); }
			set { SetField("ARRIVALAIRPORT", value); }
		}

		/// <summary>
		/// Holder's operating capacity.
		/// </summary>
		[MapTo("HOLDERSOPERATINGCAPACITY")]
		[NullValue(0)]
		public int HOLDERSOPERATINGCAPACITY
		{
			// The int properties use NullValue(0), so zero and a database null are
			// indistinguishable here, as with the doubles.
			get { return (int)GetField("HOLDERSOPERATINGCAPACITY"); }
			set { SetField("HOLDERSOPERATINGCAPACITY", value); }
		}

		/// <summary>
		/// Launch type.
		/// </summary>
		[MapTo("LAUNCHTYPE")]
		[NullValue(0)]
		public int LAUNCHTYPE
		{
			get { return (int)GetField("LAUNCHTYPE"); }
			set { SetField("LAUNCHTYPE", value); }
		}

		/// <summary>
		/// Flight number
		/// </summary>
		[MapTo("FLIGHTNUMBER")]
		[NullValue(0)]
		public int FLIGHTNUMBER
		{
			// FLIGHTNUMBER is held as an int, so a flight number with letters cannot be stored in
			// it. AIRLINEFLIGHTNUMBER further down is held as a TextLookup relation instead.
			get { return (int)GetField("FLIGHTNUMBER"); }
			set { SetField("FLIGHTNUMBER", value); }
		}

		/// <summary>
		/// Title: Aircraft make, model. Lookup: Aircraft Type table
		/// </summary>
		[ManyToOne(LocalKey = "ACTYPE", ForeignKey = "AIRCRAFTTYPEID")]
		public AircraftType ACTYPE
		{
			get { return (AircraftType)GetField("ACTYPE"); }
			set { SetField("ACTYPE", value); }
		}

		/// <summary>
		/// Lookup: Aircraft table
		/// </summary>
		[ManyToOne(LocalKey = "ACREG", ForeignKey = "AIRCRAFTID")]
		public Aircraft ACREG
		{
			get { return (Aircraft)GetField("ACREG"); }
			set { SetField("ACREG", value); }
		}

		/// <summary>
		/// Title: PIC. Lookup: Person Role table
		/// </summary>
		[ManyToOne(LocalKey = "NAMEOFPIC", ForeignKey = "XID")]
		public Person NAMEOFPIC
		{
			// The person relations here all match on XID rather than on a named id column like the
			// other lookups. Any new crew property should use the same ForeignKey.
			get { return (Person)GetField("NAMEOFPIC"); }
			set { SetField("NAMEOFPIC", value); }
		}

		/// <summary>
		/// Departure time
		/// </summary>
		[MapTo("DEPARTURETIME")]
		[NullValue("")]
		public string DEPARTURETIME
		{
			// The time is kept as free text with an empty-string default and is not parsed or
			// checked here. Arithmetic on it needs a parse that handles the empty case.
			get { return (string)GetField("DEPARTURETIME"); }
			set { SetField("DEPARTURETIME", value); }
		}

		/// <summary>
		/// Arrival time
		/// </summary>
		[MapTo("ARRIVALTIME")]
		[NullValue("")]
		public string ARRIVALTIME
		{
			get { return (string)GetField("ARRIVALTIME"); }
			set { SetField("ARRIVALTIME", value); }
		}

		/// <summary>
		/// Title: Total flight time.
		/// </summary>
		[MapTo("TOTALFLIGHTTIME")]
		[NullValue(0d)]
		public double TOTALFLIGHTTIME
		{
			// The total is stored as its own column and is not computed from the day/night or
			// engine splits in this class. Nothing here keeps it equal to their sum.
			get { return (double)GetField("TOTALFLIGHTTIME"); }
			set { SetField("TOTALFLIGHTTIME", value); }
		}

		/// <summary>
		/// Title: Day T/O s
		/// </summary>
		[MapTo("DAYTAKEOFFS")]
		[NullValue(0)]
		public int DAYTAKEOFFS
		{
			get { return (int)GetField("DAYTAKEOFFS"); }
			set { SetField("DAYTAKEOFFS", value); }
		}

		/// <summary>
		/// Title: Day Landings
		/// </summary>
		[MapTo("DAYLANDINGS")]
		[NullValue(0)]
		public int DAYLANDINGS
		{
			get { return (int)GetField("DAYLANDINGS"); }
			set { SetField("DAYLANDINGS", value); }
		}

		/// <summary>
		/// Title: Night T/O s
		/// </summary>
		[MapTo("NIGHTTAKEOFFS")]
		[NullValue(0)]
		public int NIGHTTAKEOFFS
		{
			get { return (int)GetField("NIGHTTAKEOFFS"); }
			set { SetField("NIGHTTAKEOFFS", value); }
		}

		/// <summary>
		/// Title: Night Landings
		/// </summary>
		[MapTo("NIGHTLANDINGS")]
		[NullValue(0)]
		public int NIGHTLANDINGS
		{
			get { return (int)GetField("NIGHTLANDINGS"); }
			set { SetField("NIGHTLANDINGS", value); }
		}

		/// <summary>
		/// Title: Dual received SE
		/// </summary>
		[MapTo("DSEDUAL")]
		[NullValue(0d)]
		public double DSEDUAL
		{
			get { return (double)GetField("DSEDUAL"); }
			set { SetField("DSEDUAL", value); }
		}

		/// <summary>
		/// Title: Time in command on Day ME aircraft
		/// </summary>
		[MapTo("DMEINCOMMAND")]
		[NullValue(0d)]
		public double DMEINCOMMAND
		{
			get { return (double)GetField("DMEINCOMMAND"); }
			set { SetField("DMEINCOMMAND", value); }
		}

		/// <summary>
		/// Title: Time as PIC on Day ME aircraft
		/// </summary>
		[MapTo("DMEPICUS")]
		[NullValue(0d)]
		public double DMEPICUS
		{
			get { return (double)GetField("DMEPICUS"); }
			set { SetField("DMEPICUS", value); }
		}

		/// <summary>
		/// Title: Time as co-pilot on Day ME aircraft
		/// </summary>
		[MapTo("DMECOPILOT")]
		[NullValue(0d)]
		public double DMECOPILOT
		{
			get { return (double)GetField("DMECOPILOT"); }
			set { SetField("DMECOPILOT", value); }
		}

		/// <summary>
		/// Title: Dual received ME
		/// </summary>
		[MapTo("DMEDUAL")]
		[NullValue(0d)]
		public double DMEDUAL
		{
			get { return (double)GetField("DMEDUAL"); }
			set { SetField("DMEDUAL", value); }
		}

		/// <summary>
		/// Title: Time in command on Night SE aircraft
		/// </summary>
		[MapTo("NSEINCOMMAND")]
		[NullValue(0d)]
		public double NSEINCOMMAND
		{
			get { return (double)GetField("NSEINCOMMAND"); }
			set { SetField("NSEINCOMMAND", value); }
		}

		/// <summary>
		/// Title: Time in PIC on Night SE aircraft
		/// </summary>
		[MapTo("NSEPICUS")]
		[NullValue(0d)]
		public double NSEPICUS
		{
			get { return (double)GetField("NSEPICUS"); }
			set { SetField("NSEPICUS", value); }
		}

		/// <summary>
		/// Title: Time as dual received on night SE
		/// </summary>
		[MapTo("NSEDUAL")]
		[NullValue(0d)]
		public double NSEDUAL
		{
			get { return (double)GetField("NSEDUAL"); }
			set { SetField("NSEDUAL", value); }
		}

		/// <summary>
		/// Title: Time as P2 on Night SE
		/// </summary>
		[MapTo("NSEP2")]
		[NullValue(0d)]
		public double NSEP2
		{
			get { return (double)GetField("NSEP2"); }
			set { SetField("NSEP2", value); }
		}

		/// <summary>
		/// Title: Time in command on Night ME aircraft
		/// </summary>
		[MapTo("NMEINCOMMAND")]
		[NullValue(0d)]
		public double NMEINCOMMAND
		{
			get { return (double)GetField("NMEINCOMMAND"); }
			set { SetField("NMEINCOMMAND", value); }
		}

		/// <summary>
		/// Title: Time as PIC on Night ME
		/// </summary>
		[MapTo("NMEPICUS")]
		[NullValue(0d)]
		public double NMEPICUS
		{
			get { return (double)GetField("NMEPICUS"); }
			set { SetField("NMEPICUS", value); }
		}

		/// <summary>
		/// Title: Time as co-pilot Night ME
		/// </summary>
		[MapTo("NMECOPILOT")]
		[NullValue(0d)]
		public double NMECOPILOT
		{
			get { return (double)GetField("NMECOPILOT"); }
			set { SetField("NMECOPILOT", value); }
		}

		/// <summary>
		/// Title: Dual received on Night ME
		/// </summary>
		[MapTo("NMEDUAL")]
		[NullValue(0d)]
		public double NMEDUAL
		{
			get { return (double)GetField("NMEDUAL"); }
			set { SetField("NMEDUAL", value); }
		}

		/// <summary>
		/// Lookup: Text Lookup table
		/// </summary>
		[ManyToOne(LocalKey = "SIMULATORTYPE", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup SIMULATORTYPE
		{
			get { return (TextLookup)GetField("SIMULATORTYPE"); }
			set { SetField("SIMULATORTYPE", value); }
		}

		/// <summary>
		/// Time in instrument flight.
		/// </summary>
		[MapTo("INSTRUMENTFLYING")]
		[NullValue(0d)]
		public double INSTRUMENTFLYING
		{
			get { return (double)GetField("INSTRUMENTFLYING"); }
			set { SetField("INSTRUMENTFLYING", value); }
		}

		/// <summary>
		/// Any other time
		/// </summary>
		[MapTo("ANYOTHERFLYING")]
		[NullValue(0d)]
		public double ANYOTHERFLYING
		{
			get { return (double)GetField("ANYOTHERFLYING"); }
			set { SetField("ANYOTHERFLYING", value); }
		}

		/// <summary>
		/// Title: Other crewmember. Lookup: Person Role table
		/// </summary>
		[ManyToOne(LocalKey = "NAMEOFP2", ForeignKey = "XID")]
		public Person NAMEOFP2
		{
			get { return (Person)GetField("NAMEOFP2"); }
			set { SetField("NAMEOFP2", value); }
		}

		/// <summary>
		/// Distance the aircraft flew kms or miles
		/// </summary>
		[MapTo("DISTANCEFLOWN")]
		[NullValue(0)]
		public int DISTANCEFLOWN
		{
			// DISTANCEFLOWN is an int with no stated unit, while FLIGHTDISTANCE below is a double.
			// The two are separate columns and are not kept in step by this class.
			get { return (int)GetField("DISTANCEFLOWN"); }
			set { SetField("DISTANCEFLOWN", value); }
		}

		/// <summary>
		/// Indicates if pilot was a student in aircraft.
		/// </summary>
		[MapTo("BOOLSTUDENTFLYING")]
		[NullValue(false)]
		public bool BOOLSTUDENTFLYING
		{
			// The bool flags use NullValue(false), so a null column reads as false and the cast to
			// bool does not throw.
			get { return (bool)GetField("BOOLSTUDENTFLYING"); }
			set { SetField("BOOLSTUDENTFLYING", value); }
		}

		/// <summary>
		/// Flag indicates if pilot was instructor in aircraft.
		/// </summary>
		[MapTo("BOOLINSTRUCTORFLYING")]
		[NullValue(false)]
		public bool BOOLINSTRUCTORFLYING
		{
			get { return (bool)GetField("BOOLINSTRUCTORFLYING"); }
			set { SetField("BOOLINSTRUCTORFLYING", value); }
		}

		/// <summary>
		/// Flag indicates when student is flying solo.
		/// </summary>
		[MapTo("BOOLFLYINGSOLO")]
		[NullValue(false)]
		public bool BOOLFLYINGSOLO
		{
			get { return (bool)GetField("BOOLFLYINGSOLO"); }
			set { SetField("BOOLFLYINGSOLO", value); }
		}

		/// <summary>
		/// Flag indicates whether the aircraft landed off.
		/// </summary>
		[MapTo("BOOLLANDEDOFF")]
		[NullValue(false)]
		public bool BOOLLANDEDOFF
		{
			get { return (bool)GetField("BOOLLANDEDOFF"); }
			set { SetField("BOOLLANDEDOFF", value); }
		}

		/// <summary>
		/// Total number instrument approaches completed
		/// </summary>
		[MapTo("NUMINSTRUMENTAPPROACHES")]
		[NullValue(0)]
		public int NUMINSTRUMENTAPPROACHES
		{
			// NUMINSTRUMENTAPPROACHES is stored separately from the precision and non-precision
			// counts further down. No property here derives one from the others.
			get { return (int)GetField("NUMINSTRUMENTAPPROACHES"); }
			set { SetField("NUMINSTRUMENTAPPROACHES", value); }
		}

		/// <summary>
		/// Title: Night time
		/// </summary>
		[MapTo("NIGHTTIME")]
		[NullValue(0d)]
		public double NIGHTTIME
		{
			// NIGHTTIME is its own column, separate from the night SE/ME role times. It is not
			// derived from them here.
			get { return (double)GetField("NIGHTTIME"); }
			set { SetField("NIGHTTIME", value); }
		}

		/// <summary>
		/// Title: Time in IFR conditions
		/// </summary>
		[MapTo("ACTUALINSTRUMENT")]
		[NullValue(0d)]
		public double ACTUALINSTRUMENT
		{
			get { return (double)GetField("ACTUALINSTRUMENT"); }
			set { SetField("ACTUALINSTRUMENT", value); }
		}

		/// <summary>
		/// Title: Time as sim instrument
		/// </summary>
		[MapTo("SIMINSTRUMENT")]
		[NullValue(0d)]
		public double SIMINSTRUMENT
		{
			get { return (double)GetField("SIMINSTRUMENT"); }
			set { SetField("SIMINSTRUMENT", value); }
		}

		/// <summary>
		/// Title: Time as P2 on Day ME
		/// </summary>
		[MapTo("DMEP2")]
		[NullValue(0d)]
		public double DMEP2
		{
			get { return (double)GetField("DMEP2"); }
			set { SetField("DMEP2", value); }
		}

		/// <summary>
		/// Title: time as P2 on Night ME
		/// </summary>
		[MapTo("NMEP2")]
		[NullValue(0d)]
		public double NMEP2
		{
			get { return (double)GetField("NMEP2"); }
			set { SetField("NMEP2", value); }
		}

		/// <summary>
		/// Title: Manualy catergory
		/// </summary>
		[MapTo("CATCLASSPARADE")]
		[NullValue("")]
		public string CATCLASSPARADE
		{
			get { return (string)GetField("CATCLASSPARADE"); }
			set { SetField("CATCLASSPARADE", value); }
		}

		/// <summary>
		/// Title: Distance flown in kms
		/// </summary>
		[MapTo("FLIGHTDISTANCE")]
		[NullValue(0d)]
		public double FLIGHTDISTANCE
		{
			// FLIGHTDISTANCE is a double, so it can hold fractional distances, unlike the int
			// DISTANCEFLOWN.
			get { return (double)GetField("FLIGHTDISTANCE"); }
			set { SetField("FLIGHTDISTANCE", value); }
		}

		/// <summary>
		/// sorts flights based on different criteria
		/// </summary>
		[MapTo("SORTBY")]
		[NullValue(0)]
		public int SORTBY
		{
			// SORTBY is persisted with each flight record as a plain int defaulting to 0. Its
			// values are not interpreted in this class.
			get { return (int)GetField("SORTBY"); }
			set { SetField("SORTBY", value); }
		}

		/// <summary>
		/// Duration of a duty period
		/// </summary>
		[MapTo("DUTYDURATION")]
		[NullValue(0d)]
		public double DUTYDURATION
		{
			get { return (double)GetField("DUTYDURATION"); }
			set { SetField("DUTYDURATION", value); }
		}

		/// <summary>
		/// Title: Total Duration of a flight
		/// </summary>
		[MapTo("BLOCKDURATION")]
		[NullValue(0d)]
		public double BLOCKDURATION
		{
			// BLOCKDURATION and TOTALFLIGHTTIME are stored in separate columns. Setting one does
			// not update the other.
			get { return (double)GetField("BLOCKDURATION"); }
			set { SetField("BLOCKDURATION", value); }
		}

		/// <summary>
		/// Like the other doubles, this falls back to 0 on a database null through NullValue(0d).
		/// The MapTo column and the GetField key are the same string here.
		/// </summary>
		[MapTo("FAATPF___A")]
		[NullValue(0d)]
		public double FAATPF___A
		{
			get { return (double)GetField("FAATPF___A"); }
			set { SetField("FAATPF___A", value); }
		}

		[MapTo("FAATPF___B")]
		[NullValue(0d)]
		public double FAATPF___B
		{
			get { return (double)GetField("FAATPF___B"); }
			set { SetField("FAATPF___B", value); }
		}

		[MapTo("FAATPF___C")]
		[NullValue(0d)]
		public double FAATPF___C
		{
			get { return (double)GetField("FAATPF___C"); }
			set { SetField("FAATPF___C", value); }
		}

		[MapTo("FAATPF___F")]
		[NullValue(0d)]
		public double FAATPF___F
		{
			get { return (double)GetField("FAATPF___F"); }
			set { SetField("FAATPF___F", value); }
		}

		[MapTo("FAATPF___L")]
		[NullValue(0d)]
		public double FAATPF___L
		{
			get { return (double)GetField("FAATPF___L"); }
			set { SetField("FAATPF___L", value); }
		}

		[MapTo("FAACAT___A")]
		[NullValue(0d)]
		public double FAACAT___A
		{
			get { return (double)GetField("FAACAT___A"); }
			set { SetField("FAACAT___A", value); }
		}

		[MapTo("FAACAT___B")]
		[NullValue(0d)]
		public double FAACAT___B
		{
			get { return (double)GetField("FAACAT___B"); }
			set { SetField("FAACAT___B", value); }
		}

		[MapTo("FAACAT___E")]
		[NullValue(0d)]
		public double FAACAT___E
		{
			get { return (double)GetField("FAACAT___E"); }
			set { SetField("FAACAT___E", value); }
		}

		[MapTo("FAACAT___G")]
		[NullValue(0d)]
		public double FAACAT___G
		{
			get { return (double)GetField("FAACAT___G"); }
			set { SetField("FAACAT___G", value); }
		}

		[MapTo("FAACAT___I")]
		[NullValue(0d)]
		public double FAACAT___I
		{
			get { return (double)GetField("FAACAT___I"); }
			set { SetField("FAACAT___I", value); }
		}

		[MapTo("FAATPF___S")]
		[NullValue(0d)]
		public double FAATPF___S
		{
			get { return (double)GetField("FAATPF___S"); }
			set { SetField("FAATPF___S", value); }
		}

		/// <summary>
		/// This group is stored as int, not double, so it holds whole counts only. Assigning a
		/// fractional value requires an explicit conversion at the call site.
		/// </summary>
		[MapTo("FAAGLI___A")]
		[NullValue(0)]
		public int FAAGLI___A
		{
			get { return (int)GetField("FAAGLI___A"); }
			set { SetField("FAAGLI___A", value); }
		}

		[MapTo("FAAGLI___B")]
		[NullValue(0)]
		public int FAAGLI___B
		{
			get { return (int)GetField("FAAGLI___B"); }
			set { SetField("FAAGLI___B", value); }
		}

		[MapTo("FAAGLI___C")]
		[NullValue(0)]
		public int FAAGLI___C
		{
			get { return (int)GetField("FAAGLI___C"); }
			set { SetField("FAAGLI___C", value); }
		}

		[MapTo("FAAGLI___D")]
		[NullValue(0)]
		public int FAAGLI___D
		{
			get { return (int)GetField("FAAGLI___D"); }
			set { SetField("FAAGLI___D", value); }
		}

		[MapTo("FAAGLI___E")]
		[NullValue(0)]
		public int FAAGLI___E
		{
			get { return (int)GetField("FAAGLI___E"); }
			set { SetField("FAAGLI___E", value); }
		}

		/// <summary>
		/// Duty start time
		/// </summary>
		[MapTo("DUTYTIMESTART")]
		[NullValue("")]
		public string DUTYTIMESTART
		{
			// The duty times are free text like the departure and arrival times. They are not
			// linked to DUTYDURATION, which is stored on its own.
			get { return (string)GetField("DUTYTIMESTART"); }
			set { SetField("DUTYTIMESTART", value); }
		}

		/// <summary>
		/// Duty finish time
		/// </summary>
		[MapTo("DUTYTIMEFINISH")]
		[NullValue("")]
		public string DUTYTIMEFINISH
		{
			get { return (string)GetField("DUTYTIMEFINISH"); }
			set { SetField("DUTYTIMEFINISH", value); }
		}

		[MapTo("FAATPF___9")]
		[NullValue(0d)]
		public double FAATPF___9
		{
			get { return (double)GetField("FAATPF___9"); }
			set { SetField("FAATPF___9", value); }
		}

		[MapTo("FAACAT___N")]
		[NullValue(0d)]
		public double FAACAT___N
		{
			get { return (double)GetField("FAACAT___N"); }
			set { SetField("FAACAT___N", value); }
		}

		[MapTo("FAACAT___V")]
		[NullValue(0d)]
		public double FAACAT___V
		{
			get { return (double)GetField("FAACAT___V"); }
			set { SetField("FAACAT___V", value); }
		}

		[MapTo("FAATPF___D")]
		[NullValue(0d)]
		public double FAATPF___D
		{
			get { return (double)GetField("FAATPF___D"); }
			set { SetField("FAATPF___D", value); }
		}

		[MapTo("FAATPF___M")]
		[NullValue(0d)]
		public double FAATPF___M
		{
			get { return (double)GetField("FAATPF___M"); }
			set { SetField("FAATPF___M", value); }
		}

		/// <summary>
		/// Precision instrument approaches
		/// </summary>
		[MapTo("NUMPINSTRUMENTAPPROACHES")]
		[NullValue(0)]
		public int NUMPINSTRUMENTAPPROACHES
		{
			get { return (int)GetField("NUMPINSTRUMENTAPPROACHES"); }
			set { SetField("NUMPINSTRUMENTAPPROACHES", value); }
		}

		/// <summary>
		/// Non Precision instrument approaches
		/// </summary>
		[MapTo("NUMNPINSTRUMENTAPPROACHES")]
		[NullValue(0)]
		public int NUMNPINSTRUMENTAPPROACHES
		{
			get { return (int)GetField("NUMNPINSTRUMENTAPPROACHES"); }
			set { SetField("NUMNPINSTRUMENTAPPROACHES", value); }
		}

		/// <summary>
		/// Additional crewmember. Lookup: Person Role table
		/// </summary>
		[ManyToOne(LocalKey = "FAACREW___B", ForeignKey = "XID")]
		public Person FAACREW___B
		{
			// These crew relations use the same XID foreign key as NAMEOFPIC and NAMEOFP2, so any
			// Person can fill any crew slot.
			get { return (Person)GetField("FAACREW___B"); }
			set { SetField("FAACREW___B", value); }
		}

		/// <summary>
		/// Additional crewmember. Lookup: Person Role table
		/// </summary>
		[ManyToOne(LocalKey = "FAACREW___G", ForeignKey = "XID")]
		public Person FAACREW___G
		{
			get { return (Person)GetField("FAACREW___G"); }
			set { SetField("FAACREW___G", value); }
		}

		/// <summary>
		/// Title: Airline flight number. Lookup: Text Lookup table
		/// </summary>
		[ManyToOne(LocalKey = "AIRLINEFLIGHTNUMBER", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup AIRLINEFLIGHTNUMBER
		{
			// The airline flight number is a relation to a TextLookup row rather than a value on
			// the flight. Changing that row's text affects every flight that points to it.
			get { return (TextLookup)GetField("AIRLINEFLIGHTNUMBER"); }
			set { SetField("AIRLINEFLIGHTNUMBER", value); }
		}

		/// <summary>
		/// Additional crewmember. Lookup: Person Role table
		/// </summary>
		[ManyToOne(LocalKey = "FAACREW___A", ForeignKey = "XID")]
		public Person FAACREW___A
		{
			get { return (Person)GetField("FAACREW___A"); }
			set { SetField("FAACREW___A", value); }
		}

		[MapTo("FAATPF___E")]
		[NullValue(0d)]
		public double FAATPF___E
		{
			get { return (double)GetField("FAATPF___E"); }
			set { SetField("FAATPF___E", value); }
		}

		[MapTo("FAATPF___G")]
		[NullValue(0d)]
		public double FAATPF___G
		{
			get { return (double)GetField("FAATPF___G"); }
			set { SetField("FAATPF___G", value); }
		}

		/// <summary>
		/// Visual approaches
		/// </summary>
		[MapTo("NUMVISUALAPPROACHES")]
		[NullValue(0)]
		public int NUMVISUALAPPROACHES
		{
			get { return (int)GetField("NUMVISUALAPPROACHES"); }
			set { SetField("NUMVISUALAPPROACHES", value); }
		}

		/// <summary>
		/// Duty ID
		/// </summary>
		[MapTo("DUTYPERIODID")]
		[NullValue(0)]
		public int DUTYPERIODID
		{
			// DUTYPERIODID is a plain int column, not a ManyToOne relation, so the library loads
			// no related object for it. A value of 0 also covers a database null.
			get { return (int)GetField("DUTYPERIODID"); }
			set { SetField("DUTYPERIODID", value); }
		}

		[MapTo("FAATPF___O")]
		[NullValue(0d)]
		public double FAATPF___O
		{
			get { return (double)GetField("FAATPF___O"); }
			set { SetField("FAATPF___O", value); }
		}

		[MapTo("FAATPF___P")]
		[NullValue(0d)]
		public double FAATPF___P
		{
			get { return (double)GetField("FAATPF___P"); }
			set { SetField("FAATPF___P", value); }
		}

		[MapTo("FAATPF___T")]
		[NullValue(0d)]
		public double FAATPF___T
		{
			get { return (double)GetField("FAATPF___T"); }
			set { SetField("FAATPF___T", value); }
		}

		[MapTo("FAATPF___U")]
		[NullValue(0d)]
		public double FAATPF___U
		{
			get { return (double)GetField("FAATPF___U"); }
			set { SetField("FAATPF___U", value); }
		}

		[MapTo("FAAMONEY___A")]
		[NullValue(0d)]
		public double FAAMONEY___A
		{
			// This is a double like the time fields, with NullValue(0d), so an unset amount reads
			// as 0.
			get { return (double)GetField("FAAMONEY___A"); }
			set { SetField("FAAMONEY___A", value); }
		}
		#endregion
	}
}
