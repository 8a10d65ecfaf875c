using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The pointer (mouse or touch) over the game: where it points in the zone, kept as GameGui's
/// pointerBlockPosition, and what a press there does: an admin's press spawns what /ent or /effect
/// stored, anyone else's uses the block's item (a door, a switch, a sign's dialog). Held on a block
/// whose item has no use, the player's avatar works it with the hotbar's primary item.
/// </summary>
public class PointerManager : MonoBehaviour {
	public bool pointerDown;
	private bool working;

	public void OnPointerMove (Vector2 screenPosition) {
		GameGui gui = GameGui.main;
		Zone zone = Zone.main;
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

		Player player = Player.main;
		if (player != null && player.admin && !string.IsNullOrEmpty(PlayerPrefs.GetString("adminSpawn"))) {
			new AdminSpawn();
			return;
		}

		ZoneBlock block = PointerBlock();
		Item item = block == null ? null : block.frontItem;
		if (item != null && item.useTypes.Count > 0) {
			new Items.All(item).Use(block, null);
		} else if (item != null) {
			working = true;
			Work(block);
		}
	}

	public void OnPointerHeld (Vector2 screenPosition) {
		OnPointerMove(screenPosition);
		if (working) Work(PointerBlock());
	}

	public void OnPointerUp () {
		pointerDown = false;
		if (working) Work(null);
		working = false;
	}

	ZoneBlock PointerBlock () {
		Vector2 position = GameGui.main.pointerBlockPosition;
		return Zone.main.Block(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y), false);
	}

	// The avatar swings the primary item at the block's front item while there is one.
	void Work (ZoneBlock block) {
		EntityAvatar avatar = Player.main.avatar;
		if (avatar == null) return;
		avatar.interactionItem = block == null ? null : block.frontItem;
		avatar.usingTool = avatar.interactionItem != null;
		avatar.toolItem = Player.main.primaryItem;
		if (block != null) avatar.interactionPosition = new Vector2(block.position.x, block.position.y);
	}

	// A dialog is open, or the pointer is on a piece of the interface (a raycast target).
	public bool IsPointerBlockedByGui () {
		GameGui gui = GameGui.main;
		return gui == null || gui.IsModal() || (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject());
	}
}
