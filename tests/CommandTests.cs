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

	public CommandTests () {
		Enter();
	}

	void Play (params string[] lines) {
		foreach (string line in lines) {
			server.Send(line);
		}
	}

	[Fact]
	public void EventMissiveAndQuestCommandsBroadcast () {
		object payload = null;
		ArrayList missive = null;
		int missiveCount = -1;
		var quests = new List<string>();
		Messenger.AddListener<object>("bellRung", p => payload = p);
		Messenger.AddListener<ArrayList>("missiveReceived", m => missive = m);
		Messenger.AddListener<int>("missiveCountChanged", n => missiveCount = n);
		Messenger.AddListener<Dictionary<string, object>, Dictionary<string, object>>("questUpdated",
			(quest, progress) => quests.Add(quest.GetString("id") + ":" + progress.GetInt("step")));

		Play("[\"Event\",[\"bellRung\",{\"x\":3}]]",
			"[\"Missive\",[[\"u1\",\"note\",\"skip\",\"me\",1,{}],[\"u2\",\"pm\",\"Hi\",\"Hello there\",7,{}]]]",
			"[\"MissiveInfo\",[\"x\",9]]",
			"[\"MissiveInfo\",[\"u\",4]]",
			"[\"Quest\",[[{\"id\":\"q1\"},{\"step\":1}],[{\"id\":\"q2\"},{\"step\":3}]]]");
		Assert.True(EngineHost.RunUntil(() => quests.Count == 2));

		Assert.Equal(3, ((Dictionary<string, object>)payload).GetInt("x"));
		Assert.Equal(new object[] { "u2", "Hi", "Hello there", 7 }, missive.Cast<object>().Take(4));
		Assert.Equal(4, missiveCount);
		Assert.Equal(new[] { "q1:1", "q2:3" }, quests);
	}

	[Fact]
	public void EffectsSpawnInViewAndEmotesQuip () {
		Vector2 at = Player.main.position;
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
		Play("[\"Setting\",[[\"music\",0]]]", "[\"ZoneSearch\",[[\"a\",1]]]", "[\"Notification\",[\"after\",1]]");
		Assert.True(EngineHost.RunUntil(() => GameGui.main.notifications.Any(n => n.text == "after")));
		Assert.Null(EngineHost.lastError);
		Assert.Equal(GameManager.GameState.Active, game.state);
	}
}
