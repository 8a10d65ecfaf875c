using UnityEngine;

// Keeps the main camera on the player and sets how much of the zone it shows.
public class CameraManager : ReplaceableSingleton<CameraManager> {
	// Half the shown height, in blocks, at zoom 1.
	public float size = 12f;
	public float zoom = 1f;

	void Start() {
		SetZoom(zoom);
	}

	// A zoom of 2 shows half as many blocks each way; zero or less is ignored.
	public void SetZoom(float zoom) {
		if (zoom <= 0f || Camera.main == null) return;
		this.zoom = zoom;
		Camera.main.orthographicSize = size / zoom;
	}

	void LateUpdate() {
		Player player = Player.main;
		if (Camera.main == null || player == null) return;
		Vector2 p = player.position;
		Camera.main.transform.position = new Vector3(p.x, p.y, Camera.main.transform.position.z);
	}
}
