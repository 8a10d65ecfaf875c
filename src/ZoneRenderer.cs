/*
 * Keeps sign text and touchable colliders for the blocks inside the camera's block rectangle, at
 * most one of each per block position. PlaceBlockIfVisible is called by ZoneBlock.Place after a
 * change and by LateUpdate when the view moves. It counts the block, then adds, updates or removes
 * its text and collider from its current meta block and front item. LateUpdate first drops
 * whatever has left the view, lost its meta block or changed item, then re-places every held block
 * in view only when the block rectangle differs from the last one. ShowHit and the lighting
 * listener only record values, which DebugInfo reports.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Places the zone's blocks that the camera shows: it counts placed blocks, shows the
/// text of visible signs (meta blocks with the text "t" or "t1".."t4"), gives visible damaging blocks a
/// BlockCollider for the player to touch, and remembers the last hit.
/// </summary>
public class ZoneRenderer : ReplaceableSingleton<ZoneRenderer> {
	public GridRenderer gridRenderer = new GridRenderer();
	public int placedBlocks;
	public Vector2 hitPosition;
	public Item.Mineability hitMineability;
	public bool lightingVisible = true;

	private Dictionary<FixedPosition, ZoneSceneText> sceneTexts = new Dictionary<FixedPosition, ZoneSceneText>();
	private Dictionary<FixedPosition, BlockCollider> colliders = new Dictionary<FixedPosition, BlockCollider>();
	private Rect shownRect;

	protected override void Awake() {
		base.Awake();
		Messenger.AddListener<bool>("lightingVisibilityChanged", OnLightingVisibilityChanged);
	}

	void OnLightingVisibilityChanged(bool visible) {
		lightingVisible = visible;
	}

	public void PlaceBlockIfVisible(ZoneBlock block) {
		Zone zone = Zone.main;
		FixedPosition p = block.position;
		// Rect.Contains includes the minimum and excludes the maximum. A camera spanning x 3.4 to
		// 10.2 gives a block rectangle of 3 to 11, so blocks 3 through 10 pass.
		if (!zone.cameraBlockRect.Contains(new Vector2(p.x, p.y))) return;
		placedBlocks++;

		MetaBlock metaBlock = zone.meta.GetBlock(p.x, p.y);
		// A sign is a meta block whose "t" is a string or that has a "t1" key; any other block
		// loses text it showed before.
		if (metaBlock != null && (metaBlock.metaData.Get("t") is string || metaBlock.metaData.ContainsKey("t1"))) {
			if (!sceneTexts.ContainsKey(p)) {
				GameObject go = new GameObject("Scene Text", typeof(RectTransform), typeof(MeshRenderer));
				go.transform.SetParent(transform);
				sceneTexts[p] = go.AddComponent<ZoneSceneText>();
				sceneTexts[p].textMesh = go.AddComponent<TextMeshPro>();
			}
			sceneTexts[p].Show(metaBlock.metaData, new Bounds(block.WorldPosition(), Vector3.one), Color.white);
		} else if (sceneTexts.ContainsKey(p)) {
			HideText(p);
		}

		Item item = block.frontItem;
		// Only front items with damage get a collider. Its item is set on every pass so that
		// LateUpdate can tell when the block's item has changed.
		if (item != null && item.damageAmount > 0) {
			if (!colliders.ContainsKey(p)) {
				GameObject go = new GameObject("Block Collider", typeof(BoxCollider2D));
				go.transform.SetParent(transform);
				go.transform.position = block.WorldPosition();
				colliders[p] = go.AddComponent<BlockCollider>();
			}
			colliders[p].item = item;
		} else if (colliders.ContainsKey(p)) {
			RemoveCollider(p);
		}
	}

	void HideText(FixedPosition p) {
		sceneTexts[p].OnDespawned();
		Destroy(sceneTexts[p].gameObject);
		sceneTexts.Remove(p);
	}

	void RemoveCollider(FixedPosition p) {
		Destroy(colliders[p].gameObject);
		colliders.Remove(p);
	}

	// What left the view or the zone goes; when the camera shows other blocks, those now in view
	// are placed.
	void LateUpdate() {
		Zone zone = Zone.main;
		if (zone == null) return;
		Rect rect = zone.cameraBlockRect;
		// The keys are copied because HideText removes from the dictionary being walked, which
		// would otherwise throw.
		foreach (FixedPosition p in sceneTexts.Keys.ToList()) {
			if (!rect.Contains(new Vector2(p.x, p.y)) || zone.meta.GetBlock(p.x, p.y) == null) HideText(p);
		}
		foreach (FixedPosition p in colliders.Keys.ToList()) {
			ZoneBlock block = zone.Block(p.x, p.y, false);
			if (!rect.Contains(new Vector2(p.x, p.y)) || block == null || block.frontItem != colliders[p].item) RemoveCollider(p);
		}
		// The removals above run every frame, but the full re-placement runs only when the block
		// rectangle moves or resizes. In a still view, changed blocks depend on Place being
		// called.
		if (rect == shownRect) return;
		shownRect = rect;
		for (int y = (int)rect.yMin; y < (int)rect.yMax; y++) {
			for (int x = (int)rect.xMin; x < (int)rect.xMax; x++) {
				ZoneBlock block = zone.Block(x, y, false);
				if (block != null) PlaceBlockIfVisible(block);
			}
		}
	}

	public void ShowHit(Vector2 position, Item tool, Item item, Item.Mineability mineability) {
		hitPosition = position;
		hitMineability = mineability;
	}

	public string DebugInfo() {
		return "Placed blocks " + placedBlocks + ", signs " + sceneTexts.Count + ", block colliders " + colliders.Count
			+ ", grid " + (gridRenderer.visible ? "on" : "off") + ", lighting " + (lightingVisible ? "on" : "off") + ", last hit " + hitPosition + " " + hitMineability;
	}
}
