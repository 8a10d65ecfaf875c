using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Purchases on a mobile platform through UnityIAPManager and the stand-in store (billing answers
/// unpaid), Purchase.Fake, and Steam purchases with Steam not running; against the stand-in gateway
/// and game server run in-process.
/// </summary>
public class PurchaseTests : SessionTest {

	// The configuration at login builds the store from the shop's products.
	public PurchaseTests () {
		Application.platform = RuntimePlatform.Android;
	}

	static ConfigurableDialog Dialog (string title) {
		return Object.FindObjectsOfType<ConfigurableDialog>().FirstOrDefault(d => d.data.GetString("title") == title);
	}

	[Fact]
	public void RequestedPurchaseIsDeclinedWithTheFailureDialog () {
		Enter();
		Assert.NotNull(StandInStore.current);

		Purchase.Request("coins.small");

		ConfigurableDialog dialog = Dialog("Purchase failed :(");
		Assert.NotNull(dialog);
		Assert.True(dialog.persistent);
		Assert.Contains("problem with your payment", dialog.data.GetList("sections").Cast<System.Collections.Generic.Dictionary<string, object>>().Single().GetString("text"));
		Assert.Empty(StandInStore.current.pending);
		Assert.Null(game.GetComponent<GatewayRequest>());
	}

	[Fact]
	public void DeliveredPurchaseFailsTheReceiptCheckAndStaysPending () {
		Enter();

		Assert.Equal(PurchaseProcessingResult.Pending, StandInStore.Deliver("starter.premium"));

		// The tangles hold no key, so the receipt is refused before anything goes to the gateway.
		Assert.Equal("starter.premium", StandInStore.current.pending.Single().definition.id);
		Assert.Null(game.GetComponent<GatewayRequest>());
		EngineHost.Frames(30);
		Assert.Empty(StandInStore.current.confirmed);
		Assert.False(Player.main.premium);
		Assert.False(HasReceived("[\"TransactionRefresh\""));
		Assert.Null(Dialog("Oops, there was an error with your purchase!"));
	}

	[Fact]
	public void RequestBeforeTheStoreIsReadyShowsUnableToProcess () {
		// The game scene registers the store's listeners; no configuration has come, so no store.
		Application.LoadLevel("game");

		Purchase.Request("coins.small");

		Assert.NotNull(Dialog("Oops!"));
		Assert.Null(Dialog("Purchase failed :("));
	}

	[Fact]
	public void FakePurchaseSendsTheAdminIapCommand () {
		Enter();

		Purchase.Fake("premium");
		Purchase.Fake("coins.small");

		Assert.True(Notified("Faking purchase premium"));
		Received("[\"Admin\",[\"iap\",\"250\"]]");
		Assert.True(HasReceived("[\"Admin\",[\"iap\",\"premium\"]]"));
	}

	[Fact]
	public void SteamNotRunningSendsNothing () {
		Enter();
		Assert.NotEmpty(Object.FindObjectsOfType<SteamIAPManager>());
		Assert.False(SteamManager.Initialized);

		GameConsole.Run("/test steam");
		GameConsole.Run("/test steamiap");

		Assert.True(Notified("Steam username: , id: 0"));
		Assert.Null(game.GetComponent<GatewayRequest>());
		EngineHost.Frames(30);
		Assert.DoesNotContain(GameGui.main.notifications, n => n.text.StartsWith("Requesting") || n.text.StartsWith("Error"));
		Assert.False(HasReceived("[\"Admin\",[\"test\""));
	}

	[Fact]
	public void GatewayAnswersAFinalizedSteamOrderUnpaid () {
		Enter();

		// What Steam's authorization callback would call for an approved order.
		SteamIAP.FinalizeTransaction(42);

		Assert.True(EngineHost.RunUntil(() => Notified("Error: The purchase was not paid."), 300));
		Assert.False(HasReceived("[\"TransactionRefresh\""));
		Assert.False(Notified("Thank you for your purchase!"));
	}
}
