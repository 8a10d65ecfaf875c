// Stand-in for the usual Unity polygon triangulation script (Triangulator): ear clipping of a simple polygon.
using System.Collections.Generic;
using UnityEngine;

public class Triangulator {
	readonly Vector2[] points;

	public Triangulator(Vector2[] points) {
		this.points = points;
	}

	// Three indices per triangle, wound clockwise (Unity's front face) whatever the polygon's own winding.
	public int[] Triangulate() {
		var indices = new List<int>();
		int n = points.Length;
		if (n < 3) {
			return indices.ToArray();
		}
		// The remaining polygon, counter-clockwise.
		var left = new List<int>();
		bool counterClockwise = Area() > 0;
		for (int i = 0; i < n; i++) {
			left.Add(counterClockwise ? i : n - 1 - i);
		}
		int guard = 2 * left.Count;
		for (int v = 0; left.Count > 2; ) {
			// A polygon that keeps yielding no ear is not simple: stop with what was found.
			if (guard-- <= 0) {
				break;
			}
			int u = v % left.Count, w = (u + 1) % left.Count, x = (u + 2) % left.Count;
			if (IsEar(left, u, w, x)) {
				indices.Add(left[x]);
				indices.Add(left[w]);
				indices.Add(left[u]);
				left.RemoveAt(w);
				guard = 2 * left.Count;
			} else {
				v = u + 1;
			}
		}
		return indices.ToArray();
	}

	float Area() {
		float area = 0;
		for (int p = points.Length - 1, q = 0; q < points.Length; p = q++) {
			area += points[p].x * points[q].y - points[q].x * points[p].y;
		}
		return area * 0.5f;
	}

	// The corner at w is convex and no other remaining point lies inside the triangle u, w, x.
	bool IsEar(List<int> left, int u, int w, int x) {
		Vector2 a = points[left[u]], b = points[left[w]], c = points[left[x]];
		if ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x) <= Mathf.Epsilon) {
			return false;
		}
		for (int i = 0; i < left.Count; i++) {
			if (i != u && i != w && i != x && Inside(a, b, c, points[left[i]])) {
				return false;
			}
		}
		return true;
	}

	static bool Inside(Vector2 a, Vector2 b, Vector2 c, Vector2 p) {
		float ab = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
		float bc = (c.x - b.x) * (p.y - b.y) - (c.y - b.y) * (p.x - b.x);
		float ca = (a.x - c.x) * (p.y - c.y) - (a.y - c.y) * (p.x - c.x);
		return ab >= 0 && bc >= 0 && ca >= 0;
	}
}
