// Stand-in for the Unity engine's particle systems: play and stop on the frame clock over their duration; no particle is made.
namespace UnityEngine
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
		}

		bool playing;
		float startedAt;

		// a placeholder effect plays once for the engine's default five seconds
		public float duration { get { return 5f; } }
		public bool loop { get; set; }
		public int maxParticles { get { return 1000; } }

		float Elapsed { get { return Time.time - startedAt; } }
		public bool isPlaying { get { return playing && (loop || Elapsed < duration); } }
		public float time { get { return !playing ? 0f : loop ? Elapsed % duration : Mathf.Min(Elapsed, duration); } }
		public bool IsAlive() { return isPlaying; }

		public void Play() { if (!isPlaying) { playing = true; startedAt = Time.time; } }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Clear() { }
		public void Clear(bool withChildren) { }

		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
	}

	public class ParticleSystemRenderer : Renderer { }
}
