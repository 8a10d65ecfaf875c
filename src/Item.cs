using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One kind of block or inventory item from the config's "items" list: {code, name, title, layer,
/// material, field, meta, action, damage: [type, amount], mine: {skill, level}, craft: {ingredients,
/// helpers, quantity, skill, level}, accessory, base, wardrobe, emitter, use: {use name: usability}}.
/// </summary>
public class Item {
	public enum Use { Change, Command, Dialog, Event, Minigame, Protected, Public, SkillBonus, Sound, SteamBonus, Suppress }
	public enum Layer { Base, Back, Front, Liquid }
	public enum MetaType { None, Local, Global }
	public enum Action { None, Shield }
	public enum Damage { Crushing, Fire, Energy, Dessication }
	public enum Mineability { Allowed, Unskilled, Protected }

	public int code;
	public string name, title, material;
	public Layer layer;
	public MetaType meta;
	public Action action;
	// Tiles a protection field reaches around a meta block of this item (0 or 1: its own tile).
	public int field;
	public Damage damageType;
	public float damageAmount;
	public string miningSkill, craftingSkill;
	public int miningSkillLevel, craftingSkillLevel, craftingQuantity;
	public bool craftable, isAccessory, isBase, wardrobe;
	public List<Use> useTypes = new List<Use>();
	public Dictionary<string, int> skillBonuses = new Dictionary<string, int>();
	public int steamBonus;
	public Effect emitter;

	Dictionary<Use, object> usabilities = new Dictionary<Use, object>();
	Dictionary<string, object> craft;
	Recipe _recipe;

	public static Item Get(int code) {
		return Config.main.items.Get(code);
	}

	public static Item Get(string name) {
		return Config.main.itemsByName.Get(name);
	}

	public Item(Dictionary<string, object> config) {
		code = config.GetInt("code");
		name = config.GetString("name");
		title = config.GetString("title", name);
		material = config.GetString("material");
		layer = Parse(config.GetString("layer"), Layer.Front);
		meta = Parse(config.GetString("meta"), MetaType.None);
		action = Parse(config.GetString("action"), Action.None);
		field = config.GetInt("field");
		isAccessory = config.GetBool("accessory");
		isBase = config.GetBool("base");
		wardrobe = config.GetBool("wardrobe");
		emitter = Config.main.EffectByName(config.GetString("emitter"));

		List<object> damage = config.GetList("damage");
		if (damage != null) {
			damageType = Parse(damage[0] as string, Damage.Crushing);
			damageAmount = Convert.ToSingle(damage[1]);
		}

		Dictionary<string, object> mine = config.GetDictionary("mine");
		if (mine != null) {
			miningSkill = mine.GetString("skill");
			miningSkillLevel = mine.GetInt("level");
		}

		craft = config.GetDictionary("craft");
		craftable = craft != null;
		if (craftable) {
			craftingSkill = craft.GetString("skill");
			craftingSkillLevel = craft.GetInt("level");
			craftingQuantity = craft.GetInt("quantity", 1);
		}

		// Use names as in the enum, any case, spaces allowed ("skill bonus").
		foreach (KeyValuePair<string, object> kv in config.GetDictionary("use") ?? new Dictionary<string, object>()) {
			Use use;
			if (Enum.TryParse(kv.Key.Replace(" ", ""), true, out use)) {
				useTypes.Add(use);
				usabilities[use] = kv.Value;
			}
		}

		Dictionary<string, object> bonuses = Usability(Use.SkillBonus) as Dictionary<string, object>;
		if (bonuses != null) {
			skillBonuses = bonuses.ToDictionary(kv => kv.Key, kv => Convert.ToInt32(kv.Value));
		}
		if (IsUsableType(Use.SteamBonus)) {
			steamBonus = Convert.ToInt32(Usability(Use.SteamBonus));
		}
	}

	static T Parse<T>(string value, T fallback) where T : struct {
		T result;
		return value != null && Enum.TryParse(value.Replace(" ", ""), true, out result) ? result : fallback;
	}

	public bool IsUsableType(Use use) {
		return usabilities.ContainsKey(use);
	}

	/// <summary>
	/// What the config gives for the use (an event name, a sound or list of sounds, a reach...);
	/// null when the item has no such use.
	/// </summary>
	public object Usability(Use use) {
		return usabilities.Get(use);
	}

	/// <summary>
	/// Made on first use, once every item of the config is known. An item that is not craftable has
	/// one with no ingredients, which never crafts.
	/// </summary>
	public Recipe recipe {
		get {
			if (_recipe == null) {
				Dictionary<string, object> c = craft ?? new Dictionary<string, object>();
				_recipe = new Recipe(this, c.GetList("ingredients") ?? new List<object>(), c.GetList("helpers"));
			}
			return _recipe;
		}
	}

	public string InventorySpriteName() {
		return name;
	}

	// An item is known by its code, so a configuration sent again leaves the inventory's items as they are.
	public override bool Equals(object other) {
		Item item = other as Item;
		return item != null && item.code == code;
	}

	public override int GetHashCode() {
		return code;
	}

	public override string ToString() {
		return code + " (" + name + ")";
	}
}
