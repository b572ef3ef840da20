/*
 * Reads the TZ table of the database registered in CoolStorage as "MASTER" and exposes its columns
 * through read-only properties. The nested plain class is filled by a raw query whose column
 * aliases, ID and Name, match its field names. GetAll returns every row ordered by TZID, and
 * IanaTimeZone.EnsureFromMaster copies those rows into the local table.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterDatabase {
    [MapTo("TZ", "MASTER")]
    public class MasterIanaTimeZone : CSObject<MasterIanaTimeZone, int> {
        public MasterIanaTimeZone() : base() { }
        [MapTo("TZID"), NullValue(0)]
        public int ID {
            get { return (int)GetField("ID"); }
        }

        [MapTo("TZNAME"), NullValue("")]
        public string Name {
            get { return (string)GetField("Name"); }
        }

        public class MasterIanaTimeZonePlain {
            public int ID;
            public string Name;

            public static MasterIanaTimeZonePlain[] GetAll() {
                string sql = @"SELECT TZID ID, TZNAME Name 
                                FROM TZ
                                ORDER BY TZID";

                // The query runs on the "MASTER" context, not the default one, so it reads the
                // master copy of TZ.
                var result = CSDatabase.Context["MASTER"].RunQuery<MasterIanaTimeZonePlain>(sql);

                return result;
            }
        }
    }
}
