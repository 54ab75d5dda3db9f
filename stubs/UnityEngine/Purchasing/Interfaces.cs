// Stand-in for Unity IAP's listener and controller contracts (UnityEngine.Purchasing) (the plug-in
// can't be had here): the plug-in's own shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// What the game implements to hear from the store.
	/// </summary>
	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	/// <summary>
	/// The initialized store.
	/// </summary>
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
		void InitiatePurchase(string productId, string payload);
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
		void ConfirmPendingPurchase(Product product);
	}

	/// <summary>
	/// Gives store-specific extensions.
	/// </summary>
	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	/// <summary>Marker of a store-specific extension.</summary>
	public interface IStoreExtension
	{
	}

	/// <summary>
	/// Apple store extension.
	/// </summary>
	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	/// <summary>
	/// A store module given to ConfigurationBuilder.
	/// </summary>
	public interface IPurchasingModule
	{
	}

	/// <summary>
	/// What ProcessPurchase answers.
	/// </summary>
	public enum PurchaseProcessingResult
	{
		Complete = 0,
		Pending = 1,
	}

	/// <summary>
	/// Why a purchase failed.
	/// </summary>
	public enum PurchaseFailureReason
	{
		PurchasingUnavailable = 0,
		ExistingPurchasePending = 1,
		ProductUnavailable = 2,
		SignatureInvalid = 3,
		UserCancelled = 4,
		PaymentDeclined = 5,
		DuplicateTransaction = 6,
		Unknown = 7,
	}

	/// <summary>
	/// Why initialization failed.
	/// </summary>
	public enum InitializationFailureReason
	{
		PurchasingUnavailable = 0,
		NoProductsAvailable = 1,
		AppNotKnown = 2,
	}

	/// <summary>
	/// A purchase to process.
	/// </summary>
	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
