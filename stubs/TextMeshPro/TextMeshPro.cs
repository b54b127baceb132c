// Stand-in for TextMesh Pro's 3D text component: keeps its text and sorting order, draws nothing.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text;
		public int sortingOrder;

		public void SetText(string sourceText) { text = sourceText; }
	}
}
