/*
 * Holds the settings for one table report: signature size, flight duration and start/finish time
 * sources, custom super-headers and time, distance and UTC formatting. The constructor layers
 * defaults over the base options. Descriptor attributes mark the properties that GetDescriptors
 * reports. FromJson fills an instance through the base loader. The signature size goes to JSON
 * twice: once as a Size, and once as numbers in MeasurementUnit.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Converters;
using UnitsNet;

namespace ReportEngine
{
	// Note: to make a Json based derived class, use these principles:
	// 1. Add [JsonPropertyAttribute] for each custom field
	// 2. Optionally add [JsonIgnore] for base class properties which don't persist well
	public class AsaSPIReportOptions : TableReportOptions, IFlightSignature, IFlightDuration, ISuperHeaders, IStartFinishTimes
	{
		#region Backing storage

		Size flightSignatureSize;

		#endregion


		#region Properties

		[ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
		public bool ShowCommentTypeLabel { get; set; }

		[SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
		public TotalsCalculation TotalsCalculation { get; set; }

		[FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks field")]
		public bool DisplayFlightSignature { get; set; }

		/// <summary>
		/// The JSON key becomes "FlightSignatureSizeLength", because the plain
		/// "FlightSignatureSize" key is used by the measured array below.
		/// </summary>
		[JsonProperty(nameof(FlightSignatureSize) + "Length")]
		public Size FlightSignatureSize
		{
			// The first read creates an 80 by 40 DTP point size and caches it, so after a null
			// assignment or a missing JSON value callers still get that default instead of null.
			get => flightSignatureSize ?? (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) });
			set => flightSignatureSize = value;
		}

		/// <summary>
		/// Computed on each read from FlightSignatureSize converted to MeasurementUnit, so reading
		/// it can also create the default size.
		/// </summary>
		[JsonProperty(nameof(FlightSignatureSize))]
		public double[] FlightSignatureSizeMeasured => FlightSignatureSize.ToMeasured(MeasurementUnit);


		#endregion

		#region IFlightDuration

		[FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "Total Duration of Flight", Category = ReportOptionCategory.Generator)]
		public DurationSource DurationSource { get; set; }

		public string DurationCaption { get; set; }

		public bool OverrideSourceForFAACAT { get; set; }

		#endregion

		#region IStartFinishTimes

		[StartFinishTimesOptionDescriptor(Title = "Flight Start/Finish Times", Category = ReportOptionCategory.Generator)]
		public StartFinishTimeSource StartFinishTimeSource { get; set; }

		public string StartTimeCaption { get; set; }

		public string FinishTimeCaption { get; set; }


		#endregion

		#region ISuperHeaders

		[HeadersOptionDescriptor(new[] { "Custom Super-header 1", "Custom Super-header 2", "Custom Super-header 3", "Custom Super-header 4" }, Title = "Custom Super-header settings", Category = ReportOptionCategory.Generator)]
		public string[] SuperHeaders { get; set; }

		public int[] SuperHeaderIndex { get; set; }

		#endregion

		#region Json

		/// <summary>
		/// Not written to JSON, so each new instance starts with the empty set from the
		/// constructor.
		/// </summary>
		[JsonIgnore]
		public HashSet<string> SolidBackgroundFieldNames { get; set; }

		#endregion

		/// <summary>
		/// Not written to JSON, so the constructor's 250 applies again to every new instance.
		/// </summary>
		[JsonIgnore]
		public int RemarksColumnWidth { get; set; }

		public int FlightTimeFormat { get; set; }

		public string FlightDistanceUnits { get; set; }

		public string UtcFormat { get; set; }

		public int MinuteGranularity { get; set; }

		public bool HideTimeType { get; set; }


		public AsaSPIReportOptions() : base()
		{
			HeaderInnerMargin = new Margin(Length.FromDtpPoints(1), Length.FromDtpPoints(1), Length.FromDtpPoints(0), Length.FromDtpPoints(0));
			FontSize = 8;
			ShowCommentTypeLabel = true;
			PilotsSignature = true;

			DurationCaption = "Total Duration of Flight";
			DurationSource = DurationSource.FlightTime;

			SolidBackgroundFieldNames = new HashSet<string>();

			RemarksColumnWidth = 250;

			// Four empty strings, one for each of the four labels in the super-header descriptor.
			SuperHeaders = Enumerable.Range(0, 4).Select(x => string.Empty).ToArray();

			StartTimeCaption = "Time";
			FinishTimeCaption = "Time";
			StartFinishTimeSource = StartFinishTimeSource.Flight;
		}

		public override IEnumerable<OptionDescriptor> GetDescriptors() => GetDescriptorBase(typeof(AsaSPIReportOptions));


		#region JSON

		public static AsaSPIReportOptions FromJson(string json, AsaSPIReportOptions reportOptions)
		{
			// The cast throws an InvalidCastException if FromJsonBase returns something other than
			// an AsaSPIReportOptions.
			reportOptions = (AsaSPIReportOptions)FromJsonBase(json, reportOptions);

			return reportOptions;
		}
		#endregion

	}
}
