/*
 * Carries the data for an EASA FCL logbook report: column and row configurations, prior totals,
 * and signatures keyed by integer.
 */
using System.Collections.Generic;


namespace ReportEngine
{
	public class EasaFCLReportData : ReportData
	{
		public IEnumerable<FieldConfiguration> Columns { get; set; }
		public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
		public IEnumerable<object> PriorTotals { get; set; }
		public Dictionary<int, string> SignaturesContainer { get; set; }
	}
}
