/*
 * Writes one record of the LOG table into XML. AppendAsChildToXmlElement builds a detached
 * DATAITEM element tagged WHAT="LOG" and gives it one child element per property, in the fixed
 * order the statements appear. Only when that element is complete does it attach it to the list
 * element the caller supplies. Each property value is turned into text by DataManager.ToXmlString
 * and wrapped into a node by DataManager.CreateTextNodeOrCDataSection, both working on the
 * caller's XmlDocument. The pWithLocalIDs flag decides whether the record's own local ID is
 * written, and it is passed on to the two-argument ToXmlString overload that a subset of
 * properties go through. The caller must supply a document that owns the target list element.
 */
using System.Collections.Generic;
using Vici.CoolStorage;
using CommonLibrary;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Dallatix.Core.DataModels
{
	// Persistent class for table: LOG
	public partial class Flight : CSObject<Flight, int>, IActionLoggable
	{
		/// <summary>
		/// Appends the current Flight instance as a DATAITEM child element to the given list element.
		/// </summary>
		/// <param name="pDocument">The document used to create the elements.</param>
		/// <param name="pObjectListElement">The element to which the Flight element is added.</param>
		/// <param name="pWithLocalIDs">Whether the local ID and local IDs of referenced objects are written.</param>
		/// <param name="pBlobList">List of blob entries.</param>
		public void AppendAsChildToXmlElement( XmlDocument pDocument, XmlElement pObjectListElement,
		                                                    bool pWithLocalIDs, List<(string,string,string)> pBlobList )
		{
			{
				// The DATAITEM element is created by pDocument but is not placed in any tree here.
				// It stays detached while all of its children are added, and it is attached to
				// pObjectListElement only at the very end of the method. Creating it from
				// pDocument is what later lets it join a list element owned by the same document.
				XmlElement iEl = pDocument.CreateElement("DATAITEM");
				// WHAT is the only attribute written on the record element, and its value matches
				// the table named in the class comment. Every column value goes into a child
				// element instead, so a consumer can tell the record kind from the attribute
				// without reading the children.
				iEl.SetAttribute("WHAT", "LOG");

				// One variable is reused for every column element. Reassigning it does not detach
				// or alter the element it held before, because AppendChild has already inserted
				// that element into iEl. Each later statement group starts by pointing the
				// variable at a freshly created element.
				XmlElement iChildElement = null;
				// The flag changes which element comes first. With pWithLocalIDs true, the first
				// two children are XID and then GLOBALID_OF_XID. With false, XID is skipped
				// entirely and GLOBALID_OF_XID is the first child, so anything that reads children
				// by position sees a shift of one between the two modes.
				if( pWithLocalIDs )
				{
					iChildElement = pDocument.CreateElement("XID");
					// The record's own ID is converted through the single-argument ToXmlString,
					// like the plain columns below. Its element is appended directly to the record
					// element before any column, which keeps it first whenever it is present.
					iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ID) ) );
					iEl.AppendChild(iChildElement);
				}
				
				// The global identifier is written whether or not local IDs are requested, so
				// every DATAITEM produced here carries an identifier. The element is named
				// GLOBALID_OF_XID, while the property it comes from is GLOBALID, so the name in
				// the output cannot be found by searching for the property name alone.
				iChildElement = pDocument.CreateElement("GLOBALID_OF_XID");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.GLOBALID) ) );
				iEl.AppendChild(iChildElement);
				// From here on every column follows the same three steps: create an element whose
				// name is the literal string, append one node holding the converted value, and
				// append that element to the record. The literal string, not the property name, is
				// what appears in the XML. To add a column, add all three steps; leaving out the
				// final AppendChild would build the node but never put it in the output.
				iChildElement = pDocument.CreateElement("FLIGHTDATE");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FLIGHTDATE) ) );
				iEl.AppendChild(iChildElement);
				// Each value is copied exactly as the property returns it. The method computes,
				// combines and checks nothing, so any derived or validated value must already be
				// in the property before this runs.
				iChildElement = pDocument.CreateElement("DSEINCOMMAND");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DSEINCOMMAND) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DSEPICUS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DSEPICUS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DSEP2");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DSEP2) ) );
				iEl.AppendChild(iChildElement);
				// SIMULATORTIME sits among the daytime columns because its statements are placed
				// here. The XML order is purely the order of these statement groups; it is not
				// sorted by name or grouped by meaning.
				iChildElement = pDocument.CreateElement("SIMULATORTIME");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.SIMULATORTIME) ) );
				iEl.AppendChild(iChildElement);
				// INSTRUCTORFLYING and the later BOOLINSTRUCTORFLYING are two separate properties
				// with separate elements. Editing one statement group never affects the other.
				iChildElement = pDocument.CreateElement("INSTRUCTORFLYING");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.INSTRUCTORFLYING) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DEPARTUREAIRPORT");
				// This is the first column converted through the ToXmlString overload that also
				// takes pWithLocalIDs, so its text may depend on the flag. For example,
				// serializing the same record twice, once with true and once with false, gives the
				// same text for every single-argument column, while this element's text can differ
				// between the two runs.
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DEPARTUREAIRPORT, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("ARRIVALAIRPORT");
				// ARRIVALAIRPORT uses the same flag-aware overload as DEPARTUREAIRPORT just above.
				// Keeping the pair on one overload means both airport elements react to
				// pWithLocalIDs in the same way.
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ARRIVALAIRPORT, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				// HOLDERSOPERATINGCAPACITY goes through the single-argument overload, so its text
				// does not depend on pWithLocalIDs.
				iChildElement = pDocument.CreateElement("HOLDERSOPERATINGCAPACITY");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.HOLDERSOPERATINGCAPACITY) ) );
				iEl.AppendChild(iChildElement);
				// C# picks the ToXmlString overload for each call at compile time from the
				// property's static type. If a property's declared type changes, the call can
				// quietly bind to a different overload and change the text written here, even
				// though this line stays the same.
				iChildElement = pDocument.CreateElement("LAUNCHTYPE");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.LAUNCHTYPE) ) );
				iEl.AppendChild(iChildElement);
				// FLIGHTNUMBER is converted without the flag. AIRLINEFLIGHTNUMBER, written much
				// later, is converted with it, so the two similar-looking columns do not behave
				// the same when local IDs are switched on or off.
				iChildElement = pDocument.CreateElement("FLIGHTNUMBER");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FLIGHTNUMBER) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("ACTYPE");
				// ACTYPE, ACREG and NAMEOFPIC, the three columns that follow, all pass
				// pWithLocalIDs, so their output follows the same flag that controls the XID
				// element.
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ACTYPE, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("ACREG");
				// ACREG uses the flag-aware overload, the same as ACTYPE on the line before.
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ACREG, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NAMEOFPIC");
				// NAMEOFPIC is flag-aware. The other name columns, NAMEOFP2 and NAMEOFP1, are
				// written far apart from it but also pass the flag.
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NAMEOFPIC, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				// DEPARTURETIME and ARRIVALTIME are written here as their own elements. Their
				// matching _DATEOFFSET columns come much later, after SCHEDULEID. The output keeps
				// each time and its offset as separate siblings rather than merging them into one
				// value, so a reader has to look up the offset by name.
				iChildElement = pDocument.CreateElement("DEPARTURETIME");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DEPARTURETIME) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("ARRIVALTIME");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ARRIVALTIME) ) );
				iEl.AppendChild(iChildElement);
				// TOTALFLIGHTTIME is written as stored. It is not recomputed from DEPARTURETIME
				// and ARRIVALTIME here, so a stored total that disagrees with those times is
				// copied out unchanged.
				iChildElement = pDocument.CreateElement("TOTALFLIGHTTIME");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.TOTALFLIGHTTIME) ) );
				iEl.AppendChild(iChildElement);
				// The takeoff and landing counts that follow are converted through the same
				// single-argument ToXmlString. How zero or a missing value is rendered is decided
				// entirely inside that helper.
				iChildElement = pDocument.CreateElement("DAYTAKEOFFS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DAYTAKEOFFS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DAYLANDINGS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DAYLANDINGS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NIGHTTAKEOFFS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NIGHTTAKEOFFS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NIGHTLANDINGS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NIGHTLANDINGS) ) );
				iEl.AppendChild(iChildElement);
				// The day and night groups of columns are each written separately, one element per
				// property. This block is not a loop, so every new column of a group needs its own
				// statement group in the place where it should appear.
				iChildElement = pDocument.CreateElement("DSEDUAL");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DSEDUAL) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DMEINCOMMAND");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DMEINCOMMAND) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DMEPICUS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DMEPICUS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DMECOPILOT");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DMECOPILOT) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DMEDUAL");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DMEDUAL) ) );
				iEl.AppendChild(iChildElement);
				// The night single-engine columns start here. Note that NSECOPILOT is not in this
				// run; it is written near the end, next to DSECOPILOT, right after LASTTOUCHED.
				iChildElement = pDocument.CreateElement("NSEINCOMMAND");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NSEINCOMMAND) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NSEPICUS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NSEPICUS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NSEDUAL");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NSEDUAL) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NSEP2");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NSEP2) ) );
				iEl.AppendChild(iChildElement);
				// The night multi-engine columns follow. NMEP2 is not next to them; it is written
				// later, beside DMEP2, after SIMINSTRUMENT.
				iChildElement = pDocument.CreateElement("NMEINCOMMAND");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NMEINCOMMAND) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NMEPICUS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NMEPICUS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NMECOPILOT");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NMECOPILOT) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NMEDUAL");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NMEDUAL) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("SIMULATORTYPE");
				// SIMULATORTYPE passes pWithLocalIDs, unlike SIMULATORTIME above, which is
				// converted without it.
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.SIMULATORTYPE, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("INSTRUMENTFLYING");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.INSTRUMENTFLYING) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("ANYOTHERFLYING");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ANYOTHERFLYING) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NAMEOFP2");
				// NAMEOFP2 is flag-aware. Its counterpart NAMEOFP1 is written hundreds of
				// statements later, just before FAACREW___M.
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NAMEOFP2, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DISTANCEFLOWN");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DISTANCEFLOWN) ) );
				iEl.AppendChild(iChildElement);
				// The four BOOL-prefixed columns run consecutively here. The FAABOOL columns are a
				// separate family written much further down.
				iChildElement = pDocument.CreateElement("BOOLSTUDENTFLYING");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BOOLSTUDENTFLYING) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("BOOLINSTRUCTORFLYING");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BOOLINSTRUCTORFLYING) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("BOOLFLYINGSOLO");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BOOLFLYINGSOLO) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("BOOLLANDEDOFF");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BOOLLANDEDOFF) ) );
				iEl.AppendChild(iChildElement);
				// NUMINSTRUMENTAPPROACHES is one of three approach-count columns. The others,
				// NUMPINSTRUMENTAPPROACHES and NUMNPINSTRUMENTAPPROACHES, appear later, and their
				// names differ by only one or two letters, so compare the element string and the
				// property carefully when editing any of them.
				iChildElement = pDocument.CreateElement("NUMINSTRUMENTAPPROACHES");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NUMINSTRUMENTAPPROACHES) ) );
				iEl.AppendChild(iChildElement);
				// NIGHTTIME, ACTUALINSTRUMENT and SIMINSTRUMENT are written as independent
				// elements. Nothing here makes them agree with the day or night columns above.
				iChildElement = pDocument.CreateElement("NIGHTTIME");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NIGHTTIME) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("ACTUALINSTRUMENT");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ACTUALINSTRUMENT) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("SIMINSTRUMENT");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.SIMINSTRUMENT) ) );
				iEl.AppendChild(iChildElement);
				// DMEP2 and NMEP2 are written together here, apart from the other day and night
				// multi-engine columns earlier.
				iChildElement = pDocument.CreateElement("DMEP2");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DMEP2) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NMEP2");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NMEP2) ) );
				iEl.AppendChild(iChildElement);
				// CATCLASSPARADE, FLIGHTDISTANCE and SORTBY are plain single-argument columns.
				// SORTBY is serialized like any other value, and nothing here orders records by
				// it.
				iChildElement = pDocument.CreateElement("CATCLASSPARADE");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.CATCLASSPARADE) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FLIGHTDISTANCE");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FLIGHTDISTANCE) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("SORTBY");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.SORTBY) ) );
				iEl.AppendChild(iChildElement);
				// DUTYDURATION and BLOCKDURATION are copied as stored. They are not derived from
				// DUTYTIMESTART, DUTYTIMEFINISH, BLOCKTIMEOFF or BLOCKTIMEON, which are written as
				// separate elements further down.
				iChildElement = pDocument.CreateElement("DUTYDURATION");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DUTYDURATION) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("BLOCKDURATION");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BLOCKDURATION) ) );
				iEl.AppendChild(iChildElement);
				// The FAATPF columns start here. Within this method, every FAATPF column uses the
				// single-argument overload. Their statements are spread across the method rather
				// than kept in suffix order; A, B, C, F and L come first here, and other suffixes
				// appear among unrelated columns later on.
				iChildElement = pDocument.CreateElement("FAATPF___A");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___A) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___B");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___B) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___C");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___C) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___F");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___F) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___L");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___L) ) );
				iEl.AppendChild(iChildElement);
				// The FAACAT columns begin here, and like FAATPF they are interleaved with other
				// columns. Every FAACAT call in this method omits pWithLocalIDs.
				iChildElement = pDocument.CreateElement("FAACAT___A");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___A) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___B");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___B) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___E");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___E) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___G");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___G) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___I");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___I) ) );
				iEl.AppendChild(iChildElement);
				// FAATPF___S sits between the FAACAT and FAAGLI runs. This again shows that a
				// family's members are found by searching for the element name, not by position.
				iChildElement = pDocument.CreateElement("FAATPF___S");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___S) ) );
				iEl.AppendChild(iChildElement);
				// FAAGLI___A through FAAGLI___E form the one run in this method where a family's
				// members are all written together in suffix order.
				iChildElement = pDocument.CreateElement("FAAGLI___A");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAGLI___A) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAGLI___B");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAGLI___B) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAGLI___C");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAGLI___C) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAGLI___D");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAGLI___D) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAGLI___E");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAGLI___E) ) );
				iEl.AppendChild(iChildElement);
				// DUTYTIMESTART and DUTYTIMEFINISH are written here. Their _DATEOFFSET companions
				// appear only after SCHEDULEID.
				iChildElement = pDocument.CreateElement("DUTYTIMESTART");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DUTYTIMESTART) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DUTYTIMEFINISH");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DUTYTIMEFINISH) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___9");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___9) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___N");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___N) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___V");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___V) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___D");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___D) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___M");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___M) ) );
				iEl.AppendChild(iChildElement);
				// NUMPINSTRUMENTAPPROACHES and NUMNPINSTRUMENTAPPROACHES are written one after the
				// other. Each maps to its own identically spelled property.
				iChildElement = pDocument.CreateElement("NUMPINSTRUMENTAPPROACHES");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NUMPINSTRUMENTAPPROACHES) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NUMNPINSTRUMENTAPPROACHES");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NUMNPINSTRUMENTAPPROACHES) ) );
				iEl.AppendChild(iChildElement);
				// This is the first FAACREW column. Every FAACREW statement in this method passes
				// pWithLocalIDs, so the whole family follows the local-ID flag, unlike the FAATPF,
				// FAACAT, FAAMONEY, FAAINT and FAABOOL families.
				iChildElement = pDocument.CreateElement("FAACREW___B");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___B, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___G");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___G, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				// AIRLINEFLIGHTNUMBER is sandwiched between FAACREW columns and, like them, passes
				// the flag.
				iChildElement = pDocument.CreateElement("AIRLINEFLIGHTNUMBER");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.AIRLINEFLIGHTNUMBER, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___A");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___A, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___E");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___E) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___G");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___G) ) );
				iEl.AppendChild(iChildElement);
				// NUMVISUALAPPROACHES and DUTYPERIODID are plain single-argument columns written
				// in the middle of the FAA families.
				iChildElement = pDocument.CreateElement("NUMVISUALAPPROACHES");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NUMVISUALAPPROACHES) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DUTYPERIODID");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DUTYPERIODID) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___O");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___O) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___P");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___P) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___T");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___T) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___U");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___U) ) );
				iEl.AppendChild(iChildElement);
				// The FAAMONEY columns start here. Within this method every FAAMONEY call uses the
				// single-argument overload. Their suffixes appear out of order across the file,
				// for example A, B, then C, O and later D.
				iChildElement = pDocument.CreateElement("FAAMONEY___A");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___A) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___B");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___B) ) );
				iEl.AppendChild(iChildElement);
				// Four FAACREW columns, F, N, J and K, are written consecutively here, all
				// flag-aware.
				iChildElement = pDocument.CreateElement("FAACREW___F");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___F, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___N");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___N, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___J");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___J, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___K");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___K, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				// The FAAINT columns start here with A and B. Later members such as C, D, E, F and
				// G are scattered, and H through 4 form one contiguous run near the end.
				iChildElement = pDocument.CreateElement("FAAINT___A");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___A) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___B");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___B) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___Q");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___Q) ) );
				iEl.AppendChild(iChildElement);
				// FAACREW___I is a lone flag-aware column between FAATPF___Q and FAAMONEY___C.
				iChildElement = pDocument.CreateElement("FAACREW___I");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___I, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___C");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___C) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___O");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___O) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___F");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___F) ) );
				iEl.AppendChild(iChildElement);
				// FAATPF___V through FAATPF___3 run consecutively, all without the flag.
				iChildElement = pDocument.CreateElement("FAATPF___V");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___V) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___W");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___W) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___X");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___X) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___Y");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___Y) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___Z");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___Z) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___2");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___2) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___3");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___3) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___C");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___C) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___O");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___O) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___U");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___U) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___8");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___8) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___P");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___P) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___Q");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___Q) ) );
				iEl.AppendChild(iChildElement);
				// BLOCKTIMEOFF and BLOCKTIMEON are written here as plain values. Their _DATEOFFSET
				// elements are emitted later, together with the other offsets.
				iChildElement = pDocument.CreateElement("BLOCKTIMEOFF");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BLOCKTIMEOFF) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("BLOCKTIMEON");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BLOCKTIMEON) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___H");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___H) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___R");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___R) ) );
				iEl.AppendChild(iChildElement);
				// FAACREW___C and FAACREW___L are flag-aware, as are D, E, H and O a few
				// statements below.
				iChildElement = pDocument.CreateElement("FAACREW___C");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___C, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___L");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___L, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___D");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___D) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___M");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___M) ) );
				iEl.AppendChild(iChildElement);
				// Four flag-aware FAACREW columns, D, E, H and O, are written in a row.
				iChildElement = pDocument.CreateElement("FAACREW___D");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___D, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___E");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___E, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___H");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___H, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___O");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___O, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___J");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___J) ) );
				iEl.AppendChild(iChildElement);
				// Another scattered stretch of FAAMONEY, FAACAT, FAATPF and FAAINT columns
				// follows. Each is a separate single-argument element.
				iChildElement = pDocument.CreateElement("FAAMONEY___L");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___L) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___U");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___U) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___V");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___V) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___W");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___W) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___D");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___D) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___F");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___F) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___I");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___I) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___C");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___C) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___P");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___P) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___Q");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___Q) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___1");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___1) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___7");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___7) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___E");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___E) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___G");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___G) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___R");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___R) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___T");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___T) ) );
				iEl.AppendChild(iChildElement);
				// XCCANADA is a plain column placed among the FAA families. Its position in the
				// output is set only by this statement's place in the sequence.
				iChildElement = pDocument.CreateElement("XCCANADA");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.XCCANADA) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___N");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___N) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___4");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___4) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___5");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___5) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___M");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___M) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___S");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___S) ) );
				iEl.AppendChild(iChildElement);
				// FAATPF___N, FAATPF___K and FAATPF___6 appear in this stretch, separated by
				// FAAMONEY and FAACAT columns.
				iChildElement = pDocument.CreateElement("FAATPF___N");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___N) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___I");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___I) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___K");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___K) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___K");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___K) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___R");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___R) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___S");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___S) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___H");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___H) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATPF___6");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___6) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___J");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___J) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___J");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___J) ) );
				iEl.AppendChild(iChildElement);
				// FAAINT___D through FAAINT___G alternate with FAAMONEY columns here rather than
				// forming a run.
				iChildElement = pDocument.CreateElement("FAAINT___D");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___D) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___X");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___X) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___E");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___E) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___Y");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___Y) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___F");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___F) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___G");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___G) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___H");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___H) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAMONEY___T");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAMONEY___T) ) );
				iEl.AppendChild(iChildElement);
				// NAMEOFP1 is flag-aware and is written next to FAACREW___M, which also passes the
				// flag.
				iChildElement = pDocument.CreateElement("NAMEOFP1");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NAMEOFP1, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACREW___M");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACREW___M, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___K");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___K) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___L");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___L) ) );
				iEl.AppendChild(iChildElement);
				// FAATPF___0 is the last FAATPF column written by this method.
				iChildElement = pDocument.CreateElement("FAATPF___0");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATPF___0) ) );
				iEl.AppendChild(iChildElement);
				// NBLEGS is a plain single-argument column.
				iChildElement = pDocument.CreateElement("NBLEGS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NBLEGS) ) );
				iEl.AppendChild(iChildElement);
				// The element is named AIRLINE but is filled from the Airline property, through
				// the flag-aware overload. The element name is upper case while the property name
				// is not, so a search on the property name does not find this element.
				iChildElement = pDocument.CreateElement("AIRLINE");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.Airline, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				// The @ prefix marks a verbatim identifier. On a name that is not a keyword it has
				// no effect, so this simply reads the HandlingRole property.
				iChildElement = pDocument.CreateElement("HANDLINGROLE");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.@HandlingRole) ) );
				iEl.AppendChild(iChildElement);
				// The @ on RecordType likewise changes nothing; the property is read through the
				// single-argument overload.
				iChildElement = pDocument.CreateElement("RECORDTYPE");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.@RecordType) ) );
				iEl.AppendChild(iChildElement);
				// FAACAT___W through FAACAT___3 form a contiguous run, all without the flag.
				iChildElement = pDocument.CreateElement("FAACAT___W");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___W) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___X");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___X) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___Y");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___Y) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___Z");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___Z) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___1");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___1) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___2");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___2) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___3");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___3) ) );
				iEl.AppendChild(iChildElement);
				// The element is named SCHEDULEID but is written from the Schedule property
				// through the flag-aware overload. The name and the property do not match, so
				// renaming either one needs care.
				iChildElement = pDocument.CreateElement("SCHEDULEID");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.Schedule, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				// The six _DATEOFFSET columns are written together here, each as its own sibling,
				// after all of the time columns they go with. Keeping them in this block means the
				// times and their offsets are never adjacent in the output.
				iChildElement = pDocument.CreateElement("DEPARTURETIME_DATEOFFSET");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DEPARTURETIME_DATEOFFSET) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("ARRIVALTIME_DATEOFFSET");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ARRIVALTIME_DATEOFFSET) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("BLOCKTIMEOFF_DATEOFFSET");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BLOCKTIMEOFF_DATEOFFSET) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("BLOCKTIMEON_DATEOFFSET");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.BLOCKTIMEON_DATEOFFSET) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DUTYTIMESTART_DATEOFFSET");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DUTYTIMESTART_DATEOFFSET) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("DUTYTIMEFINISH_DATEOFFSET");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DUTYTIMEFINISH_DATEOFFSET) ) );
				iEl.AppendChild(iChildElement);
				// FAATEX___A through FAATEX___E all pass pWithLocalIDs. Every FAATEX column in
				// this method is flag-aware, including F through O near the end.
				iChildElement = pDocument.CreateElement("FAATEX___A");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___A, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___B");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___B, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___C");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___C, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___D");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___D, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___E");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___E, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				// LASTTOUCHED is copied as the property currently holds it. This method writes the
				// value but does not set it.
				iChildElement = pDocument.CreateElement("LASTTOUCHED");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.LASTTOUCHED) ) );
				iEl.AppendChild(iChildElement);
				// DSECOPILOT and NSECOPILOT are written together here, apart from the day and
				// night single-engine columns near the top.
				iChildElement = pDocument.CreateElement("DSECOPILOT");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.DSECOPILOT) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NSECOPILOT");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NSECOPILOT) ) );
				iEl.AppendChild(iChildElement);
				// FAABOOL___A through FAABOOL___G are written consecutively without the flag. H
				// through O follow in a second run further down.
				iChildElement = pDocument.CreateElement("FAABOOL___A");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___A) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___B");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___B) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___C");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___C) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___D");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___D) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___E");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___E) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___F");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___F) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___G");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___G) ) );
				iEl.AppendChild(iChildElement);
				// The @ on Holding has no effect; this reads the Holding property through the
				// single-argument overload.
				iChildElement = pDocument.CreateElement("HOLDING");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.@Holding) ) );
				iEl.AppendChild(iChildElement);
				// CourseTracking is read as is; the element name is its upper-case form.
				iChildElement = pDocument.CreateElement("COURSETRACKING");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.CourseTracking) ) );
				iEl.AppendChild(iChildElement);
				// The six NVG columns run consecutively, all single-argument.
				iChildElement = pDocument.CreateElement("NVGTAKEOFFS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NVGTAKEOFFS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NVGLANDINGS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NVGLANDINGS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NVGHOVERINGTASKS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NVGHOVERINGTASKS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NVGDEPAREAARRTASKS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NVGDEPAREAARRTASKS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NVGTRANSITIONINGTASKS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NVGTRANSITIONINGTASKS) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("NVGOPERATIONS");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.NVGOPERATIONS) ) );
				iEl.AppendChild(iChildElement);
				// ImportIdentifier is written like any other value. Nothing here checks it for
				// duplicates or emptiness.
				iChildElement = pDocument.CreateElement("IMPORTIDENTIFIER");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.ImportIdentifier) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___4");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___4) ) );
				iEl.AppendChild(iChildElement);
				// FAAINT___H through FAAINT___4 form the longest contiguous run of any family in
				// this method, all single-argument.
				iChildElement = pDocument.CreateElement("FAAINT___H");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___H) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___I");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___I) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___J");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___J) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___K");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___K) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___L");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___L) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___M");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___M) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___N");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___N) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___O");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___O) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___P");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___P) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___Q");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___Q) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___R");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___R) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___S");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___S) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___T");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___T) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___U");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___U) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___V");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___V) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___W");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___W) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___X");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___X) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___Y");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___Y) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___Z");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___Z) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___1");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___1) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___2");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___2) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___3");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___3) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAAINT___4");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAAINT___4) ) );
				iEl.AppendChild(iChildElement);
				// CreatedAt is copied through the single-argument overload, and its element name
				// is the upper-case form of the property name.
				iChildElement = pDocument.CreateElement("CREATEDAT");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.CreatedAt) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___5");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___5) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___6");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___6) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___7");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___7) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAACAT___8");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___8) ) );
				iEl.AppendChild(iChildElement);
				// FAABOOL___H through FAABOOL___O continue the FAABOOL family after a long gap.
				iChildElement = pDocument.CreateElement("FAABOOL___H");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___H) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___I");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___I) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___J");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___J) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___K");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___K) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___L");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___L) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___M");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___M) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___N");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___N) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAABOOL___O");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAABOOL___O) ) );
				iEl.AppendChild(iChildElement);
				// FAATEX___F through FAATEX___O complete the flag-aware FAATEX family.
				iChildElement = pDocument.CreateElement("FAATEX___F");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___F, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___G");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___G, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___H");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___H, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___I");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___I, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___J");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___J, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___K");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___K, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___L");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___L, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___M");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___M, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___N");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___N, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				iChildElement = pDocument.CreateElement("FAATEX___O");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAATEX___O, pWithLocalIDs) ) );
				iEl.AppendChild(iChildElement);
				// FAACAT___9 is the last column. A column added after this statement group becomes
				// the final child of DATAITEM, and every existing child keeps its position.
				iChildElement = pDocument.CreateElement("FAACAT___9");
				iChildElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString(this.FAACAT___9) ) );
				iEl.AppendChild(iChildElement);

				// The finished record element is attached only here, as the last child of the list
				// element. If any earlier conversion throws, the exception leaves
				// pObjectListElement unchanged. Calling the method for several flights in turn
				// produces their DATAITEMs in call order, and calling it twice for the same flight
				// produces two elements. XmlNode.AppendChild throws ArgumentException when the
				// node was created by a different document, so pDocument must own
				// pObjectListElement.
				pObjectListElement.AppendChild(iEl);

			}
		}
	}
}
