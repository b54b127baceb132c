// Stand-in for the Colorful effects' base: an image effect on a camera with a material made on first use.
using UnityEngine;

namespace Colorful
{
	public abstract class BaseEffect : MonoBehaviour
	{
		Material material;

		protected Material Material
		{
			get
			{
				if (material == null) material = new Material(Shader.Find("Colorful/" + GetType().Name));
				return material;
			}
		}

		protected abstract void OnRenderImage(RenderTexture source, RenderTexture destination);
	}
}
