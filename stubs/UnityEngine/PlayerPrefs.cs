// Stand-in for the Unity engine's PlayerPrefs: ints and strings kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Only ints and strings are kept, while Unity's PlayerPrefs also stores floats.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static readonly object gate = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string file = FilePath;
				if (values != null && loadedFrom == file) return values;
				values = new Dictionary<string, object>();
				loadedFrom = file;
				if (File.Exists(file))
					foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
						values[kv.Key] = kv.Value.ValueKind == JsonValueKind.Number ? kv.Value.GetInt32() : (object)kv.Value.GetString();
				return values;
			}
		}

		/// <summary>
		/// Every change is written to disk at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save is called or the application quits.
		/// </summary>
		static void Store(string key, object value)
		{
			lock (gate)
			{
				if (value == null) Values.Remove(key); else Values[key] = value;
				string tmp = FilePath + ".tmp";
				File.WriteAllText(tmp, JsonSerializer.Serialize(values));
				File.Move(tmp, FilePath, true);
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { lock (gate) return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { lock (gate) return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Store(key, value); }
		public static void SetString(string key, string value) { Store(key, value ?? ""); }
		public static void DeleteKey(string key) { Store(key, null); }
		public static void DeleteAll() { lock (gate) { Values.Clear(); Store("", null); } }

		// forgets the cache so the next call reads the file again (EngineLoop.Reset)
		internal static void Forget() { lock (gate) values = null; }
	}
}
