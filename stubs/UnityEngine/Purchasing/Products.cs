// Stand-in for Unity IAP's product types (UnityEngine.Purchasing) (the plug-in can't be had here):
// the products a game declares; the store here has no catalogue, so metadata carries no price.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Kind of product.
	/// </summary>
	public enum ProductType
	{
		Consumable = 0,
		NonConsumable = 1,
		Subscription = 2,
	}

	/// <summary>
	/// A product as the game declares it.
	/// </summary>
	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type) : this(id, storeSpecificId, type, true) { }
		public ProductDefinition(string id, ProductType type) : this(id, null, type, true) { }

		public ProductDefinition(string id, string storeSpecificId, ProductType type, bool enabled)
		{
			this.id = id;
			this.storeSpecificId = string.IsNullOrEmpty(storeSpecificId) ? id : storeSpecificId;
			this.type = type;
			this.enabled = enabled;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
		public bool enabled { get; private set; }

		public override bool Equals(object obj)
		{
			ProductDefinition other = obj as ProductDefinition;
			return other != null && id == other.id;
		}

		public override int GetHashCode()
		{
			return id == null ? 0 : id.GetHashCode();
		}
	}

	/// <summary>
	/// Localized store details of a product.
	/// </summary>
	public class ProductMetadata
	{
		public ProductMetadata() : this(string.Empty, string.Empty, string.Empty, string.Empty, 0m) { }

		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	/// <summary>
	/// A product known to the store, with its receipt once bought.
	/// </summary>
	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		public override bool Equals(object obj)
		{
			Product other = obj as Product;
			return other != null && definition.Equals(other.definition);
		}

		public override int GetHashCode()
		{
			return definition.GetHashCode();
		}
	}

	/// <summary>
	/// The products of an initialized store.
	/// </summary>
	public class ProductCollection
	{
		readonly List<Product> products = new List<Product>();

		internal ProductCollection() { }

		internal void Add(Product product)
		{
			if (!products.Contains(product))
				products.Add(product);
		}

		public Product WithID(string id)
		{
			return products.FirstOrDefault(p => p.definition.id == id);
		}

		public Product WithStoreSpecificID(string id)
		{
			return products.FirstOrDefault(p => p.definition.storeSpecificId == id);
		}

		public Product[] all { get { return products.ToArray(); } }
		public HashSet<Product> set { get { return new HashSet<Product>(products); } }
	}

	/// <summary>
	/// Store-specific ids of one product: store name to id.
	/// </summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				storeToId[store] = id;
		}

		internal string SpecificIDForStore(string store, string defaultValue)
		{
			string id;
			return store != null && storeToId.TryGetValue(store, out id) ? id : defaultValue;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return storeToId.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return storeToId.GetEnumerator(); }
	}

	/// <summary>Name of Apple's App Store in IDs.</summary>
	public class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	/// <summary>Name of Google Play in IDs.</summary>
	public class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	/// <summary>
	/// The stores Unity IAP knows.
	/// </summary>
	public enum AppStore
	{
		NotSpecified = 0,
		GooglePlay = 1,
		AmazonAppStore = 2,
		CloudMoolah = 3,
		SamsungApps = 4,
		XiaomiMiPay = 5,
		MacAppStore = 6,
		AppleAppStore = 7,
		WinRT = 8,
		TizenStore = 9,
		FacebookStore = 10,
		fake = 11,
	}
}
