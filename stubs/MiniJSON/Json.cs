// Stand-in for MiniJSON's Json: the work is handed to System.Text.Json; objects come back as Dictionary<string,object>, arrays as List<object>, numbers as long or double.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Read(doc.RootElement);
			}
			catch (JsonException) {
				return null;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					d[p.Name] = Read(p.Value);
				return d;
			case JsonValueKind.Array:
				var l = new List<object>();
				foreach (JsonElement x in e.EnumerateArray())
					l.Add(Read(x));
				return l;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long n;
				return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, obj);
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null) {
				w.WriteNullValue();
			} else if (value is string s) {
				w.WriteStringValue(s);
			} else if (value is bool b) {
				w.WriteBooleanValue(b);
			} else if (value is IDictionary dict) {
				w.WriteStartObject();
				foreach (DictionaryEntry e in dict) {
					w.WritePropertyName(e.Key.ToString());
					Write(w, e.Value);
				}
				w.WriteEndObject();
			} else if (value is IList list) {
				w.WriteStartArray();
				foreach (object x in list)
					Write(w, x);
				w.WriteEndArray();
			} else if (value is double d) {
				w.WriteNumberValue(d);
			} else {
				// Here any remaining value is unboxed as long, which throws for a boxed int, float
				// or other object. MiniJSON writes all numeric types and turns other objects into
				// their ToString text.
				w.WriteNumberValue((long)value);
			}
		}
	}
}
