// Stand-in for the Unity engine's MonoBehaviour: script components with coroutines and timed calls.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
		/// <summary>
		/// Unity's StopCoroutine(string) can stop a coroutine started by name, but this stub lacks
		/// that overload.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = EngineLoop.Call(this, methodName, value == null ? null : new[] { value });
			return r is IEnumerator e ? StartCoroutine(e) : null;
		}
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.Holds(routine)); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { EngineLoop.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }
	}
}
