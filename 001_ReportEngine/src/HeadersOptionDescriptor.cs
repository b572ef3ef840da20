using System.Collections.Generic;

namespace ReportEngine
{
	/// <summary>
	/// Describes an option listing header captions in the order they were passed.
	/// </summary>
	public class HeadersOptionDescriptor : OptionDescriptor
	{
		public IEnumerable<string> Captions { get; }

		public HeadersOptionDescriptor(params string[] captions)
		{
			Captions = captions;
			Type = ReportOptionType.Headers;
		}
	}
}
