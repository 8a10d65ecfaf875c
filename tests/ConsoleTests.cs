using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Typed lines through the game's console, after a login through the stand-in servers.
/// </summary>
public class ConsoleTests : SessionTest {

	public ConsoleTests () {
		Enter();
	}

	[Fact]
	public void TypedCommandsSendTheirMessages () {
		// Run is true for a slash command and false for plain text.
		Assert.True(GameConsole.Run("/day 0.5"));
		Received("[\"Day\",[0.5]]");
		GameConsole.Run("/rain 0.25");
		Received("[\"Rain\",[0.25]]");
		GameConsole.Run("/grow 4");
		// A command with no message of its own goes as Admin with its name and arguments; grow's 4
		// is sent as a number.
		Received("[\"Admin\",[\"grow\",[4]]]");
		GameConsole.Run("/kick bob spamming");
		Received("[\"Kick\",[\"bob\",\"spamming\"]]");
		GameConsole.Run("/spawn");
		// With no argument, /spawn sends 0.
		Received("[\"Respawn\",[0]]");
		GameConsole.Run("/test fps 30");
		// Here the arguments stay strings, so "30" keeps its quotes.
		Received("[\"Admin\",[\"test\",[\"fps\",\"30\"]]]");
	}

	[Fact]
	public void AdminOnlyCommandsAreRefusedToOthersAndUnknownOnesReported () {
		// Without the admin flag, /day is refused, but /resolution still works.
		Player.main.admin = false;
		GameConsole.Run("/day 0.5");
		Assert.Equal("/day is for admins only", LastNotification());
		GameConsole.Run("/resolution 800 600");
		Assert.Equal(800, Screen.width);

		GameConsole.Run("/nosuch thing");
		Assert.Equal("Unknown command /nosuch", LastNotification());
		Assert.False(GameConsole.Run("hello there"));
		// The refused /day must have sent nothing, so any "Day" prefix counts.
		Assert.False(HasReceived("[\"Day\""));
	}

	[Fact]
	public void EventBroadcastsAndLightingTurnsOffAndOn () {
		string text = null;
		Messenger.AddListener<string>("questHint", s => text = s);
		GameConsole.Run("/event questHint find the key");
		GameConsole.Run("/lighting off");
		Assert.Equal("find the key", text);
		Assert.Contains("lighting off", ZoneRenderer.main.DebugInfo());
		// With no argument, lighting comes back on.
		GameConsole.Run("/lighting");
		Assert.True(ZoneRenderer.main.lightingVisible);
	}

	[Fact]
	public void ScreenCommands () {
		GameConsole.Run("/resolution ?");
		Assert.Equal("Screen resolution is " + Screen.width + "x" + Screen.height, LastNotification());
		GameConsole.Run("/fullscreen");
		Assert.True(Screen.fullScreen);
		// Each /fullscreen flips the current state.
		GameConsole.Run("/fullscreen");
		Assert.False(Screen.fullScreen);
		Camera camera = Camera.main;
		GameConsole.Run("/resolution cameraEnabled");
		Assert.False(camera.enabled);
		// The camera is switched back on so the next check sees only what cameraActive does.
		camera.enabled = true;
		GameConsole.Run("/resolution cameraActive");
		Assert.False(camera.gameObject.activeSelf);
	}

	[Fact]
	public void DebugToggles () {
		Assert.Null(GameObject.Find("Debug Label"));
		GameConsole.Run("/debug info");
		Assert.NotNull(GameObject.Find("Debug Label"));
		GameConsole.Run("/debug connection on");
		Assert.True(ServerManager.main.debugConnection);
		// The connection debug setting is also stored in PlayerPrefs, so it lasts past this
		// session.
		Assert.Equal(1, PlayerPrefs.GetInt("debugConnection"));
	}

	[Fact]
	public void AnimPlaysAnEmoteOnTheAvatar () {
		GameConsole.Run("/anim dance");
		Spine.TrackEntry playing = Player.main.avatar.GetComponentInChildren<EntitySkeleton>().state.GetCurrent(0);
		Assert.Equal("dance", playing.Animation.Name);
		// An emote plays once on track 0; it does not loop.
		Assert.False(playing.Loop);
	}

	[Fact]
	public void DisconnectAbortsTheGame () {
		string message = null;
		Messenger.AddListener<string>("disconnectedWithMessage", m => message = m);
		GameConsole.Run("/disconnect");
		Assert.False(ServerManager.main.IsConnected());
		// The game only turns Aborted on the frame after the socket closes.
		EngineHost.Frame();
		Assert.Equal(GameManager.GameState.Aborted, GameManager.main.state);
		Assert.Equal("Lost connection.", message);
	}
}
