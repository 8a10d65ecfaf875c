using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One kind of entity from the config's "entities" list: {code, name, class (an Entity class name;
/// without it EntityAnimated when there is a spine, else Entity), spine, skin, slots: [slot names],
/// attachments: [attachment names], named, usable, size: [width, height] in blocks, gravity, damage
/// (a damage type), density, sounds: [names], material, scale: [min, max], defense: {damage type: 0..1},
/// animations: [name or {name, after, rotation}] (an animation's id is its index)}.
/// </summary>
public class EntityConfig {
	// Config values an entity's own details may override (Entity.ConfigValue), under the same key.
	public enum Field { SpineSkin }
	static readonly string[] fieldKeys = { "skin" };

	public Dictionary<string, object> data;
	public int code;
	public string name, spine, skin, material;
	public Type entityClass;
	public List<string> slots, attachments, sounds;
	public bool named, usable;
	public Rect blockSize;
	public float gravity, density, minScale, maxScale;
	public Item.Damage damageType;
	public List<EntityAnimation> animations;
	Dictionary<string, object> defense;

	public EntityConfig(Dictionary<string, object> config) {
		data = config;
		code = config.GetInt("code");
		name = config.GetString("name");
		spine = config.GetString("spine");
		skin = config.GetString("skin");
		material = config.GetString("material");
		string className = config.GetString("class");
		Type type = className != null ? typeof(Entity).Assembly.GetType(className) : null;
		entityClass = type != null && typeof(Entity).IsAssignableFrom(type) ? type : spine != null ? typeof(EntityAnimated) : typeof(Entity);
		slots = Strings(config, "slots");
		attachments = Strings(config, "attachments");
		sounds = Strings(config, "sounds");
		named = config.GetBool("named");
		usable = config.GetBool("usable");
		List<object> size = config.GetList("size");
		blockSize = size != null ? new Rect(0, 0, Convert.ToSingle(size[0]), Convert.ToSingle(size[1])) : new Rect(0, 0, 1, 1);
		gravity = Number(config.Get("gravity"), 1f);
		density = Number(config.Get("density"), 1f);
		List<object> scale = config.GetList("scale");
		minScale = Number(scale != null ? scale[0] : config.Get("scale"), 1f);
		maxScale = Number(scale != null ? scale[1] : null, minScale);
		Enum.TryParse(config.GetString("damage") ?? "", true, out damageType);
		defense = new Dictionary<string, object>(config.GetDictionary("defense") ?? new Dictionary<string, object>(), StringComparer.OrdinalIgnoreCase);
		animations = (config.GetList("animations") ?? new List<object>()).Select(a => new EntityAnimation(a)).ToList();
		SpineManager.main.Carry(this);
	}

	static List<string> Strings(Dictionary<string, object> config, string key) {
		return (config.GetList(key) ?? new List<object>()).Select(s => s.ToString()).ToList();
	}

	static float Number(object value, float fallback) {
		return value != null ? Convert.ToSingle(value) : fallback;
	}

	public static string Key(Field field) {
		return fieldKeys[(int)field];
	}

	// Unknown ids give null.
	public EntityAnimation Animation(int id) {
		return id >= 0 && id < animations.Count ? animations[id] : null;
	}

	// Each entity of this kind gets its own size within the config's range.
	public float RandomScale() {
		return UnityEngine.Random.Range(minScale, maxScale);
	}

	// How much of a hit of this damage type the entity shrugs off, 0 (none) to 1 (all).
	public float Defense(Item.Damage type) {
		return Number(defense.Get(type.ToString()), 0f);
	}
}
