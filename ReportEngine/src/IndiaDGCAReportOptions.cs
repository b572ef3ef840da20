/*
 * Carries the table report settings for an India DGCA logbook: comment type labels, totals
 * calculation, page breaks, flight signatures, start/finish times, captions and time formatting
 * values. The constructor sets the defaults: a new page every year, 3pt header margins, 2pt cell
 * margins, font size 8, pilot signatures on and flight-sourced start/finish times. FromJson hands
 * an existing instance to the shared base loader and casts the result back. The signature size is
 * created lazily and is exposed both as a length-based Size and as plain numbers in the report's
 * measurement unit.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnitsNet.Serialization.JsonNet;
using UnitsNet;

namespace ReportEngine
{
    public class IndiaDGCAReportOptions : TableReportOptions, IFlightSignature, IStartFinishTimes
    {

        [ToggleOptionDescriptor(
          Title = "Comment Field Type Label",
          Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(
            Title = "Totals calculation settings",
            Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [SingleSelectOptionDescriptor(
            Title = "Start a new page"
        )]
        public StartNewPage StartNewPage { get; set; }

        [FlightSignatureOptionDescriptor(
            Title = "Display Signatures in Rows",
            Description = "Show signatures in Remarks field"
        )]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// Null until first read or set, which lets the getter detect that no size has been given.
        /// </summary>
        private Size flightSignatureSize;

        /// <summary>
        /// Serialized under FlightSignatureSizeLength, which leaves the FlightSignatureSize JSON
        /// name for the measured array below.
        /// </summary>
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // On the first read with nothing set, the default of 80 by 40 DTP points is stored
            // through the setter, so later reads return that same instance.
            get { return flightSignatureSize ?? (FlightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) }); }
            set { flightSignatureSize = value; }
        }

        /// <summary>
        /// Converts the current size into numbers in MeasurementUnit; reading it also creates the
        /// lazy default when no size was set.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);

        [StartFinishTimesOptionDescriptor(
            Title = "Flight Start/Finish Times",
            Category = ReportOptionCategory.Generator)]
        public StartFinishTimeSource StartFinishTimeSource { get; set; }

        public string StartTimeCaption { get; set; }

        public string FinishTimeCaption { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        public IndiaDGCAReportOptions()
        {
            StartNewPage = StartNewPage.EveryYear;
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(3),
                Length.FromDtpPoints(3),
                Length.FromDtpPoints(3),
                Length.FromDtpPoints(3));
            CellInnerMargin = new Margin(Length.FromDtpPoints(2),
                Length.FromDtpPoints(2),
                Length.FromDtpPoints(2),
                Length.FromDtpPoints(2));
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            StartTimeCaption = "Departure Time (ATO)";
            FinishTimeCaption = "Arrival Time (ATA)";
            StartFinishTimeSource = StartFinishTimeSource.Flight;
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // Uses typeof rather than GetType, so a derived class that does not override this
            // still gets the descriptors for IndiaDGCAReportOptions.
            return GetDescriptorBase(typeof(IndiaDGCAReportOptions));
        }

        public static IndiaDGCAReportOptions FromJson(string json, IndiaDGCAReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if the base loader returns an object of another
            // type.
            reportOptions = (IndiaDGCAReportOptions)FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
