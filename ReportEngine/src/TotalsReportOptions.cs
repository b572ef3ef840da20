/*
 * Adds to the table report options a toggle for airline, operator or company logos and a
 * RowSetting string, which TotalsReport upper-cases and compares with AIRLINES and
 * AIRCRAFTAIRLINES to decide whether to look up logos.
 */
using System.Collections.Generic;

namespace ReportEngine
{
	public class TotalsReportOptions : TableReportOptions
	{
		[ToggleOptionDescriptor(Title = "Airline/Operator/Company logos", Description = "Display Airline / Operator / Company logos when possible")]
		public bool DisplayCompanyLogo { get; set; }
		public string RowSetting { get; set; }

		public override IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return GetDescriptorBase(typeof(TotalsReportOptions));
		}

		public static TotalsReportOptions FromJson(string json, TotalsReportOptions reportOptions)
		{
			reportOptions = (TotalsReportOptions)FromJsonBase(json, reportOptions);
			return reportOptions;
		}
	}
}
