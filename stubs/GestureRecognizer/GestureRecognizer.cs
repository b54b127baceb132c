// Stand-in for the GestureRecognizer plug-in: its recognition event and result types; nothing draws gestures here.
using System;
using UnityEngine;

namespace GestureRecognizer
{
	public class GestureBehaviour : MonoBehaviour
	{
		public static event Action<Gesture, Result> OnGestureRecognition;
	}

	public class Gesture { }

	public class Result
	{
		public string Name;
	}
}
