/*
 * Holds the payload and the option set for a logbook table report. The data class starts with
 * empty column, row and signature collections, so callers can add to them without null checks. The
 * options class sets its margins, font size and signature defaults in its constructor. It is
 * filled from JSON through FromJson, which hands an existing instance to a shared base routine and
 * casts the result back.
 */
using System.Collections.Generic;
using UnitsNet;
using Newtonsoft.Json;

namespace ReportEngine
{
    public class ChinaCAACReportData: ReportData
    {
        /// <summary>
        ///     Full columns config
        /// </summary>
        public IEnumerable<FieldConfiguration> Columns { get; set; }

        /// <summary>
        /// Rows config
        /// </summary>
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public IEnumerable<object> PriorTotals { get; set; }

        public Dictionary<int, string> SignaturesContainer { get; set; }
        public ChinaCAACReportData()
        {
            this.Columns = new List<FieldConfiguration>();
            this.Rows = new List<LogbookRowConfiguration>();
            this.SignaturesContainer = new Dictionary<int, string>();

        }
    }

    public class ChinaCAACReportOptions: TableReportOptions, IFlightSignature
    {
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows",
            Description = "Show signatures in Remarks field")]
        public bool DisplayFlightSignature { get; set; }

        private Size flightSignatureSize;

        /// <summary>
        /// Reading this with nothing set creates an 80 by 40 DTP-point size and stores it, so later
        /// reads return that same instance. Setting null makes the next read create the default
        /// again.
        /// </summary>
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize { get => flightSignatureSize ?? (flightSignatureSize = new Size
        {
            Width = Length.FromDtpPoints(80),
            Height = Length.FromDtpPoints(40)
        }); set => flightSignatureSize = value; }

        /// <summary>
        /// This is read-only and is recomputed from FlightSignatureSize and MeasurementUnit on
        /// every access. It is serialized under the name the Size object does not use.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(FlightSignatureSize, this.MeasurementUnit);

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        public ChinaCAACReportOptions()
        {
            // Header cells get 3 points of padding on every side and body cells get 2.
            this.HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
            this.CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));
            this.FontSize = 8;
            this.ShowCommentTypeLabel = true;
            this.PilotsSignature= true;
            this.PilotsSignatureCaption1 = "本人保证所填内容属实 \n I certify that the statements on this form are true";
            this.PilotsSignatureCaption2 = "签名(signature)";

        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return base.GetDescriptorBase(typeof(ChinaCAACReportOptions));
        }

        public static ChinaCAACReportOptions FromJson(string json, ChinaCAACReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if the base routine returns an object of
            // another type.
            reportOptions = (ChinaCAACReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
            return reportOptions;
        }

    }
}
