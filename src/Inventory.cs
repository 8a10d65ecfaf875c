/*
 * Tracks how many of each item is held and which item codes sit in each slot container, and keeps
 * the accessory and hidden lists and their broadcasts in step. SetQuantity places a newly held
 * item into a free slot and clears the slots of an item that runs out. Slot edits go through
 * MoveLocation, which sends the move and rebuilds the accessory lists. Listeners registered in the
 * constructor rebuild the lists on outside events and fill the wardrobe once config first
 * completes. Skill and steam bonuses are read from the rebuilt accessory and hidden lists.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Inventory {
	public Dictionary<Item, ObscuredInt> quantities = new Dictionary<Item, ObscuredInt>();
	/// <summary>
	/// Maps a container key to an array of item codes, one entry per slot, where 0 marks an empty
	/// slot.
	/// </summary>
	public Dictionary<string, int[]> locations = new Dictionary<string, int[]>();
	public List<Item> accessories = new List<Item>();
	public List<Item> slottedAccessories = new List<Item>();
	public List<Item> hidden = new List<Item>();
	public List<Item> wardrobe = new List<Item>();

	public static int accessoriesBonusItemCode = 1129;
	public static int maxLocationSlots = 20;
	
	public Inventory() {
		// "a" and "z" hold accessory codes and "h" holds the hotbar, and UpdateAccessories reads
		// "a" and "z".
		locations["a"] = new int[maxLocationSlots];
		locations["h"] = new int[Hotbar.SlotCount];
		locations["z"] = new int[maxLocationSlots];

		Messenger.AddListener("accessoriesMayHaveChanged", OnAccessoriesMayHaveChanged);
		Messenger.AddListener("hotbarChanged", OnAccessoriesMayHaveChanged);
		Messenger.AddListener<bool>("configCompleted", OnConfigCompleted);
		Messenger.AddListener<string, int>("slotEmpty", OnSlotEmpty);
	}

	public void SetQuantity(int itemCode, int itemQuantity) {
		Item item = Item.Get(itemCode);
		// An item not held yet reads as 0, so its first set counts as rising from 0. A code the
		// config does not know is skipped, as quantities are kept by item.
		int oldQuantity = (int)Quantity(item);

		if (item != null && oldQuantity != itemQuantity) {
			quantities[item] = itemQuantity;

			// The count is stored even outside an active zone, but slot placement and broadcasts
			// happen only inside one.
			if (Zone.IsActive()) {
				if (oldQuantity == 0) {
					// Only an item rising from 0 gets a slot, and if the container is full it
					// stays unslotted.
					string locationKey = item.isAccessory ? "a" : "h";
					int location = FreeLocation(locationKey);
	
					if (location >= 0) {
						MoveLocation(item.code, locationKey, location);
					}
				}

				Messenger.Broadcast("inventoryQuantityChanged", item, oldQuantity, itemQuantity);

				// Nothing clamps at zero: holding 3 and removing 5 stores -2 and still clears its
				// slots.
				if (itemQuantity <= 0) {
					RemoveFromLocations(itemCode);
				}
			}
		}
	}

	private void RemoveFromLocations(int itemCode) {
		bool accessoryDeleted = false;

		foreach (KeyValuePair<string, int[]> kv in locations) {
			string key = kv.Key;
			int[] items = kv.Value;

			for (int i = 0; i < items.Length; i++) {
				if (items[i] == itemCode) {
					items[i] = 0;
					Messenger.Broadcast("inventoryLocationChanged", key, i, (Item)null);

					// Only clearing an accessory or hidden slot needs the lists rebuilt, while
					// hotbar clears just broadcast.
					if (key == "a" || key == "z") {
						accessoryDeleted = true;
					}
				}
			}
		}

		if (accessoryDeleted) {
			UpdateAccessories();
		}
	}

	public void SetLocation(int itemCode, string container, int containerIndex) {
		// An index past the container's slot count is ignored.
		if (containerIndex >= locations[container].Length) {
			return;
		}

		locations[container][containerIndex] = itemCode;
		Messenger.Broadcast("inventoryLocationChanged", container, containerIndex, Item.Get(itemCode));
	}

	public void MoveLocation(int itemCode, string container, int containerIndex) {
		if (container == string.Empty) {
			return;
		}

		// Clears any other slot in this container that already holds the item, so a code appears
		// at most once per container, and code 0 simply empties the target slot.
		if (itemCode != 0) {
			for (int i = 0; i < locations[container].Length; i++) {
				if (locations[container][i] == itemCode) {
					locations[container][i] = 0;
					Messenger.Broadcast("inventoryLocationChanged", container, i, (Item)null);
				}
			}
		}

		SetLocation(itemCode, container, containerIndex);
		Command.Send(Command.Identity.InventoryMove, itemCode, container, containerIndex);

		if (container == "a") {
			UpdateAccessories();
		} else if (container == "h") {
			Messenger.Broadcast("hotbarSlotChanged", containerIndex);
		}
	}

	/// <summary>
	/// Returns the index of the first empty slot, or -1 when every slot is taken.
	/// </summary>
	public int FreeLocation(string containerKey) {
		int[] items = locations[containerKey];
		if (items != null) {
			for (int i = 0; i < items.Length; i++) {
				if (items[i] == 0) {
					return i;
				}
			}
		}

		return -1;
	}

	public void Add(int itemCode, int quantity) {
		Item item = Item.Get(itemCode);

		if (item != null) {
			SetQuantity(item.code, (int)Quantity(item) + quantity);
		}
	}

	public void Remove(int itemCode, int quantity) {
		Add(itemCode, -quantity);
	}

	/// <summary>
	/// An item that is null or not in the dictionary reads as 0.
	/// </summary>
	public ObscuredInt Quantity(Item item) => item != null && quantities.ContainsKey(item) ? quantities[item] : (ObscuredInt)0;
	public ObscuredInt Quantity(int itemCode) => Quantity(Item.Get(itemCode));

	public bool Contains(Item item) => (int)Quantity(item) > 0;
	public bool Contains(int itemCode) => (int)Quantity(itemCode) > 0;

	public List<Item> AllEffectableItems() => accessories.Concat(hidden).ToList();

	private void UpdateAccessories(string container = "") {
		if (container == "a" || container == string.Empty) {
			accessories.Clear();
			slottedAccessories.Clear();

			// Only the first MaxAccessories slots count, capped by the array length: stamina 3
			// with the bonus item gives 13 active slots.
			for (int i = 0; i < Mathf.Min(locations["a"].Length, MaxAccessories()); i++) {
				int itemCode = locations["a"][i];
				Item item = itemCode != 0 && Contains(itemCode) ? Item.Get(itemCode) : null;

				if (item != null) {
					accessories.Add(item);
				}

				// Null is kept for empty or unheld slots so each entry lines up with its slot
				// index.
				slottedAccessories.Add(item);
			}
		}
		
		if (container == "z" || container == string.Empty) {
			hidden.Clear();

			foreach (int itemCode in locations["z"]) {
				if (itemCode != 0 && Contains(itemCode)) {
					hidden.Add(Item.Get(itemCode));
				}
			}
		}

		// Both lists are broadcast even when only one container was rebuilt.
		Messenger.Broadcast("accessoriesChanged", accessories);
		Messenger.Broadcast("slottedAccessoriesChanged", slottedAccessories);
	}

	private void OnConfigCompleted(bool initial) {
		if (initial) {
			foreach (Item item in Config.main.AllItems()) {
				if (item.isBase && item.wardrobe) {
					AddWardrobe(item);
				}
			}
		}
	}

	private void OnSlotEmpty(string container, int containerIndex) {
		// Unlike MoveLocation, this sends no inventoryLocationChanged broadcast.
		locations[container][containerIndex] = 0;
		Command.Send(Command.Identity.InventoryMove, 0, container, containerIndex);

		if (container == "a") {
			UpdateAccessories();
		}
	}

	private void OnAccessoriesMayHaveChanged() {
		UpdateAccessories();
	}

	public int MaxAccessories() {
		// The base is 5 slots plus the stamina skill, with 5 more while the bonus item is held.
		int bonus = (int)Quantity(accessoriesBonusItemCode) > 0 ? 5 : 0;
		return 5 + Player.main.Skill("stamina") + bonus;
	}

	public int SkillBonus(string skillName) {
		// Bonuses don't stack within a list, only across the two: accessories giving 2 and 3 plus
		// a hidden item giving 1 yields 4.
		return MaxSkillBonus(skillName, accessories) + MaxSkillBonus(skillName, hidden);
	}

	public int SteamBonus() {
		return MaxSteamBonus(accessories) + MaxSteamBonus(hidden);
	}

	int MaxSkillBonus(string skillName, IList<Item> items) {
		int bonus = 0;

		foreach (Item item in items) {
			if (item.IsUsableType(Item.Use.SkillBonus) && (int)Quantity(item) > 0) {
				bonus = Mathf.Max(bonus, item.skillBonuses.Get(skillName));
			}
		}

		return bonus;
	}

	int MaxSteamBonus(IList<Item> items) {
		int bonus = 0;

		foreach (Item item in items) {
			// There is no quantity check here, because the lists only hold items that were held
			// when they were last rebuilt.
			if (item.IsUsableType(Item.Use.SteamBonus)) {
				bonus = Mathf.Max(bonus, item.steamBonus);
			}
		}

		return bonus;
	}

	public void AddWardrobe(Item item) {
		// There is no duplicate check, so adding the same item twice lists it twice.
		wardrobe.Add(item);
	}
}
