// Stand-in for the MiniJSON script: parsing is handed to System.Text.Json, values come back as
// Dictionary<string, object>, List<object>, string, long, double, bool or null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		// Returns null when the text is not JSON.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			var sb = new StringBuilder();
			Write(obj, sb);
			return sb.ToString();
		}

		static void Write(object value, StringBuilder sb)
		{
			if (value == null) { sb.Append("null"); return; }
			if (value is string || value is char) { sb.Append(JsonSerializer.Serialize(value.ToString())); return; }
			if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
			if (value is IDictionary) {
				var dict = (IDictionary)value;
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in dict) {
					if (!first) sb.Append(',');
					first = false;
					Write(entry.Key.ToString(), sb);
					sb.Append(':');
					Write(entry.Value, sb);
				}
				sb.Append('}');
				return;
			}
			if (value is IList) {
				sb.Append('[');
				bool first = true;
				foreach (object item in (IList)value) {
					if (!first) sb.Append(',');
					first = false;
					Write(item, sb);
				}
				sb.Append(']');
				return;
			}
			if (value is float || value is double || value is decimal) {
				// A float is widened to double first, so 0.1f writes as 0.10000000149011612, not
				// MiniJSON's 0.1.
				sb.Append(System.Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			if (value is IConvertible && value.GetType().IsPrimitive || value is Enum) {
				sb.Append(System.Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
				return;
			}
			Write(value.ToString(), sb);
		}
	}
}
