using System.Globalization;
using UnityEngine;

/// <summary>
/// Colour helpers of the interface.
/// </summary>
public static class GraphicsHelper {
	// "RRGGBB" or "RRGGBBAA", with or without "#"; white for text that is no colour.
	public static Color HexColor (string hex) {
		hex = (hex ?? "").TrimStart('#');
		uint value;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) return Color.white;
		if (hex.Length == 6) value = (value << 8) | 0xFF;
		return new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}
}
