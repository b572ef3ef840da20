/*
 * Maps one row of the AIRCRAFTTYPES table to an active-record object through Vici.CoolStorage,
 * with one property per column, three many-to-one links (manufacturer, group, airline lookup) and
 * a one-to-many list of aircraft. A static handler sets LASTTOUCHED to the current UTC time
 * whenever a changed instance is being saved, so callers need not set it themselves. For action
 * logging, EnsureListedIn gathers this object and its linked objects into a dictionary keyed by
 * GLOBALID, and AppendAsChildToXmlElement writes every column as a CDATA child of a DATAITEM
 * element. Read-only properties derive display text and a string of category/class codes from the
 * flags. The nested ListEntry class runs plain SQL queries that return lightweight rows carrying
 * the manufacturer name instead of full objects.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	//table AIRCRAFTTYPES

	[MapTo("AIRCRAFTTYPES")]
	public class AircraftType : CSObject<AircraftType, int>, IActionLoggable
	{

		/// <summary>
		/// Parameterless constructor that only hands over to the CSObject base; every column value
		/// stays at whatever the base gives it until a setter or PopulateDefaultValues assigns one.
		/// </summary>
		public AircraftType() : base() { }


		// handle adjusting Last Touched
		static AircraftType() {
			// make sure we know when the object is being saved so we can update LASTTOUCHED
			AnyObjectSaving += delegate(AircraftType sender, ObjectWriteEventArgs e) {
				// if we're dirty, set LASTTOUCHED
				if (sender.IsDirty)
					sender.LASTTOUCHED = DateTime.UtcNow;
			};
		}

		// Add a reference from myself and my children
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// Don't list it if we're already present (to avoid circular loops)
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				// Add myself to the dictionary
				pObjectListDictionary[GLOBALID] = this; // use this rather than Add() in case we're already there (which would cause an exception)
				// add our children
            	if(this.Manufacturer!=null) this.Manufacturer.EnsureListedIn(pObjectListDictionary);
            	// Recursion into the group, guarded the same way as the manufacturer line above
            	// it. Because this object was put in the dictionary before any child was visited,
            	// a child that links back here finds the GLOBALID already present and stops, so a
            	// cycle ends after one pass.
            	if(this.Group!=null) this.Group.EnsureListedIn(pObjectListDictionary);
            	// The airline lookup is visited last. Any link left null is skipped, so an
            	// aircraft type with no manufacturer, group or airline adds only itself. When two
            	// objects share one GLOBALID value, only the first one reached is kept, because
            	// the ContainsKey test above turns the second away.
            	if(this.Airline!=null) this.Airline.EnsureListedIn(pObjectListDictionary);
			}
		}

		// Create an XmlElement for this log entry (or log options element) and append it to the specified parent
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
		{
			// create the element
			XmlElement wXmlElement_ObjectElement = pDocument.CreateElement("DATAITEM");
			// WHAT carries the table name, so a reader of the log can tell which table the
			// DATAITEM's child elements belong to without relying on element names.
			wXmlElement_ObjectElement.SetAttribute("WHAT", "AIRCRAFTTYPES");

			// add in an element for every data field we're interested in, from subclasses too
			XmlElement wXmlElement_DataField = null;
			// The identity column AIRCRAFTTYPEID is never written; the row is identified in the
			// log only by GLOBALID, under its database column name. Each block below follows the
			// same three steps: create an element named after the column, put the value converted
			// by DataManager.ToXmlString into a CDATA section, and append it to the DATAITEM
			// element.
			wXmlElement_DataField = pDocument.CreateElement("GLOBALID_OF_AIRCRAFTTYPEID");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// The related Manufacturer object itself, not a key, is handed to ToXmlString, yet the
			// element is named after the foreign-key column. How that object turns into text
			// depends on the ToXmlString overload chosen for its type.
			wXmlElement_DataField = pDocument.CreateElement("MANUFACTURERID");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Manufacturer)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// Model and Abbreviation are plain strings; a database NULL reaches this point as an
			// empty string because of their NullValue("") attributes.
			wXmlElement_DataField = pDocument.CreateElement("MODEL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Model)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ABBREVIATION");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Abbreviation)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// First of the boolean flag blocks. Adding a new flag column needs a matching block
			// here, a property further down and an assignment in PopulateDefaultValues, or that
			// column will be missing from the log or left out of the defaults.
			wXmlElement_DataField = pDocument.CreateElement("ISAIRPLANE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAIRPLANE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISHELICOPTER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHELICOPTER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISGYROPLANE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGYROPLANE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISGLIDER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGLIDER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISBALLOON");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBALLOON)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISGAS_BALLOON");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGAS_BALLOON)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISHOT_AIR_BALLOON");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHOT_AIR_BALLOON)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// ISSINGLE_ENGINE and the engine-count flags that follow are stored independently;
			// nothing here or in the setters stops more than one of them being true at once.
			wXmlElement_DataField = pDocument.CreateElement("ISSINGLE_ENGINE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSINGLE_ENGINE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// ISMULTI_ENGINE together with the ISTWO_ENGINES to ISTEN_ENGINES flags are the ten
			// values IsMultiEngineAircraft ORs together.
			wXmlElement_DataField = pDocument.CreateElement("ISMULTI_ENGINE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMULTI_ENGINE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTWO_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTWO_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTHREE_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTHREE_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFOUR_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFOUR_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTURBINE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBINE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISRECIPROCATING_ENGINE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRECIPROCATING_ENGINE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISRETRACTABLE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRETRACTABLE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISCOMPLEX");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCOMPLEX)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISMICROLIGHT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMICROLIGHT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISULTRALIGHT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISULTRALIGHT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTRICYCLE_GEAR");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTRICYCLE_GEAR)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISON_SKIS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISON_SKIS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTAILWHEEL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTAILWHEEL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISBIPLANE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBIPLANE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISBLIMP");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBLIMP)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAIRSHIP");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAIRSHIP)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSEA");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSEA)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISLAND");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISLAND)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISON_FLOATS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISON_FLOATS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISREQUIRES_TYPE_RATING");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISREQUIRES_TYPE_RATING)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISRADIAL_ENGINE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRADIAL_ENGINE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFUEL_INJECTED");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFUEL_INJECTED)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISCONSTANT_SPEED_PROPELLER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCONSTANT_SPEED_PROPELLER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTURBOCHARGED");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOCHARGED)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTURBOPROP");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOPROP)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTURBOJET");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOJET)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAIRLINER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAIRLINER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISPRESSURIZED");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISPRESSURIZED)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISEXPERIMENTAL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISEXPERIMENTAL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAEROBATIC");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAEROBATIC)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAGRICULTURAL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAGRICULTURAL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFIRE_FIGHTER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFIRE_FIGHTER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISWARBIRD");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWARBIRD)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISHISTORICAL_AIRCRAFT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHISTORICAL_AIRCRAFT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISMILITARY");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMILITARY)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFIGHTER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFIGHTER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTUBE_AND_FABRIC");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTUBE_AND_FABRIC)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISHIGH_WING");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHIGH_WING)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISLOW_WING");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISLOW_WING)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFMS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFMS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISEFIS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISEFIS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// The four weight-band flags are separate columns with no rule tying them together, so
			// the log records each one as stored even if several or none are set.
			wXmlElement_DataField = pDocument.CreateElement("ISWEIGHS_UNDER_12500");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHS_UNDER_12500)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISWEIGHS_12500_TO_41000");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHS_12500_TO_41000)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISWEIGHS_41000_TO_255000");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHS_41000_TO_255000)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISWEIGHS_OVER_255000");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHS_OVER_255000)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISPOWERED_LIFT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISPOWERED_LIFT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISMOTOR_GLIDER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMOTOR_GLIDER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSIMULATOR");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATOR)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// The numbered custom flags are written like every other flag; their meaning is not
			// fixed anywhere in this class.
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM1");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM1)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM2");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM2)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM3");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM3)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM4");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM4)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM5");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM5)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISHIGH_PERFORMANCE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHIGH_PERFORMANCE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// Group is again written as the related AircraftGroup object under the name of its key
			// column, GROUPID.
			wXmlElement_DataField = pDocument.CreateElement("GROUPID");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Group)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISMULTICREW");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMULTICREW)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM6");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM6)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM7");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM7)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM8");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM8)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IS___CUSTOM9");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IS___CUSTOM9)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTETHEREDBALLOON");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTETHEREDBALLOON)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISRIGID_AIRSHIP");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRIGID_AIRSHIP)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSEMI_RIGID_AIRSHIP");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSEMI_RIGID_AIRSHIP)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSIMULATORLEVELA");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATORLEVELA)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSIMULATORLEVELB");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATORLEVELB)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSIMULATORLEVELC");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATORLEVELC)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSIMULATORLEVELD");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIMULATORLEVELD)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISPOWEREDPARACHUTE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISPOWEREDPARACHUTE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISWEIGHT_SHIFT_CONTROL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWEIGHT_SHIFT_CONTROL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISPCATD");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISPCATD)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISUAV");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISUAV)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISVTOL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISVTOL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSTOL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSTOL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISCARBURATOR");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCARBURATOR)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTURBONORMALIZED");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBONORMALIZED)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTURBOFAN");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOFAN)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTURBOSHAFT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTURBOSHAFT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISROCKET");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISROCKET)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISRAMJET");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRAMJET)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISDIESEL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISDIESEL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISELECTRIC");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISELECTRIC)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSOLAR");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSOLAR)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFADEC");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFADEC)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAPU");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAPU)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAUTOPILOT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAUTOPILOT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISCDU");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCDU)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFLIGHT_DIRECTOR");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFLIGHT_DIRECTOR)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISGLASS_COCKPIT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGLASS_COCKPIT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTAA");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTAA)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISVFR_GPS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISVFR_GPS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISIFR_GPS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISIFR_GPS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISWAAS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWAAS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFLIR");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFLIR)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISRADAR_ALIMETER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRADAR_ALIMETER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISGNSS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISGNSS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISHUD");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHUD)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISILS_CAT_II");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_II)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISILS_CAT_III");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_III)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISILS_CAT_IIIA");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_IIIA)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISILS_CAT_IIIB");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_IIIB)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISILS_CAT_IIIC");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISILS_CAT_IIIC)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSIDESTICK");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIDESTICK)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISMEL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISMEL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFIVE_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFIVE_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSIX_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIX_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSEVEN_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSEVEN_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISEIGHT_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISEIGHT_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISNINE_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISNINE_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTEN_ENGINES");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTEN_ENGINES)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAMPHIBIAN");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAMPHIBIAN)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISON_SKIDS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISON_SKIDS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFLYING_BOAT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFLYING_BOAT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISWIDEBODY");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISWIDEBODY)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISCOMPOSITE_FUSELAGE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCOMPOSITE_FUSELAGE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISHIGH_COCKPIT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHIGH_COCKPIT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISBALLISTIC_PARACHUTE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBALLISTIC_PARACHUTE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSWING_WING");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSWING_WING)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISORNITHOPTER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISORNITHOPTER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISFLAPS");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISFLAPS)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISLSA");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISLSA)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISHEAVY");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISHEAVY)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISCARGO");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCARGO)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISCORPORATE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCORPORATE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAMBULANCE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAMBULANCE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISNATIONAL_SECURITY");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISNATIONAL_SECURITY)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISLAW_ENFORCEMENT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISLAW_ENFORCEMENT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISBORDER_PATROL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBORDER_PATROL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSEARCH_AND_RESCUE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSEARCH_AND_RESCUE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSIGINT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSIGINT)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISASW");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISASW)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISAEW");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISAEW)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISCAP");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISCAP)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTANKER");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTANKER)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISUTILITY");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISUTILITY)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISRESTRICTED");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISRESTRICTED)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISBANNER_TOW");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISBANNER_TOW)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISTOWPLANE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISTOWPLANE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSPACE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSPACE)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// The element is named AIRLINE, the local key column, while the value comes from the
			// related TextLookup object.
			wXmlElement_DataField = pDocument.CreateElement("AIRLINE");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Airline)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// Weight is an Int32 whose database NULL reads as 0, so the log cannot tell a missing
			// weight from a stored zero.
			wXmlElement_DataField = pDocument.CreateElement("WEIGHT");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Weight)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// LASTTOUCHED is the only nullable value written here, so ToXmlString receives a
			// DateTime? and may be given null when no save has stamped it yet.
			wXmlElement_DataField = pDocument.CreateElement("LASTTOUCHED");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.LASTTOUCHED)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ISSUMMARIZESSEVERAL");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ISSUMMARIZESSEVERAL)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("ICAO");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ICAO)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			wXmlElement_DataField = pDocument.CreateElement("IATA");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IATA)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// After the last column the finished element is attached to the caller's parent, so
			// the parent only ever receives a fully built DATAITEM.
			wXmlElement_DataField = pDocument.CreateElement("FAA");
			wXmlElement_DataField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAA)));
			wXmlElement_ObjectElement.AppendChild(wXmlElement_DataField);
			
			// add our element to the passed in parent
			pObjectListElement.AppendChild(wXmlElement_ObjectElement);
		}
		
		/// <summary>
		/// Identity column mapped to AIRCRAFTTYPEID. The new keyword hides the base ID, and there
		/// is no setter, so the value is only whatever the ORM supplies; the cast from GetField
		/// assumes an int is stored.
		/// </summary>
		[Identity, MapTo("AIRCRAFTTYPEID")]
		public new int ID { get { return (int) GetField("ID"); } }

		/// <summary>
		/// GLOBALID is the key EnsureListedIn uses in its dictionary and the first value written to
		/// the log. A NULL in the database reads back as an empty string.
		/// </summary>
		[NullValue(""), MapTo("GLOBALID_OF_AIRCRAFTTYPEID")]
		public string GLOBALID
		{
			get { return (string) GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}

		/// <summary>
		/// Many-to-one link: the local MANUFACTURERID column is matched against MANUFACTURERID on
		/// the Manufacturer side, and GetField hands back the related object, or null when there is
		/// none.
		/// </summary>
		[ManyToOne(LocalKey="MANUFACTURERID", ForeignKey="MANUFACTURERID")]
		public Manufacturer Manufacturer
		{
			get { return (Manufacturer) GetField("Manufacturer"); }
			set { SetField("Manufacturer", value); }
		}

		/// <summary>
		/// Model text used by both FormattedManufacturerModel properties and matched by
		/// ListEntry.Search; NULL reads as an empty string.
		/// </summary>
		[NullValue(""), MapTo("MODEL")]
		public string Model
		{
			get { return (string) GetField("Model"); }
			set { SetField("Model", value); }
		}

		/// <summary>
		/// Abbreviation is shown in brackets by the ListEntry formatting only when it is non-empty
		/// and differs from Model.
		/// </summary>
		[NullValue(""), MapTo("ABBREVIATION")]
		public string Abbreviation
		{
			get { return (string) GetField("Abbreviation"); }
			set { SetField("Abbreviation", value); }
		}

		/// <summary>
		/// ISAIRPLANE gates the whole airplane section of CatClassParade; without it the Z, A, C,
		/// R, 1, B, D and S codes are never produced.
		/// </summary>
		[NullValue(false), MapTo("ISAIRPLANE")]
		public bool ISAIRPLANE
		{
			get { return (bool) GetField("ISAIRPLANE"); }
			set { SetField("ISAIRPLANE", value); }
		}

		/// <summary>
		/// ISHELICOPTER is read twice by CatClassParade: once to choose the helicopter engine codes
		/// and once in the flag table, where it gives G.
		/// </summary>
		[NullValue(false), MapTo("ISHELICOPTER")]
		public bool ISHELICOPTER
		{
			get { return (bool) GetField("ISHELICOPTER"); }
			set { SetField("ISHELICOPTER", value); }
		}

		/// <summary>
		/// Like every flag in this class, NullValue(false) makes a database NULL read as false, so
		/// an unset column and a stored false look the same to callers.
		/// </summary>
		[NullValue(false), MapTo("ISGYROPLANE")]
		public bool ISGYROPLANE
		{
			get { return (bool) GetField("ISGYROPLANE"); }
			set { SetField("ISGYROPLANE", value); }
		}

		[NullValue(false), MapTo("ISGLIDER")]
		public bool ISGLIDER
		{
			get { return (bool) GetField("ISGLIDER"); }
			set { SetField("ISGLIDER", value); }
		}

		[NullValue(false), MapTo("ISBALLOON")]
		public bool ISBALLOON
		{
			get { return (bool) GetField("ISBALLOON"); }
			set { SetField("ISBALLOON", value); }
		}

		[NullValue(false), MapTo("ISGAS_BALLOON")]
		public bool ISGAS_BALLOON
		{
			get { return (bool) GetField("ISGAS_BALLOON"); }
			set { SetField("ISGAS_BALLOON", value); }
		}

		[NullValue(false), MapTo("ISHOT_AIR_BALLOON")]
		public bool ISHOT_AIR_BALLOON
		{
			get { return (bool) GetField("ISHOT_AIR_BALLOON"); }
			set { SetField("ISHOT_AIR_BALLOON", value); }
		}

		/// <summary>
		/// ISSINGLE_ENGINE gives X in CatClassParade and also picks the single-engine airplane and
		/// helicopter codes there.
		/// </summary>
		[NullValue(false), MapTo("ISSINGLE_ENGINE")]
		public bool ISSINGLE_ENGINE
		{
			get { return (bool) GetField("ISSINGLE_ENGINE"); }
			set { SetField("ISSINGLE_ENGINE", value); }
		}

		/// <summary>
		/// Directly set multi-engine flag, one of the ten inputs to IsMultiEngineAircraft.
		/// </summary>
		[NullValue(false), MapTo("ISMULTI_ENGINE")]
		public bool ISMULTI_ENGINE
		{
			get { return (bool) GetField("ISMULTI_ENGINE"); }
			set { SetField("ISMULTI_ENGINE", value); }
		}

		/// <summary>
		/// Setting any engine-count flag from two upward makes IsMultiEngineAircraft true even when
		/// ISMULTI_ENGINE itself is false.
		/// </summary>
		[NullValue(false), MapTo("ISTWO_ENGINES")]
		public bool ISTWO_ENGINES
		{
			get { return (bool) GetField("ISTWO_ENGINES"); }
			set { SetField("ISTWO_ENGINES", value); }
		}

		[NullValue(false), MapTo("ISTHREE_ENGINES")]
		public bool ISTHREE_ENGINES
		{
			get { return (bool) GetField("ISTHREE_ENGINES"); }
			set { SetField("ISTHREE_ENGINES", value); }
		}

		[NullValue(false), MapTo("ISFOUR_ENGINES")]
		public bool ISFOUR_ENGINES
		{
			get { return (bool) GetField("ISFOUR_ENGINES"); }
			set { SetField("ISFOUR_ENGINES", value); }
		}

		/// <summary>
		/// ISTURBINE, ISTURBOJET and ISTURBOPROP each add their own code in CatClassParade; none of
		/// them implies another.
		/// </summary>
		[NullValue(false), MapTo("ISTURBINE")]
		public bool ISTURBINE
		{
			get { return (bool) GetField("ISTURBINE"); }
			set { SetField("ISTURBINE", value); }
		}

		[NullValue(false), MapTo("ISRECIPROCATING_ENGINE")]
		public bool ISRECIPROCATING_ENGINE
		{
			get { return (bool) GetField("ISRECIPROCATING_ENGINE"); }
			set { SetField("ISRECIPROCATING_ENGINE", value); }
		}

		/// <summary>
		/// ISRETRACTABLE and ISCOMPLEX are the first two entries in CatClassParade's flag table and
		/// give F and E.
		/// </summary>
		[NullValue(false), MapTo("ISRETRACTABLE")]
		public bool ISRETRACTABLE
		{
			get { return (bool) GetField("ISRETRACTABLE"); }
			set { SetField("ISRETRACTABLE", value); }
		}

		[NullValue(false), MapTo("ISCOMPLEX")]
		public bool ISCOMPLEX
		{
			get { return (bool) GetField("ISCOMPLEX"); }
			set { SetField("ISCOMPLEX", value); }
		}

		[NullValue(false), MapTo("ISMICROLIGHT")]
		public bool ISMICROLIGHT
		{
			get { return (bool) GetField("ISMICROLIGHT"); }
			set { SetField("ISMICROLIGHT", value); }
		}

		[NullValue(false), MapTo("ISULTRALIGHT")]
		public bool ISULTRALIGHT
		{
			get { return (bool) GetField("ISULTRALIGHT"); }
			set { SetField("ISULTRALIGHT", value); }
		}

		[NullValue(false), MapTo("ISTRICYCLE_GEAR")]
		public bool ISTRICYCLE_GEAR
		{
			get { return (bool) GetField("ISTRICYCLE_GEAR"); }
			set { SetField("ISTRICYCLE_GEAR", value); }
		}

		[NullValue(false), MapTo("ISON_SKIS")]
		public bool ISON_SKIS
		{
			get { return (bool) GetField("ISON_SKIS"); }
			set { SetField("ISON_SKIS", value); }
		}

		/// <summary>
		/// ISTAILWHEEL gives U in CatClassParade's flag table.
		/// </summary>
		[NullValue(false), MapTo("ISTAILWHEEL")]
		public bool ISTAILWHEEL
		{
			get { return (bool) GetField("ISTAILWHEEL"); }
			set { SetField("ISTAILWHEEL", value); }
		}

		[NullValue(false), MapTo("ISBIPLANE")]
		public bool ISBIPLANE
		{
			get { return (bool) GetField("ISBIPLANE"); }
			set { SetField("ISBIPLANE", value); }
		}

		[NullValue(false), MapTo("ISBLIMP")]
		public bool ISBLIMP
		{
			get { return (bool) GetField("ISBLIMP"); }
			set { SetField("ISBLIMP", value); }
		}

		[NullValue(false), MapTo("ISAIRSHIP")]
		public bool ISAIRSHIP
		{
			get { return (bool) GetField("ISAIRSHIP"); }
			set { SetField("ISAIRSHIP", value); }
		}

		/// <summary>
		/// ISSEA chooses between the sea codes and the land codes for airplanes in CatClassParade,
		/// so an airplane with ISSEA false is always reported as land.
		/// </summary>
		[NullValue(false), MapTo("ISSEA")]
		public bool ISSEA
		{
			get { return (bool) GetField("ISSEA"); }
			set { SetField("ISSEA", value); }
		}

		/// <summary>
		/// ISLAND only matters when ISSEA is also true: it then adds R or S for airplanes and the
		/// closing T code; with ISSEA false it has no effect on CatClassParade.
		/// </summary>
		[NullValue(false), MapTo("ISLAND")]
		public bool ISLAND
		{
			get { return (bool) GetField("ISLAND"); }
			set { SetField("ISLAND", value); }
		}

		[NullValue(false), MapTo("ISON_FLOATS")]
		public bool ISON_FLOATS
		{
			get { return (bool) GetField("ISON_FLOATS"); }
			set { SetField("ISON_FLOATS", value); }
		}

		[NullValue(false), MapTo("ISREQUIRES_TYPE_RATING")]
		public bool ISREQUIRES_TYPE_RATING
		{
			get { return (bool) GetField("ISREQUIRES_TYPE_RATING"); }
			set { SetField("ISREQUIRES_TYPE_RATING", value); }
		}

		[NullValue(false), MapTo("ISRADIAL_ENGINE")]
		public bool ISRADIAL_ENGINE
		{
			get { return (bool) GetField("ISRADIAL_ENGINE"); }
			set { SetField("ISRADIAL_ENGINE", value); }
		}

		[NullValue(false), MapTo("ISFUEL_INJECTED")]
		public bool ISFUEL_INJECTED
		{
			get { return (bool) GetField("ISFUEL_INJECTED"); }
			set { SetField("ISFUEL_INJECTED", value); }
		}

		[NullValue(false), MapTo("ISCONSTANT_SPEED_PROPELLER")]
		public bool ISCONSTANT_SPEED_PROPELLER
		{
			get { return (bool) GetField("ISCONSTANT_SPEED_PROPELLER"); }
			set { SetField("ISCONSTANT_SPEED_PROPELLER", value); }
		}

		[NullValue(false), MapTo("ISTURBOCHARGED")]
		public bool ISTURBOCHARGED
		{
			get { return (bool) GetField("ISTURBOCHARGED"); }
			set { SetField("ISTURBOCHARGED", value); }
		}

		[NullValue(false), MapTo("ISTURBOPROP")]
		public bool ISTURBOPROP
		{
			get { return (bool) GetField("ISTURBOPROP"); }
			set { SetField("ISTURBOPROP", value); }
		}

		[NullValue(false), MapTo("ISTURBOJET")]
		public bool ISTURBOJET
		{
			get { return (bool) GetField("ISTURBOJET"); }
			set { SetField("ISTURBOJET", value); }
		}

		[NullValue(false), MapTo("ISAIRLINER")]
		public bool ISAIRLINER
		{
			get { return (bool) GetField("ISAIRLINER"); }
			set { SetField("ISAIRLINER", value); }
		}

		[NullValue(false), MapTo("ISPRESSURIZED")]
		public bool ISPRESSURIZED
		{
			get { return (bool) GetField("ISPRESSURIZED"); }
			set { SetField("ISPRESSURIZED", value); }
		}

		[NullValue(false), MapTo("ISEXPERIMENTAL")]
		public bool ISEXPERIMENTAL
		{
			get { return (bool) GetField("ISEXPERIMENTAL"); }
			set { SetField("ISEXPERIMENTAL", value); }
		}

		[NullValue(false), MapTo("ISAEROBATIC")]
		public bool ISAEROBATIC
		{
			get { return (bool) GetField("ISAEROBATIC"); }
			set { SetField("ISAEROBATIC", value); }
		}

		[NullValue(false), MapTo("ISAGRICULTURAL")]
		public bool ISAGRICULTURAL
		{
			get { return (bool) GetField("ISAGRICULTURAL"); }
			set { SetField("ISAGRICULTURAL", value); }
		}

		[NullValue(false), MapTo("ISFIRE_FIGHTER")]
		public bool ISFIRE_FIGHTER
		{
			get { return (bool) GetField("ISFIRE_FIGHTER"); }
			set { SetField("ISFIRE_FIGHTER", value); }
		}

		[NullValue(false), MapTo("ISWARBIRD")]
		public bool ISWARBIRD
		{
			get { return (bool) GetField("ISWARBIRD"); }
			set { SetField("ISWARBIRD", value); }
		}

		[NullValue(false), MapTo("ISHISTORICAL_AIRCRAFT")]
		public bool ISHISTORICAL_AIRCRAFT
		{
			get { return (bool) GetField("ISHISTORICAL_AIRCRAFT"); }
			set { SetField("ISHISTORICAL_AIRCRAFT", value); }
		}

		[NullValue(false), MapTo("ISMILITARY")]
		public bool ISMILITARY
		{
			get { return (bool) GetField("ISMILITARY"); }
			set { SetField("ISMILITARY", value); }
		}

		[NullValue(false), MapTo("ISFIGHTER")]
		public bool ISFIGHTER
		{
			get { return (bool) GetField("ISFIGHTER"); }
			set { SetField("ISFIGHTER", value); }
		}

		[NullValue(false), MapTo("ISTUBE_AND_FABRIC")]
		public bool ISTUBE_AND_FABRIC
		{
			get { return (bool) GetField("ISTUBE_AND_FABRIC"); }
			set { SetField("ISTUBE_AND_FABRIC", value); }
		}

		[NullValue(false), MapTo("ISHIGH_WING")]
		public bool ISHIGH_WING
		{
			get { return (bool) GetField("ISHIGH_WING"); }
			set { SetField("ISHIGH_WING", value); }
		}

		[NullValue(false), MapTo("ISLOW_WING")]
		public bool ISLOW_WING
		{
			get { return (bool) GetField("ISLOW_WING"); }
			set { SetField("ISLOW_WING", value); }
		}

		[NullValue(false), MapTo("ISFMS")]
		public bool ISFMS
		{
			get { return (bool) GetField("ISFMS"); }
			set { SetField("ISFMS", value); }
		}

		[NullValue(false), MapTo("ISEFIS")]
		public bool ISEFIS
		{
			get { return (bool) GetField("ISEFIS"); }
			set { SetField("ISEFIS", value); }
		}

		/// <summary>
		/// Weight bands are kept as separate flags, apart from the numeric Weight column; nothing
		/// in this class derives one from the other.
		/// </summary>
		[NullValue(false), MapTo("ISWEIGHS_UNDER_12500")]
		public bool ISWEIGHS_UNDER_12500
		{
			get { return (bool) GetField("ISWEIGHS_UNDER_12500"); }
			set { SetField("ISWEIGHS_UNDER_12500", value); }
		}

		[NullValue(false), MapTo("ISWEIGHS_12500_TO_41000")]
		public bool ISWEIGHS_12500_TO_41000
		{
			get { return (bool) GetField("ISWEIGHS_12500_TO_41000"); }
			set { SetField("ISWEIGHS_12500_TO_41000", value); }
		}

		[NullValue(false), MapTo("ISWEIGHS_41000_TO_255000")]
		public bool ISWEIGHS_41000_TO_255000
		{
			get { return (bool) GetField("ISWEIGHS_41000_TO_255000"); }
			set { SetField("ISWEIGHS_41000_TO_255000", value); }
		}

		[NullValue(false), MapTo("ISWEIGHS_OVER_255000")]
		public bool ISWEIGHS_OVER_255000
		{
			get { return (bool) GetField("ISWEIGHS_OVER_255000"); }
			set { SetField("ISWEIGHS_OVER_255000", value); }
		}

		[NullValue(false), MapTo("ISPOWERED_LIFT")]
		public bool ISPOWERED_LIFT
		{
			get { return (bool) GetField("ISPOWERED_LIFT"); }
			set { SetField("ISPOWERED_LIFT", value); }
		}

		[NullValue(false), MapTo("ISMOTOR_GLIDER")]
		public bool ISMOTOR_GLIDER
		{
			get { return (bool) GetField("ISMOTOR_GLIDER"); }
			set { SetField("ISMOTOR_GLIDER", value); }
		}

		/// <summary>
		/// ISSIMULATOR gives V in CatClassParade; the level A to D simulator flags further down do
		/// not take part in it.
		/// </summary>
		[NullValue(false), MapTo("ISSIMULATOR")]
		public bool ISSIMULATOR
		{
			get { return (bool) GetField("ISSIMULATOR"); }
			set { SetField("ISSIMULATOR", value); }
		}

		/// <summary>
		/// Custom flag columns are stored and logged like the rest but are not read by any derived
		/// property here.
		/// </summary>
		[NullValue(false), MapTo("IS___CUSTOM1")]
		public bool IS___CUSTOM1
		{
			get { return (bool) GetField("IS___CUSTOM1"); }
			set { SetField("IS___CUSTOM1", value); }
		}

		[NullValue(false), MapTo("IS___CUSTOM2")]
		public bool IS___CUSTOM2
		{
			get { return (bool) GetField("IS___CUSTOM2"); }
			set { SetField("IS___CUSTOM2", value); }
		}

		[NullValue(false), MapTo("IS___CUSTOM3")]
		public bool IS___CUSTOM3
		{
			get { return (bool) GetField("IS___CUSTOM3"); }
			set { SetField("IS___CUSTOM3", value); }
		}

		[NullValue(false), MapTo("IS___CUSTOM4")]
		public bool IS___CUSTOM4
		{
			get { return (bool) GetField("IS___CUSTOM4"); }
			set { SetField("IS___CUSTOM4", value); }
		}

		[NullValue(false), MapTo("IS___CUSTOM5")]
		public bool IS___CUSTOM5
		{
			get { return (bool) GetField("IS___CUSTOM5"); }
			set { SetField("IS___CUSTOM5", value); }
		}

		/// <summary>
		/// ISHIGH_PERFORMANCE gives N in CatClassParade.
		/// </summary>
		[NullValue(false), MapTo("ISHIGH_PERFORMANCE")]
		public bool ISHIGH_PERFORMANCE
		{
			get { return (bool) GetField("ISHIGH_PERFORMANCE"); }
			set { SetField("ISHIGH_PERFORMANCE", value); }
		}

		/// <summary>
		/// Many-to-one link on GROUPID, followed by EnsureListedIn and written to the log like
		/// Manufacturer.
		/// </summary>
		[ManyToOne(LocalKey="GROUPID", ForeignKey="GROUPID")]
		public AircraftGroup Group
		{
			get { return (AircraftGroup) GetField("Group"); }
			set { SetField("Group", value); }
		}

		/// <summary>
		/// ISMULTICREW gives W, the last code in CatClassParade's flag table.
		/// </summary>
		[NullValue(false), MapTo("ISMULTICREW")]
		public bool ISMULTICREW
		{
			get { return (bool) GetField("ISMULTICREW"); }
			set { SetField("ISMULTICREW", value); }
		}

		[NullValue(false), MapTo("IS___CUSTOM6")]
		public bool IS___CUSTOM6
		{
			get { return (bool) GetField("IS___CUSTOM6"); }
			set { SetField("IS___CUSTOM6", value); }
		}

		[NullValue(false), MapTo("IS___CUSTOM7")]
		public bool IS___CUSTOM7
		{
			get { return (bool) GetField("IS___CUSTOM7"); }
			set { SetField("IS___CUSTOM7", value); }
		}

		[NullValue(false), MapTo("IS___CUSTOM8")]
		public bool IS___CUSTOM8
		{
			get { return (bool) GetField("IS___CUSTOM8"); }
			set { SetField("IS___CUSTOM8", value); }
		}

		[NullValue(false), MapTo("IS___CUSTOM9")]
		public bool IS___CUSTOM9
		{
			get { return (bool) GetField("IS___CUSTOM9"); }
			set { SetField("IS___CUSTOM9", value); }
		}

		[NullValue(false), MapTo("ISTETHEREDBALLOON")]
		public bool ISTETHEREDBALLOON
		{
			get { return (bool) GetField("ISTETHEREDBALLOON"); }
			set { SetField("ISTETHEREDBALLOON", value); }
		}

		[NullValue(false), MapTo("ISRIGID_AIRSHIP")]
		public bool ISRIGID_AIRSHIP
		{
			get { return (bool) GetField("ISRIGID_AIRSHIP"); }
			set { SetField("ISRIGID_AIRSHIP", value); }
		}

		[NullValue(false), MapTo("ISSEMI_RIGID_AIRSHIP")]
		public bool ISSEMI_RIGID_AIRSHIP
		{
			get { return (bool) GetField("ISSEMI_RIGID_AIRSHIP"); }
			set { SetField("ISSEMI_RIGID_AIRSHIP", value); }
		}

		[NullValue(false), MapTo("ISSIMULATORLEVELA")]
		public bool ISSIMULATORLEVELA
		{
			get { return (bool) GetField("ISSIMULATORLEVELA"); }
			set { SetField("ISSIMULATORLEVELA", value); }
		}

		[NullValue(false), MapTo("ISSIMULATORLEVELB")]
		public bool ISSIMULATORLEVELB
		{
			get { return (bool) GetField("ISSIMULATORLEVELB"); }
			set { SetField("ISSIMULATORLEVELB", value); }
		}

		[NullValue(false), MapTo("ISSIMULATORLEVELC")]
		public bool ISSIMULATORLEVELC
		{
			get { return (bool) GetField("ISSIMULATORLEVELC"); }
			set { SetField("ISSIMULATORLEVELC", value); }
		}

		[NullValue(false), MapTo("ISSIMULATORLEVELD")]
		public bool ISSIMULATORLEVELD
		{
			get { return (bool) GetField("ISSIMULATORLEVELD"); }
			set { SetField("ISSIMULATORLEVELD", value); }
		}

		[NullValue(false), MapTo("ISPOWEREDPARACHUTE")]
		public bool ISPOWEREDPARACHUTE
		{
			get { return (bool) GetField("ISPOWEREDPARACHUTE"); }
			set { SetField("ISPOWEREDPARACHUTE", value); }
		}

		[NullValue(false), MapTo("ISWEIGHT_SHIFT_CONTROL")]
		public bool ISWEIGHT_SHIFT_CONTROL
		{
			get { return (bool) GetField("ISWEIGHT_SHIFT_CONTROL"); }
			set { SetField("ISWEIGHT_SHIFT_CONTROL", value); }
		}

		[NullValue(false), MapTo("ISPCATD")]
		public bool ISPCATD
		{
			get { return (bool) GetField("ISPCATD"); }
			set { SetField("ISPCATD", value); }
		}

		[NullValue(false), MapTo("ISUAV")]
		public bool ISUAV
		{
			get { return (bool) GetField("ISUAV"); }
			set { SetField("ISUAV", value); }
		}

		[NullValue(false), MapTo("ISVTOL")]
		public bool ISVTOL
		{
			get { return (bool) GetField("ISVTOL"); }
			set { SetField("ISVTOL", value); }
		}

		[NullValue(false), MapTo("ISSTOL")]
		public bool ISSTOL
		{
			get { return (bool) GetField("ISSTOL"); }
			set { SetField("ISSTOL", value); }
		}

		[NullValue(false), MapTo("ISCARBURATOR")]
		public bool ISCARBURATOR
		{
			get { return (bool) GetField("ISCARBURATOR"); }
			set { SetField("ISCARBURATOR", value); }
		}

		[NullValue(false), MapTo("ISTURBONORMALIZED")]
		public bool ISTURBONORMALIZED
		{
			get { return (bool) GetField("ISTURBONORMALIZED"); }
			set { SetField("ISTURBONORMALIZED", value); }
		}

		[NullValue(false), MapTo("ISTURBOFAN")]
		public bool ISTURBOFAN
		{
			get { return (bool) GetField("ISTURBOFAN"); }
			set { SetField("ISTURBOFAN", value); }
		}

		[NullValue(false), MapTo("ISTURBOSHAFT")]
		public bool ISTURBOSHAFT
		{
			get { return (bool) GetField("ISTURBOSHAFT"); }
			set { SetField("ISTURBOSHAFT", value); }
		}

		[NullValue(false), MapTo("ISROCKET")]
		public bool ISROCKET
		{
			get { return (bool) GetField("ISROCKET"); }
			set { SetField("ISROCKET", value); }
		}

		[NullValue(false), MapTo("ISRAMJET")]
		public bool ISRAMJET
		{
			get { return (bool) GetField("ISRAMJET"); }
			set { SetField("ISRAMJET", value); }
		}

		[NullValue(false), MapTo("ISDIESEL")]
		public bool ISDIESEL
		{
			get { return (bool) GetField("ISDIESEL"); }
			set { SetField("ISDIESEL", value); }
		}

		[NullValue(false), MapTo("ISELECTRIC")]
		public bool ISELECTRIC
		{
			get { return (bool) GetField("ISELECTRIC"); }
			set { SetField("ISELECTRIC", value); }
		}

		[NullValue(false), MapTo("ISSOLAR")]
		public bool ISSOLAR
		{
			get { return (bool) GetField("ISSOLAR"); }
			set { SetField("ISSOLAR", value); }
		}

		[NullValue(false), MapTo("ISFADEC")]
		public bool ISFADEC
		{
			get { return (bool) GetField("ISFADEC"); }
			set { SetField("ISFADEC", value); }
		}

		[NullValue(false), MapTo("ISAPU")]
		public bool ISAPU
		{
			get { return (bool) GetField("ISAPU"); }
			set { SetField("ISAPU", value); }
		}

		[NullValue(false), MapTo("ISAUTOPILOT")]
		public bool ISAUTOPILOT
		{
			get { return (bool) GetField("ISAUTOPILOT"); }
			set { SetField("ISAUTOPILOT", value); }
		}

		[NullValue(false), MapTo("ISCDU")]
		public bool ISCDU
		{
			get { return (bool) GetField("ISCDU"); }
			set { SetField("ISCDU", value); }
		}

		[NullValue(false), MapTo("ISFLIGHT_DIRECTOR")]
		public bool ISFLIGHT_DIRECTOR
		{
			get { return (bool) GetField("ISFLIGHT_DIRECTOR"); }
			set { SetField("ISFLIGHT_DIRECTOR", value); }
		}

		[NullValue(false), MapTo("ISGLASS_COCKPIT")]
		public bool ISGLASS_COCKPIT
		{
			get { return (bool) GetField("ISGLASS_COCKPIT"); }
			set { SetField("ISGLASS_COCKPIT", value); }
		}

		[NullValue(false), MapTo("ISTAA")]
		public bool ISTAA
		{
			get { return (bool) GetField("ISTAA"); }
			set { SetField("ISTAA", value); }
		}

		[NullValue(false), MapTo("ISVFR_GPS")]
		public bool ISVFR_GPS
		{
			get { return (bool) GetField("ISVFR_GPS"); }
			set { SetField("ISVFR_GPS", value); }
		}

		[NullValue(false), MapTo("ISIFR_GPS")]
		public bool ISIFR_GPS
		{
			get { return (bool) GetField("ISIFR_GPS"); }
			set { SetField("ISIFR_GPS", value); }
		}

		[NullValue(false), MapTo("ISWAAS")]
		public bool ISWAAS
		{
			get { return (bool) GetField("ISWAAS"); }
			set { SetField("ISWAAS", value); }
		}

		[NullValue(false), MapTo("ISFLIR")]
		public bool ISFLIR
		{
			get { return (bool) GetField("ISFLIR"); }
			set { SetField("ISFLIR", value); }
		}

		[NullValue(false), MapTo("ISRADAR_ALIMETER")]
		public bool ISRADAR_ALIMETER
		{
			get { return (bool) GetField("ISRADAR_ALIMETER"); }
			set { SetField("ISRADAR_ALIMETER", value); }
		}

		[NullValue(false), MapTo("ISGNSS")]
		public bool ISGNSS
		{
			get { return (bool) GetField("ISGNSS"); }
			set { SetField("ISGNSS", value); }
		}

		[NullValue(false), MapTo("ISHUD")]
		public bool ISHUD
		{
			get { return (bool) GetField("ISHUD"); }
			set { SetField("ISHUD", value); }
		}

		[NullValue(false), MapTo("ISILS_CAT_II")]
		public bool ISILS_CAT_II
		{
			get { return (bool) GetField("ISILS_CAT_II"); }
			set { SetField("ISILS_CAT_II", value); }
		}

		[NullValue(false), MapTo("ISILS_CAT_III")]
		public bool ISILS_CAT_III
		{
			get { return (bool) GetField("ISILS_CAT_III"); }
			set { SetField("ISILS_CAT_III", value); }
		}

		[NullValue(false), MapTo("ISILS_CAT_IIIA")]
		public bool ISILS_CAT_IIIA
		{
			get { return (bool) GetField("ISILS_CAT_IIIA"); }
			set { SetField("ISILS_CAT_IIIA", value); }
		}

		[NullValue(false), MapTo("ISILS_CAT_IIIB")]
		public bool ISILS_CAT_IIIB
		{
			get { return (bool) GetField("ISILS_CAT_IIIB"); }
			set { SetField("ISILS_CAT_IIIB", value); }
		}

		[NullValue(false), MapTo("ISILS_CAT_IIIC")]
		public bool ISILS_CAT_IIIC
		{
			get { return (bool) GetField("ISILS_CAT_IIIC"); }
			set { SetField("ISILS_CAT_IIIC", value); }
		}

		[NullValue(false), MapTo("ISSIDESTICK")]
		public bool ISSIDESTICK
		{
			get { return (bool) GetField("ISSIDESTICK"); }
			set { SetField("ISSIDESTICK", value); }
		}

		[NullValue(false), MapTo("ISMEL")]
		public bool ISMEL
		{
			get { return (bool) GetField("ISMEL"); }
			set { SetField("ISMEL", value); }
		}

		[NullValue(false), MapTo("ISFIVE_ENGINES")]
		public bool ISFIVE_ENGINES
		{
			get { return (bool) GetField("ISFIVE_ENGINES"); }
			set { SetField("ISFIVE_ENGINES", value); }
		}

		[NullValue(false), MapTo("ISSIX_ENGINES")]
		public bool ISSIX_ENGINES
		{
			get { return (bool) GetField("ISSIX_ENGINES"); }
			set { SetField("ISSIX_ENGINES", value); }
		}

		[NullValue(false), MapTo("ISSEVEN_ENGINES")]
		public bool ISSEVEN_ENGINES
		{
			get { return (bool) GetField("ISSEVEN_ENGINES"); }
			set { SetField("ISSEVEN_ENGINES", value); }
		}

		[NullValue(false), MapTo("ISEIGHT_ENGINES")]
		public bool ISEIGHT_ENGINES
		{
			get { return (bool) GetField("ISEIGHT_ENGINES"); }
			set { SetField("ISEIGHT_ENGINES", value); }
		}

		[NullValue(false), MapTo("ISNINE_ENGINES")]
		public bool ISNINE_ENGINES
		{
			get { return (bool) GetField("ISNINE_ENGINES"); }
			set { SetField("ISNINE_ENGINES", value); }
		}

		[NullValue(false), MapTo("ISTEN_ENGINES")]
		public bool ISTEN_ENGINES
		{
			get { return (bool) GetField("ISTEN_ENGINES"); }
			set { SetField("ISTEN_ENGINES", value); }
		}

		[NullValue(false), MapTo("ISAMPHIBIAN")]
		public bool ISAMPHIBIAN
		{
			get { return (bool) GetField("ISAMPHIBIAN"); }
			set { SetField("ISAMPHIBIAN", value); }
		}

		[NullValue(false), MapTo("ISON_SKIDS")]
		public bool ISON_SKIDS
		{
			get { return (bool) GetField("ISON_SKIDS"); }
			set { SetField("ISON_SKIDS", value); }
		}

		[NullValue(false), MapTo("ISFLYING_BOAT")]
		public bool ISFLYING_BOAT
		{
			get { return (bool) GetField("ISFLYING_BOAT"); }
			set { SetField("ISFLYING_BOAT", value); }
		}

		[NullValue(false), MapTo("ISWIDEBODY")]
		public bool ISWIDEBODY
		{
			get { return (bool) GetField("ISWIDEBODY"); }
			set { SetField("ISWIDEBODY", value); }
		}

		[NullValue(false), MapTo("ISCOMPOSITE_FUSELAGE")]
		public bool ISCOMPOSITE_FUSELAGE
		{
			get { return (bool) GetField("ISCOMPOSITE_FUSELAGE"); }
			set { SetField("ISCOMPOSITE_FUSELAGE", value); }
		}

		[NullValue(false), MapTo("ISHIGH_COCKPIT")]
		public bool ISHIGH_COCKPIT
		{
			get { return (bool) GetField("ISHIGH_COCKPIT"); }
			set { SetField("ISHIGH_COCKPIT", value); }
		}

		[NullValue(false), MapTo("ISBALLISTIC_PARACHUTE")]
		public bool ISBALLISTIC_PARACHUTE
		{
			get { return (bool) GetField("ISBALLISTIC_PARACHUTE"); }
			set { SetField("ISBALLISTIC_PARACHUTE", value); }
		}

		[NullValue(false), MapTo("ISSWING_WING")]
		public bool ISSWING_WING
		{
			get { return (bool) GetField("ISSWING_WING"); }
			set { SetField("ISSWING_WING", value); }
		}

		[NullValue(false), MapTo("ISORNITHOPTER")]
		public bool ISORNITHOPTER
		{
			get { return (bool) GetField("ISORNITHOPTER"); }
			set { SetField("ISORNITHOPTER", value); }
		}

		[NullValue(false), MapTo("ISFLAPS")]
		public bool ISFLAPS
		{
			get { return (bool) GetField("ISFLAPS"); }
			set { SetField("ISFLAPS", value); }
		}

		[NullValue(false), MapTo("ISLSA")]
		public bool ISLSA
		{
			get { return (bool) GetField("ISLSA"); }
			set { SetField("ISLSA", value); }
		}

		[NullValue(false), MapTo("ISHEAVY")]
		public bool ISHEAVY
		{
			get { return (bool) GetField("ISHEAVY"); }
			set { SetField("ISHEAVY", value); }
		}

		[NullValue(false), MapTo("ISCARGO")]
		public bool ISCARGO
		{
			get { return (bool) GetField("ISCARGO"); }
			set { SetField("ISCARGO", value); }
		}

		[NullValue(false), MapTo("ISCORPORATE")]
		public bool ISCORPORATE
		{
			get { return (bool) GetField("ISCORPORATE"); }
			set { SetField("ISCORPORATE", value); }
		}

		[NullValue(false), MapTo("ISAMBULANCE")]
		public bool ISAMBULANCE
		{
			get { return (bool) GetField("ISAMBULANCE"); }
			set { SetField("ISAMBULANCE", value); }
		}

		[NullValue(false), MapTo("ISNATIONAL_SECURITY")]
		public bool ISNATIONAL_SECURITY
		{
			get { return (bool) GetField("ISNATIONAL_SECURITY"); }
			set { SetField("ISNATIONAL_SECURITY", value); }
		}

		[NullValue(false), MapTo("ISLAW_ENFORCEMENT")]
		public bool ISLAW_ENFORCEMENT
		{
			get { return (bool) GetField("ISLAW_ENFORCEMENT"); }
			set { SetField("ISLAW_ENFORCEMENT", value); }
		}

		[NullValue(false), MapTo("ISBORDER_PATROL")]
		public bool ISBORDER_PATROL
		{
			get { return (bool) GetField("ISBORDER_PATROL"); }
			set { SetField("ISBORDER_PATROL", value); }
		}

		[NullValue(false), MapTo("ISSEARCH_AND_RESCUE")]
		public bool ISSEARCH_AND_RESCUE
		{
			get { return (bool) GetField("ISSEARCH_AND_RESCUE"); }
			set { SetField("ISSEARCH_AND_RESCUE", value); }
		}

		[NullValue(false), MapTo("ISSIGINT")]
		public bool ISSIGINT
		{
			get { return (bool) GetField("ISSIGINT"); }
			set { SetField("ISSIGINT", value); }
		}

		[NullValue(false), MapTo("ISASW")]
		public bool ISASW
		{
			get { return (bool) GetField("ISASW"); }
			set { SetField("ISASW", value); }
		}

		[NullValue(false), MapTo("ISAEW")]
		public bool ISAEW
		{
			get { return (bool) GetField("ISAEW"); }
			set { SetField("ISAEW", value); }
		}

		[NullValue(false), MapTo("ISCAP")]
		public bool ISCAP
		{
			get { return (bool) GetField("ISCAP"); }
			set { SetField("ISCAP", value); }
		}

		[NullValue(false), MapTo("ISTANKER")]
		public bool ISTANKER
		{
			get { return (bool) GetField("ISTANKER"); }
			set { SetField("ISTANKER", value); }
		}

		[NullValue(false), MapTo("ISUTILITY")]
		public bool ISUTILITY
		{
			get { return (bool) GetField("ISUTILITY"); }
			set { SetField("ISUTILITY", value); }
		}

		[NullValue(false), MapTo("ISRESTRICTED")]
		public bool ISRESTRICTED
		{
			get { return (bool) GetField("ISRESTRICTED"); }
			set { SetField("ISRESTRICTED", value); }
		}

		[NullValue(false), MapTo("ISBANNER_TOW")]
		public bool ISBANNER_TOW
		{
			get { return (bool) GetField("ISBANNER_TOW"); }
			set { SetField("ISBANNER_TOW", value); }
		}

		[NullValue(false), MapTo("ISTOWPLANE")]
		public bool ISTOWPLANE
		{
			get { return (bool) GetField("ISTOWPLANE"); }
			set { SetField("ISTOWPLANE", value); }
		}

		[NullValue(false), MapTo("ISSPACE")]
		public bool ISSPACE
		{
			get { return (bool) GetField("ISSPACE"); }
			set { SetField("ISSPACE", value); }
		}

		/// <summary>
		/// The local AIRLINE column holds a key into the TextLookup table's TEXTLOOKUPID, so the
		/// airline is a lookup entry rather than a dedicated airline type.
		/// </summary>
		[ManyToOne(LocalKey="AIRLINE", ForeignKey="TEXTLOOKUPID")]
		public TextLookup Airline
		{
			get { return (TextLookup) GetField("Airline"); }
			set { SetField("Airline", value); }
		}

		/// <summary>
		/// NullValue(0) makes a NULL weight read as 0, the same value PopulateDefaultValues
		/// assigns.
		/// </summary>
		[NullValue(0), MapTo("WEIGHT")]
		public Int32 Weight
		{
			get { return (Int32) GetField("Weight"); }
			set { SetField("Weight", value); }
		}

		/// <summary>
		/// No NullValue attribute here, so the nullable DateTime carries a database NULL straight
		/// through; the saving handler sets it only when the object is dirty.
		/// </summary>
		[MapTo("LASTTOUCHED")]
		public DateTime? LASTTOUCHED
		{
			get { return (DateTime?) GetField("LASTTOUCHED"); }
			set { SetField("LASTTOUCHED", value); }
		}

		/// <summary>
		/// Plain flag column with no role in the derived properties.
		/// </summary>
		[NullValue(false), MapTo("ISSUMMARIZESSEVERAL")]
		public bool ISSUMMARIZESSEVERAL
		{
			get { return (bool) GetField("ISSUMMARIZESSEVERAL"); }
			set { SetField("ISSUMMARIZESSEVERAL", value); }
		}

		/// <summary>
		/// ICAO, IATA and FAA codes are all matched by ListEntry.Search and returned in every
		/// ListEntry row; NULL reads as an empty string.
		/// </summary>
		[MapTo("ICAO"), NullValue("")]
		public string ICAO
		{
			get { return (string) GetField("ICAO"); }
			set { SetField("ICAO", value); }
		}

		[MapTo("IATA"), NullValue("")]
		public string IATA
		{
			get { return (string) GetField("IATA"); }
			set { SetField("IATA", value); }
		}

		[NullValue(""), MapTo("FAA")]
		public string FAA
		{
			get { return (string) GetField("FAA"); }
			set { SetField("FAA", value); }
		}

		/// <summary>
		/// One-to-many list of Aircraft whose AIRCRAFTTYPEID equals this type's ID. It has no
		/// setter, and neither EnsureListedIn nor the XML writer visits it.
		/// </summary>
		[OneToMany(LocalKey="AIRCRAFTTYPEID", ForeignKey="AIRCRAFTTYPEID")]
		public CSList<Aircraft> Aircraft
		{
			// The list comes from GetField like the other properties, so when it is loaded is
			// decided by the ORM.
			get { return (CSList<Aircraft>) GetField("Aircraft"); }
		}


		/// <summary>
		/// Populate this object with the default values that would apply to a new Object, and return it
		/// </summary>
		public AircraftType PopulateDefaultValues()
		{
			// Links are cleared to null, so EnsureListedIn will add only this object until they
			// are set again.
			Manufacturer = null;
			// String columns get an empty string, the same value their NullValue("") attributes
			// give for a database NULL, so a fresh object and a row full of NULLs read alike.
			this.Model = "";
			this.Abbreviation = "";
			// Every flag is set explicitly to false rather than left unassigned, matching
			// NullValue(false); ID and GLOBALID are left untouched by this method.
			this.ISAIRPLANE = false;
			this.ISHELICOPTER = false;
			this.ISGYROPLANE = false;
			this.ISGLIDER = false;
			this.ISBALLOON = false;
			this.ISGAS_BALLOON = false;
			this.ISHOT_AIR_BALLOON = false;
			this.ISSINGLE_ENGINE = false;
			this.ISMULTI_ENGINE = false;
			this.ISTWO_ENGINES = false;
			this.ISTHREE_ENGINES = false;
			this.ISFOUR_ENGINES = false;
			this.ISTURBINE = false;
			this.ISRECIPROCATING_ENGINE = false;
			this.ISRETRACTABLE = false;
			this.ISCOMPLEX = false;
			this.ISMICROLIGHT = false;
			this.ISULTRALIGHT = false;
			this.ISTRICYCLE_GEAR = false;
			this.ISON_SKIS = false;
			this.ISTAILWHEEL = false;
			this.ISBIPLANE = false;
			this.ISBLIMP = false;
			this.ISAIRSHIP = false;
			this.ISSEA = false;
			this.ISLAND = false;
			this.ISON_FLOATS = false;
			this.ISREQUIRES_TYPE_RATING = false;
			this.ISRADIAL_ENGINE = false;
			this.ISFUEL_INJECTED = false;
			this.ISCONSTANT_SPEED_PROPELLER = false;
			this.ISTURBOCHARGED = false;
			this.ISTURBOPROP = false;
			this.ISTURBOJET = false;
			this.ISAIRLINER = false;
			this.ISPRESSURIZED = false;
			this.ISEXPERIMENTAL = false;
			this.ISAEROBATIC = false;
			this.ISAGRICULTURAL = false;
			this.ISFIRE_FIGHTER = false;
			this.ISWARBIRD = false;
			this.ISHISTORICAL_AIRCRAFT = false;
			this.ISMILITARY = false;
			this.ISFIGHTER = false;
			this.ISTUBE_AND_FABRIC = false;
			this.ISHIGH_WING = false;
			this.ISLOW_WING = false;
			this.ISFMS = false;
			this.ISEFIS = false;
			this.ISWEIGHS_UNDER_12500 = false;
			this.ISWEIGHS_12500_TO_41000 = false;
			this.ISWEIGHS_41000_TO_255000 = false;
			this.ISWEIGHS_OVER_255000 = false;
			this.ISPOWERED_LIFT = false;
			this.ISMOTOR_GLIDER = false;
			this.ISSIMULATOR = false;
			this.IS___CUSTOM1 = false;
			this.IS___CUSTOM2 = false;
			this.IS___CUSTOM3 = false;
			this.IS___CUSTOM4 = false;
			this.IS___CUSTOM5 = false;
			this.ISHIGH_PERFORMANCE = false;
			// Group is cleared in the same position it holds among the columns, between
			// ISHIGH_PERFORMANCE and ISMULTICREW.
			Group = null;
			this.ISMULTICREW = false;
			this.IS___CUSTOM6 = false;
			this.IS___CUSTOM7 = false;
			this.IS___CUSTOM8 = false;
			this.IS___CUSTOM9 = false;
			this.ISTETHEREDBALLOON = false;
			this.ISRIGID_AIRSHIP = false;
			this.ISSEMI_RIGID_AIRSHIP = false;
			this.ISSIMULATORLEVELA = false;
			this.ISSIMULATORLEVELB = false;
			this.ISSIMULATORLEVELC = false;
			this.ISSIMULATORLEVELD = false;
			this.ISPOWEREDPARACHUTE = false;
			this.ISWEIGHT_SHIFT_CONTROL = false;
			this.ISPCATD = false;
			this.ISUAV = false;
			this.ISVTOL = false;
			this.ISSTOL = false;
			this.ISCARBURATOR = false;
			this.ISTURBONORMALIZED = false;
			this.ISTURBOFAN = false;
			this.ISTURBOSHAFT = false;
			this.ISROCKET = false;
			this.ISRAMJET = false;
			this.ISDIESEL = false;
			this.ISELECTRIC = false;
			this.ISSOLAR = false;
			this.ISFADEC = false;
			this.ISAPU = false;
			this.ISAUTOPILOT = false;
			this.ISCDU = false;
			this.ISFLIGHT_DIRECTOR = false;
			this.ISGLASS_COCKPIT = false;
			this.ISTAA = false;
			this.ISVFR_GPS = false;
			this.ISIFR_GPS = false;
			this.ISWAAS = false;
			this.ISFLIR = false;
			this.ISRADAR_ALIMETER = false;
			this.ISGNSS = false;
			this.ISHUD = false;
			this.ISILS_CAT_II = false;
			this.ISILS_CAT_III = false;
			this.ISILS_CAT_IIIA = false;
			this.ISILS_CAT_IIIB = false;
			this.ISILS_CAT_IIIC = false;
			this.ISSIDESTICK = false;
			this.ISMEL = false;
			this.ISFIVE_ENGINES = false;
			this.ISSIX_ENGINES = false;
			this.ISSEVEN_ENGINES = false;
			this.ISEIGHT_ENGINES = false;
			this.ISNINE_ENGINES = false;
			this.ISTEN_ENGINES = false;
			this.ISAMPHIBIAN = false;
			this.ISON_SKIDS = false;
			this.ISFLYING_BOAT = false;
			this.ISWIDEBODY = false;
			this.ISCOMPOSITE_FUSELAGE = false;
			this.ISHIGH_COCKPIT = false;
			this.ISBALLISTIC_PARACHUTE = false;
			this.ISSWING_WING = false;
			this.ISORNITHOPTER = false;
			this.ISFLAPS = false;
			this.ISLSA = false;
			this.ISHEAVY = false;
			this.ISCARGO = false;
			this.ISCORPORATE = false;
			this.ISAMBULANCE = false;
			this.ISNATIONAL_SECURITY = false;
			this.ISLAW_ENFORCEMENT = false;
			this.ISBORDER_PATROL = false;
			this.ISSEARCH_AND_RESCUE = false;
			this.ISSIGINT = false;
			this.ISASW = false;
			this.ISAEW = false;
			this.ISCAP = false;
			this.ISTANKER = false;
			this.ISUTILITY = false;
			this.ISRESTRICTED = false;
			this.ISBANNER_TOW = false;
			this.ISTOWPLANE = false;
			this.ISSPACE = false;
			// Airline and Weight reset to null and 0.
			Airline = null;
			this.Weight = 0;
			// LASTTOUCHED is reset to null; the saving handler fills it in again on the next save
			// of a dirty object.
			this.LASTTOUCHED = default(DateTime?);
			this.ISSUMMARIZESSEVERAL = false;
			this.ICAO = "";
			this.IATA = "";
			this.FAA = "";
			// Returning the same instance lets a caller chain this onto object creation in a
			// single expression.
			return this;
		}


		#region "Custom Methods and Properties"

		/// <summary>
		/// Backing field rewritten from scratch on every read of FormattedManufacturerModel, so it
		/// only ever holds the last string built, not a cached value.
		/// </summary>
		private string mFormattedManufacturerModel;
		
		/// <summary>
		/// Provides a text manufacturer+model string for this aircraft type
		/// </summary>
		public string FormattedManufacturerModel
		{
			// Builds the text as manufacturer name, a space, then Model, and trims the ends.
			// Example: Manufacturer named Maker with Model "T1" gives "Maker T1"; no manufacturer
			// with Model "T1" gives " T1", trimmed to "T1"; Maker with an empty Model gives "Maker
			// ", trimmed to "Maker".
			get
			{
				// Reset first, otherwise the += below would append to the text left by the
				// previous read.
				mFormattedManufacturerModel = string.Empty;
				
				// if it has an assigned manufacturer, prefix with the manufacturer name
				if (Manufacturer != null)
					mFormattedManufacturerModel += Manufacturer.Name;
				
				// Append the aircraft type model
				mFormattedManufacturerModel += " " + this.Model;
				
				// Trim removes the lone space added when either part is empty; no abbreviation is
				// included here, unlike ListEntry.FormattedManufacturerModel.
				mFormattedManufacturerModel = mFormattedManufacturerModel.Trim();
				return mFormattedManufacturerModel;
			}
		}

		/// <summary>
		/// Returns a string of category/class codes for this aircraft type, in classification order
		/// </summary>
		public string CatClassParade
		{
			// Appends codes in a fixed order: X and Y for engine count, then airplane codes,
			// helicopter codes, the flag table, and T last. Example: airplane, single engine, sea,
			// island and retractable gives X, Z, R, C, F, T, so "XZRCFT". A twin-engine turbine
			// helicopter gives Y, 3, G and O, so "Y3GO".
			get
			{
				// An empty type with no flags set returns an empty string.
				var sb = new System.Text.StringBuilder(string.Empty);

				// logbook category/classes are listed on page 20, CivilEntrygradeSyllabus.pdf
				if (ISSINGLE_ENGINE)
					sb.Append("X"); // "Single engine (land)"

				// X and Y are tested separately, so a type flagged both single and multi engine
				// gets both letters.
				if (IsMultiEngineAircraft)
					sb.Append("Y"); // "Multi engine (land)"

				// Everything in this block needs ISAIRPLANE; a single-engine type without it still
				// gets X above but none of the airplane codes.
				if (ISAIRPLANE)
				{
					// "Airplane"
					if (ISSINGLE_ENGINE)
					{
						// Z is written before the sea or land code, so it always comes directly
						// after X in the result.
						sb.Append("Z");
						// "Airplane - Single engine"
						if (ISSEA)
						{
							// "Airplane - Single engine - Sea"
							if (ISLAND)
								sb.Append("R"); // "Airplane - Single engine - Sea - Island"
							// C follows R when both sea and island are set, so the pair reads
							// "RC"; with sea only, just "C".
							sb.Append("C"); // "Airplane - Single engine - Sea - Sea Level (The example lists R and C, but as R is a sub classification of C it is probably superfluous"
						} else
						{
							// Land
							sb.Append("A"); // "Airplane - Single engine - Land"
						}
					}
					// An airplane flagged both single and multi engine runs both branches and gets
					// both sets of codes, single-engine ones first.
					if (IsMultiEngineAircraft)
					{
						// Appended for any airplane where IsMultiEngineAircraft is true, whichever
						// engine-count flag made it so.
						sb.Append("1"); // "Airplane - Multi engine"
						// Same sea and land split as the single-engine branch, giving "SD" for sea
						// and island, "D" for sea only, or "B" for land.
						if (ISSEA)
						{
							// "Airplane - Multi engine - Sea"
							if (ISLAND)
								sb.Append("S"); // "Airplane - Multi engine - Sea - Island"
							// D follows S in the same way C follows R above.
							sb.Append("D"); // "Airplane - Multi engine - Sea - Sea Level (The example lists S and D, but as S is a sub classification of D it is probably superfluous)"
						} else
						{
							// Land
							sb.Append("B"); // "Airplane - Multi engine - Land"
						}
					}
				}

				// Helicopter engine codes come after all airplane codes; a type with both
				// ISAIRPLANE and ISHELICOPTER gets both groups.
				if (ISHELICOPTER)
				{
					// "Helicopter"
					if (ISSINGLE_ENGINE)
						sb.Append("2"); // "Helicopter - Single engine"
					// Any of the ten multi-engine flags gives 3 here, just as it gives 1 for
					// airplanes.
					if (IsMultiEngineAircraft)
						sb.Append("3"); // "Helicopter - Multi engine"
				}

				// Flags and their codes live in two parallel arrays; position i in this array
				// pairs with position i in booleanCodes, so both must be edited together and kept
				// the same length.
				var booleans = new bool[] {
					ISCOMPLEX, // "Complex aircraft"
					ISRETRACTABLE, // "Retractable undercarriage"
					ISHELICOPTER, // "Rotorcraft (Helicopter)"
					ISGYROPLANE, // "Rotorcraft (Gyroplane)"
					ISGLIDER, // "Glider" - adjacent
					ISHOT_AIR_BALLOON, // "Balloon (Hot air)" - adjacent
					ISGAS_BALLOON, // "Balloon (Gas)"
					ISAIRSHIP, // "Airship" - adjacent
					ISULTRALIGHT, // "Ultralight" - adjacent
					ISHIGH_PERFORMANCE, // "High performance aircraft" - adjacent
					ISTURBINE, // "Turbine engine"
					ISTURBOJET, // "Turbojet engine"
					ISTURBOPROP, // "Turboprop engine"
					ISTAILWHEEL, // "Aircraft fitted with tailwheel" - adjacent
					ISSIMULATOR, // "Simulator" - adjacent
					ISMULTICREW, // "Multicrew aircraft" - adjacent
				};

				// Codes for the flag table, in the same order as the booleans array above.
				var booleanCodes = new string[] {
					"E", // "Complex aircraft"
					"F", // "Retractable undercarriage"
					"G", // "Rotorcraft (Helicopter)"
					"H", // "Rotorcraft (Gyroplane)"
					"I", // "Glider" - adjacent
					"J", // "Balloon (Hot air)" - adjacent
					"K", // "Balloon (Gas)"
					"L", // "Airship" - adjacent
					"M", // "Ultralight" - adjacent
					"N", // "High performance aircraft" - adjacent
					"O", // "Turbine engine"
					"P", // "Turbojet engine"
					"Q", // "Turboprop engine"
					"U", // "Aircraft fitted with tailwheel" - adjacent
					"V", // "Simulator" - adjacent
					"W", // "Multicrew aircraft" - adjacent
				};

				// The loop runs over booleans.Length and indexes booleanCodes with the same i, so
				// a flag added without a matching code would throw IndexOutOfRangeException.
				for (int i = 0; i < booleans.Length; i++)
				{
					// Codes are appended in array order, not in the order the flags were set.
					// Example: ISTURBOPROP and ISCOMPLEX both true give "E" then "Q", so "EQ".
					if (booleans[i])
						sb.Append(booleanCodes[i]);
				}

				// T needs both ISSEA and ISLAND and is added whether or not the type is an
				// airplane, after every other code.
				if (ISSEA && ISLAND)
					sb.Append("T"); // "Operations aquatic - Sea - Island" - non-sequential

				// The result is a bare string of codes with no separators, so callers must read it
				// one character at a time.
				return sb.ToString();
			}
		}


		/// <summary>
		/// Returns true if this aircraft type indicates it is multi-engine
		/// </summary>
		public bool IsMultiEngineAircraft
		{
			// True when any of the ten engine-count flags is set, for example ISFOUR_ENGINES
			// alone. ISSINGLE_ENGINE and the other flags are not read, so a type with none of
			// these ten set is never multi-engine here.
			get {
				// Short-circuit OR stops at the first true flag, so the order only affects how
				// many getters run, not the result.
				return ISMULTI_ENGINE
					|| ISTWO_ENGINES
					|| ISTHREE_ENGINES
					|| ISFOUR_ENGINES
					|| ISFIVE_ENGINES
					|| ISSIX_ENGINES
					|| ISSEVEN_ENGINES
					|| ISEIGHT_ENGINES
					|| ISNINE_ENGINES
					|| ISTEN_ENGINES
					; }
		}

		#endregion


		#region "List Entry"
		/// <summary>
		/// Plain row class for lists and pickers. It holds selected columns and the manufacturer
		/// name as public fields, filled from SQL queries rather than loaded as full AircraftType
		/// objects, so no relations, flags or save handling come with it.
		/// </summary>
		public class ListEntry
		{
			/// <summary>
			/// Shared SELECT used by GetById, Search and GetList. The field names in this class
			/// match the selected column names. The INNER JOIN on MANUFACTURERS means an aircraft
			/// type without a matching manufacturer row never appears in these results.
			/// </summary>
			const string baseSqlQuery = @"SELECT AIRCRAFTTYPES.AIRCRAFTTYPEID, AIRCRAFTTYPES.MODEL, AIRCRAFTTYPES.ABBREVIATION, AIRCRAFTTYPES.ICAO, AIRCRAFTTYPES.IATA, AIRCRAFTTYPES.FAA, MANUFACTURERS.MANUFACTURER FROM AIRCRAFTTYPES INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID";

			/// <summary>
			/// Primary Key only, but NOT an Active Record (i.e. not an AircraftType)
			/// </summary>
			public int AIRCRAFTTYPEID;

			/// <summary>
			/// MODEL, ABBREVIATION and the code fields below are filled straight from the query
			/// columns and are compared by Search after normalising.
			/// </summary>
			public string MODEL;

			/// <summary>
			/// Used by both formatting properties, which add it in brackets only when it is
			/// non-empty and not equal to MODEL.
			/// </summary>
			public string ABBREVIATION;

			/// <summary>
			/// ICAO, IATA and FAA codes are returned for display and matched by the search filter;
			/// none of them is part of the SQL WHERE clause.
			/// </summary>
			public string ICAO;
			
			/// <summary>
			/// Matched by Search the same way as ICAO.
			/// </summary>
			public string IATA;
			
			/// <summary>
			/// Matched by Search the same way as ICAO.
			/// </summary>
			public string FAA;
			
			/// <summary>
			/// Manufacturer Name
			/// </summary>
			public string MANUFACTURER;

			/// <summary>
			/// Manufacturer + Model, includes abbreviation when different from the Model
			/// </summary>
			public string FormattedManufacturerModel { get { return (this.MANUFACTURER + " " + this.MODEL + (this.ABBREVIATION != string.Empty && this.ABBREVIATION != this.MODEL? " ("+this.ABBREVIATION+")" : string.Empty)).Trim(); } }
			
			/// <summary>
			/// Model, includes abbreviation when different from the Model
			/// </summary>
			public string FormattedModel { get { return (this.MODEL + (this.ABBREVIATION != string.Empty && this.ABBREVIATION != this.MODEL? " ("+this.ABBREVIATION+")" : string.Empty)).Trim(); } }

			/// <summary>
			/// Loads one row by primary key using the shared query plus a parameterised WHERE. What
			/// comes back when no row matches, or when the type has no manufacturer row, is decided
			/// by RunSingleQuery.
			/// </summary>
			public static AircraftType.ListEntry GetById(int pId)
			{
				// The id is passed as the @Id parameter rather than pasted into the SQL text.
				var sqlQuery = baseSqlQuery + " WHERE AIRCRAFTTYPES.AIRCRAFTTYPEID=@Id";
				// Maps the single result row onto a ListEntry by column name.
				var returnValue = CSDatabase.RunSingleQuery<AircraftType.ListEntry>(sqlQuery, "@Id", pId);
				return returnValue;
			}
			
			/// <summary>
			/// Search across every manufacturer; an empty manufacturer name means no WHERE clause
			/// is added.
			/// </summary>
			public static AircraftType.ListEntry[] Search(string pSearchString)
			{
				// Passing string.Empty rather than null keeps the manufacturer filter off and also
				// lets the manufacturer name take part in the text match.
				return Search(string.Empty, pSearchString);
			}
			
			/// <summary>
			/// Two-stage search. SQL narrows by manufacturer name with LIKE, the query sorts by
			/// manufacturer then model, and the text filter then runs in memory on the normalised
			/// search string. Example: "t-1" normalised to "T1" matches any row whose model,
			/// abbreviation, codes or, when no manufacturer was given, manufacturer name contains
			/// T1 after the same normalisation.
			/// </summary>
			public static AircraftType.ListEntry[] Search(string pManufacturerName, string pSearchString)
			{
				// Null manufacturer becomes empty, which switches the SQL filter off.
				pManufacturerName = pManufacturerName ?? string.Empty;
				// The search string goes through the same RemoveNonLettersDigitsToUpper call that
				// is later applied to each compared field, so both sides are normalised alike
				// before Contains is tried.
				pSearchString = (pSearchString ?? string.Empty).RemoveNonLettersDigitsToUpper();

				// Starts empty; the ternary below adds WHERE for the first condition and AND for
				// any later one, though only the manufacturer condition exists now.
				var whereClause = string.Empty;
				
				// Add manufacturer name
				if (pManufacturerName != string.Empty)
					whereClause += (whereClause == string.Empty? " WHERE ":" AND ")+ "MANUFACTURERS.MANUFACTURER LIKE @ManufacturerName";
			
				// The manufacturer name is bound as @ManufacturerName and compared with LIKE
				// exactly as given, so it only matches more than one name when the caller includes
				// wildcard characters; the parameter is still passed when no WHERE clause uses it.
				var sqlQuery = baseSqlQuery + whereClause;
				
				// Sort by the Manufacturer + Model
				sqlQuery += " ORDER BY MANUFACTURERS.MANUFACTURER, AIRCRAFTTYPES.MODEL";
				
				// Run the query with the Manufacturer Name
				var returnValue = CSDatabase.RunQuery<AircraftType.ListEntry>(sqlQuery, "@ManufacturerName", pManufacturerName);
				
				// Filter the results to include only those which contain the search string, if a search string has been specified
				if (pSearchString != string.Empty)
					returnValue = (from x in returnValue where x.MODEL.RemoveNonLettersDigitsToUpper().Contains(pSearchString) || x.ABBREVIATION.RemoveNonLettersDigitsToUpper().Contains(pSearchString) || x.ICAO.RemoveNonLettersDigitsToUpper().Contains(pSearchString) || x.IATA.RemoveNonLettersDigitsToUpper().Contains(pSearchString) || x.FAA.RemoveNonLettersDigitsToUpper().Contains(pSearchString) || pManufacturerName == string.Empty && x.MANUFACTURER.RemoveNonLettersDigitsToUpper().Contains(pSearchString) select x).ToArray();
				
				// When the search string is empty after normalising, the unfiltered SQL result is
				// returned in its database order; otherwise the LINQ filter keeps that order and
				// produces a new array.
				return returnValue;
			}
			
			/// <summary>
			/// Loads several rows by id in one query. Null or empty input returns an empty array
			/// without touching the database.
			/// </summary>
			public static AircraftType.ListEntry[] GetList(int[] pIds) {
				// The early return also keeps "IN ()", which SQL would reject, from ever being
				// built.
				if (pIds == null || pIds.Length == 0)
					return new AircraftType.ListEntry[0];

				// Ids are turned into text, duplicates removed and joined with commas. Example:
				// {3, 5, 3} gives "IN (3,5)". Result order comes from the database, not from pIds.
				var sqlQuery = baseSqlQuery + " WHERE AIRCRAFTTYPES.AIRCRAFTTYPEID IN (" + string.Join(",", (from id in pIds select id.ToString()).Distinct().ToArray()) + ")";
				// No parameters are passed because the ids are already in the SQL text.
				var returnValue = CSDatabase.RunQuery<AircraftType.ListEntry>(sqlQuery);
				return returnValue;
			}
			
			/// <summary>
			/// Lists aircraft types that are in use: a type appears only if it has at least one
			/// aircraft and that aircraft has at least one LOG row whose ACREG equals its
			/// AIRCRAFTID.
			/// </summary>
			public static AircraftType.ListEntry[] GetDistinctAircraftTypes() {
				// The joins give one row per matching log entry; DISTINCT folds them back to one
				// row per type. The LEFT JOIN on TEXTLOOKUP contributes no selected column.
				// Sorting is by ABBREVIATION, unlike Search, which sorts by manufacturer and
				// model.
				var sqlQuery = @"SELECT DISTINCT AIRCRAFTTYPES.AIRCRAFTTYPEID, AIRCRAFTTYPES.MODEL, AIRCRAFTTYPES.ABBREVIATION, AIRCRAFTTYPES.ICAO, AIRCRAFTTYPES.IATA, AIRCRAFTTYPES.FAA, MANUFACTURERS.MANUFACTURER FROM AIRCRAFTTYPES INNER JOIN AIRCRAFT ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID INNER JOIN LOG ON LOG.ACREG=AIRCRAFT.AIRCRAFTID ORDER BY AIRCRAFTTYPES.ABBREVIATION";
				// Runs without parameters and returns every matching row, with the same
				// column-to-field mapping as the other ListEntry queries.
				var returnValue = CSDatabase.RunQuery<AircraftType.ListEntry>(sqlQuery);
				return returnValue;
			}
		}
		#endregion

	}
}
