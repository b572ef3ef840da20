/*
 * Configures a one-page variant of the ASA report with seven custom field slots that default to
 * empty, tighter cell padding, fixed Remarks and Via column widths and a smaller signature box.
 * All of these are set after the base constructor runs, so these values win over any the base
 * constructor set.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ReportEngine.Descriptors;
using UnitsNet;

namespace ReportEngine
{
    public class AsaSP30OnePageReportOptions : AsaSPReportOptions, ICustomFields
    {
        #region Options

        [CustomFieldsOptionDescriptor(FieldNames = new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5", "Custom Field 6", "Custom Field 7" },
            Title = "Customizable field settings", Category = ReportOptionCategory.Generator)
        ]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }

        #endregion Options

        public AsaSP30OnePageReportOptions()
            : base()
        {
            // Padding is 1 pt on the first two margin sides and none on the last two.
            CellInnerMargin = new Margin(Length.FromDtpPoints(1), Length.FromDtpPoints(1), Length.FromDtpPoints(0), Length.FromDtpPoints(0));
            // Seven entries each, matching the seven names in the descriptor attribute above.
            CustomFieldNames = Enumerable.Range(0, 7).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 7).Select(x => string.Empty).ToArray();
            RemarksColumnWidth = 120;
            ViaColumnWidth = 100;
            // This replaces any inherited default with a square 30 by 30 point signature box.
            FlightSignatureSize = new Size { Width = Length.FromDtpPoints(30), Height = Length.FromDtpPoints(30) };
        }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(AsaSP30OnePageReportOptions));
        }

        /// <summary>
        /// Parsing is left to AsaSPReportOptions.FromJson, and the result is cast back to this
        /// type; the cast throws if another type is returned.
        /// </summary>
        public static new AsaSP30OnePageReportOptions FromJson(string json, AsaSP30OnePageReportOptions reportOptions)
        {
            reportOptions = (AsaSP30OnePageReportOptions)AsaSPReportOptions.FromJson(json, reportOptions);
            return reportOptions;
        }
    }
}
