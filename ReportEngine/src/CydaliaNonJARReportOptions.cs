/*
 * Holds the settings for a table report that can show flight signatures and start/finish times.
 * The constructor sets the defaults: margins, font size, signature display, time captions, flight
 * time source and a custom page size. The signature size is serialized twice: once as a raw Size
 * and once as an array measured in the report's measurement unit. FromJson and GetDescriptors hand
 * their work to base helpers and pass this class as the concrete type.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnitsNet;

#endregion

namespace ReportEngine
{
    public class CydaliaNonJARReportOptions : TableReportOptions, IFlightSignature, IStartFinishTimes
    {
        private Size flightSignatureSize;

        #region Properties

        [ToggleOptionDescriptor(Title = "Comment Field Type Label",
            Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings",
            Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }

        [SingleSelectOptionDescriptor(Title = "Start a new page")]
        public StartNewPage StartNewPage { get; set; }

        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows",
            Description = "Show signatures in Remarks field")]
        public bool DisplayFlightSignature { get; set; }

        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize
        {
            // The default is created on the first read, so the getter never returns null: 80 by 40
            // DTP points. Assigning null makes the next read restore this default.
            get { return flightSignatureSize ?? (flightSignatureSize = new Size
            {
                Width = Length.FromDtpPoints(80),
                Height = Length.FromDtpPoints(40)
            }); }
            set
            {
                flightSignatureSize = value;
            }
        }

        /// <summary>
        /// This is read-only and computed from FlightSignatureSize and MeasurementUnit on each
        /// access. It is serialized under the name "FlightSignatureSize", while the Size itself
        /// uses "FlightSignatureSizeLength".
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured =>
            MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);

        [StartFinishTimesOptionDescriptor(Title = "Flight Start/Finish Times",
            Category = ReportOptionCategory.Generator)]
        public StartFinishTimeSource StartFinishTimeSource { get; set; }

        public string StartTimeCaption { get; set; }

        public string FinishTimeCaption { get; set; }

        public int FlightTimeFormat { get; set; }

        public string FlightDistanceUnits { get; set; }

        public string UtcFormat { get; set; }

        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }


        #endregion

        public CydaliaNonJARReportOptions()
        {
            // Headers get 3 points of padding on every side, and cells get 2.
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
            CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));

			FontSize = 8;

            ShowCommentTypeLabel = true;
            PilotsSignature = true;
            StartTimeCaption = "Departure G.M.T. (U.T.C.)";
            FinishTimeCaption = "Arrival G.M.T. (U.T.C.)";

            StartFinishTimeSource = StartFinishTimeSource.Flight;

            PageFormat = Format.Custom;

            // This custom size goes with PageFormat being set to Custom above, and is 610 points
            // wide by 595 points tall.
            CustomPageSize = new Size
            {
                Width = Length.FromDtpPoints(610),
                Height = Length.FromDtpPoints(595)
            };
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            // This passes the concrete type rather than the base type to the shared helper.
            return GetDescriptorBase(typeof(CydaliaNonJARReportOptions));
        }

        public static new CydaliaNonJARReportOptions FromJson(string json, CydaliaNonJARReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if the base helper returns an object that is
            // not of this type.
            return (CydaliaNonJARReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
        }
    }
}
