// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: life cycle, coroutines, Invoke.
using System.Collections;
using System.Linq;

namespace UnityEngine {
	public class Component : Object {
		internal bool awoken, on, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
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

		public bool CompareTag(string t) => gameObject.tag == t;
		public Component GetComponent(System.Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component {
		bool enabledFlag = true;
		internal override bool isEnabled => enabledFlag;
		public bool enabled { get { return enabledFlag; } set { if (enabledFlag == value) return; enabledFlag = value; if (gameObject != null && !gameObject.template) Refresh(); } }
		public bool isActiveAndEnabled => on;
	}

	// As in Unity, disabling a behaviour leaves its coroutines running (deactivating or destroying its object ends them);
	// an Invoke waits on until its time unless the behaviour is destroyed.
	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) {
			return EngineHost.Call(this, methodName, value, value != null) is IEnumerator e ? EngineHost.Start(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.method == methodName);
		public void StopAllCoroutines() => EngineHost.StopCoroutines(this, null);

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Pending { owner = this, method = methodName, at = Time.timeAsDouble + time });
		public void CancelInvoke(string methodName = null) => EngineHost.invokes.RemoveAll(p => p.owner == (object)this && (methodName == null || p.method == methodName));
	}
}
