/*
 * Option attribute whose only setting is the Image option type.
 */
namespace ReportEngine
{
	public class ImageOptionDescriptor
		: OptionDescriptor
	{
		public ImageOptionDescriptor()
		{
			Type = ReportOptionType.Image;
		}
	}
}
