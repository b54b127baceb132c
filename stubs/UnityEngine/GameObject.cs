// Stand-in for the Unity engine's GameObject: a named, taggable, activatable holder of components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad, isAsset;
		bool activeFlag = true;
		Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			EngineLoop.objects.Add(this);
			tr = (Transform)AddComponent(typeof(Transform));
			if (components != null) foreach (Type t in components) AddComponent(t);
		}

		// an asset (prefab) lives outside the scene: never found, updated or unloaded
		internal static GameObject Asset(string name)
		{
			var g = new GameObject(name) { isAsset = true };
			EngineLoop.objects.RemoveAt(EngineLoop.objects.Count - 1);
			return g;
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
		/// in the project is set or searched for.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer, while Unity only accepts layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string t) { return tag == t; }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && !isAsset && (tr == null || tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value || destroyed) return;
			bool before = activeInHierarchy;
			activeFlag = value;
			if (before != activeInHierarchy) EngineLoop.ActiveChanged(this, !before);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject r in EngineLoop.objects.ToArray())
					if (r && r.activeInHierarchy && r.tr.parent == null && r.name == parts[0])
					{
						Transform t = r.tr.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return EngineLoop.objects.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.objects.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (activeInHierarchy) EngineLoop.Wake(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t && c) return t; return default(T); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => c && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.Where(c => c).OfType<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> found)
		{
			if (!inactive && !g.activeInHierarchy) return;
			found.AddRange(g.GetComponents<T>());
			foreach (Transform child in g.tr.children.ToArray()) Collect(child.gameObject, inactive, found);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && c && EngineLoop.Find(c.GetType(), methodName) != null)
				{
					received = true;
					EngineLoop.Call(c, methodName, value == null ? null : new[] { value });
				}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// copies the object, its components (fields shallow-copied, references into the copy remapped) and children
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, map);
			copy.name = original.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform))
					for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							object v = f.GetValue(c);
							if (v is Object ov && map.TryGetValue(ov, out Object nv)) f.SetValue(c, nv);
							else if (v is System.Collections.IList list && !f.IsInitOnly && (list is Array || list.GetType().IsGenericType && list.GetType().GetGenericTypeDefinition() == typeof(List<>))) f.SetValue(c, CopyList(list, map));
						}
			copy.activeFlag = false;
			copy.SetActive(original.activeFlag);
			return copy;
		}
		// each copy gets its own lists and arrays, as Unity's copy of serialized fields does
		static System.Collections.IList CopyList(System.Collections.IList list, Dictionary<Object, Object> map)
		{
			var copy = list is Array a ? (System.Collections.IList)a.Clone() : (System.Collections.IList)Activator.CreateInstance(list.GetType());
			for (int i = 0; i < list.Count; i++)
			{
				object item = list[i] is Object o && map.TryGetValue(o, out Object no) ? no : list[i] is EventDelegate d ? d.Copy(map) : list[i];
				if (list is Array) copy[i] = item; else copy.Add(item);
			}
			return copy;
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name);
			g.activeFlag = false;
			g.tag = src.tag;
			g.layer = src.layer;
			map[src] = g;
			g.tr.CopyLocal(src.tr);
			map[src.tr] = g.tr;
			foreach (Component c in src.components)
			{
				if (c is Transform || !c) continue;
				// Every field is copied as it stands, private and unserialized ones included, and
				// nested class instances stay shared except for the lists and arrays remapped in
				// Clone. Unity's Instantiate copies only serialized fields and gives nested
				// serializable objects their own copies.
				var nc = (Component)c.MemberwiseCopy();
				nc.go = g;
				nc.awoken = false;
				if (nc is MonoBehaviour mb) mb.started = false;
				g.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.tr.children) CloneTree(child.gameObject, map).tr.SetParent(g.tr, false);
			g.activeFlag = src.activeFlag;
			return g;
		}
	}
}
