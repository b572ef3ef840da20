/*
 * Configures the full ASA SP30 report with thirteen custom field slots, four editable super-header
 * captions, and a SuperHeaderIndex array that gives each custom field a number. The constructor
 * fills these defaults after the base constructor runs. FromJson delegates to the shared ASA
 * parser and casts the result back.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ReportEngine.Descriptors;
using UnitsNet;

namespace ReportEngine
{
    public class AsaSP30ReportOptions : AsaSPReportOptions, ICustomFields, ISuperHeaders
    {
        #region Options

        [HeadersOptionDescriptor(SuperHeaders = new[] { "Custom Super-header 1", "Custom Super-header 2", "Custom Super-header 3", "Custom Super-header 4" },
            Title = "Custom Super-header settings",
            Category = ReportOptionCategory.Generator)]
        public string[] SuperHeaders { get; set; }

        [CustomFieldsOptionDescriptor(FieldNames = new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5", "Custom Field 6", "Custom Field 7", "Custom Field 8", "Custom Field 9", "Custom Field 10", "Custom Field 11", "Custom Field 12", "Custom Field 13" },
            Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }

        public int[] SuperHeaderIndex { get; set; }

        #endregion Options

        public AsaSP30ReportOptions()
            : base()
        {
            // Three captions are filled and the fourth slot is left empty, matching the four
            // entries in the descriptor attribute.
            SuperHeaders = new[] { "Aircraft Category and Class", "Conditions of Flight", "Type of Piloting Time", string.Empty };
            CustomFieldNames = Enumerable.Range(0, 13).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 13).Select(x => string.Empty).ToArray();
            // There are thirteen entries, one per custom field. Fields 1–3 get 1, fields 4–6 get
            // 2, the seventh gets -1, fields 8–9 get 3 and fields 10–13 get 4, so values 1 to 4
            // line up with the four super-header slots.
            SuperHeaderIndex = new[] { 1, 1, 1, 2, 2, 2, -1, 3, 3, 4, 4, 4, 4 };
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(AsaSP30ReportOptions));
        }

        public static new AsaSP30ReportOptions FromJson(string json, AsaSP30ReportOptions reportOptions)
        {
            reportOptions = (AsaSP30ReportOptions)AsaSPReportOptions.FromJson(json, reportOptions);
            return reportOptions;
        }
    }
}
