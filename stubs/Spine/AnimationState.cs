// Stand-in for the Spine runtime's AnimationState: plays the animation set on each track, advancing its time; mixes are kept, not blended.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationStateData
	{
		internal readonly SkeletonData skeletonData;
		readonly Dictionary<(string, string), float> mixes = new Dictionary<(string, string), float>();

		public AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }

		/// <summary>
		/// The mix duration is stored but never read, so a change of animation here is immediate,
		/// where Spine crossfades over that time.
		/// </summary>
		public void SetMix(string fromName, string toName, float duration) { mixes[(fromName, toName)] = duration; }
	}

	public class AnimationState
	{
		internal readonly AnimationStateData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(AnimationStateData data) { this.data = data; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = data.skeletonData.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName);
			while (tracks.Count <= trackIndex) tracks.Add(null);
			return tracks[trackIndex] = new TrackEntry(animation, loop);
		}

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		internal void Update(float delta)
		{
			foreach (TrackEntry t in tracks)
				if (t != null)
				{
					t.lastTime = t.Time;
					t.Time += delta * t.timeScale;
				}
		}

		internal void Apply(Skeleton skeleton)
		{
			foreach (TrackEntry t in tracks) if (t != null) t.Animation.Apply(skeleton, t.lastTime, t.Time, t.Loop);
		}
	}

	public class TrackEntry
	{
		public float timeScale = 1f;
		internal float lastTime;

		internal TrackEntry(Animation animation, bool loop) { Animation = animation; Loop = loop; }

		public Animation Animation { get; }
		public bool Loop { get; }
		public float Time { get; internal set; }
	}
}
