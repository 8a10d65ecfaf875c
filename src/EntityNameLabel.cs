using TMPro;
using UnityEngine;

/// <summary>
/// The name shown over a named entity, with an icon before it, and, while the entity is off screen,
/// the label sits at the screen's edge with its distance and an arrow pointing toward it.
/// </summary>
public class EntityNameLabel : MonoBehaviour {
	public TextMeshPro nameLabel, distanceLabel;
	public string iconName;
	public bool offscreen;
	public float arrowRotation;
	public Color arrowColor = Color.white;

	public new string name {
		get { return nameLabel.text; }
		set { nameLabel.text = value; }
	}

	public Vector3 position {
		get { return transform.position; }
		set { transform.position = value; }
	}

	void Awake() {
		nameLabel = Text("Name");
		distanceLabel = Text("Distance");
	}

	TextMeshPro Text(string part) {
		var go = new GameObject(part);
		go.transform.parent = transform;
		return go.AddComponent<TextMeshPro>();
	}

	public void SetActive(bool active) {
		gameObject.SetActive(active);
	}
}
