// Stand-in for Unity IAP (UnityEngine.Purchasing): billing answers unpaid. A purchase the player starts is declined; only StandInStore.Deliver (a test's call) delivers one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	// Named by the game's OnInitializeFailed, which the stand-in store never calls: it never fails to start.
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction }

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }

	public interface IStoreController {
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule : IPurchasingModule {
		public static StandardPurchasingModule Instance() {
			return new StandardPurchasingModule();
		}
	}

	public class ProductDefinition {
		public string id { get; private set; }

		public ProductDefinition(string id) {
			this.id = id;
		}
	}

	public class Product {
		public ProductDefinition definition { get; private set; }
		// The unified receipt, set once the store delivers the product.
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition) {
			this.definition = definition;
		}
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product) {
			purchasedProduct = product;
		}
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) {
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing {
		// The store is ready at once with the builder's products.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			StandInStore.current = new StandInStore(listener, builder.products);
			listener.OnInitialized(StandInStore.current, new StandInStore.Extensions());
		}
	}

	// The stand-in store: tests reach it through `StandInStore.current` and `StandInStore.Deliver`.
	public class StandInStore : IStoreController {
		internal class Extensions : IExtensionProvider { }

		public static StandInStore current { get; internal set; }

		readonly IStoreListener listener;
		readonly List<Product> products = new List<Product>();
		public readonly List<Product> pending = new List<Product>();
		public readonly List<Product> confirmed = new List<Product>();
		int transactions;

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions) {
			this.listener = listener;
			foreach (var definition in definitions) {
				products.Add(new Product(definition));
			}
		}

		Product Find(string productId) {
			return products.Find(p => p.definition.id == productId);
		}

		// Nobody pays here: an unknown product is unavailable, any other is declined.
		public void InitiatePurchase(string productId) {
			var product = Find(productId);
			listener.OnPurchaseFailed(product ?? new Product(new ProductDefinition(productId)),
				product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
		}

		public void ConfirmPendingPurchase(Product product) {
			if (pending.Remove(product)) {
				confirmed.Add(product);
			}
		}

		// A test's own call: the store delivers the product with an unsigned receipt, as a store would after payment.
		// What ProcessPurchase throws is logged and the purchase stays pending. Returns the listener's answer.
		public static PurchaseProcessingResult? Deliver(string productId) {
			var store = current;
			var product = store == null ? null : store.Find(productId);
			if (product == null) {
				return null;
			}
			product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"standin." + (++store.transactions) + "\",\"Payload\":\"\"}";
			store.pending.Add(product);
			try {
				var result = store.listener.ProcessPurchase(new PurchaseEventArgs(product));
				if (result == PurchaseProcessingResult.Complete) {
					store.ConfirmPendingPurchase(product);
				}
				return result;
			} catch (Exception e) {
				Debug.Log("[StandInStore] ProcessPurchase failed: " + e.Message);
				return PurchaseProcessingResult.Pending;
			}
		}
	}
}
