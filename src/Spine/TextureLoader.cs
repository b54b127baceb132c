/*
 * Loads a page's texture from a path; Unload takes the texture as a plain object.
 */
using System;

namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, String path);

		void Unload (Object texture);
	}
}
