// Stand-in for the Unity engine (UnityEngine): mouse, keys and touches, fed by the start (or a test) through the hooks below.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool held, down;
		static readonly HashSet<string> keys = new HashSet<string>();
		internal static string typed = string.Empty;
		static Touch[] fed = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetKey(string name) => keys.Contains(name);
		public static bool GetKeyDown(string name) => keys.Contains(name);
		public static bool anyKeyDown => keys.Count > 0 || down;
		public static float GetAxis(string axisName) => 0;
		public static Touch[] touches => fed;

		// Hooks: GUI point (origin top-left) to the screen pixel the scripts read (origin bottom-left).
		public static void MoveMouse(float guiX, float guiY) { mousePosition = new Vector3(guiX, Screen.height - guiY, 0); }
		public static void PressButton() { held = true; down = true; }
		public static void ReleaseButton() { held = false; }
		public static void PressKeys(params string[] names) { keys.UnionWith(names); }
		public static void Type(string text) { typed += text; }
		public static void FeedTouch(Touch touch) { fed = new[] { touch }; }

		internal static void EndFrame()
		{
			down = false;
			keys.Clear();
			typed = string.Empty;
			fed = new Touch[0];
		}
	}
}
