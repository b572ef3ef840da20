/*
 * Produces a career summary report whose data holds only the registration contact block;
 * everything else comes from the report options. Those options are stored as one JSON string under
 * "CareerSummaryReport". Loading falls back to defaults when the stored string is empty or
 * whitespace. Both loading and updating from JSON refresh images afterward.
 */
using Newtonsoft.Json;
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public class CareerSummaryReportGenerator : ReportGenerator
    {
        public CareerSummaryReportGenerator()
        {
            this.ReportOptions = new CareerSummaryReportOptions();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var data = new CareerSummaryReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
            };
            var report = new CareerSummaryReport((CareerSummaryReportOptions)ReportOptions, data);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            // Only the report option descriptors are offered; this generator has no field or
            // comment selection.
            return this.ReportOptions.GetDescriptors();
        }

        /// <summary>
        /// Contains no await, so it runs synchronously on the caller's thread, unlike
        /// StoreReportSettingsAsync, which uses Task.Run.
        /// </summary>
        public override async Task LoadReportSettingsAsync()
        {
            var json = ReportSetting.GetReportSettingLongString("CareerSummaryReport", string.Empty);

            if (string.IsNullOrWhiteSpace(json))
            {
                this.ReportOptions = new CareerSummaryReportOptions();
            }
            else
            {
                this.ReportOptions = json.ToReportOptions<CareerSummaryReportOptions>();
            }

            PopulateImages();
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString("CareerSummaryReport", this.ReportOptions.ToJson());
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The current options are passed to FromJson together with the new JSON.
            this.ReportOptions = CareerSummaryReportOptions.FromJson(json, (CareerSummaryReportOptions)this.ReportOptions);
            PopulateImages();
            return (CareerSummaryReportOptions)this.ReportOptions;
        }
    }
}
