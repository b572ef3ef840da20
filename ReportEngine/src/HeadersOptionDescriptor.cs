/*
 * Headers option attribute. SuperHeaders is a JSON-ignored array view over Captions that is copied
 * on each read, and assigning it replaces Captions.
 */
using System.Collections.Generic;

namespace ReportEngine
{
	public class HeadersOptionDescriptor : OptionDescriptor
	{
		public IEnumerable<string> Captions { get; private set; }

		/// <summary>The captions, as the named attribute argument gives them.</summary>
		[Newtonsoft.Json.JsonIgnore]
		public string[] SuperHeaders { get => System.Linq.Enumerable.ToArray(Captions); set => Captions = value; }

		public HeadersOptionDescriptor(params string[] captions)
		{
			Captions = captions;
			Type = ReportOptionType.Headers;
		}
	}
}
