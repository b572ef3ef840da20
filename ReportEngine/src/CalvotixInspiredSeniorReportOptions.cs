/*
 * Extends the shared Calvotix-inspired options with four custom field name and caption slots and a
 * fixed set of field names that are drawn with a solid background. Descriptors are read from this
 * type, and JSON loading goes through the parent's FromJson, whose result is cast back to this
 * class.
 */
using System.Collections.Generic;
using System.Linq;

namespace ReportEngine
{
	public class CalvotixInspiredSeniorReportOptions : CalvotixInspiredReportOptions, ICustomFields
	{
		[CustomFieldsOptionDescriptor(new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
		public string[] CustomFieldNames { get; set; }
		public string[] CustomFieldCaptions { get; set; }

		public CalvotixInspiredSeniorReportOptions()
		{
			// Four empty slots, matching the four captions on the descriptor above.
			CustomFieldNames = Enumerable.Range(0, 4).Select(x => string.Empty).ToArray();
			CustomFieldCaptions = Enumerable.Range(0, 4).Select(x => string.Empty).ToArray();

			SolidBackgroundFieldNames = new HashSet<string>
			{
				"DURATION",
				"FAACAT___B",
				"FIELDNAME2",
				"SIMINSTRUMENT",
				"SIMULATORTIME",
				"NIGHTLANDINGS",
				"NIGHTTIME",
				"PICTIME",
				"DUALTIME",
				"HOLDING",
				"INSTRUCTORTIME"
			};
		}

		public override IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return GetDescriptorBase(typeof(CalvotixInspiredSeniorReportOptions));
		}

		public static CalvotixInspiredSeniorReportOptions FromJson(string json, CalvotixInspiredSeniorReportOptions reportOptions)
		{
			reportOptions = (CalvotixInspiredSeniorReportOptions)CalvotixInspiredReportOptions.FromJson(json, reportOptions);
			return reportOptions;
		}
	}
}
