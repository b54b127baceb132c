/*
 * Holds one atlas image's sampling settings and looks up its loaded texture from DataLoader by
 * path, turning backslashes into forward slashes before the lookup. The texture field is not set
 * here.
 */
using UnityEngine;

namespace texturePacker
{
	public class Page 
	{
        public Texture2D textureFile;
		public Texture2D texture;
		public bool useMipMaps;
		public Format format;
		public TextureFilter minFilter;
		public TextureFilter magFilter;
		public TextureWrapMode uWrap;
		public TextureWrapMode vWrap;
		
		public Page(string path, bool useMipMaps, Format format, TextureFilter minFilter, TextureFilter magFilter, TextureWrapMode uWrap, TextureWrapMode vWrap)
        {
			this.useMipMaps = useMipMaps;
			this.format = format;
			this.minFilter = minFilter;
			this.magFilter = magFilter;
			this.uWrap = uWrap;
			this.vWrap = vWrap;
			textureFile = loader.DataLoader.getInstance().textures[path.Replace("\\", "/")];
		}
	}
}
