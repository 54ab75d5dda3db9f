// Stand-in for Unity IAP's UnityPurchasing entry point and its store (the plug-in can't be had
// here): billing answers unpaid; only a test's own call (StandInStore) makes a purchase go through.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Starts in-app purchasing, as Unity IAP's UnityPurchasing.
	/// </summary>
	public static class UnityPurchasing
	{
		/// <summary>
		/// Initializes the store with the builder's products and answers the listener on the next
		/// frame: OnInitialized with a Product for each definition (no price: the store here has
		/// no catalogue), or OnInitializeFailed(NoProductsAvailable) when there are none.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (listener == null)
				throw new ArgumentNullException("listener");
			StandInStoreController controller = new StandInStoreController(listener);
			foreach (ProductDefinition definition in builder.products)
			{
				if (definition.enabled)
					controller.productCollection.Add(new Product(definition, new ProductMetadata()));
			}

			EngineLoop.NextFrame(() =>
			{
				if (controller.productCollection.all.Length == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(controller, controller);
			});
		}
	}

	/// <summary>
	/// Stand-in only: the store's answers that a test may set. By default every purchase is
	/// cancelled by the user (nothing is paid).
	/// </summary>
	public static class StandInStore
	{
		/// <summary>Store name used for store-specific ids and in receipts.</summary>
		public const string Name = "StandInStore";

		static readonly List<string> nextSuccesses = new List<string>();

		/// <summary>
		/// Stand-in only: the next purchase of this product (its id or store-specific id) goes
		/// through and is handed to ProcessPurchase.
		/// </summary>
		public static void NextPurchaseSucceeds(string productId)
		{
			lock (nextSuccesses)
				nextSuccesses.Add(productId);
		}

		/// <summary>
		/// Stand-in only: forgets every result a test has set.
		/// </summary>
		public static void Reset()
		{
			lock (nextSuccesses)
				nextSuccesses.Clear();
		}

		internal static bool TakeSuccess(ProductDefinition definition)
		{
			lock (nextSuccesses)
			{
				int index = nextSuccesses.IndexOf(definition.id);
				if (index < 0)
					index = nextSuccesses.IndexOf(definition.storeSpecificId);
				if (index < 0)
					return false;
				nextSuccesses.RemoveAt(index);
				return true;
			}
		}
	}

	/// <summary>
	/// The store controller and extension provider handed to OnInitialized.
	/// </summary>
	internal sealed class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		#region Fields

		readonly IStoreListener listener;
		internal readonly ProductCollection productCollection = new ProductCollection();
		readonly List<Product> pending = new List<Product>();
		Product inProgress;

		#endregion

		internal StandInStoreController(IStoreListener listener)
		{
			this.listener = listener;
		}

		#region IStoreController

		public ProductCollection products { get { return productCollection; } }

		public void InitiatePurchase(Product product) { InitiatePurchase(product, string.Empty); }
		public void InitiatePurchase(string productId) { InitiatePurchase(productId, string.Empty); }

		public void InitiatePurchase(string productId, string payload)
		{
			Product product = productCollection.WithID(productId);
			if (product == null)
			{
				Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
				return;
			}
			InitiatePurchase(product, payload);
		}

		/// <summary>
		/// Buys a product: answered on the next frame with OnPurchaseFailed(UserCancelled), unless
		/// StandInStore.NextPurchaseSucceeds named it, in which case ProcessPurchase gets it.
		/// </summary>
		public void InitiatePurchase(Product product, string payload)
		{
			if (product == null)
			{
				Debug.LogWarning("Trying to purchase null Product");
				return;
			}
			Product known = productCollection.WithID(product.definition.id);
			if (known == null || !known.availableToPurchase)
			{
				EngineLoop.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
				return;
			}
			if (inProgress != null)
			{
				EngineLoop.NextFrame(() => listener.OnPurchaseFailed(known, PurchaseFailureReason.ExistingPurchasePending));
				return;
			}

			inProgress = known;
			EngineLoop.NextFrame(() =>
			{
				inProgress = null;
				if (!StandInStore.TakeSuccess(known.definition))
				{
					listener.OnPurchaseFailed(known, PurchaseFailureReason.UserCancelled);
					return;
				}

				known.transactionID = Guid.NewGuid().ToString("N");
				known.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
				{
					{ "Store", StandInStore.Name },
					{ "TransactionID", known.transactionID },
					{ "Payload", payload ?? string.Empty },
				});
				PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(known));
				if (result == PurchaseProcessingResult.Pending)
					pending.Add(known);
			});
		}

		public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
		{
			foreach (ProductDefinition definition in additionalProducts)
			{
				if (definition.enabled && productCollection.WithID(definition.id) == null)
					productCollection.Add(new Product(definition, new ProductMetadata()));
			}
			if (successCallback != null)
				EngineLoop.NextFrame(successCallback);
		}

		/// <summary>
		/// Finishes a purchase that ProcessPurchase left pending.
		/// </summary>
		public void ConfirmPendingPurchase(Product product)
		{
			if (product == null)
				return;
			pending.Remove(product);
			Debug.Log("[UnityPurchasing] Confirmed pending purchase of " + product.definition.id);
		}

		#endregion

		#region Extensions

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T ? (T)(object)this : default(T);
		}

		/// <summary>
		/// Restores earlier purchases: nothing was ever paid here, so the restore succeeds and
		/// brings back nothing.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			if (callback != null)
				EngineLoop.NextFrame(() => callback(true));
		}

		#endregion
	}
}
