using System.Collections.Generic;

namespace ReportEngine
{
	/// <summary>
	/// Describes a list option whose fixed captions name the custom fields it offers.
	/// </summary>
	public class CustomFieldsOptionDescriptor : OptionDescriptor
	{
		public IEnumerable<string> Captions { get; }

		public CustomFieldsOptionDescriptor(params string[] captions)
		{
			Captions = captions;
			Type = ReportOptionType.CustomFields;
		}
	}
}
