/*
 * Report settings for this report type, extending table options with comment labelling, totals
 * calculation, row signatures and start/finish time sources. GetDescriptors hands this type to
 * GetDescriptorBase, and FromJson fills an instance through the base JSON loader. The signature
 * size is written to JSON twice: once as Length values and once converted to the current
 * measurement unit.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnitsNet;

namespace ReportEngine
{
    public class CydaliaPilotReportOptions : TableReportOptions, IFlightSignature, IStartFinishTimes
    {
        Size flightSignatureSize;

        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks and Endorsements field")]
        public bool DisplayFlightSignature { get; set; }

        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // On first read this creates a default of 80 by 40 DTP points. Setting null makes the
            // next read return that default instead of null.
            get => flightSignatureSize ?? (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) });
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// This is read-only output: it converts the size to MeasurementUnit on every read. Its
        /// JSON name differs from the Length-based property above.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => FlightSignatureSize.ToMeasured(MeasurementUnit);

        [StartFinishTimesOptionDescriptor(Title = "Flight Start/Finish Times", Category = ReportOptionCategory.Generator)]
        public StartFinishTimeSource StartFinishTimeSource { get; set; }

        public string StartTimeCaption { get; set; }

        public string FinishTimeCaption { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        public CydaliaPilotReportOptions()
        {
            // Header cells get 3-point inner margins on all four sides, and body cells get 2-point
            // margins.
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
            CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            StartTimeCaption = "Depart. (GMT)";
            FinishTimeCaption = "Arrival (GMT)";
            StartFinishTimeSource = StartFinishTimeSource.Flight;
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors() => GetDescriptorBase(typeof(CydaliaPilotReportOptions));

        /// <summary>
        /// The new keyword hides the base static FromJson, so calls made through the base type
        /// still run the base version.
        /// </summary>
        public new static CydaliaPilotReportOptions FromJson(string json, CydaliaPilotReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if the base loader returns any type other than
            // CydaliaPilotReportOptions.
            reportOptions = (CydaliaPilotReportOptions)FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
