/*
 * A coin button that broadcasts its number on click. A "Selected" child sprite is shown while it
 * is selected.
 */
using UnityEngine;

public class UICoin : MonoBehaviour {

	public int number;

	private bool _selected;

	private GameObject selectedSprite;

	void Awake () {
		// The "Selected" child must exist. Going through the setter starts the coin deselected, so
		// the sprite matches the flag.
		selectedSprite = transform.Find("Selected").gameObject;
		selected = false;
	}

	public bool selected {
		set {
			_selected = value;
			selectedSprite.SetActive(value);
		}
		
		get {
			return _selected;
		}
	}
	
	private void OnClick () {
		Messenger.Broadcast<int>("coinClicked", number);
	}
}
