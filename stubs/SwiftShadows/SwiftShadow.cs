// Stand-in for the Swift Shadows blob shadow: keeps its light direction and material, casts nothing.
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
	public class SwiftShadow : MonoBehaviour
	{
		[SerializeField] Material material;

		public Vector3 LightVector { get; set; }

		public Material Material
		{
			get
			{
				if (material == null) material = new Material(Shader.Find("Swift Shadows/Shadow"));
				return material;
			}
		}
	}
}
