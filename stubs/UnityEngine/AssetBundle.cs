// Stand-in for the Unity engine's AssetBundle: the served "bundle" lists asset names (a JSON array of strings, or one per line); each loads as a blank placeholder typed by its extension.
// A name "model/part/sub:MeshRenderer,BoxCollider" gives the model asset a child part (with those components, engine or NGUI), as a model's art would hold; "model:BoxCollider" gives them to the model itself.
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
		readonly List<Object> loaded = new List<Object>();

		internal AssetBundle(string listing)
		{
			string s = listing.Trim();
			try { assetNames = s.StartsWith("[") ? JsonSerializer.Deserialize<string[]>(s) : null; }
			catch (JsonException) { }
			assetNames = assetNames ?? s.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			var r = new AssetBundleRequest { allAssets = assetNames.Where(n => !n.Contains('/') && !n.Contains(':')).Select(Load).Where(o => o != null).ToArray() };
			foreach (string part in assetNames.Where(n => n.Contains('/') || n.Contains(':'))) AddPart(r.allAssets, part);
			r.Finish();
			return r;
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
