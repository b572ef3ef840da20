/*
 * Defines the settings for this report family, with each user-facing option marked by a descriptor
 * attribute and its default set in the constructor. The two subclasses run the shared constructor
 * first, then change the font size and switch to a custom page size. FromJson fills an instance
 * from JSON through the base deserializer and casts the result back. The flight signature size is
 * created on first read and is also serialized as measured values in the current unit.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.Core.Win;

namespace ReportEngine
{
    public abstract class HammondInspiredReportOptions : TableReportOptions, IFlightSignature, ICustomFields
    {
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [SingleSelectOptionDescriptor(Title = "Start a new page")]
        public StartNewPage StartNewPage { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Flight info field")]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// Backing field, null until the property is first read or set.
        /// </summary>
        Size flightSignatureSize;

        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // When no size is stored, the getter creates an 80 by 40 point default and keeps it,
            // so later reads return that same instance; assigning null makes the next read build a
            // fresh default.
            get => flightSignatureSize ??
                  (flightSignatureSize = new Size
                      {
                          Width = UnitsNet.Length.FromDtpPoints(80),
                          Height = UnitsNet.Length.FromDtpPoints(40)
                      });
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// Read-only projection saved under the JSON name FlightSignatureSize, while the Size
        /// object itself is saved under FlightSignatureSizeLength; it converts with whatever
        /// MeasurementUnit holds at serialization time.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => FlightSignatureSize.ToMeasured(MeasurementUnit);

        [CustomFieldsOptionDescriptor(new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }
        public int FlightTimeFormat { get; set; }
        public string FlightDistanceUnits { get; set; }
        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }
        public bool HideTimeType { get; set; }

        public HammondInspiredReportOptions()
            : base()
        {
            // Defaults: a new page each year, 3-point padding on all four sides of header cells
            // and 2-point padding in body cells.
            StartNewPage = StartNewPage.EveryYear;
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

            FontSize = 10;
            ShowCommentTypeLabel = true;

            PilotsSignature = true;
            PilotsSignatureCaption1 = "ALL TIMES AND ENTRIES ON THIS PAGE ARE CERTIFIED CORRECT";
            PilotsSignatureCaption2 = "SIGNATURE OF PILOT IN COMMAND";

            // Maps the three descriptor labels to empty strings, giving arrays of length three,
            // one entry per custom field slot named in the descriptor.
            CustomFieldNames = new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3" }
                                     .Select(x => string.Empty).ToArray();
            CustomFieldCaptions = new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3" }
                                    .Select(x => string.Empty).ToArray();

        }

        /// <summary>
        /// Passes this abstract type rather than the runtime type of the instance.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetDescriptors() => GetDescriptorBase(typeof(HammondInspiredReportOptions));

        
        public static HammondInspiredReportOptions FromJson(string json, HammondInspiredReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if FromJsonBase returns an object of another
            // type. Callers should use the returned instance.
            reportOptions =(HammondInspiredReportOptions)FromJsonBase(json, reportOptions);
            return reportOptions;
        }

    }

    public class HammondInspiredSmallReportOptions : HammondInspiredReportOptions
    {
        /// <summary>
        /// Runs the base constructor first, then overrides the font to 6 points and the page to a
        /// custom half-letter landscape size.
        /// </summary>
        public HammondInspiredSmallReportOptions() : base()
        {
            FontSize = 6;
            PageFormat = Format.Custom;
            CustomPageSize = new Size
            {
                Width = UnitsNet.Length.FromDtpPoints(612),//8.5 inches. 
                Height = UnitsNet.Length.FromDtpPoints(396)//5.5 inches.
            };
        }
    }
    public class HammondInspiredWideReportOptions : HammondInspiredReportOptions
    {
        /// <summary>
        /// Reassigns the 10-point base font and only changes the page to a custom wide landscape
        /// size.
        /// </summary>
        public HammondInspiredWideReportOptions() : base()
        {
            FontSize = 10;
            PageFormat = Format.Custom;
            CustomPageSize = new Size
            {
                Width = UnitsNet.Length.FromDtpPoints(810),//11.25 inches
                Height = UnitsNet.Length.FromDtpPoints(450),//6.25 inches
            };
        }
    }
}
