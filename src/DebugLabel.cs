/*
 * Shows combined player, zone and renderer debug text, starting visible only when enabled in the
 * editor and flipped by a broadcast toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugLabel : MonoBehaviour {
	public Text label;
	public bool enable;

	void Awake ()
	{
		// Subscribing in Awake lets toggles reach this object even while it is inactive.
		Messenger.AddListener("debugInfoToggled", OnToggle);
		gameObject.SetActive(enable && Application.isEditor);
	}
	
	public void OnToggle ()
	{
		gameObject.SetActive(!gameObject.activeSelf);
	}
	
	void Update ()
	{
		label.text = Player.main.DebugInfo() + "\n" + Zone.main.DebugInfo() + "\n" + ZoneRenderer.main.DebugInfo();
	}
}
