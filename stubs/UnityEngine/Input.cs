// Stand-in for the Unity engine's Input: no devices; the host or a test sets keys, buttons, axes, text and touches.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Equals = 61, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static string inputString = "";
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;

		// Host/test side: a key (or mouse button) goes down or up; its down/up edge lasts until the end of the next frame,
		// as do axis values (GetAxis("Mouse Wheel") is a per-frame delta) and inputString.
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

		internal static void EndFrame() { down.Clear(); up.Clear(); axes.Clear(); inputString = ""; }
		internal static void Reset() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; touches = new Touch[0]; }
	}
}
