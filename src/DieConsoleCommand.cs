/*
 * Sets the local player's health to zero, and needs no admin rights.
 */
using UnityEngine;

public class DieConsoleCommand : ConsoleCommand {

	public override void Run () {
		Player.main.health = 0;
	}

	public override bool RequiresAdmin () {
		return false;
	}
	
}
