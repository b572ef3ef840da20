/*
 * Sets the abstract base options for EASA FCL logbook reports, covering flight signatures, totals
 * calculation, duration, start/finish times, super-headers and formatting values. The constructor
 * sets the defaults that the 13- and 14-column subclasses inherit. GetDescriptors builds option
 * descriptors from this type, and FromJson passes the JSON and an existing instance to
 * FromJsonBase, then casts the result back. Serialization can emit the signature size twice: once
 * as the unit-based Size and once as a measured number array.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Newtonsoft.Json;

using UnitsNet;


namespace ReportEngine
{
    public abstract class EasaFCLReportOptions : TableReportOptions, IFlightSignature, ISuperHeaders, IFlightDuration, IStartFinishTimes
    {
        #region IFlightSignature
        [ToggleOptionDescriptor(Title="Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks and Endorsements field")]
        public bool DisplayFlightSignature { get; set; }

        /// <summary>
        /// Backing field for FlightSignatureSize. It stays null until the getter first runs or a
        /// value is set.
        /// </summary>
        private Size flightSignatureSize;
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // Creates the size lazily as 80 by 40 DTP points on first read, so the getter never
            // returns null unless a null is assigned afterwards.
            get => flightSignatureSize ?? (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) });
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// The names are swapped in JSON: the Size object goes out as "FlightSignatureSizeLength",
        /// and this read-only array, converted by MeasurementUnit, takes the "FlightSignatureSize"
        /// name.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => FlightSignatureSize?.ToMeasured(MeasurementUnit);
        #endregion

        #region IFlightDuration
        [FlightDurationOptionDescriptor(Title="Flight duration", FieldName = "Total Time of Flight", Category = ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }
        #endregion

        #region IStartFinishTimes
        public string DurationCaption { get; set; }
        public bool OverrideSourceForFAACAT { get; set; }

        [StartFinishTimesOptionDescriptor(Title = "Flight Start/Finish Times", Category = ReportOptionCategory.Generator)]
        public StartFinishTimeSource StartFinishTimeSource { get; set; }

        public string StartTimeCaption { get; set; }
        public string FinishTimeCaption { get; set;}
        #endregion

        #region ISuperHeaders
        [HeadersOptionDescriptor(
            new[] { "Custom Super-header 1", "Custom Super-header 2", "Custom Super-header 3", "Custom Super-header 4" },
            Title = "Custom Super-header settings",
            Category = ReportOptionCategory.Generator
        )]
        public string[] SuperHeaders { get; set; }
        #endregion

        #region FlightTimeFormat
        public int FlightTimeFormat { get; set; }
        #endregion
        #region FlightDistanceUnits
        public string FlightDistanceUnits { get; set; }
        #endregion
        #region UtcFormat
        public string UtcFormat { get; set; }
        #endregion
        #region MinuteGranularity
        public int MinuteGranularity { get; set; }
        #endregion
        #region HideTimeType
        public bool HideTimeType { get; set; }
        #endregion
    
        public EasaFCLReportOptions()
        {
            // Header inner margin of 1 point for the first two sides and 0 for the other two, in
            // the order Margin's constructor takes them.
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(1), Length.FromDtpPoints(1), Length.FromDtpPoints(0), Length.FromDtpPoints(0));
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;

            // Four empty strings, one for each of the four super-header slots listed in the
            // HeadersOptionDescriptor above.
            SuperHeaders = Enumerable.Range(0, 4)
                .Select(x => String.Empty)
                .ToArray();

            // The default caption matches the FieldName given in the
            // FlightDurationOptionDescriptor, and duration defaults to flight time.
            DurationCaption = "Total Time of Flight";
            DurationSource = DurationSource.FlightTime;

            // Start and finish both default to the same caption, "Time".
            StartTimeCaption = "Time";
            FinishTimeCaption = "Time";

            StartFinishTimeSource = StartFinishTimeSource.Flight;
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // Descriptors are read from this abstract type, so subclasses override this to supply
            // their own type.
            return GetDescriptorBase(typeof(EasaFCLReportOptions));
        }


        public new static EasaFCLReportOptions FromJson(string json, EasaFCLReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if FromJsonBase returns an object that is not
            // an EasaFCLReportOptions.
            reportOptions = (EasaFCLReportOptions)ReportOptions.FromJsonBase(json, reportOptions);

            return reportOptions;
        }
    }
}
