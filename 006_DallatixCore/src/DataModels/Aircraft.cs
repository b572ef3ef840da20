/*
 * Stores one aircraft record of the AIRCRAFT table through Vici.CoolStorage and exposes each
 * column as a property read and written with GetField and SetField. A saving hook registered once
 * in the static constructor updates LASTTOUCHED. For export, EnsureListedIn gathers the aircraft,
 * its aircraft type and its airline into a dictionary keyed by GLOBALID, and
 * AppendAsChildToXmlElement writes every column as a CDATA child of a DATAITEM element. Derived
 * properties such as CatClassParade and IsMultiEngineAircraft combine the flag columns into a code
 * string or a yes/no answer. The nested ListEntry runs hand-written joins over AIRCRAFT,
 * AIRCRAFTTYPES, MANUFACTURERS and TEXTLOOKUP to return lightweight rows, while the static bulk
 * methods load, change and save aircraft one id at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Drawing.Design;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{   
	/// <summary>
	/// Maps to the AIRCRAFT table with an int primary key. Because it implements IActionLoggable,
	/// an aircraft can be stored in the same Dictionary&lt;string, IActionLoggable&gt; that
	/// EnsureListedIn fills with its related type and airline.
	/// </summary>
	[MapTo("AIRCRAFT")] 
	public class Aircraft : CSObject<Aircraft, int>, IActionLoggable 
	{
		/// <summary>
		/// Holds the delegate subscribed to the class-wide AnyObjectSaving event. It is static, so
		/// one handler serves every Aircraft instance, and it is assigned only inside the static
		/// constructor.
		/// </summary>
		static ObjectWriteEventHandler<Aircraft> aw;
		
		/// <summary>
		/// Names the bulk operations offered by this class. Every member except NoAction matches a
		/// static method below: Delete to DeleteAircraftWithId, CapitalizeRegistrations to
		/// CapitalizeRegistration, and the rest by the same name.
		/// </summary>
		public enum Action
		{
			/// <summary>
			/// As the first member, NoAction has the underlying value 0, so it is also the value of
			/// an Action variable that was never assigned.
			/// </summary>
			NoAction,
			Delete,
			AssignAircraftType,
			AssignAirline,
			AddRegistrationPrefix,
			RemoveRegistrationPrefix,
			CapitalizeRegistrations
		}

		/// <summary>
		/// Picks the ORDER BY clause, and for ByLastUsed an extra join, in ListEntry.Search and
		/// ListEntry.FilterBy. The two methods do not treat every member the same way; see their
		/// switch statements.
		/// </summary>
		public enum OrderVariation
		{
			/// <summary>
			/// The only variation that changes the FROM part of the query: it adds a LEFT JOIN to
			/// CACHE so that CACHE.CACHEORDINAL can be used for ordering.
			/// </summary>
			ByLastUsed,
			Alphabetically,
			ByAirline,
			ByType,
			/// <summary>
			/// Search has no case for this member, so it falls to the default ordering by
			/// registration. In FilterBy, which uses it as the default, no ORDER BY is appended and
			/// row order is left to the database.
			/// </summary>
			AnotherOrder
		}
		
		/// <summary>
		/// Does no setup of its own beyond the CoolStorage base constructor; PopulateDefaultValues
		/// is the member that gives every column an explicit starting value.
		/// </summary>
		public Aircraft()
			: base()
		{
			
		}

		/// <summary>
		/// A static constructor runs once per type before the first use of Aircraft. The field aw
		/// therefore starts out null here, so the check below is true on that single run and the
		/// handler is subscribed exactly once.
		/// </summary>
		static Aircraft()
		{
			if (aw == null)
			{
				aw = delegate (Aircraft sender, ObjectWriteEventArgs e)
					{
						// Only a record with unsaved changes gets a new timestamp, so saving an
						// unchanged aircraft leaves LASTTOUCHED as it was. The UTC clock is used,
						// so stored values do not depend on the machine's time zone.
						if (sender.IsDirty)
						{
							sender.LASTTOUCHED = DateTime.UtcNow;
						}
					};
			}

			// Subscribing to the static AnyObjectSaving event applies the handler to every
			// Aircraft that is saved, not just one instance.
			AnyObjectSaving += aw;
		}

		/// <summary>
		/// Adds this aircraft and, recursively, the objects it references to a dictionary keyed by
		/// GLOBALID. The shared dictionary is both the result and the record of which objects were
		/// already visited, so one call covers the aircraft together with its type and airline.
		/// </summary>
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// An aircraft whose GLOBALID is already a key is skipped entirely, including its
			// references. This stops repeated work when many aircraft share one type or airline.
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
			{
				// The entry is stored before the related objects are visited. If a reference chain
				// ever leads back to this aircraft, the key check above then ends the recursion.
				pObjectListDictionary[this.GLOBALID] = this;
				// AircraftType and Airline are optional many-to-one relations and can be null, so
				// each is visited only when set.
				if (this.AircraftType != null)
				{
					this.AircraftType.EnsureListedIn(pObjectListDictionary);
				}
				if (this.Airline != null)
				{
					this.Airline.EnsureListedIn(pObjectListDictionary);
				}
			}
		}

		/// <summary>
		/// Builds one DATAITEM element holding every column of this aircraft and attaches it under
		/// pObjectListElement. Each value goes through DataManager.ToXmlString and is wrapped in a
		/// CDATA section, so its text is not parsed as markup. Elements follow a fixed order, with
		/// tag names taken from the column names.
		/// </summary>
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
		{
			// The WHAT attribute marks the kind of record, so a reader can tell aircraft items
			// apart from other DATAITEM entries in the same list.
			XmlElement element = pDocument.CreateElement("DATAITEM");
			element.SetAttribute("WHAT", "AIRCRAFT");

			// The exported identity is GLOBALID under its column name. The numeric ID is not
			// written.
			XmlElement global_id = pDocument.CreateElement("GLOBALID_OF_AIRCRAFTID");
			global_id.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
			element.AppendChild(global_id);

			XmlElement registration = pDocument.CreateElement("REGISTRATION");
			registration.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Registration)));
			element.AppendChild(registration);

			XmlElement aircraft_type_id = pDocument.CreateElement("AIRCRAFTTYPEID");
			// The cast selects the IActionLoggable overload of DataManager.ToXmlString for the
			// related aircraft type, rather than writing the object through some other overload.
			// The type itself is exported as its own item once EnsureListedIn has collected it.
			aircraft_type_id.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)this.AircraftType)));
			element.AppendChild(aircraft_type_id);

			XmlElement description = pDocument.CreateElement("DESCRIPTION");
			description.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Description)));
			element.AppendChild(description);

			// From here to ISSPACE, each flag column repeats the same three steps: create an
			// element named after the column, fill it with the CDATA text of the bool, and append
			// it. A new flag column needs a block here, a property, and a line in
			// PopulateDefaultValues.
			XmlElement isairplane = pDocument.CreateElement("ISAIRPLANE");
			isairplane.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAIRPLANE)));
			element.AppendChild(isairplane);

			XmlElement ishelicopter = pDocument.CreateElement("ISHELICOPTER");
			ishelicopter.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHELICOPTER)));
			element.AppendChild(ishelicopter);

			XmlElement isgyroplane = pDocument.CreateElement("ISGYROPLANE");
			isgyroplane.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGYROPLANE)));
			element.AppendChild(isgyroplane);

			XmlElement isglider = pDocument.CreateElement("ISGLIDER");
			isglider.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGLIDER)));
			element.AppendChild(isglider);

			XmlElement isballoon = pDocument.CreateElement("ISBALLOON");
			isballoon.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBALLOON)));
			element.AppendChild(isballoon);

			XmlElement isgas_balloon = pDocument.CreateElement("ISGAS_BALLOON");
			isgas_balloon.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGAS_BALLOON)));
			element.AppendChild(isgas_balloon);

			XmlElement ishot_air_balloon = pDocument.CreateElement("ISHOT_AIR_BALLOON");
			ishot_air_balloon.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHOT_AIR_BALLOON)));
			element.AppendChild(ishot_air_balloon);

			XmlElement issingle_engine = pDocument.CreateElement("ISSINGLE_ENGINE");
			issingle_engine.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSINGLE_ENGINE)));
			element.AppendChild(issingle_engine);

			XmlElement ismulti_engine = pDocument.CreateElement("ISMULTI_ENGINE");
			ismulti_engine.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMULTI_ENGINE)));
			element.AppendChild(ismulti_engine);

			XmlElement isturbine = pDocument.CreateElement("ISTURBINE");
			isturbine.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBINE)));
			element.AppendChild(isturbine);

			XmlElement isreciprocating_engine = pDocument.CreateElement("ISRECIPROCATING_ENGINE");
			isreciprocating_engine.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRECIPROCATING_ENGINE)));
			element.AppendChild(isreciprocating_engine);

			XmlElement isretractable = pDocument.CreateElement("ISRETRACTABLE");
			isretractable.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRETRACTABLE)));
			element.AppendChild(isretractable);

			XmlElement iscomplex = pDocument.CreateElement("ISCOMPLEX");
			iscomplex.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCOMPLEX)));
			element.AppendChild(iscomplex);

			XmlElement ismicrolight = pDocument.CreateElement("ISMICROLIGHT");
			ismicrolight.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMICROLIGHT)));
			element.AppendChild(ismicrolight);

			XmlElement isultralight = pDocument.CreateElement("ISULTRALIGHT");
			isultralight.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISULTRALIGHT)));
			element.AppendChild(isultralight);

			XmlElement istricycle_gear = pDocument.CreateElement("ISTRICYCLE_GEAR");
			istricycle_gear.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTRICYCLE_GEAR)));
			element.AppendChild(istricycle_gear);

			XmlElement ison_skis = pDocument.CreateElement("ISON_SKIS");
			ison_skis.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISON_SKIS)));
			element.AppendChild(ison_skis);

			XmlElement istailwheel = pDocument.CreateElement("ISTAILWHEEL");
			istailwheel.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTAILWHEEL)));
			element.AppendChild(istailwheel);

			XmlElement isbiplane = pDocument.CreateElement("ISBIPLANE");
			isbiplane.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBIPLANE)));
			element.AppendChild(isbiplane);

			XmlElement isblimp = pDocument.CreateElement("ISBLIMP");
			isblimp.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBLIMP)));
			element.AppendChild(isblimp);

			XmlElement isairship = pDocument.CreateElement("ISAIRSHIP");
			isairship.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAIRSHIP)));
			element.AppendChild(isairship);

			XmlElement issea = pDocument.CreateElement("ISSEA");
			issea.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSEA)));
			element.AppendChild(issea);

			XmlElement ison_floats = pDocument.CreateElement("ISON_FLOATS");
			ison_floats.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISON_FLOATS)));
			element.AppendChild(ison_floats);

			XmlElement isrequires_type_rating = pDocument.CreateElement("ISREQUIRES_TYPE_RATING");
			isrequires_type_rating.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISREQUIRES_TYPE_RATING)));
			element.AppendChild(isrequires_type_rating);

			XmlElement isradial_engine = pDocument.CreateElement("ISRADIAL_ENGINE");
			isradial_engine.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRADIAL_ENGINE)));
			element.AppendChild(isradial_engine);

			XmlElement isfuel_injected = pDocument.CreateElement("ISFUEL_INJECTED");
			isfuel_injected.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFUEL_INJECTED)));
			element.AppendChild(isfuel_injected);

			XmlElement isconstant_speed_propeller = pDocument.CreateElement("ISCONSTANT_SPEED_PROPELLER");
			isconstant_speed_propeller.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCONSTANT_SPEED_PROPELLER)));
			element.AppendChild(isconstant_speed_propeller);

			XmlElement isturbocharged = pDocument.CreateElement("ISTURBOCHARGED");
			isturbocharged.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOCHARGED)));
			element.AppendChild(isturbocharged);

			XmlElement isturboprop = pDocument.CreateElement("ISTURBOPROP");
			isturboprop.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOPROP)));
			element.AppendChild(isturboprop);

			XmlElement isturbojet = pDocument.CreateElement("ISTURBOJET");
			isturbojet.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOJET)));
			element.AppendChild(isturbojet);

			XmlElement isairliner = pDocument.CreateElement("ISAIRLINER");
			isairliner.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAIRLINER)));
			element.AppendChild(isairliner);

			XmlElement ispressurized = pDocument.CreateElement("ISPRESSURIZED");
			ispressurized.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISPRESSURIZED)));
			element.AppendChild(ispressurized);

			XmlElement isexperimental = pDocument.CreateElement("ISEXPERIMENTAL");
			isexperimental.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISEXPERIMENTAL)));
			element.AppendChild(isexperimental);

			XmlElement isaerobatic = pDocument.CreateElement("ISAEROBATIC");
			isaerobatic.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAEROBATIC)));
			element.AppendChild(isaerobatic);

			XmlElement isagricultural = pDocument.CreateElement("ISAGRICULTURAL");
			isagricultural.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAGRICULTURAL)));
			element.AppendChild(isagricultural);

			XmlElement isfire_fighter = pDocument.CreateElement("ISFIRE_FIGHTER");
			isfire_fighter.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFIRE_FIGHTER)));
			element.AppendChild(isfire_fighter);

			XmlElement iswarbird = pDocument.CreateElement("ISWARBIRD");
			iswarbird.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWARBIRD)));
			element.AppendChild(iswarbird);

			XmlElement ishistorical_aircraft = pDocument.CreateElement("ISHISTORICAL_AIRCRAFT");
			ishistorical_aircraft.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHISTORICAL_AIRCRAFT)));
			element.AppendChild(ishistorical_aircraft);

			XmlElement ismilitary = pDocument.CreateElement("ISMILITARY");
			ismilitary.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMILITARY)));
			element.AppendChild(ismilitary);

			XmlElement isfighter = pDocument.CreateElement("ISFIGHTER");
			isfighter.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFIGHTER)));
			element.AppendChild(isfighter);

			XmlElement istube_and_fabric = pDocument.CreateElement("ISTUBE_AND_FABRIC");
			istube_and_fabric.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTUBE_AND_FABRIC)));
			element.AppendChild(istube_and_fabric);

			XmlElement ishigh_wing = pDocument.CreateElement("ISHIGH_WING");
			ishigh_wing.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHIGH_WING)));
			element.AppendChild(ishigh_wing);

			XmlElement islow_wing = pDocument.CreateElement("ISLOW_WING");
			islow_wing.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISLOW_WING)));
			element.AppendChild(islow_wing);

			XmlElement island = pDocument.CreateElement("ISLAND");
			island.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISLAND)));
			element.AppendChild(island);

			XmlElement istwo_engines = pDocument.CreateElement("ISTWO_ENGINES");
			istwo_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTWO_ENGINES)));
			element.AppendChild(istwo_engines);

			XmlElement isthree_engines = pDocument.CreateElement("ISTHREE_ENGINES");
			isthree_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTHREE_ENGINES)));
			element.AppendChild(isthree_engines);

			XmlElement isfour_engines = pDocument.CreateElement("ISFOUR_ENGINES");
			isfour_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFOUR_ENGINES)));
			element.AppendChild(isfour_engines);

			XmlElement isfms = pDocument.CreateElement("ISFMS");
			isfms.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFMS)));
			element.AppendChild(isfms);

			XmlElement isefis = pDocument.CreateElement("ISEFIS");
			isefis.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISEFIS)));
			element.AppendChild(isefis);

			// The four weight-range flags are separate columns, each exported independently.
			// Nothing in this file makes them exclusive of one another.
			XmlElement isweighs_under_12500 = pDocument.CreateElement("ISWEIGHS_UNDER_12500");
			isweighs_under_12500.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHS_UNDER_12500)));
			element.AppendChild(isweighs_under_12500);

			XmlElement isweighs_12500_to_41000 = pDocument.CreateElement("ISWEIGHS_12500_TO_41000");
			isweighs_12500_to_41000.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHS_12500_TO_41000)));
			element.AppendChild(isweighs_12500_to_41000);

			XmlElement isweighs_41000_to_255000 = pDocument.CreateElement("ISWEIGHS_41000_TO_255000");
			isweighs_41000_to_255000.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHS_41000_TO_255000)));
			element.AppendChild(isweighs_41000_to_255000);

			XmlElement isweighs_over_255000 = pDocument.CreateElement("ISWEIGHS_OVER_255000");
			isweighs_over_255000.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHS_OVER_255000)));
			element.AppendChild(isweighs_over_255000);

			XmlElement ispowered_lift = pDocument.CreateElement("ISPOWERED_LIFT");
			ispowered_lift.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISPOWERED_LIFT)));
			element.AppendChild(ispowered_lift);

			XmlElement ismotor_glider = pDocument.CreateElement("ISMOTOR_GLIDER");
			ismotor_glider.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMOTOR_GLIDER)));
			element.AppendChild(ismotor_glider);

			XmlElement issimulator = pDocument.CreateElement("ISSIMULATOR");
			issimulator.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATOR)));
			element.AppendChild(issimulator);

			// The numbered custom flags are exported under their column names exactly as they
			// stand, with three underscores.
			XmlElement is___custom1 = pDocument.CreateElement("IS___CUSTOM1");
			is___custom1.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM1)));
			element.AppendChild(is___custom1);

			XmlElement is___custom2 = pDocument.CreateElement("IS___CUSTOM2");
			is___custom2.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM2)));
			element.AppendChild(is___custom2);

			XmlElement is___custom3 = pDocument.CreateElement("IS___CUSTOM3");
			is___custom3.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM3)));
			element.AppendChild(is___custom3);

			XmlElement is___custom4 = pDocument.CreateElement("IS___CUSTOM4");
			is___custom4.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM4)));
			element.AppendChild(is___custom4);

			XmlElement is___custom5 = pDocument.CreateElement("IS___CUSTOM5");
			is___custom5.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM5)));
			element.AppendChild(is___custom5);

			XmlElement ishigh_performance = pDocument.CreateElement("ISHIGH_PERFORMANCE");
			ishigh_performance.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHIGH_PERFORMANCE)));
			element.AppendChild(ishigh_performance);

			XmlElement ismulticrew = pDocument.CreateElement("ISMULTICREW");
			ismulticrew.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMULTICREW)));
			element.AppendChild(ismulticrew);

			XmlElement is___custom6 = pDocument.CreateElement("IS___CUSTOM6");
			is___custom6.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM6)));
			element.AppendChild(is___custom6);

			XmlElement is___custom7 = pDocument.CreateElement("IS___CUSTOM7");
			is___custom7.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM7)));
			element.AppendChild(is___custom7);

			XmlElement is___custom8 = pDocument.CreateElement("IS___CUSTOM8");
			is___custom8.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM8)));
			element.AppendChild(is___custom8);

			XmlElement is___custom9 = pDocument.CreateElement("IS___CUSTOM9");
			is___custom9.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM9)));
			element.AppendChild(is___custom9);

			// The element is named ISTETHEREDBALLOON to match the column in the property's MapTo
			// attribute, not the underscored local variable name.
			XmlElement istethered_balloon = pDocument.CreateElement("ISTETHEREDBALLOON");
			istethered_balloon.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTETHEREDBALLOON)));
			element.AppendChild(istethered_balloon);

			XmlElement isrigid_airship = pDocument.CreateElement("ISRIGID_AIRSHIP");
			isrigid_airship.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRIGID_AIRSHIP)));
			element.AppendChild(isrigid_airship);

			XmlElement issemi_rigid_airship = pDocument.CreateElement("ISSEMI_RIGID_AIRSHIP");
			issemi_rigid_airship.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSEMI_RIGID_AIRSHIP)));
			element.AppendChild(issemi_rigid_airship);

			XmlElement issimulatorlevela = pDocument.CreateElement("ISSIMULATORLEVELA");
			issimulatorlevela.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATORLEVELA)));
			element.AppendChild(issimulatorlevela);

			XmlElement issimulatorlevelb = pDocument.CreateElement("ISSIMULATORLEVELB");
			issimulatorlevelb.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATORLEVELB)));
			element.AppendChild(issimulatorlevelb);

			XmlElement issimulatorlevelc = pDocument.CreateElement("ISSIMULATORLEVELC");
			issimulatorlevelc.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATORLEVELC)));
			element.AppendChild(issimulatorlevelc);

			XmlElement issimulatorleveld = pDocument.CreateElement("ISSIMULATORLEVELD");
			issimulatorleveld.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATORLEVELD)));
			element.AppendChild(issimulatorleveld);

			XmlElement ispowered_parachute = pDocument.CreateElement("ISPOWEREDPARACHUTE");
			ispowered_parachute.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISPOWEREDPARACHUTE)));
			element.AppendChild(ispowered_parachute);

			XmlElement isweight_shift_control = pDocument.CreateElement("ISWEIGHT_SHIFT_CONTROL");
			isweight_shift_control.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHT_SHIFT_CONTROL)));
			element.AppendChild(isweight_shift_control);

			XmlElement ispcatd = pDocument.CreateElement("ISPCATD");
			ispcatd.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISPCATD)));
			element.AppendChild(ispcatd);

			XmlElement isuav = pDocument.CreateElement("ISUAV");
			isuav.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISUAV)));
			element.AppendChild(isuav);

			XmlElement isvtol = pDocument.CreateElement("ISVTOL");
			isvtol.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISVTOL)));
			element.AppendChild(isvtol);

			XmlElement isstol = pDocument.CreateElement("ISSTOL");
			isstol.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSTOL)));
			element.AppendChild(isstol);

			XmlElement iscarburator = pDocument.CreateElement("ISCARBURATOR");
			iscarburator.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCARBURATOR)));
			element.AppendChild(iscarburator);

			XmlElement isturbonormalized = pDocument.CreateElement("ISTURBONORMALIZED");
			isturbonormalized.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBONORMALIZED)));
			element.AppendChild(isturbonormalized);

			XmlElement isturbofan = pDocument.CreateElement("ISTURBOFAN");
			isturbofan.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOFAN)));
			element.AppendChild(isturbofan);

			XmlElement isturboshaft = pDocument.CreateElement("ISTURBOSHAFT");
			isturboshaft.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOSHAFT)));
			element.AppendChild(isturboshaft);

			XmlElement isrocket = pDocument.CreateElement("ISROCKET");
			isrocket.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISROCKET)));
			element.AppendChild(isrocket);

			XmlElement isramjet = pDocument.CreateElement("ISRAMJET");
			isramjet.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRAMJET)));
			element.AppendChild(isramjet);

			XmlElement isdiesel = pDocument.CreateElement("ISDIESEL");
			isdiesel.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISDIESEL)));
			element.AppendChild(isdiesel);

			XmlElement iselectric = pDocument.CreateElement("ISELECTRIC");
			iselectric.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISELECTRIC)));
			element.AppendChild(iselectric);

			XmlElement issolar = pDocument.CreateElement("ISSOLAR");
			issolar.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSOLAR)));
			element.AppendChild(issolar);

			XmlElement isfadec = pDocument.CreateElement("ISFADEC");
			isfadec.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFADEC)));
			element.AppendChild(isfadec);

			XmlElement isapu = pDocument.CreateElement("ISAPU");
			isapu.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAPU)));
			element.AppendChild(isapu);

			XmlElement isautopilot = pDocument.CreateElement("ISAUTOPILOT");
			isautopilot.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAUTOPILOT)));
			element.AppendChild(isautopilot);

			XmlElement iscdu = pDocument.CreateElement("ISCDU");
			iscdu.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCDU)));
			element.AppendChild(iscdu);

			XmlElement isflight_director = pDocument.CreateElement("ISFLIGHT_DIRECTOR");
			isflight_director.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFLIGHT_DIRECTOR)));
			element.AppendChild(isflight_director);

			XmlElement isglass_cockpit = pDocument.CreateElement("ISGLASS_COCKPIT");
			isglass_cockpit.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGLASS_COCKPIT)));
			element.AppendChild(isglass_cockpit);

			XmlElement istaa = pDocument.CreateElement("ISTAA");
			istaa.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTAA)));
			element.AppendChild(istaa);

			XmlElement isvfr_gps = pDocument.CreateElement("ISVFR_GPS");
			isvfr_gps.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISVFR_GPS)));
			element.AppendChild(isvfr_gps);

			XmlElement isifr_gps = pDocument.CreateElement("ISIFR_GPS");
			isifr_gps.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISIFR_GPS)));
			element.AppendChild(isifr_gps);

			XmlElement iswaas = pDocument.CreateElement("ISWAAS");
			iswaas.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWAAS)));
			element.AppendChild(iswaas);

			XmlElement isflir = pDocument.CreateElement("ISFLIR");
			isflir.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFLIR)));
			element.AppendChild(isflir);

			XmlElement isradar_alimeter = pDocument.CreateElement("ISRADAR_ALIMETER");
			isradar_alimeter.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRADAR_ALIMETER)));
			element.AppendChild(isradar_alimeter);

			XmlElement isgnss = pDocument.CreateElement("ISGNSS");
			isgnss.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGNSS)));
			element.AppendChild(isgnss);

			XmlElement ishud = pDocument.CreateElement("ISHUD");
			ishud.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHUD)));
			element.AppendChild(ishud);

			XmlElement isils_cat_ii = pDocument.CreateElement("ISILS_CAT_II");
			isils_cat_ii.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_II)));
			element.AppendChild(isils_cat_ii);

			XmlElement isils_cat_iii = pDocument.CreateElement("ISILS_CAT_III");
			isils_cat_iii.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_III)));
			element.AppendChild(isils_cat_iii);

			XmlElement isils_cat_iiia = pDocument.CreateElement("ISILS_CAT_IIIA");
			isils_cat_iiia.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_IIIA)));
			element.AppendChild(isils_cat_iiia);

			XmlElement isils_cat_iiib = pDocument.CreateElement("ISILS_CAT_IIIB");
			isils_cat_iiib.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_IIIB)));
			element.AppendChild(isils_cat_iiib);

			XmlElement isils_cat_iiic = pDocument.CreateElement("ISILS_CAT_IIIC");
			isils_cat_iiic.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_IIIC)));
			element.AppendChild(isils_cat_iiic);

			XmlElement issidestick = pDocument.CreateElement("ISSIDESTICK");
			issidestick.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIDESTICK)));
			element.AppendChild(issidestick);

			XmlElement ismel = pDocument.CreateElement("ISMEL");
			ismel.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMEL)));
			element.AppendChild(ismel);

			XmlElement isfive_engines = pDocument.CreateElement("ISFIVE_ENGINES");
			isfive_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFIVE_ENGINES)));
			element.AppendChild(isfive_engines);

			XmlElement issix_engines = pDocument.CreateElement("ISSIX_ENGINES");
			issix_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIX_ENGINES)));
			element.AppendChild(issix_engines);

			XmlElement isseven_engines = pDocument.CreateElement("ISSEVEN_ENGINES");
			isseven_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSEVEN_ENGINES)));
			element.AppendChild(isseven_engines);

			XmlElement iseight_engines = pDocument.CreateElement("ISEIGHT_ENGINES");
			iseight_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISEIGHT_ENGINES)));
			element.AppendChild(iseight_engines);

			XmlElement isnine_engines = pDocument.CreateElement("ISNINE_ENGINES");
			isnine_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISNINE_ENGINES)));
			element.AppendChild(isnine_engines);

			XmlElement isten_engines = pDocument.CreateElement("ISTEN_ENGINES");
			isten_engines.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTEN_ENGINES)));
			element.AppendChild(isten_engines);

			XmlElement isamphibian = pDocument.CreateElement("ISAMPHIBIAN");
			isamphibian.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAMPHIBIAN)));
			element.AppendChild(isamphibian);

			XmlElement ison_skids = pDocument.CreateElement("ISON_SKIDS");
			ison_skids.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISON_SKIDS)));
			element.AppendChild(ison_skids);

			XmlElement isflying_boat = pDocument.CreateElement("ISFLYING_BOAT");
			isflying_boat.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFLYING_BOAT)));
			element.AppendChild(isflying_boat);

			XmlElement iswidebody = pDocument.CreateElement("ISWIDEBODY");
			iswidebody.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWIDEBODY)));
			element.AppendChild(iswidebody);

			XmlElement iscomposite_fuselage = pDocument.CreateElement("ISCOMPOSITE_FUSELAGE");
			iscomposite_fuselage.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCOMPOSITE_FUSELAGE)));
			element.AppendChild(iscomposite_fuselage);

			XmlElement ishigh_cockpit = pDocument.CreateElement("ISHIGH_COCKPIT");
			ishigh_cockpit.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHIGH_COCKPIT)));
			element.AppendChild(ishigh_cockpit);

			XmlElement isballistic_parachute = pDocument.CreateElement("ISBALLISTIC_PARACHUTE");
			isballistic_parachute.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBALLISTIC_PARACHUTE)));
			element.AppendChild(isballistic_parachute);

			XmlElement isswing_wing = pDocument.CreateElement("ISSWING_WING");
			isswing_wing.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSWING_WING)));
			element.AppendChild(isswing_wing);

			XmlElement isornithopter = pDocument.CreateElement("ISORNITHOPTER");
			isornithopter.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISORNITHOPTER)));
			element.AppendChild(isornithopter);

			XmlElement isflaps = pDocument.CreateElement("ISFLAPS");
			isflaps.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFLAPS)));
			element.AppendChild(isflaps);

			XmlElement islsa = pDocument.CreateElement("ISLSA");
			islsa.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISLSA)));
			element.AppendChild(islsa);

			XmlElement isheavy = pDocument.CreateElement("ISHEAVY");
			isheavy.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHEAVY)));
			element.AppendChild(isheavy);

			XmlElement iscargo = pDocument.CreateElement("ISCARGO");
			iscargo.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCARGO)));
			element.AppendChild(iscargo);

			XmlElement iscorporate = pDocument.CreateElement("ISCORPORATE");
			iscorporate.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCORPORATE)));
			element.AppendChild(iscorporate);

			XmlElement isambulance = pDocument.CreateElement("ISAMBULANCE");
			isambulance.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAMBULANCE)));
			element.AppendChild(isambulance);

			XmlElement isnational_security = pDocument.CreateElement("ISNATIONAL_SECURITY");
			isnational_security.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISNATIONAL_SECURITY)));
			element.AppendChild(isnational_security);

			XmlElement islaw_enforcement = pDocument.CreateElement("ISLAW_ENFORCEMENT");
			islaw_enforcement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISLAW_ENFORCEMENT)));
			element.AppendChild(islaw_enforcement);

			XmlElement isborder_patrol = pDocument.CreateElement("ISBORDER_PATROL");
			isborder_patrol.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBORDER_PATROL)));
			element.AppendChild(isborder_patrol);

			XmlElement issearch_and_rescue = pDocument.CreateElement("ISSEARCH_AND_RESCUE");
			issearch_and_rescue.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSEARCH_AND_RESCUE)));
			element.AppendChild(issearch_and_rescue);

			XmlElement issigint = pDocument.CreateElement("ISSIGINT");
			issigint.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIGINT)));
			element.AppendChild(issigint);

			XmlElement isasw = pDocument.CreateElement("ISASW");
			isasw.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISASW)));
			element.AppendChild(isasw);

			XmlElement isaew = pDocument.CreateElement("ISAEW");
			isaew.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAEW)));
			element.AppendChild(isaew);

			XmlElement iscap = pDocument.CreateElement("ISCAP");
			iscap.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCAP)));
			element.AppendChild(iscap);

			XmlElement istanker = pDocument.CreateElement("ISTANKER");
			istanker.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTANKER)));
			element.AppendChild(istanker);

			XmlElement isutility = pDocument.CreateElement("ISUTILITY");
			isutility.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISUTILITY)));
			element.AppendChild(isutility);

			XmlElement isrestricted = pDocument.CreateElement("ISRESTRICTED");
			isrestricted.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRESTRICTED)));
			element.AppendChild(isrestricted);

			XmlElement isbanner_tow = pDocument.CreateElement("ISBANNER_TOW");
			isbanner_tow.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBANNER_TOW)));
			element.AppendChild(isbanner_tow);

			XmlElement istowplane = pDocument.CreateElement("ISTOWPLANE");
			istowplane.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTOWPLANE)));
			element.AppendChild(istowplane);

			XmlElement isspace = pDocument.CreateElement("ISSPACE");
			isspace.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSPACE)));
			element.AppendChild(isspace);

			// Like AircraftType, the airline is a related object. The IActionLoggable cast picks
			// the same ToXmlString overload used for the aircraft type.
			XmlElement airline = pDocument.CreateElement("AIRLINE");
			airline.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)this.Airline)));
			element.AppendChild(airline);

			XmlElement weight = pDocument.CreateElement("WEIGHT");
			weight.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Weight)));
			element.AppendChild(weight);

			// LASTTOUCHED is a nullable DateTime, so this call passes a DateTime? value to
			// ToXmlString.
			XmlElement lasttouched = pDocument.CreateElement("LASTTOUCHED");
			lasttouched.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.LASTTOUCHED)));
			element.AppendChild(lasttouched);

			XmlElement issummarizesseveral = pDocument.CreateElement("ISSUMMARIZESSEVERAL");
			issummarizesseveral.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSUMMARIZESSEVERAL)));
			element.AppendChild(issummarizesseveral);

			// The property is named Inactive, but the element uses the column name INACTIVE,
			// keeping all tag names equal to column names.
			XmlElement inactive = pDocument.CreateElement("INACTIVE");
			inactive.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Inactive)));
			element.AppendChild(inactive);


			// The finished element is attached only after all children are built. If an exception
			// occurs part way through, nothing partial is added to pObjectListElement.
			pObjectListElement.AppendChild(element);
		}

        /// <summary>
        /// The identity column is read-only here; its value comes from the database when the row is
        /// inserted. GetField uses the property name "ID", while MapTo links it to AIRCRAFTID.
        /// </summary>
        [Vici.CoolStorage.MapTo("AIRCRAFTID")]
        [Identity]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        /// <summary>
        /// The key for the EnsureListedIn dictionary and the identity written to XML. NullValue("")
        /// makes a NULL column read back as an empty string instead of null.
        /// </summary>
        [Vici.CoolStorage.MapTo("GLOBALID_OF_AIRCRAFTID")]
        [NullValue("")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

		/// <summary>
		/// NullValue("") matters to the static registration methods below: they call Length,
		/// ToUpperInvariant and Substring on this value, and a NULL column reaches them as an empty
		/// string.
		/// </summary>
		[MapTo("REGISTRATION")]
		[NullValue("")]
		public string Registration
		{
			get { return (string)GetField("Registration"); }
			set { SetField("Registration", value); }
		}

		/// <summary>
		/// Many-to-one link: the local AIRCRAFTTYPEID column holds the key of the AircraftType row.
		/// Reading it gives the related object or null, and assigning it changes only that key
		/// column.
		/// </summary>
		[ManyToOne(LocalKey = "AIRCRAFTTYPEID", ForeignKey = "AIRCRAFTTYPEID")]
		public AircraftType AircraftType
		{
			get { return (AircraftType)GetField("AircraftType"); }
			set { 
				SetField("AircraftType", value);
				
			}
		}

		/// <summary>
		/// Free text for the aircraft, with a NULL column read as an empty string.
		/// </summary>
		[MapTo("DESCRIPTION")]
		[NullValue("")]
		public string Description
		{
			get { return (string)GetField("Description"); }
			set { SetField("Description", value); }
		}

		/// <summary>
		/// Template for all flag properties: MapTo names the column, NullValue(false) makes a NULL
		/// column read as false so the (bool) cast on GetField's result does not fail, and the
		/// setter only passes the value to SetField.
		/// </summary>
		[MapTo("ISAIRPLANE")]
		[NullValue(false)]
		public bool ISAIRPLANE
		{
			get { return (bool)GetField("ISAIRPLANE"); }
			set { 
				SetField("ISAIRPLANE", value);
				
			}
		}

		[MapTo("ISHELICOPTER")]
		[NullValue(false)]
		public bool ISHELICOPTER
		{
			get { return (bool)GetField("ISHELICOPTER"); }
			set { 
				SetField("ISHELICOPTER", value);
				
			}
		}

		[MapTo("ISGYROPLANE")]
		[NullValue(false)]
		public bool ISGYROPLANE
		{
			get { return (bool)GetField("ISGYROPLANE"); }
			set { 
				SetField("ISGYROPLANE", value);
				
			}
		}

		[MapTo("ISGLIDER")]
		[NullValue(false)]
		public bool ISGLIDER
		{
			get { return (bool)GetField("ISGLIDER"); }
			set { 
				SetField("ISGLIDER", value);
				
			}
		}

		[MapTo("ISBALLOON")]
		[NullValue(false)]
		public bool ISBALLOON
		{
			get { return (bool)GetField("ISBALLOON"); }
			set { 
				SetField("ISBALLOON", value);
				
			}
		}

		[MapTo("ISGAS_BALLOON")]
		[NullValue(false)]
		public bool ISGAS_BALLOON
		{
			get { return (bool)GetField("ISGAS_BALLOON"); }
			set { 
				SetField("ISGAS_BALLOON", value);
				
			}
		}

		[MapTo("ISHOT_AIR_BALLOON")]
		[NullValue(false)]
		public bool ISHOT_AIR_BALLOON
		{
			get { return (bool)GetField("ISHOT_AIR_BALLOON"); }
			set { 
				SetField("ISHOT_AIR_BALLOON", value);
				
			}
		}

		/// <summary>
		/// Read by IsSingleEngineAircraft and by CatClassParade. Nothing here stops it being true
		/// together with the multi-engine or engine-count flags.
		/// </summary>
		[MapTo("ISSINGLE_ENGINE")]
		[NullValue(false)]
		public bool ISSINGLE_ENGINE
		{
			get { return (bool)GetField("ISSINGLE_ENGINE"); }
			set { 
				SetField("ISSINGLE_ENGINE", value);
				
			}
		}

		/// <summary>
		/// Only one of ten flags that IsMultiEngineAircraft checks. An aircraft can count as
		/// multi-engine with this left false.
		/// </summary>
		[MapTo("ISMULTI_ENGINE")]
		[NullValue(false)]
		public bool ISMULTI_ENGINE
		{
			get { return (bool)GetField("ISMULTI_ENGINE"); }
			set { 
				SetField("ISMULTI_ENGINE", value);
				
			}
		}

		[MapTo("ISTURBINE")]
		[NullValue(false)]
		public bool ISTURBINE
		{
			get { return (bool)GetField("ISTURBINE"); }
			set { 
				SetField("ISTURBINE", value);
				
			}
		}

		[MapTo("ISRECIPROCATING_ENGINE")]
		[NullValue(false)]
		public bool ISRECIPROCATING_ENGINE
		{
			get { return (bool)GetField("ISRECIPROCATING_ENGINE"); }
			set { 
				SetField("ISRECIPROCATING_ENGINE", value);
				
			}
		}

		[MapTo("ISRETRACTABLE")]
		[NullValue(false)]
		public bool ISRETRACTABLE
		{
			get { return (bool)GetField("ISRETRACTABLE"); }
			set { 
				SetField("ISRETRACTABLE", value);
				
			}
		}

		[MapTo("ISCOMPLEX")]
		[NullValue(false)]
		public bool ISCOMPLEX
		{
			get { return (bool)GetField("ISCOMPLEX"); }
			set { 
				SetField("ISCOMPLEX", value);
				
			}
		}

		[MapTo("ISMICROLIGHT")]
		[NullValue(false)]
		public bool ISMICROLIGHT
		{
			get { return (bool)GetField("ISMICROLIGHT"); }
			set { 
				SetField("ISMICROLIGHT", value);
				
			}
		}

		[MapTo("ISULTRALIGHT")]
		[NullValue(false)]
		public bool ISULTRALIGHT
		{
			get { return (bool)GetField("ISULTRALIGHT"); }
			set { 
				SetField("ISULTRALIGHT", value);
				
			}
		}

		[MapTo("ISTRICYCLE_GEAR")]
		[NullValue(false)]
		public bool ISTRICYCLE_GEAR
		{
			get { return (bool)GetField("ISTRICYCLE_GEAR"); }
			set { 
				SetField("ISTRICYCLE_GEAR", value);
				
			}
		}

		[MapTo("ISON_SKIS")]
		[NullValue(false)]
		public bool ISON_SKIS
		{
			get { return (bool)GetField("ISON_SKIS"); }
			set { 
				SetField("ISON_SKIS", value);
				
			}
		}

		[MapTo("ISTAILWHEEL")]
		[NullValue(false)]
		public bool ISTAILWHEEL
		{
			get { return (bool)GetField("ISTAILWHEEL"); }
			set { 
				SetField("ISTAILWHEEL", value);
				
			}
		}

		[MapTo("ISBIPLANE")]
		[NullValue(false)]
		public bool ISBIPLANE
		{
			get { return (bool)GetField("ISBIPLANE"); }
			set { 
				SetField("ISBIPLANE", value);
				
			}
		}

		[MapTo("ISBLIMP")]
		[NullValue(false)]
		public bool ISBLIMP
		{
			get { return (bool)GetField("ISBLIMP"); }
			set { 
				SetField("ISBLIMP", value);
				
			}
		}

		[MapTo("ISAIRSHIP")]
		[NullValue(false)]
		public bool ISAIRSHIP
		{
			get { return (bool)GetField("ISAIRSHIP"); }
			set { 
				SetField("ISAIRSHIP", value);
				
			}
		}

		/// <summary>
		/// Read with ISLAND in CatClassParade: sea alone gives one code letter, and sea plus land
		/// adds another.
		/// </summary>
		[MapTo("ISSEA")]
		[NullValue(false)]
		public bool ISSEA
		{
			get { return (bool)GetField("ISSEA"); }
			set { 
				SetField("ISSEA", value);
				
			}
		}

		[MapTo("ISON_FLOATS")]
		[NullValue(false)]
		public bool ISON_FLOATS
		{
			get { return (bool)GetField("ISON_FLOATS"); }
			set { 
				SetField("ISON_FLOATS", value);
				
			}
		}

		[MapTo("ISREQUIRES_TYPE_RATING")]
		[NullValue(false)]
		public bool ISREQUIRES_TYPE_RATING
		{
			get { return (bool)GetField("ISREQUIRES_TYPE_RATING"); }
			set { 
				SetField("ISREQUIRES_TYPE_RATING", value);
				
			}
		}

		[MapTo("ISRADIAL_ENGINE")]
		[NullValue(false)]
		public bool ISRADIAL_ENGINE
		{
			get { return (bool)GetField("ISRADIAL_ENGINE"); }
			set { 
				SetField("ISRADIAL_ENGINE", value);
				
			}
		}

		[MapTo("ISFUEL_INJECTED")]
		[NullValue(false)]
		public bool ISFUEL_INJECTED
		{
			get { return (bool)GetField("ISFUEL_INJECTED"); }
			set { 
				SetField("ISFUEL_INJECTED", value);
				
			}
		}

		[MapTo("ISCONSTANT_SPEED_PROPELLER")]
		[NullValue(false)]
		public bool ISCONSTANT_SPEED_PROPELLER
		{
			get { return (bool)GetField("ISCONSTANT_SPEED_PROPELLER"); }
			set { 
				SetField("ISCONSTANT_SPEED_PROPELLER", value);
				
			}
		}

		[MapTo("ISTURBOCHARGED")]
		[NullValue(false)]
		public bool ISTURBOCHARGED
		{
			get { return (bool)GetField("ISTURBOCHARGED"); }
			set { 
				SetField("ISTURBOCHARGED", value);
				
			}
		}

		[MapTo("ISTURBOPROP")]
		[NullValue(false)]
		public bool ISTURBOPROP
		{
			get { return (bool)GetField("ISTURBOPROP"); }
			set { 
				SetField("ISTURBOPROP", value);
				
			}
		}

		[MapTo("ISTURBOJET")]
		[NullValue(false)]
		public bool ISTURBOJET
		{
			get { return (bool)GetField("ISTURBOJET"); }
			set { 
				SetField("ISTURBOJET", value);
				
			}
		}

		[MapTo("ISAIRLINER")]
		[NullValue(false)]
		public bool ISAIRLINER
		{
			get { return (bool)GetField("ISAIRLINER"); }
			set { 
				SetField("ISAIRLINER", value);
				
			}
		}

		[MapTo("ISPRESSURIZED")]
		[NullValue(false)]
		public bool ISPRESSURIZED
		{
			get { return (bool)GetField("ISPRESSURIZED"); }
			set { 
				SetField("ISPRESSURIZED", value);
				
			}
		}

		[MapTo("ISEXPERIMENTAL")]
		[NullValue(false)]
		public bool ISEXPERIMENTAL
		{
			get { return (bool)GetField("ISEXPERIMENTAL"); }
			set { 
				SetField("ISEXPERIMENTAL", value);
				
			}
		}

		[MapTo("ISAEROBATIC")]
		[NullValue(false)]
		public bool ISAEROBATIC
		{
			get { return (bool)GetField("ISAEROBATIC"); }
			set { 
				SetField("ISAEROBATIC", value);
				
			}
		}

		[MapTo("ISAGRICULTURAL")]
		[NullValue(false)]
		public bool ISAGRICULTURAL
		{
			get { return (bool)GetField("ISAGRICULTURAL"); }
			set { 
				SetField("ISAGRICULTURAL", value);
				
			}
		}

		[MapTo("ISFIRE_FIGHTER")]
		[NullValue(false)]
		public bool ISFIRE_FIGHTER
		{
			get { return (bool)GetField("ISFIRE_FIGHTER"); }
			set { 
				SetField("ISFIRE_FIGHTER", value);
				
			}
		}

		[MapTo("ISWARBIRD")]
		[NullValue(false)]
		public bool ISWARBIRD
		{
			get { return (bool)GetField("ISWARBIRD"); }
			set { 
				SetField("ISWARBIRD", value);
				
			}
		}

		[MapTo("ISHISTORICAL_AIRCRAFT")]
		[NullValue(false)]
		public bool ISHISTORICAL_AIRCRAFT
		{
			get { return (bool)GetField("ISHISTORICAL_AIRCRAFT"); }
			set { 
				SetField("ISHISTORICAL_AIRCRAFT", value);
				
			}
		}

		[MapTo("ISMILITARY")]
		[NullValue(false)]
		public bool ISMILITARY
		{
			get { return (bool)GetField("ISMILITARY"); }
			set { 
				SetField("ISMILITARY", value);
				
			}
		}

		[MapTo("ISFIGHTER")]
		[NullValue(false)]
		public bool ISFIGHTER
		{
			get { return (bool)GetField("ISFIGHTER"); }
			set { 
				SetField("ISFIGHTER", value);
				
			}
		}

		[MapTo("ISTUBE_AND_FABRIC")]
		[NullValue(false)]
		public bool ISTUBE_AND_FABRIC
		{
			get { return (bool)GetField("ISTUBE_AND_FABRIC"); }
			set { 
				SetField("ISTUBE_AND_FABRIC", value);
				
			}
		}

		[MapTo("ISHIGH_WING")]
		[NullValue(false)]
		public bool ISHIGH_WING
		{
			get { return (bool)GetField("ISHIGH_WING"); }
			set { 
				SetField("ISHIGH_WING", value);
				
			}
		}

		[MapTo("ISLOW_WING")]
		[NullValue(false)]
		public bool ISLOW_WING
		{
			get { return (bool)GetField("ISLOW_WING"); }
			set { 
				SetField("ISLOW_WING", value);
				
			}
		}

		/// <summary>
		/// On its own this flag adds nothing in CatClassParade. It matters only together with
		/// ISSEA.
		/// </summary>
		[MapTo("ISLAND")]
		[NullValue(false)]
		public bool ISLAND
		{
			get { return (bool)GetField("ISLAND"); }
			set { 
				SetField("ISLAND", value);
				
			}
		}

		/// <summary>
		/// One of the engine-count flags, from two to ten, that each make IsMultiEngineAircraft
		/// true.
		/// </summary>
		[MapTo("ISTWO_ENGINES")]
		[NullValue(false)]
		public bool ISTWO_ENGINES
		{
			get { return (bool)GetField("ISTWO_ENGINES"); }
			set { 
				SetField("ISTWO_ENGINES", value);
				
			}
		}

		[MapTo("ISTHREE_ENGINES")]
		[NullValue(false)]
		public bool ISTHREE_ENGINES
		{
			get { return (bool)GetField("ISTHREE_ENGINES"); }
			set { 
				SetField("ISTHREE_ENGINES", value);
				
			}
		}

		[MapTo("ISFOUR_ENGINES")]
		[NullValue(false)]
		public bool ISFOUR_ENGINES
		{
			get { return (bool)GetField("ISFOUR_ENGINES"); }
			set { 
				SetField("ISFOUR_ENGINES", value);
				
			}
		}

		[MapTo("ISFMS")]
		[NullValue(false)]
		public bool ISFMS
		{
			get { return (bool)GetField("ISFMS"); }
			set { 
				SetField("ISFMS", value);
				
			}
		}

		[MapTo("ISEFIS")]
		[NullValue(false)]
		public bool ISEFIS
		{
			get { return (bool)GetField("ISEFIS"); }
			set { 
				SetField("ISEFIS", value);
				
			}
		}

		/// <summary>
		/// The weight-class flags are plain bools. There is no computed link between them and the
		/// Weight column.
		/// </summary>
		[MapTo("ISWEIGHS_UNDER_12500")]
		[NullValue(false)]
		public bool ISWEIGHS_UNDER_12500
		{
			get { return (bool)GetField("ISWEIGHS_UNDER_12500"); }
			set { 
				SetField("ISWEIGHS_UNDER_12500", value);
				
			}
		}

		[MapTo("ISWEIGHS_12500_TO_41000")]
		[NullValue(false)]
		public bool ISWEIGHS_12500_TO_41000
		{
			get { return (bool)GetField("ISWEIGHS_12500_TO_41000"); }
			set { 
				SetField("ISWEIGHS_12500_TO_41000", value);
				
			}
		}

		[MapTo("ISWEIGHS_41000_TO_255000")]
		[NullValue(false)]
		public bool ISWEIGHS_41000_TO_255000
		{
			get { return (bool)GetField("ISWEIGHS_41000_TO_255000"); }
			set { 
				SetField("ISWEIGHS_41000_TO_255000", value);
				
			}
		}

		[MapTo("ISWEIGHS_OVER_255000")]
		[NullValue(false)]
		public bool ISWEIGHS_OVER_255000
		{
			get { return (bool)GetField("ISWEIGHS_OVER_255000"); }
			set { 
				SetField("ISWEIGHS_OVER_255000", value);
				
			}
		}

		[MapTo("ISPOWERED_LIFT")]
		[NullValue(false)]
		public bool ISPOWERED_LIFT
		{
			get { return (bool)GetField("ISPOWERED_LIFT"); }
			set { 
				SetField("ISPOWERED_LIFT", value);
				
			}
		}

		/// <summary>
		/// IsGliderAircraft treats this flag and ISGLIDER alike.
		/// </summary>
		[MapTo("ISMOTOR_GLIDER")]
		[NullValue(false)]
		public bool ISMOTOR_GLIDER
		{
			get { return (bool)GetField("ISMOTOR_GLIDER"); }
			set { 
				SetField("ISMOTOR_GLIDER", value);
				
			}
		}

		/// <summary>
		/// One of the flag columns also returned by the ListEntry queries, so lists can show it
		/// without loading full Aircraft objects.
		/// </summary>
		[MapTo("ISSIMULATOR")]
		[NullValue(false)]
		public bool ISSIMULATOR
		{
			get { return (bool)GetField("ISSIMULATOR"); }
			set { 
				SetField("ISSIMULATOR", value);
				
			}
		}

		/// <summary>
		/// Custom flags are handled like every other flag, by position in the export and defaults,
		/// not by any meaning given in this file.
		/// </summary>
		[MapTo("IS___CUSTOM1")]
		[NullValue(false)]
		public bool IS___CUSTOM1
		{
			get { return (bool)GetField("IS___CUSTOM1"); }
			set { 
				SetField("IS___CUSTOM1", value);
				
			}
		}

		[MapTo("IS___CUSTOM2")]
		[NullValue(false)]
		public bool IS___CUSTOM2
		{
			get { return (bool)GetField("IS___CUSTOM2"); }
			set { 
				SetField("IS___CUSTOM2", value);
				
			}
		}

		[MapTo("IS___CUSTOM3")]
		[NullValue(false)]
		public bool IS___CUSTOM3
		{
			get { return (bool)GetField("IS___CUSTOM3"); }
			set { 
				SetField("IS___CUSTOM3", value);
				
			}
		}

		[MapTo("IS___CUSTOM4")]
		[NullValue(false)]
		public bool IS___CUSTOM4
		{
			get { return (bool)GetField("IS___CUSTOM4"); }
			set { 
				SetField("IS___CUSTOM4", value);
				
			}
		}

		[MapTo("IS___CUSTOM5")]
		[NullValue(false)]
		public bool IS___CUSTOM5
		{
			get { return (bool)GetField("IS___CUSTOM5"); }
			set { 
				SetField("IS___CUSTOM5", value);
				
			}
		}

		[MapTo("ISHIGH_PERFORMANCE")]
		[NullValue(false)]
		public bool ISHIGH_PERFORMANCE
		{
			get { return (bool)GetField("ISHIGH_PERFORMANCE"); }
			set { 
				SetField("ISHIGH_PERFORMANCE", value);
				
			}
		}

		/// <summary>
		/// Read through IsMultiCrewAircraft. AssignAircraftType uses that to decide whether a
		/// flight's configured multi-crew field gets the flight's total time or zero.
		/// </summary>
		[MapTo("ISMULTICREW")]
		[NullValue(false)]
		public bool ISMULTICREW
		{
			get { return (bool)GetField("ISMULTICREW"); }
			set { 
				SetField("ISMULTICREW", value);
				
			}
		}

		[MapTo("IS___CUSTOM6")]
		[NullValue(false)]
		public bool IS___CUSTOM6
		{
			get { return (bool)GetField("IS___CUSTOM6"); }
			set { 
				SetField("IS___CUSTOM6", value);
				
			}
		}

		[MapTo("IS___CUSTOM7")]
		[NullValue(false)]
		public bool IS___CUSTOM7
		{
			get { return (bool)GetField("IS___CUSTOM7"); }
			set { 
				SetField("IS___CUSTOM7", value);
				
			}
		}

		[MapTo("IS___CUSTOM8")]
		[NullValue(false)]
		public bool IS___CUSTOM8
		{
			get { return (bool)GetField("IS___CUSTOM8"); }
			set { 
				SetField("IS___CUSTOM8", value);
				
			}
		}

		[MapTo("IS___CUSTOM9")]
		[NullValue(false)]
		public bool IS___CUSTOM9
		{
			get { return (bool)GetField("IS___CUSTOM9"); }
			set { 
				SetField("IS___CUSTOM9", value);
				
			}
		}

		[MapTo("ISTETHEREDBALLOON")]
		[NullValue(false)]
		public bool ISTETHEREDBALLOON
		{
			get { return (bool)GetField("ISTETHEREDBALLOON"); }
			set { 
				SetField("ISTETHEREDBALLOON", value);
				
			}
		}

		[MapTo("ISRIGID_AIRSHIP")]
		[NullValue(false)]
		public bool ISRIGID_AIRSHIP
		{
			get { return (bool)GetField("ISRIGID_AIRSHIP"); }
			set { 
				SetField("ISRIGID_AIRSHIP", value);
				
			}
		}

		[MapTo("ISSEMI_RIGID_AIRSHIP")]
		[NullValue(false)]
		public bool ISSEMI_RIGID_AIRSHIP
		{
			get { return (bool)GetField("ISSEMI_RIGID_AIRSHIP"); }
			set { 
				SetField("ISSEMI_RIGID_AIRSHIP", value);
				
			}
		}

		[MapTo("ISSIMULATORLEVELA")]
		[NullValue(false)]
		public bool ISSIMULATORLEVELA
		{
			get { return (bool)GetField("ISSIMULATORLEVELA"); }
			set { 
				SetField("ISSIMULATORLEVELA", value);
				
			}
		}

		[MapTo("ISSIMULATORLEVELB")]
		[NullValue(false)]
		public bool ISSIMULATORLEVELB
		{
			get { return (bool)GetField("ISSIMULATORLEVELB"); }
			set { 
				SetField("ISSIMULATORLEVELB", value);
				
			}
		}

		[MapTo("ISSIMULATORLEVELC")]
		[NullValue(false)]
		public bool ISSIMULATORLEVELC
		{
			get { return (bool)GetField("ISSIMULATORLEVELC"); }
			set { 
				SetField("ISSIMULATORLEVELC", value);
				
			}
		}

		[MapTo("ISSIMULATORLEVELD")]
		[NullValue(false)]
		public bool ISSIMULATORLEVELD
		{
			get { return (bool)GetField("ISSIMULATORLEVELD"); }
			set { 
				SetField("ISSIMULATORLEVELD", value);
				
			}
		}

		[MapTo("ISPOWEREDPARACHUTE")]
		[NullValue(false)]
		public bool ISPOWEREDPARACHUTE
		{
			get { return (bool)GetField("ISPOWEREDPARACHUTE"); }
			set { 
				SetField("ISPOWEREDPARACHUTE", value);
				
			}
		}

		[MapTo("ISWEIGHT_SHIFT_CONTROL")]
		[NullValue(false)]
		public bool ISWEIGHT_SHIFT_CONTROL
		{
			get { return (bool)GetField("ISWEIGHT_SHIFT_CONTROL"); }
			set { 
				SetField("ISWEIGHT_SHIFT_CONTROL", value);
				
			}
		}

		/// <summary>
		/// Another flag copied into ListEntry rows by the list queries.
		/// </summary>
		[MapTo("ISPCATD")]
		[NullValue(false)]
		public bool ISPCATD
		{
			get { return (bool)GetField("ISPCATD"); }
			set { 
				SetField("ISPCATD", value);
				
			}
		}

		[MapTo("ISUAV")]
		[NullValue(false)]
		public bool ISUAV
		{
			get { return (bool)GetField("ISUAV"); }
			set { 
				SetField("ISUAV", value);
				
			}
		}

		[MapTo("ISVTOL")]
		[NullValue(false)]
		public bool ISVTOL
		{
			get { return (bool)GetField("ISVTOL"); }
			set { 
				SetField("ISVTOL", value);
				
			}
		}

		[MapTo("ISSTOL")]
		[NullValue(false)]
		public bool ISSTOL
		{
			get { return (bool)GetField("ISSTOL"); }
			set { 
				SetField("ISSTOL", value);
				
			}
		}

		[MapTo("ISCARBURATOR")]
		[NullValue(false)]
		public bool ISCARBURATOR
		{
			get { return (bool)GetField("ISCARBURATOR"); }
			set { 
				SetField("ISCARBURATOR", value);
				
			}
		}

		[MapTo("ISTURBONORMALIZED")]
		[NullValue(false)]
		public bool ISTURBONORMALIZED
		{
			get { return (bool)GetField("ISTURBONORMALIZED"); }
			set { 
				SetField("ISTURBONORMALIZED", value);
				
			}
		}

		[MapTo("ISTURBOFAN")]
		[NullValue(false)]
		public bool ISTURBOFAN
		{
			get { return (bool)GetField("ISTURBOFAN"); }
			set { 
				SetField("ISTURBOFAN", value);
				
			}
		}

		[MapTo("ISTURBOSHAFT")]
		[NullValue(false)]
		public bool ISTURBOSHAFT
		{
			get { return (bool)GetField("ISTURBOSHAFT"); }
			set { 
				SetField("ISTURBOSHAFT", value);
				
			}
		}

		[MapTo("ISROCKET")]
		[NullValue(false)]
		public bool ISROCKET
		{
			get { return (bool)GetField("ISROCKET"); }
			set { 
				SetField("ISROCKET", value);
				
			}
		}

		[MapTo("ISRAMJET")]
		[NullValue(false)]
		public bool ISRAMJET
		{
			get { return (bool)GetField("ISRAMJET"); }
			set { 
				SetField("ISRAMJET", value);
				
			}
		}

		[MapTo("ISDIESEL")]
		[NullValue(false)]
		public bool ISDIESEL
		{
			get { return (bool)GetField("ISDIESEL"); }
			set { 
				SetField("ISDIESEL", value);
				
			}
		}

		[MapTo("ISELECTRIC")]
		[NullValue(false)]
		public bool ISELECTRIC
		{
			get { return (bool)GetField("ISELECTRIC"); }
			set { 
				SetField("ISELECTRIC", value);
				
			}
		}

		[MapTo("ISSOLAR")]
		[NullValue(false)]
		public bool ISSOLAR
		{
			get { return (bool)GetField("ISSOLAR"); }
			set { 
				SetField("ISSOLAR", value);
				
			}
		}

		[MapTo("ISFADEC")]
		[NullValue(false)]
		public bool ISFADEC
		{
			get { return (bool)GetField("ISFADEC"); }
			set { 
				SetField("ISFADEC", value);
				
			}
		}

		[MapTo("ISAPU")]
		[NullValue(false)]
		public bool ISAPU
		{
			get { return (bool)GetField("ISAPU"); }
			set { 
				SetField("ISAPU", value);
				
			}
		}

		[MapTo("ISAUTOPILOT")]
		[NullValue(false)]
		public bool ISAUTOPILOT
		{
			get { return (bool)GetField("ISAUTOPILOT"); }
			set { 
				SetField("ISAUTOPILOT", value);
				
			}
		}

		[MapTo("ISCDU")]
		[NullValue(false)]
		public bool ISCDU
		{
			get { return (bool)GetField("ISCDU"); }
			set { 
				SetField("ISCDU", value);
				
			}
		}

		[MapTo("ISFLIGHT_DIRECTOR")]
		[NullValue(false)]
		public bool ISFLIGHT_DIRECTOR
		{
			get { return (bool)GetField("ISFLIGHT_DIRECTOR"); }
			set { 
				SetField("ISFLIGHT_DIRECTOR", value);
				
			}
		}

		[MapTo("ISGLASS_COCKPIT")]
		[NullValue(false)]
		public bool ISGLASS_COCKPIT
		{
			get { return (bool)GetField("ISGLASS_COCKPIT"); }
			set { 
				SetField("ISGLASS_COCKPIT", value);
				
			}
		}

		[MapTo("ISTAA")]
		[NullValue(false)]
		public bool ISTAA
		{
			get { return (bool)GetField("ISTAA"); }
			set { 
				SetField("ISTAA", value);
				
			}
		}

		[MapTo("ISVFR_GPS")]
		[NullValue(false)]
		public bool ISVFR_GPS
		{
			get { return (bool)GetField("ISVFR_GPS"); }
			set { 
				SetField("ISVFR_GPS", value);
				
			}
		}

		[MapTo("ISIFR_GPS")]
		[NullValue(false)]
		public bool ISIFR_GPS
		{
			get { return (bool)GetField("ISIFR_GPS"); }
			set { 
				SetField("ISIFR_GPS", value);
				
			}
		}

		[MapTo("ISWAAS")]
		[NullValue(false)]
		public bool ISWAAS
		{
			get { return (bool)GetField("ISWAAS"); }
			set { 
				SetField("ISWAAS", value);
				
			}
		}

		[MapTo("ISFLIR")]
		[NullValue(false)]
		public bool ISFLIR
		{
			get { return (bool)GetField("ISFLIR"); }
			set { 
				SetField("ISFLIR", value);
				
			}
		}

		[MapTo("ISRADAR_ALIMETER")]
		[NullValue(false)]
		public bool ISRADAR_ALIMETER
		{
			get { return (bool)GetField("ISRADAR_ALIMETER"); }
			set { 
				SetField("ISRADAR_ALIMETER", value);
				
			}
		}

		[MapTo("ISGNSS")]
		[NullValue(false)]
		public bool ISGNSS
		{
			get { return (bool)GetField("ISGNSS"); }
			set { 
				SetField("ISGNSS", value);
				
			}
		}

		[MapTo("ISHUD")]
		[NullValue(false)]
		public bool ISHUD
		{
			get { return (bool)GetField("ISHUD"); }
			set { 
				SetField("ISHUD", value);
				
			}
		}

		[MapTo("ISILS_CAT_II")]
		[NullValue(false)]
		public bool ISILS_CAT_II
		{
			get { return (bool)GetField("ISILS_CAT_II"); }
			set { 
				SetField("ISILS_CAT_II", value);
				
			}
		}

		[MapTo("ISILS_CAT_III")]
		[NullValue(false)]
		public bool ISILS_CAT_III
		{
			get { return (bool)GetField("ISILS_CAT_III"); }
			set { 
				SetField("ISILS_CAT_III", value);
				
			}
		}

		[MapTo("ISILS_CAT_IIIA")]
		[NullValue(false)]
		public bool ISILS_CAT_IIIA
		{
			get { return (bool)GetField("ISILS_CAT_IIIA"); }
			set { 
				SetField("ISILS_CAT_IIIA", value);
				
			}
		}

		[MapTo("ISILS_CAT_IIIB")]
		[NullValue(false)]
		public bool ISILS_CAT_IIIB
		{
			get { return (bool)GetField("ISILS_CAT_IIIB"); }
			set { 
				SetField("ISILS_CAT_IIIB", value);
				
			}
		}

		[MapTo("ISILS_CAT_IIIC")]
		[NullValue(false)]
		public bool ISILS_CAT_IIIC
		{
			get { return (bool)GetField("ISILS_CAT_IIIC"); }
			set { 
				SetField("ISILS_CAT_IIIC", value);
				
			}
		}

		[MapTo("ISSIDESTICK")]
		[NullValue(false)]
		public bool ISSIDESTICK
		{
			get { return (bool)GetField("ISSIDESTICK"); }
			set { 
				SetField("ISSIDESTICK", value);
				
			}
		}

		[MapTo("ISMEL")]
		[NullValue(false)]
		public bool ISMEL
		{
			get { return (bool)GetField("ISMEL"); }
			set { 
				SetField("ISMEL", value);
				
			}
		}

		[MapTo("ISFIVE_ENGINES")]
		[NullValue(false)]
		public bool ISFIVE_ENGINES
		{
			get { return (bool)GetField("ISFIVE_ENGINES"); }
			set { 
				SetField("ISFIVE_ENGINES", value);
				
			}
		}

		[MapTo("ISSIX_ENGINES")]
		[NullValue(false)]
		public bool ISSIX_ENGINES
		{
			get { return (bool)GetField("ISSIX_ENGINES"); }
			set { 
				SetField("ISSIX_ENGINES", value);
				
			}
		}

		[MapTo("ISSEVEN_ENGINES")]
		[NullValue(false)]
		public bool ISSEVEN_ENGINES
		{
			get { return (bool)GetField("ISSEVEN_ENGINES"); }
			set { 
				SetField("ISSEVEN_ENGINES", value);
				
			}
		}

		[MapTo("ISEIGHT_ENGINES")]
		[NullValue(false)]
		public bool ISEIGHT_ENGINES
		{
			get { return (bool)GetField("ISEIGHT_ENGINES"); }
			set { 
				SetField("ISEIGHT_ENGINES", value);
				
			}
		}

		[MapTo("ISNINE_ENGINES")]
		[NullValue(false)]
		public bool ISNINE_ENGINES
		{
			get { return (bool)GetField("ISNINE_ENGINES"); }
			set { 
				SetField("ISNINE_ENGINES", value);
				
			}
		}

		[MapTo("ISTEN_ENGINES")]
		[NullValue(false)]
		public bool ISTEN_ENGINES
		{
			get { return (bool)GetField("ISTEN_ENGINES"); }
			set { 
				SetField("ISTEN_ENGINES", value);
				
			}
		}

		[MapTo("ISAMPHIBIAN")]
		[NullValue(false)]
		public bool ISAMPHIBIAN
		{
			get { return (bool)GetField("ISAMPHIBIAN"); }
			set { 
				SetField("ISAMPHIBIAN", value);
				
			}
		}

		[MapTo("ISON_SKIDS")]
		[NullValue(false)]
		public bool ISON_SKIDS
		{
			get { return (bool)GetField("ISON_SKIDS"); }
			set { 
				SetField("ISON_SKIDS", value);
				
			}
		}

		[MapTo("ISFLYING_BOAT")]
		[NullValue(false)]
		public bool ISFLYING_BOAT
		{
			get { return (bool)GetField("ISFLYING_BOAT"); }
			set { 
				SetField("ISFLYING_BOAT", value);
				
			}
		}

		[MapTo("ISWIDEBODY")]
		[NullValue(false)]
		public bool ISWIDEBODY
		{
			get { return (bool)GetField("ISWIDEBODY"); }
			set { 
				SetField("ISWIDEBODY", value);
				
			}
		}

		[MapTo("ISCOMPOSITE_FUSELAGE")]
		[NullValue(false)]
		public bool ISCOMPOSITE_FUSELAGE
		{
			get { return (bool)GetField("ISCOMPOSITE_FUSELAGE"); }
			set { 
				SetField("ISCOMPOSITE_FUSELAGE", value);
				
			}
		}

		[MapTo("ISHIGH_COCKPIT")]
		[NullValue(false)]
		public bool ISHIGH_COCKPIT
		{
			get { return (bool)GetField("ISHIGH_COCKPIT"); }
			set { 
				SetField("ISHIGH_COCKPIT", value);
				
			}
		}

		[MapTo("ISBALLISTIC_PARACHUTE")]
		[NullValue(false)]
		public bool ISBALLISTIC_PARACHUTE
		{
			get { return (bool)GetField("ISBALLISTIC_PARACHUTE"); }
			set { 
				SetField("ISBALLISTIC_PARACHUTE", value);
				
			}
		}

		[MapTo("ISSWING_WING")]
		[NullValue(false)]
		public bool ISSWING_WING
		{
			get { return (bool)GetField("ISSWING_WING"); }
			set { 
				SetField("ISSWING_WING", value);
				
			}
		}

		[MapTo("ISORNITHOPTER")]
		[NullValue(false)]
		public bool ISORNITHOPTER
		{
			get { return (bool)GetField("ISORNITHOPTER"); }
			set { 
				SetField("ISORNITHOPTER", value);
				
			}
		}

		[MapTo("ISFLAPS")]
		[NullValue(false)]
		public bool ISFLAPS
		{
			get { return (bool)GetField("ISFLAPS"); }
			set { 
				SetField("ISFLAPS", value);
				
			}
		}

		[MapTo("ISLSA")]
		[NullValue(false)]
		public bool ISLSA
		{
			get { return (bool)GetField("ISLSA"); }
			set { 
				SetField("ISLSA", value);
				
			}
		}

		[MapTo("ISHEAVY")]
		[NullValue(false)]
		public bool ISHEAVY
		{
			get { return (bool)GetField("ISHEAVY"); }
			set { 
				SetField("ISHEAVY", value);
				
			}
		}

		[MapTo("ISCARGO")]
		[NullValue(false)]
		public bool ISCARGO
		{
			get { return (bool)GetField("ISCARGO"); }
			set { 
				SetField("ISCARGO", value);
				
			}
		}

		[MapTo("ISCORPORATE")]
		[NullValue(false)]
		public bool ISCORPORATE
		{
			get { return (bool)GetField("ISCORPORATE"); }
			set { 
				SetField("ISCORPORATE", value);
				
			}
		}

		[MapTo("ISAMBULANCE")]
		[NullValue(false)]
		public bool ISAMBULANCE
		{
			get { return (bool)GetField("ISAMBULANCE"); }
			set { 
				SetField("ISAMBULANCE", value);
				
			}
		}

		[MapTo("ISNATIONAL_SECURITY")]
		[NullValue(false)]
		public bool ISNATIONAL_SECURITY
		{
			get { return (bool)GetField("ISNATIONAL_SECURITY"); }
			set { 
				SetField("ISNATIONAL_SECURITY", value);
				
			}
		}

		[MapTo("ISLAW_ENFORCEMENT")]
		[NullValue(false)]
		public bool ISLAW_ENFORCEMENT
		{
			get { return (bool)GetField("ISLAW_ENFORCEMENT"); }
			set { 
				SetField("ISLAW_ENFORCEMENT", value);
				
			}
		}

		[MapTo("ISBORDER_PATROL")]
		[NullValue(false)]
		public bool ISBORDER_PATROL
		{
			get { return (bool)GetField("ISBORDER_PATROL"); }
			set { 
				SetField("ISBORDER_PATROL", value);
				
			}
		}

		[MapTo("ISSEARCH_AND_RESCUE")]
		[NullValue(false)]
		public bool ISSEARCH_AND_RESCUE
		{
			get { return (bool)GetField("ISSEARCH_AND_RESCUE"); }
			set { 
				SetField("ISSEARCH_AND_RESCUE", value);
				
			}
		}

		[MapTo("ISSIGINT")]
		[NullValue(false)]
		public bool ISSIGINT
		{
			get { return (bool)GetField("ISSIGINT"); }
			set { 
				SetField("ISSIGINT", value);
				
			}
		}

		[MapTo("ISASW")]
		[NullValue(false)]
		public bool ISASW
		{
			get { return (bool)GetField("ISASW"); }
			set { 
				SetField("ISASW", value);
				
			}
		}

		[MapTo("ISAEW")]
		[NullValue(false)]
		public bool ISAEW
		{
			get { return (bool)GetField("ISAEW"); }
			set { 
				SetField("ISAEW", value);
				
			}
		}

		[MapTo("ISCAP")]
		[NullValue(false)]
		public bool ISCAP
		{
			get { return (bool)GetField("ISCAP"); }
			set { 
				SetField("ISCAP", value);
				
			}
		}

		[MapTo("ISTANKER")]
		[NullValue(false)]
		public bool ISTANKER
		{
			get { return (bool)GetField("ISTANKER"); }
			set { 
				SetField("ISTANKER", value);
				
			}
		}

		[MapTo("ISUTILITY")]
		[NullValue(false)]
		public bool ISUTILITY
		{
			get { return (bool)GetField("ISUTILITY"); }
			set { 
				SetField("ISUTILITY", value);
				
			}
		}

		[MapTo("ISRESTRICTED")]
		[NullValue(false)]
		public bool ISRESTRICTED
		{
			get { return (bool)GetField("ISRESTRICTED"); }
			set { 
				SetField("ISRESTRICTED", value);
				
			}
		}

		[MapTo("ISBANNER_TOW")]
		[NullValue(false)]
		public bool ISBANNER_TOW
		{
			get { return (bool)GetField("ISBANNER_TOW"); }
			set { 
				SetField("ISBANNER_TOW", value);
				
			}
		}

		[MapTo("ISTOWPLANE")]
		[NullValue(false)]
		public bool ISTOWPLANE
		{
			get { return (bool)GetField("ISTOWPLANE"); }
			set { 
				SetField("ISTOWPLANE", value);
				
			}
		}

		[MapTo("ISSPACE")]
		[NullValue(false)]
		public bool ISSPACE
		{
			get { return (bool)GetField("ISSPACE"); }
			set { 
				SetField("ISSPACE", value);
				
			}
		}

		/// <summary>
		/// Many-to-one link from the AIRLINE column to TEXTLOOKUP.TEXTLOOKUPID, so an airline is
		/// stored as a shared text lookup entry rather than as text in this row.
		/// </summary>
		[ManyToOne(LocalKey = "AIRLINE", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup Airline
		{
			get { return (TextLookup)GetField("Airline"); }
			set { 
				SetField("Airline", value);
				
			}
		}

		/// <summary>
		/// NullValue(0) makes a NULL column read as 0, so the (int) cast does not fail.
		/// </summary>
		[MapTo("WEIGHT")]
		[NullValue(0)]
		public int Weight
		{
			get { return (int)GetField("Weight"); }
			set { 
				SetField("Weight", value);
				
			}
		}

		/// <summary>
		/// Has no NullValue attribute, because the nullable type can hold NULL itself. The saving
		/// hook sets it on every save of a changed record.
		/// </summary>
		[MapTo("LASTTOUCHED")]
		public DateTime? LASTTOUCHED
		{
			get { return (DateTime?)GetField("LASTTOUCHED"); }
			set { 
				SetField("LASTTOUCHED", value);
				
			}
		}

		/// <summary>
		/// A flag column also included in the ListEntry queries.
		/// </summary>
		[MapTo("ISSUMMARIZESSEVERAL")]
		[NullValue(false)]
		public bool ISSUMMARIZESSEVERAL
		{
			get { return (bool)GetField("ISSUMMARIZESSEVERAL"); }
			set { 
				SetField("ISSUMMARIZESSEVERAL", value);
				
			}
		}

		/// <summary>
		/// Only exported and reset here; no query in this file filters on it.
		/// </summary>
		[MapTo("INACTIVE")]
		[NullValue(false)]
		public bool Inactive
		{
			get { return (bool)GetField("Inactive"); }
			set { 
				SetField("Inactive", value);
				
			}
		}

        // Populates the object with empty / default values.
        public Aircraft PopulateDefaultValues()
        {
			// Assigns every writable mapped property, leaving ID and GLOBALID unchanged. Strings
			// get empty text, relations null, flags false and Weight 0. Every assignment goes
			// through SetField, so a later Save writes these values and the saving hook treats the
			// record as changed.
			Registration = "";
			AircraftType = null;
			Description = "";
			ISAIRPLANE = false;
			ISHELICOPTER = false;
			ISGYROPLANE = false;
			ISGLIDER = false;
			ISBALLOON = false;
			ISGAS_BALLOON = false;
			ISHOT_AIR_BALLOON = false;
			ISSINGLE_ENGINE = false;
			ISMULTI_ENGINE = false;
			ISTURBINE = false;
			ISRECIPROCATING_ENGINE = false;
			ISRETRACTABLE = false;
			ISCOMPLEX = false;
			ISMICROLIGHT = false;
			ISULTRALIGHT = false;
			ISTRICYCLE_GEAR = false;
			ISON_SKIS = false;
			ISTAILWHEEL = false;
			ISBIPLANE = false;
			ISBLIMP = false;
			ISAIRSHIP = false;
			ISSEA = false;
			ISON_FLOATS = false;
			ISREQUIRES_TYPE_RATING = false;
			ISRADIAL_ENGINE = false;
			ISFUEL_INJECTED = false;
			ISCONSTANT_SPEED_PROPELLER = false;
			ISTURBOCHARGED = false;
			ISTURBOPROP = false;
			ISTURBOJET = false;
			ISAIRLINER = false;
			ISPRESSURIZED = false;
			ISEXPERIMENTAL = false;
			ISAEROBATIC = false;
			ISAGRICULTURAL = false;
			ISFIRE_FIGHTER = false;
			ISWARBIRD = false;
			ISHISTORICAL_AIRCRAFT = false;
			ISMILITARY = false;
			ISFIGHTER = false;
			ISTUBE_AND_FABRIC = false;
			ISHIGH_WING = false;
			ISLOW_WING = false;
			ISLAND = false;
			ISTWO_ENGINES = false;
			ISTHREE_ENGINES = false;
			ISFOUR_ENGINES = false;
			ISFMS = false;
			ISEFIS = false;
			ISWEIGHS_UNDER_12500 = false;
			ISWEIGHS_12500_TO_41000 = false;
			ISWEIGHS_41000_TO_255000 = false;
			ISWEIGHS_OVER_255000 = false;
			ISPOWERED_LIFT = false;
			ISMOTOR_GLIDER = false;
			ISSIMULATOR = false;
			IS___CUSTOM1 = false;
			IS___CUSTOM2 = false;
			IS___CUSTOM3 = false;
			IS___CUSTOM4 = false;
			IS___CUSTOM5 = false;
			ISHIGH_PERFORMANCE = false;
			ISMULTICREW = false;
			IS___CUSTOM6 = false;
			IS___CUSTOM7 = false;
			IS___CUSTOM8 = false;
			IS___CUSTOM9 = false;
			ISTETHEREDBALLOON = false;
			ISRIGID_AIRSHIP = false;
			ISSEMI_RIGID_AIRSHIP = false;
			ISSIMULATORLEVELA = false;
			ISSIMULATORLEVELB = false;
			ISSIMULATORLEVELC = false;
			ISSIMULATORLEVELD = false;
			ISPOWEREDPARACHUTE = false;
			ISWEIGHT_SHIFT_CONTROL = false;
			ISPCATD = false;
			ISUAV = false;
			ISVTOL = false;
			ISSTOL = false;
			ISCARBURATOR = false;
			ISTURBONORMALIZED = false;
			ISTURBOFAN = false;
			ISTURBOSHAFT = false;
			ISROCKET = false;
			ISRAMJET = false;
			ISDIESEL = false;
			ISELECTRIC = false;
			ISSOLAR = false;
			ISFADEC = false;
			ISAPU = false;
			ISAUTOPILOT = false;
			ISCDU = false;
			ISFLIGHT_DIRECTOR = false;
			ISGLASS_COCKPIT = false;
			ISTAA = false;
			ISVFR_GPS = false;
			ISIFR_GPS = false;
			ISWAAS = false;
			ISFLIR = false;
			ISRADAR_ALIMETER = false;
			ISGNSS = false;
			ISHUD = false;
			ISILS_CAT_II = false;
			ISILS_CAT_III = false;
			ISILS_CAT_IIIA = false;
			ISILS_CAT_IIIB = false;
			ISILS_CAT_IIIC = false;
			ISSIDESTICK = false;
			ISMEL = false;
			ISFIVE_ENGINES = false;
			ISSIX_ENGINES = false;
			ISSEVEN_ENGINES = false;
			ISEIGHT_ENGINES = false;
			ISNINE_ENGINES = false;
			ISTEN_ENGINES = false;
			ISAMPHIBIAN = false;
			ISON_SKIDS = false;
			ISFLYING_BOAT = false;
			ISWIDEBODY = false;
			ISCOMPOSITE_FUSELAGE = false;
			ISHIGH_COCKPIT = false;
			ISBALLISTIC_PARACHUTE = false;
			ISSWING_WING = false;
			ISORNITHOPTER = false;
			ISFLAPS = false;
			ISLSA = false;
			ISHEAVY = false;
			ISCARGO = false;
			ISCORPORATE = false;
			ISAMBULANCE = false;
			ISNATIONAL_SECURITY = false;
			ISLAW_ENFORCEMENT = false;
			ISBORDER_PATROL = false;
			ISSEARCH_AND_RESCUE = false;
			ISSIGINT = false;
			ISASW = false;
			ISAEW = false;
			ISCAP = false;
			ISTANKER = false;
			ISUTILITY = false;
			ISRESTRICTED = false;
			ISBANNER_TOW = false;
			ISTOWPLANE = false;
			ISSPACE = false;
			Airline = null;
			Weight = 0;
			// The cleared timestamp does not last through a save: the AnyObjectSaving handler sets
			// LASTTOUCHED to the current UTC time when the record is dirty.
			LASTTOUCHED = null;
			ISSUMMARIZESSEVERAL = false;
			Inactive = false;
            // Returning the same instance lets a caller chain this onto creation, as in new
            // Aircraft().PopulateDefaultValues().
            return this;

        }
        
        /// <summary>
        /// Delegates to the aircraft type's formatted text and returns an empty string when no type
        /// is assigned, so callers need no null check.
        /// </summary>
        public string FormattedManufacturerModel
        {
            get
            {
                if (this.AircraftType != null)
                {
                    return AircraftType.FormattedManufacturerModel;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Builds a code string by appending one letter or digit for each condition met, in a fixed
        /// order: engine letters, airplane and helicopter codes, then one letter for each of
        /// sixteen flags, then a final letter for sea and land together. Example: a single-engine
        /// airplane that is not seaplane, complex and retractable gives "X", then "Z" and "A", then
        /// "E" and "F", so "XZAEF".
        /// </summary>
        public string CatClassParade
        {
            get
            {
                StringBuilder sb = new StringBuilder(string.Empty);
                // The engine letters come first and are independent: an aircraft flagged both
                // single- and multi-engine gets "X" followed by "Y".
                if (ISSINGLE_ENGINE)
                {
                    sb.Append("X");
                }
                // Uses IsMultiEngineAircraft rather than ISMULTI_ENGINE, so an aircraft flagged
                // only with ISTHREE_ENGINES still gets "Y" here and "1" in the airplane block.
                if (IsMultiEngineAircraft)
                {
                    sb.Append("Y");
                }
                // The airplane codes repeat the engine checks, so the letters added here depend on
                // both the airplane flag and the engine flags.
                if (ISAIRPLANE)
                {
                    if (ISSINGLE_ENGINE)
                    {
                        sb.Append("Z");
                        // Sea decides between the two endings, and land adds an extra letter
                        // before the sea letter. A single-engine airplane flagged sea and land
                        // yields "Z", "R", "C"; without sea it yields "Z", "A" whatever ISLAND
                        // says.
                        if (ISSEA)
                        {
                            if (ISLAND)
                            {
                                sb.Append("R");
                            }
                            sb.Append("C");
                        }
                        else
                        {
                            sb.Append("A");
                        }
                    }
                    // Follows the same pattern as the single-engine block, with "1" then "S" and
                    // "D" for sea plus land, "D" for sea only, and "B" otherwise. An airplane with
                    // both engine kinds flagged gets both sequences.
                    if (IsMultiEngineAircraft)
                    {
                        sb.Append("1");
                        if (ISSEA)
                        {
                            if (ISLAND)
                            {
                                sb.Append("S");
                            }
                            sb.Append("D");
                        }
                        else
                        {
                            sb.Append("B");
                        }
                    }
                }
                // A helicopter gets a digit for each engine kind flagged. ISHELICOPTER also
                // appears in the flag array below, so a single-engine helicopter yields "X", "2"
                // and later "G".
                if (ISHELICOPTER)
                {
                    if (ISSINGLE_ENGINE)
                    {
                        sb.Append("2");
                    }
                    if (IsMultiEngineAircraft)
                    {
                        sb.Append("3");
                    }
                }
                // Must stay index-aligned with alphabet: flag i adds alphabet[i]. Both arrays have
                // sixteen entries; if this one grew without the other, the loop would index past
                // the end of alphabet.
                bool[] aircraft_is_array = new bool[]
                {
                    ISCOMPLEX, ISRETRACTABLE, ISHELICOPTER, ISGYROPLANE,
                    ISGLIDER, ISHOT_AIR_BALLOON, ISGAS_BALLOON, ISAIRSHIP,
                    ISULTRALIGHT, ISHIGH_PERFORMANCE, ISTURBINE,
                    ISTURBOJET, ISTURBOPROP, ISTAILWHEEL, ISSIMULATOR, ISMULTICREW
                };
                // The letters skip R, S and T, which the sea and land checks above and below
                // already use, as well as A to D and X to Z, so each letter comes from only one
                // rule.
                string[] alphabet = new string[] {
                    "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O",
                    "P", "Q", "U", "V", "W"
                };
                // Letters are added in array order, not sorted, so the position of a flag in
                // aircraft_is_array fixes where its letter appears in the result.
                for (int i = 0; i < aircraft_is_array.Length; i++)
                {
                    if (aircraft_is_array[i])
                    {
                        sb.Append(alphabet[i]);
                    }
                }
                // The last letter marks sea and land together, whatever the airplane or engine
                // flags. A single-engine amphibious airplane therefore ends with "T" after "ZRC"
                // and any flag letters.
                if (ISSEA && ISLAND)
                {
                    sb.Append("T");
                }

                // When no flag is set the result is an empty string, never null.
                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns the stored single-engine flag unchanged, unlike IsMultiEngineAircraft, which
        /// combines several flags.
        /// </summary>
        public bool IsSingleEngineAircraft
        {
            get
            {
                return this.ISSINGLE_ENGINE;
            }
        }

        /// <summary>
        /// True if the general multi-engine flag or any engine-count flag from two to ten is set.
        /// Example: only ISFOUR_ENGINES true gives true. ISSINGLE_ENGINE is not read, so both
        /// engine properties can be true at once.
        /// </summary>
        public bool IsMultiEngineAircraft
        {
            get
            {
                return this.ISMULTI_ENGINE ||
                    this.ISTWO_ENGINES || this.ISTHREE_ENGINES || this.ISFOUR_ENGINES ||
                    this.ISFIVE_ENGINES || this.ISSIX_ENGINES || this.ISSEVEN_ENGINES ||
                    this.ISEIGHT_ENGINES || this.ISNINE_ENGINES || this.ISTEN_ENGINES;
            }
        }

        /// <summary>
        /// Counts motor gliders as gliders, so code using this property treats both kinds alike.
        /// </summary>
        public bool IsGliderAircraft
        {
            get
            {
                return this.ISGLIDER || this.ISMOTOR_GLIDER;
            }
        }

        /// <summary>
        /// Returns the stored multi-crew flag. AssignAircraftType reads it when it rewrites flight
        /// values.
        /// </summary>
        public bool IsMultiCrewAircraft
        {
            get
            {
                return this.ISMULTICREW;
            }
        }

		/// <summary>
		/// Returns the CanDelete message. An empty result means the aircraft had no flights or
		/// milestones and was deleted; a non-empty result means nothing was deleted and the text
		/// says why.
		/// </summary>
		public static String DeleteAircraftWithId(int pAircraftId)
		{
			// The check runs first, so an aircraft still referenced by flights or milestones is
			// left in place and only the explanation is returned.
			String _result = Aircraft.CanDelete(pAircraftId);
			if (String.IsNullOrEmpty(_result))
			{
				// ReadSafe loads the full object by id so CoolStorage's Delete can remove the row.
				Aircraft _aircraft = Aircraft.ReadSafe(pAircraftId);
				_aircraft.Delete();
			}
			return _result;
		}

		/// <summary>
		/// Applies DeleteAircraftWithId to each id in order and discards the messages. Blocked
		/// aircraft stay, the rest are deleted, and the caller is not told which was which.
		/// </summary>
		public static void DeleteAircraftByIdArray(int[] pIdArray)
		{
			foreach (int _id in pIdArray)
			{
				Aircraft.DeleteAircraftWithId(_id);
			}
		}

		/// <summary>
		/// Returns an empty string when the aircraft can be deleted, otherwise a sentence naming
		/// what still refers to it. Each kind of reference is checked with its own filtered list,
		/// and the names found are joined into one message.
		/// </summary>
		public static String CanDelete(int pAircraftId)
		{
			String _result = String.Empty;
			List<String> _arrResults = new List<String>();
			// The filter follows the ACREG relation from Flight to its aircraft id, and CountFast
			// only needs to know whether any matching flight exists.
			CSList<Flight> _flights = CSObject<Flight, int>.List().FilteredBy("ACREG.ID=@AircraftId", "@AircraftId", pAircraftId);
			if (_flights.CountFast > 0)
			{
				_arrResults.Add("flights");
			}
			// Milestones are checked the same way, through their Aircraft relation.
			CSList<Milestone> _milestones = CSObject<Milestone, int>.List().FilteredBy("Aircraft.ID=@AircraftId", "@AircraftId", pAircraftId);
			if (_milestones.CountFast > 0)
			{
				_arrResults.Add("milestones");
			}
			// With no reference found the list stays empty and the initial String.Empty is
			// returned, which DeleteAircraftWithId reads as permission to delete.
			if (_arrResults.Count > 0)
			{
				_result = "this aircraft is associated with ";
				// Joins names in list style: the first is added bare, the last after ", and ", any
				// middle one after ", ". With both found the result is "this aircraft is
				// associated with flights, and milestones"; with one, "this aircraft is associated
				// with flights".
				for (int i = 0; i < _arrResults.Count; i++)
				{
					if (i == 0)
					{
						_result += _arrResults[i];
					}
					else if (i == _arrResults.Count - 1)
					{
						// With at most two names in this method, only the first and last branches
						// run; the middle branch matters only if more checks are added to the
						// list.
						_result = _result + ", and " + _arrResults[i];
					}
					else
					{
						_result = _result + ", " + _arrResults[i];
					}

				}
			}
			return _result;
		}

		/// <summary>
		/// A read-only row type filled straight from SQL results. Each public field matches a
		/// column name or alias in the SELECT lists below, so the query results can fill the fields
		/// without loading full Aircraft objects.
		/// </summary>
		public class ListEntry
		{
			/// <summary>
			/// Shared start of Search and FilterBy. The INNER JOINs drop any aircraft without an
			/// aircraft type, or whose type has no manufacturer. The LEFT JOIN keeps aircraft
			/// without an airline, leaving AIRLINENAME null.
			/// </summary>
			const String baseSqlQuery = "SELECT AIRCRAFT.AIRCRAFTID, AIRCRAFT.REGISTRATION, AIRCRAFTTYPES.MODEL, MANUFACTURERS.MANUFACTURER, AIRCRAFT.ISSIMULATOR, AIRCRAFT.ISMILITARY, AIRCRAFT.ISPCATD, AIRCRAFT.ISSUMMARIZESSEVERAL, AIRCRAFT.ISMULTICREW, TEXTLOOKUP.THETEXT as AIRLINENAME FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID";
			/// <summary>
			/// Filled from AIRCRAFT.AIRCRAFTID; the id callers pass to Aircraft.ReadSafe or the
			/// static bulk methods.
			/// </summary>
			public int AIRCRAFTID;
			public String REGISTRATION;
			public String MODEL;
			public String MANUFACTURER;
			public bool ISSIMULATOR;
			public bool ISMILITARY;
			public bool ISPCATD;
			public bool ISSUMMARIZESSEVERAL;
			public bool ISMULTICREW;
			/// <summary>
			/// Filled from the TEXTLOOKUP.THETEXT alias. It is null when the aircraft has no
			/// airline, because of the LEFT JOIN.
			/// </summary>
			public String AIRLINENAME;

			/// <summary>
			/// Mirrors Aircraft.FormattedManufacturerModel but is built from the two selected
			/// columns. Trim removes the stray space when one part is empty: MANUFACTURER "" and
			/// MODEL "A1" give "A1". A null part is treated as empty by string concatenation.
			/// </summary>
			public string FormattedManufacturerModel
			{
				get 
				{
					return (this.MANUFACTURER + " " + this.MODEL).Trim();
				}
			}

			public static Aircraft.ListEntry GetById(int pId)
			{
				String sqlQuery = "SELECT AIRCRAFT.AIRCRAFTID, AIRCRAFT.REGISTRATION, AIRCRAFTTYPES.MODEL, MANUFACTURERS.MANUFACTURER, AIRCRAFT.ISSIMULATOR, AIRCRAFT.ISMILITARY, AIRCRAFT.ISPCATD, AIRCRAFT.ISSUMMARIZESSEVERAL, AIRCRAFT.ISMULTICREW, TEXTLOOKUP.THETEXT as AIRLINENAME FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID WHERE AIRCRAFT.AIRCRAFTID=@Id";
				// RunSingleQuery maps the single result row onto a new ListEntry.
				Aircraft.ListEntry _result = CSDatabase.RunSingleQuery<Aircraft.ListEntry>(sqlQuery, "@Id", pId);
				return _result;
			}

			/// <summary>
			/// Convenience overload that sorts by registration.
			/// </summary>
			public static Aircraft.ListEntry[] Search(String pSearchString)
			{
				return Aircraft.ListEntry.Search(pSearchString, OrderVariation.Alphabetically);
			}
			/// <summary>
			/// Finds aircraft by text. The registration may contain the text anywhere, while model,
			/// abbreviation and manufacturer must start with it. Example: "172" matches
			/// registration "N172AB" and model "172S" but not model "C172". An empty string returns
			/// every aircraft the joins allow.
			/// </summary>
			public static Aircraft.ListEntry[] Search(String pSearchString, OrderVariation pOrderVariation)
			{
				String _search = String.Empty;
				String _search2 = String.Empty;
				// Builds the two LIKE patterns, one anchored at the start with a trailing %, one
				// with % on both sides. A null argument is not equal to String.Empty, so it
				// produces the patterns "%" and "%%" and the WHERE clause below is still added.
				if (pSearchString != String.Empty)
				{
					_search = String.Format("{0}%", pSearchString);
					_search2 = String.Format("%{0}%", pSearchString);
				}
				String _queryStart = Aircraft.ListEntry.baseSqlQuery;
				// Only ByLastUsed adds a join. It must be in the FROM part because the ORDER BY
				// below refers to CACHE.CACHEORDINAL, and it must be LEFT so aircraft with no
				// cache entry still appear.
				switch (pOrderVariation)
				{
					case OrderVariation.ByLastUsed:
						_queryStart += " LEFT JOIN CACHE ON CACHE.CACHEFIELD='!!!RECENTAIRCRAFT' AND AIRCRAFT.AIRCRAFTID=CACHE.CACHEVALUE";
						break;
				}
				// The WHERE clause is left out entirely for an empty search. Both parameters are
				// still passed below, as empty strings.
				String _where = pSearchString == String.Empty ? String.Empty : 
					" WHERE AIRCRAFT.REGISTRATION LIKE @MatchAnywhereSearchString OR AIRCRAFTTYPES.MODEL LIKE @MatchAtTheBeginningSearchString OR AIRCRAFTTYPES.ABBREVIATION LIKE @MatchAtTheBeginningSearchString OR MANUFACTURERS.MANUFACTURER LIKE @MatchAtTheBeginningSearchString";
				String _orderBy;
				// Selects the sort. AnotherOrder has no case here, so it falls to the default
				// ordering by registration.
				switch (pOrderVariation)
				{
					case OrderVariation.ByAirline:
						// The CASE term sorts aircraft without an airline after all others.
						// lower() makes the airline sort ignore case, and registration breaks ties
						// within one airline.
						_orderBy = " ORDER BY CASE WHEN TEXTLOOKUP.THETEXT Is NULL Then 1 Else 0 End ASC, lower(TEXTLOOKUP.THETEXT) ASC, AIRCRAFT.REGISTRATION";
						break;
					case OrderVariation.ByLastUsed:
						// Highest CACHEORDINAL first, then registration. Where aircraft with no
						// cache row, and thus a NULL ordinal, fall depends on the database's NULL
						// ordering.
						_orderBy = " ORDER BY CACHE.CACHEORDINAL DESC, AIRCRAFT.REGISTRATION";
						break;
					case OrderVariation.ByType:
						_orderBy = " ORDER BY MANUFACTURERS.MANUFACTURER, AIRCRAFTTYPES.MODEL";
						break;
					case OrderVariation.Alphabetically:
					// Alphabetically and any member without its own case, AnotherOrder included,
					// end up here.
					default:
						_orderBy = " ORDER BY AIRCRAFT.REGISTRATION";
						break;
				}
				String sqlQuery = _queryStart + _where + _orderBy;
				// Both placeholders are bound even when the WHERE clause is missing. The search
				// text reaches the database as a parameter value, not as part of the SQL text.
				Aircraft.ListEntry[] _result = CSDatabase.RunQuery<Aircraft.ListEntry>(sqlQuery, "@MatchAnywhereSearchString", _search2, "@MatchAtTheBeginningSearchString", _search);
				return _result;
			}
			/// <summary>
			/// Convenience overload using AnotherOrder, which in this method appends no ORDER BY.
			/// </summary>
			public static Aircraft.ListEntry[] FilterBy(String pExpression, CSParameterCollection pParameters)
			{
				return Aircraft.ListEntry.FilterBy(pExpression, pParameters, OrderVariation.AnotherOrder);
			}
			/// <summary>
			/// Adds the caller's WHERE expression verbatim to the shared base query and binds the
			/// values from pParameters. The expression may refer to any column of the joined
			/// tables, such as AIRCRAFT.ISSIMULATOR.
			/// </summary>
			public static Aircraft.ListEntry[] FilterBy(String pExpression, CSParameterCollection pParameters, OrderVariation pOrderVariation)
			{
				String _queryStart = Aircraft.ListEntry.baseSqlQuery;
				switch (pOrderVariation)
				{
					case OrderVariation.ByLastUsed:
						_queryStart += " LEFT JOIN CACHE ON CACHE.CACHEFIELD='!!!RECENTAIRCRAFT' AND AIRCRAFT.AIRCRAFTID=CACHE.CACHEVALUE";
						break;
				}
				
				// Format puts spaces around " WHERE ", giving double spaces that SQL ignores. A
				// WHERE is always added, so pExpression must not be empty.
				String sqlQuery = String.Format("{0} {1} {2}", _queryStart, " WHERE ", pExpression); 
				// Unlike Search, only three members get an ORDER BY here. ByType and AnotherOrder
				// append nothing, so their row order is left to the database.
				switch (pOrderVariation)
				{
					case OrderVariation.ByAirline:
						sqlQuery += " ORDER BY CASE WHEN TEXTLOOKUP.THETEXT Is NULL Then 1 Else 0 End ASC, lower(TEXTLOOKUP.THETEXT) ASC, AIRCRAFT.REGISTRATION";
						break;
					case OrderVariation.ByLastUsed:
						sqlQuery += " ORDER BY CACHE.CACHEORDINAL DESC, AIRCRAFT.REGISTRATION";
						break;
					case OrderVariation.Alphabetically:
						sqlQuery += " ORDER BY AIRCRAFT.REGISTRATION";
						break;
				}
				// Any failure in running the query, such as an invalid expression or parameter, is
				// caught and turned into an empty array. A caller therefore cannot tell an error
				// apart from no matching rows.
				try
				{
					Aircraft.ListEntry[] _result = CSDatabase.RunQuery<Aircraft.ListEntry>(sqlQuery, pParameters);
					return _result;
				}
				catch (Exception)
				{
					// A new zero-length array, not null, so callers can iterate the result without
					// checking.
					return new Aircraft.ListEntry[0];
				}
			}

			/// <summary>
			/// Loads rows for a set of ids in one query. Duplicate ids are removed first, so [5, 3,
			/// 5] becomes "IN (5,3)". There is no ORDER BY, so rows do not follow the order of
			/// pIds.
			/// </summary>
			public static Aircraft.ListEntry[] GetList(int[] pIds)
			{
				// Returning early avoids building "IN ()", which is not valid SQL, and saves a
				// database round trip.
				if (pIds == null || pIds.Length == 0)
				{
					return new Aircraft.ListEntry[0];
				}
				// The ids are ints formatted into text, so only digits and a possible minus sign
				// enter the IN list. Distinct keeps the first occurrence of each id.
				String sqlQuery = String.Format("SELECT AIRCRAFT.AIRCRAFTID, AIRCRAFT.REGISTRATION, AIRCRAFTTYPES.MODEL, MANUFACTURERS.MANUFACTURER, AIRCRAFT.ISSIMULATOR, AIRCRAFT.ISMILITARY, AIRCRAFT.ISPCATD, AIRCRAFT.ISSUMMARIZESSEVERAL, AIRCRAFT.ISMULTICREW, TEXTLOOKUP.THETEXT as AIRLINENAME FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID WHERE AIRCRAFT.AIRCRAFTID IN ({0})", String.Join(",",pIds.Select(id => id.ToString()).Distinct().ToArray()));
				// No parameters are needed because the ids are already in the SQL text.
				Aircraft.ListEntry[] _result = CSDatabase.RunQuery<Aircraft.ListEntry>(sqlQuery);
				return _result;
			}

			/// <summary>
			/// Returns only aircraft that appear in at least one LOG row, because of the INNER JOIN
			/// on LOG.ACREG. DISTINCT merges the one row per log entry back into a single row per
			/// aircraft.
			/// </summary>
			public static Aircraft.ListEntry[] GetDistinctAircraft()
			{
				// The tab characters inside the string serve only as whitespace between the joined
				// parts of the query. ORDER BY REGISTRATION is unqualified, which works because
				// only AIRCRAFT has that column among the selected ones.
				String sqlQuery = "SELECT DISTINCT AIRCRAFT.AIRCRAFTID, AIRCRAFT.REGISTRATION, AIRCRAFTTYPES.MODEL, MANUFACTURERS.MANUFACTURER, AIRCRAFT.ISSIMULATOR, AIRCRAFT.ISMILITARY, AIRCRAFT.ISPCATD, AIRCRAFT.ISSUMMARIZESSEVERAL, AIRCRAFT.ISMULTICREW, TEXTLOOKUP.THETEXT as AIRLINENAME FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID"
					+ "\tLEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID INNER JOIN LOG ON LOG.ACREG=AIRCRAFT.AIRCRAFTID"
					+ "\tORDER BY REGISTRATION";
				Aircraft.ListEntry[] _result = CSDatabase.RunQuery<Aircraft.ListEntry>(sqlQuery);
				return _result;
			}
			/// <summary>
			/// Same as GetDistinctAircraft but limited to one exact model name. The comparison is
			/// equality, not LIKE, so partial names match nothing.
			/// </summary>
			public static Aircraft.ListEntry[] GetDistinctAircraftByModel(string pModel)
			{
				String sqlQuery = "SELECT DISTINCT AIRCRAFT.AIRCRAFTID, AIRCRAFT.REGISTRATION, AIRCRAFTTYPES.MODEL, MANUFACTURERS.MANUFACTURER, AIRCRAFT.ISSIMULATOR, AIRCRAFT.ISMILITARY, AIRCRAFT.ISPCATD, AIRCRAFT.ISSUMMARIZESSEVERAL, AIRCRAFT.ISMULTICREW, TEXTLOOKUP.THETEXT as AIRLINENAME FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID INNER JOIN LOG ON LOG.ACREG=AIRCRAFT.AIRCRAFTID WHERE AIRCRAFTTYPES.MODEL=@Model ORDER BY REGISTRATION";
				// A null model is sent as an empty string, so the parameter always has a value;
				// only types whose model equals "" would then match.
				Aircraft.ListEntry[] _result = CSDatabase.RunQuery<Aircraft.ListEntry>(sqlQuery, "@Model", pModel ?? String.Empty);
				return _result;
			}
		}

		/// <summary>
		/// Runs AddRegistrationPrefix for each id. Each aircraft is saved on its own, so if one
		/// save throws, the earlier ones have already been written.
		/// </summary>
		public static void AddRegistrationPrefixByIdArray(int[] pIdArray, string pPrefix)
		{
			foreach (int _id in pIdArray)
			{
				Aircraft.AddRegistrationPrefix(_id, pPrefix);
			}
		}
		/// <summary>
		/// Prepends a prefix of at most four characters to a registration, keeping the result
		/// within twenty characters. An empty or null prefix does nothing, as does a missing
		/// aircraft or a registration that is too long.
		/// </summary>
		public static void AddRegistrationPrefix(int pAircraftId, string pPrefix)
		{
			if (!String.IsNullOrEmpty(pPrefix))
			{
				// The prefix is cut to its first four characters: "ABCDE" becomes "ABCD".
				if (pPrefix.Length > 4)
				{
					pPrefix = pPrefix.Substring(0, 4);
				}
				Aircraft _aircraft = Aircraft.ReadSafe(pAircraftId);
				// The registration may take the prefix only if the sum fits in twenty characters.
				// With a two-character prefix, a registration of 18 characters is accepted (result
				// 20) and one of 19 is skipped.
				if (_aircraft != null && _aircraft.Registration.Length <= 20 - pPrefix.Length)
				{
					// The prefix is added as given, with no check whether the registration already
					// starts with it. Running this twice adds it twice.
					_aircraft.Registration = pPrefix + _aircraft.Registration;
					_aircraft.Save();
				}
			}
		}

		/// <summary>
		/// Runs RemoveRegistrationPrefix for each id, saving every changed aircraft separately.
		/// </summary>
		public static void RemoveRegistrationPrefixByIdArray(int[] pIdArray, string pPrefix)
		{
			foreach (int _id in pIdArray)
			{
				Aircraft.RemoveRegistrationPrefix(_id, pPrefix);
			}
		}
		/// <summary>
		/// Strips a prefix of at most four characters from the start of a registration, ignoring
		/// case. Example: prefix "n" on registration "N123" gives "123".
		/// </summary>
		public static void RemoveRegistrationPrefix(int pAircraftId, string pPrefix)
		{
			if (!String.IsNullOrEmpty(pPrefix))
			{
				if (pPrefix.Length > 4)
				{
					pPrefix = pPrefix.Substring(0, 4);
				}
				Aircraft _aircraft = Aircraft.ReadSafe(pAircraftId);
				// Removal needs the registration to be strictly longer than the prefix, so it
				// never becomes empty. The prefix must also match the start when both are
				// upper-cased invariantly: "N" with "N" is left alone, "n" with "N1" gives "1".
				if (_aircraft != null 
					&& _aircraft.Registration.Length > pPrefix.Length
					&& _aircraft.Registration.ToUpperInvariant().StartsWith(pPrefix.ToUpperInvariant()))
				{
					// Removes exactly pPrefix.Length characters, the matched part, keeping the
					// rest of the registration in its original case.
					_aircraft.Registration = _aircraft.Registration.Substring(pPrefix.Length);
					_aircraft.Save();
				}
			}
		}
		
		/// <summary>
		/// Runs CapitalizeRegistration for each id, saving each aircraft separately.
		/// </summary>
		public static void CapitalizeRegistrationByIdArray(int[] pIdArray)
		{
			foreach (int _id in pIdArray)
			{
				Aircraft.CapitalizeRegistration(_id);
			}
		}
		/// <summary>
		/// Upper-cases a registration and saves it. A missing aircraft is skipped without error.
		/// </summary>
		public static void CapitalizeRegistration(int pAircraftId)
		{
			Aircraft _aircraft = Aircraft.ReadSafe(pAircraftId);
			if (_aircraft != null)
			{
				// ToUpperInvariant uses culture-independent rules, so the result does not depend
				// on the machine's language settings.
				_aircraft.Registration = _aircraft.Registration.ToUpperInvariant();
				_aircraft.Save();
			}
		}

		/// <summary>
		/// Runs AssignAircraftType for each id with the same type and update choice. Each aircraft
		/// and its flights are saved independently.
		/// </summary>
		public static void AssignAircraftTypeByIdArray(int[] pIdArray, int pAircraftTypeId, bool pUpdateCharacteristics)
		{
			foreach (int _id in pIdArray)
			{
				Aircraft.AssignAircraftType(_id, pAircraftTypeId, pUpdateCharacteristics);
			}
		}
		/// <summary>
		/// Gives an aircraft a new aircraft type. Optionally it first copies the type's assigned
		/// characteristics onto the aircraft and rewrites derived values on all its flights. Both
		/// the aircraft and the type must exist, or nothing changes.
		/// </summary>
		public static void AssignAircraftType(int pAircraftId, int pAircraftTypeId, bool pUpdateCharacteristics)
		{
			Aircraft _aircraft = Aircraft.ReadSafe(pAircraftId);
			AircraftType _type = AircraftType.ReadSafe(pAircraftTypeId);
			// Both reads must succeed. With an unknown type id or aircraft id the method returns
			// without touching the aircraft or its flights.
			if (_aircraft != null && _type != null)
			{
				// When false, only the type link changes. The aircraft's flags and its flights
				// keep their current values.
				if (pUpdateCharacteristics)
				{
					// The characteristic field names come from the new type through the shared
					// AircraftCharacteristicConfiguration instance and are then applied to the
					// aircraft object. That change is written by the aircraft Save at the end of
					// the method.
					String[] _assignedCharacteristics = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(_type);
					AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(_aircraft, _assignedCharacteristics);
					// Loads every flight whose ACREG relation points to this aircraft. Each one is
					// changed and saved separately inside the loop.
					CSList<Flight> _flights = CSObject<Flight, int>.List("ACREG.ID=@AircraftId", "@AircraftId", pAircraftId);
					foreach(Flight _flight in _flights)
					{
						// The flight takes the new type's CatClassParade, not the aircraft's, so
						// the code comes from the type's flags even where the aircraft's own flags
						// differ.
						_flight.CATCLASSPARADE = _type.CatClassParade;
						// The multi-crew rewrite runs only when a multi-crew field name is
						// configured; an empty name means no flight field is touched.
						if (LogbookConfiguration.Instance.MultiCrewFieldName != String.Empty)
						{
							// IsMultiCrewAircraft is read after the characteristics were applied
							// above, so it reflects any change that call made to ISMULTICREW.
							// Multi-crew aircraft get the flight's total time in the configured
							// field; all others get 0.0.
							if (!_aircraft.IsMultiCrewAircraft)
							{
								_flight.FieldValue[LogbookConfiguration.Instance.MultiCrewFieldName] = 0.0;
							}
							else
							{
								_flight.FieldValue[LogbookConfiguration.Instance.MultiCrewFieldName] = _flight.TOTALFLIGHTTIME;
							}
						}
						// Flights are saved before the aircraft. If a flight save fails, the
						// aircraft keeps its old type in the database.
						_flight.Save();
					}
				}
				// The type link is set only after the flights are handled, and this single Save
				// writes both the new type and any characteristic changes made to the aircraft.
				_aircraft.AircraftType = _type;
				_aircraft.Save();
			}
		}

		/// <summary>
		/// Runs AssignAirline for each id with the same airline text and flight-update choice.
		/// </summary>
		public static void AssignAirlineByIdArray(int[] pIdArray, string pAirline, bool pUpdateFlights)
		{
			foreach (int _id in pIdArray)
			{
				Aircraft.AssignAirline(_id, pAirline, pUpdateFlights);
			}
		}

		/// <summary>
		/// Sets the airline of an aircraft from text and, when asked, sets the same airline on all
		/// its flights. The airline is stored as a TextLookup entry obtained from the text.
		/// </summary>
		public static void AssignAirline(int pAircraftId, string pAirline, bool pUpdateFlights)
		{
			Aircraft _aircraft = Aircraft.ReadSafe(pAircraftId);
			if (_aircraft != null)
			{
				// TextLookup.GetForString turns the text into the lookup entry that the AIRLINE
				// column refers to.
				_aircraft.Airline = TextLookup.GetForString(pAirline);
				_aircraft.Save();
			}

			// This block is outside the null check above, so the flights of the given id are
			// updated whether or not the aircraft itself was found.
			if (pUpdateFlights)
			{
				CSList<Flight> _flights = CSObject<Flight, int>.List("ACREG.ID=@AircraftId", "@AircraftId", pAircraftId);
				foreach (Flight _flight in _flights)
				{
					// The lookup is requested again for each flight rather than reused from the
					// aircraft, and each flight is saved on its own.
					_flight.Airline = TextLookup.GetForString(pAirline);
					_flight.Save();
				}
			}
		}
	}
}
