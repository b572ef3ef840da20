/*
 * Carries the data for a logbook view report: column and row configurations, prior totals, airline
 * company logos keyed by string and signatures keyed by integer. The constructor fills every
 * collection with an empty instance.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ReportEngine
{
	public class LogbookViewReportData : ReportData
	{
		public IEnumerable<FieldConfiguration> Columns { get; set; }
		public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
		public IEnumerable<object> PriorTotals { get; set; }

		public Dictionary<string, string> AirlineCompanyLogosContainer { get; set; }

		public Dictionary<int, string> SignaturesContainer { get; set; }

		/// <summary>
		/// Starting each property as an empty collection lets callers enumerate or add to it
		/// without a null check, unless a caller later assigns null.
		/// </summary>
		public LogbookViewReportData()
		{
			Columns = new List<FieldConfiguration>();
			Rows = new List<LogbookRowConfiguration>();
			PriorTotals = new List<object>();
			AirlineCompanyLogosContainer = new Dictionary<string, string>();
			SignaturesContainer = new Dictionary<int, string>();
		}
	}
}
