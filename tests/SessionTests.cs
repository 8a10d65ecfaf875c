/*
 * Tests for login, registration, logout, host selection, zone changes, dropped connections, kicks
 * and the command queue, each run against the in-process gateway and game server that SessionTest
 * starts. Waiting is done by pumping engine frames through EngineHost.RunUntil with an upper
 * bound, so a test fails rather than hangs when a state never arrives. Await pairs a Messenger
 * message with a GameManager state, Authentications counts logins seen by the server, and Probe is
 * a command whose readiness, bucket and failure each test sets, recording its runs in a shared
 * log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Login, the game-server connection and the command queue, through GameManager against the
/// stand-in gateway and game server run in-process.
/// </summary>
public class SessionTests : SessionTest {
	/// <summary>
	/// The listener only sees messages broadcast after Await is called. The result is returned only
	/// once both the message has come and the game has reached the given state, within a bound of
	/// 600.
	/// </summary>
	string Await (string message, GameManager.GameState state) {
		string text = null;
		Messenger.AddListener<string>(message, m => text = m);
		Assert.True(EngineHost.RunUntil(() => text != null && game.state == state, 600));
		return text;
	}

	/// <summary>
	/// Counts every Authenticate message the server has received, so a reconnect or a restart shows
	/// up as one more.
	/// </summary>
	int Authentications () {
		return server.Received().Count(m => m.StartsWith("[\"Authenticate\""));
	}

	/// <summary>
	/// A command with no arguments whose CanRun answer, bucket and throwing are fields a test can
	/// change between passes of the queue.
	/// </summary>
	class Probe : Command {
		public string label;
		public bool runnable = true, throws;
		public Command.Bucket bucket = Command.Bucket.Shared;
		public List<string> log;

		public Probe (string label, List<string> log) : base(new object[0]) { this.label = label; this.log = log; }
		public override bool CanRun (GameManager.GameState state) { return runnable; }
		public override Command.Bucket GetBucket () { return bucket; }
		/// <summary>
		/// The label is logged before the throw, so a probe that throws still appears in the log
		/// once.
		/// </summary>
		public override void Run () {
			log.Add(label);
			if (throws) throw new InvalidOperationException("probe");
		}
	}

	[Fact]
	public void LoginEntersTheZoneAndRunsCommandsInTheGameScene () {
		game.LoginAsUser("tester", "secret");
		Assert.True(EngineHost.RunUntil(GameManager.IsGame, 300));
		bool entered = false;
		// Added only after the game scene is up but before the state turns Active, so it catches
		// the zone entry that follows.
		Messenger.AddListener<object>("zoneEntered", zone => entered = true);
		Assert.True(EngineHost.RunUntil(() => game.state == GameManager.GameState.Active, 600));

		Assert.True(entered);
		Assert.True(Zone.IsActive());
		Assert.Equal("Sandbox", Zone.main.zoneName);
		Assert.Equal("tester", Player.main.name);
		Assert.Same(game, GameManager.main);
		Assert.Equal("tester", PlayerPrefs.GetString("username"));
		Received("[\"SystemDetails\"");

		var log = new List<string>();
		game.commandManager.Queue(new Probe("queued", log));
		// One frame in the game scene is enough for the queue to run a command that can run.
		EngineHost.Frame();
		Assert.Equal(new[] { "queued" }, log);
	}

	[Fact]
	public void EmptyPasswordAndAnErrorObjectFromTheGatewayEndInAuthenticationError () {
		game.LoginAsUser("tester", "");

		Assert.Equal("Please enter your password.", Await("authenticationError", GameManager.GameState.Inactive));
		Assert.False(GameManager.IsGame());
		// An empty password is refused before any request is made, so the server never sees an
		// Authenticate message.
		Assert.Equal(0, Authentications());

		// A gateway that answers an error object: each entry is told as "key value. ".
		int port = FreePort();
		var other = new System.Net.HttpListener();
		other.Prefixes.Add("http://127.0.0.1:" + port + "/");
		other.Start();
		// Serves exactly one request, with an error object, and then ends; the registration below
		// is that request.
		new System.Threading.Thread(() => {
			var context = other.GetContext();
			context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("{\"error\":{\"name\":\"is taken\"}}"));
			context.Response.Close();
		}) { IsBackground = true }.Start();
		// Points the game at this one-shot listener instead of the in-process gateway.
		PlayerPrefs.SetString("gateway", "127.0.0.1:" + port);
		string error = null;
		Messenger.AddListener<string>("authenticationError", m => error = m);
		game.RegisterAsUser("bob");
		// A fresh listener: waits longer than Await does.
		Assert.True(EngineHost.RunUntil(() => error != null, 3000));
		Assert.Equal("name is taken. ", error);
		other.Close();
	}

	[Fact]
	public void TheStartWithANameAloneRegistersAndAnEmptyNameIsRefused () {
		// A single empty argument is taken as a name to register with, and that name is refused.
		Program.Begin(new[] { "" });
		Assert.Equal("Please choose a name.", Await("authenticationError", GameManager.GameState.Inactive));

		Program.Begin(new[] { "carol" });
		Assert.True(EngineHost.RunUntil(() => game.state == GameManager.GameState.Active, 600));
		Assert.Equal("carol", Player.main.name);
	}

	[Fact]
	public void RegisteredPlayerStartsInTheGameSceneWithTheCachedToken () {
		game.RegisterAsUser("newcomer");
		Assert.True(EngineHost.RunUntil(() => game.state == GameManager.GameState.Active, 600));
		string token = PlayerPrefs.GetString("authToken");
		Assert.NotEmpty(token);

		// A restart straight into the game scene logs in with the cached name and token.
		EngineHost.Reset();
		Messenger.Cleanup();
		Application.LoadLevel("game");
		GameManager restarted = new GameObject("Game Manager").AddComponent<GameManager>();
		Assert.True(EngineHost.RunUntil(() => restarted.state == GameManager.GameState.Active, 600));

		Assert.Equal("newcomer", Player.main.name);
		Assert.Equal(token, PlayerPrefs.GetString("authToken"));
		// The server outlives the restart, so it counts the registration's login and the restarted
		// one: 2.
		Assert.Equal(2, Authentications());
	}

	[Fact]
	public void LogoutForgetsTheUserAndReturnsToTheMainMenu () {
		Enter();
		game.Logout();

		Assert.False(game.IsLoggedIn());
		Assert.Equal("", PlayerPrefs.GetString("username"));
		Assert.Equal("main-menu", Application.loadedLevelName);
	}

	[Fact]
	public void GatewayAndApiHostsFollowTheGatewaySetting () {
		var hosts = new List<string>();
		// The empty setting is expected to give the production hosts, and an explicit host:port
		// changes only the gateway, over http, while the API stays on production.
		foreach (string gateway in new[] { "production", "staging", "local", "10.1.2.3:4000", "" }) {
			PlayerPrefs.SetString("gateway", gateway);
			hosts.Add(game.GatewayHost() + " " + game.APIHost());
		}
		Assert.Equal(new[] {
			"https://gateway.game.example https://api.game.example",
			"https://gateway-staging.game.example https://api-staging.game.example",
			"http://localhost:5001 http://localhost:5003",
			"http://10.1.2.3:4000 https://api.game.example",
			"https://gateway.game.example https://api.game.example" }, hosts);
	}

	[Fact]
	public void GotoChangesZoneThroughTransitioningAndLaterCommandsStillRun () {
		Enter();
		var messages = new List<string>();
		Messenger.AddListener<string>("loadingMessageChanged", messages.Add);

		Assert.True(GameConsole.Run("/goto Deep Caves"));

		Assert.True(EngineHost.RunUntil(() => Zone.main.zoneName == "Deep Caves" && game.state == GameManager.GameState.Active));
		Assert.Contains("Requesting world...", messages);
		Assert.True(Zone.IsActive());
		// A kick without reconnect after the zone change shows that the queue still runs commands
		// once the transition is over.
		server.Send("[\"Kick\", [\"Server restarting\", false]]");
		Assert.True(EngineHost.RunUntil(() => game.state == GameManager.GameState.Aborted));
	}

	[Fact]
	public void DroppedConnectionAbortsAndAReconnectFromTheMainMenuEntersOnce () {
		Enter();

		server.Drop();

		Assert.Equal("Lost connection.", Await("disconnectedWithMessage", GameManager.GameState.Aborted));

		Messenger.Broadcast("loadMainMenu");
		Messenger.Broadcast("reconnect");
		Assert.True(EngineHost.RunUntil(() => game.state == GameManager.GameState.Active, 600));
		// Each entry into the zone sends SystemDetails once, so the first login and the reconnect
		// make 2.
		Func<int> details = () => server.Received().Count(m => m.StartsWith("[\"SystemDetails\""));
		// The result is ignored on purpose: this only gives a third SystemDetails time to arrive,
		// and the next line checks that none did.
		EngineHost.RunUntil(() => details() > 2, 30);
		Assert.Equal(2, details());
	}

	[Fact]
	public void KickWithoutReconnectAbortsWithItsReason () {
		Enter();

		// The server closes the connection right after the kick: the kick still runs first.
		server.Send("[\"Kick\", [\"Server restarting\", false]]");
		// The drop comes right after the kick, yet the reason given is the kick's, not "Lost
		// connection.".
		server.Drop();

		Assert.Equal("Server restarting", Await("disconnectedWithMessage", GameManager.GameState.Aborted));
		// A single login shows that a kick with false does not reconnect.
		Assert.Equal(1, Authentications());
	}

	[Fact]
	public void KickWithReconnectEntersTheZoneAgainWithOneItemPerCode () {
		Enter("[\"Inventory\",[{\"512\":[5,\"h\",2],\"1001\":[1]}]]");

		server.Send("[\"Kick\", [\"Moving you\", true]]");

		// Waits first for the state to leave Active, so the next wait sees the re-entry and not
		// the session from before the kick.
		Assert.True(EngineHost.RunUntil(() => game.state != GameManager.GameState.Active, 300));
		Assert.True(EngineHost.RunUntil(() => game.state == GameManager.GameState.Active, 600));
		Assert.Equal(2, Authentications());
		Assert.True(Zone.IsActive());
		// The configuration sent again leaves the inventory as it was: nothing is placed anew.
		Inventory inventory = Player.main.inventory;
		Assert.Equal(new[] { "512 (ground/earth)", "1001 (accessories/helmet)" }, inventory.quantities.Keys.Select(i => i.ToString()));
		Assert.Equal(5, (int)inventory.Quantity(512));
		Assert.False(HasReceived("[\"InventoryMove\""));
	}

	/// <summary>
	/// Only the blocked probe and the one queued behind it share the Shared bucket; the Entity and
	/// Networking probes still run on the first pass.
	/// </summary>
	[Fact]
	public void CommandThatCannotRunHoldsBackOnlyItsBucketAndOneThatThrowsIsDropped () {
		var log = new List<string>();
		var manager = new CommandManager();
		var blocked = new Probe("blocked", log) { runnable = false };
		manager.Queue(blocked);
		manager.Queue(new Probe("behind", log));
		manager.Queue(new Probe("entity", log) { bucket = Command.Bucket.Entity });
		manager.Queue(new Probe("throws", log) { bucket = Command.Bucket.Entity, throws = true });
		manager.Queue(new Probe("kick", log) { bucket = Command.Bucket.Networking });

		manager.RunCommands();
		// "behind" is missing because a command that cannot run holds back the ones after it in
		// its bucket.
		Assert.Equal(new[] { "entity", "throws", "kick" }, log);

		blocked.runnable = true;
		manager.RunCommands();
		manager.RunCommands();
		// "throws", "entity" and "kick" appear only once, so a command that has run, or has
		// thrown, is not run again on later passes.
		Assert.Equal(new[] { "entity", "throws", "kick", "blocked", "behind" }, log);
	}
}
