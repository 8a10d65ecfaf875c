// Stand-in for the Unity engine's Color, Rect, Bounds, Mathf, Random and LayerMask.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
		public static Color Lerp(Color a, Color b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
		public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		public float xMin => x;
		public float yMin => y;
		public float xMax => x + width;
		public float yMax => y + height;
		public Vector2 size => new Vector2(width, height);
		public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override bool Equals(object o) => o is Rect r && this == r;
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
	}

	public struct Bounds {
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size => extents * 2f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public void Encapsulate(Vector3 p) { Vector3 a = Vector3.Min(min, p), b = Vector3.Max(max, p); extents = (b - a) * 0.5f; center = a + extents; }
		public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
		public override string ToString() => "Center: " + center + ", Extents: " + extents;
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity, Deg2Rad = (float)Math.PI / 180f, Rad2Deg = 180f / (float)Math.PI, Epsilon = float.Epsilon;
		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float LerpAngle(float a, float b, float t) {
			float d = (b - a) % 360f;
			if (d < 0) d += 360f;
			return a + (d > 180f ? d - 360f : d) * Clamp01(t);
		}
		public static float MoveTowards(float a, float b, float maxDelta) => Abs(b - a) <= maxDelta ? b : a + Math.Sign(b - a) * maxDelta;
		public static float Round(float f) => (float)Math.Round(f);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static float Ceil(float f) => (float)Math.Ceiling(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

		// Gradient noise on a fixed permutation, scaled into 0..1 (0.5 at whole coordinates).
		static readonly int[] perm = MakePermutation();
		static int[] MakePermutation() {
			var rng = new System.Random(256);
			int[] p = Enumerable.Range(0, 256).ToArray();
			for (int i = 255; i > 0; i--) { int j = rng.Next(i + 1); (p[i], p[j]) = (p[j], p[i]); }
			return p.Concat(p).ToArray();
		}
		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
		static float Grad(int h, float x, float y) => ((h & 1) == 0 ? x : -x) + ((h & 2) == 0 ? y : -y);
		static float Mix(float a, float b, float t) => a + (b - a) * t;
		public static float PerlinNoise(float x, float y) {
			int xi = FloorToInt(x) & 255, yi = FloorToInt(y) & 255;
			float xf = x - Floor(x), yf = y - Floor(y), u = Fade(xf), v = Fade(yf);
			int aa = perm[perm[xi] + yi], ab = perm[perm[xi] + yi + 1], ba = perm[perm[xi + 1] + yi], bb = perm[perm[xi + 1] + yi + 1];
			float n = Mix(Mix(Grad(aa, xf, yf), Grad(ba, xf - 1, yf), u), Mix(Grad(ab, xf, yf - 1), Grad(bb, xf - 1, yf - 1), u), v);
			return Clamp01(n * 0.5f + 0.5f);
		}
	}

	public static class Random {
		static readonly System.Random rng = new System.Random();
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		/// <summary>
		/// The result never reaches max, because NextDouble stays below 1. Unity's float Range can
		/// return max itself.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	// The project's layers at fixed numbers, as a project's tag manager holds them.
	public struct LayerMask {
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Player Projectiles", "Peers", "Peer Projectiles", "Entities", "Entity Projectiles" };
		/// <summary>
		/// Only the name lookup is kept. Unity's LayerMask also has a value field, GetMask, and
		/// implicit conversions to and from int, and none of these exist here.
		/// </summary>
		public static int NameToLayer(string name) => Array.IndexOf(names, name);
	}
}
