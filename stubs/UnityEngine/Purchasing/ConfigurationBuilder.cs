// Stand-in for Unity IAP's ConfigurationBuilder and StandardPurchasingModule (the plug-in can't be
// had here): collects the game's product definitions.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Collects the products to initialize the store with.
	/// </summary>
	public class ConfigurationBuilder
	{
		readonly HashSet<ProductDefinition> m_products = new HashSet<ProductDefinition>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public HashSet<ProductDefinition> products { get { return m_products; } }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		/// <summary>
		/// Adds a product; its store-specific id is the one given for the store in use (none
		/// here, so the id itself).
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs == null ? id : storeIDs.SpecificIDForStore(StandInStore.Name, id);
			ProductDefinition definition = new ProductDefinition(id, storeId, type);
			m_products.Remove(definition);
			m_products.Add(definition);
			return this;
		}

		public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
		{
			foreach (ProductDefinition definition in products)
			{
				m_products.Remove(definition);
				m_products.Add(definition);
			}
			return this;
		}
	}

	/// <summary>
	/// The standard store module; on this machine it names no real store.
	/// </summary>
	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule instance;

		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance()
		{
			if (instance == null)
				instance = new StandardPurchasingModule();
			return instance;
		}

		public static StandardPurchasingModule Instance(AppStore androidStore)
		{
			return Instance();
		}

		/// <summary>The store in use: none known to Unity IAP.</summary>
		public AppStore appStore { get { return AppStore.NotSpecified; } }
	}
}
