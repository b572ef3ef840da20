/*
 * Defines the option set for a table report with flight signatures and flight duration. The
 * abstract base holds the shared settings and their defaults. Two concrete variants differ only in
 * how many custom field slots they have: three or five. Each variant's FromJson calls the base
 * FromJson, which calls ReportOptions.FromJsonBase and casts the result down the chain. The
 * signature size is serialized twice: as Length values under one key and as numbers in the
 * report's measurement unit under another.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;

namespace ReportEngine
{
	public abstract class EasaAFEReportOptions : TableReportOptions, IFlightSignature, IFlightDuration
	{
        [ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
        public bool ShowCommentTypeLabel { get; set; }

        [SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
        public TotalsCalculation TotalsCalculation { get; set; }


        [FlightSignatureOptionDescriptor(Title = "Display Signatures in Rows", Description = "Show signatures in Remarks and Endorsements field")]
        public bool DisplayFlightSignature { get; set; }


        private Size flightSignatureSize;
        /// <summary>
        /// The getter stores a default of 80 by 40 DTP points when the field is null, so reads
        /// never return null. Setting null brings the default back on the next read.
        /// </summary>
        [JsonProperty("FlightSignatureSizeLength")]
        public Size FlightSignatureSize { get => flightSignatureSize == null 
		        ? flightSignatureSize = new Size
		        {
			        Width = Length.FromDtpPoints(80), Height = Length.FromDtpPoints(40)
		        }
		        : flightSignatureSize; set => flightSignatureSize = value; }

        /// <summary>
        /// This is a read-only projection of FlightSignatureSize converted into MeasurementUnit. It
        /// takes the "FlightSignatureSize" JSON key, while the Length-based value uses
        /// "FlightSignatureSizeLength".
        /// </summary>
        [JsonProperty("FlightSignatureSize")]
        public double[] FlightSignatureSizeMeasured => MeasurementHelper.ToMeasured(FlightSignatureSize, MeasurementUnit);


        [FlightDurationOptionDescriptor(Title = "Flight duration", FieldName = "Total Flight Time", Category = ReportOptionCategory.Generator)]
        public DurationSource DurationSource { get; set; }
        public string DurationCaption { get; set; }

        public bool OverrideSourceForFAACAT { get; set; }


        public int FlightTimeFormat { get; set; }
        public string FlightDistanceUnits { get; set; }
        public string UtcFormat { get; set; }
        public int MinuteGranularity { get; set; }

        public bool HideTimeType { get; set; }

        /// <summary>
        /// HeaderInnerMargin, FontSize and PilotsSignature are inherited settings that this
        /// constructor overrides with defaults.
        /// </summary>
        public EasaAFEReportOptions()
        {
            HeaderInnerMargin = new Margin(Length.FromDtpPoints(1), Length.FromDtpPoints(1), Length.FromDtpPoints(0), Length.FromDtpPoints(0));
            FontSize = 8;

            ShowCommentTypeLabel = true;


            PilotsSignature = true;
            // This default matches the FieldName given in the descriptor on DurationSource.
            DurationCaption = "Total Flight Time";

            DurationSource = DurationSource.FlightTime;
        }
        /// <summary>
        /// It passes this type to GetDescriptorBase. Each subclass overrides it with its own type.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetDescriptors() => GetDescriptorBase(typeof(EasaAFEReportOptions));
		public static EasaAFEReportOptions FromJson(string json, EasaAFEReportOptions reportOptions)
		{
			// The cast throws InvalidCastException if FromJsonBase returns an object that is not
			// an EasaAFEReportOptions.
			reportOptions = (EasaAFEReportOptions) ReportOptions.FromJsonBase(json, reportOptions);
			return reportOptions;
		}
	}
	/// <summary>
	/// This variant has three custom field slots, one per label in its descriptor.
	/// </summary>
	public class EasaAFEReportOptions3: EasaAFEReportOptions, ICustomFields
    {
        [CustomFieldsOptionDescriptor("Custom Field 1", "Custom Field 2", "Custom Field 3", Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }
		public string[] CustomFieldCaptions { get; set; }
		public EasaAFEReportOptions3()
        {
            // Both arrays get one empty string per slot, so indices 0 to 2 exist before any JSON
            // is applied.
            CustomFieldNames = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
        }
        public override IEnumerable<OptionDescriptor> GetDescriptors() => GetDescriptorBase(typeof(EasaAFEReportOptions3));
		/// <summary>
		/// The "new" modifier hides the base static FromJson. This version delegates to the base
		/// method and casts the result to the three-slot type.
		/// </summary>
		public static new EasaAFEReportOptions3 FromJson(string json, EasaAFEReportOptions3 reportOptions)
		{
			reportOptions = (EasaAFEReportOptions3) EasaAFEReportOptions.FromJson(json, reportOptions);
			return reportOptions;
		}
	}

    /// <summary>
    /// This is the same as the three-slot variant but with five slots. Its arrays are sized to
    /// match the five descriptor labels.
    /// </summary>
    public class EasaAFEReportOptions5: EasaAFEReportOptions, ICustomFields
    {
        [CustomFieldsOptionDescriptor("Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5", Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }
		public string[] CustomFieldCaptions { get; set; }
		public EasaAFEReportOptions5()
        {
            CustomFieldNames = Enumerable.Range(0, 5).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 5).Select(x => string.Empty).ToArray();
        }
        public override IEnumerable<OptionDescriptor> GetDescriptors() => GetDescriptorBase(typeof(EasaAFEReportOptions5));
		/// <summary>
		/// This hides the base FromJson and casts its result to the five-slot type. The cast throws
		/// if the deserialized object is of another type.
		/// </summary>
		public static new EasaAFEReportOptions5 FromJson(string json, EasaAFEReportOptions5 reportOptions)
		{
			reportOptions = (EasaAFEReportOptions5) EasaAFEReportOptions.FromJson(json, reportOptions);
			return reportOptions;
		}
	}
}
