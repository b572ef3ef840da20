/*
 * Defines the shared defaults and serialized settings for the pilot logbook reports, which
 * subclasses extend with custom field slots. The constructor sets margins, font, signature
 * captions, a custom page size, yearly page breaks and a dark-caption field set. The flight
 * signature size is kept as a lazily created Size and written to JSON twice: once as the Size
 * object and once as numbers converted to the current measurement unit.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnitsNet;

namespace ReportEngine
{
    public abstract class BelnolorPilotReportOptions : TableReportOptions, IFlightSignature
    {
        public BelnolorPilotReportOptions()
        {
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
            CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));
            FontSize = 10;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            PilotsSignatureCaption1 = "ALL ENTRIES THIS PAGE CERTIFIED CORRECT";
            PilotsSignatureCaption2 = "SIGNATURE";
            PageFormat = Format.Custom;
            // Goes with the Format.Custom set just above; at 907 by 453 points the page is wider
            // than it is tall.
            CustomPageSize = new Size { Width = Length.FromDtpPoints(907), Height = Length.FromDtpPoints(453) };
            this.StartNewPage = StartNewPage.EveryYear;
            this.DarkCaptionFieldNames = new HashSet<string>()
            {
                "DSEDUALTIME",
                "DSEPICTIME",
                "DSESICTIME",
                "NSEDUALTIME",
                "NSEPICTIME",
                "NSESICTIME",
                "DMEDUALTIME",
                "DMEPICTIME",
                "DMESICTIME",
                "NMEDUALTIME",
                "NMEPICTIME",
                "NMESICTIME",
                "CROSSCOUNTRYDDUAL",
                "CROSSCOUNTRYDPIC",
                "CROSSCOUNTRYDSIC",
                "CROSSCOUNTRYNDUAL",
                "CROSSCOUNTRYNPIC",
                "CROSSCOUNTRYNSIC",
                "ACTUALINSTRUMENT",
                "FIELDNAME1",
                "SIMINSTRUMENT",
                "NUMINSTRUMENTAPPROACHES",
                "DAYTAKEOFFS",
                "NIGHTTAKEOFFS",
                "DAYLANDINGS",
                "NIGHTLANDINGS",
                "INSTRUCTORTIME"
            };
        }

        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [SingleSelectOptionDescriptor(Title = "Start a new page")]
        public StartNewPage StartNewPage { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Flight info field")]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// Backing field for FlightSignatureSize; null until the first read or assignment.
        /// </summary>
        private Size flightSignatureSize;
        /// <summary>
        /// The JSON name differs from the property name because FlightSignatureSize is taken by the
        /// measured array below.
        /// </summary>
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            get
            {
                // On the first read, or after null was assigned, this stores and returns an 80 by
                // 40 point size, so later reads return that same instance until it is replaced.
                return flightSignatureSize ?? (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) });
            }
            set
            {
                flightSignatureSize = value;
            }
        }

        /// <summary>
        /// Has no setter, so Newtonsoft writes these numbers but does not read them back. The
        /// values depend on MeasurementUnit at the moment of serialization and are computed from
        /// FlightSignatureSize, which creates the default size if none is set.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured
        {
            get { return FlightSignatureSize.ToMeasured(this.MeasurementUnit); }
        }

        /// <summary>
        /// Excluded from JSON, so the set comes from constructors or code, not from saved options.
        /// </summary>
        [JsonIgnore]
        public HashSet<string> DarkCaptionFieldNames { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(BelnolorPilotReportOptions));
        }

        public static BelnolorPilotReportOptions FromJson(string json, BelnolorPilotReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if FromJsonBase returns an object that is not a
            // BelnolorPilotReportOptions.
            reportOptions = (BelnolorPilotReportOptions)FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
