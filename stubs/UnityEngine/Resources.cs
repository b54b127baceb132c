// Stand-in for the Unity engine's Resources: the art is missing, so every load gives a blank placeholder of the asked type (a prefab with the scripts EngineLoop.PrefabContent gives it; an atlas listed in EngineLoop.AtlasContent gives a blank sprite per name).
using System;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		// untyped loads: under "Prefabs/" a prefab (GameObject), else the type is guessed from words in the path, else a prefab
		static readonly string[][] guesses =
		{
			new[] { "Controller", "RuntimeAnimatorController" },
			new[] { "Sound", "AudioClip" }, new[] { "sound", "AudioClip" }, new[] { "Music", "AudioClip" },
			new[] { "Anims", "AnimationClip" },
			new[] { "Graphic", "Texture2D" }, new[] { "Texture", "Texture2D" }, new[] { "Mask", "Texture2D" },
		};

		public static Object Load(string path) { return Load(path, Guess(path)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			Object o = MakeBlank(type, path.Substring(path.LastIndexOf('/') + 1));
			GameObject prefab = o as GameObject ?? (o as Component)?.gameObject;
			if (prefab != null && EngineLoop.PrefabContent.TryGetValue(path, out Action<GameObject> content)) content(prefab);
			return o;
		}
		public static Object[] LoadAll(string path) { return new[] { Load(path.TrimEnd('/')) }; }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			if (EngineLoop.AtlasContent.TryGetValue(path, out string[] names)) return names.Select(n => (T)MakeBlank(typeof(T), n)).ToArray();
			return new[] { Load<T>(path.TrimEnd('/')) };
		}
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }

		internal static Type Guess(string path)
		{
			string[] hit = path.StartsWith("Prefabs/") ? null : guesses.FirstOrDefault(g => path.Contains(g[0]));
			return hit == null ? typeof(GameObject) : typeof(Object).Assembly.GetType("UnityEngine." + hit[1]) ?? typeof(Object);
		}

		// a blank asset of the type: prefabs are game objects kept out of the scene
		internal static Object MakeBlank(Type type, string name)
		{
			if (type == typeof(GameObject) || type == typeof(Object)) return GameObject.Asset(name);
			if (typeof(Component).IsAssignableFrom(type)) return GameObject.Asset(name).AddComponent(type);
			if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}
}
