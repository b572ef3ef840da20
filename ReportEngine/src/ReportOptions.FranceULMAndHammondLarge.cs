/*
 * Defines report options for two layouts: a France ULM logbook table that adds signature,
 * custom-field, super-header and formatting settings, and a larger-page variant of the
 * Hammond-inspired options. Properties marked with descriptor attributes are collected by
 * GetDescriptors through the base helper. Each constructor sets layout defaults on top of its base
 * class. FromJson hands an existing instance to the shared JSON loader and casts the result back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xfinium.Pdf;

namespace ReportEngine
{
    public class FranceULMReportOptions : TableReportOptions, IFlightSignature, ICustomFields, ISuperHeaders
    {
        /// <summary>
        /// Show comment type label
        /// </summary>
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        /// <summary>
        /// Flight type totals calculation setting
        /// </summary>
        [SingleSelectOptionDescriptor(
            Title = "Totals calculation settings",
            Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightSignatureOptionDescriptor(
            Title = "Display Signatures in Rows",
            Description = "Show signatures in Remarks and Endorsements field")]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// Backing field for FlightSignatureSize; it stays null until the getter first runs.
        /// </summary>
        private Size flightSignatureSize;

        /// <summary>
        /// Custom signature size in app Length units
        /// </summary>
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            get
            {
                // The first read after no value or a null assignment creates an 80 by 40 DTP point
                // size and stores it, so later reads return that same object.
                return flightSignatureSize ?? (flightSignatureSize = new Size
                {
                    Width = UnitsNet.Length.FromDtpPoints(80),
                    Height = UnitsNet.Length.FromDtpPoints(40)
                });
            }
            // Assigning null is allowed; the next read rebuilds the default size.
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// Custom signature size in the selected measurement unit
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(FlightSignatureSize, this.MeasurementUnit);

        /// <summary>
        /// Custom FE Logbook superheaders
        /// </summary>
        [HeadersOptionDescriptor(
            new[] { "Custom Super-header 1", "Custom Super-header 2" },
            Title = "Custom Super-header settings",
            Category = ReportOptionCategory.Generator)]
        public string[] SuperHeaders { get; set; }

        /// <summary>
        /// The descriptor offers seven labelled slots, matching the seven entries the constructor
        /// creates.
        /// </summary>
        [CustomFieldsOptionDescriptor(
            new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5", "Custom Field 6", "Custom Field 7" },
            Title = "Customizable field settings",
            Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }

        public string DateFormat { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get ; set ; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        public FranceULMReportOptions() : base()
        {
            // One DTP point for the first two arguments of Margin and zero for the last two.
            HeaderInnerMargin = new Margin(
                UnitsNet.Length.FromDtpPoints(1),
                UnitsNet.Length.FromDtpPoints(1),
                UnitsNet.Length.FromDtpPoints(0),
                UnitsNet.Length.FromDtpPoints(0));
            // Overrides the base font size for this table layout.
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;

            SuperHeaders = new[] { "CLASSE_____ TEMPS\u2000DE\u2000VOL", "CLASSE_____ TEMPS\u2000DE\u2000VOL\u2000" };

            // Seven empty strings, one per descriptor label; captions get the same length.
            CustomFieldNames = Enumerable.Range(0, 7).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 7).Select(x => string.Empty).ToArray();
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // Passing the concrete type makes the base helper read this class's attributes.
            return GetDescriptorBase(typeof(FranceULMReportOptions));
        }

        public new static FranceULMReportOptions FromJson(string json, FranceULMReportOptions reportOptions)
        {
            // The base loader returns ReportOptions, so the cast needs it to hand back a
            // FranceULMReportOptions instance.
            reportOptions = (FranceULMReportOptions)ReportOptions.FromJsonBase(json, reportOptions);

            return (reportOptions);
        }
    }

    /// <summary>
    /// Keeps every Hammond-inspired option but shrinks the font and switches to a custom page size.
    /// </summary>
    public class HammondInspiredLargeReportOptions : HammondInspiredReportOptions
    {
        public HammondInspiredLargeReportOptions() : base()
        {
            FontSize = 6;
            // Custom is selected so that CustomPageSize below takes effect.
            PageFormat = Format.Custom;
            // Custom page of 630 by 594 DTP points, wider than it is tall.
            CustomPageSize = new Size
            {
                Width = UnitsNet.Length.FromDtpPoints(630),
                Height = UnitsNet.Length.FromDtpPoints(594)
            };
        }
    }
}
