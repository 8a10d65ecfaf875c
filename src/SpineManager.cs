using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Hands out each spine's skeleton data by name. The skeleton art is missing, so each is a blank
/// placeholder: a root bone, nothing drawn, and the slots, attachments, skins and (keyless)
/// animations that the config's entities name for that spine.
/// </summary>
public class SpineManager {
	static SpineManager _main;

	public static SpineManager main {
		get { return _main ?? (_main = new SpineManager()); }
	}

	class Placeholder {
		public HashSet<string> slots = new HashSet<string>(), attachments = new HashSet<string>();
		public HashSet<string> skins = new HashSet<string> { "default" }, animations = new HashSet<string>();
		public SkeletonDataAsset asset;
	}

	readonly Dictionary<string, Placeholder> placeholders = new Dictionary<string, Placeholder>();

	Placeholder Of(string name) {
		Placeholder placeholder;
		if (!placeholders.TryGetValue(name, out placeholder)) {
			placeholders[name] = placeholder = new Placeholder();
		}
		return placeholder;
	}

	public SkeletonDataAsset Skeleton(string name) {
		Placeholder p = Of(name);
		if (p.asset == null) {
			var empty = new Dictionary<string, object>();
			var skeleton = new Dictionary<string, object> {
				["bones"] = new[] { new Dictionary<string, object> { ["name"] = "root" } },
				["slots"] = p.slots.Select(s => new Dictionary<string, object> { ["name"] = s, ["bone"] = "root" }),
				// Every attachment fits every slot.
				["skins"] = p.skins.ToDictionary(skin => skin, skin => p.slots.ToDictionary(s => s, s => p.attachments.ToDictionary(a => a, a => empty))),
				["animations"] = p.animations.ToDictionary(a => a, a => empty)
			};
			p.asset = new SkeletonDataAsset { name = name, skeletonJSON = new TextAsset { name = name, text = JsonSerializer.Serialize(skeleton) } };
		}
		return p.asset;
	}

	// Takes in what an entity config names for its spine; skeletons made from now on carry it.
	public void Carry(EntityConfig config) {
		if (config.spine == null) {
			return;
		}
		Placeholder p = Of(config.spine);
		p.slots.UnionWith(config.slots);
		p.attachments.UnionWith(config.attachments);
		if (config.skin != null) {
			p.skins.Add(config.skin);
		}
		p.animations.UnionWith(config.animations.SelectMany(a => new[] { a.sequenceName, a.after }).Where(a => a != null));
		p.asset = null;
	}
}
