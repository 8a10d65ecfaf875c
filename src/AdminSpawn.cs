/*
 * Spawns an entity or effect at the pointer's block position, chosen by a saved preference of the
 * form "kind.name".
 */
using System;
using UnityEngine;

class AdminSpawn {
	public AdminSpawn() {
		Vector2 position = GameGui.main.pointerBlockPosition;
		string spawnType = PlayerPrefs.GetString("adminSpawn");

		if (spawnType != null) {
			string[] spawnTypeParts = spawnType.Split('.');

			if (spawnTypeParts[0] == "entity") {
				// Entities get whole block coordinates, while effects keep the fractional
				// position.
				Command.Send(Command.Identity.Spawn, spawnTypeParts[1], (int)position.x, (int)position.y);
			} else if (spawnTypeParts[0] == "effect") {
				Command.Send(Command.Identity.Effect, spawnTypeParts[1], position.x, position.y);
			}
		}
	}
}
