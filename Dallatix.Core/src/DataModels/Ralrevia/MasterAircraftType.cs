/*
 * Maps one row of the MASTERAIRCRAFTTYPES table to a CoolStorage object that holds a manufacturer
 * link, text codes, normalized search copies of those codes and a long run of boolean
 * characteristic flags, each read through GetField by property name. ToAircraftType turns a loaded
 * row into a new AircraftType. It copies the text fields directly and passes the flags through
 * AircraftCharacteristicConfiguration. The nested ListEntry is a lighter projection filled by
 * hand-written SQL that joins each type to its manufacturer: GetById fetches one entry, and Search
 * builds a filtered, ordered list. Both ListEntry queries run on the "RALREVIA" database context,
 * the same one named in the class mapping.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Ralrevia
{
	/// <summary>
	/// Maps the class to the MASTERAIRCRAFTTYPES table in the "RALREVIA" storage context. ListEntry
	/// queries run against that same context name, so the two must be renamed together.
	/// </summary>
	[MapTo("MASTERAIRCRAFTTYPES", "RALREVIA")]
	public class MasterAircraftType : CSObject<MasterAircraftType, int>
	{
		/// <summary>
		/// The key column is MASTERAIRCRAFTTYPEID but the property is ID, and GetField and SetField
		/// throughout this class take the property name, not the column name. Identity marks the
		/// key as assigned by the database, which is why ID has no setter.
		/// </summary>
		[MapTo("MASTERAIRCRAFTTYPEID")]
		[Identity]
		public int ID { get { return (int)GetField("ID"); } }

		/// <summary>
		/// The manufacturer is resolved through MASTERMANUFACTURERID and may be null when the key
		/// is unset. FormattedManufacturerModel and ToAircraftType both allow for null here.
		/// </summary>
		[ManyToOne(LocalKey = "MASTERMANUFACTURERID", ForeignKey = "MASTERMANUFACTURERID")]
		public MasterManufacturer MasterManufacturer { get { return (MasterManufacturer)GetField("MasterManufacturer"); } set { SetField("MasterManufacturer", value); } }
		/// <summary>
		/// NullValue("") makes a NULL MODEL column read back as an empty string. The same holds for
		/// the other text columns that follow, so the formatting code below can concatenate and
		/// compare them without null checks.
		/// </summary>
		[MapTo("MODEL")]
		[NullValue("")]
		public string Model { get { return (string)GetField("Model"); } set { SetField("Model", value); } }
		[MapTo("ABBREVIATION")]
		[NullValue("")]
		public string Abbreviation { get { return (string)GetField("Abbreviation"); } set { SetField("Abbreviation", value); } }
		[MapTo("ICAO")]
		[NullValue("")]
		public string ICAO { get { return (string)GetField("ICAO"); } set { SetField("ICAO", value); } }
		[MapTo("IATA")]
		[NullValue("")]
		public string IATA { get { return (string)GetField("IATA"); } set { SetField("IATA", value); } }
		[MapTo("FAA")]
		[NullValue("")]
		public string FAA { get { return (string)GetField("FAA"); } set { SetField("FAA", value); } }
		/// <summary>
		/// Each IS* flag maps exactly one bit column, and NullValue(false) makes a NULL column read
		/// as false. ToAircraftType does not copy these flags by name; it asks
		/// AircraftCharacteristicConfiguration for this object's assigned characteristic field
		/// names and applies that list to the new AircraftType, so this class holds no per-flag
		/// copying logic.
		/// </summary>
		[MapTo("ISAIRPLANE")]
		[NullValue(false)]
		public bool ISAIRPLANE { get { return (bool)GetField("ISAIRPLANE"); } set { SetField("ISAIRPLANE", value); } }
		[MapTo("ISHELICOPTER")]
		[NullValue(false)]
		public bool ISHELICOPTER { get { return (bool)GetField("ISHELICOPTER"); } set { SetField("ISHELICOPTER", value); } }
		[MapTo("ISGYROPLANE")]
		[NullValue(false)]
		public bool ISGYROPLANE { get { return (bool)GetField("ISGYROPLANE"); } set { SetField("ISGYROPLANE", value); } }
		[MapTo("ISGLIDER")]
		[NullValue(false)]
		public bool ISGLIDER { get { return (bool)GetField("ISGLIDER"); } set { SetField("ISGLIDER", value); } }
		[MapTo("ISBALLOON")]
		[NullValue(false)]
		public bool ISBALLOON { get { return (bool)GetField("ISBALLOON"); } set { SetField("ISBALLOON", value); } }
		[MapTo("ISGAS_BALLOON")]
		[NullValue(false)]
		public bool ISGAS_BALLOON { get { return (bool)GetField("ISGAS_BALLOON"); } set { SetField("ISGAS_BALLOON", value); } }
		[MapTo("ISHOT_AIR_BALLOON")]
		[NullValue(false)]
		public bool ISHOT_AIR_BALLOON { get { return (bool)GetField("ISHOT_AIR_BALLOON"); } set { SetField("ISHOT_AIR_BALLOON", value); } }
		/// <summary>
		/// The engine-count flags here and further down (five to ten engines) are separate columns
		/// rather than one count. Nothing in this class keeps them mutually exclusive, so
		/// ISSINGLE_ENGINE, ISMULTI_ENGINE and a specific count can all be set at once.
		/// </summary>
		[MapTo("ISSINGLE_ENGINE")]
		[NullValue(false)]
		public bool ISSINGLE_ENGINE { get { return (bool)GetField("ISSINGLE_ENGINE"); } set { SetField("ISSINGLE_ENGINE", value); } }
		[MapTo("ISMULTI_ENGINE")]
		[NullValue(false)]
		public bool ISMULTI_ENGINE { get { return (bool)GetField("ISMULTI_ENGINE"); } set { SetField("ISMULTI_ENGINE", value); } }
		[MapTo("ISTWO_ENGINES")]
		[NullValue(false)]
		public bool ISTWO_ENGINES { get { return (bool)GetField("ISTWO_ENGINES"); } set { SetField("ISTWO_ENGINES", value); } }
		[MapTo("ISTHREE_ENGINES")]
		[NullValue(false)]
		public bool ISTHREE_ENGINES { get { return (bool)GetField("ISTHREE_ENGINES"); } set { SetField("ISTHREE_ENGINES", value); } }
		[MapTo("ISFOUR_ENGINES")]
		[NullValue(false)]
		public bool ISFOUR_ENGINES { get { return (bool)GetField("ISFOUR_ENGINES"); } set { SetField("ISFOUR_ENGINES", value); } }
		[MapTo("ISTURBINE")]
		[NullValue(false)]
		public bool ISTURBINE { get { return (bool)GetField("ISTURBINE"); } set { SetField("ISTURBINE", value); } }
		[MapTo("ISRECIPROCATING_ENGINE")]
		[NullValue(false)]
		public bool ISRECIPROCATING_ENGINE { get { return (bool)GetField("ISRECIPROCATING_ENGINE"); } set { SetField("ISRECIPROCATING_ENGINE", value); } }
		[MapTo("ISRETRACTABLE")]
		[NullValue(false)]
		public bool ISRETRACTABLE { get { return (bool)GetField("ISRETRACTABLE"); } set { SetField("ISRETRACTABLE", value); } }
		[MapTo("ISCOMPLEX")]
		[NullValue(false)]
		public bool ISCOMPLEX { get { return (bool)GetField("ISCOMPLEX"); } set { SetField("ISCOMPLEX", value); } }
		[MapTo("ISMICROLIGHT")]
		[NullValue(false)]
		public bool ISMICROLIGHT { get { return (bool)GetField("ISMICROLIGHT"); } set { SetField("ISMICROLIGHT", value); } }
		[MapTo("ISULTRALIGHT")]
		[NullValue(false)]
		public bool ISULTRALIGHT { get { return (bool)GetField("ISULTRALIGHT"); } set { SetField("ISULTRALIGHT", value); } }
		[MapTo("ISTRICYCLE_GEAR")]
		[NullValue(false)]
		public bool ISTRICYCLE_GEAR { get { return (bool)GetField("ISTRICYCLE_GEAR"); } set { SetField("ISTRICYCLE_GEAR", value); } }
		[MapTo("ISON_SKIS")]
		[NullValue(false)]
		public bool ISON_SKIS { get { return (bool)GetField("ISON_SKIS"); } set { SetField("ISON_SKIS", value); } }
		[MapTo("ISTAILWHEEL")]
		[NullValue(false)]
		public bool ISTAILWHEEL { get { return (bool)GetField("ISTAILWHEEL"); } set { SetField("ISTAILWHEEL", value); } }
		[MapTo("ISBIPLANE")]
		[NullValue(false)]
		public bool ISBIPLANE { get { return (bool)GetField("ISBIPLANE"); } set { SetField("ISBIPLANE", value); } }
		[MapTo("ISBLIMP")]
		[NullValue(false)]
		public bool ISBLIMP { get { return (bool)GetField("ISBLIMP"); } set { SetField("ISBLIMP", value); } }
		[MapTo("ISAIRSHIP")]
		[NullValue(false)]
		public bool ISAIRSHIP { get { return (bool)GetField("ISAIRSHIP"); } set { SetField("ISAIRSHIP", value); } }
		[MapTo("ISSEA")]
		[NullValue(false)]
		public bool ISSEA { get { return (bool)GetField("ISSEA"); } set { SetField("ISSEA", value); } }
		[MapTo("ISLAND")]
		[NullValue(false)]
		public bool ISLAND { get { return (bool)GetField("ISLAND"); } set { SetField("ISLAND", value); } }
		[MapTo("ISON_FLOATS")]
		[NullValue(false)]
		public bool ISON_FLOATS { get { return (bool)GetField("ISON_FLOATS"); } set { SetField("ISON_FLOATS", value); } }
		[MapTo("ISREQUIRES_TYPE_RATING")]
		[NullValue(false)]
		public bool ISREQUIRES_TYPE_RATING { get { return (bool)GetField("ISREQUIRES_TYPE_RATING"); } set { SetField("ISREQUIRES_TYPE_RATING", value); } }
		[MapTo("ISRADIAL_ENGINE")]
		[NullValue(false)]
		public bool ISRADIAL_ENGINE { get { return (bool)GetField("ISRADIAL_ENGINE"); } set { SetField("ISRADIAL_ENGINE", value); } }
		[MapTo("ISFUEL_INJECTED")]
		[NullValue(false)]
		public bool ISFUEL_INJECTED { get { return (bool)GetField("ISFUEL_INJECTED"); } set { SetField("ISFUEL_INJECTED", value); } }
		[MapTo("ISCONSTANT_SPEED_PROPELLER")]
		[NullValue(false)]
		public bool ISCONSTANT_SPEED_PROPELLER { get { return (bool)GetField("ISCONSTANT_SPEED_PROPELLER"); } set { SetField("ISCONSTANT_SPEED_PROPELLER", value); } }
		[MapTo("ISTURBOCHARGED")]
		[NullValue(false)]
		public bool ISTURBOCHARGED { get { return (bool)GetField("ISTURBOCHARGED"); } set { SetField("ISTURBOCHARGED", value); } }
		[MapTo("ISTURBOPROP")]
		[NullValue(false)]
		public bool ISTURBOPROP { get { return (bool)GetField("ISTURBOPROP"); } set { SetField("ISTURBOPROP", value); } }
		[MapTo("ISTURBOJET")]
		[NullValue(false)]
		public bool ISTURBOJET { get { return (bool)GetField("ISTURBOJET"); } set { SetField("ISTURBOJET", value); } }
		[MapTo("ISAIRLINER")]
		[NullValue(false)]
		public bool ISAIRLINER { get { return (bool)GetField("ISAIRLINER"); } set { SetField("ISAIRLINER", value); } }
		[MapTo("ISPRESSURIZED")]
		[NullValue(false)]
		public bool ISPRESSURIZED { get { return (bool)GetField("ISPRESSURIZED"); } set { SetField("ISPRESSURIZED", value); } }
		[MapTo("ISEXPERIMENTAL")]
		[NullValue(false)]
		public bool ISEXPERIMENTAL { get { return (bool)GetField("ISEXPERIMENTAL"); } set { SetField("ISEXPERIMENTAL", value); } }
		[MapTo("ISAEROBATIC")]
		[NullValue(false)]
		public bool ISAEROBATIC { get { return (bool)GetField("ISAEROBATIC"); } set { SetField("ISAEROBATIC", value); } }
		[MapTo("ISAGRICULTURAL")]
		[NullValue(false)]
		public bool ISAGRICULTURAL { get { return (bool)GetField("ISAGRICULTURAL"); } set { SetField("ISAGRICULTURAL", value); } }
		[MapTo("ISFIRE_FIGHTER")]
		[NullValue(false)]
		public bool ISFIRE_FIGHTER { get { return (bool)GetField("ISFIRE_FIGHTER"); } set { SetField("ISFIRE_FIGHTER", value); } }
		[MapTo("ISWARBIRD")]
		[NullValue(false)]
		public bool ISWARBIRD { get { return (bool)GetField("ISWARBIRD"); } set { SetField("ISWARBIRD", value); } }
		[MapTo("ISHISTORICAL_AIRCRAFT")]
		[NullValue(false)]
		public bool ISHISTORICAL_AIRCRAFT { get { return (bool)GetField("ISHISTORICAL_AIRCRAFT"); } set { SetField("ISHISTORICAL_AIRCRAFT", value); } }
		[MapTo("ISMILITARY")]
		[NullValue(false)]
		public bool ISMILITARY { get { return (bool)GetField("ISMILITARY"); } set { SetField("ISMILITARY", value); } }
		[MapTo("ISFIGHTER")]
		[NullValue(false)]
		public bool ISFIGHTER { get { return (bool)GetField("ISFIGHTER"); } set { SetField("ISFIGHTER", value); } }
		[MapTo("ISTUBE_AND_FABRIC")]
		[NullValue(false)]
		public bool ISTUBE_AND_FABRIC { get { return (bool)GetField("ISTUBE_AND_FABRIC"); } set { SetField("ISTUBE_AND_FABRIC", value); } }
		[MapTo("ISHIGH_WING")]
		[NullValue(false)]
		public bool ISHIGH_WING { get { return (bool)GetField("ISHIGH_WING"); } set { SetField("ISHIGH_WING", value); } }
		[MapTo("ISLOW_WING")]
		[NullValue(false)]
		public bool ISLOW_WING { get { return (bool)GetField("ISLOW_WING"); } set { SetField("ISLOW_WING", value); } }
		[MapTo("ISFMS")]
		[NullValue(false)]
		public bool ISFMS { get { return (bool)GetField("ISFMS"); } set { SetField("ISFMS", value); } }
		[MapTo("ISEFIS")]
		[NullValue(false)]
		public bool ISEFIS { get { return (bool)GetField("ISEFIS"); } set { SetField("ISEFIS", value); } }
		/// <summary>
		/// The four weight bands are likewise independent booleans; nothing here derives them from
		/// a weight or checks that exactly one of them is true.
		/// </summary>
		[MapTo("ISWEIGHS_UNDER_12500")]
		[NullValue(false)]
		public bool ISWEIGHS_UNDER_12500 { get { return (bool)GetField("ISWEIGHS_UNDER_12500"); } set { SetField("ISWEIGHS_UNDER_12500", value); } }
		[MapTo("ISWEIGHS_12500_TO_41000")]
		[NullValue(false)]
		public bool ISWEIGHS_12500_TO_41000 { get { return (bool)GetField("ISWEIGHS_12500_TO_41000"); } set { SetField("ISWEIGHS_12500_TO_41000", value); } }
		[MapTo("ISWEIGHS_41000_TO_255000")]
		[NullValue(false)]
		public bool ISWEIGHS_41000_TO_255000 { get { return (bool)GetField("ISWEIGHS_41000_TO_255000"); } set { SetField("ISWEIGHS_41000_TO_255000", value); } }
		[MapTo("ISWEIGHS_OVER_255000")]
		[NullValue(false)]
		public bool ISWEIGHS_OVER_255000 { get { return (bool)GetField("ISWEIGHS_OVER_255000"); } set { SetField("ISWEIGHS_OVER_255000", value); } }
		[MapTo("ISPOWERED_LIFT")]
		[NullValue(false)]
		public bool ISPOWERED_LIFT { get { return (bool)GetField("ISPOWERED_LIFT"); } set { SetField("ISPOWERED_LIFT", value); } }
		[MapTo("ISMOTOR_GLIDER")]
		[NullValue(false)]
		public bool ISMOTOR_GLIDER { get { return (bool)GetField("ISMOTOR_GLIDER"); } set { SetField("ISMOTOR_GLIDER", value); } }
		[MapTo("ISSIMULATOR")]
		[NullValue(false)]
		public bool ISSIMULATOR { get { return (bool)GetField("ISSIMULATOR"); } set { SetField("ISSIMULATOR", value); } }
		[MapTo("ISHIGH_PERFORMANCE")]
		[NullValue(false)]
		public bool ISHIGH_PERFORMANCE { get { return (bool)GetField("ISHIGH_PERFORMANCE"); } set { SetField("ISHIGH_PERFORMANCE", value); } }
		[MapTo("ISMULTICREW")]
		[NullValue(false)]
		public bool ISMULTICREW { get { return (bool)GetField("ISMULTICREW"); } set { SetField("ISMULTICREW", value); } }
		[MapTo("ISTETHEREDBALLOON")]
		[NullValue(false)]
		public bool ISTETHEREDBALLOON { get { return (bool)GetField("ISTETHEREDBALLOON"); } set { SetField("ISTETHEREDBALLOON", value); } }
		[MapTo("ISRIGID_AIRSHIP")]
		[NullValue(false)]
		public bool ISRIGID_AIRSHIP { get { return (bool)GetField("ISRIGID_AIRSHIP"); } set { SetField("ISRIGID_AIRSHIP", value); } }
		[MapTo("ISSEMI_RIGID_AIRSHIP")]
		[NullValue(false)]
		public bool ISSEMI_RIGID_AIRSHIP { get { return (bool)GetField("ISSEMI_RIGID_AIRSHIP"); } set { SetField("ISSEMI_RIGID_AIRSHIP", value); } }
		/// <summary>
		/// Simulator levels A to D sit beside the general ISSIMULATOR flag as separate columns.
		/// Setting a level only writes its own field, so it neither sets ISSIMULATOR nor clears the
		/// other levels.
		/// </summary>
		[MapTo("ISSIMULATORLEVELA")]
		[NullValue(false)]
		public bool ISSIMULATORLEVELA { get { return (bool)GetField("ISSIMULATORLEVELA"); } set { SetField("ISSIMULATORLEVELA", value); } }
		[MapTo("ISSIMULATORLEVELB")]
		[NullValue(false)]
		public bool ISSIMULATORLEVELB { get { return (bool)GetField("ISSIMULATORLEVELB"); } set { SetField("ISSIMULATORLEVELB", value); } }
		[MapTo("ISSIMULATORLEVELC")]
		[NullValue(false)]
		public bool ISSIMULATORLEVELC { get { return (bool)GetField("ISSIMULATORLEVELC"); } set { SetField("ISSIMULATORLEVELC", value); } }
		[MapTo("ISSIMULATORLEVELD")]
		[NullValue(false)]
		public bool ISSIMULATORLEVELD { get { return (bool)GetField("ISSIMULATORLEVELD"); } set { SetField("ISSIMULATORLEVELD", value); } }
		[MapTo("ISPOWEREDPARACHUTE")]
		[NullValue(false)]
		public bool ISPOWEREDPARACHUTE { get { return (bool)GetField("ISPOWEREDPARACHUTE"); } set { SetField("ISPOWEREDPARACHUTE", value); } }
		[MapTo("ISWEIGHT_SHIFT_CONTROL")]
		[NullValue(false)]
		public bool ISWEIGHT_SHIFT_CONTROL { get { return (bool)GetField("ISWEIGHT_SHIFT_CONTROL"); } set { SetField("ISWEIGHT_SHIFT_CONTROL", value); } }
		[MapTo("ISPCATD")]
		[NullValue(false)]
		public bool ISPCATD { get { return (bool)GetField("ISPCATD"); } set { SetField("ISPCATD", value); } }
		[MapTo("ISUAV")]
		[NullValue(false)]
		public bool ISUAV { get { return (bool)GetField("ISUAV"); } set { SetField("ISUAV", value); } }
		[MapTo("ISVTOL")]
		[NullValue(false)]
		public bool ISVTOL { get { return (bool)GetField("ISVTOL"); } set { SetField("ISVTOL", value); } }
		[MapTo("ISSTOL")]
		[NullValue(false)]
		public bool ISSTOL { get { return (bool)GetField("ISSTOL"); } set { SetField("ISSTOL", value); } }
		[MapTo("ISCARBURATOR")]
		[NullValue(false)]
		public bool ISCARBURATOR { get { return (bool)GetField("ISCARBURATOR"); } set { SetField("ISCARBURATOR", value); } }
		[MapTo("ISTURBONORMALIZED")]
		[NullValue(false)]
		public bool ISTURBONORMALIZED { get { return (bool)GetField("ISTURBONORMALIZED"); } set { SetField("ISTURBONORMALIZED", value); } }
		[MapTo("ISTURBOFAN")]
		[NullValue(false)]
		public bool ISTURBOFAN { get { return (bool)GetField("ISTURBOFAN"); } set { SetField("ISTURBOFAN", value); } }
		[MapTo("ISTURBOSHAFT")]
		[NullValue(false)]
		public bool ISTURBOSHAFT { get { return (bool)GetField("ISTURBOSHAFT"); } set { SetField("ISTURBOSHAFT", value); } }
		[MapTo("ISROCKET")]
		[NullValue(false)]
		public bool ISROCKET { get { return (bool)GetField("ISROCKET"); } set { SetField("ISROCKET", value); } }
		[MapTo("ISRAMJET")]
		[NullValue(false)]
		public bool ISRAMJET { get { return (bool)GetField("ISRAMJET"); } set { SetField("ISRAMJET", value); } }
		[MapTo("ISDIESEL")]
		[NullValue(false)]
		public bool ISDIESEL { get { return (bool)GetField("ISDIESEL"); } set { SetField("ISDIESEL", value); } }
		[MapTo("ISELECTRIC")]
		[NullValue(false)]
		public bool ISELECTRIC { get { return (bool)GetField("ISELECTRIC"); } set { SetField("ISELECTRIC", value); } }
		[MapTo("ISSOLAR")]
		[NullValue(false)]
		public bool ISSOLAR { get { return (bool)GetField("ISSOLAR"); } set { SetField("ISSOLAR", value); } }
		[MapTo("ISFADEC")]
		[NullValue(false)]
		public bool ISFADEC { get { return (bool)GetField("ISFADEC"); } set { SetField("ISFADEC", value); } }
		[MapTo("ISAPU")]
		[NullValue(false)]
		public bool ISAPU { get { return (bool)GetField("ISAPU"); } set { SetField("ISAPU", value); } }
		[MapTo("ISAUTOPILOT")]
		[NullValue(false)]
		public bool ISAUTOPILOT { get { return (bool)GetField("ISAUTOPILOT"); } set { SetField("ISAUTOPILOT", value); } }
		[MapTo("ISCDU")]
		[NullValue(false)]
		public bool ISCDU { get { return (bool)GetField("ISCDU"); } set { SetField("ISCDU", value); } }
		[MapTo("ISFLIGHT_DIRECTOR")]
		[NullValue(false)]
		public bool ISFLIGHT_DIRECTOR { get { return (bool)GetField("ISFLIGHT_DIRECTOR"); } set { SetField("ISFLIGHT_DIRECTOR", value); } }
		[MapTo("ISGLASS_COCKPIT")]
		[NullValue(false)]
		public bool ISGLASS_COCKPIT { get { return (bool)GetField("ISGLASS_COCKPIT"); } set { SetField("ISGLASS_COCKPIT", value); } }
		[MapTo("ISTAA")]
		[NullValue(false)]
		public bool ISTAA { get { return (bool)GetField("ISTAA"); } set { SetField("ISTAA", value); } }
		[MapTo("ISVFR_GPS")]
		[NullValue(false)]
		public bool ISVFR_GPS { get { return (bool)GetField("ISVFR_GPS"); } set { SetField("ISVFR_GPS", value); } }
		[MapTo("ISIFR_GPS")]
		[NullValue(false)]
		public bool ISIFR_GPS { get { return (bool)GetField("ISIFR_GPS"); } set { SetField("ISIFR_GPS", value); } }
		[MapTo("ISWAAS")]
		[NullValue(false)]
		public bool ISWAAS { get { return (bool)GetField("ISWAAS"); } set { SetField("ISWAAS", value); } }
		[MapTo("ISFLIR")]
		[NullValue(false)]
		public bool ISFLIR { get { return (bool)GetField("ISFLIR"); } set { SetField("ISFLIR", value); } }
		[MapTo("ISRADAR_ALIMETER")]
		[NullValue(false)]
		public bool ISRADAR_ALIMETER { get { return (bool)GetField("ISRADAR_ALIMETER"); } set { SetField("ISRADAR_ALIMETER", value); } }
		[MapTo("ISGNSS")]
		[NullValue(false)]
		public bool ISGNSS { get { return (bool)GetField("ISGNSS"); } set { SetField("ISGNSS", value); } }
		[MapTo("ISHUD")]
		[NullValue(false)]
		public bool ISHUD { get { return (bool)GetField("ISHUD"); } set { SetField("ISHUD", value); } }
		/// <summary>
		/// The ILS category flags are independent columns; setting ISILS_CAT_IIIB does not set
		/// ISILS_CAT_III or ISILS_CAT_II.
		/// </summary>
		[MapTo("ISILS_CAT_II")]
		[NullValue(false)]
		public bool ISILS_CAT_II { get { return (bool)GetField("ISILS_CAT_II"); } set { SetField("ISILS_CAT_II", value); } }
		[MapTo("ISILS_CAT_III")]
		[NullValue(false)]
		public bool ISILS_CAT_III { get { return (bool)GetField("ISILS_CAT_III"); } set { SetField("ISILS_CAT_III", value); } }
		[MapTo("ISILS_CAT_IIIA")]
		[NullValue(false)]
		public bool ISILS_CAT_IIIA { get { return (bool)GetField("ISILS_CAT_IIIA"); } set { SetField("ISILS_CAT_IIIA", value); } }
		[MapTo("ISILS_CAT_IIIB")]
		[NullValue(false)]
		public bool ISILS_CAT_IIIB { get { return (bool)GetField("ISILS_CAT_IIIB"); } set { SetField("ISILS_CAT_IIIB", value); } }
		[MapTo("ISILS_CAT_IIIC")]
		[NullValue(false)]
		public bool ISILS_CAT_IIIC { get { return (bool)GetField("ISILS_CAT_IIIC"); } set { SetField("ISILS_CAT_IIIC", value); } }
		[MapTo("ISSIDESTICK")]
		[NullValue(false)]
		public bool ISSIDESTICK { get { return (bool)GetField("ISSIDESTICK"); } set { SetField("ISSIDESTICK", value); } }
		[MapTo("ISMEL")]
		[NullValue(false)]
		public bool ISMEL { get { return (bool)GetField("ISMEL"); } set { SetField("ISMEL", value); } }
		[MapTo("ISFIVE_ENGINES")]
		[NullValue(false)]
		public bool ISFIVE_ENGINES { get { return (bool)GetField("ISFIVE_ENGINES"); } set { SetField("ISFIVE_ENGINES", value); } }
		[MapTo("ISSIX_ENGINES")]
		[NullValue(false)]
		public bool ISSIX_ENGINES { get { return (bool)GetField("ISSIX_ENGINES"); } set { SetField("ISSIX_ENGINES", value); } }
		[MapTo("ISSEVEN_ENGINES")]
		[NullValue(false)]
		public bool ISSEVEN_ENGINES { get { return (bool)GetField("ISSEVEN_ENGINES"); } set { SetField("ISSEVEN_ENGINES", value); } }
		[MapTo("ISEIGHT_ENGINES")]
		[NullValue(false)]
		public bool ISEIGHT_ENGINES { get { return (bool)GetField("ISEIGHT_ENGINES"); } set { SetField("ISEIGHT_ENGINES", value); } }
		[MapTo("ISNINE_ENGINES")]
		[NullValue(false)]
		public bool ISNINE_ENGINES { get { return (bool)GetField("ISNINE_ENGINES"); } set { SetField("ISNINE_ENGINES", value); } }
		[MapTo("ISTEN_ENGINES")]
		[NullValue(false)]
		public bool ISTEN_ENGINES { get { return (bool)GetField("ISTEN_ENGINES"); } set { SetField("ISTEN_ENGINES", value); } }
		[MapTo("ISAMPHIBIAN")]
		[NullValue(false)]
		public bool ISAMPHIBIAN { get { return (bool)GetField("ISAMPHIBIAN"); } set { SetField("ISAMPHIBIAN", value); } }
		[MapTo("ISON_SKIDS")]
		[NullValue(false)]
		public bool ISON_SKIDS { get { return (bool)GetField("ISON_SKIDS"); } set { SetField("ISON_SKIDS", value); } }
		[MapTo("ISFLYING_BOAT")]
		[NullValue(false)]
		public bool ISFLYING_BOAT { get { return (bool)GetField("ISFLYING_BOAT"); } set { SetField("ISFLYING_BOAT", value); } }
		[MapTo("ISWIDEBODY")]
		[NullValue(false)]
		public bool ISWIDEBODY { get { return (bool)GetField("ISWIDEBODY"); } set { SetField("ISWIDEBODY", value); } }
		[MapTo("ISCOMPOSITE_FUSELAGE")]
		[NullValue(false)]
		public bool ISCOMPOSITE_FUSELAGE { get { return (bool)GetField("ISCOMPOSITE_FUSELAGE"); } set { SetField("ISCOMPOSITE_FUSELAGE", value); } }
		[MapTo("ISHIGH_COCKPIT")]
		[NullValue(false)]
		public bool ISHIGH_COCKPIT { get { return (bool)GetField("ISHIGH_COCKPIT"); } set { SetField("ISHIGH_COCKPIT", value); } }
		[MapTo("ISBALLISTIC_PARACHUTE")]
		[NullValue(false)]
		public bool ISBALLISTIC_PARACHUTE { get { return (bool)GetField("ISBALLISTIC_PARACHUTE"); } set { SetField("ISBALLISTIC_PARACHUTE", value); } }
		[MapTo("ISSWING_WING")]
		[NullValue(false)]
		public bool ISSWING_WING { get { return (bool)GetField("ISSWING_WING"); } set { SetField("ISSWING_WING", value); } }
		[MapTo("ISORNITHOPTER")]
		[NullValue(false)]
		public bool ISORNITHOPTER { get { return (bool)GetField("ISORNITHOPTER"); } set { SetField("ISORNITHOPTER", value); } }
		[MapTo("ISFLAPS")]
		[NullValue(false)]
		public bool ISFLAPS { get { return (bool)GetField("ISFLAPS"); } set { SetField("ISFLAPS", value); } }
		[MapTo("ISLSA")]
		[NullValue(false)]
		public bool ISLSA { get { return (bool)GetField("ISLSA"); } set { SetField("ISLSA", value); } }
		[MapTo("ISHEAVY")]
		[NullValue(false)]
		public bool ISHEAVY { get { return (bool)GetField("ISHEAVY"); } set { SetField("ISHEAVY", value); } }
		[MapTo("ISCARGO")]
		[NullValue(false)]
		public bool ISCARGO { get { return (bool)GetField("ISCARGO"); } set { SetField("ISCARGO", value); } }
		[MapTo("ISCORPORATE")]
		[NullValue(false)]
		public bool ISCORPORATE { get { return (bool)GetField("ISCORPORATE"); } set { SetField("ISCORPORATE", value); } }
		[MapTo("ISAMBULANCE")]
		[NullValue(false)]
		public bool ISAMBULANCE { get { return (bool)GetField("ISAMBULANCE"); } set { SetField("ISAMBULANCE", value); } }
		[MapTo("ISNATIONAL_SECURITY")]
		[NullValue(false)]
		public bool ISNATIONAL_SECURITY { get { return (bool)GetField("ISNATIONAL_SECURITY"); } set { SetField("ISNATIONAL_SECURITY", value); } }
		[MapTo("ISLAW_ENFORCEMENT")]
		[NullValue(false)]
		public bool ISLAW_ENFORCEMENT { get { return (bool)GetField("ISLAW_ENFORCEMENT"); } set { SetField("ISLAW_ENFORCEMENT", value); } }
		[MapTo("ISBORDER_PATROL")]
		[NullValue(false)]
		public bool ISBORDER_PATROL { get { return (bool)GetField("ISBORDER_PATROL"); } set { SetField("ISBORDER_PATROL", value); } }
		[MapTo("ISSEARCH_AND_RESCUE")]
		[NullValue(false)]
		public bool ISSEARCH_AND_RESCUE { get { return (bool)GetField("ISSEARCH_AND_RESCUE"); } set { SetField("ISSEARCH_AND_RESCUE", value); } }
		[MapTo("ISSIGINT")]
		[NullValue(false)]
		public bool ISSIGINT { get { return (bool)GetField("ISSIGINT"); } set { SetField("ISSIGINT", value); } }
		[MapTo("ISASW")]
		[NullValue(false)]
		public bool ISASW { get { return (bool)GetField("ISASW"); } set { SetField("ISASW", value); } }
		[MapTo("ISAEW")]
		[NullValue(false)]
		public bool ISAEW { get { return (bool)GetField("ISAEW"); } set { SetField("ISAEW", value); } }
		[MapTo("ISCAP")]
		[NullValue(false)]
		public bool ISCAP { get { return (bool)GetField("ISCAP"); } set { SetField("ISCAP", value); } }
		[MapTo("ISTANKER")]
		[NullValue(false)]
		public bool ISTANKER { get { return (bool)GetField("ISTANKER"); } set { SetField("ISTANKER", value); } }
		[MapTo("ISUTILITY")]
		[NullValue(false)]
		public bool ISUTILITY { get { return (bool)GetField("ISUTILITY"); } set { SetField("ISUTILITY", value); } }
		[MapTo("ISRESTRICTED")]
		[NullValue(false)]
		public bool ISRESTRICTED { get { return (bool)GetField("ISRESTRICTED"); } set { SetField("ISRESTRICTED", value); } }
		[MapTo("ISBANNER_TOW")]
		[NullValue(false)]
		public bool ISBANNER_TOW { get { return (bool)GetField("ISBANNER_TOW"); } set { SetField("ISBANNER_TOW", value); } }
		[MapTo("ISTOWPLANE")]
		[NullValue(false)]
		public bool ISTOWPLANE { get { return (bool)GetField("ISTOWPLANE"); } set { SetField("ISTOWPLANE", value); } }
		[MapTo("ISSPACE")]
		[NullValue(false)]
		public bool ISSPACE { get { return (bool)GetField("ISSPACE"); } set { SetField("ISSPACE", value); } }
		/// <summary>
		/// Score is the only integer column besides the key, and a NULL reads as 0. Nothing in this
		/// class or in ListEntry orders or filters by it.
		/// </summary>
		[MapTo("SCORE")]
		[NullValue(0)]
		public int Score { get { return (int)GetField("Score"); } set { SetField("Score", value); } }
		/// <summary>
		/// When Search is called with pIncludeSecondaryTypes false, it keeps only rows whose
		/// SECONDARYTYPE column is 0. Setting this to true therefore hides the type from such
		/// searches.
		/// </summary>
		[MapTo("SECONDARYTYPE")]
		[NullValue(false)]
		public bool SecondaryType { get { return (bool)GetField("SecondaryType"); } set { SetField("SecondaryType", value); } }
		[MapTo("ISSUMMARIZESSEVERAL")]
		[NullValue(false)]
		public bool ISSUMMARIZESSEVERAL { get { return (bool)GetField("ISSUMMARIZESSEVERAL"); } set { SetField("ISSUMMARIZESSEVERAL", value); } }
		/// <summary>
		/// Search matches the five *_NORMALIZED columns, never the raw Model, Abbreviation, ICAO,
		/// IATA or FAA values. Nothing in this class derives them from the raw columns, so a row
		/// whose normalized copy is empty or out of step is not found by text search, even when its
		/// raw value would match.
		/// </summary>
		[MapTo("MODEL_NORMALIZED")]
		[NullValue("")]
		public string ModelNormalized { get { return (string)GetField("ModelNormalized"); } set { SetField("ModelNormalized", value); } }
		[MapTo("ABBREVIATION_NORMALIZED")]
		[NullValue("")]
		public string AbbreviationNormalized { get { return (string)GetField("AbbreviationNormalized"); } set { SetField("AbbreviationNormalized", value); } }
		[MapTo("ICAO_NORMALIZED")]
		[NullValue("")]
		public string ICAONormalized { get { return (string)GetField("ICAONormalized"); } set { SetField("ICAONormalized", value); } }
		[MapTo("IATA_NORMALIZED")]
		[NullValue("")]
		public string IATANormalized { get { return (string)GetField("IATANormalized"); } set { SetField("IATANormalized", value); } }
		[MapTo("FAA_NORMALIZED")]
		[NullValue("")]
		public string FAANormalized { get { return (string)GetField("FAANormalized"); } set { SetField("FAANormalized", value); } }
		/// <summary>
		/// ISAATD, ISBATD and ISFTD are ordinary flags like those above. Their place after the
		/// normalized text columns does not affect mapping, which goes by the MapTo column name.
		/// </summary>
		[MapTo("ISAATD")]
		[NullValue(false)]
		public bool ISAATD { get { return (bool)GetField("ISAATD"); } set { SetField("ISAATD", value); } }
		[MapTo("ISBATD")]
		[NullValue(false)]
		public bool ISBATD { get { return (bool)GetField("ISBATD"); } set { SetField("ISBATD", value); } }
		[MapTo("ISFTD")]
		[NullValue(false)]
		public bool ISFTD { get { return (bool)GetField("ISFTD"); } set { SetField("ISFTD", value); } }

		/// <summary>
		/// Backing field for the getter below, which recomputes and overwrites it on every read. It
		/// is private and only that getter uses it, so it carries no cached state from one read to
		/// the next.
		/// </summary>
		private string mFormattedManufacturerModel;
		public string FormattedManufacturerModel 
		{
			get
			{
				// Reset before building so that each read starts fresh rather than appending to
				// the previous result.
				mFormattedManufacturerModel = string.Empty;
				// The manufacturer relation may be unset; in that case the name part is skipped
				// and only the model remains.
				if(MasterManufacturer != null) 
				{
					mFormattedManufacturerModel += MasterManufacturer.Name;
				}
				// The space is always added, and Trim removes the surplus when a part is empty.
				// Example: manufacturer "Maker" and model "X1" give "Maker X1"; no manufacturer
				// gives " X1", trimmed to "X1"; no manufacturer and an empty model give "". Unlike
				// ListEntry.FormattedManufacturerModel, this getter never adds the abbreviation.
				mFormattedManufacturerModel = mFormattedManufacturerModel + " " + Model;
				mFormattedManufacturerModel = mFormattedManufacturerModel.Trim();
				return mFormattedManufacturerModel;
			}
		}

		/// <summary>
		/// Builds a new AircraftType from this master row. Defaults are filled in first, and the
		/// text fields and characteristics are written after them, so the copied values take
		/// precedence over the defaults.
		/// </summary>
		public AircraftType ToAircraftType()
		{
			AircraftType retVal = new AircraftType();
			retVal.PopulateDefaultValues();

			// Without a master manufacturer, the Manufacturer property keeps whatever
			// PopulateDefaultValues gave it. Otherwise the manufacturer is looked up through
			// Manufacturer.GetForString using the master name, so the link is made by name, not by
			// MASTERMANUFACTURERID.
			if(MasterManufacturer != null)
			{
				retVal.Manufacturer = Manufacturer.GetForString(MasterManufacturer.Name);
			}
			// The five text codes are copied as they are; their normalized copies are not carried
			// over.
			retVal.Model = this.Model;
			retVal.Abbreviation = this.Abbreviation;
			retVal.ICAO = this.ICAO;
			retVal.IATA = this.IATA;
			retVal.FAA = this.FAA;

			// The flags travel in two steps. First, the names of the characteristic fields
			// assigned on this master row are collected; then the same name list is applied to the
			// new type. Both calls go through the shared
			// AircraftCharacteristicConfiguration.Instance.
			string[] assignedCharacteristicFieldNamesForMasterAircraftType = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForMasterAircraftType(this);
			AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraftType(retVal, assignedCharacteristicFieldNamesForMasterAircraftType);

			return retVal;
		}

		/// <summary>
		/// A flat summary of a master type with its manufacturer name, filled straight from a
		/// query. It serves lookups and search lists without loading the full mapped object and its
		/// flags.
		/// </summary>
		public class ListEntry
		{
			/// <summary>
			/// The INNER JOIN means a type whose MASTERMANUFACTURERID has no matching
			/// MASTERMANUFACTURERS row never appears in GetById or Search results, even though the
			/// mapped class allows a null manufacturer. Both methods append to this text, so it
			/// must stay free of WHERE and ORDER BY clauses.
			/// </summary>
			private const string baseSqlQuery = "SELECT MASTERAIRCRAFTTYPES.MASTERAIRCRAFTTYPEID, MASTERAIRCRAFTTYPES.MODEL, MASTERAIRCRAFTTYPES.ABBREVIATION, MASTERMANUFACTURERS.MANUFACTURER FROM MASTERAIRCRAFTTYPES INNER JOIN MASTERMANUFACTURERS ON MASTERAIRCRAFTTYPES.MASTERMANUFACTURERID = MASTERMANUFACTURERS.MASTERMANUFACTURERID";

			/// <summary>
			/// The four fields carry the same names as the four columns selected in baseSqlQuery;
			/// keep the two aligned when changing either one.
			/// </summary>
			public int MASTERAIRCRAFTTYPEID;
			public string MODEL;
			public string ABBREVIATION;
			public string MANUFACTURER;

			/// <summary>
			/// Appends the abbreviation in parentheses only when it is non-empty and differs from
			/// the model, then trims. Example: "Maker", "X1" and "X1A" give "Maker X1 (X1A)"; an
			/// abbreviation of "X1" gives "Maker X1"; an empty manufacturer gives "X1 (X1A)".
			/// </summary>
			public string FormattedManufacturerModel 
			{
				get
				{
					return (MANUFACTURER + " " + MODEL + (ABBREVIATION != string.Empty && ABBREVIATION != MODEL ? " (" + ABBREVIATION + ")" : string.Empty)).Trim();
				}
			}

			/// <summary>
			/// Follows the same rule as above without the manufacturer: "X1" with "X1A" gives "X1
			/// (X1A)", and an empty or identical abbreviation gives just "X1".
			/// </summary>
			public string FormattedModel
			{
				get
				{
					return (MODEL + (ABBREVIATION != string.Empty && ABBREVIATION != MODEL ? " (" + ABBREVIATION + ")" : string.Empty)).Trim();
				}
			}

			/// <summary>
			/// Looks up one entry by its key, passing pId as a parameter rather than putting it
			/// into the SQL text. Because of the inner join, a type without a matching manufacturer
			/// row is not found here.
			/// </summary>
			public static ListEntry GetById(int pId)
			{
				string query = baseSqlQuery + " WHERE MASTERAIRCRAFTTYPES.MASTERAIRCRAFTTYPEID=@Id";
				// Runs against the "RALREVIA" context named on the class mapping.
				return CSDatabase.Context["RALREVIA"].RunSingleQuery<ListEntry>(query, "@Id", pId);
			}

			/// <summary>
			/// Builds the WHERE clause from up to three optional conditions joined with AND, then
			/// orders by manufacturer and model. Null arguments are treated as empty. With an empty
			/// search string, an empty manufacturer name and secondary types included, the query
			/// has no WHERE clause and returns every joined row.
			/// </summary>
			public static ListEntry[] Search(string pManufacturerName, string pSearchString, bool pIncludeSecondaryTypes)
			{
				pManufacturerName = pManufacturerName ?? string.Empty;
				// The search text is passed through RemoveNonLettersDigitsToUpper so it can be
				// compared against the *_NORMALIZED columns rather than the raw ones. If the
				// result is empty, no text condition is added.
				pSearchString = (pSearchString ?? string.Empty).RemoveNonLettersDigitsToUpper();
				string where = string.Empty;
				// Each condition starts with " WHERE " if it is the first and " AND " otherwise,
				// so any combination of the three conditions yields a well-formed clause.
				if(!pIncludeSecondaryTypes) {
					where += (where == string.Empty ? " WHERE " : " AND ") + "MASTERAIRCRAFTTYPES.SECONDARYTYPE=0";
				}
				// The OR list is wrapped in parentheses so it binds as one condition next to the
				// ANDed filters. It matches any normalized code and any alias in
				// MASTERAIRCRAFTTYPEALIASES. It also matches the normalized manufacturer name, but
				// only when no manufacturer filter was given. Example: a search with no
				// manufacturer and secondary types excluded gives " WHERE
				// MASTERAIRCRAFTTYPES.SECONDARYTYPE=0 AND (... LIKE @SearchString OR ...)".
				if(pSearchString != string.Empty)
				{
					where += (where == string.Empty ? " WHERE " : " AND ") + "(" +
						"MASTERAIRCRAFTTYPES.MODEL_NORMALIZED LIKE @SearchString OR " + 
						"MASTERAIRCRAFTTYPES.ABBREVIATION_NORMALIZED LIKE @SearchString OR " +
						"MASTERAIRCRAFTTYPES.ICAO_NORMALIZED LIKE @SearchString OR " +
						"MASTERAIRCRAFTTYPES.IATA_NORMALIZED LIKE @SearchString OR " +
						"MASTERAIRCRAFTTYPES.FAA_NORMALIZED LIKE @SearchString" + 
						(pManufacturerName == string.Empty ? " OR MASTERMANUFACTURERS.MANUFACTURER_NORMALIZED LIKE @SearchString" : string.Empty) + " OR " + 
						"MASTERAIRCRAFTTYPES.MASTERAIRCRAFTTYPEID IN (SELECT MASTERAIRCRAFTTYPEID FROM MASTERAIRCRAFTTYPEALIASES WHERE ALIAS_NORMALIZED LIKE @SearchString))";
				}
				// The manufacturer filter compares the raw MANUFACTURER column, not its normalized
				// copy. Its parameter is passed without added % wildcards, so it matches only the
				// whole name unless the caller includes LIKE wildcards.
				if(pManufacturerName != string.Empty)
				{
					where += (where == string.Empty ? " WHERE " : " AND ") + "MASTERMANUFACTURERS.MANUFACTURER LIKE @ManufacturerName";
				}
				string query = baseSqlQuery + where;
				query += " ORDER BY MASTERMANUFACTURERS.MANUFACTURER, MASTERAIRCRAFTTYPES.MODEL";
				// Both parameters are supplied on every call, even when their conditions are
				// absent. The search text is wrapped as "%text%", so it matches anywhere inside a
				// normalized value: "X1" becomes "%X1%" and matches a model normalized as "AX12".
				return CSDatabase.Context["RALREVIA"].RunQuery<ListEntry>(query, "@SearchString", "%" + pSearchString + "%", "@ManufacturerName", pManufacturerName);
			}
		}
	}
}
