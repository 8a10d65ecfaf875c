/*
 * Looks up a dialog by name in the config's "dialogs" dictionary and opens it. If the name has no
 * entry, it shows a notification instead.
 */
using UnityEngine;

public class DialogConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		System.Collections.Generic.Dictionary<string, object> data = Config.main.data.GetDictionary("dialogs").GetDictionary(arguments[0]);
		if (data != null) {
			ConfigurableDialog.Create(data, null, null);
		} else {
			Notification.Create("Unknown dialog " + arguments[0]);
		}
	}
	
}
