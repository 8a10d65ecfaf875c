/*
 * Plays an emote on the local player, named by the first argument.
 */
using UnityEngine;

public class AnimConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		Player.main.Emote(arguments[0]);
	}
	
}
