/*
 * Holds the shared settings for table reports laid out in the Calvotix-inspired style, adding
 * signature, flight-duration, totals, paging and formatting choices to the base table options.
 * Properties marked with option descriptor attributes carry the title, description and category
 * that GetDescriptors exposes. The constructor sets the layout defaults, and FromJson fills an
 * existing instance from JSON through the base loader.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnitsNet;

namespace ReportEngine
{
    public abstract class CalvotixInspiredReportOptions : TableReportOptions, IFlightSignature, IFlightDuration
    {
        /// <summary>
        /// Display comments with type/fieldname label
        /// </summary>
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        /// <summary>
        /// Methode to calculate how Totals value would be displayed in Totals row
        /// </summary>
        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [SingleSelectOptionDescriptor(Title = "Start a new page")]
        public StartNewPage StartNewPage { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks field")]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// Backing field stays null until the getter first runs or a value is set.
        /// </summary>
        private Size flightSignatureSize;
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize { get => flightSignatureSize ?? (flightSignatureSize = new Size
        {
            Width = Length.FromDtpPoints(80), 
            Height = Length.FromDtpPoints(40)
        }); set => flightSignatureSize = value; }

        /// <summary>
        /// JSON names are swapped: the Size object is written as "FlightSignatureSizeLength", while
        /// "FlightSignatureSize" holds this numeric form converted to MeasurementUnit. It has no
        /// setter, so it always follows FlightSignatureSize and MeasurementUnit.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);

        [FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "DURATION OF FLIGHT", Category = ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }
        public string DurationCaption { get; set; }

        public bool OverrideSourceForFAACAT { get; set; }

        /// <summary>
        /// Left out of JSON, and the constructor never sets it, so it stays null until code assigns
        /// it.
        /// </summary>
        [JsonIgnore]
        public HashSet<string> SolidBackgroundFieldNames { get; set; }

        public string DateFormat { get; set; }
        public int FlightTimeFormat { get; set; }
        public string FlightDistanceUnits { get; set; }
        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }
        public bool HideTimeType { get; set; }

        /// <summary>
        /// Base constructors run before this body, so these values replace any defaults
        /// TableReportOptions set for margins, font size and pilot signature captions.
        /// </summary>
        public CalvotixInspiredReportOptions()
        {
            StartNewPage = StartNewPage.EveryYear;
            HeaderInnerMargin = new Margin(
                top: Length.FromDtpPoints(3),
                right: Length.FromDtpPoints(3),
                bottom: Length.FromDtpPoints(3),
                left: Length.FromDtpPoints(3)
             );
            CellInnerMargin = new Margin(
                top: Length.FromDtpPoints(2),
                right: Length.FromDtpPoints(2),
                bottom: Length.FromDtpPoints(2),
                left: Length.FromDtpPoints(2)
            );
            FontSize = 8;

            ShowCommentTypeLabel = true;

            PilotsSignature = true;
            PilotsSignatureCaption1 = "THIS RECORD IS CERTIFIED TRUE AND CORRECT";
            PilotsSignatureCaption2 = "PILOT'S SIGNATURE";

            DurationCaption = "DURATION OF FLIGHT";
            DurationSource = DurationSource.FlightTime;
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // Passes this class's type rather than GetType(), so a subclass instance gets the same
            // call.
            return GetDescriptorBase(typeof(CalvotixInspiredReportOptions));
        }

        /// <summary>
        /// Declared new, so a call through the base type runs the base FromJson instead of this
        /// one.
        /// </summary>
        public static new CalvotixInspiredReportOptions FromJson(string json, CalvotixInspiredReportOptions reportOptions)
        {
            // The cast holds only if FromJsonBase returns the instance it was given or another
            // CalvotixInspiredReportOptions; the parameter is reassigned to that result.
            reportOptions = (CalvotixInspiredReportOptions) FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
