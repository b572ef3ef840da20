// Stand-in for the outside library UnitsNet.Serialization.JsonNet, which the package registry does not serve:
// a Newtonsoft converter for UnitsNet quantities in the same JSON shape stored report settings use:
// {"Unit":"LengthUnit.DtpPoint","Value":12.0}.
using System;
using Newtonsoft.Json;
using UnitsNet;
using UnitsNet.Units;

namespace UnitsNet.Serialization.JsonNet
{
	public class UnitsNetIQuantityJsonConverter : JsonConverter
	{
		private class ValueUnit
		{
			public string Unit { get; set; }
			public double Value { get; set; }
		}

		public override bool CanConvert(Type objectType)
		{
			var type = Nullable.GetUnderlyingType(objectType) ?? objectType;
			return typeof(IQuantity).IsAssignableFrom(type);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			var quantity = (IQuantity)value;
			// Written through the serializer, so the naming strategy in use applies to "Unit" and "Value".
			serializer.Serialize(writer, new ValueUnit { Unit = quantity.Unit.GetType().Name + "." + quantity.Unit, Value = (double)quantity.Value });
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;
			var valueUnit = serializer.Deserialize<ValueUnit>(reader);
			var unit = valueUnit.Unit.Split('.');
			var unitType = typeof(LengthUnit).Assembly.GetType("UnitsNet.Units." + unit[0], true);
			var unitValue = (Enum)Enum.Parse(unitType, unit[1]);
			return Quantity.From(valueUnit.Value, unitValue);
		}
	}
}
