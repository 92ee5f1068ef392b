// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that knows the products the
// game adds and answers every purchase UNPAID (OnPurchaseFailed), unless a test's own code sets
// UnityPurchasing.TestStorePays = true; then it hands the product with a receipt to ProcessPurchase.
// The answer comes on the next frame, from a hidden MonoBehaviour of the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
	// Only named in a `using` line (CompleteProject/GMPurchase.cs).
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class AppleAppStore { public const string Name = "AppleAppStore"; }
	public class GooglePlay { public const string Name = "GooglePlay"; }

	/// <summary>Store-specific product ids: { id, storeName }.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (string s in stores) byStore[s] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return byStore.GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; private set; }
		internal ProductMetadata(decimal price) { localizedPrice = price; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		/// <summary>Null until the store has been paid for this product.</summary>
		public string receipt { get; internal set; }

		internal Product(string id)
		{
			definition = new ProductDefinition(id);
			// The price comes from the shop's SKU list (Sdk/XsollaPackages.csv) when it holds the id.
			Belbevio.XsollaPackage package;
			Belbevio.XsollaConnector.Instance.vc_packages_.TryGetValue(id, out package);
			metadata = new ProductMetadata(package != null ? (decimal)package.price_ : 0m);
		}
	}

	public class ProductCollection
	{
		readonly List<Product> all;
		internal ProductCollection(List<Product> all) { this.all = all; }
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; set; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public abstract class UnityPurchasing
	{
		/// <summary>For tests only: when true the store takes payment. Nothing in the game sets it.</summary>
		public static bool TestStorePays = false;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			LocalStore store = new LocalStore(listener, new ProductCollection(new List<Product>(builder.products)));
			listener.OnInitialized(store, store);
		}

		static Runner runner;
		class Runner : MonoBehaviour { }

		class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }

			public LocalStore(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			// Like a real store, the answer comes later (a frame on), not inside the call.
			public void InitiatePurchase(Product product)
			{
				bool pays = TestStorePays;
				if (runner == null)
				{
					runner = new GameObject("LocalStore").AddComponent<Runner>();
					Object.DontDestroyOnLoad(runner.gameObject);
				}
				runner.StartCoroutine(Answer(product, pays));
			}

			IEnumerator Answer(Product product, bool pays)
			{
				yield return null;
				if (product == null || products.WithID(product.definition.id) != product)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					yield break;
				}
				if (!pays)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					yield break;
				}
				product.receipt = "{\"Store\":\"LocalTestStore\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"ProductID\":\"" + product.definition.id + "\"}";
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}

			public T GetExtension<T>()
			{
				return this is T ? (T)(object)this : default(T);
			}

			// Nothing was ever bought from this store, so there is nothing to restore.
			public void RestoreTransactions(Action<bool> callback)
			{
				callback(false);
			}
		}
	}
}
