// Stand-in for the Unity engine's audio: sources keep their clip, settings and playing flag; no sound is made, each one played is written to the log ("sound: NAME", "(muted)" when the source is).
namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public class AudioClip : Object
	{
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
	}

	public class AudioSource : Behaviour
	{
		bool playing;

		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		// a clip plays until stopped, as its length is not known
		public bool isPlaying { get { return playing && clip != null; } }
		public void Play() { playing = clip != null; Write(clip); }
		public void Stop() { playing = false; }
		// a one-shot sound is not tracked
		public void PlayOneShot(AudioClip clip) { Write(clip); }

		void Write(AudioClip played)
		{
			if (played != null) Debug.Log("sound: " + played.name + (mute ? " (muted)" : ""));
		}
	}
}
