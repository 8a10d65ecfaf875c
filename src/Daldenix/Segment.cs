using UnityEngine;

namespace Daldenix {
	/// <summary>
	/// A straight line piece between two points, and where two of them cross.
	/// </summary>
	public class Segment {
		public struct Intersection {
			public bool exists;
			public Vector2 point;
			// How far along the first segment the crossing lies, 0 (start) to 1 (end).
			public float fraction;
		}

		public Vector2 start;
		public Vector2 end;

		public Segment (Vector2 start, Vector2 end) {
			this.start = start;
			this.end = end;
		}

		// The crossing of this segment with another; parallel segments never cross.
		public Intersection Intersect (Segment other) {
			Vector2 d = end - start, e = other.end - other.start, f = other.start - start;
			float denominator = d.x * e.y - d.y * e.x;
			if (Mathf.Abs(denominator) < 1e-6f) return new Intersection { point = end };
			float t = (f.x * e.y - f.y * e.x) / denominator;
			float u = (f.x * d.y - f.y * d.x) / denominator;
			bool exists = t >= 0 && t <= 1 && u >= 0 && u <= 1;
			return new Intersection { exists = exists, point = exists ? start + d * t : end, fraction = t };
		}
	}
}
