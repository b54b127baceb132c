// Stand-in for the Unity engine's Input: reports only what the start or a test feeds it, from the next frame on.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, C = 99 }

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		// what was fed (mouse buttons, keys and named buttons held down, pointer, touches, axes), and what the frames read
		static readonly HashSet<string> fedHeld = new HashSet<string>(), held = new HashSet<string>(), lastHeld = new HashSet<string>();
		static readonly Dictionary<string, float> fedAxes = new Dictionary<string, float>(), axes = new Dictionary<string, float>();
		static Vector3 fedMouse, mouse;
		static Touch[] fedTouches = new Touch[0], frameTouches = new Touch[0];

		public static void SetMouseButton(int button, bool down) { Feed("mouse" + button, down); }
		public static void SetKey(KeyCode key, bool down) { Feed("key" + key, down); }
		public static void SetButton(string buttonName, bool down) { Feed("button" + buttonName, down); }
		public static void SetMousePosition(Vector3 position) { fedMouse = position; }
		public static void SetTouches(params Touch[] touches) { fedTouches = touches.ToArray(); }
		public static void SetAxis(string axisName, float value) { fedAxes[axisName] = value; }
		static void Feed(string what, bool down) { if (down) fedHeld.Add(what); else fedHeld.Remove(what); }

		// EngineLoop.RunFrame calls this as each frame begins: the frame takes in what was fed; "down"/"up" compare with the frame before
		internal static void NextFrame()
		{
			lastHeld.Clear(); lastHeld.UnionWith(held);
			held.Clear(); held.UnionWith(fedHeld);
			axes.Clear(); foreach (var a in fedAxes) axes[a.Key] = a.Value;
			mouse = fedMouse;
			frameTouches = fedTouches;
		}
		// EngineLoop.Reset calls this: nothing is fed or held
		internal static void Reset()
		{
			fedHeld.Clear(); fedAxes.Clear(); fedMouse = Vector3.zero; fedTouches = new Touch[0];
			NextFrame(); NextFrame();
		}

		static bool Held(string what) { return held.Contains(what); }
		static bool Pressed(string what) { return held.Contains(what) && !lastHeld.Contains(what); }
		static bool Released(string what) { return !held.Contains(what) && lastHeld.Contains(what); }

		public static bool GetMouseButton(int button) { return Held("mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return Pressed("mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return Released("mouse" + button); }
		public static bool GetKey(KeyCode key) { return Held("key" + key); }
		public static bool GetKeyDown(KeyCode key) { return Pressed("key" + key); }
		public static bool GetButtonDown(string buttonName) { return Pressed("button" + buttonName); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch[] touches { get { return frameTouches.ToArray(); } }
	}
}
