using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the engine's part (scenes, frame loop, typed input) and hands the rest to the game.
/// Usage: Example [name [password]]. A name and password log in; a name alone registers a new player
/// of that name; without a name it begins in the game scene and uses the cached login.
/// </summary>
public static class Program {

	public static void Main (string[] args) {
		PlayerPrefs.SetString("gateway", "local");
		Begin(args);

		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = System.Console.ReadLine()) != null) {
				lines.Enqueue(line);
			}
		});
		reader.IsBackground = true;
		reader.Start();

		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (long frame = 1; ; frame++) {
			EngineHost.Frame();
			string typed;
			while (lines.TryDequeue(out typed)) {
				try {
					if (!GameConsole.Run(typed)) {
						Debug.Log("Commands begin with /, e.g. /notify hello 2");
					}
				} catch (Exception e) {
					Debug.LogError(e.ToString());
				}
			}
			int wait = (int)(frame * EngineHost.Step * 1000 - clock.ElapsedMilliseconds);
			if (wait > 0) {
				Thread.Sleep(wait);
			}
		}
	}

	/// <summary>Builds the first scene and the game manager, then logs in or registers as the arguments say.</summary>
	public static void Begin (string[] args) {
		EngineHost.sceneBuilder = Scenes.Build;
		Application.LoadLevel(args.Length >= 1 ? "main-menu" : "game");
		new GameObject("Game Manager").AddComponent<GameManager>();
		if (args.Length >= 2) {
			GameManager.main.LoginAsUser(args[0], args[1]);
		} else if (args.Length == 1) {
			GameManager.main.RegisterAsUser(args[0]);
		}
	}
}
