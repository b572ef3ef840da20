/*
 * Defines an abstract paginated PDF logbook report, plus the data and options types that feed it.
 * The report constructor copies the column and row sets into arrays and subscribes to the
 * document's page-completed event. When the PilotsSignature option is on, each finished page gets
 * a signature drawn on it. The space given to body rows is reduced by one caption row and, when
 * that option is on, by the signature panel. The options class sets its defaults in its
 * constructor and is loaded from JSON through the base helper.
 */
using System;
using System.Collections.Generic;
using Xfinium.Pdf.Graphics;
using System.Linq;
using Xfinium.Pdf.Graphics.Text;
using UnitsNet;
using Xfinium.Pdf.FlowDocument;
using Font = Xfinium.Pdf.Graphics.PdfFont;

namespace ReportEngine
{
    public abstract class Cap407Report : FlowReport
    {
        protected readonly Cap407ReportOptions reportOptions;
        protected readonly Cap407ReportData reportData;

        protected readonly FieldConfiguration[] allColumns;
        protected readonly LogbookRowConfiguration[] allRows;

        protected double pageHeaderHeight;
        protected double captionHeight;
        protected double sectionHeight;
        protected int indexNumber;

        /// <summary>
        /// nameof keeps these strings equal to the FlightRecord property names, so a rename there
        /// updates the lookups.
        /// </summary>
        protected readonly string remarksFieldName = nameof(FlightRecord.ETCTEXT);
        protected readonly string departureArrivalTimeFieldName = nameof(FlightRecord.DEPARTUREARRIVALTIME);
        protected readonly string natureOfFlightFieldName = nameof(FlightRecord.NATUREOFFLIGHT);

        public Cap407Report(Cap407ReportOptions reportOptions, Cap407ReportData reportData) :
            base(reportOptions, reportData)
        {
            this.reportOptions = reportOptions;
            this.reportData = reportData;

            // ToArray takes one snapshot of each sequence, so later reads see a fixed set; a null
            // Columns or Rows makes this throw.
            this.allColumns = reportData.Columns.ToArray();
            this.allRows = reportData.Rows.ToArray();

            // The handler is attached for the report's whole life, so every completed page is
            // checked for the signature option.
            Document.PageCompleted += Document_PageCompleted;
        }

        private void Document_PageCompleted(object sender, PdfFlowPageEventArgs e)
        {
            if (this.reportOptions.PilotsSignature)
            {
                DrawPilotsSignature(e.Page);
            }
        }

        /// <summary>
        /// Result is the base height minus the caption row height, then minus the signature panel
        /// height if the option is on; for example 500 − 12 − 30 = 458.
        /// </summary>
        protected override double GetAvailableHeight()
        {
            var height = base.GetAvailableHeight();

            var innerMargin = this.reportOptions.HeaderInnerMargin;

            // The caption height is measured from the first column only, in the bold font, plus
            // the top and bottom inner margins; an empty column set makes First throw. This local
            // shadows the captionHeight field, which stays unchanged here.
            var captionHeight = PdfTextEngine.MeasureString(allColumns.First().Caption, boldFont).Height
                                + innerMargin.Top.DtpPoints
                                + innerMargin.Bottom.DtpPoints;

            height -= captionHeight;

            if (this.reportOptions.PilotsSignature)
            {
                height -= GetSignaturePanelHeight();
            }

            return height;
        }
    }

    public class Cap407ReportData : ReportData
    {
        public IEnumerable<FieldConfiguration> Columns { get; set; }
        public IEnumerable<LogbookRowConfiguration> Rows { get; set; }
        public IEnumerable<object> PriorTotals { get; set; }
        public Dictionary<int,string> SignaturesContainer { get; set; }
    }

    public class Cap407ReportOptions : TableReportOptions, ICustomFields, IFlightSignature, IStartFinishTimes
    {
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks and Endorsements field")]
        public bool DisplayFlightSignature { get; set; }

        private Size flightSignatureSize;
        [Newtonsoft.Json.JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // A default of 80 by 40 DTP points is created on first read whenever the backing field
            // is null, so assigning null restores the default.
            get => flightSignatureSize ?? (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) });
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// The Length-based size is serialized as FlightSignatureSizeLength, while the name
        /// FlightSignatureSize carries this read-only numeric form converted to the current
        /// MeasurementUnit.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);

        [StartFinishTimesOptionDescriptor(Title = "Flight Start/Finish Times", Category = ReportOptionCategory.Generator)]
        public StartFinishTimeSource StartFinishTimeSource { get; set; }

        public string StartTimeCaption { get; set; }
        public string FinishTimeCaption { get; set; }

        [CustomFieldsOptionDescriptor(new[] {"Custom Field 1", "Custom Field 2", "Custom Field 3"}, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }
        public string[] CustomFieldCaptions { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        public Cap407ReportOptions()
        {
            HeaderInnerMargin = new Margin(
                Length.FromDtpPoints(1),
                Length.FromDtpPoints(1),
                Length.FromDtpPoints(0),
                Length.FromDtpPoints(0));
            
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            // Three empty entries match the three labels in the descriptor above, so each custom
            // field slot exists before any JSON is applied.
            CustomFieldNames = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();

            StartFinishTimeSource = StartFinishTimeSource.Flight;
            // These captions are the defaults for the flight start and finish time columns.
            StartTimeCaption = "(Depp)";
            FinishTimeCaption = "(Arr)";
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return this.GetDescriptorBase(typeof(Cap407ReportOptions));
        }

        public static Cap407ReportOptions FromJson(string json, Cap407ReportOptions reportOptions)
        {
            // The base helper's result is cast back to this options type and returned, replacing
            // the passed-in reference.
            reportOptions = (Cap407ReportOptions)FromJsonBase(json, reportOptions);

            return reportOptions;
        }

    }
}
