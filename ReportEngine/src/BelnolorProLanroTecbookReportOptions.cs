/*
 * Holds options for the larger logbook variant: eight custom field slots on top of the shared
 * pilot options, its own dark-caption field set and a smaller font. Descriptors are reported for
 * this concrete type, and FromJson fills an instance through the shared base routine.
 */
using System.Collections.Generic;
using System.Linq;

namespace ReportEngine
{
    public class BelnolorProLanroTecbookReportOptions : BelnolorPilotReportOptions, ICustomFields
    {
        public BelnolorProLanroTecbookReportOptions()
        {
            // Each array gets eight entries, matching the eight labels in the descriptor on
            // CustomFieldNames; a given index means the same slot in both arrays.
            CustomFieldNames = Enumerable.Range(0, 8).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 8).Select(x => string.Empty).ToArray();
            // Replaces the set the base constructor assigned with a separate instance.
            DarkCaptionFieldNames = new HashSet<string>() { 
                "DSEDUALTIME",
                "DSEPICTIME",
                "DSESICTIME",
                "NSEDUALTIME",
                "NSEPICTIME",
                "NSESICTIME",
                "DMEDUALTIME",
                "DMEPICTIME",
                "DMESICTIME",
                "NMEDUALTIME",
                "NMEPICTIME",
                "NMESICTIME",
                "CROSSCOUNTRYDDUAL",
                "CROSSCOUNTRYDPIC",
                "CROSSCOUNTRYDSIC",
                "CROSSCOUNTRYNDUAL",
                "CROSSCOUNTRYNPIC",
                "CROSSCOUNTRYNSIC",
                "ACTUALINSTRUMENT",
                "FIELDNAME1",
                "SIMINSTRUMENT",
                "NUMINSTRUMENTAPPROACHES",
                "DAYTAKEOFFS",
                "NIGHTTAKEOFFS",
                "DAYLANDINGS",
                "NIGHTLANDINGS",
                "INSTRUCTORTIME"
            };

            // Runs after the base constructor, so it overrides the base default of 10 for this
            // type.
            this.FontSize = 8;
        }

        [CustomFieldsOptionDescriptor(new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3", "Custom Field 4", "Custom Field 5", "Custom Field 6", "Custom Field 7", "Custom Field 8" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(BelnolorProLanroTecbookReportOptions));
        }

        public static BelnolorProLanroTecbookReportOptions FromJson(string json, BelnolorProLanroTecbookReportOptions reportOptions)
        {
            // Throws InvalidCastException if FromJsonBase returns an object of another type.
            reportOptions = (BelnolorProLanroTecbookReportOptions)FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
