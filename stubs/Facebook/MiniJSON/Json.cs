// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json (the SDK can't be had here): parses and
// writes JSON through LitJson, with MiniJSON's plain object shapes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace Facebook.MiniJSON
{
	/// <summary>
	/// JSON to and from plain objects, as MiniJSON: objects are Dictionary&lt;string, object&gt;,
	/// arrays List&lt;object&gt;, whole numbers long, other numbers double, then string, bool and
	/// null.
	/// </summary>
	public static class Json
	{
		#region Deserialize

		/// <summary>
		/// Parses a JSON object or array; null for null input or text that is not valid JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				JsonReader reader = new JsonReader(json);
				if (!reader.Read())
					return null;
				return ReadValue(reader);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		/// <summary>
		/// Reads the value whose first token the reader is on.
		/// </summary>
		static object ReadValue(JsonReader reader)
		{
			switch (reader.Token)
			{
				case JsonToken.ObjectStart:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					while (reader.Read() && reader.Token != JsonToken.ObjectEnd)
					{
						string key = (string)reader.Value;
						reader.Read();
						obj[key] = ReadValue(reader);
					}
					return obj;
				case JsonToken.ArrayStart:
					List<object> list = new List<object>();
					while (reader.Read() && reader.Token != JsonToken.ArrayEnd)
						list.Add(ReadValue(reader));
					return list;
				case JsonToken.Int:
				case JsonToken.Long:
					return Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
				case JsonToken.Double:
					return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
				case JsonToken.String:
				case JsonToken.Boolean:
					return reader.Value;
				default:
					return null;
			}
		}

		#endregion

		#region Serialize

		/// <summary>
		/// Writes a value as JSON: dictionaries as objects, lists as arrays, numbers, strings, bools
		/// and null as themselves, and anything else as its ToString() text.
		/// </summary>
		public static string Serialize(object obj)
		{
			JsonWriter writer = new JsonWriter();
			// LitJson's writer wants an object or array at the top; a lone value is written inside an
			// array that is then cut away.
			bool lone = !(obj is IDictionary) && !(obj is IList);
			if (lone)
				writer.WriteArrayStart();
			WriteValue(writer, obj);
			if (!lone)
				return writer.ToString();
			writer.WriteArrayEnd();
			string text = writer.ToString();
			return text.Substring(1, text.Length - 2);
		}

		static void WriteValue(JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.Write((string)null);
			}
			else if (value is string || value is char)
			{
				writer.Write(value.ToString());
			}
			else if (value is bool)
			{
				writer.Write((bool)value);
			}
			else if (value is IDictionary)
			{
				IDictionary dict = (IDictionary)value;
				writer.WriteObjectStart();
				foreach (object key in dict.Keys)
				{
					writer.WritePropertyName(key.ToString());
					WriteValue(writer, dict[key]);
				}
				writer.WriteObjectEnd();
			}
			else if (value is IList)
			{
				writer.WriteArrayStart();
				foreach (object item in (IList)value)
					WriteValue(writer, item);
				writer.WriteArrayEnd();
			}
			else if (value is float || value is double || value is decimal)
			{
				writer.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
			else if (value is ulong)
			{
				writer.Write((ulong)value);
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
			{
				writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else
			{
				writer.Write(value.ToString());
			}
		}

		#endregion
	}
}
