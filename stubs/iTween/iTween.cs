// Stand-in for the iTween library: each tween is an iTween component on its object, advanced in its Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutSine, easeInOutCubic, easeOutBack, easeOutExpo }
	public enum LoopType { none, pingPong }

	enum Kind { Move, Scale, Rotate, Fade, Value, Shake, Punch }
	enum Mode { To, By, Add, From }

	Kind kind;
	Mode mode;
	Hashtable args;
	string tweenName;
	EaseType ease;
	bool local, pingPong, begun, stopped;
	float time, delay, elapsed;
	Vector3 from, to;
	Vector3[] path;

	public static Hashtable Hash(params object[] pairs)
	{
		var h = new Hashtable();
		// An odd count of arguments silently drops the last key here, while iTween's Hash logs an
		// error and returns null.
		for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.To); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.By); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.Add); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Mode.To); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Mode.From); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Mode.To); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Mode.By); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, Mode.To); }
	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, Mode.To); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, Mode.To); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time, "easetype", EaseType.linear), Kind.Punch, Mode.By);
	}

	// stops the object's tweens without their callbacks
	public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) t.Halt(); }
	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>()) if (t.tweenName == name) t.Halt();
	}

	static void Launch(GameObject target, Hashtable given, Kind kind, Mode mode)
	{
		// a new tween replaces the one of its kind (move, scale, rotate...) already on the object; ValueTo ones run side by side
		if (kind != Kind.Value) foreach (iTween old in target.GetComponents<iTween>()) if (old.kind == kind) old.Halt();
		iTween t = target.AddComponent<iTween>();
		t.args = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry d in given) t.args[d.Key] = d.Value;
		t.kind = kind;
		t.mode = mode;
		// Only "time" sets the tween's length here; a "speed" argument, which iTween would use in
		// place of time, is never read.
		t.time = Math.Max(0f, t.Num("time", 1f));
		t.delay = t.Num("delay", 0f);
		t.local = t.args["islocal"] is bool b && b;
		t.tweenName = t.args["name"] as string;
		object e = t.args["easetype"];
		t.ease = e is EaseType et ? et : e is string s && Enum.TryParse(s, true, out EaseType parsed) ? parsed : EaseType.easeOutExpo;
		// Only pingPong makes a tween repeat: any other looptype, including iTween's loop, plays
		// just once in this stub.
		t.pingPong = t.time > 0f && string.Equals(Convert.ToString(t.args["looptype"]), "pingPong", StringComparison.OrdinalIgnoreCase);
		if (mode == Mode.From)
		{
			t.to = target.transform.localScale;
			t.from = t.Vec("scale", t.to);
			target.transform.localScale = t.from;
		}
	}

	void Halt()
	{
		if (stopped) return;
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		if (!begun)
		{
			if (elapsed < delay) return;
			elapsed -= delay;
			begun = true;
			Begin();
			Send("onstart", null);
			if (stopped) return;
		}
		float p = time <= 0f ? 1f : elapsed / time;
		if (pingPong)
		{
			int leg = (int)p;
			p = leg % 2 == 0 ? p - leg : 1f - (p - leg);
		}
		else p = Math.Min(p, 1f);
		float e = p >= 1f ? 1f : Ease(p);
		Apply(e);
		Send("onupdate", kind == Kind.Value ? from.x + (to.x - from.x) * e : args["onupdateparams"]);
		if (!pingPong && p >= 1f)
		{
			Halt();
			Send("oncomplete", args["oncompleteparams"]);
		}
	}

	// start values are taken when the tween begins, after its delay
	void Begin()
	{
		switch (kind)
		{
			case Kind.Move:
				from = Pos;
				if (mode == Mode.By) to = from + transform.rotation * Vec("amount", Vector3.zero);
				else if (mode == Mode.Add) to = from + Vec("amount", Vector3.zero);
				else if (args["path"] is Vector3[] nodes && nodes.Length > 0)
				{
					path = new Vector3[nodes.Length + 1];
					path[0] = from;
					nodes.CopyTo(path, 1);
					to = nodes[nodes.Length - 1];
				}
				else to = Vec("position", from);
				break;
			case Kind.Scale:
				if (mode == Mode.From) return;
				from = transform.localScale;
				to = Vec("scale", from);
				break;
			case Kind.Rotate:
				from = local ? transform.localEulerAngles : transform.eulerAngles;
				if (mode == Mode.By) to = from + Vec("amount", Vector3.zero) * 360f;
				else
				{
					// the shortest way round on each axis
					Vector3 end = Vec("rotation", from);
					to = new Vector3(from.x + Turn(end.x - from.x), from.y + Turn(end.y - from.y), from.z + Turn(end.z - from.z));
				}
				break;
			case Kind.Fade:
				Renderer[] rs = GetComponentsInChildren<Renderer>(true);
				from = new Vector3(rs.Length == 0 ? 1f : Alpha(rs[0]), 0f, 0f);
				to = new Vector3(Num("alpha", from.x), 0f, 0f);
				break;
			case Kind.Value:
				from = new Vector3(Num("from", 0f), 0f, 0f);
				to = new Vector3(Num("to", 0f), 0f, 0f);
				break;
			case Kind.Shake:
				from = Pos;
				to = Vec("amount", Vector3.zero);
				break;
			case Kind.Punch:
				from = transform.localScale;
				to = Vec("amount", Vector3.zero);
				break;
		}
	}

	void Apply(float e)
	{
		switch (kind)
		{
			case Kind.Move: Pos = path == null ? from + (to - from) * e : OnPath(e); break;
			case Kind.Scale: transform.localScale = from + (to - from) * e; break;
			case Kind.Rotate:
				Vector3 r = from + (to - from) * e;
				if (local) transform.localEulerAngles = r; else transform.eulerAngles = r;
				break;
			case Kind.Fade:
				foreach (Renderer rd in GetComponentsInChildren<Renderer>(true)) SetAlpha(rd, from.x + (to.x - from.x) * e);
				break;
			case Kind.Shake:
				float left = 1f - e;
				Pos = e >= 1f ? from : from + new Vector3(Shake(to.x * left), Shake(to.y * left), Shake(to.z * left));
				break;
			case Kind.Punch:
				// three swings round the start scale, dying away to it
				transform.localScale = e >= 1f ? from : from + to * (Mathf.Sin(e * Mathf.PI * 6f) * (1f - e));
				break;
		}
	}

	/// <summary>
	/// The object moves along straight segments between the path's nodes, at a speed that is even
	/// by distance, while iTween's own path follows a smoothed curve through the nodes.
	/// </summary>
	Vector3 OnPath(float e)
	{
		float total = 0f;
		for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
		float d = total * Mathf.Clamp01(e);
		for (int i = 1; i < path.Length; i++)
		{
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if (d <= seg && seg > 0f) return Vector3.LerpUnclamped(path[i - 1], path[i], d / seg);
			d -= seg;
		}
		return path[path.Length - 1];
	}

	Vector3 Pos
	{
		get { return local ? transform.localPosition : transform.position; }
		set { if (local) transform.localPosition = value; else transform.position = value; }
	}

	// a sprite's own colour, otherwise the renderer's material colour
	static float Alpha(Renderer r)
	{
		if (r is SpriteRenderer s) return s.color.a;
		Material m = r.material;
		return m == null ? 1f : m.color.a;
	}
	static void SetAlpha(Renderer r, float a)
	{
		if (r is SpriteRenderer s) { Color c = s.color; c.a = a; s.color = c; return; }
		Material m = r.material;
		if (m != null) { Color c = m.color; c.a = a; m.color = c; }
	}

	static float Turn(float d) { return Mathf.Repeat(d + 180f, 360f) - 180f; }
	static float Shake(float amount) { return UnityEngine.Random.Range(-amount, amount); }

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
			case EaseType.easeOutBack: return 1f + 2.70158f * Mathf.Pow(t - 1f, 3f) + 1.70158f * Mathf.Pow(t - 1f, 2f);
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	float Num(string key, float fallback) { return args[key] == null ? fallback : Convert.ToSingle(args[key]); }

	// a whole vector under key, then any single x/y/z given
	Vector3 Vec(string key, Vector3 v)
	{
		if (args[key] is Vector3 whole) v = whole;
		else if (args[key] is Transform tr) v = tr.position;
		return new Vector3(Num("x", v.x), Num("y", v.y), Num("z", v.z));
	}

	// callbacks go by name to the target's scripts (private ones too), as Unity's SendMessage does
	void Send(string key, object value)
	{
		if (!(args[key] is string method)) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (target) target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
