// Stand-in for Unity IAP (namespace UnityEngine.Purchasing): a store that registers the game's products and
// declines every purchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Only Consumable is defined, whereas Unity IAP's ProductType also has NonConsumable and
	/// Subscription.
	/// </summary>
	public enum ProductType { Consumable }

	/// <summary>
	/// Unity IAP also reports PurchasingUnavailable and AppNotKnown; this stub has only
	/// NoProductsAvailable, the one reason its Initialize gives.
	/// </summary>
	public enum InitializationFailureReason { NoProductsAvailable }

	public enum PurchaseFailureReason
	{
		ExistingPurchasePending, ProductUnavailable, UserCancelled, PaymentDeclined
	}

	/// <summary>
	/// Unity IAP also has Pending; only Complete exists here.
	/// </summary>
	public enum PurchaseProcessingResult { Complete }

	public interface IPurchasingModule { }

	public interface IExtensionProvider { }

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
		void ConfirmPendingPurchase(Product product);
		void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule instance;

		public static StandardPurchasingModule Instance()
		{
			return instance ?? (instance = new StandardPurchasingModule());
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			if (first == null)
				throw new ArgumentNullException(nameof(first));
			return new ConfigurationBuilder();
		}

		/// <summary>A repeated id keeps its first registration.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (string.IsNullOrEmpty(id))
				throw new ArgumentException("Product id is empty.", nameof(id));
			if (!definitions.Exists(d => d.id == id))
				definitions.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		/// <summary>
		/// The type argument is dropped, unlike Unity IAP's ProductDefinition, which keeps it in a
		/// type property.
		/// </summary>
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }

		public override bool Equals(object obj)
		{
			return obj is ProductDefinition other && other.id == id;
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}
	}

	/// <summary>
	/// Only a title and a price string are kept; Unity IAP's metadata also carries a description, a
	/// decimal price and a currency code.
	/// </summary>
	public class ProductMetadata
	{
		public ProductMetadata(string localizedTitle, string localizedPriceString)
		{
			this.localizedTitle = localizedTitle;
			this.localizedPriceString = localizedPriceString;
		}

		public string localizedTitle { get; private set; }
		public string localizedPriceString { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			(string title, string price) listed;
			// Title and price come from the fixed listing below, not from a store lookup as in
			// Unity IAP.
			metadata = PriceList.TryGetValue(definition.id, out listed) ? new ProductMetadata(listed.title, listed.price) : new ProductMetadata(definition.id, string.Empty);
			availableToPurchase = true;
		}

		/// <summary>The stand-in store's own listing, as its console would hold it: product id to localized title and price.
		/// A product missing from it has its id as title and no price.</summary>
		static readonly Dictionary<string, (string title, string price)> PriceList = new Dictionary<string, (string title, string price)>
		{
			{ "com.example.driveline.coins_small", ("50,000 Coins (Driveline)", "$0.99") },
			{ "com.example.driveline.coins_large", ("250,000 Coins (Driveline)", "$3.99") },
			{ "com.example.driveline.gold_small", ("100 Gold (Driveline)", "$1.99") },
			{ "com.example.driveline.starter", ("Starter Pack (Driveline)", "$4.99") }
		};

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		public override string ToString()
		{
			return definition.id;
		}
	}

	public class ProductCollection
	{
		Product[] products;

		internal ProductCollection(Product[] products)
		{
			this.products = products;
		}

		internal void Replace(Product[] products)
		{
			this.products = products;
		}

		public Product[] all { get { return products; } }

		public Product WithStoreSpecificID(string id)
		{
			return products.FirstOrDefault(p => p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
	}

	public static class UnityPurchasing
	{
		/// <summary>The listener hears back a frame later, as from a real store.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (listener == null)
				throw new ArgumentNullException(nameof(listener));
			Product[] products = builder.definitions.Select(d => new Product(d)).ToArray();
			StoreCallbacks.NextFrame(() =>
			{
				if (products.Length == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(new StandInStoreController(listener, products), new StandInExtensions());
			});
		}
	}

	sealed class StandInExtensions : IExtensionProvider { }

	sealed class StandInStoreController : IStoreController
	{
		readonly IStoreListener listener;
		readonly ProductCollection collection;
		Product inProgress;

		public StandInStoreController(IStoreListener listener, Product[] products)
		{
			this.listener = listener;
			collection = new ProductCollection(products);
		}

		public ProductCollection products { get { return collection; } }

		/// <summary>
		/// Declined as unpaid. Every answer comes a frame later; a second purchase while one is open fails as pending.
		/// </summary>
		public void InitiatePurchase(Product product)
		{
			if (product == null || !collection.all.Contains(product))
			{
				StoreCallbacks.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
				return;
			}
			if (inProgress != null)
			{
				StoreCallbacks.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
				return;
			}
			inProgress = product;
			StoreCallbacks.NextFrame(() =>
			{
				inProgress = null;
				Debug.Log("Unity IAP (stand-in): purchase of " + product.definition.id + " declined.");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			});
		}

		// No purchase succeeds here, so none is ever pending.
		public void ConfirmPendingPurchase(Product product)
		{
		}

		/// <summary>Products already registered are kept; new definitions are added to the collection.</summary>
		public void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
		{
			var added = new List<Product>(collection.all);
			foreach (ProductDefinition d in products)
			{
				if (!added.Exists(p => p.definition.Equals(d)))
					added.Add(new Product(d));
			}
			collection.Replace(added.ToArray());
			// failCallback is never called, whereas Unity IAP calls it when the fetch fails.
			StoreCallbacks.NextFrame(() =>
			{
				if (successCallback != null)
					successCallback();
			});
		}
	}
}
