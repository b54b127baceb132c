// Stand-in for the Spine runtime's ExposedList: a list whose Items array is open to callers (kept exactly as long as the list).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
	public class ExposedList<T> : IEnumerable<T>
	{
		public T[] Items = new T[0];
		public int Count { get { return Items.Length; } }

		public void Add(T item)
		{
			Array.Resize(ref Items, Items.Length + 1);
			Items[Items.Length - 1] = item;
		}

		public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)Items).GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
