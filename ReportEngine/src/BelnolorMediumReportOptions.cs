/*
 * Holds the settings for this table report, with defaults set in the constructor. The descriptor
 * attributes mark the properties that GetDescriptors gathers through GetDescriptorBase for this
 * type. FromJson hands the JSON and an existing instance to FromJsonBase and casts the result
 * back. The signature size is written to JSON twice: as a Size and as a measured number array.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnitsNet.Serialization.JsonNet;

namespace ReportEngine
{
    public class BelnolorMediumReportOptions : TableReportOptions, IFlightSignature, ICustomFields
    {
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [SingleSelectOptionDescriptor(Title = "Start a new page")]
        public StartNewPage StartNewPage { get; set; }
        
        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Flight info field")]
        public bool DisplayFlightSignature { get; set; }

        private Size flightSignatureSize;
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            get
            {
                // Lazy default: while the field is null, the first read stores an 80 by 40
                // DTP-point size, so the getter never returns null and FlightSignatureSizeMeasured
                // can read it safely.
                return flightSignatureSize ??
                       (flightSignatureSize =
                           new Size
                           {
                               Width = UnitsNet.Length.FromDtpPoints(80),
                               Height = UnitsNet.Length.FromDtpPoints(40)
                           });
            }

            set
            {
                flightSignatureSize = value;
            }
        }

        /// <summary>
        /// Read-only and derived: it converts FlightSignatureSize into the current MeasurementUnit
        /// on each read. Its JSON name differs from the property name, and the Size property uses
        /// the name with the Length suffix.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured
        {
            get
            {
                return MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);
            }
        }

        /// <summary>
        /// The three default names here match the three empty slots the constructor puts in
        /// CustomFieldNames and CustomFieldCaptions.
        /// </summary>
        [CustomFieldsOptionDescriptor(new string[] { "Custom Field 1", "Custom Field 2", "Custom Field 3" }, Title = "Customizable field settings",  Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }
        public string[] CustomFieldCaptions { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        public BelnolorMediumReportOptions()
        {
            StartNewPage = ReportEngine.StartNewPage.EveryYear;
            HeaderInnerMargin = new Margin(UnitsNet.Length.FromDtpPoints(3), UnitsNet.Length.FromDtpPoints(3), UnitsNet.Length.FromDtpPoints(3), UnitsNet.Length.FromDtpPoints(3));
            CellInnerMargin = new Margin(UnitsNet.Length.FromDtpPoints(2), UnitsNet.Length.FromDtpPoints(2), UnitsNet.Length.FromDtpPoints(2), UnitsNet.Length.FromDtpPoints(2));
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            PilotsSignatureCaption1 = "Entries on this page certified correct by logbook holder:";
            PilotsSignatureCaption2 = "Date:____________________ Signature:_____________________";
            PageFormat = Format.Custom;
            // At 72 DTP points per inch, 648 by 432 points is a 9 by 6 inch page.
            CustomPageSize = new Size
            {
                Width = UnitsNet.Length.FromDtpPoints(648),
                Height = UnitsNet.Length.FromDtpPoints(432)
            };
            // Both arrays start with three empty strings rather than null.
            CustomFieldNames = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(BelnolorMediumReportOptions));
        }

        public static BelnolorMediumReportOptions FromJson(string json, BelnolorMediumReportOptions reportOptions)
        {
            // The explicit cast throws if FromJsonBase returns an object that is not a
            // BelnolorMediumReportOptions.
            reportOptions = (BelnolorMediumReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
