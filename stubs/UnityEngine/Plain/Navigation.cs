// Stand-in for the Unity engine's navigation: no mesh is baked, so every spot is walkable and agents walk straight for their goal, each frame by their speed.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public static class NavMesh
	{
		// the straight way from start to target
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		// the asked position is on the mesh
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		Vector3? destination;

		public int areaMask { get; set; } = -1;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool updateRotation { get; set; } = true;
		// the agent's velocity over the last frame
		public Vector3 velocity { get; set; }
		// the straight way needs no search
		public bool pathPending { get { return false; } }
		// the straight way to the goal, or none
		public float remainingDistance { get { return destination == null ? 0f : Vector3.Distance(transform.position, destination.Value); } }
		public Vector3 desiredVelocity
		{
			get { return remainingDistance <= stoppingDistance ? Vector3.zero : (destination.Value - transform.position).normalized * speed; }
		}

		public bool SetDestination(Vector3 target) { destination = target; return true; }
		public void ResetPath() { destination = null; velocity = Vector3.zero; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }

		// one frame (EngineLoop): the object walks toward the goal by speed times the frame's time until within the stopping distance; with updateRotation it faces its way
		internal void Step(float deltaTime)
		{
			if (destination == null || deltaTime <= 0f || remainingDistance <= stoppingDistance) { velocity = Vector3.zero; return; }
			Vector3 way = destination.Value - transform.position;
			float step = Mathf.Min(speed * deltaTime, remainingDistance);
			transform.position += way.normalized * step;
			velocity = way.normalized * (step / deltaTime);
			if (updateRotation) transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0f, way.z));
		}
	}

	public class NavMeshObstacle : Behaviour
	{
		public bool carving { get; set; }
		public float carvingMoveThreshold { get; set; } = 0.1f;
		public bool carveOnlyStationary { get; set; } = true;
		public float carvingTimeToStationary { get; set; } = 0.5f;
		public Vector3 size { get; set; } = Vector3.one;
	}
}
