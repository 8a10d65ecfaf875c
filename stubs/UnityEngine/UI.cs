// Stand-in for the Unity engine's UI (nothing draws): CanvasGroup, Graphic, Text, Image, RawImage, Selectable, Button, InputField, LayoutElement.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public class UnityEvent {
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action call) => listeners.Add(call);
		public void RemoveListener(Action call) => listeners.Remove(call);
		public void Invoke() { foreach (Action a in listeners.ToList()) a(); }
	}
}

namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}
}

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
	}
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic {
		public string text = "";
	}
	public class Image : MaskableGraphic {
		public Sprite sprite;
	}
	public class RawImage : MaskableGraphic {
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
		// The shown part of the texture, one unit per pixel.
		public void SetNativeSize() { if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height); }
	}
	public class LayoutElement : UIBehaviour {
		public float preferredWidth = -1, preferredHeight = -1;
	}

	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler {
		public bool interactable = true;
		// Interactable unless an enabled CanvasGroup above it says not.
		public bool IsInteractable() {
			for (Transform t = transform; t != null; t = t.parent) if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.interactable)) return false;
			return interactable;
		}
		public void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
		// Automatic navigation: the active interactable selectable that best lies that way (Unity's score: distance along the way over distance squared).
		Selectable FindSelectable(Vector3 way) {
			Vector3 from = transform.position;
			return FindObjectsOfType<Selectable>().Where(s => s != this && s.IsInteractable() && Vector3.Dot(way, s.transform.position - from) > 0)
				.OrderByDescending(s => Vector3.Dot(way, s.transform.position - from) / (s.transform.position - from).sqrMagnitude).FirstOrDefault();
		}
		public Selectable FindSelectableOnUp() => FindSelectable(transform.rotation * Vector3.up);
		public Selectable FindSelectableOnDown() => FindSelectable(transform.rotation * Vector3.down);
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler {
		public Events.UnityEvent onClick = new Events.UnityEvent();
		public void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && IsInteractable()) onClick.Invoke(); }
	}

	// Focused while selected; it takes the frame's typed characters (backspace deletes, Return ends the edit).
	public class InputField : Selectable, IPointerClickHandler {
		public string text = "";
		public bool isFocused { get; private set; }
		public void OnPointerClick(PointerEventData eventData) { Select(); OnSelect(eventData); }
		public override void OnSelect(BaseEventData eventData) => isFocused = isActiveAndEnabled && IsInteractable();
		public override void OnDeselect(BaseEventData eventData) => isFocused = false;
		void OnDisable() => isFocused = false;
		void Update() {
			if (!isFocused) return;
			foreach (char c in Input.inputString) {
				if (c == '\b') text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
				else if (c == '\n' || c == '\r') isFocused = false;
				else text += c;
			}
		}
	}
}
