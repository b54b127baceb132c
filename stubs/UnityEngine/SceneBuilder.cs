// The stand-in's scene builder (no scene files exist): a "Main Camera" holding the root script, its serialized engine-object fields filled with blanks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class SceneBuilder
	{
		static Component rootScript; // fields of the scene script's type are linked to the one scene script; other scenes' scripts stay null

		internal static void Build(Type rootType)
		{
			var root = new GameObject("Main Camera") { tag = "MainCamera" };
			root.SetActive(false);
			root.AddComponent<Camera>();
			var made = new List<GameObject>();
			rootScript = root.AddComponent(rootType);
			Fill(rootScript, new HashSet<Type> { rootType }, made);
			if (EngineLoop.SceneContent.TryGetValue(EngineLoop.activeScene, out Action<GameObject> content)) content(root);
			for (int i = made.Count - 1; i >= 0; i--) made[i].SetActive(true);
			root.SetActive(true);
		}

		// adds a component with its serialized fields filled as a scene's would be (it wakes once they are)
		internal static Component AddFilled(GameObject g, Type type)
		{
			var made = new List<GameObject>();
			bool active = g.activeSelf;
			g.SetActive(false);
			Component c = g.AddComponent(type);
			Fill(c, new HashSet<Type> { type }, made);
			for (int i = made.Count - 1; i >= 0; i--) made[i].SetActive(true);
			g.SetActive(active);
			return c;
		}

		// gives each null serialized field of c's game-side classes a blank of its type, recursing into the components so made
		static void Fill(Component c, HashSet<Type> path, List<GameObject> made)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (rootScript && ft.IsInstanceOfType(rootScript) && ft.Assembly != typeof(Object).Assembly) f.SetValue(c, rootScript);
					else if (EngineLoop.Scenes.Values.Any(ft.IsAssignableFrom)) continue; // another scene's script is not in this one
					else if (typeof(Object).IsAssignableFrom(ft) && !path.Contains(ft) && !ft.IsAbstract)
						f.SetValue(c, Blank(ft, f.Name, path, made, rootScript && c.gameObject == rootScript.gameObject ? null : c.transform));
				}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), true)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		// a blank object stands under the one whose field it fills (as a dialog's widgets do), those of the scene's root alone
		static Object Blank(Type type, string name, HashSet<Type> path, List<GameObject> made, Transform holder)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var g = new GameObject(name);
				g.SetActive(false);
				g.transform.SetParent(holder, false);
				made.Add(g);
				if (type == typeof(GameObject)) return g;
				if (type == typeof(Transform)) return g.transform;
				Component c = g.AddComponent(type);
				Fill(c, new HashSet<Type>(path) { type }, made);
				return c;
			}
			return Resources.MakeBlank(type, name);
		}
	}
}
