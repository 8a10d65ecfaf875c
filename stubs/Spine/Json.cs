// Stand-in for the Spine runtime's Json reader (Spine.Json.Deserialize): objects become Dictionary<string, object>, arrays List<object>.
using System.Collections.Generic;
using System.Text.Json;

namespace Spine {
	public static class Json {
		// Integers come back as long, other numbers as double; text that is not JSON gives null.
		public static object Deserialize(string text) {
			if (string.IsNullOrEmpty(text)) {
				return null;
			}
			try {
				using (var document = JsonDocument.Parse(text)) {
					return Convert(document.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object Convert(JsonElement element) {
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (var property in element.EnumerateObject()) {
					dict[property.Name] = Convert(property.Value);
				}
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (var item in element.EnumerateArray()) {
					list.Add(Convert(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long integer;
				if (element.TryGetInt64(out integer)) {
					return integer;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
