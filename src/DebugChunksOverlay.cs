/*
 * Draws a small on-screen debug map of zone chunks each GUI pass, with active chunks and pending
 * chunk indices shown in two textures loaded on wake.
 */
using UnityEngine;

public class DebugChunksOverlay : MonoBehaviour {
	private Texture activeTexture;
	private Texture pendingTexture;
	
	void Awake ()
	{
		activeTexture = (Texture)Resources.Load("Debug/chunk_active");
		pendingTexture = (Texture)Resources.Load("Debug/chunk_pending");
	}

	void OnGUI ()
	{
		Zone zone = Zone.main;
		foreach (ZoneChunk chunk in zone.ActiveChunks()) {
			GUI.DrawTexture(ScreenRect(new Rect(chunk.origin.x, chunk.origin.y, 1, 1)), activeTexture);
		}
		
		foreach (int chunkIndex in zone.PendingChunks()) {
			FixedPosition origin = zone.ChunkOrigin(chunkIndex);
			GUI.DrawTexture(ScreenRect(new Rect(origin.x, origin.y, 1, 1)), pendingTexture);
		}
	}
	
	private Rect ScreenRect (Rect rect)
	{
		int scale = 5;
		int unitWidth = Zone.main.chunkDimensions.width;
		// Origins are divided by the chunk width, so if origins step by that width each chunk
		// lands 5 pixels apart as a 4-pixel box: x=32 with width 16 gives 32*5/16+50=60.
		return new Rect(rect.x * scale / unitWidth + 50, rect.y * scale / unitWidth + 200, rect.width * (scale-1), rect.height * (scale-1));
	}
}
