using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keys by action name ("Interact", ...): each action is bound to a key, read from the engine's Input.
/// </summary>
public class KeyboardManager : Singleton<KeyboardManager> {
	public Dictionary<string, KeyCode> bindings = new Dictionary<string, KeyCode> {
		{ "Interact", KeyCode.E }
	};

	public bool IsKeyDown (string action) {
		KeyCode key;
		return bindings.TryGetValue(action, out key) && Input.GetKeyDown(key);
	}

	public bool IsKeyHeld (string action) {
		KeyCode key;
		return bindings.TryGetValue(action, out key) && Input.GetKey(key);
	}

	public bool IsKeyUp (string action) {
		KeyCode key;
		return bindings.TryGetValue(action, out key) && Input.GetKeyUp(key);
	}
}
