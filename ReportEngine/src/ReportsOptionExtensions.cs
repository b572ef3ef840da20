/*
 * Converts report options to and from JSON with the same UnitsNet quantity converter on both
 * sides, so lengths round-trip. Unlike descriptor JSON, property names keep their default casing.
 * T picks the options type to build.
 */
using Newtonsoft.Json;
using UnitsNet.Serialization.JsonNet;

namespace ReportEngine
{
	public static class ReportsOptionExtensions
	{
		public static string ToJson(this ReportOptions reportOptions)
		{
			var jsonSettings = new JsonSerializerSettings();

			jsonSettings.Converters.Add(new UnitsNetIQuantityJsonConverter());

			return JsonConvert.SerializeObject(reportOptions, jsonSettings);
		}

		public static T ToReportOptions<T>(this string json)
		{
			var jsonSettings = new JsonSerializerSettings();

			jsonSettings.Converters.Add(new UnitsNetIQuantityJsonConverter());

			var reportOptions = JsonConvert.DeserializeObject<T>(json, jsonSettings);

			return reportOptions;
		}
	}
}
