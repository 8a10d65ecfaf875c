/*
 * Sets the local player's health to the first argument parsed as a float.
 */
using UnityEngine;

public class HealthConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		Player.main.health = System.Convert.ToSingle(arguments[0]);
	}
	
}
