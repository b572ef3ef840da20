/*
 * Holds name, type and generator strings, which Newtonsoft serializes under those lowercase keys.
 */
using Newtonsoft.Json;

namespace ReportEngine
{
	public class ReportTreeItem
	{
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "type")]
		public string Type { get; set; }

		[JsonProperty(PropertyName = "generator")]
		public string Generator { get; set; }
	}
}
