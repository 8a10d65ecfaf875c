/*
 * Stores the entity name, prefixed with "entity.", as the "adminSpawn" preference.
 */
using UnityEngine;

public class EntConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		PlayerPrefs.SetString("adminSpawn", "entity." + arguments[0]);
	}
	
}
