// Stand-in for the Unity engine's Object: names, copies, destroys and finds engine objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool aa = Alive(a), ba = Alive(b);
			return aa && ba ? ReferenceEquals(a, b) : aa == ba;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !Alive(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		/// <summary>
		/// Uses the runtime hash code, which two objects can share, while Unity's instance IDs are
		/// unique among live objects.
		/// </summary>
		public int GetInstanceID() { return GetHashCode(); }
		internal object MemberwiseCopy() { return MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original); }
		public static Object Instantiate(Object original) { return Copy(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object c = Copy(original);
			Transform t = c is GameObject g ? g.transform : (c as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return c;
		}

		static Object Copy(Object original)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return GameObject.Clone(go);
			if (original is Component c)
			{
				GameObject cg = GameObject.Clone(c.gameObject);
				return cg.components[c.gameObject.components.IndexOf(c)];
			}
			Object o = (Object)original.MemberwiseCopy();
			o.name = original.name + "(Clone)";
			return o;
		}

		public static void Destroy(Object obj) { if (Alive(obj)) EngineLoop.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineLoop.DestroyNow(obj); }
		/// <summary>
		/// The flag is ignored and the object is always destroyed at once, while Unity refuses to
		/// destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g) g.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in EngineLoop.objects.ToArray())
			{
				if (!g || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (c && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array typed = Array.CreateInstance(type, found.Count);
			Array.Copy(found.ToArray(), typed, found.Count);
			return (Object[])typed;
		}
	}
}
