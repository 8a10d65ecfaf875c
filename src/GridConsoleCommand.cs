/*
 * Controls the grid overlay's visibility, size and offset, and needs no admin rights.
 */
using UnityEngine;

public class GridConsoleCommand : ConsoleCommand {

	public override void Run () {
		GridRenderer gridRenderer = ZoneRenderer.main.gridRenderer;
		// No arguments toggles visibility. A single argument accepts only "on" or "off" and
		// ignores anything else.
		if (arguments.Length == 0) {
			gridRenderer.visible = !gridRenderer.visible;
		} else if (arguments.Length == 1) {
			if (arguments[0] == "off") {
				gridRenderer.visible = false;
			} else if (arguments[0] == "on") {
				gridRenderer.visible = true;
			}
		} else {
			// Two or three arguments set only the size; four or more also set the offset, as in
			// "32 32 8 8". Any of these forms makes the grid visible.
			if (arguments.Length >= 2) {
				gridRenderer.gridSize.width = System.Convert.ToInt32(arguments[0]);
				gridRenderer.gridSize.height = System.Convert.ToInt32(arguments[1]);
				if (arguments.Length >= 4) {
					gridRenderer.gridOffset.x = System.Convert.ToInt32(arguments[2]);
					gridRenderer.gridOffset.y = System.Convert.ToInt32(arguments[3]);
				}
			}
			gridRenderer.visible = true;
		}
	}

	public override bool RequiresAdmin () {
		return false;
	}
}
