namespace ReportEngine
{
	/// <summary>
	/// The logbook database's names the reports compare with: field type names (FieldConfiguration.FieldType)
	/// and flight record field names.
	/// </summary>
	internal static class Database
	{
		internal enum FieldType
		{
			DATE, ACTYPE, ACREGISTRATION, AIRPORT, VIA, TIMEOFDAY, FLIGHTTIME, POSINTEGER, MONEY, DISTANCE
		}
	}

	internal class FlightRecord
	{
		public string ETCTEXT { get; set; }
		public string DEPARTUREARRIVALTIME { get; set; }
		public string NATUREOFFLIGHT { get; set; }
	}
}
