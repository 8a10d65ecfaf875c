// Stand-in for the Unity engine's player loop: the frame call, the scene hook, messages by name, coroutines, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
	public static class EngineHost {
		/// <summary>
		/// Every frame advances time by this fixed step, whereas Unity's frame time varies from
		/// frame to frame.
		/// </summary>
		public static float Step = 1f / 30f;
		public static Action<string> sceneBuilder;   // builds the named scene's objects (set by the start or a test)
		public static Exception lastError;           // the last exception a script threw (it is logged, as Unity does)
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static bool dirty;
		internal static List<GameObject> Live() {
			if (dirty) objects.RemoveAll(g => g.destroyed);
			dirty = false;
			return objects;
		}

		public static void Frame() {
			Time.Advance(Step);
			var list = Live().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour c in list.Where(c => c.on && !c.started)) {
				c.started = true;
				if (Call(c, "Start") is IEnumerator e) Start(c, e, "Start");
			}
			foreach (MonoBehaviour c in list) if (c.on && c.started) Call(c, "Update");
			foreach (Coroutine c in coroutines.ToList()) c.Resume();
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour c in list) if (c.on && c.started) Call(c, "LateUpdate");
			// OnGUI is called once a frame here; Unity calls it once for each GUI event, usually
			// several times a frame.
			foreach (MonoBehaviour c in list) if (c.on) Call(c, "OnGUI");
			Input.EndFrame();
		}
		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		// Runs frames (sleeping a little each, so sockets and threads can answer) until the condition holds.
		public static bool RunUntil(Func<bool> condition, int maxFrames = 300) {
			for (int i = 0; i < maxFrames && !condition(); i++) { Frame(); Thread.Sleep(3); }
			return condition();
		}

		public static void Reset() {
			for (int i = 0; i < 3 && Live().Count > 0; i++) foreach (GameObject g in Live().ToList()) Object.Destroy(g);   // OnDestroy may make objects
			objects.Clear(); coroutines.Clear(); Resources.cache.Clear();
			Time.Reset(); Input.Reset(); Screen.Reset(); Application.Reset();
			lastError = null;
		}

		// Application.LoadLevel: destroys what is not kept, lets the host build the scene, tells the survivors.
		internal static void LoadLevel(string name) {
			// The level is built at once, inside the caller's code, whereas Unity defers a
			// LoadLevel until after the calling code.
			foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.keep).ToList()) Object.Destroy(g);
			if (!Application.levels.Contains(name)) Application.levels.Add(name);
			Application.loadedLevelName = name;
			List<GameObject> survivors = Live().ToList();
			sceneBuilder?.Invoke(name);
			foreach (Component c in survivors.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
				if (!c.destroyed) Call(c, "OnLevelWasLoaded", Application.loadedLevel, true);
		}

		// Messages by name: private or public instance methods, base classes included.
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo Find(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}
		internal static object Call(Component c, string name, object arg = null, bool hasArg = false) {
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && !hasArg && !ps[0].HasDefaultValue) return null;
			try {
				return m.Invoke(c, ps.Length == 0 ? null : new[] { hasArg ? arg : ps[0].DefaultValue });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method) {
			if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
			var c = new Coroutine(owner, routine, method);
			coroutines.Add(c);
			c.Resume();
			return c;
		}
		internal static void StopCoroutines(Component owner, Func<Coroutine, bool> which) {
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner && (which == null || which(c))) c.done = true;
		}

		// Instantiate: copies the object tree and its components' serialized fields (references into the tree follow the copy).
		internal static Object Copy(Object original) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original as GameObject ?? ((Component)original).gameObject, map);
			copy.name += "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform))) CopyFields(pair.Key, pair.Value, map);
			foreach (GameObject g in map.Values.OfType<GameObject>()) { g.template = false; objects.Add(g); }
			copy.Refresh();
			return map[original];
		}
		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
			go.SetActive(source.activeSelf);
			if (source.transform is RectTransform) go.Attach(new RectTransform());
			go.transform.CopyFrom(source.transform);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components.Skip(1)) {
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (n is Behaviour b) b.enabled = ((Behaviour)c).enabled;
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}
		// Serialized fields as Unity has them: public fields of scripts (every field of the engine's
		// own components) holding values, strings, objects, arrays or lists.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Type ft = f.FieldType;
					bool kept = ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray || typeof(IList).IsAssignableFrom(ft);
					// Unity also copies private fields marked SerializeField and fields holding
					// Serializable classes, both of which this stub skips; it copies every
					// non-readonly field of an engine component.
					if (kept && (f.IsPublic || engine) && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}
		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (value is Array a) {
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (value is IList l && value.GetType().IsGenericType) {
				IList n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object x in l) n.Add(Remap(x, map));
				return n;
			}
			return value;
		}
	}
}
