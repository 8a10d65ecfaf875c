using UnityEngine;

/// <summary>
/// A window of the interface, open while its object is active. Windows placed in a scene begin closed
/// until something opens them; one made to be seen at once (a dialog's) overrides Start.
/// </summary>
public class GuiWindow : MonoBehaviour {
	protected virtual void Start () {
		gameObject.SetActive(false);
	}
}
