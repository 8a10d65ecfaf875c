/*
 * With one argument, it stores the effect name, prefixed with "effect.", as the "adminSpawn"
 * preference. With three or more arguments, it spawns the effect at the given coordinates.
 */
using UnityEngine;

public class EffectConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		// Exactly two arguments match neither branch, so the command does nothing.
		if (arguments.Length == 1) {
			Effect effect = Config.main.EffectByName(arguments[0]);
			if (effect != null) {
				PlayerPrefs.SetString("adminSpawn", "effect." + arguments[0]);
			} else {
				Notification.Create("Unknown effect " + arguments[0]);
			}
		} else if (arguments.Length > 2) {
			Effect effect = Config.main.EffectByName(arguments[2]);
			if (effect != null) {
				float x = System.Convert.ToSingle(arguments[0]);
				float y = System.Convert.ToSingle(arguments[1]);
				int state = arguments.Length > 3 ? System.Convert.ToInt32(arguments[3]) : 1;
				// The y argument is negated, so "5 10 name" spawns at (5, -10). The state defaults
				// to 1.
				effect.Spawn(x, -y, state);
			} else {
				Notification.Create("Unknown effect " + arguments[2]);
			}
		}
	}
}
