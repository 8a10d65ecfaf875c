using UnityEngine;

/// <summary>
/// One block of a chunk: its layers as the server sends them (BlocksCommand) and its place in the zone.
/// The mine layer holds the front item, fg its modifier (a door's open or shut).
/// </summary>
public class ZoneBlock {
	public ZoneChunk chunk;
	public FixedPosition position;
	public int bg, mg, fg, mineKey, mineHealth, decorationKey, decorationHealth;
	public bool air = true;

	public ZoneBlock(ZoneChunk chunk) {
		this.chunk = chunk;
	}

	public Item frontItem {
		get { return mineKey > 0 ? Item.Get(mineKey) : null; }
	}

	public short frontMod {
		get { return (short)fg; }
		set { fg = value; }
	}

	public void SetLayers(int bg, int mg, int fg, int mineKey, int mineHealth, int decorationKey, int decorationHealth, bool air) {
		this.bg = bg;
		this.mg = mg;
		this.fg = fg;
		this.mineKey = mineKey;
		this.mineHealth = mineHealth;
		this.decorationKey = decorationKey;
		this.decorationHealth = decorationHealth;
		this.air = air;
	}

	public void Prepare(int x, int y) {
		position = new FixedPosition { x = x, y = y };
		Clear();
	}

	public void Clear() {
		SetLayers(0, 0, 0, 0, 0, 0, 0, true);
	}

	/// <summary>
	/// Shows the block again after a change; with neighbors the four blocks beside it too, whose
	/// edges meet it.
	/// </summary>
	public void Place(bool neighbors) {
		ZoneRenderer renderer = ZoneRenderer.main;
		renderer.PlaceBlockIfVisible(this);
		if (!neighbors) return;
		Zone zone = Zone.main;
		foreach (Vector2 d in new[] { Vector2.left, Vector2.right, Vector2.up, Vector2.down }) {
			ZoneBlock block = zone.Block(position.x + (int)d.x, position.y + (int)d.y, false);
			if (block != null) renderer.PlaceBlockIfVisible(block);
		}
	}

	// The center of the block in world space.
	public Vector3 WorldPosition() {
		return new Vector3(position.x + 0.5f, -position.y - 0.5f, 0f);
	}

	// Any action of the player's (mining) is barred inside a field that does not allow the player.
	public bool IsProtectedAgainstPlayer(Player.Action action) {
		return Zone.main.meta.ProtectedByField(position.x, position.y);
	}

	public bool IsOwnedByPlayer() {
		MetaBlock metaBlock = Zone.main.meta.GetBlock(position.x, position.y);
		return metaBlock != null && metaBlock.OwnedByPlayer();
	}
}
