// Stand-in for the Unity engine's animation: an Animator keeps its parameters and layer weights until it is disabled, and plays the states of its controller, whose layers, states and clips (length, looping, events) a served bundle's listing describes.
// Each frame a playing clip's time moves on and the events it passes are called on the object's scripts; nothing is drawn, and the root does not move.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HumanBodyBones { Spine = 7, Chest = 8, Head = 10, LeftHand = 17, RightHand = 18 }
	public enum AvatarTarget { Root, Body, LeftFoot, RightFoot, LeftHand, RightHand }

	public struct MatchTargetWeightMask
	{
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return this.name != null && (this.name == name || this.name.EndsWith("." + name)); }
	}

	public class AnimationClip : Object
	{
		// what the clip's art holds, as a listing describes it (a blank clip lasts no time and has no events)
		internal float length;
		internal bool loop;
		internal readonly List<ClipEvent> events = new List<ClipEvent>();
	}

	// an animation event: the script method called when the clip passes the time, with its argument (a string or a number, or none)
	internal sealed class ClipEvent
	{
		public string function;
		public float time;
		public object argument;
	}

	public class RuntimeAnimatorController : Object
	{
		// the controller's layers in order, each a name and its states (state name → clip)
		internal List<KeyValuePair<string, Dictionary<string, AnimationClip>>> layers;
		// the controllers that served listings described, by name: a placeholder of that name (its art missing) holds their layers
		internal static readonly Dictionary<string, RuntimeAnimatorController> described = new Dictionary<string, RuntimeAnimatorController>();
		internal virtual List<KeyValuePair<string, Dictionary<string, AnimationClip>>> Layers
		{
			get { return layers ?? (name != null && described.TryGetValue(name, out RuntimeAnimatorController c) ? c.layers : null); }
		}
		internal virtual AnimationClip ClipOf(AnimationClip clip) { return clip; }
	}

	// maps the names of the base controller's clips to the clips played in their place
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClip this[string name]
		{
			get { return overrides.TryGetValue(name, out AnimationClip c) ? c : null; }
			set { overrides[name] = value; }
		}
		internal override List<KeyValuePair<string, Dictionary<string, AnimationClip>>> Layers { get { return runtimeAnimatorController?.Layers; } }
		// a base clip plays in its override's place when that clip's art is described
		internal override AnimationClip ClipOf(AnimationClip clip)
		{
			clip = runtimeAnimatorController == null ? clip : runtimeAnimatorController.ClipOf(clip);
			return clip != null && overrides.TryGetValue(clip.name, out AnimationClip o) && o != null && o.length > 0f ? o : clip;
		}
	}

	public class AnimationCurve
	{
		// a curve with no keys evaluates to zero
		public float Evaluate(float time) { return 0f; }
	}

	public class Animator : Behaviour
	{
		// state held per animator; a copy made by Instantiate starts afresh, as the engine's does
		class State
		{
			public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
			public readonly List<string> layers = new List<string>();
			public readonly Dictionary<int, float> weights = new Dictionary<int, float>();
			public readonly Dictionary<int, Playing> playing = new Dictionary<int, Playing>();
		}
		// a layer's current state: its clip and the time played
		class Playing
		{
			public string name;
			public AnimationClip clip;
			public float time;
			public bool fresh = true;
		}
		State state;
		object stateOwner; // typed object so that Instantiate's reference remapping leaves it alone
		State S
		{
			get
			{
				if (!ReferenceEquals(stateOwner, this)) { state = new State(); stateOwner = this; }
				return state;
			}
		}

		RuntimeAnimatorController controller;
		// a new controller starts each layer afresh in its first (default) state
		public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; S.playing.Clear(); } }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; } = true;
		// the clips carry no root motion, so the root neither moves nor turns
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion rootRotation { get { return transform.rotation; } }

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public float GetFloat(string name) { return S.floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetFloat(string name, float value) { S.floats[name] = value; }

		List<KeyValuePair<string, Dictionary<string, AnimationClip>>> Layers { get { return runtimeAnimatorController?.Layers; } }

		// the described controller's layer of that name (-1 if it has none); for an undescribed one each layer name asked for takes the next index, the first being the base layer
		public int GetLayerIndex(string layerName)
		{
			if (Layers != null) return Layers.FindIndex(l => l.Key == layerName);
			int i = S.layers.IndexOf(layerName);
			if (i < 0) { S.layers.Add(layerName); i = S.layers.Count - 1; }
			return i;
		}
		public int layerCount { get { return Layers != null ? Layers.Count : Math.Max(1, S.layers.Count); } }
		public float GetLayerWeight(int layerIndex) { return S.weights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layerIndex, float weight) { S.weights[layerIndex] = weight; }
		// disabled, it goes back to its default states, layer weights and parameters, as the engine's does
		void OnDisable() { S.floats.Clear(); S.weights.Clear(); S.playing.Clear(); }

		// a state is known by the hash of its name or of "Layer.Name"; a placeholder controller holds none
		public bool HasState(int layerIndex, int stateID) { return StateOf(layerIndex, stateID) != null; }
		string StateOf(int layerIndex, int stateID)
		{
			var layers = Layers;
			if (layers == null || layerIndex < 0 || layerIndex >= layers.Count) return null;
			return layers[layerIndex].Value.Keys.FirstOrDefault(n => StringToHash(n) == stateID || StringToHash(layers[layerIndex].Key + "." + n) == stateID);
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		// layer -1 plays the first layer holding the state; a described controller without it warns and plays nothing, as the engine does
		public void Play(string stateName, int layer, float normalizedTime)
		{
			var layers = Layers;
			if (layers == null)
			{
				S.playing[Math.Max(layer, 0)] = new Playing { name = stateName, time = normalizedTime };
				return;
			}
			if (layer < 0) layer = layers.FindIndex(l => StateOf(layers.IndexOf(l), StringToHash(stateName)) != null);
			string state = StateOf(layer, StringToHash(stateName));
			if (state == null)
			{
				Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName + " (" + name + ")");
				return;
			}
			AnimationClip clip = runtimeAnimatorController.ClipOf(layers[layer].Value[state]);
			S.playing[layer] = new Playing { name = layers[layer].Key + "." + state, clip = clip, time = normalizedTime * (clip?.length ?? 0f) };
		}
		// the state starts at once, without a blend
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) { Play(stateName, layer, 0f); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (!S.playing.TryGetValue(layerIndex, out Playing p) && (p = Default(layerIndex)) == null) return new AnimatorStateInfo();
			float length = p.clip?.length ?? 0f;
			return new AnimatorStateInfo { name = p.name, normalizedTime = p.clip == null ? p.time : length > 0f ? p.time / length : 1f };
		}
		public bool IsInTransition(int layerIndex) { return false; }

		// one frame (EngineLoop): each layer's clip plays on by the frame's time times speed, and the events it passes are called, on a layer of weight above zero
		internal void Step(float deltaTime)
		{
			for (int layer = 0; layer < (Layers?.Count ?? 0); layer++) Default(layer);
			foreach (int layer in S.playing.Keys.ToArray())
			{
				if (!S.playing.TryGetValue(layer, out Playing p) || p.clip == null) continue;
				float from = p.time, to = p.time + deltaTime * speed;
				bool fresh = p.fresh;
				p.time = to;
				p.fresh = false;
				if (to <= from && !fresh || GetLayerWeight(layer) <= 0f && layer != 0) continue;
				foreach (ClipEvent e in Passed(p.clip, from, to, fresh))
				{
					Raise(e);
					if (!this || !isActiveAndEnabled || !S.playing.TryGetValue(layer, out Playing now) || now != p) break;
				}
			}
		}

		// a layer not told to play anything plays its first state
		Playing Default(int layer)
		{
			var layers = Layers;
			if (layers == null || layer < 0 || layer >= layers.Count || layers[layer].Value.Count == 0 || S.playing.ContainsKey(layer)) return null;
			Play(layers[layer].Value.Keys.First(), layer, 0f);
			return S.playing[layer];
		}

		// the events whose time lies in (from, to] (from 0 itself on the first frame), each loop of a looping clip over
		static IEnumerable<ClipEvent> Passed(AnimationClip clip, float from, float to, bool fresh)
		{
			float length = clip.length;
			if (length <= 0f) yield break;
			var due = new List<KeyValuePair<float, ClipEvent>>();
			int first = clip.loop ? (int)Math.Floor(from / length) : 0, last = clip.loop ? (int)Math.Floor(to / length) : 0;
			for (int k = first; k <= last; k++)
				foreach (ClipEvent e in clip.events)
				{
					float at = k * length + e.time;
					if (at > from && at <= to || fresh && at == from) due.Add(new KeyValuePair<float, ClipEvent>(at, e));
				}
			foreach (var d in due.OrderBy(d => d.Key)) yield return d.Value;
		}

		// an event calls the method of its name on the object's scripts, its argument taken as the method's parameter type
		void Raise(ClipEvent e)
		{
			bool received = false;
			foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
			{
				var m = EngineLoop.Find(b.GetType(), e.function);
				if (m == null) continue;
				received = true;
				var ps = m.GetParameters();
				EngineLoop.Call(b, e.function, ps.Length == 0 ? null : new[] { e.argument is string || e.argument == null ? e.argument : Convert.ChangeType(e.argument, ps[0].ParameterType) });
			}
			if (!received) Debug.LogError("'" + name + "' AnimationEvent '" + e.function + "' has no receiver! Are you missing a component?");
		}

		// target matching and look-at move bones of a running clip; none runs
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime) { }
		public void InterruptMatchTarget(bool completeMatch) { }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }

		// a bone is the child transform named after it; a missing one is added at the root
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			string bone = humanBoneId.ToString();
			foreach (Transform t in GetComponentsInChildren<Transform>(true))
				if (t.name == bone) return t;
			var g = new GameObject(bone);
			g.transform.SetParent(transform, false);
			return g.transform;
		}
	}
}
