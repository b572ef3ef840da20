/*
 * Maps rows of the TTDTABLE table onto a CoolStorage object and gives a loaded record four
 * operations. Each property reads and writes one column through GetField and SetField.
 * EnsureListedIn files the record in a caller's dictionary under its GLOBALID.
 * AppendAsChildToXmlElement writes each mapped value except ID into a DATAITEM element under a
 * parent element the caller supplies. PopulateDefaultValues resets the data properties to the
 * values their NullValue attributes name, and ConvertToPriorTotalsRecord rereads the stored row by
 * ID as a Flight and saves it with a new RecordType. The property list, the XML writer and the
 * reset method all keep the same field order, so a new column must be added in all three places to
 * stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Binds the class to the TTDTABLE table through MapTo. The generic arguments of CSObject are
    /// the class itself and Int32, the type of the identity key that ID exposes. The class declares
    /// no fields of its own. Each property keeps its value in the base object under a string key
    /// and reaches it only through GetField and SetField.
    /// </summary>
    [MapTo("TTDTABLE")]
    public class TtdTable : CSObject<TtdTable, Int32>, IActionLoggable
    {
        /// <summary>
        /// Adds nothing to the base constructor. A new instance reports whatever values the base
        /// object starts with until a setter or PopulateDefaultValues writes them.
        /// </summary>
        public TtdTable() : base() { }

        /// <summary>
        /// Files this record in the caller's map under its GLOBALID, unless an object is already
        /// stored under that key. The first object filed for a key wins: if "G1" already maps to
        /// record A, calling this on record B whose GLOBALID is also "G1" leaves A in place and B
        /// out of the map. Calling it again on the same record changes nothing. Key equality
        /// follows the comparer the caller built the dictionary with. A null GLOBALID makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public void EnsureListedIn(Dictionary<String, IActionLoggable> pObjectListDictionary)
        {
            // Tests before writing because the indexer assignment below would replace an existing
            // entry, and Dictionary.Add would throw ArgumentException on a duplicate key. Testing
            // first keeps the earlier entry and raises nothing.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
                pObjectListDictionary[GLOBALID] = this;
        }

        /// <summary>
        /// Writes this record as one DATAITEM element and attaches it as the last child of
        /// pObjectListElement. Each mapped property except ID becomes a child element holding one
        /// CDATA section, with the text DataManager.ToXmlString returns for its value, in property
        /// declaration order. pDocument must be the document that owns pObjectListElement, because
        /// XmlNode.AppendChild throws ArgumentException for a node created by another document. Two
        /// calls for the same record append two DATAITEM elements; nothing here looks for an
        /// earlier one.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            // Built detached from the tree and attached only at the very end. If any ToXmlString
            // call throws midway, pObjectListElement is left without a partial record.
            XmlElement tRecordElement = pDocument.CreateElement("DATAITEM");
            // The WHAT attribute holds the constant TTDTABLE, the same name as the mapped table,
            // so each DATAITEM element states which table its child elements come from.
            tRecordElement.SetAttribute("WHAT", "TTDTABLE");

            // Named after the column GLOBALID_OF_XID, not the property GLOBALID. Throughout this
            // method element names follow the MapTo column names, which is why the Airline and
            // HandlingRole properties come out as AIRLINE and HANDLINGROLE.
            XmlElement tGlobalIdOfXidElement = pDocument.CreateElement("GLOBALID_OF_XID");
            // A CDATA section keeps characters such as < and & literal instead of escaping them as
            // entities, so the output holds the text exactly as ToXmlString produced it.
            tGlobalIdOfXidElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            tRecordElement.AppendChild(tGlobalIdOfXidElement);

            // From here on each local XmlElement has the same name as the property it writes, and
            // inside this method that local hides the property. That is why every value argument
            // is written as this.NAME. Without the qualifier the name would mean the local
            // element, and the call would receive the XmlElement instead of the column value.
            XmlElement FLIGHTDATE = pDocument.CreateElement("FLIGHTDATE");
            // FLIGHTDATE is a DateTime? and is null when no date is stored, so ToXmlString
            // receives a nullable value here. The other calls pass Int32, Double, String or
            // Boolean values.
            FLIGHTDATE.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FLIGHTDATE)));
            tRecordElement.AppendChild(FLIGHTDATE);
            XmlElement ACTYPE = pDocument.CreateElement("ACTYPE");
            ACTYPE.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ACTYPE)));
            tRecordElement.AppendChild(ACTYPE);
            XmlElement ACREG = pDocument.CreateElement("ACREG");
            ACREG.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ACREG)));
            tRecordElement.AppendChild(ACREG);
            XmlElement DEPARTUREAIRPORT = pDocument.CreateElement("DEPARTUREAIRPORT");
            DEPARTUREAIRPORT.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DEPARTUREAIRPORT)));
            tRecordElement.AppendChild(DEPARTUREAIRPORT);
            XmlElement ARRIVALAIRPORT = pDocument.CreateElement("ARRIVALAIRPORT");
            ARRIVALAIRPORT.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ARRIVALAIRPORT)));
            tRecordElement.AppendChild(ARRIVALAIRPORT);
            // Double values such as TOTALFLIGHTTIME go through the same call with no rounding or
            // formatting in this method. How a value like 1.5 is spelled in the output is decided
            // inside ToXmlString.
            XmlElement TOTALFLIGHTTIME = pDocument.CreateElement("TOTALFLIGHTTIME");
            TOTALFLIGHTTIME.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.TOTALFLIGHTTIME)));
            tRecordElement.AppendChild(TOTALFLIGHTTIME);
            XmlElement FAACAT___A = pDocument.CreateElement("FAACAT___A");
            FAACAT___A.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___A)));
            tRecordElement.AppendChild(FAACAT___A);
            XmlElement FAACAT___B = pDocument.CreateElement("FAACAT___B");
            FAACAT___B.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___B)));
            tRecordElement.AppendChild(FAACAT___B);
            XmlElement FAATPF___A = pDocument.CreateElement("FAATPF___A");
            FAATPF___A.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___A)));
            tRecordElement.AppendChild(FAATPF___A);
            XmlElement FAATPF___B = pDocument.CreateElement("FAATPF___B");
            FAATPF___B.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___B)));
            tRecordElement.AppendChild(FAATPF___B);
            XmlElement FAATPF___C = pDocument.CreateElement("FAATPF___C");
            FAATPF___C.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___C)));
            tRecordElement.AppendChild(FAATPF___C);
            XmlElement FAATPF___F = pDocument.CreateElement("FAATPF___F");
            FAATPF___F.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___F)));
            tRecordElement.AppendChild(FAATPF___F);
            XmlElement FAATPF___L = pDocument.CreateElement("FAATPF___L");
            FAATPF___L.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___L)));
            tRecordElement.AppendChild(FAATPF___L);
            // DAYTAKEOFFS and the other Int32 properties pass straight through as whole numbers;
            // the method treats every type alike and leaves all conversion to ToXmlString.
            XmlElement DAYTAKEOFFS = pDocument.CreateElement("DAYTAKEOFFS");
            DAYTAKEOFFS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DAYTAKEOFFS)));
            tRecordElement.AppendChild(DAYTAKEOFFS);
            XmlElement DAYLANDINGS = pDocument.CreateElement("DAYLANDINGS");
            DAYLANDINGS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DAYLANDINGS)));
            tRecordElement.AppendChild(DAYLANDINGS);
            XmlElement NIGHTTAKEOFFS = pDocument.CreateElement("NIGHTTAKEOFFS");
            NIGHTTAKEOFFS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NIGHTTAKEOFFS)));
            tRecordElement.AppendChild(NIGHTTAKEOFFS);
            XmlElement NIGHTLANDINGS = pDocument.CreateElement("NIGHTLANDINGS");
            NIGHTLANDINGS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NIGHTLANDINGS)));
            tRecordElement.AppendChild(NIGHTLANDINGS);
            XmlElement NUMINSTRUMENTAPPROACHES = pDocument.CreateElement("NUMINSTRUMENTAPPROACHES");
            NUMINSTRUMENTAPPROACHES.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NUMINSTRUMENTAPPROACHES)));
            tRecordElement.AppendChild(NUMINSTRUMENTAPPROACHES);
            XmlElement NIGHTTIME = pDocument.CreateElement("NIGHTTIME");
            NIGHTTIME.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NIGHTTIME)));
            tRecordElement.AppendChild(NIGHTTIME);
            XmlElement ACTUALINSTRUMENT = pDocument.CreateElement("ACTUALINSTRUMENT");
            ACTUALINSTRUMENT.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ACTUALINSTRUMENT)));
            tRecordElement.AppendChild(ACTUALINSTRUMENT);
            XmlElement SIMINSTRUMENT = pDocument.CreateElement("SIMINSTRUMENT");
            SIMINSTRUMENT.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SIMINSTRUMENT)));
            tRecordElement.AppendChild(SIMINSTRUMENT);
            XmlElement SIMULATORTIME = pDocument.CreateElement("SIMULATORTIME");
            SIMULATORTIME.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SIMULATORTIME)));
            tRecordElement.AppendChild(SIMULATORTIME);
            XmlElement FAACREW___A = pDocument.CreateElement("FAACREW___A");
            FAACREW___A.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___A)));
            tRecordElement.AppendChild(FAACREW___A);
            XmlElement FAACREW___B = pDocument.CreateElement("FAACREW___B");
            FAACREW___B.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___B)));
            tRecordElement.AppendChild(FAACREW___B);
            XmlElement FLIGHTNUMBER = pDocument.CreateElement("FLIGHTNUMBER");
            FLIGHTNUMBER.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FLIGHTNUMBER)));
            tRecordElement.AppendChild(FLIGHTNUMBER);
            XmlElement NAMEOFPIC = pDocument.CreateElement("NAMEOFPIC");
            NAMEOFPIC.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NAMEOFPIC)));
            tRecordElement.AppendChild(NAMEOFPIC);
            // DEPARTURETIME is a string column, so ToXmlString receives the stored text unchanged,
            // or an empty string when the column reads as NULL through its NullValue attribute.
            XmlElement DEPARTURETIME = pDocument.CreateElement("DEPARTURETIME");
            DEPARTURETIME.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DEPARTURETIME)));
            tRecordElement.AppendChild(DEPARTURETIME);
            XmlElement ARRIVALTIME = pDocument.CreateElement("ARRIVALTIME");
            ARRIVALTIME.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ARRIVALTIME)));
            tRecordElement.AppendChild(ARRIVALTIME);
            XmlElement DSEINCOMMAND = pDocument.CreateElement("DSEINCOMMAND");
            DSEINCOMMAND.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DSEINCOMMAND)));
            tRecordElement.AppendChild(DSEINCOMMAND);
            XmlElement DSEPICUS = pDocument.CreateElement("DSEPICUS");
            DSEPICUS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DSEPICUS)));
            tRecordElement.AppendChild(DSEPICUS);
            XmlElement DSEDUAL = pDocument.CreateElement("DSEDUAL");
            DSEDUAL.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DSEDUAL)));
            tRecordElement.AppendChild(DSEDUAL);
            XmlElement DSEP2 = pDocument.CreateElement("DSEP2");
            DSEP2.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DSEP2)));
            tRecordElement.AppendChild(DSEP2);
            XmlElement DMEINCOMMAND = pDocument.CreateElement("DMEINCOMMAND");
            DMEINCOMMAND.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMEINCOMMAND)));
            tRecordElement.AppendChild(DMEINCOMMAND);
            XmlElement DMEPICUS = pDocument.CreateElement("DMEPICUS");
            DMEPICUS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMEPICUS)));
            tRecordElement.AppendChild(DMEPICUS);
            XmlElement DMECOPILOT = pDocument.CreateElement("DMECOPILOT");
            DMECOPILOT.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMECOPILOT)));
            tRecordElement.AppendChild(DMECOPILOT);
            XmlElement DMEDUAL = pDocument.CreateElement("DMEDUAL");
            DMEDUAL.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMEDUAL)));
            tRecordElement.AppendChild(DMEDUAL);
            XmlElement NSEINCOMMAND = pDocument.CreateElement("NSEINCOMMAND");
            NSEINCOMMAND.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NSEINCOMMAND)));
            tRecordElement.AppendChild(NSEINCOMMAND);
            XmlElement NSEPICUS = pDocument.CreateElement("NSEPICUS");
            NSEPICUS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NSEPICUS)));
            tRecordElement.AppendChild(NSEPICUS);
            XmlElement NSEDUAL = pDocument.CreateElement("NSEDUAL");
            NSEDUAL.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NSEDUAL)));
            tRecordElement.AppendChild(NSEDUAL);
            XmlElement NSEP2 = pDocument.CreateElement("NSEP2");
            NSEP2.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NSEP2)));
            tRecordElement.AppendChild(NSEP2);
            XmlElement NMEINCOMMAND = pDocument.CreateElement("NMEINCOMMAND");
            NMEINCOMMAND.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMEINCOMMAND)));
            tRecordElement.AppendChild(NMEINCOMMAND);
            XmlElement NMEPICUS = pDocument.CreateElement("NMEPICUS");
            NMEPICUS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMEPICUS)));
            tRecordElement.AppendChild(NMEPICUS);
            XmlElement NMECOPILOT = pDocument.CreateElement("NMECOPILOT");
            NMECOPILOT.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMECOPILOT)));
            tRecordElement.AppendChild(NMECOPILOT);
            XmlElement NMEDUAL = pDocument.CreateElement("NMEDUAL");
            NMEDUAL.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMEDUAL)));
            tRecordElement.AppendChild(NMEDUAL);
            XmlElement SIMULATORTYPE = pDocument.CreateElement("SIMULATORTYPE");
            SIMULATORTYPE.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SIMULATORTYPE)));
            tRecordElement.AppendChild(SIMULATORTYPE);
            XmlElement INSTRUMENTFLYING = pDocument.CreateElement("INSTRUMENTFLYING");
            INSTRUMENTFLYING.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.INSTRUMENTFLYING)));
            tRecordElement.AppendChild(INSTRUMENTFLYING);
            XmlElement INSTRUCTORFLYING = pDocument.CreateElement("INSTRUCTORFLYING");
            INSTRUCTORFLYING.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.INSTRUCTORFLYING)));
            tRecordElement.AppendChild(INSTRUCTORFLYING);
            XmlElement ANYOTHERFLYING = pDocument.CreateElement("ANYOTHERFLYING");
            ANYOTHERFLYING.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ANYOTHERFLYING)));
            tRecordElement.AppendChild(ANYOTHERFLYING);
            XmlElement FAATPF___D = pDocument.CreateElement("FAATPF___D");
            FAATPF___D.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___D)));
            tRecordElement.AppendChild(FAATPF___D);
            XmlElement FAATPF___E = pDocument.CreateElement("FAATPF___E");
            FAATPF___E.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___E)));
            tRecordElement.AppendChild(FAATPF___E);
            XmlElement FAATPF___G = pDocument.CreateElement("FAATPF___G");
            FAATPF___G.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___G)));
            tRecordElement.AppendChild(FAATPF___G);
            // The time strings and their _DATEOFFSET integers sit far apart in the output. The
            // offsets come last, after NBLEGS and the final FAACAT___ group, because element order
            // follows property declaration order rather than grouping related columns.
            XmlElement DUTYTIMESTART = pDocument.CreateElement("DUTYTIMESTART");
            DUTYTIMESTART.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYTIMESTART)));
            tRecordElement.AppendChild(DUTYTIMESTART);
            XmlElement DUTYTIMEFINISH = pDocument.CreateElement("DUTYTIMEFINISH");
            DUTYTIMEFINISH.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYTIMEFINISH)));
            tRecordElement.AppendChild(DUTYTIMEFINISH);
            XmlElement DUTYDURATION = pDocument.CreateElement("DUTYDURATION");
            DUTYDURATION.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYDURATION)));
            tRecordElement.AppendChild(DUTYDURATION);
            XmlElement NUMPINSTRUMENTAPPROACHES = pDocument.CreateElement("NUMPINSTRUMENTAPPROACHES");
            NUMPINSTRUMENTAPPROACHES.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NUMPINSTRUMENTAPPROACHES)));
            tRecordElement.AppendChild(NUMPINSTRUMENTAPPROACHES);
            XmlElement NUMNPINSTRUMENTAPPROACHES = pDocument.CreateElement("NUMNPINSTRUMENTAPPROACHES");
            NUMNPINSTRUMENTAPPROACHES.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NUMNPINSTRUMENTAPPROACHES)));
            tRecordElement.AppendChild(NUMNPINSTRUMENTAPPROACHES);
            XmlElement NUMVISUALAPPROACHES = pDocument.CreateElement("NUMVISUALAPPROACHES");
            NUMVISUALAPPROACHES.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NUMVISUALAPPROACHES)));
            tRecordElement.AppendChild(NUMVISUALAPPROACHES);
            XmlElement FAACAT___G = pDocument.CreateElement("FAACAT___G");
            FAACAT___G.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___G)));
            tRecordElement.AppendChild(FAACAT___G);
            XmlElement FAATPF___S = pDocument.CreateElement("FAATPF___S");
            FAATPF___S.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___S)));
            tRecordElement.AppendChild(FAATPF___S);
            XmlElement DMEP2 = pDocument.CreateElement("DMEP2");
            DMEP2.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DMEP2)));
            tRecordElement.AppendChild(DMEP2);
            XmlElement NMEP2 = pDocument.CreateElement("NMEP2");
            NMEP2.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NMEP2)));
            tRecordElement.AppendChild(NMEP2);
            XmlElement AIRLINEFLIGHTNUMBER = pDocument.CreateElement("AIRLINEFLIGHTNUMBER");
            AIRLINEFLIGHTNUMBER.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.AIRLINEFLIGHTNUMBER)));
            tRecordElement.AppendChild(AIRLINEFLIGHTNUMBER);
            XmlElement FLIGHTDISTANCE = pDocument.CreateElement("FLIGHTDISTANCE");
            FLIGHTDISTANCE.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FLIGHTDISTANCE)));
            tRecordElement.AppendChild(FLIGHTDISTANCE);
            XmlElement FAACAT___I = pDocument.CreateElement("FAACAT___I");
            FAACAT___I.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___I)));
            tRecordElement.AppendChild(FAACAT___I);
            XmlElement FAATPF___M = pDocument.CreateElement("FAATPF___M");
            FAATPF___M.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___M)));
            tRecordElement.AppendChild(FAATPF___M);
            XmlElement FAATPF___O = pDocument.CreateElement("FAATPF___O");
            FAATPF___O.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___O)));
            tRecordElement.AppendChild(FAATPF___O);
            XmlElement FAATPF___P = pDocument.CreateElement("FAATPF___P");
            FAATPF___P.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___P)));
            tRecordElement.AppendChild(FAATPF___P);
            XmlElement FAATPF___T = pDocument.CreateElement("FAATPF___T");
            FAATPF___T.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___T)));
            tRecordElement.AppendChild(FAATPF___T);
            XmlElement FAATPF___U = pDocument.CreateElement("FAATPF___U");
            FAATPF___U.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___U)));
            tRecordElement.AppendChild(FAATPF___U);
            XmlElement FAAGLI___A = pDocument.CreateElement("FAAGLI___A");
            FAAGLI___A.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___A)));
            tRecordElement.AppendChild(FAAGLI___A);
            XmlElement FAAMONEY___A = pDocument.CreateElement("FAAMONEY___A");
            FAAMONEY___A.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___A)));
            tRecordElement.AppendChild(FAAMONEY___A);
            XmlElement FAAMONEY___B = pDocument.CreateElement("FAAMONEY___B");
            FAAMONEY___B.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___B)));
            tRecordElement.AppendChild(FAAMONEY___B);
            XmlElement FAACREW___F = pDocument.CreateElement("FAACREW___F");
            FAACREW___F.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___F)));
            tRecordElement.AppendChild(FAACREW___F);
            XmlElement FAACREW___G = pDocument.CreateElement("FAACREW___G");
            FAACREW___G.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___G)));
            tRecordElement.AppendChild(FAACREW___G);
            XmlElement FAACREW___N = pDocument.CreateElement("FAACREW___N");
            FAACREW___N.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___N)));
            tRecordElement.AppendChild(FAACREW___N);
            XmlElement FAACREW___J = pDocument.CreateElement("FAACREW___J");
            FAACREW___J.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___J)));
            tRecordElement.AppendChild(FAACREW___J);
            XmlElement FAACREW___K = pDocument.CreateElement("FAACREW___K");
            FAACREW___K.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___K)));
            tRecordElement.AppendChild(FAACREW___K);
            XmlElement FAAINT___A = pDocument.CreateElement("FAAINT___A");
            FAAINT___A.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___A)));
            tRecordElement.AppendChild(FAAINT___A);
            XmlElement FAAINT___B = pDocument.CreateElement("FAAINT___B");
            FAAINT___B.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___B)));
            tRecordElement.AppendChild(FAAINT___B);
            XmlElement FAATPF___Q = pDocument.CreateElement("FAATPF___Q");
            FAATPF___Q.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___Q)));
            tRecordElement.AppendChild(FAATPF___Q);
            XmlElement FAACREW___I = pDocument.CreateElement("FAACREW___I");
            FAACREW___I.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___I)));
            tRecordElement.AppendChild(FAACREW___I);
            XmlElement FAAMONEY___C = pDocument.CreateElement("FAAMONEY___C");
            FAAMONEY___C.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___C)));
            tRecordElement.AppendChild(FAAMONEY___C);
            XmlElement FAAMONEY___O = pDocument.CreateElement("FAAMONEY___O");
            FAAMONEY___O.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___O)));
            tRecordElement.AppendChild(FAAMONEY___O);
            XmlElement FAACAT___E = pDocument.CreateElement("FAACAT___E");
            FAACAT___E.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___E)));
            tRecordElement.AppendChild(FAACAT___E);
            XmlElement FAACAT___F = pDocument.CreateElement("FAACAT___F");
            FAACAT___F.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___F)));
            tRecordElement.AppendChild(FAACAT___F);
            XmlElement FAACAT___V = pDocument.CreateElement("FAACAT___V");
            FAACAT___V.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___V)));
            tRecordElement.AppendChild(FAACAT___V);
            XmlElement FAATPF___V = pDocument.CreateElement("FAATPF___V");
            FAATPF___V.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___V)));
            tRecordElement.AppendChild(FAATPF___V);
            XmlElement FAATPF___W = pDocument.CreateElement("FAATPF___W");
            FAATPF___W.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___W)));
            tRecordElement.AppendChild(FAATPF___W);
            XmlElement FAATPF___X = pDocument.CreateElement("FAATPF___X");
            FAATPF___X.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___X)));
            tRecordElement.AppendChild(FAATPF___X);
            XmlElement FAATPF___Y = pDocument.CreateElement("FAATPF___Y");
            FAATPF___Y.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___Y)));
            tRecordElement.AppendChild(FAATPF___Y);
            XmlElement FAATPF___Z = pDocument.CreateElement("FAATPF___Z");
            FAATPF___Z.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___Z)));
            tRecordElement.AppendChild(FAATPF___Z);
            XmlElement FAATPF___2 = pDocument.CreateElement("FAATPF___2");
            FAATPF___2.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___2)));
            tRecordElement.AppendChild(FAATPF___2);
            XmlElement FAATPF___3 = pDocument.CreateElement("FAATPF___3");
            FAATPF___3.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___3)));
            tRecordElement.AppendChild(FAATPF___3);
            XmlElement FAAGLI___B = pDocument.CreateElement("FAAGLI___B");
            FAAGLI___B.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___B)));
            tRecordElement.AppendChild(FAAGLI___B);
            XmlElement FAAGLI___C = pDocument.CreateElement("FAAGLI___C");
            FAAGLI___C.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___C)));
            tRecordElement.AppendChild(FAAGLI___C);
            XmlElement FAAGLI___D = pDocument.CreateElement("FAAGLI___D");
            FAAGLI___D.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___D)));
            tRecordElement.AppendChild(FAAGLI___D);
            XmlElement FAAGLI___E = pDocument.CreateElement("FAAGLI___E");
            FAAGLI___E.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAGLI___E)));
            tRecordElement.AppendChild(FAAGLI___E);
            XmlElement FAATPF___9 = pDocument.CreateElement("FAATPF___9");
            FAATPF___9.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___9)));
            tRecordElement.AppendChild(FAATPF___9);
            XmlElement FAACAT___C = pDocument.CreateElement("FAACAT___C");
            FAACAT___C.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___C)));
            tRecordElement.AppendChild(FAACAT___C);
            XmlElement FAACAT___O = pDocument.CreateElement("FAACAT___O");
            FAACAT___O.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___O)));
            tRecordElement.AppendChild(FAACAT___O);
            XmlElement FAACAT___N = pDocument.CreateElement("FAACAT___N");
            FAACAT___N.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___N)));
            tRecordElement.AppendChild(FAACAT___N);
            XmlElement FAACAT___U = pDocument.CreateElement("FAACAT___U");
            FAACAT___U.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___U)));
            tRecordElement.AppendChild(FAACAT___U);
            XmlElement FAATPF___8 = pDocument.CreateElement("FAATPF___8");
            FAATPF___8.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___8)));
            tRecordElement.AppendChild(FAATPF___8);
            XmlElement FAACAT___P = pDocument.CreateElement("FAACAT___P");
            FAACAT___P.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___P)));
            tRecordElement.AppendChild(FAACAT___P);
            XmlElement FAACAT___Q = pDocument.CreateElement("FAACAT___Q");
            FAACAT___Q.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___Q)));
            tRecordElement.AppendChild(FAACAT___Q);
            // BLOCKDURATION is written further down as its own stored value; this method does not
            // compute it from BLOCKTIMEOFF and BLOCKTIMEON.
            XmlElement BLOCKTIMEOFF = pDocument.CreateElement("BLOCKTIMEOFF");
            BLOCKTIMEOFF.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKTIMEOFF)));
            tRecordElement.AppendChild(BLOCKTIMEOFF);
            XmlElement BLOCKTIMEON = pDocument.CreateElement("BLOCKTIMEON");
            BLOCKTIMEON.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKTIMEON)));
            tRecordElement.AppendChild(BLOCKTIMEON);
            XmlElement BLOCKDURATION = pDocument.CreateElement("BLOCKDURATION");
            BLOCKDURATION.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKDURATION)));
            tRecordElement.AppendChild(BLOCKDURATION);
            XmlElement FAATPF___H = pDocument.CreateElement("FAATPF___H");
            FAATPF___H.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___H)));
            tRecordElement.AppendChild(FAATPF___H);
            XmlElement FAATPF___R = pDocument.CreateElement("FAATPF___R");
            FAATPF___R.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___R)));
            tRecordElement.AppendChild(FAATPF___R);
            XmlElement FAACREW___C = pDocument.CreateElement("FAACREW___C");
            FAACREW___C.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___C)));
            tRecordElement.AppendChild(FAACREW___C);
            XmlElement FAACREW___L = pDocument.CreateElement("FAACREW___L");
            FAACREW___L.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___L)));
            tRecordElement.AppendChild(FAACREW___L);
            XmlElement NAMEOFP2 = pDocument.CreateElement("NAMEOFP2");
            NAMEOFP2.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NAMEOFP2)));
            tRecordElement.AppendChild(NAMEOFP2);
            XmlElement DISTANCEFLOWN = pDocument.CreateElement("DISTANCEFLOWN");
            DISTANCEFLOWN.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DISTANCEFLOWN)));
            tRecordElement.AppendChild(DISTANCEFLOWN);
            // The Boolean properties are written through the same call, so their text form is
            // whatever ToXmlString makes of true and false; a NULL column reaches it as false.
            XmlElement BOOLSTUDENTFLYING = pDocument.CreateElement("BOOLSTUDENTFLYING");
            BOOLSTUDENTFLYING.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BOOLSTUDENTFLYING)));
            tRecordElement.AppendChild(BOOLSTUDENTFLYING);
            XmlElement BOOLINSTRUCTORFLYING = pDocument.CreateElement("BOOLINSTRUCTORFLYING");
            BOOLINSTRUCTORFLYING.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BOOLINSTRUCTORFLYING)));
            tRecordElement.AppendChild(BOOLINSTRUCTORFLYING);
            XmlElement BOOLFLYINGSOLO = pDocument.CreateElement("BOOLFLYINGSOLO");
            BOOLFLYINGSOLO.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BOOLFLYINGSOLO)));
            tRecordElement.AppendChild(BOOLFLYINGSOLO);
            XmlElement BOOLLANDEDOFF = pDocument.CreateElement("BOOLLANDEDOFF");
            BOOLLANDEDOFF.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BOOLLANDEDOFF)));
            tRecordElement.AppendChild(BOOLLANDEDOFF);
            XmlElement FAAMONEY___D = pDocument.CreateElement("FAAMONEY___D");
            FAAMONEY___D.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___D)));
            tRecordElement.AppendChild(FAAMONEY___D);
            XmlElement FAACAT___M = pDocument.CreateElement("FAACAT___M");
            FAACAT___M.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___M)));
            tRecordElement.AppendChild(FAACAT___M);
            XmlElement FAACREW___D = pDocument.CreateElement("FAACREW___D");
            FAACREW___D.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___D)));
            tRecordElement.AppendChild(FAACREW___D);
            XmlElement FAACREW___E = pDocument.CreateElement("FAACREW___E");
            FAACREW___E.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___E)));
            tRecordElement.AppendChild(FAACREW___E);
            XmlElement FAACREW___H = pDocument.CreateElement("FAACREW___H");
            FAACREW___H.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___H)));
            tRecordElement.AppendChild(FAACREW___H);
            XmlElement FAACREW___O = pDocument.CreateElement("FAACREW___O");
            FAACREW___O.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___O)));
            tRecordElement.AppendChild(FAACREW___O);
            XmlElement FAATPF___J = pDocument.CreateElement("FAATPF___J");
            FAATPF___J.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___J)));
            tRecordElement.AppendChild(FAATPF___J);
            XmlElement FAAMONEY___L = pDocument.CreateElement("FAAMONEY___L");
            FAAMONEY___L.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___L)));
            tRecordElement.AppendChild(FAAMONEY___L);
            XmlElement FAAMONEY___U = pDocument.CreateElement("FAAMONEY___U");
            FAAMONEY___U.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___U)));
            tRecordElement.AppendChild(FAAMONEY___U);
            XmlElement FAAMONEY___V = pDocument.CreateElement("FAAMONEY___V");
            FAAMONEY___V.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___V)));
            tRecordElement.AppendChild(FAAMONEY___V);
            XmlElement FAAMONEY___W = pDocument.CreateElement("FAAMONEY___W");
            FAAMONEY___W.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___W)));
            tRecordElement.AppendChild(FAAMONEY___W);
            XmlElement FAACAT___D = pDocument.CreateElement("FAACAT___D");
            FAACAT___D.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___D)));
            tRecordElement.AppendChild(FAACAT___D);
            XmlElement FAAMONEY___F = pDocument.CreateElement("FAAMONEY___F");
            FAAMONEY___F.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___F)));
            tRecordElement.AppendChild(FAAMONEY___F);
            XmlElement FAATPF___I = pDocument.CreateElement("FAATPF___I");
            FAATPF___I.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___I)));
            tRecordElement.AppendChild(FAATPF___I);
            XmlElement FAAINT___C = pDocument.CreateElement("FAAINT___C");
            FAAINT___C.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___C)));
            tRecordElement.AppendChild(FAAINT___C);
            XmlElement FAAMONEY___P = pDocument.CreateElement("FAAMONEY___P");
            FAAMONEY___P.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___P)));
            tRecordElement.AppendChild(FAAMONEY___P);
            XmlElement FAAMONEY___Q = pDocument.CreateElement("FAAMONEY___Q");
            FAAMONEY___Q.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___Q)));
            tRecordElement.AppendChild(FAAMONEY___Q);
            XmlElement FAATPF___1 = pDocument.CreateElement("FAATPF___1");
            FAATPF___1.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___1)));
            tRecordElement.AppendChild(FAATPF___1);
            XmlElement FAATPF___7 = pDocument.CreateElement("FAATPF___7");
            FAATPF___7.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___7)));
            tRecordElement.AppendChild(FAATPF___7);
            XmlElement FAAMONEY___E = pDocument.CreateElement("FAAMONEY___E");
            FAAMONEY___E.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___E)));
            tRecordElement.AppendChild(FAAMONEY___E);
            XmlElement FAAMONEY___G = pDocument.CreateElement("FAAMONEY___G");
            FAAMONEY___G.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___G)));
            tRecordElement.AppendChild(FAAMONEY___G);
            XmlElement FAACAT___R = pDocument.CreateElement("FAACAT___R");
            FAACAT___R.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___R)));
            tRecordElement.AppendChild(FAACAT___R);
            XmlElement FAACAT___T = pDocument.CreateElement("FAACAT___T");
            FAACAT___T.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___T)));
            tRecordElement.AppendChild(FAACAT___T);
            XmlElement XCCANADA = pDocument.CreateElement("XCCANADA");
            XCCANADA.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.XCCANADA)));
            tRecordElement.AppendChild(XCCANADA);
            XmlElement FAAMONEY___N = pDocument.CreateElement("FAAMONEY___N");
            FAAMONEY___N.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___N)));
            tRecordElement.AppendChild(FAAMONEY___N);
            XmlElement FAATPF___4 = pDocument.CreateElement("FAATPF___4");
            FAATPF___4.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___4)));
            tRecordElement.AppendChild(FAATPF___4);
            XmlElement FAATPF___5 = pDocument.CreateElement("FAATPF___5");
            FAATPF___5.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___5)));
            tRecordElement.AppendChild(FAATPF___5);
            XmlElement FAAMONEY___M = pDocument.CreateElement("FAAMONEY___M");
            FAAMONEY___M.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___M)));
            tRecordElement.AppendChild(FAAMONEY___M);
            XmlElement FAACAT___S = pDocument.CreateElement("FAACAT___S");
            FAACAT___S.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___S)));
            tRecordElement.AppendChild(FAACAT___S);
            XmlElement FAATPF___N = pDocument.CreateElement("FAATPF___N");
            FAATPF___N.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___N)));
            tRecordElement.AppendChild(FAATPF___N);
            XmlElement FAAMONEY___I = pDocument.CreateElement("FAAMONEY___I");
            FAAMONEY___I.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___I)));
            tRecordElement.AppendChild(FAAMONEY___I);
            XmlElement FAATPF___K = pDocument.CreateElement("FAATPF___K");
            FAATPF___K.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___K)));
            tRecordElement.AppendChild(FAATPF___K);
            XmlElement FAAMONEY___K = pDocument.CreateElement("FAAMONEY___K");
            FAAMONEY___K.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___K)));
            tRecordElement.AppendChild(FAAMONEY___K);
            XmlElement FAAMONEY___R = pDocument.CreateElement("FAAMONEY___R");
            FAAMONEY___R.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___R)));
            tRecordElement.AppendChild(FAAMONEY___R);
            XmlElement FAAMONEY___S = pDocument.CreateElement("FAAMONEY___S");
            FAAMONEY___S.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___S)));
            tRecordElement.AppendChild(FAAMONEY___S);
            XmlElement FAACAT___H = pDocument.CreateElement("FAACAT___H");
            FAACAT___H.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___H)));
            tRecordElement.AppendChild(FAACAT___H);
            XmlElement FAATPF___6 = pDocument.CreateElement("FAATPF___6");
            FAATPF___6.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___6)));
            tRecordElement.AppendChild(FAATPF___6);
            XmlElement FAAMONEY___J = pDocument.CreateElement("FAAMONEY___J");
            FAAMONEY___J.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___J)));
            tRecordElement.AppendChild(FAAMONEY___J);
            XmlElement FAACAT___J = pDocument.CreateElement("FAACAT___J");
            FAACAT___J.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___J)));
            tRecordElement.AppendChild(FAACAT___J);
            XmlElement FAAINT___D = pDocument.CreateElement("FAAINT___D");
            FAAINT___D.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___D)));
            tRecordElement.AppendChild(FAAINT___D);
            XmlElement FAAMONEY___X = pDocument.CreateElement("FAAMONEY___X");
            FAAMONEY___X.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___X)));
            tRecordElement.AppendChild(FAAMONEY___X);
            XmlElement FAAINT___E = pDocument.CreateElement("FAAINT___E");
            FAAINT___E.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___E)));
            tRecordElement.AppendChild(FAAINT___E);
            XmlElement FAAMONEY___Y = pDocument.CreateElement("FAAMONEY___Y");
            FAAMONEY___Y.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___Y)));
            tRecordElement.AppendChild(FAAMONEY___Y);
            XmlElement FAAINT___F = pDocument.CreateElement("FAAINT___F");
            FAAINT___F.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___F)));
            tRecordElement.AppendChild(FAAINT___F);
            XmlElement FAAINT___G = pDocument.CreateElement("FAAINT___G");
            FAAINT___G.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAINT___G)));
            tRecordElement.AppendChild(FAAINT___G);
            XmlElement FAAMONEY___H = pDocument.CreateElement("FAAMONEY___H");
            FAAMONEY___H.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___H)));
            tRecordElement.AppendChild(FAAMONEY___H);
            XmlElement FAAMONEY___T = pDocument.CreateElement("FAAMONEY___T");
            FAAMONEY___T.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAAMONEY___T)));
            tRecordElement.AppendChild(FAAMONEY___T);
            XmlElement CATCLASSPARADE = pDocument.CreateElement("CATCLASSPARADE");
            CATCLASSPARADE.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.CATCLASSPARADE)));
            tRecordElement.AppendChild(CATCLASSPARADE);
            XmlElement DUTYPERIODID = pDocument.CreateElement("DUTYPERIODID");
            DUTYPERIODID.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYPERIODID)));
            tRecordElement.AppendChild(DUTYPERIODID);
            XmlElement HOLDERSOPERATINGCAPACITY = pDocument.CreateElement("HOLDERSOPERATINGCAPACITY");
            HOLDERSOPERATINGCAPACITY.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HOLDERSOPERATINGCAPACITY)));
            tRecordElement.AppendChild(HOLDERSOPERATINGCAPACITY);
            XmlElement LAUNCHTYPE = pDocument.CreateElement("LAUNCHTYPE");
            LAUNCHTYPE.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.LAUNCHTYPE)));
            tRecordElement.AppendChild(LAUNCHTYPE);
            XmlElement SORTBY = pDocument.CreateElement("SORTBY");
            SORTBY.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SORTBY)));
            tRecordElement.AppendChild(SORTBY);
            XmlElement NAMEOFP1 = pDocument.CreateElement("NAMEOFP1");
            NAMEOFP1.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NAMEOFP1)));
            tRecordElement.AppendChild(NAMEOFP1);
            XmlElement FAACREW___M = pDocument.CreateElement("FAACREW___M");
            FAACREW___M.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACREW___M)));
            tRecordElement.AppendChild(FAACREW___M);
            XmlElement FAACAT___K = pDocument.CreateElement("FAACAT___K");
            FAACAT___K.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___K)));
            tRecordElement.AppendChild(FAACAT___K);
            XmlElement FAACAT___L = pDocument.CreateElement("FAACAT___L");
            FAACAT___L.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___L)));
            tRecordElement.AppendChild(FAACAT___L);
            XmlElement FAATPF___0 = pDocument.CreateElement("FAATPF___0");
            FAATPF___0.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAATPF___0)));
            tRecordElement.AppendChild(FAATPF___0);
            XmlElement NBLEGS = pDocument.CreateElement("NBLEGS");
            NBLEGS.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NBLEGS)));
            tRecordElement.AppendChild(NBLEGS);
            // The element is named AIRLINE, but its value comes from the Airline property, whose
            // GetField key is also "Airline". The element name follows the column and the value
            // follows the property.
            XmlElement AIRLINE = pDocument.CreateElement("AIRLINE");
            AIRLINE.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Airline)));
            tRecordElement.AppendChild(AIRLINE);
            // Same pattern as AIRLINE: the element name matches the HANDLINGROLE column, and the
            // value is read through the HandlingRole property.
            XmlElement HANDLINGROLE = pDocument.CreateElement("HANDLINGROLE");
            HANDLINGROLE.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HandlingRole)));
            tRecordElement.AppendChild(HANDLINGROLE);
            XmlElement FAACAT___W = pDocument.CreateElement("FAACAT___W");
            FAACAT___W.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___W)));
            tRecordElement.AppendChild(FAACAT___W);
            XmlElement FAACAT___X = pDocument.CreateElement("FAACAT___X");
            FAACAT___X.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___X)));
            tRecordElement.AppendChild(FAACAT___X);
            XmlElement FAACAT___Y = pDocument.CreateElement("FAACAT___Y");
            FAACAT___Y.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___Y)));
            tRecordElement.AppendChild(FAACAT___Y);
            XmlElement FAACAT___Z = pDocument.CreateElement("FAACAT___Z");
            FAACAT___Z.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___Z)));
            tRecordElement.AppendChild(FAACAT___Z);
            XmlElement FAACAT___1 = pDocument.CreateElement("FAACAT___1");
            FAACAT___1.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___1)));
            tRecordElement.AppendChild(FAACAT___1);
            XmlElement FAACAT___2 = pDocument.CreateElement("FAACAT___2");
            FAACAT___2.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___2)));
            tRecordElement.AppendChild(FAACAT___2);
            XmlElement FAACAT___3 = pDocument.CreateElement("FAACAT___3");
            FAACAT___3.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FAACAT___3)));
            tRecordElement.AppendChild(FAACAT___3);
            // The six _DATEOFFSET integers are written last, each as its own element, apart from
            // the DEPARTURETIME, ARRIVALTIME, BLOCKTIMEOFF, BLOCKTIMEON, DUTYTIMESTART and
            // DUTYTIMEFINISH strings they are named after. This method never combines a time with
            // its offset.
            XmlElement DEPARTURETIME_DATEOFFSET = pDocument.CreateElement("DEPARTURETIME_DATEOFFSET");
            DEPARTURETIME_DATEOFFSET.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DEPARTURETIME_DATEOFFSET)));
            tRecordElement.AppendChild(DEPARTURETIME_DATEOFFSET);
            XmlElement ARRIVALTIME_DATEOFFSET = pDocument.CreateElement("ARRIVALTIME_DATEOFFSET");
            ARRIVALTIME_DATEOFFSET.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ARRIVALTIME_DATEOFFSET)));
            tRecordElement.AppendChild(ARRIVALTIME_DATEOFFSET);
            XmlElement BLOCKTIMEOFF_DATEOFFSET = pDocument.CreateElement("BLOCKTIMEOFF_DATEOFFSET");
            BLOCKTIMEOFF_DATEOFFSET.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKTIMEOFF_DATEOFFSET)));
            tRecordElement.AppendChild(BLOCKTIMEOFF_DATEOFFSET);
            XmlElement BLOCKTIMEON_DATEOFFSET = pDocument.CreateElement("BLOCKTIMEON_DATEOFFSET");
            BLOCKTIMEON_DATEOFFSET.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOCKTIMEON_DATEOFFSET)));
            tRecordElement.AppendChild(BLOCKTIMEON_DATEOFFSET);
            XmlElement DUTYTIMESTART_DATEOFFSET = pDocument.CreateElement("DUTYTIMESTART_DATEOFFSET");
            DUTYTIMESTART_DATEOFFSET.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYTIMESTART_DATEOFFSET)));
            tRecordElement.AppendChild(DUTYTIMESTART_DATEOFFSET);
            XmlElement DUTYTIMEFINISH_DATEOFFSET = pDocument.CreateElement("DUTYTIMEFINISH_DATEOFFSET");
            DUTYTIMEFINISH_DATEOFFSET.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DUTYTIMEFINISH_DATEOFFSET)));
            tRecordElement.AppendChild(DUTYTIMEFINISH_DATEOFFSET);

            // Attaching the finished element is the only step that changes the caller's tree.
            // Doing it last means the record appears either complete or not at all.
            pObjectListElement.AppendChild(tRecordElement);
        }

        #region Properties

        /// <summary>
        /// Identity key read from the XID column. It has no setter, so code cannot assign it and
        /// its value comes from the mapping layer. ConvertToPriorTotalsRecord uses it to find this
        /// row again, and it is the one property AppendAsChildToXmlElement does not write.
        /// </summary>
        [MapTo("XID"), Identity]
        public Int32 ID
        {
            // The (Int32) cast unboxes the object GetField returns, and unboxing needs a boxed
            // Int32. A null would throw NullReferenceException, and a boxed Int64 would throw
            // InvalidCastException. Unlike the other Int32 properties, this one has no NullValue
            // attribute.
            get { return (Int32)GetField("ID"); }
        }

        /// <summary>
        /// Property GLOBALID, column GLOBALID_OF_XID. With NullValue(""), a NULL column and an
        /// empty string read back alike. This is the key EnsureListedIn files the record under.
        /// </summary>
        [MapTo("GLOBALID_OF_XID"), NullValue("")]
        public String GLOBALID
        {
            // The key passed to GetField is the property name, not the column name, the same
            // convention every property in the class follows. GLOBALID_OF_XID appears only in the
            // attribute and as the XML element name.
            get { return (String)GetField("GLOBALID"); }
            // Changing GLOBALID after EnsureListedIn has run does not move the record in a
            // dictionary that already holds it. The entry stays under the old string, and a later
            // EnsureListedIn call files the record a second time under the new one.
            set { SetField("GLOBALID", value); }
        }

        /// <summary>
        /// The only property whose type admits null and which has no NullValue attribute. DateTime?
        /// lets a missing date read back as null, so callers can tell an unset date from any real
        /// one, which the Int32 and Double columns below cannot do.
        /// </summary>
        [MapTo("FLIGHTDATE")]
        public DateTime? FLIGHTDATE
        {
            // A cast to DateTime? accepts both a boxed DateTime and null, so this getter does not
            // throw on a NULL value the way an Int32 unboxing cast would.
            get { return (DateTime?)GetField("FLIGHTDATE"); }
            set { SetField("FLIGHTDATE", value); }
        }

        /// <summary>
        /// Int32 column with NullValue(0). A NULL column and a stored 0 both read back as 0, so
        /// through this property 0 cannot be told apart from no value. The same holds for every
        /// Int32 property below.
        /// </summary>
        [MapTo("ACTYPE"), NullValue(0)]
        public Int32 ACTYPE
        {
            // The getter relies on the library returning a boxed Int32 0 for a NULL column; a null
            // reaching the unboxing cast would throw NullReferenceException instead.
            get { return (Int32)GetField("ACTYPE"); }
            set { SetField("ACTYPE", value); }
        }

        [MapTo("ACREG"), NullValue(0)]
        public Int32 ACREG
        {
            get { return (Int32)GetField("ACREG"); }
            set { SetField("ACREG", value); }
        }

        [MapTo("DEPARTUREAIRPORT"), NullValue(0)]
        public Int32 DEPARTUREAIRPORT
        {
            get { return (Int32)GetField("DEPARTUREAIRPORT"); }
            set { SetField("DEPARTUREAIRPORT", value); }
        }

        [MapTo("ARRIVALAIRPORT"), NullValue(0)]
        public Int32 ARRIVALAIRPORT
        {
            get { return (Int32)GetField("ARRIVALAIRPORT"); }
            set { SetField("ARRIVALAIRPORT", value); }
        }

        /// <summary>
        /// Double columns carry NullValue(0d), not NullValue(0). The getter's (Double) cast
        /// unboxes, and unboxing needs the exact boxed type: (Double)(object)0d yields 0.0, while
        /// (Double)(object)0 throws InvalidCastException. The d suffix keeps the attribute's
        /// literal a Double.
        /// </summary>
        [MapTo("TOTALFLIGHTTIME"), NullValue(0d)]
        public Double TOTALFLIGHTTIME
        {
            get { return (Double)GetField("TOTALFLIGHTTIME"); }
            // Assigning a Double boxes it as a Double, so what SetField stores has the exact type
            // the getter's cast expects.
            set { SetField("TOTALFLIGHTTIME", value); }
        }

        [MapTo("FAACAT___A"), NullValue(0d)]
        public Double FAACAT___A
        {
            get { return (Double)GetField("FAACAT___A"); }
            set { SetField("FAACAT___A", value); }
        }

        [MapTo("FAACAT___B"), NullValue(0d)]
        public Double FAACAT___B
        {
            get { return (Double)GetField("FAACAT___B"); }
            set { SetField("FAACAT___B", value); }
        }

        [MapTo("FAATPF___A"), NullValue(0d)]
        public Double FAATPF___A
        {
            get { return (Double)GetField("FAATPF___A"); }
            set { SetField("FAATPF___A", value); }
        }

        [MapTo("FAATPF___B"), NullValue(0d)]
        public Double FAATPF___B
        {
            get { return (Double)GetField("FAATPF___B"); }
            set { SetField("FAATPF___B", value); }
        }

        [MapTo("FAATPF___C"), NullValue(0d)]
        public Double FAATPF___C
        {
            get { return (Double)GetField("FAATPF___C"); }
            set { SetField("FAATPF___C", value); }
        }

        [MapTo("FAATPF___F"), NullValue(0d)]
        public Double FAATPF___F
        {
            get { return (Double)GetField("FAATPF___F"); }
            set { SetField("FAATPF___F", value); }
        }

        [MapTo("FAATPF___L"), NullValue(0d)]
        public Double FAATPF___L
        {
            get { return (Double)GetField("FAATPF___L"); }
            set { SetField("FAATPF___L", value); }
        }

        /// <summary>
        /// Int32, unlike the Double columns around it, so only whole numbers fit. A value such as
        /// 2.5 cannot be assigned without an explicit cast, and (Int32)2.5 truncates to 2.
        /// </summary>
        [MapTo("DAYTAKEOFFS"), NullValue(0)]
        public Int32 DAYTAKEOFFS
        {
            get { return (Int32)GetField("DAYTAKEOFFS"); }
            set { SetField("DAYTAKEOFFS", value); }
        }

        [MapTo("DAYLANDINGS"), NullValue(0)]
        public Int32 DAYLANDINGS
        {
            get { return (Int32)GetField("DAYLANDINGS"); }
            set { SetField("DAYLANDINGS", value); }
        }

        [MapTo("NIGHTTAKEOFFS"), NullValue(0)]
        public Int32 NIGHTTAKEOFFS
        {
            get { return (Int32)GetField("NIGHTTAKEOFFS"); }
            set { SetField("NIGHTTAKEOFFS", value); }
        }

        [MapTo("NIGHTLANDINGS"), NullValue(0)]
        public Int32 NIGHTLANDINGS
        {
            get { return (Int32)GetField("NIGHTLANDINGS"); }
            set { SetField("NIGHTLANDINGS", value); }
        }

        [MapTo("NUMINSTRUMENTAPPROACHES"), NullValue(0)]
        public Int32 NUMINSTRUMENTAPPROACHES
        {
            get { return (Int32)GetField("NUMINSTRUMENTAPPROACHES"); }
            set { SetField("NUMINSTRUMENTAPPROACHES", value); }
        }

        /// <summary>
        /// A Double holds binary fractions, so a decimal such as 0.1 is stored only approximately.
        /// Adding 0.1 and 0.2 gives 0.30000000000000004, which matters to any code that compares
        /// these values for equality.
        /// </summary>
        [MapTo("NIGHTTIME"), NullValue(0d)]
        public Double NIGHTTIME
        {
            get { return (Double)GetField("NIGHTTIME"); }
            set { SetField("NIGHTTIME", value); }
        }

        [MapTo("ACTUALINSTRUMENT"), NullValue(0d)]
        public Double ACTUALINSTRUMENT
        {
            get { return (Double)GetField("ACTUALINSTRUMENT"); }
            set { SetField("ACTUALINSTRUMENT", value); }
        }

        [MapTo("SIMINSTRUMENT"), NullValue(0d)]
        public Double SIMINSTRUMENT
        {
            get { return (Double)GetField("SIMINSTRUMENT"); }
            set { SetField("SIMINSTRUMENT", value); }
        }

        [MapTo("SIMULATORTIME"), NullValue(0d)]
        public Double SIMULATORTIME
        {
            get { return (Double)GetField("SIMULATORTIME"); }
            set { SetField("SIMULATORTIME", value); }
        }

        [MapTo("FAACREW___A"), NullValue(0)]
        public Int32 FAACREW___A
        {
            get { return (Int32)GetField("FAACREW___A"); }
            set { SetField("FAACREW___A", value); }
        }

        [MapTo("FAACREW___B"), NullValue(0)]
        public Int32 FAACREW___B
        {
            get { return (Int32)GetField("FAACREW___B"); }
            set { SetField("FAACREW___B", value); }
        }

        [MapTo("FLIGHTNUMBER"), NullValue(0)]
        public Int32 FLIGHTNUMBER
        {
            get { return (Int32)GetField("FLIGHTNUMBER"); }
            set { SetField("FLIGHTNUMBER", value); }
        }

        /// <summary>
        /// Typed Int32 despite its name, so it stores a number, not text, and reads back 0 for
        /// NULL. NAMEOFP1 and NAMEOFP2 further down follow the same pattern.
        /// </summary>
        [MapTo("NAMEOFPIC"), NullValue(0)]
        public Int32 NAMEOFPIC
        {
            get { return (Int32)GetField("NAMEOFPIC"); }
            set { SetField("NAMEOFPIC", value); }
        }

        /// <summary>
        /// Kept as text, not as a DateTime or TimeSpan. The class never parses it, and a NULL
        /// column reads as an empty string.
        /// </summary>
        [MapTo("DEPARTURETIME"), NullValue("")]
        public String DEPARTURETIME
        {
            // (String) is a reference conversion, not an unboxing. It accepts null and throws
            // InvalidCastException only if GetField returns some non-string object.
            get { return (String)GetField("DEPARTURETIME"); }
            set { SetField("DEPARTURETIME", value); }
        }

        [MapTo("ARRIVALTIME"), NullValue("")]
        public String ARRIVALTIME
        {
            get { return (String)GetField("ARRIVALTIME"); }
            set { SetField("ARRIVALTIME", value); }
        }

        [MapTo("DSEINCOMMAND"), NullValue(0d)]
        public Double DSEINCOMMAND
        {
            get { return (Double)GetField("DSEINCOMMAND"); }
            set { SetField("DSEINCOMMAND", value); }
        }

        [MapTo("DSEPICUS"), NullValue(0d)]
        public Double DSEPICUS
        {
            get { return (Double)GetField("DSEPICUS"); }
            set { SetField("DSEPICUS", value); }
        }

        [MapTo("DSEDUAL"), NullValue(0d)]
        public Double DSEDUAL
        {
            get { return (Double)GetField("DSEDUAL"); }
            set { SetField("DSEDUAL", value); }
        }

        [MapTo("DSEP2"), NullValue(0d)]
        public Double DSEP2
        {
            get { return (Double)GetField("DSEP2"); }
            set { SetField("DSEP2", value); }
        }

        [MapTo("DMEINCOMMAND"), NullValue(0d)]
        public Double DMEINCOMMAND
        {
            get { return (Double)GetField("DMEINCOMMAND"); }
            set { SetField("DMEINCOMMAND", value); }
        }

        [MapTo("DMEPICUS"), NullValue(0d)]
        public Double DMEPICUS
        {
            get { return (Double)GetField("DMEPICUS"); }
            set { SetField("DMEPICUS", value); }
        }

        [MapTo("DMECOPILOT"), NullValue(0d)]
        public Double DMECOPILOT
        {
            get { return (Double)GetField("DMECOPILOT"); }
            set { SetField("DMECOPILOT", value); }
        }

        [MapTo("DMEDUAL"), NullValue(0d)]
        public Double DMEDUAL
        {
            get { return (Double)GetField("DMEDUAL"); }
            set { SetField("DMEDUAL", value); }
        }

        [MapTo("NSEINCOMMAND"), NullValue(0d)]
        public Double NSEINCOMMAND
        {
            get { return (Double)GetField("NSEINCOMMAND"); }
            set { SetField("NSEINCOMMAND", value); }
        }

        [MapTo("NSEPICUS"), NullValue(0d)]
        public Double NSEPICUS
        {
            get { return (Double)GetField("NSEPICUS"); }
            set { SetField("NSEPICUS", value); }
        }

        [MapTo("NSEDUAL"), NullValue(0d)]
        public Double NSEDUAL
        {
            get { return (Double)GetField("NSEDUAL"); }
            set { SetField("NSEDUAL", value); }
        }

        [MapTo("NSEP2"), NullValue(0d)]
        public Double NSEP2
        {
            get { return (Double)GetField("NSEP2"); }
            set { SetField("NSEP2", value); }
        }

        [MapTo("NMEINCOMMAND"), NullValue(0d)]
        public Double NMEINCOMMAND
        {
            get { return (Double)GetField("NMEINCOMMAND"); }
            set { SetField("NMEINCOMMAND", value); }
        }

        [MapTo("NMEPICUS"), NullValue(0d)]
        public Double NMEPICUS
        {
            get { return (Double)GetField("NMEPICUS"); }
            set { SetField("NMEPICUS", value); }
        }

        [MapTo("NMECOPILOT"), NullValue(0d)]
        public Double NMECOPILOT
        {
            get { return (Double)GetField("NMECOPILOT"); }
            set { SetField("NMECOPILOT", value); }
        }

        [MapTo("NMEDUAL"), NullValue(0d)]
        public Double NMEDUAL
        {
            get { return (Double)GetField("NMEDUAL"); }
            set { SetField("NMEDUAL", value); }
        }

        [MapTo("SIMULATORTYPE"), NullValue(0)]
        public Int32 SIMULATORTYPE
        {
            get { return (Int32)GetField("SIMULATORTYPE"); }
            set { SetField("SIMULATORTYPE", value); }
        }

        [MapTo("INSTRUMENTFLYING"), NullValue(0d)]
        public Double INSTRUMENTFLYING
        {
            get { return (Double)GetField("INSTRUMENTFLYING"); }
            set { SetField("INSTRUMENTFLYING", value); }
        }

        [MapTo("INSTRUCTORFLYING"), NullValue(0d)]
        public Double INSTRUCTORFLYING
        {
            get { return (Double)GetField("INSTRUCTORFLYING"); }
            set { SetField("INSTRUCTORFLYING", value); }
        }

        [MapTo("ANYOTHERFLYING"), NullValue(0d)]
        public Double ANYOTHERFLYING
        {
            get { return (Double)GetField("ANYOTHERFLYING"); }
            set { SetField("ANYOTHERFLYING", value); }
        }

        [MapTo("FAATPF___D"), NullValue(0d)]
        public Double FAATPF___D
        {
            get { return (Double)GetField("FAATPF___D"); }
            set { SetField("FAATPF___D", value); }
        }

        [MapTo("FAATPF___E"), NullValue(0d)]
        public Double FAATPF___E
        {
            get { return (Double)GetField("FAATPF___E"); }
            set { SetField("FAATPF___E", value); }
        }

        [MapTo("FAATPF___G"), NullValue(0d)]
        public Double FAATPF___G
        {
            get { return (Double)GetField("FAATPF___G"); }
            set { SetField("FAATPF___G", value); }
        }

        /// <summary>
        /// Like the other time strings, this is stored apart from its DUTYTIMESTART_DATEOFFSET
        /// integer. DUTYDURATION is its own column too, and no code in this class computes it from
        /// the start and finish strings.
        /// </summary>
        [MapTo("DUTYTIMESTART"), NullValue("")]
        public String DUTYTIMESTART
        {
            get { return (String)GetField("DUTYTIMESTART"); }
            set { SetField("DUTYTIMESTART", value); }
        }

        [MapTo("DUTYTIMEFINISH"), NullValue("")]
        public String DUTYTIMEFINISH
        {
            get { return (String)GetField("DUTYTIMEFINISH"); }
            set { SetField("DUTYTIMEFINISH", value); }
        }

        /// <summary>
        /// An independent Double with NullValue(0d). Nothing keeps it equal to the span between
        /// DUTYTIMESTART and DUTYTIMEFINISH, so the two can disagree if a caller sets one and not
        /// the other.
        /// </summary>
        [MapTo("DUTYDURATION"), NullValue(0d)]
        public Double DUTYDURATION
        {
            get { return (Double)GetField("DUTYDURATION"); }
            set { SetField("DUTYDURATION", value); }
        }

        [MapTo("NUMPINSTRUMENTAPPROACHES"), NullValue(0)]
        public Int32 NUMPINSTRUMENTAPPROACHES
        {
            get { return (Int32)GetField("NUMPINSTRUMENTAPPROACHES"); }
            set { SetField("NUMPINSTRUMENTAPPROACHES", value); }
        }

        [MapTo("NUMNPINSTRUMENTAPPROACHES"), NullValue(0)]
        public Int32 NUMNPINSTRUMENTAPPROACHES
        {
            get { return (Int32)GetField("NUMNPINSTRUMENTAPPROACHES"); }
            set { SetField("NUMNPINSTRUMENTAPPROACHES", value); }
        }

        [MapTo("NUMVISUALAPPROACHES"), NullValue(0)]
        public Int32 NUMVISUALAPPROACHES
        {
            get { return (Int32)GetField("NUMVISUALAPPROACHES"); }
            set { SetField("NUMVISUALAPPROACHES", value); }
        }

        [MapTo("FAACAT___G"), NullValue(0d)]
        public Double FAACAT___G
        {
            get { return (Double)GetField("FAACAT___G"); }
            set { SetField("FAACAT___G", value); }
        }

        [MapTo("FAATPF___S"), NullValue(0d)]
        public Double FAATPF___S
        {
            get { return (Double)GetField("FAATPF___S"); }
            set { SetField("FAATPF___S", value); }
        }

        [MapTo("DMEP2"), NullValue(0d)]
        public Double DMEP2
        {
            get { return (Double)GetField("DMEP2"); }
            set { SetField("DMEP2", value); }
        }

        [MapTo("NMEP2"), NullValue(0d)]
        public Double NMEP2
        {
            get { return (Double)GetField("NMEP2"); }
            set { SetField("NMEP2", value); }
        }

        /// <summary>
        /// Int32, stored apart from FLIGHTNUMBER and from the Airline property further down; this
        /// class imposes no relation between them.
        /// </summary>
        [MapTo("AIRLINEFLIGHTNUMBER"), NullValue(0)]
        public Int32 AIRLINEFLIGHTNUMBER
        {
            get { return (Int32)GetField("AIRLINEFLIGHTNUMBER"); }
            set { SetField("AIRLINEFLIGHTNUMBER", value); }
        }

        /// <summary>
        /// FLIGHTDISTANCE and DISTANCEFLOWN are both Int32 columns, read and written independently.
        /// No rule in this class links their values.
        /// </summary>
        [MapTo("FLIGHTDISTANCE"), NullValue(0)]
        public Int32 FLIGHTDISTANCE
        {
            get { return (Int32)GetField("FLIGHTDISTANCE"); }
            set { SetField("FLIGHTDISTANCE", value); }
        }

        [MapTo("FAACAT___I"), NullValue(0d)]
        public Double FAACAT___I
        {
            get { return (Double)GetField("FAACAT___I"); }
            set { SetField("FAACAT___I", value); }
        }

        [MapTo("FAATPF___M"), NullValue(0d)]
        public Double FAATPF___M
        {
            get { return (Double)GetField("FAATPF___M"); }
            set { SetField("FAATPF___M", value); }
        }

        [MapTo("FAATPF___O"), NullValue(0d)]
        public Double FAATPF___O
        {
            get { return (Double)GetField("FAATPF___O"); }
            set { SetField("FAATPF___O", value); }
        }

        [MapTo("FAATPF___P"), NullValue(0d)]
        public Double FAATPF___P
        {
            get { return (Double)GetField("FAATPF___P"); }
            set { SetField("FAATPF___P", value); }
        }

        [MapTo("FAATPF___T"), NullValue(0d)]
        public Double FAATPF___T
        {
            get { return (Double)GetField("FAATPF___T"); }
            set { SetField("FAATPF___T", value); }
        }

        [MapTo("FAATPF___U"), NullValue(0d)]
        public Double FAATPF___U
        {
            get { return (Double)GetField("FAATPF___U"); }
            set { SetField("FAATPF___U", value); }
        }

        /// <summary>
        /// The FAAGLI___, FAACREW___ and FAAINT___ groups are Int32 with NullValue(0), while the
        /// FAACAT___, FAATPF___ and FAAMONEY___ groups are Double with NullValue(0d). If a column
        /// moves between the two types, the property type, the getter's cast and the attribute
        /// literal must change together.
        /// </summary>
        [MapTo("FAAGLI___A"), NullValue(0)]
        public Int32 FAAGLI___A
        {
            get { return (Int32)GetField("FAAGLI___A"); }
            set { SetField("FAAGLI___A", value); }
        }

        /// <summary>
        /// A Double with NullValue(0d) like the rest of its group. PopulateDefaultValues resets it
        /// to 0, which reads back the same as a NULL column.
        /// </summary>
        [MapTo("FAAMONEY___A"), NullValue(0d)]
        public Double FAAMONEY___A
        {
            get { return (Double)GetField("FAAMONEY___A"); }
            set { SetField("FAAMONEY___A", value); }
        }

        [MapTo("FAAMONEY___B"), NullValue(0d)]
        public Double FAAMONEY___B
        {
            get { return (Double)GetField("FAAMONEY___B"); }
            set { SetField("FAAMONEY___B", value); }
        }

        [MapTo("FAACREW___F"), NullValue(0)]
        public Int32 FAACREW___F
        {
            get { return (Int32)GetField("FAACREW___F"); }
            set { SetField("FAACREW___F", value); }
        }

        [MapTo("FAACREW___G"), NullValue(0)]
        public Int32 FAACREW___G
        {
            get { return (Int32)GetField("FAACREW___G"); }
            set { SetField("FAACREW___G", value); }
        }

        [MapTo("FAACREW___N"), NullValue(0)]
        public Int32 FAACREW___N
        {
            get { return (Int32)GetField("FAACREW___N"); }
            set { SetField("FAACREW___N", value); }
        }

        [MapTo("FAACREW___J"), NullValue(0)]
        public Int32 FAACREW___J
        {
            get { return (Int32)GetField("FAACREW___J"); }
            set { SetField("FAACREW___J", value); }
        }

        [MapTo("FAACREW___K"), NullValue(0)]
        public Int32 FAACREW___K
        {
            get { return (Int32)GetField("FAACREW___K"); }
            set { SetField("FAACREW___K", value); }
        }

        [MapTo("FAAINT___A"), NullValue(0)]
        public Int32 FAAINT___A
        {
            get { return (Int32)GetField("FAAINT___A"); }
            set { SetField("FAAINT___A", value); }
        }

        [MapTo("FAAINT___B"), NullValue(0)]
        public Int32 FAAINT___B
        {
            get { return (Int32)GetField("FAAINT___B"); }
            set { SetField("FAAINT___B", value); }
        }

        [MapTo("FAATPF___Q"), NullValue(0d)]
        public Double FAATPF___Q
        {
            get { return (Double)GetField("FAATPF___Q"); }
            set { SetField("FAATPF___Q", value); }
        }

        [MapTo("FAACREW___I"), NullValue(0)]
        public Int32 FAACREW___I
        {
            get { return (Int32)GetField("FAACREW___I"); }
            set { SetField("FAACREW___I", value); }
        }

        [MapTo("FAAMONEY___C"), NullValue(0d)]
        public Double FAAMONEY___C
        {
            get { return (Double)GetField("FAAMONEY___C"); }
            set { SetField("FAAMONEY___C", value); }
        }

        [MapTo("FAAMONEY___O"), NullValue(0d)]
        public Double FAAMONEY___O
        {
            get { return (Double)GetField("FAAMONEY___O"); }
            set { SetField("FAAMONEY___O", value); }
        }

        [MapTo("FAACAT___E"), NullValue(0d)]
        public Double FAACAT___E
        {
            get { return (Double)GetField("FAACAT___E"); }
            set { SetField("FAACAT___E", value); }
        }

        [MapTo("FAACAT___F"), NullValue(0d)]
        public Double FAACAT___F
        {
            get { return (Double)GetField("FAACAT___F"); }
            set { SetField("FAACAT___F", value); }
        }

        [MapTo("FAACAT___V"), NullValue(0d)]
        public Double FAACAT___V
        {
            get { return (Double)GetField("FAACAT___V"); }
            set { SetField("FAACAT___V", value); }
        }

        [MapTo("FAATPF___V"), NullValue(0d)]
        public Double FAATPF___V
        {
            get { return (Double)GetField("FAATPF___V"); }
            set { SetField("FAATPF___V", value); }
        }

        [MapTo("FAATPF___W"), NullValue(0d)]
        public Double FAATPF___W
        {
            get { return (Double)GetField("FAATPF___W"); }
            set { SetField("FAATPF___W", value); }
        }

        [MapTo("FAATPF___X"), NullValue(0d)]
        public Double FAATPF___X
        {
            get { return (Double)GetField("FAATPF___X"); }
            set { SetField("FAATPF___X", value); }
        }

        [MapTo("FAATPF___Y"), NullValue(0d)]
        public Double FAATPF___Y
        {
            get { return (Double)GetField("FAATPF___Y"); }
            set { SetField("FAATPF___Y", value); }
        }

        [MapTo("FAATPF___Z"), NullValue(0d)]
        public Double FAATPF___Z
        {
            get { return (Double)GetField("FAATPF___Z"); }
            set { SetField("FAATPF___Z", value); }
        }

        [MapTo("FAATPF___2"), NullValue(0d)]
        public Double FAATPF___2
        {
            get { return (Double)GetField("FAATPF___2"); }
            set { SetField("FAATPF___2", value); }
        }

        [MapTo("FAATPF___3"), NullValue(0d)]
        public Double FAATPF___3
        {
            get { return (Double)GetField("FAATPF___3"); }
            set { SetField("FAATPF___3", value); }
        }

        [MapTo("FAAGLI___B"), NullValue(0)]
        public Int32 FAAGLI___B
        {
            get { return (Int32)GetField("FAAGLI___B"); }
            set { SetField("FAAGLI___B", value); }
        }

        [MapTo("FAAGLI___C"), NullValue(0)]
        public Int32 FAAGLI___C
        {
            get { return (Int32)GetField("FAAGLI___C"); }
            set { SetField("FAAGLI___C", value); }
        }

        [MapTo("FAAGLI___D"), NullValue(0)]
        public Int32 FAAGLI___D
        {
            get { return (Int32)GetField("FAAGLI___D"); }
            set { SetField("FAAGLI___D", value); }
        }

        [MapTo("FAAGLI___E"), NullValue(0)]
        public Int32 FAAGLI___E
        {
            get { return (Int32)GetField("FAAGLI___E"); }
            set { SetField("FAAGLI___E", value); }
        }

        [MapTo("FAATPF___9"), NullValue(0d)]
        public Double FAATPF___9
        {
            get { return (Double)GetField("FAATPF___9"); }
            set { SetField("FAATPF___9", value); }
        }

        [MapTo("FAACAT___C"), NullValue(0d)]
        public Double FAACAT___C
        {
            get { return (Double)GetField("FAACAT___C"); }
            set { SetField("FAACAT___C", value); }
        }

        [MapTo("FAACAT___O"), NullValue(0d)]
        public Double FAACAT___O
        {
            get { return (Double)GetField("FAACAT___O"); }
            set { SetField("FAACAT___O", value); }
        }

        [MapTo("FAACAT___N"), NullValue(0d)]
        public Double FAACAT___N
        {
            get { return (Double)GetField("FAACAT___N"); }
            set { SetField("FAACAT___N", value); }
        }

        [MapTo("FAACAT___U"), NullValue(0d)]
        public Double FAACAT___U
        {
            get { return (Double)GetField("FAACAT___U"); }
            set { SetField("FAACAT___U", value); }
        }

        [MapTo("FAATPF___8"), NullValue(0d)]
        public Double FAATPF___8
        {
            get { return (Double)GetField("FAATPF___8"); }
            set { SetField("FAATPF___8", value); }
        }

        [MapTo("FAACAT___P"), NullValue(0d)]
        public Double FAACAT___P
        {
            get { return (Double)GetField("FAACAT___P"); }
            set { SetField("FAACAT___P", value); }
        }

        [MapTo("FAACAT___Q"), NullValue(0d)]
        public Double FAACAT___Q
        {
            get { return (Double)GetField("FAACAT___Q"); }
            set { SetField("FAACAT___Q", value); }
        }

        /// <summary>
        /// Time text stored apart from BLOCKTIMEOFF_DATEOFFSET. An unset value reads as an empty
        /// string, the same value PopulateDefaultValues writes.
        /// </summary>
        [MapTo("BLOCKTIMEOFF"), NullValue("")]
        public String BLOCKTIMEOFF
        {
            get { return (String)GetField("BLOCKTIMEOFF"); }
            set { SetField("BLOCKTIMEOFF", value); }
        }

        [MapTo("BLOCKTIMEON"), NullValue("")]
        public String BLOCKTIMEON
        {
            get { return (String)GetField("BLOCKTIMEON"); }
            set { SetField("BLOCKTIMEON", value); }
        }

        /// <summary>
        /// Stays consistent with BLOCKTIMEOFF and BLOCKTIMEON only if whoever sets them keeps it
        /// so. No property here derives it, and neither time setter touches it.
        /// </summary>
        [MapTo("BLOCKDURATION"), NullValue(0d)]
        public Double BLOCKDURATION
        {
            get { return (Double)GetField("BLOCKDURATION"); }
            set { SetField("BLOCKDURATION", value); }
        }

        [MapTo("FAATPF___H"), NullValue(0d)]
        public Double FAATPF___H
        {
            get { return (Double)GetField("FAATPF___H"); }
            set { SetField("FAATPF___H", value); }
        }

        [MapTo("FAATPF___R"), NullValue(0d)]
        public Double FAATPF___R
        {
            get { return (Double)GetField("FAATPF___R"); }
            set { SetField("FAATPF___R", value); }
        }

        [MapTo("FAACREW___C"), NullValue(0)]
        public Int32 FAACREW___C
        {
            get { return (Int32)GetField("FAACREW___C"); }
            set { SetField("FAACREW___C", value); }
        }

        [MapTo("FAACREW___L"), NullValue(0)]
        public Int32 FAACREW___L
        {
            get { return (Int32)GetField("FAACREW___L"); }
            set { SetField("FAACREW___L", value); }
        }

        /// <summary>
        /// An Int32 like NAMEOFPIC and NAMEOFP1; a NULL column reads as 0.
        /// </summary>
        [MapTo("NAMEOFP2"), NullValue(0)]
        public Int32 NAMEOFP2
        {
            get { return (Int32)GetField("NAMEOFP2"); }
            set { SetField("NAMEOFP2", value); }
        }

        [MapTo("DISTANCEFLOWN"), NullValue(0)]
        public Int32 DISTANCEFLOWN
        {
            get { return (Int32)GetField("DISTANCEFLOWN"); }
            set { SetField("DISTANCEFLOWN", value); }
        }

        /// <summary>
        /// Boolean with NullValue(false). A NULL column and a stored false read back alike, so this
        /// property cannot hold a third, unset state.
        /// </summary>
        [MapTo("BOOLSTUDENTFLYING"), NullValue(false)]
        public Boolean BOOLSTUDENTFLYING
        {
            // Unboxes to Boolean, so GetField has to hand back a boxed Boolean; a null or any
            // other boxed type would throw.
            get { return (Boolean)GetField("BOOLSTUDENTFLYING"); }
            set { SetField("BOOLSTUDENTFLYING", value); }
        }

        [MapTo("BOOLINSTRUCTORFLYING"), NullValue(false)]
        public Boolean BOOLINSTRUCTORFLYING
        {
            get { return (Boolean)GetField("BOOLINSTRUCTORFLYING"); }
            set { SetField("BOOLINSTRUCTORFLYING", value); }
        }

        [MapTo("BOOLFLYINGSOLO"), NullValue(false)]
        public Boolean BOOLFLYINGSOLO
        {
            get { return (Boolean)GetField("BOOLFLYINGSOLO"); }
            set { SetField("BOOLFLYINGSOLO", value); }
        }

        [MapTo("BOOLLANDEDOFF"), NullValue(false)]
        public Boolean BOOLLANDEDOFF
        {
            get { return (Boolean)GetField("BOOLLANDEDOFF"); }
            set { SetField("BOOLLANDEDOFF", value); }
        }

        [MapTo("FAAMONEY___D"), NullValue(0d)]
        public Double FAAMONEY___D
        {
            get { return (Double)GetField("FAAMONEY___D"); }
            set { SetField("FAAMONEY___D", value); }
        }

        [MapTo("FAACAT___M"), NullValue(0d)]
        public Double FAACAT___M
        {
            get { return (Double)GetField("FAACAT___M"); }
            set { SetField("FAACAT___M", value); }
        }

        [MapTo("FAACREW___D"), NullValue(0)]
        public Int32 FAACREW___D
        {
            get { return (Int32)GetField("FAACREW___D"); }
            set { SetField("FAACREW___D", value); }
        }

        [MapTo("FAACREW___E"), NullValue(0)]
        public Int32 FAACREW___E
        {
            get { return (Int32)GetField("FAACREW___E"); }
            set { SetField("FAACREW___E", value); }
        }

        [MapTo("FAACREW___H"), NullValue(0)]
        public Int32 FAACREW___H
        {
            get { return (Int32)GetField("FAACREW___H"); }
            set { SetField("FAACREW___H", value); }
        }

        [MapTo("FAACREW___O"), NullValue(0)]
        public Int32 FAACREW___O
        {
            get { return (Int32)GetField("FAACREW___O"); }
            set { SetField("FAACREW___O", value); }
        }

        [MapTo("FAATPF___J"), NullValue(0d)]
        public Double FAATPF___J
        {
            get { return (Double)GetField("FAATPF___J"); }
            set { SetField("FAATPF___J", value); }
        }

        [MapTo("FAAMONEY___L"), NullValue(0d)]
        public Double FAAMONEY___L
        {
            get { return (Double)GetField("FAAMONEY___L"); }
            set { SetField("FAAMONEY___L", value); }
        }

        [MapTo("FAAMONEY___U"), NullValue(0d)]
        public Double FAAMONEY___U
        {
            get { return (Double)GetField("FAAMONEY___U"); }
            set { SetField("FAAMONEY___U", value); }
        }

        [MapTo("FAAMONEY___V"), NullValue(0d)]
        public Double FAAMONEY___V
        {
            get { return (Double)GetField("FAAMONEY___V"); }
            set { SetField("FAAMONEY___V", value); }
        }

        [MapTo("FAAMONEY___W"), NullValue(0d)]
        public Double FAAMONEY___W
        {
            get { return (Double)GetField("FAAMONEY___W"); }
            set { SetField("FAAMONEY___W", value); }
        }

        [MapTo("FAACAT___D"), NullValue(0d)]
        public Double FAACAT___D
        {
            get { return (Double)GetField("FAACAT___D"); }
            set { SetField("FAACAT___D", value); }
        }

        [MapTo("FAAMONEY___F"), NullValue(0d)]
        public Double FAAMONEY___F
        {
            get { return (Double)GetField("FAAMONEY___F"); }
            set { SetField("FAAMONEY___F", value); }
        }

        [MapTo("FAATPF___I"), NullValue(0d)]
        public Double FAATPF___I
        {
            get { return (Double)GetField("FAATPF___I"); }
            set { SetField("FAATPF___I", value); }
        }

        [MapTo("FAAINT___C"), NullValue(0)]
        public Int32 FAAINT___C
        {
            get { return (Int32)GetField("FAAINT___C"); }
            set { SetField("FAAINT___C", value); }
        }

        [MapTo("FAAMONEY___P"), NullValue(0d)]
        public Double FAAMONEY___P
        {
            get { return (Double)GetField("FAAMONEY___P"); }
            set { SetField("FAAMONEY___P", value); }
        }

        [MapTo("FAAMONEY___Q"), NullValue(0d)]
        public Double FAAMONEY___Q
        {
            get { return (Double)GetField("FAAMONEY___Q"); }
            set { SetField("FAAMONEY___Q", value); }
        }

        [MapTo("FAATPF___1"), NullValue(0d)]
        public Double FAATPF___1
        {
            get { return (Double)GetField("FAATPF___1"); }
            set { SetField("FAATPF___1", value); }
        }

        [MapTo("FAATPF___7"), NullValue(0d)]
        public Double FAATPF___7
        {
            get { return (Double)GetField("FAATPF___7"); }
            set { SetField("FAATPF___7", value); }
        }

        [MapTo("FAAMONEY___E"), NullValue(0d)]
        public Double FAAMONEY___E
        {
            get { return (Double)GetField("FAAMONEY___E"); }
            set { SetField("FAAMONEY___E", value); }
        }

        [MapTo("FAAMONEY___G"), NullValue(0d)]
        public Double FAAMONEY___G
        {
            get { return (Double)GetField("FAAMONEY___G"); }
            set { SetField("FAAMONEY___G", value); }
        }

        [MapTo("FAACAT___R"), NullValue(0d)]
        public Double FAACAT___R
        {
            get { return (Double)GetField("FAACAT___R"); }
            set { SetField("FAACAT___R", value); }
        }

        [MapTo("FAACAT___T"), NullValue(0d)]
        public Double FAACAT___T
        {
            get { return (Double)GetField("FAACAT___T"); }
            set { SetField("FAACAT___T", value); }
        }

        /// <summary>
        /// A Double with NullValue(0d), serialized and reset the same way as the FAA-prefixed
        /// Double columns around it.
        /// </summary>
        [MapTo("XCCANADA"), NullValue(0d)]
        public Double XCCANADA
        {
            get { return (Double)GetField("XCCANADA"); }
            set { SetField("XCCANADA", value); }
        }

        [MapTo("FAAMONEY___N"), NullValue(0d)]
        public Double FAAMONEY___N
        {
            get { return (Double)GetField("FAAMONEY___N"); }
            set { SetField("FAAMONEY___N", value); }
        }

        [MapTo("FAATPF___4"), NullValue(0d)]
        public Double FAATPF___4
        {
            get { return (Double)GetField("FAATPF___4"); }
            set { SetField("FAATPF___4", value); }
        }

        [MapTo("FAATPF___5"), NullValue(0d)]
        public Double FAATPF___5
        {
            get { return (Double)GetField("FAATPF___5"); }
            set { SetField("FAATPF___5", value); }
        }

        [MapTo("FAAMONEY___M"), NullValue(0d)]
        public Double FAAMONEY___M
        {
            get { return (Double)GetField("FAAMONEY___M"); }
            set { SetField("FAAMONEY___M", value); }
        }

        [MapTo("FAACAT___S"), NullValue(0d)]
        public Double FAACAT___S
        {
            get { return (Double)GetField("FAACAT___S"); }
            set { SetField("FAACAT___S", value); }
        }

        [MapTo("FAATPF___N"), NullValue(0d)]
        public Double FAATPF___N
        {
            get { return (Double)GetField("FAATPF___N"); }
            set { SetField("FAATPF___N", value); }
        }

        [MapTo("FAAMONEY___I"), NullValue(0d)]
        public Double FAAMONEY___I
        {
            get { return (Double)GetField("FAAMONEY___I"); }
            set { SetField("FAAMONEY___I", value); }
        }

        [MapTo("FAATPF___K"), NullValue(0d)]
        public Double FAATPF___K
        {
            get { return (Double)GetField("FAATPF___K"); }
            set { SetField("FAATPF___K", value); }
        }

        [MapTo("FAAMONEY___K"), NullValue(0d)]
        public Double FAAMONEY___K
        {
            get { return (Double)GetField("FAAMONEY___K"); }
            set { SetField("FAAMONEY___K", value); }
        }

        [MapTo("FAAMONEY___R"), NullValue(0d)]
        public Double FAAMONEY___R
        {
            get { return (Double)GetField("FAAMONEY___R"); }
            set { SetField("FAAMONEY___R", value); }
        }

        [MapTo("FAAMONEY___S"), NullValue(0d)]
        public Double FAAMONEY___S
        {
            get { return (Double)GetField("FAAMONEY___S"); }
            set { SetField("FAAMONEY___S", value); }
        }

        [MapTo("FAACAT___H"), NullValue(0d)]
        public Double FAACAT___H
        {
            get { return (Double)GetField("FAACAT___H"); }
            set { SetField("FAACAT___H", value); }
        }

        [MapTo("FAATPF___6"), NullValue(0d)]
        public Double FAATPF___6
        {
            get { return (Double)GetField("FAATPF___6"); }
            set { SetField("FAATPF___6", value); }
        }

        [MapTo("FAAMONEY___J"), NullValue(0d)]
        public Double FAAMONEY___J
        {
            get { return (Double)GetField("FAAMONEY___J"); }
            set { SetField("FAAMONEY___J", value); }
        }

        [MapTo("FAACAT___J"), NullValue(0d)]
        public Double FAACAT___J
        {
            get { return (Double)GetField("FAACAT___J"); }
            set { SetField("FAACAT___J", value); }
        }

        [MapTo("FAAINT___D"), NullValue(0)]
        public Int32 FAAINT___D
        {
            get { return (Int32)GetField("FAAINT___D"); }
            set { SetField("FAAINT___D", value); }
        }

        [MapTo("FAAMONEY___X"), NullValue(0d)]
        public Double FAAMONEY___X
        {
            get { return (Double)GetField("FAAMONEY___X"); }
            set { SetField("FAAMONEY___X", value); }
        }

        [MapTo("FAAINT___E"), NullValue(0)]
        public Int32 FAAINT___E
        {
            get { return (Int32)GetField("FAAINT___E"); }
            set { SetField("FAAINT___E", value); }
        }

        [MapTo("FAAMONEY___Y"), NullValue(0d)]
        public Double FAAMONEY___Y
        {
            get { return (Double)GetField("FAAMONEY___Y"); }
            set { SetField("FAAMONEY___Y", value); }
        }

        [MapTo("FAAINT___F"), NullValue(0)]
        public Int32 FAAINT___F
        {
            get { return (Int32)GetField("FAAINT___F"); }
            set { SetField("FAAINT___F", value); }
        }

        [MapTo("FAAINT___G"), NullValue(0)]
        public Int32 FAAINT___G
        {
            get { return (Int32)GetField("FAAINT___G"); }
            set { SetField("FAAINT___G", value); }
        }

        [MapTo("FAAMONEY___H"), NullValue(0d)]
        public Double FAAMONEY___H
        {
            get { return (Double)GetField("FAAMONEY___H"); }
            set { SetField("FAAMONEY___H", value); }
        }

        [MapTo("FAAMONEY___T"), NullValue(0d)]
        public Double FAAMONEY___T
        {
            get { return (Double)GetField("FAAMONEY___T"); }
            set { SetField("FAAMONEY___T", value); }
        }

        /// <summary>
        /// The last String property in the class. Like the others, it reads as an empty string for
        /// NULL and is reset to "" by PopulateDefaultValues.
        /// </summary>
        [MapTo("CATCLASSPARADE"), NullValue("")]
        public String CATCLASSPARADE
        {
            get { return (String)GetField("CATCLASSPARADE"); }
            set { SetField("CATCLASSPARADE", value); }
        }

        /// <summary>
        /// An Int32 with NullValue(0), so a record with no value here reads as 0. The class does
        /// not look this number up anywhere.
        /// </summary>
        [MapTo("DUTYPERIODID"), NullValue(0)]
        public Int32 DUTYPERIODID
        {
            get { return (Int32)GetField("DUTYPERIODID"); }
            set { SetField("DUTYPERIODID", value); }
        }

        [MapTo("HOLDERSOPERATINGCAPACITY"), NullValue(0)]
        public Int32 HOLDERSOPERATINGCAPACITY
        {
            get { return (Int32)GetField("HOLDERSOPERATINGCAPACITY"); }
            set { SetField("HOLDERSOPERATINGCAPACITY", value); }
        }

        [MapTo("LAUNCHTYPE"), NullValue(0)]
        public Int32 LAUNCHTYPE
        {
            get { return (Int32)GetField("LAUNCHTYPE"); }
            set { SetField("LAUNCHTYPE", value); }
        }

        [MapTo("SORTBY"), NullValue(0)]
        public Int32 SORTBY
        {
            get { return (Int32)GetField("SORTBY"); }
            set { SetField("SORTBY", value); }
        }

        [MapTo("NAMEOFP1"), NullValue(0)]
        public Int32 NAMEOFP1
        {
            get { return (Int32)GetField("NAMEOFP1"); }
            set { SetField("NAMEOFP1", value); }
        }

        [MapTo("FAACREW___M"), NullValue(0)]
        public Int32 FAACREW___M
        {
            get { return (Int32)GetField("FAACREW___M"); }
            set { SetField("FAACREW___M", value); }
        }

        [MapTo("FAACAT___K"), NullValue(0d)]
        public Double FAACAT___K
        {
            get { return (Double)GetField("FAACAT___K"); }
            set { SetField("FAACAT___K", value); }
        }

        [MapTo("FAACAT___L"), NullValue(0d)]
        public Double FAACAT___L
        {
            get { return (Double)GetField("FAACAT___L"); }
            set { SetField("FAACAT___L", value); }
        }

        [MapTo("FAATPF___0"), NullValue(0d)]
        public Double FAATPF___0
        {
            get { return (Double)GetField("FAATPF___0"); }
            set { SetField("FAATPF___0", value); }
        }

        /// <summary>
        /// An Int32 with NullValue(0); a NULL column reads as 0.
        /// </summary>
        [MapTo("NBLEGS"), NullValue(0)]
        public Int32 NBLEGS
        {
            get { return (Int32)GetField("NBLEGS"); }
            set { SetField("NBLEGS", value); }
        }

        /// <summary>
        /// Property Airline, column AIRLINE. The GetField and SetField keys use the property's
        /// spelling "Airline", following the same convention as every other property, where key and
        /// property name match.
        /// </summary>
        [MapTo("AIRLINE"), NullValue(0)]
        public Int32 Airline
        {
            // The key here must stay "Airline" to match the property name; the upper-case column
            // name appears only in the MapTo attribute and in the XML element.
            get { return (Int32)GetField("Airline"); }
            set { SetField("Airline", value); }
        }

        /// <summary>
        /// Same arrangement as Airline: the property is mixed-case HandlingRole, the column is
        /// HANDLINGROLE, and the field key follows the property.
        /// </summary>
        [MapTo("HANDLINGROLE"), NullValue(0)]
        public Int32 HandlingRole
        {
            get { return (Int32)GetField("HandlingRole"); }
            set { SetField("HandlingRole", value); }
        }

        [MapTo("FAACAT___W"), NullValue(0d)]
        public Double FAACAT___W
        {
            get { return (Double)GetField("FAACAT___W"); }
            set { SetField("FAACAT___W", value); }
        }

        [MapTo("FAACAT___X"), NullValue(0d)]
        public Double FAACAT___X
        {
            get { return (Double)GetField("FAACAT___X"); }
            set { SetField("FAACAT___X", value); }
        }

        [MapTo("FAACAT___Y"), NullValue(0d)]
        public Double FAACAT___Y
        {
            get { return (Double)GetField("FAACAT___Y"); }
            set { SetField("FAACAT___Y", value); }
        }

        [MapTo("FAACAT___Z"), NullValue(0d)]
        public Double FAACAT___Z
        {
            get { return (Double)GetField("FAACAT___Z"); }
            set { SetField("FAACAT___Z", value); }
        }

        [MapTo("FAACAT___1"), NullValue(0d)]
        public Double FAACAT___1
        {
            get { return (Double)GetField("FAACAT___1"); }
            set { SetField("FAACAT___1", value); }
        }

        [MapTo("FAACAT___2"), NullValue(0d)]
        public Double FAACAT___2
        {
            get { return (Double)GetField("FAACAT___2"); }
            set { SetField("FAACAT___2", value); }
        }

        [MapTo("FAACAT___3"), NullValue(0d)]
        public Double FAACAT___3
        {
            get { return (Double)GetField("FAACAT___3"); }
            set { SetField("FAACAT___3", value); }
        }

        /// <summary>
        /// A separate Int32 column stored next to the DEPARTURETIME string. It reads as 0 for NULL,
        /// so a stored 0 and a missing offset look the same.
        /// </summary>
        [MapTo("DEPARTURETIME_DATEOFFSET"), NullValue(0)]
        public Int32 DEPARTURETIME_DATEOFFSET
        {
            get { return (Int32)GetField("DEPARTURETIME_DATEOFFSET"); }
            set { SetField("DEPARTURETIME_DATEOFFSET", value); }
        }

        [MapTo("ARRIVALTIME_DATEOFFSET"), NullValue(0)]
        public Int32 ARRIVALTIME_DATEOFFSET
        {
            get { return (Int32)GetField("ARRIVALTIME_DATEOFFSET"); }
            set { SetField("ARRIVALTIME_DATEOFFSET", value); }
        }

        [MapTo("BLOCKTIMEOFF_DATEOFFSET"), NullValue(0)]
        public Int32 BLOCKTIMEOFF_DATEOFFSET
        {
            get { return (Int32)GetField("BLOCKTIMEOFF_DATEOFFSET"); }
            set { SetField("BLOCKTIMEOFF_DATEOFFSET", value); }
        }

        [MapTo("BLOCKTIMEON_DATEOFFSET"), NullValue(0)]
        public Int32 BLOCKTIMEON_DATEOFFSET
        {
            get { return (Int32)GetField("BLOCKTIMEON_DATEOFFSET"); }
            set { SetField("BLOCKTIMEON_DATEOFFSET", value); }
        }

        [MapTo("DUTYTIMESTART_DATEOFFSET"), NullValue(0)]
        public Int32 DUTYTIMESTART_DATEOFFSET
        {
            get { return (Int32)GetField("DUTYTIMESTART_DATEOFFSET"); }
            set { SetField("DUTYTIMESTART_DATEOFFSET", value); }
        }

        [MapTo("DUTYTIMEFINISH_DATEOFFSET"), NullValue(0)]
        public Int32 DUTYTIMEFINISH_DATEOFFSET
        {
            get { return (Int32)GetField("DUTYTIMEFINISH_DATEOFFSET"); }
            set { SetField("DUTYTIMEFINISH_DATEOFFSET", value); }
        }

        #endregion

        #region

        /// <summary>
        /// Overwrites each data property with the value its NullValue attribute names (0, 0d, "" or
        /// false), and FLIGHTDATE with null, then returns this so the call can be chained, as in
        /// var r = record.PopulateDefaultValues(). ID and GLOBALID are not touched, so the record
        /// keeps its identity and its dictionary key. Each write goes through the setter and
        /// SetField like any other assignment. Nothing is saved to the database here.
        /// </summary>
        public TtdTable PopulateDefaultValues()
        {
            // The only property reset to null, which its DateTime? type allows. An Int32 or Double
            // property cannot take null.
            FLIGHTDATE = null;
            ACTYPE = 0;
            ACREG = 0;
            DEPARTUREAIRPORT = 0;
            ARRIVALAIRPORT = 0;
            // TOTALFLIGHTTIME is a Double, yet the literal 0 works here because the compiler
            // converts the constant to 0.0 before the setter boxes it. SetField therefore receives
            // a boxed Double, and the getter's cast still succeeds. The choice of 0 or 0d matters
            // only where a literal is boxed directly, as in an object-typed argument.
            TOTALFLIGHTTIME = 0;
            FAACAT___A = 0;
            FAACAT___B = 0;
            FAATPF___A = 0;
            FAATPF___B = 0;
            FAATPF___C = 0;
            FAATPF___F = 0;
            FAATPF___L = 0;
            DAYTAKEOFFS = 0;
            DAYLANDINGS = 0;
            NIGHTTAKEOFFS = 0;
            NIGHTLANDINGS = 0;
            NUMINSTRUMENTAPPROACHES = 0;
            NIGHTTIME = 0;
            ACTUALINSTRUMENT = 0;
            SIMINSTRUMENT = 0;
            SIMULATORTIME = 0;
            FAACREW___A = 0;
            FAACREW___B = 0;
            FLIGHTNUMBER = 0;
            NAMEOFPIC = 0;
            // Time strings are reset to the empty string, the same value a NULL column reads as,
            // so afterwards the object reads as if these columns held no value.
            DEPARTURETIME = "";
            ARRIVALTIME = "";
            DSEINCOMMAND = 0;
            DSEPICUS = 0;
            DSEDUAL = 0;
            DSEP2 = 0;
            DMEINCOMMAND = 0;
            DMEPICUS = 0;
            DMECOPILOT = 0;
            DMEDUAL = 0;
            NSEINCOMMAND = 0;
            NSEPICUS = 0;
            NSEDUAL = 0;
            NSEP2 = 0;
            NMEINCOMMAND = 0;
            NMEPICUS = 0;
            NMECOPILOT = 0;
            NMEDUAL = 0;
            SIMULATORTYPE = 0;
            INSTRUMENTFLYING = 0;
            INSTRUCTORFLYING = 0;
            ANYOTHERFLYING = 0;
            FAATPF___D = 0;
            FAATPF___E = 0;
            FAATPF___G = 0;
            DUTYTIMESTART = "";
            DUTYTIMEFINISH = "";
            DUTYDURATION = 0;
            NUMPINSTRUMENTAPPROACHES = 0;
            NUMNPINSTRUMENTAPPROACHES = 0;
            NUMVISUALAPPROACHES = 0;
            FAACAT___G = 0;
            FAATPF___S = 0;
            DMEP2 = 0;
            NMEP2 = 0;
            AIRLINEFLIGHTNUMBER = 0;
            FLIGHTDISTANCE = 0;
            FAACAT___I = 0;
            FAATPF___M = 0;
            FAATPF___O = 0;
            FAATPF___P = 0;
            FAATPF___T = 0;
            FAATPF___U = 0;
            FAAGLI___A = 0;
            FAAMONEY___A = 0;
            FAAMONEY___B = 0;
            FAACREW___F = 0;
            FAACREW___G = 0;
            FAACREW___N = 0;
            FAACREW___J = 0;
            FAACREW___K = 0;
            FAAINT___A = 0;
            FAAINT___B = 0;
            FAATPF___Q = 0;
            FAACREW___I = 0;
            FAAMONEY___C = 0;
            FAAMONEY___O = 0;
            FAACAT___E = 0;
            FAACAT___F = 0;
            FAACAT___V = 0;
            FAATPF___V = 0;
            FAATPF___W = 0;
            FAATPF___X = 0;
            FAATPF___Y = 0;
            FAATPF___Z = 0;
            FAATPF___2 = 0;
            FAATPF___3 = 0;
            FAAGLI___B = 0;
            FAAGLI___C = 0;
            FAAGLI___D = 0;
            FAAGLI___E = 0;
            FAATPF___9 = 0;
            FAACAT___C = 0;
            FAACAT___O = 0;
            FAACAT___N = 0;
            FAACAT___U = 0;
            FAATPF___8 = 0;
            FAACAT___P = 0;
            FAACAT___Q = 0;
            BLOCKTIMEOFF = "";
            BLOCKTIMEON = "";
            BLOCKDURATION = 0;
            FAATPF___H = 0;
            FAATPF___R = 0;
            FAACREW___C = 0;
            FAACREW___L = 0;
            NAMEOFP2 = 0;
            DISTANCEFLOWN = 0;
            // Boolean properties are reset to false, the value their NullValue attributes name, so
            // they read the same as a NULL column.
            BOOLSTUDENTFLYING = false;
            BOOLINSTRUCTORFLYING = false;
            BOOLFLYINGSOLO = false;
            BOOLLANDEDOFF = false;
            FAAMONEY___D = 0;
            FAACAT___M = 0;
            FAACREW___D = 0;
            FAACREW___E = 0;
            FAACREW___H = 0;
            FAACREW___O = 0;
            FAATPF___J = 0;
            FAAMONEY___L = 0;
            FAAMONEY___U = 0;
            FAAMONEY___V = 0;
            FAAMONEY___W = 0;
            FAACAT___D = 0;
            FAAMONEY___F = 0;
            FAATPF___I = 0;
            FAAINT___C = 0;
            FAAMONEY___P = 0;
            FAAMONEY___Q = 0;
            FAATPF___1 = 0;
            FAATPF___7 = 0;
            FAAMONEY___E = 0;
            FAAMONEY___G = 0;
            FAACAT___R = 0;
            FAACAT___T = 0;
            XCCANADA = 0;
            FAAMONEY___N = 0;
            FAATPF___4 = 0;
            FAATPF___5 = 0;
            FAAMONEY___M = 0;
            FAACAT___S = 0;
            FAATPF___N = 0;
            FAAMONEY___I = 0;
            FAATPF___K = 0;
            FAAMONEY___K = 0;
            FAAMONEY___R = 0;
            FAAMONEY___S = 0;
            FAACAT___H = 0;
            FAATPF___6 = 0;
            FAAMONEY___J = 0;
            FAACAT___J = 0;
            FAAINT___D = 0;
            FAAMONEY___X = 0;
            FAAINT___E = 0;
            FAAMONEY___Y = 0;
            FAAINT___F = 0;
            FAAINT___G = 0;
            FAAMONEY___H = 0;
            FAAMONEY___T = 0;
            // Reset to "", matching the NullValue("") on the property.
            CATCLASSPARADE = "";
            DUTYPERIODID = 0;
            HOLDERSOPERATINGCAPACITY = 0;
            LAUNCHTYPE = 0;
            SORTBY = 0;
            NAMEOFP1 = 0;
            FAACREW___M = 0;
            FAACAT___K = 0;
            FAACAT___L = 0;
            FAATPF___0 = 0;
            NBLEGS = 0;
            // Airline and HandlingRole are reset through their mixed-case property names; their
            // columns remain AIRLINE and HANDLINGROLE.
            Airline = 0;
            HandlingRole = 0;
            FAACAT___W = 0;
            FAACAT___X = 0;
            FAACAT___Y = 0;
            FAACAT___Z = 0;
            FAACAT___1 = 0;
            FAACAT___2 = 0;
            FAACAT___3 = 0;
            // The _DATEOFFSET integers come last here as well, in the same order as in the
            // property list and the XML writer.
            DEPARTURETIME_DATEOFFSET = 0;
            ARRIVALTIME_DATEOFFSET = 0;
            BLOCKTIMEOFF_DATEOFFSET = 0;
            BLOCKTIMEON_DATEOFFSET = 0;
            DUTYTIMESTART_DATEOFFSET = 0;
            DUTYTIMEFINISH_DATEOFFSET = 0;
            // Returns the same instance, not a copy, so the caller's reference and the returned
            // one point to the same reset object.
            return this;
        }

        /// <summary>
        /// Converts the current TTDTable record into a Flight record of type Prior Totals.
        /// </summary>
        public void ConvertToPriorTotalsRecord()
        {
            // Rereads this record's row from TTDTABLE by its ID, passing the value as the @Id
            // parameter instead of pasting it into the SQL, and loads the row as a Flight object.
            // Because the row is read again, edits made to this TtdTable object and not yet saved
            // are not carried into the Flight. If RunSingleQuery returns null because no row has
            // that XID, the property access on the next line throws NullReferenceException.
            Flight tFlight = CSDatabase.RunSingleQuery<Flight>("SELECT * FROM TTDTABLE WHERE XID=@Id", "@Id", ID);
            // Only RecordType is changed on the Flight object; every other value stays as read
            // from the row.
            tFlight.RecordType = RecordTypeHelper.PriorTotal;
            // The save goes through the Flight object, not through this one, so this TtdTable
            // instance is not updated by the call and keeps its in-memory values.
            tFlight.Save();
        }

        #endregion
    }
}
