/*
 * Holds the settings for a simple logbook report, adding to the table report options how totals
 * are calculated, where flight duration comes from, and how dates, times, UTC values and distances
 * are shown. The constructor sets layout and duration defaults, option descriptors are built from
 * this type, and FromJson fills a given instance from JSON.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnitsNet;

namespace ReportEngine
{
    public class SimpleLogbookReportOptions : TableReportOptions, IFlightDuration
    {
        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "Duration of Flight", Category = ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }
        public string DurationCaption { get; set; }

        public bool OverrideSourceForFAACAT { get; set; }

        public string DateFormat { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }
        public bool HideTimeType { get; set; }

        public SimpleLogbookReportOptions() : base()
        {
            // The same one-point length is given for all four sides of the header's inner margin.
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(1), Length.FromDtpPoints(1), Length.FromDtpPoints(1), Length.FromDtpPoints(1));
            FontSize = 6;
            PilotsSignature = true;
            DurationCaption = "Duration of Flight";
            // The default caption matches the FieldName given in the duration descriptor's
            // attribute.
            DurationSource = DurationSource.FlightTime;
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(SimpleLogbookReportOptions));
        }

        /// <summary>
        /// Declared new to hide the base FromJson and return this concrete type, cast from the base
        /// method's result.
        /// </summary>
        public static new SimpleLogbookReportOptions FromJson(string json, SimpleLogbookReportOptions reportOptions)
        {
            reportOptions = (SimpleLogbookReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
