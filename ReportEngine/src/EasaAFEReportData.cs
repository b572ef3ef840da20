/*
 * Carries report input: column field configurations, logbook row configurations, untyped prior
 * totals, and signature strings keyed by integer.
 */
using System;
using System.Collections.Generic;

namespace ReportEngine
{
	public class EasaAFEReportData  : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }

        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<Object> PriorTotals { get; set; }


        public Dictionary<int, string> SignaturesContainer { get; set; }
    }
}
