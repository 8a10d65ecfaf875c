// Keeps the shared sprite atlases of the interface: the inventory atlas (the texture of every item icon)
// and each icon's region in it.
using System.Collections.Generic;
using UnityEngine;

public class AtlasManager : Singleton<AtlasManager> {
	public Texture2D inventoryTexture;
	// Icon name -> region of the atlas in uv units (0..1), as the atlas art lists them.
	public Dictionary<string, Rect> inventorySprites = new Dictionary<string, Rect>();

	protected override void Awake () {
		base.Awake();
		inventoryTexture = Resources.Load<Texture2D>("Graphics/Inventory");
	}

	// The icon's region; the whole atlas for a name it does not list.
	public Rect InventorySpriteRegion (string spriteName) {
		Rect region;
		return spriteName != null && inventorySprites.TryGetValue(spriteName, out region) ? region : new Rect(0f, 0f, 1f, 1f);
	}
}
