/*
 * Defines the abstract settings for a table report that adds flight signature and flight duration
 * options on top of the base table options, serialized with Json.NET. The constructor sets the
 * starting values, and the signature size supplies its own default when none is set. Option
 * descriptors are read from this type, and FromJson fills an existing instance from JSON text and
 * returns it as this type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnitsNet;

namespace ReportEngine
{
    public abstract class AsaSPReportOptions : TableReportOptions, IFlightSignature, IFlightDuration
    {
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title ="Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks field")]
        public bool DisplayFlightSignature { get; set; }

        Size flightSignatureSize;
        
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // When no size has been set, or null was assigned, the first read creates and stores
            // an 80 by 40 DTP-point size, so assigning null brings the default back.
            get => flightSignatureSize ??
                (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) });
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// The JSON name "FlightSignatureSize" holds this read-only array, converted into
        /// MeasurementUnit, while the Size object itself is written under
        /// "FlightSignatureSizeLength".
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured =>
            MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);

        [FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "Total Duration of Flight", Category = ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }

        public string DurationCaption { get; set; }
        public bool OverrideSourceForFAACAT { get; set; }

        /// <summary>
        /// Left out of the JSON, so these widths (250 and 200 from the constructor) can only change
        /// through code.
        /// </summary>
        [JsonIgnore]
        public int RemarksColumnWidth { get; set; }

        [JsonIgnore]
        public int ViaColumnWidth { get; set; }

        public string DateFormat { get; set; }
        public int FlightTimeFormat { get; set; }
        public string FlightDistanceUnits { get; set; }
        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }
        public bool HideTimeType { get; set; }

        public AsaSPReportOptions()
        {
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(1), Length.FromDtpPoints(1), Length.FromDtpPoints(0), Length.FromDtpPoints(0));
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            DurationCaption = "Total Duration of Flight";
            DurationSource = DurationSource.FlightTime;
            RemarksColumnWidth = 250;
            ViaColumnWidth = 200;
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors() =>
            GetDescriptorBase(typeof(AsaSPReportOptions));


        /// <summary>
        /// The cast throws InvalidCastException if the base method returns an object that is not an
        /// AsaSPReportOptions.
        /// </summary>
        public static new AsaSPReportOptions FromJson(string json, AsaSPReportOptions reportOptions) =>
            (AsaSPReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
    }
}
