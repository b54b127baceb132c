// The stand-in engine's own loop (no Unity counterpart): runs frames, holds the scene table, resets for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Every frame advances time by this fixed step, whereas Unity measures each frame's real
		/// duration.
		/// </summary>
		public static float DeltaTime = 1f / 30f;
		public static readonly Dictionary<string, Type> Scenes = new Dictionary<string, Type>();
		// what a scene's file would hold beyond its root script: run on the root when the scene is built
		public static readonly Dictionary<string, Action<GameObject>> SceneContent = new Dictionary<string, Action<GameObject>>();
		// what a prefab under Resources holds beyond its art: run on the blank when Resources.Load makes it
		public static readonly Dictionary<string, Action<GameObject>> PrefabContent = new Dictionary<string, Action<GameObject>>();
		// the names of the sprites an atlas under Resources holds: Resources.LoadAll gives a blank of each
		public static readonly Dictionary<string, string[]> AtlasContent = new Dictionary<string, string[]>();
		// the project's script execution order (lower first; 0 when not listed) for Start and the updates
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
		public static event Action OnFrame;
		public static Component AddFilled(GameObject g, Type type) { return SceneBuilder.AddFilled(g, type); }
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timed> invokes = new List<Timed>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<KeyValuePair<string, AsyncOperation>> sceneRequests = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string activeScene = "";
		static bool inFrame;

		class Timed { public MonoBehaviour owner; public string method; public float at; }

		public static void RunFrame()
		{
			Time.Advance(DeltaTime);
			Input.NextFrame();
			inFrame = true;
			try
			{
				MonoBehaviour[] all = objects.ToArray().SelectMany(g => g.components).OfType<MonoBehaviour>()
					.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int order) ? order : 0).ToArray();
				foreach (MonoBehaviour b in all)
					if (!b.started && b && b.isActiveAndEnabled)
					{
						b.started = true;
						if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
					}
				// FixedUpdate runs exactly once per frame here, just before the physics step,
				// whereas Unity runs it zero or more times per frame on its own fixed timestep.
				Each(all, "FixedUpdate");
				Physics.Step();
				Each(all, "Update");
				// the engine's own parts after the scripts' Update: agents walk, animators play their clips and raise their events
				foreach (Behaviour p in objects.ToArray().SelectMany(g => g.components.ToArray()).Where(c => c is NavMeshAgent || c is Animator).OrderBy(c => c is Animator).Cast<Behaviour>().ToArray())
					if (p && p.isActiveAndEnabled) { (p as NavMeshAgent)?.Step(Time.deltaTime); (p as Animator)?.Step(Time.deltaTime); }
				OnFrame?.Invoke();
				RunInvokes();
				RunCoroutines(false);
				Each(all, "LateUpdate");
				RunCoroutines(true);
				Object[] dying = doomed.ToArray();
				doomed.Clear();
				foreach (Object d in dying) if (d) DestroyNow(d);
				foreach (var r in sceneRequests.ToArray())
				{
					sceneRequests.Remove(r);
					LoadNow(r.Key);
					r.Value?.Finish();
				}
			}
			finally { inFrame = false; }
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (g && g.transform.parent == null) DestroyNow(g);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); sceneRequests.Clear();
			activeScene = "";
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Forget();
		}

		// calls the named method (any access) on every live component, as Unity does for OnApplicationPause/Focus/Quit
		public static void SendToAll(string methodName, params object[] args)
		{
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components.ToArray())
					if (c && Find(c.GetType(), methodName, args.Length) != null) Call(c, methodName, args);
		}

		static void Each(MonoBehaviour[] all, string method)
		{
			foreach (MonoBehaviour b in all) if (b.started && b && b.isActiveAndEnabled) Call(b, method);
		}

		internal static MethodInfo Find(Type type, string name, int argCount = -1)
		{
			var key = (type, name, argCount);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && (argCount < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == argCount));
			return methods[key] = m;
		}

		// runs a message by name; exceptions are logged as Unity does
		internal static object Call(Component target, string name, object[] args = null)
		{
			MethodInfo m = Find(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null && args != null) m = Find(target.GetType(), name, 0);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static void Wake(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.enabled && c && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!c || g.activeInHierarchy != nowActive) continue;
				if (nowActive) Wake(c);
				else if (c.awoken)
				{
					if (c is Behaviour b && b.enabled) Call(c, "OnDisable");
					if (c is MonoBehaviour m) StopCoroutines(m, x => true);
				}
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.activeSelf) ActiveChanged(t.gameObject, nowActive);
		}

		internal static void QueueDestroy(Object o) { doomed.Add(o); }

		internal static void DestroyNow(Object o)
		{
			if (o is GameObject g)
			{
				if (g.destroyed) return;
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = g.activeInHierarchy;
				foreach (Component c in g.components.ToArray()) DestroyComponent(c, active);
				g.transform.Detach();
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (active && c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			if (c is MonoBehaviour m) { StopCoroutines(m, x => true); CancelInvokes(m, null); }
		}

		// scenes: a load asked for during a frame happens at its end, otherwise at once
		internal static void RequestScene(string name, AsyncOperation op)
		{
			if (op == null && !inFrame) LoadNow(name);
			else sceneRequests.Add(new KeyValuePair<string, AsyncOperation>(name, op));
		}

		static void LoadNow(string name)
		{
			if (!Scenes.TryGetValue(name, out Type rootType))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the scene table.");
				return;
			}
			bool wasInFrame = inFrame;
			inFrame = true; // a load asked for while this one builds waits for the end of a frame
			try
			{
				foreach (GameObject g in objects.ToArray())
					if (g && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
				activeScene = name;
				SceneBuilder.Build(rootType);
			}
			finally { inFrame = wasInFrame; }
		}

		// coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				if (c.atEndOfFrame != endOfFrame || (!endOfFrame && c.lastFrame == Time.frameCount)) continue;
				if (c.wait != null && !c.wait()) continue;
				Step(c);
			}
		}

		static void Step(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			c.wait = null;
			c.atEndOfFrame = false;
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSeconds ws) { float until = Time.time + ws.seconds; c.wait = () => Time.time >= until; return; }
				if (y is WaitForEndOfFrame) { c.atEndOfFrame = true; return; }
				if (y is Coroutine other) { c.wait = () => other.done; return; }
				if (y is AsyncOperation op) { c.wait = () => op.isDone; return; }
				if (y is CustomYieldInstruction cy) { c.wait = () => !cy.keepWaiting; return; }
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		// Invoke / CancelInvoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Timed { owner = owner, method = method, at = Time.time + time });
		}
		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
		}
		static void RunInvokes()
		{
			foreach (Timed t in invokes.ToArray())
			{
				if (!t.owner) { invokes.Remove(t); continue; }
				if (t.at > Time.time || !invokes.Contains(t)) continue;
				invokes.Remove(t);
				if (Find(t.owner.GetType(), t.method, 0) == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
				else Call(t.owner, t.method);
			}
		}
	}
}
