// Stand-in for the Unity engine's coroutine handle and the things a coroutine may yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Func<bool> wait;
		internal bool atEndOfFrame, done;
		internal int lastFrame;
		internal bool Holds(IEnumerator e) { return stack.Contains(e); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Unlike Unity's, this does not implement IEnumerator, so it cannot be iterated itself.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		internal void Finish() { isDone = true; }
	}
}
