// Stand-in for Unity IAP (the app store): the store opens, but a purchase answers unpaid unless a test has set PurchasesPaid.
using System;
using System.Collections.Generic;
using MiniJSON;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }
	public enum PurchaseProcessingResult { Complete }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		// store receipt, set only on a paid purchase
		public string receipt { get; private set; }
		internal Product(ProductDefinition definition, string receipt) { this.definition = definition; this.receipt = receipt; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly Dictionary<string, ProductDefinition> products = new Dictionary<string, ProductDefinition>();

		/// <summary>
		/// The module argument is ignored here, whereas Unity IAP builds its store configuration
		/// from it.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products[id] = new ProductDefinition(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// Test switch: only a test's own call sets it; false (the default) makes every purchase answer unpaid.
		public static bool PurchasesPaid;

		static int orderCount;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			Store store = new Store(listener, builder.products);
			// The listener hears about initialization at once, before Initialize returns, whereas
			// Unity IAP reports it later, asynchronously.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;
			readonly Dictionary<string, ProductDefinition> products;

			public Store(IStoreListener listener, Dictionary<string, ProductDefinition> products) { this.listener = listener; this.products = products; }

			public void InitiatePurchase(string productId)
			{
				ProductDefinition definition;
				if (productId == null || !products.TryGetValue(productId, out definition))
				{
					listener.OnPurchaseFailed(new Product(new ProductDefinition(productId), null), PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!PurchasesPaid)
				{
					Debug.Log("Store: purchase of " + productId + " not paid");
					listener.OnPurchaseFailed(new Product(definition, null), PurchaseFailureReason.PaymentDeclined);
					return;
				}
				// a plain receipt with an empty signature: nothing that would pass a store check
				string data = Json.Serialize(new Dictionary<string, object> {
					{ "orderId", "test-order-" + (++orderCount) },
					{ "productId", productId },
					{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() } });
				// Unity IAP wraps a receipt in an envelope with Store, TransactionID and Payload
				// fields, while this stub's receipt is only the json and signature pair.
				string receipt = Json.Serialize(new Dictionary<string, object> { { "json", data }, { "signature", string.Empty } });
				Debug.Log("Store: purchase of " + productId + " paid (test)");
				listener.ProcessPurchase(new PurchaseEventArgs(new Product(definition, receipt)));
			}
		}
	}
}
