using System.Collections.Generic;

namespace util
{
	/// <summary>
	/// Keeps freed objects for reuse; Obtain makes a new one when none is free. Not thread-safe:
	/// GoalManager locks around it.
	/// </summary>
	public class Pool<T> where T : new()
	{
		private Stack<T> freeObjects = new Stack<T> ();

		public T Obtain ()
		{
			return freeObjects.Count > 0 ? freeObjects.Pop () : new T ();
		}

		public void Free (T obj)
		{
			if (obj != null) {
				freeObjects.Push (obj);
			}
		}
	}
}
