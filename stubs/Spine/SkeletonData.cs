// Stand-in for the Spine runtime's setup data: bones, slots, skins and animations read from a skeleton's JSON export.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Spine
{
	public class SkeletonData
	{
		public ExposedList<Animation> animations = new ExposedList<Animation>();
		internal readonly List<BoneData> bones = new List<BoneData>();
		internal readonly List<SlotData> slots = new List<SlotData>();
		internal readonly List<string> skins = new List<string>();

		public ExposedList<Animation> Animations { get { return animations; } }
		public float Width { get; private set; }
		public float Height { get; private set; }

		internal Animation FindAnimation(string name)
		{
			foreach (Animation a in animations) if (a.name == name) return a;
			return null;
		}

		internal int FindBoneIndex(string name) { return bones.FindIndex(b => b.name == name); }

		// positions and lengths are multiplied by scale; a missing or empty export gives an empty skeleton
		internal static SkeletonData Read(string json, float scale)
		{
			var data = new SkeletonData();
			if (string.IsNullOrWhiteSpace(json)) return data;
			var root = (Dictionary<string, object>)Json.Deserialize(new StringReader(json));
			if (root.TryGetValue("skeleton", out object sk) && sk is Dictionary<string, object> head)
			{
				data.Width = F(head, "width", 0f);
				data.Height = F(head, "height", 0f);
			}
			foreach (Dictionary<string, object> b in List(root, "bones"))
				data.bones.Add(new BoneData {
					name = (string)b["name"], length = F(b, "length", 0f) * scale, x = F(b, "x", 0f) * scale, y = F(b, "y", 0f) * scale,
					rotation = F(b, "rotation", 0f), scaleX = F(b, "scaleX", 1f), scaleY = F(b, "scaleY", 1f) });
			foreach (Dictionary<string, object> s in List(root, "slots"))
			{
				string hex = s.TryGetValue("color", out object c) ? (string)c : "ffffffff";
				data.slots.Add(new SlotData {
					Name = (string)s["name"], R = Hex(hex, 0), G = Hex(hex, 1), B = Hex(hex, 2), A = hex.Length >= 8 ? Hex(hex, 3) : 1f });
			}
			// skins come as a map by name (older exports) or as a list of named entries
			root.TryGetValue("skins", out object skins);
			if (skins is Dictionary<string, object> skinMap) data.skins.AddRange(skinMap.Keys);
			else if (skins is List<object> skinList) foreach (Dictionary<string, object> s in skinList) data.skins.Add((string)s["name"]);
			if (root.TryGetValue("animations", out object anims) && anims is Dictionary<string, object> animMap)
				foreach (var a in animMap) data.animations.Add(ReadAnimation(data, a.Key, (Dictionary<string, object>)a.Value, scale));
			return data;
		}

		static Animation ReadAnimation(SkeletonData data, string name, Dictionary<string, object> map, float scale)
		{
			var anim = new Animation(name, LastTime(map));
			if (map.TryGetValue("bones", out object bones) && bones is Dictionary<string, object> boneMap)
				foreach (var b in boneMap)
				{
					// A bone name that is not in the skeleton gives index -1, and its timelines
					// then do nothing, whereas Spine's reader throws on an unknown bone.
					int index = data.FindBoneIndex(b.Key);
					var kinds = (Dictionary<string, object>)b.Value;
					// Only translate and scale keys become timelines, so rotate, shear and other
					// keyframes are dropped, unlike Spine, which reads them.
					if (kinds.TryGetValue("translate", out object t)) anim.timelines.Add(Keys(new TranslateTimeline(), index, (List<object>)t, 0f, scale));
					if (kinds.TryGetValue("scale", out object s)) anim.timelines.Add(Keys(new ScaleTimeline(), index, (List<object>)s, 1f, 1f));
				}
			return anim;
		}

		static TranslateTimeline Keys(TranslateTimeline tl, int boneIndex, List<object> keys, float fallback, float scale)
		{
			tl.boneIndex = boneIndex;
			tl.frames = new float[keys.Count * 3];
			for (int i = 0; i < keys.Count; i++)
			{
				var k = (Dictionary<string, object>)keys[i];
				tl.frames[i * 3] = F(k, "time", 0f);
				tl.frames[i * 3 + 1] = F(k, "x", fallback) * scale;
				tl.frames[i * 3 + 2] = F(k, "y", fallback) * scale;
			}
			return tl;
		}

		// an animation lasts until its last keyframe of any kind
		static float LastTime(object node)
		{
			float last = 0f;
			if (node is Dictionary<string, object> map)
				foreach (var p in map) last = Math.Max(last, p.Key == "time" && p.Value is float t ? t : LastTime(p.Value));
			else if (node is List<object> list)
				foreach (object item in list) last = Math.Max(last, LastTime(item));
			return last;
		}

		static IEnumerable<object> List(Dictionary<string, object> map, string key)
		{
			return map.TryGetValue(key, out object v) && v is List<object> l ? l : new List<object>();
		}

		static float F(Dictionary<string, object> map, string key, float fallback)
		{
			return map.TryGetValue(key, out object v) && v != null ? Convert.ToSingle(v, CultureInfo.InvariantCulture) : fallback;
		}

		static float Hex(string hex, int i) { return int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f; }
	}

	public class BoneData
	{
		internal string name;
		public float length, x, y, rotation, scaleX = 1f, scaleY = 1f;
	}

	public class SlotData
	{
		public string Name { get; internal set; }
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }
	}

	public class Animation
	{
		public string name;
		public ExposedList<Timeline> timelines = new ExposedList<Timeline>();
		internal readonly float duration;

		public Animation(string name, float duration) { this.name = name; this.duration = duration; }

		public string Name { get { return name; } }

		// a looping animation's time wraps round its duration
		internal void Apply(Skeleton skeleton, float lastTime, float time, bool loop)
		{
			if (loop && duration > 0f)
			{
				time %= duration;
				lastTime %= duration;
			}
			foreach (Timeline t in timelines) t.Apply(skeleton, lastTime, time, null, 1f);
		}
	}

	// frames hold time, x, y for each key; values between keys are straight lines
	public class TranslateTimeline : Timeline
	{
		public int boneIndex;
		public float[] frames;

		public virtual void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha)
		{
			if (boneIndex < 0 || frames.Length == 0 || time < frames[0]) return;
			Bone bone = skeleton.bones.Items[boneIndex];
			Sample(time, out float x, out float y);
			bone.x += (bone.data.x + x - bone.x) * alpha;
			bone.y += (bone.data.y + y - bone.y) * alpha;
		}

		/// <summary>
		/// Keys are always joined by straight lines, so curve and stepped settings in the export
		/// are ignored, unlike Spine.
		/// </summary>
		protected void Sample(float time, out float x, out float y)
		{
			int i = 0;
			while (i + 3 < frames.Length && frames[i + 3] <= time) i += 3;
			x = frames[i + 1];
			y = frames[i + 2];
			if (i + 3 >= frames.Length || frames[i + 3] <= frames[i]) return;
			float t = (time - frames[i]) / (frames[i + 3] - frames[i]);
			x += (frames[i + 4] - x) * t;
			y += (frames[i + 5] - y) * t;
		}
	}

	public class ScaleTimeline : TranslateTimeline
	{
		public override void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha)
		{
			if (boneIndex < 0 || frames.Length == 0 || time < frames[0]) return;
			Bone bone = skeleton.bones.Items[boneIndex];
			Sample(time, out float x, out float y);
			bone.scaleX += (bone.data.scaleX * x - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * y - bone.scaleY) * alpha;
		}
	}
}
