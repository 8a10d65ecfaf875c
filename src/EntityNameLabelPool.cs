using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the name labels of named entities for reuse: Spawn hands out a shown one, Despawn hides it
/// until it is handed out again.
/// </summary>
public class EntityNameLabelPool : Singleton<EntityNameLabelPool> {
	readonly List<EntityNameLabel> free = new List<EntityNameLabel>();

	public EntityNameLabel Spawn() {
		free.RemoveAll(l => l == null);
		EntityNameLabel label;
		if (free.Count > 0) {
			label = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		} else {
			var go = new GameObject("Name Label");
			go.transform.parent = transform;
			label = go.AddComponent<EntityNameLabel>();
		}
		label.SetActive(true);
		return label;
	}

	public void Despawn(EntityNameLabel label) {
		if (label != null && !free.Contains(label)) {
			label.SetActive(false);
			free.Add(label);
		}
	}
}
