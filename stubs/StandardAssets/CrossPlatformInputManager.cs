// Stand-in for the standard assets' cross-platform input: answers from the engine's Input, as on a desktop.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name) { return Input.GetAxis(name); }
		public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
	}
}
