using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Server commands that only broadcast, show an effect, or arrive without harm; sent by the stand-in
/// game server to a logged-in client.
/// </summary>
public class CommandTests : SessionTest {

	/// <summary>
	/// Every test here starts from a finished login, so each line below reaches an active game.
	/// </summary>
	public CommandTests () {
		Enter();
	}

	void Play (params string[] lines) {
		foreach (string line in lines) {
			server.Send(line);
		}
	}

	[Fact]
	public void EventsBroadcastAndQuestsAndMissivesReachTheInterface () {
		object payload = null;
		Messenger.AddListener<object>("bellRung", p => payload = p);

		// Only the "pm" missive becomes a "Message:" notice; the "note" entry must not. Only the
		// "u" MissiveInfo sets the unread count, so the 9 under "x" must never reach it.
		Play("[\"Event\",[\"bellRung\",{\"x\":3}]]",
			"[\"Missive\",[[\"u1\",\"note\",\"skip\",\"me\",1,{}],[\"u2\",\"pm\",\"Hi\",\"Hello there\",7,{}]]]",
			"[\"MissiveInfo\",[\"x\",9]]",
			"[\"MissiveInfo\",[\"u\",4]]",
			"[\"Quest\",[[{\"title\":\"Dig deep\"},{\"done\":1}]]]");
		// The quest line is sent last, and the checks below expect the earlier lines to have been
		// handled by the time its notice shows.
		Assert.True(EngineHost.RunUntil(() => Notified("Quest: Dig deep")));

		Assert.Equal(3, ((Dictionary<string, object>)payload).GetInt("x"));
		Assert.True(Notified("Message: Hi"));
		Assert.False(Notified("Message: skip"));
		Assert.Equal(4, GameGui.main.unreadMissives);
	}

	[Fact]
	public void EffectsSpawnInViewAndEmotesQuip () {
		Vector2 at = Player.main.position;
		// This reverses the client's scale and flips y, giving the server coordinates of the
		// player's own spot.
		int x = (int)(at.x * Entity.PositionModifier), y = (int)(-at.y * Entity.PositionModifier);
		Play("[\"Effect\",[" + x + "," + y + ",\"sparks\",5]]",
			"[\"Effect\",[" + (x + 100000) + "," + y + ",\"steam\",5]]",
			"[\"Effect\",[" + x + "," + y + ",\"nosuch\",5]]",
			"[\"Effect\",[" + x + "," + y + ",\"emote\",\"Hooray\"]]");
		Assert.True(EngineHost.RunUntil(() => GameGui.main.quips.Any(q => q.text == "Hooray")));

		Effect sparks = Config.main.EffectByName("sparks");
		Assert.Equal(5, sparks.emitted);
		Assert.Equal(new Vector3(at.x, at.y, 0), sparks.gameObject.transform.position);
		Assert.Equal(0, Config.main.EffectByName("steam").emitted);
	}

	[Fact]
	public void SettingAndDeprecatedZoneSearchArriveWithoutHarm () {
		// The notification comes last; once it shows, the setting and the old ZoneSearch were
		// handled without an error.
		Play("[\"Setting\",[[\"music\",0]]]", "[\"ZoneSearch\",[[\"a\",1]]]", "[\"Notification\",[\"after\",1]]");
		Assert.True(EngineHost.RunUntil(() => GameGui.main.notifications.Any(n => n.text == "after")));
		Assert.Null(EngineHost.lastError);
		Assert.Equal(GameManager.GameState.Active, game.state);
	}
}
