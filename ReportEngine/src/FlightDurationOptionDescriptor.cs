/*
 * Flight-duration option attribute that carries a settable FieldName.
 */
namespace ReportEngine
{
	public class FlightDurationOptionDescriptor : OptionDescriptor
	{
		public string FieldName { get; set; }

		public FlightDurationOptionDescriptor()
		{
			Type = ReportOptionType.FlightDuration;
		}
	}
}
