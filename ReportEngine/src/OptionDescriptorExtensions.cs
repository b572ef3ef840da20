/*
 * Serializes option descriptors to JSON with camelCase property names and a converter for UnitsNet
 * quantities. JsonIgnore properties such as FieldNames and SuperHeaders are left out, so only
 * Captions appears.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnitsNet.Serialization.JsonNet;

namespace ReportEngine
{
	public static class OptionDescriptorExtensions
	{
		public static string ToJson(this IEnumerable<OptionDescriptor> descriptors)
		{
			var jsonResolver = new DefaultContractResolver()
			{
				NamingStrategy = new CamelCaseNamingStrategy()
			};

			var jsonSettings = new JsonSerializerSettings
			{
				ContractResolver = jsonResolver
			};

			jsonSettings.Converters.Add(new UnitsNetIQuantityJsonConverter());

			return JsonConvert.SerializeObject(descriptors, jsonSettings);
		}

	}
}
