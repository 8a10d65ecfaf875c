// Stand-in for the Unity engine's Resources: prefabs are plain JSON files under Resources/; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public static class Resources {
		internal static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

		// The nearest Resources folder at or above the working or binary folder.
		static string Root {
			get {
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent) {
						if (d.Name == "Resources") return d.FullName;
						if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
					}
				return "Resources";
			}
		}

		// A GameObject (or one of its components) comes from <path>.json; other assets are placeholders.
		public static Object Load(string path) => Prefab(path);
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type) {
			if (type.IsAssignableFrom(typeof(GameObject))) return Prefab(path);
			if (typeof(Component).IsAssignableFrom(type)) return Prefab(path)?.GetComponent(type);
			var asset = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			asset.name = Path.GetFileName(path);
			return asset;
		}
		// Every asset in the folder (and below): its files, whatever their extension, loaded by name.
		public static T[] LoadAll<T>(string path) where T : Object {
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
				.Distinct().Select(Load<T>).Where(a => a != null).ToArray();
		}

		static GameObject Prefab(string path) {
			if (cache.TryGetValue(path, out GameObject go) && go != null) return go;
			string file = Path.Combine(Root, path + ".json");
			if (!File.Exists(file)) return null;
			var links = new List<Action>();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
				go = Build(doc.RootElement, null, links);
				foreach (Action link in links) link();
			}
			return cache[path] = go;
		}

		// {"name": ..., "active": false, "tag": ..., "layer": number or name,
		//  "components": [{"type": class name, "fields": {field or property: value}}], "children": [same form]}
		// A value is a number, string, bool, an array for a Vector2/Vector3/Color/Rect, or, for a GameObject or
		// component field, the name (path) of an object in the prefab ("" for the prefab's root).
		static GameObject Build(JsonElement e, Transform parent, List<Action> links) {
			var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
			if (parent != null) go.transform.SetParent(parent, false);
			if (e.TryGetProperty("active", out JsonElement a)) go.SetActive(a.GetBoolean());
			if (e.TryGetProperty("tag", out JsonElement t)) go.tag = t.GetString();
			if (e.TryGetProperty("layer", out JsonElement l)) go.layer = l.ValueKind == JsonValueKind.Number ? l.GetInt32() : LayerMask.NameToLayer(l.GetString());
			if (e.TryGetProperty("components", out JsonElement cs))
				foreach (JsonElement c in cs.EnumerateArray()) {
					string typeName = c.GetProperty("type").GetString();
					Component comp = go.AddComponent(FindType(typeName) ?? throw new TypeLoadException("No component type " + typeName));
					if (c.TryGetProperty("fields", out JsonElement fs))
						foreach (JsonProperty f in fs.EnumerateObject()) Set(comp, f.Name, f.Value, links);
				}
			if (e.TryGetProperty("children", out JsonElement ch)) foreach (JsonElement c in ch.EnumerateArray()) Build(c, go.transform, links);
			return go;
		}
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static Type FindType(string name) {
			if (!types.TryGetValue(name, out Type t))
				types[name] = t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes()).FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
			return t;
		}
		static void Set(Component target, string name, JsonElement value, List<Action> links) {
			FieldInfo f = target.GetType().GetField(name);
			PropertyInfo p = f == null ? target.GetType().GetProperty(name) : null;
			Type type = f?.FieldType ?? p?.PropertyType ?? throw new MissingMemberException(target.GetType().Name, name);
			Action<object> assign = v => { if (f != null) f.SetValue(target, v); else p.SetValue(target, v); };
			if (typeof(Object).IsAssignableFrom(type) && value.ValueKind == JsonValueKind.String) {
				string path = value.GetString();
				links.Add(() => {
					Transform root = target.transform.root, at = path.Length == 0 ? root : root.Find(path);
					assign(at == null ? null : type == typeof(GameObject) ? at.gameObject : (object)at.GetComponent(type));
				});
			} else assign(Value(value, type));
		}
		static object Value(JsonElement e, Type type) {
			if (e.ValueKind == JsonValueKind.Null) return null;
			if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt32());
			if (e.ValueKind == JsonValueKind.Array) {
				float[] n = e.EnumerateArray().Select(x => x.GetSingle()).Concat(new float[4]).ToArray();
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
				if (type == typeof(Color)) return new Color(n[0], n[1], n[2], e.GetArrayLength() > 3 ? n[3] : 1f);
				if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
			}
			return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Number ? e.GetDouble() : (object)e.GetBoolean(), type, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
