/*
 * Starts a store purchase by broadcasting a request, or fakes one by sending an admin purchase
 * command directly.
 */
using UnityEngine;

public class Purchase {
	public Purchase() {
	}

	public static void Request(string identifier) {
		Messenger.Broadcast("unityIAP.requestPurchase", identifier);
	}
	
	public static void Fake(string identifier) {
		Notification.Create("Faking purchase " + identifier, Notification.LifeTime.Short);
		// Any identifier other than "premium" sends "250".
		Command.Send(Command.Identity.Admin, "iap", identifier == "premium" ? "premium" : "250");
	}
}
