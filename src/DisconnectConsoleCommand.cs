/*
 * Disconnects from the server through the server manager.
 */
using UnityEngine;

public class DisconnectConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		ServerManager.main.Disconnect();
	}
	
}
