// Stand-in for the MiniJSON script (MiniJSON.jsonEncode): JSON text of hashtables, dictionaries, lists and values.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON {
	public static string jsonEncode(object json) {
		var builder = new StringBuilder();
		Encode(json, builder);
		return builder.ToString();
	}

	static void Encode(object value, StringBuilder b) {
		if (value == null) {
			b.Append("null");
		} else if (value is string || value is char || value is Enum) {
			EncodeString(value.ToString(), b);
		} else if (value is bool) {
			b.Append((bool)value ? "true" : "false");
		} else if (value is IDictionary) {
			var dict = (IDictionary)value;
			b.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dict) {
				if (!first) b.Append(',');
				first = false;
				EncodeString(entry.Key.ToString(), b);
				b.Append(':');
				Encode(entry.Value, b);
			}
			b.Append('}');
		} else if (value is IEnumerable) {
			b.Append('[');
			bool first = true;
			foreach (var item in (IEnumerable)value) {
				if (!first) b.Append(',');
				first = false;
				Encode(item, b);
			}
			b.Append(']');
		} else if (value is float || value is double || value is decimal) {
			double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			b.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		} else if (value is IConvertible && Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.UInt64) {
			b.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		} else {
			// Any other value is written as its ToString text in quotes, whereas MiniJSON's
			// jsonEncode fails on a type it cannot serialize and returns null.
			EncodeString(value.ToString(), b);
		}
	}

	static void EncodeString(string s, StringBuilder b) {
		b.Append('"');
		foreach (char c in s) {
			switch (c) {
			case '"': b.Append("\\\""); break;
			case '\\': b.Append("\\\\"); break;
			case '\b': b.Append("\\b"); break;
			case '\f': b.Append("\\f"); break;
			case '\n': b.Append("\\n"); break;
			case '\r': b.Append("\\r"); break;
			case '\t': b.Append("\\t"); break;
			default:
				if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
				else b.Append(c);
				break;
			}
		}
		b.Append('"');
	}
}
