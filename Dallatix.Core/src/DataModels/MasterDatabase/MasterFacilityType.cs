/*
 * Maps the FACILITYTYPES table of the MASTER context to read-only properties, alongside the
 * FACILITYTYPEID that MasterAirport.FacilityType stores. The plain type lists every entry ordered
 * by ID.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterDatabase
{
	[MapTo("FACILITYTYPES", "MASTER")]
	public class MasterFacilityType : CSObject<MasterFacilityType, int>
	{
		[MapTo("ID")]
		[NullValue(0)]
		public int ID { get { return (int)GetField("ID"); } }
		[MapTo("DISPLAYNAME")]
		[NullValue("")]
		public string DisplayName { get { return (string)GetField("DisplayName"); } }

		public class MasterFacilityTypePlain
		{
			public int ID;
			public string DisplayName;

			public static MasterFacilityTypePlain[] GetAll()
			{
				// DISPLAYNAME is aliased to match the DisplayName field.
				string queryString = "SELECT ID, DISPLAYNAME DisplayName FROM FACILITYTYPES ORDER BY ID";
				return CSDatabase.Context["MASTER"].RunQuery<MasterFacilityTypePlain>(queryString);
			}
		}
	}
}
