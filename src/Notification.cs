using UnityEngine;

/// <summary>
/// A line of text shown at the top of the game screen. It is shown `count` times in a row, each showing
/// lasting ShowingTime, so a larger count keeps it up longer; GameGui holds the ones on screen.
/// </summary>
public class Notification {
	// How many showings a notification of each kind gets.
	public enum LifeTime { Short = 1, Long = 3 }

	public const float ShowingTime = 3f;

	public string text;
	public int count;
	public float time;

	public static Notification Create (object text, int count = 1) {
		var notification = new Notification { text = text == null ? "" : text.ToString(), count = Mathf.Max(1, count) };
		Debug.Log("[Notification] " + notification.text + (notification.count > 1 ? " (x" + notification.count + ")" : ""));
		GameGui gui = GameGui.main;
		if (gui != null) gui.notifications.Add(notification);
		return notification;
	}

	public static Notification Create (object text, LifeTime lifeTime) {
		return Create(text, (int)lifeTime);
	}

	// Advances the showing; false once the last showing is over.
	public bool Step (float deltaTime) {
		time += deltaTime;
		if (time >= ShowingTime) {
			time -= ShowingTime;
			count--;
		}
		return count > 0;
	}
}
