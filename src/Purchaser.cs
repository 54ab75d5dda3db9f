using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityCustomDebug;

/// <summary>
/// Unity IAP purchases of the cash shop and the packages (the products of CfgInapp, keyed by
/// product_name). It sits on the scene's "SCENE" object, where GameHelper finds it. A purchase
/// runs: BuyConsumable asks the game server to start it (Operation.StartPurchase); its answer
/// opens the store's purchase; the store's receipt goes to the server (Operation.CheckPurchase)
/// while the purchase is left pending; the server's answer confirms it with the store.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener, IWebResponseHandler
{
	#region Variable
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	/// <summary> The product being bought, from BuyConsumable until the server has it. </summary>
	private CfgInapp m_CfgBuying = null;
	/// <summary> The package sale the product is bought for; -1 for the cash shop. </summary>
	private int m_nSaleNo = -1;
	/// <summary> The store purchase waiting for the server's check. </summary>
	private UnityEngine.Purchasing.Product m_PendingProduct = null;
	#endregion

	#region MonoBehaviour
	private void OnEnable()
	{
		WebManager.AddListenerWebResponse(this);
	}

	private void OnDisable()
	{
		WebManager.RemoveListenerWebResponse(this);
	}

	private void Start()
	{
		InitializePurchasing();
	}
	#endregion

	#region Initialize
	public bool IsInitialized()
	{
		return null != m_StoreController && null != m_StoreExtensionProvider;
	}

	/// <summary> Hands every product of CfgInapp, with its Apple and Google ids, to the store. </summary>
	public void InitializePurchasing()
	{
		if (IsInitialized())
			return;

		Dictionary<CKey, CfgInapp> dtInapp = DataManager.GetCfgDictionary<CfgInapp>(false);
		if (null == dtInapp)
			return;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (KeyValuePair<CKey, CfgInapp> pair in dtInapp)
		{
			CfgInapp cfg = pair.Value;
			if (string.IsNullOrEmpty(cfg.product_name))
				continue;

			IDs storeIDs = new IDs();
			if (!string.IsNullOrEmpty(cfg.apple_product_id))
			{
				storeIDs.Add(cfg.apple_product_id, AppleAppStore.Name);
			}
			if (!string.IsNullOrEmpty(cfg.google_product_id))
			{
				storeIDs.Add(cfg.google_product_id, GooglePlay.Name);
			}
			builder.AddProduct(cfg.product_name, ProductType.Consumable, storeIDs);
		}

		UnityPurchasing.Initialize(this, builder);
	}
	#endregion

	#region Purchase
	/// <summary> The store's localized price of the product; empty until the store knows it. </summary>
	public string GetPrice(string productName)
	{
		if (!IsInitialized())
			return string.Empty;

		UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productName);
		if (null == product || null == product.metadata)
			return string.Empty;

		return product.metadata.localizedPriceString;
	}

	/// <summary>
	/// Buys the CfgInapp product shopNo, for the package sale saleNo (-1 from the cash shop): the
	/// server is asked to start the purchase first.
	/// </summary>
	public void BuyConsumable(int shopNo, int saleNo)
	{
		CfgInapp cfg = CfgInapp.Get(shopNo);
		if (null == cfg)
		{
			HDebug.SLogError(string.Format("CfgInapp {0} is missing.", shopNo));
			EndFailedPurchase();
			return;
		}

		if (!IsInitialized())
		{
			HDebug.SLogError("BuyConsumable: the store is not initialized.");
			EndFailedPurchase();
			return;
		}

		UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(cfg.product_name);
		if (null == product || !product.availableToPurchase)
		{
			HDebug.SLogError(string.Format("BuyConsumable: {0} is not available to purchase.", cfg.product_name));
			EndFailedPurchase();
			return;
		}

		m_CfgBuying = cfg;
		m_nSaleNo = saleNo;

		Operation.StartPurchase(cfg.no, product.definition.storeSpecificId);
	}

	/// <summary> The server has started the purchase: the store takes over. </summary>
	private void InitiatePurchase()
	{
		if (null == m_CfgBuying || !IsInitialized())
			return;

		m_StoreController.InitiatePurchase(m_CfgBuying.product_name, m_nSaleNo.ToString());
	}

	/// <summary>
	/// On the devices whose stores sign receipts, the receipt is checked against the store keys
	/// (the *Tangle data) before it goes to the server; elsewhere the server's check is the only one.
	/// </summary>
	private bool ValidateReceipt(string receipt)
	{
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return true;

		try
		{
			CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
			validator.Validate(receipt);
			return true;
		}
		catch (IAPSecurityException e)
		{
			HDebug.SLogError(string.Format("Invalid receipt: {0}", e.Message));
			return false;
		}
	}
	#endregion

	#region IStoreListener
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		HDebug.SLogError(string.Format("Purchasing initialization failed: {0}", error));
	}

	/// <summary>
	/// A bought product: a valid receipt goes to the server and the purchase stays pending until the
	/// server answers; an invalid one is finished without a reward.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		UnityEngine.Purchasing.Product product = args.purchasedProduct;

		CfgInapp cfg = m_CfgBuying;
		if (null == cfg || cfg.product_name != product.definition.id)
		{
			cfg = FindInapp(product.definition.id);
		}

		if (null == cfg || !ValidateReceipt(product.receipt))
		{
			m_CfgBuying = null;
			return PurchaseProcessingResult.Complete;
		}

		m_PendingProduct = product;

		Operation.CheckPurchase(cfg.no,
								product.definition.storeSpecificId,
								product.definition.type.ToString(),
								StandardPurchasingModule.Instance().appStore.ToString(),
								product.metadata.localizedPrice.ToString(System.Globalization.CultureInfo.InvariantCulture),
								product.metadata.isoCurrencyCode,
								0,
								m_nSaleNo.ToString(),
								product.receipt,
								string.Empty,
								Debug.isDebugBuild ? 1 : 0);

		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
	{
		HDebug.SLogError(string.Format("Purchase of {0} failed: {1}", product.definition.storeSpecificId, failureReason));
		m_CfgBuying = null;
		m_nSaleNo = -1;
		EndFailedPurchase();
	}

	/// <summary>
	/// A purchase that ends without the product: the block its caller set (PackageCell.OnButtonBuy)
	/// is lifted and the user is told; nothing is given.
	/// </summary>
	private void EndFailedPurchase()
	{
		SingletoneObject<UIManager>.Instance.UnblockEvent();
		UIAlert.Show("TXT_ALARM", "MSG_PURCHASE_FAIL");
	}

	private static CfgInapp FindInapp(string productName)
	{
		Dictionary<CKey, CfgInapp> dtInapp = DataManager.GetCfgDictionary<CfgInapp>(false);
		if (null == dtInapp)
			return null;

		foreach (KeyValuePair<CKey, CfgInapp> pair in dtInapp)
		{
			if (pair.Value.product_name == productName)
				return pair.Value;
		}
		return null;
	}
	#endregion

	#region Network
	public void OnWebResponse(long _apiKey, WebResponseAPI api)
	{
		if (api.OpCode != EOpCode.Purchase)
			return;

		switch (api.SubKey)
		{
			// StartPurchase answered.
			case 1:
				InitiatePurchase();
				break;
			// CheckPurchase answered: the server has granted the product.
			case 2:
				if (null != m_PendingProduct && IsInitialized())
				{
					m_StoreController.ConfirmPendingPurchase(m_PendingProduct);
				}
				m_PendingProduct = null;
				m_CfgBuying = null;
				m_nSaleNo = -1;
				break;
		}
	}
	#endregion
}
