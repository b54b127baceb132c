// Stand-in for the Unity engine's physics: colliders and bodies keep their settings; rays are tested against live box colliders; overlapping colliders tell their scripts of the trigger (OnTriggerEnter/Stay/Exit). Bodies are not simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }
		public bool Contains(Vector3 p)
		{
			Vector3 d = p - center, e = size * 0.5f;
			return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
		}
	}

	// an affine transform: three scaled axes and a translation (the bottom row is always 0 0 0 1 here)
	public struct Matrix4x4
	{
		Vector3 x, y, z, t;
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return new Matrix4x4 { x = q * new Vector3(s.x, 0f, 0f), y = q * new Vector3(0f, s.y, 0f), z = q * new Vector3(0f, 0f, s.z), t = pos };
		}
		public Vector3 MultiplyPoint3x4(Vector3 p) { return x * p.x + y * p.y + z * p.z + t; }
	}

	public struct Plane
	{
		Vector3 n;
		float d;
		public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; d = -Vector3.Dot(n, inPoint); }
		// distance along the ray to the plane; false when parallel or behind the origin
		public bool Raycast(Ray ray, out float enter)
		{
			float a = Vector3.Dot(ray.direction, n);
			if (Mathf.Abs(a) < 1e-6f) { enter = 0f; return false; }
			enter = -(Vector3.Dot(ray.origin, n) + d) / a;
			return enter > 0f;
		}
	}

	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !Cast(ray, out float d) || d > maxDistance) return false;
			hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
			return true;
		}
		internal virtual bool Cast(Ray ray, out float distance) { distance = 0f; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// world-axis box around the rotated, scaled box
		public override Bounds bounds
		{
			get
			{
				Vector3 e = Vector3.Scale(size * 0.5f, transform.lossyScale), r = Vector3.zero;
				foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
				{
					Vector3 w = transform.rotation * axis;
					r += new Vector3(Mathf.Abs(w.x), Mathf.Abs(w.y), Mathf.Abs(w.z)) * Vector3.Dot(e, axis);
				}
				return new Bounds(transform.TransformPoint(center), r * 2f);
			}
		}

		// slab test in the box's own space
		internal override bool Cast(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float h = (i == 0 ? size.x : i == 1 ? size.y : size.z) * 0.5f;
				if (Mathf.Abs(di) < 1e-9f) { if (oi < -h || oi > h) return false; continue; }
				float t1 = (-h - oi) / di, t2 = (h - oi) / di;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || near < 0f) return false; // a ray starting inside the box does not hit it
			distance = Vector3.Distance(ray.origin, transform.TransformPoint(o + d * near + center));
			return true;
		}
	}

	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112 }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		// no simulation runs, so forces move nothing
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void Sleep() { }
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2); // all but "Ignore Raycast"

		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		static readonly List<(Collider, Collider)> ignoredPairs = new List<(Collider, Collider)>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// pairs left out of the trigger messages
		public static void IgnoreLayerCollision(int layer1, int layer2) { ignoredLayers.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2))); }
		public static void IgnoreCollision(Collider a, Collider b) { if (a != null && b != null) ignoredPairs.Add((a, b)); }

		// EngineLoop.RunFrame calls this after FixedUpdate, as the engine's physics step: for each pair of enabled colliders whose
		// bounds overlap, one of them a trigger and one with a Rigidbody, both objects' scripts get OnTriggerEnter on the first step,
		// OnTriggerStay on every step they overlap, and OnTriggerExit once they part
		internal static void Step()
		{
			ignoredPairs.RemoveAll(p => !p.Item1 || !p.Item2);
			Collider[] all = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if (Triggers(all[i], all[j])) now.Add((all[i], all[j]));
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
				if (pair.Item1 && pair.Item2) Tell(pair, "OnTriggerExit");
			foreach (var pair in now.Where(p => !touching.Contains(p))) Tell(pair, "OnTriggerEnter");
			foreach (var pair in now) if (pair.Item1 && pair.Item2) Tell(pair, "OnTriggerStay");
			touching.Clear();
			touching.UnionWith(now);
		}

		static bool Triggers(Collider a, Collider b)
		{
			if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) return false;
			if (a.GetComponentInParent<Rigidbody>() == null && b.GetComponentInParent<Rigidbody>() == null) return false;
			int la = a.gameObject.layer, lb = b.gameObject.layer;
			if (ignoredLayers.Contains((Math.Min(la, lb), Math.Max(la, lb))) || ignoredPairs.Any(p => p.Item1 == a && p.Item2 == b || p.Item1 == b && p.Item2 == a)) return false;
			Bounds x = a.bounds, y = b.bounds;
			return x.min.x < y.max.x && y.min.x < x.max.x && x.min.y < y.max.y && y.min.y < x.max.y && x.min.z < y.max.z && y.min.z < x.max.z;
		}

		static void Tell((Collider, Collider) pair, string message)
		{
			pair.Item1.gameObject.SendMessage(message, pair.Item2, SendMessageOptions.DontRequireReceiver);
			if (pair.Item1 && pair.Item2) pair.Item2.gameObject.SendMessage(message, pair.Item1, SendMessageOptions.DontRequireReceiver);
		}

		// EngineLoop.Reset calls this: nothing is left out or touching
		internal static void Reset() { ignoredLayers.Clear(); ignoredPairs.Clear(); touching.Clear(); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			if (ray.direction == Vector3.zero) return hits.ToArray();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
			return hits.ToArray();
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		internal virtual bool Holds(Vector2 p) { return false; }
		internal Vector2 Center { get { return (Vector2)transform.TransformPoint(offset); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override bool Holds(Vector2 p)
		{
			Vector3 s = transform.lossyScale;
			Vector2 c = Center;
			return Mathf.Abs(p.x - c.x) <= Mathf.Abs(size.x * s.x) / 2f && Mathf.Abs(p.y - c.y) <= Mathf.Abs(size.y * s.y) / 2f;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		/// <summary>
		/// The radius is fixed at 0.5 in this stub and cannot be set, unlike Unity, where
		/// CircleCollider2D.radius is a settable property that defaults to 0.5. Only the
		/// transform's larger absolute scale on x or y can widen it.
		/// </summary>
		readonly float radius = 0.5f;
		internal override bool Holds(Vector2 p)
		{
			Vector3 s = transform.lossyScale;
			return Vector2.Distance(p, Center) <= radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
		}
	}

	public static class Physics2D
	{
		// fills results with the live enabled 2D colliders under the point; answers how many
		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results)
		{
			int n = 0;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (n < results.Length && c.enabled && c.Holds(point)) results[n++] = c;
			return n;
		}
	}

	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		// the project's own layers: the game pairs "decors" with its floor bounds' layer 14 by number (IgnoreLayerCollision(10, 14)),
		// so decors is 10; the other names get free numbers, past those the game uses by number (13, 14, 23)
		static readonly Dictionary<string, int> added = new Dictionary<string, int> { { "dogs", 8 }, { "rooms", 9 }, { "decors", 10 } };

		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(builtIn, layerName);
			if (i >= 0 && layerName != "") return i;
			// A name that is neither built in nor listed gets the next free number here, unlike
			// Unity, which answers -1 for a layer that is not defined. The first such name gets 15
			// + 3 - 3 = 15, the next 16, and a name asked again keeps its number. The empty name,
			// a slot in the built-in list, is treated as unknown too.
			if (!added.TryGetValue(layerName, out i)) added[layerName] = i = 15 + added.Count - 3;
			return i;
		}
	}
}
