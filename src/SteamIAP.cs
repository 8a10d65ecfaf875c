/*
 * Posts Steam purchase steps to the game gateway's "purchases" endpoint and reports each outcome
 * as a notification. InitializeTransaction opens an order for a product. FinalizeTransaction runs
 * after Steam authorizes the order, confirms it and, on success, asks for a transaction refresh.
 */
using System;
using System.Collections;
using UnityEngine;
using Steamworks;

public class SteamIAP {
	public SteamIAP() {
	}
	
	public static void InitializeTransaction(string productIdentifier) {
		if (SteamManager.Initialized) {
			Action<WWWRequest> callback = (WWWRequest req) => {
				// A request error takes priority, and if there is none, a null response still
				// counts as an error.
				string error = req.error ?? (req.response == null ? "Oops - there was an unknown error. Please try again!" : null);
				
				if (error == null) {
					Notification.Create("Requesting transaction...", Notification.LifeTime.Short);
				} else {
					Notification.Create("Error: " + error, Notification.LifeTime.Short);
				}
			};
			
			// Concatenating with an empty string turns the Steam ID into a string.
			string steamId = SteamUser.GetSteamID() + string.Empty;

			Hashtable form = new Hashtable {
					{ "name", Player.main.name },
					{ "product_code", productIdentifier },
					{ "provider", "steam" },
					{ "steamid", steamId }
			};
			
			GameManager.main.CreateGatewayRequest("purchases", form, callback, BestHTTP.HTTPMethods.Post);
		}
	}

	public static void FinalizeTransaction(ulong orderId) {
		Action<WWWRequest> callback = (WWWRequest req) => {
			string error = req.error ?? (req.response == null ? "Oops - there was an unknown error. Please try again!" : null);

			if (error == null) {
				// The refresh command is sent only on success.
				Command.Send(Command.Identity.TransactionRefresh);
				Notification.Create("Thank you for your purchase!", Notification.LifeTime.Short);
			} else {
				Notification.Create("Error: " + error, Notification.LifeTime.Short);
			}
		};

		string steamId = SteamUser.GetSteamID() + string.Empty;

		Hashtable form = new Hashtable {
				{ "name", Player.main.name },
				{ "orderid", orderId },
				{ "provider", "steam" },
				{ "finalize", true },
				{ "steamid", steamId }
		};

		GameManager.main.CreateGatewayRequest("purchases", form, callback, BestHTTP.HTTPMethods.Post);
		// The drawer closes right away, before the request answers.
		Drawer.CloseLastDrawer();
	}
}
