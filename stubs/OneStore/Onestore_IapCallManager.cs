// Stand-in for the ONE store IAP plug-in's OneStore.Onestore_IapCallManager and ProductDetail (the
// plug-in and the ONE store app can't be had here): billing answers unpaid; nothing leaves the
// machine.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LitJson;
using UnityEngine;

namespace OneStore
{
	/// <summary>
	/// A product as the store describes it.
	/// </summary>
	public class ProductDetail
	{
		public string productId;
		public string type;
		public string price;
		public string title;
	}

	/// <summary>
	/// The calls into ONE store's billing. The plug-in answers them through its callback manager,
	/// which the project never listens to, so each answer is written to the log
	/// ("[ONE store] ..."). A purchase is answered "cancelled by the user" unless a test has set
	/// TestPurchasesPaid; a paid purchase is kept in Purchases until it is consumed.
	/// </summary>
	public static class Onestore_IapCallManager
	{
		#region Fields

		static bool connected;
		static readonly List<string> purchases = new List<string>();

		#endregion

		#region Stand-in only

		/// <summary>
		/// Stand-in only, for tests: while true, buyProduct succeeds (the purchase is kept in
		/// Purchases) instead of being cancelled. Off by default: billing answers unpaid.
		/// </summary>
		public static bool TestPurchasesPaid { get; set; }

		/// <summary>
		/// Stand-in only: the purchase data (JSON, as the store hands it out) of the paid purchases
		/// not consumed yet.
		/// </summary>
		public static ReadOnlyCollection<string> Purchases
		{
			get { return purchases.AsReadOnly(); }
		}

		#endregion

		#region Service

		/// <summary>Binds to the billing service (here: always available).</summary>
		public static void connectService(string base64EncodedPublicKey)
		{
			connected = true;
			Answer("connectService: connected");
		}

		public static void isBillingSupported()
		{
			Answer(connected ? "isBillingSupported: supported" : "isBillingSupported: service not connected");
		}

		/// <summary>Unbinds from the billing service.</summary>
		public static void destroy()
		{
			connected = false;
			Answer("destroy: disconnected");
		}

		/// <summary>
		/// Signs in to ONE store, which is done in the ONE store app: it is not on this machine.
		/// </summary>
		public static void login()
		{
			Answer("login: failed: the ONE store app is not installed");
		}

		#endregion

		#region Products and purchases

		public static void getPurchases()
		{
			if (!connected)
			{
				Answer("getPurchases: service not connected");
				return;
			}
			Answer("getPurchases: " + purchases.Count + " purchase(s)");
		}

		/// <summary>
		/// Product details come from ONE store's server, which is not reached from here: the answer
		/// lists none.
		/// </summary>
		public static void getProductDetails(string[] products, string productType)
		{
			if (!connected)
			{
				Answer("getProductDetails: service not connected");
				return;
			}
			Answer("getProductDetails: no product details (" + (products == null ? 0 : products.Length) + " asked)");
		}

		public static void buyProduct(string productId, string productType, string payload)
		{
			if (!connected)
			{
				Answer("buyProduct " + productId + ": service not connected");
				return;
			}
			if (!TestPurchasesPaid)
			{
				Answer("buyProduct " + productId + ": cancelled by the user (RESULT_USER_CANCELED)");
				return;
			}

			JsonWriter json = new JsonWriter();
			json.WriteObjectStart();
			json.WritePropertyName("orderId");
			json.Write("ONESTORE" + Guid.NewGuid().ToString("N").ToUpperInvariant());
			json.WritePropertyName("packageName");
			json.Write(Application.identifier);
			json.WritePropertyName("productId");
			json.Write(productId);
			json.WritePropertyName("purchaseTime");
			json.Write(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			json.WritePropertyName("purchaseId");
			json.Write(Guid.NewGuid().ToString("N"));
			json.WritePropertyName("developerPayload");
			json.Write(payload);
			json.WriteObjectEnd();
			purchases.Add(json.ToString());
			Answer("buyProduct " + productId + ": purchased");
		}

		/// <summary>Consumes a kept purchase, given by its purchase data.</summary>
		public static void consume(string inapp_json)
		{
			if (purchases.Remove(inapp_json))
				Answer("consume: consumed");
			else
				Answer("consume: failed: no such purchase");
		}

		#endregion

		#region Helpers

		static void Answer(string message)
		{
			Debug.Log("[ONE store] " + message);
		}

		#endregion
	}
}
