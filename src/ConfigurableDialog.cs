using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A dialog built from a definition (the server's or the config's): a title, sections of text with inputs,
/// and the values a person enters. The open one is GameGui's dialog; Action answers, Cancel declines.
/// Definition: {"id": "...", "title": "...", "sections": [{"title": "...", "text": "...",
///   "input": {"key": "...", "type": "text", "value": ...}}]}.
/// </summary>
public class ConfigurableDialog : MonoBehaviour {
	public Dictionary<string, object> data;
	public Dictionary<string, object> values = new Dictionary<string, object>();
	public Action<Dictionary<string, object>> onAction, onCancel;
	public bool persistent;
	bool created;

	public static ConfigurableDialog Create (Dictionary<string, object> definition, Action<Dictionary<string, object>> onAction, Action<Dictionary<string, object>> onCancel) {
		var gameObject = new GameObject("Dialog");
		gameObject.AddComponent<ConfigurableDialogGuiWindow>();
		var dialog = gameObject.AddComponent<ConfigurableDialog>();
		dialog.created = true;
		dialog.data = definition;
		dialog.onAction = onAction;
		dialog.onCancel = onCancel;
		dialog.Show();
		return dialog;
	}

	// A message with a title and one text, answered by closing it.
	public static ConfigurableDialog Create (string title, string text) {
		var section = new Dictionary<string, object> { { "text", text } };
		return Create(new Dictionary<string, object> { { "title", title }, { "sections", new List<object> { section } } }, null, null);
	}

	// The item's dialog for a block (its Dialog use: a definition, or the name of one in the config);
	// the answer goes to the server as the item's use of that block, with the values.
	public static ConfigurableDialog Create (ZoneBlock block, Item item) {
		object use = item.Usability(Item.Use.Dialog);
		var definition = use as Dictionary<string, object>;
		if (use is string) definition = Config.main.data.GetDictionary("dialogs").GetDictionary((string)use);
		if (definition == null) return null;
		return Create(definition, delegate(Dictionary<string, object> values) {
			new Items.All(item).SendCommand(block, values);
			GameGui.main.HideDialog();
		}, null);
	}

	// Keeps the dialog open across scene loads and zone changes (e.g. a purchase's outcome).
	public ConfigurableDialog Persist () {
		persistent = true;
		DontDestroyOnLoad(gameObject);
		return this;
	}

	// Takes the values of the definition's inputs and puts the dialog on screen.
	public void Show () {
		LoadValues(data);
		gameObject.SetActive(true);
		GameGui gui = GameGui.main;
		if (gui != null) gui.ShowDialog(this);
		Debug.Log("[Dialog] " + data.GetString("title") + " " + string.Join(" ", Sections().Select(s => s.GetString("title") + " " + s.GetString("text")).Select(s => s.Trim())));
	}

	public void SetValue (string key, object value) {
		values[key] = value;
	}

	// The person's answer: the action callback takes the values (and closes the dialog); with none it just closes.
	public void Action () {
		if (onAction != null) onAction(values);
		else Hide();
	}

	public void Cancel () {
		if (onCancel != null) onCancel(values);
		Hide();
	}

	public void Hide () {
		GameGui gui = GameGui.main;
		if (gui != null && gui.dialog == this) gui.dialog = null;
		if (created) Destroy(gameObject);
		else gameObject.SetActive(false);
	}

	protected virtual void Awake () {
		Messenger.AddListener<object>("zoneEntered", OnZoneEntered);
		Messenger.AddListener<string, Dictionary<string, object>>("replaceDialog", OnReplaceDialog);
	}

	protected virtual void OnDestroy () {
		Messenger.RemoveListener<object>("zoneEntered", OnZoneEntered);
		Messenger.RemoveListener<string, Dictionary<string, object>>("replaceDialog", OnReplaceDialog);
		GameGui gui = GameGui.main;
		if (gui != null && gui.dialog == this) gui.dialog = null;
	}

	// A dialog belongs to the zone it was opened in: entering another closes it, unless persistent.
	protected virtual void OnZoneEntered (object notification) {
		if (created && !persistent) Hide();
	}

	// The server's new content for the open dialog with this id: its keys replace the definition's.
	void OnReplaceDialog (string id, Dictionary<string, object> definition) {
		if (data == null || id == null || data.GetString("id") != id) return;
		foreach (var pair in definition) {
			if (pair.Key != "replace") data[pair.Key] = pair.Value;
		}
		LoadValues(definition);
		Debug.Log("[Dialog] replaced " + id + ": " + definition.Inspect());
	}

	IEnumerable<Dictionary<string, object>> Sections () {
		return (data.GetList("sections") ?? new List<object>()).OfType<Dictionary<string, object>>();
	}

	// An input's given value wins; an input without one keeps what was entered.
	void LoadValues (Dictionary<string, object> definition) {
		foreach (var section in (definition.GetList("sections") ?? new List<object>()).OfType<Dictionary<string, object>>()) {
			var input = section.GetDictionary("input");
			string key = input == null ? null : input.GetString("key");
			if (key != null && (input.ContainsKey("value") || !values.ContainsKey(key))) values[key] = input.Get("value");
		}
	}
}
