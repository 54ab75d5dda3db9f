// Stand-in for JsonFx's JsonFx.Json.JsonReader and JsonWriter (JsonFx can't be had here): they hand
// the text on to LitJson.
namespace JsonFx.Json
{
	/// <summary>
	/// Reads JSON into objects.
	/// </summary>
	public class JsonReader
	{
		/// <summary>Reads the JSON text into a T (public fields and properties by name).</summary>
		public static T Deserialize<T>(string value)
		{
			return LitJson.JsonMapper.ToObject<T>(value);
		}
	}

	/// <summary>
	/// Writes objects as JSON.
	/// </summary>
	public class JsonWriter
	{
		/// <summary>Writes the value as JSON text.</summary>
		public static string Serialize(object data)
		{
			return LitJson.JsonMapper.ToJson(data);
		}
	}
}
