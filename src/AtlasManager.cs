using UnityEngine;

/// <summary>
/// Keeps the shared sprite atlases of the interface: the inventory atlas (the texture of every item icon).
/// </summary>
public class AtlasManager : Singleton<AtlasManager> {
	public Texture2D inventoryTexture;

	protected override void Awake () {
		base.Awake();
		inventoryTexture = Resources.Load<Texture2D>("Graphics/Inventory");
	}
}
