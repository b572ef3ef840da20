/*
 * Defines the user-facing settings for this table report, extending the table report options with
 * comment labels, totals calculation, signature display and size, and flight time and unit
 * formatting. The attribute descriptors surface these settings through GetDescriptors, and
 * FromJson fills an existing instance through the base JSON loader while keeping this type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnitsNet;

namespace ReportEngine
{
    public class FranceDGACNewReportOptions : TableReportOptions, IFlightSignature
    {
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

		[FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks and Endorsements field")]
		public bool DisplayFlightSignature { get; set; }

        Size flightSignatureSize;
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize {
            // Creates a default size of 80 by 40 DTP points on first read, so the getter never
            // returns null, even after null has been assigned.
            get { return flightSignatureSize ?? (flightSignatureSize = new Size() { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) }); }
            set { flightSignatureSize = value; }
        }

        /// <summary>
        /// Serialized under the FlightSignatureSize key, while the Size object itself uses
        /// FlightSignatureSizeLength; this getter converts the size into numbers in the current
        /// MeasurementUnit.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured {
            get { return FlightSignatureSize.ToMeasured(MeasurementUnit); }
        }

        public int FlightTimeFormat { get; set; }
        public string FlightDistanceUnits { get; set; }
        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }
        public bool HideTimeType { get; set; }


        public FranceDGACNewReportOptions() : base()
        {
            // Header inner margins default to one point for the first two arguments and zero for
            // the last two.
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(1.0F), Length.FromDtpPoints(1.0F), Length.FromDtpPoints(0.0F), Length.FromDtpPoints(0.0F));
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
        }     

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(FranceDGACNewReportOptions));
        }

        public new static FranceDGACNewReportOptions FromJson(string json, FranceDGACNewReportOptions reportOptions)
        {
            reportOptions = (FranceDGACNewReportOptions)FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
