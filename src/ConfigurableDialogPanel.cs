/*
 * Waits for a zone to be entered, then loads this panel's named entry from the shared dialogs
 * config and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigurableDialogPanel : ConfigurableDialog {
	public string dialogName;
	
	protected override void OnZoneEntered (object notification)
	{
		if (dialogName != null && dialogName.Length > 0){
			LoadFromConfig();
			// Unsubscribing only after a load means a panel with no name keeps listening on later
			// zone entries.
			Messenger.RemoveListener<object>("zoneEntered", OnZoneEntered);
		}
	}
	
	public void LoadFromConfig ()
	{
		data = Config.main.data.GetDictionary("dialogs").GetDictionary(dialogName);
		Show();
	}
}
