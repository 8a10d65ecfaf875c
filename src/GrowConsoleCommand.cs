/*
 * Sends an admin "grow" command with the first argument parsed as an int.
 */
using UnityEngine;

public class GrowConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		int rate = System.Convert.ToInt32(arguments[0]);

		Command.Send(Command.Identity.Admin, "grow", new object[] {rate});
	}
	
}
