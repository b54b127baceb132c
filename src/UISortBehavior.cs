/*
 * Each LateUpdate, sets every material of this renderer one render queue slot below the widget's
 * draw call, so the widget draws after it.
 */
using UnityEngine;

public class UISortBehavior : MonoBehaviour
{
	public UIWidget widgetInFrontOfMe;
	[System.NonSerialized]
	private Renderer m_renderer;

	private void Awake()
	{
		m_renderer = GetComponent<Renderer>();
	}

	private void LateUpdate()
	{
		if (widgetInFrontOfMe != null && widgetInFrontOfMe.drawCall != null)
		{
			int queue = widgetInFrontOfMe.drawCall.renderQueue - 1;

			foreach (Material m in m_renderer.materials) m.renderQueue = queue;
		}
	}
}
