/*
 * Describes a custom-fields report option as an attribute. FieldNames is a JSON-ignored array view
 * over Captions, so assigning it as a named argument replaces Captions.
 */
using System.Collections.Generic;

namespace ReportEngine
{
	public class CustomFieldsOptionDescriptor : OptionDescriptor
	{
		public IEnumerable<string> Captions { get; private set; }

		/// <summary>The captions, as the named attribute argument gives them.</summary>
		[Newtonsoft.Json.JsonIgnore]
		public string[] FieldNames { get => System.Linq.Enumerable.ToArray(Captions); set => Captions = value; }

		public CustomFieldsOptionDescriptor(params string[] captions)
		{
			Captions = captions;
			Type = ReportOptionType.CustomFields;
		}
	}
}
