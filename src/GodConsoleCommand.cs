/*
 * Toggles awesome mode locally, then sends the new state to the server as 1 or 0.
 */
using UnityEngine;

public class GodConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		Player.main.ToggleAwesome();
		
		Command.Send(Command.Identity.Admin, "god", Player.main.awesomeMode ? 1 : 0);
	}
	
}
