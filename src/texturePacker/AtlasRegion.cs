/*
 * Adds packing metadata and a Sprite to a texture region, keeping sizes and offsets in world units
 * by dividing pixel values by util.Global.pixelsToUnits.
 */
using UnityEngine;

namespace texturePacker
{
	public class AtlasRegion : TextureRegion
	{
		public int index;
		public string name;
		public Vector2 offset;
		public Vector2 packedWH;
		public Vector2 originalWH;
		public bool rotate;
		public Sprite sprite;

		public AtlasRegion(Texture2D texture, int x, int y, int width, int height) : base(texture, x, y, width, height)
		{
			packedWH = new Vector2((float)width, (float)height);
			packedWH.Set(packedWH.x / util.Global.pixelsToUnits, packedWH.y / util.Global.pixelsToUnits);
		}

		public AtlasRegion(AtlasRegion region)
		{
			// Copies the region and its metadata but not the sprite.
			setRegion(region);
			index = region.index;
			name = region.name;
			offset = region.offset;
			packedWH = region.packedWH;
			originalWH = region.originalWH;
			rotate = region.rotate;
		}

		public override void flip(bool x, bool y)
		{
			base.flip(x, y);
			float offsetX = offset.x;
			float offsetY = offset.y;
			// Flipping mirrors the trim offset inside the original size: original 10, packed 6 and
			// offset 1 give 10 - 1 - 6 = 3.
			if (x)
				offsetX = originalWH.x - offset.x - packedWH.x;
			if (y)
				offsetY = originalWH.y - offset.y - packedWH.y;
			offset.Set(offsetX, offsetY);
		}
	}
}
