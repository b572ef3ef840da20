/*
 * Option attribute whose only setting is the StartFinishTimes option type.
 */
namespace ReportEngine
{
	public class StartFinishTimesOptionDescriptor : OptionDescriptor
	{
		public StartFinishTimesOptionDescriptor()
		{
			Type = ReportOptionType.StartFinishTimes;
		}
	}
}
