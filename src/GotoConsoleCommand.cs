/*
 * For an admin with arguments, changes zone to all arguments joined with spaces.
 */
using UnityEngine;

public class GotoConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		if (Player.main.admin && arguments != null && arguments.Length > 0) {
			GameManager.main.ChangeZone(JoinedArguments());
		}
	}

}
