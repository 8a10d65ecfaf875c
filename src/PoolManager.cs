using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps objects for reuse, one pool per poolKey (the type's name): Spawn takes one from its pool
/// or makes it, Despawn returns it. Spawnable and Despawnable objects are told as they leave and
/// return. Made once from its prefab by GameManager.LoadPools and kept across scenes.
/// </summary>
public class PoolManager : Singleton<PoolManager> {
  private Dictionary<string, Stack<Poolable>> pools = new Dictionary<string, Stack<Poolable>>();

  protected override void Awake() {
    base.Awake();
    if (!destroyed) {
      DontDestroyOnLoad(gameObject);
    }
  }

  public T Spawn<T>() where T : Poolable, new() {
    Stack<Poolable> pool;
    T obj = pools.TryGetValue(typeof(T).Name, out pool) && pool.Count > 0 ? (T)pool.Pop() : new T();
    obj.poolKey = typeof(T).Name;
    if (obj is Spawnable) {
      ((Spawnable)obj).OnSpawned();
    }
    return obj;
  }

  public void Despawn(Poolable obj) {
    if (obj is Despawnable) {
      ((Despawnable)obj).OnDespawned();
    }
    Stack<Poolable> pool;
    if (!pools.TryGetValue(obj.poolKey, out pool)) {
      pools[obj.poolKey] = pool = new Stack<Poolable>();
    }
    pool.Push(obj);
  }
}
