/*
 * Sets the EASA FCL options for a 14-field layout. It matches the 13-field variant except for one
 * extra custom field, whose super-header entry is -1 in the index.
 */
using System.Linq;
using System.Collections.Generic;


namespace ReportEngine
{
	public class EasaFCLReportOptions14 : EasaFCLReportOptions, ICustomFields
    {
        [CustomFieldsOptionDescriptor(
            new[]
            {
                "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5",
                "Custom Field 6", "Custom Field 7", "Custom Field 8", "Custom Field 9", "Custom Field 10",
                "Custom Field 11", "Custom Field 12", "Custom Field 13", "Custom Field 14"
            },
            Title = "Customizable field settings",
            Category = ReportOptionCategory.Generator
        )]
        public string[] CustomFieldNames { get; set; }
		public string[] CustomFieldCaptions { get; set; }

		public int[] SuperHeaderIndex { get; set; }

		public EasaFCLReportOptions14()
		{
			// Names and captions start as 14 empty strings, one for each descriptor label, so
			// their indices line up with SuperHeaderIndex.
			CustomFieldNames = Enumerable.Range(0, 14)
				.Select(x => string.Empty)
				.ToArray();

			CustomFieldCaptions = Enumerable.Range(0, 14)
				.Select(x => string.Empty)
				.ToArray();

			// Fields 1–4 map to super-header 1, field 5 gets -1 (outside the 1–4 range), fields
			// 6–7 map to 2, 8–11 to 3 and 12–14 to 4.
			SuperHeaderIndex = new[] { 1,  1,  1,  1, -1,  2,  2,  3,  3,  3,  3,  4,  4,  4 };
		}

		public override IEnumerable<OptionDescriptor> GetDescriptors()
		{
			return GetDescriptorBase(typeof(EasaFCLReportOptions14));
		}

		public new static EasaFCLReportOptions14 FromJson(string json, EasaFCLReportOptions14 reportOptions)
		{
			// Deserializes through the base EasaFCLReportOptions.FromJson and then casts the
			// result to the 14-field type.
			reportOptions = (EasaFCLReportOptions14)EasaFCLReportOptions.FromJson(json, reportOptions);

			return reportOptions;
		}
	}
}
