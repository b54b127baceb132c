// Stand-in for the Unity engine's Random: Range (min inclusive; int max exclusive) and points in a unit sphere.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		internal static float value { get { lock (rng) return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { if (max <= min) return min; lock (rng) return rng.Next(min, max); }
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}
}
