/*
 * Builds a scene's objects by name: every scene gets a tagged main camera and one object holding
 * two manager components, and only the "game" scene adds the camera follower, zone, renderer,
 * ecosystem, player, interface and debug label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the two scenes hold; the engine calls Build from Application.LoadLevel.
/// </summary>
public static class Scenes {

	public static void Build (string name) {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		GameObject steam = new GameObject("Steam Manager");
		steam.AddComponent<SteamManager>();
		steam.AddComponent<SteamIAPManager>();
		// Any other name, such as "main-menu" from Program.Begin, ends here with only the camera
		// and managers.
		if (name != "game") {
			return;
		}
		camera.AddComponent<CameraManager>();
		new GameObject("Zone").AddComponent<Zone>();
		new GameObject("Zone Renderer").AddComponent<ZoneRenderer>();
		new GameObject("Ecosystem").AddComponent<Ecosystem>();
		new GameObject("Player").AddComponent<Player>();
		GameObject gui = new GameObject("Game Gui");
		gui.AddComponent<GameGui>();
		gui.AddComponent<ToolTipManager>();
		// The mouse manager is given the pointer manager on the same object.
		gui.AddComponent<MouseManager>().pointerManager = gui.AddComponent<PointerManager>();
		GameObject debugLabel = new GameObject("Debug Label");
		Text text = debugLabel.AddComponent<Text>();
		debugLabel.AddComponent<DebugLabel>().label = text;
	}
}
