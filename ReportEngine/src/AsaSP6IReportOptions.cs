/*
 * Widens the ASA SPI options to seventeen custom field slots and, in a constructor that runs after
 * the base one, assigns new values to the inherited SuperHeaderIndex and
 * SolidBackgroundFieldNames. Descriptors are read from this type, and FromJson delegates parsing
 * to AsaSPIReportOptions before casting back.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ReportEngine.Descriptors;
using UnitsNet;

namespace ReportEngine
{
    /// <summary>
    /// Updated Asa report with changes in columns configuration
    /// </summary>
    public class AsaSP6IReportOptions : AsaSPIReportOptions, ICustomFields
    {
        #region Options

        [CustomFieldsOptionDescriptor(FieldNames = new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4",
                "Custom Field 5", "Custom Field 6", "Custom Field 7", "Custom Field 8", "Custom Field 9", "Custom Field 10",
                "Custom Field 11", "Custom Field 12", "Custom Field 13", "Custom Field 14", "Custom Field 15",
                "Custom Field 16", "Custom Field 17" },
            Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        /// <summary>
        /// Allow 17 custom fields.
        /// </summary>
        public string[] CustomFieldCaptions { get; set; }
        #endregion Options

        public AsaSP6IReportOptions()
            : base()
        {
            CustomFieldNames = Enumerable.Range(0, 17).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 17).Select(x => string.Empty).ToArray();
            // There are seventeen entries, one per custom field, grouped as 1 for fields 1–4, 2
            // for fields 5–9, 3 for fields 10–12 and 4 for fields 13–17.
            SuperHeaderIndex = new[] { 1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3, 4, 4, 4, 4, 4 };
            // The set holds fourteen names, FIELDNAME1–9 and FIELDNAME13–17, leaving out 10–12,
            // which are the positions given 3 in SuperHeaderIndex. It uses the default ordinal
            // string comparer, so lookups are case-sensitive.
            SolidBackgroundFieldNames = new HashSet<string>
            {
                "FIELDNAME1", "FIELDNAME2", "FIELDNAME3", "FIELDNAME4", "FIELDNAME5", "FIELDNAME6", "FIELDNAME7", "FIELDNAME8", "FIELDNAME9",
                "FIELDNAME13", "FIELDNAME14", "FIELDNAME15", "FIELDNAME16", "FIELDNAME17"
            };
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(AsaSP6IReportOptions));
        }

        public static new AsaSP6IReportOptions FromJson(string json, AsaSP6IReportOptions reportOptions)
        {
            reportOptions = (AsaSP6IReportOptions)AsaSPIReportOptions.FromJson(json, reportOptions);
            return reportOptions;
        }
    }
}
