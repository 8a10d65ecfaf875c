/*
 * Toggles fullscreen without admin rights. Entering fullscreen uses the last listed resolution, or
 * the current one when none are listed.
 */
using UnityEngine;

public class FullscreenConsoleCommand : ConsoleCommand {

	public override void Run () {
		if (Screen.fullScreen) {
			Screen.fullScreen = false;
		} else {
			Resolution res = Screen.resolutions.Length > 0 ? Screen.resolutions[Screen.resolutions.Length - 1] : Screen.currentResolution;
			Screen.SetResolution(res.width, res.height, true, res.refreshRate);
		}
	}

	public override bool RequiresAdmin () {
		return false;
	}
	
}
