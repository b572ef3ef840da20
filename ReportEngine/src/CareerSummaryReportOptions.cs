/*
 * Career summary settings: a report date range in the generator category, with descriptor lookup
 * and JSON loading handled by the base options.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ReportEngine
{
    public class CareerSummaryReportOptions : ReportOptions
    {
        [DateRangeOptionDescriptor(Title = "Report date range", Category = ReportOptionCategory.Generator)]
        public ReportDateRange DateRange { get; set; }

        public CareerSummaryReportOptions()
        {
            // Starting with a fresh range means a newly built instance has a non-null DateRange.
            DateRange = new ReportDateRange();
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(CareerSummaryReportOptions));
        }

        public static CareerSummaryReportOptions FromJson(string json, CareerSummaryReportOptions reportOptions)
        {
            // The base helper returns the base type; the cast throws InvalidCastException if
            // another type comes back.
            reportOptions = (CareerSummaryReportOptions)FromJsonBase(json, reportOptions);

            return reportOptions;
        }
    }
}
