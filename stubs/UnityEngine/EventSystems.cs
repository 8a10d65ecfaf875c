// Stand-in for the Unity engine's EventSystems: the current EventSystem, selection, pointer data and handler interfaces.
using System.Linq;

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }

		void OnEnable() => current = this;
		void OnDisable() { if (current == this) current = null; }

		public void SetSelectedGameObject(GameObject go) => SetSelectedGameObject(go, new BaseEventData(this));
		public void SetSelectedGameObject(GameObject go, BaseEventData data) {
			if (go == currentSelectedGameObject) return;
			GameObject old = currentSelectedGameObject;
			currentSelectedGameObject = go;
			if (old != null) foreach (IDeselectHandler h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
			if (go != null) foreach (ISelectHandler h in go.GetComponents<ISelectHandler>()) h.OnSelect(data);
		}
		// Over the interface: inside an enabled graphic (an overlay canvas's units are screen pixels).
		public bool IsPointerOverGameObject() {
			var corners = new Vector3[4];
			// Unity asks the input module about its last pointer raycast; this stub instead tests
			// the corners of each found enabled graphic and ignores raycast targets and blocking.
			return FindObjectsOfType<UI.Graphic>().Any(g => {
				if (!g.enabled || g.rectTransform == null) return false;
				g.rectTransform.GetWorldCorners(corners);
				return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y).Contains(Input.mousePosition);
			});
		}
	}
}
