/*
 * Maps master manufacturers in the RALREVIA context and offers a lightweight name search through
 * the nested ListEntry. Search normalizes the search text, builds a WHERE clause from the optional
 * common-only and text filters, and runs raw SQL that returns only manufacturers having aircraft
 * types, ordered by name. The database result is then filtered in memory against an exclusion list
 * of display names, compared case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;

#region 

namespace Dallatix.Core.DataModels.Ralrevia
{

    [MapTo("MASTERMANUFACTURERS", "RALREVIA")]
    public class MasterManufacturer : CSObject<MasterManufacturer, Int32>
    {

        [MapTo("MASTERMANUFACTURERID")]
        [Identity]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        [MapTo("MANUFACTURER")]
        [NullValue("")]
        public string Name
        {
            get { return (String)GetField("Name"); }
            set { SetField("Name", value); }
        }

        [MapTo("ISCOMMON")]
        [NullValue(false)]
        public bool IsCommon
        {
            get { return (bool)GetField("IsCommon"); }
            set { SetField("IsCommon", value); }
        }

        [MapTo("MANUFACTURER_NORMALIZED")]
        [NullValue("")]
        public string NameNormalized
        {
            get { return (String)GetField("NameNormalized"); }
            set { SetField("NameNormalized", value); }
        }

        [OneToMany(LocalKey = "MASTERMANUFACTURERID", ForeignKey = "MASTERMANUFACTURERID")]
        public CSList<MasterAircraftType> MasterAircraftTypes => (CSList<MasterAircraftType>)GetField("MasterAircraftTypes");

        /// <summary>
        /// ListEntry used for searching for manufacturers taking into account
        /// excluded items list. Result is an array of entries ordered
        /// alphabetically. Caller may also specify whether available are only common
        /// manufacturers or both common and uncommon ones
        /// </summary>
        public class ListEntry
        {

            /// <summary>
            /// The inner join drops manufacturers with no aircraft type, and DISTINCT collapses the
            /// one row per joined type back to one row per manufacturer.
            /// </summary>
            private const string baseSqlQuery = "SELECT DISTINCT " +
                "MASTERMANUFACTURERS.MASTERMANUFACTURERID, " +
                "MASTERMANUFACTURERS.MANUFACTURER FROM " +
                "MASTERMANUFACTURERS " +
                "INNER JOIN MASTERAIRCRAFTTYPES " +
                "ON MASTERMANUFACTURERS.MASTERMANUFACTURERID=MASTERAIRCRAFTTYPES.MASTERMANUFACTURERID";

            /// <summary>
            /// These field names match the selected column names so RunQuery can fill ListEntry
            /// rows from the result set.
            /// </summary>
            public int MASTERMANUFACTURERID;
            public string MANUFACTURER;

            #region ================== Public, static methods

            public static ListEntry[] Search(string pSearchString, IEnumerable<string> pExcept,
                bool pIncludeCommonOnly)
            {
                // Null becomes empty; the normalized text is matched against
                // MANUFACTURER_NORMALIZED, not the display name.
                pSearchString = (pSearchString ?? string.Empty).RemoveNonLettersDigitsToUpper();

                string whereCondition = string.Empty;

                if (pIncludeCommonOnly)
                {
                    // The first condition added starts with WHERE and any later one with AND, e.g.
                    // common-only plus text gives " WHERE ...ISCOMMON=1 AND ...LIKE
                    // @SearchString".
                    whereCondition += (whereCondition == string.Empty ? 
                        " WHERE " : " AND ") + "MASTERMANUFACTURERS.ISCOMMON=1";
                }
                
                // An empty search adds no LIKE, so every manufacturer passing the other filters is
                // returned.
                if (pSearchString != string.Empty)
                {
                    whereCondition += (whereCondition == string.Empty ? 
                        " WHERE " : " AND ") + "MASTERMANUFACTURERS.MANUFACTURER_NORMALIZED LIKE @SearchString";
                }

                string query = baseSqlQuery + whereCondition +
                    " ORDER BY MASTERMANUFACTURERS.MANUFACTURER";

                // The parameter is passed even when the query does not use it; wrapping in % makes
                // it a substring match, e.g. "AB" becomes "%AB%".
                ListEntry[] result = CSDatabase.Context["RALREVIA"]
                    .RunQuery<ListEntry>(query, "@SearchString",
                        "%" + pSearchString + "%");

                if (pExcept != null)
                {
                    // Exclusions are compared with the display MANUFACTURER, uppercased with
                    // invariant culture, so "boeing" excludes "BOEING".
                    HashSet<string> pExceptClean = new HashSet<string>(pExcept.Select(x => x.ToUpperInvariant()));

                    // An empty exclusion list skips the filtering pass and keeps the array as
                    // returned.
                    if (pExceptClean.Count > 0)
                    {
                        // Where keeps the original order, so the result stays sorted by
                        // manufacturer name.
                        result = result.Where(x => !pExceptClean.Contains(x.MANUFACTURER.ToUpperInvariant())).ToArray();
                    }
                }


                return result;

            }

            #endregion
        }

    }
}

#endregion
