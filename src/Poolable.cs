/// <summary>
/// What the PoolManager hands out and takes back: OnSpawned runs when an object leaves its pool,
/// OnDespawned when it returns, and poolKey names the pool it belongs to.
/// </summary>
public interface Spawnable {
	void OnSpawned();
}

public interface Despawnable {
	void OnDespawned();
}

public interface Poolable {
	string poolKey { get; set; }
}
