namespace Dallatix
{
	/// <summary>
	/// Turns the totals report's row and column choices, sent by the page as indexes, into the
	/// totals variant settings. The order is that of the report names' suffixes
	/// (TOTALSREPORT_{LF,AT,IA,AC,CC,O,OA}_{D,LF,HR,OC}).
	/// </summary>
	internal static class SetningToReportOptionsConverter
	{
		private static readonly string[] RowsSettings = { "FIELDS", "AIRCRAFTTYPES", "AIRCRAFTREGISTRATIONS", "AIRCRAFTCHARACTERISTICS", "COMPOSITEAC", "AIRLINES", "AIRCRAFTAIRLINES" };
		private static readonly string[] ColumnsSettings = { "DATES", "FIELDS", "HANDLINGROLES", "HOPCAPACITIES" };

		public static string ConvertTotalsRowsSetting(int pIndex) => RowsSettings[pIndex];

		public static string ConvertTotalsColumnsSetting(int pIndex) => ColumnsSettings[pIndex];
	}
}
