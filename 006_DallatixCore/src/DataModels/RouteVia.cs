/*
 * Maps one row of the ROUTEVIA table, which links a Flight to an Airport and places that link by
 * an ordinal number. EnsureListedIn puts the row into the caller's dictionary keyed by GLOBALID
 * and then follows its Flight and Airport, so the related rows are collected too.
 * AppendAsChildToXmlElement writes the row as one DATAITEM carrying the GLOBALID, both references
 * and the ordinal. Lists of these rows are ordered by Ordinal by default.
 */
using System.Collections.Generic;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{
    [MapTo("ROUTEVIA")]
    public class RouteVia : CSObject<RouteVia, int>, IActionLoggable
    {
        public RouteVia() : base()
        {
        }

        #region IActionLoggable members

        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // The row adds itself before its Flight and Airport are followed. If either of them
            // leads back to this row, the ContainsKey check stops the walk instead of letting it
            // recurse without end.
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;
                if (this.Flight != null)
                {
                    this.Flight.EnsureListedIn(pObjectListDictionary);
                }
                if (this.Airport != null)
                {
                    this.Airport.EnsureListedIn(pObjectListDictionary);
                }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement dataitemElem, dataitemChildElem;

            // Create the root element for this dataitem.
            dataitemElem = pDocument.CreateElement("DATAITEM");
            dataitemElem.SetAttribute("WHAT", "ROUTEVIA");

            // Create and append the GLOBALID_OF_ID element.
            dataitemChildElem = pDocument.CreateElement("GLOBALID_OF_ID");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the XID element.
            dataitemChildElem = pDocument.CreateElement("XID");
            // The Flight is written under XID, the local key column of the relation, and not under
            // the property name. DataManager.ToXmlString decides how the object, or a null one, is
            // rendered.
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Flight)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the AIRPORTID element.
            dataitemChildElem = pDocument.CreateElement("AIRPORTID");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Airport)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the ORDINAL element.
            dataitemChildElem = pDocument.CreateElement("ORDINAL");
            // The ordinal is written last. A row built with PopulateDefaultValues carries 0 here.
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Ordinal)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Append the dataitem element.
            pObjectListElement.AppendChild(dataitemElem);
        }

        #endregion

        #region Properties

        [Identity, MapTo("ID")]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        [MapTo("GLOBALID_OF_ID"), NullValue("")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        /// <summary>
        /// Both ends of this relation use a column called XID: the local XID column of ROUTEVIA
        /// refers to the XID key of Flight.
        /// </summary>
        [ManyToOne(LocalKey = "XID", ForeignKey = "XID")]
        public Flight Flight
        {
            get { return (Flight)GetField("Flight"); }
            set { SetField("Flight", value); }
        }

        [ManyToOne(LocalKey = "AIRPORTID", ForeignKey = "AIRPORTID")]
        public Airport Airport
        {
            get { return (Airport)GetField("Airport"); }
            set { SetField("Airport", value); }
        }

        /// <summary>
        /// NullValue(0) lets 0 stand for a NULL ORDINAL column. DefaultSort orders rows by this
        /// number, so ordinals 2, 0 and 1 come back as 0, 1, 2.
        /// </summary>
        [MapTo("ORDINAL"), NullValue(0), DefaultSort]
        public int Ordinal
        {
            get { return (int)GetField("Ordinal"); }
            set { SetField("Ordinal", value); }
        }

        #endregion

        /// <summary>
        /// Resets both links, sets Ordinal to 0 and returns the same instance for chaining.
        /// </summary>
        public RouteVia PopulateDefaultValues()
        {
            this.Flight = null;
            this.Airport = null;
            this.Ordinal = 0;
            return this;
        }

    }
}
