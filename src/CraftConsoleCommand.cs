using UnityEngine;

public class CraftConsoleCommand : ConsoleCommand {

	/// <summary>
	/// Crafts the item through its recipe, count times (1 unless given); allowed without admin.
	/// </summary>
	public override void Run () {
		if (arguments.Length >= 1) {
			Item item = Item.Get(arguments[0]);
			if (item == null) {
				Notification.Create("Unknown item " + arguments[0]);
			} else if (!item.recipe.Craft(arguments.Length > 1 ? System.Convert.ToInt32(arguments[1]) : 1)) {
				Notification.Create("Can't craft " + item.title);
			}
		}
	}

	public override bool RequiresAdmin () {
		return false;
	}

}
