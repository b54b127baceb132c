// Stand-in for the Spine runtime's JSON reader: objects, lists, floats, strings, bools and nulls, parsed by System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Spine
{
	public static class Json
	{
		public static object Deserialize(TextReader text)
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(text.ReadToEnd(), options)) return Convert(doc.RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var map = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) map[p.Name] = Convert(p.Value);
					return map;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.Number: return e.GetSingle();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
