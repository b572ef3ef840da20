/*
 * Option attribute of type Toggle; the signature options derive from it and overwrite the type
 * afterwards.
 */
namespace ReportEngine
{
	public class ToggleOptionDescriptor : OptionDescriptor
	{
		public ToggleOptionDescriptor()
		{
			Type = ReportOptionType.Toggle;
		}
	}
}
