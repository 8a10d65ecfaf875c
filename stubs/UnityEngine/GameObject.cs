// Stand-in for the Unity engine's GameObject: components, active state, tag and layer, messages, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool template, keep;   // template: a loaded prefab, outside the scene; keep: DontDestroyOnLoad
		bool active = true;
		/// <summary>
		/// Any string is accepted here, whereas Unity throws when a tag is not defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] components) : this(name, false) {
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool template) {
			this.name = name;
			this.template = template;
			Attach(new Transform());
			if (!template) EngineHost.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && !template && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			Refresh();
		}
		internal void Refresh() { if (!template) foreach (Component c in Tree(true).SelectMany(g => g.components).ToList()) c.Refresh(); }

		// A RectTransform replaces the Transform, keeping its place in the hierarchy.
		internal void Attach(Component c) {
			c.gameObject = this;
			if (!(c is Transform t)) components.Add(c);
			else if (transform == null) components.Add(transform = t);
			else { t.TakeOver(transform); components[0] = transform = t; }
		}
		public Component AddComponent(Type type) {
			if (type == typeof(Transform) || type == transform.GetType()) return transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.Refresh();
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		// Depth first from this object; inactive objects count only when asked for.
		IEnumerable<GameObject> Tree(bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in transform.children.ToList()) foreach (GameObject g in c.gameObject.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive || template).SelectMany(g => g.GetComponents<T>()).ToArray();

		// Calls the method on every script of the object that has it; an error is logged when none has.
		public void SendMessage(string methodName) {
			var receivers = components.OfType<MonoBehaviour>().Where(c => EngineHost.Find(c.GetType(), methodName) != null).ToList();
			// Messages are sent even when the object is inactive, whereas Unity sends no message
			// to an inactive object.
			foreach (MonoBehaviour c in receivers) if (!c.destroyed) EngineHost.Call(c, methodName);
			if (receivers.Count == 0) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal override void DestroyNow() {
			if (destroyed) return;
			foreach (Transform c in transform.children.ToList()) c.gameObject.DestroyNow();
			foreach (Component c in components.Skip(1).Reverse().ToList()) c.DestroyNow();
			destroyed = transform.destroyed = EngineHost.dirty = true;
			transform.parent?.children.Remove(transform);
		}

		/// <summary>
		/// Matches the whole name only, whereas Unity also reads a name containing '/' as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => EngineHost.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}
}
