// Stand-in for Unity's Input (keys, touches, acceleration, axes, buttons), fed by the host through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static HashSet<KeyCode> up = new HashSet<KeyCode>();
		static HashSet<string> lastButtons = new HashSet<string>();

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static int touchCount { get { return EngineHost.Touches.Count; } }
		public static Touch GetTouch(int index) { return EngineHost.Touches[index]; }
		public static Touch[] touches { get { return EngineHost.Touches.ToArray(); } }
		public static Vector3 acceleration { get { return EngineHost.Acceleration; } }
		/// <summary>
		/// A name the host never set gives 0 here, and false in GetButtonDown; Unity throws for
		/// axis or button names not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return EngineHost.Axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetButtonDown(string buttonName) { return EngineHost.Buttons.Contains(buttonName) && !lastButtons.Contains(buttonName); }

		internal static void EndFrame()
		{
			up.Clear();
			EngineHost.Touches.Clear();
			lastButtons = new HashSet<string>(EngineHost.Buttons);
		}

		internal static void Clear()
		{
			up.Clear();
			lastButtons.Clear();
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public enum KeyCode { None = 0, Escape = 27 }
}
