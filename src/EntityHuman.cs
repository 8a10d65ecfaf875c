using UnityEngine;

/// <summary>
/// A person: holds a tool it may be using (one swing every swingInterval seconds while it lives),
/// maybe a shield (shown as a bubble; it turns hits of its damage type), and aims at a target point.
/// </summary>
public class EntityHuman : EntityAnimated {
	public float swingInterval = 0.4f;
	public Item toolItem;
	public bool usingTool;
	// The block the tool works on and the item there (the local player's).
	public Item interactionItem;
	public Vector2 interactionPosition;
	// The local player follows this one.
	public bool isFollowee;
	public Vector2 targetPoint;

	Item _shieldItem;
	float lastSwingAt = float.MinValue;

	public Item shieldItem {
		get { return _shieldItem; }
		set {
			_shieldItem = value;
			if (value != null) {
				AddShield();
			} else {
				RemoveShield();
			}
		}
	}

	public override Item.Damage? shieldType {
		get { return _shieldItem != null ? _shieldItem.damageType : (Item.Damage?)null; }
	}

	public void SetTargetPoint(Vector2 point) {
		targetPoint = point;
	}

	public override void Step() {
		base.Step();
		if (usingTool && toolItem != null && alive && Time.time - lastSwingAt >= swingInterval) {
			lastSwingAt = Time.time;
			OnSwungTool();
		}
	}
}
