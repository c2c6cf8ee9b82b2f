using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

namespace Fentetix
{
	/// <summary>
	/// Writes the ObscuredInt/Long/Float/Double/String/Bool fields of a save as their plain values and
	/// reads plain values back into them, so a save file holds no in-memory obscuring state.
	/// </summary>
	public class ObscuredValueConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(ObscuredInt) || objectType == typeof(ObscuredLong)
				|| objectType == typeof(ObscuredFloat) || objectType == typeof(ObscuredDouble)
				|| objectType == typeof(ObscuredString) || objectType == typeof(ObscuredBool);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
			}
			else if (value is ObscuredInt)
			{
				writer.WriteValue((int)(ObscuredInt)value);
			}
			else if (value is ObscuredLong)
			{
				writer.WriteValue((long)(ObscuredLong)value);
			}
			else if (value is ObscuredFloat)
			{
				writer.WriteValue((float)(ObscuredFloat)value);
			}
			else if (value is ObscuredDouble)
			{
				writer.WriteValue((double)(ObscuredDouble)value);
			}
			else if (value is ObscuredString)
			{
				writer.WriteValue((string)(ObscuredString)value);
			}
			else if (value is ObscuredBool)
			{
				writer.WriteValue((bool)(ObscuredBool)value);
			}
			else
			{
				writer.WriteNull();
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (objectType == typeof(ObscuredString))
			{
				return (ObscuredString)serializer.Deserialize<string>(reader);
			}
			if (reader.TokenType == JsonToken.Null)
			{
				return existingValue;
			}
			if (objectType == typeof(ObscuredInt))
			{
				return (ObscuredInt)serializer.Deserialize<int>(reader);
			}
			if (objectType == typeof(ObscuredLong))
			{
				return (ObscuredLong)serializer.Deserialize<long>(reader);
			}
			if (objectType == typeof(ObscuredFloat))
			{
				return (ObscuredFloat)serializer.Deserialize<float>(reader);
			}
			if (objectType == typeof(ObscuredDouble))
			{
				return (ObscuredDouble)serializer.Deserialize<double>(reader);
			}
			return (ObscuredBool)serializer.Deserialize<bool>(reader);
		}
	}
}
