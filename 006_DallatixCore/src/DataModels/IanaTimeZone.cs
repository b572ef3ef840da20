/*
 * Maps the local TZ table of IANA time zone names to CoolStorage objects. It also converts between
 * stored names, which use underscores, and display names, which use spaces. The static lookups go
 * from a display name to a TZID and back, and a TZID of 0 stands for no match. GetSuggestions
 * lists every stored name for a picker. EnsureFromMaster fills the local table from the master
 * rows read through MasterIanaTimeZone, but only when the table has no rows or when the caller
 * forces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Raldavia.Extensions;
using System.Data;

using Vici.CoolStorage;

using Dallatix.Core.DataModels.MasterDatabase;

namespace Dallatix.Core.DataModels {
    [MapTo("TZ")]
    public class IanaTimeZone : CSObject<IanaTimeZone, int> {

        public IanaTimeZone() : base() { }

        public static int GetIdForDisplayName(string pDisplayName) {
            // A null name becomes an empty string, which GetIdForName turns into 0; " America/New
            // York " is trimmed and becomes "America/New_York".
            return GetIdForName((pDisplayName ?? string.Empty).Trim().Replace(" ", "_"));
        }

        public static string GetDisplayNameForId(int pId) {
            return GetNameForId(pId).Replace("_", " ");
        }

        static int GetIdForName(string pName) {
            int result = 0;
            if (!String.IsNullOrEmpty(pName)) {
                // The name is uppercased before the query. In LIKE the underscore is a wildcard
                // for any single character, so "AMERICA/NEW_YORK" also matches a stored name with
                // any one character in that place. With no % in it, the pattern must still cover
                // the whole stored name.
                pName = pName.Trim().ToUpperInvariant().Replace(" ", "_");
                if (pName != string.Empty) {
                    IanaTimeZone item = IanaTimeZone.ReadFirst("Name LIKE @Name", "@Name", pName);
                    if (item != null) {
                        result = item.ID;
                    }
                }
            }

            // 0 means empty input or no matching row.
            return result;
        }

        static string GetNameForId(int pId) {
            string result = string.Empty;
            var item = IanaTimeZone.ReadSafe(pId);
            if (item != null) {
                // The underscores are replaced here, so callers already get the display form; an
                // unknown id gives an empty string.
                result = item.Name.Replace("_", " ");
            }

            return result;
        }

        public string DisplayName {
            get {
                return Name.Replace("_", " ");
            }
        }

        [MapTo("TZID"), NullValue(0)]
        public int ID {
            get { return (int)GetField("ID"); }
            set { SetField("ID", value); }
        }

        [MapTo("TZNAME"), NullValue("")]
        public string Name {
            get { return (string)GetField("Name"); }
            set { SetField("Name", value); }
        }

        public static string[] GetSuggestions() {
            var availableTimeZoneNames = new List<string>(); ;
            availableTimeZoneNames.Add(string.Empty);
            // Rows with TZID 0 are left out and the rest are sorted by TZNAME; the empty entry
            // added first gives the list a blank first choice.
            availableTimeZoneNames.AddRange(CSDatabase.GetScalarList<string>("SELECT TZNAME FROM TZ WHERE TZID<>0 ORDER BY TZNAME"));

            return availableTimeZoneNames.Select(x => x.Replace("_", " ")).ToArray();
        }

        public static void EnsureFromMaster(bool pForceRecreate) {
            // This counts rows, so a table that exists but is empty is treated as needing a load.
            bool tableExists = CSDatabase.GetScalar<int>("SELECT count(*) FROM TZ") > 0;

            if (!tableExists || pForceRecreate) {
                // ensure loaded
                //
                MasterDatabase.MasterIanaTimeZone.MasterIanaTimeZonePlain[] items = MasterDatabase.MasterIanaTimeZone.MasterIanaTimeZonePlain.GetAll();

                // insert into local database
                //
                string insertSql = "INSERT INTO TZ(TZID, TZNAME) VALUES(@ID, @Name)";
                // One parameter collection is built once and reused for every row; only its values
                // change per insert.
                CSParameterCollection insertParameters = new CSParameterCollection();
                insertParameters.Add("@ID");
                insertParameters.Add("@Name");

                using (CSTransaction trans = new CSTransaction(IsolationLevel.ReadCommitted)) {

                    // delete all if table exists (e.g. forced recreation)
                    //
                    if (tableExists) {
                        // Existing rows are cleared inside the same transaction, so the inserts
                        // replace the table contents instead of adding to them.
                        CSDatabase.ExecuteNonQuery("DELETE FROM TZ");
                    }

                    foreach (var item in items) {
                        insertParameters["@ID"].Value = item.ID;
                        insertParameters["@Name"].Value = item.Name;

                        CSDatabase.ExecuteNonQuery(insertSql, insertParameters);
                    }

                    // The commit comes only after every master row has been inserted.
                    trans.Commit();
                }
            }
        }
    }
}
