/*
 * Maps one row of the MILESTONES table to an object and turns it into the forms other parts of the
 * program need: an XML DATAITEM for export, a hand-built JSON object for the client, and short
 * display strings. The persistent properties read and write CoolStorage fields by name, and six of
 * their references point to other rows: a flight, three other milestones, an aircraft and an
 * aircraft type; four person-role references follow them. EnsureListedIn walks those references to
 * gather every related object under its GLOBALID. The static helpers build filter and suggestion
 * lists for agency and type names from the names already stored in all milestones, merged with
 * built-in lists and deduplicated through NormalizeName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;

using Vici.CoolStorage;

using Dallatix.Core.Utilities;
using Dallatix.Core.Ralrevia;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Bound to the MILESTONES table through CoolStorage, with an int primary key; each persistent
    /// property stores its value through GetField/SetField under its property name, and the MapTo
    /// or ManyToOne attribute ties it to a column.
    /// </summary>
    [MapTo("MILESTONES")]
    public class Milestone : CSObject<Milestone, int>, IActionLoggable
    {
        #region Fields

        /// <summary>
        /// Shown last in the agency search list when some milestone has no agency; it normalizes to
        /// the key "[NOT SPECIFIED]", which GetAgencySearchVariants compares against.
        /// </summary>
        public const string EMPTY_AGENCY_NAME = "[not specified]";  // the agency name to use when none is specified explicitly.
        /// <summary>
        /// Plays the same placeholder role for type names in GetTypeSearchVariants, and has the
        /// same text as the agency placeholder.
        /// </summary>
        public const string EMPTY_TYPE_NAME = "[not specified]";  // the type name to use when none is specified explicitly.

        /// <summary>
        /// Matches any run of two or more whitespace characters; NormalizeName uses it to collapse
        /// such runs into one space, so "A  B" and "A B" share one key.
        /// </summary>
        private static Regex rxMultipleSpaces = new Regex(@"\s{2,}", RegexOptions.CultureInvariant | RegexOptions.Compiled);

        #endregion

        #region Persistent Fields

        /// <summary>
        /// Identity column: the value comes from the database, so there is no setter; ToJson and
        /// the XML export with local IDs read it directly.
        /// </summary>
        [MapTo("MILESTONEID"), Identity]
        public int ID
        {
            get { return (int)this.GetField("ID"); }
        }

        /// <summary>
        /// EnsureListedIn uses this value as the dictionary key, so two milestones sharing a
        /// GLOBALID count as one object there.
        /// </summary>
        [MapTo("GLOBALID_OF_MILESTONEID"), NullValue("")]
        public string GLOBALID
        {
            get { return (string)this.GetField("GLOBALID"); }
            set { this.SetField("GLOBALID", value); }
        }

        [MapTo("TYPE"), NullValue("")]
        public string TypeName
        {
            get { return (string)this.GetField("TypeName"); }
            set { this.SetField("TypeName", value); }
        }

        [MapTo("DESCRIPTION"), NullValue("")]
        public string Description
        {
            get { return (string)this.GetField("Description"); }
            set { this.SetField("Description", value); }
        }

        [MapTo("LICENCENUMBER"), NullValue("")]
        public string LicenseNumber
        {
            get { return (string)this.GetField("LicenseNumber"); }
            set { this.SetField("LicenseNumber", value); }
        }

        [MapTo("AGENCY"), NullValue("")]
        public string Agency
        {
            get { return (string)this.GetField("Agency"); }
            set { this.SetField("Agency", value); }
        }

        [MapTo("ASSOCIATEDDATE")]
        public DateTime? AssociatedDate
        {
            get { return (DateTime?)this.GetField("AssociatedDate"); }
            set { this.SetField("AssociatedDate", value); }
        }

        /// <summary>
        /// Joins the ASSOCIATEDFLIGHT column to the flight's XID column rather than to its ID;
        /// ToJson uses the flight's ID to decide whether a flight is linked.
        /// </summary>
        [ManyToOne(LocalKey = "ASSOCIATEDFLIGHT", ForeignKey = "XID")]
        public Flight AssociatedFlight
        {
            get { return (Flight)this.GetField("AssociatedFlight"); }
            set { this.SetField("AssociatedFlight", value); }
        }

        [MapTo("EXPIRESDATE")]
        public DateTime? ExpiresDate
        {
            get { return (DateTime?)this.GetField("ExpiresDate"); }
            set { this.SetField("ExpiresDate", value); }
        }

        /// <summary>
        /// Extends1 to Extends3 point back into this same table; EnsureListedIn follows them, so
        /// the chains it walks can loop back to this milestone.
        /// </summary>
        [ManyToOne(LocalKey = "EXTENDS1", ForeignKey = "MILESTONEID")]
        public Milestone Extends1
        {
            get { return (Milestone)this.GetField("Extends1"); }
            set { this.SetField("Extends1", value); }
        }

        [ManyToOne(LocalKey = "EXTENDS2", ForeignKey = "MILESTONEID")]
        public Milestone Extends2
        {
            get { return (Milestone)this.GetField("Extends2"); }
            set { this.SetField("Extends2", value); }
        }

        [ManyToOne(LocalKey = "EXTENDS3", ForeignKey = "MILESTONEID")]
        public Milestone Extends3
        {
            get { return (Milestone)this.GetField("Extends3"); }
            set { this.SetField("Extends3", value); }
        }

        /// <summary>
        /// Aircraft and AircraftType are stored separately, but ToJson reports the type only when
        /// no aircraft is set.
        /// </summary>
        [ManyToOne(LocalKey = "AIRCRAFTID", ForeignKey = "AIRCRAFTID")]
        public Aircraft Aircraft
        {
            get { return (Aircraft)this.GetField("Aircraft"); }
            set { this.SetField("Aircraft", value); }
        }

        [ManyToOne(LocalKey = "AIRCRAFTTYPEID", ForeignKey = "AIRCRAFTTYPEID")]
        public AircraftType AircraftType
        {
            get { return (AircraftType)this.GetField("AircraftType"); }
            set { this.SetField("AircraftType", value); }
        }

        /// <summary>
        /// The FAA flags are nullable columns read as plain bools; NullValue(false) lets a NULL
        /// column come back as false, so the (bool) cast in the getter does not meet a null.
        /// </summary>
        [MapTo("FAAIFRRENEWALAIRPLANES"), NullValue(false)]
        public bool IsFaaIfrRenewalAirplane
        {
            get { return (bool)this.GetField("IsFaaIfrRenewalAirplane"); }
            set { this.SetField("IsFaaIfrRenewalAirplane", value); }
        }

        [MapTo("FAAIFRRENEWALHELICOPTER"), NullValue(false)]
        public bool IsFaaIfrRenewalHelicopter
        {
            get { return (bool)this.GetField("IsFaaIfrRenewalHelicopter"); }
            set { this.SetField("IsFaaIfrRenewalHelicopter", value); }
        }

        [MapTo("COMMENTS"), NullValue("")]
        public string Comment
        {
            get { return (string)this.GetField("Comment"); }
            set { this.SetField("Comment", value); }
        }

        /// <summary>
        /// Four fixed person-role slots; ToJson splits each one into a person id and a role id and
        /// emits them as slots 1 to 4 in this order.
        /// </summary>
        [ManyToOne(LocalKey = "PERSONROLEID1", ForeignKey = "PERSONROLEID")]
        public PersonRole PersonRole1
        {
            get { return (PersonRole)this.GetField("PersonRole1"); }
            set { this.SetField("PersonRole1", value); }
        }

        [ManyToOne(LocalKey = "PERSONROLEID2", ForeignKey = "PERSONROLEID")]
        public PersonRole PersonRole2
        {
            get { return (PersonRole)this.GetField("PersonRole2"); }
            set { this.SetField("PersonRole2", value); }
        }

        [ManyToOne(LocalKey = "PERSONROLEID3", ForeignKey = "PERSONROLEID")]
        public PersonRole PersonRole3
        {
            get { return (PersonRole)this.GetField("PersonRole3"); }
            set { this.SetField("PersonRole3", value); }
        }

        [ManyToOne(LocalKey = "PERSONROLEID4", ForeignKey = "PERSONROLEID")]
        public PersonRole PersonRole4
        {
            get { return (PersonRole)this.GetField("PersonRole4"); }
            set { this.SetField("PersonRole4", value); }
        }

        [MapTo("FAANVGPROFICIENCYCHECKAIRPLANES"), NullValue(false)]
        public bool IsFaaNvgProficiencyCheckAirplane
        {
            get { return (bool)this.GetField("IsFaaNvgProficiencyCheckAirplane"); }
            set { this.SetField("IsFaaNvgProficiencyCheckAirplane", value); }
        }

        [MapTo("FAANVGPROFICIENCYCHECKHELICOPTERS"), NullValue(false)]
        public bool IsFaaNvgProficiencyCheckHelicopter
        {
            get { return (bool)this.GetField("IsFaaNvgProficiencyCheckHelicopter"); }
            set { this.SetField("IsFaaNvgProficiencyCheckHelicopter", value); }
        }

        [MapTo("FAAEFVSREFRESHERCOURSEAIRPLANES"), NullValue(false)]
        public bool IsFaaEfvsRefresherCourseAirplane
        {
            get { return (bool)this.GetField("IsFaaEfvsRefresherCourseAirplane"); }
            set { this.SetField("IsFaaEfvsRefresherCourseAirplane", value); }
        }

        [MapTo("FAAEFVSREFRESHERCOURSEHELICOPTERS"), NullValue(false)]
        public bool IsFaaEfvsRefresherCourseHelicopter
        {
            get { return (bool)this.GetField("IsFaaEfvsRefresherCourseHelicopter"); }
            set { this.SetField("IsFaaEfvsRefresherCourseHelicopter", value); }
        }

        /// <summary>
        /// Stored and exported as one raw string; nothing in this class splits or parses it.
        /// </summary>
        [MapTo("COUNTSASLIST"), NullValue("")]
        public string CountsAsList
        {
            get { return (string)this.GetField("CountsAsList"); }
            set { this.SetField("CountsAsList", value); }
        }

        /// <summary>
        /// Read-only child collection keyed by MILESTONEID; it is not written by
        /// AppendAsChildToXmlElement or followed by EnsureListedIn.
        /// </summary>
        [OneToMany(LocalKey = "MILESTONEID", ForeignKey = "MILESTONEID")]
        public CSList<MilestoneScan> MilestoneScans
        {
            get { return (CSList<MilestoneScan>)this.GetField("MilestoneScans"); }
        }

        #endregion

        #region List Management

        /// <summary>
        /// Adds this milestone and, recursively, every object it references to the shared
        /// dictionary keyed by GLOBALID. The ContainsKey check makes a second call for an already
        /// listed object do nothing, which is what ends the recursion. For example, milestone A
        /// extends B and B extends A: A is stored, the walk reaches B, B is stored, B's walk
        /// reaches A, and that call finds A's key and returns at once.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                // The milestone must be stored before its references are visited; if this step
                // moved after the recursion, a cycle through the Extends fields would recurse
                // without end.
                pObjectListDictionary[this.GLOBALID] = this;

                if (this.AssociatedFlight != null)
                {
                    this.AssociatedFlight.EnsureListedIn(pObjectListDictionary);
                }

                if (this.Extends1 != null)
                {
                    this.Extends1.EnsureListedIn(pObjectListDictionary);
                }

                if (this.Extends2 != null)
                {
                    this.Extends2.EnsureListedIn(pObjectListDictionary);
                }

                if (this.Extends3 != null)
                {
                    this.Extends3.EnsureListedIn(pObjectListDictionary);
                }

                if (this.Aircraft != null)
                {
                    this.Aircraft.EnsureListedIn(pObjectListDictionary);
                }

                if (this.AircraftType != null)
                {
                    this.AircraftType.EnsureListedIn(pObjectListDictionary);
                }

                if (this.PersonRole1 != null)
                {
                    this.PersonRole1.EnsureListedIn(pObjectListDictionary);
                }

                if (this.PersonRole2 != null)
                {
                    this.PersonRole2.EnsureListedIn(pObjectListDictionary);
                }

                if (this.PersonRole3 != null)
                {
                    this.PersonRole3.EnsureListedIn(pObjectListDictionary);
                }

                if (this.PersonRole4 != null)
                {
                    this.PersonRole4.EnsureListedIn(pObjectListDictionary);
                }
            }
        }

        #endregion

        #region XML

        /// <summary>
        /// Appends one DATAITEM element with WHAT="MILESTONES" to pObjectListElement. Each field
        /// becomes a child element named after its database column, and DataManager.ToXmlString
        /// formats the value. For references, the pWithLocalIDs flag is passed on to ToXmlString,
        /// which decides how the referenced object is written. The new element is attached only
        /// after all of its children are built.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement dataItemElement = pDocument.CreateElement("DATAITEM");
            dataItemElement.SetAttribute("WHAT", "MILESTONES");

            // The local function captures dataItemElement, so every call appends to the same
            // DATAITEM in call order; the child order below is the order the fields appear in the
            // XML.
            void AppendField(string pElementName, string pValue)
            {
                XmlElement fieldElement = pDocument.CreateElement(pElementName);
                fieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, pValue));
                dataItemElement.AppendChild(fieldElement);
            }

            // The local database ID is written only on request; without it the item carries just
            // the GLOBALID for identification.
            if (pWithLocalIDs)
            {
                AppendField("MILESTONEID", DataManager.ToXmlString(this.ID));
            }

            AppendField("GLOBALID_OF_MILESTONEID", DataManager.ToXmlString(this.GLOBALID));
            AppendField("TYPE", DataManager.ToXmlString(this.TypeName));
            AppendField("DESCRIPTION", DataManager.ToXmlString(this.Description));
            AppendField("LICENCENUMBER", DataManager.ToXmlString(this.LicenseNumber));
            AppendField("AGENCY", DataManager.ToXmlString(this.Agency));
            AppendField("ASSOCIATEDDATE", DataManager.ToXmlString(this.AssociatedDate));
            // Reference fields go through the ToXmlString overload that takes pWithLocalIDs,
            // unlike the plain values around them.
            AppendField("ASSOCIATEDFLIGHT", DataManager.ToXmlString(this.AssociatedFlight, pWithLocalIDs));
            AppendField("EXPIRESDATE", DataManager.ToXmlString(this.ExpiresDate));
            AppendField("EXTENDS1", DataManager.ToXmlString(this.Extends1, pWithLocalIDs));
            AppendField("EXTENDS2", DataManager.ToXmlString(this.Extends2, pWithLocalIDs));
            AppendField("EXTENDS3", DataManager.ToXmlString(this.Extends3, pWithLocalIDs));
            AppendField("AIRCRAFTID", DataManager.ToXmlString(this.Aircraft, pWithLocalIDs));
            AppendField("AIRCRAFTTYPEID", DataManager.ToXmlString(this.AircraftType, pWithLocalIDs));
            AppendField("FAAIFRRENEWALAIRPLANES", DataManager.ToXmlString(this.IsFaaIfrRenewalAirplane));
            AppendField("FAAIFRRENEWALHELICOPTER", DataManager.ToXmlString(this.IsFaaIfrRenewalHelicopter));
            AppendField("COMMENTS", DataManager.ToXmlString(this.Comment));
            AppendField("PERSONROLEID1", DataManager.ToXmlString(this.PersonRole1, pWithLocalIDs));
            AppendField("PERSONROLEID2", DataManager.ToXmlString(this.PersonRole2, pWithLocalIDs));
            AppendField("PERSONROLEID3", DataManager.ToXmlString(this.PersonRole3, pWithLocalIDs));
            AppendField("PERSONROLEID4", DataManager.ToXmlString(this.PersonRole4, pWithLocalIDs));
            AppendField("FAANVGPROFICIENCYCHECKAIRPLANES", DataManager.ToXmlString(this.IsFaaNvgProficiencyCheckAirplane));
            AppendField("FAANVGPROFICIENCYCHECKHELICOPTERS", DataManager.ToXmlString(this.IsFaaNvgProficiencyCheckHelicopter));
            AppendField("FAAEFVSREFRESHERCOURSEAIRPLANES", DataManager.ToXmlString(this.IsFaaEfvsRefresherCourseAirplane));
            AppendField("FAAEFVSREFRESHERCOURSEHELICOPTERS", DataManager.ToXmlString(this.IsFaaEfvsRefresherCourseHelicopter));
            AppendField("COUNTSASLIST", DataManager.ToXmlString(this.CountsAsList));

            // Attaching last means pObjectListElement receives the DATAITEM only once it is fully
            // populated.
            pObjectListElement.AppendChild(dataItemElement);
        }

        #endregion

        #region Default Values / Duplication

        /// <summary>
        /// Resets every writable persistent field to empty, null or false and returns the same
        /// instance so the call can be chained after construction. ID, GLOBALID and MilestoneScans
        /// are left as they are. String fields get "" and reference fields null, matching the
        /// NullValue("") and null values the mapping uses for absent data.
        /// </summary>
        public Milestone PopulateDefaultValues()
        {
            this.TypeName = "";
            this.Description = "";
            this.LicenseNumber = "";
            this.Agency = "";
            this.AssociatedDate = null;
            this.AssociatedFlight = null;
            this.ExpiresDate = null;
            this.Extends1 = null;
            this.Extends2 = null;
            this.Extends3 = null;
            this.Aircraft = null;
            this.AircraftType = null;
            this.IsFaaIfrRenewalAirplane = false;
            this.IsFaaIfrRenewalHelicopter = false;
            this.Comment = "";
            this.PersonRole1 = null;
            this.PersonRole2 = null;
            this.PersonRole3 = null;
            this.PersonRole4 = null;
            this.IsFaaNvgProficiencyCheckAirplane = false;
            this.IsFaaNvgProficiencyCheckHelicopter = false;
            this.IsFaaEfvsRefresherCourseAirplane = false;
            this.IsFaaEfvsRefresherCourseHelicopter = false;
            this.CountsAsList = "";

            return this;
        }

        #endregion

        #region Convenience Accessors (Some names are weird because of XML mapping)

        /// <summary>
        /// Joins the non-empty parts in the order Agency, TypeName, Description with " | " between
        /// them. For example, Agency "X", empty TypeName and empty Description first build "X | ",
        /// and the Trim call turns that into "X". Trim removes any leading or trailing space or '|'
        /// characters, not the exact " | " sequence, so such characters at the ends of the fields
        /// themselves are removed too.
        /// </summary>
        public string DescriptionLong
        {
            get
            {
                string result = string.Empty;

                if (!string.IsNullOrEmpty(this.Agency))
                {
                    result += this.Agency + " | ";
                }

                if (!string.IsNullOrEmpty(this.TypeName))
                {
                    result += this.TypeName + " | ";
                }

                if (!string.IsNullOrEmpty(this.Description))
                {
                    result += this.Description;
                }

                // Without this, the result would end in a dangling separator whenever the last
                // non-empty part is Agency or TypeName.
                result = result.Trim(" | ".ToCharArray());

                return result;
            }
        }

        /// <summary>
        /// Builds "date | registration" for the linked flight, or an empty string when there is
        /// none. With only a flight date, "05 Mar 2021 | " is trimmed to "05 Mar 2021". The month
        /// abbreviation comes from the current culture, because no culture is passed to ToString.
        /// </summary>
        public string AssociatedFlightDescription
        {
            get
            {
                string result = string.Empty;

                if (this.AssociatedFlight != null)
                {
                    // Each part is optional: a flight with no date gives just the registration,
                    // and one with no aircraft registration gives just the date.
                    if (this.AssociatedFlight.FLIGHTDATE.HasValue)
                    {
                        result += this.AssociatedFlight.FLIGHTDATE.Value.ToString("dd MMM yyyy") + " | ";
                    }

                    if (this.AssociatedFlight.ACREG != null)
                    {
                        result += this.AssociatedFlight.ACREG.Registration;
                    }
                }

                result = result.Trim(" | ".ToCharArray());

                return result;
            }
        }

        #endregion

        #region Data Service and Database Support

        /// <summary>
        /// Pairs each filter key with its label by position through Zip, so both arrays must keep
        /// the same length and order. The empty key is paired with "All" and means no filter.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetCurrentRecentExpiredSearchVariants()
        {
            var keys = new string[] { "CURRENT", "RECENT", "EXPIRED", string.Empty };
            var values = new string[] { "Current", "Recent", "Expired", "All" };

            return keys.Zip(values, (k, v) => new KeyValuePair<string, string>(k, v)).ToList();
        }

        /// <summary>
        /// Puts an entry with empty text and id 0 before the real roles, so id 0 stands for "no
        /// role" here just as it does in ToJson.
        /// </summary>
        public static List<StringAndInteger> GetRoleVariants()
        {
            var result = new List<StringAndInteger>() { new StringAndInteger(string.Empty, 0) };
            result.AddRange(Role.GetRoles());

            return result;
        }

        /// <summary>
        /// Builds the lookup JSON by string formatting, giving an object with typeVariants and
        /// agencyVariants as arrays of display strings and roleVariants as objects like
        /// {"id":"3","name":"..."}. The role id is written as a JSON string, not a number. The type
        /// and agency arrays both start with the empty string, because the suggestion lists put a
        /// blank entry first.
        /// </summary>
        public static string GetLookupsJson()
        {
            var typeVariants = String.Join(",", Milestone.GetTypeSuggestionVariants().Select(x => string.Format("\"{0}\"", x.Value.JsonEscapeString())));
            var agencyVariants = String.Join(",", Milestone.GetAgencySuggestionVariants().Select(x => string.Format("\"{0}\"", x.Value.JsonEscapeString())));

            // Doubled braces in the format string are literal braces; single braces mark the
            // placeholders.
            var roleVariants = String.Join(",", Milestone.GetRoleVariants().Select(x => string.Format("{{\"id\":\"{0}\",\"name\":\"{1}\"}}", x.IntegerValue, x.StringValue.JsonEscapeString())));

            var result = string.Format("{{\"typeVariants\":[{0}],\"agencyVariants\":[{1}],\"roleVariants\":[{2}]}}", typeVariants, agencyVariants, roleVariants);

            return result;
        }

        /// <summary>
        /// Produces the comparison key for agency and type names: null becomes empty, the ends are
        /// trimmed, whitespace runs become one space, and the letters are upper-cased with the
        /// invariant culture. For example, "  faa   check " becomes "FAA CHECK". Two names are
        /// treated as the same variant exactly when their keys are equal.
        /// </summary>
        public static string NormalizeName(string pName)
        {
            var result = (pName
                ?? string.Empty).Trim()  // Check if null, because java script calls here with null
                ;

            // Empty input skips the regex and upper-casing and is returned as "".
            if (result != string.Empty)
            {
                result = Milestone.rxMultipleSpaces.Replace(result, " ").ToUpperInvariant();
            }

            return result;
        }

        /// <summary>
        /// Builds the agency filter list: first "All Agencies" under the empty key, then every used
        /// agency plus the optional extra name, sorted by display text, and last the "[not
        /// specified]" entry when needed. Keys are normalized names and values are display text.
        /// The extra name lets a caller keep its current selection in the list even when no stored
        /// milestone uses it yet.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetAgencySearchVariants(string pExtraNameToInclude = null)
        {
            pExtraNameToInclude = (pExtraNameToInclude
                ?? string.Empty).Trim()  // Check if null, because java script calls here with null
                ;
            var normalizedExtraNameToInclude = Milestone.NormalizeName(pExtraNameToInclude);
            var normalizedEmptyAgencyName = Milestone.NormalizeName(Milestone.EMPTY_AGENCY_NAME);

            var variants = Milestone.GetUsedAgencyVariants();

            bool includeExtra;
            bool includeEmptyName;

            // When the caller's name is the placeholder, it is not added as a separate extra
            // entry; the trailing placeholder entry is shown instead, even if no milestone has an
            // empty agency.
            if (normalizedExtraNameToInclude == normalizedEmptyAgencyName)
            {
                includeExtra = false;
                includeEmptyName = true;
            }
            else
            {
                // The extra is added only when it is non-empty and its key is not already among
                // the used agencies. For example, if "Faa" is stored and the extra is "FAA ", both
                // have the key "FAA", so no second entry appears.
                includeExtra = (normalizedExtraNameToInclude != string.Empty) && (!variants.Any(x => x.Key == normalizedExtraNameToInclude));
                // A milestone with a blank or missing agency shows up as a used variant with the
                // empty key, and that is what brings in the placeholder entry.
                includeEmptyName = variants.Any(x => x.Key == string.Empty);
            }

            var result = new List<KeyValuePair<string, string>>();
            result.Add(new KeyValuePair<string, string>(string.Empty, "All Agencies"));
            // The empty-key variant is left out of the sorted part, because it is shown through
            // the placeholder entry at the end instead.
            var relevantVariants = variants.Where(x => x.Key != string.Empty);
            List<KeyValuePair<string, string>> extra;

            if (!includeExtra)
            {
                extra = new List<KeyValuePair<string, string>>();
            }
            else
            {
                extra = new List<KeyValuePair<string, string>>();
                extra.Add(new KeyValuePair<string, string>(normalizedExtraNameToInclude, pExtraNameToInclude));
            }

            // Only the middle block is sorted; "All Agencies" always stays first and the
            // placeholder always stays last. The sort uses the default string comparer on the
            // display text.
            result = result
                .Concat(
                    relevantVariants.Concat(extra).OrderBy(x => x.Value)
                            )
                .Concat(
                    includeEmptyName ? (new List<KeyValuePair<string, string>>(new KeyValuePair<string, string>[] { new KeyValuePair<string, string>(normalizedEmptyAgencyName, Milestone.EMPTY_AGENCY_NAME) })) : new List<KeyValuePair<string, string>>()
                    )
                .ToList();

            return result;
        }

        /// <summary>
        /// Builds the agency suggestions: one blank entry, then the used agencies sorted
        /// case-insensitively, then the built-in names. GroupBy keeps the first entry for each
        /// normalized key and keeps groups in the order their keys first appear. So a stored
        /// spelling such as "Faa" replaces the built-in entry with the same key, and a used empty
        /// agency merges into the leading blank.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetAgencySuggestionVariants()
        {
            List<KeyValuePair<string, string>> sortedUsedVariants = Milestone.GetUsedAgencyVariants().OrderBy(x => x.Value.ToUpperInvariant()).ToList();
            var predefinedVariants = Milestone.GetPredefinedAgencyVariants();

            var result = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>(string.Empty, string.Empty) }.Concat(sortedUsedVariants).Concat(predefinedVariants)
                .GroupBy(x => x.Key, (k, vs) => vs.First())
                .ToList();

            return result;
        }

        /// <summary>
        /// Reads every milestone through Milestone.List(), trims each agency (null becomes ""), and
        /// maps each normalized key to the first trimmed spelling seen for it. Callers sort the
        /// returned pairs themselves.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetUsedAgencyVariants()
        {
            var result = new Dictionary<string, string>();

            // Distinct compares the trimmed text exactly, so "faa" and "FAA" both reach the loop;
            // the ContainsKey check is what collapses them into one key.
            foreach (var item in Milestone.List().Select(y => (y.Agency?.Trim() ?? string.Empty)).Distinct().ToList())
            {
                var normalized = Milestone.NormalizeName(item);
                if (!result.ContainsKey(normalized))
                {
                    result.Add(normalized, item);
                }
            }

            return result.ToList();
        }

        /// <summary>
        /// Returns the built-in agency names as normalized key and display pairs. All branches hold
        /// the same five names, and only their order changes with Setting.WHICH_PAPER_LOGBOOK:
        /// values 1, 2 and 4 share one order, 101 and 102 each have their own, and any other value
        /// uses the default branch. That order carries into the suggestion list wherever these
        /// names are not already used.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetPredefinedAgencyVariants()
        {
            string[] rawNames = new string[0];

            switch (Setting.WHICH_PAPER_LOGBOOK)
            {
                case 1:
                    rawNames = new string[] { "EASA", "CAA", "FAA", "TC", "CASA" };
                    break;
                case 2:
                    rawNames = new string[] { "EASA", "CAA", "FAA", "TC", "CASA" };
                    break;
                case 4:
                    rawNames = new string[] { "EASA", "CAA", "FAA", "TC", "CASA" };
                    break;
                case 101:
                    rawNames = new string[] { "TC", "FAA", "EASA", "CAA", "CASA" };
                    break;
                case 102:
                    rawNames = new string[] { "CASA", "EASA", "FAA", "CAA", "TC" };
                    break;
                default:
                    rawNames = new string[] { "FAA", "EASA", "CAA", "TC", "CASA" };
                    break;
            }

            return rawNames.Select(name =>
                    new KeyValuePair<string, string>(Milestone.NormalizeName(name), name)
                ).ToList();
        }

        /// <summary>
        /// Builds the type filter list in the same way as GetAgencySearchVariants, with "All Types"
        /// first and the EMPTY_TYPE_NAME placeholder last. The used names come from the TYPE
        /// column.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetTypeSearchVariants(string pExtraNameToInclude = null)
        {
            pExtraNameToInclude = (pExtraNameToInclude
                ?? string.Empty).Trim()  // Check if null, because java script calls here with null
                ;

            var normalizedExtraNameToInclude = Milestone.NormalizeName(pExtraNameToInclude);
            var normalizedEmptyTypeName = Milestone.NormalizeName(Milestone.EMPTY_TYPE_NAME);

            var variants = Milestone.GetUsedTypeVariants();

            bool includeExtra;
            bool includeEmptyName;

            // A placeholder passed as the extra name only switches on the trailing "[not
            // specified]" entry; it never becomes an extra entry of its own.
            if (normalizedExtraNameToInclude == normalizedEmptyTypeName)
            {
                includeExtra = false;
                includeEmptyName = true;
            }
            else
            {
                includeExtra = (normalizedExtraNameToInclude != string.Empty) && (!variants.Any(x => x.Key == normalizedExtraNameToInclude));
                includeEmptyName = variants.Any(x => x.Key == string.Empty);
            }

            var result = new List<KeyValuePair<string, string>>();
            result.Add(new KeyValuePair<string, string>(string.Empty, "All Types"));
            var relevantVariants = variants.Where(x => x.Key != string.Empty);
            List<KeyValuePair<string, string>> extra;

            if (!includeExtra)
            {
                extra = new List<KeyValuePair<string, string>>();
            }
            else
            {
                extra = new List<KeyValuePair<string, string>>();
                extra.Add(new KeyValuePair<string, string>(normalizedExtraNameToInclude, pExtraNameToInclude));
            }

            // The same three-part layout as the agency list: a fixed first entry, the sorted
            // middle, then the optional placeholder.
            result = result
                .Concat(
                    relevantVariants.Concat(extra).OrderBy(x => x.Value)
                            )
                .Concat(
                    includeEmptyName ? (new List<KeyValuePair<string, string>>(new KeyValuePair<string, string>[] { new KeyValuePair<string, string>(normalizedEmptyTypeName, Milestone.EMPTY_TYPE_NAME) })) : new List<KeyValuePair<string, string>>()
                    )
                .ToList();

            return result;
        }

        /// <summary>
        /// Builds the type suggestions in the same way as the agency suggestions: a blank entry,
        /// then the used type names sorted case-insensitively, then the built-in types. GroupBy
        /// keeps only the first entry for each normalized key, so a stored spelling wins over the
        /// built-in one.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetTypeSuggestionVariants()
        {
            List<KeyValuePair<string, string>> sortedUsedVariants = Milestone.GetUsedTypeVariants().OrderBy(x => x.Value.ToUpperInvariant()).ToList();
            var predefinedVariants = Milestone.GetPredefinedTypeVariants();

            var result = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>(string.Empty, string.Empty) }.Concat(sortedUsedVariants).Concat(predefinedVariants)
                .GroupBy(x => x.Key, (k, vs) => vs.First())
                .ToList();

            return result;
        }

        /// <summary>
        /// Works like GetUsedAgencyVariants but over TypeName, again loading every milestone to
        /// collect the names in use.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetUsedTypeVariants()
        {
            var result = new Dictionary<string, string>();

            foreach (var item in Milestone.List().Select(y => (y.TypeName?.Trim() ?? string.Empty)).Distinct().ToList())
            {
                var normalized = Milestone.NormalizeName(item);
                if (!result.ContainsKey(normalized))
                {
                    result.Add(normalized, item);
                }
            }

            return result.ToList();
        }

        /// <summary>
        /// Takes the built-in type names from a multi-line text constant: it splits on
        /// Environment.NewLine, trims each line and drops blank ones. Each remaining line becomes
        /// one entry keyed by its normalized form.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetPredefinedTypeVariants()
        {
            var rawNames = RalreviaHelper.TextConstants.PREDEFINED_MILESTONE_TYPES
                .Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).Where(x => x != string.Empty).ToArray();

            return rawNames.Select(name =>
                    new KeyValuePair<string, string>(Milestone.NormalizeName(name), name)
                ).ToList();
        }

        /// <summary>
        /// Returns the message from CanDelete; an empty message means the milestone may be deleted.
        /// The row is read and deleted only when that message is empty and the id is positive. For
        /// an id of 0 or below, nothing is deleted and an empty string is still returned.
        /// </summary>
        public static string DeleteMilestoneWithId(int pMilestoneId)
        {
            string msg = CanDelete(pMilestoneId);

            if (string.IsNullOrEmpty(msg) && pMilestoneId > 0)
            {
                Milestone.ReadSafe(pMilestoneId).Delete();
            }

            return msg;
        }

        /// <summary>
        /// Returns an empty message for every id, which DeleteMilestoneWithId reads as permission
        /// to delete.
        /// </summary>
        private static string CanDelete(int pMedicalId)
        {
            return string.Empty;
        }

        #endregion

        #region JSON

        /// <summary>
        /// Writes the milestone as one flat JSON object built by hand. An id of 0 means that a
        /// reference is absent. Display texts are HTML-encoded first and then JSON-escaped when
        /// written, so the client receives encoded HTML inside JSON strings. Fields are emitted in
        /// a fixed order, and every one except the last is followed by a comma.
        /// </summary>
        public string ToJson()
        {
            StringBuilder result = new StringBuilder();

            int thisId = this.ID;
            int associatedFlightId = (this.AssociatedFlight == null) ? 0 : this.AssociatedFlight.ID;
            string associatedFlightDescription = string.Empty;

            if (associatedFlightId != 0)
            {
                associatedFlightDescription = WebUtility.HtmlEncode(this.AssociatedFlightDescription);
            }

            // When a flight is linked, associatedDate is sent as null, and only the flight's id
            // and description describe the date.
            DateTime? associatedDate = (associatedFlightId != 0) ? (null) : this.AssociatedDate;

            // Slots 0 to 2 match Extends1 to Extends3; an empty slot has id 0 and an empty
            // description.
            var extendsId = new int[] { ((this.Extends1 == null) ? 0 : this.Extends1.ID), ((this.Extends2 == null) ? 0 : this.Extends2.ID), ((this.Extends3 == null) ? 0 : this.Extends3.ID) };
            var extendsDescription = new string[] { ((this.Extends1 == null) ? string.Empty : WebUtility.HtmlEncode(this.Extends1.DescriptionLong)), ((this.Extends2 == null) ? string.Empty : WebUtility.HtmlEncode(this.Extends2.DescriptionLong)), ((this.Extends3 == null) ? string.Empty : WebUtility.HtmlEncode(this.Extends3.DescriptionLong)) };

            var aircraftId = (this.Aircraft == null) ? 0 : this.Aircraft.ID;
            var aircraftTypeId = (this.AircraftType == null) ? 0 : this.AircraftType.ID;
            aircraftTypeId = (aircraftId == 0) ? aircraftTypeId : 0;  // cannot have both aircraft and aircraft type

            // Both parts of this markup are HTML-encoded separately before the bold span is put
            // around them, so the span tags themselves stay live HTML.
            var aircraftDisplayNameHtml = string.Empty;
            if (aircraftId != 0)
            {
                aircraftDisplayNameHtml =
                    $"<span style=\"font-weight:bold;\">{WebUtility.HtmlEncode(this.Aircraft.Registration)}</span> {WebUtility.HtmlEncode(this.Aircraft.FormattedManufacturerModel)}";

            }

            var aircraftTypeDisplayNameHtml = string.Empty;
            if (aircraftTypeId != 0)
            {
                aircraftTypeDisplayNameHtml = WebUtility.HtmlEncode(this.AircraftType.FormattedManufacturerModel);
            }

            // The set of valid role ids is used below to replace any stored role that
            // Role.GetRoles() no longer lists with 0.
            var allRoleIds = new HashSet<int>(Role.GetRoles().Select(x => x.IntegerValue));

            // A slot gets id 0 when either the PersonRole or its Person is missing; the role id in
            // the next line is derived the same way.
            var personId = new int[] { ((this.PersonRole1 == null) ? 0 : (this.PersonRole1.Person == null) ? 0 : this.PersonRole1.Person.ID), ((this.PersonRole2 == null) ? 0 : (this.PersonRole2.Person == null) ? 0 : this.PersonRole2.Person.ID), ((this.PersonRole3 == null) ? 0 : (this.PersonRole3.Person == null) ? 0 : this.PersonRole3.Person.ID), ((this.PersonRole4 == null) ? 0 : (this.PersonRole4.Person == null) ? 0 : this.PersonRole4.Person.ID) };
            var roleId = new int[] { ((this.PersonRole1 == null) ? 0 : (this.PersonRole1.Role == null) ? 0 : this.PersonRole1.Role.ID), ((this.PersonRole2 == null) ? 0 : (this.PersonRole2.Role == null) ? 0 : this.PersonRole2.Role.ID), ((this.PersonRole3 == null) ? 0 : (this.PersonRole3.Role == null) ? 0 : this.PersonRole3.Role.ID), ((this.PersonRole4 == null) ? 0 : (this.PersonRole4.Role == null) ? 0 : this.PersonRole4.Role.ID) };
            var personDisplayNameHtml = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };

            // Makes the four person slots consistent. A slot with no person also has its role
            // cleared, and a role id that is not valid becomes 0. The display name comes from
            // re-reading the person by id, and it is empty if that read returns null. For example,
            // person 0 with role 5 is sent as person 0, role 0.
            for (int i = 0; i <= personDisplayNameHtml.Length - 1; i++)
            {
                if (personId[i] == 0)
                {
                    roleId[i] = 0;
                    personDisplayNameHtml[i] = string.Empty;
                    continue;
                }

                // This check runs only for slots that have a person; an empty slot has already
                // been set to 0 above.
                if ((roleId[i] != 0) && (!allRoleIds.Contains(roleId[i])))
                {
                    roleId[i] = 0;
                }
                
                var item = Person.ReadSafe(personId[i]);
                var name = string.Empty;
                if (item != null)
                {
                    name = item.DisplayName;
                }
                personDisplayNameHtml[i] = WebUtility.HtmlEncode(name);
            }


            // Field names here form the client's JSON format; the last field, role4Id, has no
            // trailing comma, so adding a field after it needs one.
            result.Append("{");
            result.AppendFormat("\"id\":{0},", thisId);
            result.AppendFormat("\"type\":\"{0}\",", this.TypeName.JsonEscapeString());
            result.AppendFormat("\"description\":\"{0}\",", this.Description.JsonEscapeString());
            result.AppendFormat("\"licenceNumber\":\"{0}\",", this.LicenseNumber.JsonEscapeString());
            result.AppendFormat("\"agency\":\"{0}\",", this.Agency.JsonEscapeString());
            // Dates are written as "yyyy-MM-dd" strings, or as JSON null when missing.
            result.AppendFormat("\"associatedDate\":{0},", (associatedDate.HasValue) ? string.Format("\"{0}\"", associatedDate.Value.ToString("yyyy-MM-dd").JsonEscapeString()) : "null");
            result.AppendFormat("\"associatedFlightId\":{0},", associatedFlightId);
            result.AppendFormat("\"associatedFlightDisplayNameHtml\":\"{0}\",", associatedFlightDescription.JsonEscapeString());
            result.AppendFormat("\"expirationDate\":{0},", this.ExpiresDate.HasValue ? string.Format("\"{0}\"", this.ExpiresDate.Value.ToString("yyyy-MM-dd").JsonEscapeString()) : "null");
            result.AppendFormat("\"extends1Id\":{0},", extendsId[0]);
            result.AppendFormat("\"extends1DisplayNameHtml\":\"{0}\",", extendsDescription[0].JsonEscapeString());
            result.AppendFormat("\"extends2Id\":{0},", extendsId[1]);
            result.AppendFormat("\"extends2DisplayNameHtml\":\"{0}\",", extendsDescription[1].JsonEscapeString());
            result.AppendFormat("\"extends3Id\":{0},", extendsId[2]);
            result.AppendFormat("\"extends3DisplayNameHtml\":\"{0}\",", extendsDescription[2].JsonEscapeString());
            result.AppendFormat("\"aircraftId\":{0},", aircraftId);
            result.AppendFormat("\"aircraftDisplayNameHtml\":\"{0}\",", aircraftDisplayNameHtml.JsonEscapeString());
            result.AppendFormat("\"aircraftTypeId\":{0},", aircraftTypeId);
            result.AppendFormat("\"aircraftTypeDisplayNameHtml\":\"{0}\",", aircraftTypeDisplayNameHtml.JsonEscapeString());
            // The flags are written as bare JSON true/false literals, not strings.
            result.AppendFormat("\"faaIfrRenewalAirplanes\":{0},", this.IsFaaIfrRenewalAirplane ? "true" : "false");
            result.AppendFormat("\"faaIfrRenewalHelicopters\":{0},", this.IsFaaIfrRenewalHelicopter ? "true" : "false");
            result.AppendFormat("\"faaNvgProficiencyCheckAirplanes\":{0},", this.IsFaaNvgProficiencyCheckAirplane ? "true" : "false");
            result.AppendFormat("\"faaNvgProficiencyCheckHelicopters\":{0},", this.IsFaaNvgProficiencyCheckHelicopter ? "true" : "false");
            result.AppendFormat("\"faaEfvsRefresherCourseAirplanes\":{0},", this.IsFaaEfvsRefresherCourseAirplane ? "true" : "false");
            result.AppendFormat("\"faaEfvsRefresherCourseHelicopters\":{0},", this.IsFaaEfvsRefresherCourseHelicopter ? "true" : "false");
            result.AppendFormat("\"comments\":\"{0}\",", this.Comment.JsonEscapeString());
            result.AppendFormat("\"person1Id\":{0},", personId[0]);
            result.AppendFormat("\"person1DisplayNameHtml\":\"{0}\",", personDisplayNameHtml[0].JsonEscapeString());
            result.AppendFormat("\"role1Id\":{0},", roleId[0]);
            result.AppendFormat("\"person2Id\":{0},", personId[1]);
            result.AppendFormat("\"person2DisplayNameHtml\":\"{0}\",", personDisplayNameHtml[1].JsonEscapeString());
            result.AppendFormat("\"role2Id\":{0},", roleId[1]);
            result.AppendFormat("\"person3Id\":{0},", personId[2]);
            result.AppendFormat("\"person3DisplayNameHtml\":\"{0}\",", personDisplayNameHtml[2].JsonEscapeString());
            result.AppendFormat("\"role3Id\":{0},", roleId[2]);
            result.AppendFormat("\"person4Id\":{0},", personId[3]);
            result.AppendFormat("\"person4DisplayNameHtml\":\"{0}\",", personDisplayNameHtml[3].JsonEscapeString());
            result.AppendFormat("\"role4Id\":{0}", roleId[3]);
            result.Append("}");

            return result.ToString();
        }



        #endregion
    }
}
