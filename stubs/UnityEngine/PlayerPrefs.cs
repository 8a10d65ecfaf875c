// Stand-in for the Unity engine's PlayerPrefs: kept in a JSON file (PlayerPrefs.path), read at first use, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Game", "PlayerPrefs.json");
		static Dictionary<string, object> values;
		public static string path { get { return file; } set { file = value; values = null; } }

		static Dictionary<string, object> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(file)) return values;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : (object)p.Value.GetInt32();
				return values;
			}
		}
		static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			using (var stream = File.Create(file))
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
				w.WriteStartObject();
				foreach (var pair in Values) {
					if (pair.Value is string s) w.WriteString(pair.Key, s);
					else w.WriteNumber(pair.Key, (int)pair.Value);
				}
				w.WriteEndObject();
			}
		}
		/// <summary>
		/// Each change is written to the file at once, and Save is not public. Unity's PlayerPrefs
		/// holds changes in memory until PlayerPrefs.Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }

		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static void SetInt(string key, int value) => Set(key, value);
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}
}
