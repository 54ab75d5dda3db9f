// Stand-in for Unity IAP's receipt security (UnityEngine.Purchasing.Security) (the plug-in can't be
// had here): the obfuscated store data stays hidden and no receipt is ever accepted.
using System;

namespace UnityEngine.Purchasing.Security
{
	/// <summary>
	/// Decodes the *Tangle classes' store data. The stand-in decodes nothing: the data stays hidden.
	/// </summary>
	public static class Obfuscator
	{
		/// <summary>
		/// Returns an empty array whatever is given.
		/// </summary>
		public static byte[] DeObfuscate(byte[] data, int[] order, int key)
		{
			return new byte[0];
		}
	}

	/// <summary>
	/// Raised when a receipt can't be validated.
	/// </summary>
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException() { }
		public IAPSecurityException(string message) : base(message) { }
	}

	/// <summary>
	/// One purchase inside a validated receipt.
	/// </summary>
	public interface IPurchaseReceipt
	{
		string transactionID { get; }
		string productID { get; }
		DateTime purchaseDate { get; }
	}

	/// <summary>
	/// State of a Google Play purchase.
	/// </summary>
	public enum GooglePurchaseState
	{
		Purchased = 0,
		Cancelled = 1,
		Refunded = 2,
	}

	/// <summary>
	/// A Google Play purchase from a receipt.
	/// </summary>
	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public string transactionID { get; private set; }
		public string packageName { get; private set; }
		public string purchaseToken { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public GooglePurchaseState purchaseState { get; private set; }
	}

	/// <summary>
	/// An App Store purchase from a receipt.
	/// </summary>
	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public string transactionID { get; private set; }
		public string originalTransactionIdentifier { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public int quantity { get; private set; }
	}

	/// <summary>
	/// Checks receipts locally against the stores' keys. Those keys stay hidden here, so every
	/// receipt is rejected with IAPSecurityException.
	/// </summary>
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId) { }
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string googleBundleId, string appleBundleId) { }

		/// <summary>
		/// Rejects the receipt.
		/// </summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("Receipt rejected: no store keys are available to validate it");
		}
	}
}
