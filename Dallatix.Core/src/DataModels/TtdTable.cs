#pragma warning disable
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	/// <summary>
	/// MapTo binds the class to the TTDTABLE table, and the second type argument of CSObject makes
	/// the key an Int32, matching the ID property mapped to XID. The class holds no fields of its
	/// own. Every property reads and writes the CoolStorage field store through GetField and
	/// SetField, so the object's state is whatever the mapper loaded or what setters have since
	/// written. The class also implements IActionLoggable.
	/// </summary>
	[MapTo("TTDTABLE")]
	public class TtdTable : CSObject<TtdTable, Int32>, IActionLoggable
	{
		/// <summary>
		/// Adds this record to a caller-owned dictionary keyed by GLOBALID, but only when that key
		/// is absent, so the first object listed for a given id wins. For example, if the
		/// dictionary already maps "A" to another object and this record's GLOBALID is also "A",
		/// the dictionary is left unchanged. Nothing is returned, and the dictionary is changed in
		/// place.
		/// </summary>
		public void EnsureListedIn(System.Collections.Generic.Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// The check comes before the write because the indexer alone would replace an existing
			// entry. A Dictionary throws ArgumentNullException for a null key, so this call needs
			// a non-null GLOBALID. A NULL column reads as "" through NullValue(""), so every
			// record whose column is NULL shares the "" key, and only the first such record gets
			// listed.
			if(!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				// The stored value is this object itself, not a copy. Later changes made through
				// its setters show up through the dictionary entry.
				pObjectListDictionary[GLOBALID] = this;
			}
		}

		/// <summary>
		/// Builds one DATAITEM element for this record and appends it to pObjectListElement. The
		/// method adds a child element for each mapped column, named exactly as the column's MapTo
		/// name, with text from DataManager.ToXmlString passed through
		/// DataManager.CreateTextNodeOrCDataSection. pDocument must be the document that owns
		/// pObjectListElement, because every node is created from it. XID is written only when
		/// pWithLocalIDs is true. Every other column is written on every call.
		/// </summary>
		public void AppendAsChildToXmlElement(
			System.Xml.XmlDocument pDocument, 
			System.Xml.XmlElement pObjectListElement,
			bool pWithLocalIDs,
			System.Collections.Generic.List<(string, string, string)> pBlobList
		) {
			
			// The element is built detached and only attached at the very end. If any step throws
			// midway, pObjectListElement receives no partial record. The WHAT attribute carries
			// the table name, so a consumer can tell which table this DATAITEM came from.
			System.Xml.XmlElement ObjectElement = pDocument.CreateElement("DATAITEM");
			ObjectElement.SetAttribute("WHAT", "TTDTABLE");
			
			// One variable is reused for every column. Each CreateElement call returns a new node,
			// so reusing the variable never makes two columns share a node. Every block must
			// reassign the variable before appending it, or the previous column's element would be
			// appended a second time.
			System.Xml.XmlElement ValueElement;

			
			// pWithLocalIDs decides whether the database key goes into the output. When it is
			// false, the record appears only under GLOBALID_OF_XID, and XID does not appear at
			// all.
			if (pWithLocalIDs)
			{
				ValueElement = pDocument.CreateElement("XID");
				// ID is the identity column. Its value comes from the database row, so for a
				// record the mapper has not yet saved it reflects whatever the field store holds
				// at that point.
				ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
				ObjectElement.AppendChild(ValueElement);
			}
			
			// Written whatever pWithLocalIDs is. The element name is the column name
			// GLOBALID_OF_XID, not the property name GLOBALID. The same holds for every element
			// below: the XML uses column names throughout.
			ValueElement = pDocument.CreateElement("GLOBALID_OF_XID");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
			ObjectElement.AppendChild(ValueElement);
			
			// FLIGHTDATE is the one nullable property written here. ToXmlString receives a
			// DateTime? that may be null, and the text produced in that case depends on
			// DataManager.
			ValueElement = pDocument.CreateElement("FLIGHTDATE");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FLIGHTDATE)));
			ObjectElement.AppendChild(ValueElement);
			
			// ACTYPE, ACREG, DEPARTUREAIRPORT and ARRIVALAIRPORT are written as plain integers. A
			// column that is NULL in the database reaches this point as 0 through its NullValue,
			// so the output cannot tell NULL apart from 0.
			ValueElement = pDocument.CreateElement("ACTYPE");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ACTYPE)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("ACREG");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ACREG)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DEPARTUREAIRPORT");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DEPARTUREAIRPORT)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("ARRIVALAIRPORT");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ARRIVALAIRPORT)));
			ObjectElement.AppendChild(ValueElement);
			
			// From here the element list follows the property declarations one for one. A new
			// column needs a matching block in this method, in the same position, or it will be
			// missing from the export.
			ValueElement = pDocument.CreateElement("TOTALFLIGHTTIME");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.TOTALFLIGHTTIME)));
			ObjectElement.AppendChild(ValueElement);
			
			// Names with triple underscores, such as FAACAT___A, are copied verbatim from MapTo.
			// Changing a column name in its MapTo attribute without changing the string here would
			// make the XML element name and the column name differ.
			ValueElement = pDocument.CreateElement("FAACAT___A");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___A)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___B");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___B)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___A");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___A)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___B");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___B)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___C");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___C)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___F");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___F)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___L");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___L)));
			ObjectElement.AppendChild(ValueElement);
			
			// DAYTAKEOFFS through NUMINSTRUMENTAPPROACHES are Int32 counts. NIGHTTIME and the
			// instrument and simulator entries that follow are Double. Each block passes its own
			// property's type into ToXmlString, so the formatting for each type is left to
			// DataManager.
			ValueElement = pDocument.CreateElement("DAYTAKEOFFS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DAYTAKEOFFS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DAYLANDINGS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DAYLANDINGS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NIGHTTAKEOFFS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NIGHTTAKEOFFS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NIGHTLANDINGS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NIGHTLANDINGS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NUMINSTRUMENTAPPROACHES");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NUMINSTRUMENTAPPROACHES)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NIGHTTIME");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NIGHTTIME)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("ACTUALINSTRUMENT");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ACTUALINSTRUMENT)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("SIMINSTRUMENT");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SIMINSTRUMENT)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("SIMULATORTIME");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SIMULATORTIME)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___A");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___A)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___B");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___B)));
			ObjectElement.AppendChild(ValueElement);
			
			// FLIGHTNUMBER and NAMEOFPIC are Int32 properties, so their elements carry numbers
			// rather than free text, whatever the names suggest.
			ValueElement = pDocument.CreateElement("FLIGHTNUMBER");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FLIGHTNUMBER)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NAMEOFPIC");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NAMEOFPIC)));
			ObjectElement.AppendChild(ValueElement);
			
			// DEPARTURETIME and ARRIVALTIME are strings. A NULL column reads as "" through
			// NullValue(""), so ToXmlString receives "" rather than null for these.
			ValueElement = pDocument.CreateElement("DEPARTURETIME");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DEPARTURETIME)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("ARRIVALTIME");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ARRIVALTIME)));
			ObjectElement.AppendChild(ValueElement);
			
			// The DSE, DME, NSE and NME elements are Double values written in declaration order.
			// DSECOPILOT and NSECOPILOT appear much further down, after the date offsets, because
			// their properties are declared there.
			ValueElement = pDocument.CreateElement("DSEINCOMMAND");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DSEINCOMMAND)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DSEPICUS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DSEPICUS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DSEDUAL");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DSEDUAL)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DSEP2");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DSEP2)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DMEINCOMMAND");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DMEINCOMMAND)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DMEPICUS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DMEPICUS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DMECOPILOT");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DMECOPILOT)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DMEDUAL");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DMEDUAL)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NSEINCOMMAND");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NSEINCOMMAND)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NSEPICUS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NSEPICUS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NSEDUAL");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NSEDUAL)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NSEP2");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NSEP2)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NMEINCOMMAND");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NMEINCOMMAND)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NMEPICUS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NMEPICUS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NMECOPILOT");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NMECOPILOT)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NMEDUAL");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NMEDUAL)));
			ObjectElement.AppendChild(ValueElement);
			
			// SIMULATORTYPE is an Int32. The three Double *FLYING columns follow it, then
			// FAATPF___D, E and G, matching where those properties are declared.
			ValueElement = pDocument.CreateElement("SIMULATORTYPE");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SIMULATORTYPE)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("INSTRUMENTFLYING");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.INSTRUMENTFLYING)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("INSTRUCTORFLYING");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.INSTRUCTORFLYING)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("ANYOTHERFLYING");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ANYOTHERFLYING)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___D");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___D)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___E");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___E)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___G");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___G)));
			ObjectElement.AppendChild(ValueElement);
			
			// The duty start and finish are strings and DUTYDURATION is a separate Double. This
			// method writes the stored duration as it is, without working it out from the two
			// times.
			ValueElement = pDocument.CreateElement("DUTYTIMESTART");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DUTYTIMESTART)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DUTYTIMEFINISH");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DUTYTIMEFINISH)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DUTYDURATION");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DUTYDURATION)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NUMPINSTRUMENTAPPROACHES");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NUMPINSTRUMENTAPPROACHES)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NUMNPINSTRUMENTAPPROACHES");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NUMNPINSTRUMENTAPPROACHES)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NUMVISUALAPPROACHES");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NUMVISUALAPPROACHES)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___G");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___G)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___S");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___S)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DMEP2");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DMEP2)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NMEP2");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NMEP2)));
			ObjectElement.AppendChild(ValueElement);
			
			// AIRLINEFLIGHTNUMBER and FLIGHTDISTANCE are Int32 columns, distinct from FLIGHTNUMBER
			// above and from DISTANCEFLOWN further down. Each is written from its own property.
			ValueElement = pDocument.CreateElement("AIRLINEFLIGHTNUMBER");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.AIRLINEFLIGHTNUMBER)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FLIGHTDISTANCE");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FLIGHTDISTANCE)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___I");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___I)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___M");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___M)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___O");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___O)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___P");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___P)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___T");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___T)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___U");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___U)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAGLI___A");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAGLI___A)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___A");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___A)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___B");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___B)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___F");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___F)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___G");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___G)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___N");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___N)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___J");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___J)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___K");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___K)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___A");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___A)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___B");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___B)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___Q");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___Q)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___I");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___I)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___C");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___C)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___O");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___O)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___E");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___E)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___F");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___F)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___V");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___V)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___V");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___V)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___W");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___W)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___X");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___X)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___Y");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___Y)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___Z");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___Z)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___2");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___2)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___3");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___3)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAGLI___B");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAGLI___B)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAGLI___C");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAGLI___C)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAGLI___D");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAGLI___D)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAGLI___E");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAGLI___E)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___9");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___9)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___C");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___C)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___O");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___O)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___N");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___N)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___U");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___U)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___8");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___8)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___P");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___P)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___Q");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___Q)));
			ObjectElement.AppendChild(ValueElement);
			
			// BLOCKTIMEOFF and BLOCKTIMEON are strings and BLOCKDURATION is a Double. As with duty
			// time, all three are exported as stored, and their day offsets are written later
			// under the *_DATEOFFSET elements.
			ValueElement = pDocument.CreateElement("BLOCKTIMEOFF");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BLOCKTIMEOFF)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("BLOCKTIMEON");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BLOCKTIMEON)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("BLOCKDURATION");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BLOCKDURATION)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___H");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___H)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___R");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___R)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___C");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___C)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___L");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___L)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NAMEOFP2");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NAMEOFP2)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DISTANCEFLOWN");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DISTANCEFLOWN)));
			ObjectElement.AppendChild(ValueElement);
			
			// These four Boolean columns use NullValue(false), so a NULL in the database is
			// written the same way as false.
			ValueElement = pDocument.CreateElement("BOOLSTUDENTFLYING");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BOOLSTUDENTFLYING)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("BOOLINSTRUCTORFLYING");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BOOLINSTRUCTORFLYING)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("BOOLFLYINGSOLO");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BOOLFLYINGSOLO)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("BOOLLANDEDOFF");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BOOLLANDEDOFF)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___D");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___D)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___M");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___M)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___D");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___D)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___E");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___E)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___H");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___H)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___O");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___O)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___J");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___J)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___L");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___L)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___U");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___U)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___V");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___V)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___W");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___W)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___D");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___D)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___F");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___F)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___I");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___I)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___C");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___C)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___P");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___P)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___Q");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___Q)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___1");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___1)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___7");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___7)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___E");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___E)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___G");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___G)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___R");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___R)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___T");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___T)));
			ObjectElement.AppendChild(ValueElement);
			
			// XCCANADA is a Double column placed among the FAAMONEY and FAACAT entries. It is
			// written like any other Double.
			ValueElement = pDocument.CreateElement("XCCANADA");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.XCCANADA)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___N");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___N)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___4");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___4)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___5");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___5)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___M");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___M)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___S");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___S)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___N");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___N)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___I");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___I)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___K");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___K)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___K");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___K)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___R");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___R)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___S");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___S)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___H");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___H)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___6");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___6)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___J");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___J)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___J");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___J)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___D");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___D)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___X");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___X)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___E");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___E)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___Y");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___Y)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___F");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___F)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___G");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___G)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___H");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___H)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAMONEY___T");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAMONEY___T)));
			ObjectElement.AppendChild(ValueElement);
			
			// CATCLASSPARADE is the only string column in this stretch. DUTYPERIODID,
			// HOLDERSOPERATINGCAPACITY, LAUNCHTYPE and SORTBY after it are all Int32.
			ValueElement = pDocument.CreateElement("CATCLASSPARADE");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.CATCLASSPARADE)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DUTYPERIODID");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DUTYPERIODID)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("HOLDERSOPERATINGCAPACITY");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.HOLDERSOPERATINGCAPACITY)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("LAUNCHTYPE");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.LAUNCHTYPE)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("SORTBY");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.SORTBY)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NAMEOFP1");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NAMEOFP1)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACREW___M");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACREW___M)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___K");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___K)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___L");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___L)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATPF___0");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATPF___0)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NBLEGS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NBLEGS)));
			ObjectElement.AppendChild(ValueElement);
			
			// The property here is named Airline but the element is AIRLINE, the column name from
			// MapTo. Element names must follow the column, not the C# property name.
			ValueElement = pDocument.CreateElement("AIRLINE");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Airline)));
			ObjectElement.AppendChild(ValueElement);
			
			// Same rule as AIRLINE: the HandlingRole property is written under the column name
			// HANDLINGROLE.
			ValueElement = pDocument.CreateElement("HANDLINGROLE");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.HandlingRole)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___W");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___W)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___X");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___X)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___Y");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___Y)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___Z");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___Z)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___1");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___1)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___2");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___2)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___3");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___3)));
			ObjectElement.AppendChild(ValueElement);
			
			// The six *_DATEOFFSET elements are Int32 columns stored apart from the time strings
			// they are named after. Nothing in this class combines an offset with its time, so
			// each is exported as a separate number.
			ValueElement = pDocument.CreateElement("DEPARTURETIME_DATEOFFSET");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DEPARTURETIME_DATEOFFSET)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("ARRIVALTIME_DATEOFFSET");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ARRIVALTIME_DATEOFFSET)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("BLOCKTIMEOFF_DATEOFFSET");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BLOCKTIMEOFF_DATEOFFSET)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("BLOCKTIMEON_DATEOFFSET");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.BLOCKTIMEON_DATEOFFSET)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DUTYTIMESTART_DATEOFFSET");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DUTYTIMESTART_DATEOFFSET)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DUTYTIMEFINISH_DATEOFFSET");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DUTYTIMEFINISH_DATEOFFSET)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("DSECOPILOT");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.DSECOPILOT)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NSECOPILOT");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NSECOPILOT)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___A");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___A)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___B");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___B)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___C");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___C)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___D");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___D)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___E");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___E)));
			ObjectElement.AppendChild(ValueElement);
			
			// The FAABOOL___A to G elements are Booleans with NullValue(false). The H to O set is
			// written further down, in its own declaration position.
			ValueElement = pDocument.CreateElement("FAABOOL___A");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___A)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___B");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___B)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___C");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___C)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___D");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___D)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___E");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___E)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___F");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___F)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___G");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___G)));
			ObjectElement.AppendChild(ValueElement);
			
			// Holding and CourseTracking are mixed-case properties whose columns, and so their
			// elements, are HOLDING and COURSETRACKING.
			ValueElement = pDocument.CreateElement("HOLDING");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Holding)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("COURSETRACKING");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.CourseTracking)));
			ObjectElement.AppendChild(ValueElement);
			
			// The six NVG columns are Int32 counts that default to 0 through NullValue. They are
			// written in declaration order between CourseTracking and FAACAT___4.
			ValueElement = pDocument.CreateElement("NVGTAKEOFFS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NVGTAKEOFFS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NVGLANDINGS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NVGLANDINGS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NVGHOVERINGTASKS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NVGHOVERINGTASKS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NVGDEPAREAARRTASKS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NVGDEPAREAARRTASKS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NVGTRANSITIONINGTASKS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NVGTRANSITIONINGTASKS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("NVGOPERATIONS");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.NVGOPERATIONS)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___4");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___4)));
			ObjectElement.AppendChild(ValueElement);
			
			// FAAINT___H through FAAINT___4 run in sequence. The suffix goes from H to Z, then on
			// to 1 through 4, exactly as the properties are declared.
			ValueElement = pDocument.CreateElement("FAAINT___H");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___H)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___I");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___I)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___J");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___J)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___K");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___K)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___L");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___L)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___M");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___M)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___N");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___N)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___O");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___O)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___P");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___P)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___Q");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___Q)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___R");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___R)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___S");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___S)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___T");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___T)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___U");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___U)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___V");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___V)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___W");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___W)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___X");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___X)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___Y");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___Y)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___Z");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___Z)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___1");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___1)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___2");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___2)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___3");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___3)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAAINT___4");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAAINT___4)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___5");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___5)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___6");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___6)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___7");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___7)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAACAT___8");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___8)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___H");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___H)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___I");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___I)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___J");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___J)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___K");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___K)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___L");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___L)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___M");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___M)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___N");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___N)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAABOOL___O");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAABOOL___O)));
			ObjectElement.AppendChild(ValueElement);
			
			// FAATEX___F to O are Int32 columns like FAATEX___A to E. They are split from the
			// first group only because their properties are declared later.
			ValueElement = pDocument.CreateElement("FAATEX___F");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___F)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___G");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___G)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___H");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___H)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___I");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___I)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___J");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___J)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___K");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___K)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___L");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___L)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___M");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___M)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___N");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___N)));
			ObjectElement.AppendChild(ValueElement);
			
			ValueElement = pDocument.CreateElement("FAATEX___O");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAATEX___O)));
			ObjectElement.AppendChild(ValueElement);
			
			// FAACAT___9 is the last column. A column added to the class after it needs its block
			// inserted between here and the append below.
			ValueElement = pDocument.CreateElement("FAACAT___9");
			ValueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.FAACAT___9)));
			ObjectElement.AppendChild(ValueElement);

			// Attaching only after every column has been added means the record appears in the
			// list element complete or not at all. No return value tells the caller whether it was
			// added.
			pObjectListElement.AppendChild(ObjectElement);
		}

		/// <summary>
		/// The primary key, mapped to column XID and marked as the identity for CoolStorage. It has
		/// a getter only, so code in this class never assigns it, and it carries no NullValue, so
		/// the Int32 cast depends on the field store holding a value.
		/// </summary>
		[MapTo("XID")]
		[Vici.CoolStorage.Identity]
		public Int32 ID 
		{
			// The field key is the property name "ID", not the column name "XID". Every accessor
			// in this class follows that rule: GetField and SetField take the property name, and
			// MapTo supplies the column.
			get { return (Int32)GetField("ID"); }
		}

		/// <summary>
		/// A string id kept in column GLOBALID_OF_XID. EnsureListedIn uses it as the dictionary
		/// key, and the XML writer always exports it. NullValue("") makes a NULL column read as ""
		/// instead of null.
		/// </summary>
		[MapTo("GLOBALID_OF_XID")]
		[NullValue("")]
		public String GLOBALID 
		{
			// The cast to String cannot fail on a NULL column, because NullValue("") pairs NULL
			// with "". A record with no stored id therefore reads as "".
			get { return (String)GetField("GLOBALID"); }
			// PopulateDefaultValues does not touch this setter. Whatever id is already set
			// survives a reset.
			set { SetField("GLOBALID", value); }
		}

		/// <summary>
		/// The only nullable column and the only DateTime in the class. It has no NullValue, so a
		/// NULL in FLIGHTDATE reads back as null, and the reset method assigns null explicitly.
		/// </summary>
		[MapTo("FLIGHTDATE")]
		public DateTime? FLIGHTDATE 
		{
			// The cast is to DateTime?, so a null from the field store passes through without
			// throwing. Callers must check HasValue before using the date.
			get { return (DateTime?)GetField("FLIGHTDATE"); }
			set { SetField("FLIGHTDATE", value); }
		}

		/// <summary>
		/// An Int32 column with NullValue(0). A row whose ACTYPE is NULL reads back as 0, and 0 is
		/// also the value PopulateDefaultValues writes.
		/// </summary>
		[MapTo("ACTYPE")]
		[NullValue(0)]
		public Int32 ACTYPE 
		{
			// Unboxing with (Int32) needs the field store to hold a boxed Int32. By the rules of
			// C#, a boxed Int64 or Decimal here would throw InvalidCastException instead of
			// converting.
			get { return (Int32)GetField("ACTYPE"); }
			set { SetField("ACTYPE", value); }
		}

		/// <summary>
		/// ACREG, DEPARTUREAIRPORT and ARRIVALAIRPORT follow the same Int32 pattern as ACTYPE:
		/// NullValue(0), and they reset to 0.
		/// </summary>
		[MapTo("ACREG")]
		[NullValue(0)]
		public Int32 ACREG 
		{
			get { return (Int32)GetField("ACREG"); }
			set { SetField("ACREG", value); }
		}

		[MapTo("DEPARTUREAIRPORT")]
		[NullValue(0)]
		public Int32 DEPARTUREAIRPORT 
		{
			get { return (Int32)GetField("DEPARTUREAIRPORT"); }
			set { SetField("DEPARTUREAIRPORT", value); }
		}

		[MapTo("ARRIVALAIRPORT")]
		[NullValue(0)]
		public Int32 ARRIVALAIRPORT 
		{
			get { return (Int32)GetField("ARRIVALAIRPORT"); }
			set { SetField("ARRIVALAIRPORT", value); }
		}

		/// <summary>
		/// Double columns use the literal 0d in NullValue, which boxes a Double to match the
		/// property type. The Int32 columns use plain 0, which boxes an Int32.
		/// </summary>
		[MapTo("TOTALFLIGHTTIME")]
		[NullValue(0d)]
		public Double TOTALFLIGHTTIME 
		{
			// Stores fractional values as given. Setting 1.5 keeps 1.5, and a NULL column reads as
			// 0.0.
			get { return (Double)GetField("TOTALFLIGHTTIME"); }
			set { SetField("TOTALFLIGHTTIME", value); }
		}

		/// <summary>
		/// The first of the FAACAT___ Double columns. Its name and the ones like it are used
		/// verbatim in MapTo, GetField, SetField, the XML writer and the reset method, so a rename
		/// has to touch all five places.
		/// </summary>
		[MapTo("FAACAT___A")]
		[NullValue(0d)]
		public Double FAACAT___A 
		{
			get { return (Double)GetField("FAACAT___A"); }
			set { SetField("FAACAT___A", value); }
		}

		[MapTo("FAACAT___B")]
		[NullValue(0d)]
		public Double FAACAT___B 
		{
			get { return (Double)GetField("FAACAT___B"); }
			set { SetField("FAACAT___B", value); }
		}

		/// <summary>
		/// FAATPF___A begins the FAATPF___ Double columns. The letter and digit suffixes are not in
		/// order across the class, because each column sits where it was declared.
		/// </summary>
		[MapTo("FAATPF___A")]
		[NullValue(0d)]
		public Double FAATPF___A 
		{
			get { return (Double)GetField("FAATPF___A"); }
			set { SetField("FAATPF___A", value); }
		}

		[MapTo("FAATPF___B")]
		[NullValue(0d)]
		public Double FAATPF___B 
		{
			get { return (Double)GetField("FAATPF___B"); }
			set { SetField("FAATPF___B", value); }
		}

		[MapTo("FAATPF___C")]
		[NullValue(0d)]
		public Double FAATPF___C 
		{
			get { return (Double)GetField("FAATPF___C"); }
			set { SetField("FAATPF___C", value); }
		}

		[MapTo("FAATPF___F")]
		[NullValue(0d)]
		public Double FAATPF___F 
		{
			get { return (Double)GetField("FAATPF___F"); }
			set { SetField("FAATPF___F", value); }
		}

		[MapTo("FAATPF___L")]
		[NullValue(0d)]
		public Double FAATPF___L 
		{
			get { return (Double)GetField("FAATPF___L"); }
			set { SetField("FAATPF___L", value); }
		}

		/// <summary>
		/// Takeoff and landing counts are Int32 with NullValue(0), so fractional values cannot be
		/// assigned to them.
		/// </summary>
		[MapTo("DAYTAKEOFFS")]
		[NullValue(0)]
		public Int32 DAYTAKEOFFS 
		{
			get { return (Int32)GetField("DAYTAKEOFFS"); }
			set { SetField("DAYTAKEOFFS", value); }
		}

		[MapTo("DAYLANDINGS")]
		[NullValue(0)]
		public Int32 DAYLANDINGS 
		{
			get { return (Int32)GetField("DAYLANDINGS"); }
			set { SetField("DAYLANDINGS", value); }
		}

		[MapTo("NIGHTTAKEOFFS")]
		[NullValue(0)]
		public Int32 NIGHTTAKEOFFS 
		{
			get { return (Int32)GetField("NIGHTTAKEOFFS"); }
			set { SetField("NIGHTTAKEOFFS", value); }
		}

		[MapTo("NIGHTLANDINGS")]
		[NullValue(0)]
		public Int32 NIGHTLANDINGS 
		{
			get { return (Int32)GetField("NIGHTLANDINGS"); }
			set { SetField("NIGHTLANDINGS", value); }
		}

		/// <summary>
		/// NUMINSTRUMENTAPPROACHES is a separate column from NUMPINSTRUMENTAPPROACHES and
		/// NUMNPINSTRUMENTAPPROACHES further down. Nothing in this class adds them up or checks
		/// them against each other.
		/// </summary>
		[MapTo("NUMINSTRUMENTAPPROACHES")]
		[NullValue(0)]
		public Int32 NUMINSTRUMENTAPPROACHES 
		{
			get { return (Int32)GetField("NUMINSTRUMENTAPPROACHES"); }
			set { SetField("NUMINSTRUMENTAPPROACHES", value); }
		}

		/// <summary>
		/// NIGHTTIME, ACTUALINSTRUMENT, SIMINSTRUMENT and SIMULATORTIME are Doubles. Each is stored
		/// on its own, and none is checked against TOTALFLIGHTTIME here.
		/// </summary>
		[MapTo("NIGHTTIME")]
		[NullValue(0d)]
		public Double NIGHTTIME 
		{
			get { return (Double)GetField("NIGHTTIME"); }
			set { SetField("NIGHTTIME", value); }
		}

		[MapTo("ACTUALINSTRUMENT")]
		[NullValue(0d)]
		public Double ACTUALINSTRUMENT 
		{
			get { return (Double)GetField("ACTUALINSTRUMENT"); }
			set { SetField("ACTUALINSTRUMENT", value); }
		}

		[MapTo("SIMINSTRUMENT")]
		[NullValue(0d)]
		public Double SIMINSTRUMENT 
		{
			get { return (Double)GetField("SIMINSTRUMENT"); }
			set { SetField("SIMINSTRUMENT", value); }
		}

		[MapTo("SIMULATORTIME")]
		[NullValue(0d)]
		public Double SIMULATORTIME 
		{
			get { return (Double)GetField("SIMULATORTIME"); }
			set { SetField("SIMULATORTIME", value); }
		}

		/// <summary>
		/// FAACREW___A and B are Int32 columns, unlike the Double FAACAT___ and FAATPF___ families.
		/// </summary>
		[MapTo("FAACREW___A")]
		[NullValue(0)]
		public Int32 FAACREW___A 
		{
			get { return (Int32)GetField("FAACREW___A"); }
			set { SetField("FAACREW___A", value); }
		}

		[MapTo("FAACREW___B")]
		[NullValue(0)]
		public Int32 FAACREW___B 
		{
			get { return (Int32)GetField("FAACREW___B"); }
			set { SetField("FAACREW___B", value); }
		}

		/// <summary>
		/// FLIGHTNUMBER is an Int32 with NullValue(0), so an unset flight number and 0 read the
		/// same way.
		/// </summary>
		[MapTo("FLIGHTNUMBER")]
		[NullValue(0)]
		public Int32 FLIGHTNUMBER 
		{
			get { return (Int32)GetField("FLIGHTNUMBER"); }
			set { SetField("FLIGHTNUMBER", value); }
		}

		/// <summary>
		/// NAMEOFPIC is stored as an Int32 rather than text, and a NULL reads as 0. NAMEOFP1 and
		/// NAMEOFP2 further down follow the same Int32 pattern.
		/// </summary>
		[MapTo("NAMEOFPIC")]
		[NullValue(0)]
		public Int32 NAMEOFPIC 
		{
			get { return (Int32)GetField("NAMEOFPIC"); }
			set { SetField("NAMEOFPIC", value); }
		}

		/// <summary>
		/// Departure and arrival times are kept as strings with NullValue(""). This class neither
		/// parses nor checks their format.
		/// </summary>
		[MapTo("DEPARTURETIME")]
		[NullValue("")]
		public String DEPARTURETIME 
		{
			// A NULL column reads as "" rather than null, so the string cast and any later string
			// call will not meet a null from the database.
			get { return (String)GetField("DEPARTURETIME"); }
			set { SetField("DEPARTURETIME", value); }
		}

		[MapTo("ARRIVALTIME")]
		[NullValue("")]
		public String ARRIVALTIME 
		{
			get { return (String)GetField("ARRIVALTIME"); }
			set { SetField("ARRIVALTIME", value); }
		}

		/// <summary>
		/// The DSE/DME/NSE/NME columns are Doubles with NullValue(0d). Each property maps to a
		/// column of the same name, so the MapTo and the GetField key match here.
		/// </summary>
		[MapTo("DSEINCOMMAND")]
		[NullValue(0d)]
		public Double DSEINCOMMAND 
		{
			get { return (Double)GetField("DSEINCOMMAND"); }
			set { SetField("DSEINCOMMAND", value); }
		}

		[MapTo("DSEPICUS")]
		[NullValue(0d)]
		public Double DSEPICUS 
		{
			get { return (Double)GetField("DSEPICUS"); }
			set { SetField("DSEPICUS", value); }
		}

		[MapTo("DSEDUAL")]
		[NullValue(0d)]
		public Double DSEDUAL 
		{
			get { return (Double)GetField("DSEDUAL"); }
			set { SetField("DSEDUAL", value); }
		}

		[MapTo("DSEP2")]
		[NullValue(0d)]
		public Double DSEP2 
		{
			get { return (Double)GetField("DSEP2"); }
			set { SetField("DSEP2", value); }
		}

		[MapTo("DMEINCOMMAND")]
		[NullValue(0d)]
		public Double DMEINCOMMAND 
		{
			get { return (Double)GetField("DMEINCOMMAND"); }
			set { SetField("DMEINCOMMAND", value); }
		}

		[MapTo("DMEPICUS")]
		[NullValue(0d)]
		public Double DMEPICUS 
		{
			get { return (Double)GetField("DMEPICUS"); }
			set { SetField("DMEPICUS", value); }
		}

		[MapTo("DMECOPILOT")]
		[NullValue(0d)]
		public Double DMECOPILOT 
		{
			get { return (Double)GetField("DMECOPILOT"); }
			set { SetField("DMECOPILOT", value); }
		}

		[MapTo("DMEDUAL")]
		[NullValue(0d)]
		public Double DMEDUAL 
		{
			get { return (Double)GetField("DMEDUAL"); }
			set { SetField("DMEDUAL", value); }
		}

		[MapTo("NSEINCOMMAND")]
		[NullValue(0d)]
		public Double NSEINCOMMAND 
		{
			get { return (Double)GetField("NSEINCOMMAND"); }
			set { SetField("NSEINCOMMAND", value); }
		}

		[MapTo("NSEPICUS")]
		[NullValue(0d)]
		public Double NSEPICUS 
		{
			get { return (Double)GetField("NSEPICUS"); }
			set { SetField("NSEPICUS", value); }
		}

		[MapTo("NSEDUAL")]
		[NullValue(0d)]
		public Double NSEDUAL 
		{
			get { return (Double)GetField("NSEDUAL"); }
			set { SetField("NSEDUAL", value); }
		}

		[MapTo("NSEP2")]
		[NullValue(0d)]
		public Double NSEP2 
		{
			get { return (Double)GetField("NSEP2"); }
			set { SetField("NSEP2", value); }
		}

		[MapTo("NMEINCOMMAND")]
		[NullValue(0d)]
		public Double NMEINCOMMAND 
		{
			get { return (Double)GetField("NMEINCOMMAND"); }
			set { SetField("NMEINCOMMAND", value); }
		}

		[MapTo("NMEPICUS")]
		[NullValue(0d)]
		public Double NMEPICUS 
		{
			get { return (Double)GetField("NMEPICUS"); }
			set { SetField("NMEPICUS", value); }
		}

		[MapTo("NMECOPILOT")]
		[NullValue(0d)]
		public Double NMECOPILOT 
		{
			get { return (Double)GetField("NMECOPILOT"); }
			set { SetField("NMECOPILOT", value); }
		}

		[MapTo("NMEDUAL")]
		[NullValue(0d)]
		public Double NMEDUAL 
		{
			get { return (Double)GetField("NMEDUAL"); }
			set { SetField("NMEDUAL", value); }
		}

		/// <summary>
		/// SIMULATORTYPE is an Int32 column with NullValue(0), separate from the Double
		/// SIMULATORTIME above.
		/// </summary>
		[MapTo("SIMULATORTYPE")]
		[NullValue(0)]
		public Int32 SIMULATORTYPE 
		{
			get { return (Int32)GetField("SIMULATORTYPE"); }
			set { SetField("SIMULATORTYPE", value); }
		}

		/// <summary>
		/// INSTRUMENTFLYING, INSTRUCTORFLYING and ANYOTHERFLYING are Doubles, unlike the Boolean
		/// BOOLINSTRUCTORFLYING further down. The two instructor columns are stored and exported
		/// separately.
		/// </summary>
		[MapTo("INSTRUMENTFLYING")]
		[NullValue(0d)]
		public Double INSTRUMENTFLYING 
		{
			get { return (Double)GetField("INSTRUMENTFLYING"); }
			set { SetField("INSTRUMENTFLYING", value); }
		}

		[MapTo("INSTRUCTORFLYING")]
		[NullValue(0d)]
		public Double INSTRUCTORFLYING 
		{
			get { return (Double)GetField("INSTRUCTORFLYING"); }
			set { SetField("INSTRUCTORFLYING", value); }
		}

		[MapTo("ANYOTHERFLYING")]
		[NullValue(0d)]
		public Double ANYOTHERFLYING 
		{
			get { return (Double)GetField("ANYOTHERFLYING"); }
			set { SetField("ANYOTHERFLYING", value); }
		}

		[MapTo("FAATPF___D")]
		[NullValue(0d)]
		public Double FAATPF___D 
		{
			get { return (Double)GetField("FAATPF___D"); }
			set { SetField("FAATPF___D", value); }
		}

		[MapTo("FAATPF___E")]
		[NullValue(0d)]
		public Double FAATPF___E 
		{
			get { return (Double)GetField("FAATPF___E"); }
			set { SetField("FAATPF___E", value); }
		}

		[MapTo("FAATPF___G")]
		[NullValue(0d)]
		public Double FAATPF___G 
		{
			get { return (Double)GetField("FAATPF___G"); }
			set { SetField("FAATPF___G", value); }
		}

		/// <summary>
		/// DUTYTIMESTART and DUTYTIMEFINISH are strings with NullValue(""). Their day offsets live
		/// in the DUTYTIME*_DATEOFFSET Int32 columns.
		/// </summary>
		[MapTo("DUTYTIMESTART")]
		[NullValue("")]
		public String DUTYTIMESTART 
		{
			get { return (String)GetField("DUTYTIMESTART"); }
			set { SetField("DUTYTIMESTART", value); }
		}

		[MapTo("DUTYTIMEFINISH")]
		[NullValue("")]
		public String DUTYTIMEFINISH 
		{
			get { return (String)GetField("DUTYTIMEFINISH"); }
			set { SetField("DUTYTIMEFINISH", value); }
		}

		/// <summary>
		/// DUTYDURATION is stored, not worked out: this class never derives it from the duty start
		/// and finish.
		/// </summary>
		[MapTo("DUTYDURATION")]
		[NullValue(0d)]
		public Double DUTYDURATION 
		{
			get { return (Double)GetField("DUTYDURATION"); }
			set { SetField("DUTYDURATION", value); }
		}

		/// <summary>
		/// Precision and non-precision approach counts are two Int32 columns alongside
		/// NUMVISUALAPPROACHES, and each resets to 0.
		/// </summary>
		[MapTo("NUMPINSTRUMENTAPPROACHES")]
		[NullValue(0)]
		public Int32 NUMPINSTRUMENTAPPROACHES 
		{
			get { return (Int32)GetField("NUMPINSTRUMENTAPPROACHES"); }
			set { SetField("NUMPINSTRUMENTAPPROACHES", value); }
		}

		[MapTo("NUMNPINSTRUMENTAPPROACHES")]
		[NullValue(0)]
		public Int32 NUMNPINSTRUMENTAPPROACHES 
		{
			get { return (Int32)GetField("NUMNPINSTRUMENTAPPROACHES"); }
			set { SetField("NUMNPINSTRUMENTAPPROACHES", value); }
		}

		[MapTo("NUMVISUALAPPROACHES")]
		[NullValue(0)]
		public Int32 NUMVISUALAPPROACHES 
		{
			get { return (Int32)GetField("NUMVISUALAPPROACHES"); }
			set { SetField("NUMVISUALAPPROACHES", value); }
		}

		[MapTo("FAACAT___G")]
		[NullValue(0d)]
		public Double FAACAT___G 
		{
			get { return (Double)GetField("FAACAT___G"); }
			set { SetField("FAACAT___G", value); }
		}

		[MapTo("FAATPF___S")]
		[NullValue(0d)]
		public Double FAATPF___S 
		{
			get { return (Double)GetField("FAATPF___S"); }
			set { SetField("FAATPF___S", value); }
		}

		[MapTo("DMEP2")]
		[NullValue(0d)]
		public Double DMEP2 
		{
			get { return (Double)GetField("DMEP2"); }
			set { SetField("DMEP2", value); }
		}

		[MapTo("NMEP2")]
		[NullValue(0d)]
		public Double NMEP2 
		{
			get { return (Double)GetField("NMEP2"); }
			set { SetField("NMEP2", value); }
		}

		/// <summary>
		/// AIRLINEFLIGHTNUMBER is an Int32 with NullValue(0), independent of FLIGHTNUMBER.
		/// </summary>
		[MapTo("AIRLINEFLIGHTNUMBER")]
		[NullValue(0)]
		public Int32 AIRLINEFLIGHTNUMBER 
		{
			get { return (Int32)GetField("AIRLINEFLIGHTNUMBER"); }
			set { SetField("AIRLINEFLIGHTNUMBER", value); }
		}

		/// <summary>
		/// FLIGHTDISTANCE is an Int32, so a fractional distance would have to be rounded before
		/// assignment. DISTANCEFLOWN is a separate Int32 column.
		/// </summary>
		[MapTo("FLIGHTDISTANCE")]
		[NullValue(0)]
		public Int32 FLIGHTDISTANCE 
		{
			get { return (Int32)GetField("FLIGHTDISTANCE"); }
			set { SetField("FLIGHTDISTANCE", value); }
		}

		[MapTo("FAACAT___I")]
		[NullValue(0d)]
		public Double FAACAT___I 
		{
			get { return (Double)GetField("FAACAT___I"); }
			set { SetField("FAACAT___I", value); }
		}

		[MapTo("FAATPF___M")]
		[NullValue(0d)]
		public Double FAATPF___M 
		{
			get { return (Double)GetField("FAATPF___M"); }
			set { SetField("FAATPF___M", value); }
		}

		[MapTo("FAATPF___O")]
		[NullValue(0d)]
		public Double FAATPF___O 
		{
			get { return (Double)GetField("FAATPF___O"); }
			set { SetField("FAATPF___O", value); }
		}

		[MapTo("FAATPF___P")]
		[NullValue(0d)]
		public Double FAATPF___P 
		{
			get { return (Double)GetField("FAATPF___P"); }
			set { SetField("FAATPF___P", value); }
		}

		[MapTo("FAATPF___T")]
		[NullValue(0d)]
		public Double FAATPF___T 
		{
			get { return (Double)GetField("FAATPF___T"); }
			set { SetField("FAATPF___T", value); }
		}

		[MapTo("FAATPF___U")]
		[NullValue(0d)]
		public Double FAATPF___U 
		{
			get { return (Double)GetField("FAATPF___U"); }
			set { SetField("FAATPF___U", value); }
		}

		/// <summary>
		/// The FAAGLI___ columns are Int32, unlike the Double FAACAT___ and FAATPF___ columns
		/// around them.
		/// </summary>
		[MapTo("FAAGLI___A")]
		[NullValue(0)]
		public Int32 FAAGLI___A 
		{
			get { return (Int32)GetField("FAAGLI___A"); }
			set { SetField("FAAGLI___A", value); }
		}

		/// <summary>
		/// The FAAMONEY___ columns are Doubles with NullValue(0d). They reach the XML through
		/// ToXmlString on a Double, like every other Double.
		/// </summary>
		[MapTo("FAAMONEY___A")]
		[NullValue(0d)]
		public Double FAAMONEY___A 
		{
			get { return (Double)GetField("FAAMONEY___A"); }
			set { SetField("FAAMONEY___A", value); }
		}

		[MapTo("FAAMONEY___B")]
		[NullValue(0d)]
		public Double FAAMONEY___B 
		{
			get { return (Double)GetField("FAAMONEY___B"); }
			set { SetField("FAAMONEY___B", value); }
		}

		/// <summary>
		/// FAACREW___F, G, N, J and K appear here out of alphabetical order. Their position in
		/// declaration, XML and reset order is the same in all three places.
		/// </summary>
		[MapTo("FAACREW___F")]
		[NullValue(0)]
		public Int32 FAACREW___F 
		{
			get { return (Int32)GetField("FAACREW___F"); }
			set { SetField("FAACREW___F", value); }
		}

		[MapTo("FAACREW___G")]
		[NullValue(0)]
		public Int32 FAACREW___G 
		{
			get { return (Int32)GetField("FAACREW___G"); }
			set { SetField("FAACREW___G", value); }
		}

		[MapTo("FAACREW___N")]
		[NullValue(0)]
		public Int32 FAACREW___N 
		{
			get { return (Int32)GetField("FAACREW___N"); }
			set { SetField("FAACREW___N", value); }
		}

		[MapTo("FAACREW___J")]
		[NullValue(0)]
		public Int32 FAACREW___J 
		{
			get { return (Int32)GetField("FAACREW___J"); }
			set { SetField("FAACREW___J", value); }
		}

		[MapTo("FAACREW___K")]
		[NullValue(0)]
		public Int32 FAACREW___K 
		{
			get { return (Int32)GetField("FAACREW___K"); }
			set { SetField("FAACREW___K", value); }
		}

		/// <summary>
		/// FAAINT___A and B are Int32. The rest of the FAAINT___ family is declared further down in
		/// several separate groups.
		/// </summary>
		[MapTo("FAAINT___A")]
		[NullValue(0)]
		public Int32 FAAINT___A 
		{
			get { return (Int32)GetField("FAAINT___A"); }
			set { SetField("FAAINT___A", value); }
		}

		[MapTo("FAAINT___B")]
		[NullValue(0)]
		public Int32 FAAINT___B 
		{
			get { return (Int32)GetField("FAAINT___B"); }
			set { SetField("FAAINT___B", value); }
		}

		[MapTo("FAATPF___Q")]
		[NullValue(0d)]
		public Double FAATPF___Q 
		{
			get { return (Double)GetField("FAATPF___Q"); }
			set { SetField("FAATPF___Q", value); }
		}

		[MapTo("FAACREW___I")]
		[NullValue(0)]
		public Int32 FAACREW___I 
		{
			get { return (Int32)GetField("FAACREW___I"); }
			set { SetField("FAACREW___I", value); }
		}

		[MapTo("FAAMONEY___C")]
		[NullValue(0d)]
		public Double FAAMONEY___C 
		{
			get { return (Double)GetField("FAAMONEY___C"); }
			set { SetField("FAAMONEY___C", value); }
		}

		[MapTo("FAAMONEY___O")]
		[NullValue(0d)]
		public Double FAAMONEY___O 
		{
			get { return (Double)GetField("FAAMONEY___O"); }
			set { SetField("FAAMONEY___O", value); }
		}

		[MapTo("FAACAT___E")]
		[NullValue(0d)]
		public Double FAACAT___E 
		{
			get { return (Double)GetField("FAACAT___E"); }
			set { SetField("FAACAT___E", value); }
		}

		[MapTo("FAACAT___F")]
		[NullValue(0d)]
		public Double FAACAT___F 
		{
			get { return (Double)GetField("FAACAT___F"); }
			set { SetField("FAACAT___F", value); }
		}

		[MapTo("FAACAT___V")]
		[NullValue(0d)]
		public Double FAACAT___V 
		{
			get { return (Double)GetField("FAACAT___V"); }
			set { SetField("FAACAT___V", value); }
		}

		[MapTo("FAATPF___V")]
		[NullValue(0d)]
		public Double FAATPF___V 
		{
			get { return (Double)GetField("FAATPF___V"); }
			set { SetField("FAATPF___V", value); }
		}

		[MapTo("FAATPF___W")]
		[NullValue(0d)]
		public Double FAATPF___W 
		{
			get { return (Double)GetField("FAATPF___W"); }
			set { SetField("FAATPF___W", value); }
		}

		[MapTo("FAATPF___X")]
		[NullValue(0d)]
		public Double FAATPF___X 
		{
			get { return (Double)GetField("FAATPF___X"); }
			set { SetField("FAATPF___X", value); }
		}

		[MapTo("FAATPF___Y")]
		[NullValue(0d)]
		public Double FAATPF___Y 
		{
			get { return (Double)GetField("FAATPF___Y"); }
			set { SetField("FAATPF___Y", value); }
		}

		[MapTo("FAATPF___Z")]
		[NullValue(0d)]
		public Double FAATPF___Z 
		{
			get { return (Double)GetField("FAATPF___Z"); }
			set { SetField("FAATPF___Z", value); }
		}

		[MapTo("FAATPF___2")]
		[NullValue(0d)]
		public Double FAATPF___2 
		{
			get { return (Double)GetField("FAATPF___2"); }
			set { SetField("FAATPF___2", value); }
		}

		[MapTo("FAATPF___3")]
		[NullValue(0d)]
		public Double FAATPF___3 
		{
			get { return (Double)GetField("FAATPF___3"); }
			set { SetField("FAATPF___3", value); }
		}

		[MapTo("FAAGLI___B")]
		[NullValue(0)]
		public Int32 FAAGLI___B 
		{
			get { return (Int32)GetField("FAAGLI___B"); }
			set { SetField("FAAGLI___B", value); }
		}

		[MapTo("FAAGLI___C")]
		[NullValue(0)]
		public Int32 FAAGLI___C 
		{
			get { return (Int32)GetField("FAAGLI___C"); }
			set { SetField("FAAGLI___C", value); }
		}

		[MapTo("FAAGLI___D")]
		[NullValue(0)]
		public Int32 FAAGLI___D 
		{
			get { return (Int32)GetField("FAAGLI___D"); }
			set { SetField("FAAGLI___D", value); }
		}

		[MapTo("FAAGLI___E")]
		[NullValue(0)]
		public Int32 FAAGLI___E 
		{
			get { return (Int32)GetField("FAAGLI___E"); }
			set { SetField("FAAGLI___E", value); }
		}

		[MapTo("FAATPF___9")]
		[NullValue(0d)]
		public Double FAATPF___9 
		{
			get { return (Double)GetField("FAATPF___9"); }
			set { SetField("FAATPF___9", value); }
		}

		[MapTo("FAACAT___C")]
		[NullValue(0d)]
		public Double FAACAT___C 
		{
			get { return (Double)GetField("FAACAT___C"); }
			set { SetField("FAACAT___C", value); }
		}

		[MapTo("FAACAT___O")]
		[NullValue(0d)]
		public Double FAACAT___O 
		{
			get { return (Double)GetField("FAACAT___O"); }
			set { SetField("FAACAT___O", value); }
		}

		[MapTo("FAACAT___N")]
		[NullValue(0d)]
		public Double FAACAT___N 
		{
			get { return (Double)GetField("FAACAT___N"); }
			set { SetField("FAACAT___N", value); }
		}

		[MapTo("FAACAT___U")]
		[NullValue(0d)]
		public Double FAACAT___U 
		{
			get { return (Double)GetField("FAACAT___U"); }
			set { SetField("FAACAT___U", value); }
		}

		[MapTo("FAATPF___8")]
		[NullValue(0d)]
		public Double FAATPF___8 
		{
			get { return (Double)GetField("FAATPF___8"); }
			set { SetField("FAATPF___8", value); }
		}

		[MapTo("FAACAT___P")]
		[NullValue(0d)]
		public Double FAACAT___P 
		{
			get { return (Double)GetField("FAACAT___P"); }
			set { SetField("FAACAT___P", value); }
		}

		[MapTo("FAACAT___Q")]
		[NullValue(0d)]
		public Double FAACAT___Q 
		{
			get { return (Double)GetField("FAACAT___Q"); }
			set { SetField("FAACAT___Q", value); }
		}

		/// <summary>
		/// Block-off and block-on times are strings with NullValue(""). BLOCKDURATION, a Double, is
		/// stored next to them, not worked out from them.
		/// </summary>
		[MapTo("BLOCKTIMEOFF")]
		[NullValue("")]
		public String BLOCKTIMEOFF 
		{
			get { return (String)GetField("BLOCKTIMEOFF"); }
			set { SetField("BLOCKTIMEOFF", value); }
		}

		[MapTo("BLOCKTIMEON")]
		[NullValue("")]
		public String BLOCKTIMEON 
		{
			get { return (String)GetField("BLOCKTIMEON"); }
			set { SetField("BLOCKTIMEON", value); }
		}

		/// <summary>
		/// BLOCKDURATION is kept as given. Setting block times through their setters does not
		/// update this value.
		/// </summary>
		[MapTo("BLOCKDURATION")]
		[NullValue(0d)]
		public Double BLOCKDURATION 
		{
			get { return (Double)GetField("BLOCKDURATION"); }
			set { SetField("BLOCKDURATION", value); }
		}

		[MapTo("FAATPF___H")]
		[NullValue(0d)]
		public Double FAATPF___H 
		{
			get { return (Double)GetField("FAATPF___H"); }
			set { SetField("FAATPF___H", value); }
		}

		[MapTo("FAATPF___R")]
		[NullValue(0d)]
		public Double FAATPF___R 
		{
			get { return (Double)GetField("FAATPF___R"); }
			set { SetField("FAATPF___R", value); }
		}

		[MapTo("FAACREW___C")]
		[NullValue(0)]
		public Int32 FAACREW___C 
		{
			get { return (Int32)GetField("FAACREW___C"); }
			set { SetField("FAACREW___C", value); }
		}

		[MapTo("FAACREW___L")]
		[NullValue(0)]
		public Int32 FAACREW___L 
		{
			get { return (Int32)GetField("FAACREW___L"); }
			set { SetField("FAACREW___L", value); }
		}

		[MapTo("NAMEOFP2")]
		[NullValue(0)]
		public Int32 NAMEOFP2 
		{
			get { return (Int32)GetField("NAMEOFP2"); }
			set { SetField("NAMEOFP2", value); }
		}

		/// <summary>
		/// DISTANCEFLOWN is an Int32 with NullValue(0), separate from FLIGHTDISTANCE.
		/// </summary>
		[MapTo("DISTANCEFLOWN")]
		[NullValue(0)]
		public Int32 DISTANCEFLOWN 
		{
			get { return (Int32)GetField("DISTANCEFLOWN"); }
			set { SetField("DISTANCEFLOWN", value); }
		}

		/// <summary>
		/// BOOLSTUDENTFLYING, BOOLINSTRUCTORFLYING, BOOLFLYINGSOLO and BOOLLANDEDOFF are Booleans
		/// with NullValue(false). A NULL column reads as false.
		/// </summary>
		[MapTo("BOOLSTUDENTFLYING")]
		[NullValue(false)]
		public Boolean BOOLSTUDENTFLYING 
		{
			// The (Boolean) cast relies on NullValue(false) to turn a NULL into a boxed false, so
			// a NULL column does not reach the cast.
			get { return (Boolean)GetField("BOOLSTUDENTFLYING"); }
			set { SetField("BOOLSTUDENTFLYING", value); }
		}

		[MapTo("BOOLINSTRUCTORFLYING")]
		[NullValue(false)]
		public Boolean BOOLINSTRUCTORFLYING 
		{
			get { return (Boolean)GetField("BOOLINSTRUCTORFLYING"); }
			set { SetField("BOOLINSTRUCTORFLYING", value); }
		}

		[MapTo("BOOLFLYINGSOLO")]
		[NullValue(false)]
		public Boolean BOOLFLYINGSOLO 
		{
			get { return (Boolean)GetField("BOOLFLYINGSOLO"); }
			set { SetField("BOOLFLYINGSOLO", value); }
		}

		[MapTo("BOOLLANDEDOFF")]
		[NullValue(false)]
		public Boolean BOOLLANDEDOFF 
		{
			get { return (Boolean)GetField("BOOLLANDEDOFF"); }
			set { SetField("BOOLLANDEDOFF", value); }
		}

		[MapTo("FAAMONEY___D")]
		[NullValue(0d)]
		public Double FAAMONEY___D 
		{
			get { return (Double)GetField("FAAMONEY___D"); }
			set { SetField("FAAMONEY___D", value); }
		}

		[MapTo("FAACAT___M")]
		[NullValue(0d)]
		public Double FAACAT___M 
		{
			get { return (Double)GetField("FAACAT___M"); }
			set { SetField("FAACAT___M", value); }
		}

		[MapTo("FAACREW___D")]
		[NullValue(0)]
		public Int32 FAACREW___D 
		{
			get { return (Int32)GetField("FAACREW___D"); }
			set { SetField("FAACREW___D", value); }
		}

		[MapTo("FAACREW___E")]
		[NullValue(0)]
		public Int32 FAACREW___E 
		{
			get { return (Int32)GetField("FAACREW___E"); }
			set { SetField("FAACREW___E", value); }
		}

		[MapTo("FAACREW___H")]
		[NullValue(0)]
		public Int32 FAACREW___H 
		{
			get { return (Int32)GetField("FAACREW___H"); }
			set { SetField("FAACREW___H", value); }
		}

		[MapTo("FAACREW___O")]
		[NullValue(0)]
		public Int32 FAACREW___O 
		{
			get { return (Int32)GetField("FAACREW___O"); }
			set { SetField("FAACREW___O", value); }
		}

		[MapTo("FAATPF___J")]
		[NullValue(0d)]
		public Double FAATPF___J 
		{
			get { return (Double)GetField("FAATPF___J"); }
			set { SetField("FAATPF___J", value); }
		}

		[MapTo("FAAMONEY___L")]
		[NullValue(0d)]
		public Double FAAMONEY___L 
		{
			get { return (Double)GetField("FAAMONEY___L"); }
			set { SetField("FAAMONEY___L", value); }
		}

		[MapTo("FAAMONEY___U")]
		[NullValue(0d)]
		public Double FAAMONEY___U 
		{
			get { return (Double)GetField("FAAMONEY___U"); }
			set { SetField("FAAMONEY___U", value); }
		}

		[MapTo("FAAMONEY___V")]
		[NullValue(0d)]
		public Double FAAMONEY___V 
		{
			get { return (Double)GetField("FAAMONEY___V"); }
			set { SetField("FAAMONEY___V", value); }
		}

		[MapTo("FAAMONEY___W")]
		[NullValue(0d)]
		public Double FAAMONEY___W 
		{
			get { return (Double)GetField("FAAMONEY___W"); }
			set { SetField("FAAMONEY___W", value); }
		}

		[MapTo("FAACAT___D")]
		[NullValue(0d)]
		public Double FAACAT___D 
		{
			get { return (Double)GetField("FAACAT___D"); }
			set { SetField("FAACAT___D", value); }
		}

		[MapTo("FAAMONEY___F")]
		[NullValue(0d)]
		public Double FAAMONEY___F 
		{
			get { return (Double)GetField("FAAMONEY___F"); }
			set { SetField("FAAMONEY___F", value); }
		}

		[MapTo("FAATPF___I")]
		[NullValue(0d)]
		public Double FAATPF___I 
		{
			get { return (Double)GetField("FAATPF___I"); }
			set { SetField("FAATPF___I", value); }
		}

		[MapTo("FAAINT___C")]
		[NullValue(0)]
		public Int32 FAAINT___C 
		{
			get { return (Int32)GetField("FAAINT___C"); }
			set { SetField("FAAINT___C", value); }
		}

		[MapTo("FAAMONEY___P")]
		[NullValue(0d)]
		public Double FAAMONEY___P 
		{
			get { return (Double)GetField("FAAMONEY___P"); }
			set { SetField("FAAMONEY___P", value); }
		}

		[MapTo("FAAMONEY___Q")]
		[NullValue(0d)]
		public Double FAAMONEY___Q 
		{
			get { return (Double)GetField("FAAMONEY___Q"); }
			set { SetField("FAAMONEY___Q", value); }
		}

		[MapTo("FAATPF___1")]
		[NullValue(0d)]
		public Double FAATPF___1 
		{
			get { return (Double)GetField("FAATPF___1"); }
			set { SetField("FAATPF___1", value); }
		}

		[MapTo("FAATPF___7")]
		[NullValue(0d)]
		public Double FAATPF___7 
		{
			get { return (Double)GetField("FAATPF___7"); }
			set { SetField("FAATPF___7", value); }
		}

		[MapTo("FAAMONEY___E")]
		[NullValue(0d)]
		public Double FAAMONEY___E 
		{
			get { return (Double)GetField("FAAMONEY___E"); }
			set { SetField("FAAMONEY___E", value); }
		}

		[MapTo("FAAMONEY___G")]
		[NullValue(0d)]
		public Double FAAMONEY___G 
		{
			get { return (Double)GetField("FAAMONEY___G"); }
			set { SetField("FAAMONEY___G", value); }
		}

		[MapTo("FAACAT___R")]
		[NullValue(0d)]
		public Double FAACAT___R 
		{
			get { return (Double)GetField("FAACAT___R"); }
			set { SetField("FAACAT___R", value); }
		}

		[MapTo("FAACAT___T")]
		[NullValue(0d)]
		public Double FAACAT___T 
		{
			get { return (Double)GetField("FAACAT___T"); }
			set { SetField("FAACAT___T", value); }
		}

		/// <summary>
		/// XCCANADA is a Double column with NullValue(0d). It is declared among the FAA columns and
		/// handled exactly like them.
		/// </summary>
		[MapTo("XCCANADA")]
		[NullValue(0d)]
		public Double XCCANADA 
		{
			get { return (Double)GetField("XCCANADA"); }
			set { SetField("XCCANADA", value); }
		}

		[MapTo("FAAMONEY___N")]
		[NullValue(0d)]
		public Double FAAMONEY___N 
		{
			get { return (Double)GetField("FAAMONEY___N"); }
			set { SetField("FAAMONEY___N", value); }
		}

		[MapTo("FAATPF___4")]
		[NullValue(0d)]
		public Double FAATPF___4 
		{
			get { return (Double)GetField("FAATPF___4"); }
			set { SetField("FAATPF___4", value); }
		}

		[MapTo("FAATPF___5")]
		[NullValue(0d)]
		public Double FAATPF___5 
		{
			get { return (Double)GetField("FAATPF___5"); }
			set { SetField("FAATPF___5", value); }
		}

		[MapTo("FAAMONEY___M")]
		[NullValue(0d)]
		public Double FAAMONEY___M 
		{
			get { return (Double)GetField("FAAMONEY___M"); }
			set { SetField("FAAMONEY___M", value); }
		}

		[MapTo("FAACAT___S")]
		[NullValue(0d)]
		public Double FAACAT___S 
		{
			get { return (Double)GetField("FAACAT___S"); }
			set { SetField("FAACAT___S", value); }
		}

		[MapTo("FAATPF___N")]
		[NullValue(0d)]
		public Double FAATPF___N 
		{
			get { return (Double)GetField("FAATPF___N"); }
			set { SetField("FAATPF___N", value); }
		}

		[MapTo("FAAMONEY___I")]
		[NullValue(0d)]
		public Double FAAMONEY___I 
		{
			get { return (Double)GetField("FAAMONEY___I"); }
			set { SetField("FAAMONEY___I", value); }
		}

		[MapTo("FAATPF___K")]
		[NullValue(0d)]
		public Double FAATPF___K 
		{
			get { return (Double)GetField("FAATPF___K"); }
			set { SetField("FAATPF___K", value); }
		}

		[MapTo("FAAMONEY___K")]
		[NullValue(0d)]
		public Double FAAMONEY___K 
		{
			get { return (Double)GetField("FAAMONEY___K"); }
			set { SetField("FAAMONEY___K", value); }
		}

		[MapTo("FAAMONEY___R")]
		[NullValue(0d)]
		public Double FAAMONEY___R 
		{
			get { return (Double)GetField("FAAMONEY___R"); }
			set { SetField("FAAMONEY___R", value); }
		}

		[MapTo("FAAMONEY___S")]
		[NullValue(0d)]
		public Double FAAMONEY___S 
		{
			get { return (Double)GetField("FAAMONEY___S"); }
			set { SetField("FAAMONEY___S", value); }
		}

		[MapTo("FAACAT___H")]
		[NullValue(0d)]
		public Double FAACAT___H 
		{
			get { return (Double)GetField("FAACAT___H"); }
			set { SetField("FAACAT___H", value); }
		}

		[MapTo("FAATPF___6")]
		[NullValue(0d)]
		public Double FAATPF___6 
		{
			get { return (Double)GetField("FAATPF___6"); }
			set { SetField("FAATPF___6", value); }
		}

		[MapTo("FAAMONEY___J")]
		[NullValue(0d)]
		public Double FAAMONEY___J 
		{
			get { return (Double)GetField("FAAMONEY___J"); }
			set { SetField("FAAMONEY___J", value); }
		}

		[MapTo("FAACAT___J")]
		[NullValue(0d)]
		public Double FAACAT___J 
		{
			get { return (Double)GetField("FAACAT___J"); }
			set { SetField("FAACAT___J", value); }
		}

		[MapTo("FAAINT___D")]
		[NullValue(0)]
		public Int32 FAAINT___D 
		{
			get { return (Int32)GetField("FAAINT___D"); }
			set { SetField("FAAINT___D", value); }
		}

		[MapTo("FAAMONEY___X")]
		[NullValue(0d)]
		public Double FAAMONEY___X 
		{
			get { return (Double)GetField("FAAMONEY___X"); }
			set { SetField("FAAMONEY___X", value); }
		}

		[MapTo("FAAINT___E")]
		[NullValue(0)]
		public Int32 FAAINT___E 
		{
			get { return (Int32)GetField("FAAINT___E"); }
			set { SetField("FAAINT___E", value); }
		}

		[MapTo("FAAMONEY___Y")]
		[NullValue(0d)]
		public Double FAAMONEY___Y 
		{
			get { return (Double)GetField("FAAMONEY___Y"); }
			set { SetField("FAAMONEY___Y", value); }
		}

		[MapTo("FAAINT___F")]
		[NullValue(0)]
		public Int32 FAAINT___F 
		{
			get { return (Int32)GetField("FAAINT___F"); }
			set { SetField("FAAINT___F", value); }
		}

		[MapTo("FAAINT___G")]
		[NullValue(0)]
		public Int32 FAAINT___G 
		{
			get { return (Int32)GetField("FAAINT___G"); }
			set { SetField("FAAINT___G", value); }
		}

		[MapTo("FAAMONEY___H")]
		[NullValue(0d)]
		public Double FAAMONEY___H 
		{
			get { return (Double)GetField("FAAMONEY___H"); }
			set { SetField("FAAMONEY___H", value); }
		}

		[MapTo("FAAMONEY___T")]
		[NullValue(0d)]
		public Double FAAMONEY___T 
		{
			get { return (Double)GetField("FAAMONEY___T"); }
			set { SetField("FAAMONEY___T", value); }
		}

		/// <summary>
		/// CATCLASSPARADE is a string with NullValue(""). It is the only string among the later
		/// columns.
		/// </summary>
		[MapTo("CATCLASSPARADE")]
		[NullValue("")]
		public String CATCLASSPARADE 
		{
			get { return (String)GetField("CATCLASSPARADE"); }
			set { SetField("CATCLASSPARADE", value); }
		}

		/// <summary>
		/// DUTYPERIODID is an Int32 with NullValue(0). This class stores it but never resolves it
		/// to any other record.
		/// </summary>
		[MapTo("DUTYPERIODID")]
		[NullValue(0)]
		public Int32 DUTYPERIODID 
		{
			get { return (Int32)GetField("DUTYPERIODID"); }
			set { SetField("DUTYPERIODID", value); }
		}

		[MapTo("HOLDERSOPERATINGCAPACITY")]
		[NullValue(0)]
		public Int32 HOLDERSOPERATINGCAPACITY 
		{
			get { return (Int32)GetField("HOLDERSOPERATINGCAPACITY"); }
			set { SetField("HOLDERSOPERATINGCAPACITY", value); }
		}

		[MapTo("LAUNCHTYPE")]
		[NullValue(0)]
		public Int32 LAUNCHTYPE 
		{
			get { return (Int32)GetField("LAUNCHTYPE"); }
			set { SetField("LAUNCHTYPE", value); }
		}

		/// <summary>
		/// SORTBY is a stored Int32 column. This class does not use it to order anything.
		/// </summary>
		[MapTo("SORTBY")]
		[NullValue(0)]
		public Int32 SORTBY 
		{
			get { return (Int32)GetField("SORTBY"); }
			set { SetField("SORTBY", value); }
		}

		/// <summary>
		/// NAMEOFP1 is Int32 like NAMEOFPIC and NAMEOFP2, with 0 standing for NULL.
		/// </summary>
		[MapTo("NAMEOFP1")]
		[NullValue(0)]
		public Int32 NAMEOFP1 
		{
			get { return (Int32)GetField("NAMEOFP1"); }
			set { SetField("NAMEOFP1", value); }
		}

		[MapTo("FAACREW___M")]
		[NullValue(0)]
		public Int32 FAACREW___M 
		{
			get { return (Int32)GetField("FAACREW___M"); }
			set { SetField("FAACREW___M", value); }
		}

		[MapTo("FAACAT___K")]
		[NullValue(0d)]
		public Double FAACAT___K 
		{
			get { return (Double)GetField("FAACAT___K"); }
			set { SetField("FAACAT___K", value); }
		}

		[MapTo("FAACAT___L")]
		[NullValue(0d)]
		public Double FAACAT___L 
		{
			get { return (Double)GetField("FAACAT___L"); }
			set { SetField("FAACAT___L", value); }
		}

		[MapTo("FAATPF___0")]
		[NullValue(0d)]
		public Double FAATPF___0 
		{
			get { return (Double)GetField("FAATPF___0"); }
			set { SetField("FAATPF___0", value); }
		}

		/// <summary>
		/// NBLEGS is an Int32 count with NullValue(0).
		/// </summary>
		[MapTo("NBLEGS")]
		[NullValue(0)]
		public Int32 NBLEGS 
		{
			get { return (Int32)GetField("NBLEGS"); }
			set { SetField("NBLEGS", value); }
		}

		/// <summary>
		/// The property name Airline differs from the column name AIRLINE. GetField and SetField
		/// use "Airline", while the XML element and the database use AIRLINE.
		/// </summary>
		[MapTo("AIRLINE")]
		[NullValue(0)]
		public Int32 Airline 
		{
			// The key string must stay "Airline" to match the property name. Renaming the property
			// alone would leave this accessor using the old key.
			get { return (Int32)GetField("Airline"); }
			set { SetField("Airline", value); }
		}

		/// <summary>
		/// HandlingRole follows the same split as Airline: the property key is "HandlingRole", and
		/// the column and XML element are HANDLINGROLE.
		/// </summary>
		[MapTo("HANDLINGROLE")]
		[NullValue(0)]
		public Int32 HandlingRole 
		{
			get { return (Int32)GetField("HandlingRole"); }
			set { SetField("HandlingRole", value); }
		}

		[MapTo("FAACAT___W")]
		[NullValue(0d)]
		public Double FAACAT___W 
		{
			get { return (Double)GetField("FAACAT___W"); }
			set { SetField("FAACAT___W", value); }
		}

		[MapTo("FAACAT___X")]
		[NullValue(0d)]
		public Double FAACAT___X 
		{
			get { return (Double)GetField("FAACAT___X"); }
			set { SetField("FAACAT___X", value); }
		}

		[MapTo("FAACAT___Y")]
		[NullValue(0d)]
		public Double FAACAT___Y 
		{
			get { return (Double)GetField("FAACAT___Y"); }
			set { SetField("FAACAT___Y", value); }
		}

		[MapTo("FAACAT___Z")]
		[NullValue(0d)]
		public Double FAACAT___Z 
		{
			get { return (Double)GetField("FAACAT___Z"); }
			set { SetField("FAACAT___Z", value); }
		}

		[MapTo("FAACAT___1")]
		[NullValue(0d)]
		public Double FAACAT___1 
		{
			get { return (Double)GetField("FAACAT___1"); }
			set { SetField("FAACAT___1", value); }
		}

		[MapTo("FAACAT___2")]
		[NullValue(0d)]
		public Double FAACAT___2 
		{
			get { return (Double)GetField("FAACAT___2"); }
			set { SetField("FAACAT___2", value); }
		}

		[MapTo("FAACAT___3")]
		[NullValue(0d)]
		public Double FAACAT___3 
		{
			get { return (Double)GetField("FAACAT___3"); }
			set { SetField("FAACAT___3", value); }
		}

		/// <summary>
		/// The *_DATEOFFSET columns are Int32 with NullValue(0), so a NULL offset and an offset of
		/// 0 read the same. Each is stored on its own, apart from the matching time string.
		/// </summary>
		[MapTo("DEPARTURETIME_DATEOFFSET")]
		[NullValue(0)]
		public Int32 DEPARTURETIME_DATEOFFSET 
		{
			get { return (Int32)GetField("DEPARTURETIME_DATEOFFSET"); }
			set { SetField("DEPARTURETIME_DATEOFFSET", value); }
		}

		[MapTo("ARRIVALTIME_DATEOFFSET")]
		[NullValue(0)]
		public Int32 ARRIVALTIME_DATEOFFSET 
		{
			get { return (Int32)GetField("ARRIVALTIME_DATEOFFSET"); }
			set { SetField("ARRIVALTIME_DATEOFFSET", value); }
		}

		[MapTo("BLOCKTIMEOFF_DATEOFFSET")]
		[NullValue(0)]
		public Int32 BLOCKTIMEOFF_DATEOFFSET 
		{
			get { return (Int32)GetField("BLOCKTIMEOFF_DATEOFFSET"); }
			set { SetField("BLOCKTIMEOFF_DATEOFFSET", value); }
		}

		[MapTo("BLOCKTIMEON_DATEOFFSET")]
		[NullValue(0)]
		public Int32 BLOCKTIMEON_DATEOFFSET 
		{
			get { return (Int32)GetField("BLOCKTIMEON_DATEOFFSET"); }
			set { SetField("BLOCKTIMEON_DATEOFFSET", value); }
		}

		[MapTo("DUTYTIMESTART_DATEOFFSET")]
		[NullValue(0)]
		public Int32 DUTYTIMESTART_DATEOFFSET 
		{
			get { return (Int32)GetField("DUTYTIMESTART_DATEOFFSET"); }
			set { SetField("DUTYTIMESTART_DATEOFFSET", value); }
		}

		[MapTo("DUTYTIMEFINISH_DATEOFFSET")]
		[NullValue(0)]
		public Int32 DUTYTIMEFINISH_DATEOFFSET 
		{
			get { return (Int32)GetField("DUTYTIMEFINISH_DATEOFFSET"); }
			set { SetField("DUTYTIMEFINISH_DATEOFFSET", value); }
		}

		/// <summary>
		/// DSECOPILOT and NSECOPILOT are Doubles declared after the date offsets, far from the
		/// other DSE and NSE columns. Their XML blocks sit in the same late position.
		/// </summary>
		[MapTo("DSECOPILOT")]
		[NullValue(0d)]
		public Double DSECOPILOT 
		{
			get { return (Double)GetField("DSECOPILOT"); }
			set { SetField("DSECOPILOT", value); }
		}

		[MapTo("NSECOPILOT")]
		[NullValue(0d)]
		public Double NSECOPILOT 
		{
			get { return (Double)GetField("NSECOPILOT"); }
			set { SetField("NSECOPILOT", value); }
		}

		/// <summary>
		/// FAATEX___A to E are Int32 columns with NullValue(0), and they reset to 0.
		/// </summary>
		[MapTo("FAATEX___A")]
		[NullValue(0)]
		public Int32 FAATEX___A 
		{
			get { return (Int32)GetField("FAATEX___A"); }
			set { SetField("FAATEX___A", value); }
		}

		[MapTo("FAATEX___B")]
		[NullValue(0)]
		public Int32 FAATEX___B 
		{
			get { return (Int32)GetField("FAATEX___B"); }
			set { SetField("FAATEX___B", value); }
		}

		[MapTo("FAATEX___C")]
		[NullValue(0)]
		public Int32 FAATEX___C 
		{
			get { return (Int32)GetField("FAATEX___C"); }
			set { SetField("FAATEX___C", value); }
		}

		[MapTo("FAATEX___D")]
		[NullValue(0)]
		public Int32 FAATEX___D 
		{
			get { return (Int32)GetField("FAATEX___D"); }
			set { SetField("FAATEX___D", value); }
		}

		[MapTo("FAATEX___E")]
		[NullValue(0)]
		public Int32 FAATEX___E 
		{
			get { return (Int32)GetField("FAATEX___E"); }
			set { SetField("FAATEX___E", value); }
		}

		/// <summary>
		/// FAABOOL___A to G are Booleans with NullValue(false). The H to O set is declared
		/// separately, further down.
		/// </summary>
		[MapTo("FAABOOL___A")]
		[NullValue(false)]
		public Boolean FAABOOL___A 
		{
			get { return (Boolean)GetField("FAABOOL___A"); }
			set { SetField("FAABOOL___A", value); }
		}

		[MapTo("FAABOOL___B")]
		[NullValue(false)]
		public Boolean FAABOOL___B 
		{
			get { return (Boolean)GetField("FAABOOL___B"); }
			set { SetField("FAABOOL___B", value); }
		}

		[MapTo("FAABOOL___C")]
		[NullValue(false)]
		public Boolean FAABOOL___C 
		{
			get { return (Boolean)GetField("FAABOOL___C"); }
			set { SetField("FAABOOL___C", value); }
		}

		[MapTo("FAABOOL___D")]
		[NullValue(false)]
		public Boolean FAABOOL___D 
		{
			get { return (Boolean)GetField("FAABOOL___D"); }
			set { SetField("FAABOOL___D", value); }
		}

		[MapTo("FAABOOL___E")]
		[NullValue(false)]
		public Boolean FAABOOL___E 
		{
			get { return (Boolean)GetField("FAABOOL___E"); }
			set { SetField("FAABOOL___E", value); }
		}

		[MapTo("FAABOOL___F")]
		[NullValue(false)]
		public Boolean FAABOOL___F 
		{
			get { return (Boolean)GetField("FAABOOL___F"); }
			set { SetField("FAABOOL___F", value); }
		}

		[MapTo("FAABOOL___G")]
		[NullValue(false)]
		public Boolean FAABOOL___G 
		{
			get { return (Boolean)GetField("FAABOOL___G"); }
			set { SetField("FAABOOL___G", value); }
		}

		/// <summary>
		/// Holding maps to column HOLDING. It uses the mixed-case key "Holding" in GetField and
		/// SetField.
		/// </summary>
		[MapTo("HOLDING")]
		[NullValue(false)]
		public Boolean Holding 
		{
			get { return (Boolean)GetField("Holding"); }
			set { SetField("Holding", value); }
		}

		/// <summary>
		/// CourseTracking maps to COURSETRACKING with key "CourseTracking", a Boolean defaulting to
		/// false.
		/// </summary>
		[MapTo("COURSETRACKING")]
		[NullValue(false)]
		public Boolean CourseTracking 
		{
			get { return (Boolean)GetField("CourseTracking"); }
			set { SetField("CourseTracking", value); }
		}

		/// <summary>
		/// NVGTAKEOFFS through NVGOPERATIONS are Int32 counts with NullValue(0). They have no
		/// Double counterparts in this class.
		/// </summary>
		[MapTo("NVGTAKEOFFS")]
		[NullValue(0)]
		public Int32 NVGTAKEOFFS 
		{
			get { return (Int32)GetField("NVGTAKEOFFS"); }
			set { SetField("NVGTAKEOFFS", value); }
		}

		[MapTo("NVGLANDINGS")]
		[NullValue(0)]
		public Int32 NVGLANDINGS 
		{
			get { return (Int32)GetField("NVGLANDINGS"); }
			set { SetField("NVGLANDINGS", value); }
		}

		[MapTo("NVGHOVERINGTASKS")]
		[NullValue(0)]
		public Int32 NVGHOVERINGTASKS 
		{
			get { return (Int32)GetField("NVGHOVERINGTASKS"); }
			set { SetField("NVGHOVERINGTASKS", value); }
		}

		[MapTo("NVGDEPAREAARRTASKS")]
		[NullValue(0)]
		public Int32 NVGDEPAREAARRTASKS 
		{
			get { return (Int32)GetField("NVGDEPAREAARRTASKS"); }
			set { SetField("NVGDEPAREAARRTASKS", value); }
		}

		[MapTo("NVGTRANSITIONINGTASKS")]
		[NullValue(0)]
		public Int32 NVGTRANSITIONINGTASKS 
		{
			get { return (Int32)GetField("NVGTRANSITIONINGTASKS"); }
			set { SetField("NVGTRANSITIONINGTASKS", value); }
		}

		[MapTo("NVGOPERATIONS")]
		[NullValue(0)]
		public Int32 NVGOPERATIONS 
		{
			get { return (Int32)GetField("NVGOPERATIONS"); }
			set { SetField("NVGOPERATIONS", value); }
		}

		[MapTo("FAACAT___4")]
		[NullValue(0d)]
		public Double FAACAT___4 
		{
			get { return (Double)GetField("FAACAT___4"); }
			set { SetField("FAACAT___4", value); }
		}

		/// <summary>
		/// FAAINT___H through FAAINT___4 are Int32 columns with NullValue(0), declared in one run
		/// with suffixes H–Z followed by 1–4.
		/// </summary>
		[MapTo("FAAINT___H")]
		[NullValue(0)]
		public Int32 FAAINT___H 
		{
			get { return (Int32)GetField("FAAINT___H"); }
			set { SetField("FAAINT___H", value); }
		}

		[MapTo("FAAINT___I")]
		[NullValue(0)]
		public Int32 FAAINT___I 
		{
			get { return (Int32)GetField("FAAINT___I"); }
			set { SetField("FAAINT___I", value); }
		}

		[MapTo("FAAINT___J")]
		[NullValue(0)]
		public Int32 FAAINT___J 
		{
			get { return (Int32)GetField("FAAINT___J"); }
			set { SetField("FAAINT___J", value); }
		}

		[MapTo("FAAINT___K")]
		[NullValue(0)]
		public Int32 FAAINT___K 
		{
			get { return (Int32)GetField("FAAINT___K"); }
			set { SetField("FAAINT___K", value); }
		}

		[MapTo("FAAINT___L")]
		[NullValue(0)]
		public Int32 FAAINT___L 
		{
			get { return (Int32)GetField("FAAINT___L"); }
			set { SetField("FAAINT___L", value); }
		}

		[MapTo("FAAINT___M")]
		[NullValue(0)]
		public Int32 FAAINT___M 
		{
			get { return (Int32)GetField("FAAINT___M"); }
			set { SetField("FAAINT___M", value); }
		}

		[MapTo("FAAINT___N")]
		[NullValue(0)]
		public Int32 FAAINT___N 
		{
			get { return (Int32)GetField("FAAINT___N"); }
			set { SetField("FAAINT___N", value); }
		}

		[MapTo("FAAINT___O")]
		[NullValue(0)]
		public Int32 FAAINT___O 
		{
			get { return (Int32)GetField("FAAINT___O"); }
			set { SetField("FAAINT___O", value); }
		}

		[MapTo("FAAINT___P")]
		[NullValue(0)]
		public Int32 FAAINT___P 
		{
			get { return (Int32)GetField("FAAINT___P"); }
			set { SetField("FAAINT___P", value); }
		}

		[MapTo("FAAINT___Q")]
		[NullValue(0)]
		public Int32 FAAINT___Q 
		{
			get { return (Int32)GetField("FAAINT___Q"); }
			set { SetField("FAAINT___Q", value); }
		}

		[MapTo("FAAINT___R")]
		[NullValue(0)]
		public Int32 FAAINT___R 
		{
			get { return (Int32)GetField("FAAINT___R"); }
			set { SetField("FAAINT___R", value); }
		}

		[MapTo("FAAINT___S")]
		[NullValue(0)]
		public Int32 FAAINT___S 
		{
			get { return (Int32)GetField("FAAINT___S"); }
			set { SetField("FAAINT___S", value); }
		}

		[MapTo("FAAINT___T")]
		[NullValue(0)]
		public Int32 FAAINT___T 
		{
			get { return (Int32)GetField("FAAINT___T"); }
			set { SetField("FAAINT___T", value); }
		}

		[MapTo("FAAINT___U")]
		[NullValue(0)]
		public Int32 FAAINT___U 
		{
			get { return (Int32)GetField("FAAINT___U"); }
			set { SetField("FAAINT___U", value); }
		}

		[MapTo("FAAINT___V")]
		[NullValue(0)]
		public Int32 FAAINT___V 
		{
			get { return (Int32)GetField("FAAINT___V"); }
			set { SetField("FAAINT___V", value); }
		}

		[MapTo("FAAINT___W")]
		[NullValue(0)]
		public Int32 FAAINT___W 
		{
			get { return (Int32)GetField("FAAINT___W"); }
			set { SetField("FAAINT___W", value); }
		}

		[MapTo("FAAINT___X")]
		[NullValue(0)]
		public Int32 FAAINT___X 
		{
			get { return (Int32)GetField("FAAINT___X"); }
			set { SetField("FAAINT___X", value); }
		}

		[MapTo("FAAINT___Y")]
		[NullValue(0)]
		public Int32 FAAINT___Y 
		{
			get { return (Int32)GetField("FAAINT___Y"); }
			set { SetField("FAAINT___Y", value); }
		}

		[MapTo("FAAINT___Z")]
		[NullValue(0)]
		public Int32 FAAINT___Z 
		{
			get { return (Int32)GetField("FAAINT___Z"); }
			set { SetField("FAAINT___Z", value); }
		}

		[MapTo("FAAINT___1")]
		[NullValue(0)]
		public Int32 FAAINT___1 
		{
			get { return (Int32)GetField("FAAINT___1"); }
			set { SetField("FAAINT___1", value); }
		}

		[MapTo("FAAINT___2")]
		[NullValue(0)]
		public Int32 FAAINT___2 
		{
			get { return (Int32)GetField("FAAINT___2"); }
			set { SetField("FAAINT___2", value); }
		}

		[MapTo("FAAINT___3")]
		[NullValue(0)]
		public Int32 FAAINT___3 
		{
			get { return (Int32)GetField("FAAINT___3"); }
			set { SetField("FAAINT___3", value); }
		}

		[MapTo("FAAINT___4")]
		[NullValue(0)]
		public Int32 FAAINT___4 
		{
			get { return (Int32)GetField("FAAINT___4"); }
			set { SetField("FAAINT___4", value); }
		}

		/// <summary>
		/// FAACAT___5 to 8 are Doubles with NullValue(0d), declared after the FAAINT___ run.
		/// FAACAT___9 is declared alone at the end.
		/// </summary>
		[MapTo("FAACAT___5")]
		[NullValue(0d)]
		public Double FAACAT___5 
		{
			get { return (Double)GetField("FAACAT___5"); }
			set { SetField("FAACAT___5", value); }
		}

		[MapTo("FAACAT___6")]
		[NullValue(0d)]
		public Double FAACAT___6 
		{
			get { return (Double)GetField("FAACAT___6"); }
			set { SetField("FAACAT___6", value); }
		}

		[MapTo("FAACAT___7")]
		[NullValue(0d)]
		public Double FAACAT___7 
		{
			get { return (Double)GetField("FAACAT___7"); }
			set { SetField("FAACAT___7", value); }
		}

		[MapTo("FAACAT___8")]
		[NullValue(0d)]
		public Double FAACAT___8 
		{
			get { return (Double)GetField("FAACAT___8"); }
			set { SetField("FAACAT___8", value); }
		}

		/// <summary>
		/// FAABOOL___H to O are Booleans with NullValue(false), which go with the earlier A to G
		/// set.
		/// </summary>
		[MapTo("FAABOOL___H")]
		[NullValue(false)]
		public Boolean FAABOOL___H 
		{
			get { return (Boolean)GetField("FAABOOL___H"); }
			set { SetField("FAABOOL___H", value); }
		}

		[MapTo("FAABOOL___I")]
		[NullValue(false)]
		public Boolean FAABOOL___I 
		{
			get { return (Boolean)GetField("FAABOOL___I"); }
			set { SetField("FAABOOL___I", value); }
		}

		[MapTo("FAABOOL___J")]
		[NullValue(false)]
		public Boolean FAABOOL___J 
		{
			get { return (Boolean)GetField("FAABOOL___J"); }
			set { SetField("FAABOOL___J", value); }
		}

		[MapTo("FAABOOL___K")]
		[NullValue(false)]
		public Boolean FAABOOL___K 
		{
			get { return (Boolean)GetField("FAABOOL___K"); }
			set { SetField("FAABOOL___K", value); }
		}

		[MapTo("FAABOOL___L")]
		[NullValue(false)]
		public Boolean FAABOOL___L 
		{
			get { return (Boolean)GetField("FAABOOL___L"); }
			set { SetField("FAABOOL___L", value); }
		}

		[MapTo("FAABOOL___M")]
		[NullValue(false)]
		public Boolean FAABOOL___M 
		{
			get { return (Boolean)GetField("FAABOOL___M"); }
			set { SetField("FAABOOL___M", value); }
		}

		[MapTo("FAABOOL___N")]
		[NullValue(false)]
		public Boolean FAABOOL___N 
		{
			get { return (Boolean)GetField("FAABOOL___N"); }
			set { SetField("FAABOOL___N", value); }
		}

		[MapTo("FAABOOL___O")]
		[NullValue(false)]
		public Boolean FAABOOL___O 
		{
			get { return (Boolean)GetField("FAABOOL___O"); }
			set { SetField("FAABOOL___O", value); }
		}

		/// <summary>
		/// FAATEX___F to O are Int32 columns with NullValue(0), which continue the earlier A to E
		/// set.
		/// </summary>
		[MapTo("FAATEX___F")]
		[NullValue(0)]
		public Int32 FAATEX___F 
		{
			get { return (Int32)GetField("FAATEX___F"); }
			set { SetField("FAATEX___F", value); }
		}

		[MapTo("FAATEX___G")]
		[NullValue(0)]
		public Int32 FAATEX___G 
		{
			get { return (Int32)GetField("FAATEX___G"); }
			set { SetField("FAATEX___G", value); }
		}

		[MapTo("FAATEX___H")]
		[NullValue(0)]
		public Int32 FAATEX___H 
		{
			get { return (Int32)GetField("FAATEX___H"); }
			set { SetField("FAATEX___H", value); }
		}

		[MapTo("FAATEX___I")]
		[NullValue(0)]
		public Int32 FAATEX___I 
		{
			get { return (Int32)GetField("FAATEX___I"); }
			set { SetField("FAATEX___I", value); }
		}

		[MapTo("FAATEX___J")]
		[NullValue(0)]
		public Int32 FAATEX___J 
		{
			get { return (Int32)GetField("FAATEX___J"); }
			set { SetField("FAATEX___J", value); }
		}

		[MapTo("FAATEX___K")]
		[NullValue(0)]
		public Int32 FAATEX___K 
		{
			get { return (Int32)GetField("FAATEX___K"); }
			set { SetField("FAATEX___K", value); }
		}

		[MapTo("FAATEX___L")]
		[NullValue(0)]
		public Int32 FAATEX___L 
		{
			get { return (Int32)GetField("FAATEX___L"); }
			set { SetField("FAATEX___L", value); }
		}

		[MapTo("FAATEX___M")]
		[NullValue(0)]
		public Int32 FAATEX___M 
		{
			get { return (Int32)GetField("FAATEX___M"); }
			set { SetField("FAATEX___M", value); }
		}

		[MapTo("FAATEX___N")]
		[NullValue(0)]
		public Int32 FAATEX___N 
		{
			get { return (Int32)GetField("FAATEX___N"); }
			set { SetField("FAATEX___N", value); }
		}

		[MapTo("FAATEX___O")]
		[NullValue(0)]
		public Int32 FAATEX___O 
		{
			get { return (Int32)GetField("FAATEX___O"); }
			set { SetField("FAATEX___O", value); }
		}

		/// <summary>
		/// The last mapped column. A new column declared after it also needs a block at the end of
		/// the XML writer and a line at the end of the reset method to stay in step.
		/// </summary>
		[MapTo("FAACAT___9")]
		[NullValue(0d)]
		public Double FAACAT___9 
		{
			get { return (Double)GetField("FAACAT___9"); }
			set { SetField("FAACAT___9", value); }
		}

		/// <summary>
		/// Assigns a default to every writable mapped property except GLOBALID, in declaration
		/// order, and returns this so the call can be chained, for example new
		/// TtdTable().PopulateDefaultValues(). Each default equals the property's NullValue: 0, 0D,
		/// "", false, or null for FLIGHTDATE. After a reset, every column except GLOBALID reads
		/// back exactly as it would for a NULL in the database. Every assignment goes through
		/// SetField, and the method does not save.
		/// </summary>
		public TtdTable PopulateDefaultValues()
		{
			// FLIGHTDATE has no NullValue, so it is set to null explicitly. It is the only
			// property the reset leaves as null.
			this.FLIGHTDATE = default(DateTime?);
			// The numeric resets start here. Int32 columns get 0, and the Double columns below get
			// 0D, so each setter receives a value of its own type.
			this.ACTYPE = 0;
			this.ACREG = 0;
			this.DEPARTUREAIRPORT = 0;
			this.ARRIVALAIRPORT = 0;
			this.TOTALFLIGHTTIME = 0D;
			this.FAACAT___A = 0D;
			this.FAACAT___B = 0D;
			this.FAATPF___A = 0D;
			this.FAATPF___B = 0D;
			this.FAATPF___C = 0D;
			this.FAATPF___F = 0D;
			this.FAATPF___L = 0D;
			this.DAYTAKEOFFS = 0;
			this.DAYLANDINGS = 0;
			this.NIGHTTAKEOFFS = 0;
			this.NIGHTLANDINGS = 0;
			this.NUMINSTRUMENTAPPROACHES = 0;
			this.NIGHTTIME = 0D;
			this.ACTUALINSTRUMENT = 0D;
			this.SIMINSTRUMENT = 0D;
			this.SIMULATORTIME = 0D;
			this.FAACREW___A = 0;
			this.FAACREW___B = 0;
			this.FLIGHTNUMBER = 0;
			this.NAMEOFPIC = 0;
			// Time strings reset to "", the same value a NULL column reads as through
			// NullValue(""), so "never set" and "reset" look the same.
			this.DEPARTURETIME = "";
			this.ARRIVALTIME = "";
			this.DSEINCOMMAND = 0D;
			this.DSEPICUS = 0D;
			this.DSEDUAL = 0D;
			this.DSEP2 = 0D;
			this.DMEINCOMMAND = 0D;
			this.DMEPICUS = 0D;
			this.DMECOPILOT = 0D;
			this.DMEDUAL = 0D;
			this.NSEINCOMMAND = 0D;
			this.NSEPICUS = 0D;
			this.NSEDUAL = 0D;
			this.NSEP2 = 0D;
			this.NMEINCOMMAND = 0D;
			this.NMEPICUS = 0D;
			this.NMECOPILOT = 0D;
			this.NMEDUAL = 0D;
			this.SIMULATORTYPE = 0;
			this.INSTRUMENTFLYING = 0D;
			this.INSTRUCTORFLYING = 0D;
			this.ANYOTHERFLYING = 0D;
			this.FAATPF___D = 0D;
			this.FAATPF___E = 0D;
			this.FAATPF___G = 0D;
			// Duty start and finish reset to "" while DUTYDURATION becomes 0D. The three are set
			// on their own, just as they are stored.
			this.DUTYTIMESTART = "";
			this.DUTYTIMEFINISH = "";
			this.DUTYDURATION = 0D;
			this.NUMPINSTRUMENTAPPROACHES = 0;
			this.NUMNPINSTRUMENTAPPROACHES = 0;
			this.NUMVISUALAPPROACHES = 0;
			this.FAACAT___G = 0D;
			this.FAATPF___S = 0D;
			this.DMEP2 = 0D;
			this.NMEP2 = 0D;
			this.AIRLINEFLIGHTNUMBER = 0;
			this.FLIGHTDISTANCE = 0;
			this.FAACAT___I = 0D;
			this.FAATPF___M = 0D;
			this.FAATPF___O = 0D;
			this.FAATPF___P = 0D;
			this.FAATPF___T = 0D;
			this.FAATPF___U = 0D;
			this.FAAGLI___A = 0;
			this.FAAMONEY___A = 0D;
			this.FAAMONEY___B = 0D;
			this.FAACREW___F = 0;
			this.FAACREW___G = 0;
			this.FAACREW___N = 0;
			this.FAACREW___J = 0;
			this.FAACREW___K = 0;
			this.FAAINT___A = 0;
			this.FAAINT___B = 0;
			this.FAATPF___Q = 0D;
			this.FAACREW___I = 0;
			this.FAAMONEY___C = 0D;
			this.FAAMONEY___O = 0D;
			this.FAACAT___E = 0D;
			this.FAACAT___F = 0D;
			this.FAACAT___V = 0D;
			this.FAATPF___V = 0D;
			this.FAATPF___W = 0D;
			this.FAATPF___X = 0D;
			this.FAATPF___Y = 0D;
			this.FAATPF___Z = 0D;
			this.FAATPF___2 = 0D;
			this.FAATPF___3 = 0D;
			this.FAAGLI___B = 0;
			this.FAAGLI___C = 0;
			this.FAAGLI___D = 0;
			this.FAAGLI___E = 0;
			this.FAATPF___9 = 0D;
			this.FAACAT___C = 0D;
			this.FAACAT___O = 0D;
			this.FAACAT___N = 0D;
			this.FAACAT___U = 0D;
			this.FAATPF___8 = 0D;
			this.FAACAT___P = 0D;
			this.FAACAT___Q = 0D;
			// Block times reset to "" and BLOCKDURATION to 0D, matching their NullValue settings.
			this.BLOCKTIMEOFF = "";
			this.BLOCKTIMEON = "";
			this.BLOCKDURATION = 0D;
			this.FAATPF___H = 0D;
			this.FAATPF___R = 0D;
			this.FAACREW___C = 0;
			this.FAACREW___L = 0;
			this.NAMEOFP2 = 0;
			this.DISTANCEFLOWN = 0;
			// The Boolean columns reset to false, the value their NullValue(false) attributes also
			// give a NULL column.
			this.BOOLSTUDENTFLYING = false;
			this.BOOLINSTRUCTORFLYING = false;
			this.BOOLFLYINGSOLO = false;
			this.BOOLLANDEDOFF = false;
			this.FAAMONEY___D = 0D;
			this.FAACAT___M = 0D;
			this.FAACREW___D = 0;
			this.FAACREW___E = 0;
			this.FAACREW___H = 0;
			this.FAACREW___O = 0;
			this.FAATPF___J = 0D;
			this.FAAMONEY___L = 0D;
			this.FAAMONEY___U = 0D;
			this.FAAMONEY___V = 0D;
			this.FAAMONEY___W = 0D;
			this.FAACAT___D = 0D;
			this.FAAMONEY___F = 0D;
			this.FAATPF___I = 0D;
			this.FAAINT___C = 0;
			this.FAAMONEY___P = 0D;
			this.FAAMONEY___Q = 0D;
			this.FAATPF___1 = 0D;
			this.FAATPF___7 = 0D;
			this.FAAMONEY___E = 0D;
			this.FAAMONEY___G = 0D;
			this.FAACAT___R = 0D;
			this.FAACAT___T = 0D;
			this.XCCANADA = 0D;
			this.FAAMONEY___N = 0D;
			this.FAATPF___4 = 0D;
			this.FAATPF___5 = 0D;
			this.FAAMONEY___M = 0D;
			this.FAACAT___S = 0D;
			this.FAATPF___N = 0D;
			this.FAAMONEY___I = 0D;
			this.FAATPF___K = 0D;
			this.FAAMONEY___K = 0D;
			this.FAAMONEY___R = 0D;
			this.FAAMONEY___S = 0D;
			this.FAACAT___H = 0D;
			this.FAATPF___6 = 0D;
			this.FAAMONEY___J = 0D;
			this.FAACAT___J = 0D;
			this.FAAINT___D = 0;
			this.FAAMONEY___X = 0D;
			this.FAAINT___E = 0;
			this.FAAMONEY___Y = 0D;
			this.FAAINT___F = 0;
			this.FAAINT___G = 0;
			this.FAAMONEY___H = 0D;
			this.FAAMONEY___T = 0D;
			this.CATCLASSPARADE = "";
			this.DUTYPERIODID = 0;
			this.HOLDERSOPERATINGCAPACITY = 0;
			this.LAUNCHTYPE = 0;
			this.SORTBY = 0;
			this.NAMEOFP1 = 0;
			this.FAACREW___M = 0;
			this.FAACAT___K = 0D;
			this.FAACAT___L = 0D;
			this.FAATPF___0 = 0D;
			this.NBLEGS = 0;
			// Airline and HandlingRole reset through their mixed-case properties. Their columns
			// are AIRLINE and HANDLINGROLE.
			this.Airline = 0;
			this.HandlingRole = 0;
			this.FAACAT___W = 0D;
			this.FAACAT___X = 0D;
			this.FAACAT___Y = 0D;
			this.FAACAT___Z = 0D;
			this.FAACAT___1 = 0D;
			this.FAACAT___2 = 0D;
			this.FAACAT___3 = 0D;
			// Every date offset returns to 0, which also matches what a NULL offset column reads
			// as.
			this.DEPARTURETIME_DATEOFFSET = 0;
			this.ARRIVALTIME_DATEOFFSET = 0;
			this.BLOCKTIMEOFF_DATEOFFSET = 0;
			this.BLOCKTIMEON_DATEOFFSET = 0;
			this.DUTYTIMESTART_DATEOFFSET = 0;
			this.DUTYTIMEFINISH_DATEOFFSET = 0;
			this.DSECOPILOT = 0D;
			this.NSECOPILOT = 0D;
			this.FAATEX___A = 0;
			this.FAATEX___B = 0;
			this.FAATEX___C = 0;
			this.FAATEX___D = 0;
			this.FAATEX___E = 0;
			this.FAABOOL___A = false;
			this.FAABOOL___B = false;
			this.FAABOOL___C = false;
			this.FAABOOL___D = false;
			this.FAABOOL___E = false;
			this.FAABOOL___F = false;
			this.FAABOOL___G = false;
			this.Holding = false;
			this.CourseTracking = false;
			this.NVGTAKEOFFS = 0;
			this.NVGLANDINGS = 0;
			this.NVGHOVERINGTASKS = 0;
			this.NVGDEPAREAARRTASKS = 0;
			this.NVGTRANSITIONINGTASKS = 0;
			this.NVGOPERATIONS = 0;
			this.FAACAT___4 = 0D;
			this.FAAINT___H = 0;
			this.FAAINT___I = 0;
			this.FAAINT___J = 0;
			this.FAAINT___K = 0;
			this.FAAINT___L = 0;
			this.FAAINT___M = 0;
			this.FAAINT___N = 0;
			this.FAAINT___O = 0;
			this.FAAINT___P = 0;
			this.FAAINT___Q = 0;
			this.FAAINT___R = 0;
			this.FAAINT___S = 0;
			this.FAAINT___T = 0;
			this.FAAINT___U = 0;
			this.FAAINT___V = 0;
			this.FAAINT___W = 0;
			this.FAAINT___X = 0;
			this.FAAINT___Y = 0;
			this.FAAINT___Z = 0;
			this.FAAINT___1 = 0;
			this.FAAINT___2 = 0;
			this.FAAINT___3 = 0;
			this.FAAINT___4 = 0;
			this.FAACAT___5 = 0D;
			this.FAACAT___6 = 0D;
			this.FAACAT___7 = 0D;
			this.FAACAT___8 = 0D;
			this.FAABOOL___H = false;
			this.FAABOOL___I = false;
			this.FAABOOL___J = false;
			this.FAABOOL___K = false;
			this.FAABOOL___L = false;
			this.FAABOOL___M = false;
			this.FAABOOL___N = false;
			this.FAABOOL___O = false;
			this.FAATEX___F = 0;
			this.FAATEX___G = 0;
			this.FAATEX___H = 0;
			this.FAATEX___I = 0;
			this.FAATEX___J = 0;
			this.FAATEX___K = 0;
			this.FAATEX___L = 0;
			this.FAATEX___M = 0;
			this.FAATEX___N = 0;
			this.FAATEX___O = 0;
			// FAACAT___9 is the last column reset, which keeps this list in step with the property
			// declarations and the XML writer.
			this.FAACAT___9 = 0D;
			// Returning the same instance lets a caller reset and then go on setting properties in
			// one expression. No copy is made.
			return this;
		}

		/// <summary>
		/// Marks this record's row as a prior-totals record. The method loads the same TTDTABLE row
		/// as a Flight object, sets its RecordType to RecordTypeHelper.PriorTotal and saves it
		/// through Flight. The lookup uses this object's ID, so it can only find a row stored under
		/// that XID. The change is made on the Flight copy: this TtdTable instance has no
		/// RecordType property, and its own fields are not reloaded.
		/// </summary>
		public void ConvertToPriorTotalsRecord()
		{
			// The SQL reads from TTDTABLE by XID, the same table and key this class maps, but
			// materialises the row as Flight. The id goes in as the named parameter @Id rather
			// than being concatenated into the text. For example, a record with ID 42 runs the
			// query with @Id bound to 42.
			Flight tmpFlight = CSDatabase.RunSingleQuery<Flight>("SELECT * FROM TTDTABLE WHERE XID=@Id",
				"@Id", this.ID);
			// RecordType exists only on Flight, which is why this step needs the Flight object
			// rather than this instance.
			tmpFlight.RecordType = RecordTypeHelper.PriorTotal;
			// Save goes through Flight's own mapping, so what it writes is decided by Flight, not
			// by the columns declared in this class.
			tmpFlight.Save();
		}
	}
}
