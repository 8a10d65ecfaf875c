using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Width and height in whole blocks.
public struct Dimensions {
	public int width;
	public int height;
}

/// <summary>
/// The zone the player is in: its size, the chunks of blocks received so far, sunlight, exploration,
/// weather and meta blocks. Zone coordinates run x right and y down, one block per world unit;
/// block (x, y) covers world x..x+1 and -y-1..-y.
/// </summary>
public class Zone : ReplaceableSingleton<Zone> {
	public enum State { Inactive, Ready, Active }

	public State state;
	public string zoneName;
	public int width;
	public int height;
	public Dimensions chunkDimensions;
	public Meta meta;
	public int[] sunlight = new int[0];
	public bool[] explored = new bool[0];
	public float daytime, temperature, wind, cloudCover, precipitation, acidity;

	private Dictionary<int, ZoneChunk> chunks = new Dictionary<int, ZoneChunk>();
	private HashSet<int> pendingChunks = new HashSet<int>();

	public static bool IsActive() {
		Zone zone = Zone.main;
		return zone != null && zone.state == State.Active;
	}

	protected override void Awake() {
		base.Awake();
		meta = new Meta(this);
	}

	/// <summary>
	/// Starts a new zone of width by height blocks in chunks of chunkWidth by chunkHeight: the old
	/// chunks go back to the pool and the zone is Ready to take blocks. Activate enters it.
	/// </summary>
	public void Setup(string name, int width, int height, int chunkWidth, int chunkHeight) {
		Clear();
		zoneName = name;
		this.width = width;
		this.height = height;
		chunkDimensions = new Dimensions { width = chunkWidth, height = chunkHeight };
		sunlight = new int[width];
		explored = new bool[ChunksWide() * ((height + chunkHeight - 1) / chunkHeight)];
		state = State.Ready;
	}

	public void Activate() {
		state = State.Active;
		Messenger.Broadcast<object>("zoneEntered", this);
	}

	/// <summary>
	/// Returns chunks to the pool and forgets the zone's blocks and meta blocks; the zone is Inactive.
	/// </summary>
	public void Clear() {
		foreach (ZoneChunk chunk in chunks.Values) {
			PoolManager.main.Despawn(chunk);
		}
		chunks.Clear();
		pendingChunks.Clear();
		meta = new Meta(this);
		state = State.Inactive;
	}

	int ChunksWide() {
		return (width + chunkDimensions.width - 1) / chunkDimensions.width;
	}

	public int ChunkIndex(int x, int y) {
		return (y / chunkDimensions.height) * ChunksWide() + x / chunkDimensions.width;
	}

	public FixedPosition ChunkOrigin(int index) {
		int chunksWide = ChunksWide();
		return new FixedPosition { x = index % chunksWide * chunkDimensions.width, y = index / chunksWide * chunkDimensions.height };
	}

	public int BlockIndex(int x, int y) {
		return y * width + x;
	}

	/// <summary>
	/// The block at (x, y), or null outside the zone or in a chunk not held. With create, a chunk not
	/// held is taken from the pool and stays pending until OnChunkLoaded.
	/// </summary>
	public ZoneBlock Block(int x, int y, bool create) {
		if (x < 0 || y < 0 || x >= width || y >= height) return null;

		int index = ChunkIndex(x, y);
		ZoneChunk chunk;
		if (!chunks.TryGetValue(index, out chunk)) {
			if (!create) return null;
			chunk = PoolManager.main.Spawn<ZoneChunk>();
			FixedPosition origin = ChunkOrigin(index);
			chunk.Prepare(origin.x, origin.y, index);
			chunks[index] = chunk;
			pendingChunks.Add(index);
		}
		return chunk.Block(x, y);
	}

	public void OnChunkLoaded(int x, int y) {
		pendingChunks.Remove(ChunkIndex(x, y));
	}

	public ZoneChunk[] ActiveChunks() {
		return chunks.Values.Where(c => !pendingChunks.Contains(c.index)).ToArray();
	}

	public int[] PendingChunks() {
		return pendingChunks.ToArray();
	}

	public void ExploreChunk(int index) {
		if (index >= 0 && index < explored.Length) explored[index] = true;
	}

	public void SetSunlight(int column, int level) {
		if (column >= 0 && column < sunlight.Length) sunlight[column] = level;
	}

	/// <summary>
	/// What the main camera shows, in zone coordinates (y down).
	/// </summary>
	public Rect cameraRect {
		get {
			Camera camera = Camera.main;
			if (camera == null) return new Rect();
			float h = camera.orthographicSize * 2f;
			float w = h * camera.aspect;
			Vector3 p = camera.transform.position;
			return new Rect(p.x - w / 2f, -p.y - h / 2f, w, h);
		}
	}

	/// <summary>
	/// The blocks the camera shows, whole or in part, within the zone.
	/// </summary>
	public Rect cameraBlockRect {
		get {
			Rect r = cameraRect;
			float xMin = Mathf.Max(0f, Mathf.Floor(r.xMin)), yMin = Mathf.Max(0f, Mathf.Floor(r.yMin));
			float xMax = Mathf.Min(width, Mathf.Ceil(r.xMax)), yMax = Mathf.Min(height, Mathf.Ceil(r.yMax));
			return new Rect(xMin, yMin, Mathf.Max(0f, xMax - xMin), Mathf.Max(0f, yMax - yMin));
		}
	}

	// Screen positions are the main camera's: pixels from the bottom left.
	public Vector2 WorldToScreenPosition(Vector3 position) {
		return Camera.main.WorldToScreenPoint(position);
	}

	public Vector3 ScreenToWorldPosition(Vector2 position) {
		Vector3 world = Camera.main.ScreenToWorldPoint(position);
		return new Vector3(world.x, world.y, 0f);
	}

	public string DebugInfo() {
		return "Zone " + zoneName + " (" + state + ") " + width + "x" + height + ", chunks active " + ActiveChunks().Length
			+ ", pending " + pendingChunks.Count + ", explored " + explored.Count(e => e);
	}
}
