// Stand-in for NGUI's layout parts (UIGrid, UITable, UIScrollView, UIWrapContent, SpringPanel): they place children and move panels.
using System.Collections.Generic;
using UnityEngine;

// cells of cellWidth by cellHeight from the top left, maxPerLine to a line (0: one line)
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(along * cellWidth, -line * cellHeight, z)
				: new Vector3(line * cellWidth, -along * cellHeight, z);
		}
	}
}

// children sized by the widgets they hold, in columns (0: one row) from the top left, padding around each
public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		var rects = new float[list.Count][];
		var colWidth = new float[cols];
		var rowHeight = new float[rows];
		for (int i = 0; i < list.Count; i++)
		{
			rects[i] = Extent(list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], rects[i][2] - rects[i][0]);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], rects[i][3] - rects[i][1]);
		}
		float top = 0f;
		for (int r = 0; r < rows; r++)
		{
			float left = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Vector3 p = list[i].localPosition;
				list[i].localPosition = new Vector3(left + padding.x - rects[i][0], -(top + padding.y) - rects[i][3], p.z);
				left += colWidth[c] + padding.x * 2f;
			}
			top += rowHeight[r] + padding.y * 2f;
		}
	}

	// min x, min y, max x, max y of the child's active widgets, in the child's space
	static float[] Extent(Transform child)
	{
		bool any = false;
		float x0 = 0f, y0 = 0f, x1 = 0f, y1 = 0f;
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = child.InverseTransformPoint(corner);
				if (!any) { x0 = x1 = p.x; y0 = y1 = p.y; any = true; }
				x0 = Mathf.Min(x0, p.x); x1 = Mathf.Max(x1, p.x);
				y0 = Mathf.Min(y0, p.y); y1 = Mathf.Max(y1, p.y);
			}
		return new[] { x0, y0, x1, y1 };
	}
}

// a panel dragged over its content; ResetPosition puts it back where it started
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;

	Vector3 startPosition;
	Vector2 startOffset;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	void Awake()
	{
		startPosition = transform.localPosition;
		if (panel != null) startOffset = panel.clipOffset;
	}

	public void ResetPosition()
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		if (spring != null) spring.enabled = false;
		transform.localPosition = startPosition;
		if (panel != null) panel.clipOffset = startOffset;
	}
}

// moves a panel's local position towards a target each frame, shifting its clip offset the other way so the content stays put
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		float k = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
		Vector3 after = before + (target - before) * k;
		if ((target - after).sqrMagnitude < 0.01f) { after = target; enabled = false; }
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
	}
}

// a few pooled children in a scrolled panel: each one that scrolls out past the others is moved to the other end
// and handed out again for the index of its new place (realIndex 0..maxIndex)
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int maxIndex;
	public bool cullContent = true;
	public bool hideInactive;
	public OnInitializeItem onInitializeItem;

	List<Transform> items = new List<Transform>();
	UIPanel panel;
	bool vertical;
	Vector2 lastOffset;

	void Start()
	{
		panel = GetComponentInParent<UIPanel>();
		UIScrollView scroll = panel != null ? panel.GetComponent<UIScrollView>() : null;
		vertical = scroll != null && scroll.movement == UIScrollView.Movement.Vertical;
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) items.Add(t);
		for (int i = 0; i < items.Count; i++)
			items[i].localPosition = vertical ? new Vector3(0f, -i * itemSize, 0f) : new Vector3(i * itemSize, 0f, 0f);
		Wrap(true);
	}

	void Update()
	{
		if (panel != null && panel.clipOffset != lastOffset) Wrap(false);
	}

	// the first pass hands out every item where it lies; later ones wrap around the panel's clip centre
	void Wrap(bool first)
	{
		if (panel != null) lastOffset = panel.clipOffset;
		float extents = itemSize * items.Count * 0.5f;
		float center = vertical ? lastOffset.y - transform.localPosition.y : lastOffset.x - transform.localPosition.x;
		for (int i = 0; i < items.Count; i++)
		{
			Transform t = items[i];
			if (!t) continue;
			if (first) { Initialize(t, i); continue; }
			Vector3 p = t.localPosition;
			float along = (vertical ? p.y : p.x) - center;
			float shift = along < -extents ? extents * 2f : along > extents ? -extents * 2f : 0f;
			if (shift == 0f) continue;
			Vector3 moved = vertical ? new Vector3(p.x, p.y + shift, p.z) : new Vector3(p.x + shift, p.y, p.z);
			int index = RealIndex(moved);
			if (index < 0 || index > maxIndex) continue;
			t.localPosition = moved;
			Initialize(t, i);
		}
	}

	int RealIndex(Vector3 p) { return Mathf.RoundToInt((vertical ? -p.y : p.x) / itemSize); }

	void Initialize(Transform t, int wrapIndex)
	{
		if (onInitializeItem != null) onInitializeItem(t.gameObject, wrapIndex, RealIndex(t.localPosition));
	}
}
