using UnityEngine;

namespace texturePacker
{
	/// <summary>
	/// A rectangle of a texture in pixels. flip only records that the region is mirrored.
	/// </summary>
	public class TextureRegion
	{
		public Texture2D texture;
		protected int regionX;
		protected int regionY;
		protected int regionWidth;
		protected int regionHeight;
		protected bool flipX;
		protected bool flipY;

		public TextureRegion ()
		{
		}

		public TextureRegion (Texture2D texture, int x, int y, int width, int height)
		{
			this.texture = texture;
			regionX = x;
			regionY = y;
			regionWidth = width;
			regionHeight = height;
		}

		public void setRegion (TextureRegion region)
		{
			texture = region.texture;
			regionX = region.regionX;
			regionY = region.regionY;
			regionWidth = region.regionWidth;
			regionHeight = region.regionHeight;
			flipX = region.flipX;
			flipY = region.flipY;
		}

		// Mirrors along x only, as AnimationController flips its regions.
		public void flip (bool x)
		{
			flip (x, false);
		}

		public virtual void flip (bool x, bool y)
		{
			if (x) {
				flipX = !flipX;
			}
			if (y) {
				flipY = !flipY;
			}
		}

		public int getRegionX ()
		{
			return regionX;
		}

		public int getRegionY ()
		{
			return regionY;
		}

		public int getRegionWidth ()
		{
			return regionWidth;
		}

		public int getRegionHeight ()
		{
			return regionHeight;
		}
	}
}
