// Stand-ins for Unity's services. Purchasing: the store hands the listener a controller with the configured
// products, each priced from the store's own catalogue; a purchase answers unpaid (OnPurchaseFailed) unless
// a test's own call to PayForTests has set it to pay; restoring finds nothing. Advertisements: an ad is always
// ready and reports ShowResult (Finished unless a test sets another) to its callback. Analytics: events are
// recorded and printed, never sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	// A product's id in each store: { id, store } pairs.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> _idByStore = new Dictionary<string, string>();

		public void Add(string id, string store)
		{
			_idByStore[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _idByStore.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> All = new List<Product>();

		public Product[] all
		{
			get { return All.ToArray(); }
		}

		public Product WithID(string id)
		{
			return All.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> Products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIds)
		{
			ProductDefinition definition = new ProductDefinition();
			definition.id = id;
			// The id used is the first one the IDs yield, whatever the running platform; Unity IAP
			// picks the id given for the store it is running on.
			definition.storeSpecificId = storeIds.Select(p => p.Value).FirstOrDefault() ?? id;
			Product product = new Product();
			product.definition = definition;
			product.metadata = new ProductMetadata();
			string price;
			product.metadata.localizedPriceString = UnityPurchasing.Prices.TryGetValue(id, out price) || UnityPurchasing.Catalogue.TryGetValue(id, out price) ? price : "";
			product.availableToPurchase = true;
			Products.Add(product);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		private static bool _paysForTests;

		public static readonly List<string> Purchases = new List<string>();

		// The store's catalogue: the price it answers for each of the game's products.
		internal static readonly Dictionary<string, string> Catalogue = new Dictionary<string, string>
		{
			{ "gold1", "$0.99" }, { "gold2", "$1.99" }, { "gold5", "$4.99" }, { "gold10", "$9.99" },
			{ "gold25", "$24.99" }, { "gold50", "$49.99" }, { "gold100", "$99.99" }
		};

		// A test's own price of a product id, in place of the catalogue's.
		public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

		// A test's own call: the next purchases are paid.
		public static void PayForTests(bool pays)
		{
			_paysForTests = pays;
		}

		internal static void Reset()
		{
			_paysForTests = false;
			Purchases.Clear();
			Prices.Clear();
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener);
			store.Products.All.AddRange(builder.Products);
			// The listener is told synchronously, before Initialize returns; in Unity IAP
			// initialization completes later, through the same callback.
			listener.OnInitialized(store, store);
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener _listener;
			internal readonly ProductCollection Products = new ProductCollection();

			internal Store(IStoreListener listener)
			{
				_listener = listener;
			}

			public ProductCollection products
			{
				get { return Products; }
			}

			public void InitiatePurchase(Product product)
			{
				Purchases.Add(product.definition.id);
				Console.WriteLine("[Store] purchase " + product.definition.id + (_paysForTests ? ": paid" : ": unpaid"));
				if (!_paysForTests)
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				PurchaseEventArgs args = new PurchaseEventArgs();
				args.purchasedProduct = product;
				// The returned PurchaseProcessingResult is ignored, so Pending acts like Complete
				// here; in Unity IAP a pending purchase stays open until it is confirmed.
				_listener.ProcessPurchase(args);
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				callback(true);
			}
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static ShowResult NextResult = ShowResult.Finished;
		public static readonly List<string> Shown = new List<string>();

		public static bool IsReady(string placementId)
		{
			return true;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Shown.Add(placementId);
			Console.WriteLine("[Ads] " + placementId + ": " + NextResult);
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(NextResult);
			}
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum Gender
	{
		Male,
		Female,
		Unknown
	}

	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Console.WriteLine("[Analytics] " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserId(string userId)
		{
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserGender(Gender gender)
		{
			return AnalyticsResult.Ok;
		}
	}
}
