// Stand-in for the Unity engine's AssetBundle: the served "bundle" lists asset names (a JSON array of strings, or one per line); each loads as a blank placeholder typed by its extension.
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
			var r = new AssetBundleRequest { allAssets = assetNames.Select(Load).Where(o => o != null).ToArray() };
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
