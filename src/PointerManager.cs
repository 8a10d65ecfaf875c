using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The pointer (mouse or touch) over the game: where it points in the zone, kept as GameGui's
/// pointerBlockPosition, and what a press there does: an admin's press spawns what /ent or /effect
/// stored, anyone else's uses the block's item (a door, a switch, a sign's dialog).
/// </summary>
public class PointerManager : MonoBehaviour {
	public bool pointerDown;

	public void OnPointerMove (Vector2 screenPosition) {
		GameGui gui = ReplaceableSingleton<GameGui>.main;
		Zone zone = ReplaceableSingleton<Zone>.main;
		if (gui != null && zone != null && !IsPointerBlockedByGui()) {
			// Zone coordinates: x right, y down, one block per unit; the block is the whole part.
			Vector3 world = zone.ScreenToWorldPosition(screenPosition);
			gui.pointerBlockPosition = new Vector2(world.x, -world.y);
		}
	}

	public void OnPointerDown (Vector2 screenPosition) {
		OnPointerMove(screenPosition);
		if (IsPointerBlockedByGui()) return;
		pointerDown = true;

		Player player = ReplaceableSingleton<Player>.main;
		if (player != null && player.admin && !string.IsNullOrEmpty(PlayerPrefs.GetString("adminSpawn"))) {
			new AdminSpawn();
			return;
		}

		Vector2 position = ReplaceableSingleton<GameGui>.main.pointerBlockPosition;
		ZoneBlock block = ReplaceableSingleton<Zone>.main.Block(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y), false);
		Item item = block == null ? null : block.frontItem;
		if (item != null) new Items.All(item).Use(block, null);
	}

	public void OnPointerHeld (Vector2 screenPosition) {
		OnPointerMove(screenPosition);
	}

	public void OnPointerUp () {
		pointerDown = false;
	}

	// A dialog is open, or the pointer is on a piece of the interface (a raycast target).
	public bool IsPointerBlockedByGui () {
		GameGui gui = ReplaceableSingleton<GameGui>.main;
		return gui == null || gui.IsModal() || (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject());
	}
}
