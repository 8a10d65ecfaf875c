using System;
using System.IO;
using UnityEngine;
using Xunit;

// Engine state is global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class: each test starts from an empty engine, no listeners and no saved prefs.
/// </summary>
public abstract class GameTest : IDisposable {

	protected GameTest () {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".json");
		Reset();
	}

	public virtual void Dispose () {
		Reset();
	}

	static void Reset () {
		EngineHost.Reset();
		Messenger.Cleanup();
		PlayerPrefs.DeleteAll();
		ConfigurationCommand.initial = true;
	}
}

/// <summary>
/// A test that logs in through the stand-in gateway and game server, run in-process, as the start does.
/// </summary>
public abstract class SessionTest : GameTest {
	protected readonly GameServer server = new GameServer();
	protected readonly GameManager game;
	readonly Gateway gateway;

	protected SessionTest () {
		EngineHost.sceneBuilder = Scenes.Build;
		server.Start();
		int port = FreePort();
		gateway = new Gateway("localhost:" + server.port, port);
		gateway.Start();
		PlayerPrefs.SetString("gateway", "127.0.0.1:" + port);
		Application.LoadLevel("main-menu");
		game = new GameObject("Game Manager").AddComponent<GameManager>();
	}

	/// <summary>A free port, so the tests also pass while the servers of the start are running.</summary>
	protected static int FreePort () {
		var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return port;
	}

	public override void Dispose () {
		base.Dispose();
		gateway.Stop();
		server.Stop();
		if (server.scriptPath != null) File.Delete(server.scriptPath);
	}

	/// <summary>Logs in and waits until the zone is entered; the server then plays the script's lines.</summary>
	protected void Enter (params string[] script) {
		server.scriptPath = Path.GetTempFileName();
		File.WriteAllLines(server.scriptPath, script);
		game.LoginAsUser("tester", "secret");
		Assert.True(EngineHost.RunUntil(() => game.state == GameManager.GameState.Active, 600));
	}

	/// <summary>Waits for the server to receive a message that starts with the given text.</summary>
	protected void Received (string start) {
		string found = null;
		EngineHost.RunUntil(() => (found = Array.Find(server.Received(), m => m.StartsWith(start))) != null, 300);
		Assert.True(found != null, start + " not in " + string.Join(" ", server.Received()));
	}

	/// <summary>The text of the newest notification.</summary>
	protected static string LastNotification () {
		return GameGui.main.notifications[GameGui.main.notifications.Count - 1].text;
	}

	/// <summary>Whether a notification with the given text is shown.</summary>
	protected static bool Notified (string text) {
		return GameGui.main.notifications.Exists(n => n.text == text);
	}

	/// <summary>Whether the server has received a message that starts with the given text.</summary>
	protected bool HasReceived (string start) {
		return Array.Exists(server.Received(), m => m.StartsWith(start));
	}
}
