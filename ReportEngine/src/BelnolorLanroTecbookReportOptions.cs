/*
 * Holds logbook report options that add three custom field slots to the shared pilot options. The
 * constructor sizes both slot arrays to three and installs its own dark-caption name set.
 * GetDescriptors reports descriptors for this concrete type, and FromJson fills an instance from
 * JSON through the shared base routine.
 */
using System.Collections.Generic;
using System.Linq;

namespace ReportEngine
{
    /// <summary>
    /// Logbook options with three custom field slots; layout, signature and time settings come from
    /// BelnolorPilotReportOptions.
    /// </summary>
    public class BelnolorLanroTecbookReportOptions : BelnolorPilotReportOptions, ICustomFields
    {
        public BelnolorLanroTecbookReportOptions()
        {
            // Both arrays get three entries, so index i in each lines up with the i-th label in
            // the descriptor on CustomFieldNames; keep the array sizes and that label list the
            // same length.
            CustomFieldNames = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
            CustomFieldCaptions = Enumerable.Range(0, 3).Select(x => string.Empty).ToArray();
            // The base constructor has already run, so this assignment replaces the set it
            // assigned with a separate HashSet owned by this object.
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
                "INSTRUCTORTIME",
            };
        }


        [CustomFieldsOptionDescriptor(new[] { "Custom Field 1", "Custom Field 2", "Custom Field 3" }, Title = "Customizable field settings", Category = ReportOptionCategory.Generator)]
        public string[] CustomFieldNames { get; set; }

        public string[] CustomFieldCaptions { get; set; }

        public override IEnumerable<OptionDescriptor> GetDescriptors()
        {
            return GetDescriptorBase(typeof(BelnolorLanroTecbookReportOptions));
        }

        public static BelnolorLanroTecbookReportOptions FromJson(string json, BelnolorLanroTecbookReportOptions reportOptions)
        {
            // The cast throws InvalidCastException if FromJsonBase returns an object of another
            // type; the parameter is only reused to hold the result.
            reportOptions = (BelnolorLanroTecbookReportOptions)FromJsonBase(json, reportOptions);
            return reportOptions;
        }
    }
}
