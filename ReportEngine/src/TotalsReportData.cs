using System.Collections.Generic;

namespace ReportEngine
{
	public class TotalsReportData : ReportData
	{
		public IEnumerable<string> Columns { get; set; }
		public IEnumerable<IEnumerable<string>> Rows { get; set; }
		public Dictionary<string, string> AirlineCompanyLogosContainer { get; set; }

		public TotalsReportData()
		{
			Columns = new List<string>();
			// The default holds no rows; an empty row would make the width pass in
			// TotalsReport fail on row[i] as soon as any column exists.
			Rows = new List<IEnumerable<string>>();
			AirlineCompanyLogosContainer = new Dictionary<string, string>();
		}
	}
}
