using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A particle effect from the config's "effects" list: {name, count}. Spawning places the effect's
/// object at the point and emits there; the object keeps count of what it emitted.
/// </summary>
public class Effect {
	public string name;
	// Particles per spawn when the caller gives no amount.
	public int count;
	public GameObject gameObject;
	public int emitted;

	public Effect(Dictionary<string, object> config) {
		name = config.GetString("name");
		count = config.GetInt("count", 1);
	}

	public void Spawn(float x, float y) {
		Spawn(x, y, count);
	}

	public void Spawn(float x, float y, int amount) {
		// Made again after a scene change destroyed it.
		if (gameObject == null) {
			gameObject = new GameObject("Effect " + name);
		}
		gameObject.transform.position = new Vector3(x, y, 0f);
		emitted += amount;
	}
}
