// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: life cycle, coroutines.
using System.Collections;
using System.Linq;

namespace UnityEngine {
	public class Component : Object {
		internal bool awoken, on, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal virtual bool isEnabled => true;

		// Awake once the object is active; OnEnable/OnDisable when the running state changes; coroutines end with the object.
		internal void Refresh() {
			if (!awoken && !destroyed && gameObject.activeInHierarchy) { awoken = true; EngineHost.Call(this, "Awake"); }
			bool live = !destroyed && gameObject.activeInHierarchy, now = live && isEnabled;
			if (!live) EngineHost.StopCoroutines(this, null);
			if (now == on) return;
			on = now;
			EngineHost.Call(this, now ? "OnEnable" : "OnDisable");
		}
		internal override void DestroyNow() {
			if (destroyed || this is Transform) return;
			destroyed = true;
			Refresh();
			if (awoken) EngineHost.Call(this, "OnDestroy");
			gameObject.components.Remove(this);
		}

		public Component GetComponent(System.Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
	}

	public class Behaviour : Component {
		bool enabledFlag = true;
		internal override bool isEnabled => enabledFlag;
		public bool enabled { get { return enabledFlag; } set { if (enabledFlag == value) return; enabledFlag = value; if (gameObject != null && !gameObject.template) Refresh(); } }
		public bool isActiveAndEnabled => on;
	}

	// As in Unity, disabling a behaviour leaves its coroutines running (deactivating or destroying its object ends them).
	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) {
			return EngineHost.Call(this, methodName, value, value != null) is IEnumerator e ? EngineHost.Start(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.method == methodName);
	}
}
