/*
 * Json.NET calls CanConvert to pick this converter, then WriteJson or ReadJson for each value.
 * Writing emits only the raw encrypted form from GetEncrypted. Reading hands that raw form to the
 * matching FromEncrypted. The JSON type read for each obscured type must match what GetEncrypted
 * wrote for it: float and bool are read as int, and double as long.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

namespace Fentetix
{
	/// <summary>
	/// Writes the ObscuredInt/Long/Float/Double/String/Bool fields of a save in their encrypted form and
	/// reads them back from it, so a save file holds no plain obscured value.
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
			// A null reference is written as a JSON null.
			if (value == null)
			{
				writer.WriteNull();
			}
			else if (value is ObscuredInt)
			{
				writer.WriteValue(((ObscuredInt)value).GetEncrypted());
			}
			else if (value is ObscuredLong)
			{
				writer.WriteValue(((ObscuredLong)value).GetEncrypted());
			}
			else if (value is ObscuredFloat)
			{
				writer.WriteValue(((ObscuredFloat)value).GetEncrypted());
			}
			else if (value is ObscuredDouble)
			{
				writer.WriteValue(((ObscuredDouble)value).GetEncrypted());
			}
			else if (value is ObscuredString)
			{
				writer.WriteValue(((ObscuredString)value).GetEncrypted());
			}
			else if (value is ObscuredBool)
			{
				writer.WriteValue(((ObscuredBool)value).GetEncrypted());
			}
			else
			{
				// Reached only for a type outside the six that CanConvert accepts.
				writer.WriteNull();
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Strings are handled before the null-token check, so a JSON null for a string still
			// goes through FromEncrypted.
			if (objectType == typeof(ObscuredString))
			{
				return ObscuredString.FromEncrypted(serializer.Deserialize<string>(reader));
			}
			// For every other type, a JSON null keeps existingValue, which is the value already on
			// the object or the type's default.
			if (reader.TokenType == JsonToken.Null)
			{
				return existingValue;
			}
			if (objectType == typeof(ObscuredInt))
			{
				return ObscuredInt.FromEncrypted(serializer.Deserialize<int>(reader));
			}
			if (objectType == typeof(ObscuredLong))
			{
				return ObscuredLong.FromEncrypted(serializer.Deserialize<long>(reader));
			}
			if (objectType == typeof(ObscuredFloat))
			{
				return ObscuredFloat.FromEncrypted(serializer.Deserialize<int>(reader));
			}
			if (objectType == typeof(ObscuredDouble))
			{
				return ObscuredDouble.FromEncrypted(serializer.Deserialize<long>(reader));
			}
			// CanConvert limits callers to the six types, so only ObscuredBool reaches this line.
			return ObscuredBool.FromEncrypted(serializer.Deserialize<int>(reader));
		}
	}
}
