// Stand-in for the Unity engine's Input: no devices; the host or a test sets keys, buttons, axes and the mouse position.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		// Mouse buttons follow Mouse0 in order.
		Tab = 9, E = 101, RightShift = 303, LeftShift = 304, Mouse0 = 323
	}

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		// Host/test side: a key (or mouse button) goes down or up; its down/up edge lasts until the end of the next frame,
		// as do axis values (GetAxis("Mouse Wheel") is a per-frame delta).
		public static void SetKey(KeyCode key, bool pressed) {
			if (pressed == held.Contains(key)) return;
			if (pressed) { held.Add(key); down.Add(key); } else { held.Remove(key); up.Add(key); }
		}
		public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

		internal static void EndFrame() { down.Clear(); up.Clear(); axes.Clear(); }
		internal static void Reset() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
	}
}
