/*
 * Maps the TZ table of IANA time zone names and translates between zone IDs and names, keeping
 * underscores in stored names and showing spaces in their place. Lookups by name or ID query the
 * table on every call, while GetTzNameForTzId reads through a static cache that is filled once.
 * EnsureFromMaster refills TZ from the master list inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    [MapTo("TZ")]
    public class IanaTimeZone : CSObject<IanaTimeZone, Int32>
    {
        private static Dictionary<int, string> mTZIdToTZNameDictionary = null;

        /// <summary>
        /// Turns a shown name such as " America/New York " into "America/New_York" before the
        /// lookup; a null or blank name yields 0.
        /// </summary>
        public static int GetIdForDisplayName(string pDisplayName)
        {
            return GetIdForName(($"{pDisplayName ?? string.Empty}").Trim().Replace(" ","_"));
        }

        public static string GetDisplayNameForId(int pId)
        {
            return GetNameForId(pId).Replace("_", " ");
        }

        /// <summary>
        /// Uppercases the name (e.g. "AMERICA/NEW_YORK") and matches it with LIKE, returning the
        /// first matching row's ID, or 0 when the name is blank or no row matches.
        /// </summary>
        private static int GetIdForName(string pName)
        {
            Int32 retval = 0;

            if (string.IsNullOrEmpty(pName) == false)
            {
                pName = pName.Trim().ToUpperInvariant().Replace(" ", "_");
                if (pName != string.Empty)
                {
                    IanaTimeZone theTimeZone = IanaTimeZone.ReadFirst("Name LIKE @Name", "@Name", pName);
                    if (theTimeZone != null) { retval = theTimeZone.ID; }
                }
            }

            return retval;
        }

        /// <summary>
        /// Gives the name with spaces in place of underscores, or an empty string when ReadSafe
        /// finds no row.
        /// </summary>
        private static string GetNameForId(int pId)
        {
            string retval = string.Empty;

            IanaTimeZone theTimeZone = IanaTimeZone.ReadSafe(pId);
            if (theTimeZone != null) { retval = theTimeZone.Name.Replace("_", " ");  }

            return retval;
        }

        public string DisplayName => this.Name.Replace("_", " ");

        [MapTo("TZID")]
        [NullValue(0)]
        public Int32 ID
        {
            get { return (Int32)GetField("ID"); }
            set { SetField("ID", value); }
        }

        [MapTo("TZNAME")]
        [NullValue("")]
        public String Name
        {
            get { return (String)GetField("Name"); }
            set { SetField("Name", value); }
        }

        /// <summary>
        /// The leading empty entry gives callers a blank choice, and the row with ID 0 is left out
        /// of the list.
        /// </summary>
        public static String[] GetSuggestions()
        {
            List<String> retval = new List<string>() { String.Empty };

            retval.AddRange(CSDatabase.GetScalarList<String>("SELECT TZNAME FROM TZ WHERE TZID<>0 ORDER BY TZNAME"));

            return retval.Select(x => x.Replace("_", " ")).ToArray();
        }

        public static void EnsureFromMaster(bool pForceRecreate)
        {
            // This is true only when TZ has at least one row, so an empty table is treated as
            // missing and gets filled.
            bool tableExists = (CSDatabase.GetScalar<Int32>("SELECT count(*) FROM TZ") > 0);

            if ((tableExists == false) || (pForceRecreate == true))
            {
                Dallatix.Core.DataModels.MasterDatabase.MasterIanaTimeZone.MasterIanaTimeZonePlain[] list = Dallatix.Core.DataModels.MasterDatabase.MasterIanaTimeZone.MasterIanaTimeZonePlain.GetAll();

                string sql = "INSERT INTO TZ(TZID, TZNAME) VALUES(@ID, @Name)";
                CSParameterCollection parameters = new CSParameterCollection();
                parameters.Add("@ID");
                parameters.Add("@Name");

                // The delete and all inserts run in one transaction, so no row changes unless
                // Commit is reached. One parameter collection is reused, and only its values
                // change for each row.
                using (CSTransaction trn = new CSTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    if (tableExists == true) { CSDatabase.ExecuteNonQuery("DELETE FROM TZ"); }
                    foreach (Dallatix.Core.DataModels.MasterDatabase.MasterIanaTimeZone.MasterIanaTimeZonePlain usHoliday in list)
                    {
                        parameters["@ID"].Value = usHoliday.ID;
                        parameters["@Name"].Value = usHoliday.Name;
                        CSDatabase.ExecuteNonQuery(sql, parameters);
                    }
                    trn.Commit();
                }
            }
        }

        /// <summary>
        /// Builds an ID-to-name cache on the first call and keeps it for the life of the process,
        /// so rows written later, for example by EnsureFromMaster, are not seen. When an ID occurs
        /// twice, the first row read is kept. An unknown ID gives an empty string, and returned
        /// names keep their underscores.
        /// </summary>
        public static string GetTzNameForTzId(int pId)
        {
            string retval = string.Empty;

            if (mTZIdToTZNameDictionary == null)
            {
                TzIdNamePair[] list = CSDatabase.RunQuery<TzIdNamePair>("SELECT TZID, TZNAME FROM TZ ORDER BY TZID");

                mTZIdToTZNameDictionary = new Dictionary<int, string>();
                foreach (TzIdNamePair item in list)
                {
                    if (mTZIdToTZNameDictionary.ContainsKey(item.TZID) == false) { mTZIdToTZNameDictionary.Add(item.TZID, item.TZNAME); }
                }
            }

            if (mTZIdToTZNameDictionary.ContainsKey(pId) == false) { return string.Empty; }

            return mTZIdToTZNameDictionary[pId];
        }

        /// <summary>
        /// Row shape for RunQuery; its field names match the selected columns TZID and TZNAME.
        /// </summary>
        public class TzIdNamePair
        {
            public int TZID;
            public string TZNAME;
        }
    }
}
