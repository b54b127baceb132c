// Stand-in for the Unity engine's AssetBundle: the served "bundle" lists asset names (a JSON array of strings, or one per line); each loads as a blank placeholder typed by its extension.
// A name "model/part/sub:MeshRenderer,BoxCollider" gives the model asset a child part (with those components, engine or NGUI), as a model's art would hold; "model:BoxCollider" gives them to the model itself.
// A JSON listing may also hold objects, for what the art holds beyond names:
//   {"part": "model/part:UILabel", "text": "..."}: the part as above, each further key a property set on its components that have it;
//   {"clip": "idle.anim", "length": 2, "loop": true, "events": [["AnimationCompleteEvent", 2, "Body"]]}: a clip asset with its length and its events (method, time, argument);
//   {"controller": "name", "animator": "model/part", "layers": {"Body": {"Idle": {"clip": "idle", "length": 2, ...}}}}: an animator controller (its layers in order, their states and
//     the states' clips, a clip named after its state when "clip" is left out), set on the named part's Animator; a placeholder controller of that name holds its layers too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly Dictionary<string, string> types = new Dictionary<string, string>
		{
			{ ".mat", "Material" }, { ".anim", "AnimationClip" }, { ".controller", "RuntimeAnimatorController" },
			{ ".wav", "AudioClip" }, { ".mp3", "AudioClip" }, { ".ogg", "AudioClip" },
			{ ".png", "Texture2D" }, { ".jpg", "Texture2D" }, { ".txt", "TextAsset" }, { ".json", "TextAsset" },
		};

		readonly string[] assetNames;
		readonly JsonElement[] described = new JsonElement[0];
		readonly List<Object> loaded = new List<Object>();

		internal AssetBundle(string listing)
		{
			string s = listing.Trim();
			try
			{
				if (s.StartsWith("["))
				{
					JsonElement[] entries = JsonDocument.Parse(s).RootElement.EnumerateArray().Select(e => e.Clone()).ToArray();
					assetNames = entries.Where(e => e.ValueKind == JsonValueKind.String).Select(e => e.GetString()).ToArray();
					described = entries.Where(e => e.ValueKind == JsonValueKind.Object).ToArray();
				}
			}
			catch (JsonException) { }
			assetNames = assetNames ?? s.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			var assets = assetNames.Where(n => !n.Contains('/') && !n.Contains(':')).Select(Load).Where(o => o != null).ToList();
			foreach (JsonElement e in described.Where(e => e.TryGetProperty("clip", out _))) assets.Add(Clip(e, e.GetProperty("clip").GetString()));
			var r = new AssetBundleRequest { allAssets = assets.ToArray() };
			foreach (string part in assetNames.Where(n => n.Contains('/') || n.Contains(':'))) AddPart(r.allAssets, part);
			foreach (JsonElement e in described.Where(e => e.TryGetProperty("part", out _))) SetPart(r.allAssets, e);
			foreach (JsonElement e in described.Where(e => e.TryGetProperty("controller", out _))) Controller(r.allAssets, e);
			r.Finish();
			return r;
		}

		AnimationClip Clip(JsonElement e, string name)
		{
			var clip = (AnimationClip)Load(Path.ChangeExtension(name, ".anim"));
			if (e.TryGetProperty("length", out JsonElement length)) clip.length = length.GetSingle();
			if (e.TryGetProperty("loop", out JsonElement loop)) clip.loop = loop.GetBoolean();
			if (e.TryGetProperty("events", out JsonElement events))
				foreach (JsonElement ev in events.EnumerateArray())
				{
					JsonElement[] a = ev.EnumerateArray().ToArray();
					object argument = a.Length < 3 ? null : a[2].ValueKind == JsonValueKind.String ? (object)a[2].GetString() : a[2].GetDouble();
					clip.events.Add(new ClipEvent { function = a[0].GetString(), time = a[1].GetSingle(), argument = argument });
				}
			return clip;
		}

		void Controller(Object[] assets, JsonElement e)
		{
			var controller = new RuntimeAnimatorController { name = e.GetProperty("controller").GetString(), layers = new List<KeyValuePair<string, Dictionary<string, AnimationClip>>>() };
			foreach (JsonProperty layer in e.GetProperty("layers").EnumerateObject())
				controller.layers.Add(new KeyValuePair<string, Dictionary<string, AnimationClip>>(layer.Name,
					layer.Value.EnumerateObject().ToDictionary(st => st.Name, st => Clip(st.Value, st.Value.TryGetProperty("clip", out JsonElement c) ? c.GetString() : st.Name))));
			RuntimeAnimatorController.described[controller.name] = controller;
			if (e.TryGetProperty("animator", out JsonElement at) && Part(assets, at.GetString())?.GetComponent<Animator>() is Animator animator)
				animator.runtimeAnimatorController = controller;
		}

		static void SetPart(Object[] assets, JsonElement e)
		{
			string spec = e.GetProperty("part").GetString();
			AddPart(assets, spec);
			GameObject part = Part(assets, spec.Split(':')[0]);
			if (part == null) return;
			foreach (JsonProperty p in e.EnumerateObject().Where(p => p.Name != "part"))
				foreach (Component c in part.GetComponents<Component>())
				{
					var property = c.GetType().GetProperty(p.Name);
					if (property != null && property.CanWrite) property.SetValue(c, JsonSerializer.Deserialize(p.Value.GetRawText(), property.PropertyType, new JsonSerializerOptions { IncludeFields = true }));
				}
		}

		// the model asset, or its part down the path
		static GameObject Part(Object[] assets, string path)
		{
			string[] names = path.Split('/');
			Transform t = assets.OfType<GameObject>().FirstOrDefault(g => g.name == names[0])?.transform;
			foreach (string name in names.Skip(1)) t = t?.Find(name);
			return t?.gameObject;
		}

		Object Load(string assetName)
		{
			Type type = types.TryGetValue(Path.GetExtension(assetName).ToLowerInvariant(), out string t) ? typeof(Object).Assembly.GetType("UnityEngine." + t) : typeof(GameObject);
			Object o = Resources.MakeBlank(type ?? typeof(GameObject), Path.GetFileNameWithoutExtension(assetName));
			loaded.Add(o);
			return o;
		}

		static void AddPart(Object[] assets, string spec)
		{
			string[] typed = spec.Split(':');
			string[] path = typed[0].Split('/');
			var model = assets.OfType<GameObject>().FirstOrDefault(g => g.name == path[0]);
			if (model == null) return;
			Transform t = model.transform;
			foreach (string name in path.Skip(1))
			{
				Transform next = t.Find(name);
				if (next == null) { next = GameObject.Asset(name).transform; next.SetParent(t, false); }
				t = next;
			}
			if (typed.Length > 1)
				foreach (string type in typed[1].Split(','))
					t.gameObject.AddComponent(typeof(Object).Assembly.GetType("UnityEngine." + type.Trim()) ?? typeof(Object).Assembly.GetType(type.Trim()));
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in loaded) DestroyImmediate(o);
			loaded.Clear();
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object[] allAssets { get; internal set; }
	}
}
