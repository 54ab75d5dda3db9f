/*
 * Wraps the OneStore in-app billing calls for this game: most public methods forward straight to
 * Onestore_IapCallManager, passing the consumable "inapp" type and devPayload where needed.
 * BuyProduct looks up a CfgInapp entry, stores its product ID, name and package number in the
 * public fields, and hands the purchase to Operation. consume then reads a signature saved in
 * ObscuredPrefs under the current ProductID, so ProductID must already be set. While enabled, the
 * object listens for web responses and keeps only purchase ones.
 */
using System.Collections.Generic; // List<>
using UnityEngine;
using UnityEngine.UI;

using OneStore;

using CodeStage.AntiCheat.ObscuredTypes;
using UnityCustomDebug;


public class Onestore_IapUi : MonoBehaviour, IWebResponseHandler
{
    public int ProductIndex;
    public string ProductID;
    public string ProductName;

    public int PackageIndex;
    public bool isLogin;



    //< 소모성 제품
    private string inapp_type = "inapp";

    //< 구독 (자동 연장형)
    //< 1. 월정액
    //< 2. 쿠폰 상품 
    private string auto_type = "auto"; 

    // Developer Payload to be used to prevent fraudulent requests.
    public string devPayload = "this is test payload!";

    // 실제 게임에 탑제될 때 사용하는 public key 값
	private string base64EncodedPublicKey = "YOUR_ONESTORE_PUBLIC_KEY";   


    public Dictionary<string, ProductDetail> ProductDetailDic = new Dictionary<string, ProductDetail>();


    /// <summary>
    /// Registering here and removing in OnDisable means OnWebResponse is only called while this
    /// object is active.
    /// </summary>
    private void OnEnable()
    {
        WebManager.AddListenerWebResponse(this);
    }

    void OnDisable()
    {
        WebManager.RemoveListenerWebResponse(this);
    }

	// Use this for initialization
	void Start () {
		
	}


    public void connectService()
    {
		Debug.Log ("IapUi connectService");
		// The field is reset to the literal on every call, so any value assigned to it earlier is
		// replaced before connecting.
		base64EncodedPublicKey = "YOUR_ONESTORE_PUBLIC_KEY";   
		OneStore.Onestore_IapCallManager.connectService(base64EncodedPublicKey);
    }

    public void isBillingSupported()
    {
        OneStore.Onestore_IapCallManager.isBillingSupported();
    }


    //< 소모성 일반 제품이든 구독형 제품이든 구매 목록 우선 호출 해 주세요 
    // 만약 구매 목록이 있을 시 Consume과정을 거쳐 주세요
    public void getPurchases()
    {
        OneStore.Onestore_IapCallManager.getPurchases();
    }


    public void getProductDetails()
    {
        string[] ID;
        ID = CfgInapp.GetOneStoreProductID () ;

        // Every ID from CfgInapp is requested with the "inapp" type in one call.
        OneStore.Onestore_IapCallManager.getProductDetails(ID, inapp_type);
    }


    public void buyProductInapp()
    {
        OneStore.Onestore_IapCallManager.buyProduct(ProductID, 
                                                    inapp_type, 
                                                    devPayload);
    }
    public void consume()
    {
        string purchasedSignatureData = ObscuredPrefs.GetString (ProductID);
        // An empty saved string, such as a ProductID with nothing stored, sends no consume
        // request.
        if (purchasedSignatureData.Length > 0) 
        {
            OneStore.Onestore_IapCallManager.consume(purchasedSignatureData);
        }
        else 
        {
        }
    }

    public void buyProductAuto()
    {

    }

    public void cancelAutoItem()
    {
    }


    //< 원스토어 로그인
    public void login()
    {
        OneStore.Onestore_IapCallManager.login ();
    }

    //< 원스토어 로그아웃
    public void destroy()
    {
        OneStore.Onestore_IapCallManager.destroy();
    }

    /// <summary>
    /// PackageNo defaults to -1 when the caller has no package.
    /// </summary>
    public void BuyProduct(int idx, int PackageNo = -1)
    {
        ProductIndex = idx;
        CfgInapp _cfg = CfgInapp.Get(ProductIndex);

        ProductID = _cfg.onestore_product_id;
        ProductName = _cfg.product_name;

        PackageIndex = PackageNo;

        // The fields above are already overwritten when this check fails, so a missing ID still
        // changes ProductID for a later consume.
        if (string.IsNullOrEmpty(ProductID))
        {
            HDebug.LogError("onestore no product id");
            return;
        }
        // lobby에 구매요청
        Operation.StartPurchase(idx, ProductID);
    }

    public void OnWebResponse(long requestKey, WebResponseAPI api)
    {
        // Responses for any other opcode are ignored.
        if (api.OpCode != EOpCode.Purchase)
            return;

        switch (api.SubKey)
        {
            case LobbyAPI.Kit_Purchase_Resp:
                {
                    // 구매 완료 메세지
                }
                break;
            case LobbyAPI.Kit_Purchase_Cancel:
                {
                }
                break;
        }
    }


}
