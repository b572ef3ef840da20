/*
 * Holds the settings for a table report printed on a small custom page, with signature, custom
 * field and time display options. The constructor sets the layout defaults. GetDescriptors lists
 * the options marked with descriptor attributes on this type. FromJson hands a given instance to
 * the shared JSON reader.
 */
namespace ReportEngine
{
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using UnitsNet;

	public class CydaliaBalloonReportOptions : TableReportOptions, IFlightSignature, ICustomFields
	{
		private Size flightSignatureSize;

		[ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
		public bool ShowCommentTypeLabel { get; set; }

		[SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
		public TotalsCalculation TotalsCalculation { get; set; }
		
		[FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks and Endorsements field")]
		public bool DisplayFlightSignature { get; set; }

		[JsonProperty("FlightSignatureSizeLength")]
		public Size FlightSignatureSize
		{
			// Builds an 80 by 40 point size on the first read if none was set, so the getter never
			// returns null. Assigning null makes the next read build the default again.
			get { return this.flightSignatureSize ?? (this.flightSignatureSize = new Size() { Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40) }); }
			set { this.flightSignatureSize = value; }
		}

		/// <summary>
		/// Written as numbers in MeasurementUnit under the JSON name "FlightSignatureSize", while
		/// the Size itself uses "FlightSignatureSizeLength". It has no setter, so only the length
		/// form can be assigned.
		/// </summary>
		[JsonProperty("FlightSignatureSize")]
		public double[] FlightSignatureSizeMeasured
		{
			get { return this.FlightSignatureSize.ToMeasured(MeasurementUnit); }
		}

		[CustomFieldsOptionDescriptor(new string[] { "Custom Field 1", "Custom Field 2", "Custom Field 3" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
		public string[] CustomFieldNames { get; set; }
		public string[] CustomFieldCaptions { get; set; }

		public int FlightTimeFormat { get; set; }
		public string FlightDistanceUnits { get; set; }
		public string UtcFormat { get; set; }
		public int MinuteGranularity { get; set; }

		public bool HideTimeType { get; set; }

		public CydaliaBalloonReportOptions()
		{
			this.HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
			this.CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));

			this.FontSize = 8;
			this.ShowCommentTypeLabel = true;
			this.PilotsSignature = true;
			this.MinRowHeight = Length.FromDtpPoints(10);

			// Three empty entries, one for each default label in the descriptor above.
			this.CustomFieldNames = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
			this.CustomFieldCaptions = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();

			this.PageFormat = Format.Custom;
			// A 496 by 352 point page, used because PageFormat is Custom.
			this.CustomPageSize = new Size() { Width = Length.FromDtpPoints(496), Height = Length.FromDtpPoints(352) };
		}

		public override IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return this.GetDescriptorBase(typeof(CydaliaBalloonReportOptions));
		}

		new public static CydaliaBalloonReportOptions FromJson(string json, CydaliaBalloonReportOptions reportOptions)
		{
			// The base reader returns the general ReportOptions type, so the result is cast back
			// to this type.
			reportOptions = (CydaliaBalloonReportOptions)ReportOptions.FromJsonBase(json, reportOptions);
			return reportOptions;
		}
	}
}
