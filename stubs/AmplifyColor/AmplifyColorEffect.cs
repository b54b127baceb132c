// Stand-in for the Amplify Color camera effect: keeps its settings, grades nothing.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
	public float Exposure = 1f;
	public float BlendAmount;
}
