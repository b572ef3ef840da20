/*
 * Toggle option whose type is overwritten to FlightSignature after the base constructor.
 */
namespace ReportEngine
{
	public class FlightSignatureOptionDescriptor : ToggleOptionDescriptor
	{
		public FlightSignatureOptionDescriptor()
		{
			Type = ReportOptionType.FlightSignature;
		}
	}
}
