/*
 * Maps the PERSONS table onto a CoolStorage object and adds a lighter ListEntry row type that
 * reads persons with their photo columns in one raw SQL query. Both types build a display name
 * from the name fields by the same rules, driven by Setting.NAMEDISPLAYORDER and
 * Setting.NAMEDISPLAYCODE. The static constructor stamps LASTTOUCHED whenever a dirty Person is
 * saved, so the status changers and any edit through the properties refresh it. SelfId caches the
 * id of the person named SELF in a static field, which ResetMemoization clears, and Search leaves
 * that person out. Static helpers delete, activate, count flights and serialize persons to XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dallatix.Core.DataModels.Auxiliary;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Each property below reaches its column through GetField/SetField with the property name as
    /// key, so a renamed property must keep that key string in step.
    /// </summary>
    [MapTo("PERSONS")]
    public class Person : CSObject<Person, int>, IActionLoggable
    {
        #region nested classes for querying db without loading the entire Person object

        //fast list entry including photo fields in one single sql query
        public class ListEntry
        {
            /// <summary>
            /// The LEFT JOIN keeps persons that have no photo; for them UNIQUENAME and
            /// PHOTOFILENAME come back as SQL NULL. The selected column names match the public
            /// field names of this class, and every query method here appends its WHERE clause to
            /// this text.
            /// </summary>
            const string baseSqlQuery = "SELECT " +
                "PERSONS.XID, " +
                "PERSONS.PERSONFIRSTNAME, " +
                "PERSONS.PERSONLASTNAME, " +
                "PERSONS.TRANSFEREDNAME, " +
                "PERSONS.PERSONCODE, " +
                "PERSONS.COMPANY, " +
                "PERSONS.ISINACTIVE, " +
                "PERSONS.FAVORITE, " +
                "PERSONS.LASTTOUCHED, " +
                "PERSONS.TITLE, " +
                "PERSONS.EMAIL, " +
                "PERSONS.WORKPHONE, " +
                "PERSONS.HOMEPHONE, " +
                "PERSONS.MOBILEPHONE, " +
                "PERSONS.WORKADDRESS, " +
                "PERSONS.HOMEADDRESS, " +
                "PERSONS.NOTES, " +
                "ETCPHOTOS.UNIQUENAME, " +
                "ETCPHOTOS.PHOTOFILENAME " +         
                "FROM PERSONS LEFT JOIN ETCPHOTOS ON PERSONS.INSTPHOTO=ETCPHOTOS.ID";
            
            public int XID;
            public string PERSONFIRSTNAME;
            public string PERSONLASTNAME;
            public string TRANSFEREDNAME;
            public string PERSONCODE;
            public string COMPANY;
            /// <summary>
            /// Filled from ETCPHOTOS, not PERSONS, so both are null when INSTPHOTO links no photo
            /// row.
            /// </summary>
            public string UNIQUENAME;
            public string PHOTOFILENAME;
            public bool ISINACTIVE;
            public bool FAVORITE;
            public DateTime? LASTTOUCHED;
            public string TITLE;
            public string EMAIL;
            public string WORKPHONE;
            public string HOMEPHONE;
            public string MOBILEPHONE;
            public string WORKADDRESS;
            public string HOMEADDRESS;
            public string NOTES;

            /// <summary>
            /// Overwritten on every read of DisplayName, so it holds only the last computed value
            /// and never serves as a cache.
            /// </summary>
            private string mDisplayName;
            public string DisplayName
            {
                // Null first or last names are replaced by empty strings in the fields themselves,
                // so the empty-string tests below hold after the first read.
                get
                {
                    //handle missing data
                    PERSONFIRSTNAME = PERSONFIRSTNAME ?? string.Empty;
                    PERSONLASTNAME = PERSONLASTNAME ?? string.Empty;
                    // Both names must be "[UNDEFINED]", in any letter case, before the transferred
                    // name is used; one undefined name alone still goes through the order switch.
                    if (PERSONFIRSTNAME.ToUpperInvariant() == "[UNDEFINED]" && PERSONLASTNAME.ToUpperInvariant() == "[UNDEFINED]")
                    {
                        mDisplayName = TRANSFEREDNAME.Trim();
                    }
                    else
                    {
                        //name order
                        switch (Setting.NAMEDISPLAYORDER)
                        {
                            case "LASTFIRST":
                                // Example: last "Smith", first "Anna" gives "Smith, Anna"; with an
                                // empty first name the comma is left out and the result is
                                // "Smith".
                                mDisplayName = $"{PERSONLASTNAME}{(PERSONFIRSTNAME != string.Empty && PERSONLASTNAME != string.Empty ? ", " : string.Empty)}{PERSONFIRSTNAME}".Trim();
                                break;
                            case "INITIALLAST":
                                // Example: "Anna"/"Smith" gives "A Smith"; an empty first name
                                // leaves " Smith", which Trim turns into "Smith".
                                mDisplayName = string.Format("{0} {1}", PERSONFIRSTNAME != string.Empty ? PERSONFIRSTNAME.Substring(0, 1) : string.Empty, PERSONLASTNAME).Trim();
                                break;
                            case "LASTONLY":
                                // Falls back to the first name when there is no last name, so the
                                // result is empty only when both are empty.
                                if (PERSONLASTNAME != string.Empty)
                                {
                                    mDisplayName = PERSONLASTNAME;
                                }
                                else
                                {
                                    mDisplayName = PERSONFIRSTNAME;
                                }
                                break;
                            case "LASTINITIAL":
                                // Example: "Smith"/"Anna" gives "Smith , A", because the format
                                // puts a space before the comma text; an empty first name gives
                                // "Smith".
                                mDisplayName = string.Format("{0} {1}", PERSONLASTNAME, PERSONFIRSTNAME != string.Empty ? ", " + PERSONFIRSTNAME.Substring(0, 1) : string.Empty).Trim();
                                break;
                            case "INITIALS":
                                //just a string of the first letters, without spaces in between
                                mDisplayName = string.Format("{0}{1}", PERSONLASTNAME != string.Empty ? PERSONLASTNAME.Substring(0, 1) : string.Empty, PERSONFIRSTNAME != string.Empty ? PERSONFIRSTNAME.Substring(0, 1) : string.Empty).Trim();
                                break;
                            default:
                                // Any other setting value, including an unset one, gives first
                                // name then last name, e.g. "Anna Smith".
                                mDisplayName = string.Format("{0} {1}", PERSONFIRSTNAME, PERSONLASTNAME).Trim();
                                break;
                        }
                    }

                    //prepend or append code
                    if (Setting.NAMEDISPLAYCODE != "NO" && PERSONCODE != string.Empty)
                    {
                        switch (Setting.NAMEDISPLAYCODE)
                        {
                            case "ONLY": mDisplayName = PERSONCODE; break;
                            case "PREPEND": mDisplayName = PERSONCODE + " " + mDisplayName; break;
                            case "APPEND": mDisplayName += " " + PERSONCODE; break;
                        }
                    }

                    return mDisplayName;
                }
            }

            public static ListEntry GetById(int pId)
            {
                // The id is passed as the @Id parameter, not spliced into the SQL text.
                return CSDatabase.RunSingleQuery<ListEntry>(baseSqlQuery + " WHERE PERSONS.XID=@Id", "@Id", pId);
            }

            public static ListEntry[] Search(string pSearchString)
            {
                // Uses alphabetical order, includes inactive persons and does not put favorites
                // first.
                return Search(pSearchString, Person.OrderVariation.Alphabetically, true);
            }

            public static ListEntry[] Search(string pSearchString, OrderVariation pOrderVariation, bool pIncludeInactive, bool isFavoriteFirst = false)
            {
                // An empty search string gets no wildcard and drops the whole LIKE clause below,
                // so every person except SELF is returned.
                if (pSearchString != string.Empty)
                {
                    pSearchString = string.Format("{0}%", pSearchString);
                }

                string aQueryCommand = baseSqlQuery;
                // Reading SelfId runs its lookup query the first time it is used. Because AND
                // binds tighter than OR, each name test reads as "not [UNDEFINED] and LIKE", so
                // placeholder names never match. Every other listed column is matched with the
                // same parameter.
                aQueryCommand += string.Format(" WHERE PERSONS.XID<>{0} {1} {2}",
                    SelfId,
                    pSearchString == string.Empty ? string.Empty : "AND (PERSONS.PERSONFIRSTNAME<>'[UNDEFINED]' AND PERSONS.PERSONFIRSTNAME LIKE @SearchString OR PERSONS.PERSONLASTNAME<>'[UNDEFINED]' AND PERSONS.PERSONLASTNAME LIKE @SearchString OR PERSONS.TRANSFEREDNAME LIKE @SearchString OR PERSONS.PERSONCODE LIKE @SearchString OR PERSONS.COMPANY LIKE @SearchString OR PERSONS.TITLE LIKE @SearchString OR PERSONS.EMAIL LIKE @SearchString OR PERSONS.WORKPHONE LIKE @SearchString OR PERSONS.HOMEPHONE LIKE @SearchString OR PERSONS.MOBILEPHONE LIKE @SearchString OR PERSONS.WORKADDRESS LIKE @SearchString OR PERSONS.HOMEADDRESS LIKE @SearchString OR PERSONS.NOTES LIKE @SearchString)",
                    pIncludeInactive ? string.Empty : "AND PERSONS.ISINACTIVE=0");

                // With favorites first, FAVORITE DESC sorts set flags before unset ones. The
                // trailing comma makes the column text added by the switch a secondary key.
                aQueryCommand += isFavoriteFirst ? " ORDER BY PERSONS.FAVORITE DESC," : $" ORDER BY";
                switch (pOrderVariation)
                {
                    case OrderVariation.ByLastUsed:
                        aQueryCommand += $" PERSONS.LASTTOUCHED DESC, PERSONS.PERSONLASTNAME";
                        break;
                    case OrderVariation.Alphabetically:
                        aQueryCommand += $" PERSONS.PERSONLASTNAME";
                        break;
                    case OrderVariation.ByAirline:
                        // The CASE sorts rows with a blank or whitespace-only company last. The
                        // rest follow by company without regard to case, then by last name.
                        aQueryCommand += $" CASE WHEN trim(PERSONS.COMPANY) = \"\" Then 1 Else 0 End ASC, lower(PERSONS.COMPANY), PERSONS.PERSONLASTNAME";
                        break;
                    default:
                        aQueryCommand += $" PERSONS.PERSONLASTNAME";
                        break;
                }

                // The string is wrapped again, so "ab" has become "%ab%%" by now, a contains-match
                // on every searched column. For an empty search the parameter is "%%" and the
                // query does not use it.
                pSearchString = "%" + pSearchString + "%";

                return CSDatabase.RunQuery<ListEntry>(aQueryCommand, "@SearchString", pSearchString);
            }

            public ListEntry()
            {
            }

            /// <summary>
            /// A null or empty id array returns an empty array and runs no query.
            /// </summary>
            public static ListEntry[] GetList(int[] pIds)
            {
                ListEntry[] aRetval;

                if (pIds == null || pIds.Length == 0)
                {
                    aRetval = new ListEntry[0];
                }
                else
                {
                    // Ids are deduplicated before joining, so [3, 3, 5] queries IN (3,5) and
                    // returns at most two rows. The query has no ORDER BY, so row order does not
                    // follow pIds.
                    aRetval = CSDatabase.RunQuery<ListEntry>(baseSqlQuery + " WHERE PERSONS.XID IN (" +
                        string.Join(",",
                        pIds.Select(id => id.ToString()).Distinct().ToArray()) + ")");
                }

                return aRetval;
            }
        }

        #endregion

        /// <summary>
        /// Registered once for the type; the handler runs for every Person being saved.
        /// </summary>
        static Person()
        {
            Person.AnyObjectSaving += (sender, e) =>
            {
                // Only dirty objects are stamped, so a save with no changed field keeps the old
                // LASTTOUCHED.
                if (sender.IsDirty)
                {
                    // Stores the value from DataManager.UtcNowAsUnspecifiedKind on the object that
                    // is being saved.
                    sender.LASTTOUCHED = DataManager.UtcNowAsUnspecifiedKind();

                    CommonLibrary.Logging.DLogger.WriteLog("Person.LASTTOUCHED: {0}", sender.LASTTOUCHED == null ? "EMPTY!" : sender.LASTTOUCHED.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                 
                }
            };
        }

        /// <summary>
        /// Apart from NoAction, the members share names with the static bulk operations below
        /// (Delete aside, which has DeleteByIdArray).
        /// </summary>
        public enum Action
        {
            NoAction,
            Delete,
            MakeInactive,
            MakeActive
        }

        /// <summary>
        /// Each value picks one branch of the ORDER BY switch in ListEntry.Search; ByAirline sorts
        /// on COMPANY.
        /// </summary>
        public enum OrderVariation
        {
            ByLastUsed,
            Alphabetically,
            ByAirline
        }

        
        #region instance properties etc

        /// <summary>
        /// Mapped to XID and marked as identity; it has no setter.
        /// </summary>
        [MapTo("XID"), Identity]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        /// <summary>
        /// The id that EnsureListedIn keys on and that the XML export always writes, whether or not
        /// local ids are included.
        /// </summary>
        [MapTo("GLOBALID_OF_XID"), NullValue("")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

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
        /// Links the HOMEAIRPORT column of this row to the AIRPORTID key of an Airport.
        /// </summary>
        [ManyToOne(LocalKey = "HOMEAIRPORT", ForeignKey = "AIRPORTID")]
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
        /// Links INSTPHOTO to the ID of an EtcPhoto row, the same join ListEntry uses to read photo
        /// file names.
        /// </summary>
        [ManyToOne(LocalKey = "INSTPHOTO", ForeignKey = "ID")]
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
            get { return (int)(GetField("SORTBY")); }
            set { SetField("SORTBY", value); }
        }

        [MapTo("ISINACTIVE"), NullValue(false)]
        public bool IsInactive
        {
            get { return (bool)GetField("IsInactive"); }
            set { SetField("IsInactive", value); }
        }

        /// <summary>
        /// Has no NullValue, so a missing value stays null. The saving handler in the static
        /// constructor overwrites it on every dirty save, and the ByLastUsed search sorts on it.
        /// </summary>
        [MapTo("LASTTOUCHED")]
        public DateTime? LASTTOUCHED
        {
            get { return (DateTime?)(GetField("LASTTOUCHED")); }
            set { SetField("LASTTOUCHED", value); }
        }

        [MapTo("PTAPINVITATIONREQUESTED"), NullValue(false)]
        public bool PTAPInvitationRequested
        {
            get { return (bool)GetField("PTAPInvitationRequested"); }
            set { SetField("PTAPInvitationRequested", value); }
        }

        [MapTo("FAVORITE"), NullValue(false)]
        public bool Favorite
        {
            get { return (bool)GetField("Favorite"); }
            set { SetField("Favorite", value); }
        }

        /// <summary>
        /// Rows whose PERSONID equals this person's XID; read-only here and used by the role name
        /// and id properties.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "PERSONID")]
        public CSList<PersonRole> PersonRoles
        {
            get { return (CSList<PersonRole>)GetField("PersonRoles"); }
        }

        /// <summary>
        /// Resets every settable mapped property except GLOBALID. It returns the same instance so
        /// it can be chained after construction. Calling it after LoadConfiguredDefaults would wipe
        /// the configured company, phone, address and airport.
        /// </summary>
        public Person PopulateDefaultValues()
        {
            FirstName = "";
            LastName = "";
            TransferredName = "";
            Code = "";
            HomeAirport = null;
            Company = "";
            Title = "";
            Email = "";
            WorkPhone = "";
            HomePhone = "";
            MobilePhone = "";
            WorkAddress = "";
            HomeAddress = "";
            Photo = null;
            Notes = "";
            SORTBY = 0;
            IsInactive = false;
            LASTTOUCHED = null;
            PTAPInvitationRequested = false;
            Favorite = false;

            return this;
        }

        /// <summary>
        /// A person already present under its GLOBALID is skipped along with its airport and photo.
        /// Each object is added at most once, and a second object sharing a GLOBALID is left out.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // Added before the related objects are visited, so a cycle back to this person
                // finds the key and stops.
                pObjectListDictionary[GLOBALID] = this;

                if (HomeAirport != null)
                {
                    HomeAirport.EnsureListedIn(pObjectListDictionary);
                }

                if (Photo != null)
                {
                    Photo.EnsureListedIn(pObjectListDictionary);
                }
            }
        }

        //use transferred names when first and last name are undefined
        string mDisplayName;
        /// <summary>
        /// Same rules as ListEntry.DisplayName but read from the mapped properties and without null
        /// normalization; a change to one should be made to both. Example with NAMEDISPLAYORDER
        /// "LASTFIRST" and NAMEDISPLAYCODE "APPEND": "Anna"/"Smith" with code "A7" gives "Smith,
        /// Anna A7".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if ((FirstName.ToUpperInvariant() == "[UNDEFINED]") && (LastName.ToUpperInvariant() == "[UNDEFINED]"))
                {
                    mDisplayName = TransferredName.Trim();
                }
                else
                {
                    //name order
                    switch (Setting.NAMEDISPLAYORDER)
                    {
                        case "LASTFIRST":
                            // Same result as the interpolated ListEntry version: "Smith, Anna", or
                            // just the name that is not empty.
                            mDisplayName = string.Format("{0}{1}{2}", LastName, FirstName != string.Empty && LastName != string.Empty ? ", " : string.Empty, FirstName).Trim();
                            break;
                        case "INITIALLAST":
                            mDisplayName = string.Format("{0} {1}", FirstName != string.Empty ? FirstName.Substring(0, 1) : string.Empty, LastName).Trim();
                            break;
                        case "LASTONLY":
                            if (LastName != string.Empty)
                            {
                                mDisplayName = LastName;
                            }
                            else
                            {
                                mDisplayName = FirstName;
                            }
                            break;
                        case "LASTINITIAL":
                            mDisplayName = string.Format("{0} {1}", LastName, FirstName != string.Empty ? ", " + FirstName.Substring(0, 1) : string.Empty).Trim();
                            break;
                        case "INITIALS":
                            //just a string of the first letters, without spaces in between
                            mDisplayName = string.Format("{0}{1}", LastName != string.Empty ? LastName.Substring(0, 1) : string.Empty, FirstName != string.Empty ? FirstName.Substring(0, 1) : string.Empty).Trim();
                            break;
                        default:
                            mDisplayName = string.Format("{0} {1}", FirstName, LastName).Trim();
                            break;

                    }
                }

                //prepend or append code
                if (Setting.NAMEDISPLAYCODE != "NO" && Code != string.Empty)
                {
                    switch (Setting.NAMEDISPLAYCODE)
                    {
                        case "ONLY": mDisplayName = Code; break;
                        case "PREPEND": mDisplayName = Code + " " + mDisplayName; break;
                        case "APPEND": mDisplayName += " " + Code; break;
                    }
                }

                return mDisplayName;
            }
        }

        public string[] AssignedRoleNames
        {
            get
            {
                // A role link with no Role gives an empty string, which sorts to the front.
                string[] aRoleNameArray = PersonRoles.ToArray(p => p.Role != null ? p.Role.Name : string.Empty);

                if (aRoleNameArray.Length > 1)
                {
                    // Arrays of zero or one name are already in order; longer ones are sorted with
                    // the default string comparison.
                    Array.Sort(aRoleNameArray);
                }

                return aRoleNameArray;
            }
        }

        public int[] AssignedRoleIds
        {
            get
            {
                // A link with no Role yields 0. The ids keep PersonRoles order and are not sorted,
                // so their positions do not match the sorted AssignedRoleNames.
                int[] aRoleIdArray = PersonRoles.ToArray(p => p.Role != null ? p.Role.ID : 0);

                return aRoleIdArray;
            }
        }
        #endregion


        // Assigns intial values to a newly-created object from our default configuration if they have any.
        public void LoadConfiguredDefaults()
        {
            // Changes only these four properties and leaves the rest as they are. The airport
            // comes from Airport.ReadSafe with the configured setting value.
            HomeAirport = Airport.ReadSafe(Setting.PERSON_DEFAULT_HOME_AIRPORT);
            Company = Setting.PERSON_DEFAULT_COMPANY;
            WorkPhone = Setting.PERSON_DEFAULT_WORK_PHONE;
            WorkAddress = Setting.PERSON_DEFAULT_WORK_ADDRESS;
        }
          

        #region class customization

        // Memoized ID find to avoid multiple reads from the database.
        private static int? mSelfId;

        /// <summary>
        /// The first read takes the first person whose first or last name is exactly SELF and
        /// caches its ID. When there is none it caches 0, so the query is not repeated either way.
        /// </summary>
        public static int SelfId
        {
            get
            {
                if (!mSelfId.HasValue)
                {
                    Person aPerson = ReadFirst("FirstName='SELF' OR LastName='SELF'");
                    if (aPerson != null)
                        mSelfId = aPerson.ID;
                    else
                        mSelfId = 0;
                }
                return mSelfId.Value;
            }
        }

        // We expect to memoize this to avoid multiple lookups in the DB. Oh, and we need to reset that when a new database is 
        // opened that might have a new ID.
        public static void ResetMemoization()
        {
            // The next SelfId read queries the database again.
            mSelfId = null;
        }


        /// <summary>
        /// Returns an empty string when the person was deleted, otherwise the reason from
        /// CanDelete, and in that case nothing is deleted.
        /// </summary>
        public static string DeletePersonWithId(int pPersonId)
        {
            string aErrorMessage = CanDelete(pPersonId);

            if (string.IsNullOrEmpty(aErrorMessage))
            {
                ReadSafe(pPersonId).Delete();
            }

            return aErrorMessage;
        }

        /// <summary>
        /// The messages from DeletePersonWithId are dropped, so persons that cannot be deleted stay
        /// silently and the rest of the array is still processed.
        /// </summary>
        public static void DeleteByIdArray(int[] pIdArray)
        {
            foreach (int aId in pIdArray)
            {
                DeletePersonWithId(aId);
            }
        }

        public static string CanDelete(int pPersonId)
        {
            string aErrorMessage = string.Empty;

            List<string> aReasons = new List<string>();

            // Counts flights that name this person in any of the listed fields. Some fields are
            // compared directly and others through their .ID, all against the same @PersonId
            // parameter.
            int aAssociatedFlightCount = Flight.List().FilteredBy("FAACREW___M.ID=@PersonId OR " +
                " NAMEOFP1=@PersonId OR NAMEOFPIC.ID=@PersonId OR NAMEOFP2.ID=@PersonId OR FAACREW___B.ID=@PersonId OR FAACREW___G.ID=@PersonId OR FAACREW___A.ID=@PersonId OR " +
                "FAACREW___F=@PersonId OR FAACREW___N=@PersonId OR FAACREW___J.ID=@PersonId OR FAACREW___K.ID=@PersonId OR FAACREW___I.ID=@PersonId OR FAACREW___C.ID=@PersonId OR " +
                "FAACREW___L.ID=@PersonId OR FAACREW___D.ID=@PersonId OR FAACREW___E.ID=@PersonId OR FAACREW___H.ID=@PersonId OR FAACREW___O.ID=@PersonId", "@PersonId", pPersonId).CountFast;

            if (aAssociatedFlightCount > 0)
            {
                aReasons.Add("flights");
            }

            // Reasons are joined as a list: one gives "this person is associated with flights";
            // three, a, b and c, would give "... a, b and c". Only "flights" is added above.
            if (aReasons.Count > 0)
            {
                aErrorMessage = "this person is associated with ";

                for (int i = 0; i < aReasons.Count; ++i)
                {
                    if (i == 0)
                    {
                        aErrorMessage += aReasons[i];
                    }
                    else if (i == aReasons.Count - 1)
                    {
                        aErrorMessage += " and " + aReasons[i];
                    }
                    else
                    {
                        aErrorMessage += ", " + aReasons[i];
                    }
                }
            }

            return aErrorMessage;
        }

        public static void MakeInactive(int[] pIdArray)
        {
            foreach (int aId in pIdArray)
            {
                // Each id is read and saved on its own, one at a time.
                UpdateInactive(aId, true);
            }
        }

        public static void MakeActive(int[] pIdArray)
        {
            foreach (int aId in pIdArray)
            {
                UpdateInactive(aId, false);
            }
        }

        /// <summary>
        /// An id with no matching person is skipped.
        /// </summary>
        private static void UpdateInactive(int pId, bool pInactive)
        {
            Person lPerson = ReadSafe(pId);
            if (lPerson != null)
            {
                // Saving only on a real change avoids a needless write and keeps LASTTOUCHED from
                // moving when the flag is already set.
                if (lPerson.IsInactive != pInactive)
                {
                    lPerson.IsInactive = pInactive;
                    lPerson.Save();
                }
            }
        }

        public static string[] GetCompanySuggestions()
        {
            // The leading empty entry comes before the database values, so the first suggestion is
            // always blank.
            List<string> suggestions = new List<string>() { string.Empty }; //first entry is empty

            // COMPANY<>'' also excludes NULL companies, since a comparison with NULL is never true
            // in SQL.
            suggestions.AddRange(CSDatabase.GetScalarList<string>("SELECT DISTINCT COMPANY FROM PERSONS WHERE COMPANY<>'' ORDER BY COMPANY"));

            return suggestions.ToArray();
        }

        public static void SetLastTouched(int pId)
        {
            // Wraps the single id in a list and uses the set-based overload.
            SetLastTouched(new List<int>() { pId });
        }

        public static void SetLastTouched(IEnumerable<int> pIds)
        {
            // Passes the PERSONS table name so DataManager updates the matching rows.
            DataManager.SetLastTouched("PERSONS", pIds);
        }

        public static Dictionary<int, int> GetPersonsWithFlightsCount()
        {
            // Builds one SELECT per person-type flight field, each naming that field PERSONID next
            // to the flight XID. Rows with RecordType empty or FL count here.
            var sqlUnion = string.Join(" UNION ", FlightFieldConfiguration.List("TypeName='PERSON'").Select(lfc => "SELECT " + lfc.FieldName + " as PERSONID, XID FROM LOG where RecordType='' or RecordType='FL'"));

            var retval = new Dictionary<int, int>();

            // With no configured person fields the string is empty, no query runs and an empty
            // dictionary is returned.
            if (sqlUnion != string.Empty)
            {
                // UNION removes duplicate rows, so a person listed in two fields of one flight
                // gives one (PERSONID, XID) row. The count is then the number of distinct flights
                // per person.
                sqlUnion = "SELECT PERSONID, count(*) as COUNT from (" + sqlUnion + ") group by PERSONID";

                var queryResult = CSDatabase.RunQuery(sqlUnion);

                foreach (Dictionary<string, object> record in queryResult)
                {
                    int id = Convert.ToInt32(record["PERSONID"]);
                    int count = Convert.ToInt32(record["COUNT"]);

                    // Counts are added into an existing entry instead of replacing it.
                    if (retval.ContainsKey(id))
                    {
                        retval[id] += count;
                    }
                    else
                    {
                        retval.Add(id, count);
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Same construction as GetPersonsWithFlightsCount, but only LOG rows with RecordType FS
        /// are counted.
        /// </summary>
        public static Dictionary<int, int> GetPersonsWithScheduledCount() //see related method above GetPersonsWithFlightsCount()
        {
            // One SELECT per person-type field, limited to FS records.
            var sqlUnion = string.Join(" UNION ", FlightFieldConfiguration.List("TypeName='PERSON'").Select(lfc => "SELECT " + lfc.FieldName + " as PERSONID, XID FROM LOG where RecordType='FS'"));

            var retval = new Dictionary<int, int>();

            if (sqlUnion != string.Empty)
            {
                // As above, UNION collapses a person named in several fields of one record to one
                // row before counting.
                sqlUnion = "SELECT PERSONID, count(*) as COUNT from (" + sqlUnion + ") group by PERSONID";

                var queryResult = CSDatabase.RunQuery(sqlUnion);

                foreach (Dictionary<string, object> record in queryResult)
                {
                    int id = Convert.ToInt32(record["PERSONID"]);
                    int count = Convert.ToInt32(record["COUNT"]);

                    // Counts are added into an existing entry instead of replacing it.
                    if (retval.ContainsKey(id))
                    {
                        retval[id] += count;
                    }
                    else
                    {
                        retval.Add(id, count);
                    }
                }
            }

            return retval;
        }
        #endregion

        /// <summary>
        /// Builds one DATAITEM element with WHAT="PERSONS", holding one child per column named
        /// after the database column. It is attached to pObjectListElement only once it is
        /// complete.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement lDataItemElement = pDocument.CreateElement("DATAITEM");
            lDataItemElement.SetAttribute("WHAT", "PERSONS");
            XmlElement lMemberElement;

            // The local XID is written only when local ids are requested. GLOBALID_OF_XID is
            // written in every case, so the element can be matched on another device.
            if (pWithLocalIDs)
            {
                //local machine, local db based
                lMemberElement = pDocument.CreateElement("XID");
                lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
                lDataItemElement.AppendChild(lMemberElement);
            }

            //Works in-device and cross-device
            lMemberElement = pDocument.CreateElement("GLOBALID_OF_XID");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
            lDataItemElement.AppendChild(lMemberElement);


            lMemberElement = pDocument.CreateElement("PERSONFIRSTNAME");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(FirstName)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("PERSONLASTNAME");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(LastName)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("TRANSFEREDNAME");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TransferredName)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("PERSONCODE");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Code)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("HOMEAIRPORT");
            // The related airport goes through the ToXmlString overload that takes pWithLocalIDs,
            // unlike the plain fields.
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(HomeAirport, pWithLocalIDs)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("COMPANY");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Company)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("TITLE");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Title)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("EMAIL");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Email)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("WORKPHONE");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(WorkPhone)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("HOMEPHONE");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(HomePhone)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("MOBILEPHONE");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(MobilePhone)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("WORKADDRESS");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(WorkAddress)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("HOMEADDRESS");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(HomeAddress)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("INSTPHOTO");
            // Written the same way as HOMEAIRPORT, using the pWithLocalIDs flag.
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Photo, pWithLocalIDs)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("NOTES");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Notes)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("SORTBY");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(SORTBY)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("ISINACTIVE");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsInactive)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("LASTTOUCHED");
            // A null LASTTOUCHED is passed as is to ToXmlString.
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(LASTTOUCHED)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("PTAPINVITATIONREQUESTED");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(PTAPInvitationRequested)));
            lDataItemElement.AppendChild(lMemberElement);

            lMemberElement = pDocument.CreateElement("FAVORITE");
            lMemberElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Favorite)));
            lDataItemElement.AppendChild(lMemberElement);

            // The item is attached last, after all of its children exist.
            pObjectListElement.AppendChild(lDataItemElement);
        }


    }
}
