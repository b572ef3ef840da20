/*
 * Defines the user-settable options for a South African CAA report, extending table report options
 * with signature, custom field, super-header and flight duration settings. Attributes on
 * properties mark which become option descriptors, and GetDescriptors collects these from this
 * type. The constructor sets layout defaults, signature captions, the duration source and empty
 * placeholder arrays, and FromJson applies JSON onto a given instance through the base helper. The
 * flight signature size is written to JSON twice: once as a Length-based size and once as a
 * numeric array in the current measurement unit.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;

namespace ReportEngine
{
    public class SouthAfricanCAAReportOptions : TableReportOptions, IFlightSignature, ICustomFields, ISuperHeaders, IFlightDuration
    {

        [ReportEngine.SingleSelectOptionDescriptor(Title = "Start a new page")]
        public StartNewPage StartNewPage { get; set; }

        [ReportEngine.ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [ReportEngine.SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportEngine.ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }


        /// <summary>
        /// Backing field for FlightSignatureSize; it stays null until the property is first read or
        /// set.
        /// </summary>
        private Size flightSignatureSize;

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks field")]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// Serialised as FlightSignatureSizeLength, leaving the FlightSignatureSize JSON name to
        /// the measured array below.
        /// </summary>
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // On first read, or after null was assigned, this creates and stores an 80 by 40 DTP
            // point size, so the getter never returns null.
            get => this.flightSignatureSize ?? (this.flightSignatureSize = new Size
            {
                Width = Length.FromDtpPoints(80),
                Height = Length.FromDtpPoints(40)
            });
            set => this.flightSignatureSize = value;
        }

        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => this.FlightSignatureSize.ToMeasured(this.MeasurementUnit);

        [ReportEngine.FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "Total Flight Time", Category = ReportEngine.ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }

        public string DurationCaption { get; set; }
        public bool OverrideSourceForFAACAT { get; set; }

        /// <summary>
        /// The attribute lists twelve field labels, matching the twelve-element CustomFieldNames
        /// and CustomFieldCaptions arrays built in the constructor.
        /// </summary>
        [ReportEngine.CustomFieldsOptionDescriptor(
            new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5", "Custom Field 6", "Custom Field 7", "Custom Field 8", "Custom Field 9", "Custom Field 10", "Custom Field 11", "Custom Field 12" }, Title = "Customizable field settings", Category = ReportEngine.ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }

        /// <summary>
        /// Two labels here match the two-element SuperHeaders array the constructor creates.
        /// </summary>
        [ReportEngine.HeadersOptionDescriptor(
            new[] { "Custom Super-header 1", "Custom Super-header 2" }, Title = "Custom Super-header settings", Category = ReportEngine.ReportOptionCategory.Generator)]
        public string[] SuperHeaders { get; set; }

        public string DateFormat { get; set; }
        public int FlightTimeFormat { get; set; }
        public string FlightDistanceUnits { get; set; }
        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }
        public bool HideTimeType { get; set; }

        public SouthAfricanCAAReportOptions()
        {
            // Header padding uses 4, 4, 3, 3 points, against 4, 4, 2, 2 for body cells below, so
            // only the last two sides differ.
            this.HeaderInnerMargin = new Margin(
                Length.FromDtpPoints(4),
                Length.FromDtpPoints(4),
                Length.FromDtpPoints(3),
                Length.FromDtpPoints(3));

            this.CellInnerMargin = new Margin(
                Length.FromDtpPoints(4),
                Length.FromDtpPoints(4),
                Length.FromDtpPoints(2),
                Length.FromDtpPoints(2));

            this.MinRowHeight = Length.FromDtpPoints(15);
            this.FontSize = 8;
            this.ShowCommentTypeLabel = true;

            // The signature block is on by default, with a certification line and a signature
            // label as its two captions.
            this.PilotsSignature = true;
            this.PilotsSignatureCaption1 = "I certify that the statements made by me on this form are true.";
            this.PilotsSignatureCaption2 = "Pilot's signature";

            // Filled with twelve empty strings rather than left null, so indexes 0 to 11 exist
            // until JSON replaces the arrays.
            this.CustomFieldNames = Enumerable.Range(0, 12).Select(x => string.Empty).ToArray();
            this.CustomFieldCaptions = Enumerable.Range(0, 12).Select(x => string.Empty).ToArray();

            this.SuperHeaders = Enumerable.Range(0, 2).Select(x => string.Empty).ToArray();

            this.DurationCaption = "Total Flight Time";
            // Flight time is the default source, matching both DurationCaption and the FieldName
            // in the descriptor attribute.
            this.DurationSource = DurationSource.FlightTime;
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
            => this.GetDescriptorBase(typeof(SouthAfricanCAAReportOptions));

        public static SouthAfricanCAAReportOptions FromJson(string json, SouthAfricanCAAReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if the base helper returns an object of any
            // other type.
            reportOptions = (SouthAfricanCAAReportOptions)FromJsonBase(json, reportOptions);

            return reportOptions;
        }
    }
}
