using UnityEngine;

/// <summary>
/// A short text bubble over an entity (direct words, speech or thought) or at a point in the world; it
/// stays long enough to be read. GameGui holds the ones on screen; an entity's new quip replaces its last.
/// </summary>
public class Quip {
	public int? entityId;
	public Vector2 point;
	public string text;
	public string style;
	public float lifeTime;
	public float time;

	public static Quip Create (int entityId, string text, string style = "direct") {
		return Add(new Quip { entityId = entityId, text = text, style = style }, "entity " + entityId + " (" + style + ")");
	}

	public static Quip Create (Vector2 point, string text) {
		return Add(new Quip { point = point, text = text, style = "direct" }, "at " + point.x + ", " + point.y);
	}

	static Quip Add (Quip quip, string source) {
		// Two seconds, and a little more per character to read.
		quip.lifeTime = 2f + 0.06f * (quip.text ?? "").Length;
		Debug.Log("[Quip] " + source + ": " + quip.text);
		GameGui gui = GameGui.main;
		if (gui != null) {
			if (quip.entityId != null) gui.quips.RemoveAll(q => q.entityId == quip.entityId);
			gui.quips.Add(quip);
		}
		return quip;
	}

	// Advances the quip's time; false once it is over.
	public bool Step (float deltaTime) {
		time += deltaTime;
		return time < lifeTime;
	}
}
