using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's extension helpers: tolerant reads of server/config dictionaries, array and list helpers,
/// rect geometry and a RawImage that shows one sprite of the inventory atlas.
/// </summary>
public static class Extensions {

	// The value under key, or the type's default when the key is missing.
	public static V Get<K, V>(this IDictionary<K, V> dictionary, K key) {
		V value;
		return dictionary != null && key != null && dictionary.TryGetValue(key, out value) ? value : default(V);
	}

	// Strings as they are; numbers and bools as their invariant text; anything else (missing, null, lists) gives defaultValue.
	public static string GetString(this IDictionary<string, object> dictionary, string key, string defaultValue = null) {
		object value = dictionary.Get(key);
		if (value is string) return (string)value;
		return value is IConvertible ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
	}

	// Any number (int, long, double) or numeric string; anything else gives defaultValue.
	public static int GetInt(this IDictionary<string, object> dictionary, string key, int defaultValue = 0) {
		object value = dictionary.Get(key);
		double number;
		if (value is string) return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : defaultValue;
		return value is IConvertible && !(value is bool) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : defaultValue;
	}

	// A bool, a number (non-zero is true) or the strings "true"/"false"; anything else gives defaultValue.
	public static bool GetBool(this IDictionary<string, object> dictionary, string key, bool defaultValue = false) {
		object value = dictionary.Get(key);
		bool flag;
		if (value is bool) return (bool)value;
		if (value is string) return bool.TryParse((string)value, out flag) ? flag : defaultValue;
		return value is IConvertible ? Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0 : defaultValue;
	}

	public static Dictionary<string, object> GetDictionary(this IDictionary<string, object> dictionary, string key) {
		return dictionary.Get(key) as Dictionary<string, object>;
	}

	// A list value as it is; an array (the game server's form) as a new list of its items.
	public static List<object> GetList(this IDictionary<string, object> dictionary, string key) {
		object value = dictionary.Get(key);
		if (value is List<object>) return (List<object>)value;
		return value is IEnumerable && !(value is string) && !(value is IDictionary) ? ((IEnumerable)value).Cast<object>().ToList() : null;
	}

	// Readable text of a dictionary, nested dictionaries and lists included: {a: 1, b: [x, y]}.
	public static string Inspect(this IDictionary<string, object> dictionary) {
		return InspectValue(dictionary);
	}

	static string InspectValue(object value) {
		if (value == null) return "null";
		if (value is string) return (string)value;
		if (value is IDictionary) {
			var parts = new List<string>();
			foreach (DictionaryEntry entry in (IDictionary)value) parts.Add(entry.Key + ": " + InspectValue(entry.Value));
			return "{" + string.Join(", ", parts) + "}";
		}
		if (value is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(InspectValue)) + "]";
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	// The items from start on (length < 0: to the end); an empty array when start is past the end.
	public static T[] Subarray<T>(this T[] array, int start, int length = -1) {
		start = Math.Min(Math.Max(start, 0), array.Length);
		int count = length < 0 ? array.Length - start : Math.Min(length, array.Length - start);
		T[] result = new T[count];
		Array.Copy(array, start, result, 0, count);
		return result;
	}

	// One item picked at random; default for an empty or missing list.
	public static T RandomObject<T>(this IList<T> list) {
		return list == null || list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
	}

	// The rect grown by the given amounts on each side. yUp: the rect's y grows upwards (its top is yMax);
	// otherwise y grows downwards, as in the zone's block coordinates.
	public static Rect Outset(this Rect rect, float left, float top, float right, float bottom, bool yUp) {
		return new Rect(rect.x - left, rect.y - (yUp ? bottom : top), rect.width + left + right, rect.height + top + bottom);
	}

	// Where the segment crosses the rect's edge (the crossing nearest the segment's start).
	public static Daldenix.Segment.Intersection SegmentIntersection(this Rect rect, Daldenix.Segment segment) {
		var corners = new[] { new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMax, rect.yMin), new Vector2(rect.xMax, rect.yMax), new Vector2(rect.xMin, rect.yMax) };
		var best = new Daldenix.Segment.Intersection { point = segment.end };
		for (int i = 0; i < 4; i++) {
			var hit = segment.Intersect(new Daldenix.Segment(corners[i], corners[(i + 1) % 4]));
			if (hit.exists && (!best.exists || hit.fraction < best.fraction)) best = hit;
		}
		return best;
	}

	// The element's rect in screen pixels (world corners are screen pixels on a screen-space canvas).
	public static Rect ScreenRect(this RectTransform transform) {
		var corners = new Vector3[4];
		transform.GetWorldCorners(corners);
		return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
	}

	// Shows the named sprite of the inventory atlas: the image takes the whole atlas texture.
	public static void SetTk2dSprite(this RawImage image, string spriteName) {
		image.texture = AtlasManager.main.inventoryTexture;
	}
}
