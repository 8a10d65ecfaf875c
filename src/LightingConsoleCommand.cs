/*
 * Broadcasts the lighting visibility, which is off only when the first argument is "off".
 */
using UnityEngine;

public class LightingConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		Messenger.Broadcast<bool>("lightingVisibilityChanged", OnOffArgument());
	}
	
}
