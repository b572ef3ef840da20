/*
 * Maps one row of the AIRCRAFTTYPES table to an object through Vici.CoolStorage, with a model
 * name, codes, a manufacturer, a group, an airline and a long list of yes/no characteristic flags.
 * EnsureListedIn collects this type and the objects it refers to into a dictionary keyed by global
 * ID, and AppendAsChildToXmlElement writes the type as one XML element whose references are
 * written through the same DataManager helpers. Computed properties turn the flags into display
 * strings and a compact CatClassParade code. Static helpers check whether a type can be deleted,
 * build the manufacturer filter tree, work out the characteristic filter levels, and bulk-update
 * flags, passing changes on to AIRCRAFT and LOG rows. The static mInitialCharacteristicSettings
 * dictionary is shared by every caller and is cleared after each bulk update, and the nested
 * ListEntry class serves light read-only lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using CommonLibrary.Logging;
using Dallatix.Core.Utilities;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	/// <summary>
	/// Persistent entity for the AIRCRAFTTYPES table with an Int32 key. Every mapped property reads
	/// and writes through GetField/SetField, so values live in the CoolStorage field store rather
	/// than in C# fields. Implementing IActionLoggable lets the type take part in the object-list
	/// and XML export pair below.
	/// </summary>
	[MapTo("AIRCRAFTTYPES")]
	public class AircraftType : CSObject<AircraftType, Int32>, IActionLoggable
	{
		/// <summary>
		/// Holds the string built by FormattedManufacturerModel. The getter overwrites it on every
		/// read, so it never carries a value from one call to the next.
		/// </summary>
		private String mFormattedManufacturerModel;

		/// <summary>
		/// Adds this type to the dictionary under its GLOBALID, then does the same for the
		/// manufacturer, group and airline it refers to. If the key is already present, nothing is
		/// added and no recursion happens. An earlier object with the same GLOBALID therefore stays
		/// in place, and a chain of references that leads back to an object already listed stops
		/// there instead of recursing without end.
		/// </summary>
		public void EnsureListedIn(Dictionary<String, IActionLoggable> pObjectListDictionary)
		{
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				// The entry is stored before the related objects are visited, so a related object
				// that refers back to this type finds the key already present and returns at once.
				pObjectListDictionary[GLOBALID] = this;
				// Each reference is optional. A null manufacturer, group or airline is skipped,
				// and the other references are still visited.
				if (this.Manufacturer != null)
				{
					this.Manufacturer.EnsureListedIn(pObjectListDictionary);
				}

				if (Group != null)
				{
					Group.EnsureListedIn(pObjectListDictionary);
				}

				if (Airline != null)
				{
					Airline.EnsureListedIn(pObjectListDictionary);
				}
			}
		}

		/// <summary>
		/// Appends one DATAITEM element, marked WHAT="AIRCRAFTTYPES", under pObjectListElement. It
		/// holds one child element per mapped column, named after the column. The children follow
		/// the order in which the properties are declared below, from the key through FAVORITE. The
		/// Aircraft collection is not written. Each value is first turned into text by
		/// DataManager.ToXmlString, and DataManager.CreateTextNodeOrCDataSection then wraps that
		/// text for the document.
		/// </summary>
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, Boolean pWithLocalIDs, List<(string, string, string)> pBlobList)
		{
			// The element is built in full and attached to the list only at the end, so no partly
			// filled DATAITEM is in the list while fields are being added.
			XmlElement theObjectElement = pDocument.CreateElement("DATAITEM");
			// The WHAT attribute names the table, which lets a reader of the file tell the
			// AIRCRAFTTYPES items apart from other DATAITEM elements in the same list.
			theObjectElement.SetAttribute("WHAT", "AIRCRAFTTYPES");
			XmlElement theFieldElement;
			// The database-local numeric key is written only when pWithLocalIDs is true. Without
			// it, only the GLOBALID identifies the row in the output.
			if (pWithLocalIDs)
			{
				theFieldElement = pDocument.CreateElement("AIRCRAFTTYPEID");
				theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
				theObjectElement.AppendChild(theFieldElement);
			}
			// GLOBALID is written unconditionally, so it is the one identifier present in both
			// export modes.
			theFieldElement = pDocument.CreateElement("GLOBALID_OF_AIRCRAFTTYPEID");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
			theObjectElement.AppendChild(theFieldElement);
			// Manufacturer is written through the ToXmlString(object, Boolean) overload, which
			// receives pWithLocalIDs, so how the reference is spelled follows the same mode as the
			// key above. GROUPID and AIRLINE use the same overload further down.
			theFieldElement = pDocument.CreateElement("MANUFACTURERID");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Manufacturer, pWithLocalIDs)));
			theObjectElement.AppendChild(theFieldElement);
			// Text fields MODEL and ABBREVIATION come from properties whose NullValue is the empty
			// string.
			theFieldElement = pDocument.CreateElement("MODEL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Model)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ABBREVIATION");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Abbreviation)));
			theObjectElement.AppendChild(theFieldElement);
			// From here on, most elements are Boolean flags that are written in the same
			// three-step pattern: create the element, add the converted value, append it to the
			// DATAITEM element. A new flag needs its element added here, in the property list and
			// in PopulateDefaultValues to stay consistent.
			theFieldElement = pDocument.CreateElement("ISAIRPLANE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAIRPLANE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISHELICOPTER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISHELICOPTER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISGYROPLANE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISGYROPLANE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISGLIDER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISGLIDER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISBALLOON");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISBALLOON)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISGAS_BALLOON");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISGAS_BALLOON)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISHOT_AIR_BALLOON");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISHOT_AIR_BALLOON)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSINGLE_ENGINE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSINGLE_ENGINE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISMULTI_ENGINE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISMULTI_ENGINE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTWO_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTWO_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTHREE_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTHREE_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFOUR_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFOUR_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTURBINE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTURBINE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISRECIPROCATING_ENGINE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISRECIPROCATING_ENGINE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISRETRACTABLE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISRETRACTABLE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISCOMPLEX");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISCOMPLEX)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISMICROLIGHT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISMICROLIGHT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISULTRALIGHT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISULTRALIGHT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTRICYCLE_GEAR");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTRICYCLE_GEAR)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISON_SKIS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISON_SKIS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTAILWHEEL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTAILWHEEL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISBIPLANE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISBIPLANE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISBLIMP");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISBLIMP)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAIRSHIP");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAIRSHIP)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSEA");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSEA)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISLAND");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISLAND)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISON_FLOATS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISON_FLOATS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISREQUIRES_TYPE_RATING");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISREQUIRES_TYPE_RATING)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISRADIAL_ENGINE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISRADIAL_ENGINE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFUEL_INJECTED");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFUEL_INJECTED)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISCONSTANT_SPEED_PROPELLER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISCONSTANT_SPEED_PROPELLER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTURBOCHARGED");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTURBOCHARGED)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTURBOPROP");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTURBOPROP)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTURBOJET");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTURBOJET)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAIRLINER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAIRLINER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISPRESSURIZED");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISPRESSURIZED)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISEXPERIMENTAL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISEXPERIMENTAL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAEROBATIC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAEROBATIC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAGRICULTURAL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAGRICULTURAL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFIRE_FIGHTER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFIRE_FIGHTER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISWARBIRD");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISWARBIRD)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISHISTORICAL_AIRCRAFT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISHISTORICAL_AIRCRAFT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISMILITARY");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISMILITARY)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFIGHTER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFIGHTER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTUBE_AND_FABRIC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTUBE_AND_FABRIC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISHIGH_WING");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISHIGH_WING)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISLOW_WING");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISLOW_WING)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFMS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFMS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISEFIS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISEFIS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISWEIGHS_UNDER_12500");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISWEIGHS_UNDER_12500)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISWEIGHS_12500_TO_41000");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISWEIGHS_12500_TO_41000)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISWEIGHS_41000_TO_255000");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISWEIGHS_41000_TO_255000)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISWEIGHS_OVER_255000");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISWEIGHS_OVER_255000)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISPOWERED_LIFT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISPOWERED_LIFT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISMOTOR_GLIDER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISMOTOR_GLIDER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSIMULATOR");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSIMULATOR)));
			theObjectElement.AppendChild(theFieldElement);
			// The numbered custom flags are written between the standard ones in the same
			// positions as their property declarations, IS___CUSTOM1 to 5 here and 6 to 9 after
			// ISMULTICREW.
			theFieldElement = pDocument.CreateElement("IS___CUSTOM1");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM1)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IS___CUSTOM2");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM2)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IS___CUSTOM3");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM3)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IS___CUSTOM4");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM4)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IS___CUSTOM5");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM5)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISHIGH_PERFORMANCE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISHIGH_PERFORMANCE)));
			theObjectElement.AppendChild(theFieldElement);
			// GROUPID sits between ISHIGH_PERFORMANCE and ISMULTICREW because the Group property
			// is declared there. The reference goes through the same pWithLocalIDs-aware overload
			// as the manufacturer.
			theFieldElement = pDocument.CreateElement("GROUPID");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Group, pWithLocalIDs)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISMULTICREW");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISMULTICREW)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IS___CUSTOM6");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM6)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IS___CUSTOM7");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM7)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IS___CUSTOM8");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM8)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IS___CUSTOM9");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IS___CUSTOM9)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTETHEREDBALLOON");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTETHEREDBALLOON)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISRIGID_AIRSHIP");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISRIGID_AIRSHIP)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSEMI_RIGID_AIRSHIP");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSEMI_RIGID_AIRSHIP)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSIMULATORLEVELA");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSIMULATORLEVELA)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSIMULATORLEVELB");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSIMULATORLEVELB)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSIMULATORLEVELC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSIMULATORLEVELC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSIMULATORLEVELD");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSIMULATORLEVELD)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISPOWEREDPARACHUTE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISPOWEREDPARACHUTE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISWEIGHT_SHIFT_CONTROL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISWEIGHT_SHIFT_CONTROL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISPCATD");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISPCATD)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISUAV");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISUAV)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISVTOL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISVTOL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSTOL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSTOL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISCARBURATOR");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISCARBURATOR)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTURBONORMALIZED");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTURBONORMALIZED)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTURBOFAN");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTURBOFAN)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTURBOSHAFT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTURBOSHAFT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISROCKET");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISROCKET)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISRAMJET");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISRAMJET)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISDIESEL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISDIESEL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISELECTRIC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISELECTRIC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSOLAR");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSOLAR)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFADEC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFADEC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAPU");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAPU)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAUTOPILOT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAUTOPILOT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISCDU");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISCDU)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFLIGHT_DIRECTOR");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFLIGHT_DIRECTOR)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISGLASS_COCKPIT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISGLASS_COCKPIT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTAA");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTAA)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISVFR_GPS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISVFR_GPS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISIFR_GPS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISIFR_GPS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISWAAS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISWAAS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFLIR");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFLIR)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISRADAR_ALIMETER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISRADAR_ALIMETER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISGNSS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISGNSS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISHUD");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISHUD)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISILS_CAT_II");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISILS_CAT_II)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISILS_CAT_III");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISILS_CAT_III)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISILS_CAT_IIIA");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISILS_CAT_IIIA)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISILS_CAT_IIIB");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISILS_CAT_IIIB)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISILS_CAT_IIIC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISILS_CAT_IIIC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSIDESTICK");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSIDESTICK)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISMEL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISMEL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFIVE_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFIVE_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSIX_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSIX_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSEVEN_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSEVEN_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISEIGHT_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISEIGHT_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISNINE_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISNINE_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTEN_ENGINES");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTEN_ENGINES)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAMPHIBIAN");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAMPHIBIAN)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISON_SKIDS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISON_SKIDS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFLYING_BOAT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFLYING_BOAT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISWIDEBODY");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISWIDEBODY)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISCOMPOSITE_FUSELAGE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISCOMPOSITE_FUSELAGE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISHIGH_COCKPIT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISHIGH_COCKPIT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISBALLISTIC_PARACHUTE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISBALLISTIC_PARACHUTE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSWING_WING");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSWING_WING)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISORNITHOPTER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISORNITHOPTER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFLAPS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFLAPS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISLSA");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISLSA)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISHEAVY");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISHEAVY)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISCARGO");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISCARGO)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISCORPORATE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISCORPORATE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAMBULANCE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAMBULANCE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISNATIONAL_SECURITY");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISNATIONAL_SECURITY)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISLAW_ENFORCEMENT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISLAW_ENFORCEMENT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISBORDER_PATROL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISBORDER_PATROL)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSEARCH_AND_RESCUE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSEARCH_AND_RESCUE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSIGINT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSIGINT)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISASW");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISASW)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAEW");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAEW)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISCAP");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISCAP)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTANKER");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTANKER)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISUTILITY");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISUTILITY)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISRESTRICTED");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISRESTRICTED)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISBANNER_TOW");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISBANNER_TOW)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISTOWPLANE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISTOWPLANE)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSPACE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSPACE)));
			theObjectElement.AppendChild(theFieldElement);
			// AIRLINE is a reference to a TextLookup row, written with the reference overload
			// rather than as plain text.
			theFieldElement = pDocument.CreateElement("AIRLINE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Airline, pWithLocalIDs)));
			theObjectElement.AppendChild(theFieldElement);
			// Weight is an Int32 that maps a database null to 0, so an element is written even
			// when no weight was stored.
			theFieldElement = pDocument.CreateElement("WEIGHT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Weight)));
			theObjectElement.AppendChild(theFieldElement);
			// LASTTOUCHED is the only nullable date. How a null value appears in the XML depends
			// on DataManager.ToXmlString.
			theFieldElement = pDocument.CreateElement("LASTTOUCHED");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.LASTTOUCHED)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISSUMMARIZESSEVERAL");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISSUMMARIZESSEVERAL)));
			theObjectElement.AppendChild(theFieldElement);
			// The ICAO, IATA and FAA codes are plain strings whose null value is the empty string.
			theFieldElement = pDocument.CreateElement("ICAO");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ICAO)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("IATA");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IATA)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("FAA");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAA)));
			theObjectElement.AppendChild(theFieldElement);
			// The simulator-rating flags follow, in the same order as the "SimRatings" group of
			// properties.
			theFieldElement = pDocument.CreateElement("ISFTD");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFTD)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISAATD");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISAATD)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISBATD");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISBATD)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFSLEVELB");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFSLEVELB)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFSLEVELBG");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFSLEVELBG)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFSLEVELC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFSLEVELC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFSLEVELCG");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFSLEVELCG)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFSINTERIMLEVELC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFSINTERIMLEVELC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFSLEVELD");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFSLEVELD)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFSLEVELDG");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFSLEVELDG)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFSSPECIALCATEGORY");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFSSPECIALCATEGORY)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFNPTLEVELII");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFNPTLEVELII)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFNPTLEVELIIANDMCC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFNPTLEVELIIANDMCC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFNPTLEVELIIIANDMCC");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFNPTLEVELIIIANDMCC)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFTDLEVEL1");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFTDLEVEL1)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFTDLEVEL2");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFTDLEVEL2)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFTDLEVEL2G");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFTDLEVEL2G)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFTDLEVEL3");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFTDLEVEL3)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFFS");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFFS)));
			theObjectElement.AppendChild(theFieldElement);
			theFieldElement = pDocument.CreateElement("ISFNPT");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ISFNPT)));
			theObjectElement.AppendChild(theFieldElement);
			// FAVORITE is the last field written, which matches its place as the last mapped
			// scalar property.
			theFieldElement = pDocument.CreateElement("FAVORITE");
			theFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Favorite)));
			theObjectElement.AppendChild(theFieldElement);
			// Attaching the finished element to the caller's list is the only change this method
			// makes outside its own new nodes.
			pObjectListElement.AppendChild(theObjectElement);
		}

		/// <summary>
		/// Identity key of the row. It has only a getter, so the database assigns it and code
		/// cannot set it directly.
		/// </summary>
		[MapTo("AIRCRAFTTYPEID")]
		[Identity]
		public Int32 ID { get { return (Int32)GetField("ID"); } }

		/// <summary>
		/// Global identifier used as the dictionary key in EnsureListedIn and written
		/// unconditionally to XML. The NullValue attribute maps a database null to an empty string.
		/// </summary>
		[MapTo("GLOBALID_OF_AIRCRAFTTYPEID")]
		[NullValue("")]
		public String GLOBALID { get { return (String)GetField("GLOBALID"); } set { SetField("GLOBALID", value); } }

		/// <summary>
		/// Many-to-one link through the MANUFACTURERID column. Reading it loads the referenced
		/// Manufacturer object, and it may be null.
		/// </summary>
		[ManyToOne(LocalKey = "MANUFACTURERID", ForeignKey = "MANUFACTURERID")]
		public Manufacturer Manufacturer { get { return (Manufacturer)GetField("Manufacturer"); } set { SetField("Manufacturer", value); } }

		/// <summary>
		/// Free-text model name. FormattedModel, FormattedManufacturerModel and the ListEntry
		/// search all build on it.
		/// </summary>
		[MapTo("MODEL")]
		[NullValue("")]
		public String Model { get { return (String)GetField("Model"); } set { SetField("Model", value); } }

		/// <summary>
		/// Short name, shown in parentheses after the model by FormattedModel when it is non-empty
		/// and differs from the model.
		/// </summary>
		[MapTo("ABBREVIATION")]
		[NullValue("")]
		public String Abbreviation { get { return (String)GetField("Abbreviation"); } set { SetField("Abbreviation", value); } }


		// Type Of Aircraft + Engine(s)
		[MapTo("ISAIRPLANE")]
		[NullValue(false)]
		public Boolean ISAIRPLANE { get { return (Boolean)GetField("ISAIRPLANE"); } set { SetField("ISAIRPLANE", value); } }

		/// <summary>
		/// Every Boolean characteristic below follows one pattern: mapped to the column of the same
		/// name, with NullValue(false) so that a database null reads as false.
		/// </summary>
		[MapTo("ISHELICOPTER")]
		[NullValue(false)]
		public Boolean ISHELICOPTER { get { return (Boolean)GetField("ISHELICOPTER"); } set { SetField("ISHELICOPTER", value); } }

		[MapTo("ISGYROPLANE")]
		[NullValue(false)]
		public Boolean ISGYROPLANE { get { return (Boolean)GetField("ISGYROPLANE"); } set { SetField("ISGYROPLANE", value); } }

		[MapTo("ISGLIDER")]
		[NullValue(false)]
		public Boolean ISGLIDER { get { return (Boolean)GetField("ISGLIDER"); } set { SetField("ISGLIDER", value); } }

		[MapTo("ISBALLOON")]
		[NullValue(false)]
		public Boolean ISBALLOON { get { return (Boolean)GetField("ISBALLOON"); } set { SetField("ISBALLOON", value); } }

		[MapTo("ISGAS_BALLOON")]
		[NullValue(false)]
		public Boolean ISGAS_BALLOON { get { return (Boolean)GetField("ISGAS_BALLOON"); } set { SetField("ISGAS_BALLOON", value); } }

		[MapTo("ISHOT_AIR_BALLOON")]
		[NullValue(false)]
		public Boolean ISHOT_AIR_BALLOON { get { return (Boolean)GetField("ISHOT_AIR_BALLOON"); } set { SetField("ISHOT_AIR_BALLOON", value); } }

		/// <summary>
		/// The single-engine flag and the engine-count flags are independent columns.
		/// IsMultiEngineAircraft combines ISMULTI_ENGINE with the TWO to TEN engine flags, and
		/// CatClassParade tests single and multi separately, so both can be true at once.
		/// </summary>
		[MapTo("ISSINGLE_ENGINE")]
		[NullValue(false)]
		public Boolean ISSINGLE_ENGINE { get { return (Boolean)GetField("ISSINGLE_ENGINE"); } set { SetField("ISSINGLE_ENGINE", value); } }

		[MapTo("ISMULTI_ENGINE")]
		[NullValue(false)]
		public Boolean ISMULTI_ENGINE { get { return (Boolean)GetField("ISMULTI_ENGINE"); } set { SetField("ISMULTI_ENGINE", value); } }

		[MapTo("ISTWO_ENGINES")]
		[NullValue(false)]
		public Boolean ISTWO_ENGINES { get { return (Boolean)GetField("ISTWO_ENGINES"); } set { SetField("ISTWO_ENGINES", value); } }

		[MapTo("ISTHREE_ENGINES")]
		[NullValue(false)]
		public Boolean ISTHREE_ENGINES { get { return (Boolean)GetField("ISTHREE_ENGINES"); } set { SetField("ISTHREE_ENGINES", value); } }

		[MapTo("ISFOUR_ENGINES")]
		[NullValue(false)]
		public Boolean ISFOUR_ENGINES { get { return (Boolean)GetField("ISFOUR_ENGINES"); } set { SetField("ISFOUR_ENGINES", value); } }

		[MapTo("ISTURBINE")]
		[NullValue(false)]
		public Boolean ISTURBINE { get { return (Boolean)GetField("ISTURBINE"); } set { SetField("ISTURBINE", value); } }

		[MapTo("ISRECIPROCATING_ENGINE")]
		[NullValue(false)]
		public Boolean ISRECIPROCATING_ENGINE { get { return (Boolean)GetField("ISRECIPROCATING_ENGINE"); } set { SetField("ISRECIPROCATING_ENGINE", value); } }

		[MapTo("ISRETRACTABLE")]
		[NullValue(false)]
		public Boolean ISRETRACTABLE { get { return (Boolean)GetField("ISRETRACTABLE"); } set { SetField("ISRETRACTABLE", value); } }

		[MapTo("ISCOMPLEX")]
		[NullValue(false)]
		public Boolean ISCOMPLEX { get { return (Boolean)GetField("ISCOMPLEX"); } set { SetField("ISCOMPLEX", value); } }

		[MapTo("ISMICROLIGHT")]
		[NullValue(false)]
		public Boolean ISMICROLIGHT { get { return (Boolean)GetField("ISMICROLIGHT"); } set { SetField("ISMICROLIGHT", value); } }

		[MapTo("ISULTRALIGHT")]
		[NullValue(false)]
		public Boolean ISULTRALIGHT { get { return (Boolean)GetField("ISULTRALIGHT"); } set { SetField("ISULTRALIGHT", value); } }

		[MapTo("ISTRICYCLE_GEAR")]
		[NullValue(false)]
		public Boolean ISTRICYCLE_GEAR { get { return (Boolean)GetField("ISTRICYCLE_GEAR"); } set { SetField("ISTRICYCLE_GEAR", value); } }

		[MapTo("ISON_SKIS")]
		[NullValue(false)]
		public Boolean ISON_SKIS { get { return (Boolean)GetField("ISON_SKIS"); } set { SetField("ISON_SKIS", value); } }

		[MapTo("ISTAILWHEEL")]
		[NullValue(false)]
		public Boolean ISTAILWHEEL { get { return (Boolean)GetField("ISTAILWHEEL"); } set { SetField("ISTAILWHEEL", value); } }

		[MapTo("ISBIPLANE")]
		[NullValue(false)]
		public Boolean ISBIPLANE { get { return (Boolean)GetField("ISBIPLANE"); } set { SetField("ISBIPLANE", value); } }

		[MapTo("ISBLIMP")]
		[NullValue(false)]
		public Boolean ISBLIMP { get { return (Boolean)GetField("ISBLIMP"); } set { SetField("ISBLIMP", value); } }

		[MapTo("ISAIRSHIP")]
		[NullValue(false)]
		public Boolean ISAIRSHIP { get { return (Boolean)GetField("ISAIRSHIP"); } set { SetField("ISAIRSHIP", value); } }

		/// <summary>
		/// ISSEA and ISLAND are read together by CatClassParade. Sea and land both set counts as
		/// the same case as ISAMPHIBIAN there.
		/// </summary>
		[MapTo("ISSEA")]
		[NullValue(false)]
		public Boolean ISSEA { get { return (Boolean)GetField("ISSEA"); } set { SetField("ISSEA", value); } }

		[MapTo("ISLAND")]
		[NullValue(false)]
		public Boolean ISLAND { get { return (Boolean)GetField("ISLAND"); } set { SetField("ISLAND", value); } }

		[MapTo("ISON_FLOATS")]
		[NullValue(false)]
		public Boolean ISON_FLOATS { get { return (Boolean)GetField("ISON_FLOATS"); } set { SetField("ISON_FLOATS", value); } }

		[MapTo("ISREQUIRES_TYPE_RATING")]
		[NullValue(false)]
		public Boolean ISREQUIRES_TYPE_RATING { get { return (Boolean)GetField("ISREQUIRES_TYPE_RATING"); } set { SetField("ISREQUIRES_TYPE_RATING", value); } }

		[MapTo("ISRADIAL_ENGINE")]
		[NullValue(false)]
		public Boolean ISRADIAL_ENGINE { get { return (Boolean)GetField("ISRADIAL_ENGINE"); } set { SetField("ISRADIAL_ENGINE", value); } }

		[MapTo("ISFUEL_INJECTED")]
		[NullValue(false)]
		public Boolean ISFUEL_INJECTED { get { return (Boolean)GetField("ISFUEL_INJECTED"); } set { SetField("ISFUEL_INJECTED", value); } }

		[MapTo("ISCONSTANT_SPEED_PROPELLER")]
		[NullValue(false)]
		public Boolean ISCONSTANT_SPEED_PROPELLER { get { return (Boolean)GetField("ISCONSTANT_SPEED_PROPELLER"); } set { SetField("ISCONSTANT_SPEED_PROPELLER", value); } }

		[MapTo("ISTURBOCHARGED")]
		[NullValue(false)]
		public Boolean ISTURBOCHARGED { get { return (Boolean)GetField("ISTURBOCHARGED"); } set { SetField("ISTURBOCHARGED", value); } }

		[MapTo("ISTURBOPROP")]
		[NullValue(false)]
		public Boolean ISTURBOPROP { get { return (Boolean)GetField("ISTURBOPROP"); } set { SetField("ISTURBOPROP", value); } }

		[MapTo("ISTURBOJET")]
		[NullValue(false)]
		public Boolean ISTURBOJET { get { return (Boolean)GetField("ISTURBOJET"); } set { SetField("ISTURBOJET", value); } }

		[MapTo("ISAIRLINER")]
		[NullValue(false)]
		public Boolean ISAIRLINER { get { return (Boolean)GetField("ISAIRLINER"); } set { SetField("ISAIRLINER", value); } }

		[MapTo("ISPRESSURIZED")]
		[NullValue(false)]
		public Boolean ISPRESSURIZED { get { return (Boolean)GetField("ISPRESSURIZED"); } set { SetField("ISPRESSURIZED", value); } }

		[MapTo("ISEXPERIMENTAL")]
		[NullValue(false)]
		public Boolean ISEXPERIMENTAL { get { return (Boolean)GetField("ISEXPERIMENTAL"); } set { SetField("ISEXPERIMENTAL", value); } }

		[MapTo("ISAEROBATIC")]
		[NullValue(false)]
		public Boolean ISAEROBATIC { get { return (Boolean)GetField("ISAEROBATIC"); } set { SetField("ISAEROBATIC", value); } }

		[MapTo("ISAGRICULTURAL")]
		[NullValue(false)]
		public Boolean ISAGRICULTURAL { get { return (Boolean)GetField("ISAGRICULTURAL"); } set { SetField("ISAGRICULTURAL", value); } }

		[MapTo("ISFIRE_FIGHTER")]
		[NullValue(false)]
		public Boolean ISFIRE_FIGHTER { get { return (Boolean)GetField("ISFIRE_FIGHTER"); } set { SetField("ISFIRE_FIGHTER", value); } }

		[MapTo("ISWARBIRD")]
		[NullValue(false)]
		public Boolean ISWARBIRD { get { return (Boolean)GetField("ISWARBIRD"); } set { SetField("ISWARBIRD", value); } }

		[MapTo("ISHISTORICAL_AIRCRAFT")]
		[NullValue(false)]
		public Boolean ISHISTORICAL_AIRCRAFT { get { return (Boolean)GetField("ISHISTORICAL_AIRCRAFT"); } set { SetField("ISHISTORICAL_AIRCRAFT", value); } }

		[MapTo("ISMILITARY")]
		[NullValue(false)]
		public Boolean ISMILITARY { get { return (Boolean)GetField("ISMILITARY"); } set { SetField("ISMILITARY", value); } }

		[MapTo("ISFIGHTER")]
		[NullValue(false)]
		public Boolean ISFIGHTER { get { return (Boolean)GetField("ISFIGHTER"); } set { SetField("ISFIGHTER", value); } }

		[MapTo("ISTUBE_AND_FABRIC")]
		[NullValue(false)]
		public Boolean ISTUBE_AND_FABRIC { get { return (Boolean)GetField("ISTUBE_AND_FABRIC"); } set { SetField("ISTUBE_AND_FABRIC", value); } }

		[MapTo("ISHIGH_WING")]
		[NullValue(false)]
		public Boolean ISHIGH_WING { get { return (Boolean)GetField("ISHIGH_WING"); } set { SetField("ISHIGH_WING", value); } }

		[MapTo("ISLOW_WING")]
		[NullValue(false)]
		public Boolean ISLOW_WING { get { return (Boolean)GetField("ISLOW_WING"); } set { SetField("ISLOW_WING", value); } }

		[MapTo("ISFMS")]
		[NullValue(false)]
		public Boolean ISFMS { get { return (Boolean)GetField("ISFMS"); } set { SetField("ISFMS", value); } }

		[MapTo("ISEFIS")]
		[NullValue(false)]
		public Boolean ISEFIS { get { return (Boolean)GetField("ISEFIS"); } set { SetField("ISEFIS", value); } }

		/// <summary>
		/// Four weight-band flags stored as separate columns. Nothing in this class keeps them
		/// mutually exclusive, and they are unrelated to the numeric Weight property.
		/// </summary>
		[MapTo("ISWEIGHS_UNDER_12500")]
		[NullValue(false)]
		public Boolean ISWEIGHS_UNDER_12500 { get { return (Boolean)GetField("ISWEIGHS_UNDER_12500"); } set { SetField("ISWEIGHS_UNDER_12500", value); } }

		[MapTo("ISWEIGHS_12500_TO_41000")]
		[NullValue(false)]
		public Boolean ISWEIGHS_12500_TO_41000 { get { return (Boolean)GetField("ISWEIGHS_12500_TO_41000"); } set { SetField("ISWEIGHS_12500_TO_41000", value); } }

		[MapTo("ISWEIGHS_41000_TO_255000")]
		[NullValue(false)]
		public Boolean ISWEIGHS_41000_TO_255000 { get { return (Boolean)GetField("ISWEIGHS_41000_TO_255000"); } set { SetField("ISWEIGHS_41000_TO_255000", value); } }

		[MapTo("ISWEIGHS_OVER_255000")]
		[NullValue(false)]
		public Boolean ISWEIGHS_OVER_255000 { get { return (Boolean)GetField("ISWEIGHS_OVER_255000"); } set { SetField("ISWEIGHS_OVER_255000", value); } }

		[MapTo("ISPOWERED_LIFT")]
		[NullValue(false)]
		public Boolean ISPOWERED_LIFT { get { return (Boolean)GetField("ISPOWERED_LIFT"); } set { SetField("ISPOWERED_LIFT", value); } }

		[MapTo("ISMOTOR_GLIDER")]
		[NullValue(false)]
		public Boolean ISMOTOR_GLIDER { get { return (Boolean)GetField("ISMOTOR_GLIDER"); } set { SetField("ISMOTOR_GLIDER", value); } }

		[MapTo("ISSIMULATOR")]
		[NullValue(false)]
		public Boolean ISSIMULATOR { get { return (Boolean)GetField("ISSIMULATOR"); } set { SetField("ISSIMULATOR", value); } }

		/// <summary>
		/// Generic custom flags with no meaning defined in this class. They are serialized and
		/// defaulted like the others.
		/// </summary>
		[MapTo("IS___CUSTOM1")]
		[NullValue(false)]
		public Boolean IS___CUSTOM1 { get { return (Boolean)GetField("IS___CUSTOM1"); } set { SetField("IS___CUSTOM1", value); } }

		[MapTo("IS___CUSTOM2")]
		[NullValue(false)]
		public Boolean IS___CUSTOM2 { get { return (Boolean)GetField("IS___CUSTOM2"); } set { SetField("IS___CUSTOM2", value); } }

		[MapTo("IS___CUSTOM3")]
		[NullValue(false)]
		public Boolean IS___CUSTOM3 { get { return (Boolean)GetField("IS___CUSTOM3"); } set { SetField("IS___CUSTOM3", value); } }

		[MapTo("IS___CUSTOM4")]
		[NullValue(false)]
		public Boolean IS___CUSTOM4 { get { return (Boolean)GetField("IS___CUSTOM4"); } set { SetField("IS___CUSTOM4", value); } }

		[MapTo("IS___CUSTOM5")]
		[NullValue(false)]
		public Boolean IS___CUSTOM5 { get { return (Boolean)GetField("IS___CUSTOM5"); } set { SetField("IS___CUSTOM5", value); } }

		[MapTo("ISHIGH_PERFORMANCE")]
		[NullValue(false)]
		public Boolean ISHIGH_PERFORMANCE { get { return (Boolean)GetField("ISHIGH_PERFORMANCE"); } set { SetField("ISHIGH_PERFORMANCE", value); } }


		/// <summary>
		/// Many-to-one link to an AircraftGroup through GROUPID. It may be null and is followed by
		/// EnsureListedIn.
		/// </summary>
		[ManyToOne(LocalKey = "GROUPID", ForeignKey = "GROUPID")]
		public AircraftGroup Group { get { return (AircraftGroup)GetField("Group"); } set { SetField("Group", value); } }

		/// <summary>
		/// Multi-crew flag. It is one of the CatClassParade postfix conditions and is also selected
		/// into ListEntry.
		/// </summary>
		[MapTo("ISMULTICREW")]
		[NullValue(false)]
		public Boolean ISMULTICREW { get { return (Boolean)GetField("ISMULTICREW"); } set { SetField("ISMULTICREW", value); } }

		[MapTo("IS___CUSTOM6")]
		[NullValue(false)]
		public Boolean IS___CUSTOM6 { get { return (Boolean)GetField("IS___CUSTOM6"); } set { SetField("IS___CUSTOM6", value); } }

		[MapTo("IS___CUSTOM7")]
		[NullValue(false)]
		public Boolean IS___CUSTOM7 { get { return (Boolean)GetField("IS___CUSTOM7"); } set { SetField("IS___CUSTOM7", value); } }

		[MapTo("IS___CUSTOM8")]
		[NullValue(false)]
		public Boolean IS___CUSTOM8 { get { return (Boolean)GetField("IS___CUSTOM8"); } set { SetField("IS___CUSTOM8", value); } }

		[MapTo("IS___CUSTOM9")]
		[NullValue(false)]
		public Boolean IS___CUSTOM9 { get { return (Boolean)GetField("IS___CUSTOM9"); } set { SetField("IS___CUSTOM9", value); } }

		[MapTo("ISTETHEREDBALLOON")]
		[NullValue(false)]
		public Boolean ISTETHEREDBALLOON { get { return (Boolean)GetField("ISTETHEREDBALLOON"); } set { SetField("ISTETHEREDBALLOON", value); } }

		[MapTo("ISRIGID_AIRSHIP")]
		[NullValue(false)]
		public Boolean ISRIGID_AIRSHIP { get { return (Boolean)GetField("ISRIGID_AIRSHIP"); } set { SetField("ISRIGID_AIRSHIP", value); } }

		[MapTo("ISSEMI_RIGID_AIRSHIP")]
		[NullValue(false)]
		public Boolean ISSEMI_RIGID_AIRSHIP { get { return (Boolean)GetField("ISSEMI_RIGID_AIRSHIP"); } set { SetField("ISSEMI_RIGID_AIRSHIP", value); } }

		/// <summary>
		/// Simulator level flags A to D sit apart from the SimRatings group further down. Both
		/// groups are plain columns with no link between them in this class.
		/// </summary>
		[MapTo("ISSIMULATORLEVELA")]
		[NullValue(false)]
		public Boolean ISSIMULATORLEVELA { get { return (Boolean)GetField("ISSIMULATORLEVELA"); } set { SetField("ISSIMULATORLEVELA", value); } }

		[MapTo("ISSIMULATORLEVELB")]
		[NullValue(false)]
		public Boolean ISSIMULATORLEVELB { get { return (Boolean)GetField("ISSIMULATORLEVELB"); } set { SetField("ISSIMULATORLEVELB", value); } }

		[MapTo("ISSIMULATORLEVELC")]
		[NullValue(false)]
		public Boolean ISSIMULATORLEVELC { get { return (Boolean)GetField("ISSIMULATORLEVELC"); } set { SetField("ISSIMULATORLEVELC", value); } }

		[MapTo("ISSIMULATORLEVELD")]
		[NullValue(false)]
		public Boolean ISSIMULATORLEVELD { get { return (Boolean)GetField("ISSIMULATORLEVELD"); } set { SetField("ISSIMULATORLEVELD", value); } }

		[MapTo("ISPOWEREDPARACHUTE")]
		[NullValue(false)]
		public Boolean ISPOWEREDPARACHUTE { get { return (Boolean)GetField("ISPOWEREDPARACHUTE"); } set { SetField("ISPOWEREDPARACHUTE", value); } }

		/// <summary>
		/// Weight-shift control gives CatClassParade its own segment, with land and sea suffixes.
		/// </summary>
		[MapTo("ISWEIGHT_SHIFT_CONTROL")]
		[NullValue(false)]
		public Boolean ISWEIGHT_SHIFT_CONTROL { get { return (Boolean)GetField("ISWEIGHT_SHIFT_CONTROL"); } set { SetField("ISWEIGHT_SHIFT_CONTROL", value); } }

		[MapTo("ISPCATD")]
		[NullValue(false)]
		public Boolean ISPCATD { get { return (Boolean)GetField("ISPCATD"); } set { SetField("ISPCATD", value); } }

		[MapTo("ISUAV")]
		[NullValue(false)]
		public Boolean ISUAV { get { return (Boolean)GetField("ISUAV"); } set { SetField("ISUAV", value); } }

		[MapTo("ISVTOL")]
		[NullValue(false)]
		public Boolean ISVTOL { get { return (Boolean)GetField("ISVTOL"); } set { SetField("ISVTOL", value); } }

		[MapTo("ISSTOL")]
		[NullValue(false)]
		public Boolean ISSTOL { get { return (Boolean)GetField("ISSTOL"); } set { SetField("ISSTOL", value); } }

		[MapTo("ISCARBURATOR")]
		[NullValue(false)]
		public Boolean ISCARBURATOR { get { return (Boolean)GetField("ISCARBURATOR"); } set { SetField("ISCARBURATOR", value); } }

		[MapTo("ISTURBONORMALIZED")]
		[NullValue(false)]
		public Boolean ISTURBONORMALIZED { get { return (Boolean)GetField("ISTURBONORMALIZED"); } set { SetField("ISTURBONORMALIZED", value); } }

		[MapTo("ISTURBOFAN")]
		[NullValue(false)]
		public Boolean ISTURBOFAN { get { return (Boolean)GetField("ISTURBOFAN"); } set { SetField("ISTURBOFAN", value); } }

		[MapTo("ISTURBOSHAFT")]
		[NullValue(false)]
		public Boolean ISTURBOSHAFT { get { return (Boolean)GetField("ISTURBOSHAFT"); } set { SetField("ISTURBOSHAFT", value); } }

		[MapTo("ISROCKET")]
		[NullValue(false)]
		public Boolean ISROCKET { get { return (Boolean)GetField("ISROCKET"); } set { SetField("ISROCKET", value); } }

		[MapTo("ISRAMJET")]
		[NullValue(false)]
		public Boolean ISRAMJET { get { return (Boolean)GetField("ISRAMJET"); } set { SetField("ISRAMJET", value); } }

		[MapTo("ISDIESEL")]
		[NullValue(false)]
		public Boolean ISDIESEL { get { return (Boolean)GetField("ISDIESEL"); } set { SetField("ISDIESEL", value); } }

		[MapTo("ISELECTRIC")]
		[NullValue(false)]
		public Boolean ISELECTRIC { get { return (Boolean)GetField("ISELECTRIC"); } set { SetField("ISELECTRIC", value); } }

		[MapTo("ISSOLAR")]
		[NullValue(false)]
		public Boolean ISSOLAR { get { return (Boolean)GetField("ISSOLAR"); } set { SetField("ISSOLAR", value); } }

		[MapTo("ISFADEC")]
		[NullValue(false)]
		public Boolean ISFADEC { get { return (Boolean)GetField("ISFADEC"); } set { SetField("ISFADEC", value); } }

		[MapTo("ISAPU")]
		[NullValue(false)]
		public Boolean ISAPU { get { return (Boolean)GetField("ISAPU"); } set { SetField("ISAPU", value); } }

		[MapTo("ISAUTOPILOT")]
		[NullValue(false)]
		public Boolean ISAUTOPILOT { get { return (Boolean)GetField("ISAUTOPILOT"); } set { SetField("ISAUTOPILOT", value); } }

		[MapTo("ISCDU")]
		[NullValue(false)]
		public Boolean ISCDU { get { return (Boolean)GetField("ISCDU"); } set { SetField("ISCDU", value); } }

		[MapTo("ISFLIGHT_DIRECTOR")]
		[NullValue(false)]
		public Boolean ISFLIGHT_DIRECTOR { get { return (Boolean)GetField("ISFLIGHT_DIRECTOR"); } set { SetField("ISFLIGHT_DIRECTOR", value); } }

		[MapTo("ISGLASS_COCKPIT")]
		[NullValue(false)]
		public Boolean ISGLASS_COCKPIT { get { return (Boolean)GetField("ISGLASS_COCKPIT"); } set { SetField("ISGLASS_COCKPIT", value); } }

		[MapTo("ISTAA")]
		[NullValue(false)]
		public Boolean ISTAA { get { return (Boolean)GetField("ISTAA"); } set { SetField("ISTAA", value); } }

		[MapTo("ISVFR_GPS")]
		[NullValue(false)]
		public Boolean ISVFR_GPS { get { return (Boolean)GetField("ISVFR_GPS"); } set { SetField("ISVFR_GPS", value); } }

		[MapTo("ISIFR_GPS")]
		[NullValue(false)]
		public Boolean ISIFR_GPS { get { return (Boolean)GetField("ISIFR_GPS"); } set { SetField("ISIFR_GPS", value); } }

		[MapTo("ISWAAS")]
		[NullValue(false)]
		public Boolean ISWAAS { get { return (Boolean)GetField("ISWAAS"); } set { SetField("ISWAAS", value); } }

		[MapTo("ISFLIR")]
		[NullValue(false)]
		public Boolean ISFLIR { get { return (Boolean)GetField("ISFLIR"); } set { SetField("ISFLIR", value); } }

		[MapTo("ISRADAR_ALIMETER")]
		[NullValue(false)]
		public Boolean ISRADAR_ALIMETER { get { return (Boolean)GetField("ISRADAR_ALIMETER"); } set { SetField("ISRADAR_ALIMETER", value); } }

		[MapTo("ISGNSS")]
		[NullValue(false)]
		public Boolean ISGNSS { get { return (Boolean)GetField("ISGNSS"); } set { SetField("ISGNSS", value); } }

		[MapTo("ISHUD")]
		[NullValue(false)]
		public Boolean ISHUD { get { return (Boolean)GetField("ISHUD"); } set { SetField("ISHUD", value); } }

		[MapTo("ISILS_CAT_II")]
		[NullValue(false)]
		public Boolean ISILS_CAT_II { get { return (Boolean)GetField("ISILS_CAT_II"); } set { SetField("ISILS_CAT_II", value); } }

		[MapTo("ISILS_CAT_III")]
		[NullValue(false)]
		public Boolean ISILS_CAT_III { get { return (Boolean)GetField("ISILS_CAT_III"); } set { SetField("ISILS_CAT_III", value); } }

		[MapTo("ISILS_CAT_IIIA")]
		[NullValue(false)]
		public Boolean ISILS_CAT_IIIA { get { return (Boolean)GetField("ISILS_CAT_IIIA"); } set { SetField("ISILS_CAT_IIIA", value); } }

		[MapTo("ISILS_CAT_IIIB")]
		[NullValue(false)]
		public Boolean ISILS_CAT_IIIB { get { return (Boolean)GetField("ISILS_CAT_IIIB"); } set { SetField("ISILS_CAT_IIIB", value); } }

		[MapTo("ISILS_CAT_IIIC")]
		[NullValue(false)]
		public Boolean ISILS_CAT_IIIC { get { return (Boolean)GetField("ISILS_CAT_IIIC"); } set { SetField("ISILS_CAT_IIIC", value); } }

		[MapTo("ISSIDESTICK")]
		[NullValue(false)]
		public Boolean ISSIDESTICK { get { return (Boolean)GetField("ISSIDESTICK"); } set { SetField("ISSIDESTICK", value); } }

		[MapTo("ISMEL")]
		[NullValue(false)]
		public Boolean ISMEL { get { return (Boolean)GetField("ISMEL"); } set { SetField("ISMEL", value); } }

		/// <summary>
		/// The FIVE to TEN engine flags are included in IsMultiEngineAircraft just as TWO to FOUR
		/// are.
		/// </summary>
		[MapTo("ISFIVE_ENGINES")]
		[NullValue(false)]
		public Boolean ISFIVE_ENGINES { get { return (Boolean)GetField("ISFIVE_ENGINES"); } set { SetField("ISFIVE_ENGINES", value); } }

		[MapTo("ISSIX_ENGINES")]
		[NullValue(false)]
		public Boolean ISSIX_ENGINES { get { return (Boolean)GetField("ISSIX_ENGINES"); } set { SetField("ISSIX_ENGINES", value); } }

		[MapTo("ISSEVEN_ENGINES")]
		[NullValue(false)]
		public Boolean ISSEVEN_ENGINES { get { return (Boolean)GetField("ISSEVEN_ENGINES"); } set { SetField("ISSEVEN_ENGINES", value); } }

		[MapTo("ISEIGHT_ENGINES")]
		[NullValue(false)]
		public Boolean ISEIGHT_ENGINES { get { return (Boolean)GetField("ISEIGHT_ENGINES"); } set { SetField("ISEIGHT_ENGINES", value); } }

		[MapTo("ISNINE_ENGINES")]
		[NullValue(false)]
		public Boolean ISNINE_ENGINES { get { return (Boolean)GetField("ISNINE_ENGINES"); } set { SetField("ISNINE_ENGINES", value); } }

		[MapTo("ISTEN_ENGINES")]
		[NullValue(false)]
		public Boolean ISTEN_ENGINES { get { return (Boolean)GetField("ISTEN_ENGINES"); } set { SetField("ISTEN_ENGINES", value); } }

		/// <summary>
		/// Amphibian alone is enough to trigger the trailing T segment of CatClassParade, even when
		/// ISSEA and ISLAND are not both set.
		/// </summary>
		[MapTo("ISAMPHIBIAN")]
		[NullValue(false)]
		public Boolean ISAMPHIBIAN { get { return (Boolean)GetField("ISAMPHIBIAN"); } set { SetField("ISAMPHIBIAN", value); } }

		[MapTo("ISON_SKIDS")]
		[NullValue(false)]
		public Boolean ISON_SKIDS { get { return (Boolean)GetField("ISON_SKIDS"); } set { SetField("ISON_SKIDS", value); } }

		[MapTo("ISFLYING_BOAT")]
		[NullValue(false)]
		public Boolean ISFLYING_BOAT { get { return (Boolean)GetField("ISFLYING_BOAT"); } set { SetField("ISFLYING_BOAT", value); } }

		[MapTo("ISWIDEBODY")]
		[NullValue(false)]
		public Boolean ISWIDEBODY { get { return (Boolean)GetField("ISWIDEBODY"); } set { SetField("ISWIDEBODY", value); } }

		[MapTo("ISCOMPOSITE_FUSELAGE")]
		[NullValue(false)]
		public Boolean ISCOMPOSITE_FUSELAGE { get { return (Boolean)GetField("ISCOMPOSITE_FUSELAGE"); } set { SetField("ISCOMPOSITE_FUSELAGE", value); } }

		[MapTo("ISHIGH_COCKPIT")]
		[NullValue(false)]
		public Boolean ISHIGH_COCKPIT { get { return (Boolean)GetField("ISHIGH_COCKPIT"); } set { SetField("ISHIGH_COCKPIT", value); } }

		[MapTo("ISBALLISTIC_PARACHUTE")]
		[NullValue(false)]
		public Boolean ISBALLISTIC_PARACHUTE { get { return (Boolean)GetField("ISBALLISTIC_PARACHUTE"); } set { SetField("ISBALLISTIC_PARACHUTE", value); } }

		[MapTo("ISSWING_WING")]
		[NullValue(false)]
		public Boolean ISSWING_WING { get { return (Boolean)GetField("ISSWING_WING"); } set { SetField("ISSWING_WING", value); } }

		[MapTo("ISORNITHOPTER")]
		[NullValue(false)]
		public Boolean ISORNITHOPTER { get { return (Boolean)GetField("ISORNITHOPTER"); } set { SetField("ISORNITHOPTER", value); } }

		[MapTo("ISFLAPS")]
		[NullValue(false)]
		public Boolean ISFLAPS { get { return (Boolean)GetField("ISFLAPS"); } set { SetField("ISFLAPS", value); } }

		[MapTo("ISLSA")]
		[NullValue(false)]
		public Boolean ISLSA { get { return (Boolean)GetField("ISLSA"); } set { SetField("ISLSA", value); } }

		[MapTo("ISHEAVY")]
		[NullValue(false)]
		public Boolean ISHEAVY { get { return (Boolean)GetField("ISHEAVY"); } set { SetField("ISHEAVY", value); } }

		[MapTo("ISCARGO")]
		[NullValue(false)]
		public Boolean ISCARGO { get { return (Boolean)GetField("ISCARGO"); } set { SetField("ISCARGO", value); } }

		[MapTo("ISCORPORATE")]
		[NullValue(false)]
		public Boolean ISCORPORATE { get { return (Boolean)GetField("ISCORPORATE"); } set { SetField("ISCORPORATE", value); } }

		[MapTo("ISAMBULANCE")]
		[NullValue(false)]
		public Boolean ISAMBULANCE { get { return (Boolean)GetField("ISAMBULANCE"); } set { SetField("ISAMBULANCE", value); } }

		[MapTo("ISNATIONAL_SECURITY")]
		[NullValue(false)]
		public Boolean ISNATIONAL_SECURITY { get { return (Boolean)GetField("ISNATIONAL_SECURITY"); } set { SetField("ISNATIONAL_SECURITY", value); } }

		[MapTo("ISLAW_ENFORCEMENT")]
		[NullValue(false)]
		public Boolean ISLAW_ENFORCEMENT { get { return (Boolean)GetField("ISLAW_ENFORCEMENT"); } set { SetField("ISLAW_ENFORCEMENT", value); } }

		[MapTo("ISBORDER_PATROL")]
		[NullValue(false)]
		public Boolean ISBORDER_PATROL { get { return (Boolean)GetField("ISBORDER_PATROL"); } set { SetField("ISBORDER_PATROL", value); } }

		[MapTo("ISSEARCH_AND_RESCUE")]
		[NullValue(false)]
		public Boolean ISSEARCH_AND_RESCUE { get { return (Boolean)GetField("ISSEARCH_AND_RESCUE"); } set { SetField("ISSEARCH_AND_RESCUE", value); } }

		[MapTo("ISSIGINT")]
		[NullValue(false)]
		public Boolean ISSIGINT { get { return (Boolean)GetField("ISSIGINT"); } set { SetField("ISSIGINT", value); } }

		[MapTo("ISASW")]
		[NullValue(false)]
		public Boolean ISASW { get { return (Boolean)GetField("ISASW"); } set { SetField("ISASW", value); } }

		[MapTo("ISAEW")]
		[NullValue(false)]
		public Boolean ISAEW { get { return (Boolean)GetField("ISAEW"); } set { SetField("ISAEW", value); } }

		[MapTo("ISCAP")]
		[NullValue(false)]
		public Boolean ISCAP { get { return (Boolean)GetField("ISCAP"); } set { SetField("ISCAP", value); } }

		[MapTo("ISTANKER")]
		[NullValue(false)]
		public Boolean ISTANKER { get { return (Boolean)GetField("ISTANKER"); } set { SetField("ISTANKER", value); } }

		[MapTo("ISUTILITY")]
		[NullValue(false)]
		public Boolean ISUTILITY { get { return (Boolean)GetField("ISUTILITY"); } set { SetField("ISUTILITY", value); } }

		[MapTo("ISRESTRICTED")]
		[NullValue(false)]
		public Boolean ISRESTRICTED { get { return (Boolean)GetField("ISRESTRICTED"); } set { SetField("ISRESTRICTED", value); } }

		[MapTo("ISBANNER_TOW")]
		[NullValue(false)]
		public Boolean ISBANNER_TOW { get { return (Boolean)GetField("ISBANNER_TOW"); } set { SetField("ISBANNER_TOW", value); } }

		[MapTo("ISTOWPLANE")]
		[NullValue(false)]
		public Boolean ISTOWPLANE { get { return (Boolean)GetField("ISTOWPLANE"); } set { SetField("ISTOWPLANE", value); } }

		[MapTo("ISSPACE")]
		[NullValue(false)]
		public Boolean ISSPACE { get { return (Boolean)GetField("ISSPACE"); } set { SetField("ISSPACE", value); } }


		/// <summary>
		/// Many-to-one link whose local column AIRLINE joins TEXTLOOKUP.TEXTLOOKUPID, so the
		/// airline is a text lookup entry rather than a dedicated table.
		/// </summary>
		[ManyToOne(LocalKey = "AIRLINE", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup Airline { get { return (TextLookup)GetField("Airline"); } set { SetField("Airline", value); } }

		/// <summary>
		/// Numeric weight column. A database null reads as 0, and PopulateDefaultValues sets 0.
		/// </summary>
		[MapTo("WEIGHT")]
		[NullValue(0)]
		public Int32 Weight { get { return (Int32)GetField("Weight"); } set { SetField("Weight", value); } }

		/// <summary>
		/// Timestamp of the last change. It has no NullValue attribute, so it stays nullable, and
		/// the static constructor sets it whenever a changed object is saved.
		/// </summary>
		[MapTo("LASTTOUCHED")]
		public DateTime? LASTTOUCHED { get { return (DateTime?)GetField("LASTTOUCHED"); } set { SetField("LASTTOUCHED", value); } }

		/// <summary>
		/// Marks a type that stands for several others. It is serialized and defaulted, and nothing
		/// else in this class reads it.
		/// </summary>
		[MapTo("ISSUMMARIZESSEVERAL")]
		[NullValue(false)]
		public Boolean ISSUMMARIZESSEVERAL { get { return (Boolean)GetField("ISSUMMARIZESSEVERAL"); } set { SetField("ISSUMMARIZESSEVERAL", value); } }

		/// <summary>
		/// The code fields ICAO, IATA and FAA are searched by ListEntry.Search after the same
		/// normalisation as the search string.
		/// </summary>
		[MapTo("ICAO")]
		[NullValue("")]
		public String ICAO { get { return (String)GetField("ICAO"); } set { SetField("ICAO", value); } }

		[MapTo("IATA")]
		[NullValue("")]
		public String IATA { get { return (String)GetField("IATA"); } set { SetField("IATA", value); } }

		[MapTo("FAA")]
		[NullValue("")]
		public String FAA { get { return (String)GetField("FAA"); } set { SetField("FAA", value); } }


		// SimRatings
		[MapTo("ISFTD")]
		[NullValue(false)]
		public Boolean ISFTD { get { return (Boolean)GetField("ISFTD"); } set { SetField("ISFTD", value); } }

		/// <summary>
		/// The SimRatings flags, from here down to ISFNPT, are plain columns with no logic in this
		/// class that ties them to each other.
		/// </summary>
		[MapTo("ISAATD")]
		[NullValue(false)]
		public Boolean ISAATD { get { return (Boolean)GetField("ISAATD"); } set { SetField("ISAATD", value); } }

		[MapTo("ISBATD")]
		[NullValue(false)]
		public Boolean ISBATD { get { return (Boolean)GetField("ISBATD"); } set { SetField("ISBATD", value); } }

		[MapTo("ISFFSLEVELB")]
		[NullValue(false)]
		public Boolean ISFFSLEVELB { get { return (Boolean)GetField("ISFFSLEVELB"); } set { SetField("ISFFSLEVELB", value); } }

		[MapTo("ISFFSLEVELBG")]
		[NullValue(false)]
		public Boolean ISFFSLEVELBG { get { return (Boolean)GetField("ISFFSLEVELBG"); } set { SetField("ISFFSLEVELBG", value); } }

		[MapTo("ISFFSLEVELC")]
		[NullValue(false)]
		public Boolean ISFFSLEVELC { get { return (Boolean)GetField("ISFFSLEVELC"); } set { SetField("ISFFSLEVELC", value); } }

		[MapTo("ISFFSLEVELCG")]
		[NullValue(false)]
		public Boolean ISFFSLEVELCG { get { return (Boolean)GetField("ISFFSLEVELCG"); } set { SetField("ISFFSLEVELCG", value); } }

		[MapTo("ISFFSINTERIMLEVELC")]
		[NullValue(false)]
		public Boolean ISFFSINTERIMLEVELC { get { return (Boolean)GetField("ISFFSINTERIMLEVELC"); } set { SetField("ISFFSINTERIMLEVELC", value); } }

		[MapTo("ISFFSLEVELD")]
		[NullValue(false)]
		public Boolean ISFFSLEVELD { get { return (Boolean)GetField("ISFFSLEVELD"); } set { SetField("ISFFSLEVELD", value); } }

		[MapTo("ISFFSLEVELDG")]
		[NullValue(false)]
		public Boolean ISFFSLEVELDG { get { return (Boolean)GetField("ISFFSLEVELDG"); } set { SetField("ISFFSLEVELDG", value); } }

		[MapTo("ISFFSSPECIALCATEGORY")]
		[NullValue(false)]
		public Boolean ISFFSSPECIALCATEGORY { get { return (Boolean)GetField("ISFFSSPECIALCATEGORY"); } set { SetField("ISFFSSPECIALCATEGORY", value); } }

		[MapTo("ISFNPTLEVELII")]
		[NullValue(false)]
		public Boolean ISFNPTLEVELII { get { return (Boolean)GetField("ISFNPTLEVELII"); } set { SetField("ISFNPTLEVELII", value); } }

		[MapTo("ISFNPTLEVELIIANDMCC")]
		[NullValue(false)]
		public Boolean ISFNPTLEVELIIANDMCC { get { return (Boolean)GetField("ISFNPTLEVELIIANDMCC"); } set { SetField("ISFNPTLEVELIIANDMCC", value); } }

		[MapTo("ISFNPTLEVELIIIANDMCC")]
		[NullValue(false)]
		public Boolean ISFNPTLEVELIIIANDMCC { get { return (Boolean)GetField("ISFNPTLEVELIIIANDMCC"); } set { SetField("ISFNPTLEVELIIIANDMCC", value); } }

		[MapTo("ISFTDLEVEL1")]
		[NullValue(false)]
		public Boolean ISFTDLEVEL1 { get { return (Boolean)GetField("ISFTDLEVEL1"); } set { SetField("ISFTDLEVEL1", value); } }

		[MapTo("ISFTDLEVEL2")]
		[NullValue(false)]
		public Boolean ISFTDLEVEL2 { get { return (Boolean)GetField("ISFTDLEVEL2"); } set { SetField("ISFTDLEVEL2", value); } }

		[MapTo("ISFTDLEVEL2G")]
		[NullValue(false)]
		public Boolean ISFTDLEVEL2G { get { return (Boolean)GetField("ISFTDLEVEL2G"); } set { SetField("ISFTDLEVEL2G", value); } }

		[MapTo("ISFTDLEVEL3")]
		[NullValue(false)]
		public Boolean ISFTDLEVEL3 { get { return (Boolean)GetField("ISFTDLEVEL3"); } set { SetField("ISFTDLEVEL3", value); } }

		[MapTo("ISFFS")]
		[NullValue(false)]
		public Boolean ISFFS { get { return (Boolean)GetField("ISFFS"); } set { SetField("ISFFS", value); } }

		[MapTo("ISFNPT")]
		[NullValue(false)]
		public Boolean ISFNPT { get { return (Boolean)GetField("ISFNPT"); } set { SetField("ISFNPT", value); } }

		/// <summary>
		/// Favorite flag. ListEntry.Search can sort on it first when isFavoriteFirst is set.
		/// </summary>
		[MapTo("FAVORITE")]
		[NullValue(false)]
		public Boolean Favorite { get { return (Boolean)GetField("Favorite"); } set { SetField("Favorite", value); } }


		/// <summary>
		/// One-to-many collection of Aircraft rows whose AIRCRAFTTYPEID points at this type. It has
		/// only a getter and is left out of XML export and PopulateDefaultValues.
		/// </summary>
		[OneToMany(LocalKey = "AIRCRAFTTYPEID", ForeignKey = "AIRCRAFTTYPEID")]
		public CSList<Aircraft> Aircraft { get { return (CSList<Aircraft>)GetField("Aircraft"); } }


		/// <summary>
		/// Resets every settable mapped property to its empty value and returns this so calls can
		/// be chained, for example with the With* methods. ID, GLOBALID and the Aircraft collection
		/// are not touched.
		/// </summary>
		public AircraftType PopulateDefaultValues()
		{
			// References are cleared to null rather than to placeholder objects, so EnsureListedIn
			// and the XML reference overload see no manufacturer, group or airline.
			Manufacturer = null;
			Model = "";
			Abbreviation = "";
			// Each flag is set to false, the same value the NullValue attributes give for a
			// database null, so a new object and a row with nulls read alike.
			ISAIRPLANE = false;
			ISHELICOPTER = false;
			ISGYROPLANE = false;
			ISGLIDER = false;
			ISBALLOON = false;
			ISGAS_BALLOON = false;
			ISHOT_AIR_BALLOON = false;
			ISSINGLE_ENGINE = false;
			ISMULTI_ENGINE = false;
			ISTWO_ENGINES = false;
			ISTHREE_ENGINES = false;
			ISFOUR_ENGINES = false;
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
			ISLAND = false;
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
			// Group is reset in the same position as its declaration among the flags, which keeps
			// this list in step with the property and XML order.
			Group = null;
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
			// Airline is cleared alongside the other two references.
			Airline = null;
			// Zero matches the NullValue of Weight.
			Weight = 0;
			// LASTTOUCHED starts empty. The saving handler in the static constructor fills it when
			// a changed object is saved.
			LASTTOUCHED = null;
			ISSUMMARIZESSEVERAL = false;
			// The code strings start as empty strings, which FormattedModel and the search code
			// treat as "no value".
			ICAO = "";
			IATA = "";
			FAA = "";
			ISFTD = false;
			ISAATD = false;
			ISBATD = false;
			ISFFSLEVELB = false;
			ISFFSLEVELBG = false;
			ISFFSLEVELC = false;
			ISFFSLEVELCG = false;
			ISFFSINTERIMLEVELC = false;
			ISFFSLEVELD = false;
			ISFFSLEVELDG = false;
			ISFFSSPECIALCATEGORY = false;
			ISFNPTLEVELII = false;
			ISFNPTLEVELIIANDMCC = false;
			ISFNPTLEVELIIIANDMCC = false;
			ISFTDLEVEL1 = false;
			ISFTDLEVEL2 = false;
			ISFTDLEVEL2G = false;
			ISFTDLEVEL3 = false;
			ISFFS = false;
			ISFNPT = false;
			Favorite = false;
			// Returning the same instance allows expressions such as new
			// AircraftType().PopulateDefaultValues().WithModel(...).
			return this;
		}


		/// <summary>
		/// Runs once for the AircraftType type and attaches one handler to the AnyObjectSaving
		/// event of CSObject&lt;AircraftType&gt;. That handler runs for every AircraftType that is
		/// saved, not just for one instance.
		/// </summary>
		static AircraftType()
		{
			CSObject<AircraftType>.AnyObjectSaving += (sender, e) =>
			{
				// Only objects with unsaved changes get a new timestamp. Saving an unchanged
				// object leaves LASTTOUCHED as it was.
				if (sender.IsDirty)
				{
					// The value comes from DataManager.UtcNowAsUnspecifiedKind and is set while
					// the save is in progress, so it is stored together with the other changed
					// fields.
					sender.LASTTOUCHED = DataManager.UtcNowAsUnspecifiedKind();
					// Writes the new timestamp in yyyy-MM-dd HH:mm:ss form to the debug log, or
					// EMPTY! if the property reads back without a value.
					DLogger.WriteLog("AircraftType.LASTTOUCHED: {0}", sender.LASTTOUCHED.HasValue ? sender.LASTTOUCHED.Value.ToString("yyyy-MM-dd HH:mm:ss") : "EMPTY!");
				}
			};
		}


		/// <summary>
		/// Fluent setter. It resolves the name through Manufacturer.GetForString, assigns the
		/// result and returns this for chaining.
		/// </summary>
		public AircraftType WithManufacturer(String pManufacturer)
		{
			this.Manufacturer = Manufacturer.GetForString(pManufacturer);
			return this;
		}

		/// <summary>
		/// Fluent setter for Model. The string is stored as given, with no trimming.
		/// </summary>
		public AircraftType WithModel(String pModel)
		{
			this.Model = pModel;
			return this;
		}

		/// <summary>
		/// Fluent setter for Abbreviation, stored as given.
		/// </summary>
		public AircraftType WithAbbreviation(String pAbbreviation)
		{
			this.Abbreviation = pAbbreviation;
			return this;
		}

		/// <summary>
		/// Hands the set of characteristic field names, as an array, to the shared
		/// AircraftCharacteristicConfiguration instance. That instance applies them to this object,
		/// and this method returns the same object for chaining.
		/// </summary>
		public AircraftType WithCharacteristics(HashSet<String> pCharacteristics)
		{
			AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraftType(this, pCharacteristics.ToArray());
			return this;
		}

		/// <summary>
		/// Builds manufacturer name and model joined by a space, then trims. For example, with
		/// manufacturer "M" and model "T100" the result is "M T100". With no manufacturer it is "
		/// T100", which trims to "T100".
		/// </summary>
		public String FormattedManufacturerModel
		{
			get
			{
				// Starting from String.Empty on every read means no earlier result leaks into this
				// one.
				mFormattedManufacturerModel = String.Empty;

				// Without a manufacturer, only the model is left after trimming.
				if (Manufacturer != null)
				{
					mFormattedManufacturerModel += Manufacturer.Name;
				}

				mFormattedManufacturerModel = mFormattedManufacturerModel + " " + this.Model;
				// Trim removes the joining space when either side is empty, so a blank model with
				// manufacturer "M" gives "M".
				mFormattedManufacturerModel = mFormattedManufacturerModel.Trim();
				return mFormattedManufacturerModel;
			}
		}

		/// <summary>
		/// Model followed by the abbreviation in parentheses, unless the abbreviation is empty or
		/// equal to the model. For example, "T100" with "T1" gives "T100 (T1)", while "T100" with
		/// "T100" gives "T100".
		/// </summary>
		public String FormattedModel
		{
			get
			{
				// The comparison is case-sensitive, so an abbreviation that differs from the model
				// only in letter case is still appended.
				return (this.Model + (this.Abbreviation != String.Empty && this.Abbreviation != this.Model ? " (" + this.Abbreviation + ")" : String.Empty)).Trim();
			}
		}

		/// <summary>
		/// Builds a short code, one character per matching rule, by checking the flags in a fixed
		/// order. For a single-engine land airplane with a tailwheel it gives "X", then "Z" and "A"
		/// from the airplane branch, then "U" from the postfix table, so "XZAU".
		/// UpdateCharacteristicsOfAllAircraftInType compares LOG.CatClassParade values with the
		/// value that an Aircraft exposes under the same name.
		/// </summary>
		public String CatClassParade
		{
			get
			{
				// The order of the Append calls below fixes the order of characters in the result,
				// so moving a block changes the codes produced for existing data.
				StringBuilder catClassParade = new StringBuilder(String.Empty);
				// Single and multi engine are tested separately. A type flagged both ways gets
				// both "X" and "Y".
				if (this.ISSINGLE_ENGINE)
				{
					catClassParade.Append("X");
				}

				// IsMultiEngineAircraft is used instead of ISMULTI_ENGINE alone, so a type flagged
				// only ISTWO_ENGINES also gets "Y" here and "1" in the airplane branch.
				if (this.IsMultiEngineAircraft)
				{
					catClassParade.Append("Y");
				}

				// The airplane branch adds an engine letter, then a surface part. A single-engine
				// airplane gets "Z" plus "A" for land only, or "C" for sea, with "A" and "R" in
				// front of the "C" when land is set too.
				if (this.ISAIRPLANE)
				{
					if (this.ISSINGLE_ENGINE)
					{
						catClassParade.Append("Z");
						if (this.ISSEA)
						{
							// Sea together with land is the amphibious case. For a single engine
							// the sequence becomes "Z", "A", "R", "C", and the trailing block
							// later adds "T" and "R" again.
							if (this.ISLAND)
							{
								catClassParade.Append("A");
								catClassParade.Append("R");
							}
							catClassParade.Append("C");
						}
						else
						{
							catClassParade.Append("A");
						}
					}

					// Multi-engine airplanes mirror the single-engine logic with other letters:
					// "1", then "B" for land only, or "D" for sea, with "B" and "S" in front when
					// land is also set.
					if (this.IsMultiEngineAircraft)
					{
						catClassParade.Append("1");
						if (this.ISSEA)
						{
							if (this.ISLAND)
							{
								catClassParade.Append("B");
								catClassParade.Append("S");
							}
							catClassParade.Append("D");
						}
						else
						{
							catClassParade.Append("B");
						}
					}
				}

				// Helicopters add "2" for single and "3" for multi engine. ISHELICOPTER also turns
				// on postfix "G" further down, so a single-engine helicopter gives "X2G".
				if (this.ISHELICOPTER)
				{
					if (this.ISSINGLE_ENGINE)
					{
						catClassParade.Append("2");
					}

					if (this.IsMultiEngineAircraft)
					{
						catClassParade.Append("3");
					}
				}

				// Weight-shift control adds "5", then "6" if land is set and "7" if sea is set, so
				// both surfaces give "567".
				if (this.ISWEIGHT_SHIFT_CONTROL)
				{
					catClassParade.Append("5");
					if (ISLAND)
					{
						catClassParade.Append("6");
					}
					if (ISSEA)
					{
						catClassParade.Append("7");
					}
				}

				// Fixed table of 19 flags, paired by index with the 19 entries of
				// catClassParadePostfix. The two arrays must keep the same length and order:
				// adding a flag to one without the other shifts every later letter or goes out of
				// range.
				Boolean[] catClassParadeConditions = new Boolean[19];
				catClassParadeConditions[0] = this.ISCOMPLEX;
				catClassParadeConditions[1] = this.ISRETRACTABLE;
				catClassParadeConditions[2] = this.ISHELICOPTER;
				catClassParadeConditions[3] = this.ISGYROPLANE;
				catClassParadeConditions[4] = this.ISGLIDER;
				catClassParadeConditions[5] = this.ISHOT_AIR_BALLOON;
				catClassParadeConditions[6] = this.ISGAS_BALLOON;
				catClassParadeConditions[7] = this.ISAIRSHIP;
				catClassParadeConditions[8] = this.ISULTRALIGHT;
				catClassParadeConditions[9] = this.ISHIGH_PERFORMANCE;
				catClassParadeConditions[10] = this.ISTURBINE;
				catClassParadeConditions[11] = this.ISTURBOJET;
				catClassParadeConditions[12] = this.ISTURBOPROP;
				catClassParadeConditions[13] = this.ISTAILWHEEL;
				catClassParadeConditions[14] = this.ISSIMULATOR;
				catClassParadeConditions[15] = this.ISMULTICREW;
				catClassParadeConditions[16] = this.ISTURBOFAN;
				catClassParadeConditions[17] = this.ISMICROLIGHT;
				catClassParadeConditions[18] = this.ISTAA;
				// Postfix characters by index. For example, index 13 (tailwheel) maps to "U" and
				// index 16 (turbofan) maps to "4".
				String[] catClassParadePostfix = { "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "U", "V", "W", "4", "8", "9"};
				// Appends the postfix characters in table order, so a complex, retractable type
				// gives "EF" after whatever the earlier blocks produced.
				for (int i = 0; i < catClassParadeConditions.Length; i++)
				{
					if (catClassParadeConditions[i])
					{
						catClassParade.Append(catClassParadePostfix[i]);
					}
				}

				// The trailing block runs for sea-and-land or for ISAMPHIBIAN. It appends "T", and
				// for airplanes also "R" for single engine and "S" when ISMULTI_ENGINE is set.
				if ((this.ISSEA && this.ISLAND) || this.ISAMPHIBIAN)
				{
					catClassParade.Append("T");
					if (this.ISAIRPLANE)
					{
						if (this.ISSINGLE_ENGINE)
						{
							catClassParade.Append("R");
						}
						if (this.ISMULTI_ENGINE)
						{
							catClassParade.Append("S");
						}
					}
				}

				// An aircraft type with none of the tested flags gives an empty string.
				return catClassParade.ToString();
			}
		}

		/// <summary>
		/// True when ISMULTI_ENGINE or any of the TWO to TEN engine-count flags is set.
		/// ISSINGLE_ENGINE plays no part, so a type flagged single and four engines is both single
		/// and multi for CatClassParade.
		/// </summary>
		public Boolean IsMultiEngineAircraft
		{
			get
			{
				return
					ISMULTI_ENGINE ||
					ISTWO_ENGINES ||
					ISTHREE_ENGINES ||
					ISFOUR_ENGINES ||
					ISFIVE_ENGINES ||
					ISSIX_ENGINES ||
					ISSEVEN_ENGINES ||
					ISEIGHT_ENGINES ||
					ISNINE_ENGINES ||
					ISTEN_ENGINES;
			}
		}


		/// <summary>
		/// Actions offered for aircraft types. Their underlying values follow declaration order:
		/// NoAction 0, Delete 1, ManageCharacteristics 2. Reordering the members changes those
		/// numbers.
		/// </summary>
		public enum Action
		{
			NoAction,
			Delete,
			ManageCharacteristics
		}

		/// <summary>
		/// Returns the text from CanDelete. The type is deleted only when that text is null or
		/// empty. A non-empty result means nothing was deleted, and the caller can show the
		/// message.
		/// </summary>
		public static String DeleteAircraftTypeWithId(Int32 pAircraftTypeId)
		{
			String errorMessage = CanDelete(pAircraftTypeId);
			if (String.IsNullOrEmpty(errorMessage))
			{
				// ReadSafe loads the entity, and Delete goes through CoolStorage, so deleting this
				// way raises the same save/delete machinery as any other object delete.
				AircraftType.ReadSafe(pAircraftTypeId).Delete();
			}
			return errorMessage;
		}

		/// <summary>
		/// Calls DeleteAircraftTypeWithId for each id in array order and drops the returned
		/// messages. Ids that are still referenced stay in the database without any report, and the
		/// remaining ids are still processed.
		/// </summary>
		public static void DeleteAircraftTypeByIdArray(Int32[] pIdArray)
		{
			foreach (Int32 aircraftTypeId in pIdArray)
			{
				AircraftType.DeleteAircraftTypeWithId(aircraftTypeId);
			}
		}

		/// <summary>
		/// Builds an empty string when no Aircraft or Milestone row refers to the type. Otherwise
		/// it returns "this aircraft type is associated with " followed by a list of readable table
		/// names.
		/// </summary>
		public static String CanDelete(Int32 pAircraftTypeId)
		{
			String errorMessage = string.Empty;

			List<String> tableNameFoundList = new List<String>();
			List<String> tableNameHumanNameFoundList = new List<String>();
			// CountFast > 0 only asks whether at least one referencing aircraft exists. The filter
			// goes through the AircraftType.ID path of the Aircraft object.
			if (Dallatix.Core.DataModels.Aircraft.List().FilteredBy("AircraftType.ID=@AircraftTypeId", "@AircraftTypeId", pAircraftTypeId).CountFast>0)
			{
				tableNameFoundList.Add("AIRCRAFT");
			}
			// Milestones are checked the same way. Each match adds its raw table name once, in the
			// order these checks are made.
			if (Milestone.List().FilteredBy("AircraftType.ID=@AircraftTypeId", "@AircraftTypeId", pAircraftTypeId).CountFast > 0)
			{
				tableNameFoundList.Add("MILESTONES");
			}

			// Raw table names are turned into lower-case readable names through SchemaHelper. A
			// table without a readable name only sets a flag, so several such tables collapse into
			// one "other items" entry.
			String humanReadableTableName = String.Empty;
			Boolean foundTableNameWithoutName = false;
			foreach (String tableNameFound in tableNameFoundList)
			{
				// ToLowerInvariant keeps the phrase lower-case in the middle of the message,
				// whatever case SchemaHelper returns.
				humanReadableTableName = Core.Classes.SchemaHelper.GetHumanReadableNameForTable(tableNameFound, true).ToLowerInvariant();
				if (humanReadableTableName == String.Empty)
				{
					foundTableNameWithoutName = true;
				}

				// Filter out dupes from this list of table names
				else if (!tableNameHumanNameFoundList.Contains(humanReadableTableName))
				{
					tableNameHumanNameFoundList.Add(humanReadableTableName);
				}
			}

			// "other items" is always the last entry when present, because it is added after the
			// loop.
			if (foundTableNameWithoutName)
			{
				tableNameHumanNameFoundList.Add("other items");
			}

			if (tableNameHumanNameFoundList.Count > 0)
			{
				String tableNamesForMessage = String.Empty;
				// Joins the names in English list form. Two names "x" and "y" give "x and y", and
				// three names "x", "y", "z" give "x, y, and z".
				for (Int32 i = 0; i <= tableNameHumanNameFoundList.Count - 1; i++)
				{
					if (i == 0)
					{
						tableNamesForMessage = tableNameHumanNameFoundList[i];
					}
					else if (i == tableNameHumanNameFoundList.Count - 1)
					{
						// Only the last entry gets "and". Whether the serial comma is used depends
						// on the count being exactly two.
						tableNamesForMessage += (tableNameHumanNameFoundList.Count == 2 ? " and " : ", and ") + tableNameHumanNameFoundList[i];
					}
					else
					{
						tableNamesForMessage += ", " + tableNameHumanNameFoundList[i];
					}
				}
				// The message starts in lower case, so a caller can place it inside a longer
				// sentence.
				errorMessage = "this aircraft type is associated with " + tableNamesForMessage;
			}
			return errorMessage;
		}

		/// <summary>
		/// Parameterised lookup that is true when a row with this AIRCRAFTTYPEID exists. It goes
		/// straight to the database rather than through the object layer.
		/// </summary>
		public static Boolean ExistsAircraftTypeId(Int32 pAircraftTypeId)
		{
			StringBuilder sqlQuery = new StringBuilder();
			sqlQuery.AppendLine("SELECT AIRCRAFTTYPEID");
			sqlQuery.AppendLine("FROM AIRCRAFTTYPES");
			sqlQuery.AppendLine("WHERE AIRCRAFTTYPEID=@AircraftTypeId");
			return CSDatabase.RunSingleQuery(sqlQuery.ToString(), "@AircraftTypeId", pAircraftTypeId).Count>0;
		}

		/// <summary>
		/// Returns a JSON array with one object, title "Manufacturer", whose content is the HTML of
		/// a one-level tree listing every manufacturer used by at least one aircraft type.
		/// </summary>
		public static String GetAircraftTypeFilterTrees()
		{
			StringBuilder sqlQuery = new StringBuilder();
			// DISTINCT with the inner join yields each manufacturer once, and only if some
			// aircraft type points to it. Manufacturers with no types, and types with no matching
			// manufacturer row, do not appear.
			sqlQuery.AppendLine("SELECT DISTINCT");
			sqlQuery.AppendLine("MANUFACTURERS.MANUFACTURERID,");
			// IFNULL turns a null name into an empty string, so the Trim check below can treat
			// null and blank alike.
			sqlQuery.AppendLine("IFNULL(MANUFACTURERS.MANUFACTURER,'') MANUFACTURER");
			sqlQuery.AppendLine("FROM AIRCRAFTTYPES");
			sqlQuery.AppendLine("INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID");
			// Names are sorted case-insensitively with COLLATE NOCASE. The id is the tie-breaker,
			// so two manufacturers with the same name keep a stable order.
			sqlQuery.AppendLine("ORDER BY MANUFACTURER COLLATE NOCASE, MANUFACTURERS.MANUFACTURERID");

			// CSGenericRecord rows can take new keys, which lets the loop add a display column
			// without changing the SQL.
			CSGenericRecordList drAircraftTypeList = CSDatabase.RunQuery(sqlQuery.ToString());
			foreach (CSGenericRecord drAircraftType in drAircraftTypeList)
			{
				// A name that is blank after trimming is shown as "[unspecified manufacturer]".
				// Other names are kept untrimmed.
				drAircraftType["MANUFACTURERWITHUNSPECIFIED"] = drAircraftType["MANUFACTURER"].ToString().Trim() == String.Empty ? "[unspecified manufacturer]" : drAircraftType["MANUFACTURER"];
			}

			// One id column and one name column produce a single-level tree: one list item per
			// manufacturer, with no nested lists.
			String manufacturerTreeHtml = GetAircraftTypeFilterSingleTree(drAircraftTypeList, new String[] { "MANUFACTURERID" }, new String[] { "MANUFACTURERWITHUNSPECIFIED" });
			// Doubled braces are literal braces in String.Format. JsonEscapeString escapes the
			// HTML, with its quotes, so it can sit inside the JSON string value.
			String result = String.Format(
				@"[{{""title"":""Manufacturer"",""content"":""{0}""}}]",
				manufacturerTreeHtml.ToString().JsonEscapeString());
			return result;
		}

		// Convert a data table into a HTML tree
		// Usage:
		// $("#tree"+index).easyTree(); // Dynamic
		//		<div id="tree0">
		//			<ul>
		//				<li>画深圳野生动物世界
		//					<ul style="display:none;">
		//						<li>画深圳野生动物世界</li>
		//						<li>茶溪谷</li>
		//					</ul>
		//				</li>
		//				<li>动物</li>
		//			</ul>
		//		</div>
		private static String GetAircraftTypeFilterSingleTree(CSGenericRecordList pDataTable, String[] pIdColumns, String[] pNameColumns)
		{
			// Walks rows that are grouped by the id columns in order and emits nested ul/li
			// elements, one level per id column. A new li opens whenever a level's id changes from
			// the previous row. Before the rows, a fixed "[any manufacturer]" item is written
			// whose de attribute lists only the column names.
			StringBuilder tableTree = new StringBuilder();

			// With one id column, l is 0, and the "i < l" tests below never add nested lists.
			Int32 l = pIdColumns.Length - 1; // A normal 0-based length to be used against the two arrays of column names below.

			// Keep a pointer to the ID currently being processed for each column
			List<Int32?> ids = new List<Int32?>();

			// Make all column names lower-case for consistent match with the Dictionary keys below
			List<String> lowerCaseIdColumns = new List<String>();

			// ids holds the id currently open at each level. Null means nothing is open there yet.
			for (Int32 i = 0; i <= l; i++)
			{
				ids.Add(null);
				lowerCaseIdColumns.Add(pIdColumns[i].ToLowerInvariant());
			}

			// The outer list is opened here and closed by the final Append, after all open items
			// at every level are closed.
			tableTree.Append("<ul style=\"position:absolute;\">");
			// The de value for the "any" item is "~" plus each lower-case column name, for example
			// "~manufacturerid".
			StringBuilder deString = new StringBuilder();
			for (Int32 i = 0; i <= l; i++)
				deString.AppendFormat("~{0}", lowerCaseIdColumns[i]);
			// This item is closed at once, so it stands as a sibling before the data items rather
			// than as a parent.
			tableTree.AppendFormat("<li class='filter-item' de='{0}' onclick=\"AircraftTypeList_ecTree(this);\">", deString.ToString());
			tableTree.Append("&nbsp;<span >[any manufacturer]</span>");
			tableTree.Append("</li>");

			// Rows must arrive grouped by the id columns. If the same id comes back after a
			// different one, a second li opens for it.
			foreach (CSGenericRecord row in pDataTable)
			{
				for (Int32 i = 0; i <= l; i++)
				{
					// A level whose id equals the previous row's is left open and skipped. This is
					// how the children of one parent end up inside a single li.
					if (ids[i] != null && ids[i] == Convert.ToInt32(row[pIdColumns[i]]))
						continue;

					// Close bullets and lists from sub columns from the previous row
					for (Int32 j = l; j >= i; j--)
					{
						// When a level changes, every open item from the deepest level up to this
						// one is closed first. Deeper levels also close their nested ul, and their
						// ids are cleared so they reopen for the new parent.
						if (ids[j] != null)
						{
							if (j < l)
							{
								tableTree.Append("</ul>");
							}
							tableTree.Append("</li>");
							ids[j] = null;
						}
					}


					// Records the new id for this level before building de, so the string below
					// already includes it.
					ids[i] = Convert.ToInt32(row[pIdColumns[i]]);

					// de lists every level as "~" plus column name plus its open id, or nothing
					// for levels not open yet. For example, manufacturer 7 gives
					// "~manufacturerid7".
					deString = new StringBuilder();
					for (Int32 j = 0; j <= l; j++)
						deString.AppendFormat("~{0}{1}", lowerCaseIdColumns[j], ids[j] == null ? String.Empty : ids[j].Value.ToString());
					tableTree.AppendFormat("<li class='filter-item' de='{0}' onclick=\"AircraftTypeList_ecTree(this);\">", deString.ToString());
					// The name is HTML-encoded, so characters such as < or & in a manufacturer
					// name show as text instead of markup.
					tableTree.AppendFormat("&nbsp;<span>{0}</span>", System.Net.WebUtility.HtmlEncode(Convert.ToString(row[pNameColumns[i]])));

					// Only non-leaf levels open a hidden ul for their children. The leaf li stays
					// open until the next change or the final close.
					if (i < l)
					{
						tableTree.Append("<ul style=\"display:none;\">");
					}
				}
			}
			// Closes whatever is still open after the last row, deepest level first. With no rows,
			// nothing is open and only the outer ul is closed.
			for (Int32 i = l; i >= 0; i--)
			{
				if (ids[i] != null)
				{
					if (i < l)
					{
						tableTree.Append("</ul>");
					}
					tableTree.Append("</li>");
				}
			}
			tableTree.Append("</ul>");

			return tableTree.ToString();
		}

		/// <summary>
		/// Returns one pair per filter level: the characteristic chosen at that level, or empty,
		/// and the list of characteristic keys still worth offering there. A key is "FIELD" or
		/// "NOT_FIELD". The input keys are used in order, one per level, and the list stops at the
		/// first level where no valid choice was made.
		/// </summary>
		public static List<KeyValuePair<String, List<String>>> GetCharacteristicFilterState(IEnumerable<String> pCharacteristicsSoFar = null)
		{
			// An empty result comes back when no aircraft type exists, because the loop below only
			// runs when the matrix has rows.
			var result = new List<KeyValuePair<String, List<String>>>();

			// Prepare some outside data
			var thisConfig = AircraftCharacteristicConfiguration.Instance;
			// Valid field names are the upper-cased keys of the configuration's display-name map.
			// Their order sets the column order of both the SQL and the boolean matrix.
			var validCharacteristicFieldNames = thisConfig.DisplayNameByFieldName.Select(x => x.Key.ToUpperInvariant()).ToArray();
			// Each field gives two accepted keys, for example "ISSEA" and "NOT_ISSEA". Input
			// outside this set is dropped during normalisation.
			var validCharacteristicKeys = new HashSet<String>(validCharacteristicFieldNames.SelectMany(x => new String[] { x, "NOT_" + x }));

			// Normalize the input to upper case, remove empty entries and ensure only valid ones are passed in
			var pReferenceCharacteristics = (pCharacteristicsSoFar ?? new String[] { })
				.Select(x => x.Trim().ToUpperInvariant())
				.Where(x => validCharacteristicKeys.Contains(x))
				.ToArray();

			// Read and prepare all database data first, that we will merely use as reference to find out what to return
			StringBuilder _sbSQLc = new StringBuilder();
			// DISTINCT over all characteristic columns yields each combination of flags that
			// exists once. Two types with identical flags count as one row.
			_sbSQLc.AppendLine("SELECT DISTINCT");
			// The column list is joined from the configuration names, so those names end up in the
			// SQL text unchanged.
			_sbSQLc.AppendLine(String.Join(", ", validCharacteristicFieldNames));
			_sbSQLc.AppendLine("FROM AIRCRAFTTYPES");
			// Each row of this result becomes one boolean row below, with Convert.ToBoolean used
			// on each column value.
			var dtDistinctAircraftTypeCharaterisiticCombinations = CSDatabase.RunQuery(_sbSQLc.ToString());

			// Convert to bool, resulting in a matrix of bool[i,validCharacteristicFieldNames], where i is the unique combination index
			var booleanMatrix = dtDistinctAircraftTypeCharaterisiticCombinations
				.Select(r => validCharacteristicFieldNames.Select(n => Convert.ToBoolean(r[n])).ToArray())
				.ToArray();

			// Edge case: You cannot meaningfully return filters if there is no aircraft type at all
			if (booleanMatrix.Length > 0)
			{
				// Now process the data to feed out the desired output
				// Assuming having found characteristics C1=1 and C2=0, then we need to filter out all records with C1=0 or C2<>0
				var filterCharacteristic3 = String.Empty;
				// Holds the base field names already chosen at earlier levels, with any NOT_
				// prefix removed, so a field is offered at most once along the chain.
				var uniqueCharacteristicsFoundFromReference = new HashSet<String>();
				// The bound is inclusive, so with n input keys there can be n+1 levels. The extra
				// level lists what is still available after the last accepted choice.
				for (Int32 referenceCharacteristicIndex = 0; referenceCharacteristicIndex <= pReferenceCharacteristics.Length; referenceCharacteristicIndex++)
				{
					// Set to true only when this level accepts a choice. Only then does the loop
					// go on to the next level.
					Boolean doneEarly = false;
					// Applies the previous level's choice before listing this level's options.
					// Level 0 sees every combination.
					if (filterCharacteristic3 != String.Empty)
					{
						Int32 compareAtIndex;
						Boolean compareToValue;
						// A NOT_ key filters for rows where the field is false, and a plain key
						// for rows where it is true. The index comes from the prefix-free name.
						if (filterCharacteristic3.StartsWith("NOT_"))
						{
							compareToValue = false;
							compareAtIndex = Array.IndexOf(validCharacteristicFieldNames, filterCharacteristic3.Substring(4));
						}
						else
						{
							compareToValue = true;
							compareAtIndex = Array.IndexOf(validCharacteristicFieldNames, filterCharacteristic3);
						}

						// Narrows the matrix for this and all later levels, so filters add up. For
						// example, after ISAIRPLANE and then NOT_ISSEA, only rows with airplane
						// true and sea false remain.
						booleanMatrix = booleanMatrix.Where(r => r[compareAtIndex] == compareToValue).ToArray();
					}

					// Then we need to find unique values for all columns that occur at least once and are not disabled already.
					// Characteristics are filtered out during the model filter process. Disabled ones are ones that are no longer filterable because a preceding level has already picked them.
					var validCharacteristicsAtThisPoint = new List<String>();
					// Scans every field that has not been chosen yet against the remaining
					// combinations.
					for (Int32 local_characteristicIndex = 0; local_characteristicIndex <= validCharacteristicFieldNames.Length - 1; local_characteristicIndex++)
					{
						// Copies the matrix and the loop index into locals used inside the lambdas
						// below.
						var local_booleanMatrix = booleanMatrix;
						String characteristic = validCharacteristicFieldNames[local_characteristicIndex];
						// A field is offered only if at least one remaining combination has it
						// true. A field false everywhere gives no option at all.
						if (!uniqueCharacteristicsFoundFromReference.Contains(characteristic) && local_booleanMatrix.Any(r => r[local_characteristicIndex]))
						{
							validCharacteristicsAtThisPoint.Add(characteristic);
							// NOT_ is offered only when the field is also false somewhere. A field
							// true in every remaining row gives only its plain key, since its
							// negation would match nothing.
							if (local_booleanMatrix.Any(r => !r[local_characteristicIndex]))
							{
								validCharacteristicsAtThisPoint.Add("NOT_" + characteristic);
							}
						}
					}

					// Store the array of all filterable characteristics for this level of filtering into the output associated with the filter that should *apply* to see it.
					if (validCharacteristicsAtThisPoint.Count > 0)
					{
						// The input key at this level's position is taken, or empty past the end
						// of the input.
						filterCharacteristic3 = referenceCharacteristicIndex >= pReferenceCharacteristics.Count() ? String.Empty : pReferenceCharacteristics[referenceCharacteristicIndex];

						// Only accept filtered value adjustments that were also a valid filter at this level, thus securing forward compatibility, also when some parts of new application versions are loaded using stale HTML or script files.
						if (!validCharacteristicsAtThisPoint.Contains(filterCharacteristic3))
						{
							filterCharacteristic3 = String.Empty;
						}
						// The pair is added even when the choice is empty, so the caller receives
						// the options for the level the user has not filled in yet.
						result.Add(new KeyValuePair<String, List<String>>(filterCharacteristic3, validCharacteristicsAtThisPoint));
						if (filterCharacteristic3 != String.Empty)
						{
							// Store that this filter has been found, to avoid processing it further
							doneEarly = true;
							// The prefix is removed before recording, so choosing NOT_ISSEA also
							// removes ISSEA from later levels.
							uniqueCharacteristicsFoundFromReference.Add(filterCharacteristic3.StartsWith("NOT_") ? filterCharacteristic3.Substring(4) : filterCharacteristic3);
						}

					}

					// The loop ends after the first level with no accepted choice, or when a level
					// has no options left. Later input keys are ignored. For example, with input
					// ["ISAIRPLANE","BAD"], the second level records an empty choice and the walk
					// ends there.
					if (!doneEarly)
					{
						// Nobody else has anything to say - quit early
						break;
					}
				}
			}

			return result;
		}

		// Stores the initial/default value for the checkbox controlling a given property for a given selection of aircraft types.
		private static Dictionary<String, String> mInitialCharacteristicSettings = null;

		// Reset any stored characteristic settings, ie the next time it is needed, it is re-read from the database
		public static void ResetInitialCharacteristicSetting()
		{
			// Setting the cache to null makes the next GetInitialCharacteristicSetting call run
			// its SQL again with the ids it is given.
			mInitialCharacteristicSettings = null;
		}

		// Gets the initial setting of any given checkbox for this selection of aircraft types:
		// 1 = All pre-selected aircraft types have this property
		// 0 = None of the pre-selected aircraft types have this property
		// empty = Some of the pre-selected aircraft types have this property
		public static String GetInitialCharacteristicSetting(String pCharacteristicFieldName, Int32[] pAircraftTypeIds)
		{
			// Returns "1" when all selected types have the flag, "0" when none do, and an empty
			// string when only some do. The mixed case works because no entry is stored for it.
			// For example, with three types and ISAIRPLANE true in 3, 0 or 2 of them, the result
			// is "1", "0" or "".
			var result = String.Empty;

			// The cache is built only on the first call after a reset, from that call's ids. Later
			// calls use the cached answers whatever ids they pass, until
			// ResetInitialCharacteristicSetting runs.
			if (mInitialCharacteristicSettings == null)
			{
				// The dictionary is created before the id check. An empty id array on the first
				// call leaves an empty, non-null cache, and every lookup then returns "" until
				// reset.
				mInitialCharacteristicSettings = new Dictionary<String, String>();
				// Execute a dedicated SQL statement to return all flags in a single statement, counting both distinct values and the total number of rows
				if (pAircraftTypeIds.Length > 0)
				{
					// One query gets the row count and one true-count per configured field,
					// instead of one query per field.
					StringBuilder sqlQuery = new StringBuilder();
					// NbRows is the total number of types matched by the id list. It is the
					// reference for the "all" case.
					sqlQuery.Append("SELECT count(*) [NbRows]");
					var thisConfig = AircraftCharacteristicConfiguration.Instance;
					foreach (var fieldName in thisConfig.FieldNameFlatList)
					{
						// Each configured field adds a column named "Nb" plus the field name,
						// holding how many of the selected rows have the value 1.
						sqlQuery.AppendFormat(", SUM(CASE [{0}] WHEN 1 THEN 1 ELSE 0 END) [Nb{0}]", fieldName);
					}
					// The ids are Int32 values joined straight into the IN list. Repeated ids
					// count once in SQL, because IN matches each row a single time.
					sqlQuery.AppendFormat(" FROM AIRCRAFTTYPES WHERE AIRCRAFTTYPEID IN ({0})", String.Join(",", pAircraftTypeIds));
					var drRow = CSDatabase.RunSingleQuery(sqlQuery.ToString());

					// Read as Int32 so the two counts below compare as numbers.
					Int32 totalCount = Convert.ToInt32(drRow["NbRows"]);
					foreach (var fieldName in thisConfig.FieldNameFlatList)
					{
						// Reads the per-field count through the same "Nb" prefix used when the
						// query was built.
						var trueCount = Convert.ToInt32(drRow["Nb" + fieldName]);

						// Equal counts mean every selected type has the flag. Field names are
						// upper-cased as keys so lookups ignore the caller's letter case.
						if (trueCount == totalCount)
						{
							// This is the initial value of the checkbox in gray state, so mark the CharacteristicField as true
							mInitialCharacteristicSettings[fieldName.ToUpperInvariant()] = "1";
						}
						else if (trueCount == 0)
						{
							// Mark as false
							mInitialCharacteristicSettings[fieldName.ToUpperInvariant()] = "0";
						}
					}
				}
			}

			// The requested name is trimmed and upper-cased the same way the keys were stored, so
			// " isSea " finds "ISSEA".
			pCharacteristicFieldName = pCharacteristicFieldName.Trim().ToUpperInvariant();
			if (mInitialCharacteristicSettings.ContainsKey(pCharacteristicFieldName))
			{
				result = mInitialCharacteristicSettings[pCharacteristicFieldName];
			}

			return result;
		}


		/// <summary>
		/// True only for a non-null, non-empty name made solely of letters, digits and underscores.
		/// Char.IsLetterOrDigit also accepts non-ASCII letters. The callers below put such names
		/// inside square-bracketed SQL identifiers.
		/// </summary>
		private static Boolean IsPlainFieldName(String pFieldName)
		{
			return !String.IsNullOrEmpty(pFieldName) && pFieldName.All(c => Char.IsLetterOrDigit(c) || c == '_');
		}

		/// <summary>
		/// Builds one UPDATE statement that sets each given characteristic column to 1 or 0, then
		/// runs it once per selected type id. Optionally, it also copies the type's flags to its
		/// aircraft. The characteristic cache is reset, and all ids are recorded in the action log
		/// at the end.
		/// </summary>
		public static void UpdateAircraftTypeCharacteristics(Int32[] pArrayOfSelectedAircraftTypes, Dictionary<String, Boolean> pCharacteristicSettings, Boolean updateAircraftCharacteristics)
		{
			// Start of the statement. Each accepted key adds " [KEY]=1," or " [KEY]=0,".
			String sqlQuery = "UPDATE AIRCRAFTTYPES SET";
			foreach (KeyValuePair<string, bool> characteristicKeyAndValue in pCharacteristicSettings)
			{
				// Keys that fail IsPlainFieldName are skipped without notice, while the other keys
				// are still written.
				if (!IsPlainFieldName(characteristicKeyAndValue.Key))
				{
					continue;
				}
				// For example, {"ISAIRPLANE": true, "ISSEA": false} builds "UPDATE AIRCRAFTTYPES
				// SET [ISAIRPLANE]=1, [ISSEA]=0,".
				sqlQuery += " [" + characteristicKeyAndValue.Key + "]=" + (characteristicKeyAndValue.Value ? "1" : "0") + ",";
			}
			// Removes the trailing comma left by the last accepted key.
			sqlQuery = sqlQuery.TrimEnd(',');
			// The placeholder is replaced by a literal id per row below. Accepted keys cannot
			// contain "@", so the only match of Replace is in this WHERE clause.
			sqlQuery += " WHERE AIRCRAFTTYPEID=@AircraftTypeId";

			// Ids are processed in array order, one statement each. A failing statement stops the
			// loop, and earlier ids stay updated.
			foreach (Int32 itemId in pArrayOfSelectedAircraftTypes)
			{
				// For id 12 the statement ends with "WHERE AIRCRAFTTYPEID=12".
				CSDatabase.ExecuteNonQuery(sqlQuery.Replace("@AircraftTypeId", itemId.ToString()));
				// Copying to aircraft happens right after each type's own update, so it reads the
				// flags just written.
				if (updateAircraftCharacteristics)
				{
					AircraftType.UpdateCharacteristicsOfAllAircraftInType(itemId);
				}
				// Clears the cached initial settings after every type, so the next read reflects
				// the new flags.
				AircraftType.ResetInitialCharacteristicSetting();
			}

			// The whole id array is recorded once, after every update has run.
			DataManager.ActionLogTouchIdList("AIRCRAFTTYPES", pArrayOfSelectedAircraftTypes);
		}

		/// <summary>
		/// Copies every configured characteristic flag from one aircraft type to all AIRCRAFT rows
		/// of that type. It then brings each aircraft's LOG entries in line with the aircraft's
		/// CatClassParade value and records the changed aircraft and log rows in the action log.
		/// Nothing happens if the type does not load or has no aircraft.
		/// </summary>
		public static void UpdateCharacteristicsOfAllAircraftInType(Int32 pAircraftTypeId)
		{
			// Used only as an existence check; the values themselves are read with SQL below.
			AircraftType aircraftType = AircraftType.ReadSafe(pAircraftTypeId);
			if (aircraftType != null)
			{
				Int32[] aircraftIdsWithType = AircraftType.GetAllAircraftIdsOfType(pAircraftTypeId);
				// With no aircraft of this type, there is nothing to copy and no log rows to
				// update.
				if (aircraftIdsWithType.Length > 0)
				{
					// The configuration's field names decide which columns are read and which are
					// copied. A column missing from it is left unchanged on the aircraft.
					Dictionary<String, String> characteristics = AircraftCharacteristicConfiguration.Instance.DisplayNameByFieldName;
					StringBuilder sqlQuery = new StringBuilder();
					// Selects AIRLINE together with each configured column, qualified with
					// AIRCRAFTTYPES and bracketed.
					sqlQuery.AppendLine("SELECT AIRLINE,");
					sqlQuery.AppendLine(String.Join(",", characteristics.Keys.Select(x => "AIRCRAFTTYPES.[" + x + "]")));
					sqlQuery.AppendLine("FROM AIRCRAFTTYPES");
					// The numeric id is formatted straight into the WHERE clause.
					sqlQuery.AppendLine(String.Format("WHERE AIRCRAFTTYPES.AIRCRAFTTYPEID={0}", pAircraftTypeId));

					var drAircraftTypeList = CSDatabase.RunQuery(sqlQuery.ToString());
					// Proceeds only when exactly one type row comes back.
					if (drAircraftTypeList.Count == 1)
					{
						CSGenericRecord drAircraftType = drAircraftTypeList[0];

						StringBuilder sqlInner = new StringBuilder();
						// Builds "UPDATE AIRCRAFT SET [F1]=1,[F2]=0,... WHERE AIRCRAFTTYPEID=n",
						// taking each value from the type row just read.
						sqlInner.AppendLine("UPDATE AIRCRAFT SET");
						// Convert.ToBoolean turns each stored column value into true or false
						// before it becomes 1 or 0.
						sqlInner.AppendLine(String.Join(",", characteristics.Keys.Select(x => "[" + x + "]=" + (Convert.ToBoolean(drAircraftType[x]) ? "1" : "0"))));
						sqlInner.AppendLine(string.Format("WHERE AIRCRAFTTYPEID={0}", pAircraftTypeId));
						// Every aircraft of the type is updated by this single statement.
						CSDatabase.ExecuteNonQuery(sqlInner.ToString());
						// The aircraft ids gathered before the update are the ones recorded in the
						// action log.
						DataManager.ActionLogTouchIdList("AIRCRAFT", aircraftIdsWithType);

						// Collects the XIDs of log rows that will change, across all aircraft, for
						// one action-log call at the end.
						List<Int32> xidsAffected = new List<Int32>();
						foreach (Int32 aircraftId in aircraftIdsWithType)
						{
							// Each aircraft is loaded only after the AIRCRAFT update has run. Its
							// CatClassParade value is used both in the WHERE clause and as the new
							// value.
							Aircraft aircraft = Dallatix.Core.DataModels.Aircraft.ReadSafe(aircraftId);
							// Update all Cat/Class Parade entries based on this
							String sqlWhere = String.Format("WHERE ACREG={0} AND (CatClassParade IS NULL OR CatClassParade<>'{1}')", aircraftId, aircraft.CatClassParade);
							// The XIDs are selected with the same WHERE clause before the update.
							// Afterwards the rows would no longer match, because their value would
							// then equal the target.
							String sqlQueryAffectedXids = "SELECT XID FROM LOG";
							// Each XID is converted to Int32 and added to the running list.
							Int32[] affectedLogEntryXids = CSDatabase.RunQuery(String.Format("{0} {1}", sqlQueryAffectedXids, sqlWhere)).Select(x => Convert.ToInt32(x["XID"])).ToArray();
							xidsAffected.AddRange(affectedLogEntryXids);

							// Rewrites CatClassParade only on this aircraft's log rows whose value
							// is null or differs, so rows already correct are left alone.
							CSDatabase.ExecuteNonQuery(String.Format("UPDATE LOG SET CatClassParade='{0}' {1}", aircraft.CatClassParade, sqlWhere));
						}
						// Distinct removes any XID collected twice before the list goes to the
						// action log.
						DataManager.ActionLogTouchIdList("LOG", xidsAffected.Distinct());
					}
				}
			}
		}

		/// <summary>
		/// Returns the ids of all aircraft whose AIRCRAFTTYPEID equals the given id, or an empty
		/// array when none match.
		/// </summary>
		public static Int32[] GetAllAircraftIdsOfType(Int32 pAircraftTypeId)
		{
			var result = CSDatabase.RunQuery(String.Format("SELECT AIRCRAFTID FROM AIRCRAFT WHERE AIRCRAFTTYPEID={0}", pAircraftTypeId)).Select(x => Convert.ToInt32(x["AIRCRAFTID"])).ToArray();
			return result;
		}

		/// <summary>
		/// Wraps the single id in a list and calls the list overload, so both overloads share one
		/// code path.
		/// </summary>
		public static void SetLastTouched(Int32 pId)
		{
			SetLastTouched(new List<Int32>() { pId });
		}

		/// <summary>
		/// Passes the ids to DataManager.SetLastTouched with the table name AIRCRAFTTYPES. This
		/// updates rows through DataManager rather than through the saving handler above.
		/// </summary>
		public static void SetLastTouched(IEnumerable<Int32> pIds)
		{
			DataManager.SetLastTouched("AIRCRAFTTYPES", pIds);
		}

		/// <summary>
		/// Flat read-only row for lists and searches, filled from SQL rather than loaded as a full
		/// entity. Its public fields share their names with the columns that baseSqlQuery selects.
		/// </summary>
		public class ListEntry
		{
			/// <summary>
			/// Shared SELECT for GetById, Search and GetList. The inner join to MANUFACTURERS
			/// leaves out any type without a matching manufacturer row. Callers append a WHERE
			/// clause and, in Search, an ORDER BY.
			/// </summary>
			private const String baseSqlQuery = "SELECT AIRCRAFTTYPES.AIRCRAFTTYPEID, AIRCRAFTTYPES.MODEL, AIRCRAFTTYPES.ABBREVIATION, AIRCRAFTTYPES.ICAO, AIRCRAFTTYPES.IATA, AIRCRAFTTYPES.FAA, AIRCRAFTTYPES.ISMULTICREW, MANUFACTURERS.MANUFACTURER, AIRCRAFTTYPES.FAVORITE FROM AIRCRAFTTYPES INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID";

			/// <summary>
			/// Fields stay public and are named exactly like the selected columns. Renaming one
			/// separates it from its column.
			/// </summary>
			public Int32 AIRCRAFTTYPEID;
			public String MODEL;
			public String ABBREVIATION;
			public String ICAO;
			public String IATA;
			public String FAA;
			public String MANUFACTURER;
			public Boolean ISMULTICREW;
			public Boolean FAVORITE;

			/// <summary>
			/// Unlike the entity's property of the same name, this one appends the abbreviation.
			/// For example, manufacturer "M", model "T100" and abbreviation "T1" give "M T100
			/// (T1)".
			/// </summary>
			public String FormattedManufacturerModel
			{
				get
				{
					// String concatenation treats a null manufacturer as empty, and Trim then
					// removes the leading space.
					return (this.MANUFACTURER + " " + this.MODEL + (this.ABBREVIATION != String.Empty && this.ABBREVIATION != this.MODEL ? " (" + this.ABBREVIATION + ")" : String.Empty)).Trim();
				}
			}

			/// <summary>
			/// Same rule as AircraftType.FormattedModel, applied to the fields of this row.
			/// </summary>
			public String FormattedModel
			{
				get
				{
					return (this.MODEL + (this.ABBREVIATION != String.Empty && this.ABBREVIATION != this.MODEL ? " (" + this.ABBREVIATION + ")" : String.Empty)).Trim();
				}
			}

			/// <summary>
			/// Parameterised lookup of one row by id, using the shared SELECT and its manufacturer
			/// join.
			/// </summary>
			public static AircraftType.ListEntry GetById(Int32 pId)
			{
				return CSDatabase.RunSingleQuery<AircraftType.ListEntry>(
					baseSqlQuery + @" WHERE AIRCRAFTTYPES.AIRCRAFTTYPEID=@Id",
					"@Id", pId);
			}

			/// <summary>
			/// Short overload: no manufacturer filter, no characteristic filter, with the favourite
			/// ordering passed through.
			/// </summary>
			public static AircraftType.ListEntry[] Search(String pSearchString, Boolean isFavoriteFirst = false)
			{
				return ListEntry.Search(String.Empty, pSearchString, null, isFavoriteFirst);
			}

			/// <summary>
			/// Narrows by manufacturer name with SQL LIKE, and by characteristic columns required
			/// to be 1 or, for NOT_ keys, 0. It then filters in memory on the search text across
			/// model, abbreviation, codes and display name. Results are sorted by manufacturer and
			/// model, with favourites first when isFavoriteFirst is set.
			/// </summary>
			public static AircraftType.ListEntry[] Search(String pManufacturerName, String pSearchString, String[] pCharacteristics = null, Boolean isFavoriteFirst = false)
			{
				// A null manufacturer name becomes empty, which switches the manufacturer filter
				// off.
				pManufacturerName = pManufacturerName ?? String.Empty;
				// The search text goes through RemoveNonLettersDigitsToUpper. Each candidate field
				// goes through the same step before Contains, so both sides are compared in one
				// form.
				pSearchString = ((pSearchString ?? String.Empty).RemoveNonLettersDigitsToUpper());
				// Keys that fail IsPlainFieldName are dropped. "NOT_ISSEA" passes, because the
				// prefix is made of letters and an underscore.
				pCharacteristics = (pCharacteristics ?? new String[0]).Where(IsPlainFieldName).ToArray();

				String sqlQuery = String.Empty;
				// The name is bound as a parameter, so any % or _ it contains act as LIKE
				// wildcards, and a name without them must match in full.
				if (pManufacturerName != String.Empty)
				{
					sqlQuery += (sqlQuery == String.Empty ? " WHERE " : " AND ") + "MANUFACTURERS.MANUFACTURER LIKE @ManufacturerName";
				}

				// Positive keys give "AND AIRCRAFTTYPES.[X]=1" lines joined by newlines. TrimStart
				// with the characters A, N and D removes the first "AND", leaving a leading space.
				var charactersticsTextLogical = pCharacteristics.Where(x => !x.StartsWith("NOT_")).ToArray();
				if (charactersticsTextLogical.Length > 0)
				{
					// For example, manufacturer filter plus ["ISAIRPLANE","ISSEA"] gives "... LIKE
					// @ManufacturerName AND  AIRCRAFTTYPES.[ISAIRPLANE]=1" followed by a line "AND
					// AIRCRAFTTYPES.[ISSEA]=1".
					sqlQuery += (sqlQuery == String.Empty ? " WHERE " : " AND ") + String.Join(Environment.NewLine, charactersticsTextLogical.Select(x => String.Format("AND AIRCRAFTTYPES.[{0}]=1", x))).TrimStart("AND".ToCharArray());
				}
				// NOT_ keys lose their prefix and give "=0" conditions, joined the same way.
				var charactersticsTextNegated = pCharacteristics.Where(x => x.StartsWith("NOT_")).Select(x => x.Substring(4)).ToArray();
				if (charactersticsTextNegated.Length > 0)
				{
					// Each group starts with WHERE if nothing came before it, otherwise with AND,
					// so the groups can be present in any combination.
					sqlQuery += (sqlQuery == String.Empty ? " WHERE " : " AND ") + String.Join(Environment.NewLine, charactersticsTextNegated.Select(x => String.Format("AND AIRCRAFTTYPES.[{0}]=0", x))).TrimStart("AND".ToCharArray());
				}

				// Favourites sort first only when requested, with FAVORITE DESC. The parameter is
				// always supplied, even when the WHERE clause does not use it.
				var airplaneTypeSearchEntries = CSDatabase.RunQuery<ListEntry>(
					 ListEntry.baseSqlQuery + sqlQuery + (isFavoriteFirst ? " ORDER BY AIRCRAFTTYPES.FAVORITE DESC,":" ORDER BY") + " MANUFACTURERS.MANUFACTURER, AIRCRAFTTYPES.MODEL",
					 "@ManufacturerName", pManufacturerName);

				// With an empty search text, every row from the SQL step is returned unfiltered.
				if (pSearchString != String.Empty)
				{
					airplaneTypeSearchEntries = airplaneTypeSearchEntries.Where(x =>
						x.MODEL.RemoveNonLettersDigitsToUpper().Contains(pSearchString) ||
						x.ABBREVIATION.RemoveNonLettersDigitsToUpper().Contains(pSearchString) ||
						x.ICAO.RemoveNonLettersDigitsToUpper().Contains(pSearchString) ||
						x.IATA.RemoveNonLettersDigitsToUpper().Contains(pSearchString) ||
						x.FAA.RemoveNonLettersDigitsToUpper().Contains(pSearchString) ||
						x.FormattedManufacturerModel.RemoveNonLettersDigitsToUpper().Contains(pSearchString) ||
						(pManufacturerName == String.Empty && x.MANUFACTURER.RemoveNonLettersDigitsToUpper().Contains(pSearchString))).ToArray();
				}

				return airplaneTypeSearchEntries;
			}

			/// <summary>
			/// Loads the list rows for a set of ids. Null or empty input returns an empty array
			/// without querying. The result follows the database's order, not the order of the ids
			/// given.
			/// </summary>
			public static AircraftType.ListEntry[] GetList(Int32[] pIds)
			{
				ListEntry[] airplaneTypeSearchEntries;
				// Guarding here keeps an empty "IN ()" list out of the SQL.
				if (pIds == null || pIds.Length == 0)
				{
					airplaneTypeSearchEntries = new ListEntry[0];
				}
				else
				{
					// Ids are turned into strings and made distinct before being joined into the
					// IN list. Being Int32 values, they contain only digits and a possible minus
					// sign.
					airplaneTypeSearchEntries = CSDatabase.RunQuery<ListEntry>(ListEntry.baseSqlQuery +
						@" WHERE AIRCRAFTTYPES.AIRCRAFTTYPEID IN (" + String.Join(",", pIds.Select(id => id.ToString()).Distinct().ToArray()) + ")");
				}
				return airplaneTypeSearchEntries;
			}

			/// <summary>
			/// Lists each aircraft type that has at least one aircraft with at least one LOG row,
			/// ordered by abbreviation. DISTINCT removes the duplicates that several aircraft or
			/// log rows would produce. ISMULTICREW and FAVORITE are not selected, so those fields
			/// keep their default values.
			/// </summary>
			public static AircraftType.ListEntry[] GetDistinctAircraftTypes()
			{
				// only list types used in LOGBOOK
				return CSDatabase.RunQuery<ListEntry>(
						@"SELECT DISTINCT AIRCRAFTTYPES.AIRCRAFTTYPEID, AIRCRAFTTYPES.MODEL, AIRCRAFTTYPES.ABBREVIATION, AIRCRAFTTYPES.ICAO, AIRCRAFTTYPES.IATA, AIRCRAFTTYPES.FAA, MANUFACTURERS.MANUFACTURER FROM AIRCRAFTTYPES INNER JOIN AIRCRAFT ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID INNER JOIN LOG ON LOG.ACREG=AIRCRAFT.AIRCRAFTID ORDER BY AIRCRAFTTYPES.ABBREVIATION");
			}

		}

	}
}
