using UnityEngine;

// A whole-block position in zone coordinates (x right, y down).
public struct FixedPosition {
	public int x;
	public int y;

	public float DistanceTo(int x, int y) {
		return Mathf.Sqrt((this.x - x) * (this.x - x) + (this.y - y) * (this.y - y));
	}
}
