// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UISprite, UITexture, UILabel, UIPanel, UIAnchor): components that keep what they show.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
}

// a rectangle of width by height centred on its transform
public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	// no draw calls are made without a renderer
	public UIDrawCall drawCall { get { return null; } }

	// bottom-left, top-left, top-right, bottom-right in world space
	public Vector3[] worldCorners
	{
		get
		{
			float x = width * 0.5f, y = height * 0.5f;
			return new[] {
				transform.TransformPoint(new Vector3(-x, -y, 0f)), transform.TransformPoint(new Vector3(-x, y, 0f)),
				transform.TransformPoint(new Vector3(x, y, 0f)), transform.TransformPoint(new Vector3(x, -y, 0f)) };
		}
	}

	// bounds in the widget's own space
	public Bounds CalculateBounds() { return new Bounds(Vector3.zero, new Vector3(width, height, 0f)); }
}

public class UIDrawCall
{
	public int renderQueue;
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }
	public Flip flip = Flip.Nothing;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize = 16;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth;
	public int sortingOrder;
	public string sortingLayerName;
	public Vector2 clipOffset;

	// nothing is drawn, so there is no geometry to rebuild
	public void Refresh() { }
	public void Invalidate(bool includeChildren) { }
}

// keeps a widget placed against the screen; the stand-in has no screen to follow
public class UIAnchor : MonoBehaviour
{
}
