/*
 * Maps rows of the MANUFACTURERS table to objects through CoolStorage attributes, and adds helpers
 * around them. Each instance can register itself by GLOBALID in a shared dictionary and write
 * itself out as a DATAITEM XML element. GetForString finds a manufacturer by name or creates and
 * saves one. A lazily built static list of common names, cleared by ResetCommonManufacturerNames,
 * is merged with stored names to build suggestions. The nested ListEntry runs raw SQL to list
 * manufacturers that have aircraft types or logged aircraft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{
    [MapTo("MANUFACTURERS")]
    public class Manufacturer : CSObject<Manufacturer, int>, IActionLoggable
    {
        /// <summary>
        /// Read-only because the value comes from the database identity column, so it has no
        /// setter.
        /// </summary>
        [MapTo("MANUFACTURERID"), Identity]
        public int ID { get { return (int)GetField("ID"); } }

        [MapTo("GLOBALID_OF_MANUFACTURERID"), NullValue("")]
        public string GLOBALID { get { return (string)GetField("GLOBALID"); } set { SetField("GLOBALID", value); } }

        [MapTo("MANUFACTURER"), NullValue("")]
        public string Name { get { return (string)GetField("Name"); } set { SetField("Name", value); } }

        /// <summary>
        /// Loaded by matching MANUFACTURERID on both tables, so it holds every aircraft type row
        /// pointing at this manufacturer.
        /// </summary>
        [OneToMany(LocalKey = "MANUFACTURERID", ForeignKey = "MANUFACTURERID")]
        public CSList<AircraftType> AircraftTypes { get { return (CSList<AircraftType>)GetField("AircraftTypes"); } }

        /// <summary>
        /// Keyed by GLOBALID, and the first object registered under a key wins. A later object with
        /// the same GLOBALID leaves the existing entry in place.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
                pObjectListDictionary[GLOBALID] = this;
        }

        /// <summary>
        /// Element names repeat the mapped column names, and the database ID is left out, so
        /// GLOBALID is the only identifier in the output. Both values go through
        /// DataManager.ToXmlString and are wrapped in CDATA sections.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement nextNode;
            XmlElement newElement = pDocument.CreateElement("DATAITEM");
            newElement.SetAttribute("WHAT", "MANUFACTURERS");

            nextNode = pDocument.CreateElement("GLOBALID_OF_MANUFACTURERID");
            nextNode.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            newElement.AppendChild(nextNode);

            nextNode = pDocument.CreateElement("MANUFACTURER");
            nextNode.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Name)));
            newElement.AppendChild(nextNode);

            pObjectListElement.AppendChild(newElement);
        }

        #region Default Values and Factories

        /// <summary>
        /// Returns the same instance so it can be chained directly after creating a new object.
        /// </summary>
        public Manufacturer PopulateDefaultValues()
        {
            this.Name = "";
            return this;
        }

        public static Manufacturer GetForString(string pName)
        {
            Manufacturer theManufacturer = null;
            // Null, empty and all-whitespace names return null without touching the database.
            // Otherwise pName is trimmed here, so "  Piper " is both searched and stored as
            // "Piper".
            if ((!string.IsNullOrEmpty(pName)) && ((pName = pName.Trim()) != string.Empty))
            {
                // The trimmed name is passed as a parameter to a LIKE comparison, and the first
                // matching row is returned.
                theManufacturer = CSObject<Manufacturer>.ReadFirst("Name LIKE @Name", "@Name", pName);

                if (theManufacturer == null)
                {
                    // When nothing matches, the new row is saved right away, so this lookup can
                    // write to the database.
                    theManufacturer = CSObject<Manufacturer>.New();
                    theManufacturer.Name = pName;
                    theManufacturer.Save();
                }
            }
            return theManufacturer;
        }
        #endregion

        #region StaticCache

        /// <summary>
        /// Stays null until first read, which marks the cache as not yet built.
        /// </summary>
        static string[] mCommonManufacturerNames = null;
        public static string[] CommonManufacturerNames
        {
            get
            {
                if (mCommonManufacturerNames == null)
                {
                    // CRLF is turned into LF before splitting on LF, then each entry is trimmed.
                    // Lines that are blank or only whitespace are dropped.
                    mCommonManufacturerNames = Ralrevia.RalreviaHelper.TextConstants.MASTER_MANUFACTURERS_LIST.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries)
                                                                                                      .Select(x => x.Trim()).Where(x => x != string.Empty).ToArray();
                    // The built-in list is used only when the text constant yields no names at
                    // all.
                    if (mCommonManufacturerNames.Length == 0)
                        mCommonManufacturerNames = new string[] { "Aermacchi", "Aero Commander", "Aero Vodochody", "Aerocar", "Aeronca", "Aerospatiale", "Aerospatiale-Matra", "Airbus", "Airco", "Airspeed", "American Aviation", "Antonov", "Arado", "Armstrong-Whitworth", "Augusta", "Auster", "AviaBellanca", "Aviat", "Aviation Traders", "Avro", "Avro Canada", "Bachem", "BAE Systems", "BAMC", "Bayerische Flugzeugwerke", "Beagle", "Beechcraft", "Bell", "Bell Helicopter", "Bellanca", "Beriev", "Blackburn", "Blèriot", "Blohm und Voss", "Boeing", "Bölkow", "Bombardier Aerospace", "Boulton Paul", "Brantly", "Breguet", "Brewster", "Bristol Aeroplane Company", "British Aerospace", "British Aircraft Corporation", "Britten-Norman", "Bücker", "CASA", "Cessna", "Champion", "Chilton", "Chrislea", "Cirrus", "Comper", "Consolidated", "Convair", "Culver", "Curtiss-Wright", "Dassault Aviation", "de Havilland", "Diamond Aircraft", "Dornier", "Douglas", "Druine", "EADS", "Edgley", "Embraer", "English Electric", "Enstrom", "Entwicklungsring-Süd (EWR)", "Ercoupe", "Eurocopter", "Fairchild", "FairchildDornier", "Fairey", "Farman", "Fiat", "Fieseler", "Focke Achgelis", "Focke-Wulf", "Fokker", "Folland", "Ford", "Fuji", "General Aircraft Factory", "General Dynamics", "Gloster", "Grahame-White", "Grob", "Grumman", "Gulfstream Aerospace", "Hamburger Flugzeugbau (HFB)", "Handley-Page", "Harbin", "Hawker", "Hawker Pacific Aerospace", "Hawker Siddeley Company", "Heinkel", "Helio", "Henschel", "Hiller", "Hindustan Aeronautics", "Hughes", "Hunting", "IAR", "Ikarus", "Ilyushin", "Israeli Aircraft Industries", "Junkers", "Kamen", "Kamov", "Kawasaki", "Lake", "Lancair", "Lancashire", "Laverda", "Liberty Aerospace", "Lockheed Martin", "Loening Aeronautical", "Luscombe", "Luton", "Martin", "Martin-Baker", "Martinsyde", "Maule", "McDonnell-Douglas", "Messerschmitt", "Messerschmitt-Bölkow", "Messerschmitt-Bölkow-Blohm (MBB)", "MiG", "Mil", "Miles", "Mooney", "Myasischev", "NAMC", "North American", "Northrop", "Northrop-Grumman", "Panavia", "Parnall", "Partenavia", "Percival", "Piaggio Aero", "Pilatus", "Piper", "Pitts", "PZL", "Raytheon", "Rearwin", "Reims", "Republic", "Robin", "Robinson", "Rockwell", "Rotorway", "Rutan", "Saab", "Saunders-Roe", "Scaled Composites", "Schweizer", "Scottish Aviation", "SEPECAT", "Shorts", "Simulator", "SIAI-Marchetti", "Siebel", "Sikorsky", "Slingsby", "Socata", "Soko", "Sopwith", "SPAD", "Spartan", "Sukhoi", "Supermarine", "Swearingen", "Taylorcraft", "Technovia", "Thomas-Martin", "Trago Mills", "Travelair", "Tupolev", "Udet-Flugzeugbau", "Utva", "Vickers", "Vickers-Armstrong", "Vought", "Waco", "Weser Flugbau GmbH", "Westland", "Wright Aeronautical", "Yakovlev" };
                }
                return mCommonManufacturerNames;
            }
        }

        /// <summary>
        /// Stored names come before the common names, and no name appears twice. For example,
        /// common ["Airbus","Boeing"] and stored "Boeing" gives ["Boeing","Airbus","Boeing"] after
        /// insertion. The search from index 1 then finds 2 and removes it, leaving
        /// ["Boeing","Airbus"].
        /// </summary>
        public static string[] GetManufacturerNameSuggestions()
        {
            List<string> returnSuggestions = new List<string>(CommonManufacturerNames);
            // Each name below is pushed to the front, so the stored names end up in the reverse of
            // the order they are read here.
            CSList<Manufacturer> currentManufacturers = Manufacturer.OrderedList("Name-");
            foreach (Manufacturer manufacturer in currentManufacturers)
            {
                string manufacturerName = manufacturer.Name;
                returnSuggestions.Insert(0, manufacturerName);
                // The search starts at 1 so it skips the copy just inserted. Only the first later
                // exact, case-sensitive match is removed, which also removes an earlier copy of a
                // stored name repeated in the table.
                int indexToRemove = returnSuggestions.FindIndex(1, (string item) => { return item == manufacturerName; });
                // FindIndex returns -1 when there is no match, and the index can't be 0 here, so
                // the check only skips the no-match case.
                if (indexToRemove > 0) returnSuggestions.RemoveAt(indexToRemove);
            }
            return returnSuggestions.ToArray();
        }

        /// <summary>
        /// The next read of CommonManufacturerNames rebuilds the list from the text constant.
        /// </summary>
        public static void ResetCommonManufacturerNames()
        {
            mCommonManufacturerNames = null;
        }

        #endregion StaticCache

        #region List

        /// <summary>
        /// Rows come from CSDatabase.RunQuery, which fills these fields from the result columns of
        /// the same names.
        /// </summary>
        public class ListEntry
        {
            public int MANUFACTURERID;
            public string MANUFACTURER;

            /// <summary>
            /// The inner join keeps only manufacturers with at least one aircraft type. DISTINCT
            /// collapses the one row per type that the join would otherwise return.
            /// </summary>
            private const string baseSqlQuery = "SELECT DISTINCT MANUFACTURERS.MANUFACTURERID, MANUFACTURERS.MANUFACTURER FROM MANUFACTURERS INNER JOIN AIRCRAFTTYPES ON MANUFACTURERS.MANUFACTURERID=AIRCRAFTTYPES.MANUFACTURERID";

            public static ListEntry[] Search(string pSearchString)
            {
                // Null is treated as empty. The same RemoveNonLettersDigitsToUpper call is applied
                // to each stored name below, so both sides are compared in the same form.
                pSearchString = (pSearchString ?? string.Empty).RemoveNonLettersDigitsToUpper();

                string finalSqlQuery = baseSqlQuery;
                finalSqlQuery += " ORDER BY MANUFACTURERS.MANUFACTURER";

                // All rows are fetched, and filtering happens in memory afterwards. An empty
                // search string therefore returns every manufacturer that has aircraft types.
                ListEntry[] returnedEntrys = CSDatabase.RunQuery<ListEntry>(finalSqlQuery);
                if (pSearchString != string.Empty)
                    returnedEntrys = returnedEntrys.Where((ListEntry x) => x.MANUFACTURER.RemoveNonLettersDigitsToUpper().Contains(pSearchString)).ToArray();

                return returnedEntrys;
            }

            public static ListEntry[] GetDistinctAircraftManufacturers()
            {
                // Limits the result to manufacturers of aircraft whose AIRCRAFTID appears as ACREG
                // in LOG rows, with DISTINCT removing repeats from multiple log entries.
                const string finalSqlQuery = "SELECT DISTINCT MANUFACTURERS.MANUFACTURERID, MANUFACTURERS.MANUFACTURER FROM MANUFACTURERS JOIN LOG ON AIRCRAFT.AIRCRAFTID=LOG.ACREG JOIN AIRCRAFTTYPES ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID JOIN AIRCRAFT ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID ORDER BY MANUFACTURERS.MANUFACTURER";
                ListEntry[] returnedEntrys = CSDatabase.RunQuery<ListEntry>(finalSqlQuery);
                return returnedEntrys;
            }

            public static ListEntry[] GetDistinctAircraftManufacturersByCharacteristic(string pCharactersticFieldName)
            {
                // The field name is inserted into the SQL text rather than passed as a parameter.
                // So only names made of letters, digits and underscores are accepted: "COL_1"
                // passes, while "COL 1" or an empty name returns an empty array without running
                // any query.
                if (string.IsNullOrEmpty(pCharactersticFieldName) || !pCharactersticFieldName.All(c => char.IsLetterOrDigit(c) || c == '_'))
                    return new ListEntry[0];

                // Same join as GetDistinctAircraftManufacturers, plus a condition that keeps only
                // aircraft whose named column equals 1.
                string finalSqlQuery = string.Format("SELECT DISTINCT MANUFACTURERS.MANUFACTURERID, MANUFACTURERS.MANUFACTURER FROM MANUFACTURERS JOIN LOG ON AIRCRAFT.AIRCRAFTID=LOG.ACREG JOIN AIRCRAFTTYPES ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID JOIN AIRCRAFT ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID AND AIRCRAFT.{0}=1 ORDER BY MANUFACTURERS.MANUFACTURER", pCharactersticFieldName);
                    ListEntry[] returnedEntrys = CSDatabase.RunQuery<ListEntry>(finalSqlQuery);
                return returnedEntrys;
            }
        }
        #endregion List
    }
}
