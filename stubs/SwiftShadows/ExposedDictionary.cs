// Stand-in for Swift Shadows' internal dictionary type: a plain Dictionary with a key comparer.
using System.Collections.Generic;

namespace LostPolygon.SwiftShadows.Internal
{
	public class ExposedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		public ExposedDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
	}
}
