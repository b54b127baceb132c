/*
 * Caches the bounds of the Renderer on each collider's GameObject, looking it up only on that
 * collider's first query. Each entry is a snapshot from that query and stays unchanged until Clear
 * empties the cache.
 */
using System.Collections.Generic;
using LostPolygon.SwiftShadows.Internal;
using UnityEngine;

namespace LostPolygon.SwiftShadows {
	/// <summary>
	/// Cache to map Renderer bounds to Colliders.
	/// </summary>
	public class ColliderToRendererBoundsCache {
		private readonly ExposedDictionary<Collider, Bounds> _map = new ExposedDictionary<Collider, Bounds>(new ColliderEqualityComparer());

		public bool GetRendererBoundsFromCollider(Collider collider, out Bounds bounds) {
			if (!_map.TryGetValue(collider, out bounds)) {
				Renderer renderer = collider.GetComponent<Renderer>();
				// Colliders with no renderer are not stored, so each later query for them repeats
				// this lookup.
				if (renderer == null) {
					return false;
				}

				bounds = renderer.bounds;
				_map.Add(collider, bounds);
			}

			return true;
		}

		public void Clear() {
			_map.Clear();
		}

		private sealed class ColliderEqualityComparer : IEqualityComparer<Collider> {
			public bool Equals(Collider x, Collider y) {
				return x.GetInstanceID() == y.GetInstanceID();
			}

			public int GetHashCode(Collider obj) {
				return 0;
			}
		}
	}
}
