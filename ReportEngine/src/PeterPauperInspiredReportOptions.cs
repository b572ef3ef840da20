using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportEngine
{
    public class PeterPauperInspiredReportOptions : TableReportOptions, IFlightSignature, ICustomFields, IFlightDuration
    {
        /// <summary>
        /// Indicates the type/field name of the entry.  If true "Airspeed" would show "Speed: Airspeed", false just shows "Airspeed"
        /// </summary>
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [SingleSelectOptionDescriptor(Title = "Start a new page")]
        public StartNewPage StartNewPage { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Notes field")]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// The size is stored under a different JSON name because "FlightSignatureSize" is already
        /// taken by the measured array below.
        /// </summary>
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // Created lazily on first read, so a null value set here or left by deserialization
            // falls back to 80x40 points instead of staying null.
            get => flightSignatureSize ?? (flightSignatureSize = new Size() { Width = UnitsNet.Length.FromDtpPoints(80), Height = UnitsNet.Length.FromDtpPoints(40) });
            set => flightSignatureSize = value;
        }
        /// <summary>
        /// Client dimensions for what the signature image will be.  Default is 80x40 points
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);

        /// <summary>
        /// Null means no size has been chosen yet; only the getter above replaces it with the
        /// default.
        /// </summary>
        private Size flightSignatureSize = null;

        [FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "DURATION OF FLIGHT", Category = ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }

        /// <summary>
        /// The container of the field names of two (2) custom fields
        /// </summary>
        [CustomFieldsOptionDescriptor(new string[] { "Custom Field 1", "Custom Field 2" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        /// <summary>
        /// Container of captions for 2 custom fields
        /// </summary>
        public string[] CustomFieldCaptions { get; set; }

        /// <summary>
        /// How are dates configured when printed??
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// The format of the flight time (hhmm or hh:mm)
        /// </summary>
        public int FlightTimeFormat { get; set; }

        /// <summary>
        /// The units for the distance (miles, kilometers)
        /// </summary>
        public string FlightDistanceUnits { get; set; }

        /// <summary>
        /// The caption of the duration of flight, defaults to "DURATION OF FLIGHT"
        /// </summary>
        public string DurationCaption { get; set; }

        /// <summary>
        /// Standardized format of what UTC time should display as
        /// </summary>
        public string UtcFormat { get; set; }

        /// <summary>
        /// What granularity for time?  Once per hour, half hour or no granularity
        /// </summary>
        public int MinuteGranularity { get; set; }

        /// <summary>
        /// If true, do not show time type UTC or Local
        /// </summary>
        public bool HideTimeType { get; set; }

        /// <summary>
        /// True to override the custom source for FAACAT - defaults to false
        /// </summary>
        public bool OverrideSourceForFAACAT { get; set; }
        public PeterPauperInspiredReportOptions() : base()
        {
            StartNewPage = StartNewPage.ContinuousRecords;
            HeaderInnerMargin = new Margin(
                UnitsNet.Length.FromDtpPoints(3),
                UnitsNet.Length.FromDtpPoints(3),
                UnitsNet.Length.FromDtpPoints(3),
                UnitsNet.Length.FromDtpPoints(3));
            CellInnerMargin = new Margin(
                UnitsNet.Length.FromDtpPoints(2),
                UnitsNet.Length.FromDtpPoints(2),
                UnitsNet.Length.FromDtpPoints(2),
                UnitsNet.Length.FromDtpPoints(2));
            // Together with FontSize 6 and the 2-point cell margins, this keeps rows compact so
            // many flights fit on the short page.
            MinRowHeight = UnitsNet.Length.FromDtpPoints(10);
            FontSize = 6;
            ShowCommentTypeLabel = true;
            // Pilot signature lines are on by default, with the certification text and caption
            // below.
            PilotsSignature = true;
            PilotsSignatureCaption1 = "These entries are certified as true";
            PilotsSignatureCaption2 = "PILOT'S SIGNATURE";

            // Custom format makes the page 575x287 points, a wide, short page, rather than a
            // standard paper size.
            PageFormat = Format.Custom;
            CustomPageSize = new Size()
            {
                Width = UnitsNet.Length.FromDtpPoints(575),
                Height = UnitsNet.Length.FromDtpPoints(287)
            };
            // Both custom field arrays hold exactly two empty strings by default, one per
            // customizable column, matching the two names in the descriptor.
            CustomFieldNames = Enumerable.Range(0, 2).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 2).Select(x => string.Empty).ToArray();
            // Kept the same as the FieldName in the DurationSource descriptor.
            DurationCaption = "DURATION OF FLIGHT";
            DurationSource = DurationSource.FlightTime;
        }

        /// <summary>
        /// Override dfault descriptor retrieval
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // Passes this concrete type so descriptors are gathered from this class's attributes.
            return GetDescriptorBase(typeof(PeterPauperInspiredReportOptions));
        }

        /// <summary>
        /// Converts json to options object
        /// </summary>
        /// <param name="json"></param>
        /// <param name="reportOptions"></param>
        /// <returns></returns>
        public new static PeterPauperInspiredReportOptions FromJson(string json, PeterPauperInspiredReportOptions reportOptions)
        {
            // The base parser fills the given instance; the cast only holds when it returns this
            // type, and otherwise throws.
            reportOptions =
            (PeterPauperInspiredReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
