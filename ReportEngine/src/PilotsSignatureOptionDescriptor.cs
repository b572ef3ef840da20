/*
 * Toggle option whose type is overwritten to PilotsSignature after the base constructor.
 */
namespace ReportEngine
{
	public class PilotsSignatureOptionDescriptor : ToggleOptionDescriptor
	{
		public PilotsSignatureOptionDescriptor()
		{
			Type = ReportOptionType.PilotsSignature;
		}
	}
}
