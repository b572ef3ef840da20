/*
 * Turns one Flight into an XML fragment inside a caller-supplied XmlDocument.
 * AppendAsChildToXmlElement builds one DATAITEM element with a fixed WHAT attribute, gives it one
 * child element per property, and only at the end attaches it under the caller's list element.
 * Each value passes through DataManager.ToXmlString and is stored as a CDATA section. Text
 * formatting is therefore decided in one place, and the content is never entity-escaped. The
 * caller owns both the document and the list element, and repeated calls add items in call order.
 * Element names are fixed literals, and the order of children is exactly the order of the
 * statements below.
 */
using System.Xml;
using Vici.CoolStorage;
using NodaTime;

namespace Dallatix.Core.DataModels
{
    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {
        #region Generated CoolMapper Code

        /// <summary>
        /// Adds one DATAITEM to pObjectListElement per call, always with the same 200 child
        /// elements, because there is no branching anywhere in the body. Every flight therefore
        /// produces the same shape whatever its values. pObjectListElement must come from
        /// pDocument, because XmlDocument rejects appending a node created by another document with
        /// an ArgumentException. That check only fires at the final append, after all the building
        /// work is done. A null pDocument fails on the first statement, while a null
        /// pObjectListElement fails only at the end. Nothing looks for an existing item, so calling
        /// twice for one flight adds a second item.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            // The item is created in pDocument but stays detached until the last statement.
            // Because all children are built on this detached node, a ToXmlString call that throws
            // partway through leaves the caller's list element unchanged rather than holding a
            // half-filled item.
            XmlElement FlightListDataItemElement = pDocument.CreateElement("DATAITEM");
            // WHAT is set to the same literal value on every item, whatever the flight holds. A
            // reader can use it to tell these items apart from other DATAITEM elements that carry
            // a different WHAT value. On a freshly created element SetAttribute always adds a new
            // attribute rather than replacing one.
            FlightListDataItemElement.SetAttribute("WHAT", "LOG");

            // The GLOBALID property is written under the element name GLOBALID_OF_XID, not
            // GLOBALID, so anything reading this XML must look for that exact name. Only the
            // string passed to CreateElement reaches the output; the C# local variable name has no
            // effect. For that reason, renaming a local never changes the XML, but editing a
            // literal does.
            XmlElement GLOBALIDElement = pDocument.CreateElement("GLOBALID_OF_XID");
            // CreateCDataSection keeps the string verbatim. A value containing < or & is written
            // as-is inside <![CDATA[...]]> instead of as &lt; or &amp;. Which ToXmlString overload
            // runs is fixed at compile time by the declared type of the property. Changing a
            // property's type can therefore change its text here without any edit to this method.
            GLOBALIDElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            // AppendChild adds after the existing children, so this element becomes the first
            // child and each later block lands after the one before it. A consumer that reads
            // children by position depends on this statement order. Inserting a block anywhere
            // shifts the index of every block after it.
            FlightListDataItemElement.AppendChild(GLOBALIDElement);

            // FLIGHTDATE is written as its own element, separate from DEPARTURETIME and
            // ARRIVALTIME further down. Nothing here combines or cross-checks these values; each
            // is copied from its property independently.
            XmlElement FLIGHTDATEElement = pDocument.CreateElement("FLIGHTDATE");
            FLIGHTDATEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FLIGHTDATE)));
            FlightListDataItemElement.AppendChild(FLIGHTDATEElement);

            // The DSE-prefixed values are not written together: DSEINCOMMAND, DSEPICUS and DSEP2
            // come here, while DSEDUAL only comes after the take-off and landing counts. A reader
            // matching by element name is unaffected by this scattering, but one matching by index
            // must follow it exactly.
            XmlElement DSEINCOMMANDElement = pDocument.CreateElement("DSEINCOMMAND");
            DSEINCOMMANDElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DSEINCOMMAND)));
            FlightListDataItemElement.AppendChild(DSEINCOMMANDElement);

            XmlElement DSEPICUSElement = pDocument.CreateElement("DSEPICUS");
            DSEPICUSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DSEPICUS)));
            FlightListDataItemElement.AppendChild(DSEPICUSElement);

            XmlElement DSEP2Element = pDocument.CreateElement("DSEP2");
            DSEP2Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DSEP2)));
            FlightListDataItemElement.AppendChild(DSEP2Element);

            // SIMULATORTIME is written here, and SIMULATORTYPE is written much further down. The
            // output groups elements only by statement order, never by name similarity.
            XmlElement SIMULATORTIMEElement = pDocument.CreateElement("SIMULATORTIME");
            SIMULATORTIMEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SIMULATORTIME)));
            FlightListDataItemElement.AppendChild(SIMULATORTIMEElement);

            // INSTRUCTORFLYING here and BOOLINSTRUCTORFLYING later are two different properties
            // written to two different elements. Both always appear, so a reader should not assume
            // one stands in for the other.
            XmlElement INSTRUCTORFLYINGElement = pDocument.CreateElement("INSTRUCTORFLYING");
            INSTRUCTORFLYINGElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.INSTRUCTORFLYING)));
            FlightListDataItemElement.AppendChild(INSTRUCTORFLYINGElement);

            // Departure and arrival airports are adjacent and come before the time fields. Each is
            // a bare element with no attributes, so a consumer can pair them only by their element
            // names.
            XmlElement DEPARTUREAIRPORTElement = pDocument.CreateElement("DEPARTUREAIRPORT");
            DEPARTUREAIRPORTElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DEPARTUREAIRPORT)));
            FlightListDataItemElement.AppendChild(DEPARTUREAIRPORTElement);

            XmlElement ARRIVALAIRPORTElement = pDocument.CreateElement("ARRIVALAIRPORT");
            ARRIVALAIRPORTElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ARRIVALAIRPORT)));
            FlightListDataItemElement.AppendChild(ARRIVALAIRPORTElement);

            // HOLDERSOPERATINGCAPACITY and LAUNCHTYPE go out as whatever text ToXmlString returns
            // for their types. This method adds no mapping or lookup of its own between the
            // property value and the XML text.
            XmlElement HOLDERSOPERATINGCAPACITYElement = pDocument.CreateElement("HOLDERSOPERATINGCAPACITY");
            HOLDERSOPERATINGCAPACITYElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HOLDERSOPERATINGCAPACITY)));
            FlightListDataItemElement.AppendChild(HOLDERSOPERATINGCAPACITYElement);

            XmlElement LAUNCHTYPEElement = pDocument.CreateElement("LAUNCHTYPE");
            LAUNCHTYPEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.LAUNCHTYPE)));
            FlightListDataItemElement.AppendChild(LAUNCHTYPEElement);

            // FLIGHTNUMBER is written here, and AIRLINEFLIGHTNUMBER is written much later as a
            // separate element. Both are present in every item, even when one of them holds
            // nothing meaningful for a given flight.
            XmlElement FLIGHTNUMBERElement = pDocument.CreateElement("FLIGHTNUMBER");
            FLIGHTNUMBERElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FLIGHTNUMBER)));
            FlightListDataItemElement.AppendChild(FLIGHTNUMBERElement);

            XmlElement ACTYPEElement = pDocument.CreateElement("ACTYPE");
            ACTYPEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ACTYPE)));
            FlightListDataItemElement.AppendChild(ACTYPEElement);

            XmlElement ACREGElement = pDocument.CreateElement("ACREG");
            ACREGElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ACREG)));
            FlightListDataItemElement.AppendChild(ACREGElement);

            // The name fields are spread out: NAMEOFPIC comes here, NAMEOFP2 further down, and
            // NAMEOFP1 near the end of the item. Because they are CDATA, any markup characters in
            // these names stay literal.
            XmlElement NAMEOFPICElement = pDocument.CreateElement("NAMEOFPIC");
            NAMEOFPICElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NAMEOFPIC)));
            FlightListDataItemElement.AppendChild(NAMEOFPICElement);

            // DEPARTURETIME and ARRIVALTIME are written here, but their _DATEOFFSET companions are
            // written near the end of the item. A consumer that needs both halves of either pair
            // must read two elements that sit far apart.
            XmlElement DEPARTURETIMEElement = pDocument.CreateElement("DEPARTURETIME");
            DEPARTURETIMEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DEPARTURETIME)));
            FlightListDataItemElement.AppendChild(DEPARTURETIMEElement);

            XmlElement ARRIVALTIMEElement = pDocument.CreateElement("ARRIVALTIME");
            ARRIVALTIMEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ARRIVALTIME)));
            FlightListDataItemElement.AppendChild(ARRIVALTIMEElement);

            // TOTALFLIGHTTIME is copied from its property as stored. It is not derived from
            // DEPARTURETIME and ARRIVALTIME here, so whatever the property holds appears in the
            // output, whether or not it matches those two times.
            XmlElement TOTALFLIGHTTIMEElement = pDocument.CreateElement("TOTALFLIGHTTIME");
            TOTALFLIGHTTIMEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.TOTALFLIGHTTIME)));
            FlightListDataItemElement.AppendChild(TOTALFLIGHTTIMEElement);

            // The four take-off and landing counts are written as adjacent elements in a fixed
            // order: day take-offs, day landings, night take-offs, then night landings.
            XmlElement DAYTAKEOFFSElement = pDocument.CreateElement("DAYTAKEOFFS");
            DAYTAKEOFFSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DAYTAKEOFFS)));
            FlightListDataItemElement.AppendChild(DAYTAKEOFFSElement);

            XmlElement DAYLANDINGSElement = pDocument.CreateElement("DAYLANDINGS");
            DAYLANDINGSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DAYLANDINGS)));
            FlightListDataItemElement.AppendChild(DAYLANDINGSElement);

            XmlElement NIGHTTAKEOFFSElement = pDocument.CreateElement("NIGHTTAKEOFFS");
            NIGHTTAKEOFFSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NIGHTTAKEOFFS)));
            FlightListDataItemElement.AppendChild(NIGHTTAKEOFFSElement);

            XmlElement NIGHTLANDINGSElement = pDocument.CreateElement("NIGHTLANDINGS");
            NIGHTLANDINGSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NIGHTLANDINGS)));
            FlightListDataItemElement.AppendChild(NIGHTLANDINGSElement);

            // DSEDUAL follows the landing counts instead of sitting with the other DSE fields.
            // After it, the DME, NSE and NME groups are written in turn. DMEP2 and NMEP2 are split
            // off much further down, while NSEP2 closes its own group.
            XmlElement DSEDUALElement = pDocument.CreateElement("DSEDUAL");
            DSEDUALElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DSEDUAL)));
            FlightListDataItemElement.AppendChild(DSEDUALElement);

            XmlElement DMEINCOMMANDElement = pDocument.CreateElement("DMEINCOMMAND");
            DMEINCOMMANDElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMEINCOMMAND)));
            FlightListDataItemElement.AppendChild(DMEINCOMMANDElement);

            XmlElement DMEPICUSElement = pDocument.CreateElement("DMEPICUS");
            DMEPICUSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMEPICUS)));
            FlightListDataItemElement.AppendChild(DMEPICUSElement);

            XmlElement DMECOPILOTElement = pDocument.CreateElement("DMECOPILOT");
            DMECOPILOTElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMECOPILOT)));
            FlightListDataItemElement.AppendChild(DMECOPILOTElement);

            XmlElement DMEDUALElement = pDocument.CreateElement("DMEDUAL");
            DMEDUALElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMEDUAL)));
            FlightListDataItemElement.AppendChild(DMEDUALElement);

            // The NSE group is written in the order INCOMMAND, PICUS, DUAL, P2. This differs from
            // the DSE order near the top, so anything comparing the two groups should go by name.
            XmlElement NSEINCOMMANDElement = pDocument.CreateElement("NSEINCOMMAND");
            NSEINCOMMANDElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NSEINCOMMAND)));
            FlightListDataItemElement.AppendChild(NSEINCOMMANDElement);

            XmlElement NSEPICUSElement = pDocument.CreateElement("NSEPICUS");
            NSEPICUSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NSEPICUS)));
            FlightListDataItemElement.AppendChild(NSEPICUSElement);

            XmlElement NSEDUALElement = pDocument.CreateElement("NSEDUAL");
            NSEDUALElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NSEDUAL)));
            FlightListDataItemElement.AppendChild(NSEDUALElement);

            XmlElement NSEP2Element = pDocument.CreateElement("NSEP2");
            NSEP2Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NSEP2)));
            FlightListDataItemElement.AppendChild(NSEP2Element);

            // The NME group mirrors the DME group just above it: INCOMMAND, PICUS, COPILOT, DUAL.
            // Its P2 member is written later, just as DMEP2 is.
            XmlElement NMEINCOMMANDElement = pDocument.CreateElement("NMEINCOMMAND");
            NMEINCOMMANDElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMEINCOMMAND)));
            FlightListDataItemElement.AppendChild(NMEINCOMMANDElement);

            XmlElement NMEPICUSElement = pDocument.CreateElement("NMEPICUS");
            NMEPICUSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMEPICUS)));
            FlightListDataItemElement.AppendChild(NMEPICUSElement);

            XmlElement NMECOPILOTElement = pDocument.CreateElement("NMECOPILOT");
            NMECOPILOTElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMECOPILOT)));
            FlightListDataItemElement.AppendChild(NMECOPILOTElement);

            XmlElement NMEDUALElement = pDocument.CreateElement("NMEDUAL");
            NMEDUALElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMEDUAL)));
            FlightListDataItemElement.AppendChild(NMEDUALElement);

            // SIMULATORTYPE is written here, well apart from SIMULATORTIME near the top, even
            // though both come from the same flight.
            XmlElement SIMULATORTYPEElement = pDocument.CreateElement("SIMULATORTYPE");
            SIMULATORTYPEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SIMULATORTYPE)));
            FlightListDataItemElement.AppendChild(SIMULATORTYPEElement);

            XmlElement INSTRUMENTFLYINGElement = pDocument.CreateElement("INSTRUMENTFLYING");
            INSTRUMENTFLYINGElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.INSTRUMENTFLYING)));
            FlightListDataItemElement.AppendChild(INSTRUMENTFLYINGElement);

            XmlElement ANYOTHERFLYINGElement = pDocument.CreateElement("ANYOTHERFLYING");
            ANYOTHERFLYINGElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ANYOTHERFLYING)));
            FlightListDataItemElement.AppendChild(ANYOTHERFLYINGElement);

            XmlElement NAMEOFP2Element = pDocument.CreateElement("NAMEOFP2");
            NAMEOFP2Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NAMEOFP2)));
            FlightListDataItemElement.AppendChild(NAMEOFP2Element);

            // DISTANCEFLOWN here and FLIGHTDISTANCE further down are distinct properties written
            // to distinct elements. Each is copied as stored; neither is derived from or checked
            // against the other.
            XmlElement DISTANCEFLOWNElement = pDocument.CreateElement("DISTANCEFLOWN");
            DISTANCEFLOWNElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DISTANCEFLOWN)));
            FlightListDataItemElement.AppendChild(DISTANCEFLOWNElement);

            // The four BOOL-prefixed properties take the same ToXmlString path as every other
            // value. How true and false look in the XML is therefore set by that method's overload
            // for their type, not here.
            XmlElement BOOLSTUDENTFLYINGElement = pDocument.CreateElement("BOOLSTUDENTFLYING");
            BOOLSTUDENTFLYINGElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BOOLSTUDENTFLYING)));
            FlightListDataItemElement.AppendChild(BOOLSTUDENTFLYINGElement);

            XmlElement BOOLINSTRUCTORFLYINGElement = pDocument.CreateElement("BOOLINSTRUCTORFLYING");
            BOOLINSTRUCTORFLYINGElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BOOLINSTRUCTORFLYING)));
            FlightListDataItemElement.AppendChild(BOOLINSTRUCTORFLYINGElement);

            XmlElement BOOLFLYINGSOLOElement = pDocument.CreateElement("BOOLFLYINGSOLO");
            BOOLFLYINGSOLOElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BOOLFLYINGSOLO)));
            FlightListDataItemElement.AppendChild(BOOLFLYINGSOLOElement);

            XmlElement BOOLLANDEDOFFElement = pDocument.CreateElement("BOOLLANDEDOFF");
            BOOLLANDEDOFFElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BOOLLANDEDOFF)));
            FlightListDataItemElement.AppendChild(BOOLLANDEDOFFElement);

            // NUMINSTRUMENTAPPROACHES comes here. The NUMP and NUMNP approach counts and
            // NUMVISUALAPPROACHES follow later as separate elements. None of these counts is
            // summed into another or checked against another.
            XmlElement NUMINSTRUMENTAPPROACHESElement = pDocument.CreateElement("NUMINSTRUMENTAPPROACHES");
            NUMINSTRUMENTAPPROACHESElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NUMINSTRUMENTAPPROACHES)));
            FlightListDataItemElement.AppendChild(NUMINSTRUMENTAPPROACHESElement);

            // NIGHTTIME, ACTUALINSTRUMENT and SIMINSTRUMENT are written as three adjacent,
            // independent elements. This method copies each one and does not compute any of them
            // from the others.
            XmlElement NIGHTTIMEElement = pDocument.CreateElement("NIGHTTIME");
            NIGHTTIMEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NIGHTTIME)));
            FlightListDataItemElement.AppendChild(NIGHTTIMEElement);

            XmlElement ACTUALINSTRUMENTElement = pDocument.CreateElement("ACTUALINSTRUMENT");
            ACTUALINSTRUMENTElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ACTUALINSTRUMENT)));
            FlightListDataItemElement.AppendChild(ACTUALINSTRUMENTElement);

            XmlElement SIMINSTRUMENTElement = pDocument.CreateElement("SIMINSTRUMENT");
            SIMINSTRUMENTElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SIMINSTRUMENT)));
            FlightListDataItemElement.AppendChild(SIMINSTRUMENTElement);

            // DMEP2 and NMEP2 are written here, away from the rest of their DME and NME groups
            // higher up. Moving these two blocks up next to their groups would change the index of
            // every child in between.
            XmlElement DMEP2Element = pDocument.CreateElement("DMEP2");
            DMEP2Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMEP2)));
            FlightListDataItemElement.AppendChild(DMEP2Element);

            XmlElement NMEP2Element = pDocument.CreateElement("NMEP2");
            NMEP2Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMEP2)));
            FlightListDataItemElement.AppendChild(NMEP2Element);

            XmlElement CATCLASSPARADEElement = pDocument.CreateElement("CATCLASSPARADE");
            CATCLASSPARADEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.CATCLASSPARADE)));
            FlightListDataItemElement.AppendChild(CATCLASSPARADEElement);

            XmlElement FLIGHTDISTANCEElement = pDocument.CreateElement("FLIGHTDISTANCE");
            FLIGHTDISTANCEElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FLIGHTDISTANCE)));
            FlightListDataItemElement.AppendChild(FLIGHTDISTANCEElement);

            // SORTBY is written like any other data field. This method sorts nothing: the order of
            // items under pObjectListElement comes only from the order in which callers invoke it.
            XmlElement SORTBYElement = pDocument.CreateElement("SORTBY");
            SORTBYElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SORTBY)));
            FlightListDataItemElement.AppendChild(SORTBYElement);

            // DUTYDURATION and BLOCKDURATION are written as stored. Nothing here computes them
            // from the duty start and finish times, or the block off and on times, that are
            // written further down.
            XmlElement DUTYDURATIONElement = pDocument.CreateElement("DUTYDURATION");
            DUTYDURATIONElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYDURATION)));
            FlightListDataItemElement.AppendChild(DUTYDURATIONElement);

            XmlElement BLOCKDURATIONElement = pDocument.CreateElement("BLOCKDURATION");
            BLOCKDURATIONElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKDURATION)));
            FlightListDataItemElement.AppendChild(BLOCKDURATIONElement);

            // From here on, FAA-prefixed fields from several families are interleaved with named
            // fields in no sorted order. The families are FAATPF___, FAACAT___, FAAGLI___,
            // FAACREW___, FAAMONEY___, FAAINT___ and FAATEX___. Each field is written
            // unconditionally, so every item carries all of them whatever their values.
            XmlElement FAATPF___AElement = pDocument.CreateElement("FAATPF___A");
            FAATPF___AElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___A)));
            FlightListDataItemElement.AppendChild(FAATPF___AElement);

            XmlElement FAATPF___BElement = pDocument.CreateElement("FAATPF___B");
            FAATPF___BElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___B)));
            FlightListDataItemElement.AppendChild(FAATPF___BElement);

            XmlElement FAATPF___CElement = pDocument.CreateElement("FAATPF___C");
            FAATPF___CElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___C)));
            FlightListDataItemElement.AppendChild(FAATPF___CElement);

            XmlElement FAATPF___FElement = pDocument.CreateElement("FAATPF___F");
            FAATPF___FElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___F)));
            FlightListDataItemElement.AppendChild(FAATPF___FElement);

            XmlElement FAATPF___LElement = pDocument.CreateElement("FAATPF___L");
            FAATPF___LElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___L)));
            FlightListDataItemElement.AppendChild(FAATPF___LElement);

            XmlElement FAACAT___AElement = pDocument.CreateElement("FAACAT___A");
            FAACAT___AElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___A)));
            FlightListDataItemElement.AppendChild(FAACAT___AElement);

            XmlElement FAACAT___BElement = pDocument.CreateElement("FAACAT___B");
            FAACAT___BElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___B)));
            FlightListDataItemElement.AppendChild(FAACAT___BElement);

            XmlElement FAACAT___EElement = pDocument.CreateElement("FAACAT___E");
            FAACAT___EElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___E)));
            FlightListDataItemElement.AppendChild(FAACAT___EElement);

            XmlElement FAACAT___GElement = pDocument.CreateElement("FAACAT___G");
            FAACAT___GElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___G)));
            FlightListDataItemElement.AppendChild(FAACAT___GElement);

            XmlElement FAACAT___IElement = pDocument.CreateElement("FAACAT___I");
            FAACAT___IElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___I)));
            FlightListDataItemElement.AppendChild(FAACAT___IElement);

            XmlElement FAATPF___SElement = pDocument.CreateElement("FAATPF___S");
            FAATPF___SElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___S)));
            FlightListDataItemElement.AppendChild(FAATPF___SElement);

            // FAAGLI___ A to E are written as one contiguous run, as are FAATEX___ A to E at the
            // very end. The other FAA families are split across the method and mixed with
            // unrelated fields.
            XmlElement FAAGLI___AElement = pDocument.CreateElement("FAAGLI___A");
            FAAGLI___AElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___A)));
            FlightListDataItemElement.AppendChild(FAAGLI___AElement);

            XmlElement FAAGLI___BElement = pDocument.CreateElement("FAAGLI___B");
            FAAGLI___BElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___B)));
            FlightListDataItemElement.AppendChild(FAAGLI___BElement);

            XmlElement FAAGLI___CElement = pDocument.CreateElement("FAAGLI___C");
            FAAGLI___CElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___C)));
            FlightListDataItemElement.AppendChild(FAAGLI___CElement);

            XmlElement FAAGLI___DElement = pDocument.CreateElement("FAAGLI___D");
            FAAGLI___DElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___D)));
            FlightListDataItemElement.AppendChild(FAAGLI___DElement);

            XmlElement FAAGLI___EElement = pDocument.CreateElement("FAAGLI___E");
            FAAGLI___EElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___E)));
            FlightListDataItemElement.AppendChild(FAAGLI___EElement);

            // DUTYTIMESTART and DUTYTIMEFINISH are adjacent here. Their _DATEOFFSET companions are
            // written as a pair near the end, so a consumer must read four elements to get both
            // halves of both values.
            XmlElement DUTYTIMESTARTElement = pDocument.CreateElement("DUTYTIMESTART");
            DUTYTIMESTARTElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYTIMESTART)));
            FlightListDataItemElement.AppendChild(DUTYTIMESTARTElement);

            XmlElement DUTYTIMEFINISHElement = pDocument.CreateElement("DUTYTIMEFINISH");
            DUTYTIMEFINISHElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYTIMEFINISH)));
            FlightListDataItemElement.AppendChild(DUTYTIMEFINISHElement);

            // Digit-suffixed FAATPF___ elements such as 9 here appear among the letter-suffixed
            // ones in no numeric order. This holds for FAATPF___ 0 to 9 across the whole method.
            XmlElement FAATPF___9Element = pDocument.CreateElement("FAATPF___9");
            FAATPF___9Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___9)));
            FlightListDataItemElement.AppendChild(FAATPF___9Element);

            XmlElement FAACAT___NElement = pDocument.CreateElement("FAACAT___N");
            FAACAT___NElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___N)));
            FlightListDataItemElement.AppendChild(FAACAT___NElement);

            XmlElement FAACAT___VElement = pDocument.CreateElement("FAACAT___V");
            FAACAT___VElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___V)));
            FlightListDataItemElement.AppendChild(FAACAT___VElement);

            XmlElement FAATPF___DElement = pDocument.CreateElement("FAATPF___D");
            FAATPF___DElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___D)));
            FlightListDataItemElement.AppendChild(FAATPF___DElement);

            XmlElement FAATPF___MElement = pDocument.CreateElement("FAATPF___M");
            FAATPF___MElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___M)));
            FlightListDataItemElement.AppendChild(FAATPF___MElement);

            // NUMPINSTRUMENTAPPROACHES and NUMNPINSTRUMENTAPPROACHES are adjacent. Like the other
            // approach counts, each is written as stored and is not tied to
            // NUMINSTRUMENTAPPROACHES above.
            XmlElement NUMPINSTRUMENTAPPROACHESElement = pDocument.CreateElement("NUMPINSTRUMENTAPPROACHES");
            NUMPINSTRUMENTAPPROACHESElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NUMPINSTRUMENTAPPROACHES)));
            FlightListDataItemElement.AppendChild(NUMPINSTRUMENTAPPROACHESElement);

            XmlElement NUMNPINSTRUMENTAPPROACHESElement = pDocument.CreateElement("NUMNPINSTRUMENTAPPROACHES");
            NUMNPINSTRUMENTAPPROACHESElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NUMNPINSTRUMENTAPPROACHES)));
            FlightListDataItemElement.AppendChild(NUMNPINSTRUMENTAPPROACHESElement);

            XmlElement FAACREW___BElement = pDocument.CreateElement("FAACREW___B");
            FAACREW___BElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___B)));
            FlightListDataItemElement.AppendChild(FAACREW___BElement);

            XmlElement FAACREW___GElement = pDocument.CreateElement("FAACREW___G");
            FAACREW___GElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___G)));
            FlightListDataItemElement.AppendChild(FAACREW___GElement);

            // AIRLINEFLIGHTNUMBER sits between FAACREW___ elements, far from FLIGHTNUMBER. It is
            // its own element, and both always appear.
            XmlElement AIRLINEFLIGHTNUMBERElement = pDocument.CreateElement("AIRLINEFLIGHTNUMBER");
            AIRLINEFLIGHTNUMBERElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.AIRLINEFLIGHTNUMBER)));
            FlightListDataItemElement.AppendChild(AIRLINEFLIGHTNUMBERElement);

            XmlElement FAACREW___AElement = pDocument.CreateElement("FAACREW___A");
            FAACREW___AElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___A)));
            FlightListDataItemElement.AppendChild(FAACREW___AElement);

            XmlElement FAATPF___EElement = pDocument.CreateElement("FAATPF___E");
            FAATPF___EElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___E)));
            FlightListDataItemElement.AppendChild(FAATPF___EElement);

            XmlElement FAATPF___GElement = pDocument.CreateElement("FAATPF___G");
            FAATPF___GElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___G)));
            FlightListDataItemElement.AppendChild(FAATPF___GElement);

            XmlElement NUMVISUALAPPROACHESElement = pDocument.CreateElement("NUMVISUALAPPROACHES");
            NUMVISUALAPPROACHESElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NUMVISUALAPPROACHES)));
            FlightListDataItemElement.AppendChild(NUMVISUALAPPROACHESElement);

            // DUTYPERIODID is written through ToXmlString like plain data. No related record is
            // looked up or nested here, so the item carries only the text produced from the
            // property itself.
            XmlElement DUTYPERIODIDElement = pDocument.CreateElement("DUTYPERIODID");
            DUTYPERIODIDElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYPERIODID)));
            FlightListDataItemElement.AppendChild(DUTYPERIODIDElement);

            XmlElement FAATPF___OElement = pDocument.CreateElement("FAATPF___O");
            FAATPF___OElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___O)));
            FlightListDataItemElement.AppendChild(FAATPF___OElement);

            XmlElement FAATPF___PElement = pDocument.CreateElement("FAATPF___P");
            FAATPF___PElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___P)));
            FlightListDataItemElement.AppendChild(FAATPF___PElement);

            XmlElement FAATPF___TElement = pDocument.CreateElement("FAATPF___T");
            FAATPF___TElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___T)));
            FlightListDataItemElement.AppendChild(FAATPF___TElement);

            XmlElement FAATPF___UElement = pDocument.CreateElement("FAATPF___U");
            FAATPF___UElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___U)));
            FlightListDataItemElement.AppendChild(FAATPF___UElement);

            // The FAAMONEY___ family starts here. Its members are spread through the rest of the
            // method in no alphabetical order, running up to X and Y near the end.
            XmlElement FAAMONEY___AElement = pDocument.CreateElement("FAAMONEY___A");
            FAAMONEY___AElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___A)));
            FlightListDataItemElement.AppendChild(FAAMONEY___AElement);

            XmlElement FAAMONEY___BElement = pDocument.CreateElement("FAAMONEY___B");
            FAAMONEY___BElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___B)));
            FlightListDataItemElement.AppendChild(FAAMONEY___BElement);

            XmlElement FAACREW___FElement = pDocument.CreateElement("FAACREW___F");
            FAACREW___FElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___F)));
            FlightListDataItemElement.AppendChild(FAACREW___FElement);

            XmlElement FAACREW___NElement = pDocument.CreateElement("FAACREW___N");
            FAACREW___NElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___N)));
            FlightListDataItemElement.AppendChild(FAACREW___NElement);

            XmlElement FAACREW___JElement = pDocument.CreateElement("FAACREW___J");
            FAACREW___JElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___J)));
            FlightListDataItemElement.AppendChild(FAACREW___JElement);

            XmlElement FAACREW___KElement = pDocument.CreateElement("FAACREW___K");
            FAACREW___KElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___K)));
            FlightListDataItemElement.AppendChild(FAACREW___KElement);

            // FAAINT___ A and B are written together here. C, D, E, F and G follow later,
            // scattered among the FAAMONEY___ elements, so the family never forms one run.
            XmlElement FAAINT___AElement = pDocument.CreateElement("FAAINT___A");
            FAAINT___AElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___A)));
            FlightListDataItemElement.AppendChild(FAAINT___AElement);

            XmlElement FAAINT___BElement = pDocument.CreateElement("FAAINT___B");
            FAAINT___BElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___B)));
            FlightListDataItemElement.AppendChild(FAAINT___BElement);

            XmlElement FAATPF___QElement = pDocument.CreateElement("FAATPF___Q");
            FAATPF___QElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___Q)));
            FlightListDataItemElement.AppendChild(FAATPF___QElement);

            XmlElement FAACREW___IElement = pDocument.CreateElement("FAACREW___I");
            FAACREW___IElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___I)));
            FlightListDataItemElement.AppendChild(FAACREW___IElement);

            XmlElement FAAMONEY___CElement = pDocument.CreateElement("FAAMONEY___C");
            FAAMONEY___CElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___C)));
            FlightListDataItemElement.AppendChild(FAAMONEY___CElement);

            XmlElement FAAMONEY___OElement = pDocument.CreateElement("FAAMONEY___O");
            FAAMONEY___OElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___O)));
            FlightListDataItemElement.AppendChild(FAAMONEY___OElement);

            XmlElement FAACAT___FElement = pDocument.CreateElement("FAACAT___F");
            FAACAT___FElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___F)));
            FlightListDataItemElement.AppendChild(FAACAT___FElement);

            XmlElement FAATPF___VElement = pDocument.CreateElement("FAATPF___V");
            FAATPF___VElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___V)));
            FlightListDataItemElement.AppendChild(FAATPF___VElement);

            XmlElement FAATPF___WElement = pDocument.CreateElement("FAATPF___W");
            FAATPF___WElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___W)));
            FlightListDataItemElement.AppendChild(FAATPF___WElement);

            XmlElement FAATPF___XElement = pDocument.CreateElement("FAATPF___X");
            FAATPF___XElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___X)));
            FlightListDataItemElement.AppendChild(FAATPF___XElement);

            XmlElement FAATPF___YElement = pDocument.CreateElement("FAATPF___Y");
            FAATPF___YElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___Y)));
            FlightListDataItemElement.AppendChild(FAATPF___YElement);

            XmlElement FAATPF___ZElement = pDocument.CreateElement("FAATPF___Z");
            FAATPF___ZElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___Z)));
            FlightListDataItemElement.AppendChild(FAATPF___ZElement);

            XmlElement FAATPF___2Element = pDocument.CreateElement("FAATPF___2");
            FAATPF___2Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___2)));
            FlightListDataItemElement.AppendChild(FAATPF___2Element);

            XmlElement FAATPF___3Element = pDocument.CreateElement("FAATPF___3");
            FAATPF___3Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___3)));
            FlightListDataItemElement.AppendChild(FAATPF___3Element);

            XmlElement FAACAT___CElement = pDocument.CreateElement("FAACAT___C");
            FAACAT___CElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___C)));
            FlightListDataItemElement.AppendChild(FAACAT___CElement);

            XmlElement FAACAT___OElement = pDocument.CreateElement("FAACAT___O");
            FAACAT___OElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___O)));
            FlightListDataItemElement.AppendChild(FAACAT___OElement);

            XmlElement FAACAT___UElement = pDocument.CreateElement("FAACAT___U");
            FAACAT___UElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___U)));
            FlightListDataItemElement.AppendChild(FAACAT___UElement);

            XmlElement FAATPF___8Element = pDocument.CreateElement("FAATPF___8");
            FAATPF___8Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___8)));
            FlightListDataItemElement.AppendChild(FAATPF___8Element);

            XmlElement FAACAT___PElement = pDocument.CreateElement("FAACAT___P");
            FAACAT___PElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___P)));
            FlightListDataItemElement.AppendChild(FAACAT___PElement);

            XmlElement FAACAT___QElement = pDocument.CreateElement("FAACAT___Q");
            FAACAT___QElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___Q)));
            FlightListDataItemElement.AppendChild(FAACAT___QElement);

            // BLOCKTIMEOFF and BLOCKTIMEON are written here as a pair. Their _DATEOFFSET
            // companions come near the end, and BLOCKDURATION higher up is written independently
            // of all four.
            XmlElement BLOCKTIMEOFFElement = pDocument.CreateElement("BLOCKTIMEOFF");
            BLOCKTIMEOFFElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKTIMEOFF)));
            FlightListDataItemElement.AppendChild(BLOCKTIMEOFFElement);

            XmlElement BLOCKTIMEONElement = pDocument.CreateElement("BLOCKTIMEON");
            BLOCKTIMEONElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKTIMEON)));
            FlightListDataItemElement.AppendChild(BLOCKTIMEONElement);

            XmlElement FAATPF___HElement = pDocument.CreateElement("FAATPF___H");
            FAATPF___HElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___H)));
            FlightListDataItemElement.AppendChild(FAATPF___HElement);

            XmlElement FAATPF___RElement = pDocument.CreateElement("FAATPF___R");
            FAATPF___RElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___R)));
            FlightListDataItemElement.AppendChild(FAATPF___RElement);

            XmlElement FAACREW___CElement = pDocument.CreateElement("FAACREW___C");
            FAACREW___CElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___C)));
            FlightListDataItemElement.AppendChild(FAACREW___CElement);

            XmlElement FAACREW___LElement = pDocument.CreateElement("FAACREW___L");
            FAACREW___LElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___L)));
            FlightListDataItemElement.AppendChild(FAACREW___LElement);

            XmlElement FAAMONEY___DElement = pDocument.CreateElement("FAAMONEY___D");
            FAAMONEY___DElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___D)));
            FlightListDataItemElement.AppendChild(FAAMONEY___DElement);

            XmlElement FAACAT___MElement = pDocument.CreateElement("FAACAT___M");
            FAACAT___MElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___M)));
            FlightListDataItemElement.AppendChild(FAACAT___MElement);

            XmlElement FAACREW___DElement = pDocument.CreateElement("FAACREW___D");
            FAACREW___DElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___D)));
            FlightListDataItemElement.AppendChild(FAACREW___DElement);

            XmlElement FAACREW___EElement = pDocument.CreateElement("FAACREW___E");
            FAACREW___EElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___E)));
            FlightListDataItemElement.AppendChild(FAACREW___EElement);

            XmlElement FAACREW___HElement = pDocument.CreateElement("FAACREW___H");
            FAACREW___HElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___H)));
            FlightListDataItemElement.AppendChild(FAACREW___HElement);

            XmlElement FAACREW___OElement = pDocument.CreateElement("FAACREW___O");
            FAACREW___OElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___O)));
            FlightListDataItemElement.AppendChild(FAACREW___OElement);

            XmlElement FAATPF___JElement = pDocument.CreateElement("FAATPF___J");
            FAATPF___JElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___J)));
            FlightListDataItemElement.AppendChild(FAATPF___JElement);

            XmlElement FAAMONEY___LElement = pDocument.CreateElement("FAAMONEY___L");
            FAAMONEY___LElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___L)));
            FlightListDataItemElement.AppendChild(FAAMONEY___LElement);

            XmlElement FAAMONEY___UElement = pDocument.CreateElement("FAAMONEY___U");
            FAAMONEY___UElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___U)));
            FlightListDataItemElement.AppendChild(FAAMONEY___UElement);

            XmlElement FAAMONEY___VElement = pDocument.CreateElement("FAAMONEY___V");
            FAAMONEY___VElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___V)));
            FlightListDataItemElement.AppendChild(FAAMONEY___VElement);

            XmlElement FAAMONEY___WElement = pDocument.CreateElement("FAAMONEY___W");
            FAAMONEY___WElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___W)));
            FlightListDataItemElement.AppendChild(FAAMONEY___WElement);

            XmlElement FAACAT___DElement = pDocument.CreateElement("FAACAT___D");
            FAACAT___DElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___D)));
            FlightListDataItemElement.AppendChild(FAACAT___DElement);

            XmlElement FAAMONEY___FElement = pDocument.CreateElement("FAAMONEY___F");
            FAAMONEY___FElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___F)));
            FlightListDataItemElement.AppendChild(FAAMONEY___FElement);

            XmlElement FAATPF___IElement = pDocument.CreateElement("FAATPF___I");
            FAATPF___IElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___I)));
            FlightListDataItemElement.AppendChild(FAATPF___IElement);

            XmlElement FAAINT___CElement = pDocument.CreateElement("FAAINT___C");
            FAAINT___CElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___C)));
            FlightListDataItemElement.AppendChild(FAAINT___CElement);

            XmlElement FAAMONEY___PElement = pDocument.CreateElement("FAAMONEY___P");
            FAAMONEY___PElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___P)));
            FlightListDataItemElement.AppendChild(FAAMONEY___PElement);

            XmlElement FAAMONEY___QElement = pDocument.CreateElement("FAAMONEY___Q");
            FAAMONEY___QElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___Q)));
            FlightListDataItemElement.AppendChild(FAAMONEY___QElement);

            XmlElement FAATPF___1Element = pDocument.CreateElement("FAATPF___1");
            FAATPF___1Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___1)));
            FlightListDataItemElement.AppendChild(FAATPF___1Element);

            XmlElement FAATPF___7Element = pDocument.CreateElement("FAATPF___7");
            FAATPF___7Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___7)));
            FlightListDataItemElement.AppendChild(FAATPF___7Element);

            XmlElement FAAMONEY___EElement = pDocument.CreateElement("FAAMONEY___E");
            FAAMONEY___EElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___E)));
            FlightListDataItemElement.AppendChild(FAAMONEY___EElement);

            XmlElement FAAMONEY___GElement = pDocument.CreateElement("FAAMONEY___G");
            FAAMONEY___GElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___G)));
            FlightListDataItemElement.AppendChild(FAAMONEY___GElement);

            XmlElement FAACAT___RElement = pDocument.CreateElement("FAACAT___R");
            FAACAT___RElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___R)));
            FlightListDataItemElement.AppendChild(FAACAT___RElement);

            XmlElement FAACAT___TElement = pDocument.CreateElement("FAACAT___T");
            FAACAT___TElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___T)));
            FlightListDataItemElement.AppendChild(FAACAT___TElement);

            // XCCANADA sits among the FAA families but is a plain property like the named fields
            // at the top. It is serialized the same way as everything else, with no special
            // handling.
            XmlElement XCCANADAElement = pDocument.CreateElement("XCCANADA");
            XCCANADAElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.XCCANADA)));
            FlightListDataItemElement.AppendChild(XCCANADAElement);

            XmlElement FAAMONEY___NElement = pDocument.CreateElement("FAAMONEY___N");
            FAAMONEY___NElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___N)));
            FlightListDataItemElement.AppendChild(FAAMONEY___NElement);

            XmlElement FAATPF___4Element = pDocument.CreateElement("FAATPF___4");
            FAATPF___4Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___4)));
            FlightListDataItemElement.AppendChild(FAATPF___4Element);

            XmlElement FAATPF___5Element = pDocument.CreateElement("FAATPF___5");
            FAATPF___5Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___5)));
            FlightListDataItemElement.AppendChild(FAATPF___5Element);

            XmlElement FAAMONEY___MElement = pDocument.CreateElement("FAAMONEY___M");
            FAAMONEY___MElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___M)));
            FlightListDataItemElement.AppendChild(FAAMONEY___MElement);

            XmlElement FAACAT___SElement = pDocument.CreateElement("FAACAT___S");
            FAACAT___SElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___S)));
            FlightListDataItemElement.AppendChild(FAACAT___SElement);

            XmlElement FAATPF___NElement = pDocument.CreateElement("FAATPF___N");
            FAATPF___NElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___N)));
            FlightListDataItemElement.AppendChild(FAATPF___NElement);

            XmlElement FAAMONEY___IElement = pDocument.CreateElement("FAAMONEY___I");
            FAAMONEY___IElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___I)));
            FlightListDataItemElement.AppendChild(FAAMONEY___IElement);

            XmlElement FAATPF___KElement = pDocument.CreateElement("FAATPF___K");
            FAATPF___KElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___K)));
            FlightListDataItemElement.AppendChild(FAATPF___KElement);

            XmlElement FAAMONEY___KElement = pDocument.CreateElement("FAAMONEY___K");
            FAAMONEY___KElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___K)));
            FlightListDataItemElement.AppendChild(FAAMONEY___KElement);

            XmlElement FAAMONEY___RElement = pDocument.CreateElement("FAAMONEY___R");
            FAAMONEY___RElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___R)));
            FlightListDataItemElement.AppendChild(FAAMONEY___RElement);

            XmlElement FAAMONEY___SElement = pDocument.CreateElement("FAAMONEY___S");
            FAAMONEY___SElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___S)));
            FlightListDataItemElement.AppendChild(FAAMONEY___SElement);

            XmlElement FAACAT___HElement = pDocument.CreateElement("FAACAT___H");
            FAACAT___HElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___H)));
            FlightListDataItemElement.AppendChild(FAACAT___HElement);

            XmlElement FAATPF___6Element = pDocument.CreateElement("FAATPF___6");
            FAATPF___6Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___6)));
            FlightListDataItemElement.AppendChild(FAATPF___6Element);

            XmlElement FAAMONEY___JElement = pDocument.CreateElement("FAAMONEY___J");
            FAAMONEY___JElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___J)));
            FlightListDataItemElement.AppendChild(FAAMONEY___JElement);

            XmlElement FAACAT___JElement = pDocument.CreateElement("FAACAT___J");
            FAACAT___JElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___J)));
            FlightListDataItemElement.AppendChild(FAACAT___JElement);

            XmlElement FAAINT___DElement = pDocument.CreateElement("FAAINT___D");
            FAAINT___DElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___D)));
            FlightListDataItemElement.AppendChild(FAAINT___DElement);

            XmlElement FAAMONEY___XElement = pDocument.CreateElement("FAAMONEY___X");
            FAAMONEY___XElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___X)));
            FlightListDataItemElement.AppendChild(FAAMONEY___XElement);

            XmlElement FAAINT___EElement = pDocument.CreateElement("FAAINT___E");
            FAAINT___EElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___E)));
            FlightListDataItemElement.AppendChild(FAAINT___EElement);

            XmlElement FAAMONEY___YElement = pDocument.CreateElement("FAAMONEY___Y");
            FAAMONEY___YElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___Y)));
            FlightListDataItemElement.AppendChild(FAAMONEY___YElement);

            XmlElement FAAINT___FElement = pDocument.CreateElement("FAAINT___F");
            FAAINT___FElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___F)));
            FlightListDataItemElement.AppendChild(FAAINT___FElement);

            XmlElement FAAINT___GElement = pDocument.CreateElement("FAAINT___G");
            FAAINT___GElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___G)));
            FlightListDataItemElement.AppendChild(FAAINT___GElement);

            XmlElement FAAMONEY___HElement = pDocument.CreateElement("FAAMONEY___H");
            FAAMONEY___HElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___H)));
            FlightListDataItemElement.AppendChild(FAAMONEY___HElement);

            XmlElement FAAMONEY___TElement = pDocument.CreateElement("FAAMONEY___T");
            FAAMONEY___TElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___T)));
            FlightListDataItemElement.AppendChild(FAAMONEY___TElement);

            // NAMEOFP1 comes near the end, after NAMEOFPIC and NAMEOFP2, even though its name
            // suggests it belongs first. Readers matching by position must follow this actual
            // order.
            XmlElement NAMEOFP1Element = pDocument.CreateElement("NAMEOFP1");
            NAMEOFP1Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NAMEOFP1)));
            FlightListDataItemElement.AppendChild(NAMEOFP1Element);

            XmlElement FAACREW___MElement = pDocument.CreateElement("FAACREW___M");
            FAACREW___MElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___M)));
            FlightListDataItemElement.AppendChild(FAACREW___MElement);

            XmlElement FAACAT___KElement = pDocument.CreateElement("FAACAT___K");
            FAACAT___KElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___K)));
            FlightListDataItemElement.AppendChild(FAACAT___KElement);

            XmlElement FAACAT___LElement = pDocument.CreateElement("FAACAT___L");
            FAACAT___LElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___L)));
            FlightListDataItemElement.AppendChild(FAACAT___LElement);

            XmlElement FAATPF___0Element = pDocument.CreateElement("FAATPF___0");
            FAATPF___0Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___0)));
            FlightListDataItemElement.AppendChild(FAATPF___0Element);

            // NBLEGS is written as stored. This method does not count anything to produce it.
            XmlElement NBLEGSElement = pDocument.CreateElement("NBLEGS");
            NBLEGSElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NBLEGS)));
            FlightListDataItemElement.AppendChild(NBLEGSElement);

            // Airline starts a short run of properties with mixed-case C# names. Their element
            // names are upper-cased literals: AIRLINE, HANDLINGROLE and RECORDTYPE. XML names are
            // case-sensitive, so a reader must match these exact spellings, not the property
            // names.
            XmlElement AirlineElement = pDocument.CreateElement("AIRLINE");
            AirlineElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Airline)));
            FlightListDataItemElement.AppendChild(AirlineElement);

            XmlElement HandlingRoleElement = pDocument.CreateElement("HANDLINGROLE");
            HandlingRoleElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HandlingRole)));
            FlightListDataItemElement.AppendChild(HandlingRoleElement);

            XmlElement RecordTypeElement = pDocument.CreateElement("RECORDTYPE");
            RecordTypeElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.RecordType)));
            FlightListDataItemElement.AppendChild(RecordTypeElement);

            // FAACAT___ W to Z and 1 to 3 are written as a consecutive run here. Other FAACAT___
            // letters appear throughout the method, so a reader cannot assume one contiguous block
            // for that family.
            XmlElement FAACAT___WElement = pDocument.CreateElement("FAACAT___W");
            FAACAT___WElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___W)));
            FlightListDataItemElement.AppendChild(FAACAT___WElement);

            XmlElement FAACAT___XElement = pDocument.CreateElement("FAACAT___X");
            FAACAT___XElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___X)));
            FlightListDataItemElement.AppendChild(FAACAT___XElement);

            XmlElement FAACAT___YElement = pDocument.CreateElement("FAACAT___Y");
            FAACAT___YElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___Y)));
            FlightListDataItemElement.AppendChild(FAACAT___YElement);

            XmlElement FAACAT___ZElement = pDocument.CreateElement("FAACAT___Z");
            FAACAT___ZElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___Z)));
            FlightListDataItemElement.AppendChild(FAACAT___ZElement);

            XmlElement FAACAT___1Element = pDocument.CreateElement("FAACAT___1");
            FAACAT___1Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___1)));
            FlightListDataItemElement.AppendChild(FAACAT___1Element);

            XmlElement FAACAT___2Element = pDocument.CreateElement("FAACAT___2");
            FAACAT___2Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___2)));
            FlightListDataItemElement.AppendChild(FAACAT___2Element);

            XmlElement FAACAT___3Element = pDocument.CreateElement("FAACAT___3");
            FAACAT___3Element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___3)));
            FlightListDataItemElement.AppendChild(FAACAT___3Element);

            // The Schedule property is written under SCHEDULEID. Apart from GLOBALID_OF_XID, this
            // is the only element whose name does not match its property's name once upper-cased.
            // The text is whatever ToXmlString returns for the property's type; nothing is
            // resolved or validated here.
            XmlElement ScheduleElement = pDocument.CreateElement("SCHEDULEID");
            ScheduleElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Schedule)));
            FlightListDataItemElement.AppendChild(ScheduleElement);

            // The six _DATEOFFSET values are written as one contiguous run in the order departure,
            // arrival, block off, block on, duty start, duty finish. Each is a sibling element,
            // not an attribute or child of the time element it goes with.
            XmlElement DEPARTURETIME_DATEOFFSETElement = pDocument.CreateElement("DEPARTURETIME_DATEOFFSET");
            DEPARTURETIME_DATEOFFSETElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DEPARTURETIME_DATEOFFSET)));
            FlightListDataItemElement.AppendChild(DEPARTURETIME_DATEOFFSETElement);

            XmlElement ARRIVALTIME_DATEOFFSETElement = pDocument.CreateElement("ARRIVALTIME_DATEOFFSET");
            ARRIVALTIME_DATEOFFSETElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ARRIVALTIME_DATEOFFSET)));
            FlightListDataItemElement.AppendChild(ARRIVALTIME_DATEOFFSETElement);

            XmlElement BLOCKTIMEOFF_DATEOFFSETElement = pDocument.CreateElement("BLOCKTIMEOFF_DATEOFFSET");
            BLOCKTIMEOFF_DATEOFFSETElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKTIMEOFF_DATEOFFSET)));
            FlightListDataItemElement.AppendChild(BLOCKTIMEOFF_DATEOFFSETElement);

            XmlElement BLOCKTIMEON_DATEOFFSETElement = pDocument.CreateElement("BLOCKTIMEON_DATEOFFSET");
            BLOCKTIMEON_DATEOFFSETElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKTIMEON_DATEOFFSET)));
            FlightListDataItemElement.AppendChild(BLOCKTIMEON_DATEOFFSETElement);

            XmlElement DUTYTIMESTART_DATEOFFSETElement = pDocument.CreateElement("DUTYTIMESTART_DATEOFFSET");
            DUTYTIMESTART_DATEOFFSETElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYTIMESTART_DATEOFFSET)));
            FlightListDataItemElement.AppendChild(DUTYTIMESTART_DATEOFFSETElement);

            XmlElement DUTYTIMEFINISH_DATEOFFSETElement = pDocument.CreateElement("DUTYTIMEFINISH_DATEOFFSET");
            DUTYTIMEFINISH_DATEOFFSETElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYTIMEFINISH_DATEOFFSET)));
            FlightListDataItemElement.AppendChild(DUTYTIMEFINISH_DATEOFFSETElement);

            // FAATEX___ A to E close the FAA fields as a contiguous run. Like every other element,
            // they are present in every item whatever their values.
            XmlElement FAATEX___AElement = pDocument.CreateElement("FAATEX___A");
            FAATEX___AElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATEX___A)));
            FlightListDataItemElement.AppendChild(FAATEX___AElement);

            XmlElement FAATEX___BElement = pDocument.CreateElement("FAATEX___B");
            FAATEX___BElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATEX___B)));
            FlightListDataItemElement.AppendChild(FAATEX___BElement);

            XmlElement FAATEX___CElement = pDocument.CreateElement("FAATEX___C");
            FAATEX___CElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATEX___C)));
            FlightListDataItemElement.AppendChild(FAATEX___CElement);

            XmlElement FAATEX___DElement = pDocument.CreateElement("FAATEX___D");
            FAATEX___DElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATEX___D)));
            FlightListDataItemElement.AppendChild(FAATEX___DElement);

            XmlElement FAATEX___EElement = pDocument.CreateElement("FAATEX___E");
            FAATEX___EElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATEX___E)));
            FlightListDataItemElement.AppendChild(FAATEX___EElement);

            // LASTTOUCHED is the final child of every item. It is copied from the property as
            // stored, and building this XML does not change it.
            XmlElement LASTTOUCHEDElement = pDocument.CreateElement("LASTTOUCHED");
            LASTTOUCHEDElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.LASTTOUCHED)));
            FlightListDataItemElement.AppendChild(LASTTOUCHEDElement);

            // Only this final append makes the item visible under pObjectListElement, placing it
            // after any children the list already holds. With three items already present, for
            // example, this one becomes the fourth. Here XmlDocument also checks that the list
            // element and the new item share a document, and that check throws if they do not.
            pObjectListElement.AppendChild(FlightListDataItemElement);
        }

        #endregion
    }
}
