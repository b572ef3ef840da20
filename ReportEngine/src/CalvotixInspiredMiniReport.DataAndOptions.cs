using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;
using static ReportEngine.Utility;

namespace ReportEngine
{
	public class CalvotixInspiredMiniReportData : ReportData
	{
		public IEnumerable<FieldConfiguration> Columns { get; set; }

		public IEnumerable<LogbookRowConfiguration> Rows { get; set; }

		/// <summary>
		/// For text lines at the bottom of some report types
		/// Element will be a tuple
		/// string is formatted text
		/// CategoryCount is hours and minutes for all types including landings
		/// </summary>
		public IEnumerable<object> PriorTotals { get; set; }

		/// <summary>
		/// Columns and Rows start as empty lists so callers can enumerate them without null checks;
		/// PriorTotals is left null.
		/// </summary>
		public CalvotixInspiredMiniReportData()
		{
			Columns = new List<FieldConfiguration>();
			Rows = new List<LogbookRowConfiguration>();
		}
	}

	/// <summary>
	/// Report options
	/// </summary>
	public class CalvotixInspiredMiniReportOptions : TableReportOptions, ICustomFields
	{
		[ToggleOptionDescriptor(Title = "Comment Field Type Label", Description = "Show type/field name in comments")]
		public bool ShowCommentTypeLabel { get; set; }

		[SingleSelectOptionDescriptor(Title = "Totals calculation settings", Category = ReportOptionCategory.Generator)]
		public TotalsCalculation TotalsCalculation { get; set; }

		[SingleSelectOptionDescriptor(Title = "Start a new page")]
		public StartNewPage StartNewPage { get; set; }
		public string DateFormat { get; set; }
		public int FlightTimeFormat { get; set; }
		public string FlightDistanceUnits { get; set; }
		public string UtcFormat { get; set; }
		public int MinuteGranularity { get; set; }
		public bool HideTimeType { get; set; }

		/// <summary>
		/// Extra field names for custom fields, if some fields are to be used as 'context', then the list will also consist of 'context' fields
		/// </summary>
		[CustomFieldsOptionDescriptor(new[] { "Custom Field 1", "Custom Field 2" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
		public string[] CustomFieldNames { get; set; }

		/// <summary>
		/// Extra field captions for custom fields, if some fields are to be used as 'context', then the list will also consist of 'context' fields
		/// </summary>
		public string[] CustomFieldCaptions { get; set; }

		public CalvotixInspiredMiniReportOptions()
		{
			StartNewPage = StartNewPage.ContinuousRecords;
			// Headers get 3 points of padding per side against 2 for body cells, with a 10 point
			// minimum row height to suit the 6 point font.
			HeaderInnerMargin = new Margin(Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3), Length.FromDtpPoints(3));
			CellInnerMargin = new Margin(Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2), Length.FromDtpPoints(2));
			MinRowHeight = Length.FromDtpPoints(10);
			// Two empty placeholder entries, one per "Custom Field" label in the descriptor above,
			// so indexing slot 0 or 1 works before any names are chosen.
			CustomFieldNames = Enumerable.Range(0, 2).Select(x => string.Empty).ToArray(); // default fields for custom fields as a place holder
			// Kept the same length as CustomFieldNames so a caption lines up with each name by
			// index.
			CustomFieldCaptions = Enumerable.Range(0, 2).Select(x => string.Empty).ToArray();
			FontSize = 6;
			PageFormat = Format.Custom;
			// A custom size of 306 by 252 DTP points, which is 4.25 by 3.5 inches at 72 points per
			// inch; it only takes effect because PageFormat is Format.Custom.
			CustomPageSize = new Size
			{
				Width = Length.FromDtpPoints(306),
				Height = Length.FromDtpPoints(252)
			};
		}

		public override IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return GetDescriptorBase(typeof(CalvotixInspiredMiniReportOptions));
		}
        public static new CalvotixInspiredMiniReportOptions FromJson(string json, CalvotixInspiredMiniReportOptions reportOptions)
        {
            // The base parser receives and returns this instance, so the cast holds as long as it
            // fills the object passed in rather than making a new base-typed one.
            reportOptions = (CalvotixInspiredMiniReportOptions)TableReportOptions.FromJson(json, reportOptions);
            return reportOptions;
        }
    }
}
