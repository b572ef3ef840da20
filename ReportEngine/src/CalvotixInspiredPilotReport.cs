using System;
using System.Collections.Generic;
using System.Linq;
using UnitsNet;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;
using static ReportEngine.Utility;

namespace ReportEngine
{
	/// <summary>
	/// More or less like Calvotix original form
	/// </summary>
	public class CalvotixInspiredPilotReportData : ReportData
	{
		/// <summary>
		/// Columns
		/// </summary>
		public IEnumerable<FieldConfiguration> Columns { get; set; }

		/// <summary>
		/// Table rows
		/// </summary>
		public IEnumerable<LogbookRowConfiguration> Rows { get; set; }

		/// <summary>
		/// For text lines at the bottom of some report types
		/// Element will be a tuple
		/// string is formatted text
		/// CategoryCount is hours and minutes for all types including landings
		/// </summary>
		public IEnumerable<object> PriorTotals { get; set; }
		public Dictionary<int, string> SignaturesContainer { get; set; }

		/// <summary>
		/// SignaturesContainer starts empty rather than null, unlike PriorTotals, so lookups by key
		/// need no null check.
		/// </summary>
		public CalvotixInspiredPilotReportData()
		{
			Columns = new List<FieldConfiguration>();
			Rows = new List<LogbookRowConfiguration>();
			SignaturesContainer = new Dictionary<int, string>();
		}
	}

	public class CalvotixInspiredPilotReportOptions : CalvotixInspiredReportOptions, ICustomFields
	{
		[CustomFieldsOptionDescriptor(new[] { "Custom Field 1", "Custom Field 2" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
		public string[] CustomFieldNames { get; set; }
		
		public string[] CustomFieldCaptions { get; set; }

		public CalvotixInspiredPilotReportOptions()
		{
			// Two empty slots, matching the two "Custom Field" labels in the descriptor, so each
			// index exists before the user picks fields.
			CustomFieldNames = Enumerable.Range(0, 2).Select(x => string.Empty).ToArray(); // default fields for custom fields as a place holder
			CustomFieldCaptions = Enumerable.Range(0, 2).Select(x => string.Empty).ToArray();

			// Columns named here are drawn with a solid background; entries must match field names
			// exactly, since HashSet uses case-sensitive default string comparison.
			SolidBackgroundFieldNames = new HashSet<string>
			{

				"DURATION",
				"FIELDNAME1",
				"SIMINSTRUMENT",
				"SIMULATORTIME",
				"NIGHTLANDINGS",
				"NIGHTTIME",
				"PICTIME",
				"DUALTIME",
				"HOLDING",
			};
		}

		public new static CalvotixInspiredPilotReportOptions FromJson(string json, CalvotixInspiredPilotReportOptions reportOptions)
		{
			// The cast depends on the base parser returning the same derived instance it was
			// given.
			reportOptions = (CalvotixInspiredPilotReportOptions)CalvotixInspiredReportOptions.FromJson(json, reportOptions);
			return reportOptions;
		}

		public override IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return GetDescriptorBase(typeof(CalvotixInspiredPilotReportOptions));
		}


	}
}
