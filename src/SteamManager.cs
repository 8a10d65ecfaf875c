using UnityEngine;
using Steamworks;

/// <summary>
/// Keeps the Steam API up for the game. Initialized is true only while an instance has attached to a
/// running Steam client.
/// </summary>
public class SteamManager : MonoBehaviour {
	static SteamManager instance;
	bool initialized;

	public static bool Initialized {
		get { return instance != null && instance.initialized; }
	}

	void Awake() {
		instance = this;
		initialized = SteamAPI.Init();
		if (!initialized) {
			Debug.Log("[SteamManager] SteamAPI.Init() failed: Steam is not running.");
		}
	}
}
