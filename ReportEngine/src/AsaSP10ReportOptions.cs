/*
 * Extends the shared ASA report options with six custom field slots, whose names and captions
 * start empty and are exposed as generator options through the descriptor attribute.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ReportEngine.Descriptors;
using UnitsNet;

namespace ReportEngine
{
    public class AsaSP10ReportOptions : AsaSPReportOptions, ICustomFields
    {
        #region Options

        [CustomFieldsOptionDescriptor(FieldNames = new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5", "Custom Field 6" },
            Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }

        #endregion Options

        public AsaSP10ReportOptions()
            : base()
        {
            // Both arrays get six empty entries, one per name listed in the descriptor attribute,
            // so a fresh instance has no null slots.
            CustomFieldNames = Enumerable.Range(0, 6).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 6).Select(x => string.Empty).ToArray();
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(AsaSP10ReportOptions));
        }

        /// <summary>
        /// The new keyword hides the base FromJson; this method delegates parsing to
        /// AsaSPReportOptions and only narrows the result, which throws if a different type comes
        /// back.
        /// </summary>
        public static new AsaSP10ReportOptions FromJson(string json, AsaSP10ReportOptions reportOptions)
        {
            reportOptions = (AsaSP10ReportOptions)AsaSPReportOptions.FromJson(json, reportOptions);
            return reportOptions;
        }
    }
}
