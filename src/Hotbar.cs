using UnityEngine;

/// <summary>
/// The player's hotbar: the inventory's "h" slots, one of them active. The mouse wheel moves the
/// active slot, wrapping around; the item in it is the player's primary item.
/// </summary>
public class Hotbar : MonoBehaviour {
	public const int SlotCount = 10;
	public int activeSlot;

	void Awake() {
		Messenger.AddListener<int>("activeHotbarSlotIncremented", OnActiveSlotIncremented);
	}

	void OnDestroy() {
		Messenger.RemoveListener<int>("activeHotbarSlotIncremented", OnActiveSlotIncremented);
	}

	void OnActiveSlotIncremented(int delta) {
		activeSlot = ((activeSlot + delta) % SlotCount + SlotCount) % SlotCount;
	}

	public Item ActiveItem(Inventory inventory) {
		int code = inventory.locations["h"][activeSlot];
		return code != 0 ? Item.Get(code) : null;
	}
}
