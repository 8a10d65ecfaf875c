/*
 * Tests that the zone keeps what server messages and commands give it: blocks, light, exploration,
 * meta blocks and field protection, along with chunk loading, the camera's view, sign text and the
 * world's console commands. Tests that need no server build the game scene directly through Scene,
 * which sets up a config with two meta items and an admin player, while others log in through
 * Enter and feed server messages as a script. Meta runs a MetaBlockCommand in place, without going
 * through the queue.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The zone, its chunks and blocks, meta blocks, the renderer's bookkeeping and the world's console
// commands. Most tests build the game scene with a 64 by 64 zone in chunks of 16.
public class WorldTests : SessionTest {

	/// <summary>
	/// The camera rects asserted below follow from this screen size: at the default zoom the view
	/// is 24 by 12 blocks.
	/// </summary>
	public WorldTests() {
		Screen.width = 960;
		Screen.height = 480;
	}

	/// <summary>
	/// Item 518 takes local meta and item 520 global meta with a field of 3; the later tests on
	/// signs and fields depend on these two codes.
	/// </summary>
	static Zone Scene() {
		Application.LoadLevel("game");
		Config.main.Load(new Dictionary<string, object> { { "items", new List<object> {
			new Dictionary<string, object> { { "code", 518 }, { "name", "signs/bell" }, { "meta", "local" } },
			new Dictionary<string, object> { { "code", 520 }, { "name", "mechanical/guard" }, { "meta", "global" }, { "field", 3 } } } } });
		Zone.main.Setup("test", 64, 64, 16, 16);
		Zone.main.Activate();
		Player.main.admin = true;
		// One frame lets the activated zone and the renderer settle before a test starts
		// asserting.
		EngineHost.Frame();
		return Zone.main;
	}

	/// <summary>
	/// Arguments alternate key and value and need an even count; with none, the meta sent is empty
	/// and the block's meta is cleared.
	/// </summary>
	static void Meta(int x, int y, params object[] keysAndValues) {
		var meta = new Dictionary<string, object>();
		for (int i = 0; i < keysAndValues.Length; i += 2) meta[(string)keysAndValues[i]] = keysAndValues[i + 1];
		new MetaBlockCommand(new object[] { new object[] { x, y, meta } }).Run();
	}

	[Fact]
	public void ScriptedLoginLeavesTheZoneHoldingWhatTheServerSent() {
		// Each value packs several fields into bit ranges: a0 gives bg 5, mg 0xab and fg 0x13; a1
		// gives mine key 512 with health 7; a2 gives decoration key 518 with health 3.
		int a0 = 5 | 0xab << 8 | 0x13 << 16, a1 = 512 | 7 << 16, a2 = 518 | 3 << 16 | 1 << 21;
		Enter(
			"[\"Blocks\",[[20,0,2,2,[" + a0 + "," + a1 + "," + a2 + ",0,0,0,0,0,0,0,0,0]]]]",
			"[\"Light\",[[20,0,0,[3,4]]]]",
			"[\"MetaBlock\",[[21,1,{\"i\":520,\"p\":\"someone\"}]]]",
			"[\"ZoneStatus\",[{\"w\":[1234,5000,-2500,10000,0,42,7,[]],\"e\":[1,2,0]}]]");
		Zone zone = Zone.main;
		// ZoneStatus is the last line of the script, so a nonzero acidity shows that every line
		// has been handled.
		Assert.True(EngineHost.RunUntil(() => zone.acidity > 0f));

		ZoneBlock block = zone.Block(20, 0, false);
		Assert.Equal(new[] { 5, 0xab, 0x13, 512, 7, 518, 3 },
			new[] { block.bg, block.mg, block.fg, block.mineKey, block.mineHealth, block.decorationKey, block.decorationHealth });
		Assert.False(block.air);
		Assert.Equal("ground/earth", block.frontItem.name);
		Assert.True(zone.Block(21, 1, false).air);
		Assert.Equal(1, zone.ActiveChunks().Single().index);
		Assert.Empty(zone.PendingChunks());

		Assert.Equal(new[] { 3, 4 }, zone.sunlight.Skip(20).Take(2));
		Assert.Equal(7, zone.sunlight.Sum());
		Assert.Equal(520, zone.meta.fieldMetaBlocks.Values.Single().item.code);
		Assert.Equal(zone.BlockIndex(21, 1), zone.meta.fieldMetaBlocks.Keys.Single());
		// The weather values arrive scaled by 10000, so 1234 becomes 0.1234, -2500 becomes -0.25
		// and 42 becomes 0.0042.
		Assert.Equal(new[] { 0.1234f, 0.5f, -0.25f, 1f, 0f, 0.0042f },
			new[] { zone.daytime, zone.temperature, zone.wind, zone.cloudCover, zone.precipitation, zone.acidity });
	}

	[Fact]
	public void AChunkAskedForIsPendingUntilLoadedAndTheOverlayShowsBoth() {
		Zone zone = Scene();
		Assert.Null(zone.Block(40, 20, false));
		// The zone is 64 wide, so x 64 lies outside it and nothing is created even when asked to.
		Assert.Null(zone.Block(64, 0, true));
		Assert.Equal(40, zone.Block(40, 20, true).position.x);
		// Chunk index is row times 4 plus column: (40,20) lies in column 2 and row 1 of 16-block
		// chunks, which gives 1*4+2 = 6.
		Assert.Equal(new[] { 6 }, zone.PendingChunks());
		Assert.Empty(zone.ActiveChunks());
		zone.Block(0, 0, true);

		Assert.True(GameConsole.Run("/debug chunks"));
		EngineHost.Frame();
		Assert.NotNull(ZoneRenderer.main.GetComponent<DebugChunksOverlay>());
		Assert.Null(EngineHost.lastError);

		// (47,31) also falls in chunk 6, whose origin is (32,16); chunk 0, asked for above, stays
		// pending.
		zone.OnChunkLoaded(47, 31);
		ZoneChunk chunk = zone.ActiveChunks().Single();
		Assert.Equal(new[] { 32, 16 }, new[] { chunk.origin.x, chunk.origin.y });
		Assert.Equal(new[] { 0 }, zone.PendingChunks());

		zone.Clear();
		Assert.False(Zone.IsActive());
		Assert.Empty(zone.ActiveChunks());
		Assert.Empty(zone.PendingChunks());
	}

	[Fact]
	public void LightSetsConsecutiveColumnsWithinTheZone() {
		Zone zone = Scene();
		// Each entry's list fills consecutive columns from its x, so 10 gives columns 10 and 11,
		// while the 6 after column 63 would fall outside the 64 columns and is dropped.
		new LightCommand(new object[] { new object[] { 10, 0, 0, new object[] { 3, 4 } }, new object[] { 63, 0, 0, new object[] { 5, 6 } } }).Run();
		Assert.Equal(new[] { 0, 3, 4, 0 }, zone.sunlight.Skip(9).Take(4));
		Assert.Equal(5, zone.sunlight[63]);
		Assert.Equal(64, zone.sunlight.Length);
	}

	[Fact]
	public void ZoneExploredMarksTheChunksListed() {
		Enter("[\"ZoneExplored\",[[1,5],[15,24]]]");
		Zone zone = Zone.main;
		Assert.True(EngineHost.RunUntil(() => zone.explored[15]));
		Assert.Equal(new[] { 1, 5, 15 }, Enumerable.Range(0, zone.explored.Length).Where(i => zone.explored[i]));
	}

	[Fact]
	public void MetaBlockStoresIndexesAndClears() {
		Zone zone = Scene();
		var changes = new List<object>();
		Messenger.AddListener<int, int, MetaBlock>("metaBlockDidChange", (x, y, b) => changes.Add(b));

		// Item 520 has global meta with a field, so the same block is kept in both maps under its
		// block index, and "i" is taken out of its data.
		Meta(3, 4, "i", 520, "p", "other");
		MetaBlock block = zone.meta.GetBlock(3, 4);
		Assert.False(block.metaData.ContainsKey("i"));
		Assert.Same(block, zone.meta.fieldMetaBlocks[zone.BlockIndex(3, 4)]);
		Assert.Same(block, zone.meta.globalMetaBlocks[zone.BlockIndex(3, 4)]);

		Meta(3, 4);
		Assert.Null(zone.meta.GetBlock(3, 4));
		Assert.Empty(zone.meta.fieldMetaBlocks);
		// The listener sees the stored block, then null when the empty meta clears it.
		Assert.Equal(new object[] { block, null }, changes);
	}

	[Fact]
	public void AFieldProtectsItsRangeFromOthersButNotItsOwnerOrWithTTheOwnersFollowers() {
		Zone zone = Scene();
		Player.main.documentId = "me";
		Meta(10, 10, "i", 520, "p", "other");
		// With a field of 3 around (10,10), (12,12) is inside and (14,10), four blocks off, is
		// outside.
		ZoneBlock inside = zone.Block(12, 12, true), outside = zone.Block(14, 10, true);
		Assert.True(inside.IsProtectedAgainstPlayer(Player.Action.Mine));
		Assert.False(outside.IsProtectedAgainstPlayer(Player.Action.Mine));

		Player.main.followers["other"] = "Other";
		Assert.True(inside.IsProtectedAgainstPlayer(Player.Action.Mine));
		// Following the owner is not enough on its own: only once "t" is set does the field let
		// the player in.
		Meta(10, 10, "i", 520, "p", "other", "t", 1);
		Assert.False(inside.IsProtectedAgainstPlayer(Player.Action.Mine));
		// "t" here is a flag, not a sign's text.
		Assert.Empty(Object.FindObjectsOfType<ZoneSceneText>());

		Meta(10, 10, "i", 520, "p", "me");
		Assert.False(inside.IsProtectedAgainstPlayer(Player.Action.Mine));
		Assert.True(zone.Block(10, 10, true).IsOwnedByPlayer());
		// Ownership belongs to the meta block's own position, not to the blocks its field covers.
		Assert.False(inside.IsOwnedByPlayer());
	}

	[Fact]
	public void ZoomNarrowsTheViewAndASignLeavingItHidesItsText() {
		Zone zone = Scene();
		zone.Block(3, 4, true);
		Meta(3, 4, "i", 518, "t1", "Hello", "t2", "there");
		Assert.Equal("Hello\nthere\n", Object.FindObjectsOfType<ZoneSceneText>().Single().textMesh.text);
		// At the default zoom the view covers 24 by 12 blocks from the origin, and the sign at
		// (3,4) lies within it.
		Assert.Equal(new Rect(0, 0, 24, 12), zone.cameraBlockRect);

		Assert.True(GameConsole.Run("/zoom 4"));
		Assert.True(GameConsole.Run("/zoom 0"));
		// The narrowed view spans y from -3 to 3, so the sign at y 4 falls outside it and its text
		// goes on the next frame.
		Assert.Equal(new Rect(-6, -3, 12, 6), zone.cameraRect);
		EngineHost.Frame();
		Assert.Empty(Object.FindObjectsOfType<ZoneSceneText>());
	}

	[Fact]
	public void ChangeReplacesInTheViewOrAtOneBlock() {
		Enter();
		Zone zone = Zone.main;
		Player.main.position = new Vector2(2f, -2f);
		GameConsole.Run("/zoom 4");
		EngineHost.Frame();
		// The player at (2,-2) with zoom 4 sees an 8 by 5 block view from (0,0).
		Assert.Equal(new Rect(0, 0, 8, 5), zone.cameraBlockRect);

		// Without coordinates the change covers every block in view, one message each: 8 by 5
		// gives the 40 counted below, (5,4) among them.
		GameConsole.Run("/change dirt 512");
		// With coordinates only that block is changed, and the last value is 0 unless a fifth
		// argument is given.
		GameConsole.Run("/change 5 6 dirt 7");
		GameConsole.Run("/change 5 6 dirt 7 1");
		string[] expected = { "[\"Admin\",[\"change\",[5,4,\"dirt\",512,0]]]", "[\"Admin\",[\"change\",[5,6,\"dirt\",7,0]]]", "[\"Admin\",[\"change\",[5,6,\"dirt\",7,1]]]" };
		Assert.True(EngineHost.RunUntil(() => expected.All(server.Received().Contains), 100));
		Assert.Equal(40, server.Received().Count(line => line.Contains(",\"dirt\",512,0]")));
	}

	[Fact]
	public void GridTogglesSwitchesAndSizes() {
		Scene();
		GridRenderer grid = ZoneRenderer.main.gridRenderer;
		GameConsole.Run("/grid");
		Assert.True(grid.visible);
		GameConsole.Run("/grid off");
		Assert.False(grid.visible);
		// Two numbers set only the size and leave the offset at 0; four numbers set the offset as
		// well, and the grid stays visible.
		GameConsole.Run("/grid 4 3");
		Assert.Equal(new[] { 4, 3, 0, 0 }, new[] { grid.gridSize.width, grid.gridSize.height, grid.gridOffset.x, grid.gridOffset.y });
		GameConsole.Run("/grid 5 5 1 2");
		Assert.Equal(new[] { 5, 5, 1, 2 }, new[] { grid.gridSize.width, grid.gridSize.height, grid.gridOffset.x, grid.gridOffset.y });
		Assert.True(grid.visible);
	}
}
