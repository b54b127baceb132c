// Stand-in for the Unity engine's animation: an Animator keeps its parameters, layer weights and the states it was told to play; no clip runs.
using System;
using System.Collections.Generic;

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

	public class AnimationClip : Object { }

	public class RuntimeAnimatorController : Object { }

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
			public readonly Dictionary<int, AnimatorStateInfo> playing = new Dictionary<int, AnimatorStateInfo>();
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

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; } = true;
		// nothing animates, so the root neither moves nor turns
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

		// the controller's layers are unknown, so each layer name asked for takes the next index, the first being the base layer
		public int GetLayerIndex(string layerName)
		{
			int i = S.layers.IndexOf(layerName);
			if (i < 0) { S.layers.Add(layerName); i = S.layers.Count - 1; }
			return i;
		}
		public int layerCount { get { return Math.Max(1, S.layers.Count); } }
		public float GetLayerWeight(int layerIndex) { return S.weights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layerIndex, float weight) { S.weights[layerIndex] = weight; }

		// the placeholder controller holds no states
		public bool HasState(int layerIndex, int stateID) { return false; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			S.playing[Math.Max(layer, 0)] = new AnimatorStateInfo { name = stateName, normalizedTime = normalizedTime };
		}
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) { Play(stateName, layer, 0f); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return S.playing.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }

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
