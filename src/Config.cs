using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's configuration as the server sends it (Configuration command): items, entities and
/// effects, and the raw data for the rest (dialogs, shop).
/// </summary>
public class Config {
	static Config _main;

	public static Config main {
		get { return _main ?? (_main = new Config()); }
	}

	public Dictionary<string, object> data = new Dictionary<string, object>();
	public Dictionary<int, Item> items = new Dictionary<int, Item>();
	public Dictionary<string, Item> itemsByName = new Dictionary<string, Item>();
	Dictionary<int, EntityConfig> entities = new Dictionary<int, EntityConfig>();
	Dictionary<string, Effect> effects = new Dictionary<string, Effect>();

	/// <summary>
	/// Replaces everything with the new data. Its arrays become lists, the form the readers of config
	/// data expect. Effects load first, since items name their emitters.
	/// </summary>
	public void Load(Dictionary<string, object> configData) {
		data = (Dictionary<string, object>)Lists(configData);

		effects = Section("effects").Select(c => new Effect(c)).ToDictionary(e => e.name);

		items = new Dictionary<int, Item>();
		itemsByName = new Dictionary<string, Item>();
		foreach (Dictionary<string, object> itemConfig in Section("items")) {
			Item item = new Item(itemConfig);
			items[item.code] = item;
			itemsByName[item.name] = item;
		}

		entities = Section("entities").Select(c => new EntityConfig(c)).ToDictionary(e => e.code);
	}

	IEnumerable<Dictionary<string, object>> Section(string key) {
		return (data.GetList(key) ?? new List<object>()).Cast<Dictionary<string, object>>();
	}

	static object Lists(object value) {
		if (value is IList<object>) {
			return ((IList<object>)value).Select(Lists).ToList();
		}
		Dictionary<string, object> dictionary = value as Dictionary<string, object>;
		if (dictionary != null) {
			return dictionary.ToDictionary(kv => kv.Key, kv => Lists(kv.Value));
		}
		return value;
	}

	public EntityConfig EntityByCode(int code) {
		return entities.Get(code);
	}

	public EntityConfig EntityByName(string name) {
		return entities.Values.FirstOrDefault(e => e.name == name);
	}

	public Effect EffectByName(string name) {
		return effects.Get(name);
	}

	public IEnumerable<Item> AllItems() {
		return items.Values;
	}
}
