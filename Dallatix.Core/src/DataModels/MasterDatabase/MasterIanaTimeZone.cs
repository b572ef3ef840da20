/*
 * Maps the TZ table of the MASTER context, keyed by the TZID column that MasterAirport.TZId also
 * maps. MasterIanaTimeZonePlain lists all entries ordered by TZID, using aliases that match its
 * fields.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterDatabase
{
	[MapTo("TZ", "MASTER")]
	public class MasterIanaTimeZone : CSObject<MasterIanaTimeZone, int>
	{
		[MapTo("TZID")]
		[NullValue(0)]
		public int ID { get { return (int)GetField("ID"); } }
		[MapTo("TZNAME")]
		[NullValue("")]
		public string Name { get { return (string)GetField("Name"); } }

		public class MasterIanaTimeZonePlain
		{
			public int ID;
			public string Name;

			public static MasterIanaTimeZonePlain[] GetAll()
			{
				string queryString = "SELECT TZID ID, TZNAME Name FROM TZ ORDER BY TZID";
				return CSDatabase.Context["MASTER"].RunQuery<MasterIanaTimeZonePlain>(queryString);
			}
		}
	}
}
