using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnitsNet;
using Newtonsoft.Json.Linq;

namespace ReportEngine
{
    public class CydaliaGliderReportOptions : TableReportOptions, IFlightSignature, ICustomFields
    {
        /// <summary>
        /// Backing field for FlightSignatureSize; it stays null until the getter first runs or a
        /// value is set.
        /// </summary>
        private Size flightSignatureSize;

        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks and Endorsements field")]
        public bool DisplayFlightSignature { get; set; }

        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize 
        {
            // Creates the 80 by 40 point default on first read and stores it, so later reads
            // return the same instance; assigning null makes the next read create a fresh default.
            get => flightSignatureSize ?? (flightSignatureSize = new Size
            {
                Width = Length.FromDtpPoints(80),
                Height = Length.FromDtpPoints(40)
            });
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// Read-only and serialized under the "FlightSignatureSize" key, while the Size object
        /// itself is written under "FlightSignatureSizeLength"; the array is derived from
        /// FlightSignatureSize and the current MeasurementUnit.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);

        /// <summary>
        /// The three default names passed here match the three empty slots the constructor puts in
        /// CustomFieldNames and CustomFieldCaptions.
        /// </summary>
        [CustomFieldsOptionDescriptor(new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        public CydaliaGliderReportOptions()
        {
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
            CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            MinRowHeight = Length.FromDtpPoints(10);
            // Both arrays start with three empty strings, not null, so index 0 to 2 can be read
            // before any options are loaded.
            CustomFieldNames = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
            // Format.Custom goes with CustomPageSize below, a 615 by 445 point page that is wider
            // than it is tall.
            PageFormat = Format.Custom;
            CustomPageSize = new Size
            {
                Width = Length.FromDtpPoints(615),
                Height = Length.FromDtpPoints(445)
            };
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // Passes this class's type explicitly instead of GetType().
            return GetDescriptorBase(typeof(CydaliaGliderReportOptions));
        }

        public static new CydaliaGliderReportOptions FromJson(string json, CydaliaGliderReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if the base loader returns a different options
            // type; callers must use the returned object, because reassigning the parameter does
            // not change their variable.
            reportOptions = (CydaliaGliderReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
