/*
 * Holds the user-selectable settings for the Aero Club Switzerland logbook report on top of the
 * shared table options. Attributed properties become option descriptors through GetDescriptors.
 * The constructor seeds defaults that a later FromJson call can overwrite. The flight signature
 * size is kept as a lazily created Length-based Size, and is also written to JSON under the plain
 * name as numbers converted to the current MeasurementUnit.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ReportEngine.Descriptors;
using UnitsNet;

namespace ReportEngine
{
    public class AeroClubSwitzerlandReportOptions : TableReportOptions, IFlightSignature, IStartFinishTimes, IFlightDuration
    {
        private Size flightSignatureSize;

        #region Options

        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [SingleSelectOptionDescriptor(Title = "Start a new page")]
        public StartNewPage StartNewPage { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks field")]
        public bool DisplayFlightSignature { get; set; }

        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // The Size is created on first read when none was assigned, so the default 80 by 40
            // point box appears even if no size was ever set; assigning null brings that default
            // back on the next read.
            get => flightSignatureSize ?? (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) });
            set => flightSignatureSize = value;
        }

        /// <summary>
        /// This read-only view reads FlightSignatureSize, so it also triggers the default, and
        /// converts the size using whatever MeasurementUnit holds at the moment of the read; having
        /// no setter, it carries no value of its own.
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured
        {
            get
            {
                return MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);
            }
        }

        [FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "Total Time of Flight", Category = ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }

        public string DurationCaption { get; set; }
        public bool OverrideSourceForFAACAT { get; set; }

        [StartFinishTimesOptionDescriptor(Title = "Flight Start/Finish Times", Category = ReportOptionCategory.Generator)]
        public StartFinishTimeSource StartFinishTimeSource { get; set; }

        public string StartTimeCaption { get; set; }
        public string FinishTimeCaption { get; set; }
        public int FlightTimeFormat { get; set; }
        public string FlightDistanceUnits { get; set; }
        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }
        public bool HideTimeType { get; set; }

        #endregion Options

        /// <summary>
        /// The defaults give equal 3 pt header padding, 2 pt cell padding and font size 8, start a
        /// new page each year, and take both start/finish times and duration from flight times.
        /// </summary>
        public AeroClubSwitzerlandReportOptions()
        {
            StartNewPage = StartNewPage.EveryYear;
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
            CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));
            FontSize = 8;
            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            StartTimeCaption = "Time";
            FinishTimeCaption = "Time";
            StartFinishTimeSource = StartFinishTimeSource.Flight;
            DurationCaption = "Total time of flight";
            DurationSource = DurationSource.FlightTime;
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(AeroClubSwitzerlandReportOptions));
        }

        public static AeroClubSwitzerlandReportOptions FromJson(string json, AeroClubSwitzerlandReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if FromJsonBase returns an object of another
            // type. Reassigning the parameter does not update the caller's variable, so only the
            // returned object carries the result.
            reportOptions = (AeroClubSwitzerlandReportOptions)FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
