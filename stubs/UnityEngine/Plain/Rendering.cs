// Stand-in for the Unity engine's rendering: renderers, materials, shaders, meshes and lights keep their settings; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		// no shader files exist: the named shader is a blank of that name
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		internal Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			name = source.name;
			foreach (var p in source.values) values[p.Key] = p.Value;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetColor(string name, Color value) { values[name] = value; }
		Color GetColor(string name) { return values.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
		Texture GetTexture(string name) { return values.TryGetValue(name, out object v) ? v as Texture : null; }
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		object owner; // the renderer whose own copies `shared` holds (typed object so that Instantiate's remapping leaves it); copies make theirs anew

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		// as in the engine, reading material gives this renderer its own copy of the shared one
		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { shared = new[] { value }; owner = this; }
		}
		public Material[] materials
		{
			get
			{
				if (!ReferenceEquals(owner, this))
				{
					var own = new Material[shared.Length];
					for (int i = 0; i < own.Length; i++) own[i] = shared[i] == null ? null : new Material(shared[i]) { name = shared[i].name + " (Instance)" };
					shared = own;
					owner = this;
				}
				return (Material[])shared.Clone();
			}
		}
		// the mesh's box in the renderer's own space (as a listing gives the art's), placed and scaled by the transform; no mesh data makes it a point
		public Bounds localBounds { get; set; }
		public virtual Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(localBounds.size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(localBounds.center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		readonly Dictionary<int, float> blendShapes = new Dictionary<int, float>();
		public void SetBlendShapeWeight(int index, float value) { blendShapes[index] = value; }
		// there is no skinned mesh data: the baked mesh has the bounds the bundle's listing gives the skin (empty when it gives none)
		public Bounds localBounds { get; set; }
		public void BakeMesh(Mesh mesh) { mesh.bounds = localBounds; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		// the sprite's box placed and scaled by the transform
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = Vector3.Scale(sprite.bounds.size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(sprite.bounds.center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();
		public void SetPosition(int index, Vector3 position)
		{
			while (points.Count <= index) points.Add(Vector3.zero);
			points[index] = position;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
	}

	public static class Graphics
	{
		// nothing is drawn, so copying a picture changes nothing
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

	public static class QualitySettings
	{
		public static ColorSpace activeColorSpace { get; set; } = ColorSpace.Gamma;
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public static class Gizmos
	{
		// gizmos are drawn only in the editor
		public static Color color { get; set; } = Color.white;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
	}
}
