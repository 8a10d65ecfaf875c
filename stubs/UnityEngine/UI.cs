// Stand-in for the Unity engine's UI (nothing draws): Graphic, Text, Image, RawImage, Selectable, InputField.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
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
		// The texture's size, one unit per pixel.
		public void SetNativeSize() => rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
	}
	public class Selectable : UIBehaviour {
		public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
		// Automatic navigation: the active selectable that best lies that way (Unity's score: distance along the way over distance squared).
		Selectable FindSelectable(Vector3 way) {
			Vector3 from = transform.position;
			return FindObjectsOfType<Selectable>().Where(s => s != this && Vector3.Dot(way, s.transform.position - from) > 0)
				.OrderByDescending(s => Vector3.Dot(way, s.transform.position - from) / (s.transform.position - from).sqrMagnitude).FirstOrDefault();
		}
		public Selectable FindSelectableOnUp() => FindSelectable(transform.rotation * Vector3.up);
		public Selectable FindSelectableOnDown() => FindSelectable(transform.rotation * Vector3.down);
	}

	// Focused while selected.
	public class InputField : Selectable, ISelectHandler, IDeselectHandler {
		public bool isFocused { get; private set; }
		public void OnPointerClick(PointerEventData eventData) => Select();
		public void OnSelect(BaseEventData eventData) => isFocused = isActiveAndEnabled;
		public void OnDeselect(BaseEventData eventData) => isFocused = false;
	}
}
