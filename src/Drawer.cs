using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A slide-out panel of the interface, open while its object is active; the last one opened closes first.
/// </summary>
public class Drawer : MonoBehaviour {
	static readonly List<Drawer> open = new List<Drawer>();

	public static void CloseLastDrawer () {
		open.RemoveAll(d => d == null);
		if (open.Count > 0) open[open.Count - 1].gameObject.SetActive(false);
	}

	void OnEnable () {
		open.Remove(this);
		open.Add(this);
	}

	void OnDisable () {
		open.Remove(this);
	}
}
