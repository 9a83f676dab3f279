// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that always answers unpaid (purchase failed) unless a test sets StandardPurchasingModule.TestPays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceStandIns;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Unless TestPays is set, this stub declines every purchase of an existing product with
	/// PaymentDeclined. Unity IAP instead hands the purchase to the platform's store.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelledPurchase, PaymentDeclined, DuplicateTransaction, Unknown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IGooglePlayStoreExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		// Test hook: only a test's own code may set this; while true, purchases are paid. Nothing in the host or its settings sets it.
		public static bool TestPays;

		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() { return instance; }
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	// Store-specific ids of a product: Add(id, storeName...).
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) byStore[store] = id;
		}

		internal string For(string store)
		{
			string id;
			return byStore.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	// The stand-in store has no price list, so the metadata stays blank.
	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; } = "";
		public string localizedTitle { get; internal set; } = "";
		public string localizedDescription { get; internal set; } = "";
		public string isoCurrencyCode { get; internal set; } = "";
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
			// Every product is offered for sale in this stub. In Unity IAP this flag comes from
			// the store's own product list.
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		readonly List<Product> products;

		internal ProductCollection(IEnumerable<Product> products) { this.products = products.ToList(); }

		public Product[] all { get { return products.ToArray(); } }

		// By product id, else by the store's own id.
		public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id) ?? WithStoreSpecificID(id); }

		public Product WithStoreSpecificID(string id) { return products.FirstOrDefault(p => p.definition.storeSpecificId == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		/// <summary>
		/// The modules passed in are ignored here, whereas Unity IAP takes its store configuration
		/// from them; this builder only gathers product definitions.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public HashSet<ProductDefinition> products { get { return new HashSet<ProductDefinition>(definitions); } }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		// The stand-in plays the Google Play store, so a product's Google Play id is its store id.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			definitions.Add(new ProductDefinition(id, (storeIDs == null ? null : storeIDs.For(GooglePlay.Name)) ?? id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var definitions = builder.definitions.ToList();
			LaterFrame.Run(() =>
			{
				if (definitions.Count == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
				{
					var store = new StandInStore(listener, definitions);
					listener.OnInitialized(store, new StandInExtensions(store));
				}
			});
		}
	}

	class StandInStore : IStoreController
	{
		readonly IStoreListener listener;
		readonly ProductCollection collection;
		internal readonly List<Product> owned = new List<Product>();

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			collection = new ProductCollection(definitions.Select(d => new Product(d)));
		}

		public ProductCollection products { get { return collection; } }

		public void InitiatePurchase(string productId)
		{
			InitiatePurchase(collection.WithID(productId));
		}

		public void InitiatePurchase(Product product)
		{
			LaterFrame.Run(() =>
			{
				if (product == null || !product.availableToPurchase)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				}
				else if (!StandardPurchasingModule.TestPays)
				{
					Console.WriteLine("[billing] purchase of " + product.definition.id + " declined");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				}
				else
				{
					Pay(product);
					Console.WriteLine("[billing] purchase of " + product.definition.id + " paid");
					if (product.definition.type != ProductType.Consumable) owned.Add(product);
					// The value ProcessPurchase returns is ignored, so a Pending answer leaves
					// nothing open here. Unity IAP keeps such a purchase pending until
					// ConfirmPendingPurchase.
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
			});
		}

		/// <summary>
		/// Empty in this stub, whereas Unity IAP finishes the pending transaction with the store
		/// here.
		/// </summary>
		public void ConfirmPendingPurchase(Product product) { }

		internal void Restore(Action<bool> callback)
		{
			Console.WriteLine("[billing] restore transactions: " + (owned.Count == 0 ? "nothing to restore" : string.Join(", ", owned.Select(p => p.definition.id))));
			LaterFrame.Run(() =>
			{
				foreach (var product in owned) listener.ProcessPurchase(new PurchaseEventArgs(product));
				if (callback != null) callback(true);
			});
		}

		// A unified receipt as Unity IAP gives it for Google Play: {Store, TransactionID, Payload: {json, signature}}.
		static void Pay(Product product)
		{
			product.transactionID = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16);
			var purchase = PlainJson.Encode(new Dictionary<string, object>
			{
				{ "orderId", product.transactionID },
				{ "productId", product.definition.storeSpecificId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "purchaseToken", Guid.NewGuid().ToString("N") }
			});
			var payload = PlainJson.Encode(new Dictionary<string, object> { { "json", purchase }, { "signature", "test-signature" } });
			product.receipt = PlainJson.Encode(new Dictionary<string, object>
			{
				{ "Store", GooglePlay.Name }, { "TransactionID", product.transactionID }, { "Payload", payload }
			});
		}
	}

	class StandInExtensions : IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
	{
		readonly StandInStore store;

		internal StandInExtensions(StandInStore store) { this.store = store; }

		public T GetExtension<T>() where T : IStoreExtension
		{
			// The one object is returned for every extension type asked for, where Unity IAP gives
			// the current store's own extension.
			return (T)(object)this;
		}

		// Delivers again the products paid in this run (none unless a test paid).
		public void RestoreTransactions(Action<bool> callback)
		{
			store.Restore(callback);
		}
	}

	// Unity IAP's MiniJson: JSON text to Dictionary<string, object> / List<object> and back, over Newtonsoft.Json.
	public static class MiniJson
	{
		public static object JsonDecode(string json) { return PlainJson.Decode(json); }
		public static string JsonEncode(object json) { return PlainJson.Encode(json); }
	}
}
