/*
 * Sends a Kick command with the first two arguments.
 */
using UnityEngine;

public class KickConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		Command.Send(Command.Identity.Kick, arguments[0], arguments[1]);
	}
	
}
