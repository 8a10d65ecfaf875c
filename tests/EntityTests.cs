using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Entities as the game runs them: logged in through the stand-in gateway and game server (run
/// in-process), which then plays the entity messages at the client and hears what it sends back.
/// Config entities: 1 avatar, 2 crow, 3 ghost, 4 dart (a bullet); items 516 pickaxe, 1004 fire shield.
/// </summary>
public class EntityTests : SessionTest {
	static Ecosystem ecosystem { get { return Ecosystem.main; } }
	static int me { get { return Player.main.entityId; } }

	// The game server sends one message; frames run until the client shows the expected outcome.
	void Play (string identity, object[] entries, System.Func<bool> outcome) {
		// Each message is a JSON array of the message name and its list of entries.
		server.Send(JsonSerializer.Serialize(new object[] { identity, entries }));
		Assert.True(EngineHost.RunUntil(outcome, 300));
	}

	/// <summary>
	/// Entries are laid out as id, config code, name, status and details. Missing details become an
	/// empty object, because details are always sent as an object.
	/// </summary>
	static object[] Status (int id, int code, string name, int status, Dictionary<string, object> details = null) {
		return new object[] { id, code, name, status, details ?? new Dictionary<string, object>() };
	}

	Entity Add (int id, int code, string name, Dictionary<string, object> details = null) {
		Play("EntityStatus", new object[] { Status(id, code, name, EntityStatusCommand.Enter, details) }, () => ecosystem.HasEntity(id));
		return ecosystem.GetEntity(id);
	}

	static Dictionary<string, object> Details (params object[] pairs) {
		var details = new Dictionary<string, object>();
		// Arguments alternate key and value; an odd count throws on the last key.
		for (int i = 0; i < pairs.Length; i += 2) details[(string)pairs[i]] = pairs[i + 1];
		return details;
	}

	[Fact]
	public void AScriptedLoginLeavesTheEcosystemHoldingAndMovingItsEntities () {
		// These lines are played to the client as part of the login.
		Enter("[\"EntityStatus\",[[100,2,\"crow\",1,{\"x\":100,\"y\":100}]]]",
			"[\"EntityPosition\",[[100,500,300,0,0,-1,null,null,1]]]",
			"[\"EntityChange\",[[100,{\"o\":0.5}]]]");

		Assert.True(EngineHost.RunUntil(() => ecosystem.HasEntity(100) && ecosystem.GetEntity(100).opacity == 0.5f, 60));
		var crow = (EntityAnimated)ecosystem.GetEntity(100);
		// Server units are hundredths with y pointing down, so (500, 300) becomes (5, -3).
		Assert.Equal(new Vector2(5, -3), crow.position);
		Assert.Equal(Entity.LookDirection.Left, crow.lookDirection);
		Assert.Equal("fly", crow.currentAnimationName);
		EngineHost.Frames(60);
		// The transform eases toward the position over frames, so it is only checked after 60 of
		// them.
		Assert.True(Vector2.Distance(new Vector2(5, -3), crow.cTransform.position) < 0.01f);
		// Crows are drawn at depth 2.
		Assert.Equal(2f, crow.cTransform.position.z);

		// Landing plays once, then the follow-up the config names.
		server.Send("[\"EntityPosition\",[[100,500,300,0,0,-1,null,null,2]]]");
		Spine.AnimationState state = crow.GetComponentInChildren<EntitySkeleton>().state;
		// "?." is needed because track 0 can be empty between the landing and what follows it.
		Assert.True(EngineHost.RunUntil(() => state.GetCurrent(0)?.Animation.Name == "idle", 60));
	}

	[Fact]
	public void StatusEntersKillsRevivesAndRemovesEntities () {
		Enter();
		Entity crow = Add(100, 2, "crow", Details("x", 500, "y", 300));
		Assert.IsType<EntityAnimated>(crow);
		Assert.Equal(new Vector3(5, -3, 2), crow.cTransform.position);

		Play("EntityStatus", new object[] { Status(100, 2, "crow", EntityStatusCommand.Death) }, () => !crow.alive);
		// A death keeps the entity in the ecosystem; only Exit removes it.
		Assert.Same(crow, ecosystem.GetEntity(100));
		Play("EntityStatus", new object[] { Status(100, 2, "crow", EntityStatusCommand.Revive) }, () => crow.alive);
		Play("EntityStatus", new object[] { Status(100, 2, "crow", EntityStatusCommand.Exit) }, () => !ecosystem.HasEntity(100));
		EngineHost.Frame();
		// A destroyed Unity object only compares equal to null after the frame in which it was
		// destroyed.
		Assert.True(crow == null);

		// The local player's status only changes its avatar.
		Dictionary<string, object> appearance = null;
		Messenger.AddListener<Dictionary<string, object>>("playerAppearanceChanged", d => appearance = d);
		// An Exit for the player's own id leaves its avatar in place and still applies the
		// details.
		Play("EntityStatus", new object[] { Status(me, 1, "tester", EntityStatusCommand.Exit, Details("dir", -1)) }, () => appearance != null);
		Assert.Equal(Entity.LookDirection.Left, Player.main.avatar.lookDirection);
		Assert.True(Player.main.avatar != null && Player.main.avatar.alive);
	}

	[Fact]
	public void AnAddForAKnownIdUpdatesIt () {
		Enter();
		Entity crow = Add(100, 2, "crow");

		// An Enter for an id already held updates that entity in place; x 100 becomes 1.
		Play("EntityStatus", new object[] { Status(100, 2, "raven", EntityStatusCommand.Enter, Details("x", 100, "y", 0)) }, () => crow.name == "raven");
		Assert.Same(crow, ecosystem.GetEntity(100));
		Assert.Equal(new Vector2(1, 0), crow.position);
		Assert.Single(Object.FindObjectsOfType<EntityAnimated>(), e => e.config.code == 2);
	}

	[Fact]
	public void BurstsAddCopiesOverTimeUpToFifteenAndBulletsDieByTime () {
		Enter();
		// Darts this client shot ("*"): the ecosystem does not hold them, the pool counts them.
		Play("EntityStatus", new object[] { Status(100, 4, "dart", EntityStatusCommand.Enter, Details("*", true, "#", 3)) }, () => ecosystem.entityBulletCount > 0);
		Assert.True(ecosystem.entityBulletCount < 4);
		Assert.True(EngineHost.RunUntil(() => ecosystem.entityBulletCount == 4, 30));
		// 1.25 s after it was shot a dart dies and goes back to the pool.
		Assert.True(EngineHost.RunUntil(() => ecosystem.entityBulletCount == 0, 60));

		// A count of 20 is capped: only 15 copies come, 16 darts with the original.
		Play("EntityStatus", new object[] { Status(101, 4, "dart", EntityStatusCommand.Enter, Details("*", true, "#", new object[] { 20, 0.01 })) }, () => ecosystem.entityBulletCount > 0);
		EngineHost.Frames(25);
		Assert.Equal(1 + 15, ecosystem.entityBulletCount);

		// A dart the server tracks goes when the server says so, not by time.
		Entity tracked = Add(9, 4, "dart");
		EngineHost.Frames(60);
		// If dart 9 had died by time, its pooled object could come back here as dart 10.
		Assert.NotSame(tracked, Add(10, 4, "dart"));
	}

	[Fact]
	public void PositionsOfUnknownEntitiesAreRequestedOnceTogether () {
		Enter();
		// Positions for ids not held create no entity. They only lead to a request for those
		// entities.
		server.Send("[\"EntityPosition\",[[998,0,0,0,0,1,null,null],[999,0,0,0,0,1,null,null]]]");

		Received("[\"EntitiesRequest\"");
		EngineHost.Frames(90);
		// Both unknown ids go in one request, and no repeat follows within 90 frames.
		Assert.Equal(new[] { "[\"EntitiesRequest\",[[998,999]]]" }, server.Received().Where(m => m.StartsWith("[\"EntitiesRequest\"")));
		Assert.False(ecosystem.HasEntity(998));
	}

	[Fact]
	public void ChangesOfTheLocalPlayerGoToItsAvatar () {
		Enter();
		Play("EntityChange", new object[] { new object[] { me, Details("dir", -1) } }, () => Player.main.directingState == 1);
		Assert.Equal(Entity.LookDirection.Left, Player.main.avatar.lookDirection);
	}

	[Fact]
	public void PeersAreFoundByNameCountedAndUseToolsAndShields () {
		Enter();
		int count = 0;
		Messenger.AddListener<int>("peerCountChanged", n => count = n);
		EntityAvatar alice = (EntityAvatar)Add(200, 1, "alice", Details("id", "a1", "x", 300, "y", 200));
		Assert.Same(alice, ecosystem.Peer("alice"));
		Assert.Same(alice, ecosystem.NearbyPeer(alice.Center()));
		// The count includes the local player, so one peer gives 2.
		Assert.Equal(2, count);
		// A null name is accepted.
		Entity crow = Add(201, 2, null, Details("x", 900, "y", 200)), ghost = Add(202, 3, "ghost", Details("x", 1500, "y", 200));
		Assert.Same(crow, ecosystem.NearbyUsableEntity(crow.Center()));
		// The ghost is near but cannot be used.
		Assert.Null(ecosystem.NearbyUsableEntity(ghost.Center()));

		// Entry layout: entity id, slot, item code, state. State 1 starts the tool and 2 stops it.
		Play("InventoryUse", new object[] { new object[] { 200, 0, 516, 1 } }, () => alice.usingTool);
		Assert.Equal("tools/pickaxe", alice.toolItem.name);
		Play("InventoryUse", new object[] { new object[] { 200, 0, 516, 2 } }, () => !alice.usingTool);
		// Stopping keeps the tool item.
		Assert.NotNull(alice.toolItem);

		Play("InventoryUse", new object[] { new object[] { 200, 1, 1004, 0 } }, () => alice.shieldItem != null);
		Assert.Equal(Item.Damage.Fire, alice.shieldType);
		Assert.NotNull(alice.GetComponentInChildren<Entity.Shield>());
		// An item that is no shield takes the shield away.
		Play("InventoryUse", new object[] { new object[] { 200, 1, 516, 0 } }, () => alice.shieldItem == null);

		Play("EntityStatus", new object[] { Status(200, 1, "alice", EntityStatusCommand.Exit) }, () => !ecosystem.HasPeer("alice"));
		Assert.Equal(1, count);
	}

	[Fact]
	public void ChatShowsQuipsAndNamedNotifications () {
		Enter();
		Add(100, 2, "crow");

		Play("Chat", new object[] { new object[] { 100, "caw", "s" } }, () => GameGui.main.quips.Any(q => q.entityId == 100));
		// Chat style "s" shows as a speech quip.
		Assert.Equal("speech", GameGui.main.quips.Single(q => q.entityId == 100).style);
		Play("Chat", new object[] { new object[] { 100, "hello", "c" } }, () => Notified("<color=#aaa>crow:</color> hello"));
		// A sender the ecosystem does not hold gets no name prefix.
		Play("Chat", new object[] { new object[] { 404, "who?", "c" } }, () => Notified("who?"));
	}

	[Fact]
	public void AvatarDeathsTellWhoKilledWhom () {
		Enter();
		Add(200, 1, "alice", Details("id", "a1"));
		Add(201, 1, "bob", Details("id", "b1"));
		Add(100, 2, "crow");

		// "<" names the killer. The wording depends on who that is: the local player, another
		// avatar, or anything else.
		Play("EntityStatus", new object[] { Status(200, 1, "alice", EntityStatusCommand.Death, Details("<", me)) }, () => Notified("You killed alice!"));
		Play("EntityStatus", new object[] { Status(201, 1, "bob", EntityStatusCommand.Death, Details("<", 200)) }, () => Notified("alice killed bob."));
		Play("EntityStatus", new object[] { Status(200, 1, "alice", EntityStatusCommand.Revive) }, () => ecosystem.GetEntity(200).alive);
		Play("EntityStatus", new object[] { Status(200, 1, "alice", EntityStatusCommand.Death, Details("<", 100)) }, () => Notified("alice died"));
		// An avatar's death leaves it in the ecosystem.
		Assert.NotNull(ecosystem.GetEntity(200));
	}

	[Fact]
	public void GhostsStayFaded () {
		Enter();
		Entity ghost = Add(300, 3, "ghost");
		// Ghosts are set to 0.6 opacity.
		Assert.Equal(0.6f, ghost.opacity);
		int running = EngineHost.coroutines.Count(c => c.owner == ghost);

		Play("EntityChange", new object[] { new object[] { 300, Details("o", 1, "dir", -1) } }, () => ghost.lookDirection == Entity.LookDirection.Left);
		// A change asking for opacity 1 must not undo the fading.
		Assert.Equal(0.6f, ghost.opacity);
		// A change starts no second name-label distance loop.
		Assert.Equal(running, EngineHost.coroutines.Count(c => c.owner == ghost));
	}

	[Fact]
	public void AdminSpawnSendsTheChosenEntityAtThePointerBlock () {
		Enter();
		GameConsole.Run("/ent crow");
		new GameObject("Pointer").AddComponent<PointerManager>().OnPointerDown(new Vector2(500, 200));
		Vector2 block = GameGui.main.pointerBlockPosition;

		// The block coordinates are sent as whole numbers.
		string spawn = "[\"Spawn\",[\"crow\"," + (int)block.x + "," + (int)block.y + "]]";
		Received(spawn);
	}
}
