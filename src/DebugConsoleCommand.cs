/*
 * Chooses a debug action by the first argument; an unknown name does nothing.
 */
using UnityEngine;

public class DebugConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		// Only "connection" reads this flag. Anything but a literal second argument "on" turns it
		// off, and the choice is stored in PlayerPrefs as 1 or 0.
		bool isOn = arguments.Length > 1 && arguments[1] == "on";
		switch (arguments[0]) {
			case "info":
				Messenger.Broadcast("debugInfoToggled");
				break;
			case "chunks":
				ZoneRenderer.main.gameObject.AddComponent(typeof(DebugChunksOverlay));
				break;
			case "connection":
				ServerManager.main.debugConnection = isOn;
				PlayerPrefs.SetInt("debugConnection", isOn ? 1 : 0);
				break;
		}
	}
	
}
