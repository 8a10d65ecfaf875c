/*
 * Moves UI focus on Tab through the selectables' navigation links, going down, or up when either
 * Shift key is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabKeyWatcher : MonoBehaviour {
	EventSystem system;

	void Start ()
	{
		// The event system is cached once here, so Update relies on Start having run first.
		system = EventSystem.current;
	}
	
	public void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Tab) && system.currentSelectedGameObject != null) {
			Selectable current = system.currentSelectedGameObject.GetComponent<Selectable>();
			bool shiftTab = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
			Selectable next = shiftTab ? current.FindSelectableOnUp() : current.FindSelectableOnDown();
			
			// Focus moves only when the neighbour is an input field; any other neighbour leaves
			// the selection unchanged.
			if (next != null) { 
				InputField inputfield = next.GetComponent<InputField>();
				if (inputfield != null) {
					inputfield.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret
					system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
				}
			} 
		}
	}
}
