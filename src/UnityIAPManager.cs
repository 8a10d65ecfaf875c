/*
 * Persistent singleton that connects Unity IAP to the game's server on mobile. After a level load
 * it listens for config and purchase requests; the first initial config builds a consumable
 * product list from the shop's currency entries and starts store initialization. Purchase requests
 * go to the store controller once it exists. ProcessPurchase validates each receipt, posts Google
 * Play ones to the "purchases" gateway, and confirms the pending purchase only after the server
 * answers without error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using BestHTTP;

public class UnityIAPManager : Singleton<UnityIAPManager>, IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;
    private bool configured = false;

	protected override void Awake()
	{
		base.Awake();

		// A destroyed instance is a duplicate; only the surviving one is kept across scene loads.
		if (!destroyed)
			DontDestroyOnLoad(gameObject);
	}

    private void OnLevelWasLoaded(int level)
    {
        // Listeners are only registered on mobile.
        if (!destroyed && GameManager.IsMobile())
        {
            Messenger.AddListener<bool>("configCompleted", OnConfigCompleted);
            Messenger.AddListener<string>("unityIAP.requestPurchase", OnRequestPurchase);
        }
    }

	private void OnConfigCompleted(bool initial)
	{
		// The configured flag limits initialization to one run; non-initial config reloads do
		// nothing here.
		if (initial && !configured)
		{
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			var currency = Config.main.data.GetDictionary("shop").GetDictionary("currency");

			foreach (Dictionary<string, object> product in currency.Values)
			{
				string productId = product.GetString("identifier");
				// Each currency entry becomes a consumable product under its "identifier" string.
				builder.AddProduct(productId, ProductType.Consumable);
				Debug.Log("[UnityIAPManager] Adding product " + productId);
			}

			// Initialization completes asynchronously in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
			configured = true;
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// controller stays null until this runs, which OnRequestPurchase checks before buying.
		this.controller = controller;
		this.extensions = extensions;
		Debug.Log("[UnityIAPManager] Store initialized (controller? " + (controller != null) + ")");
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("[UnityIAPManager] Store failed to initialize: " + error);

		Messenger.Broadcast("unityIAP.initializeFailed");
	}

	public void OnRequestPurchase(string identifier)
	{
		Debug.Log("[UnityIAPManager] Requesting purchase: " + identifier + " (controller? " + (controller != null) + ")");

		// Covers both a store still initializing and one that failed to initialize.
		if (controller == null)
		{
			ConfigurableDialog.Create("Oops!", "This device is unable to process in-app purchases right now. Check your settings and make sure purchasing is enabled.");
		}
		else
		{
			controller.InitiatePurchase(identifier);
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
        // The validator checks receipts against the tangle data and this app's identifier; an
        // invalid receipt makes Validate throw, leaving before any request is sent.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        var result = validator.Validate(e.purchasedProduct.receipt);

        // For informational purposes, we list the receipt(s)
        foreach (IPurchaseReceipt productReceipt in result)
        {
            Debug.Log("[UnityIAPManager] Purchase receipt: " + productReceipt.productID + ", " + productReceipt.purchaseDate + ", " + productReceipt.transactionID);

            // Only Google Play receipts are forwarded to the server; others are just logged.
            GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
            if (null != google)
            {
                string productId = productReceipt.productID;
                string purchaseToken = google.purchaseToken;

                var request = new Hashtable {
                    { "name", Player.main.name },
                    { "provider", "google_play" },
                    { "product_code", productId },
                    { "purchase_token", purchaseToken }
                };

                // An HTTP error or a null response shows a dialog and leaves the purchase pending;
                // success refreshes transactions and confirms it.
                Action<WWWRequest> done = (WWWRequest req) => {
                    string error = null;

                    if (req.error != null)
                        error = req.error;
                    else if (req.response == null)
                        error = "Oops - there was an unknown error. Please try again!";

                    if (error == null)
                    {
                        Command.Send(Command.Identity.TransactionRefresh);
                        controller.ConfirmPendingPurchase(e.purchasedProduct);

						// Assume buying the starter pack used this property on the config to differentiate
						// premium players.
						if (productId.Contains("premium"))
						{
							Player.main.premium = true;
						}

                        Debug.Log("[UnityIAPManager] Confirmed purchase.");
                    }
                    else
                    {
                        ConfigurableDialog.Create("Oops, there was an error with your purchase!", error).Persist();
                    }
                };

                GameManager.main.CreateGatewayRequest("purchases", request, done, HTTPMethods.Post);
            }
        }

        // Returning Pending leaves completion to ConfirmPendingPurchase in the request callback;
        // purchases left unconfirmed are handed to ProcessPurchase again by Unity IAP.
        return PurchaseProcessingResult.Pending;
    }

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		ConfigurableDialog.Create("Purchase failed :(", PurchaseFailExplanation(reason)).Persist();
	}

    /// <summary>
    /// Reasons not listed, such as Unknown, fall to the default message.
    /// </summary>
    private string PurchaseFailExplanation(PurchaseFailureReason reason)
    {
        switch (reason)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                return "In-app purchases are unavailable on this device.";

            case PurchaseFailureReason.ExistingPurchasePending:
                return "A purchase was already in progress.";

            case PurchaseFailureReason.ProductUnavailable:
                return "This product is no longer available in the store.";

            case PurchaseFailureReason.SignatureInvalid:
                return "There was an issue with the purchase receipt.";

            case PurchaseFailureReason.UserCancelled:
                return "You decided to cancel the purchase. But we still love you!";

            case PurchaseFailureReason.PaymentDeclined:
                return "There was a problem with your payment. Please double-check your credit card information!";

            case PurchaseFailureReason.DuplicateTransaction:
                return "This transaction was already completed successfully.";

            default:
                return "Unknown error, but you weren't charged, so don't worry!";
      }
    }
}
