/*
 * Adds table settings to the base report options: header and data cell inner margins, minimal row
 * height and border width. Each is stored as a Length under a JSON name ending in "Length", with a
 * read-only companion that emits the rounded value in the current unit. The constructor sets table
 * defaults after the base defaults. FromJson fills an existing instance through the base populate
 * step.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ReportEngine
{
    public class TableReportOptions : ReportOptions
    {
        public TableReportOptions()
        {
            HeaderInnerMargin = new Margin(UnitsNet.Length.FromDtpPoints(5));
            // The constructor order is left, right, top, bottom, so data cells get 4 points at the
            // sides and 1 point at the top and bottom.
            CellInnerMargin = new Margin(UnitsNet.Length.FromDtpPoints(4), UnitsNet.Length.FromDtpPoints(4), UnitsNet.Length.FromDtpPoints(1), UnitsNet.Length.FromDtpPoints(1));
            MinRowHeight = UnitsNet.Length.FromDtpPoints(15);
            BorderWidth = UnitsNet.Length.FromDtpPoints(1);
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // Passing this type makes reflection include both the inherited options and the table
            // options.
            return GetDescriptorBase(typeof(TableReportOptions));
        }

        [JsonProperty("HeaderInnerMarginLength")]
        [StepOptionDescriptor(Title = "Header cell inner margin", MinValue = 0, MaxValue = 5, StepValue = 1, Type = ReportOptionType.Margin)]
        public Margin HeaderInnerMargin { get; set; }

        [JsonProperty("HeaderInnerMargin")]
        public double[] HeaderInnerMarginMeasured 
        { 
            get
            {
                return MeasurementHelper.ToMeasured(this.HeaderInnerMargin, this.MeasurementUnit);
            } 
        }

        [JsonProperty("CellInnerMarginLength")]
        [StepOptionDescriptor(Title = "Data cell inner margin", MinValue = 0, MaxValue = 5, StepValue = 1, Type = ReportOptionType.Margin)]
        public Margin CellInnerMargin { get; set; }

        [JsonProperty("CellInnerMargin")]
        public double[] CellInnerMarginMeasured 
        { 
            get
            {
                return MeasurementHelper.ToMeasured(this.CellInnerMargin, this.MeasurementUnit);
            } 
        }

        [JsonProperty("MinRowHeightLength")]
        [StepOptionDescriptor(Title = "Minimal row height", MinValue = 10, MaxValue = 40, StepValue = 5)]
        public UnitsNet.Length MinRowHeight { get; set; }

        [JsonProperty("MinRowHeight")]
        public double MinRowHeightMeasured
        {
            get
            {
                return MeasurementHelper.ToMeasured(this.MinRowHeight, this.MeasurementUnit);
            }
        }

        [JsonProperty("BorderWidthLength")]
        [StepOptionDescriptor(Title = "Border width", MinValue = 1, MaxValue = 3, StepValue = 1)]
        public UnitsNet.Length BorderWidth { get; set; }

        [JsonProperty("BorderWidth")]
        public double BorderWidthMeasured
        {
            get
            {
                return MeasurementHelper.ToMeasured(this.BorderWidth, this.MeasurementUnit);
            }
        }

        public static TableReportOptions FromJson(string json, TableReportOptions reportOptions)
        {
            // The cast holds because FromJsonBase returns the very object it was given.
            reportOptions = (TableReportOptions)FromJsonBase(json, reportOptions);

            return reportOptions;
        }
    }
}
