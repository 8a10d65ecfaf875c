using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps bullets for reuse: Spawn hands out a live one (a new one when none is free; null when
/// capacity are in flight), Despawn takes it back, telling it OnDespawned, and parks it inactive.
/// </summary>
public class EntityBulletPool : Singleton<EntityBulletPool> {
	public int capacity = 200;

	readonly List<EntityBullet> active = new List<EntityBullet>();
	readonly List<EntityBullet> free = new List<EntityBullet>();

	public EntityBullet Spawn() {
		// A bullet destroyed with its entity (Ecosystem.RemoveEntity) is gone from the pool.
		free.RemoveAll(b => b == null);
		if (ActiveCount() >= capacity) {
			return null;
		}
		EntityBullet bullet;
		if (free.Count > 0) {
			bullet = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			bullet.cGameObject.SetActive(true);
		} else {
			var go = new GameObject("Bullet");
			go.transform.parent = transform;
			bullet = go.AddComponent<EntityBullet>();
		}
		active.Add(bullet);
		return bullet;
	}

	public void Despawn(EntityBullet bullet) {
		if (active.Remove(bullet)) {
			bullet.SendMessage("OnDespawned");
			bullet.cGameObject.SetActive(false);
			free.Add(bullet);
		}
	}

	public int ActiveCount() {
		active.RemoveAll(b => b == null);
		return active.Count;
	}
}
