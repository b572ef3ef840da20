/*
 * Defines the settings for the airline report: how flight time is rounded and how sorties are
 * counted, each exposed as a single-select option through its attribute, on top of the inherited
 * table report settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ReportEngine
{
    public class AirlineAppsReadyReportOptions : TableReportOptions
    {
        [SingleSelectOptionDescriptor(Title = "Flight time rounding")]
        public FlightTimeRounding FlightTimeRounding { get; set; }

        [SingleSelectOptionDescriptor(Title = "Counting sorties method")]
        public CountingSorties CountingSorties { get; set; }

        /// <summary>
        /// Sets defaults so a new instance has a valid choice for every option.
        /// </summary>
        public AirlineAppsReadyReportOptions()
        {
            FlightTimeRounding = FlightTimeRounding.RoundDown;
            CountingSorties = CountingSorties.CountAsSortie;
            PageOrientation = Orientation.Portrait;
            FontSize = 10; // default font size
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // Passes the concrete type so the base helper can see the attributed properties
            // declared here.
            return GetDescriptorBase(typeof(AirlineAppsReadyReportOptions));
        }

        public static AirlineAppsReadyReportOptions FromJson(string json, AirlineAppsReadyReportOptions reportOptions)
        {
            // The base helper returns the base type, so the result is cast back; the cast throws
            // InvalidCastException if another type comes back.
            reportOptions = (AirlineAppsReadyReportOptions)FromJsonBase(json, reportOptions);

            return reportOptions;
        }
    }
}
