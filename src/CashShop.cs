/*
 * Lists in-app products for one currency kind, lets the player buy them, and shows the player's
 * balance for that kind. Enabling the shop registers it for web responses and fills each item from
 * the config entry at its slot plus the kind offset. Disabling it unregisters it. A purchase
 * response with sub key 2 refreshes the balance text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashShop : MonoBehaviour, IWebResponseHandler
{
    public CashShopItem[] Items;
    public Text txtMoneyCount;
    public enum EShopKind
    {
        Cash = 0,   // 초기 값이 2001이기 때문에 결제 인덱스는 Index +번호 값을 해주면 된다. (Cash + Index)
        Coin = 6,   // 초기 값이 2101이기 때문에 결제 인덱스는 Index +번호 값을 해주면 된다. (Coin + Index)
    }
    public EShopKind ProductKind;


    void OnEnable()
    {
        WebManager.AddListenerWebResponse(this);
        SetData();
    }

    void OnDisable()
    {
        WebManager.RemoveListenerWebResponse(this);
    }

    public void SetData()
    {
        SetInfo();
    }

    private void SetInfo()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            // Slot 0 of a Coin shop reads entry 6 and slot 2 reads entry 8; a Cash shop reads from
            // entry 0.
            CfgInapp cfgInApp = CfgInapp.Get(i + (int)ProductKind);
            Items[i].SetInfo(cfgInApp);
        }

        RefreshUIValue(ProductKind);
    }

    public void OnButtonBuy(int Index)
    {
        // Uses the same offset as SetInfo, so the product bought matches the slot that was shown.
        int shopNo = Index + (int)ProductKind;
        GameHelper.GetPurchaser.BuyConsumable(shopNo, -1);
    }

    public void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        if (api.OpCode != EOpCode.Purchase)
            return;


        switch (api.SubKey)
        {

            case 2:
                RefreshUIValue(ProductKind);
                break;

        }
    }

    public void RefreshUIValue(EShopKind eType)
    {
        switch (eType)
        {
            case EShopKind.Cash:
                txtMoneyCount.text = CommonHelper.GetThousandCommaText(UserManager.USER.cash);
                break;
            case EShopKind.Coin:
                txtMoneyCount.text = CommonHelper.GetThousandCommaText(UserManager.USER.coin);
                break;
        }
    }
}
