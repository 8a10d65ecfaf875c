/*
 * Sends a Day command with the first argument parsed as a float.
 */
using UnityEngine;

public class DayConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		Command.Send(Command.Identity.Day, System.Convert.ToSingle(arguments[0]));
	}
	
}
