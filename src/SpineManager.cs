using System.Collections.Generic;
using System.Linq;
using Spine;

/// <summary>
/// Hands out each spine's skeleton data by name: a root bone, and the slots, attachments, skins and
/// (keyless) animations that the config's entities name for that spine.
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
			var data = new SkeletonData();
			data.Slots.AddRange(p.slots.Select(s => new SlotData { Name = s }));
			// Every attachment fits every slot: a blank 32-pixel square, at 100 pixels a world unit.
			var blank = new RegionAttachment { Width = 0.32f, Height = 0.32f };
			foreach (string skinName in p.skins) {
				var skin = new Skin(skinName);
				for (int i = 0; i < data.Slots.Count; i++) {
					foreach (string attachment in p.attachments) {
						skin.AddAttachment(i, attachment, blank);
					}
				}
				data.Skins.Add(skin);
			}
			data.DefaultSkin = data.FindSkin("default");
			data.Animations.AddRange(p.animations.Select(a => new Spine.Animation(a)));
			p.asset = new SkeletonDataAsset { skeletonData = data };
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
