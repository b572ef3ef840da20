/*
 * Maps one flight row onto a CoolStorage object: each property reads and writes a named slot
 * through the base class's GetField and SetField, and the attributes tell the library which column
 * or related row it stands for. Every scalar except ID and FLIGHTDATE carries NullValue, giving
 * the value a database NULL reads as, so the non-nullable casts in the getters have something to
 * unbox. Properties marked ManyToOne return whole Airport, AircraftType, Aircraft, Person or
 * TextLookup objects, matched by comparing this row's LocalKey column with the ForeignKey column
 * of the related table. The string passed to GetField and SetField is always the property's own
 * name, even where the column name differs, as with ID and GLOBALID. The class is partial, so
 * other members of Flight can sit in separate declarations.
 */
using System;
using Vici.CoolStorage;


namespace Dallatix.Core.DataModels
{
    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {

        /// <summary>
        /// Primary key: Identity marks the column as one the database fills, and ID's int type
        /// matches the second type argument of CSObject&lt;Flight, int&gt;. It maps to column XID,
        /// the same column name the Person relations below use as their ForeignKey, but here it is
        /// this table's own key.
        /// </summary>
        [MapTo("XID")]
        [Identity]
        public int ID
        {
            // With no setter, callers cannot assign the key; its value only comes through
            // GetField.
            get { return (int)GetField("ID"); }
        }

        /// <summary>
        /// Column GLOBALID_OF_XID differs from the property name, and MapTo is what ties the two,
        /// so renaming the property means changing the GetField and SetField keys below while the
        /// column string stays.
        /// </summary>
        [MapTo("GLOBALID_OF_XID")]
        [NullValue("")]
        public string GLOBALID
        {
            // The key is the property name GLOBALID, not the column name; the column name here
            // would not name this property.
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        /// <summary>
        /// The only scalar without NullValue besides ID: the property type is DateTime?, so a NULL
        /// date can come through as null instead of a substitute.
        /// </summary>
        [MapTo("FLIGHTDATE")]
        public DateTime? FLIGHTDATE
        {
            // Casting to DateTime? accepts both a boxed DateTime and null, so callers must check
            // HasValue before using the date.
            get { return (DateTime?)GetField("FLIGHTDATE"); }
            set { SetField("FLIGHTDATE", value); }
        }

        /// <summary>
        /// NullValue(0.0) is a double literal, matching the double cast in the getter; C# unboxing
        /// needs the exact type, so if a NULL column hands back this substitute, an int 0 here
        /// would throw InvalidCastException on read.
        /// </summary>
        [MapTo("DSEINCOMMAND")]
        [NullValue(0.0)]
        public double DSEINCOMMAND
        {
            // All the double properties follow this pattern: a zero from the getter can mean
            // either a stored 0 or a NULL column, and the property alone cannot tell them apart.
            get { return (double)GetField("DSEINCOMMAND"); }
            set { SetField("DSEINCOMMAND", value); }
        }

        [MapTo("DSEPICUS")]
        [NullValue(0.0)]
        public double DSEPICUS
        {
            get { return (double)GetField("DSEPICUS"); }
            set { SetField("DSEPICUS", value); }
        }

        [MapTo("DSEP2")]
        [NullValue(0.0)]
        public double DSEP2
        {
            get { return (double)GetField("DSEP2"); }
            set { SetField("DSEP2", value); }
        }

        [MapTo("SIMULATORTIME")]
        [NullValue(0.0)]
        public double SIMULATORTIME
        {
            get { return (double)GetField("SIMULATORTIME"); }
            set { SetField("SIMULATORTIME", value); }
        }

        [MapTo("INSTRUCTORFLYING")]
        [NullValue(0.0)]
        public double INSTRUCTORFLYING
        {
            get { return (double)GetField("INSTRUCTORFLYING"); }
            set { SetField("INSTRUCTORFLYING", value); }
        }

        /// <summary>
        /// Relation, not a column value: LocalKey DEPARTUREAIRPORT names the column in this table
        /// and ForeignKey AIRPORTID the matching column in the Airport table, so the getter yields
        /// the Airport whose AIRPORTID equals this row's DEPARTUREAIRPORT value.
        /// </summary>
        [ManyToOne(LocalKey = "DEPARTUREAIRPORT", ForeignKey = "AIRPORTID")]
        public Airport DEPARTUREAIRPORT
        {
            // The reference cast lets a null result through without throwing, and no NullValue
            // substitute is declared on relations, so callers reading Airport members should allow
            // for null.
            get { return (Airport)GetField("DEPARTUREAIRPORT"); }
            set { SetField("DEPARTUREAIRPORT", value); }
        }

        /// <summary>
        /// Same ForeignKey AIRPORTID as the departure relation but its own LocalKey column, so
        /// departure and arrival can point at different Airport rows or at the same one.
        /// </summary>
        [ManyToOne(LocalKey = "ARRIVALAIRPORT", ForeignKey = "AIRPORTID")]
        public Airport ARRIVALAIRPORT
        {
            get { return (Airport)GetField("ARRIVALAIRPORT"); }
            set { SetField("ARRIVALAIRPORT", value); }
        }

        /// <summary>
        /// Int properties use NullValue(0) with an int literal so the substitute matches the (int)
        /// unboxing cast; as with the doubles, 0 covers both a stored zero and NULL.
        /// </summary>
        [MapTo("HOLDERSOPERATINGCAPACITY")]
        [NullValue(0)]
        public int HOLDERSOPERATINGCAPACITY
        {
            get { return (int)GetField("HOLDERSOPERATINGCAPACITY"); }
            set { SetField("HOLDERSOPERATINGCAPACITY", value); }
        }

        [MapTo("LAUNCHTYPE")]
        [NullValue(0)]
        public int LAUNCHTYPE
        {
            get { return (int)GetField("LAUNCHTYPE"); }
            set { SetField("LAUNCHTYPE", value); }
        }

        [MapTo("FLIGHTNUMBER")]
        [NullValue(0)]
        public int FLIGHTNUMBER
        {
            get { return (int)GetField("FLIGHTNUMBER"); }
            set { SetField("FLIGHTNUMBER", value); }
        }

        /// <summary>
        /// ACTYPE and ACREG are separate relations on separate columns, so nothing here forces the
        /// linked Aircraft to be of the linked AircraftType.
        /// </summary>
        [ManyToOne(LocalKey = "ACTYPE", ForeignKey = "AIRCRAFTTYPEID")]
        public AircraftType ACTYPE
        {
            get { return (AircraftType)GetField("ACTYPE"); }
            set { SetField("ACTYPE", value); }
        }

        /// <summary>
        /// Resolved by matching this row's ACREG column against the AIRCRAFTID column of the
        /// Aircraft table.
        /// </summary>
        [ManyToOne(LocalKey = "ACREG", ForeignKey = "AIRCRAFTID")]
        public Aircraft ACREG
        {
            get { return (Aircraft)GetField("ACREG"); }
            set { SetField("ACREG", value); }
        }

        /// <summary>
        /// Person relations all use ForeignKey XID; NAMEOFPIC, NAMEOFP2 and the three FAACREW
        /// properties each read their own LocalKey column, so one flight can link up to five
        /// different Person rows.
        /// </summary>
        [ManyToOne(LocalKey = "NAMEOFPIC", ForeignKey = "XID")]
        public Person NAMEOFPIC
        {
            get { return (Person)GetField("NAMEOFPIC"); }
            set { SetField("NAMEOFPIC", value); }
        }

        /// <summary>
        /// Time kept as raw text; nothing in this class parses it or checks it against ARRIVALTIME,
        /// so format checks and time arithmetic happen outside these accessors.
        /// </summary>
        [MapTo("DEPARTURETIME")]
        [NullValue("")]
        public string DEPARTURETIME
        {
            get { return (string)GetField("DEPARTURETIME"); }
            set { SetField("DEPARTURETIME", value); }
        }

        [MapTo("ARRIVALTIME")]
        [NullValue("")]
        public string ARRIVALTIME
        {
            get { return (string)GetField("ARRIVALTIME"); }
            set { SetField("ARRIVALTIME", value); }
        }

        /// <summary>
        /// TOTALFLIGHTTIME is its own column; the accessors do not sum the day, night, simulator or
        /// other duration columns into it, so writing one of those leaves this value as it was.
        /// </summary>
        [MapTo("TOTALFLIGHTTIME")]
        [NullValue(0.0)]
        public double TOTALFLIGHTTIME
        {
            get { return (double)GetField("TOTALFLIGHTTIME"); }
            set { SetField("TOTALFLIGHTTIME", value); }
        }

        /// <summary>
        /// Takeoff and landing counts are ints with NullValue(0), unlike the durations, which are
        /// doubles.
        /// </summary>
        [MapTo("DAYTAKEOFFS")]
        [NullValue(0)]
        public int DAYTAKEOFFS
        {
            get { return (int)GetField("DAYTAKEOFFS"); }
            set { SetField("DAYTAKEOFFS", value); }
        }

        [MapTo("DAYLANDINGS")]
        [NullValue(0)]
        public int DAYLANDINGS
        {
            get { return (int)GetField("DAYLANDINGS"); }
            set { SetField("DAYLANDINGS", value); }
        }

        [MapTo("NIGHTTAKEOFFS")]
        [NullValue(0)]
        public int NIGHTTAKEOFFS
        {
            get { return (int)GetField("NIGHTTAKEOFFS"); }
            set { SetField("NIGHTTAKEOFFS", value); }
        }

        [MapTo("NIGHTLANDINGS")]
        [NullValue(0)]
        public int NIGHTLANDINGS
        {
            get { return (int)GetField("NIGHTLANDINGS"); }
            set { SetField("NIGHTLANDINGS", value); }
        }

        [MapTo("DSEDUAL")]
        [NullValue(0.0)]
        public double DSEDUAL
        {
            get { return (double)GetField("DSEDUAL"); }
            set { SetField("DSEDUAL", value); }
        }

        [MapTo("DMEINCOMMAND")]
        [NullValue(0.0)]
        public double DMEINCOMMAND
        {
            get { return (double)GetField("DMEINCOMMAND"); }
            set { SetField("DMEINCOMMAND", value); }
        }

        [MapTo("DMEPICUS")]
        [NullValue(0.0)]
        public double DMEPICUS
        {
            get { return (double)GetField("DMEPICUS"); }
            set { SetField("DMEPICUS", value); }
        }

        [MapTo("DMECOPILOT")]
        [NullValue(0.0)]
        public double DMECOPILOT
        {
            get { return (double)GetField("DMECOPILOT"); }
            set { SetField("DMECOPILOT", value); }
        }

        [MapTo("DMEDUAL")]
        [NullValue(0.0)]
        public double DMEDUAL
        {
            get { return (double)GetField("DMEDUAL"); }
            set { SetField("DMEDUAL", value); }
        }

        [MapTo("NSEINCOMMAND")]
        [NullValue(0.0)]
        public double NSEINCOMMAND
        {
            get { return (double)GetField("NSEINCOMMAND"); }
            set { SetField("NSEINCOMMAND", value); }
        }

        [MapTo("NSEPICUS")]
        [NullValue(0.0)]
        public double NSEPICUS
        {
            get { return (double)GetField("NSEPICUS"); }
            set { SetField("NSEPICUS", value); }
        }

        [MapTo("NSEDUAL")]
        [NullValue(0.0)]
        public double NSEDUAL
        {
            get { return (double)GetField("NSEDUAL"); }
            set { SetField("NSEDUAL", value); }
        }

        [MapTo("NSEP2")]
        [NullValue(0.0)]
        public double NSEP2
        {
            get { return (double)GetField("NSEP2"); }
            set { SetField("NSEP2", value); }
        }

        [MapTo("NMEINCOMMAND")]
        [NullValue(0.0)]
        public double NMEINCOMMAND
        {
            get { return (double)GetField("NMEINCOMMAND"); }
            set { SetField("NMEINCOMMAND", value); }
        }

        [MapTo("NMEPICUS")]
        [NullValue(0.0)]
        public double NMEPICUS
        {
            get { return (double)GetField("NMEPICUS"); }
            set { SetField("NMEPICUS", value); }
        }

        [MapTo("NMECOPILOT")]
        [NullValue(0.0)]
        public double NMECOPILOT
        {
            get { return (double)GetField("NMECOPILOT"); }
            set { SetField("NMECOPILOT", value); }
        }

        [MapTo("NMEDUAL")]
        [NullValue(0.0)]
        public double NMEDUAL
        {
            get { return (double)GetField("NMEDUAL"); }
            set { SetField("NMEDUAL", value); }
        }

        /// <summary>
        /// Points at a TextLookup row through TEXTLOOKUPID rather than storing text directly;
        /// AIRLINEFLIGHTNUMBER below uses the same ForeignKey with its own LocalKey.
        /// </summary>
        [ManyToOne(LocalKey = "SIMULATORTYPE", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup SIMULATORTYPE
        {
            get { return (TextLookup)GetField("SIMULATORTYPE"); }
            set { SetField("SIMULATORTYPE", value); }
        }

        [MapTo("INSTRUMENTFLYING")]
        [NullValue(0.0)]
        public double INSTRUMENTFLYING
        {
            get { return (double)GetField("INSTRUMENTFLYING"); }
            set { SetField("INSTRUMENTFLYING", value); }
        }

        [MapTo("ANYOTHERFLYING")]
        [NullValue(0.0)]
        public double ANYOTHERFLYING
        {
            get { return (double)GetField("ANYOTHERFLYING"); }
            set { SetField("ANYOTHERFLYING", value); }
        }

        /// <summary>
        /// Second Person link, stored in column NAMEOFP2 and resolved against Person XID just like
        /// NAMEOFPIC; both can name the same person, since nothing here compares them.
        /// </summary>
        [ManyToOne(LocalKey = "NAMEOFP2", ForeignKey = "XID")]
        public Person NAMEOFP2
        {
            get { return (Person)GetField("NAMEOFP2"); }
            set { SetField("NAMEOFP2", value); }
        }

        /// <summary>
        /// DISTANCEFLOWN is an int column while FLIGHTDISTANCE further down is a double; they are
        /// separate columns, and neither is derived from the other or from the airports.
        /// </summary>
        [MapTo("DISTANCEFLOWN")]
        [NullValue(0)]
        public int DISTANCEFLOWN
        {
            get { return (int)GetField("DISTANCEFLOWN"); }
            set { SetField("DISTANCEFLOWN", value); }
        }

        /// <summary>
        /// Flags use NullValue(false), so a NULL column and an explicit false read the same; the
        /// bool cast needs a bool substitute, which the false literal gives.
        /// </summary>
        [MapTo("BOOLSTUDENTFLYING")]
        [NullValue(false)]
        public bool BOOLSTUDENTFLYING
        {
            get { return (bool)GetField("BOOLSTUDENTFLYING"); }
            set { SetField("BOOLSTUDENTFLYING", value); }
        }

        [MapTo("BOOLINSTRUCTORFLYING")]
        [NullValue(false)]
        public bool BOOLINSTRUCTORFLYING
        {
            get { return (bool)GetField("BOOLINSTRUCTORFLYING"); }
            set { SetField("BOOLINSTRUCTORFLYING", value); }
        }

        [MapTo("BOOLFLYINGSOLO")]
        [NullValue(false)]
        public bool BOOLFLYINGSOLO
        {
            get { return (bool)GetField("BOOLFLYINGSOLO"); }
            set { SetField("BOOLFLYINGSOLO", value); }
        }

        [MapTo("BOOLLANDEDOFF")]
        [NullValue(false)]
        public bool BOOLLANDEDOFF
        {
            get { return (bool)GetField("BOOLLANDEDOFF"); }
            set { SetField("BOOLLANDEDOFF", value); }
        }

        /// <summary>
        /// Stored on its own; the NUMPINSTRUMENTAPPROACHES and NUMNPINSTRUMENTAPPROACHES counts
        /// further down are not added into it here.
        /// </summary>
        [MapTo("NUMINSTRUMENTAPPROACHES")]
        [NullValue(0)]
        public int NUMINSTRUMENTAPPROACHES
        {
            get { return (int)GetField("NUMINSTRUMENTAPPROACHES"); }
            set { SetField("NUMINSTRUMENTAPPROACHES", value); }
        }

        /// <summary>
        /// NIGHTTIME is a separate column from the N-prefixed durations above; the getter returns
        /// only what was stored, with no sum of those columns.
        /// </summary>
        [MapTo("NIGHTTIME")]
        [NullValue(0.0)]
        public double NIGHTTIME
        {
            get { return (double)GetField("NIGHTTIME"); }
            set { SetField("NIGHTTIME", value); }
        }

        [MapTo("ACTUALINSTRUMENT")]
        [NullValue(0.0)]
        public double ACTUALINSTRUMENT
        {
            get { return (double)GetField("ACTUALINSTRUMENT"); }
            set { SetField("ACTUALINSTRUMENT", value); }
        }

        [MapTo("SIMINSTRUMENT")]
        [NullValue(0.0)]
        public double SIMINSTRUMENT
        {
            get { return (double)GetField("SIMINSTRUMENT"); }
            set { SetField("SIMINSTRUMENT", value); }
        }

        [MapTo("DMEP2")]
        [NullValue(0.0)]
        public double DMEP2
        {
            get { return (double)GetField("DMEP2"); }
            set { SetField("DMEP2", value); }
        }

        [MapTo("NMEP2")]
        [NullValue(0.0)]
        public double NMEP2
        {
            get { return (double)GetField("NMEP2"); }
            set { SetField("NMEP2", value); }
        }

        [MapTo("CATCLASSPARADE")]
        [NullValue("")]
        public string CATCLASSPARADE
        {
            get { return (string)GetField("CATCLASSPARADE"); }
            set { SetField("CATCLASSPARADE", value); }
        }

        [MapTo("FLIGHTDISTANCE")]
        [NullValue(0.0)]
        public double FLIGHTDISTANCE
        {
            get { return (double)GetField("FLIGHTDISTANCE"); }
            set { SetField("FLIGHTDISTANCE", value); }
        }

        [MapTo("SORTBY")]
        [NullValue(0)]
        public int SORTBY
        {
            get { return (int)GetField("SORTBY"); }
            set { SetField("SORTBY", value); }
        }

        [MapTo("DUTYDURATION")]
        [NullValue(0.0)]
        public double DUTYDURATION
        {
            get { return (double)GetField("DUTYDURATION"); }
            set { SetField("DUTYDURATION", value); }
        }

        [MapTo("BLOCKDURATION")]
        [NullValue(0.0)]
        public double BLOCKDURATION
        {
            get { return (double)GetField("BLOCKDURATION"); }
            set { SetField("BLOCKDURATION", value); }
        }

        /// <summary>
        /// The FAATPF___, FAACAT___ and FAAMONEY___ columns are doubles, while the FAAGLI___
        /// columns further down are ints; when adding one of these, keep the property type, its
        /// cast and its NullValue literal in step.
        /// </summary>
        [MapTo("FAATPF___A")]
        [NullValue(0.0)]
        public double FAATPF___A
        {
            get { return (double)GetField("FAATPF___A"); }
            set { SetField("FAATPF___A", value); }
        }

        [MapTo("FAATPF___B")]
        [NullValue(0.0)]
        public double FAATPF___B
        {
            get { return (double)GetField("FAATPF___B"); }
            set { SetField("FAATPF___B", value); }
        }

        [MapTo("FAATPF___C")]
        [NullValue(0.0)]
        public double FAATPF___C
        {
            get { return (double)GetField("FAATPF___C"); }
            set { SetField("FAATPF___C", value); }
        }

        [MapTo("FAATPF___F")]
        [NullValue(0.0)]
        public double FAATPF___F
        {
            get { return (double)GetField("FAATPF___F"); }
            set { SetField("FAATPF___F", value); }
        }

        [MapTo("FAATPF___L")]
        [NullValue(0.0)]
        public double FAATPF___L
        {
            get { return (double)GetField("FAATPF___L"); }
            set { SetField("FAATPF___L", value); }
        }

        [MapTo("FAACAT___A")]
        [NullValue(0.0)]
        public double FAACAT___A
        {
            get { return (double)GetField("FAACAT___A"); }
            set { SetField("FAACAT___A", value); }
        }

        [MapTo("FAACAT___B")]
        [NullValue(0.0)]
        public double FAACAT___B
        {
            get { return (double)GetField("FAACAT___B"); }
            set { SetField("FAACAT___B", value); }
        }

        [MapTo("FAACAT___E")]
        [NullValue(0.0)]
        public double FAACAT___E
        {
            get { return (double)GetField("FAACAT___E"); }
            set { SetField("FAACAT___E", value); }
        }

        [MapTo("FAACAT___G")]
        [NullValue(0.0)]
        public double FAACAT___G
        {
            get { return (double)GetField("FAACAT___G"); }
            set { SetField("FAACAT___G", value); }
        }

        [MapTo("FAACAT___I")]
        [NullValue(0.0)]
        public double FAACAT___I
        {
            get { return (double)GetField("FAACAT___I"); }
            set { SetField("FAACAT___I", value); }
        }

        [MapTo("FAATPF___S")]
        [NullValue(0.0)]
        public double FAATPF___S
        {
            get { return (double)GetField("FAATPF___S"); }
            set { SetField("FAATPF___S", value); }
        }

        /// <summary>
        /// Int, like the other FAAGLI___ properties: the (int) cast and NullValue(0) must stay
        /// paired with the int type.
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
        /// Duty start and finish are text like DEPARTURETIME, while DUTYDURATION above is a double
        /// column; nothing here computes the duration from these two strings.
        /// </summary>
        [MapTo("DUTYTIMESTART")]
        [NullValue("")]
        public string DUTYTIMESTART
        {
            get { return (string)GetField("DUTYTIMESTART"); }
            set { SetField("DUTYTIMESTART", value); }
        }

        [MapTo("DUTYTIMEFINISH")]
        [NullValue("")]
        public string DUTYTIMEFINISH
        {
            get { return (string)GetField("DUTYTIMEFINISH"); }
            set { SetField("DUTYTIMEFINISH", value); }
        }

        [MapTo("FAATPF___9")]
        [NullValue(0.0)]
        public double FAATPF___9
        {
            get { return (double)GetField("FAATPF___9"); }
            set { SetField("FAATPF___9", value); }
        }

        [MapTo("FAACAT___N")]
        [NullValue(0.0)]
        public double FAACAT___N
        {
            get { return (double)GetField("FAACAT___N"); }
            set { SetField("FAACAT___N", value); }
        }

        [MapTo("FAACAT___V")]
        [NullValue(0.0)]
        public double FAACAT___V
        {
            get { return (double)GetField("FAACAT___V"); }
            set { SetField("FAACAT___V", value); }
        }

        [MapTo("FAATPF___D")]
        [NullValue(0.0)]
        public double FAATPF___D
        {
            get { return (double)GetField("FAATPF___D"); }
            set { SetField("FAATPF___D", value); }
        }

        [MapTo("FAATPF___M")]
        [NullValue(0.0)]
        public double FAATPF___M
        {
            get { return (double)GetField("FAATPF___M"); }
            set { SetField("FAATPF___M", value); }
        }

        [MapTo("NUMPINSTRUMENTAPPROACHES")]
        [NullValue(0)]
        public int NUMPINSTRUMENTAPPROACHES
        {
            get { return (int)GetField("NUMPINSTRUMENTAPPROACHES"); }
            set { SetField("NUMPINSTRUMENTAPPROACHES", value); }
        }

        [MapTo("NUMNPINSTRUMENTAPPROACHES")]
        [NullValue(0)]
        public int NUMNPINSTRUMENTAPPROACHES
        {
            get { return (int)GetField("NUMNPINSTRUMENTAPPROACHES"); }
            set { SetField("NUMNPINSTRUMENTAPPROACHES", value); }
        }

        /// <summary>
        /// Another Person link resolved by XID; FAACREW___A, ___B and ___G are declared out of
        /// letter order but are independent relations, each on its own LocalKey column.
        /// </summary>
        [ManyToOne(LocalKey = "FAACREW___B", ForeignKey = "XID")]
        public Person FAACREW___B
        {
            get { return (Person)GetField("FAACREW___B"); }
            set { SetField("FAACREW___B", value); }
        }

        [ManyToOne(LocalKey = "FAACREW___G", ForeignKey = "XID")]
        public Person FAACREW___G
        {
            get { return (Person)GetField("FAACREW___G"); }
            set { SetField("FAACREW___G", value); }
        }

        /// <summary>
        /// Despite the name, this is a TextLookup relation through TEXTLOOKUPID, not a number
        /// column; reading it gives a TextLookup object, or null if the cast receives null.
        /// </summary>
        [ManyToOne(LocalKey = "AIRLINEFLIGHTNUMBER", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup AIRLINEFLIGHTNUMBER
        {
            get { return (TextLookup)GetField("AIRLINEFLIGHTNUMBER"); }
            set { SetField("AIRLINEFLIGHTNUMBER", value); }
        }

        [ManyToOne(LocalKey = "FAACREW___A", ForeignKey = "XID")]
        public Person FAACREW___A
        {
            get { return (Person)GetField("FAACREW___A"); }
            set { SetField("FAACREW___A", value); }
        }

        [MapTo("FAATPF___E")]
        [NullValue(0.0)]
        public double FAATPF___E
        {
            get { return (double)GetField("FAATPF___E"); }
            set { SetField("FAATPF___E", value); }
        }

        [MapTo("FAATPF___G")]
        [NullValue(0.0)]
        public double FAATPF___G
        {
            get { return (double)GetField("FAATPF___G"); }
            set { SetField("FAATPF___G", value); }
        }

        /// <summary>
        /// An int count like the instrument approach counts, and like them it reads 0 for a NULL
        /// column.
        /// </summary>
        [MapTo("NUMVISUALAPPROACHES")]
        [NullValue(0)]
        public int NUMVISUALAPPROACHES
        {
            get { return (int)GetField("NUMVISUALAPPROACHES"); }
            set { SetField("NUMVISUALAPPROACHES", value); }
        }

        /// <summary>
        /// DUTYPERIODID is held as a plain int column, not a ManyToOne relation, so reading it
        /// yields only the id number, and 0 when the column is NULL.
        /// </summary>
        [MapTo("DUTYPERIODID")]
        [NullValue(0)]
        public int DUTYPERIODID
        {
            get { return (int)GetField("DUTYPERIODID"); }
            set { SetField("DUTYPERIODID", value); }
        }

        [MapTo("FAATPF___O")]
        [NullValue(0.0)]
        public double FAATPF___O
        {
            get { return (double)GetField("FAATPF___O"); }
            set { SetField("FAATPF___O", value); }
        }

        [MapTo("FAATPF___P")]
        [NullValue(0.0)]
        public double FAATPF___P
        {
            get { return (double)GetField("FAATPF___P"); }
            set { SetField("FAATPF___P", value); }
        }

        [MapTo("FAATPF___T")]
        [NullValue(0.0)]
        public double FAATPF___T
        {
            get { return (double)GetField("FAATPF___T"); }
            set { SetField("FAATPF___T", value); }
        }

        [MapTo("FAATPF___U")]
        [NullValue(0.0)]
        public double FAATPF___U
        {
            get { return (double)GetField("FAATPF___U"); }
            set { SetField("FAATPF___U", value); }
        }

        /// <summary>
        /// Every mapped column here follows one pattern: a new column needs its MapTo name, a
        /// NullValue of the property's own type where NULL must read as a value, and GetField and
        /// SetField keys equal to the property name.
        /// </summary>
        [MapTo("FAAMONEY___A")]
        [NullValue(0.0)]
        public double FAAMONEY___A
        {
            get { return (double)GetField("FAAMONEY___A"); }
            set { SetField("FAAMONEY___A", value); }
        }

    } // Flight

} // Dallatix.Core.DataModels
