/*
 * Sends a Give command with a username, an item code and a quantity. The name "me" means the local
 * player, and the quantity defaults to 1.
 */
using UnityEngine;

public class GiveConsoleCommand : ConsoleCommand {
	
	public override void Run () {
		// Fewer than two arguments do nothing, and an unknown item only shows a notification.
		if (arguments.Length >= 2) {
			Item item = Item.Get(arguments[1]);
			if (item != null) {
				string username = arguments[0] == "me" ? Player.main.name : arguments[0];
				int qty = arguments.Length > 2 ? System.Convert.ToInt32(arguments[2]) : 1;
				Command.Send(Command.Identity.Give, username, item.code, qty);
			} else {
				Notification.Create("Unknown item " + arguments[1]);
			}
		}
	}
	
}
