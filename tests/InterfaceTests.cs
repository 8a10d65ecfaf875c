using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InterfaceTests : SessionTest {

	static GameGui Game () {
		// This loads the game scene without a login.
		Application.LoadLevel("game");
		return GameGui.main;
	}

	// The client connected to the stand-in game server without a login.
	void Connect () {
		ServerManager connection = ServerManager.main;
		connection.host = "localhost";
		connection.port = server.port;
		// The host and port are set before Connect, so it reaches the test server.
		connection.Connect(false);
	}

	static Dictionary<string, object> Dialog (string id, string title, string key, object value) {
		// A dialog with one text input section, whose answer comes back under key.
		var input = new Dictionary<string, object> { { "key", key }, { "type", "text" }, { "value", value } };
		return new Dictionary<string, object> { { "id", id }, { "title", title }, { "sections", new object[] { new Dictionary<string, object> { { "input", input } } } } };
	}

	static void LoadConfigDialogs () {
		var welcome = new Dictionary<string, object> { { "title", "Welcome" }, { "sections", new List<object> { new Dictionary<string, object> { { "text", "Hi" } } } } };
		Config.main.Load(new Dictionary<string, object> { { "dialogs", new Dictionary<string, object> { { "welcome", welcome } } } });
	}

	[Fact]
	public void ScriptedLoginShowsNotificationChatAndDialogAndAnswersTheDialog () {
		Enter("[\"Notification\",[\"Mind the lava\",2]]",
			"[\"Chat\",[[1,\"hello all\",\"c\"],[1,\"hmm\",\"t\"]]]",
			"[\"Dialog\",[7,{\"id\":\"quiz\",\"title\":\"Quiz\",\"sections\":[{\"text\":\"Name?\",\"input\":{\"key\":\"name\",\"type\":\"text\",\"value\":\"\"}}]}]]");
		// The dialog makes the interface modal, so waiting on it covers the earlier lines.
		Assert.True(EngineHost.RunUntil(() => GameGui.main.IsModal(), 300));
		GameGui gui = GameGui.main;
		// The trailing 2 of the Notification message becomes its count.
		Assert.Contains(gui.notifications, n => n.text == "Mind the lava" && n.count == 2);
		Assert.Contains(gui.notifications, n => n.text.EndsWith(":</color> hello all"));
		Assert.Contains(gui.quips, q => q.entityId == 1 && q.text == "hmm" && q.style == "thought");
		gui.dialog.SetValue("name", "Ann");
		gui.dialog.Action();
		Assert.False(gui.IsModal());
		// Action answers with the dialog's number and its values keyed by input key.
		Received("[\"Dialog\",[7,{\"name\":\"Ann\"}]]");
	}

	[Fact]
	public void NotifyShowsTheTextAsManyTimesAsItsTrailingNumber () {
		GameGui gui = Game();
		Player.main.admin = true;
		// The trailing 3 is taken as the count, not as part of the text.
		GameConsole.Run("/notify hi there 3");
		Notification notification = Assert.Single(gui.notifications);
		Assert.Equal("hi there", notification.text);

		// Three showings of one showing time each: the notice is still there after 2.5 of them and
		// gone after 3.5.
		EngineHost.Frames((int)(2.5f * Notification.ShowingTime / EngineHost.Step));
		Assert.Contains(notification, gui.notifications);
		EngineHost.Frames((int)(Notification.ShowingTime / EngineHost.Step));
		Assert.Empty(gui.notifications);
	}

	[Fact]
	public void DialogReplaceUpdatesTheOpenDialogByIdAndCancelTellsTheServer () {
		GameGui gui = Game();
		Connect();
		new DialogCommand(new object[] { 4, Dialog("quiz", "Quiz", "name", "a") }).Run();
		ConfigurableDialog dialog = gui.dialog;

		var other = Dialog("other", "Other", "name", "x");
		// A replace naming an id that is not open must not take the place of the open dialog.
		other["replace"] = "other";
		new DialogCommand(new object[] { 0, other }).Run();
		var replacement = Dialog("quiz", "Quiz 2", "name", "b");
		replacement["replace"] = "quiz";
		new DialogCommand(new object[] { 0, replacement }).Run();
		Assert.Same(dialog, gui.dialog);
		Assert.Equal("Quiz 2", dialog.data["title"]);
		// The replacement's input value overwrites the earlier answer.
		Assert.Equal("b", dialog.values["name"]);

		dialog.Cancel();
		Assert.False(gui.IsModal());
		// Cancel sends "cancel" in place of the values.
		Received("[\"Dialog\",[4,\"cancel\"]]");
	}

	[Fact]
	public void DialogConsoleOpensAConfigDialogOrNotifiesAnUnknownName () {
		GameGui gui = Game();
		LoadConfigDialogs();
		Player.main.admin = true;
		GameConsole.Run("/dialog welcome");
		Assert.Equal("Welcome", gui.dialog.data.GetString("title"));

		GameConsole.Run("/dialog nope");
		// An unknown name only notifies; the welcome dialog stays open until its Action.
		Assert.Contains(gui.notifications, n => n.text == "Unknown dialog nope");
		gui.dialog.Action();
		Assert.False(gui.IsModal());
	}

	[Fact]
	public void PanelLoadsOnTheFirstZoneEntryOnlyAndZoneEntryClosesDialogsNotPersisted () {
		GameGui gui = Game();
		LoadConfigDialogs();
		Zone zone = Zone.main;
		var panel = new GameObject("Welcome Panel").AddComponent<ConfigurableDialogPanel>();
		panel.dialogName = "welcome";
		zone.Activate();
		Assert.Same(panel, gui.dialog);
		Assert.Equal("Welcome", panel.data.GetString("title"));
		panel.Hide();

		ConfigurableDialog note = ConfigurableDialog.Create("Note", "For this zone");
		// A second zone entry does not reopen the panel, and it closes the note.
		zone.Activate();
		Assert.False(gui.IsModal());
		ConfigurableDialog kept = ConfigurableDialog.Create("Oops", "Purchase failed").Persist();
		// A persisted dialog stays open across zone entries.
		zone.Activate();
		Assert.Same(kept, gui.dialog);
	}

	static RectTransform Element (float x, float y) {
		var element = new GameObject("Element").AddComponent<RectTransform>();
		element.sizeDelta = new Vector2(40, 20);
		element.position = new Vector3(x, y);
		return element;
	}

	[Fact]
	public void ToolTipGoesBelowOrAwayFromNearEdgesAndOnlyItsOwnerHidesIt () {
		var manager = new GameObject("Tool Tips").AddComponent<ToolTipManager>();
		var content = new Dictionary<string, object> { { "name", "Pouch" }, { "cost", 5 } };
		ToolTip tip = null;
		Vector3 Place (RectTransform element) {
			manager.Show(element, "Shop", content);
			EngineHost.Frames(2);
			tip = manager.GetComponentInChildren<ToolTip>(true);
			return tip.cTransform.position;
		}
		// The shop tooltip is 260 x 180 and the elements 40 x 20, on a 1024 x 768 screen.
		Assert.Equal(new Vector3(500, 300), Place(Element(500, 400)));
		// Too near the right edge, so the tip goes left: 950 - 20 - 130 = 800.
		Assert.Equal(new Vector3(800, 400), Place(Element(950, 400)));
		// Too near the left edge, so the tip goes right: 100 + 20 + 130 = 250.
		Assert.Equal(new Vector3(250, 400), Place(Element(100, 400)));
		RectTransform owner = Element(500, 100);
		// Below would leave the screen (100 - 10 - 180 < 0), so the tip goes above: 100 + 10 + 90
		// = 200.
		Assert.Equal(new Vector3(500, 200), Place(owner));

		// Hiding on behalf of another element leaves the tip showing.
		manager.Hide(Element(500, 400), "Shop");
		Assert.True(tip.gameObject.activeSelf);
		manager.Hide(owner, "Shop");
		Assert.False(tip.gameObject.activeSelf);
	}

	[Fact]
	public void ShopToolTipShowsAnIntOrStringCostAndKeepsItForOtherTypes () {
		var tip = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Tooltips/Shop"))).GetComponent<ToolTipShop>();
		var inventory = new List<object> { new List<object> { "ground/earth", 10 } };
		tip.Configure(new Dictionary<string, object> { { "name", "Pouch" }, { "cost", 250 }, { "image", "coins-small" }, { "inventory", inventory } });
		// An int cost is shown as its digits.
		Assert.Equal("250", tip.costLabel.text);
		Assert.Equal("Pouch", tip.titleLabel.text);
		Assert.Contains(tip.contentItems, item => item.text == "10 x ground/earth" && item.spriteName == "icon-swirl");

		tip.Configure(new Dictionary<string, object> { { "cost", "$0.99" } });
		Assert.Equal("$0.99", tip.costLabel.text);
		// A double cost leaves the previous label. With no inventory, the content items are
		// emptied.
		tip.Configure(new Dictionary<string, object> { { "cost", 1.5 } });
		Assert.Equal("$0.99", tip.costLabel.text);
		Assert.Empty(tip.contentItems);
	}

	[Fact]
	public void MouseManagerPassesAWheelStepAndAClickThatUsesTheBlocksItem () {
		GameGui gui = Game();
		Connect();
		var pointer = gui.GetComponent<PointerManager>() ?? gui.gameObject.AddComponent<PointerManager>();
		gui.GetComponent<MouseManager>().pointerManager = pointer;
		LoadConfigDialogs();
		var notice = new Dictionary<string, object> { { "code", 522 }, { "name", "signs/notice" }, { "use", new Dictionary<string, object> { { "dialog", "welcome" } } } };
		// The dialogs are loaded again with the items so the welcome dialog stays available.
		Config.main.Load(new Dictionary<string, object> { { "items", new List<object> { notice } }, { "dialogs", Config.main.data["dialogs"] } });
		Zone.main.Setup("Test", 40, 30, 10, 10);
		Zone.main.Activate();
		// The block holds the notice item, whose use opens the welcome dialog.
		Zone.main.Block(10, 8, true).mineKey = 522;
		// The camera follows the player: the screen's centre is over block (10, 8).
		Player.main.position = new Vector2(10, -8);

		int step = 0;
		Messenger.AddListener<int>("activeHotbarSlotIncremented", s => step = s);
		// Only the wheel's sign counts: -0.2 is one step of -1.
		Input.SetAxis("Mouse Wheel", -0.2f);
		EngineHost.Frame();
		Assert.Equal(-1, step);

		// This is the centre of the 1024 x 768 screen.
		Input.mousePosition = new Vector3(512, 384);
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Assert.True(pointer.pointerDown);
		Assert.Equal(new Vector2(10, 8), gui.pointerBlockPosition);
		Assert.Equal("Welcome", gui.dialog.data.GetString("title"));
		gui.dialog.Action();
		Received("[\"BlockUse\",[10,8,2,{}]]");
	}

	[Fact]
	public void TabMovesFocusToTheNextInputField () {
		new GameObject("Event System").AddComponent<EventSystem>();
		new GameObject("Tab").AddComponent<TabKeyWatcher>();
		InputField Field (float y) {
			var field = new GameObject("Field").AddComponent<InputField>();
			field.transform.position = new Vector3(100, y);
			return field;
		}
		// Focus moves from the higher field at 300 to the one below at 200.
		InputField name = Field(300), password = Field(200);
		// Tab with nothing selected does nothing.
		Input.SetKey(KeyCode.Tab, true);
		EngineHost.Frame();
		Assert.Null(EngineHost.lastError);
		Input.SetKey(KeyCode.Tab, false);
		EventSystem.current.SetSelectedGameObject(name.gameObject);
		// One frame with Tab up, so the next press counts as a new one.
		EngineHost.Frame();

		Input.SetKey(KeyCode.Tab, true);
		EngineHost.Frame();
		Assert.Same(password.gameObject, EventSystem.current.currentSelectedGameObject);
		Assert.True(password.isFocused);

		Input.SetKey(KeyCode.Tab, false);
		// Tab is released first so the Shift+Tab press is new; it moves focus back.
		Input.SetKey(KeyCode.LeftShift, true);
		Input.SetKey(KeyCode.Tab, true);
		EngineHost.Frame();
		Assert.Same(name.gameObject, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void CoinBroadcastsItsNumberOnClick () {
		var coin = new GameObject("Coin");
		new GameObject("Selected").transform.SetParent(coin.transform);
		UICoin uiCoin = coin.AddComponent<UICoin>();
		uiCoin.number = 3;
		int clicked = 0;
		Messenger.AddListener<int>("coinClicked", n => clicked = n);
		coin.SendMessage("OnClick");
		Assert.Equal(3, clicked);
		// A click also turns off the coin's "Selected" child.
		Assert.False(coin.transform.Find("Selected").gameObject.activeSelf);
	}
}
