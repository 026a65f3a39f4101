// Stand-in for Unity IAP and the store's billing; there is no store here. Products come from catalogue.txt, keyed by
// the last part of their id. Every purchase answers unpaid (OnPurchaseFailed): only a test's own call,
// UnityPurchasing.testPays, makes the next one paid, and then ProcessPurchase is called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Only two of Unity IAP's product types are here; the library also has Subscription.
	/// </summary>
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase, hasReceipt;
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> ids = new List<string>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			ids.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static bool testPays;

		// Each product the builder added, available, at its catalogue price
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Dictionary<string, string> prices = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "catalogue.txt"))
				.Select(l => l.Split(' ')).ToDictionary(p => p[0], p => p[1]);
			var store = new Store { listener = listener, products = new ProductCollection { all = builder.ids.Select(id => new Product
			{
				definition = new ProductDefinition { id = id, storeSpecificId = id },
				metadata = new ProductMetadata { localizedPriceString = prices[id.Substring(id.LastIndexOf('.') + 1)] },
				availableToPurchase = true
			}).ToArray() } };
			// The listener is answered inside Initialize, whereas Unity IAP answers later, after
			// the store replies.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product)
			{
				if (!testPays)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				testPays = false;
				product.hasReceipt = true;
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}

			public T GetExtension<T>() => (T)(object)this;
			/// <summary>
			/// The callback is always called at once with false, whereas Unity IAP passes the
			/// store's actual result.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) => callback(false);
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}
}
