/*
 * Single-select option whose type is overwritten to PageFormat after the base sets SingleSelect.
 */
namespace ReportEngine
{
	public class PageFormatOptionDescriptor : SingleSelectOptionDescriptor
	{
		public PageFormatOptionDescriptor()
		{
			Type = ReportOptionType.PageFormat;
		}
	}
}
