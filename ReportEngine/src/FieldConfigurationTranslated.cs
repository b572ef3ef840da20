/*
 * Adds translated section and caption texts, both empty until set, to a field configuration.
 */
namespace ReportEngine
{
	public class FieldConfigurationTranslated : FieldConfiguration
	{
		public string SectionTranslated { get; set; }

		public string CaptionTranslated { get; set; }

		public FieldConfigurationTranslated()
		{
			SectionTranslated = string.Empty;
			CaptionTranslated = string.Empty;
		}
	}
}
