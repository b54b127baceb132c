/*
 * A plain record that the pack-file parser fills for each region: pixel rectangle, sizes and
 * offset in world units, page and flip flag.
 */
using System;

namespace texturePacker
{
	public class Region{
		public Page page;
		public int index;
		public String name;
		public UnityEngine.Vector2 offset;
		public UnityEngine.Vector2 originalWH;
		public UnityEngine.Vector2 packedWH;
		public bool rotate;
		public int left;
		public int top;
		public int width;
		public int height;
		public bool flip;

		public Region(){}
	}
}
