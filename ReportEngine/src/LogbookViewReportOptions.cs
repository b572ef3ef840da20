/*
 * Holds the settings of the logbook view report on top of the table report options. Its attributes
 * describe the toggle, single-select and step options, and GetDescriptors hands this concrete type
 * to GetDescriptorBase. The flight signature size is created lazily at 80 by 40 DTP points. JSON
 * carries both the raw size and a measured array in the current MeasurementUnit.
 */
using Newtonsoft.Json;
using UnitsNet;

namespace ReportEngine
{
	public class LogbookViewReportOptions : TableReportOptions, IFlightSignature
	{
		[ToggleOptionDescriptor(Title = "Airline/Operator/Company logos", Description = "Display Airline / Operator / Company logos when possible")]
		public bool DisplayCompanyLogo { get; set; }

		[ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
		public bool ShowCommentTypeLabel { get; set; }

		[SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
		public TotalsCalculation TotalsCalculation { get; set; }

		[SingleSelectOptionDescriptor(Title = "Start a new page")]
		public StartNewPage StartNewPage { get; set; }

		[StepOptionDescriptor(Title = "Number of Rows Per Page", MinValue = 1, MaxValue = 100, StepValue = 1)]
		public int RowsPerPage { get; set; }

		[FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks and Endorsements field")]
		public bool DisplayFlightSignature { get; set; }

		private Size flightSignatureSize;
		[JsonProperty("FlightSignatureSizeLength")]
		public Size FlightSignatureSize { get => flightSignatureSize ?? (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) }); set => flightSignatureSize = value; }
		/// <summary>
		/// This array has only a getter, so it is recomputed from FlightSignatureSize and
		/// MeasurementUnit on every read. It takes the JSON name "FlightSignatureSize", and the
		/// Size object itself is written as "FlightSignatureSizeLength".
		/// </summary>
		[JsonProperty("FlightSignatureSize")]
		public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(this.FlightSignatureSize, this.MeasurementUnit);
		public int FlightTimeFormat { get; set; }
		public string DateFormat { get; set; }
		public string FlightDistanceUnits { get; set; }
		public bool UseSmartDutyTimeCalculation { get; set; }

		/// <summary>
		/// FontSize is inherited. The default of 15 rows per page lies inside the 1 to 100 range
		/// declared for RowsPerPage.
		/// </summary>
		public LogbookViewReportOptions()
		{
			FontSize = 6;
			RowsPerPage = 15;
			StartNewPage = StartNewPage.ContinuousRecords;
			ShowCommentTypeLabel = true;
		}

		public override System.Collections.Generic.IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return GetDescriptorBase(typeof(LogbookViewReportOptions));
		}

		/// <summary>
		/// The parameter is only reassigned locally, so callers must use the returned value. The
		/// cast throws if the base method returns another options type.
		/// </summary>
		public static LogbookViewReportOptions FromJson(string json, LogbookViewReportOptions reportOptions)
		{
			reportOptions = (LogbookViewReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
			return reportOptions;
		}
	}
}
