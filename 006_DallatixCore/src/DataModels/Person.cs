/*
 * Maps one row of the PERSONS table to a Person object through CoolStorage attributes, and adds
 * helpers for display, XML export, deletion checks and lookup lists. A static save hook stamps
 * LASTTOUCHED whenever a changed Person is written. EnsureListedIn and AppendAsChildToXmlElement
 * work as a pair: the first gathers a person and the objects it references into a dictionary keyed
 * by GLOBALID, and the second writes one DATAITEM element per person. The nested ListEntry class
 * runs hand-written SQL for lightweight search and list results, and it shares the display-name
 * rules and the SelfId exclusion with Person. SelfId is looked up once and then kept in a static
 * field until ResetMemoization clears it.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using Vici.CoolStorage;
using NodaTime;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Mapped to the PERSONS table with an int key, and exportable through IActionLoggable.
    /// </summary>
    [MapTo("PERSONS")]
    public class Person : CSObject<Person, int>, IActionLoggable
    {

        /// <summary>
        /// Runs once per type, so the handler is attached a single time rather than once per
        /// instance.
        /// </summary>
        static Person()
        {
            // The handler fires for every Person being saved, and it checks IsDirty so that saving
            // an unchanged object does not move its timestamp. It always stores UTC, so readers of
            // LASTTOUCHED must convert it to local time themselves.
            CSObject<Person>.AnyObjectSaving += delegate(Person sender, ObjectWriteEventArgs e)
            {
                if (sender.IsDirty)
                {
                    sender.LASTTOUCHED = DateTime.UtcNow;
                }

            };

        }

        /// <summary>
        /// Adds this person and, recursively, its home airport and photo to a shared dictionary
        /// keyed by GLOBALID. The caller owns the dictionary and passes the same one to every
        /// object it collects.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // A person whose GLOBALID is already present is skipped along with its references,
            // which stops repeated visits when several objects point at the same airport or photo.
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                // The entry is added before recursing, so a reference that leads back here finds
                // the key and stops.
                pObjectListDictionary[this.GLOBALID] = this;
                if (this.HomeAirport != null) this.HomeAirport.EnsureListedIn(pObjectListDictionary);
                if (this.Photo != null) this.Photo.EnsureListedIn(pObjectListDictionary);

            }
        }

        /// <summary>
        /// Appends one DATAITEM element describing this person to pObjectListElement. Each child
        /// element is named after the column the property maps to, and its text is a CDATA section
        /// built by DataManager.ToXmlString. The one element variable is reused for every field.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {


            XmlElement dataitem_element = pDocument.CreateElement("DATAITEM");
            // WHAT names the source table, so a reader of the XML can tell which kind of row a
            // DATAITEM holds.
            dataitem_element.SetAttribute("WHAT", "PERSONS");

            XmlElement globalid_element = pDocument.CreateElement("GLOBALID_OF_XID");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("PERSONFIRSTNAME");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FirstName)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("PERSONLASTNAME");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.LastName)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("TRANSFEREDNAME");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.TransferredName)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("PERSONCODE");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Code)));
            dataitem_element.AppendChild(globalid_element);

            // The related Airport object, not a key, is handed to ToXmlString here, and the same
            // is done with Photo below.
            globalid_element = pDocument.CreateElement("HOMEAIRPORT");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HomeAirport)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("COMPANY");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Company)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("TITLE");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Title)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("EMAIL");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Email)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("WORKPHONE");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.WorkPhone)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("HOMEPHONE");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HomePhone)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("MOBILEPHONE");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.MobilePhone)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("WORKADDRESS");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.WorkAddress)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("HOMEADDRESS");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.HomeAddress)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("INSTPHOTO");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Photo)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("NOTES");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Notes)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("SORTBY");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SORTBY)));
            dataitem_element.AppendChild(globalid_element);

            globalid_element = pDocument.CreateElement("ISINACTIVE");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IsInactive)));
            dataitem_element.AppendChild(globalid_element);

            // LASTTOUCHED is exported like any other field, so the exported value is the time of
            // the last dirty save.
            globalid_element = pDocument.CreateElement("LASTTOUCHED");
            globalid_element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.LASTTOUCHED)));
            dataitem_element.AppendChild(globalid_element);

            // Attached only after every field element is built, so the caller's element receives
            // the whole item at once.
            pObjectListElement.AppendChild(dataitem_element);
        }


        /// <summary>
        /// The database assigns this key (XID), and the property has no setter.
        /// </summary>
        [MapTo("XID"), Identity]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }
        /// <summary>
        /// Key used by EnsureListedIn and written to the XML as GLOBALID_OF_XID.
        /// </summary>
        [MapTo("GLOBALID_OF_XID"), NullValue("")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }
        /// <summary>
        /// Most string columns below carry NullValue(""), which pairs a NULL column with the empty
        /// string in the object.
        /// </summary>
        [MapTo("PERSONFIRSTNAME"), NullValue("")]
        public string FirstName
        {
            get { return (string)GetField("FirstName"); }
            set { SetField("FirstName", value); }
        }
        [MapTo("PERSONLASTNAME"), NullValue("")]
        public string LastName
        {
            get { return (string)GetField("LastName"); }
            set { SetField("LastName", value); }
        }
        /// <summary>
        /// The column name is spelled TRANSFEREDNAME. The query strings in ListEntry use that same
        /// spelling.
        /// </summary>
        [MapTo("TRANSFEREDNAME"), NullValue("")]
        public string TransferredName
        {
            get { return (string)GetField("TransferredName"); }
            set { SetField("TransferredName", value); }
        }
        [MapTo("PERSONCODE"), NullValue("")]
        public string Code
        {
            get { return (string)GetField("Code"); }
            set { SetField("Code", value); }
        }
        /// <summary>
        /// Stored as the HOMEAIRPORT column and matched to the Airport's AIRPORTID. A null value
        /// means no home airport.
        /// </summary>
        [ManyToOne(LocalKey="HOMEAIRPORT", ForeignKey="AIRPORTID")]
        public Airport HomeAirport
        {
            get { return (Airport)GetField("HomeAirport"); }
            set { SetField("HomeAirport", value); }
        }
        [MapTo("COMPANY"), NullValue("")]
        public string Company
        {
            get { return (string)GetField("Company"); }
            set { SetField("Company", value); }
        }
        [MapTo("TITLE"), NullValue("")]
        public string Title
        {
            get { return (string)GetField("Title"); }
            set { SetField("Title", value); }
        }
        [MapTo("EMAIL"), NullValue("")]
        public string Email
        {
            get { return (string)GetField("Email"); }
            set { SetField("Email", value); }
        }
        [MapTo("WORKPHONE"), NullValue("")]
        public string WorkPhone
        {
            get { return (string)GetField("WorkPhone"); }
            set { SetField("WorkPhone", value); }
        }
        [MapTo("HOMEPHONE"), NullValue("")]
        public string HomePhone
        {
            get { return (string)GetField("HomePhone"); }
            set { SetField("HomePhone", value); }
        }
        [MapTo("MOBILEPHONE"), NullValue("")]
        public string MobilePhone
        {
            get { return (string)GetField("MobilePhone"); }
            set { SetField("MobilePhone", value); }
        }
        [MapTo("WORKADDRESS"), NullValue("")]
        public string WorkAddress
        {
            get { return (string)GetField("WorkAddress"); }
            set { SetField("WorkAddress", value); }
        }
        [MapTo("HOMEADDRESS"), NullValue("")]
        public string HomeAddress
        {
            get { return (string)GetField("HomeAddress"); }
            set { SetField("HomeAddress", value); }
        }
        /// <summary>
        /// Stored as INSTPHOTO and matched to EtcPhoto.ID. ListEntry queries join on the same pair
        /// of columns.
        /// </summary>
        [ManyToOne(LocalKey = "INSTPHOTO" , ForeignKey="ID")]
        public EtcPhoto Photo
        {
            get { return (EtcPhoto)GetField("Photo"); }
            set { SetField("Photo", value); }
        }
        [MapTo("NOTES"), NullValue("")]
        public string Notes
        {
            get { return (string)GetField("Notes"); }
            set { SetField("Notes", value); }
        }
        [MapTo("SORTBY"), NullValue(0)]
        public int SORTBY
        {
            get { return (int)GetField("SORTBY"); }
            set { SetField("SORTBY", value); }
        }
        [MapTo("ISINACTIVE"), NullValue(false)]
        public bool IsInactive
        {
            get { return (bool)GetField("IsInactive"); }
            set { SetField("IsInactive", value); }
        }
        /// <summary>
        /// No NullValue here, so a missing timestamp stays null. The save hook in the static
        /// constructor fills it in.
        /// </summary>
        [MapTo("LASTTOUCHED")]
        public DateTime? LASTTOUCHED
        {
            get { return (DateTime?)GetField("LASTTOUCHED"); }
            set { SetField("LASTTOUCHED", value); }
        }
        /// <summary>
        /// Every PersonRole row whose PERSONID equals this person's XID. The property is read-only,
        /// so roles are added or removed through the list itself.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "PERSONID")]
        public CSList<PersonRole> PersonRoles
        {
            get { return (CSList<PersonRole>)GetField("PersonRoles"); }
        }

        /// <summary>
        /// Blanks every writable field except GLOBALID and returns this, so it can be chained right
        /// after creating a new Person. The assignments make the object dirty, so its first save
        /// stamps LASTTOUCHED despite the null set here.
        /// </summary>
        public Person PopulateDefaultValues()
        {
            this.FirstName = "";
            this.LastName = "";
            this.TransferredName = "";
            this.Code = "";
            this.HomeAirport = null;
            this.Company = "";
            this.Title = "";
            this.Email = "";
            this.WorkPhone = "";
            this.HomePhone = "";
            this.MobilePhone = "";
            this.WorkAddress = "";
            this.HomeAddress = "";
            this.Photo = null;
            this.Notes = "";
            this.SORTBY = 0;
            this.IsInactive = false;
            this.LASTTOUCHED = null;

            return this;
        }

        #region Convenience Properties

        /// <summary>
        /// Scratch field that DisplayName overwrites on every read. No earlier value is ever
        /// returned.
        /// </summary>
        string mDisplayName = null;
        /// <summary>
        /// Builds the name shown in the UI from Setting.NAMEDISPLAYORDER and then
        /// Setting.NAMEDISPLAYCODE. The rules must stay in step with ListEntry.DisplayName, which
        /// repeats them for query results.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // When both names are the [UNDEFINED] placeholder (in any letter case), the
                // trimmed TransferredName is used and the order setting is ignored.
                if (FirstName.ToUpperInvariant() == "[UNDEFINED]" && LastName.ToUpperInvariant() == "[UNDEFINED]")
                {

                    mDisplayName = TransferredName.Trim();
                }
                else
                {

                    // For FirstName "Anna" and LastName "Berg": LASTFIRST gives "Berg, Anna",
                    // INITIALLAST gives "A Berg", LASTONLY gives "Berg", LASTINITIAL gives "Berg ,
                    // A", INITIALS gives "BA", and any other value gives "Anna Berg".
                    switch (Setting.NAMEDISPLAYORDER)
                    {

                        case "LASTFIRST":
                            // The comma is added only when both names are present, so a lone name
                            // has no stray separator.
                            mDisplayName = String.Format("{0}{1}{2}", LastName, (FirstName != String.Empty && LastName != String.Empty ? ", " : string.Empty), FirstName).Trim();
                            break;

                        case "INITIALLAST":
                            mDisplayName = String.Format("{0} {1}", (FirstName != String.Empty ? FirstName.Substring(0, 1) : string.Empty), LastName).Trim();
                            break;

                        case "LASTONLY":
                            // Falls back to the first name when the last name is empty. The result
                            // is not trimmed.
                            mDisplayName = (LastName != String.Empty ? LastName : FirstName);
                            break;

                        case "LASTINITIAL":
                            mDisplayName = String.Format("{0} {1}", LastName, (FirstName != String.Empty ? ", " + FirstName.Substring(0, 1) : string.Empty)).Trim();
                            break;

                        case "INITIALS":
                            mDisplayName = String.Format("{0}{1}", (LastName != String.Empty ? LastName.Substring(0, 1) : string.Empty), (FirstName != String.Empty ? FirstName.Substring(0, 1) : string.Empty)).Trim();
                            break;


                        default:
                            mDisplayName = String.Format("{0} {1}", FirstName, LastName).Trim();
                            break;
                    }
                }

                // The code is applied only when Code is non-empty and the setting is not NO. An
                // unknown setting leaves the name as it is.
                if (Setting.NAMEDISPLAYCODE != "NO" && Code != string.Empty)
                {
                    switch (Setting.NAMEDISPLAYCODE)
                    {

                        // With Code "ABX", ONLY gives "ABX", PREPEND gives "ABX Anna Berg", and
                        // APPEND gives "Anna Berg ABX".
                        case "ONLY":
                            mDisplayName = Code;
                            break;

                        case "PREPEND":
                            mDisplayName = Code + " " + mDisplayName;
                            break;

                        case "APPEND":
                            mDisplayName = mDisplayName + " " + Code;
                            break;


                        default:
                            break;
                    }

                }

                return mDisplayName;
            }
        }

        /// <summary>
        /// One entry per PersonRole. A role row with no Role contributes an empty string, so the
        /// array length always equals the number of role rows.
        /// </summary>
        public string[] AssignedRoleNames
        {
            get
            {
                var result = this.PersonRoles.ToArray<string>(delegate(PersonRole p)
                {
                    return (p.Role != null ? p.Role.Name : string.Empty);
                });
                // Sorted only when there is more than one name. Empty names from missing roles
                // sort first.
                if (result.Length > 1)
                {
                    Array.Sort<string>(result);
                }

                return result;
            }
        }

        /// <summary>
        /// Keeps PersonRoles order without sorting, and 0 stands for a row with no Role. This means
        /// positions need not line up with AssignedRoleNames.
        /// </summary>
        public int[] AssignedRoleIds
        {
            get
            {
                var result = this.PersonRoles.ToArray<int>(delegate(PersonRole p)
                {
                    return (p.Role != null ? p.Role.ID : 0);
                });
                return result;
            }
        }




        #endregion

        #region Public static methods

        /// <summary>
        /// ID of the person whose first or last name is SELF, or 0 if there is none. The query runs
        /// only on the first read after start-up or after ResetMemoization.
        /// </summary>
        public static int SelfId
        {
            get
            {
                if (!mSelfId.HasValue)
                {
                    // When several rows match, ReadFirst takes one of them, and that ID is the one
                    // remembered.
                    var p = Person.ReadFirst("FirstName='SELF' OR LastName='SELF'");
                    if (p != null)
                    {
                        mSelfId = p.ID;
                    }
                    else
                    {
                        // Storing 0 also memoizes the miss, so a SELF person added later is not
                        // found until ResetMemoization runs.
                        mSelfId = 0;
                    }

                }

                return mSelfId.Value;

            }
        }

        static int? mSelfId = null;

        /// <summary>
        /// Clears the cached SelfId so the next read queries the database again. Call it after
        /// adding, renaming or deleting the SELF person.
        /// </summary>
        public static void ResetMemoization()
        {
            mSelfId = null;
          
        }

        /// <summary>
        /// Returns an empty string after deleting the person. Otherwise it returns the message from
        /// CanDelete and deletes nothing, so callers should test the result with
        /// String.IsNullOrEmpty.
        /// </summary>
        public static string DeletePersonWithId(int pPersonId)
        {
            string result = CanDelete(pPersonId);

            if (String.IsNullOrEmpty(result))
            {

                // Reached only when CanDelete reported no associations.
                var lPerson = ReadSafe(pPersonId);
                lPerson.Delete();
               
            }


            return result;
        }

        /// <summary>
        /// Returns an empty string when nothing refers to the person, or a sentence naming the
        /// kinds of records that do. Only flights are checked, so the sole possible message is
        /// "this person is associated with flights".
        /// </summary>
        static string CanDelete( int pPersonId)
        {
            String result = string.Empty ;

            List<String> invalidations = new List<string>();

            // flights
            var flights = Flight.List().FilteredBy("FAACREW___M.ID=@PersonId OR  NAMEOFP1=@PersonId OR NAMEOFPIC.ID=@PersonId OR NAMEOFP2.ID=@PersonId OR FAACREW___B.ID=@PersonId OR FAACREW___G.ID=@PersonId OR FAACREW___A.ID=@PersonId OR FAACREW___F=@PersonId OR FAACREW___N=@PersonId OR FAACREW___J.ID=@PersonId OR FAACREW___K.ID=@PersonId OR FAACREW___I.ID=@PersonId OR FAACREW___C.ID=@PersonId OR FAACREW___L.ID=@PersonId OR FAACREW___D.ID=@PersonId OR FAACREW___E.ID=@PersonId OR FAACREW___H.ID=@PersonId OR FAACREW___O.ID=@PersonId", "@PersonId", pPersonId); 
            if (flights.CountFast > 0)
            {
                invalidations.Add("flights");
            }

            if (invalidations.Count > 0)
            {
                result = "this person is associated with ";
                // Joins the names as a readable list: ["flights", "notes", "logs"] becomes
                // "flights, notes and logs", and a single entry stands alone.
                for (int i = 0; i < invalidations.Count; i++)
                {
                    if (i == 0)
                    { 
                        result += invalidations[i];
                    }else if(i == invalidations.Count - 1)
                    {
                        result +=  " and " + invalidations[i]; 
                    }else{
                        result += ", " + invalidations[i];
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Suggestion list for the company field. The first entry is always blank, followed by each
        /// distinct non-empty company in alphabetical order.
        /// </summary>
        public static string[] GetCompanySuggestions()
        {
            List<string> r = new List<string>();
            r.Add(string.Empty);
            r.AddRange(CSDatabase.GetScalarList<string>("SELECT DISTINCT COMPANY FROM PERSONS WHERE COMPANY<>'' ORDER BY COMPANY"));
            return r.ToArray();
        }

        #endregion

        #region CLASS ListEntry

        /// <summary>
        /// Plain projection of person columns plus photo names, filled straight from SQL results.
        /// Field names match the selected column names.
        /// </summary>
        public class ListEntry
        {

            /// <summary>
            /// The LEFT JOIN keeps people with no photo, and for them UNIQUENAME and PHOTOFILENAME
            /// come back null.
            /// </summary>
            public static ListEntry GetById(int pId)
            {
                const string query = "SELECT PERSONS.XID, PERSONS.PERSONFIRSTNAME, PERSONS.PERSONLASTNAME, PERSONS.TRANSFEREDNAME, PERSONS.PERSONCODE, PERSONS.COMPANY, ETCPHOTOS.UNIQUENAME, ETCPHOTOS.PHOTOFILENAME FROM PERSONS LEFT JOIN ETCPHOTOS ON PERSONS.INSTPHOTO=ETCPHOTOS.ID WHERE PERSONS.XID=@Id";
                return CSDatabase.RunSingleQuery<ListEntry>(query, "@Id", pId);
            }


            /// <summary>
            /// Shared SELECT for Search, which appends joins, a WHERE clause and an ORDER BY to it.
            /// </summary>
            const string baseSqlQuery = "SELECT PERSONS.XID, PERSONS.PERSONFIRSTNAME, PERSONS.PERSONLASTNAME, PERSONS.TRANSFEREDNAME, PERSONS.PERSONCODE, PERSONS.COMPANY, ETCPHOTOS.UNIQUENAME, ETCPHOTOS.PHOTOFILENAME FROM PERSONS LEFT JOIN ETCPHOTOS ON PERSONS.INSTPHOTO=ETCPHOTOS.ID";

            /// <summary>
            /// Alphabetical order, inactive people included.
            /// </summary>
            public static ListEntry[] Search(string pSearchString)
            {
                return Search(pSearchString, OrderVariation.Alphabetically, true);
            }

            /// <summary>
            /// Finds people whose names, transferred name or code begin with pSearchString, leaving
            /// out the SELF person. An empty string applies no text filter and returns everyone.
            /// </summary>
            public static ListEntry[] Search(string pSearchString, OrderVariation pOrderVariation, bool pIncludeInactive)
            {
                if (pSearchString != string.Empty)
                {
                    // Turns the text into a prefix pattern for LIKE, so "Ber" becomes "Ber%".
                    pSearchString = string.Format("{0}%", pSearchString);
                }
                string sqlquery = baseSqlQuery;
                switch (pOrderVariation)
                {
                    case OrderVariation.ByLastUsed:
                        // This join must come before the WHERE clause added next. Because it is a
                        // LEFT JOIN, people with no recent-use cache row are still returned.
                        sqlquery += " LEFT JOIN CACHE ON CACHE.CACHEFIELD='!!!RECENTPERSONS' AND PERSONS.XID=CACHE.CACHEVALUE";
                        break;
                }
                // SelfId is an int, so it is placed in the text directly, while the search text
                // goes in as a parameter. AND binds tighter than OR, so a first or last name
                // matches only when it is not the [UNDEFINED] placeholder, whereas transferred
                // name and code always count.
                sqlquery += string.Format(" WHERE PERSONS.XID<>{0} {1} {2}", SelfId, (pSearchString != string.Empty ? "AND (PERSONS.PERSONFIRSTNAME<>'[UNDEFINED]' AND PERSONS.PERSONFIRSTNAME LIKE @SearchString OR PERSONS.PERSONLASTNAME<>'[UNDEFINED]' AND PERSONS.PERSONLASTNAME LIKE @SearchString OR PERSONS.TRANSFEREDNAME LIKE @SearchString OR PERSONS.PERSONCODE LIKE @SearchString)" : string.Empty), (pIncludeInactive == false ? "AND PERSONS.ISINACTIVE=0" : string.Empty));
                switch (pOrderVariation)
                {
                    case OrderVariation.ByAirline:
                        // People with a blank company (after trimming) sort after everyone else.
                        // The rest are ordered by company ignoring case, then by last name.
                        sqlquery += " ORDER BY CASE WHEN trim(PERSONS.COMPANY) = \"\" Then 1 Else 0 End ASC, lower(PERSONS.COMPANY), PERSONS.PERSONLASTNAME";
                        break;

                    case OrderVariation.ByLastUsed:
                        // Most recently used people come first by cache ordinal, with last name
                        // breaking ties.
                        sqlquery += " ORDER BY CACHE.CACHEORDINAL DESC, PERSONS.PERSONLASTNAME";
                        break;

                    case OrderVariation.Alphabetically:
                    default:
                        sqlquery += " ORDER BY PERSONS.PERSONLASTNAME";
                        break;
                }

                ListEntry[] lResults = CSDatabase.RunQuery<ListEntry>(sqlquery, "@SearchString", pSearchString);
                return lResults;
            }

            /// <summary>
            /// Returns the people with the given XIDs. A null or empty array gives an empty result
            /// without touching the database.
            /// </summary>
            public static ListEntry[] GetList(int[] pIds)
            {
                ListEntry[] result;

                if (pIds == null || pIds.Length == 0)
                {
                    result = new ListEntry[0];
                }
                else
                {
                    // IDs are deduplicated and joined into an IN list, so [5, 3, 5] becomes "IN
                    // (5,3)". There is no ORDER BY, so rows need not follow the order of pIds.
                    string sqlquery = "SELECT PERSONS.XID, PERSONS.PERSONFIRSTNAME, PERSONS.PERSONLASTNAME, PERSONS.TRANSFEREDNAME, PERSONS.PERSONCODE, PERSONS.COMPANY, ETCPHOTOS.UNIQUENAME, ETCPHOTOS.PHOTOFILENAME FROM PERSONS LEFT JOIN ETCPHOTOS ON PERSONS.INSTPHOTO=ETCPHOTOS.ID WHERE PERSONS.XID IN (" + String.Join(",", pIds.Select<int, String>((int id) => { return id.ToString(); }).Distinct<String>().ToArray()) + ")";
                    result = CSDatabase.RunQuery<ListEntry>(sqlquery);
                }
                return result;
            }



            public int XID;
            public string PERSONFIRSTNAME;
            public string PERSONLASTNAME;
            public string TRANSFEREDNAME;
            public string PERSONCODE;
            public string COMPANY;
            public string UNIQUENAME;
            public string PHOTOFILENAME;

            string mDisplayName = null;
            /// <summary>
            /// Same naming rules as Person.DisplayName, applied to the raw column fields. Changes
            /// to either copy must be made in both.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    // Null name columns are replaced with empty strings and written back to the
                    // fields, so the comparisons and Substring calls below work with empty names.
                    PERSONFIRSTNAME = PERSONFIRSTNAME ?? string.Empty;
                    PERSONLASTNAME = PERSONLASTNAME ?? string.Empty;
                    if (PERSONFIRSTNAME.ToUpperInvariant() == "[UNDEFINED]" && PERSONLASTNAME.ToUpperInvariant() == "[UNDEFINED]")
                    {

                        mDisplayName = TRANSFEREDNAME.Trim();
                    }
                    else
                    {

                        switch (Setting.NAMEDISPLAYORDER)
                        {

                            case "LASTFIRST":
                                mDisplayName =  String.Format("{0}{1}{2}", PERSONLASTNAME, (PERSONFIRSTNAME != String.Empty && PERSONLASTNAME != String.Empty ? ", " : string.Empty), PERSONFIRSTNAME).Trim();
                                break;

                            case "INITIALLAST":
                                mDisplayName =  String.Format("{0} {1}", (PERSONFIRSTNAME != String.Empty ? PERSONFIRSTNAME.Substring(0, 1) : string.Empty), PERSONLASTNAME).Trim();
                                break;

                            case "LASTONLY":
                                mDisplayName = (PERSONLASTNAME != String.Empty ? PERSONLASTNAME : PERSONFIRSTNAME);
                                break;

                            case "LASTINITIAL":
                                mDisplayName =  String.Format("{0} {1}", PERSONLASTNAME, (PERSONFIRSTNAME != String.Empty ? ", " + PERSONFIRSTNAME.Substring(0, 1) : string.Empty)).Trim();
                                break;

                            case "INITIALS":
                                mDisplayName =  String.Format("{0}{1}", (PERSONLASTNAME != String.Empty ? PERSONLASTNAME.Substring(0, 1) : string.Empty), (PERSONFIRSTNAME != String.Empty ? PERSONFIRSTNAME.Substring(0, 1) : string.Empty)).Trim();
                                break;


                            default:
                                mDisplayName = String.Format("{0} {1}", PERSONFIRSTNAME, PERSONLASTNAME).Trim();
                                break;
                        }
                    }

                    // A non-empty PERSONCODE is placed according to the same ONLY, PREPEND and
                    // APPEND values used by Person.
                    if (Setting.NAMEDISPLAYCODE != "NO" && PERSONCODE != string.Empty)
                    {
                        switch (Setting.NAMEDISPLAYCODE)
                        {

                            case "ONLY":
                                mDisplayName = PERSONCODE;
                                break;

                            case "PREPEND":
                                mDisplayName = PERSONCODE + " " + mDisplayName;
                                break;

                            case "APPEND":
                                mDisplayName = mDisplayName + " " + PERSONCODE;
                                break;


                            default:
                                break;
                        }

                    }

                    return mDisplayName;
                }
            }
        }

        #endregion

        /// <summary>
        /// Chooses the sort and, for ByLastUsed, the extra cache join in ListEntry.Search. Any
        /// other value falls back to last-name order.
        /// </summary>
        public enum OrderVariation
        {
            ByLastUsed = 0,
            Alphabetically = 1,
            ByAirline = 2
        }


    }
}
