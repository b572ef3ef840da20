/*
 * Defines the settings for one table report. Each option is an auto-property, and most carry a
 * descriptor attribute with a title and category. GetDescriptors passes this concrete type to the
 * shared base routine. The constructor sets the defaults, and FromJson overlays JSON onto an
 * existing instance. The signature size is created lazily and serialized in two forms: as the Size
 * object, and as a measured array in the current MeasurementUnit.
 */
using System.Linq;
using Newtonsoft.Json;
using UnitsNet;

namespace ReportEngine
{
    public class FarFCLReportOptions : TableReportOptions, ICustomFields, IFlightSignature, IFlightDuration, ISuperHeaders
    {
        private Size flightSignatureSize;

        [ToggleOptionDescriptor(Title = "Comment Field Type Label",
            Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings",
            Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows",
            Description = "Show signatures in Remarks and Endorsements field")]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// The JSON names are swapped on purpose. The Size object is written under
        /// "FlightSignatureSizeLength", which frees "FlightSignatureSize" for the measured array
        /// below.
        /// </summary>
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // The first read creates and caches an 80 by 40 DTP-point size, so the getter never
            // returns null. Assigning null just makes the next read rebuild that default.
            get => flightSignatureSize ?? (flightSignatureSize = new Size()
            {
                Width = Length.FromDtpPoints(80),
                Height = Length.FromDtpPoints(40)
            });
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// This is getter-only and recomputed on every read from FlightSignatureSize and
        /// MeasurementUnit. Nothing is stored, so a later change of unit is reflected.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured =>
            MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);

        [FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "Total Duration of Flight",
            Category = ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }

        public string DurationCaption { get; set; }

        public bool OverrideSourceForFAACAT { get; set; }

        [HeadersOptionDescriptor(new[] {"Custom Super-header 1", "Custom Super-header 2", "Custom Super-header 3",},
            Title = "Custom Super-header settings", Category = ReportOptionCategory.Generator)]
        public string[] SuperHeaders { get; set; }

        [CustomFieldsOptionDescriptor(new[]
            {
                "Custom Field 1", "Custom Field 2",
                "Custom Field 3", "Custom Field 4", "Custom Field 5",
                "Custom Field 6", "Custom Field 7", "Custom Field 8",
                "Custom Field 9", "Custom Field 10", "Custom Field 11",
                "Custom Field 12", "Custom Field 13", "Custom Field 14",
                "Custom Field 15", "Custom Field 16", "Custom Field 17",
                "Custom Field 18"
            }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }
        public int[] SuperHeaderIndex { get; set; }

        public string DateFormat { get; set; }
        public int FlightTimeFormat { get; set; }
        public string FlightDistanceUnits { get; set; }
        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }
        public bool HideTimeType { get; set; }

        public FarFCLReportOptions()
        {
            // The header margin gets two sides of 1 point and two sides of 0.
            HeaderInnerMargin = new Margin(
                Length.FromDtpPoints(1),
                Length.FromDtpPoints(1),
                Length.FromDtpPoints(0),
                Length.FromDtpPoints(0));

            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            SuperHeaders = new[]
            {
                "Aircraft Category and Class",
                "Conditions of Flight",
                "Type of Piloting Time"
            };

            // There are 18 slots, one per label in the descriptor above. They are filled with
            // empty strings rather than null, so indexing any slot yields a string.
            CustomFieldNames = Enumerable.Range(0, 18).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 18).Select(x => string.Empty).ToArray();

            // The array also has 18 entries, matching the custom-field slots: eight 1s, three 2s,
            // a single -1, then six 3s.
            SuperHeaderIndex = new[] {1, 1, 1, 1, 1, 1, 1, 1, 2, 2, 2, -1, 3, 3, 3, 3, 3, 3};
            // The default caption is the same text as the FieldName in the DurationSource
            // descriptor.
            DurationCaption = "Total Duration of Flight";
            DurationSource = DurationSource.FlightTime;
        }

        public override System.Collections.Generic.IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(FarFCLReportOptions));
        }

        public static FarFCLReportOptions FromJson(string json, FarFCLReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if FromJsonBase returns an object of another
            // type. The returned instance is whatever the base produced from the passed one.
            reportOptions = (FarFCLReportOptions) FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
