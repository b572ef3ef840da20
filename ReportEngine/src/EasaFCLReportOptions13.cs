/*
 * Sets the EASA FCL options for a 13-field layout, with 13 custom field names and captions and a
 * super-header index for each field. Serialization reuses the base EasaFCLReportOptions path.
 */
using System.Linq;
using System.Collections.Generic;


namespace ReportEngine
{
	public class EasaFCLReportOptions13 : EasaFCLReportOptions, ICustomFields
    {
        [CustomFieldsOptionDescriptor(
            new[]
            {
                "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5",
                "Custom Field 6", "Custom Field 7", "Custom Field 8", "Custom Field 9", "Custom Field 10",
                "Custom Field 11", "Custom Field 12", "Custom Field 13"
            },
            Title = "Customizable field settings",
            Category = ReportOptionCategory.Generator
        )]
		public string[] CustomFieldNames { get; set; }
		public string[] CustomFieldCaptions { get; set; }

		public int[] SuperHeaderIndex { get; set; }

		public EasaFCLReportOptions13()
		{
			// Name and caption arrays both start as 13 empty strings, matching the 13 descriptor
			// labels, so each index lines up across all three arrays.
			CustomFieldNames = Enumerable.Range(0, 13)
				.Select(x => string.Empty)
				.ToArray();

			CustomFieldCaptions = Enumerable.Range(0, 13)
				.Select(x => string.Empty)
				.ToArray();

			// Assigns each field, in order, a super-header number: fields 1–4 go under 1, 5–6
			// under 2, 7–10 under 3 and 11–13 under 4.
			SuperHeaderIndex = new[] { 1,  1,  1,  1,  2,  2,  3,  3,  3,  3,  4,  4,  4 };
		}

		public override IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return GetDescriptorBase(typeof(EasaFCLReportOptions13));
		}

		public new static EasaFCLReportOptions13 FromJson(string json, EasaFCLReportOptions13 reportOptions)
		{
            // Runs the base deserialization and then narrows the result, so a non-13 instance
            // coming back would fail the cast.
            reportOptions = (EasaFCLReportOptions13)EasaFCLReportOptions.FromJson(json, reportOptions);

			return reportOptions;
		}
	}
}
