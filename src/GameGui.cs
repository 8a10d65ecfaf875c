using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game scene's interface: what is on screen (notifications, quips, the open dialog) is held here.
/// </summary>
public class GameGui : ReplaceableSingleton<GameGui> {
	public enum Sound { ButtonUp }

	// Gold of titles and highlighted names, as rich-text hex.
	public const string TitleColorHex = "FFC940";

	// GUI units per pixel step: high-density screens draw everything twice as large.
	public static float scale {
		get { return Screen.dpi >= 200 ? 2f : 1f; }
	}

	// The screen's width in GUI units.
	public static float width {
		get { return Screen.width / scale; }
	}

	// The block under the pointer (zone coordinates), kept by PointerManager.
	public Vector2 pointerBlockPosition;

	public List<Notification> notifications = new List<Notification>();
	public List<Quip> quips = new List<Quip>();
	public ConfigurableDialog dialog;
	public int unreadMissives;

	protected override void Awake () {
		base.Awake();
		Messenger.AddListener<Dictionary<string, object>, Dictionary<string, object>>("questUpdated", OnQuestUpdated);
		Messenger.AddListener<ArrayList>("missiveReceived", OnMissiveReceived);
		Messenger.AddListener<int>("missiveCountChanged", OnMissiveCountChanged);
	}

	void OnQuestUpdated (Dictionary<string, object> quest, Dictionary<string, object> progress) {
		Notification.Create("Quest: " + quest.GetString("title"));
	}

	// A personal message: [userId, subject, content, time, options].
	void OnMissiveReceived (ArrayList missive) {
		Notification.Create("Message: " + missive[1]);
	}

	void OnMissiveCountChanged (int count) {
		unreadMissives = count;
	}

	// A dialog is open: the world does not take the pointer.
	public bool IsModal () {
		return dialog != null;
	}

	public void ShowDialog (ConfigurableDialog newDialog) {
		if (dialog != null && dialog != newDialog) HideDialog();
		dialog = newDialog;
	}

	public void HideDialog () {
		if (dialog != null) dialog.Hide();
		dialog = null;
	}

	void Update () {
		notifications.RemoveAll(n => !n.Step(Time.deltaTime));
		quips.RemoveAll(q => !q.Step(Time.deltaTime));
	}
}
