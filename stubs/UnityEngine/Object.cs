// Stand-in for the Unity engine's Object: identity, destroyed == null, Destroy, Instantiate, Find; and the script attributes.
using System;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => (object)a == null || (object)b == null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) {
			if ((object)obj != null) obj.DestroyNow();
		}
		/// <summary>
		/// Destroy marks the object destroyed at once. Unity instead delays the actual destruction
		/// until after the current Update loop.
		/// </summary>
		internal virtual void DestroyNow() => destroyed = true;
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) => EngineHost.Copy(original);
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		// Components (or GameObjects) on live, active objects.
		public static Object[] FindObjectsOfType(Type type) {
			var live = EngineHost.Live().Where(g => g.activeInHierarchy);
			return (type.IsAssignableFrom(typeof(GameObject)) ? live.Cast<Object>() : live.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c))).Cast<Object>().ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
