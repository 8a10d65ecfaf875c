using UnityEngine;

/// <summary>
/// A gun set on a block: it keeps its facing, turns its barrel toward a target point and fires from
/// the barrel's end.
/// </summary>
public class EntityTurret : EntityAnimated {
	Vector2 aim = Vector2.right;

	public override bool isBlock {
		get { return true; }
	}

	public void SetTargetPoint(Vector2 point) {
		Vector2 toTarget = point - Center();
		if (toTarget.sqrMagnitude > 0f) {
			aim = toTarget.normalized;
			rotation = Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg;
		}
	}

	// The barrel reaches from the centre to the turret's edge.
	public Vector2 GetBarrelEnd() {
		Vector2 size = Size();
		return Center() + aim * Mathf.Max(size.x, size.y) * 0.5f;
	}
}
