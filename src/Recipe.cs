/*
 * Holds a craftable item's ingredient and helper counts parsed from config, checks that the player
 * can afford them, and crafts. Craft rechecks CanCraft and deducts and grants items locally only
 * when there are no helpers. It then always sends the craft command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Recipe {
	private Item item;
	public IDictionary<Item, int> ingredients;
	public IDictionary<Item, int> helpers;

	public Recipe(Item item, IList<object> ingredientConfig, IList<object> helperConfig) {
		this.item = item;
		ingredients = new Dictionary<Item, int>(ingredientConfig.Count);

		// Each entry is either a [name, count] list or a bare name meaning a count of 1, and a
		// repeated name keeps its last count.
		foreach (object ingredient in ingredientConfig) {
			if (ingredient is List<object>) {
				IList<object> itemWithQuantity = (List<object>)ingredient;
				ingredients[Item.Get((string)itemWithQuantity[0])] = Convert.ToInt32(itemWithQuantity[1]);
			} else {
				ingredients[Item.Get((string)ingredient)] = 1;
			}
		}

		// With no helper config, helpers stays null, which Craft reads as a local craft.
		if (helperConfig != null) {
			helpers = new Dictionary<Item, int>(helperConfig.Count);

			foreach (object helper in helperConfig) {
				if (helper is List<object>) {
					IList<object> itemWithQuantity = (List<object>)helper;
					helpers[Item.Get((string)itemWithQuantity[0])] = Convert.ToInt32(itemWithQuantity[1]);
				} else {
					helpers[Item.Get((string)helper)] = 1;
				}
			}
		}
	}

	public bool CanCraft(int count = 1) {
		if (!item.craftable) {
			return false;
		}

		if (item.craftingSkill != null && Player.main.AdjustedSkill(item.craftingSkill) < item.craftingSkillLevel) {
			return false;
		}

		foreach (KeyValuePair<Item, int> kv in ingredients) {
			// Needs scale with count, so 2 per craft at count 3 requires 6 held.
			int amount = kv.Value * count;

			if ((int)Player.main.inventory.Quantity(kv.Key) < amount) {
				return false;
			}
		}

		return true;
	}

	public bool Craft(int count = 1) {
		if (!CanCraft(count)) {
			return false;
		}

		// With helpers, the inventory is left untouched here and only the command goes out.
		if (helpers == null) {
			for (int i = 0; i < count; i++) {
				foreach (KeyValuePair<Item, int> kv in ingredients) {
					Player.main.inventory.Remove(kv.Key.code, kv.Value);
				}
			}

			Player.main.inventory.Add(item.code, item.craftingQuantity * count);
		}

		Command.Send(Command.Identity.Craft, item.code, count);
		return true;
	}	
}
