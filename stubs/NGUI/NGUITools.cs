// Stand-in for NGUI's NGUITools helpers (adding prefab children, destroying, activating), plus the stand-in's click entry.
using UnityEngine;

public static class NGUITools
{
	// a copy of the prefab under the parent at the parent's origin, unrotated, scale one, on the parent's layer
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Instantiate(parent, prefab);
		if (go != null)
		{
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	// as AddChild, keeping the prefab's own scale
	public static GameObject AddChildOriginalScale(GameObject parent, GameObject prefab)
	{
		GameObject go = Instantiate(parent, prefab);
		if (go != null) go.transform.localPosition = Vector3.zero;
		return go;
	}

	// as AddChild, keeping the prefab's own local position
	public static GameObject AddChildOriginalPosition(GameObject parent, GameObject prefab)
	{
		GameObject go = Instantiate(parent, prefab);
		if (go != null) go.transform.localScale = Vector3.one;
		return go;
	}

	static GameObject Instantiate(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	// a game object is switched off and taken out of its parent at once, so the parent's children no longer count it
	public static void Destroy(Object obj)
	{
		if (!obj) return;
		GameObject go = obj is Transform t ? t.gameObject : obj as GameObject;
		if (go != null)
		{
			go.SetActive(false);
			go.transform.parent = null;
			Object.Destroy(go);
		}
		else Object.Destroy(obj);
	}

	public static void DestroyChildren(Transform t)
	{
		while (t.childCount > 0) Destroy(t.GetChild(0).gameObject);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go) go.SetActive(state);
	}

	// The stand-in's touch: a click on the object reaches its components' OnClick, as a tap on its collider
	// would. Nothing happens for an inactive object or one whose collider is switched off; answers whether it was clicked.
	public static bool Click(GameObject go)
	{
		if (!go || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		Collider2D c2 = go.GetComponent<Collider2D>();
		if ((c != null && !c.enabled) || (c2 != null && !c2.enabled)) return false;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
