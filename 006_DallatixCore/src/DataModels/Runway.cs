/*
 * Maps one row of the RWY table, a named runway that belongs to an airport, and finds or creates
 * such rows. EnsureListedIn lists the runway and its Airport in the caller's dictionary keyed by
 * GLOBALID, and AppendAsChildToXmlElement writes the runway as a DATAITEM. GetForAirportAndName
 * looks up a runway by airport and trimmed name, and saves a new one when none matches. As a
 * result, a later call with the same pair finds the row that the first call saved.
 */
using System;
using System.Collections.Generic;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{
    [MapTo("RWY")]
    public class Runway : CSObject<Runway, int>, IActionLoggable
    {
        public Runway() : base()
        {
        }

        #region IActionLoggable members

        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // The Airport is followed only when this runway is newly added, so a runway already in
            // the dictionary does not list its airport again.
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;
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
            dataitemElem.SetAttribute("WHAT", "RWY");

            // Create and append the GLOBALID_OF_RWYID element.
            dataitemChildElem = pDocument.CreateElement("GLOBALID_OF_RWYID");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the AIRPORTID element.
            dataitemChildElem = pDocument.CreateElement("AIRPORTID");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Airport)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the RWYI element.
            dataitemChildElem = pDocument.CreateElement("RWYI");
            // The name is written under RWYI, its column name.
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Name)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Append the dataitem element.
            pObjectListElement.AppendChild(dataitemElem);
        }

        #endregion

        #region Properties

        [Identity, MapTo("RWYID")]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        [NullValue(""), MapTo("GLOBALID_OF_RWYID")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        [ManyToOne(LocalKey = "AIRPORTID", ForeignKey = "AIRPORTID")]
        public Airport Airport
        {
            get { return (Airport)GetField("Airport"); }
            set { SetField("Airport", value); }
        }

        /// <summary>
        /// DefaultSort makes lists of runways come back ordered by name.
        /// </summary>
        [NullValue(""), MapTo("RWYI"), DefaultSort]
        public string Name
        {
            get { return (string)GetField("Name"); }
            set { SetField("Name", value); }
        }

        #endregion

        /// <summary>
        /// Clears the airport, sets the name to the empty string and returns the same instance for
        /// chaining.
        /// </summary>
        public Runway PopulateDefaultValues()
        {
            this.Airport = null;
            this.Name = "";
            return this;
        }

        /// <summary>
        /// Returns null when pName is null or empty, when pAirport is null, or when the name holds
        /// only spaces. Otherwise it returns the matching row that already exists, or a newly saved
        /// one.
        /// </summary>
        public static Runway GetForAirportAndName(Airport pAirport, string pName)
        {
            Runway runwayObject = null;
            if (!string.IsNullOrEmpty(pName) && pAirport != null)
            {
                // First strip off any leading or trailing spaces, since these can
                // create strange and evil runways containing spaces.
                pName = pName.Trim();
                // The name is checked again after trimming. A name such as "   " passes the first
                // test but is empty here, so the method returns null and saves nothing. By
                // contrast, " 09L " becomes "09L" and matches a stored "09L" instead of creating a
                // second runway.
                if (pName != string.Empty)
                {
                    // Attempt to get an existing RWY row.
                    runwayObject = ReadFirst("Airport=@Airport AND Name=@Name", "@Airport", pAirport, "@Name", pName);
                    // If not found, create a new RWY and save it.
                    if (runwayObject == null)
                    {
                        // The query above uses property names, which CoolStorage maps to the
                        // AIRPORTID and RWYI columns. The new row takes the Airport read through
                        // Airport.ReadSafe with pAirport.ID, not the passed object itself. It is
                        // saved at once so that the next lookup finds it.
                        runwayObject = Runway.New();
                        runwayObject.Airport = Airport.ReadSafe(pAirport.ID);
                        runwayObject.Name = pName;
                        runwayObject.Save();
                    }
                }
            }
            return runwayObject;
        }

    }
}
