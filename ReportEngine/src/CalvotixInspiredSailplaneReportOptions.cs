/*
 * Holds the settings for a sailplane logbook table report and loads them from JSON through the
 * base class. The constructor sets a small custom page of 612 by 326 points, 8-point font, tight
 * header and cell margins, a 15-point minimum row height, eight empty custom field name and
 * caption slots, and the pilot certification captions. The signature size gets its default only
 * when it is first read, and it is written to JSON twice: once as a length value and once as plain
 * numbers in the current measurement unit.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnitsNet;

namespace ReportEngine
{
	public class CalvotixInspiredSailplaneReportOptions : TableReportOptions, IFlightSignature, ICustomFields
	{
		[ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
		public bool ShowCommentTypeLabel { get; set; }

		[SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
		public TotalsCalculation TotalsCalculation { get; set; }

		[FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks field")]
		public bool DisplayFlightSignature { get; set; }

		/// <summary>
		/// Stays null until the getter first runs, so a size assigned through the setter is kept
		/// and only an unset size falls back to 80 by 40 points.
		/// </summary>
		private Size flightSignatureSize;

		[JsonPropertyAttribute("FlightSignatureSizeLength")]
		public Size FlightSignatureSize
		{
			get
			{
				return flightSignatureSize ?? (flightSignatureSize = new Size { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) });
			}
			set
			{
				flightSignatureSize = value;
			}
		}

		/// <summary>
		/// Computed from FlightSignatureSize in MeasurementUnit each time it is read; with no
		/// setter, changing the size means setting FlightSignatureSize.
		/// </summary>
		[JsonPropertyAttribute("FlightSignatureSize")]
		public double[] FlightSignatureSizeMeasured
		{
			get
			{
				return FlightSignatureSize.ToMeasured(MeasurementUnit);
			}
		}

		public string DateFormat { get; set; }
		public int FlightTimeFormat { get; set; }
		public string FlightDistanceUnits { get; set; }
		public string UtcFormat { get; set; }
		public int MinuteGranularity { get; set; }
		public bool HideTimeType { get; set; }

		[CustomFieldsOptionDescriptor(new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5", "Custom Field 6", "Custom Field 7", "Custom Field 8" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
		public string[] CustomFieldNames { get; set; }
		public string[] CustomFieldCaptions { get; set; }

		public CalvotixInspiredSailplaneReportOptions()
		{
			HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
			CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));
			MinRowHeight = Length.FromDtpPoints(15);
			// Eight slots, one for each caption on the descriptor above, filled with empty strings
			// rather than nulls.
			CustomFieldNames = Enumerable.Range(0, 8).Select(x => string.Empty).ToArray();
			CustomFieldCaptions = Enumerable.Range(0, 8).Select(x => string.Empty).ToArray();

			FontSize = 8;
			PageFormat = Format.Custom;
			CustomPageSize = new Size
			{
				Width = Length.FromDtpPoints(612),
				Height = Length.FromDtpPoints(326)
			};
			PilotsSignatureCaption1 = "I CERTIFY THAT THE STATEMENTS MADE BY ME ON THIS FORMS ARE TRUE";
			PilotsSignatureCaption2 = "PILOT'S SIGNATURE:";
		}

		public override IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return GetDescriptorBase(typeof(CalvotixInspiredSailplaneReportOptions));
		}

		public static CalvotixInspiredSailplaneReportOptions FromJson(string json, CalvotixInspiredSailplaneReportOptions reportOptions)
		{
			// The cast requires FromJsonBase to return an instance of this class.
			reportOptions = (CalvotixInspiredSailplaneReportOptions)FromJsonBase(json, reportOptions);
			return reportOptions;
		}
	}
}
