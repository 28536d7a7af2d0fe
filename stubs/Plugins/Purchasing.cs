// Stand-in for the Unity IAP plug-in (UnityEngine.Purchasing): a store that answers unpaid, so
// every purchase is declined unless a test approves purchases.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition {
		public string id { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class Product {
		public ProductDefinition definition { get; }
		public bool availableToPurchase { get; }
		/// <summary>
		/// availableToPurchase is fixed at true in this stub. In Unity IAP it reflects what the
		/// store returned for the product.
		/// </summary>
		public Product(ProductDefinition definition) { this.definition = definition; availableToPurchase = true; }
	}

	public class ProductCollection {
		readonly List<Product> all;
		public ProductCollection(IEnumerable<Product> products) { all = products.ToList(); }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IExtensionProvider { }

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule {
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			definitions.RemoveAll(d => d.id == id);
			definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing {
		static bool approve;

		/// <summary>Test hook: when true, purchases are approved instead of declined (tests set it back).</summary>
		public static void ApprovePurchasesForTest(bool approved) { approve = approved; }

		/// <summary>Calls OnInitialized at once with the builder's products, or OnInitializeFailed when there are none.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			if (builder.definitions.Count == 0) {
				Debug.Log("[store] initialize failed: no products");
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			// Unity IAP completes initialization asynchronously, after contacting the store. This
			// stub answers inside the Initialize call.
			listener.OnInitialized(new Store(listener, builder.definitions.Select(d => new Product(d))), new Extensions());
		}

		class Extensions : IExtensionProvider { }

		class Store : IStoreController {
			readonly IStoreListener listener;
			public ProductCollection products { get; }
			public Store(IStoreListener listener, IEnumerable<Product> all) { this.listener = listener; products = new ProductCollection(all); }

			/// <summary>Logs `[store] purchase id declined|approved` and answers the listener.</summary>
			public void InitiatePurchase(Product product) {
				if (product == null || products.WithID(product.definition.id) != product) {
					Debug.Log("[store] purchase " + product?.definition.id + " unavailable");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				} else if (approve) {
					Debug.Log("[store] purchase " + product.definition.id + " approved");
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				} else {
					Debug.Log("[store] purchase " + product.definition.id + " declined");
					// A declined purchase is always reported as UserCancelled in this stub,
					// whereas Unity IAP passes on the reason the store gives.
					listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
				}
			}
		}
	}
}
