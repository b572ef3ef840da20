using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterAircraftDatabase
{
    /// <summary>
    /// Represents a CoolStorage object: PUBLISHEDAIRCRAFTTYPE
    /// </summary>
	[MapTo("PUBLISHEDAIRCRAFTTYPES", "MASTER_AIRCRAFT")] 
    public class PublishedAircraftType : CSObject<PublishedAircraftType, int>
    {
		#region Constructor(s)
		
        /// <summary>
        /// Public no-arg constructor
        /// </summary>
		public PublishedAircraftType()
		{
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Sets or gets the value of 'ID'
		/// </summary>
		[MapTo("ID"), NullValue(0)] 
		public int ID
		{
			// The string key passed to GetField is the property name, not the column name. It must
			// match the property exactly, or the lookup no longer reaches the field declared by
			// the MapTo attribute above. The int cast can't see a null here because NullValue(0)
			// makes CoolStorage hand back 0 for a NULL column.
			get { return (int)GetField("ID"); }
			// ID is the int key of CSObject<PublishedAircraftType, int>. Because of NullValue(0),
			// assigning 0 is written as NULL, so 0 can't serve as a real key value for a row in
			// this table.
			set { SetField("ID", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'PublishedManufacturer'
		/// </summary>
		[ManyToOne(LocalKey = "PUBLISHEDMANUFACTURERID", ForeignKey = "ID")]
		public PublishedManufacturer PublishedManufacturer
		{
			// The relation is resolved through the PUBLISHEDMANUFACTURERID column against
			// PublishedManufacturer.ID. When that column is NULL or points to no row, expect null
			// here rather than an empty manufacturer, and guard before reading its members.
			get { return (PublishedManufacturer)GetField("PublishedManufacturer"); }
			// Assigning an object sets PUBLISHEDMANUFACTURERID from that object's ID when the
			// record is saved. Assigning null clears the link. The key string must stay equal to
			// the property name, as with the mapped columns.
			set { SetField("PublishedManufacturer",  value); }
		}

		/// <summary>
		/// Sets or gets the value of 'Model'
		/// </summary>
		[MapTo("MODEL"), NullValue("")] 
		public string Model
		{
			// NullValue("") means a NULL MODEL comes back as an empty string. Callers therefore
			// never need a null check, but they also can't tell a missing model from an empty one.
			// Writing "" stores NULL.
			get { return (string)GetField("Model"); }
			// Setting Model leaves MODEL_NORMALIZED unchanged. The two columns are stored
			// independently, so whoever changes one must set the other to keep lookups on the
			// normalized form consistent.
			set { SetField("Model", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'Abbreviation'
		/// </summary>
		[MapTo("ABBREVIATION"), NullValue("")] 
		public string Abbreviation
		{
			// As with Model, NULL and "" are the same value on both read and write.
			// ABBREVIATION_NORMALIZED is a separate column that is not recomputed from this one.
			get { return (string)GetField("Abbreviation"); }
			set { SetField("Abbreviation", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ICAO'
		/// </summary>
		[MapTo("ICAO"), NullValue("")] 
		public string ICAO
		{
			// An empty string here means the row has no ICAO code, since NULL is mapped to "".
			// ICAO_NORMALIZED is kept in its own column and is not derived when this value
			// changes.
			get { return (string)GetField("ICAO"); }
			set { SetField("ICAO", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'IATA'
		/// </summary>
		[MapTo("IATA"), NullValue("")] 
		public string IATA
		{
			// An empty string stands for NULL in the IATA column, in both directions.
			// IATA_NORMALIZED is a separate column that must be set alongside this one.
			get { return (string)GetField("IATA"); }
			set { SetField("IATA", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'FAA'
		/// </summary>
		[MapTo("FAA"), NullValue("")] 
		public string FAA
		{
			// An empty string stands for NULL in the FAA column, in both directions.
			// FAA_NORMALIZED is not updated by this setter.
			get { return (string)GetField("FAA"); }
			set { SetField("FAA", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAIRPLANE'
		/// </summary>
		[MapTo("ISAIRPLANE"), NullValue(false)] 
		public bool ISAIRPLANE
		{
			// Every IS* flag below follows one rule. NullValue(false) turns a NULL column into
			// false, so the bool cast never meets null. A stored NULL and a stored false therefore
			// read the same, and setting false writes NULL.
			get { return (bool)GetField("ISAIRPLANE"); }
			// The category flags (airplane, helicopter, gyroplane, glider, balloon and the rest)
			// are independent columns. Nothing in this class stops several of them being true
			// together, or all of them being false.
			set { SetField("ISAIRPLANE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISHELICOPTER'
		/// </summary>
		[MapTo("ISHELICOPTER"), NullValue(false)] 
		public bool ISHELICOPTER
		{
			// This flag is independent of ISAIRPLANE and the other category flags. Any rule that a
			// type belongs to exactly one category has to be enforced elsewhere.
			get { return (bool)GetField("ISHELICOPTER"); }
			set { SetField("ISHELICOPTER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISGYROPLANE'
		/// </summary>
		[MapTo("ISGYROPLANE"), NullValue(false)] 
		public bool ISGYROPLANE
		{
			get { return (bool)GetField("ISGYROPLANE"); }
			set { SetField("ISGYROPLANE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISGLIDER'
		/// </summary>
		[MapTo("ISGLIDER"), NullValue(false)] 
		public bool ISGLIDER
		{
			get { return (bool)GetField("ISGLIDER"); }
			set { SetField("ISGLIDER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISBALLOON'
		/// </summary>
		[MapTo("ISBALLOON"), NullValue(false)] 
		public bool ISBALLOON
		{
			// ISBALLOON is not computed from ISGAS_BALLOON, ISHOT_AIR_BALLOON or
			// ISTETHEREDBALLOON. Each is its own column and has to be set on its own.
			get { return (bool)GetField("ISBALLOON"); }
			set { SetField("ISBALLOON", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISGAS_BALLOON'
		/// </summary>
		[MapTo("ISGAS_BALLOON"), NullValue(false)] 
		public bool ISGAS_BALLOON
		{
			get { return (bool)GetField("ISGAS_BALLOON"); }
			set { SetField("ISGAS_BALLOON", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISHOT_AIR_BALLOON'
		/// </summary>
		[MapTo("ISHOT_AIR_BALLOON"), NullValue(false)] 
		public bool ISHOT_AIR_BALLOON
		{
			get { return (bool)GetField("ISHOT_AIR_BALLOON"); }
			set { SetField("ISHOT_AIR_BALLOON", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSINGLE_ENGINE'
		/// </summary>
		[MapTo("ISSINGLE_ENGINE"), NullValue(false)] 
		public bool ISSINGLE_ENGINE
		{
			// ISSINGLE_ENGINE and ISMULTI_ENGINE are stored, not derived from the engine-count
			// flags. A row with ISTWO_ENGINES true may still read false here unless the data sets
			// both.
			get { return (bool)GetField("ISSINGLE_ENGINE"); }
			set { SetField("ISSINGLE_ENGINE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISMULTI_ENGINE'
		/// </summary>
		[MapTo("ISMULTI_ENGINE"), NullValue(false)] 
		public bool ISMULTI_ENGINE
		{
			// ISMULTI_ENGINE is its own column. Setting ISTWO_ENGINES through ISTEN_ENGINES does
			// not set it, and setting it does not pick a count.
			get { return (bool)GetField("ISMULTI_ENGINE"); }
			set { SetField("ISMULTI_ENGINE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTWO_ENGINES'
		/// </summary>
		[MapTo("ISTWO_ENGINES"), NullValue(false)] 
		public bool ISTWO_ENGINES
		{
			// The engine-count flags (two to four here, five to ten further down) are separate
			// bools rather than one number. Nothing here keeps at most one of them true, so
			// counting engines means checking each flag.
			get { return (bool)GetField("ISTWO_ENGINES"); }
			set { SetField("ISTWO_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTHREE_ENGINES'
		/// </summary>
		[MapTo("ISTHREE_ENGINES"), NullValue(false)] 
		public bool ISTHREE_ENGINES
		{
			get { return (bool)GetField("ISTHREE_ENGINES"); }
			set { SetField("ISTHREE_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFOUR_ENGINES'
		/// </summary>
		[MapTo("ISFOUR_ENGINES"), NullValue(false)] 
		public bool ISFOUR_ENGINES
		{
			// ISFOUR_ENGINES is the last count flag in this run; ISFIVE_ENGINES to ISTEN_ENGINES
			// follow much later. Code that scans the counts must include both groups.
			get { return (bool)GetField("ISFOUR_ENGINES"); }
			set { SetField("ISFOUR_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTURBINE'
		/// </summary>
		[MapTo("ISTURBINE"), NullValue(false)] 
		public bool ISTURBINE
		{
			// The engine-kind flags (turbine, reciprocating, turboprop, turbojet, turbofan,
			// turboshaft and so on) are independent columns. ISTURBINE is not computed from the
			// specific turbine kinds.
			get { return (bool)GetField("ISTURBINE"); }
			set { SetField("ISTURBINE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISRECIPROCATING_ENGINE'
		/// </summary>
		[MapTo("ISRECIPROCATING_ENGINE"), NullValue(false)] 
		public bool ISRECIPROCATING_ENGINE
		{
			get { return (bool)GetField("ISRECIPROCATING_ENGINE"); }
			set { SetField("ISRECIPROCATING_ENGINE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISRETRACTABLE'
		/// </summary>
		[MapTo("ISRETRACTABLE"), NullValue(false)] 
		public bool ISRETRACTABLE
		{
			// ISRETRACTABLE and ISCOMPLEX are stored separately. Neither is derived from the other
			// or from the propeller and flap flags.
			get { return (bool)GetField("ISRETRACTABLE"); }
			set { SetField("ISRETRACTABLE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISCOMPLEX'
		/// </summary>
		[MapTo("ISCOMPLEX"), NullValue(false)] 
		public bool ISCOMPLEX
		{
			get { return (bool)GetField("ISCOMPLEX"); }
			set { SetField("ISCOMPLEX", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISMICROLIGHT'
		/// </summary>
		[MapTo("ISMICROLIGHT"), NullValue(false)] 
		public bool ISMICROLIGHT
		{
			get { return (bool)GetField("ISMICROLIGHT"); }
			set { SetField("ISMICROLIGHT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISULTRALIGHT'
		/// </summary>
		[MapTo("ISULTRALIGHT"), NullValue(false)] 
		public bool ISULTRALIGHT
		{
			get { return (bool)GetField("ISULTRALIGHT"); }
			set { SetField("ISULTRALIGHT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTRICYCLE_GEAR'
		/// </summary>
		[MapTo("ISTRICYCLE_GEAR"), NullValue(false)] 
		public bool ISTRICYCLE_GEAR
		{
			get { return (bool)GetField("ISTRICYCLE_GEAR"); }
			set { SetField("ISTRICYCLE_GEAR", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISON_SKIS'
		/// </summary>
		[MapTo("ISON_SKIS"), NullValue(false)] 
		public bool ISON_SKIS
		{
			get { return (bool)GetField("ISON_SKIS"); }
			set { SetField("ISON_SKIS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTAILWHEEL'
		/// </summary>
		[MapTo("ISTAILWHEEL"), NullValue(false)] 
		public bool ISTAILWHEEL
		{
			get { return (bool)GetField("ISTAILWHEEL"); }
			set { SetField("ISTAILWHEEL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISBIPLANE'
		/// </summary>
		[MapTo("ISBIPLANE"), NullValue(false)] 
		public bool ISBIPLANE
		{
			get { return (bool)GetField("ISBIPLANE"); }
			set { SetField("ISBIPLANE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISBLIMP'
		/// </summary>
		[MapTo("ISBLIMP"), NullValue(false)] 
		public bool ISBLIMP
		{
			get { return (bool)GetField("ISBLIMP"); }
			set { SetField("ISBLIMP", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAIRSHIP'
		/// </summary>
		[MapTo("ISAIRSHIP"), NullValue(false)] 
		public bool ISAIRSHIP
		{
			get { return (bool)GetField("ISAIRSHIP"); }
			set { SetField("ISAIRSHIP", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSEA'
		/// </summary>
		[MapTo("ISSEA"), NullValue(false)] 
		public bool ISSEA
		{
			// ISSEA and ISLAND are separate columns, so a row can have both, or neither, true.
			// ISAMPHIBIAN, ISON_FLOATS and ISFLYING_BOAT are likewise not derived from them.
			get { return (bool)GetField("ISSEA"); }
			set { SetField("ISSEA", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISLAND'
		/// </summary>
		[MapTo("ISLAND"), NullValue(false)] 
		public bool ISLAND
		{
			// A false here may mean a stored false or a NULL column; the two can't be told apart
			// after reading.
			get { return (bool)GetField("ISLAND"); }
			set { SetField("ISLAND", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISON_FLOATS'
		/// </summary>
		[MapTo("ISON_FLOATS"), NullValue(false)] 
		public bool ISON_FLOATS
		{
			get { return (bool)GetField("ISON_FLOATS"); }
			set { SetField("ISON_FLOATS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISREQUIRES_TYPE_RATING'
		/// </summary>
		[MapTo("ISREQUIRES_TYPE_RATING"), NullValue(false)] 
		public bool ISREQUIRES_TYPE_RATING
		{
			// Like every flag in this class, this one reads false for NULL, so an unset row looks
			// the same as one that does not require the rating.
			get { return (bool)GetField("ISREQUIRES_TYPE_RATING"); }
			set { SetField("ISREQUIRES_TYPE_RATING", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISRADIAL_ENGINE'
		/// </summary>
		[MapTo("ISRADIAL_ENGINE"), NullValue(false)] 
		public bool ISRADIAL_ENGINE
		{
			get { return (bool)GetField("ISRADIAL_ENGINE"); }
			set { SetField("ISRADIAL_ENGINE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFUEL_INJECTED'
		/// </summary>
		[MapTo("ISFUEL_INJECTED"), NullValue(false)] 
		public bool ISFUEL_INJECTED
		{
			get { return (bool)GetField("ISFUEL_INJECTED"); }
			set { SetField("ISFUEL_INJECTED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISCONSTANT_SPEED_PROPELLER'
		/// </summary>
		[MapTo("ISCONSTANT_SPEED_PROPELLER"), NullValue(false)] 
		public bool ISCONSTANT_SPEED_PROPELLER
		{
			get { return (bool)GetField("ISCONSTANT_SPEED_PROPELLER"); }
			set { SetField("ISCONSTANT_SPEED_PROPELLER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTURBOCHARGED'
		/// </summary>
		[MapTo("ISTURBOCHARGED"), NullValue(false)] 
		public bool ISTURBOCHARGED
		{
			get { return (bool)GetField("ISTURBOCHARGED"); }
			set { SetField("ISTURBOCHARGED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTURBOPROP'
		/// </summary>
		[MapTo("ISTURBOPROP"), NullValue(false)] 
		public bool ISTURBOPROP
		{
			get { return (bool)GetField("ISTURBOPROP"); }
			set { SetField("ISTURBOPROP", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTURBOJET'
		/// </summary>
		[MapTo("ISTURBOJET"), NullValue(false)] 
		public bool ISTURBOJET
		{
			get { return (bool)GetField("ISTURBOJET"); }
			set { SetField("ISTURBOJET", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAIRLINER'
		/// </summary>
		[MapTo("ISAIRLINER"), NullValue(false)] 
		public bool ISAIRLINER
		{
			get { return (bool)GetField("ISAIRLINER"); }
			set { SetField("ISAIRLINER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISPRESSURIZED'
		/// </summary>
		[MapTo("ISPRESSURIZED"), NullValue(false)] 
		public bool ISPRESSURIZED
		{
			get { return (bool)GetField("ISPRESSURIZED"); }
			set { SetField("ISPRESSURIZED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISEXPERIMENTAL'
		/// </summary>
		[MapTo("ISEXPERIMENTAL"), NullValue(false)] 
		public bool ISEXPERIMENTAL
		{
			get { return (bool)GetField("ISEXPERIMENTAL"); }
			set { SetField("ISEXPERIMENTAL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAEROBATIC'
		/// </summary>
		[MapTo("ISAEROBATIC"), NullValue(false)] 
		public bool ISAEROBATIC
		{
			get { return (bool)GetField("ISAEROBATIC"); }
			set { SetField("ISAEROBATIC", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAGRICULTURAL'
		/// </summary>
		[MapTo("ISAGRICULTURAL"), NullValue(false)] 
		public bool ISAGRICULTURAL
		{
			get { return (bool)GetField("ISAGRICULTURAL"); }
			set { SetField("ISAGRICULTURAL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFIRE_FIGHTER'
		/// </summary>
		[MapTo("ISFIRE_FIGHTER"), NullValue(false)] 
		public bool ISFIRE_FIGHTER
		{
			get { return (bool)GetField("ISFIRE_FIGHTER"); }
			set { SetField("ISFIRE_FIGHTER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISWARBIRD'
		/// </summary>
		[MapTo("ISWARBIRD"), NullValue(false)] 
		public bool ISWARBIRD
		{
			get { return (bool)GetField("ISWARBIRD"); }
			set { SetField("ISWARBIRD", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISHISTORICAL_AIRCRAFT'
		/// </summary>
		[MapTo("ISHISTORICAL_AIRCRAFT"), NullValue(false)] 
		public bool ISHISTORICAL_AIRCRAFT
		{
			get { return (bool)GetField("ISHISTORICAL_AIRCRAFT"); }
			set { SetField("ISHISTORICAL_AIRCRAFT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISMILITARY'
		/// </summary>
		[MapTo("ISMILITARY"), NullValue(false)] 
		public bool ISMILITARY
		{
			get { return (bool)GetField("ISMILITARY"); }
			set { SetField("ISMILITARY", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFIGHTER'
		/// </summary>
		[MapTo("ISFIGHTER"), NullValue(false)] 
		public bool ISFIGHTER
		{
			get { return (bool)GetField("ISFIGHTER"); }
			set { SetField("ISFIGHTER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTUBE_AND_FABRIC'
		/// </summary>
		[MapTo("ISTUBE_AND_FABRIC"), NullValue(false)] 
		public bool ISTUBE_AND_FABRIC
		{
			get { return (bool)GetField("ISTUBE_AND_FABRIC"); }
			set { SetField("ISTUBE_AND_FABRIC", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISHIGH_WING'
		/// </summary>
		[MapTo("ISHIGH_WING"), NullValue(false)] 
		public bool ISHIGH_WING
		{
			get { return (bool)GetField("ISHIGH_WING"); }
			set { SetField("ISHIGH_WING", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISLOW_WING'
		/// </summary>
		[MapTo("ISLOW_WING"), NullValue(false)] 
		public bool ISLOW_WING
		{
			get { return (bool)GetField("ISLOW_WING"); }
			set { SetField("ISLOW_WING", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFMS'
		/// </summary>
		[MapTo("ISFMS"), NullValue(false)] 
		public bool ISFMS
		{
			get { return (bool)GetField("ISFMS"); }
			set { SetField("ISFMS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISEFIS'
		/// </summary>
		[MapTo("ISEFIS"), NullValue(false)] 
		public bool ISEFIS
		{
			get { return (bool)GetField("ISEFIS"); }
			set { SetField("ISEFIS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISWEIGHS_UNDER_12500'
		/// </summary>
		[MapTo("ISWEIGHS_UNDER_12500"), NullValue(false)] 
		public bool ISWEIGHS_UNDER_12500
		{
			// The four weight-band flags are separate bools. Nothing here makes them mutually
			// exclusive or requires one of them to be set, so a type may show no band or several.
			get { return (bool)GetField("ISWEIGHS_UNDER_12500"); }
			set { SetField("ISWEIGHS_UNDER_12500", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISWEIGHS_12500_TO_41000'
		/// </summary>
		[MapTo("ISWEIGHS_12500_TO_41000"), NullValue(false)] 
		public bool ISWEIGHS_12500_TO_41000
		{
			// This band and its neighbours are independent columns, not ranges computed from a
			// stored weight. The class holds no weight value to check them against.
			get { return (bool)GetField("ISWEIGHS_12500_TO_41000"); }
			set { SetField("ISWEIGHS_12500_TO_41000", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISWEIGHS_41000_TO_255000'
		/// </summary>
		[MapTo("ISWEIGHS_41000_TO_255000"), NullValue(false)] 
		public bool ISWEIGHS_41000_TO_255000
		{
			// As with the other bands, setting this flag clears none of the others; callers who
			// want one band must clear the rest themselves.
			get { return (bool)GetField("ISWEIGHS_41000_TO_255000"); }
			set { SetField("ISWEIGHS_41000_TO_255000", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISWEIGHS_OVER_255000'
		/// </summary>
		[MapTo("ISWEIGHS_OVER_255000"), NullValue(false)] 
		public bool ISWEIGHS_OVER_255000
		{
			// This is the highest band. A row with every band false reads the same as one whose
			// bands were never filled in.
			get { return (bool)GetField("ISWEIGHS_OVER_255000"); }
			set { SetField("ISWEIGHS_OVER_255000", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISPOWERED_LIFT'
		/// </summary>
		[MapTo("ISPOWERED_LIFT"), NullValue(false)] 
		public bool ISPOWERED_LIFT
		{
			get { return (bool)GetField("ISPOWERED_LIFT"); }
			set { SetField("ISPOWERED_LIFT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISMOTOR_GLIDER'
		/// </summary>
		[MapTo("ISMOTOR_GLIDER"), NullValue(false)] 
		public bool ISMOTOR_GLIDER
		{
			get { return (bool)GetField("ISMOTOR_GLIDER"); }
			set { SetField("ISMOTOR_GLIDER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSIMULATOR'
		/// </summary>
		[MapTo("ISSIMULATOR"), NullValue(false)] 
		public bool ISSIMULATOR
		{
			// ISSIMULATOR is independent of ISSIMULATORLEVELA to ISSIMULATORLEVELD and of ISPCATD,
			// ISAATD, ISBATD and ISFTD. Setting a level does not set this flag.
			get { return (bool)GetField("ISSIMULATOR"); }
			set { SetField("ISSIMULATOR", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISHIGH_PERFORMANCE'
		/// </summary>
		[MapTo("ISHIGH_PERFORMANCE"), NullValue(false)] 
		public bool ISHIGH_PERFORMANCE
		{
			get { return (bool)GetField("ISHIGH_PERFORMANCE"); }
			set { SetField("ISHIGH_PERFORMANCE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISMULTICREW'
		/// </summary>
		[MapTo("ISMULTICREW"), NullValue(false)] 
		public bool ISMULTICREW
		{
			get { return (bool)GetField("ISMULTICREW"); }
			set { SetField("ISMULTICREW", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTETHEREDBALLOON'
		/// </summary>
		[MapTo("ISTETHEREDBALLOON"), NullValue(false)] 
		public bool ISTETHEREDBALLOON
		{
			get { return (bool)GetField("ISTETHEREDBALLOON"); }
			set { SetField("ISTETHEREDBALLOON", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISRIGID_AIRSHIP'
		/// </summary>
		[MapTo("ISRIGID_AIRSHIP"), NullValue(false)] 
		public bool ISRIGID_AIRSHIP
		{
			get { return (bool)GetField("ISRIGID_AIRSHIP"); }
			set { SetField("ISRIGID_AIRSHIP", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSEMI_RIGID_AIRSHIP'
		/// </summary>
		[MapTo("ISSEMI_RIGID_AIRSHIP"), NullValue(false)] 
		public bool ISSEMI_RIGID_AIRSHIP
		{
			get { return (bool)GetField("ISSEMI_RIGID_AIRSHIP"); }
			set { SetField("ISSEMI_RIGID_AIRSHIP", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSIMULATORLEVELA'
		/// </summary>
		[MapTo("ISSIMULATORLEVELA"), NullValue(false)] 
		public bool ISSIMULATORLEVELA
		{
			// The four simulator-level flags are separate columns. Nothing here limits a row to a
			// single level.
			get { return (bool)GetField("ISSIMULATORLEVELA"); }
			set { SetField("ISSIMULATORLEVELA", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSIMULATORLEVELB'
		/// </summary>
		[MapTo("ISSIMULATORLEVELB"), NullValue(false)] 
		public bool ISSIMULATORLEVELB
		{
			get { return (bool)GetField("ISSIMULATORLEVELB"); }
			set { SetField("ISSIMULATORLEVELB", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSIMULATORLEVELC'
		/// </summary>
		[MapTo("ISSIMULATORLEVELC"), NullValue(false)] 
		public bool ISSIMULATORLEVELC
		{
			get { return (bool)GetField("ISSIMULATORLEVELC"); }
			set { SetField("ISSIMULATORLEVELC", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSIMULATORLEVELD'
		/// </summary>
		[MapTo("ISSIMULATORLEVELD"), NullValue(false)] 
		public bool ISSIMULATORLEVELD
		{
			get { return (bool)GetField("ISSIMULATORLEVELD"); }
			set { SetField("ISSIMULATORLEVELD", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISPOWEREDPARACHUTE'
		/// </summary>
		[MapTo("ISPOWEREDPARACHUTE"), NullValue(false)] 
		public bool ISPOWEREDPARACHUTE
		{
			get { return (bool)GetField("ISPOWEREDPARACHUTE"); }
			set { SetField("ISPOWEREDPARACHUTE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISWEIGHT_SHIFT_CONTROL'
		/// </summary>
		[MapTo("ISWEIGHT_SHIFT_CONTROL"), NullValue(false)] 
		public bool ISWEIGHT_SHIFT_CONTROL
		{
			get { return (bool)GetField("ISWEIGHT_SHIFT_CONTROL"); }
			set { SetField("ISWEIGHT_SHIFT_CONTROL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISPCATD'
		/// </summary>
		[MapTo("ISPCATD"), NullValue(false)] 
		public bool ISPCATD
		{
			get { return (bool)GetField("ISPCATD"); }
			set { SetField("ISPCATD", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISUAV'
		/// </summary>
		[MapTo("ISUAV"), NullValue(false)] 
		public bool ISUAV
		{
			get { return (bool)GetField("ISUAV"); }
			set { SetField("ISUAV", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISVTOL'
		/// </summary>
		[MapTo("ISVTOL"), NullValue(false)] 
		public bool ISVTOL
		{
			get { return (bool)GetField("ISVTOL"); }
			set { SetField("ISVTOL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSTOL'
		/// </summary>
		[MapTo("ISSTOL"), NullValue(false)] 
		public bool ISSTOL
		{
			get { return (bool)GetField("ISSTOL"); }
			set { SetField("ISSTOL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISCARBURATOR'
		/// </summary>
		[MapTo("ISCARBURATOR"), NullValue(false)] 
		public bool ISCARBURATOR
		{
			get { return (bool)GetField("ISCARBURATOR"); }
			set { SetField("ISCARBURATOR", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTURBONORMALIZED'
		/// </summary>
		[MapTo("ISTURBONORMALIZED"), NullValue(false)] 
		public bool ISTURBONORMALIZED
		{
			get { return (bool)GetField("ISTURBONORMALIZED"); }
			set { SetField("ISTURBONORMALIZED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTURBOFAN'
		/// </summary>
		[MapTo("ISTURBOFAN"), NullValue(false)] 
		public bool ISTURBOFAN
		{
			get { return (bool)GetField("ISTURBOFAN"); }
			set { SetField("ISTURBOFAN", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTURBOSHAFT'
		/// </summary>
		[MapTo("ISTURBOSHAFT"), NullValue(false)] 
		public bool ISTURBOSHAFT
		{
			get { return (bool)GetField("ISTURBOSHAFT"); }
			set { SetField("ISTURBOSHAFT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISROCKET'
		/// </summary>
		[MapTo("ISROCKET"), NullValue(false)] 
		public bool ISROCKET
		{
			get { return (bool)GetField("ISROCKET"); }
			set { SetField("ISROCKET", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISRAMJET'
		/// </summary>
		[MapTo("ISRAMJET"), NullValue(false)] 
		public bool ISRAMJET
		{
			get { return (bool)GetField("ISRAMJET"); }
			set { SetField("ISRAMJET", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISDIESEL'
		/// </summary>
		[MapTo("ISDIESEL"), NullValue(false)] 
		public bool ISDIESEL
		{
			get { return (bool)GetField("ISDIESEL"); }
			set { SetField("ISDIESEL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISELECTRIC'
		/// </summary>
		[MapTo("ISELECTRIC"), NullValue(false)] 
		public bool ISELECTRIC
		{
			get { return (bool)GetField("ISELECTRIC"); }
			set { SetField("ISELECTRIC", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSOLAR'
		/// </summary>
		[MapTo("ISSOLAR"), NullValue(false)] 
		public bool ISSOLAR
		{
			get { return (bool)GetField("ISSOLAR"); }
			set { SetField("ISSOLAR", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFADEC'
		/// </summary>
		[MapTo("ISFADEC"), NullValue(false)] 
		public bool ISFADEC
		{
			get { return (bool)GetField("ISFADEC"); }
			set { SetField("ISFADEC", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAPU'
		/// </summary>
		[MapTo("ISAPU"), NullValue(false)] 
		public bool ISAPU
		{
			get { return (bool)GetField("ISAPU"); }
			set { SetField("ISAPU", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAUTOPILOT'
		/// </summary>
		[MapTo("ISAUTOPILOT"), NullValue(false)] 
		public bool ISAUTOPILOT
		{
			get { return (bool)GetField("ISAUTOPILOT"); }
			set { SetField("ISAUTOPILOT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISCDU'
		/// </summary>
		[MapTo("ISCDU"), NullValue(false)] 
		public bool ISCDU
		{
			get { return (bool)GetField("ISCDU"); }
			set { SetField("ISCDU", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFLIGHT_DIRECTOR'
		/// </summary>
		[MapTo("ISFLIGHT_DIRECTOR"), NullValue(false)] 
		public bool ISFLIGHT_DIRECTOR
		{
			get { return (bool)GetField("ISFLIGHT_DIRECTOR"); }
			set { SetField("ISFLIGHT_DIRECTOR", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISGLASS_COCKPIT'
		/// </summary>
		[MapTo("ISGLASS_COCKPIT"), NullValue(false)] 
		public bool ISGLASS_COCKPIT
		{
			get { return (bool)GetField("ISGLASS_COCKPIT"); }
			set { SetField("ISGLASS_COCKPIT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTAA'
		/// </summary>
		[MapTo("ISTAA"), NullValue(false)] 
		public bool ISTAA
		{
			get { return (bool)GetField("ISTAA"); }
			set { SetField("ISTAA", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISVFR_GPS'
		/// </summary>
		[MapTo("ISVFR_GPS"), NullValue(false)] 
		public bool ISVFR_GPS
		{
			get { return (bool)GetField("ISVFR_GPS"); }
			set { SetField("ISVFR_GPS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISIFR_GPS'
		/// </summary>
		[MapTo("ISIFR_GPS"), NullValue(false)] 
		public bool ISIFR_GPS
		{
			get { return (bool)GetField("ISIFR_GPS"); }
			set { SetField("ISIFR_GPS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISWAAS'
		/// </summary>
		[MapTo("ISWAAS"), NullValue(false)] 
		public bool ISWAAS
		{
			get { return (bool)GetField("ISWAAS"); }
			set { SetField("ISWAAS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFLIR'
		/// </summary>
		[MapTo("ISFLIR"), NullValue(false)] 
		public bool ISFLIR
		{
			get { return (bool)GetField("ISFLIR"); }
			set { SetField("ISFLIR", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISRADAR_ALIMETER'
		/// </summary>
		[MapTo("ISRADAR_ALIMETER"), NullValue(false)] 
		public bool ISRADAR_ALIMETER
		{
			// The key string and the MapTo column are both spelled ISRADAR_ALIMETER. Renaming the
			// property requires changing the GetField/SetField key to match, and the column name
			// must stay what the table uses.
			get { return (bool)GetField("ISRADAR_ALIMETER"); }
			set { SetField("ISRADAR_ALIMETER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISGNSS'
		/// </summary>
		[MapTo("ISGNSS"), NullValue(false)] 
		public bool ISGNSS
		{
			get { return (bool)GetField("ISGNSS"); }
			set { SetField("ISGNSS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISHUD'
		/// </summary>
		[MapTo("ISHUD"), NullValue(false)] 
		public bool ISHUD
		{
			get { return (bool)GetField("ISHUD"); }
			set { SetField("ISHUD", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISILS_CAT_II'
		/// </summary>
		[MapTo("ISILS_CAT_II"), NullValue(false)] 
		public bool ISILS_CAT_II
		{
			// The ILS category flags are independent. ISILS_CAT_III is not derived from the IIIA,
			// IIIB or IIIC flags, nor do they imply it.
			get { return (bool)GetField("ISILS_CAT_II"); }
			set { SetField("ISILS_CAT_II", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISILS_CAT_III'
		/// </summary>
		[MapTo("ISILS_CAT_III"), NullValue(false)] 
		public bool ISILS_CAT_III
		{
			get { return (bool)GetField("ISILS_CAT_III"); }
			set { SetField("ISILS_CAT_III", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISILS_CAT_IIIA'
		/// </summary>
		[MapTo("ISILS_CAT_IIIA"), NullValue(false)] 
		public bool ISILS_CAT_IIIA
		{
			get { return (bool)GetField("ISILS_CAT_IIIA"); }
			set { SetField("ISILS_CAT_IIIA", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISILS_CAT_IIIB'
		/// </summary>
		[MapTo("ISILS_CAT_IIIB"), NullValue(false)] 
		public bool ISILS_CAT_IIIB
		{
			get { return (bool)GetField("ISILS_CAT_IIIB"); }
			set { SetField("ISILS_CAT_IIIB", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISILS_CAT_IIIC'
		/// </summary>
		[MapTo("ISILS_CAT_IIIC"), NullValue(false)] 
		public bool ISILS_CAT_IIIC
		{
			get { return (bool)GetField("ISILS_CAT_IIIC"); }
			set { SetField("ISILS_CAT_IIIC", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSIDESTICK'
		/// </summary>
		[MapTo("ISSIDESTICK"), NullValue(false)] 
		public bool ISSIDESTICK
		{
			get { return (bool)GetField("ISSIDESTICK"); }
			set { SetField("ISSIDESTICK", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISMEL'
		/// </summary>
		[MapTo("ISMEL"), NullValue(false)] 
		public bool ISMEL
		{
			get { return (bool)GetField("ISMEL"); }
			set { SetField("ISMEL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFIVE_ENGINES'
		/// </summary>
		[MapTo("ISFIVE_ENGINES"), NullValue(false)] 
		public bool ISFIVE_ENGINES
		{
			// This group continues the engine-count flags from ISTWO_ENGINES to ISFOUR_ENGINES
			// above, and follows the same rules. Each is a separate bool, and none of them sets
			// ISMULTI_ENGINE.
			get { return (bool)GetField("ISFIVE_ENGINES"); }
			set { SetField("ISFIVE_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSIX_ENGINES'
		/// </summary>
		[MapTo("ISSIX_ENGINES"), NullValue(false)] 
		public bool ISSIX_ENGINES
		{
			get { return (bool)GetField("ISSIX_ENGINES"); }
			set { SetField("ISSIX_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSEVEN_ENGINES'
		/// </summary>
		[MapTo("ISSEVEN_ENGINES"), NullValue(false)] 
		public bool ISSEVEN_ENGINES
		{
			get { return (bool)GetField("ISSEVEN_ENGINES"); }
			set { SetField("ISSEVEN_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISEIGHT_ENGINES'
		/// </summary>
		[MapTo("ISEIGHT_ENGINES"), NullValue(false)] 
		public bool ISEIGHT_ENGINES
		{
			get { return (bool)GetField("ISEIGHT_ENGINES"); }
			set { SetField("ISEIGHT_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISNINE_ENGINES'
		/// </summary>
		[MapTo("ISNINE_ENGINES"), NullValue(false)] 
		public bool ISNINE_ENGINES
		{
			get { return (bool)GetField("ISNINE_ENGINES"); }
			set { SetField("ISNINE_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTEN_ENGINES'
		/// </summary>
		[MapTo("ISTEN_ENGINES"), NullValue(false)] 
		public bool ISTEN_ENGINES
		{
			get { return (bool)GetField("ISTEN_ENGINES"); }
			set { SetField("ISTEN_ENGINES", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAMPHIBIAN'
		/// </summary>
		[MapTo("ISAMPHIBIAN"), NullValue(false)] 
		public bool ISAMPHIBIAN
		{
			get { return (bool)GetField("ISAMPHIBIAN"); }
			set { SetField("ISAMPHIBIAN", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISON_SKIDS'
		/// </summary>
		[MapTo("ISON_SKIDS"), NullValue(false)] 
		public bool ISON_SKIDS
		{
			get { return (bool)GetField("ISON_SKIDS"); }
			set { SetField("ISON_SKIDS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFLYING_BOAT'
		/// </summary>
		[MapTo("ISFLYING_BOAT"), NullValue(false)] 
		public bool ISFLYING_BOAT
		{
			get { return (bool)GetField("ISFLYING_BOAT"); }
			set { SetField("ISFLYING_BOAT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISWIDEBODY'
		/// </summary>
		[MapTo("ISWIDEBODY"), NullValue(false)] 
		public bool ISWIDEBODY
		{
			get { return (bool)GetField("ISWIDEBODY"); }
			set { SetField("ISWIDEBODY", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISCOMPOSITE_FUSELAGE'
		/// </summary>
		[MapTo("ISCOMPOSITE_FUSELAGE"), NullValue(false)] 
		public bool ISCOMPOSITE_FUSELAGE
		{
			get { return (bool)GetField("ISCOMPOSITE_FUSELAGE"); }
			set { SetField("ISCOMPOSITE_FUSELAGE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISHIGH_COCKPIT'
		/// </summary>
		[MapTo("ISHIGH_COCKPIT"), NullValue(false)] 
		public bool ISHIGH_COCKPIT
		{
			get { return (bool)GetField("ISHIGH_COCKPIT"); }
			set { SetField("ISHIGH_COCKPIT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISBALLISTIC_PARACHUTE'
		/// </summary>
		[MapTo("ISBALLISTIC_PARACHUTE"), NullValue(false)] 
		public bool ISBALLISTIC_PARACHUTE
		{
			get { return (bool)GetField("ISBALLISTIC_PARACHUTE"); }
			set { SetField("ISBALLISTIC_PARACHUTE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSWING_WING'
		/// </summary>
		[MapTo("ISSWING_WING"), NullValue(false)] 
		public bool ISSWING_WING
		{
			get { return (bool)GetField("ISSWING_WING"); }
			set { SetField("ISSWING_WING", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISORNITHOPTER'
		/// </summary>
		[MapTo("ISORNITHOPTER"), NullValue(false)] 
		public bool ISORNITHOPTER
		{
			get { return (bool)GetField("ISORNITHOPTER"); }
			set { SetField("ISORNITHOPTER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFLAPS'
		/// </summary>
		[MapTo("ISFLAPS"), NullValue(false)] 
		public bool ISFLAPS
		{
			get { return (bool)GetField("ISFLAPS"); }
			set { SetField("ISFLAPS", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISLSA'
		/// </summary>
		[MapTo("ISLSA"), NullValue(false)] 
		public bool ISLSA
		{
			get { return (bool)GetField("ISLSA"); }
			set { SetField("ISLSA", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISHEAVY'
		/// </summary>
		[MapTo("ISHEAVY"), NullValue(false)] 
		public bool ISHEAVY
		{
			get { return (bool)GetField("ISHEAVY"); }
			set { SetField("ISHEAVY", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISCARGO'
		/// </summary>
		[MapTo("ISCARGO"), NullValue(false)] 
		public bool ISCARGO
		{
			get { return (bool)GetField("ISCARGO"); }
			set { SetField("ISCARGO", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISCORPORATE'
		/// </summary>
		[MapTo("ISCORPORATE"), NullValue(false)] 
		public bool ISCORPORATE
		{
			get { return (bool)GetField("ISCORPORATE"); }
			set { SetField("ISCORPORATE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAMBULANCE'
		/// </summary>
		[MapTo("ISAMBULANCE"), NullValue(false)] 
		public bool ISAMBULANCE
		{
			get { return (bool)GetField("ISAMBULANCE"); }
			set { SetField("ISAMBULANCE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISNATIONAL_SECURITY'
		/// </summary>
		[MapTo("ISNATIONAL_SECURITY"), NullValue(false)] 
		public bool ISNATIONAL_SECURITY
		{
			get { return (bool)GetField("ISNATIONAL_SECURITY"); }
			set { SetField("ISNATIONAL_SECURITY", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISLAW_ENFORCEMENT'
		/// </summary>
		[MapTo("ISLAW_ENFORCEMENT"), NullValue(false)] 
		public bool ISLAW_ENFORCEMENT
		{
			get { return (bool)GetField("ISLAW_ENFORCEMENT"); }
			set { SetField("ISLAW_ENFORCEMENT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISBORDER_PATROL'
		/// </summary>
		[MapTo("ISBORDER_PATROL"), NullValue(false)] 
		public bool ISBORDER_PATROL
		{
			get { return (bool)GetField("ISBORDER_PATROL"); }
			set { SetField("ISBORDER_PATROL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSEARCH_AND_RESCUE'
		/// </summary>
		[MapTo("ISSEARCH_AND_RESCUE"), NullValue(false)] 
		public bool ISSEARCH_AND_RESCUE
		{
			get { return (bool)GetField("ISSEARCH_AND_RESCUE"); }
			set { SetField("ISSEARCH_AND_RESCUE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSIGINT'
		/// </summary>
		[MapTo("ISSIGINT"), NullValue(false)] 
		public bool ISSIGINT
		{
			get { return (bool)GetField("ISSIGINT"); }
			set { SetField("ISSIGINT", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISASW'
		/// </summary>
		[MapTo("ISASW"), NullValue(false)] 
		public bool ISASW
		{
			get { return (bool)GetField("ISASW"); }
			set { SetField("ISASW", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAEW'
		/// </summary>
		[MapTo("ISAEW"), NullValue(false)] 
		public bool ISAEW
		{
			get { return (bool)GetField("ISAEW"); }
			set { SetField("ISAEW", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISCAP'
		/// </summary>
		[MapTo("ISCAP"), NullValue(false)] 
		public bool ISCAP
		{
			get { return (bool)GetField("ISCAP"); }
			set { SetField("ISCAP", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTANKER'
		/// </summary>
		[MapTo("ISTANKER"), NullValue(false)] 
		public bool ISTANKER
		{
			get { return (bool)GetField("ISTANKER"); }
			set { SetField("ISTANKER", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISUTILITY'
		/// </summary>
		[MapTo("ISUTILITY"), NullValue(false)] 
		public bool ISUTILITY
		{
			get { return (bool)GetField("ISUTILITY"); }
			set { SetField("ISUTILITY", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISRESTRICTED'
		/// </summary>
		[MapTo("ISRESTRICTED"), NullValue(false)] 
		public bool ISRESTRICTED
		{
			get { return (bool)GetField("ISRESTRICTED"); }
			set { SetField("ISRESTRICTED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISBANNER_TOW'
		/// </summary>
		[MapTo("ISBANNER_TOW"), NullValue(false)] 
		public bool ISBANNER_TOW
		{
			get { return (bool)GetField("ISBANNER_TOW"); }
			set { SetField("ISBANNER_TOW", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISTOWPLANE'
		/// </summary>
		[MapTo("ISTOWPLANE"), NullValue(false)] 
		public bool ISTOWPLANE
		{
			get { return (bool)GetField("ISTOWPLANE"); }
			set { SetField("ISTOWPLANE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSPACE'
		/// </summary>
		[MapTo("ISSPACE"), NullValue(false)] 
		public bool ISSPACE
		{
			get { return (bool)GetField("ISSPACE"); }
			set { SetField("ISSPACE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'SCORE'
		/// </summary>
		[MapTo("SCORE"), NullValue(0)] 
		public int SCORE
		{
			// SCORE uses NullValue(0), so a NULL score reads as 0 and writing 0 stores NULL. Code
			// that ranks or filters by score can't tell an unscored row from a zero score.
			get { return (int)GetField("SCORE"); }
			// The class places no range on the score; any int is accepted and written as is, apart
			// from 0, which becomes NULL.
			set { SetField("SCORE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'SECONDARYTYPE'
		/// </summary>
		[MapTo("SECONDARYTYPE"), NullValue(false)] 
		public bool SECONDARYTYPE
		{
			// SECONDARYTYPE and ISSUMMARIZESSEVERAL are plain stored flags with NullValue(false).
			// Their meaning is not enforced by this class.
			get { return (bool)GetField("SECONDARYTYPE"); }
			set { SetField("SECONDARYTYPE", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISSUMMARIZESSEVERAL'
		/// </summary>
		[MapTo("ISSUMMARIZESSEVERAL"), NullValue(false)] 
		public bool ISSUMMARIZESSEVERAL
		{
			get { return (bool)GetField("ISSUMMARIZESSEVERAL"); }
			set { SetField("ISSUMMARIZESSEVERAL", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'MODEL_NORMALIZED'
		/// </summary>
		[MapTo("MODEL_NORMALIZED"), NullValue("")] 
		public string MODEL_NORMALIZED
		{
			// MODEL_NORMALIZED is stored, not computed from Model. It holds whatever was last
			// assigned, and it reads "" when the column is NULL.
			get { return (string)GetField("MODEL_NORMALIZED"); }
			set { SetField("MODEL_NORMALIZED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ABBREVIATION_NORMALIZED'
		/// </summary>
		[MapTo("ABBREVIATION_NORMALIZED"), NullValue("")] 
		public string ABBREVIATION_NORMALIZED
		{
			// This value is kept separately from Abbreviation, and changing one does not touch the
			// other.
			get { return (string)GetField("ABBREVIATION_NORMALIZED"); }
			set { SetField("ABBREVIATION_NORMALIZED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ICAO_NORMALIZED'
		/// </summary>
		[MapTo("ICAO_NORMALIZED"), NullValue("")] 
		public string ICAO_NORMALIZED
		{
			// ICAO_NORMALIZED must be assigned explicitly when ICAO changes, since no code here
			// links the two.
			get { return (string)GetField("ICAO_NORMALIZED"); }
			set { SetField("ICAO_NORMALIZED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'IATA_NORMALIZED'
		/// </summary>
		[MapTo("IATA_NORMALIZED"), NullValue("")] 
		public string IATA_NORMALIZED
		{
			// IATA_NORMALIZED is independent of IATA. An empty string may mean NULL or a code that
			// normalized to nothing.
			get { return (string)GetField("IATA_NORMALIZED"); }
			set { SetField("IATA_NORMALIZED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'FAA_NORMALIZED'
		/// </summary>
		[MapTo("FAA_NORMALIZED"), NullValue("")] 
		public string FAA_NORMALIZED
		{
			// FAA_NORMALIZED is independent of FAA, and like the other normalized strings it reads
			// "" for NULL.
			get { return (string)GetField("FAA_NORMALIZED"); }
			set { SetField("FAA_NORMALIZED", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISAATD'
		/// </summary>
		[MapTo("ISAATD"), NullValue(false)] 
		public bool ISAATD
		{
			// ISAATD, ISBATD and ISFTD are training-device flags stored beside ISPCATD and the
			// simulator levels. None of them is derived from ISSIMULATOR or sets it.
			get { return (bool)GetField("ISAATD"); }
			set { SetField("ISAATD", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISBATD'
		/// </summary>
		[MapTo("ISBATD"), NullValue(false)] 
		public bool ISBATD
		{
			get { return (bool)GetField("ISBATD"); }
			set { SetField("ISBATD", value); }
		}
		/// <summary>
		/// Sets or gets the value of 'ISFTD'
		/// </summary>
		[MapTo("ISFTD"), NullValue(false)] 
		public bool ISFTD
		{
			get { return (bool)GetField("ISFTD"); }
			set { SetField("ISFTD", value); }
		}

		#endregion
	} // class
} // namespace
